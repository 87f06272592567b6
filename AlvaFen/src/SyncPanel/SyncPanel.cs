using System.ComponentModel;
using System.Windows.Forms;
using AlvaFen.Languages;

namespace AlvaFen.SyncPanel
{
    /// <summary>
    /// The tray icon through which the synchronization reports its progress: its tooltip names
    /// the current stage, and balloons announce the start and end of a run and of the first
    /// replication.
    /// </summary>
    public class SyncPanel : Component
    {
        private const int BubbleTimeout = 5000;
        // The tooltip of a tray icon is limited to 63 characters.
        private const int MaxTooltip = 63;

        private NotifyIcon notifyIcon;

        /// <summary>
        /// (Re)creates the tray icon in its idle state.
        /// </summary>
        public void InitNotifyIcon()
        {
            if (notifyIcon != null)
                notifyIcon.Dispose();
            notifyIcon = new NotifyIcon
            {
                Icon = Properties.Resources.torlevia,
                Text = Tooltip(LocalContent.GetLanguageHelper().GetText("SyncPanelIdle")),
                Visible = true
            };
        }

        /// <summary>
        /// Announces the replication of the CRM properties: replicated false when it starts, true
        /// when it has finished.
        /// </summary>
        public void ShowBubble(bool replicated)
        {
            LanguageHelper lang = LocalContent.GetLanguageHelper();
            Show(lang.GetText(replicated ? "SyncPanelReplicationFinished" : "SyncPanelReplicationStarted"), ToolTipIcon.Info);
        }

        public void ShowStatus(AlvaFen.Utils.Enums.Enums.SynchronizationStatus status)
        {
            LanguageHelper lang = LocalContent.GetLanguageHelper();
            string text = lang.GetText("SyncPanel" + status);
            Show(text, status == AlvaFen.Utils.Enums.Enums.SynchronizationStatus.Failed ? ToolTipIcon.Error : ToolTipIcon.Info);
        }

        private void Show(string text, ToolTipIcon icon)
        {
            if (notifyIcon == null)
                InitNotifyIcon();
            notifyIcon.Text = Tooltip(text);
            notifyIcon.ShowBalloonTip(BubbleTimeout, LocalContent.GetLanguageHelper().GetText("MessageTitle"), text ?? string.Empty, icon);
        }

        private static string Tooltip(string text)
        {
            text = text ?? string.Empty;
            return text.Length > MaxTooltip ? text.Substring(0, MaxTooltip) : text;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && notifyIcon != null)
            {
                notifyIcon.Dispose();
                notifyIcon = null;
            }
            base.Dispose(disposing);
        }
    }
}
