/*
 * Manages one SQLite database file per id under the user's application data folder. The
 * constructor creates the file from an embedded script when it is missing, or deletes and
 * recreates it when a test query on MAPPINGS fails, and then prepares the shared connection.
 * Callers wrap their work in AutoConnect and AutoDisconnect. The first access opens the connection
 * and a serializable transaction, nested accesses only raise a counter, and the last release
 * commits and closes. Both locks are static, so every instance shares them.
 */
using System;
using System.Data.SQLite;

using NLog;

using AlvaFen.Utils;

namespace AlvaFen.Database.OfficeAddin
{
    public class OAConnectionControler
    {
		#region Locks
		/// <summary>
		/// Because this lock is static, AutoConnect and AutoDisconnect calls are serialized across
		/// all instances, not only within this one.
		/// </summary>
		private static readonly object autoConnectLock = new object();
		private static readonly object counterLock = new object();
		#endregion
		
		public string currentDatabaseName { get; set; }
        private SQLiteConnection sqlconnection { get; set; }
        /// <summary>
        /// Shared by all work between the first AccessAttempt and the last ReleaseAttempt, and
        /// cleared after each commit attempt.
        /// </summary>
        public SQLiteTransaction sqltransaction { get; set; }
        public bool isCreating = false;
        public bool isIntialized = false;
		readonly string dirPath = String.Empty;
        public string dbPath = String.Empty;

		/// <summary>
		/// Builds the connection object on first use if Initialize has not run yet, but does not
		/// open it. Returns null while the database file does not exist.
		/// </summary>
		public SQLiteConnection SqlConnectionSafe
        {
            get
            {
                if (sqlconnection == null)
                    Initialize();
                return sqlconnection;
            }
        }       
		
        /// <summary>
        /// Counts outstanding AccessAttempt calls. The connection is opened and the transaction
        /// begun only when the count goes from 0 to 1.
        /// </summary>
        public int AccessCounter { get; set; }

        /// <summary>
        /// Set by CloseTransaction when a commit throws. AutoDisconnect resets it first, so it
        /// reports only the outcome of its own release.
        /// </summary>
        private bool commitFailed = false;

        public OAConnectionControler(string dbID)
        {
			// No separator is inserted, so the directory resource must supply them; for id "main"
			// the path is the AppData folder, then the resource text, then main.db.
			dbPath = string.Format(@"{0}{1}{2}.db", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Properties.Resources.Torlevia_Tools_dir_path, dbID);
			dirPath = (Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + Properties.Resources.Torlevia_Tools_dir_path);
			
			//preserve database name
			currentDatabaseName = dbID;

            // A missing file is created from the script; an existing file that fails validation is
            // deleted and recreated from the script.
            if (!LocalContent.GetFileHelper().FileExists(dbPath))
                CreateDB(dbID, true);
            else if (!dbIsValid())
            {
                // CreateDB writes currentDatabaseName to the registry, so the name has already
                // been stored above, before either creation branch runs.
                if (LocalContent.GetFileHelper().RemoveFile(dbPath))
                    CreateDB(dbID, true);
                else
                    LocalContent.GetLogger().LogIt("Unable to remove file: " + dbPath);
            }

			// Runs after any recreation so the connection points at the final file; for a valid
			// existing file it replaces the connection built during dbIsValid.
			Initialize();
        }

        /// <summary>
        /// When the file is missing it returns false and keeps any earlier connection. Otherwise it
        /// builds a new, unopened connection with the path in quotes.
        /// </summary>
        public bool Initialize()
        {
            this.isCreating = true;
            if (!LocalContent.GetFileHelper().FileExists(dbPath))
            {
                return false;
            }

            sqlconnection = new SQLiteConnection("Data source=" + '"' + dbPath + '"');
            this.isCreating = false;
            this.isIntialized = true;
            return true;
        }		

        bool dbIsValid()
        {
            // Builds a separate connection from SqlConnectionSafe for the test, so this check
            // opens and closes its own handle. Any exception, such as a missing MAPPINGS table,
            // marks the file invalid.
            using (SQLiteConnection conn = new SQLiteConnection(SqlConnectionSafe))
            {
                bool valid = false;
                try
                {
                    conn.Open();
                    SQLiteCommand command = new SQLiteCommand("SELECT * FROM MAPPINGS LIMIT 1;", conn);
                    command.ExecuteNonQuery();
                    valid = true;
                }
                catch (Exception ex)
                {
                    LocalContent.GetLogger().LogIt(ex, LogLevel.Error);
                }
                finally
                {
                    conn.Close();
                }

                return valid;
            }
        }

		public bool AutoConnect()
        {
			lock (autoConnectLock)
            {
                var attempt = false;
                attempt = AccessAttempt();
                return attempt;
            }
        }

