/*
 * Synchronizes calendar appointments and their reminders between an Outlook folder and the
 * Torlevia store for the current owner, through mappings that pair Outlook entry IDs with Torlevia
 * IDs. LoadData loads appointment mappings, then fills pAppoitmentList, each appointment with its
 * reminder, and oAppoitmentItems on two long-running tasks. SaveData pushes Outlook changes and
 * mapping deletions to Torlevia first, then remote changes to Outlook, then persists the mappings.
 * Remote appointments owned by another user or with a nonzero delegate client are not deleted from
 * the Outlook side. Such appointments can instead be re-created in Outlook when their mapping was
 * deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OutlookPlugin.Database.OfficeApp;
using OutlookPlugin.Core;
using AlvaFen;
using AlvaFen.Entities;
using AlvaFen.Remapping;
using OutlookPlugin.Remapping;
using Outlook = Microsoft.Office.Interop.Outlook;
using AlvaFen.Database.Torlevia;
using AlvaFen.Database.OfficeAddin; 
using AlvaFen.Database.EntityModel;
using System.Threading;
using NLog;
using Task = System.Threading.Tasks.Task;
using Reminder = AlvaFen.Database.EntityModel.Reminder;

namespace OutlookPlugin.Synchronization
{
    class SyncCalendar : SyncBase
    {
        /// <summary>
        /// Remote appointments converted together with their reminders; SaveTorleviaData may set
        /// isDeleted on entries whose remote deletion succeeded.
        /// </summary>
        public List<Appointment> pAppoitmentList { get; set; }
        /// <summary>
        /// Appointments read from Outlook by fromOutlook.
        /// </summary>
        public List<Appointment> oAppoitmentItems { get; set; }

        public SyncCalendar(ConnectionControler cconnector)
            : base(cconnector)
        {
            pAppoitmentList = new List<Appointment>();
            oAppoitmentItems = new List<Appointment>();
        }

        public override string ClassDescription
        {
            get { return "Calendar"; }
        } 

        /// <summary>
        /// Persists every entry of mappingItems through OAStorage, including mappings changed by
        /// RestoreOAppointment, then defers to the base.
        /// </summary>
        protected override void SaveMappingDataItems()
        {
            for (int i = 0; i < mappingItems.Count; i++)
            {
                _dataSource.OAStorage.SetMappingsItemP(mappingItems[i]);
            }
            base.SaveMappingDataItems();
        }

        public override void LoadData()
        {
            base.LoadData();
            fromMappings();

            Task Load_pData = Task.Factory.StartNew(fromTorlevia, TaskCreationOptions.LongRunning);

            Task Load_oData = Task.Factory.StartNew(() =>
            {
                // Unlike contacts, calendar sync always loads Outlook data, because
                // SaveTorleviaData runs unconditionally.
                Thread.CurrentThread.Priority = ThreadPriority.Lowest;
                fromOutlook(); 
            }, TaskCreationOptions.LongRunning);
            try
            {
                // A failure in either loader is logged and rethrown, so saving never proceeds
                // with partial lists.
                Task.WaitAll(new[] { Load_pData, Load_oData });
            }
            catch (AggregateException ae)
            {
                foreach (Exception e in ae.InnerExceptions)
                {
                    Globals.logHelper.LogIt(e, LogLevel.Error);
                }
                throw;
            }
        }

        /// <summary>
        /// Reads Outlook appointments changed since LastSyncStartDateTime, passing currentOwnerID
        /// and mappingItems by reference to the storage call.
        /// </summary>
        void fromOutlook()
        {
            List<Appointment> appoitments = (_dataSource.OStorage as OutlookStorage).GetAppoitmentsByEntryID(folderEntryID, LastSyncStartDateTime, currentOwnerID, ref mappingItems);
            oAppoitmentItems.AddRange(appoitments);
        }

        /// <summary>
        /// Loads the owner's remote appointments using LastSyncStartDateTime and lastRevisionSync,
        /// then makes one reminder lookup per appointment by its id.
        /// </summary>
        void fromTorlevia()
        {
            List<MessageAppointment> mAppoitmentsList = _dataSource.PStorage.GetAppoitments(LastSyncStartDateTime, lastRevisionSync, currentOwnerID);
            foreach (var item in mAppoitmentsList)
            {
                AlvaFen.Database.EntityModel.Reminder _reminder = _dataSource.PStorage.GetReminder(item.ID, null, currentOwnerID);
                pAppoitmentList.Add(LocalContent.GetTorleviaToInternal().ToAppointment(item, _reminder));
            }
        }

        public void fromMappings()
        {
            // Calendar mappings are stored under EntityType.Appointment; the same type is used when
            // attaching and when RestoreOAppointment filters on EntityType 4.
            IEnumerable<Mappings> mappings = _dataSource.OAStorage.GetMappingsByEntityType(OAStorage.EntityType.Appointment);
            if (mappings.Count() > 0)
            {
                mappingItems.AddRange(mappings.ToList());
            }
        }

        public override void SaveData()
        {
            // Runs Outlook-to-Torlevia first so the deletion pass can flag loaded remote copies
            // before SaveOutlookData reads them, then Torlevia-to-Outlook, then mappings.
            SaveTorleviaData();
            SaveOutlookData();
            SaveMappingDataItems();
            base.SaveData();
        }

        /// <summary>
        /// calculate1 converts the item under the shared _id and hands its reminder back through
        /// the captured _reminder. calculate2 saves that captured _reminder under the given id with
        /// the argument's Modified time. Both leave their result in _idSaved.
        /// </summary>
        void SaveTorleviaData()
        {
            string _id = string.Empty;
            string _idSaved = string.Empty;
            AlvaFen.Database.EntityModel.Reminder _reminder = null;
            Action<AlvaFen.Entities.Appointment> calculate1 = (item) =>
            {
                _reminder = null;
                _idSaved = _dataSource.PStorage.SetAppointment(LocalContent.GetInternalToTorlevia().ToAppointment(item, _id, out _reminder), _id, item.Modified);               
            };
            Action<AlvaFen.Database.EntityModel.Reminder, string> calculate2 = (item, id) =>
                {
                    _idSaved = _dataSource.PStorage.SetReminder(_reminder, id, item.Modified);
                };
            for (int o = 0; o < oAppoitmentItems.Count; o++)
            {
                AlvaFen.Entities.Appointment item = oAppoitmentItems[o];
                _id = (from x in mappingItems where x.OutlookEntityID == item.ID select x.TorleviaEntityID).FirstOrDefault();
                if (!string.IsNullOrEmpty(_id))
                {
                    // Skips the update when the remote copy is as new or newer, has another owner
                    // or a delegate client (as for tasks).
                    if (!pAppoitmentList.Any(x => x.ID == _id && (x.Modified >= item.Modified || x.OwnerID != currentOwnerID || x.DelegateClientID != 0)))
                    {                        
                        calculate1.Invoke(item);
                        if (_reminder != null)
                        {
                            // An existing appointment's reminder is saved with an empty id. When
                            // the converted item has no reminder, the stored reminder for this
                            // appointment is deleted.
                            calculate2.Invoke(_reminder, string.Empty);
                        }
                        else
                        {
                            _dataSource.PStorage.SetReminderToDel(_id, string.Empty, currentOwnerID, item.Modified);
                        }
                    }
                }
                else
                {
                    // A new appointment gets a fresh GUID and its reminder another, and the
                    // mapping is attached without checking _idSaved.
                    _id = LocalContent.GetpGuid().NewGuid();
                    calculate1.Invoke(item);
                    if (_reminder != null)
                    {
                        calculate2.Invoke(_reminder, LocalContent.GetpGuid().NewGuid());
                    }
                   AttachToMappings(OAStorage.EntityType.Appointment, item.ID, _id, false);
                }
            }

            // Propagates Outlook deletions recorded at or after LastSyncStartDateTime. A loaded
            // remote copy blocks the deletion if it was modified at or after the deletion, has
            // another owner, or has a delegate client.
            foreach (var item in mappingItems.Where(x => x.Deleted.HasValue && x.Deleted >= this.LastSyncStartDateTime))
            {
                Appointment x = pAppoitmentList.FirstOrDefault(a => a.ID == item.TorleviaEntityID);
                if (x != null && (x.Modified >= item.Deleted || x.OwnerID != currentOwnerID)) continue;
                if (x != null && x.DelegateClientID != 0) continue;
                // An appointment that was not loaded is read directly. If the same conditions
                // would block its deletion, it is re-created in Outlook instead unless
                // IsNotFollowing returns true, and it is skipped when it no longer exists.
                if (x == null)
                {
                    MessageAppointment mAppointment = _dataSource.PStorage.GetMessageAppointment(item.TorleviaEntityID);
                    if (mAppointment == null) continue;
                    if (mAppointment.Modified >= item.Deleted || mAppointment.OwnerID != currentOwnerID || mAppointment.DelegatedClientID != 0)
                    {
                        bool isNotFollowing = _dataSource.PStorage.IsNotFollowing(item);
                        if (!isNotFollowing)
                        {
                            RestoreOAppointment(_id, mAppointment);
                        }
                        continue;
                    }
                }
                // The reminder is deleted only when the appointment deletion succeeds, stamped
                // with the mapping's deletion time.
                if (_dataSource.PStorage.SetEntityToDel<MessageAppointment>(item.TorleviaEntityID))
                {
                    // The loaded copy is marked deleted too, so SaveOutlookData does not recreate it.
                    if (x != null) x.isDeleted = true;
                    _dataSource.PStorage.SetReminderToDel(item.TorleviaEntityID, string.Empty, currentOwnerID, item.Deleted.Value);
                }
            }
        }

        /// <summary>
        /// Re-creates a remote appointment as a new Outlook item with its reminder, organizer and
        /// attendee lists, then returns the new Outlook id. The _id argument is overwritten before
        /// it is read. The reminder is looked up with the appointment id as the second argument,
        /// whereas fromTorlevia passes it as the first.
        /// </summary>
        private string RestoreOAppointment(string _id, MessageAppointment mAppointment)
        {
            string acceptedattenders = null;
            string rejectedattenders = null;
            string tentativedattenders = null;
            string organizerName = null;
            Action<string> calulate = (_ID) =>
            {
                organizerName = _dataSource.PStorage.GetOrganizerName(_ID);
                acceptedattenders = _dataSource.PStorage.GetAcceptedAttendes(_ID);
                rejectedattenders = _dataSource.PStorage.GetRejectedAttendes(_ID);
                tentativedattenders = _dataSource.PStorage.GetTentativeAttendes(_ID);
            };


            Reminder _reminder = _dataSource.PStorage.GetReminder(null, mAppointment.ID, currentOwnerID);
            Appointment pAppointment = LocalContent.GetTorleviaToInternal().ToAppointment(mAppointment, _reminder);
            calulate.Invoke(mAppointment.ID);
            _id = (_dataSource.OStorage as OutlookStorage).SaveAppointmentItem(pAppointment, folder,string.Empty, currentOwnerID, organizerName, acceptedattenders, rejectedattenders, tentativedattenders, CurrentDbID);
            (from x in mappingItems.AsParallel() where x.TorleviaEntityID == mAppointment.ID && x.EntityType == (int)OAStorage.EntityType.Appointment select x).ForAll(x => { x.Deleted = null; x.OutlookEntityID = _id; });
            return _id;
        }

        /// <summary>
        /// The organizer and attendee strings are filled by calulate for the current remote id
        /// before each save that uses them.
        /// </summary>
        void SaveOutlookData()
        {
            string acceptedattenders = null;
            string rejectedattenders = null;
            string tentativedattenders = null;
            string organizerName = null;
            string _id = string.Empty;

            Action<string> calulate = (_ID) =>
            {
                organizerName = _dataSource.PStorage.GetOrganizerName(_ID);
                acceptedattenders = _dataSource.PStorage.GetAcceptedAttendes(_ID);
                rejectedattenders = _dataSource.PStorage.GetRejectedAttendes(_ID);
                tentativedattenders = _dataSource.PStorage.GetTentativeAttendes(_ID);
            };
            for (int p = 0; p < pAppoitmentList.Count; p++)
            {
                AlvaFen.Entities.Appointment item = pAppoitmentList[p];
                _id = (from x in mappingItems where x.TorleviaEntityID == item.ID && !x.Deleted.HasValue select x.OutlookEntityID).FirstOrDefault();
                if (!string.IsNullOrEmpty(_id))
                {
                    // This is skipped when the loaded Outlook copy is as new or newer; for
                    // example, Outlook 10:05 against remote 10:00 keeps the Outlook version.
                    if (!oAppoitmentItems.Any(x => x.ID == _id && x.Modified >= item.Modified))
                    {
                        if (item.isDeleted)
                        {
                            (_dataSource.OStorage as OutlookStorage).DeleteItem(folder, _id);
                        }
                        else
                        {
                            calulate.Invoke(item.ID);
                        }
                        // The id returned by the save becomes the Outlook id recorded in the
                        // mapping together with the item's deletion flag.
                        _id = (_dataSource.OStorage as OutlookStorage).SaveAppointmentItem(item, folder, _id, currentOwnerID, organizerName, acceptedattenders, rejectedattenders, tentativedattenders, CurrentDbID);
                        AttachToMappings(OAStorage.EntityType.Appointment, _id, item.ID, item.isDeleted);
                    }
                }
                else if (!item.isDeleted)
                {
                    calulate.Invoke(item.ID);
                    _id = (_dataSource.OStorage as OutlookStorage).SaveAppointmentItem(item, folder, string.Empty, currentOwnerID, organizerName, acceptedattenders, rejectedattenders, tentativedattenders, CurrentDbID);
                    AttachToMappings(OAStorage.EntityType.Appointment, _id, item.ID, item.isDeleted);
                }
            }
        }

        /// <summary>
        /// Drops the working lists, ignores any exception, and always runs the base disposal in
        /// finally.
        /// </summary>
        public override void ForceDispose()
        {
            try
            {
                mappingItems = null;
                newMappingItems = null;
                pAppoitmentList = null;
                oAppoitmentItems = null;
            }
            catch { }
            finally 
            {
                base.ForceDispose();
            }
        }
    }
}
