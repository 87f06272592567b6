/*
 * Base for add-in actions that reserve database access, choose a database and open the document
 * manager with Outlook items. Database access is reference-counted: the first _getAccess call
 * looks up the controller for dbID and requests access, and later calls only raise AccessCounter.
 * RemoveAccess lowers the counter and releases access only when it reaches zero. Both paths share
 * one static lock. ShowPipelineChooser sets dbID, so it runs before access is requested, and
 * isActionAlowed reads the cControler that _getAccess assigns.
 */
using System;
using OutlookPlugin.Core;
using PipelineChooser;
using System.Collections.Generic;
using System.Linq;
using DocumentManager;
using AlvaFen;
using AlvaFen.Addins;
using AlvaFen.Utils;
using System.Windows;

namespace OutlookPlugin.Actions
{
    class ActionBase : Core.ConnectionControler
    {
        /// <summary>
        /// locker to prevent db access deadlocks
        /// </summary>
        static object locker = new object();
        /// <summary>
        /// Key used to look up the connection controller; set by ShowPipelineChooser or by the
        /// caller.
        /// </summary>
        public string dbID { get; set; }
        /// <summary>
        /// Assigned on the first _getAccess call and left null when the lookup finds no controller.
        /// </summary>
        public ConnectionControler cControler { get; set; }

        /// <summary>
        /// access counter for db ID
        /// </summary>
        protected int AccessCounter { get; set; }

        /// <summary>
        /// gets access to current db
        /// </summary>
        /// <param name="accessTo"></param>
        /// <returns></returns>
        protected bool getAccess(ConnectionControler.AccessTo accessTo, VerbosityMode verbosity = VerbosityMode.AllErrorsAndWarnings, bool beQuiet = false)
        {
            // Online variant: the controller comes from GetControlerByDbId.
            return _getAccess(accessTo, verbosity, beQuiet, false);
        }

        protected bool getAccessOffline(ConnectionControler.AccessTo accessTo, VerbosityMode verbosity = VerbosityMode.AllErrorsAndWarnings, bool beQuiet = false)
        {
            // Offline variant: the controller comes from GetControlerByDbIdUnfresh.
            return _getAccess(accessTo, verbosity, beQuiet, true);
        }
        protected bool _getAccess(ConnectionControler.AccessTo accessTo, VerbosityMode verbosity = VerbosityMode.AllErrorsAndWarnings, bool beQuiet = false, bool ccOffline = false)
        {
            lock (locker)
            {
                bool rtn = false;
                // Nested call: the earlier grant is reused without asking the controller again.
                // For example, two getAccess calls followed by two RemoveAccess calls move the
                // counter 1, 2, 1, 0, and only the last call releases access.
                if (AccessCounter > 0)
                {
                    AccessCounter++;
                    rtn = true;
                    return rtn;
                }
                // Set before the lookup so that the lookup follows beQuiet.
                Globals.CCManager.NoPopUps = beQuiet;
                cControler = !ccOffline ? Globals.CCManager.GetControlerByDbId(dbID) : Globals.CCManager.GetControlerByDbIdUnfresh(dbID);
                // No controller means false is returned and the counter stays at zero, so the next
                // call retries the lookup.
                if (cControler == null)
                    return rtn;

                // Verbosity is applied before GetDBAccess so that the request reports with it.
                cControler.verbosity = verbosity;
                rtn = cControler.GetDBAccess(accessTo);

                // Incremented whatever GetDBAccess returned, once a controller exists.
                AccessCounter++;
                return rtn;
            }
        }
        /// <summary>
        /// shows pipeline chooser
        /// </summary>
        protected void ShowPipelineChooser()
        {
            PipelineChooser.MainWindow mw = null;
            try
            {
                // Pop-ups stay suppressed while the token is fetched; without a token, dbID is
                // left unchanged.
                Globals.CCManager.NoPopUps = true;
                //if the dbaccess is given, getting pipelines and show pipelinechooser window
                Token token = Globals.CCManager.GetToken();
                if (token == null) { 
                    return;
                }

                mw = new PipelineChooser.MainWindow();
                mw.SavingDisplaySettings = false;

                mw.Owner = null;
                mw.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                mw.Title = LocalContent.GetLanguageHelper().GetControlText(mw.Name);
                mw.isActiveLocalizedText = LocalContent.GetLanguageHelper().GetText("isActiveLocalizedText");
                mw.isTrialLocalizedText = LocalContent.GetLanguageHelper().GetText("isTrialLocalizedText");
                mw.progressText = LocalContent.GetLanguageHelper().GetControlText("progressText");
                mw.noImageText = LocalContent.GetLanguageHelper().GetText("noImageText");

                // Only pipelines whose database file exists and that have not expired are offered.
                List<TeamPipeline> teamPieplines = token.teamPipelines.Where(x => x.dbFileExists && !x.expired).ToList();

                // A single candidate is picked without showing the window; the finally block still
                // closes the window that was created.
                if (teamPieplines.Count() == 1)
                {
                    dbID = teamPieplines.First().dbGuid;
                    return;
                }
                mw.BindData<TeamPipeline>(teamPieplines, token.lastOpenedDbGuid);
                mw.ShowDialog();

                // An empty choice, such as a closed dialog, clears dbID to null.
                dbID = string.IsNullOrEmpty(mw.DbGuid) ? null : mw.DbGuid;

            }
            catch (Exception ex)
            {
                Globals.logHelper.LogIt(ex);
            }
            finally {
                // Runs on every exit path once the window exists, including the early returns and
                // exceptions.
                if (mw != null)
                {
                    mw.Close();
                    mw = null;
                }
            }
        }


