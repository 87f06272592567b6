/*
 * Shows sync and connection notices to the user and writes some of them to the log. Text comes
 * from languageHelper by key, under a common title. When Globals.flashControl exists and the
 * Outlook pane is visible, a notice can go out as a mini message in the pane. Otherwise it is a
 * modal box owned by ownerWindow. Many methods stay silent while Globals.cancelSync is set or the
 * sync daemon is running, so background runs and shutdown raise no dialogs.
 */
using System;
using AlvaFen.Forms;
using AlvaFen.Languages;
using OutlookPlugin.Forms;

using System.Windows.Threading;
using System.Windows;
using OutlookPlugin.Core;
using System.Windows.Interop;
using AlvaFen.Messaging;
using OutlookPlugin.Synchronization;
using System.Threading.Tasks;
using OutlookPlugin.Export;

namespace OutlookPlugin.Forms
{
    public class PopUps : PopUpsBase
    {
        public PopUps(LanguageHelper languageHelper)
            : base(languageHelper)
        {
         
        }

        /// <summary>
        /// The &amp;&amp; short-circuits, so syncDaemon is read only when cancelSync is false, and
        /// it must then be non-null. The log line is always Fatal. It carries the localized text
        /// and ex.Message, or "Outlook closing." glued straight to the message when the sync was
        /// cancelled. ex must not be null.
        /// </summary>
        public void ShowMessageSyncError(Exception ex)
        {
            if (Globals.cancelSync == false && Globals.syncDaemon.DaemonIsRunning == false)
            {
                MessageBoxEx.Show(ownerWindow, languageHelper.GetText("ShowMessageSyncError"), _MessageTitle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
            }

            if (Globals.cancelSync == false)
            {
                Globals.logHelper.LogIt(languageHelper.GetText("ShowMessageSyncError") + " " + ex.Message, NLog.LogLevel.Fatal);
            }
            else
            {
                Globals.logHelper.LogIt("Outlook closing." + ex.Message, NLog.LogLevel.Fatal);
            }
        }

        /// <summary>
        /// ShowDialog blocks until the form closes. applied is read only after that, so the result
        /// is the user's choice. TopMost keeps the dialog above Outlook.
        /// </summary>
        public bool ShowMessagePipelineChanged()
        {


            ReplicationOption optionForm = new ReplicationOption(true);

            optionForm.TopMost = true;
            optionForm.TopLevel = true;

            optionForm.ShowDialog();

            bool result = optionForm.applied;

            optionForm.Close();
            return result;
        }




        /// <summary>
        /// The check and send run on a thread-pool task, so this returns at once. There is no
        /// fallback box when the pane is hidden, and no cancelSync check.
        /// </summary>
        public void ShowMessageSyncStarted()
        {
            TaskFactory fc = new TaskFactory();
            fc.StartNew(() =>
            {
                if (Globals.flashControl != null && Globals.outlookGuiCustomizations.isPaneVisible())
                {
                    Globals.flashControl.SendMessage(_MessageTitle, languageHelper.GetText("ShowMessageSyncStarted"), torleviaMiniMessageType.OK);
                }
            });
        }

        /// <summary>
        /// A cancelled sync shows nothing. Otherwise the notice goes to the pane if it is visible,
        /// or to a modal box.
        /// </summary>
        public void ShowMessageSyncEnded()
        {
            if (Globals.cancelSync == true)
            {
                return;
            }

            if (  Globals.flashControl != null && Globals.outlookGuiCustomizations.isPaneVisible())
            {
                Globals.flashControl.SendMessage(_MessageTitle, languageHelper.GetText("ShowMessageSyncEnded"), torleviaMiniMessageType.OK);
            }
            else
            {
                MessageBoxEx.Show(ownerWindow, languageHelper.GetText("ShowMessageSyncEnded"), _MessageTitle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
            }
        }

        /// <summary>
        /// With the pane hidden nothing is shown, unlike the disabled notice below.
        /// </summary>
        public void ShowMessageAutoSyncEnabled()
        {
            if (Globals.flashControl != null && Globals.outlookGuiCustomizations.isPaneVisible())
            {
                Globals.flashControl.SendMessage(_MessageTitle, languageHelper.GetText("ShowMessageAutoSyncEnabled"), torleviaMiniMessageType.OK);
            }
        }

        public void ShowMessageAutoSyncDisabled()
        {
            if (Globals.flashControl != null && Globals.outlookGuiCustomizations.isPaneVisible())
            {
                Globals.flashControl.SendMessage(_MessageTitle, languageHelper.GetText("ShowMessageAutoSyncDisabled"), torleviaMiniMessageType.OK);
            }
            else
            {
                MessageBoxEx.Show(ownerWindow, languageHelper.GetText("ShowMessageAutoSyncDisabled"), _MessageTitle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
            }

        }

        /// <summary>
        /// Always shown. The Debug log adds the OS version and a 64-bit flag for diagnosis.
        /// </summary>
        public void ShowMessageNoSelection()
        {
            MessageBoxEx.Show(ownerWindow, languageHelper.GetText("ShowMessageNoSelection"), _MessageTitle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
            Globals.logHelper.LogIt(languageHelper.GetText("ShowMessageNoSelection") + 
                " " + Environment.OSVersion + " is64:" + Environment.Is64BitOperatingSystem
                + " ", NLog.LogLevel.Debug);
        }

        public void ShowMessageCannotCreateFolder()
        {
            MessageBoxEx.Show(ownerWindow, languageHelper.GetText("ShowMessageCannotCreateFolder"), _MessageTitle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
            Globals.logHelper.LogIt(languageHelper.GetText("ShowMessageCannotCreateFolder")
                + " " + Environment.OSVersion + " is64:" + Environment.Is64BitOperatingSystem
                + " ", NLog.LogLevel.Debug);
        }

        /// <summary>
        /// This one uses MessageBox rather than MessageBoxEx, under the same cancel and daemon
        /// gate.
        /// </summary>
        public void ShowMessageExchangeNotConnected()
        {
            if (Globals.cancelSync == false && Globals.syncDaemon.DaemonIsRunning == false)
            {
                MessageBox.Show(this.ownerWindow, languageHelper.GetText("ShowMessageExchangeNotConnected"), _MessageTitle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
            }
        }


        /// <summary>
        /// Exact type equality is used, so a subclass or any other type shows nothing. At most one
        /// branch can match.
        /// </summary>
        public void ShowMessageSyncNotAlowed(Type syncObjectType)
        {
            if(syncObjectType == typeof(OutlookPlugin.Synchronization.SyncAddressBook))
            {
                MessageBoxEx.Show(ownerWindow, languageHelper.GetText("ShowMessageSyncContactsNotAlowed"), _MessageTitle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
            }

            if (syncObjectType == typeof(OutlookPlugin.Synchronization.SyncCalendar))
            {
                MessageBoxEx.Show(ownerWindow, languageHelper.GetText("ShowMessageSyncCalendarNotAlowed"), _MessageTitle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
            }

            if (syncObjectType == typeof(OutlookPlugin.Synchronization.SyncTasks))
            {
                MessageBoxEx.Show(ownerWindow, languageHelper.GetText("ShowMessageSyncTasksNotAlowed"), _MessageTitle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
            }
        }

        public void ShowMessageExchangeConnectionLost()
        {
            if (Globals.cancelSync == false && Globals.syncDaemon.DaemonIsRunning == false)
            {
                MessageBoxEx.Show(ownerWindow, languageHelper.GetText("ShowMessageExchangeConnectionLost"), _MessageTitle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
            }
        }

        /// <summary>
        /// The caller's text is shown as is, without localization.
        /// </summary>
        public void ShowMessageInfo( string message)
        {
            if (Globals.cancelSync == false && Globals.syncDaemon.DaemonIsRunning == false)
            {
                MessageBoxEx.Show(ownerWindow, message, _MessageTitle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
            }
        }

        public void ShowMessageExchangeLocalSyncRunning()
        {
            if (Globals.cancelSync == false && Globals.syncDaemon.DaemonIsRunning == false)
            {
                MessageBoxEx.Show(ownerWindow, languageHelper.GetText("ShowMessageExchangeLocalSyncRunning"), _MessageTitle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
            }
        }

        public void ShowMessageCurrentDatabaseChanged()
        {
            if (Globals.cancelSync == false && Globals.syncDaemon.DaemonIsRunning == false)
            {
                MessageBoxEx.Show(ownerWindow, languageHelper.GetText("ShowMessageCurrentDatabaseChanged"), _MessageTitle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
            }
        }
    }
}
