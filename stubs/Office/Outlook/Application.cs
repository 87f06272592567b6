// Stand-in for the Outlook application object model (Microsoft.Office.Interop.Outlook):
// Application, NameSpace, Explorers/Explorer, Inspectors/Inspector, Selection,
// AttachmentSelection. Everything lives in memory: a session holds stores, stores hold folders,
// folders hold items. A host (the example host or a test) drives it through the same members the
// real object model offers (Inspectors.Add).
// The add-in's own declarations (AddressEntry, Attachment(s), ItemProperties, the event
// delegates) are the ones in OutlookPlugin/src/Microsoft/Office/Interop/Outlook/Outlook.cs;
// these sources are compiled together with them.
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
    public class Application
    {
        private readonly Explorer explorer;
        private object activeWindow;

        /// <summary>
        /// Opens a session whose default store is a data file under the local application data
        /// folder, with one explorer showing its inbox.
        /// </summary>
        public Application()
            : this("16.0.0.0", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Microsoft", "Outlook", "Outlook.pst"))
        {
        }

        public Application(string version, string defaultStoreFilePath)
        {
            Version = version;
            Session = new NameSpace(defaultStoreFilePath);
            Explorers = new Explorers();
            Inspectors = new Inspectors(this);
            explorer = new Explorer(Session.DefaultStore.GetDefaultFolder(OlDefaultFolders.olFolderInbox));
            activeWindow = explorer;
        }

        public string Version { get; private set; }

        public NameSpace Session { get; private set; }

        public Explorers Explorers { get; private set; }

        public Inspectors Inspectors { get; private set; }

        public event ApplicationEvents_11_AttachmentContextMenuDisplayEventHandler AttachmentContextMenuDisplay;

        /// <summary>
        /// Only the "MAPI" namespace exists.
        /// </summary>
        public NameSpace GetNamespace(string Type)
        {
            if (!string.Equals(Type, "MAPI", StringComparison.OrdinalIgnoreCase))
                throw new COMException("Unknown namespace " + Type, unchecked((int)0x80070057));
            return Session;
        }

        /// <summary>
        /// The explorer the application opens with; no other is opened.
        /// </summary>
        public Explorer ActiveExplorer()
        {
            return explorer;
        }

        /// <summary>
        /// The most recently activated inspector, or null when none is open.
        /// </summary>
        public Inspector ActiveInspector()
        {
            return Inspectors.Active;
        }

        /// <summary>
        /// The window that was activated last: an Explorer or an Inspector.
        /// </summary>
        public object ActiveWindow()
        {
            return activeWindow;
        }

        internal void Activate(object window)
        {
            activeWindow = window;
        }
    }

    public class NameSpace
    {
        private readonly List<Store> stores = new List<Store>();

        internal NameSpace(string defaultStoreFilePath)
        {
            DefaultStore = AddStore(defaultStoreFilePath);
        }

        /// <summary>
        /// The session has no Exchange account, only data files.
        /// </summary>
        public OlExchangeConnectionMode ExchangeConnectionMode
        {
            get { return OlExchangeConnectionMode.olNoExchange; }
        }

        public Store DefaultStore { get; private set; }

        public Stores Stores
        {
            get
            {
                lock (stores)
                    return new Stores(stores.ToList());
            }
        }

        /// <summary>
        /// Opens the data file at Store (a path) as a further store; a file that is already open
        /// is not added twice.
        /// </summary>
        public void AddStoreEx(object Store, OlStoreType Type)
        {
            string path = Convert.ToString(Store);
            lock (stores)
            {
                if (stores.Any(x => x.FilePath == path))
                    return;
            }
            AddStore(path);
        }

        public MAPIFolder GetFolderFromID(string EntryIDFolder, object EntryIDStore = null)
        {
            foreach (Store store in StoresToSearch(EntryIDStore))
            {
                Folder folder = store.FindFolder(EntryIDFolder);
                if (folder != null)
                    return folder;
            }
            throw NotFound();
        }

        public object GetItemFromID(string EntryIDItem, object EntryIDStore = null)
        {
            foreach (Store store in StoresToSearch(EntryIDStore))
            {
                OutlookItem item = store.FindItem(EntryIDItem);
                if (item != null)
                    return item;
            }
            throw NotFound();
        }

        /// <summary>
        /// Resolves "Name &lt;address&gt;" or a bare address to an SMTP recipient.
        /// </summary>
        public Recipient CreateRecipient(string RecipientName)
        {
            return new Recipient(this, RecipientName);
        }

        internal Folder DefaultContactsFolder
        {
            get { return DefaultStore.GetDefaultFolder(OlDefaultFolders.olFolderContacts) as Folder; }
        }

        private Store AddStore(string path)
        {
            var store = new Store(this, path);
            lock (stores)
                stores.Add(store);
            return store;
        }

        private IEnumerable<Store> StoresToSearch(object entryIDStore)
        {
            List<Store> snapshot;
            lock (stores)
                snapshot = stores.ToList();
            string storeID = entryIDStore as string;
            if (string.IsNullOrEmpty(storeID))
                return snapshot;
            return snapshot.Where(x => x.StoreID == storeID);
        }

        private static COMException NotFound()
        {
            // MAPI_E_NOT_FOUND, what Outlook raises for an entry ID that resolves to nothing.
            return new COMException("The operation failed. An object could not be found.", unchecked((int)0x8004010F));
        }
    }

    /// <summary>
    /// The explorer windows: no host opens one besides the one the application opens with.
    /// </summary>
    public class Explorers
    {
        internal Explorers()
        {
        }

        public event ExplorersEvents_NewExplorerEventHandler NewExplorer;
    }

    /// <summary>
    /// An explorer window; no host selects items or attachments in it, so its selections are empty.
    /// </summary>
    public class Explorer
    {
        private MAPIFolder currentFolder;

        internal Explorer(MAPIFolder folder)
        {
            currentFolder = folder;
        }

        public event ExplorerEvents_10_SelectionChangeEventHandler SelectionChange;

        public event ExplorerEvents_10_FolderSwitchEventHandler FolderSwitch;

        /// <summary>
        /// Switching the folder raises FolderSwitch.
        /// </summary>
        public MAPIFolder CurrentFolder
        {
            get { return currentFolder; }
            set
            {
                currentFolder = value;
                var handler = FolderSwitch;
                if (handler != null)
                    handler();
            }
        }

        public Selection Selection
        {
            get { return new Selection(new List<object>()); }
        }

        public AttachmentSelection AttachmentSelection
        {
            get { return new AttachmentSelection(new List<Attachment>()); }
        }
    }

    public class Inspectors
    {
        private readonly Application application;

        internal Inspectors(Application application)
        {
            this.application = application;
        }

        public event InspectorsEvents_NewInspectorEventHandler NewInspector;

        internal Inspector Active { get; set; }

        /// <summary>
        /// Opens Item in a new inspector window, raises NewInspector and makes it the active
        /// window.
        /// </summary>
        public Inspector Add(object Item)
        {
            var inspector = new Inspector(Item);
            var handler = NewInspector;
            if (handler != null)
                handler(inspector);
            Active = inspector;
            application.Activate(inspector);
            return inspector;
        }
    }

    /// <summary>
    /// An inspector window on one item; no host selects attachments in it.
    /// </summary>
    public class Inspector
    {
        internal Inspector(object item)
        {
            CurrentItem = item;
        }

        public object CurrentItem { get; private set; }

        public AttachmentSelection AttachmentSelection
        {
            get { return new AttachmentSelection(new List<Attachment>()); }
        }
    }

    /// <summary>
    /// The items selected in an explorer when it was asked; Outlook collections count from 1.
    /// </summary>
    public class Selection : IEnumerable
    {
        private readonly List<object> items;

        internal Selection(List<object> items)
        {
            this.items = items;
        }

        public int Count
        {
            get { return items.Count; }
        }

        public object this[object Index]
        {
            get { return items[Convert.ToInt32(Index) - 1]; }
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }

    public class AttachmentSelection : IEnumerable
    {
        private readonly List<Attachment> attachments;

        internal AttachmentSelection(List<Attachment> attachments)
        {
            this.attachments = attachments;
        }

        public int Count
        {
            get { return attachments.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return attachments.GetEnumerator();
        }
    }
}