        public enum ObjectAsType
        {
            Lead,
            Document
        }

        /// <summary>
        /// Builds a DocumentPackage in a temp file for each selected item and opens the document
        /// manager modally. documentpack is overwritten on each pass, so only the last item's
        /// package reaches the settings.
        /// </summary>
        protected void ShowDocumentManagerWindow(dynamic selectedActiveItem, DocumentManager.MainWindow.FunctionTargetType functargettype, string filteringWords = null)
        {
            string tempName = string.Empty;
            DocumentPackage documentpack = null;
            // selectedActiveItem is dynamic and must expose Count; null or empty returns before
            // any temp file is made.
            if (selectedActiveItem == null || selectedActiveItem.Count <= 0)
            {
                return;
            }
            foreach (var sel in selectedActiveItem)
            {
                // A temp file is created for every item, even one whose type is not handled below.
                tempName = System.IO.Path.GetTempFileName();
                if (functargettype == DocumentManager.MainWindow.FunctionTargetType.All || functargettype == DocumentManager.MainWindow.FunctionTargetType.Opportunity)
                {
                    if (sel is Microsoft.Office.Interop.Outlook.MailItem)
                    {
                        // A mail with no subject gets the localized default name; either way
                        // ".rtf" is appended before the name is validated.
                        var filename = LocalContent.GetFileHelper().GetValidFileName(string.IsNullOrEmpty(sel.Subject) ? LocalContent.GetLanguageHelper().GetText("DefaultAttachmentFileName") + ".rtf" : sel.Subject + ".rtf");
                        documentpack = new DocumentPackage(filename, tempName);
                        // The RTF body bytes are written directly into the temp file.
                        System.IO.File.WriteAllBytes(tempName, sel.RTFBody);
                    }
                    else if (sel is Microsoft.Office.Interop.Outlook.Attachment)
                    {
                        var attach = sel as Microsoft.Office.Interop.Outlook.Attachment;
                        documentpack = new DocumentPackage(LocalContent.GetFileHelper().GetValidFileName(attach.FileName), tempName);
                        // The attachment is saved under the temp path and keeps its own validated
                        // file name.
                        attach.SaveAsFile(tempName);
                    }
                }
                else if (functargettype == DocumentManager.MainWindow.FunctionTargetType.Bookmark || functargettype == DocumentManager.MainWindow.FunctionTargetType.Topic)
                {
                    // Bookmark and Topic targets always get a package, but only mail items have
                    // their plain body written into it.
                    string fname = LocalContent.GetLanguageHelper().GetText("DefaultAttachmentFileName") + ".txt";
                    if (!string.IsNullOrEmpty(sel.Subject))
                        fname = LocalContent.GetFileHelper().GetValidFileName(sel.Subject + ".txt");
                    
                    documentpack = new DocumentPackage(fname, tempName);
                    if (sel is Microsoft.Office.Interop.Outlook.MailItem)
                    {
                        System.IO.File.WriteAllBytes(tempName, LocalContent.GetFileHelper().StrToByteArray(sel.Body));
                    }
                }
                
            }
            {
                DocumentManager.MainWindow documentManager = null;
                {
                    try
                    {
                        // Raised while the dialog is open and reset in finally, even if opening
                        // fails.
                        Globals.IsSyncWaiting = true;
                        bool useDBFromActiveTeam=false; 
                        // A missing or unparsable registry value leaves useDBFromActiveTeam false.
                        bool.TryParse(LocalContent.GetRegistryHelper().ReadValue(RegistryHelper.RegistryKeyType.UseDBFromActiveTeam), out useDBFromActiveTeam);
                        #region DMsettings
                        Globals.logHelper.LogIt("opening document manager window.", NLog.LogLevel.Info);
                        var ds = new DocManagerSettings
                        { 
                            LCID = LocalContent.GetLCID(), 
                            DocumentPack = documentpack,
                            SearchText = filteringWords,
                            FunctionTarget = functargettype,
                            UseActiveDB=useDBFromActiveTeam
                        };
                        #endregion
                        documentManager = new DocumentManager.MainWindow(ds);

                        // IgnoreSetting is set before AutoSet so that the window takes automatic
                        // placement instead of stored settings.
                        documentManager.Displayhelper.IgnoreSetting = true;
                        documentManager.Displayhelper.AutoSet();
                        documentManager.ShowDialog();
                    }
                    catch (Exception ex)
                    {
                        Globals.logHelper.LogIt(ex);
                    }
                    finally
                    {
                        Globals.IsSyncWaiting = false;
                    }
                }
            }
        }


