using AlvaFen.Synchronization;
using NLog;

namespace OutlookPlugin.Synchronization
{
    /// <summary>
    /// What every synchronization run reports: its stages go to the log and to the tray icon.
    /// </summary>
    internal abstract class SyncManagerBase
    {
        public static void SyncStatus_Changed(object sender, SyncEventArgs e)
        {
            Globals.logHelper.LogIt("Synchronization " + e.Status, LogLevel.Info);
            var syncPanel = Globals.outlookGuiCustomizations == null ? null : Globals.outlookGuiCustomizations.ManualSync as AlvaFen.SyncPanel.SyncPanel;
            if (syncPanel != null)
                syncPanel.ShowStatus(e.Status);
        }
    }
}
