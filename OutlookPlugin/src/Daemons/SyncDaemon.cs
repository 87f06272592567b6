using System;
using System.Threading;
using AlvaFen.Utils;
using AlvaFen.Utils.Enums;
using NLog;

namespace OutlookPlugin.Daemons
{
    /// <summary>
    /// Automatic synchronization: a background thread that runs a silent synchronization of all
    /// pipelines every AutoSyncDelayMinutes minutes (15 when not set) while no other
    /// synchronization runs or waits, and replicates the CRM properties when that is due.
    /// </summary>
    public class SyncDaemon : DaemonBase
    {
        private const int DefaultDelayMinutes = 15;

        /// <summary>
        /// True while a synchronization started by the daemon is running.
        /// </summary>
        public bool DaemonIsRunning { get; private set; }

        public void Start()
        {
            start("SyncDaemon", ThreadPriority.Lowest, () => TimeSpan.FromMinutes(delayMinutes()), syncOnce);
        }

        /// <summary>
        /// One run of the daemon; it never ends the daemon.
        /// </summary>
        private bool syncOnce()
        {
            if (Globals.cancelSync || Globals.IsSyncRuning || Globals.IsSyncWaiting)
                return false;
            try
            {
                DaemonIsRunning = true;
                var syncManager = new Synchronization.SyncManager();
                var replication = new Replication.ReplicateObjects(true);
                if (syncManager.SyncAll(true) && replication.IsReplicationDue(replicationInterval()))
                {
                    replication.FetchAvailableObjects();
                    syncManager.ReplicateThisObject(true);
                }
            }
            catch (Exception exception)
            {
                Globals.logHelper.LogIt(exception, LogLevel.Error);
            }
            finally
            {
                DaemonIsRunning = false;
            }
            return false;
        }

        /// <summary>
        /// The interval chosen in the synchronization options; before any choice, the one the
        /// first replication set.
        /// </summary>
        private static Enums.ReplicationIntervalType replicationInterval()
        {
            int interval;
            if (int.TryParse(AlvaFen.LocalContent.GetRegistryHelper().ReadValue(RegistryHelper.RegistryKeyType.Replication_Interval), out interval)
                && Enum.IsDefined(typeof(Enums.ReplicationIntervalType), interval))
                return (Enums.ReplicationIntervalType)interval;
            return Globals.OnlyReplicatePropertiesOnLoad;
        }

        private static int delayMinutes()
        {
            int minutes;
            if (!int.TryParse(AlvaFen.LocalContent.GetRegistryHelper().ReadValue(RegistryHelper.RegistryKeyType.AutoSyncDelayMinutes), out minutes) || minutes <= 0)
                minutes = DefaultDelayMinutes;
            return minutes;
        }
    }
}
