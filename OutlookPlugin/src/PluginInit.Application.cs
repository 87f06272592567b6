using Microsoft.Office.Interop.Outlook;
using NLog;
using OutlookPlugin.Core;
using OutlookPlugin.Database.OfficeApp;

namespace OutlookPlugin
{
    partial class PluginInit
    {
        /// <summary>
        /// Takes the Outlook application, its language and its task panes from the host's add-in
        /// object, and follows Outlook's windows: the selection and folder of the active explorer,
        /// new explorers, new inspectors and the attachment context menu.
        /// </summary>
        private void bindApplication()
        {
            Globals.application = outlookAddIn.application;
            Globals.Lcid = outlookAddIn.lcid;
            AlvaFen.LocalContent.GetLCID(Globals.Lcid);
            Globals.OutlookVersion = Globals.application.Version;
            customTaskPaneColl = outlookAddIn.CustomTaskPanes;

            explorers = Globals.application.Explorers;
            explorers.NewExplorer += bindExplorer;
            bindExplorer(Globals.application.ActiveExplorer());

            Globals.inspectors = Globals.application.Inspectors;
            Globals.inspectors.NewInspector += inspectors_NewInspector;

            Globals.application.AttachmentContextMenuDisplay += AttachmentContextMenuDisplayEventHandler;
        }

        /// <summary>
        /// Only the newest explorer is followed; the one followed before is let go.
        /// </summary>
        private void bindExplorer(Explorer explorer)
        {
            if (explorer == null)
                return;
            if (activExplorer != null)
            {
                activExplorer.SelectionChange -= ItemSelectionChange;
                activExplorer.FolderSwitch -= FolderSelectionChange;
            }
            activExplorer = explorer;
            activExplorer.SelectionChange += ItemSelectionChange;
            activExplorer.FolderSwitch += FolderSelectionChange;
        }

        /// <summary>
        /// Watches the Deleted Items folder of the store that holds the add-in's folders: a
        /// synchronized folder the user deletes lands there, and fs_FolderAdd marks its mapping
        /// deleted so the next synchronization creates a new one. The folder events handler reads
        /// the task and calendar folders of every pipeline.
        /// </summary>
        private void CreateDeleteFolderAddEvent()
        {
            try
            {
                Folder deletedItems = new OutlookStorage().GetDefaultFolder(OlDefaultFolders.olFolderDeletedItems);
                Globals.deleteFolders = deletedItems.Folders;
                Globals.deleteFolders.FolderAdd += fs_FolderAdd;
                Globals.foldersEventHandler = new FoldersEventsHandler();
            }
            catch (System.Exception exception)
            {
                Globals.logHelper.LogIt(exception, LogLevel.Error);
            }
        }
    }
}
