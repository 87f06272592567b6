/*
 * Runs one synchronization pass between Outlook and a pipeline database for contacts, tasks and
 * calendar. Run checks per-type enable flags from the registry, disables the ribbon actions,
 * acquires sync access to the database with a short retry loop, reads the revision sync, creates
 * the three per-type sync objects and hands off to SynchronizationStart. SynchronizationStart
 * requires a writable default store and a connected Exchange mode, then syncs each allowed type in
 * a fixed order, rechecking the global cancel flag before each. Silent mode suppresses popups, and
 * Dispose releases the three sync objects created by instances.
 */
using System;
using Microsoft.Office.Interop.Outlook;
using NLog;
using OutlookPlugin.Core;
using OutlookPlugin.Database.OfficeApp;
using AlvaFen;
using AlvaFen.Core;
using AlvaFen.Utils;

namespace OutlookPlugin.Synchronization
{
    class Sync : ConnectionControler
    {
        /// <summary>
        /// silentSync suppresses every popup in this class and makes a type whose sync is not
        /// permitted be skipped quietly instead of reported.
        /// </summary>
        public Sync(ConnectionControler cControler, bool silentSync)
        {
            CControler = cControler;
            SilentSync = silentSync;
        }
        // Enumarator
        public enum SyncType
        {
            Contacts,
            Calendar,
            Tasks
        };
        // Properties
        private DateTime lastSyncDateTime { get; set; }
        private SyncAddressBook syncAddressBook { get; set; }
        private SyncCalendar syncCalendar { get; set; }
        private SyncTasks syncTask { get; set; }
        private bool SilentSync { get; set; }
        private ConnectionControler CControler { get; set; }
        // Methods and Functions
        public bool Run()
        {
           // Returns true without touching the ribbon or the database when every type is disabled
           // or a cancel is pending, so callers see this early stop as success.
           if ((!isSyncAlowed(SyncType.Contacts) && !isSyncAlowed(SyncType.Tasks) && !isSyncAlowed(SyncType.Calendar)) || Globals.cancelSync) // stop the sync because all sync possibilities are not alowed and no one can be sync on this client
                return true;

            bool res = false;
            Globals.outlookGuiCustomizations.EnableRibbonActionControls(false); // disable the ribbon actions
            Globals.CurrentSyncStartDateTime = DateTime.Now;
            try
            {
                Func<bool> waitLoop = () =>
                { 
                    // Tries to open sync access at most three times: attempts one and two, if they
                    // fail, are each followed by a 300 ms sleep and a release, and the third
                    // result is returned whatever it is, so the loop waits at most about 600 ms.
                    int tries = 0;
                    bool opened;
                    do
                    {
                        opened = CControler.GetDBAccess(AccessTo.SyncProcess);
                        if (++tries == 3 || opened)
                            break;
                        System.Threading.Thread.Sleep(300);
                        CControler.RemoveDBAccess(AccessTo.SyncProcess);
                    } while (true);
                    return opened;
                };

                if (waitLoop())
                {
                    // The revision sync is read while access is held and before the sync objects
                    // are constructed and run.
                    Globals.CurrentRevisionSync = CControler.DataSources.PStorage.getRevisionSync();
                    instances();
                    SynchronizationStart();
                    // res becomes true even when SynchronizationStart stops early on the store or
                    // connection checks.
                    res = true;
                }
            }
            catch (System.Exception ex)
            {
                res = false;
                // The exception still goes to the caller; the finally block below runs first.
                throw ex;
            }
            finally
            {
                // Runs on every path past the early return, including when access could not be
                // acquired, so the ribbon is always re-enabled.
                CControler.RemoveDBAccess(AccessTo.SyncProcess);
                Globals.outlookGuiCustomizations.EnableRibbonActionControls(true); // return ribbon actions back
            }
            return res;
        }
        private void instances()
        {
            syncAddressBook = new SyncAddressBook(CControler);
            syncCalendar = new SyncCalendar(CControler);
            syncTask = new SyncTasks(CControler);
        }
        Boolean IsStoreWritable() // check if the current default store is a data file or the primary exchange mailbox
        {
            // The cast needs OStorage to be an OutlookStorage, otherwise it throws
            // InvalidCastException.
            var victorianStorage = (OutlookStorage)CControler.DataSources.OStorage;
            Folder defaultFolder = victorianStorage.GetDefaultFolder(OlDefaultFolders.olFolderContacts);
            // The store of the default Contacts folder decides for all three types: a data file
            // store or the primary Exchange mailbox counts as writable.
            if ((defaultFolder.Store.IsDataFileStore) || (defaultFolder.Store.ExchangeStoreType == OlExchangeStoreType.olPrimaryExchangeMailbox))
                return true;
            else
                return false;
        }
        public bool SyncConnectionAssertion()
        {
            // Cached offline, disconnected and cached disconnected block the sync; no Exchange and
            // every other mode, such as online, let it proceed.
            OlExchangeConnectionMode mode = Globals.application.GetNamespace("MAPI").ExchangeConnectionMode;
            switch (mode)
            {
                case OlExchangeConnectionMode.olNoExchange:
                    return true;
                case OlExchangeConnectionMode.olCachedOffline:
                    return false;
                case OlExchangeConnectionMode.olDisconnected:
                    return false;
                case OlExchangeConnectionMode.olCachedDisconnected:
                    return false;
                default:
                    return true;
            }
        }
        private void SynchronizationStart()
        {
            DateTime SyncDateTimeStart = DateTime.Now;
            Globals.logHelper.LogIt("*************************", LogLevel.Info);
            Globals.logHelper.LogIt(String.Format("Starting sync of pipeline {0} ({1})...", CControler.clientSpaceName, CControler.dbID), LogLevel.Info);
            if (!IsStoreWritable()) // if there is no writable store stop the sync
            {
                if (!SilentSync)
                    LocalContent.GetPopups().ShowMessageCannotCreateFolder();
                return;
            }
            if (!SyncConnectionAssertion())
            {
                if (!SilentSync)
                    LocalContent.GetPopups().ShowMessageExchangeNotConnected();
                return;
            }
            // Types run in the order contacts, tasks, calendar, and a cancel set during one type
            // stops the ones after it.
            if (isSyncAlowed(SyncType.Contacts) && !Globals.cancelSync)
            {
                Globals.logHelper.LogIt("Synchronization of Contact started", LogLevel.Debug);
                var startTime = DateTime.Now;
                handleSync(SyncContacts);
                // Elapsed time comes from the tick difference, for example 25,000,000 ticks gives
                // 2.5 sec.
                Globals.logHelper.LogIt(string.Format("Synchronization of Contact finished in {0} sec",
                    new TimeSpan(DateTime.Now.Ticks - startTime.Ticks).TotalSeconds), LogLevel.Debug);
            }
            if (isSyncAlowed(SyncType.Tasks) && !Globals.cancelSync)
            {
                Globals.logHelper.LogIt("Synchronization of tasks started", LogLevel.Debug);
                var startTime = DateTime.Now;
                handleSync(SyncTask);
                Globals.logHelper.LogIt(string.Format("Synchronization of tasks finished in {0} sec",
                    new TimeSpan(DateTime.Now.Ticks - startTime.Ticks).TotalSeconds), LogLevel.Debug);
            }
            if (isSyncAlowed(SyncType.Calendar) && !Globals.cancelSync)
            {
                Globals.logHelper.LogIt("Synchronization of calendar started", LogLevel.Debug);
                var startTime = DateTime.Now;
                handleSync(SyncCalendar);
                Globals.logHelper.LogIt(string.Format("Synchronization of calendar finished in {0} sec",
                    new TimeSpan(DateTime.Now.Ticks - startTime.Ticks).TotalSeconds), LogLevel.Debug);
            }
            Globals.logHelper.LogIt(string.Format("Pipeline sync ended! ({0}s)", new TimeSpan(DateTime.Now.Ticks - SyncDateTimeStart.Ticks).TotalSeconds), LogLevel.Info);
            Globals.logHelper.LogIt("*************************", LogLevel.Info);
        }
        private void SyncContacts()
        {
            _syncObject(syncAddressBook);
        }
        private void SyncCalendar()
        {
            _syncObject(syncCalendar);
        }
        private void SyncTask()
        {
            _syncObject(syncTask);
        }
        public static bool isSyncAlowed(SyncType syncType)
        {
            bool result = true; // default true
            Action<RegistryHelper.RegistryKeyType> action =
               (key) => bool.TryParse(AlvaFen.LocalContent.GetRegistryHelper().ReadValue(key) ?? bool.TrueString, out result);

            if (SyncType.Calendar == syncType)
                action.Invoke(RegistryHelper.RegistryKeyType.SyncCalendar);
            else if (SyncType.Contacts == syncType)
                action.Invoke(RegistryHelper.RegistryKeyType.SyncAddressBook);
            else if (SyncType.Tasks == syncType)
                action.Invoke(RegistryHelper.RegistryKeyType.SyncTasks);
            // A SyncType matching none of the branches keeps the default true.
            return result;
        }
        private void handleSync(System.Action syncAction)
        {
            // Only SyncNotPermitedEx is handled here; any other exception propagates out of
            // SynchronizationStart to Run.
            try { syncAction.Invoke(); } // sync
            catch (SyncNotPermitedEx ex)
            {
                Globals.logHelper.LogIt(ex, LogLevel.Error);
                if (!SilentSync)
                    LocalContent.GetPopups().ShowMessageSyncNotAlowed(ex.syncObjectType);
            }
        }
        private void _syncObject(SyncBase syncObject)
        {
            // In silent mode a type that is not permitted is skipped; otherwise the exception
            // carries the concrete sync class type so handleSync can name it in the popup.
            if (!syncObject.IsSyncPermited()) // if the current sync not alowd then stop the sync
            {
                if (SilentSync)
                    return;
                else // only for GetPermitted or SetPermitted
                    throw new SyncNotPermitedEx(string.Format("Synchronization of: {0} is not alowed.", syncObject.ClassDescription)) { syncObjectType = syncObject.GetType() };
            }
            syncObject.RunSync();
        }
        // Dispose methods
        private bool disposed;

        ~Sync()
        {
            // The finalizer passes false, so the sub-sync objects are not touched during
            // finalization.
            Dispose(false);
        }
        public void Dispose()
        {
            try
            {
                // Any exception from Dispose(true) is swallowed, and finalization is still
                // suppressed afterwards.
                Dispose(true);
            }
            catch { }
            finally
            {
                GC.SuppressFinalize(this);
                GC.Collect();
            }
        }
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    syncAddressBook.ForceDispose();
                    syncCalendar.ForceDispose();
                    syncTask.ForceDispose();
                }
            }
            // The flag is set on every call, so later calls to Dispose do nothing.
            disposed = true;
        }
    }
}
