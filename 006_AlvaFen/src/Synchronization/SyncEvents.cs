using System;
using AlvaFen.Utils.Enums;

namespace AlvaFen.Synchronization
{
    public delegate void SyncEventHandler(object sender, SyncEventArgs e);

    /// <summary>
    /// Carries the stage a synchronization run has reached.
    /// </summary>
    public class SyncEventArgs : EventArgs
    {
        public SyncEventArgs(Enums.SynchronizationStatus status)
        {
            Status = status;
        }

        public Enums.SynchronizationStatus Status { get; private set; }
    }
}
