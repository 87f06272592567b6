/*
 * Saves selected Outlook mail, contacts and attachments into a sales database as leads or
 * documents, and checks whether Outlook folders are linked to a database. Each public action
 * passes its work to WrappToActionStruct, which works out the database id, asks for access, runs
 * the work, gives access back and turns exceptions into popups. The work methods do not show their
 * result popup themselves: they return an Action, which the wrapper runs only after access has
 * been given back and the work finished without throwing. Saving a lead writes LastAssignedDBID
 * onto the Outlook item, and TryToFindDbID reads that property later to send the same item to the
 * same database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Threading.Tasks;
using System.Windows.Controls;
using AlvaFen.Core;
using AlvaFen.Utils;
using AlvaFen.Entities;
using Outlook = Microsoft.Office.Interop.Outlook;
using AlvaFen.Database.EntityModel;
using OutlookPlugin.Core;
using OutlookPlugin.Database;
using OutlookPlugin.Database.OfficeApp;
using OutlookPlugin.Forms;
using OutlookPlugin.Outlook2010;
using AlvaFen.Remapping;
using AlvaFen.PopupForms;
using AlvaFen.Database.OfficeAddin;
using DocumentManager;
using Task = System.Threading.Tasks.Task;

namespace OutlookPlugin.Actions
{
    class Actions : ActionBase
    {
        /// <summary>
        /// Tells WrappToActionStruct how to get dbID: AutoFind searches from outlookItem, AskForNew
        /// always shows the pipeline chooser, Use keeps the given dbID, and UseActiveDB takes the
        /// active id and falls back to the chooser when it is empty.
        /// </summary>
        public enum DbIdOption
        {
            AutoFind
           ,AskForNew
           ,Use
           ,UseActiveDB
        }
        
        public Actions(DbIdOption dbIdOption, string dbID)
        {
            _contructor(dbIdOption, dbID);
        }

        /// <summary>
        /// AutoFind needs this overload, because with a null outlookItem the wrapper returns
        /// default(T) without running anything.
        /// </summary>
        public Actions(DbIdOption dbIdOption, dynamic outlookItem)
        {
            _contructor(dbIdOption, dbID: null, outlookItem: outlookItem);
        }

        /// <summary>
        /// Changed to Use after the first wrapped call, so later actions on the same instance keep
        /// the dbID already worked out instead of searching or asking again.
        /// </summary>
        private DbIdOption dbIdOption { get; set; }
        private dynamic outlookItem { get; set; }


        private void _contructor(DbIdOption dbIdOption, string dbID, dynamic outlookItem=null)
        {
            this.dbIdOption = dbIdOption;
            this.dbID = dbID;
            this.outlookItem = outlookItem;
        }

        /// <summary>
        /// Shared pipeline for every public action. It resolves dbID, gets access, checks
        /// permission, runs mainMethod, gives access back and then runs ifOKAction; every exit sets
        /// Globals.IsSyncWaiting back to false. The T result is default(T) whenever access is
        /// refused or any exception is caught. The names in the start and end log lines are read
        /// inside this method, so they show the wrapper's name and not the calling action's.
        /// </summary>
        private T WrappToActionStruct<T>(Action beforeAccess, Func<bool> accessMethod, Func<bool> removeAccessMethod, Func<T> mainMethod, Action ifOKAction, Action<Exception> onException, params object[] otherParams)
        {
            T returnValue = default(T);

            Globals.logHelper.LogIt($"Action start > {MethodBase.GetCurrentMethod().Name}", NLog.LogLevel.Debug);
            // Set before any chooser dialog or database work, and cleared on each of the three
            // return paths.
            Globals.IsSyncWaiting = true;
            beforeAccess();
            if (dbIdOption == Actions.DbIdOption.UseActiveDB)
            {
                dbID = GetActiveDbID();
                if (String.IsNullOrEmpty(dbID))
                {
                    ShowPipelineChooser();
                }
            }
            else if (dbIdOption == Actions.DbIdOption.AskForNew)
            {
                ShowPipelineChooser();
            }
            else if (dbIdOption == Actions.DbIdOption.AutoFind)
            {
                // AutoFind has nothing to search from, so it leaves early without calling
                // accessMethod, and access never needs to be given back.
                if (outlookItem == null)
                {
                    Globals.IsSyncWaiting = false;
                    return returnValue;
                }
                dbID = TryToFindDbID(outlookItem);
                if(String.IsNullOrEmpty(dbID))
                {
                    ShowPipelineChooser();
                }
            }
            else if (dbIdOption == Actions.DbIdOption.Use)
            {
                dbID = dbID;
            }

            // Stores the resolution so later calls on this instance skip the lookup and reuse
            // dbID.
            dbIdOption = Actions.DbIdOption.Use;

            // When access is refused the work is skipped and removeAccessMethod is not called,
            // because nothing was acquired.
            if (!accessMethod())
            {
                Globals.IsSyncWaiting = false;
                return returnValue;
            }

            try
            {
                // The permission check runs only when the caller placed an ObjectAsType in
                // otherParams, and only the first one counts. For example, SaveContactAsLead
                // passes ObjectAsType.Lead, so lead permission is checked before any work starts.
                if (otherParams.Any(x => x.GetType() == typeof(ObjectAsType)))
                {
                    isActionAlowed(otherParams.Where(x => x.GetType() == typeof(ObjectAsType)).Cast<ObjectAsType>().First(), -1);
                }

                returnValue = mainMethod();
                removeAccessMethod();
                // Runs after access has been given back, so the success popup shown by the
                // deferred Action does not hold the database lock.
                ifOKAction();
            }
            catch (NotEnoughPermissions ex)
            {
                Globals.logHelper.LogIt(ex, NLog.LogLevel.Error);
                removeAccessMethod();
                LocalContent.GetPopups().ShowMessageNotEnoughPermissions();
            }
            catch (TorleviaCacheException pcex)
            {
                Globals.logHelper.LogIt(string.Format("{0} > TorleviaCache error.", System.Reflection.MethodBase.GetCurrentMethod().Name), NLog.LogLevel.Info);
                removeAccessMethod();
                LocalContent.GetPopups().ShowMessageCreateLeadWarn();
            }
            catch (NoSelection nsexc)
            {
                Globals.logHelper.LogIt(string.Format("{0} > Selection was empty.", System.Reflection.MethodBase.GetCurrentMethod().Name), NLog.LogLevel.Info);
                removeAccessMethod();
                LocalContent.GetPopups().ShowMessageNoSelection();
            }
            catch (Exception exc)
            {
                Globals.logHelper.LogIt(exc, NLog.LogLevel.Error);
                removeAccessMethod();
                // Runs the action's own error popup first; the generic "cannot do this action"
                // popup follows it.
                onException(exc);
                LocalContent.GetPopups().ShowMessageCannotDoThisAction();
            }
            finally
            {
                Globals.logHelper.LogIt($"Action end > {MethodBase.GetCurrentMethod().Name}", NLog.LogLevel.Debug);
                Globals.IsSyncWaiting = false;
            }
;
            return returnValue;
        }

        public void ShowOpportunityChooser(DocumentManager.MainWindow.FunctionTargetType functiontargetype)
        {
            ShowDocumentManagerWindow(outlookItem, functiontargetype, null);
        }

        /// <summary>
        /// Finds which connection's database an Outlook folder, item or selection belongs to, and
        /// returns null when nothing matches. It sets CCManager.NoPopUps before the search.
        /// </summary>
        public static string TryToFindDbID(dynamic outlookItems)
        {
            Func<string, string> foundDbID;
            Globals.CCManager.NoPopUps = true;
            if (outlookItems == null) return null;

            string _dbid = null;
            dynamic selectedItem = null;
            // Writes its result into the captured _dbid, so the callers ignore its return value
            // and read _dbid. For each controller it first looks for an exact EntryID match, then
            // checks whether the input contains one of the controller's folder names. A name match
            // does not stop the outer loop, so the next controller's EntryID loop can still
            // replace it before the non-empty check ends the scan.
            foundDbID = (IdOrName) =>
                {
                    Globals.CCManager.FillControlersEntryIDList();
                    foreach (ConnectionControler cc in Globals.CCManager.GetControlers())
                    {
                        foreach (string entryid in cc.FoldersEntryIDs)
                        {
                            if (IdOrName == entryid)
                            {
                                _dbid = cc.dbID;
                                break;
                            }
                        }
                        if (!string.IsNullOrEmpty(_dbid))
                            break;

                        foreach (string fldr in cc.FoldersNames)
                        {
                            if (IdOrName.Contains(fldr))
                            {
                                _dbid = cc.dbID;
                                break;
                            }
                        }
                    }
                    return _dbid;
                };

            // Folders are matched by their own EntryID, without the item checks below.
            if (outlookItems is Outlook.MAPIFolder || outlookItems is Outlook.Folder)
            {
                foundDbID(outlookItems.EntryID);
                return _dbid;
            }

            try
            {

                // For a collection with items only the first item is used; for example, a
                // three-mail Selection is resolved from its first mail alone. An empty collection,
                // or an object whose Count throws because it is not a collection, is treated as
                // the single item itself.
                if (outlookItems.Count > 0)
                {
                    foreach (var item in outlookItems)
                    {
                        selectedItem = item;
                        break;
                    }
                }
                else
                {
                    selectedItem = outlookItems;
                }
            }
            catch
            {
                selectedItem = outlookItems;
            }

            // Mail and contacts carry their database in the LastAssignedDBID property that
            // _saveObjectAsLead writes. An empty value becomes null, and a missing property or a
            // COM error leaves _dbid null.
            if (selectedItem is Outlook.MailItem || selectedItem is Outlook.ContactItem)
            {
                dynamic t;

                try
                {
                    t = selectedItem.ItemProperties["LastAssignedDBID"];
                    if (t != null)
                    {
                        _dbid = !String.IsNullOrEmpty(t.Value) ? t.Value : null;
                    }
                }
                catch
                {

                }
                return _dbid;
            }

            // Tasks and appointments have no stored id, so the explorer's current folder EntryID
            // is searched instead; with no active explorer the result stays null.
            if (selectedItem is Outlook.TaskItem || selectedItem is Outlook.AppointmentItem)
            {
                dynamic selectionFolder;
                if (Globals.application.ActiveExplorer() != null)
                {
                    selectionFolder = Globals.application.ActiveExplorer().CurrentFolder;
                    foundDbID(selectionFolder.EntryID);
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(selectionFolder);
                }
                return _dbid;
            }

            try
            {
                // Last fallback: the Parent's Name is passed to the lambda, where it is compared
                // both to EntryIDs and, by substring, to folder names. Any failure is ignored and
                // _dbid is returned as it stands.
                selectedItem = outlookItems.Parent;
                foundDbID(selectedItem.Name);
            }
            catch
            {

            }

            return _dbid;
        }

        public bool IsContainingFolderActive(Outlook.MAPIFolder folder)
        {
            return isCurrentFolderActive();
        }

        /// <summary>
        /// Uses offline CacheCheck access instead of DbAccess, and returns false whenever the
        /// wrapper fails.
        /// </summary>
        public bool IsCurrentFolderActive()
        {
            return WrappToActionStruct<bool>(
                    beforeAccess: () => { },
                    accessMethod: () => { return getAccessOffline(AccessTo.CacheCheck, VerbosityMode.Outlook, false); },
                    removeAccessMethod: () => { return RemoveAccess(AccessTo.CacheCheck); },
                    mainMethod: () => { return isCurrentFolderActive(); },
                    ifOKAction: () => { },
                    onException: (ex) => { },
                    otherParams: new object[0]
                );
        }

        /// <summary>
        /// The Action returned by saveEmailAs is kept in defaultAct and run by ifOKAction, so its
        /// popup appears only after DbAccess has been given back. objectAsType goes into
        /// otherParams so the wrapper checks lead or document permission before saving.
        /// </summary>
        public void SaveEmailAs(List<dynamic> selectedItems, ActionBase.ObjectAsType objectAsType, string stageID = "", string opID = "")
        {
            var defaultAct = new Action(() => { });
            WrappToActionStruct<bool>(
               beforeAccess: () => { },
               accessMethod: () => { return getAccess(AccessTo.DbAccess, VerbosityMode.Outlook, false); },
               removeAccessMethod: () => { return RemoveAccess(AccessTo.DbAccess); },
               mainMethod: () => { defaultAct=saveEmailAs(selectedItems, objectAsType, stageID, opID); return true; },
               ifOKAction: () => { defaultAct();  },
               onException: (ex) => 
               {
                   // Hands actionByObjectType a lead-error popup and an attachment-error popup
                   // together with objectAsType.
                   actionByObjectType(objectAsType
                       , ()=> { LocalContent.GetPopups().ShowMessageCreateLeadError(ex); }
                       , ()=> { LocalContent.GetPopups().ShowMessageCreateAttachError(ex); }
                       );
               },
               otherParams: new object[] { objectAsType }
            );
        }

        /// <summary>
        /// Same deferred-popup pattern as SaveEmailAs, always checked as a Lead action.
        /// </summary>
        public void SaveContactAsLead(List<dynamic> selectedItems)
        {
            var defaultAct = new Action(() => { });
            WrappToActionStruct<bool>(
               beforeAccess: () => { },
               accessMethod: ()=> { return getAccess(AccessTo.DbAccess, VerbosityMode.Outlook, false); },
               removeAccessMethod: () => { return RemoveAccess(AccessTo.DbAccess); },
               mainMethod: () => { defaultAct =  saveContactAsLead(selectedItems); return true; },
               ifOKAction: () => { defaultAct(); },
               onException: (ex) => { },
               otherParams: new object[] { ObjectAsType.Lead }
            );
        }

        /// <summary>
        /// Same check as isCurrentFolderActive, but for a given folder instead of the explorer's
        /// current one.
        /// </summary>
        private bool isContainingFolderActive(Outlook.MAPIFolder folder)
        {
            return _isFolderActive(folder);
        }

        private bool isCurrentFolderActive()
        {
            return _isFolderActive(null);
        }

        /// <summary>
        /// Returns false for the drafts folder. Returns true for Post and Note folders without any
        /// database check, so mail folders always count as active. Other folders are active only
        /// when their EntryID equals the active contacts, calendar or tasks folder id.
        /// </summary>
        private bool _isFolderActive(Outlook.MAPIFolder folder)
        {
            Outlook.MAPIFolder selectedFolder = null;
            Outlook.Folder draftFolder = null;

            if (Globals.application.ActiveExplorer() == null)
            {
                Globals.logHelper.LogIt(MethodBase.GetCurrentMethod().Name + " > There is no Active explorer.", NLog.LogLevel.Info);
                return false;
            }

            try
            {
                // A null folder means the explorer's current folder.
                selectedFolder = folder == null ? Globals.application.ActiveExplorer().CurrentFolder : folder;
                draftFolder = ((OutlookStorage)cControler.DataSources.OStorage).GetDefaultFolder(Outlook.OlDefaultFolders.olFolderDrafts);
                // Folders are compared by name here, not by EntryID.
                if (selectedFolder.Name == draftFolder.Name)
                {
                    return false;
                }

                if (selectedFolder.DefaultMessageClass == "IPM.Post")
                {
                    return true;
                }

                if (selectedFolder.DefaultMessageClass == "IPM.Note")
                {
                    return true;
                }
            }
            catch (Exception ex) 
            {
                Globals.logHelper.LogIt(ex, NLog.LogLevel.Warn);
                return false; 
            }
            // Stores the folder's database in the instance dbID before FolderCheck access is
            // requested.
            dbID = TryToFindDbID(selectedFolder);

            // Verbose popups are suppressed; a refused check shows only in the status bar and
            // counts as inactive.
            if (!getAccess(AccessTo.FolderCheck, VerbosityMode.Statusbar, true))
            {
                return false;
            }
            try
            {
                bool result = false;
                List<string> folderEntryIDs = new List<string>();
                // The folder is active only if its EntryID equals one of these three ids, so a
                // folder that is neither mail nor post and matches none of them returns false.
                folderEntryIDs.Add(cControler.DataSources.OAStorage.GetActiveFolderID(AlvaFen.Database.OfficeAddin.OAStorage.EntityType.ContactFolder));
                folderEntryIDs.Add(cControler.DataSources.OAStorage.GetActiveFolderID(AlvaFen.Database.OfficeAddin.OAStorage.EntityType.CalendarFolder));
                folderEntryIDs.Add(cControler.DataSources.OAStorage.GetActiveFolderID(AlvaFen.Database.OfficeAddin.OAStorage.EntityType.TaskFolder));

                bool exists = false;
                for (int i = 0; i < folderEntryIDs.Count; i++)
                {
                    if (selectedFolder.EntryID == folderEntryIDs[i])
                    {
                        exists = true;
                        break;
                    }
                }

                // The COM references are released before returning; the finally block gives
                // FolderCheck access back even when one of the storage lookups throws.
                System.Runtime.InteropServices.Marshal.ReleaseComObject(selectedFolder);
                selectedFolder = null;

                System.Runtime.InteropServices.Marshal.ReleaseComObject(draftFolder);
                draftFolder = null;

                if (exists)
                {
                    result = true;
                }
                return result;
            }
            finally
            {
                RemoveAccess(AccessTo.FolderCheck);
            }

        }

        private void saveEmailAsInThread(List<dynamic> selectedItem, ActionBase.ObjectAsType objectAsType, string stageID = "", string opID = "")
        {
            Task.Factory.StartNew(() =>
            {
                saveEmailAs(selectedItem, objectAsType, stageID, opID);
            }, TaskCreationOptions.PreferFairness);
        }
        /// <summary>
        /// Returns an Action that shows the result, and gives up with a no-op when either storage
        /// is missing. Each item is released as a COM object after it is handled, so the caller
        /// must not use selectedItems afterwards. With several mails saved as Lead, only the Action
        /// from the last mail is kept.
        /// </summary>
        private Action saveEmailAs(List<dynamic> selectedItems, ActionBase.ObjectAsType objectAsType, string stageID = "", string opID = "")
        {
            Action defAct = () => { };
            if (cControler.DataSources.OAStorage == null || cControler.DataSources.PStorage == null)
            {
                return defAct;
            }
            
            if (selectedItems != null && selectedItems.Count > 0 )
            {
                int countOfAtts=0;
                
                foreach (dynamic selectedItem in selectedItems)
                {
                    if (selectedItem is Outlook.MailItem)
                    {
                        if (objectAsType == ObjectAsType.Lead)
                        {
                            defAct =  _saveObjectAsLead(selectedItem);
                        }
                        else if (objectAsType == ObjectAsType.Document)
                        {
                            _saveAsAttachment(selectedItem, stageID, opID);
                            countOfAtts++;
                        }
                        else
                            defAct = () => { LocalContent.GetPopups().ShowMessageCreateLeadNoPosible(); };
                    }
                    else if (selectedItem is Outlook.Attachment && objectAsType == ObjectAsType.Document)
                    {
                        _saveAsAttachment(selectedItem, stageID, opID);
                        countOfAtts++;
                    }
                    if (selectedItem != null) System.Runtime.InteropServices.Marshal.ReleaseComObject(selectedItem);
                }
                // The attachment popup is used only when every item was saved as a document. For
                // example, three mails as Document give countOfAtts 3 equal to Count 3; if one
                // item is a ContactItem the count is 2 and defAct keeps its earlier value.
                if (selectedItems.Count > 0 && countOfAtts == selectedItems.Count)
                {
                    defAct = () =>
                    {
                        LocalContent.GetPopups().ShowMessageCreateAttachment();
                    };
                }
            }
            else
            {
                defAct = () => { LocalContent.GetPopups().ShowMessageNoSelection(); };
            }
            return defAct;
        }
        /// <summary>
        /// Only ContactItems become leads; every other non-null item is skipped but still released.
        /// A null or empty list gives the no-selection popup.
        /// </summary>
        private Action saveContactAsLead(List<dynamic> selectedItems)
        {
            Action defAct = () => { };
            if (selectedItems != null && selectedItems.Count > 0)
            {
                foreach (dynamic selectedItem in selectedItems)
                {
                    if (selectedItem is Outlook.ContactItem)
                    {
                        defAct = _saveObjectAsLead(selectedItem);
                    }
                    if (selectedItem != null) System.Runtime.InteropServices.Marshal.ReleaseComObject(selectedItem);
                }
            }
            else
            {
                defAct = () => { LocalContent.GetPopups().ShowMessageNoSelection(); };
            }
            return defAct;
        }

        /// <summary>
        /// Creates an opportunity record from a mail or contact, then tags the Outlook item with
        /// the new opportunity id and dbID. When saving that record fails, it throws, so the
        /// wrapper shows its error popups.
        /// </summary>
        private Action _saveObjectAsLead(dynamic customObject)
        {
            Action defAct = ()=> { };
            // Writes a user property, adding it with the given type if ItemProperties has no entry
            // of that name, and saves the item after each write. Errors are logged and shown in a
            // message box but not rethrown, so the lead is still counted as created.
            Action<string, string, Outlook.OlUserPropertyType> SetCustomProperty = (name, value, usrPropType) => 
            {
                try
                {
                    dynamic prop = customObject.ItemProperties[name];
                    if (prop == null)
                    {
                        dynamic newProp = customObject.UserProperties.Add(name, usrPropType);
                        newProp.Value = value;
                    }
                    else
                    {
                        prop.Value = value;
                    }
                    customObject.Save();
                }
                catch (Exception e)
                {
                    Globals.logHelper.LogIt(e, NLog.LogLevel.Error);
                    MessageBox.Show(e.Message);
                }
            };

            string owner_id = cControler.DataSources.PStorage.GetCurrentOwnerID();
            // owner_id goes through Convert.ToInt32 here and again for the mapping below, so a
            // value that is not numeric throws FormatException, which the wrapper's generic
            // handler catches.
            var units = cControler.DataSources.PStorage.GetActiveSalesUnits(Convert.ToInt32(owner_id));
            SalesUnitList salesUnitsListFrm = null;
            string activeUnitId = "0";

            if (units.Count() > 1)
            {
                salesUnitsListFrm = new SalesUnitList(units.ToList());
                // DbAccess is given up while the modal unit chooser is open and asked for again
                // afterwards. If the user cancels or access cannot be regained, a no-op Action is
                // returned and nothing is saved.
                RemoveAccess(AccessTo.DbAccess);
                if (!salesUnitsListFrm.ShowModalAndReturnBool())
                {
                    return defAct;
                }
                if (!getAccess(AccessTo.DbAccess, VerbosityMode.Outlook, false))
                {
                    return defAct;
                }
                // Lead permission is checked again, because access was given up and taken back
                // while the chooser was open.
                isActionAlowed(ActionBase.ObjectAsType.Lead, -1);

                activeUnitId = salesUnitsListFrm.selectedSalesUnitId;
            }
            else
            {
                // One unit is used directly; with none, the fixed private-unit id is used.
                if (units.Count() > 0)
                    activeUnitId = units.First().ID;
                else
                    activeUnitId = "DV-PRIVATE_UNIT";
            }

            UpTimeOpPtY opPTY = null;

            if (customObject is Outlook.MailItem)
            {
                Outlook.MailItem rm = customObject as Outlook.MailItem;
                opPTY = OutlookPlugin.Remapping.DirectMapping.ToLead(rm, Convert.ToInt32(owner_id), activeUnitId);
            }
            if (customObject is Outlook.ContactItem)
            {
                Outlook.ContactItem ci = customObject as Outlook.ContactItem;
                
                opPTY = OutlookPlugin.Remapping.DirectMapping.ToLead(ci, Convert.ToInt32(owner_id), activeUnitId);
            }
            // An empty id from SetOpportunity means the save failed; the plain Exception goes to
            // the wrapper's generic handler.
            if (String.IsNullOrEmpty(cControler.DataSources.PStorage.SetOpportunity(opPTY)))
            {
                throw new Exception();
            }

            SetCustomProperty("AssignedOpptyID", opPTY.ID, Outlook.OlUserPropertyType.olText);
            // This is the property TryToFindDbID reads, so later actions on this item go to the
            // same database.
            SetCustomProperty("LastAssignedDBID", dbID, Outlook.OlUserPropertyType.olText);
            customObject.Save();

            defAct = () => { LocalContent.GetPopups().ShowMessageCreateLeadOK(); };
            var ribbonType = OutlookPlugin.Outlook2010.RibbonBase._ribbonBase;
            // The ribbon and the form region are refreshed so they show the item's new link.
            ribbonType._invalidate();
            Globals._reloadTorleviaFormRegion();
            return defAct;
        }

        /// <summary>
        /// Saves each non-null mail or attachment as a document and releases every non-null item
        /// afterwards.
        /// </summary>
        private void saveAttachmentAsDocument(List<dynamic> selectedItems, string stageID, string opID)
        {
            foreach (dynamic selectedItem in selectedItems)
            {
                if (selectedItem != null)
                {
                    if (selectedItem is Outlook.MailItem || selectedItem is Outlook.Attachment)
                    {
                        _saveAsAttachment(selectedItem, stageID, opID);
                    }
                    if (selectedItem != null)
                    {
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(selectedItem);
                    }
                }
            }
        }

        /// <summary>
        /// Turns an attachment, an attachment collection, an attachment selection or a whole mail
        /// into document and file records under the given stage and opportunity. Missing stageID or
        /// opID throws before any database call.
        /// </summary>
        private void _saveAsAttachment(dynamic AttachmentObject, string stageID, string opID)
        {
            if (String.IsNullOrEmpty(stageID) || String.IsNullOrEmpty(opID))
            {
                throw new Exception();
            }
            // Documents are placed from the current maximum offset. For example, with max_offset 4
            // and three attachments, they get offsets 4, 5 and 6, because the offset grows after
            // each insert in the collection branches.
            int max_offset = cControler.DataSources.PStorage.GetDocMaxPositionOffset(stageID, opID);

            AlvaFen.Entities.Document internal_docu = null;
            // Reads internal_docu when called, not when created, so each call stores the document
            // assigned just before it. Document permission is checked for every insert, and the
            // document record is given the id of the file built from it.
            Action _insertDocumentAndFile = () =>
            {
                isActionAlowed(ActionBase.ObjectAsType.Document, -1);
                UpTimeFiles file = new InternalToTorlevia().ToFile(internal_docu);
                UpTimeDocuments doc = new InternalToTorlevia().ToDocument(internal_docu, file.ID);

                if (!cControler.DataSources.PStorage.SetDocumentAndFile(doc, file, doc.ID, file.ID))
                {
                    throw new Exception();
                }
            };

            // A single attachment is handled and returns here, so it never reaches the else-if
            // chain below.
            if (AttachmentObject is Outlook.Attachment)
            {
                internal_docu = OutlookPlugin.Remapping.OutlookToInternal.ToDocument((Outlook.Attachment)AttachmentObject, opID, stageID, max_offset);
                _insertDocumentAndFile();
                return;
            }
            if (AttachmentObject is Outlook.Attachments)
            {
                foreach (Outlook.Attachment attItem in (Outlook.Attachments)AttachmentObject)
                {
                    internal_docu = OutlookPlugin.Remapping.OutlookToInternal.ToDocument(attItem, opID, stageID, max_offset);
                    _insertDocumentAndFile();
                    max_offset++;
                }
            }
            else if (AttachmentObject is Outlook.AttachmentSelection)
            {
                foreach (Outlook.Attachment attItem in (Outlook.AttachmentSelection)AttachmentObject)
                {
                    internal_docu = OutlookPlugin.Remapping.OutlookToInternal.ToDocument(attItem, opID, stageID, max_offset);
                    _insertDocumentAndFile();
                    max_offset++;
                }
            }
            else if (AttachmentObject is Outlook.MailItem)
            {
                // A whole mail becomes a single document at max_offset; its attachments are not
                // split out.
                internal_docu = OutlookPlugin.Remapping.OutlookToInternal.ToDocument((Outlook.MailItem)AttachmentObject, opID, stageID, max_offset);
                _insertDocumentAndFile();
            }
        }
    }
}
