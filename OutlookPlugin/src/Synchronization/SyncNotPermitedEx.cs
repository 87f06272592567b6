using System;

namespace OutlookPlugin.Synchronization
{
    /// <summary>
    /// The user's rights do not permit synchronizing one kind of items; syncObjectType names the
    /// synchronization class (SyncAddressBook, SyncCalendar or SyncTasks).
    /// </summary>
    public class SyncNotPermitedEx : Exception
    {
        public SyncNotPermitedEx(string message)
            : base(message)
        {
        }

        public Type syncObjectType { get; set; }
    }
}
