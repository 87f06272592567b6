using System;

namespace AlvaFen.Synchronization
{
    public delegate void SyncEventHandler(object sender, SyncEventArgs e);

    /// <summary>
    /// Carries the stage a synchronization run has reached.
    /// </summary>
    public class SyncEventArgs : EventArgs
    {
        public SyncEventArgs(AlvaFen.Utils.Enums.Enums.SynchronizationStatus status)
        {
            Status = status;
        }

        public AlvaFen.Utils.Enums.Enums.SynchronizationStatus Status { get; private set; }
    }
}
