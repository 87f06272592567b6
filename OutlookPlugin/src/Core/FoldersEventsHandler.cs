/*
 * Resolves the active task and calendar folders in Outlook for each connection controller and
 * keeps them as COM folder references. The constructor walks every controller, and setHandlers
 * releases the previously held folders, then opens add-in storage access, reads the active folder
 * IDs and looks the folders up in Outlook storage, and finally gives the access back.
 */
using System;
using Microsoft.Office.Interop.Outlook;
using NLog;
using System.Runtime.InteropServices;
using OutlookPlugin.Database.OfficeApp;
using AlvaFen.Database.OfficeAddin;
using AlvaFen.Core;

namespace OutlookPlugin.Core
{
    public class FoldersEventsHandler
    {
        #region Private core variables

        /// <summary>
        /// Both fields are COM references that setHandlers releases before reassigning, so only one
        /// pair is held at a time.
        /// </summary>
        private Folder folderCalendar;
        private Folder folderTask;

        #endregion

        #region Constructors 

        public FoldersEventsHandler()
        {
            // Each call clears and refills the shared fields, so after the loop they reflect the
            // last controller that got past the sync check.
            foreach (ConnectionControler cc in Globals.CCManager.GetControlers())
            {
                setHandlers(cc);
            }
        }

        #endregion

        #region Private methods

        private void setHandlers(ConnectionControler cControler)
        {
            // While a sync runs, the folders already held are kept unchanged.
            if (Globals.IsSyncRuning)
                return;

            if (folderTask != null)
            {
                Marshal.ReleaseComObject(folderTask);
                folderTask = null;
            }

            if (folderCalendar != null)
            {
                Marshal.ReleaseComObject(folderCalendar);
                folderCalendar = null;
            }

            cControler.verbosity = ConnectionControlerBase.VerbosityMode.ConvertedV02;

            // If access is not granted, both fields stay null after the release above.
            if (cControler.GetDBAccess(ConnectionControler.AccessTo.OfficeStorage_Addin))
            {
                try
                {

                    string taskFolderId = cControler.DataSources.OAStorage.GetActiveFolderID(OAStorage.EntityType.TaskFolder);

                    // An empty or null ID leaves that folder null rather than failing.
                    if (!String.IsNullOrEmpty(taskFolderId))
                        folderTask = ((OutlookStorage)(cControler.DataSources.OStorage)).GetFolder(taskFolderId);

                    string calendarFolderId = cControler.DataSources.OAStorage.GetActiveFolderID(OAStorage.EntityType.CalendarFolder);

                    if (!String.IsNullOrEmpty(calendarFolderId))
                        folderCalendar = ((OutlookStorage)(cControler.DataSources.OStorage)).GetFolder(calendarFolderId);
                }
                catch (System.Exception err)
                {
                    // Failures are only logged, so the task folder may already be set while the
                    // calendar folder stays null.
                    Globals.logHelper.LogIt(err, LogLevel.Warn);
                }
                finally
                {
                    // Access is returned here whether or not the lookups succeeded.
                    if (cControler != null)
                        cControler.RemoveDBAccess(ConnectionControler.AccessTo.OfficeStorage_Addin);
                }
            }
        }

        #endregion
    }
}
