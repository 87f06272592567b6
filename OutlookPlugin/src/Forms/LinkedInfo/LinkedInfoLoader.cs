/*
 * Shows, inside a WinForms WebBrowser, an HTML panel about the database record linked to an
 * Outlook item. LinkedInfoLoader first shows a loading page. LoadContent then finds the item's
 * database, picks a connection controller for it and takes full database access under a static
 * lock. It turns the item into an EntityInfoBase subclass (opportunity or lead, address book, or
 * account), whose GetContent builds the HTML. Each time a linked entity is assigned, Resized is
 * raised with that entity's dimensions. OpptyInfo builds the opportunity page by replacing markers
 * in a resource template with localized labels and record values.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AlvaFen;
using AlvaFen.Database.OfficeAddin;
using OutlookPlugin.Database.OfficeApp;

namespace OutlookPlugin.Forms.LinkedInfo
{
    using System.Runtime.InteropServices;

    using Microsoft.Office.Interop.Outlook;

    using AlvaFen.Database.EntityModel;
    using AlvaFen.Languages;
    using AlvaFen.Utils.Formatter;

    using Resources = OutlookPlugin.Properties.Resources;

    public class LinkedInfoLoader
    {
        /// <summary>
        /// Static, so it is shared by every loader instance: only one LoadContent at a time can
        /// hold full database access through this class.
        /// </summary>
        private static readonly object dbLock = new object();

        /// <summary>
        /// The Outlook item, held as object; LoadContent branches on its runtime type (mail, task,
        /// contact, appointment).
        /// </summary>
        private readonly object oItem;

        private readonly WebBrowser webBrowser;

        /// <summary>
        /// Holds the last HTML assigned through BrowserDocumentText; webBrowser_DocumentCompleted
        /// compares the browser's text against it.
        /// </summary>
        private string _lastBrowserText = string.Empty;

        private EntityInfoBase _linkedEntityInfo;

        private Core.ConnectionControler cController;

        /// <summary>
        /// The handler is attached before the first assignment, so the loading page is also checked
        /// when it completes. No Resized handlers can exist yet, so the resize raised by the
        /// default EntityInfoBase below reaches nobody.
        /// </summary>
        public LinkedInfoLoader(WebBrowser webBrowser, object oItem)
        {
            this.webBrowser = webBrowser;
            this.webBrowser.DocumentCompleted += this.webBrowser_DocumentCompleted;

            this.oItem = oItem;

            this.BrowserDocumentText = new LoaderInfo().GetContent(null);
            this.webBrowser.Refresh();

            this.linkedEntityInfo = new EntityInfoBase();
        }

        /// <summary>
        /// The setter skips the resize for null. Every non-null assignment raises Resized, with
        /// GetDimensions' Item1 as the width and Item2 as the height.
        /// </summary>
        private EntityInfoBase linkedEntityInfo
        {
            get
            {
                return this._linkedEntityInfo;
            }

            set
            {
                this._linkedEntityInfo = value;

                if (this._linkedEntityInfo != null)
                {
                    var dim = this._linkedEntityInfo.GetDimensions();
                    this.OnResize(new ResizeEventArgs(dim.Item1, dim.Item2));
                }
            }
        }

        /// <summary>
        /// The setter writes both the browser and _lastBrowserText, so the DocumentCompleted check
        /// treats this text as the wanted content.
        /// </summary>
        protected string BrowserDocumentText
        {
            get
            {
                return this.webBrowser.DocumentText;
            }
            set
            {
                this.webBrowser.DocumentText = value;
                this._lastBrowserText = value;
            }
        }

        public event ResizeEventHandler Resized;

        /// <summary>
        /// Runs after every completed load. Re-assigning the text starts another load, and its
        /// completion runs this check again until the texts match.
        /// </summary>
        private void webBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            if (this.webBrowser.DocumentText != this._lastBrowserText)
            {
                // restore text when some third-party programm overwrites something
                this.webBrowser.DocumentText = this._lastBrowserText;
            }
        }

        /// <summary>
        /// Raises Resized only when a handler is attached, since invoking a null delegate would
        /// throw.
        /// </summary>
        protected virtual void OnResize(ResizeEventArgs e)
        {
            if (this.Resized != null)
            {
                this.Resized(this, e);
            }
        }

        /// <summary>
        /// Maps the Outlook EntryID to the stored entity id through OAStorage, then loads the task.
        /// Needs cController, which only LoadContent sets before calling this. The COM object is
        /// released once EntryID has been read.
        /// </summary>
        private void InitByOutlookType(TaskItem taskItem)
        {
            var opptyId = this.cController.DataSources.OAStorage.GetTorleviaEntityID(taskItem.EntryID, OAStorage.EntityType.Task);
            var task = this.cController.DataSources.PStorage.GetTaskById(opptyId);
            Marshal.ReleaseComObject(taskItem);

            this.InitAddressBook(task.OpPtYID, task.AddressBookID);
        }

        /// <summary>
        /// Same steps as the task overload, but uses the Appointment mapping type and the
        /// appointment table.
        /// </summary>
        private void InitByOutlookType(AppointmentItem appointmentItem)
        {
            var opptyId = this.cController.DataSources.OAStorage.GetTorleviaEntityID(appointmentItem.EntryID, OAStorage.EntityType.Appointment);
            var task = this.cController.DataSources.PStorage.GetAppointmentById(opptyId);
            Marshal.ReleaseComObject(appointmentItem);

            this.InitAddressBook(task.OpPtYID, task.AddressBookID);
        }

        /// <summary>
        /// An opportunity id wins over an address book id. If the controller's dbID is empty, or
        /// both ids are empty, linkedEntityInfo keeps its previous value (the default
        /// EntityInfoBase from the constructor).
        /// </summary>
        private void InitAddressBook(string opptyID, string addressbookId)
        {
            if (!string.IsNullOrEmpty(this.cController.dbID))
            {
                if (!string.IsNullOrEmpty(opptyID))
                {
                    this.linkedEntityInfo = new OpptyLeadInfo(this.cController.dbID, opptyID);
                }
                else if (!string.IsNullOrEmpty(addressbookId))
                {
                    this.linkedEntityInfo = new AddressBookInfo(this.cController.dbID, addressbookId);
                }
            }
        }

        /// <summary>
        /// Reads the opportunity id and database id from the mail's custom user properties, with no
        /// database call. This lets LoadContent run it before any controller exists. If either
        /// value is empty, the default entity stays in place.
        /// </summary>
        private void InitByOutlookType(MailItem mailItem)
        {
            var oppyID = (string)OutlookStorage.GetItemProperty(CustomUserPropertyName.OpptyID, mailItem.ItemProperties);
            var oppyDBId = (string)OutlookStorage.GetItemProperty(CustomUserPropertyName.LastAssignedDbID, mailItem.ItemProperties);
            Marshal.ReleaseComObject(mailItem);
            if (!string.IsNullOrEmpty(oppyDBId) && !string.IsNullOrEmpty(oppyID))
            {
                this.linkedEntityInfo = new OpptyLeadInfo(oppyDBId, oppyID);
            }
        }

        /// <summary>
        /// Links a contact to its account instead of to the contact itself, using the controller's
        /// dbID. A contact with no AccountID leaves the default entity in place.
        /// </summary>
        private void InitByOutlookType(ContactItem oContact)
        {
            var pID = this.cController.DataSources.OAStorage.GetTorleviaEntityID(oContact.EntryID, OAStorage.EntityType.Contact);
            var pContact = this.cController.DataSources.PStorage.GetContactById(pID);

            if (!string.IsNullOrEmpty(pContact.AccountID))
            {
                this.linkedEntityInfo = new AccountInfo(this.cController.dbID, pContact.AccountID);
            }
            Marshal.ReleaseComObject(oContact);
        }

        /// <summary>
        /// Mail items are resolved first because their database id comes from item properties.
        /// Other items get it from EntryID through TryGetDbId, using late-bound dynamic access. No
        /// matching controller shows the not-linked page. Any exception inside the lock shows the
        /// error page and is logged, and the finally block always gives back the full access
        /// requested before it.
        /// </summary>
        public void LoadContent()
        {
            string dbID;
            if (this.oItem is MailItem)
            {
                this.InitByOutlookType((MailItem)this.oItem);
                // If the mail had no link properties, this is the dbID of the default
                // EntityInfoBase set in the constructor.
                dbID = this.linkedEntityInfo.dbID;
            }
            else
            {
                dbID = EntityInfoBase.TryGetDbId(((dynamic)this.oItem).EntryID);
            }

            this.cController = LocalContent.GetCCManager().GetControlerByDbId(dbID);

            if (this.cController != null)
            {
                lock (dbLock)
                {
                    try
                    {
                        this.cController.GetDBAccess(AlvaFen.Core.ConnectionControlerBase.AccessTo.FullAcsess);

                        if (this.oItem is TaskItem)
                        {
                            this.InitByOutlookType((TaskItem)this.oItem);
                        }
                        else if (this.oItem is ContactItem)
                        {
                            this.InitByOutlookType((ContactItem)this.oItem);
                        }
                        else if (this.oItem is AppointmentItem)
                        {
                            this.InitByOutlookType((AppointmentItem)this.oItem);
                        }
                        // For mail, linkedEntityInfo was already set before the lock. The HTML is
                        // still built here, under the lock and with full access.
                        this.BrowserDocumentText = this.linkedEntityInfo.GetContent(this.cController);
                    }
                    catch (System.Exception ex)
                    {
                        this.BrowserDocumentText = new ErrorInfo().GetContent(null);
                        LocalContent.GetLogger().LogIt(ex, NLog.LogLevel.Error);
                    }
                    finally 
                    {
                        this.cController.RemoveDBAccess(AlvaFen.Core.ConnectionControlerBase.AccessTo.FullAcsess);
                    }
                }
            }
            else
            {
                this.BrowserDocumentText = new NotLinkedInfo().GetContent(null);
            }
        }

        /// <summary>
        /// Carries the width and height that the linkedEntityInfo setter takes from GetDimensions.
        /// </summary>
        public class ResizeEventArgs : EventArgs
        {
            public ResizeEventArgs(int width, int height)
            {
                this.Width = width;
                this.Height = height;
            }

            public int Width { get; set; }

            public int Height { get; set; }
        }

        public delegate void ResizeEventHandler(LinkedInfoLoader o, ResizeEventArgs e);
    }

    /// <summary>
    /// The stored id may point to an opportunity or a lead. The opportunity table is checked first,
    /// then leads, and otherwise the generic EntityInfoBase content is returned. An empty id takes
    /// the same fallback.
    /// </summary>
    class OpptyLeadInfo : EntityInfoBase
    {
        private OpptyLeadInfo() { }

        public OpptyLeadInfo(string dbID, string pLinkedId)
            : base(dbID, pLinkedId, null)
        {
        }

        public override string GetContent(Core.ConnectionControler cController)
        {
            if (!string.IsNullOrEmpty(this.pLinkedId))
            {
                if (cController.DataSources.PStorage.GetOpportunity(this.pLinkedId) != null)
                {
                    return new OpptyInfo(this.dbID, this.pLinkedId).GetContent(cController);
                }
                if (cController.DataSources.PStorage.GetLead(this.pLinkedId) != null)
                {
                    return new LeadInfo(this.dbID, this.pLinkedId).GetContent(cController);
                }
                return new EntityInfoBase().GetContent(cController);
            }
            return new EntityInfoBase().GetContent(cController);
        }
    }

    class OpptyInfo : EntityInfoBase
    {
        private OpptyInfo() { }

        public OpptyInfo(string dbID, string pLinkedId)
            : base(dbID, pLinkedId, null)
        {
        }

        /// <summary>
        /// Returns null when OAStorage has no mapping for the Outlook id.
        /// </summary>
        public static string GetTorleviaEntityId(string outlookId, Core.ConnectionControler cControler)
        {
            var map = cControler.DataSources.OAStorage.GetMappingsItemByID(outlookId);
            return map != null ? map.TorleviaEntityID : null;
        }

        /// <summary>
        /// The opportunity and its related records load only when pLinkedId is non-empty and the
        /// opportunity exists. Otherwise every value marker becomes empty while the labels are
        /// still filled. The field list goes to ColumnName, which supplies the column captions used
        /// for the labels.
        /// </summary>
        public override string GetContent(Core.ConnectionControler cControler)
        {
            UpTimeOpPtY oppty = null;
            UpTimeAddressBook contact = null;
            UpTimeAddressBook accountAdd = null;
            UpTimeClients owner = null;
            UpTimeSalesUnit salesUnit = null;
            UpTimeStage stage = null;
            UpTimeCurrency currency = null;
            IEnumerable<Field> fields = null;
            int? stateVal = null;

            if (!string.IsNullOrEmpty(this.pLinkedId))
            {
                oppty = cControler.DataSources.PStorage.GetOpportunity(this.pLinkedId);
                fields = cControler.DataSources.PStorage.GetFields();
                if (oppty != null)
                {
                    contact = cControler.DataSources.PStorage.GetContact(oppty.KeyCustomerContact);
                    accountAdd = cControler.DataSources.PStorage.GetAccount(oppty.CustomerAccount);
                    owner = cControler.DataSources.PStorage.GetClient(oppty.OwnerID);
                    salesUnit = cControler.DataSources.PStorage.GetSalesUnit(oppty.SalesUnitID);
                    currency = cControler.DataSources.PStorage.GetCurrency(oppty.CurrencyID);
                    stage = cControler.DataSources.PStorage.GetStage(oppty.Stage);
                    stateVal = cControler.DataSources.PStorage.GetOpportunityState(oppty);
                }
            }
            var lang = LocalContent.GetLanguageHelper();
            var open = new ColumnName(fields);
            // String.Replace replaces every occurrence, so a marker used more than once in the
            // template is filled everywhere it appears.
            string retVal = Resources.webSchemaOpportunity;

            var markers = new HtmlMarkers();

            retVal = retVal.Replace(markers.entitytypevalue, lang.GetText("OpportunityTypeName"));
            retVal = retVal.Replace(markers.opptyAccountTitle, lang.GetText(NameOf<HtmlMarkers>.Property(x => x.opptyAccountTitle)));
            retVal = retVal.Replace(markers.opptyContactTitle, lang.GetText("OpptyContactTitle"));

            retVal = retVal.Replace(markers.name, open.GetOpptyColName(lang.GetText("OpportunityName"), NameOf<UpTimeOpPtY>.Property(x => x.OpportunityName)));
            retVal = retVal.Replace(markers.value, open.GetOpptyColName(lang.GetText("OpportunityValue"), NameOf<UpTimeOpPtY>.Property(x => x.OpportunityValueForeGIn)));
            retVal = retVal.Replace(markers.closingdate, open.GetOpptyColName(lang.GetText("ClosingDate"), NameOf<UpTimeOpPtY>.Property(x => x.ClosingDate)));
            retVal = retVal.Replace(markers.ranking, open.GetOpptyColName(lang.GetText("Ranking"), NameOf<UpTimeOpPtY>.Property(x => x.Ranking)));
            retVal = retVal.Replace(markers.salestep, open.GetOpptyColName(lang.GetText("Stage"), NameOf<UpTimeOpPtY>.Property(x => x.Stage)));
            retVal = retVal.Replace(markers.owner, open.GetOpptyColName(lang.GetText("OwnerID"), NameOf<UpTimeOpPtY>.Property(x => x.OwnerID)));
            retVal = retVal.Replace(markers.salesUnit, open.GetOpptyColName(lang.GetText("SalesUnitID"), NameOf<UpTimeOpPtY>.Property(x => x.SalesUnitID)));
            retVal = retVal.Replace(markers.state, lang.GetText("OpportunityState"));
            retVal = retVal.Replace(markers.description, open.GetOpptyColName(lang.GetText("OpportunityDescription"), NameOf<UpTimeOpPtY>.Property(x => x.OpportunityDescription)));
            retVal = retVal.Replace(markers.account, lang.GetText("CustomerAccount"));
            retVal = retVal.Replace(markers.accountPhone, open.GetAccountColName(lang.GetText("Phone1"), NameOf<UpTimeAddressBook>.Property(x => x.Phone1)));
            retVal = retVal.Replace(markers.accountEmail, open.GetAccountColName(lang.GetText("Email1"), NameOf<UpTimeAddressBook>.Property(x => x.Email1)));
            retVal = retVal.Replace(markers.contactName, lang.GetText("contactName"));
            retVal = retVal.Replace(markers.contactPhone, open.GetContactColName(lang.GetText("Phone1"), NameOf<UpTimeAddressBook>.Property(x => x.Phone1)));
            retVal = retVal.Replace(markers.contactEmail, open.GetContactColName(lang.GetText("Email1"), NameOf<UpTimeAddressBook>.Property(x => x.Email1)));

            // "N" gives group separators and two decimals by current culture. For example, 1234.5
            // with symbol "€" becomes "1,234.50 €" in an English culture. With no value the result
            // is " €", with the leading space kept.
            retVal = retVal.Replace(markers.valuevalue, oppty != null
                ? this.PostProcessText(string.Format("{0} {1}", oppty.OpportunityValue.HasValue ? oppty.OpportunityValue.GetValueOrDefault().ToString("N") : String.Empty, currency != null ? (currency.Symbol ?? string.Empty) : string.Empty))
                : string.Empty);
            
            retVal = retVal.Replace(markers.namevalue, oppty != null
                ? this.PostProcessText(oppty.OpportunityName)
                : string.Empty);
            retVal = retVal.Replace(markers.closingdatevalue, oppty != null
                ? this.PostProcessText(oppty.ClosingDate.HasValue ? oppty.ClosingDate.Value.ToString("dd.MM.yyyy") : string.Empty)
                : string.Empty);
            // Maps a ranking to stars by dividing by 20 and rounding up. For example, 45 gives
            // 2.25, then 3, then the RankingStars name for 3. A ranking of 0 gives 0. A value with
            // no enum member makes Enum.GetName return null.
            retVal = retVal.Replace(markers.rankingvalue, oppty != null
                ? this.PostProcessText(Enum.GetName(typeof(RankingStars), (int)Math.Ceiling(oppty.Ranking / 20.0)))
                : string.Empty);
            retVal = retVal.Replace(markers.titlevalue, oppty != null ? this.PostProcessText(LocalContent.GetLanguageHelper().GetText("TorleviaInfoPanelTitle")) : string.Empty);
            // With no key contact, the opportunity's quick email is used. Otherwise the contact's
            // Email1 is used, or empty if that contact was not found. The phone line below follows
            // the same rule.
            retVal = retVal.Replace(markers.emailvalue, oppty != null ? this.PostProcessText(string.IsNullOrEmpty(oppty.KeyCustomerContact) ? oppty.QuickEmail : (contact != null ? contact.Email1 : string.Empty)) : string.Empty);
            retVal = retVal.Replace(markers.phonevalue, oppty != null ? this.PostProcessText(string.IsNullOrEmpty(oppty.KeyCustomerContact) ? oppty.QuickPhone : (contact != null ? contact.Phone1 : string.Empty)) : string.Empty);
            retVal = retVal.Replace(markers.salesstepvalue, oppty != null
                ? this.PostProcessText(stage != null ? stage.StageName ?? string.Empty : string.Empty)
                : string.Empty);
            
            // A state of 0 shows the open text and 2 shows the won text. Every other value, null
            // included, shows the lost text.
            retVal = retVal.Replace(markers.statevalue, oppty != null
                                                                        ? this.PostProcessText((stateVal == 0) ? LocalContent.GetLanguageHelper().GetText("openState") : ((stateVal == 2) ? LocalContent.GetLanguageHelper().GetText("wonState") : LocalContent.GetLanguageHelper().GetText("lostState")))
                                                                        : string.Empty);
            
            // The description is post-processed first and then converted to HTML by
            // TorleviaStringToHtml.
            retVal = retVal.Replace(markers.descriptionvalue, oppty != null
                                                                        ? new Utils.ConversionsHelper().TorleviaStringToHtml(this.PostProcessText(oppty.OpportunityDescription))
                                                                        : string.Empty);

            // These lines run even without an opportunity. accountAdd, contact, salesUnit and
            // owner are only loaded when it exists, so they are null then and give empty text. A
            // null Organization falls back to the quick account name.
            retVal = retVal.Replace(markers.accountvalue, PostProcessText(accountAdd != null ? accountAdd.Organization ?? oppty.QuickAccountName : string.Empty));
            retVal = retVal.Replace(markers.accountPhoneValue, PostProcessText(accountAdd != null ? accountAdd.Phone1 ?? string.Empty : string.Empty));
            retVal = retVal.Replace(markers.accountEmailValue, PostProcessText(accountAdd != null ? accountAdd.Email1 ?? string.Empty : string.Empty));
            // HumanName is built from first name, surname and middle name in that order.
            retVal = retVal.Replace(markers.contactNameValue, PostProcessText(contact != null ? (new HumanName(contact.FirstName, contact.Surname, contact.MiddleName)).ToString() : String.Empty));
            retVal = retVal.Replace(markers.contactPhoneValue, PostProcessText(contact != null ? contact.Phone1 ?? oppty.QuickPhone : String.Empty));
            retVal = retVal.Replace(markers.contactEmailValue, PostProcessText(contact != null ? contact.Email1 ?? oppty.QuickEmail : String.Empty));
            retVal = retVal.Replace(markers.salesUnitValue, PostProcessText(salesUnit != null ? salesUnit.SalesUnitName ?? string.Empty : string.Empty));
            retVal = retVal.Replace(markers.ownerValue, PostProcessText(owner != null ? (new HumanName(owner.FirstName, owner.LastName, owner.MiddleName)).ToString() : String.Empty));

            // Image markers are replaced in place through the ref argument before the final two
            // replacements.
            this.ReplaceImageMarkers(ref retVal);

            // The loader marker becomes "hidden" so the loading indicator does not show. The
            // background path comes from writing the bg_body resource out as a temporary png.
            return retVal.Replace(markers.loaderEnabled, "hidden")
                         .Replace(markers.imgpathbg, this.saveImgFromResxToTemp(Resources.bg_body, "bg_body", "png"));
        }
    }

}
