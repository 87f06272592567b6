/*
 * Synchronizes tasks in both directions between PStorage and the Outlook store in OStorage, using
 * the mapping records in OAStorage that link an Outlook entry ID to a PStorage ID. LoadData first
 * loads the existing task mappings into mappingItems, then fills oTaskItems and pTaskItems in
 * parallel. SaveData writes Outlook changes and deletions to PStorage first. It then writes
 * PStorage changes to Outlook, and saves the mappings last. The two passes share mappingItems and
 * the loaded lists, and they use isDeleted flags set on loaded items to pass deletions from the
 * first pass to the second.
 */
using OutlookPlugin.Database.OfficeApp;
using AlvaFen;
using AlvaFen.Core;
using AlvaFen.Database.EntityModel;
using AlvaFen.Database.OfficeAddin;
using AlvaFen.Entities;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using OutlookPlugin.Core;
using Reminder = AlvaFen.Database.EntityModel.Reminder;

namespace OutlookPlugin.Synchronization
{
    internal class SyncTasks : SyncBase
    {
        public SyncTasks(ConnectionControler cconnector) : base(cconnector)
        {
            // The lists are created here so the loaders can add items without null checks;
            // ForceDispose sets them to null, after which the object cannot sync again.
            pTaskItems = new List<AlvaFen.Entities.Task>();
            oTaskItems = new List<AlvaFen.Entities.Task>();
        }

        public List<AlvaFen.Entities.Task> pTaskItems { get; set; }
        public List<AlvaFen.Entities.Task> oTaskItems { get; set; }

        public override string ClassDescription
        {
            get { return "Tasks"; }
        }

        /// <summary>
        /// Each mapping is written through SetMappingsItemP before the base class does its own
        /// saving.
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
            // Mappings must be loaded before the loaders start, because fromOutlook receives
            // mappingItems by ref.
            fromMappings();

            System.Threading.Tasks.Task ptask, otask;
            // Both loaders run at the same time; each fills only its own list, and only
            // fromOutlook receives mappingItems.
            ptask = System.Threading.Tasks.Task.Factory.StartNew(fromTorlevia, System.Threading.Tasks.TaskCreationOptions.LongRunning);
            otask = System.Threading.Tasks.Task.Factory.StartNew(fromOutlook, System.Threading.Tasks.TaskCreationOptions.LongRunning);

            try
            {
                // A failure in one loader is logged and rethrown, so sync does not continue with
                // partially loaded items.
                System.Threading.Tasks.Task.WaitAll(ptask, otask);
            }
            catch (AggregateException aggEx)
            {
                // Each inner exception is logged separately, because both loaders may have failed.
                foreach (var item in aggEx.InnerExceptions)
                {
                    Globals.logHelper.LogIt(item, LogLevel.Error);
                }
                throw;
            }
        }

        private void fromOutlook()
        {
            var items = ((OutlookStorage)_dataSource.OStorage).GetTasksByEntryID(folderEntryID, LastSyncStartDateTime, currentOwnerID, currentUserFullName, ref mappingItems);
            oTaskItems.AddRange(items);
        }

        private void fromTorlevia()
        {
            // A null result means there are no tasks to load; every returned activity is converted
            // together with its reminder.
            var mActivities = _dataSource.PStorage.GetTasks(LastSyncStartDateTime, lastRevisionSync, currentOwnerID);
            if (mActivities != null)
            {
                for (int i = 0; i < mActivities.Count; i++)
                {
                    var item = mActivities[i];
                    // Reminders are fetched one at a time, one lookup per loaded task.
                    var reminder = _dataSource.PStorage.GetReminder(null, item.ID, currentOwnerID);
                    pTaskItems.Add(LocalContent.GetTorleviaToInternal().ToTask(item, reminder));
                }
            }
        }

        public void fromMappings()
        {
            var query = _dataSource.OAStorage.GetMappingsByEntityType(OAStorage.EntityType.Task);
            // An empty query leaves mappingItems unchanged.
            if (query.Count() > 0)
            {
                mappingItems.AddRange(query.ToList()); ;
            }
        }

