/*
 * Synchronizes every initialized connection controller held by Globals.CCManager, one after
 * another, each through its own Sync object. The Run results are combined with AND into the return
 * value. onBegining and onEnding bracket the run: they set Globals.IsSyncRuning and refresh the
 * ribbon, and they do this only while Globals.CCManager.token is set. An exception stops the
 * remaining controllers. It is logged and, unless the run is silent, turned into a popup, first
 * searching its InnerException chain for a COMException. SyncAllInThread runs the whole sequence
 * on a background task at lowest thread priority.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using OutlookPlugin.Core;
using AlvaFen;
using NLog;
using System.Linq;
using AlvaFen.Utils;
using OutlookPlugin.Outlook2010;

namespace OutlookPlugin.Synchronization
{
    internal partial class SyncManager : SyncManagerBase
    {
        public bool SyncAll(bool isSilent)
        {
            // Starts true and is ANDed with each Run result, so controllers returning true, false,
            // true yield false; if an exception ends the loop, the value accumulated so far is
            // returned.
            bool result = true;
            // Set before any sync work starts so that code reached through the controllers can
            // read it; it is not reset afterwards.
            Globals.CCManager.NoPopUps = isSilent;

            try
            {
                var controlers = Globals.CCManager.GetControlers();
                // Called after GetControlers, so if that call throws, onBegining never runs, but
                // onEnding in the finally block still does.
                onBegining(isSilent);
                foreach (var conn in controlers)
                {
                    // Controllers that are not initialized are skipped and do not change the
                    // result.
                    if (conn.IsInitialized)
                    {
                        Sync sync = new Sync(conn, isSilent);
                        result &= sync.Run();
                        sync.Dispose();
                        sync = null;
                    }
                }
            }
            catch (Exception err)
            {
                // Walking the InnerException chain also finds a COMException wrapped in another
                // exception, such as the AggregateException that SyncTasks.LoadData rethrows.
                COMException comException = FindCOMException(err);
                if (comException != null)
                {
                    // COM failures are logged at Warn level with the error code joined to the
                    // message text; other exceptions are logged at Error level.
                    Globals.logHelper.LogIt(comException.ErrorCode + comException.Message, comException, LogLevel.Warn);
                    switch (comException.ErrorCode)
                    {
                        // unchecked is needed because the hex literal exceeds int.MaxValue while
                        // ErrorCode is a signed int; this one code gets the local-sync-running
                        // message.
                        case unchecked((int)0x80040119):
                            if (!isSilent)
                            {
                                LocalContent.GetPopups().ShowMessageExchangeLocalSyncRunning();
                            }
                            break;
                        default:
                            // Codes listed in PluginExceptions.connection_lost get the
                            // connection-lost message; any other COM error shows its own message,
                            // and only when that message is non-empty.
                            if (PluginExceptions.connection_lost.Contains(comException.ErrorCode))
                            {
                                if (!isSilent)
                                {
                                    LocalContent.GetPopups().ShowMessageExchangeConnectionLost();
                                }
                            }
                            else if(!string.IsNullOrEmpty(comException.Message) && !isSilent)
                            {
                                LocalContent.GetPopups().ShowMessageInfo(comException.Message);
                            }
                            break;
                    }
                }
                else
                {
                    Globals.logHelper.LogIt(err, LogLevel.Error);
                    if (!isSilent)
                    {
                        LocalContent.GetPopups().ShowMessageSyncError(err);
                    }
                }
            }
            finally
            {
                // Running this in finally means IsSyncRuning is cleared and the ribbon refreshed
                // even after an exception.
                onEnding(isSilent);
            }

            return result;
        }

        public void SyncAllInThread(bool isSilent)
        {
            // Returns immediately without waiting for the sync. LongRunning gives the work its own
            // thread, so lowering that thread's priority does not affect pool threads.
            Task.Factory.StartNew(() =>
            {
                System.Threading.Thread.CurrentThread.Priority = System.Threading.ThreadPriority.Lowest;
                SyncAll(isSilent);
            }, TaskCreationOptions.LongRunning);
        }

        private void onBegining(bool isSilent)
        {
            // With no token, neither the flag, the ribbon nor the popups are touched. onEnding
            // makes the same check, so both steps are skipped together unless the token changes
            // during the run.
            if (Globals.CCManager.token == null)
            {
                return;
            }

            Globals.IsSyncRuning = true;
            // The flag is set before the ribbon is invalidated, so the ribbon callbacks that
            // follow see the running state.
            RibbonBase._ribbonBase._invalidate();
            if (!isSilent)
            {
                LocalContent.GetPopups().ShowMessageSyncStarted();
            }
        }

        private void onEnding(bool isSilent)
        {
            if (Globals.CCManager.token == null)
            {
                return;
            }

            Globals.IsSyncRuning = false;
            RibbonBase._ribbonBase._invalidate();
            if (!isSilent)
            {
                LocalContent.GetPopups().ShowMessageSyncEnded();
            }
        }

        /// <summary>
        /// Searches from the outermost exception inward and returns the first COMException it
        /// finds, or null when the chain ends without one.
        /// </summary>
        public COMException FindCOMException(Exception ex)
        {
            if (ex is COMException)
            {
                return ex as COMException;
            }
            else
            {
                if (ex.InnerException != null)
                {
                    return FindCOMException(ex.InnerException);
                }

                return null;
            }
        }
    }
}
