/*
 * Synchronizes address-book contacts between an Outlook folder and the Torlevia store for the
 * current owner, using stored mappings that pair an Outlook entry ID with a Torlevia entity ID.
 * LoadData first fills mappingItems from stored account and contact mappings, then fills
 * pContactItems and oContactItems on two long-running tasks. SaveData pushes remote changes into
 * Outlook, then, unless IsOneWaySyncToOutlook holds, pushes Outlook changes and mapping deletions
 * back, and finally persists the mappings. A mapped item is written over its counterpart only when
 * no loaded copy of that counterpart has an equal or later Modified time.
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

namespace OutlookPlugin.Synchronization
{
    class SyncAddressBook : SyncBase
    {
        /// <summary>
        /// Remote contacts changed since LastSyncStartDateTime, converted to internal Contact
        /// objects; filled by fromTorlevia and read by both save passes.
        /// </summary>
        public List<AlvaFen.Entities.Contact> pContactItems { get; set; }
        /// <summary>
        /// Contacts read from Outlook; in one-way mode this list stays empty, so SaveOutlookData
        /// finds no newer Outlook copy and always writes the remote version.
        /// </summary>
        public List<AlvaFen.Entities.Contact> oContactItems { get; set; }


        public SyncAddressBook(ConnectionControler cconnector)
            : base(cconnector)
        {
            pContactItems = new List<AlvaFen.Entities.Contact>();

            oContactItems = new List<AlvaFen.Entities.Contact>();
        }

        public override string ClassDescription
        {
            get { return "Accounts & Contacts"; }
        }

        /// <summary>
        /// Writes every entry of mappingItems through OAStorage before the base class finishes
        /// saving; SaveData calls it after both save passes.
        /// </summary>
        protected override void SaveMappingDataItems()
        {
            for (int i = 0; i < mappingItems.Count; i++)
            {
                _dataSource.OAStorage.SetMappingsItemP(mappingItems[i]);
            }
            base.SaveMappingDataItems();
        }

        public override bool IsSyncPermited()
        {
            return true;
        }


        /// <summary>
        /// True unless both rights equal 2: AccessAccountsAndContacts below 2 or
        /// AccessPrivateAccountsAndContacts other than 2 makes it one-way. For example, rights 2
        /// and 1 give true, while 2 and 2 give two-way sync. The rights are re-read from storage on
        /// every call, including from inside the SaveOutlookData loop.
        /// </summary>
        bool IsOneWaySyncToOutlook()
        {
            MasterRights _MasterRights = _dataSource.PStorage.GetMasterRightByUserID(currentOwnerID);
            return _MasterRights.AccessAccountsAndContacts < 2 || _MasterRights.AccessPrivateAccountsAndContacts != 2;
        }

        public override void LoadData()
        {
            base.LoadData();
            // Mappings are loaded synchronously first, so mappingItems is complete before
            // fromOutlook receives it by reference.
            fromMappings();

            Task Load_pData = Task.Factory.StartNew(fromTorlevia, TaskCreationOptions.LongRunning);

            Task Load_oData = Task.Factory.StartNew(() =>
            {
                // The Outlook loader runs at the lowest thread priority, and the one-way check is
                // made here, so in that mode nothing is read from Outlook.
                Thread.CurrentThread.Priority = ThreadPriority.Lowest;
                if (!IsOneWaySyncToOutlook())
                {
                    fromOutlook();
                }

            }, TaskCreationOptions.LongRunning);
            try
            {
                // Both loaders fill separate lists, so they can run at once; a failure in either
                // is logged and rethrown, so saving never proceeds with partial lists.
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
        /// Reads Outlook contacts changed since LastSyncStartDateTime from the folder given by
        /// folderEntryID and appends them to oContactItems. mappingItems is passed by reference, so
        /// the storage call may use or replace that list. The explicit cast throws
        /// InvalidCastException if OStorage is not an OutlookStorage.
        /// </summary>
        void fromOutlook()
        {
            DateTime t = DateTime.Now;
            List<AlvaFen.Entities.Contact> contacts = ((OutlookPlugin.Database.OfficeApp.OutlookStorage)_dataSource.OStorage).GetContactsByEntryID(folderEntryID, LastSyncStartDateTime, CurrentDbID, _dataSource.PStorage, ref mappingItems);
            oContactItems.AddRange(contacts);
            // Logs the elapsed time in seconds, computed from the tick difference; for example,
            // 25,000,000 ticks is 2.5 seconds.
            LocalContent.GetLogger().LogIt("Data loading from outlook: " + new TimeSpan(DateTime.Now.Ticks - t.Ticks).TotalSeconds);
        }

        /// <summary>
        /// Fetches the owner's remote address-book rows changed since LastSyncStartDateTime and
        /// converts each one to an internal Contact, passing PStorage along to the converter.
        /// </summary>
        void fromTorlevia()
        {
            DateTime t = DateTime.Now;
            IEnumerable<UpTimeAddressBook> _contactItems = _dataSource.PStorage.GetContacts(LastSyncStartDateTime, currentOwnerID);
            foreach (var item in _contactItems)
            {
                pContactItems.Add(LocalContent.GetTorleviaToInternal().ToContact(item, _dataSource.PStorage));
            }
            LocalContent.GetLogger().LogIt("Data loading from torlevia: " + new TimeSpan(DateTime.Now.Ticks - t.Ticks).TotalSeconds);
        }

        /// <summary>
        /// Appends stored account and contact mappings to mappingItems without clearing it first,
        /// so calling it twice duplicates entries.
        /// </summary>
        public void fromMappings()
        {
            DateTime t = DateTime.Now;
            IEnumerable<Mappings> mappingsAccounts = _dataSource.OAStorage.GetMappingsByEntityType(OAStorage.EntityType.Account);
            if (mappingsAccounts.Count() > 0)
            {
                mappingItems.AddRange(mappingsAccounts.ToList());
            }
            IEnumerable<Mappings> mappingsContacts = _dataSource.OAStorage.GetMappingsByEntityType(OAStorage.EntityType.Contact);
            if (mappingsContacts.Count() > 0)
            {
                mappingItems.AddRange(mappingsContacts.ToList());
            }
            LocalContent.GetLogger().LogIt("Data loading from mappings: " + new TimeSpan(DateTime.Now.Ticks - t.Ticks).TotalSeconds);
        }

        public override void SaveData()
        {
            // Remote changes are written into the mail client first; the mappings they attach are
            // then seen by SaveTorleviaData and saved last by SaveMappingDataItems.
            SaveOutlookData();

            // In one-way mode, Outlook edits and deletions are never pushed back, but mappings are
            // still saved.
            if (!IsOneWaySyncToOutlook())
            {
                SaveTorleviaData();
            }
            SaveMappingDataItems();
            base.SaveData();
        }

        /// <summary>
        /// calculate1 reads the shared _id at call time, so _id must be set before each call, and
        /// it leaves the store's returned id in _idSaved.
        /// </summary>
        void SaveTorleviaData()
        {
            string _id = string.Empty;
            string _idSaved = string.Empty;

            Action<AlvaFen.Entities.Contact> calculate1 = (item) =>
                {
                    _idSaved = _dataSource.PStorage.SetAddressBook(new InternalToTorlevia().ToContact(item), _id, TorleviaStorage.AddressBookEntityType.Contact, currentOwnerID, item.Modified);
                };
            for (int o = 0; o < oContactItems.Count; o++)
            {

                AlvaFen.Entities.Contact item = oContactItems[o];
                // This is the Torlevia id paired with this Outlook contact, or null when the
                // contact is unmapped.
                _id = (from x in mappingItems where x.OutlookEntityID == item.ID select x.TorleviaEntityID).FirstOrDefault();
                if (!string.IsNullOrEmpty(_id))
                {
                    // The write is skipped only if a loaded remote copy is as new or newer; for
                    // example, remote 10:05 against Outlook 10:00 keeps the remote version. A
                    // remote copy that was not loaded does not block the write.
                    if (!pContactItems.Any(x => x.ID == _id && x.Modified >= item.Modified))
                    {
                        calculate1.Invoke(item);                  
                    }
                }
                else 
                {
                    // An unmapped contact is created remotely under a fresh GUID, and a mapping is
                    // attached only when the store returns that same id.
                    _id = LocalContent.GetpGuid().NewGuid();
                    calculate1.Invoke(item);
                    if (!string.IsNullOrEmpty(_idSaved) && _idSaved == _id)
                    {
                        AttachToMappings(OAStorage.EntityType.Contact, item.ID, _idSaved, false);
                    }
                }
            }

            // Mappings deleted at or after LastSyncStartDateTime become remote deletions, unless a
            // loaded remote contact was modified at or after the deletion time, in which case the
            // remote edit wins.
            for (int n = 0; n < mappingItems.Count; n++)
            {
                AlvaFen.Database.EntityModel.Mappings item = mappingItems[n];
                if (item.Deleted.HasValue && item.Deleted >= this.LastSyncStartDateTime)
                {
                    bool flagforDelete = false;
                    for (int n1 = 0; n1 < pContactItems.Count; n1++)
                    {
                        if (pContactItems[n1].ID == item.TorleviaEntityID && pContactItems[n1].Modified >= item.Deleted)
                        {
                            flagforDelete = true;
                            break;
                        }
                    }
                    if (!flagforDelete)
                    {
                        _dataSource.PStorage.SetEntityToDel<UpTimeAddressBook>(item.TorleviaEntityID);
                    }
                }
            }
        }

        /// <summary>
        /// Only mappings without a deletion time count as links here, so a remote contact whose
        /// mapping was deleted falls through to the creation branch.
        /// </summary>
        void SaveOutlookData()
        {
            string _id = string.Empty;
            for (int p = 0; p < pContactItems.Count; p++)
            {
                AlvaFen.Entities.Contact item = pContactItems[p];
                _id = (from x in mappingItems where x.TorleviaEntityID == item.ID && !x.Deleted.HasValue select x.OutlookEntityID).FirstOrDefault();
                if (!string.IsNullOrEmpty(_id))
                {
                    // This is skipped when the loaded Outlook copy is as new or newer. Otherwise a
                    // remote deletion removes the Outlook item and an update saves into it, and
                    // either way the mapping is attached with the deletion flag.
                    if (!oContactItems.Any(x => x.ID == _id && x.Modified >= item.Modified))
                    {
                        if (item.isDeleted)
                        {
                            (_dataSource.OStorage as OutlookStorage).DeleteItem(folder, _id);
                        }
                        else
                        {
                            _id = (_dataSource.OStorage as OutlookStorage).SaveContactItem(item, folder, _id, CurrentDbID);
                        }
                        AttachToMappings(OAStorage.EntityType.Contact, _id, item.ID, item.isDeleted);
                    }
                }
                else if(!item.isDeleted && (!mappingItems.Any(x => x.TorleviaEntityID == item.ID && x.Deleted.HasValue && x.Deleted > item.Modified) || IsOneWaySyncToOutlook()))
                {
                    _id = (_dataSource.OStorage as OutlookStorage).SaveContactItem(item, folder, string.Empty, CurrentDbID);
                    AttachToMappings(OAStorage.EntityType.Contact, _id, item.ID, item.isDeleted);
                }
            }
        }

        /// <summary>
        /// Drops the working lists, swallows any exception, and always runs the base disposal in
        /// finally.
        /// </summary>
        public override void ForceDispose()
        {
            try
            {
                mappingItems = null;
                newMappingItems = null;
                pContactItems = null;
                oContactItems = null;
            }
            catch { }
            finally 
            {
                base.ForceDispose();
            }
        }
    }
}