        public override void SaveData()
        {
            // The order matters: SaveTorleviaData marks items isDeleted, SaveOutlookData reads
            // those marks, and the mappings are saved last so that links added by both passes are
            // stored.
            SaveTorleviaData();
            SaveOutlookData();
            SaveMappingDataItems();
            base.SaveData();
        }

        private void SaveTorleviaData()
        {
            string _id = string.Empty;
            Reminder _reminder = null;
            // Both lambdas share the captured _id and _reminder. doSetTask resets _reminder and
            // then fills it through the out parameter, so _reminder must be read after doSetTask
            // for the same item.
            Action<Task> doSetTask = (item) =>
            {
                _reminder = null;
                _dataSource.PStorage.SetTask(LocalContent.GetInternalToTorlevia().ToTask(item, _id, out _reminder), _id, item.Modified);
            };
            // Writes the captured _reminder; the item argument supplies only the Modified time.
            Action<Reminder, string> doSetReminder = (item, id) =>
            {
                _dataSource.PStorage.SetReminder(_reminder, id, item.Modified);
            };

            for (int i = 0; i < oTaskItems.Count; i++)
            {
                var item = oTaskItems[i];
                // Looks up the mapping by Outlook ID to find the linked PStorage ID; none found
                // means the Outlook task is new.
                _id = FirstOrDefault(mappingItems, x => x.OutlookEntityID == item.ID, x => x.TorleviaEntityID);
                if (!string.IsNullOrEmpty(_id))
                {
                    // The write is skipped when the loaded PStorage copy is at least as new, has
                    // another owner or has a non-zero DelegateClientID. For example, Outlook
                    // modified at 10:00 and PStorage at 10:05 means no write. If the mapped task
                    // was not loaded, the write happens.
                    if (!Any(pTaskItems, x => x.ID == _id && (x.Modified >= item.Modified || x.OwnerID != currentOwnerID || x.DelegateClientID != 0)))
                    {
                        doSetTask(item);
                        if (_reminder != null)
                        {
                            doSetReminder(_reminder, string.Empty);
                        }
                        else
                        {
                            // A mapped Outlook task without a reminder marks any existing PStorage
                            // reminder for deletion.
                            _dataSource.PStorage.SetReminderToDel(string.Empty, _id, currentOwnerID, item.Modified);
                        }
                    }
                }
                else
                {
                    // An unmapped Outlook task gets a new ID, a new reminder ID when it has a
                    // reminder, and a mapping to its Outlook ID.
                    _id = LocalContent.GetpGuid().NewGuid();
                    doSetTask(item);
                    if (_reminder != null)
                    {
                        doSetReminder(_reminder, LocalContent.GetpGuid().NewGuid());
                    }
                    AttachToMappings(OAStorage.EntityType.Task, item.ID, _id);
                }
            }

            // Handles mappings marked deleted since the last sync start, meaning the Outlook item
            // was removed.
            foreach (var mItem in Where(mappingItems, x => x.Deleted.HasValue && x.Deleted >= LastSyncStartDateTime))
            {
                Task foundItem = FirstOrDefault(pTaskItems, x => x.ID == mItem.TorleviaEntityID, x => x);
                if (foundItem != null)
                {
                    // The deletion is not applied when the PStorage task was modified at or after
                    // the deletion time, or when it is foreign or delegated.
                    if (foundItem.Modified >= mItem.Deleted || foundItem.OwnerID != currentOwnerID || foundItem.DelegateClientID != 0)
                    {
                        continue;
                    }
                }
                else
                {
                    // A task not loaded this run is fetched directly; if it no longer exists,
                    // there is nothing to delete.
                    var mActivity = _dataSource.PStorage.GetMessageActivity(mItem.TorleviaEntityID);
                    if (mActivity != null)
                    {
                        // A newer, foreign or delegated record keeps the Outlook deletion from
                        // applying. The task is recreated in Outlook unless IsNotFollowing returns
                        // true.
                        if (mActivity.Modified >= mItem.Deleted || mActivity.OwnerID != currentOwnerID || mActivity.DelegatedClientID != 0)
                        {
                            var isNotFollowing = _dataSource.PStorage.IsNotFollowing(mItem);
                            if (isNotFollowing)
                            {
                                continue;
                            }

                            RestoreOTask(_id, mActivity);
                            continue;
                        }
                    }
                    else
                    {
                        continue;
                    }
                }

                // The reminder is marked deleted, stamped with the mapping's deletion time, only
                // when the entity deletion succeeds.
                if (_dataSource.PStorage.SetEntityToDel<MessageActivity>(mItem.TorleviaEntityID))
                {
                    // The loaded copy is marked deleted too, so SaveOutlookData does not recreate it.
                    if (foundItem != null) foundItem.isDeleted = true;
                    _dataSource.PStorage.SetReminderToDel(string.Empty, mItem.TorleviaEntityID, currentOwnerID, mItem.Deleted.Value);
                }
            }
        }

