/*
 * Reads and writes file, message, revision and collaboration rows in the local SQLite store, and
 * reads two numeric settings. Most methods open their own TorleviaStorageEm context on the shared
 * connection and dispose it before returning. Upserts look a row up by ID, then either queue an
 * insert or copy fields onto the tracked row. Changed rows are then marked in COLLABORATION,
 * either through SubmitChangesWithCollaboration or directly through SetCollaborationRecord.
 * CollaborationCleanUp is static and works on the connection controller it is given rather than on
 * an instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using AlvaFen.Database.EntityModel;
using DbLinq.Data.Linq;
using System.Data.SQLite;
using System.Data;
using NLog;
using System.Data.Linq;




namespace AlvaFen.Database.Torlevia
{
    public partial class TorleviaStorage : SQLiteStorage
    {
        public static object locker = new object();

        /// <summary>
        /// Upserts a file row keyed by fileItemID. The revision row is reset to 0 first, then the
        /// submit is handed to SubmitChangesWithCollaboration under the table name UPTIME_FILES.
        /// The context is disposed in finally whether or not the submit succeeds.
        /// </summary>
        private bool SetFile(UpTimeFiles file, string fileItemID)
        {
            // The caller's object is changed here, so the lookup and a possible insert both use
            // fileItemID rather than whatever ID the object already had.
            file.ID = fileItemID;

            TorleviaStorageEm dbDS = new TorleviaStorageEm(cControler.GetSqlConnectionSafe);

            try
            {
                var r = dbDS.UpTimeFiles.Where(x => x.ID == file.ID).FirstOrDefault();
                if (r == null)
                {
                    dbDS.UpTimeFiles.InsertOnSubmit(file);
                }
                else
                {
                    r.ID = file.ID;
                    r.Modified = file.Modified;
                    r.Created = file.Created;
                    r.Content = file.Content;
                }

                // SetRevisions uses its own context and submits at once, so the revision reset is
                // stored even if the submit below fails. Its false result is ignored here.
                SetRevisions(fileItemID, "UPTIME_FILES");

                return SubmitChangesWithCollaboration(fileItemID, "UPTIME_FILES", dbDS);
            }
            finally
            {
                if (dbDS != null)
                    dbDS.Dispose();
            }
        }

        private static object _locker = new object();

        /// <summary>
        /// Upserts a message by message.ID and hands the submit to SubmitChangesWithCollaboration
        /// under the table name MESSAGE. On insert the message's own Revision is stored as given.
        /// </summary>
        public bool SetMessage(Message message)
        {
            TorleviaStorageEm dbDS = new TorleviaStorageEm(cControler.GetSqlConnectionSafe);

            try
            {
                var r = dbDS.Message.Where(x => x.ID == message.ID).Select(x => x).FirstOrDefault();
                if (r == null)
                {
                    dbDS.Message.InsertOnSubmit(message);
                }
                else
                {
                    r.AddressBookID = message.AddressBookID;
                    r.Created = message.Created;
                    r.ID = message.ID;
                    r.IsDeleted = message.IsDeleted;
                    r.Modified = message.Modified;
                    r.OpPtYID = message.OpPtYID;
                    r.DelegatedClientID = message.DelegatedClientID;
                    r.OwnerID = message.OwnerID;
                    r.Revision = message.Revision;
                    r.Subject = message.Subject;
                    // This replaces the Revision copied two lines above, so an updated row always
                    // takes its revision from getRevisionSync.
                    r.Revision = getRevisionSync();
                }

                return SubmitChangesWithCollaboration(message.ID, "MESSAGE", dbDS);
            }
            finally
            {
                if (dbDS != null)
                    dbDS.Dispose();
            }
        }

        /// <summary>
        /// Makes sure the Revisions row for fileID has Revision 0, inserting it with tableName if
        /// it is missing. Errors are logged and reported as false instead of being thrown.
        /// </summary>
        private bool SetRevisions(string fileID, string tableName)
        {
            TorleviaStorageEm dbDS = new TorleviaStorageEm(cControler.GetSqlConnectionSafe);

            try
            {
                var r = dbDS.Revisions.Where(x => x.ID == fileID).FirstOrDefault();
                if (r == null)
                {
                    dbDS.Revisions.InsertOnSubmit(new Revisions { ID = fileID, Revision = 0, TableName = tableName });
                }
                else
                {
                    // An existing row keeps its stored TableName; only the counter is reset.
                    r.Revision = 0;
                }

                dbDS.SubmitChanges();

                return true;
            }
            catch (Exception ex)
            {
                LocalContent.GetLogger().LogIt(ex, LogLevel.Error);
                return false;
            }
            finally
            {
                if (dbDS != null)
                    dbDS.Dispose();
            }
        }

        
        /// <summary>
        /// Writes a file row with raw SQL and positional VALUES, so the UPTIME_FILES columns must
        /// be in the order id, content, created, modified. There is no existing-row check and no
        /// revision or collaboration bookkeeping. Exceptions propagate, so true only means
        /// ExecuteNonQuery did not throw.
        /// </summary>
        private bool SetFileManual(UpTimeFiles file, string fileItemID)
        {
            string sql = "INSERT INTO UPTIME_FILES VALUES ( @id, @content, @created, @modified)";

            SQLiteCommand cmd = new SQLiteCommand(sql, cControler.GetSqlConnectionSafe);
            cmd.Parameters.Add("@id", System.Data.DbType.String).Value = fileItemID;
            cmd.Parameters.Add("@content", System.Data.DbType.Binary).Value = file.Content;
            cmd.Parameters.Add("@created", System.Data.DbType.DateTime, 10).Value = file.Created;
            cmd.Parameters.Add("@modified", System.Data.DbType.DateTime, 10).Value = file.Modified;
            cmd.ExecuteNonQuery();
            return true;
        }

        /// <summary>
        /// Returns the first document with this ID, or null. The entity is returned after the
        /// context that loaded it has been disposed.
        /// </summary>
        public UpTimeDocuments GetDocument(string id)
        {
            TorleviaStorageEm dbDS = new TorleviaStorageEm(cControler.GetSqlConnectionSafe);

            try
            {
                return dbDS.UpTimeDocuments.Where(x => x.ID == id).FirstOrDefault();
            }
            finally
            {
                if (dbDS != null)
                    dbDS.Dispose();
            }
        }

        /// <summary>
        /// Same pattern as GetDocument, for UPTIME_FILES.
        /// </summary>
        public UpTimeFiles GetFile(string id)
        {
            TorleviaStorageEm dbDS = new TorleviaStorageEm(cControler.GetSqlConnectionSafe);

            try
            {
                return dbDS.UpTimeFiles.Where(x => x.ID == id).FirstOrDefault();
            }
            finally
            {
                if (dbDS != null)
                    dbDS.Dispose();
            }
        }

        

        /// <summary>
        /// Marks an entity in COLLABORATION by the pair (Fid, TableName), with Modified 2 for a
        /// delete and 1 otherwise. A new row starts with Sync 0, while an existing row keeps its
        /// Sync. Example: a first call with forDelete false inserts Modified 1 and Sync 0, and a
        /// later call with true changes only Modified, to 2.
        /// </summary>
        public bool SetCollaborationRecord(string tableName, string currentEntityID, bool forDelete)
        {
            TorleviaStorageEm dbDS = new TorleviaStorageEm(cControler.GetSqlConnectionSafe);

            try
            {
                var collaboration = dbDS.Collaboration.Where(x => x.Fid == currentEntityID && x.TableName == tableName).FirstOrDefault();
                if (collaboration == null)
                {
                    dbDS.Collaboration.InsertOnSubmit(new Database.EntityModel.Collaboration { TableName = tableName, Fid = currentEntityID, Modified = forDelete ? 2 : 1, Sync = 0 });
                }
                else
                {
                    collaboration.Modified = forDelete ? 2 : 1;
                }

                dbDS.SubmitChanges();

                return true;
            }
            catch (Exception ex)
            {
                LocalContent.GetLogger().LogIt(ex, LogLevel.Error);
                return false;
            }
            finally
            {
                if (dbDS != null)
                    dbDS.Dispose();
            }
        }

        /// <summary>
        /// A settable holder for paging, sorting and filter values with no logic or defaults, so
        /// the ints start at 0 and the references at null.
        /// </summary>
        public class SqlQueryParams
        {
            public int Offset { get; set; }
            public int Limit { get; set; }
            public string SortBy { get; set; }
            public string SortDirection { get; set; }
            public string SearchText { get; set; }
            public string OwnerID { get; set; }
            public string OpportunityId { get; set; }
            public string AccountId { get; set; }
            public List<string> ColumnsList { get; set; }
            
            public Boolean AddRowCounter { get; set; }
            public Boolean IgnoreOpptyRoles { get; set; }
            public EntitySubType EntitySubTypes { get; set; }
        }


        /// <summary>
        /// Soft-deletes the entity by setting IS_DELETED = 1 in the table chosen from T's simple
        /// type name. For address book and opportunity types the extension table is handled first.
        /// The return value reflects only the main table.
        /// </summary>
        public bool SetEntityToDel<T>(string entityID) where T:new()
        {
            object item = new object();
            string tableName = "";
            // {0} takes a table name via string.Format, and the ID stays a bound parameter. The
            // table names come only from the literals in the switch below.
            string _select = "SELECT count(1) " +
                                    "FROM {0} where ID = @id;";

            string _update = "UPDATE {0} " +
                                    "SET IS_DELETED = 1 where ID = @id;";


            using (var cmd = new SQLiteCommand(this.cControler.GetSqlConnectionSafe))
            {
                // One parameter serves every command text the lambda sets, because the same
                // command is reused for the count and the update on each table.
                cmd.Parameters.AddWithValue("@id", entityID);

                // Updates only when the count is exactly "1". A count of 0 or 2 returns false
                // without updating. Any exception is logged and gives false.
                Func<string, bool> checkRecordsExists = (table) =>
                {
                    if (item == null) return true;

                    try
                    {
                        cmd.CommandText = string.Format(_select, table);

                        var _obj = cmd.ExecuteScalar();

                        if (_obj != null && _obj.ToString() == "1")
                        {
                            cmd.CommandText = string.Format(_update, table);

                            int numberOfUpdatedRows = cmd.ExecuteNonQuery();

                            // ExecuteNonQuery returns the affected-row count for an UPDATE, so
                            // this holds whenever the update did not throw. The record is written
                            // with forDelete false, giving Modified 1, because the row stays and
                            // is only flagged.
                            if (numberOfUpdatedRows >= 0)
                            {
                                SetCollaborationRecord(table, entityID, false);
                            }

                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    catch (Exception ex)
                    {
                        LocalContent.GetLogger().LogIt(ex, LogLevel.Error);
                        return false;
                    }
                };


                // The switch matches Type.Name, not the full name. For an unlisted T, tableName
                // stays "", the final query then has no table, and the SQL error is caught in the
                // lambda so the method returns false.
                switch (typeof(T).Name)
                {
                    case "UpTimeAddressBook":
                        tableName = "UPTIME_ADDRESSBOOK";

                        // The result for the extension table is discarded. A missing extension row
                        // does not stop the main update.
                        checkRecordsExists("ADDRESSBOOK_EX");
                        break;
                    case "UpTimeOpPtY":
                        tableName = "UPTIME_OPPTY";

                        checkRecordsExists("OPPTY_EX");
                        break;
                    case "MessageAppointment":
                        tableName = "MESSAGE_APPOINTMENT";
                        break;
                    case "MessageActivity":
                        tableName = "MESSAGE_ACTIVITY";
                        break;
                    case "Reminder":
                        tableName = "REMINDER";
                        break;

                }

                return checkRecordsExists(tableName);
            }
        }

        /// <summary>
        /// Runs four statements in order on the given controller's connection. The first two reset
        /// SYNC from 2 to 0 for address book and address book audit entries referenced by an
        /// opportunity, as key customer contact or customer account. The last two delete the
        /// UPTIME_ADDRESSBOOK and ADDRESSBOOK_EX rows still flagged SYNC = 2. The resets must run
        /// first so that referenced entries are spared from the deletes.
        /// </summary>
        public static void CollaborationCleanUp(TorleviaConnectionControler connectionControler)
        {
            // The correlated subquery maps each audit collaboration row's FID to the
            // ADDRESSBOOK_ID of that audit row, then tests it against the referenced address book
            // IDs.
            string sql_Audit = "UPDATE COLLABORATION SET SYNC = 0 " +
            "WHERE " +
            "	SYNC = 2 " +
            "	AND" +
            "	TABLE_NAME = 'ADDRESSBOOK_AUDIT' " +
            "	AND" +
            "	(SELECT AUDIT.ADDRESSBOOK_ID FROM ADDRESSBOOK_AUDIT AS AUDIT WHERE FID = AUDIT.ID) " +
            "		IN " +
            "		( " +
            "			SELECT " +
            "				DISTINCT UPTIME_ADDRESSBOOK.ID " +
            "			FROM " +
            "				UPTIME_ADDRESSBOOK " +
            "			JOIN " +
            "				UPTIME_OPPTY ON (UPTIME_OPPTY.KEYCUSTOMER_CONTACT = UPTIME_ADDRESSBOOK.ID OR UPTIME_OPPTY.CUSTOMER_ACCOUNT = UPTIME_ADDRESSBOOK.ID) " +
            "		)";

            string sql_ADDRESSBOOK = "UPDATE COLLABORATION SET SYNC = 0 " +
            "WHERE " +
            "	SYNC = 2 " +
            "	AND" +
            "	TABLE_NAME = 'UPTIME_ADDRESSBOOK' " +
            "	AND" +
            "	FID IN " +
            "		( " +
            "			SELECT " +
            "				DISTINCT UPTIME_ADDRESSBOOK.ID " +
            "			FROM " +
            "				UPTIME_ADDRESSBOOK " +
            "			JOIN " +
            "				UPTIME_OPPTY ON (UPTIME_OPPTY.KEYCUSTOMER_CONTACT = UPTIME_ADDRESSBOOK.ID OR UPTIME_OPPTY.CUSTOMER_ACCOUNT = UPTIME_ADDRESSBOOK.ID) " +
            "		)";

            string sql_UPTIME_ADDRESSBOOK = "DELETE FROM UPTIME_ADDRESSBOOK WHERE " +
            "	ID IN " +
            "		( " +
            "			SELECT " +
            "				FID " +
            "			FROM " +
            "				COLLABORATION " +
            "			WHERE " +
            "				SYNC = 2 " +
            "				AND " +
            "				TABLE_NAME = 'UPTIME_ADDRESSBOOK' " +
            "		)";
            // No reset statement covers TABLE_NAME ADDRESSBOOK_EX, so every extension row flagged
            // 2 is deleted, whether or not it is referenced.
            string sql_ADDRESSBOOK_EX = "DELETE FROM ADDRESSBOOK_EX WHERE " +
            "	ID IN " +
            "		( " +
            "			SELECT " +
            "				FID " +
            "			FROM " +
            "				COLLABORATION " +
            "			WHERE " +
            "				SYNC = 2 " +
            "				AND " +
            "				TABLE_NAME = 'ADDRESSBOOK_EX' " +
            "		)";

            Stopwatch sw = new Stopwatch();
            sw.Start();
            SQLiteCommand cmd;

            List<string> sqlQueries = new List<string>();
            sqlQueries.Add(sql_Audit);
            sqlQueries.Add(sql_ADDRESSBOOK);
            sqlQueries.Add(sql_UPTIME_ADDRESSBOOK);
            sqlQueries.Add(sql_ADDRESSBOOK_EX);

            // List order is execution order. An exception leaves the later statements unrun.
            foreach (var sql in sqlQueries)
            {
                cmd = new SQLiteCommand(sql, connectionControler.GetSqlConnectionSafe);
                cmd.ExecuteNonQuery();
            }
            sw.Stop();


        }


        /// <summary>
        /// Reads the ce_revid setting as an int. A missing setting converts to 0, and a non-numeric
        /// value throws a FormatException that is not caught here.
        /// </summary>
        private int GetCeRevisionId()
        {
            int version;

            using (TorleviaStorageEm dbDS = new TorleviaStorageEm(cControler.GetSqlConnectionSafe))
            {
                // The query is read-only, so change tracking and deferred loading are switched
                // off.
                dbDS.ObjectTrackingEnabled = false;
                dbDS.DeferredLoadingEnabled = false;

                var ver = dbDS.UpTimeSettings.Where(x => x.Name == "ce_revid").Select(x=>x.Value).FirstOrDefault();

                version = Convert.ToInt32(ver);
            }

            return version;
        }

        /// <summary>
        /// Maps the stored currentDatabaseVersion number to a level from 1 to 6. A failed read or
        /// conversion gives 1, and a missing setting converts to 0, which also gives 1.
        /// </summary>
        private int GetDatabaseVersionLevel()
        {
            double dbVersion = 1;

            using (TorleviaStorageEm dbDS = new TorleviaStorageEm(cControler.GetSqlConnectionSafe))
            {
                try
                {
                    dbDS.ObjectTrackingEnabled = false;
                    dbDS.DeferredLoadingEnabled = false;

                    var ver = dbDS.UpTimeSettings.Where(x => x.Name == "currentDatabaseVersion").Select(x => x.Value).FirstOrDefault();

                    dbVersion = Convert.ToDouble(ver);
                }
                catch
                {
                    return 1;
                }
            }

            // Thresholds are checked from highest to lowest, so the first match wins. Example:
            // 2006500 fails the 3005000 and 2007000 checks and meets 2006000, giving 4.
            if (dbVersion >= 3005000) return 6;

            if (dbVersion >= 2007000) return 5;

            if (dbVersion >= 2006000) return 4;

            if (dbVersion >= 2001000) return 3;

            if (dbVersion >= 2000000) return 2;

            return 1;
        }

    }
}
