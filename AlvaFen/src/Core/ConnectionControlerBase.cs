using System;
using NLog;

using AlvaFen.Database.OfficeAddin;
using AlvaFen.Database.OfficeApp;
using AlvaFen.Database.Torlevia;

namespace AlvaFen.Core
{
    /// <summary>
    /// Access to the storages of one pipeline: the pipeline database (PStorage), the add-in's own
    /// database for that pipeline (OAStorage) and the Office application's store (OStorage).
    /// GetDBAccess opens the storages that AccessTo names through the Func slots and
    /// RemoveDBAccess gives them back; subclasses put their own handlers into the slots.
    /// </summary>
    public class ConnectionControlerBase
    {
        public enum VerbosityMode
        {
            VERBOSE,
            Ennhanced,
            Outlook,
            AllErrorsAndWarnings,
            Statusbar,
            ConvertedV02,
        }

        /// <summary>
        /// Storages to open: the three single storages and the sets the add-ins ask for.
        /// </summary>
        [Flags]
        public enum AccessTo
        {
            OfficeAddInStorage = 1,
            OfficeStorage = 2,
            Database = 4,
            OfficeStorage_Addin = OfficeAddInStorage | OfficeStorage,
            DBStorage = OfficeAddInStorage | Database,
            AllStorages = OfficeAddInStorage | OfficeStorage | Database,
            FullAcsess = AllStorages,
            read = OfficeAddInStorage,
            SyncProcess = AllStorages,
            DbAccess = AllStorages,
            CacheCheck = OfficeStorage_Addin,
            FolderCheck = OfficeStorage_Addin,
        }

        /// <summary>
        /// The pipeline's connections.
        /// </summary>
        public class ConnectionControlers
        {
            public TorleviaConnectionControler PConnection { get; set; }
            public OAConnectionControler OAConnection { get; set; }
        }

        /// <summary>
        /// The storages opened by the last GetDBAccess; they stay set after RemoveDBAccess.
        /// </summary>
        public class DataSource
        {
            public TorleviaStorage PStorage { get; set; }
            public OAStorage OAStorage { get; set; }
            public OfficeStorage OStorage { get; set; }
        }

        protected readonly object locker = new object();

        public string dbID { get; set; }
        public string clientSpaceName { get; set; }
        public bool IsInitialized { get; protected set; }

        public ConnectionControlers connectionControlers { get; set; }
        public DataSource DataSources { get; set; }

        public Func<bool> OfficeAddinStorageAccess;
        public Func<bool> OfficeStorageAccess;
        public Func<bool> TorleviaStorageAccess;
        public Func<bool> OfficeAddinStorageRemoveAccess;
        public Func<bool> TorleviaStorageRemoveAccess;

        public ConnectionControlerBase()
        {
            connectionControlers = new ConnectionControlers();
            DataSources = new DataSource();
        }

        /// <summary>
        /// clientSpaceName is the pipeline's display name. The slots get the plain handlers
        /// below until a subclass sets its own.
        /// </summary>
        public ConnectionControlerBase(string dbID, string clientSpaceName) : this()
        {
            this.dbID = dbID;
            this.clientSpaceName = clientSpaceName;
            connectionControlers.PConnection = new TorleviaConnectionControler(dbID);

            OfficeAddinStorageAccess = _accesstoofficeaddinstorage;
            OfficeStorageAccess = _accesstoofficeappstorage;
            TorleviaStorageAccess = _accesstopippelinerstorage;
            OfficeAddinStorageRemoveAccess = () => { return connectionControlers.OAConnection.AutoDisconnect(); };
            TorleviaStorageRemoveAccess = () => { return connectionControlers.PConnection.AutoDisconnect(false); };
        }

        /// <summary>
        /// Opens (creating it when missing) the add-in database of this pipeline. Initialized when
        /// both it and the pipeline database are there.
        /// </summary>
        public bool Init()
        {
            lock (locker)
            {
                try
                {
                    if (connectionControlers.OAConnection == null)
                        connectionControlers.OAConnection = new OAConnectionControler(dbID);
                    IsInitialized = connectionControlers.PConnection.Initialize()
                        && connectionControlers.OAConnection.isIntialized;
                }
                catch (Exception ex)
                {
                    LocalContent.GetLogger().LogIt(ex, LogLevel.Error);
                    IsInitialized = false;
                }
                return IsInitialized;
            }
        }

        /// <summary>
        /// Opens every storage that accessTo names, add-in database first (the Office store may
        /// need it), and true when all opened. The pipeline database is opened only while the
        /// desktop application's lock is held (TorleviaAccess). Each call is paired with a
        /// RemoveDBAccess of the same value, also when it returned false.
        /// </summary>
        public bool GetDBAccess(AccessTo accessTo)
        {
            bool result = true;
            if ((accessTo & AccessTo.OfficeAddInStorage) != 0)
                result &= invoke(OfficeAddinStorageAccess);
            if ((accessTo & AccessTo.OfficeStorage) != 0)
                result &= invoke(OfficeStorageAccess);
            if ((accessTo & AccessTo.Database) != 0)
            {
                if (LocalContent.GetTorleviaAccess().AccessAttempt())
                    result &= invoke(TorleviaStorageAccess);
                else
                    result = false;
            }
            return result;
        }

        /// <summary>
        /// Gives back what GetDBAccess with the same value took, in reverse order. The Office
        /// store holds no connection, so there is nothing to give back for it.
        /// </summary>
        public bool RemoveDBAccess(AccessTo accessTo)
        {
            bool result = true;
            if ((accessTo & AccessTo.Database) != 0)
            {
                result &= invoke(TorleviaStorageRemoveAccess);
                LocalContent.GetTorleviaAccess().ReleaseAttempt();
            }
            if ((accessTo & AccessTo.OfficeAddInStorage) != 0)
                result &= invoke(OfficeAddinStorageRemoveAccess);
            return result;
        }

        /// <summary>
        /// An empty slot or a failing handler counts as false; failures are logged.
        /// </summary>
        private bool invoke(Func<bool> handler)
        {
            if (handler == null)
                return false;
            try
            {
                return handler();
            }
            catch (Exception ex)
            {
                LocalContent.GetLogger().LogIt(ex, LogLevel.Error);
                return false;
            }
        }

        protected bool _accesstopippelinerstorage()
        {
            DataSources.PStorage = null;
            if (connectionControlers.PConnection.DBfileExists && connectionControlers.PConnection.AutoConnect())
                DataSources.PStorage = new TorleviaStorage(connectionControlers.PConnection);
            return DataSources.PStorage != null;
        }

        protected bool _accesstoofficeaddinstorage()
        {
            DataSources.OAStorage = null;
            if (connectionControlers.OAConnection.AutoConnect())
                DataSources.OAStorage = new OAStorage(connectionControlers.OAConnection);
            return DataSources.OAStorage != null;
        }

        protected bool _accesstoofficeappstorage()
        {
            DataSources.OStorage = new OfficeStorage();
            return true;
        }
    }
}