        /// <summary>
        /// Rebuilds the task and its reminder from the stored activity and saves it as a new
        /// Outlook item, because a null ID is passed. It then relinks every task mapping of that
        /// activity to the new Outlook ID and clears its Deleted mark.
        /// </summary>
        private string RestoreOTask(string _id, AlvaFen.Database.EntityModel.MessageActivity mActivity)
        {
            var reminder = _dataSource.PStorage.GetReminder(null, mActivity.ID, currentOwnerID);
            var item = LocalContent.GetTorleviaToInternal().ToTask(mActivity, reminder);
            _id = ((OutlookStorage)_dataSource.OStorage).SaveTaskItem(item, folder, null, currentOwnerID, currentUserFullName, CurrentDbID);
            ForAll(mappingItems, x => x.TorleviaEntityID == mActivity.ID && x.EntityType == (short)OAStorage.EntityType.Task, x =>
            {
                x.Deleted = null;
                x.OutlookEntityID = _id;
            });

            return _id;
        }

        private void SaveOutlookData()
        {
            string _id = string.Empty;
            for (int i = 0; i < pTaskItems.Count; i++)
            {
                var item = pTaskItems[i];
                // Only mappings without a Deleted mark count here. A task whose deletion was
                // skipped above therefore falls to the else branch and gets a fresh Outlook item.
                _id = FirstOrDefault(mappingItems, x => x.TorleviaEntityID == item.ID && !x.Deleted.HasValue, x => x.OutlookEntityID);
                if (!string.IsNullOrEmpty(_id))
                {
                    // Outlook is updated only when the Outlook copy with that ID is not at least
                    // as new as the PStorage task.
                    if (!Any(oTaskItems, x => x.ID == _id && x.Modified >= item.Modified))
                    {
                        // Items marked deleted in the earlier pass are removed from Outlook, and
                        // the mapping is then attached with the deleted flag.
                        if (item.isDeleted)
                        {
                            ((OutlookStorage)_dataSource.OStorage).DeleteItem(folder, _id);
                        }
                        else
                        {
                            _id = ((OutlookStorage)_dataSource.OStorage).SaveTaskItem(item, folder, _id, currentOwnerID, currentUserFullName, CurrentDbID);
                        }
                        AttachToMappings(OAStorage.EntityType.Task, _id, item.ID, item.isDeleted);
                    }
                }
                else
                {
                    // Unmapped deleted tasks are ignored; other unmapped tasks are created in
                    // Outlook with an empty ID, and the returned ID is mapped.
                    if (!item.isDeleted)
                    {
                        _id = ((OutlookStorage)_dataSource.OStorage).SaveTaskItem(item, folder, string.Empty, currentOwnerID, currentUserFullName, CurrentDbID);
                        AttachToMappings(OAStorage.EntityType.Task, _id, item.ID, item.isDeleted);
                    }
                }
            }
        }

        /// <summary>
        /// Drops the references to all loaded data, and base.ForceDispose runs in finally whether
        /// or not clearing fails.
        /// </summary>
        public override void ForceDispose()
        {
            try
            {
                mappingItems = null;
                newMappingItems = null;
                pTaskItems = null;
                oTaskItems = null;
            }
            catch
            {

            }
            finally
            {
                base.ForceDispose();
            }
        }
    }
}
