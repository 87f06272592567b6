/*
 * Builds the HTML content of the information panel for a linked contact. When the linked id is
 * null, it is first looked up through the item mapping in OAStorage and stored back in pLinkedId.
 * The contact is then loaded from PStorage, followed by its account, owner and sales unit through
 * the contact's foreign ids. Finally, the webSchemaContact template has its caption, value, loader
 * and background markers replaced in turn. Any record that is missing leaves its value cells
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using AlvaFen;
using AlvaFen.Database.EntityModel;
using AlvaFen.Languages;
using AlvaFen.Utils.Formatter;
using OutlookPlugin.Core;
using OutlookPlugin.Utils;

namespace OutlookPlugin.Forms.LinkedInfo
{
    /// <summary>
    /// Contact panel; the linked contact id may be null at construction and is then resolved on the
    /// first GetContent call.
    /// </summary>
    class ContactInfo : EntityInfoBase
    {
        
        private ContactInfo()
        {
        }

        public ContactInfo(string dbID, string pLinkedId)
            : base(dbID, pLinkedId, null)
        {
        }

        public override string GetContent(ConnectionControler cControler)
        {
            UpTimeAddressBook contact = null;
            UpTimeAddressBook account = null;
            UpTimeClients owner = null;
            UpTimeSalesUnit salesUnit = null;

            IEnumerable<Field> fields = null;

            // Only a null id is looked up through the mapping, and the resolved id is written back
            // for later calls. An empty id skips both the lookup and the loading.
            if (pLinkedId == null)
            {
                var mappins = cControler.DataSources.OAStorage.GetMappingsItemByID(oLinkedId);

                if (mappins != null)
                {
                    pLinkedId = mappins.TorleviaEntityID;
                }
            }

            if (!String.IsNullOrEmpty(pLinkedId))
            {
                contact = cControler.DataSources.PStorage.GetContact(pLinkedId);
                fields = cControler.DataSources.PStorage.GetFields();
                if (contact != null)
                {
                    // Related records come from the contact's own AccountID, OwnerID and
                    // SalesUnitID, and each may be null on its own.
                    account = cControler.DataSources.PStorage.GetAccount(contact.AccountID);
                    owner = cControler.DataSources.PStorage.GetClient(contact.OwnerID);
                    salesUnit = cControler.DataSources.PStorage.GetSalesUnit(contact.SalesUnitID);
                }
            }
            var languageHelper = LocalContent.GetLanguageHelper();
            var result = Properties.Resources.webSchemaContact;
            var columnProvider = new ColumnName(fields);

            var markers = new HtmlMarkers();
            result = result.Replace(markers.entitytypevalue, languageHelper.GetText("ContactTypeName"));
            result = result.Replace(markers.contactAccountTitle, languageHelper.GetText("ContactAccountTitle"));

            // The name caption is plain localized text keyed by the KeyCustomerContact property
            // name, not a ColumnName caption.
            result = result.Replace(markers.name, languageHelper.GetText(NameOf<TorleViacAche>.Property(x => x.KeyCustomerContact)));
            result = result.Replace(markers.country, columnProvider.GetContactColName(languageHelper.GetText(NameOf<TorleViacAche>.Property(x => x.Country)), NameOf<UpTimeAddressBook>.Property(x => x.Country)));
            result = result.Replace(markers.primaryPhone, columnProvider.GetContactColName(languageHelper.GetText(NameOf<TorleViacAche>.Property(x => x.Phone1)), NameOf<UpTimeAddressBook>.Property(x => x.Phone1)));
            result = result.Replace(markers.primaryEmail, columnProvider.GetContactColName(languageHelper.GetText(NameOf<TorleViacAche>.Property(x => x.Email1)), NameOf<UpTimeAddressBook>.Property(x => x.Email1)));
            result = result.Replace(markers.position, columnProvider.GetContactColName(languageHelper.GetText(NameOf<UpTimeAddressBook>.Property(x => x.Position)),NameOf<UpTimeAddressBook>.Property(x => x.Position)));
            result = result.Replace(markers.owner, columnProvider.GetContactColName(languageHelper.GetText(NameOf<UpTimeAddressBook>.Property(x => x.OwnerID)),NameOf<UpTimeAddressBook>.Property(x => x.OwnerID)));
            result = result.Replace(markers.salesUnit, columnProvider.GetContactColName(languageHelper.GetText(NameOf<UpTimeAddressBook>.Property(x => x.SalesUnitID)),NameOf<UpTimeAddressBook>.Property(x => x.SalesUnitID)));

            result = result.Replace(markers.account, languageHelper.GetText("CustomerAccount"));

            result = result.Replace(markers.accountPhone, columnProvider.GetAccountColName(languageHelper.GetText("Phone1"),NameOf<UpTimeAddressBook>.Property(x => x.Phone1)));
            result = result.Replace(markers.accountEmail, columnProvider.GetAccountColName(languageHelper.GetText("Email1"),NameOf<UpTimeAddressBook>.Property(x => x.Email1)));

            // The contact name is built from Surname, while the owner name below uses LastName.
            result = result.Replace(markers.namevalue, PostProcessText(contact == null ? string.Empty : new HumanName(contact.FirstName, contact.Surname, contact.MiddleName).ToString()));
            result = result.Replace(markers.countryValue, PostProcessText(contact == null ? string.Empty : contact.Country ?? string.Empty));
            result = result.Replace(markers.primaryPhoneValue, PostProcessText(contact == null ? string.Empty : contact.Phone1 ?? string.Empty));
            result = result.Replace(markers.primaryEmailValue, PostProcessText(contact == null ? string.Empty : contact.Email1 ?? string.Empty));
            result = result.Replace(markers.positionValue, PostProcessText(contact == null ? string.Empty : contact.Position ?? string.Empty));
            // The account is loaded only when the contact exists, so falling back to
            // contact.Company for a null Organization always has a contact to read.
            result = result.Replace(markers.accountvalue, PostProcessText(account == null ? string.Empty : account.Organization ?? contact.Company));
            result = result.Replace(markers.accountPhoneValue, PostProcessText(account == null ? string.Empty : account.Phone1 ?? string.Empty));
            result = result.Replace(markers.accountEmailValue, PostProcessText(account == null ? string.Empty : account.Email1 ?? string.Empty));
            result = result.Replace(markers.salesUnitValue, PostProcessText(salesUnit == null ? string.Empty : salesUnit.SalesUnitName ?? string.Empty));
            result = result.Replace(markers.ownerValue, PostProcessText(owner == null ? string.Empty : new HumanName(owner.FirstName,owner.LastName,owner.MiddleName).ToString()));
            // The loader marker becomes "hidden", and the background marker gets the path returned
            // for the bg_body png.
            result = result.Replace(markers.loaderEnabled, "hidden");
            result = result.Replace(markers.imgpathbg, saveImgFromResxToTemp(Properties.Resources.bg_body, "bg_body", "png"));
            return result;
        }
    }
}
