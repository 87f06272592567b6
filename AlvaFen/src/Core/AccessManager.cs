/*
 * Reference-counts this process's use of a shared Torlevia lock. Only the first AccessAttempt at
 * count zero asks the locker: detectProcess grants it outright when the Torlevia process is
 * closed, and otherwise waits until its window leaves the foreground before asking. Later attempts
 * only raise the count. ReleaseAttempt lowers it, and at zero, with the process open, starts a
 * thread that returns the lock after a 5000 ms quiet period. Callers pair each attempt with a
 * release, as WrappToAccess does in its finally block.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using AlvaFen.Utils;

namespace AlvaFen.Core
{
    /// <summary>
    /// This class is helping to manage an access between add-ins and SQLite databases.
    /// This class it is handling a race condition.
    /// </summary>
    public class AccessManager
    {
        /// <summary>
        /// This class is implemented on scoped-static
        /// </summary>
        public class TorleviaAccess
        {
            /// <summary>
            /// Nesting depth. Zero means the shared lock is not held through this instance.
            /// </summary>
            private int _accessCounter = 0;     //counter to lets control an access in situation when is neccessary to wait longer for unlocking.
            /// <summary>
            /// Guards the counter and t1, across callers and the release thread.
            /// </summary>
            private readonly object counterLock = new object();
            private Guid _clientID = Guid.Empty;//Torlevia ClientID.
            private Task t = null;
            /// <summary>
            /// Non-null only while a delayed release is pending, so at most one runs at once.
            /// </summary>
            private Thread t1 = null;           //Thread that releases the lock after a pause
            /// <summary>
            /// Times the release delay. ReleaseAttempt restarts it to extend the pending wait.
            /// </summary>
            Stopwatch watch = new Stopwatch();

            public int AccessCounter { get { return _accessCounter; } set { this._accessCounter = value; } }

            public TorleviaAccess()
            {
                _clientID = LocalContent.GetTorleviaLocker().ClientID;
            }

            ~TorleviaAccess()
            {
                lock (counterLock)
                {
                    // Waits for a pending release so the lock is returned before the object is
                    // collected.
                    if (t1 != null && t1.ThreadState != System.Threading.ThreadState.Unstarted) { t1.Join(); }
                }
            }

            /// <summary>
            ///This function will be running if access is free.
            /// </summary>
            /// <returns></returns>
            private bool getAccess()
            {
                if (false == LocalContent.GetTorleviaLocker().GetAccess())
                    return false;
                // Counts only a grant from the locker. A refusal leaves the counter unchanged.
                AccessCounter = AccessCounter + 1;
                return true;
            }

            /// <summary>
            /// This function will be running when preferred process is not running
            /// </summary>
            /// <param name="getAccess"></param>
            /// <returns></returns>
            private bool detectProcess(Func<bool> getAccess)
            {
                // With Torlevia closed, access is counted without asking the locker.
                if (ProcessHooks.IsTorleviaProcessOpen() == false)
                {
                    AccessCounter = AccessCounter + 1;
                    return true;
                }

                // Polls every 200 ms, with no time limit, until the window is not in the
                // foreground.
                while (ProcessHooks.IsTorleviaWindowForeGround())
                {
                    Thread.Sleep(200);
                }
                return getAccess.Invoke();
            }

            /// <summary>
            /// This function make preconditions to access
            /// </summary>
            /// <returns></returns>
            public bool AccessAttempt()
            {
                lock (counterLock)
                {
                    // Already held by this process, so it nests without asking the locker again.
                    if (AccessCounter > 0)
                    {
                        AccessCounter = AccessCounter + 1;
                        Trace.TraceInformation("lock result: true, ac:" + AccessCounter);
                        return true;
                    }
                    bool result = false;
                    // Three tries, 100 ms apart. Three refusals give false with the counter still
                    // 0.
                    for (int i = 0; i < 3; i++)
                    {
                        if (detectProcess(new Func<bool>(getAccess)))
                        {
                            result = true;
                            break;
                        }
                        Trace.TraceInformation("lock result: false, trying c:" + i);
                        Thread.Sleep(100);
                    }
                    Trace.TraceInformation("lock result: " + result);
                    return result;
                }
            }

            /// <summary>
            /// This function make preconditions to release
            /// </summary>
            /// <returns></returns>
            public bool ReleaseAttempt()
            {
                lock (counterLock)
                {
                    // A release after a failed attempt drives the counter to -1. The clamp below
                    // brings it back to 0.
                    AccessCounter = AccessCounter - 1;
                    if (AccessCounter <= 0)
                    {
                        AccessCounter = 0;
                        // With Torlevia closed, nothing is released here. detectProcess never took
                        // the lock in that case.
                        if (ProcessHooks.IsTorleviaProcessOpen())
                        {
                            bool result = true;
                            // A release that is already pending is reused rather than starting a
                            // second thread.
                            if (t1 == null)
                            {
                                t1 = new Thread(() =>
                                {
                                    try
                                    {
                                        if (false == watch.IsRunning) { watch.Start(); }
                                        watch.Restart();
                                        while (watch.ElapsedMilliseconds < 5000)
                                        {
                                            Thread.Sleep(50);
                                        }
                                    }
                                    finally
                                    {
                                        lock (counterLock)
                                        {
                                            // An AccessAttempt during the wait raises the counter,
                                            // and the lock is then kept.
                                            if (AccessCounter <= 0)
                                            {
                                                result = LocalContent.GetTorleviaLocker().RemoveAccess();
                                                Trace.TraceInformation("unlock result: " + result);
                                            }
                                            t1 = null;
                                        }
                                    }
                                });
                                // A foreground thread keeps the process alive until the lock is
                                // returned.
                                t1.IsBackground = false;
                                t1.Start();
                            }
                            return result;

                        }
                    }
                    // Example: the counter drops from 2 to 1 while a release is pending.
                    // Restarting the watch delays that release by another 5000 ms.
                    if (watch.IsRunning) { watch.Restart(); }
                    return true;
                }
            }
        }
    }
}