        public bool AutoDisconnect()
        {
			lock (autoConnectLock)
            {
                // Reset before releasing so an earlier commit failure is not reported again. A
                // release that leaves the counter above zero always returns true.
                commitFailed = false;
                ReleaseAttempt();
                return !commitFailed;
            }
        }

        #region Open Close DB connection

        bool OpenTranSaction()
        {
            try
            {
                if (sqltransaction == null)
                {
                    // Only one transaction is begun per outer access; an existing one is reused.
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
        /// Commit errors are logged and recorded for AutoDisconnect, and the transaction is cleared
        /// regardless, so the next access starts a fresh one.
        /// </summary>
        void CloseTransaction()
        {
            try
            {
                if (sqltransaction != null)
                    sqltransaction.Commit();
            }
            catch (SQLiteException ex)
            {
                commitFailed = true;
                LocalContent.GetLogger().LogIt(ex, LogLevel.Error);
            }
            finally
            {
                sqltransaction = null;
            }
        }

        void CloseDB()
        {
            // Acts only on an open connection. The commit here is skipped when ReleaseAttempt has
            // already cleared the transaction.
            if (sqlconnection != null && sqlconnection.State == System.Data.ConnectionState.Open)
            {
                if (sqltransaction != null)
                    CloseTransaction();
                Close();
            }
        }

        bool Connect()
        {
            try
            {
                // Skips opening a connection that is already open; only SQLite errors are turned
                // into false.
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

        void Close()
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

        #endregion

        public bool CreateDB(string newDatabaseID, bool initialize)
        {
            this.isCreating = true;

			LocalContent.GetFileHelper().CreateDir(dirPath);

			// The returned connection string serves only as a success flag, and an empty string
			// means the script failed.
			if (!String.IsNullOrEmpty(_createDB(dbPath)))
			{
				// Stores currentDatabaseName rather than newDatabaseID, so the name must be set
				// before this call, as the constructor does.
				LocalContent.GetRegistryHelper().WriteKeyValue(RegistryHelper.RegistryKeyType.LastDatabaseID, currentDatabaseName);

				if (initialize)
					Initialize();

				this.isCreating = false;
				this.isIntialized = true;
				return true;
			}

			this.isCreating = false;
            this.isIntialized = false;
            return false;
        }

        static string _createDB(string _path)
        {
           
            string path = "Data Source=" + _path;
			// New=True creates the file if it is absent, and the resource script then builds the
			// schema in one ExecuteNonQuery.
			SQLiteConnection sqlite_conn = new SQLiteConnection(path + ";Version=3;New=True;");
            string script = AlvaFen.Properties.Resources.OfficeAddInStorageSqlScript;
			using (SQLiteCommand sqlite_cmd = new SQLiteCommand(script, sqlite_conn))
			{
				try
				{
					//create and connect
					sqlite_conn.Open();
					//executeScript
					sqlite_cmd.ExecuteNonQuery();
				}
				catch (Exception ex)
				{
					// Blanking the path signals failure to CreateDB; the exception is logged as
					// fatal and not rethrown.
					path = String.Empty;
					LocalContent.GetLogger().LogIt(ex, LogLevel.Fatal);
				}
				finally
				{
					sqlite_conn.Close();
				}
			}
            return path;          
        }

        public int ExecNonQ(string sqlCommandString)
        {
            // Runs on the shared connection, which AccessAttempt opens. A result of -1 marks a
            // SQLite error, distinct from 0 affected rows.
            SQLiteCommand command = new SQLiteCommand(sqlCommandString, sqlconnection);
            int Afctd = 0;
            try
            {
                Afctd = command.ExecuteNonQuery();
            }
            catch (SQLiteException ex)
            {
                LocalContent.GetLogger().LogIt(ex, LogLevel.Error);
                return -1;
            }

            return Afctd;
        }

        #region Access changes operations

        public bool AccessAttempt()
        {
            lock (counterLock)
            {
                var attemptStatus = false;

                // Example: two calls raise the counter to 1 and then 2, and only the first opens
                // the connection and begins the transaction. If that opening fails, the counter
                // stays 0 and false is returned.
                if (AccessCounter > 0)
                {
                    AccessCounter += 1;
                    attemptStatus = true;
                }
                else if(Connect() && OpenTranSaction())
                {
                    AccessCounter += 1;
                    attemptStatus = true;
                }

                return attemptStatus;
            }
        }     

        public void ReleaseAttempt()
        {
            lock (counterLock)
            {
                // Example: starting from 2, two releases leave 1 and then 0, and only the second
                // commits and closes. An extra release would reach -1 and is clamped back to 0.
                AccessCounter -= 1;
                if (AccessCounter <= 0)
                {
                    AccessCounter = 0;
                    CloseTransaction();
                    CloseDB();
                }
            }
        }

        #endregion
        
    }
}
