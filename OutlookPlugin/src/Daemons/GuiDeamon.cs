using System;
using System.Threading;
using NLog;

namespace OutlookPlugin.Daemons
{
    /// <summary>
    /// Retries the connection to the pipeline databases in the background while the desktop
    /// application holds them, and enables the ribbon once it succeeds.
    /// </summary>
    public class GuiDeamon : DaemonBase
    {
        private static readonly TimeSpan RetryInterval = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Calls connect every ten seconds until it returns true or the daemon is stopped; only
        /// one retry loop runs at a time.
        /// </summary>
        public void Start(Func<bool> connect)
        {
            start("GuiDeamon", ThreadPriority.Normal, () => RetryInterval, () => tryConnect(connect));
        }

        private static bool tryConnect(Func<bool> connect)
        {
            bool connected;
            try
            {
                connected = connect();
            }
            catch (Exception exception)
            {
                Globals.logHelper.LogIt(exception, LogLevel.Warn);
                return false;
            }
            if (!connected)
                return false;

            Globals.IamCompatible = true;
            if (Globals.outlookGuiCustomizations != null)
                Globals.outlookGuiCustomizations.EnableDefaultRibbonControls(true);
            if (Globals._reloadTorleviaFormRegion != null)
                Globals._reloadTorleviaFormRegion();
            return true;
        }
    }
}
