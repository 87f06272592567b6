/*
 * Builds the HTML content of an information panel for a linked account or lead. GetContent first
 * loads the main record from PStorage, then loads its related records through the record's foreign
 * ids. It then fills the matching resource template by string replacement in a fixed order:
 * localized captions, record values passed through PostProcessText, the loader marker, and finally
 * the background image path. AccountInfo looks up a null linked id through the item mapping in
 * OAStorage and stores the result back in pLinkedId. LeadInfo only uses the id it was given. Every
 * missing record produces empty value cells, not an error.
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
    /// Account panel: the linked account id may be null at construction and is then found through
    /// the item mapping the first time GetContent runs.
    /// </summary>
    class AccountInfo : EntityInfoBase
    {
        private AccountInfo()
        {
        }
        /// <summary>
        /// The third base argument is always null for this panel.
        /// </summary>
        public AccountInfo(string dbID, string pLinkedId) : base(dbID, pLinkedId, null)
        {
        }
        /// <summary>
        /// A fixed pair that is the same for every account: 500 first, 550 second.
        /// </summary>
        public override System.Tuple<int, int> GetDimensions()
        {
            return new Tuple<int, int>(500, 550);
        }        

        public override string GetContent(ConnectionControler cControler)
        {
            // These four stay null unless an id resolves and the account exists, so every value
            // cell below has to handle null.
            UpTimeAddressBook account = null;
            UpTimeClients owner = null;
            UpTimeSalesUnit salesUnit = null;
            UpTimeIndustries industry = null;

            // Stays null when there is no usable id, and ColumnName is constructed with it anyway.
            IEnumerable<Field> fields = null;

            // Only a null id triggers the mapping lookup. An empty string skips it, then also
            // fails the check below, which gives a panel with captions but no values.
            if (pLinkedId == null)
            {
                var mappins = cControler.DataSources.OAStorage.GetMappingsItemByID(oLinkedId);

                if (mappins != null)
                {
                    // Stored back into the field, so later GetContent calls on the same instance
                    // reuse this id and skip the mapping lookup. When there is no mapping, the id
                    // stays null.
                    pLinkedId = mappins.TorleviaEntityID;
                }
            }
            if (!String.IsNullOrEmpty(pLinkedId))
            {
                account = cControler.DataSources.PStorage.GetAccount(pLinkedId);
                // The field list is loaded whenever the id is non-empty, even if no account is
                // found for it.
                fields = cControler.DataSources.PStorage.GetFields();
                if (account != null)
                {
                    // Each related record is fetched by the account's own foreign id. Each fetch
                    // can independently return null, which leaves only that cell empty.
                    owner = cControler.DataSources.PStorage.GetClient(account.OwnerID);
                    salesUnit = cControler.DataSources.PStorage.GetSalesUnit(account.SalesUnitID);
                    industry = cControler.DataSources.PStorage.GetIndustry(account.InDustRiEsID);
                }
            }
            var languageHelper = LocalContent.GetLanguageHelper();
            var result = Properties.Resources.webSchemaAccount;

            // Each caption pairs a localized default text with the entity property name, and
            // ColumnName gets the field list loaded above.
            var columnProvider = new ColumnName(fields);
            var markers = new HtmlMarkers();
            result = result.Replace(markers.entitytypevalue, languageHelper.GetText("AccountTypeName"));
            result = result.Replace(markers.name, columnProvider.GetAccountColName(languageHelper.GetText(NameOf<HtmlMarkers>.Property(x => x.name)), NameOf<UpTimeAddressBook>.Property(x => x.Organization)));
            result = result.Replace(markers.industry, columnProvider.GetAccountColName(languageHelper.GetText(NameOf<HtmlMarkers>.Property(x => x.industry)), NameOf<UpTimeAddressBook>.Property(x => x.InDustRiEsID)));
            result = result.Replace(markers.city, columnProvider.GetAccountColName(languageHelper.GetText(NameOf<HtmlMarkers>.Property(x => x.city)), NameOf<UpTimeAddressBook>.Property(x => x.City)));
            // The country, phone and email captions take their localized key from TorleViacAche
            // property names. The other captions use HtmlMarkers or UpTimeAddressBook names.
            result = result.Replace(markers.country, columnProvider.GetAccountColName(languageHelper.GetText(NameOf<TorleViacAche>.Property(x => x.Country)), NameOf<UpTimeAddressBook>.Property(x => x.Country)));
            result = result.Replace(markers.primaryPhone, columnProvider.GetAccountColName(languageHelper.GetText(NameOf<TorleViacAche>.Property(x => x.Phone1)), NameOf<UpTimeAddressBook>.Property(x => x.Phone1)));
            result = result.Replace(markers.primaryEmail, columnProvider.GetAccountColName(languageHelper.GetText(NameOf<TorleViacAche>.Property(x => x.Email1)), NameOf<UpTimeAddressBook>.Property(x => x.Email1)));
            result = result.Replace(markers.owner, columnProvider.GetAccountColName(languageHelper.GetText(NameOf<UpTimeAddressBook>.Property(x => x.OwnerID)), NameOf<UpTimeAddressBook>.Property(x => x.OwnerID)));
            result = result.Replace(markers.salesUnit, columnProvider.GetAccountColName(languageHelper.GetText(NameOf<UpTimeAddressBook>.Property(x => x.SalesUnitID)), NameOf<UpTimeAddressBook>.Property(x => x.SalesUnitID)));

            // A null account and a null Organization both become an empty string before
            // PostProcessText, so the value marker is replaced in every case.
            result = result.Replace(markers.namevalue, PostProcessText(account == null ? string.Empty : account.Organization ?? string.Empty));

            // The displayed industry is the name from the separately loaded industry record, not
            // the account's raw InDustRiEsID.
            result = result.Replace(markers.industryValue, PostProcessText(industry == null ? string.Empty : industry.InDustRYName ?? string.Empty));
            result = result.Replace(markers.cityValue, PostProcessText(account == null ? string.Empty : account.City ?? string.Empty));
            result = result.Replace(markers.countryValue, PostProcessText(account == null ? string.Empty : account.Country ?? string.Empty));
            
            result = result.Replace(markers.primaryPhoneValue, PostProcessText(account == null ? string.Empty : account.Phone1 ?? string.Empty));
            result = result.Replace(markers.primaryEmailValue, PostProcessText(account == null ? string.Empty : account.Email1 ?? string.Empty));
            result = result.Replace(markers.salesUnitValue, PostProcessText(salesUnit == null ? string.Empty : salesUnit.SalesUnitName ?? string.Empty));
            // The owner's display name is built by HumanName from first, last and middle name, in
            // that argument order.
            result = result.Replace(markers.ownerValue, PostProcessText(owner == null ? string.Empty : new HumanName(owner.FirstName, owner.LastName, owner.MiddleName).ToString()));
            // All data has been loaded by this point, so the loader marker is replaced with the
            // literal "hidden".
            result = result.Replace(markers.loaderEnabled, "hidden");
            // The bg_body resource is passed with its name and the png extension, and the string
            // that saveImgFromResxToTemp returns replaces the background marker.
            result = result.Replace(markers.imgpathbg, saveImgFromResxToTemp(Properties.Resources.bg_body, "bg_body", "png"));
            return result;
        }
    }

    /// <summary>
    /// Lead panel. Unlike the account and contact panels, its GetContent never looks up a null id
    /// through the mapping, so a null id gives empty values.
    /// </summary>
    class LeadInfo : EntityInfoBase
    {
        private LeadInfo()
        {
        }
        public LeadInfo(string dbID, string pLinkedId)
            : base(dbID, pLinkedId, null)
        {
        }
        /// <summary>
        /// Maps an Outlook item id to its entity id through OAStorage, returning null when no
        /// mapping exists.
        /// </summary>
        public static string GetTorleviaEntityId(string outlookId, ConnectionControler cControler)
        {
            var mappings = cControler.DataSources.OAStorage.GetMappingsItemByID(outlookId);

            if (mappings == null)
            {
                return null;
            }

            return mappings.TorleviaEntityID;
        }

        public override string GetContent(ConnectionControler cControler)
        {
            UpTimeOpPtY opportunity = null;
            UpTimeAddressBook contact = null;
            UpTimeAddressBook account = null;
            UpTimeClients owner = null;
            UpTimeSalesUnit salesUnit = null;

            // Stays null when no opportunity is loaded. The state cell is then left empty by the
            // opportunity check rather than by this value.
            TorleviaOpportunityState? opportunityState = null;

            IEnumerable<Field> fields = null;

            // A null or empty id skips all loading, but the captions below are still filled.
            if (!String.IsNullOrEmpty(pLinkedId))
            {
                opportunity = cControler.DataSources.PStorage.GetLead(pLinkedId);
                fields = cControler.DataSources.PStorage.GetFields();
                if (opportunity != null)
                {
                    // Contact, account, owner and sales unit are each fetched by a key stored on
                    // the opportunity.
                    contact = cControler.DataSources.PStorage.GetContact(opportunity.KeyCustomerContact);
                    account = cControler.DataSources.PStorage.GetAccount(opportunity.CustomerAccount);
                    owner = cControler.DataSources.PStorage.GetClient(opportunity.OwnerID);
                    salesUnit = cControler.DataSources.PStorage.GetSalesUnit(opportunity.SalesUnitID);
                    cControler.DataSources.PStorage.GetCurrency(opportunity.CurrencyID);
                    cControler.DataSources.PStorage.GetStage(opportunity.Stage);
                    // The state is derived from the whole opportunity record and cast to
                    // TorleviaOpportunityState.
                    opportunityState = (TorleviaOpportunityState)cControler.DataSources.PStorage.GetOpportunityState(opportunity);
                }
            }
            var languageHelper = LocalContent.GetLanguageHelper();
            var result = Properties.Resources.webSchemaLead;

            var columnProvider = new ColumnName(fields);
            var markers = new HtmlMarkers();

            result = result.Replace(markers.entitytypevalue, languageHelper.GetText("LeadTypeName")).Replace(markers.leadAccountTitle,languageHelper.GetText("LeadAccountTitle")).Replace(markers.leadContactTitle,languageHelper.GetText("LeadContactTitle"));
            result = result.Replace(markers.name, columnProvider.GetLeadColName(languageHelper.GetText("OpportunityName"),NameOf<UpTimeOpPtY>.Property(x => x.OpportunityName)));
            result = result.Replace(markers.ranking, columnProvider.GetLeadColName(languageHelper.GetText("Ranking"), NameOf<UpTimeOpPtY>.Property(x => x.Ranking)));
            result = result.Replace(markers.owner, columnProvider.GetLeadColName(languageHelper.GetText("OwnerID"),NameOf<UpTimeOpPtY>.Property(x => x.OwnerID)));
            result = result.Replace(markers.salesUnit, columnProvider.GetLeadColName(languageHelper.GetText("SalesUnitID"), NameOf<UpTimeOpPtY>.Property(x => x.SalesUnitID)));
            // The state, account and contact-name labels use plain localized text and are not
            // passed through ColumnName.
            result = result.Replace(markers.state, languageHelper.GetText("OpportunityState"));
            result = result.Replace(markers.description, columnProvider.GetLeadColName(languageHelper.GetText("OpportunityDescription"), NameOf<UpTimeOpPtY>.Property(x => x.OpportunityDescription)));

            result = result.Replace(markers.account, languageHelper.GetText("CustomerAccount"));

            // Account captions go through GetAccountColName and contact captions through
            // GetContactColName, even though both use the Phone1 and Email1 property names.
            result = result.Replace(markers.accountPhone, columnProvider.GetAccountColName(languageHelper.GetText("Phone1"), NameOf<UpTimeAddressBook>.Property(x => x.Phone1)));
            result = result.Replace(markers.accountEmail, columnProvider.GetAccountColName(languageHelper.GetText("Email1"), NameOf<UpTimeAddressBook>.Property(x => x.Email1)));
            result = result.Replace(markers.contactName, languageHelper.GetText("contactName"));
            result = result.Replace(markers.contactPhone, columnProvider.GetContactColName(languageHelper.GetText("Phone1"), NameOf<UpTimeAddressBook>.Property(x => x.Phone1)));
            result = result.Replace(markers.contactEmail, columnProvider.GetContactColName(languageHelper.GetText("Email1"), NameOf<UpTimeAddressBook>.Property(x => x.Email1)));
            // Opportunity-guarded cells get a bare empty string without PostProcessText when no
            // opportunity was loaded.
            result = result.Replace(markers.namevalue, opportunity == null ? string.Empty : PostProcessText(opportunity.OpportunityName));
            // Ranking is split into buckets of 20. For example, 45 gives 45/20.0 = 2.25, rounded
            // up to 3, and the RankingStars member named for value 3 is shown. A ranking of 100
            // gives 5 and 0 gives 0. The double division keeps the fraction, so 41 gives 3, not 2.
            // Enum.GetName returns null when no member has that value.
            result = result.Replace(markers.rankingvalue, opportunity == null ? string.Empty : PostProcessText(Enum.GetName(typeof(RankingStars), (int)Math.Ceiling(opportunity.Ranking/(double)20))));
            result = result.Replace(markers.ownerValue, PostProcessText(owner == null ? string.Empty : new HumanName(owner.FirstName, owner.LastName, owner.MiddleName).ToString()));
            result = result.Replace(markers.salesUnitValue, PostProcessText(salesUnit == null ? string.Empty : salesUnit.SalesUnitName ?? string.Empty));

            // OPEN shows openState, WON shows wonState, and every other state shows lostState.
            result = result.Replace(markers.statevalue,opportunity == null ? string.Empty :  PostProcessText(opportunityState == TorleviaOpportunityState.OPEN ? LocalContent.GetLanguageHelper().GetText("openState") : opportunityState == TorleviaOpportunityState.WON ? LocalContent.GetLanguageHelper().GetText("wonState") : LocalContent.GetLanguageHelper().GetText("lostState")));
            // The description is post-processed first, and that result is then converted with
            // TorleviaStringToHtml.
            result = result.Replace(markers.descriptionvalue,opportunity == null ? string.Empty :  new ConversionsHelper().TorleviaStringToHtml(PostProcessText(opportunity.OpportunityDescription)));
            result = result.Replace(markers.titlevalue,opportunity == null ? string.Empty :  PostProcessText(LocalContent.GetLanguageHelper().GetText("TorleviaInfoPanelTitle")));
            // The account is only loaded inside the opportunity branch, so the QuickAccountName
            // fallback for a null Organization always has a loaded opportunity.
            result = result.Replace(markers.accountvalue, PostProcessText(account == null ? string.Empty : account.Organization ?? opportunity.QuickAccountName));
            result = result.Replace(markers.accountPhoneValue, PostProcessText(account == null ? string.Empty : account.Phone1 ?? string.Empty));
            result = result.Replace(markers.accountEmailValue, PostProcessText(account == null ? string.Empty : account.Email1 ?? string.Empty));
            result = result.Replace(markers.contactNameValue, PostProcessText(contact == null ? string.Empty : new HumanName(contact.FirstName,contact.Surname,contact.MiddleName).ToString()));
            // The same guarantee applies to the contact, so its phone and email fall back to the
            // opportunity's QuickPhone and QuickEmail.
            result = result.Replace(markers.contactPhoneValue, PostProcessText(contact == null ? string.Empty : contact.Phone1 ?? opportunity.QuickPhone));
            result = result.Replace(markers.contactEmailValue, PostProcessText(contact == null ? string.Empty : contact.Email1 ?? opportunity.QuickEmail));
            // Passed by ref so the base helper can substitute the image markers into this same
            // string before the loader and background markers are handled.
            ReplaceImageMarkers(ref result);

            result = result.Replace(markers.loaderEnabled, "hidden");
            result = result.Replace(markers.imgpathbg, saveImgFromResxToTemp(Properties.Resources.bg_body, "bg_body", "png"));
            return result;
            
        }
    }
}
