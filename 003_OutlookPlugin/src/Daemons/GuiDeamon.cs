using System;
using System.Threading;
using NLog;

namespace OutlookPlugin.Daemons
{
    /// <summary>
    /// Retries the connection to the pipeline databases in the background while the desktop
    /// application holds them, and enables the ribbon once it succeeds.
    /// </summary>
    public class GuiDeamon
    {
        private static readonly TimeSpan RetryInterval = TimeSpan.FromSeconds(10);

        private readonly object stateLock = new object();
        private Thread worker;
        private ManualResetEvent stopSignal;

        /// <summary>
        /// Calls connect every ten seconds until it returns true or the daemon is stopped; only
        /// one retry loop runs at a time.
        /// </summary>
        public void Start(Func<bool> connect)
        {
            lock (stateLock)
            {
                if (worker != null)
                    return;
                stopSignal = new ManualResetEvent(false);
                var signal = stopSignal;
                worker = new Thread(() => run(connect, signal)) { IsBackground = true, Name = "GuiDeamon" };
                worker.Start();
            }
        }

        public void Stop()
        {
            lock (stateLock)
            {
                if (worker == null)
                    return;
                stopSignal.Set();
                worker = null;
            }
        }

        private void run(Func<bool> connect, ManualResetEvent stop)
        {
            while (!stop.WaitOne(RetryInterval))
            {
                bool connected;
                try
                {
                    connected = connect();
                }
                catch (Exception exception)
                {
                    Globals.logHelper.LogIt(exception, LogLevel.Warn);
                    continue;
                }
                if (!connected)
                    continue;

                Globals.IamCompatible = true;
                if (Globals.outlookGuiCustomizations != null)
                    Globals.outlookGuiCustomizations.EnableDefaultRibbonControls(true);
                if (Globals._reloadTorleviaFormRegion != null)
                    Globals._reloadTorleviaFormRegion();
                lock (stateLock)
                {
                    if (stop == stopSignal)
                        worker = null;
                }
                return;
            }
        }
    }
}
