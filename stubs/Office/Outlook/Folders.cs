// Stand-in for the Outlook stores and folders (Microsoft.Office.Interop.Outlook): Store,
// Stores, MAPIFolder/Folder, Folders, Items, kept in memory. A store is created with its root
// folder and the default folders (Deleted Items, Inbox, Calendar, Contacts, Tasks, Drafts).
// Compiled into the Outlook add-ins only (their project files include it), together with OutlookPlugin's
// own Outlook declarations; the Office stand-in assembly in the folder above leaves it out.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    public class Store
    {
        private static readonly OlDefaultFolders[] defaultFolders =
        {
            OlDefaultFolders.olFolderDeletedItems, OlDefaultFolders.olFolderInbox, OlDefaultFolders.olFolderCalendar,
            OlDefaultFolders.olFolderContacts, OlDefaultFolders.olFolderTasks, OlDefaultFolders.olFolderDrafts
        };

        private readonly Folder rootFolder;
        private readonly Dictionary<OlDefaultFolders, Folder> defaults = new Dictionary<OlDefaultFolders, Folder>();

        internal Store(NameSpace session, string filePath)
        {
            Session = session;
            FilePath = filePath;
            StoreID = OutlookIds.New();
            rootFolder = new Folder(this, null, Path.GetFileNameWithoutExtension(filePath), null);
            foreach (OlDefaultFolders type in defaultFolders)
            {
                defaults[type] = (Folder)rootFolder.Folders.Add(DefaultFolderName(type), type);
            }
        }

        internal NameSpace Session { get; private set; }

        public string FilePath { get; private set; }

        public string StoreID { get; private set; }

        /// <summary>
        /// Every store of the stand-in is a data file, not an Exchange mailbox.
        /// </summary>
        public bool IsDataFileStore
        {
            get { return true; }
        }

        public OlExchangeStoreType ExchangeStoreType
        {
            get { return IsDataFileStore ? OlExchangeStoreType.olNotExchange : OlExchangeStoreType.olPrimaryExchangeMailbox; }
        }

        public MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType)
        {
            // Only the six kinds made in the constructor are held, so any other value throws
            // KeyNotFoundException in this stub, whereas Outlook also gives default folders such
            // as Sent Items and Outbox.
            return defaults[FolderType];
        }

        public MAPIFolder GetRootFolder()
        {
            return rootFolder;
        }

        internal Folder FindFolder(string entryID)
        {
            return rootFolder.FindFolder(entryID);
        }

        internal OutlookItem FindItem(string entryID)
        {
            return rootFolder.FindItem(entryID);
        }

        private static string DefaultFolderName(OlDefaultFolders type)
        {
            switch (type)
            {
                case OlDefaultFolders.olFolderDeletedItems: return "Deleted Items";
                case OlDefaultFolders.olFolderInbox: return "Inbox";
                case OlDefaultFolders.olFolderCalendar: return "Calendar";
                case OlDefaultFolders.olFolderContacts: return "Contacts";
                case OlDefaultFolders.olFolderTasks: return "Tasks";
                default: return "Drafts";
            }
        }
    }

    public class Stores : IEnumerable
    {
        private readonly List<Store> stores;

        internal Stores(List<Store> stores)
        {
            this.stores = stores;
        }

        public IEnumerator GetEnumerator()
        {
            return stores.GetEnumerator();
        }
    }

    public interface MAPIFolder
    {
        string EntryID { get; }
        string Name { get; set; }
        string Description { get; set; }
        string DefaultMessageClass { get; }
        string StoreID { get; }
        Store Store { get; }
        object Parent { get; }
        Folders Folders { get; }
        Items Items { get; }
    }

    public class Folder : MAPIFolder
    {
        private readonly Store store;
        private readonly Folder parent;
        private readonly OlDefaultFolders? itemKind;

        internal Folder(Store store, Folder parent, string name, OlDefaultFolders? itemKind)
        {
            this.store = store;
            this.parent = parent;
            this.itemKind = itemKind;
            Name = name;
            EntryID = OutlookIds.New();
            Folders = new Folders(this);
            Items = new Items(this);
        }

        public string EntryID { get; private set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string DefaultMessageClass
        {
            get
            {
                switch (itemKind)
                {
                    case OlDefaultFolders.olFolderCalendar: return "IPM.Appointment";
                    case OlDefaultFolders.olFolderContacts: return "IPM.Contact";
                    case OlDefaultFolders.olFolderTasks: return "IPM.Task";
                    default: return "IPM.Note";
                }
            }
        }

        public string StoreID
        {
            get { return store.StoreID; }
        }

        public Store Store
        {
            get { return store; }
        }

        /// <summary>
        /// The parent folder, or the session for the root folder of a store.
        /// </summary>
        public object Parent
        {
            get { return parent != null ? (object)parent : store.Session; }
        }

        public Folders Folders { get; private set; }

        public Items Items { get; private set; }

        internal OlDefaultFolders? ItemKind
        {
            get { return itemKind; }
        }

        internal Folder DeletedItems
        {
            get { return (Folder)store.GetDefaultFolder(OlDefaultFolders.olFolderDeletedItems); }
        }

        internal Folder FindFolder(string entryID)
        {
            if (EntryID == entryID)
                return this;
            foreach (Folder child in Folders.Snapshot())
            {
                Folder found = child.FindFolder(entryID);
                if (found != null)
                    return found;
            }
            return null;
        }

        internal OutlookItem FindItem(string entryID)
        {
            OutlookItem item = Items.Snapshot().FirstOrDefault(x => x.EntryID == entryID);
            if (item != null)
                return item;
            foreach (Folder child in Folders.Snapshot())
            {
                item = child.FindItem(entryID);
                if (item != null)
                    return item;
            }
            return null;
        }
    }

    /// <summary>
    /// The subfolders of a folder; Outlook collections count from 1.
    /// </summary>
    public class Folders : IEnumerable
    {
        private readonly Folder owner;
        private readonly List<Folder> folders = new List<Folder>();

        internal Folders(Folder owner)
        {
            this.owner = owner;
        }

        public event FoldersEvents_FolderAddEventHandler FolderAdd;

        public int Count
        {
            get
            {
                lock (folders)
                    return folders.Count;
            }
        }

        /// <summary>
        /// A number is a position counted from 1, a string a folder name.
        /// </summary>
        public MAPIFolder this[object Index]
        {
            get
            {
                lock (folders)
                {
                    // A name with no matching folder throws InvalidOperationException from First
                    // in this stub, where Outlook raises a COMException.
                    if (Index is string)
                        return folders.First(x => x.Name == (string)Index);
                    return folders[Convert.ToInt32(Index) - 1];
                }
            }
        }

        /// <summary>
        /// Creates a subfolder holding the items of Type (a default folder kind); without Type
        /// it holds the items of this folder. Raises FolderAdd.
        /// </summary>
        public MAPIFolder Add(string Name, object Type = null)
        {
            OlDefaultFolders? kind = Type is OlDefaultFolders ? (OlDefaultFolders)Type : owner.ItemKind;
            var folder = new Folder(owner.Store, owner, Name, kind);
            lock (folders)
            {
                if (folders.Any(x => x.Name == Name))
                    throw new COMException("Cannot create the folder.", unchecked((int)0x80040604));
                folders.Add(folder);
            }
            var handler = FolderAdd;
            if (handler != null)
                handler(folder);
            return folder;
        }

        /// <summary>
        /// Removes the folder at Index (counted from 1) with all it holds.
        /// </summary>
        public void Remove(int Index)
        {
            lock (folders)
                folders.RemoveAt(Index - 1);
        }

        public IEnumerator GetEnumerator()
        {
            return Snapshot().GetEnumerator();
        }

        internal List<Folder> Snapshot()
        {
            lock (folders)
                return folders.ToList();
        }
    }

    /// <summary>
    /// The items of a folder; an item added here belongs to the folder once it is saved.
    /// </summary>
    public class Items : IEnumerable
    {
        private readonly Folder owner;
        private readonly List<OutlookItem> items = new List<OutlookItem>();

        internal Items(Folder owner)
        {
            this.owner = owner;
        }

        public NameSpace Session
        {
            get { return owner.Store.Session; }
        }

        public int Count
        {
            get
            {
                lock (items)
                    return items.Count;
            }
        }

        /// <summary>
        /// Creates an unsaved item of the folder's kind: appointment, contact, task or mail.
        /// </summary>
        public object Add(object Type = null)
        {
            // The Type argument is ignored in this stub: the item's kind always follows the
            // folder. Outlook instead creates an item of the requested type or message class when
            // Type is given.
            switch (owner.ItemKind)
            {
                case OlDefaultFolders.olFolderCalendar: return new AppointmentItem(owner);
                case OlDefaultFolders.olFolderContacts: return new ContactItem(owner);
                case OlDefaultFolders.olFolderTasks: return new TaskItem(owner);
                default: return new MailItem(owner);
            }
        }

        public void Remove(int Index)
        {
            lock (items)
                items.RemoveAt(Index - 1);
        }

        public IEnumerator GetEnumerator()
        {
            return Snapshot().GetEnumerator();
        }

        internal List<OutlookItem> Snapshot()
        {
            lock (items)
                return items.ToList();
        }

        internal void Attach(OutlookItem item)
        {
            lock (items)
            {
                if (!items.Contains(item))
                    items.Add(item);
            }
        }

        internal void Detach(OutlookItem item)
        {
            lock (items)
                items.Remove(item);
        }
    }

    internal static class OutlookIds
    {
        /// <summary>
        /// Entry and store IDs are long hexadecimal strings, unique within the process.
        /// </summary>
        public static string New()
        {
            return "00000000" + Guid.NewGuid().ToString("N").ToUpperInvariant() + Guid.NewGuid().ToString("N").ToUpperInvariant();
        }
    }
}
