using System;
using System.Collections.Generic;
using AlvaFen.Core;
using AlvaFen.Database.EntityModel;
using AlvaFen.Utils.Enums;
using NLog;

namespace OutlookPlugin.Replication
{
    /// <summary>
    /// Replication of the CRM objects the signed-in user may link Outlook items to: the
    /// opportunities of every pipeline, read from the pipeline database and kept for the
    /// appointment and task form regions.
    /// </summary>
    public class ReplicateObjects
    {
        private static readonly object cacheLock = new object();
        private static readonly Dictionary<string, List<TorleViacAche>> availableOpportunities = new Dictionary<string, List<TorleViacAche>>();
        private static DateTime lastReplication = DateTime.MinValue;

        private readonly bool isSilent;

        /// <summary>
        /// A silent replication only logs its failures; otherwise they are shown as well.
        /// </summary>
        public ReplicateObjects(bool isSilent)
        {
            this.isSilent = isSilent;
        }

        /// <summary>
        /// The opportunities replicated from the pipeline dbID; empty before its first replication.
        /// </summary>
        public static List<TorleViacAche> GetAvailableOpportunities(string dbID)
        {
            lock (cacheLock)
            {
                List<TorleViacAche> opportunities;
                if (dbID != null && availableOpportunities.TryGetValue(dbID, out opportunities))
                    return new List<TorleViacAche>(opportunities);
                return new List<TorleViacAche>();
            }
        }

        /// <summary>
        /// Never replicates on its own; Daily and Weekly once that much time has passed since the
        /// last replication of this process (so also once after each start).
        /// </summary>
        public bool IsReplicationDue(Enums.ReplicationIntervalType interval)
        {
            switch (interval)
            {
                case Enums.ReplicationIntervalType.Daily:
                    return DateTime.Now - lastReplication >= TimeSpan.FromDays(1);
                case Enums.ReplicationIntervalType.Weekly:
                    return DateTime.Now - lastReplication >= TimeSpan.FromDays(7);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Reads, from every connected pipeline, the opportunities the current user owns or is on
        /// the sales team of.
        /// </summary>
        public void FetchAvailableObjects()
        {
            ForEachPipeline(controler =>
            {
                string ownerID = controler.DataSources.PStorage.GetCurrentOwnerID();
                List<TorleViacAche> opportunities = controler.DataSources.PStorage.getOpportunitiesCacheContent(ownerID);
                lock (cacheLock)
                    availableOpportunities[controler.dbID] = opportunities;
            }, exception => LocalContent.GetPopups().ShowMessageDBError(exception));
            lastReplication = DateTime.Now;
        }

        /// <summary>
        /// Runs work for every pipeline whose storages open. A failure is logged, shown through
        /// showError unless the replication is silent, and the next pipeline follows.
        /// </summary>
        internal void ForEachPipeline(Action<Core.ConnectionControler> work, Action<Exception> showError)
        {
            foreach (Core.ConnectionControler controler in Globals.CCManager.GetControlers())
            {
                try
                {
                    if (controler.GetDBAccess(ConnectionControlerBase.AccessTo.DbAccess))
                        work(controler);
                }
                catch (Exception exception)
                {
                    Globals.logHelper.LogIt(exception, LogLevel.Error);
                    if (!isSilent)
                        showError(exception);
                }
                finally
                {
                    controler.RemoveDBAccess(ConnectionControlerBase.AccessTo.DbAccess);
                }
            }
        }
    }
}
