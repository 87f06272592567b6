using System.Linq;
using System.Threading.Tasks;
using AlvaFen.Database.EntityModel;
using AlvaFen.Database.OfficeAddin;
using AlvaFen.Synchronization;
using AlvaFen.Utils.Enums;
using OutlookPlugin.Database.OfficeApp;
using OutlookPlugin.Outlook2010;

namespace OutlookPlugin.Synchronization
{
    internal partial class SyncManager
    {
        /// <summary>
        /// Runs SyncAll on its own low-priority thread and reports Started, then Finished or Failed,
        /// to syncHandler. The running flag set by the caller is cleared when the run is over.
        /// </summary>
        public void SyncAllInThread(bool isSilent, SyncEventHandler syncHandler)
        {
            Task.Factory.StartNew(() =>
            {
                System.Threading.Thread.CurrentThread.Priority = System.Threading.ThreadPriority.Lowest;
                syncHandler(this, new SyncEventArgs(Enums.SynchronizationStatus.Started));
                bool result = SyncAll(isSilent);
                Globals.IsSyncRuning = false;
                RibbonBase._ribbonBase._invalidate();
                syncHandler(this, new SyncEventArgs(result ? Enums.SynchronizationStatus.Finished : Enums.SynchronizationStatus.Failed));
            }, TaskCreationOptions.LongRunning);
        }

        /// <summary>
        /// Replicates the CRM properties of the synchronized tasks and appointments into their
        /// Outlook items: the opportunity and address book entry each one is linked to.
        /// </summary>
        public void ReplicateThisObject(bool isSilent)
        {
            new Replication.ReplicateObjects(isSilent).ForEachPipeline(controler =>
            {
                var outlookStorage = (OutlookStorage)controler.DataSources.OStorage;
                foreach (Mappings mapping in controler.DataSources.OAStorage.GetMappingsByEntityType(OAStorage.EntityType.Task, true).ToList())
                {
                    MessageActivity activity = controler.DataSources.PStorage.GetTaskById(mapping.TorleviaEntityID);
                    if (activity != null)
                        outlookStorage.SetLinkProperties(mapping.OutlookEntityID, activity.OpPtYID, activity.AddressBookID);
                }
                foreach (Mappings mapping in controler.DataSources.OAStorage.GetMappingsByEntityType(OAStorage.EntityType.Appointment, true).ToList())
                {
                    MessageAppointment appointment = controler.DataSources.PStorage.GetAppointmentById(mapping.TorleviaEntityID);
                    if (appointment != null)
                        outlookStorage.SetLinkProperties(mapping.OutlookEntityID, appointment.OpPtYID, appointment.AddressBookID);
                }
            }, exception => LocalContent.GetPopups().ShowMessageSyncError(exception));
        }
    }
}
