/*
 * Stores and looks up links between Outlook item IDs and Torlevia IDs, plus named settings, in an
 * SQLite database reached through the connection controller. Each method opens its own
 * OutlookAddInStorageEm context on cControler.SqlConnectionSafe, runs one query or one upsert, and
 * disposes the context before returning, so calls share nothing but the controller. Read methods
 * switch off object tracking. Write methods look up an existing row by a key and either change it
 * in place or queue an insert, then submit. Every Set method catches exceptions, logs them at
 * Error level and reports failure as false, and SetMappingsItemP does the same upsert with raw SQL
 * commands.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DbLinq.Data.Linq;
using DbLinq.Sqlite;
using NLog;
using AlvaFen.Database.EntityModel;
using AlvaFen.Database;
using System.Data.SQLite;


namespace AlvaFen.Database.OfficeAddin
{
    public class OAStorage : SQLiteStorage
    {
        public enum OpportunityState
        {
            Open,
            Lost,
            Won
        }

        /// <summary>
        /// Values are stored as integers in the mapping rows, so members must keep their numbers:
        /// the first five count from 0 to 4 and the folder kinds are pinned at 10, 11 and 12.
        /// </summary>
        public enum EntityType
        {
            Contact,
            Account,
            Lead_Opportunity,
            Task,
            Appointment,
            ContactFolder = 10,
            CalendarFolder = 11,
            TaskFolder = 12
        }

        /// <summary>
        /// Supplies the connection that every method hands to its context or command; set once by
        /// the constructor.
        /// </summary>
        private OAConnectionControler cControler { get; set; }

        public OAStorage(OAConnectionControler connectionControler)
        {    
            cControler = connectionControler;       
        }

        /// <summary>
        /// Returns the Outlook ID of the first row of this type with IsDeleted 0, or null when none
        /// matches; the empty string is returned only after a query exception has been logged.
        /// </summary>
        public string GetActiveFolderID(OAStorage.EntityType entityType)
        {
            using (OutlookAddInStorageEm stEm = new OutlookAddInStorageEm(cControler.SqlConnectionSafe))
            {
                // The results are only read, so the context does not need to track them for a
                // later submit.
                stEm.ObjectTrackingEnabled = false;
                try
                {
                    return (from x
                        in stEm.Mappings
                        where x.EntityType == (int) entityType && x.IsDeleted == 0
                        select x.OutlookEntityID).FirstOrDefault();
                }
                catch (Exception ex)
                {
                    LocalContent.GetLogger().LogIt(ex, LogLevel.Error);
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the first setting with this exact name, or null; query errors are not caught
        /// here and reach the caller.
        /// </summary>
        public Settings GetSettingsItem(string keyName)
        {
            using (OutlookAddInStorageEm stEm = new OutlookAddInStorageEm(cControler.SqlConnectionSafe))
            {
                stEm.ObjectTrackingEnabled = false;
                return (from x in stEm.Settings where x.Name == keyName select x).FirstOrDefault();
            }
        }

        /// <summary>
        /// IsDeleted is not tested, so soft-deleted mappings still resolve; null comes back when no
        /// row has this Outlook ID and type.
        /// </summary>
        public string GetTorleviaEntityID(string outlookEntityID, OAStorage.EntityType entityType)
        {
            using (OutlookAddInStorageEm stEm = new OutlookAddInStorageEm(cControler.SqlConnectionSafe))
            {
                stEm.ObjectTrackingEnabled = false;
                return (from x in stEm.Mappings
                    where x.OutlookEntityID == outlookEntityID && x.EntityType == (int) entityType
                    select x.TorleviaEntityID).FirstOrDefault();
            }
        }

        /// <summary>
        /// Matches on the Torlevia ID alone, across every type and deleted state, so if several
        /// types share the ID the first row found wins.
        /// </summary>
        public string GetOutlookEntityID(string torleviaEntityID)
        {
            using (OutlookAddInStorageEm stEm = new OutlookAddInStorageEm(cControler.SqlConnectionSafe))
            {
                stEm.ObjectTrackingEnabled = false;
                return (from x in stEm.Mappings
                    where x.TorleviaEntityID == torleviaEntityID
                    select x.OutlookEntityID).FirstOrDefault();
            }
        }

        /// <summary>
        /// Returns deleted and not-deleted rows alike.
        /// </summary>
        public IEnumerable<Mappings> GetMappingsByEntityType(OAStorage.EntityType entityType)
        {
            using (OutlookAddInStorageEm stEm = new OutlookAddInStorageEm(cControler.SqlConnectionSafe))
            {
                stEm.ObjectTrackingEnabled = false;
                // The rows are read before this using block disposes the context.
                return (from x in stEm.Mappings where x.EntityType == (int) entityType select x).ToList();
            }
        }

        /// <summary>
        /// The ID is compared with both columns, so a value present in either column of any row is
        /// a match and the first such row is returned.
        /// </summary>
        public Mappings GetMappingsItemByID(string ID)
        {
            using (OutlookAddInStorageEm stEm = new OutlookAddInStorageEm(cControler.SqlConnectionSafe))
            {
                stEm.ObjectTrackingEnabled = false;
                return stEm.Mappings.FirstOrDefault((x => x.OutlookEntityID == ID || x.TorleviaEntityID == ID));
            }
        }

        /// <summary>
        /// True selects IsDeleted 0 and false selects IsDeleted 1 only, so passing false yields
        /// just the soft-deleted rows, not all rows.
        /// </summary>
        public IEnumerable<Mappings> GetMappingsByEntityType(OAStorage.EntityType entityType, bool notDeletedItems)
        {
            using (OutlookAddInStorageEm stEm = new OutlookAddInStorageEm(cControler.SqlConnectionSafe))
            {
                stEm.ObjectTrackingEnabled = false;
                int condition = notDeletedItems ? 0 : 1;
                return (from x in stEm.Mappings where x.EntityType == (int) entityType && x.IsDeleted == condition select x).ToList();
            }
        }

        /// <summary>
        /// Upsert keyed on the pair of TorleviaEntityID and EntityType.
        /// </summary>
        public bool SetMappingsItem(Mappings mappingItem)
        {
            // The lambda catches its own exceptions, so the using block below still disposes the
            // context when the save fails.
            Func<OutlookAddInStorageEm, bool> func = (dataContext =>
            {
                try
                {
                    Mappings mappingsItem =
                        (from x
                            in dataContext.Mappings
                            where x.TorleviaEntityID == mappingItem.TorleviaEntityID && x.EntityType == mappingItem.EntityType
                            select x).FirstOrDefault();

                    if (mappingsItem != null)
                    {
                        // The tracked row already matches on Torlevia ID and type; only its
                        // Outlook ID, deleted flag and deleted time take the new values.
                        mappingsItem.OutlookEntityID = mappingItem.OutlookEntityID;
                        mappingsItem.IsDeleted = mappingItem.IsDeleted;
                        mappingsItem.EntityType = mappingItem.EntityType;
                        mappingsItem.Deleted = mappingItem.Deleted;
                    }
                    else
                    {
                        // With no match, the caller's own instance is queued for insert.
                        dataContext.Mappings.InsertOnSubmit(mappingItem);
                    }

                    // One submit sends either the update or the insert; a failure lands in the
                    // catch and yields false.
                    dataContext.SubmitChanges();

                    return true;
                }
                catch (Exception ex)
                {
                    LocalContent.GetLogger().LogIt(ex, LogLevel.Error);
                    return false;
                }
            }
            ); 

            using (OutlookAddInStorageEm outlookAddInStorageEm = new OutlookAddInStorageEm(cControler.SqlConnectionSafe))
                return func(outlookAddInStorageEm);
        }

        /// <summary>
        /// Same upsert as SetMappingsItem, run as SQL on the controller's connection without a
        /// context.
        /// </summary>
        public bool SetMappingsItemP(Mappings mappingItem)
        {

            string commandSelect = "SELECT count(1) FROM MAPPINGS WHERE Torlevia_Entity_ID = @TorleviaEntityID AND Entity_Type = @EntityType;";
            string commandUpdate = "UPDATE MAPPINGS SET Outlook_Entity_ID = @OutlookEntityID, Torlevia_Entity_ID = @TorleviaEntityID, Entity_Type = @EntityType, is_Deleted = @IsDeleted, Deleted = @Deleted WHERE Torlevia_Entity_ID = @TorleviaEntityID AND Entity_Type = @EntityType; ";
            string commandInsert = "INSERT INTO MAPPINGS (Outlook_Entity_ID, Torlevia_Entity_ID, Entity_Type, is_Deleted, Deleted) VALUES (@OutlookEntityID, @TorleviaEntityID, @EntityType, @IsDeleted, @Deleted)";

            try
            {
                    // A single command and parameter collection serve both the count query and the
                    // following write.
                    SQLiteCommand cmd = new SQLiteCommand(cControler.SqlConnectionSafe);

                {
                    
                    //Check if exist
                    cmd.CommandText = commandSelect;
                    // A null ID is bound as an empty string, so it matches rows that store an
                    // empty Torlevia ID.
                    cmd.Parameters.AddWithValue("@TorleviaEntityID", mappingItem.TorleviaEntityID ?? string.Empty);
                    cmd.Parameters.AddWithValue("@EntityType", mappingItem.EntityType);

                    // count(1) yields the number of rows with this Torlevia ID and type.
                    object count = cmd.ExecuteScalar();

                    // These two parameters are added after the count query has run and are used
                    // only by the update or insert.
                    cmd.Parameters.AddWithValue("@OutlookEntityID", mappingItem.OutlookEntityID ?? string.Empty);
                    cmd.Parameters.AddWithValue("@IsDeleted", mappingItem.IsDeleted);

                    // Only a count of exactly one takes the update path; zero, or a count such as
                    // 2, falls through to the insert.
                    if (count != null && count.ToString() == "1") //exist => update
                    {
                        cmd.CommandText = commandUpdate;
                       
                        // Added in each branch with an explicit DateTime type so the deleted time
                        // is bound as a date value.
                        cmd.Parameters.Add(new SQLiteParameter("@Deleted", DbType.DateTime)
                                               {
                                                   Value = mappingItem.Deleted
                                               });
                        
                        // ExecuteNonQuery returns the affected row count, which is zero or more,
                        // so success here means the statement ran without throwing.
                        return cmd.ExecuteNonQuery() >= 0;
                    }

                    cmd.CommandText = commandInsert;
                    cmd.Parameters.Add(new SQLiteParameter("@Deleted", DbType.DateTime)
                    {
                        Value = mappingItem.Deleted
                    });
                    // Insert path, taken when no single matching row was counted.
                    return cmd.ExecuteNonQuery() >= 0;

                }
                
            }
            catch (Exception ex)
            {
                LocalContent.GetLogger().LogIt(ex, LogLevel.Error);
                return false;
            }
        }

        /// <summary>
        /// Matches on EntityType alone, so it overwrites the first row of that type whatever its
        /// IDs; the deleted time is not copied, unlike SetMappingsItem.
        /// </summary>
        public bool SetMappingsItemFolder(Mappings mappingItem)
        {
            using (OutlookAddInStorageEm stEm = new OutlookAddInStorageEm(cControler.SqlConnectionSafe))
            {
                try
                {
                    Mappings mappingsItem =
                        (from x in stEm.Mappings where x.EntityType == mappingItem.EntityType select x).FirstOrDefault();
                    if (mappingsItem != null)
                    {
                        mappingsItem.OutlookEntityID = mappingItem.OutlookEntityID;
                        mappingsItem.IsDeleted = mappingItem.IsDeleted;
                        mappingsItem.EntityType = mappingItem.EntityType;
                    }
                    else
                    {
                        stEm.Mappings.InsertOnSubmit(mappingItem);
                    }
                    stEm.SubmitChanges();
                    return true;
                }
                catch (Exception ex)
                {
                    LocalContent.GetLogger().LogIt(ex, LogLevel.Error);
                    return false;
                }
            }
        }

        /// <summary>
        /// A row matching either the ID or the name counts as existing; only its Value changes, and
        /// its name and ID stay as stored.
        /// </summary>
        public bool SetSettingsItem(Settings settingsItem)
        {
            using (OutlookAddInStorageEm stEm = new OutlookAddInStorageEm(cControler.SqlConnectionSafe))
            {
                try
                {
                    Settings settingsItem1 =
                        (from x in stEm.Settings where x.ID == settingsItem.ID || x.Name == settingsItem.Name select x).FirstOrDefault();
                    if (settingsItem1 == null)
                    {
                        stEm.Settings.InsertOnSubmit(settingsItem);
                    }
                    else
                    {
                        settingsItem1.Value = settingsItem.Value;
                    }
                    stEm.SubmitChanges();
                    return true;
                }
                catch (Exception ex)
                {
                    LocalContent.GetLogger().LogIt(ex, LogLevel.Error);
                    return false;
                }
            }
        }

        /// <summary>
        /// Soft-deletes the first row whose Torlevia or Outlook ID equals entityID; the deleted
        /// time is left unchanged.
        /// </summary>
        public bool SetMappingsToDel(string entityID)
        {
            using (OutlookAddInStorageEm stEm = new OutlookAddInStorageEm(cControler.SqlConnectionSafe))
            {
                try
                {
                    Mappings mappingsItem = (from x in stEm.Mappings
                        where (x.TorleviaEntityID == entityID || x.OutlookEntityID == entityID)
                        select x).FirstOrDefault();

                    // With no matching row this throws a NullReferenceException, which the catch
                    // logs before returning false.
                    mappingsItem.IsDeleted = 1;

                    stEm.SubmitChanges();
                    return true;
                }
                catch (Exception ex)
                {
                    LocalContent.GetLogger().LogIt(ex, LogLevel.Error);
                    return false;
                }
            }
        }
    }
}