        /// <summary>
        /// removes access to current db
        /// </summary>
        /// <param name="accessTo"></param>
        /// <returns></returns>
        protected bool RemoveAccess(ConnectionControler.AccessTo accessTo)
        {
            lock (locker)
            { 
                // Releases one reference taken by _getAccess under the same static lock.
                AccessCounter--;

                if (AccessCounter <= 0) {
                    // Clamps at zero so that extra calls do not drive the counter negative.
                    AccessCounter = 0;
                    // Uses the unfresh lookup, so releasing does not refresh the controller.
                    ConnectionControler controler = Globals.CCManager.GetControlerByDbIdUnfresh(dbID);
                    if (controler != null)
                    {
                        return controler.RemoveDBAccess(accessTo);
                    }
                    // With no controller to release, the call still reports success.
                    return true;
                }
            }
            // References are still held, so access stays granted and true is returned.
            return true;
        }

        /// <summary>
        /// Runs the lead action or the document action according to objectAsType; the enum has only
        /// these two values.
        /// </summary>
        protected void actionByObjectType(ObjectAsType objectAsType, Action actionAsLead, Action actionAsDoc)
        {
            switch (objectAsType)
            {
                case ObjectAsType.Lead:
                    actionAsLead();
                    break;
                case ObjectAsType.Document:
                    actionAsDoc();
                    break;
            }
        }

        /// <summary>
        /// Throws NotEnoughPermissions when the owner's right is below level 2, otherwise returns
        /// normally. A negative ownerID means the current owner from storage. For example,
        /// AccessDocumentsExT of 1 throws for Document, while 2 passes.
        /// </summary>
        protected void isActionAlowed(ObjectAsType objectType, int ownerID = -1)
        {
            if (ownerID < 0) {
                 ownerID = Convert.ToInt32(cControler.DataSources.PStorage.GetCurrentOwnerID());
            }

            var _rights = cControler.DataSources.PStorage.GetMasterRightByUserID(ownerID);
            actionByObjectType(objectType, () => {
                // A missing rights record counts as insufficient; the message then reports "null".
                if (_rights == null || _rights.AccessPublicOpPtYS < 2) {
                    throw new NotEnoughPermissions(String.Format("User ID: {0}, has not enough permissions to create lead. Required: {1}, given: {2}", ownerID, 2,_rights == null ? "null" : _rights.AccessPublicOpPtYS.ToString()));
                }
            }, () => {
                if (_rights == null || _rights.AccessDocumentsExT < 2)
                {
                    throw new NotEnoughPermissions(String.Format("User ID: {0}, has not enough permissions to create Attachement. Required: {1}, given: {2}", ownerID, 2, _rights == null ? "null" : _rights.AccessDocumentsExT.ToString()));
                }
            });
        }

        /// <summary>
        /// Returns the last opened database guid from the token, or null without a token; dbID is
        /// not changed.
        /// </summary>
        protected string GetActiveDbID()
        {
            Globals.CCManager.NoPopUps = true;
            Token token = Globals.CCManager.GetToken();
            if (token != null)
            {
                return token.lastOpenedDbGuid;
            }
            return null;
        }
    }
}
