using System;
using System.Threading;

namespace OutlookPlugin.Daemons
{
    /// <summary>
    /// A background thread that waits, runs one round, and waits again until it is stopped or a
    /// round reports its work done; only one such thread runs per daemon at a time.
    /// </summary>
    public abstract class DaemonBase
    {
        private readonly object stateLock = new object();
        private Thread worker;
        private ManualResetEvent stopSignal;

        /// <summary>
        /// Starts the thread unless it runs already. wait gives the pause before each round; a
        /// round that returns true ends the thread.
        /// </summary>
        protected void start(string name, ThreadPriority priority, Func<TimeSpan> wait, Func<bool> round)
        {
            lock (stateLock)
            {
                if (worker != null)
                    return;
                stopSignal = new ManualResetEvent(false);
                var signal = stopSignal;
                worker = new Thread(() => run(signal, wait, round)) { IsBackground = true, Priority = priority, Name = name };
                worker.Start();
            }
        }

        /// <summary>
        /// Stops waiting for the next round; a round in progress finishes on its own.
        /// </summary>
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

        private void run(ManualResetEvent stop, Func<TimeSpan> wait, Func<bool> round)
        {
            while (!stop.WaitOne(wait()))
            {
                if (!round())
                    continue;
                // A daemon stopped and started again meanwhile keeps its new thread.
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
