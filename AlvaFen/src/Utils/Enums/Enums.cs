namespace AlvaFen.Utils.Enums
{
    public class Enums
    {
        /// <summary>
        /// The stages a synchronization run reports to its SyncEventHandler.
        /// </summary>
        public enum SynchronizationStatus
        {
            Started,
            Finished,
            Failed
        }

        /// <summary>
        /// How often the CRM properties are replicated into the mail client; Never means that no
        /// replication has been made yet.
        /// </summary>
        public enum ReplicationIntervalType
        {
            Never,
            Daily,
            Weekly
        }

        /// <summary>
        /// Whether the replication options form shows its replication interval part.
        /// </summary>
        public enum ShowHideReplication
        {
            Hideform,
            Showform
        }

        /// <summary>
        /// Task status as the CRM stores it (MESSAGE_ACTIVITY.STATUS).
        /// </summary>
        public enum TaskStatus
        {
            InProgress = 2,
            Completed = 3,
            Deferred = 4,
            Waiting = 5
        }
    }
}
