/*
 * Runs one synchronization pass between an Outlook folder and the add-in storage; concrete
 * subclasses provide the folder kind and the item logic. RunSync calls LoadData, which restores
 * this subclass's last sync start and revision, calls ClearTrash on the Outlook storage and finds
 * or creates the right folder, and then calls SaveData, which stores the new start and revision
 * and releases the folder. Subclasses queue mapping records with AttachToMappings and write them
 * with SaveMappingDataItems. All storage access goes through the connector passed to the
 * constructor, so nothing works after ForceDispose clears it.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
/// @cond doNotDocument
using System.Runtime.InteropServices;
using AlvaFen.Database.EntityModel;
using Microsoft.Office.Interop.Outlook;

namespace OutlookPlugin.Synchronization
{
    abstract class SyncBase
    {


        #region .I F i e l d s

        protected Core.ConnectionControler cConnector { get; set; }

        /// <summary>
        /// Reads and writes straight through cConnector, so it throws while cConnector is null.
        /// </summary>
        protected AlvaFen.Core.ConnectionControlerBase.DataSource _dataSource { get { return cConnector.DataSources; } set { cConnector.DataSources = value; } }

        protected int currentOwnerID;

        protected int lastRevisionSync;

        /// <summary>
        /// Stays DateTime.MinValue when no stored value exists or it fails to parse, and is reset
        /// to the minimum whenever a new folder has to be created.
        /// </summary>
        protected DateTime LastSyncStartDateTime = DateTime.MinValue;

        protected string currentUserFullName = string.Empty;

        public List<Mappings> mappingItems;

        public List<Mappings> mappingItemsBak;

        #endregion

        #region .I P r o p e r t i e s
        public string folderEntryID { get; set; }

        public Microsoft.Office.Interop.Outlook.Folder folder { get; set; }

        protected SyncAddressBook syncAddressBook { get; set; }

        protected List<Mappings> newMappingItems { get; set; }

        protected AlvaFen.Database.OfficeAddin.OAStorage.EntityType CurrentEntityType { get; set; }

        public virtual string ClassDescription { get { return string.Empty; } }

        protected string CurrentDbID { get { return cConnector.dbID; } }
        #endregion


        #region .I C o n s t r u c t o r s
        public SyncBase(Core.ConnectionControler cconnector)
        {
            cConnector = cconnector;
            // cConnector must be assigned first, because _dataSource reads through it.
            currentOwnerID = Convert.ToInt32(_dataSource.PStorage.GetCurrentOwnerID());
            currentUserFullName = _dataSource.PStorage.GetCurrentUserFullName(currentOwnerID);
            mappingItems = new List<Mappings>();
            newMappingItems = new List<Mappings>();
            mappingItemsBak = new List<Mappings>();
        }
        #endregion


        #region .I M e t h o d s

        public virtual bool IsSyncPermited()
        {
            return true;
        }

        public virtual void RunSync()
        {
            // The order matters: LoadData resolves the folder and the stored sync state that
            // SaveData later persists and releases.
            LoadData();
            SaveData();
        }

        public virtual void LoadData()
        {
            loadDateTime();
            ((Database.OfficeApp.OutlookStorage)(object)_dataSource.OStorage).ClearTrash();
            // Matches on the runtime type's simple name only. A subclass whose name differs from
            // these three gets no FolderCheck call, so folder stays null.
            if (GetType().Name == typeof(SyncAddressBook).Name)
                FolderCheck(OlDefaultFolders.olFolderContacts);
            else if (GetType().Name == typeof(SyncCalendar).Name)
                FolderCheck(OlDefaultFolders.olFolderCalendar);
            else if (GetType().Name == typeof(SyncTasks).Name)
                FolderCheck(OlDefaultFolders.olFolderTasks);
        }

        private void loadDateTime()
        {
            // Keys carry the runtime type name, so each subclass keeps its own pair; for
            // SyncCalendar the key is "LastSyncStartTimeSyncCalendar". saveDateTime writes the
            // same keys.
            Settings LastSyncStart = _dataSource.OAStorage.GetSettingsItem("LastSyncStartTime" + GetType().Name);
            if (LastSyncStart != null)
                DateTime.TryParse(LastSyncStart.Value, out LastSyncStartDateTime);
            // A value that fails to parse leaves DateTime.MinValue from TryParse. Either way the
            // result is marked UTC, because saveDateTime stores it converted to UTC.
            LastSyncStartDateTime = DateTime.SpecifyKind(LastSyncStartDateTime, DateTimeKind.Utc);
            Settings LastRevisionSync = _dataSource.OAStorage.GetSettingsItem("LastRevisionSync" + GetType().Name);
            if (LastRevisionSync != null)
                int.TryParse(LastRevisionSync.Value, out lastRevisionSync);
        }

        public virtual void SaveData()
        {
            saveDateTime();
            if (folder != null)
                while (Marshal.ReleaseComObject(folder) > 0) ;
        }

        private void saveDateTime()
        {
            // Persists the global values for the current run, not this object's fields, so the
            // next LoadData starts from this run's start time and revision.
            Settings LastSyncStart = new Settings { Name = "LastSyncStartTime" + GetType().Name, Value = Globals.CurrentSyncStartDateTime.ToUniversalTime().ToString() };
            _dataSource.OAStorage.SetSettingsItem(LastSyncStart);

            Settings LastRevisionSync = new Settings { Name = "LastRevisionSync" + GetType().Name, Value = Globals.CurrentRevisionSync.ToString() };
            _dataSource.OAStorage.SetSettingsItem(LastRevisionSync);
        }

        protected void FolderCheck(OlDefaultFolders outlookFolderType)
        {
            // An Outlook folder type other than these three leaves CurrentEntityType unchanged.
            if (outlookFolderType == OlDefaultFolders.olFolderContacts)
                CurrentEntityType = AlvaFen.Database.OfficeAddin.OAStorage.EntityType.ContactFolder;
            else if (outlookFolderType == OlDefaultFolders.olFolderCalendar)
                CurrentEntityType = AlvaFen.Database.OfficeAddin.OAStorage.EntityType.CalendarFolder;
            else if (outlookFolderType == OlDefaultFolders.olFolderTasks)
                CurrentEntityType = AlvaFen.Database.OfficeAddin.OAStorage.EntityType.TaskFolder;
            folderEntryID = _dataSource.OAStorage.GetActiveFolderID(CurrentEntityType);

            // With no folder recorded for this entity type, one is created and the stored start
            // time is reset, because it belongs to no folder that still exists.
            if (string.IsNullOrEmpty(folderEntryID))
            {
                CreateFolder(outlookFolderType);
                LastSyncStartDateTime = DateTime.MinValue.ToUniversalTime();
            }
            folder = ((Database.OfficeApp.OutlookStorage)(object)_dataSource.OStorage).GetFolder(folderEntryID);

            // A folder that sits directly under Deleted Items, or whose items cannot be
            // enumerated, counts as missing. It is then replaced by a new folder, and the start
            // time is reset again.
            folder = IsFolderInDeletedItems(folder) || !CheckFolderItemsIteration(folder) ? null : folder;

            if (folder == null)
            {
                CreateFolder(outlookFolderType);
                folder = ((Database.OfficeApp.OutlookStorage)(object)_dataSource.OStorage).GetFolder(folderEntryID);
                LastSyncStartDateTime = DateTime.MinValue.ToUniversalTime();
            }

            if (folder == null)
                throw new System.Exception("MAPI folder is null!");

            // The entry ID and the name are appended together, so the two connector lists stay
            // index-aligned.
            cConnector.FoldersEntryIDs.Add(folderEntryID);
            cConnector.FoldersNames.Add(folder.Name);
        }

        private bool DeletedItemContains(Microsoft.Office.Interop.Outlook.Folder needle)
        {
            Microsoft.Office.Interop.Outlook.Folder parentFolder = ((Database.OfficeApp.OutlookStorage)(object)_dataSource.OStorage).GetDefaultFolder(OlDefaultFolders.olFolderDeletedItems);
            bool contains = false;
            foreach (Microsoft.Office.Interop.Outlook.Folder fldr in parentFolder.Folders)
            {
                if (fldr.EntryID == needle.EntryID)
                {
                    contains = true;
                    break;
                }
                Marshal.ReleaseComObject(fldr);
            }
            Marshal.ReleaseComObject(parentFolder);
            return contains;
        }

        /// <summary>
        /// Checks only the direct parent, so a folder nested deeper inside Deleted Items is not
        /// detected.
        /// </summary>
        private bool IsFolderInDeletedItems(Microsoft.Office.Interop.Outlook.Folder folder)
        {
            bool isIn = false;
            Microsoft.Office.Interop.Outlook.Folder folderInDI = null;
            Microsoft.Office.Interop.Outlook.Folder parentFldr = null;

            if (folder == null)
                return isIn;
            try
            {
                parentFldr = folder.Parent as Microsoft.Office.Interop.Outlook.Folder;
                folderInDI = ((Database.OfficeApp.OutlookStorage)(object)_dataSource.OStorage).GetDefaultFolder(OlDefaultFolders.olFolderDeletedItems);
                if (parentFldr.EntryID == folderInDI.EntryID)
                    isIn = true;
                return isIn;
            }
            catch (System.Exception er)
            {
                // Any failure, including a Parent that is not a Folder (parentFldr is then null),
                // returns true, so the caller discards the folder and creates a new one.
                Globals.logHelper.LogIt(er, NLog.LogLevel.Warn);
                return true;
            }
            finally
            {
                if (parentFldr != null)
                    Marshal.ReleaseComObject(parentFldr);
                if (folderInDI != null)
                    Marshal.ReleaseComObject(folderInDI);
                parentFldr = null;
                folderInDI = null;
            }
        }

        public bool CheckFolderItemsIteration(Microsoft.Office.Interop.Outlook.Folder folder)
        {
            if (folder == null)
                return false;

            // Lets the Windows Forms message loop process pending messages before the possibly
            // long walk over every item.
            System.Windows.Forms.Application.DoEvents();
            System.Threading.Thread.Yield();

            Items items = null;
            try
            {
                // The loop body only releases each item, because only the enumeration itself is being
                // tested. A COMException while walking the items marks the folder as unusable, and
                // the caller then replaces it.
                items = folder.Items;
                foreach (dynamic item in items)
                {
                    Marshal.ReleaseComObject(item);
                }
                return true;
            }
            catch (System.Runtime.InteropServices.COMException cex)
            {
                Globals.logHelper.LogIt(cex, NLog.LogLevel.Error);
                return false;
            }
            catch (System.Exception ex)
            {
                // Only COM errors mark the folder as unusable; any other exception goes up to the
                // caller.
                throw ex;
            }
            finally
            {
                if (items != null)
                    Marshal.ReleaseComObject(items);
            }
        }

        private string CreateFolderName(OlDefaultFolders outlookFolderType)
        {
            string folderName = string.Empty;
            folderName = "torlevia-";
            int i = 0;
            int foldersCount = -1;
            string finalFolderName = string.Empty;
            // This tries names until none exists for this folder type. With a client space name
            // "X", the first try is "torlevia-X " (trailing space, since i is 0) and the next is
            // "torlevia-X 1".
            while (foldersCount != 0)
            {
                finalFolderName = string.Format("{0}{1} {2}", folderName, cConnector.clientSpaceName, i == 0 ? string.Empty : i.ToString());
                foldersCount = ((Database.OfficeApp.OutlookStorage)(object)_dataSource.OStorage).FolderCountByName(finalFolderName, outlookFolderType);
                i++;
            }
            return finalFolderName;
        }

        private void CreateFolder(OlDefaultFolders outlookFolderType)
        {
            string FullFolderName = CreateFolderName(outlookFolderType);
            // Creates the folder under the uniquely generated name and keeps its entry ID as the
            // active folder for the rest of FolderCheck.
            string EntryID = ((Database.OfficeApp.OutlookStorage)(object)_dataSource.OStorage).CreateNewFolder(FullFolderName, outlookFolderType);
            folderEntryID = EntryID;
            if (folderEntryID != null)
            {
                //Save the folder connection from Torlevia
                _dataSource.OAStorage.SetMappingsItemP(new Mappings { OutlookEntityID = EntryID, EntityType = (int)CurrentEntityType, IsDeleted = 0, TorleviaEntityID = "" });
                switchToFolderAndBack(folderEntryID);
            }
        }

        protected virtual void SaveMappingDataItems()
        {
            // Writes every queued record in order. The list is not cleared here, so a second call
            // writes the same records again.
            for (int i = 0; i < newMappingItems.Count; i++)
                _dataSource.OAStorage.SetMappingsItemP(newMappingItems[i]);
        }

        protected void AttachToMappings(AlvaFen.Database.OfficeAddin.OAStorage.EntityType entityType, string outlookEntityID, string torleviatEntityID, bool isDeleted = false)
        {
            // isDeleted true gives IsDeleted 1 and stamps Deleted with the last sync start; false
            // gives 0 and a null Deleted.
            newMappingItems.Add(new Mappings { EntityType = (int)entityType, IsDeleted = Convert.ToInt32(isDeleted), OutlookEntityID = outlookEntityID, TorleviaEntityID = torleviatEntityID, Deleted = isDeleted ? (DateTime?)LastSyncStartDateTime : null });
        }

        private void switchToFolderAndBack(string EntryID)
        {
            Microsoft.Office.Interop.Outlook.Folder fldr = null;
            Microsoft.Office.Interop.Outlook.Folder afldr = null;
            try
            {
                // Makes the new folder current in the active explorer and then restores the
                // previous one. Failures such as having no active explorer are logged and ignored.
                afldr = Globals.application.ActiveExplorer().CurrentFolder as Microsoft.Office.Interop.Outlook.Folder;
                fldr = ((Database.OfficeApp.OutlookStorage)(object)_dataSource.OStorage).GetFolderFromID(EntryID);
                Globals.application.ActiveExplorer().CurrentFolder = fldr;
                Globals.application.ActiveExplorer().CurrentFolder = afldr;
            }
            catch (System.Exception er)
            {
                Globals.logHelper.LogIt(er, NLog.LogLevel.Warn);
            }
            // Both references are released whether or not the switch succeeded.
            if (afldr != null)
                Marshal.ReleaseComObject(afldr);
            if (fldr != null)
                Marshal.ReleaseComObject(fldr);
            fldr = null;
            afldr = null;
        }

        /// <summary>
        /// Only drops the connector reference. Any later call that uses _dataSource or CurrentDbID
        /// then throws.
        /// </summary>
        public virtual void ForceDispose()
        {
            try
            {
                cConnector = null;
            }
            catch { };
        }
        #region Linq for lists

        /// <summary>
        /// These helpers loop by index over a non-null list and call the condition once per element
        /// until they are done.
        /// </summary>
        protected bool Any<T>(List<T> sourceList, Func<T, Boolean> condition)
        {
            for (int i = 0; i < sourceList.Count; i++)
                if (condition.Invoke(sourceList[i]))
                    return true;
            return false;
        }

        protected R FirstOrDefault<T, R>(List<T> sourceList, Func<T, Boolean> condition, Func<T, R> returning)
        {
            for (int i = 0; i < sourceList.Count; i++)
                if (condition.Invoke(sourceList[i]))
                    return returning.Invoke(sourceList[i]);
            // With no match, the caller gets default(R): null for reference types, 0 for int.
            return default(R);
        }

        protected void ForAll<T>(List<T> sourceList, Func<T, bool> whereCondition, Action<T> actionOnItem)
        {
            for (int i = 0; i < sourceList.Count; i++)
                if (whereCondition.Invoke(sourceList[i]))
                    actionOnItem.Invoke(sourceList[i]);
        }

        /// <summary>
        /// Always returns a new list, empty when nothing matches, and keeps the source order.
        /// </summary>
        protected List<T> Where<T>(List<T> sourceList, Func<T, Boolean> condition)
        {
            List<T> result = new List<T>();
            for (int i = 0; i < sourceList.Count; i++)
                if (condition.Invoke(sourceList[i]))
                    result.Add(sourceList[i]);
            return result;
        }
        #endregion

        /// <summary>
        /// Compares every public property of T, reading each value by name from the runtime type of
        /// each item. A null item throws.
        /// </summary>
        protected bool CompareOne2One<T>(T item1, T item2)
        {
            bool result = true;
            Type tt = typeof(T);
            PropertyInfo[] props = tt.GetProperties();
            object prop1val;
            object prop2val;
            foreach (PropertyInfo prop in props)
            {
                prop1val = item1.GetType().GetProperty(prop.Name).GetValue(item1, null);
                prop2val = item2.GetType().GetProperty(prop.Name).GetValue(item2, null);
                // Null is replaced by a boxed 0 before comparing, so a null and a 0 count as
                // equal. Reference types without an Equals override compare by reference. The
                // first difference ends the loop and returns false.
                if ((prop1val ?? 0).Equals(prop2val ?? 0) == false)
                {
                    result = false;
                    break;
                }
            }
            return result;

        }

        #endregion
    }
}
/// @endcond
