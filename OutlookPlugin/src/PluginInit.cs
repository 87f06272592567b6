/*
 * Starts and stops an Outlook add-in. The constructor sets up logging, a form-region reload
 * delegate and a GUI daemon. Run then does a one-time startup once an active explorer exists. It
 * starts the flash control, wires its ping handlers and builds the ribbon customizations with
 * default controls off. It then launches a background task that initializes the databases,
 * followed by a continuation that starts synchronization and turns the ribbon controls on
 * according to the result. Stop tears this state down in a fixed order: it halts the daemon,
 * cancels sync and waits, then releases the locker and closes the connections.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DocumentManager;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Tools;
using NLog;
using OutlookPlugin.Core;
using OutlookPlugin.Daemons;
using OutlookPlugin.Flash;
using Office = Microsoft.Office.Core;
using OutlookPlugin.Outlook2010;
using AlvaFen;
using AlvaFen.Core;
using AlvaFen.Messaging;
using AlvaFen.Utils;
using Exception = System.Exception;


namespace OutlookPlugin
{
    partial class PluginInit
    {
        private Explorer activExplorer;
        private CustomTaskPaneCollection customTaskPaneColl;
        private Explorers explorers;
        private bool initialized;
        /// <summary>
        /// Typed as dynamic, so the ReloadTorleviaFormRegion and flashContainer members used below
        /// are resolved only at runtime.
        /// </summary>
        private dynamic outlookAddIn;
        /// <summary>
        /// Serializes Run, so two explorer-created calls cannot both pass the initialized check.
        /// </summary>
        private readonly object runLock = new object();
        private Task t_DbInit;

        private List<string> alowedFolderNames = new List<string>();


        public PluginInit(object outlookAddIn)
        {
            try
            {

                Globals.logHelper = new LogHelper();

                this.outlookAddIn = outlookAddIn;

                // Lets code that only sees Globals ask the add-in to reload its form region
                // without holding a reference to it.
                Globals._reloadTorleviaFormRegion = new Globals.reloadTorleviaFormRegion(() =>
                {
                    this.outlookAddIn.ReloadTorleviaFormRegion();
                });

                Globals.guiDaemon = new GuiDeamon();

                bindApplication();
            }
            catch (Exception exception)
            {
                Globals.logHelper.LogIt(exception, LogLevel.Fatal);
            }
            // Sits outside the try, so this is logged even when setup above failed.
            var initMessage = @"

			**************************
			*   Plugin Initialized   *
			**************************
			
			";

            Globals.logHelper.LogIt(initMessage, LogLevel.Debug);
        }


        #region UtilityCreators

        public Microsoft.Office.Core.IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            return new RibbonBase();
        }

        private void ThisAddIn_Shutdown(object sender, EventArgs e)
        {
        }

        public void AttachmentContextMenuDisplayEventHandler(
            CommandBar CommandBar, AttachmentSelection Selection
            )
        {
                Globals.LastAttachmentSelection = Selection;
        }

        /// <summary>
        /// Returns null, after logging at Error level, when getting the active explorer or its
        /// selection throws.
        /// </summary>
        private Selection _getSafeActiveExplorerCurrentselection()
        {
            try
            {
                var explorer = Globals.application.ActiveExplorer();
                return explorer.Selection;
            }
            catch (Exception exception)
            {
                Globals.logHelper.LogIt(exception, LogLevel.Error);
                return null;
            }
        }


        private void inspectors_NewInspector(Microsoft.Office.Interop.Outlook.Inspector inspector)
        {
            Globals.inspector = inspector;
            // Dynamic so that MessageClass is read from whatever item type the inspector shows.
            dynamic item = inspector.CurrentItem;
            Globals.MessageClassName = item.MessageClass;
        }

        #endregion

        #region Callbacks

        public void FolderSelectionChange()
        {
            RibbonBase._ribbonBase._invalidate();
        }

        public void ItemSelectionChange()
        {
            RibbonBase._ribbonBase._invalidate();
        }

        public void TorleviaToOpenCall(string requestToParse)
        {
            string recipient = string.Empty;
            string Message = string.Empty;
            XmlMessage.XmlTorleviaMiniparser(requestToParse, out recipient, out Message);
            // Both sides are lowercased, so matching ignores case, and any other recipient is
            // ignored.
            if (recipient.ToLower() == "openTorleviaCallback".ToLower())
                ProcessHooks.ShowTorlevia(IntPtr.Zero);
            else if (recipient.ToLower() == "pingCallback".ToLower())
                LocalContent.GetTorleviaLocker().Ping();
        }

        public bool FormRegionVisible()
        {
            return true;
        }

        public UserControl GetTorleviaAppointmentControl()
        {
            try
            {
                return new Forms.AppointmentControl();
            }
            catch (Exception exception)
            {
                Globals.logHelper.LogIt(exception, LogLevel.Error);
                return null;
            }
            finally
            {
                // Runs whether or not the control was created, so the ribbon re-queries its state
                // either way.
                RibbonBase._ribbonBase._invalidate();
            }
        }

        public UserControl GetTorleviaTaskControl()
        {
            try
            {
                return new Forms.TaskControl();
            }
            catch (Exception exception)
            {
                Globals.logHelper.LogIt(exception, LogLevel.Error);
                return null;
            }
            finally
            {
                RibbonBase._ribbonBase._invalidate();
            }
        }

        #endregion

        public void Run(bool iscompatible)
        {
            lock (runLock)
            {
                // Stored even when the guard below returns early.
                Globals.IamCompatible = iscompatible;
                // A call that returns here leaves initialized false, so a later call can still
                // perform the startup.
                if (initialized
                    || Globals.application == null
                    || Globals.application.ActiveExplorer() == null)
                    return;

                FlashControl();
                bindPingCommunication();
                InitOutlookGuiCustomization();

                // Created unstarted so the continuation can be attached before Start. The result
                // of DatabasesInit replaces the compatibility flag passed to Run.
                t_DbInit = new Task(() =>
                {
                    Globals.IamCompatible = DatabasesInit();
                    Globals._reloadTorleviaFormRegion();
                }, TaskCreationOptions.LongRunning);

                // With default options this continuation runs after the task ends, whether it
                // completed or faulted. The ribbon is then enabled using the flag set by
                // DatabasesInit.
                t_DbInit.ContinueWith(t =>
                {
                    CreateDeleteFolderAddEvent();
                    Synchronization();

                    Globals.outlookGuiCustomizations
                           .EnableDefaultRibbonControls(Globals.IamCompatible);
                });

                t_DbInit.Start();
                initialized = true;
            }
        }

        private void bindPingCommunication()
        {
            var locker = LocalContent.GetTorleviaLocker();
            // Globals.flashControl is null when FlashControl failed, and then no handlers are
            // attached.
            if (Globals.flashControl != null)
            {
                locker.OnPing += Globals.flashControl.locker_OnPing;
                locker.OnPong += Globals.flashControl.locker_OnPong;
            }
        }


        private void FlashControl()
        {
            try
            {
                Globals.flashControl = new FlashRControl(ref outlookAddIn);
                if (!Globals.flashControl.FlashInit())
                {
                    throw new Exception("Torlevia-mini not found");
                }
                // Polls every 100 ms with no timeout, holding runLock the whole time.
                while (!Globals.flashControl.isReady())
                {
                    Thread.Sleep(100);
                }
            }
            catch (Exception exception)
            {
                Globals.logHelper.LogIt("Flash initializaton error", exception, LogLevel.Fatal);
                // On any failure both references are cleared, so ping binding is skipped and the
                // GUI customizations receive a null container.
                Globals.flashControl = null;
                outlookAddIn.flashContainer = null;
            }
        }

        public void ExplorerCreated(bool iscompatible)
        {
            try
            {
                Run(iscompatible);
            }
            catch (Exception exception)
            {
                Globals.logHelper.LogIt(exception, LogLevel.Fatal);
                // Any exception escaping Run is logged as Fatal and the user is shown a failure
                // popup.
                LocalContent.GetPopups().ShowMessageUnhandledFailure();
            }
        }

        private void InitOutlookGuiCustomization()
        {
            Globals.outlookGuiCustomizations =
                new OutlookGUICustomizations(ref customTaskPaneColl, outlookAddIn.flashContainer, Globals.application);

            // The ribbon starts with its default controls disabled until the database continuation
            // re-enables them.
            Globals.outlookGuiCustomizations.EnableDefaultRibbonControls(false);
        }

        /// <summary>
        /// Has three failure paths. An expired or empty token shows a busy popup and schedules a
        /// retry. Any other exception shows an incompatibility popup with no retry. A failure with
        /// no exception shows a busy popup and schedules a retry. The local initialized hides the
        /// field of the same name.
        /// </summary>
        private bool DatabasesInit()
        {
            Exception raisedEx = null;
            var initialized = Globals.CCManager.InitSilently();
            raisedEx = Globals.CCManager.RaisedException;

            if (!initialized && (raisedEx is TokenExpired || raisedEx is EmptyToken))
            {
                LocalContent.GetPopups().ShowMessageTorleviaIsBusy();
                // The retry lambda writes to the captured local. The return that follows reads
                // that local at the moment it runs, not any later retry result.
                Globals.guiDaemon.Start(() => initialized = Globals.CCManager.InitSilently());
                return initialized;
            }
            if (!initialized && raisedEx != null)
            {
                LocalContent.GetPopups().ShowMessageAddinIncompatible();
                return initialized;
            }
            if (!initialized)
            {
                LocalContent.GetPopups().ShowMessageTorleviaIsBusy();
                Globals.guiDaemon.Start(() => initialized = Globals.CCManager.InitSilently());
            }
            return initialized;
        }


        #region FolderSwitching

        private void fs_FolderAdd(MAPIFolder folder)
        {
            // A null folder is ignored.
            if (folder == null) return;
            // Popups are switched off here and not switched back on in this method.
            Globals.CCManager.NoPopUps = true;

            var ccontroler = Globals.CCManager.GetControlerByDbId(Actions.Actions.TryToFindDbID(folder));
            // Returns before the try when no controller matches the folder's database id, so no
            // access is released.
            if (ccontroler == null) return;
            try
            {
                if (ccontroler.GetDBAccess(ConnectionControler.AccessTo.read))
                {
                    ccontroler.DataSources.OAStorage.SetMappingsToDel(folder.EntryID);
                }
            }
            catch (Exception exception)
            {
                Globals.logHelper.LogIt(exception, LogLevel.Warn);
            }
            finally
            {
                // Releases read access even when GetDBAccess returned false or the mapping call
                // threw.
                ccontroler.RemoveDBAccess(ConnectionControler.AccessTo.read);
            }
        }

        #endregion

        private void Synchronization()
        {
            var enableSync = false;
            Globals.syncDaemon = new SyncDaemon();
            // TryParse leaves enableSync false when the value is missing or not a boolean, so
            // auto-sync stays off. The daemon object is created either way.
            bool.TryParse(LocalContent.GetRegistryHelper().ReadValue(RegistryHelper.RegistryKeyType.AutoSyncEnabled), out enableSync);
            if (enableSync && !Globals.isPipelineChangeInterupted) Globals.syncDaemon.Start();
        }

        public void Stop()
        {
            Globals.guiDaemon.Stop();
            // Setting cancelSync first lets a running sync see the request before the wait loop
            // below.
            Globals.cancelSync = true;
            Globals.application = null;
            Globals.flashControl = null;
            Stopwatch st = new Stopwatch();

            st.Start();
            // Polls every 50 ms for up to 20000 ms, then continues shutdown even if sync is still
            // running.
            while (Globals.IsSyncRuning)
            {
                if (st.ElapsedMilliseconds > 20000)
                {
                    break;
                }
                System.Threading.Thread.Sleep(50);
            }
            // Customizations exist only if Run got past its guard.
            if (Globals.outlookGuiCustomizations != null)
                Globals.outlookGuiCustomizations.ManualSync.Dispose();
            LocalContent.GetTorleviaLocker().RemoveAccess();

            try
            {
                Globals.CCManager.CloseAll();
            }
            finally
            {
                // Runs even when CloseAll throws.
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
        }

    }
}
