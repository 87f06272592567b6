using System;
using System.Data.SQLite;
using System.IO;

using NLog;

using AlvaFen.Database.EntityModel;

namespace AlvaFen.Database.Torlevia
{
    /// <summary>
    /// Connection to one pipeline database of the desktop application. Like OAConnectionControler
    /// it shares one SQLite connection and one transaction among nested callers by reference
    /// counting; AutoConnect and AutoDisconnect must be paired. The database itself is made and
    /// owned by the desktop application, so a missing file is never created here.
    /// </summary>
    public class TorleviaConnectionControler
    {
        /// <summary>
        /// A static lock is shared by every instance, so different databases also serialise against
        /// each other.
        /// </summary>
        private static readonly object accessLock = new object();

        private SQLiteConnection sqlconnection { get; set; }
        public SQLiteTransaction sqltransaction { get; set; }
        private TorleviaStorageEm pldatacontext { get; set; }
        public string dbPath = String.Empty;

        private int accessCounter;

        /// <summary>
        /// The pipeline database file of dbID: &lt;local store&gt;/&lt;dbID&gt;.db. The desktop
        /// application's stand-in uses this as well.
        /// </summary>
        public static string GetDBFilePath(string dbID)
        {
            return Path.Combine(LocalContent.GetFileHelper().GetLocalStorePath(), dbID + ".db");
        }

        public TorleviaConnectionControler(string dbID)
        {
            dbPath = GetDBFilePath(dbID);
            Initialize();
        }

        public bool DBfileExists
        {
            get { return LocalContent.GetFileHelper().FileExists(dbPath); }
        }

        /// <summary>
        /// Lazily builds the connection object; it stays null while the database file is missing.
        /// </summary>
        public SQLiteConnection GetSqlConnectionSafe
        {
            get
            {
                if (sqlconnection == null)
                    Initialize();
                return sqlconnection;
            }
        }

        /// <summary>
        /// Context over the shared connection, kept until the last AutoDisconnect, so entities it
        /// has read are not older than the current access.
        /// </summary>
        public TorleviaStorageEm GetPLDataContext
        {
            get
            {
                if (pldatacontext == null)
                    pldatacontext = new TorleviaStorageEm(GetSqlConnectionSafe);
                return pldatacontext;
            }
        }

        public bool Initialize()
        {
            if (!DBfileExists)
                return false;
            if (sqlconnection == null)
                // FailIfMissing: a database removed by the desktop application is not recreated
                // empty by opening it.
                sqlconnection = new SQLiteConnection("Data source=" + '"' + dbPath + '"' + ";FailIfMissing=True;DateTimeFormat=JulianDay");
            return true;
        }

        public bool AutoConnect()
        {
            lock (accessLock)
            {
                // Only the first caller opens the connection and transaction; later callers just
                // add to the count.
                if (accessCounter > 0)
                {
                    accessCounter += 1;
                    return true;
                }
                if (Connect() && OpenTranSaction())
                {
                    accessCounter += 1;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// With rollback the changes made since the first AutoConnect are dropped when the last
        /// holder disconnects, otherwise they are committed.
        /// </summary>
        public bool AutoDisconnect(bool rollback)
        {
            lock (accessLock)
            {
                // Extra releases clamp the count at 0, and the last release ends the transaction
                // and closes.
                bool closed = true;
                accessCounter -= 1;
                if (accessCounter <= 0)
                {
                    accessCounter = 0;
                    closed = CloseTransaction(rollback);
                    CloseDB();
                }
                return closed;
            }
        }

        #region Open Close DB connection

        bool OpenTranSaction()
        {
            try
            {
                if (sqltransaction == null)
                {
                    // Serializable is started once per outer access; nested callers reuse it.
                    sqltransaction = sqlconnection.BeginTransaction(System.Data.IsolationLevel.Serializable);
                }
                return true;
            }
            catch (Exception ex)
            {
                LocalContent.GetLogger().LogIt(ex, LogLevel.Error);
                return false;
            }
        }

        /// <summary>
        /// Errors are logged and make it return false, and the transaction is cleared regardless,
        /// so the next access starts a fresh one.
        /// </summary>
        bool CloseTransaction(bool rollback)
        {
            try
            {
                if (sqltransaction != null)
                {
                    if (rollback)
                        sqltransaction.Rollback();
                    else
                        sqltransaction.Commit();
                }
                return true;
            }
            catch (SQLiteException ex)
            {
                LocalContent.GetLogger().LogIt(ex, LogLevel.Error);
                return false;
            }
            finally
            {
                sqltransaction = null;
            }
        }

        void CloseDB()
        {
            if (pldatacontext != null)
            {
                pldatacontext.Dispose();
                pldatacontext = null;
            }
            if (sqlconnection != null && sqlconnection.State == System.Data.ConnectionState.Open)
            {
                try
                {
                    sqlconnection.Close();
                }
                catch (SQLiteException ex)
                {
                    LocalContent.GetLogger().LogIt(ex, LogLevel.Error);
                }
            }
        }

        bool Connect()
        {
            try
            {
                if (GetSqlConnectionSafe == null)
                    return false;
                if (sqlconnection.State != System.Data.ConnectionState.Open)
                    sqlconnection.Open();
                return true;
            }
            catch (SQLiteException ex)
            {
                LocalContent.GetLogger().LogIt(ex, LogLevel.Error);
                return false;
            }
        }

        #endregion
    }
}
