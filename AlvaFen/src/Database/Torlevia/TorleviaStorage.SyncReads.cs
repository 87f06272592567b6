/*
 * Reads sync data from the local SQLite store: field metadata usable as droppable fields, single
 * appointments, tasks and address-book entries by ID, a mapped account, follow status, and the
 * tasks and appointments changed since the last sync. Single-record lookups open a short-lived
 * TorleviaStorageEm context with tracking and deferred loading turned off, so the entities they
 * return are plain snapshots. GetTasks and GetAppoitments first gather the owner's sales units
 * plus their ancestors through GetSalesUnitRecursive, then build raw SQL that
 * RetrieveEntitiesBySQL runs. Commands and contexts created here take their connection from
 * cControler.GetSqlConnectionSafe.
 */
using AlvaFen.Database.EntityModel;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using DbLinq.Data.Linq;
using System.Data.Common;
using System.Data.SQLite;
using AlvaFen.Enums;

namespace AlvaFen.Database.Torlevia
{
    public partial class TorleviaStorage : SQLiteStorage
    {
        /// <summary>
        /// Returns field metadata for the Account, Contact, Lead and Opportunity entities, followed
        /// by thirteen fixed computed fields.
        /// </summary>
        public IEnumerable<DroppableField> GetDroppableFields()
        {
            // Runs one query for the given entity names and maps each row. Names are wrapped in
            // single quotes and comma-joined, so ["Account"] becomes IN ('Account'). The listed
            // types and IDs are left out, and the GROUP BY keeps one row per table, column and
            // type combination.
            Func<List<string>, List<DroppableField>> SqlResultHandling = entities =>
            {
                var sql = String.Format(@"SELECT ID, `ENTITY_NAME`, `TYPE`, `USE_LANG`, `NAME`
									FROM FIELD
									WHERE
									IS_DELETED=0 
									AND ENTITY_NAME IN ({0}) 
									AND TYPE NOT IN ('PRIMARY_KEY_STRING', 'PICTURE', 'ACCOUNT', 'CONTACT', 'CONTACT_ACCOUNT') 
									AND ID NOT IN ('AccountName','AccountPhone1','AccountEmail1','ContactFirstName','ContactLastName','ContactMiddleName','ContactPhone1','ContactEmail1', 'ContactFieldName') 
									GROUP BY TABLE_NAME, COLUMN_NAME, TYPE;", String.Join(", ", entities.Select(x => { return String.Format("'{0}'", x); })));

                using (var cmd = new SQLiteCommand(sql, cControler.GetSqlConnectionSafe))
                using (var reader = cmd.ExecuteReader())
                {
                    var result = new List<DroppableField>();
                    while (reader.Read())
                    {
                        result.Add(new DroppableField()
                        {
                            EntityName = (reader["ENTITY_NAME"] ?? string.Empty).ToString(),
                            ID = (reader["ID"] ?? string.Empty).ToString(),
                            Name = (reader["NAME"] ?? string.Empty).ToString(),
                            Type = (reader["TYPE"] ?? string.Empty).ToString(),
                            UseLang = (reader["USE_LANG"] ?? string.Empty).ToString() == "1"
                        });
                    }
                    return result;
                }
            };

            // Running one query per entity keeps the results ordered Account, Contact, Lead,
            // Opportunity; the combined list is then extended in place.
            var accountFields = SqlResultHandling(new List<string>() { "Account" });
            accountFields.AddRange(SqlResultHandling(new List<string>() { "Contact" }));
            accountFields.AddRange(SqlResultHandling(new List<string>() { "Lead" }));
            accountFields.AddRange(SqlResultHandling(new List<string>() { "Opportunity" }));

            // Computed fields have no Type, and UseLang is always true. Their IDs match their
            // names except STATUS_OPPTY, whose Name is STATUS.
            accountFields.Add(new DroppableField() { ID = "STATUS_LEAD", EntityName = "Lead", UseLang = true, Name = "STATUS_LEAD" });
            accountFields.Add(new DroppableField() { ID = "DAYS_IN_QUEUE", EntityName = "Lead", UseLang = true, Name = "DAYS_IN_QUEUE" });
            accountFields.Add(new DroppableField() { ID = "WEIGHTED_VALUE", EntityName = "Opportunity", UseLang = true, Name = "WEIGHTED_VALUE" });
            accountFields.Add(new DroppableField() { ID = "RANKED_VALUE", EntityName = "Opportunity", UseLang = true, Name = "RANKED_VALUE" });
            accountFields.Add(new DroppableField() { ID = "STATUS_OPPTY", EntityName = "Opportunity", UseLang = true, Name = "STATUS" });
            accountFields.Add(new DroppableField() { ID = "STAGE_PROBABILITY", EntityName = "Opportunity", UseLang = true, Name = "STAGE_PROBABILITY" });
            accountFields.Add(new DroppableField() { ID = "TARGET_CONTRIBUTION", EntityName = "Opportunity", UseLang = true, Name = "TARGET_CONTRIBUTION" });
            accountFields.Add(new DroppableField() { ID = "ACCOUNT_NAME", EntityName = "Account", UseLang = true, Name = "ACCOUNT_NAME" });
            accountFields.Add(new DroppableField() { ID = "ACCOUNT_PRIMARY_EMAIL", EntityName = "Account", UseLang = true, Name = "ACCOUNT_PRIMARY_EMAIL" });
            accountFields.Add(new DroppableField() { ID = "ACCOUNT_PRIMARY_PHONE", EntityName = "Account", UseLang = true, Name = "ACCOUNT_PRIMARY_PHONE" });
            accountFields.Add(new DroppableField() { ID = "CONTACT_NAME", EntityName = "Contact", UseLang = true, Name = "CONTACT_NAME" });
            accountFields.Add(new DroppableField() { ID = "CONTACT_PRIMARY_EMAIL", EntityName = "Contact", UseLang = true, Name = "CONTACT_PRIMARY_EMAIL" });
            accountFields.Add(new DroppableField() { ID = "CONTACT_PRIMARY_PHONE", EntityName = "Contact", UseLang = true, Name = "CONTACT_PRIMARY_PHONE" });

            return accountFields;
        }

        /// <summary>
        /// Returns the account entry whose Organization equals company, or null unless exactly one
        /// matches. When several match and accountId is not null, the set is narrowed to that ID.
        /// For example, two accounts for the same company with accountId null give null, while a
        /// single match is returned even if its ID differs from accountId.
        /// </summary>
        public UpTimeAddressBook FindMappedAccount(string company, string accountId)
        {
            using (var pm = new TorleviaStorageEm(this.cControler.GetSqlConnectionSafe))
            {
                // Tracking and deferred loading are off because the returned entities outlive the
                // context, which is disposed at the end of the using block, so they must not try
                // to lazy-load.
                pm.ObjectTrackingEnabled = false;
                pm.DeferredLoadingEnabled = false;
                var query = pm.UpTimeAddressBook.Where(x => x.Organization == company && x.Type == (int)TorleviaContactType.Account);

                // Each Count() runs its own query, and the ID filter applies only when the result
                // is ambiguous.
                if (query.Count() > 1 && accountId != null)
                {
                    query = query.Where(x => x.ID == accountId);
                }

                if (query.Count() == 1)
                {
                    return query.First();
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns the appointment with the given ID, or null when none exists. GetTaskById and
        /// GetContactById follow the same pattern for tasks and address-book entries.
        /// </summary>
        public MessageAppointment GetAppointmentById(string Id)
        {
            using (var pm = new TorleviaStorageEm(cControler.GetSqlConnectionSafe))
            {
                pm.ObjectTrackingEnabled = false;
                pm.DeferredLoadingEnabled = false;
                return pm.MessageAppointment.FirstOrDefault(x => x.ID == Id);
            }
        }

        public MessageActivity GetTaskById(string Id)
        {
            using (var pm = new TorleviaStorageEm(cControler.GetSqlConnectionSafe))
            {
                pm.ObjectTrackingEnabled = false;
                pm.DeferredLoadingEnabled = false;
                return pm.MessageActivity.FirstOrDefault(x => x.ID == Id);
            }
        }

        public UpTimeAddressBook GetContactById(string Id)
        {
            using (var pm = new TorleviaStorageEm(cControler.GetSqlConnectionSafe))
            {
                pm.ObjectTrackingEnabled = false;
                pm.DeferredLoadingEnabled = false;
                return pm.UpTimeAddressBook.FirstOrDefault(x => x.ID == Id);
            }
        }

        /// <summary>
        /// Returns tasks visible to currentOwnerId that were modified since lastSyncTime or have a
        /// revision above lastRevision. A task is visible when the owner is its owner, its delegate
        /// or a recipient client, or when one of the owner's sales units or their ancestors is a
        /// recipient sales unit. DISTINCT removes identical rows produced by the recipient joins.
        /// </summary>
        public List<MessageActivity> GetTasks(DateTime lastSyncTime, int lastRevision, int currentOwnerId)
        {
            IEnumerable<UpTimeSalesUnit> salesUnits = GetSalesUnits(currentOwnerId);

            // GetSalesUnitRecursive receives a fresh copy from ToList because it appends to the
            // list it is given.
            string[] senderSalesUnitIds = GetSalesUnitRecursive(salesUnits.ToList()).Select(x => x.ID).ToArray();
            // Quotes are doubled and the IDs joined with ',' so that, inside the '{1}'
            // placeholder, ["A","B"] becomes 'A','B' and a'b becomes 'a''b'.
            string senderSalesIds = String.Join("','", senderSalesUnitIds.Select(x => (x ?? string.Empty).Replace("'", "''")));

            // A status row for this owner with value 2 reports the message as deleted; otherwise
            // MSG.IS_DELETED is used. The sales-unit clause is left out when no unit IDs were
            // found. Change detection takes the later of the message's modification and the
            // owner's status modification, compared as Julian day numbers, so a status change
            // alone makes the message sync again.
            string sql = @"SELECT DISTINCT
                            MSG.ID, MSG.SUBJECT, MSG.OWNER_ID, MSG.DELEGATED_CLIENT_ID, MSG.ACTIVITY_TYPES_ID, MSG.OPPTY_ID, MSG.ADDRESSBOOK_ID 
                            ,MSG.DESCRIPTION, MSG.END_DATE, MSG.STATUS, MSG.COMPLETED_AT, MSG.COMPLETED_BY, MSG.PRIORITY, MSG.REVISION, MSG.CREATED, MSG.MODIFIED, 
                            CASE MESSAGE_STATUS.STATUS WHEN 2 THEN 1 ELSE MSG.IS_DELETED END as IS_DELETED
                        FROM 
                                    MESSAGE_ACTIVITY as MSG

                            LEFT JOIN
                                  RECIPIENT_CLIENT 
                                        ON RECIPIENT_CLIENT.MESSAGE_ID = MSG.ID 

                             LEFT JOIN
                               RECIPIENT_SALES_UNIT 
                                         ON RECIPIENT_SALES_UNIT.MESSAGE_ID = MSG.ID

                            LEFT JOIN 
                                 MESSAGE_STATUS 
                                        ON MESSAGE_STATUS.MESSAGE_ID = MSG.ID and MESSAGE_STATUS.OWNER_ID={0}

                        WHERE 
                                (
                                  MSG.DELEGATED_CLIENT_ID={0} 
                                  OR 
                                   MSG.OWNER_ID ={0} " +
                                 (String.IsNullOrEmpty(senderSalesIds) ?
                                 "" : " OR RECIPIENT_SALES_UNIT.SALES_UNIT_ID in ('{1}') ") + @"
                                  OR 
                                   RECIPIENT_CLIENT.CLIENTS_ID={0}
                               )

                           AND 
                                (
                                    MAX(MSG.MODIFIED,IFNULL(MESSAGE_STATUS.MODIFIED,0)) >= julianday(strftime('%Y-%m-%d %H:%M:%S','{2}'))
                                   OR 
                                   MSG.REVISION > {3}
                               )
                             ";

            // The placeholders are {0} owner ID, {1} quoted sales unit IDs, {2} sync time in the
            // universal sortable "u" format, and {3} revision. When the sales-unit clause is
            // absent, String.Format ignores the unused {1}.
            sql = String.Format(sql, currentOwnerId, senderSalesIds, lastSyncTime.ToString("u"), lastRevision);
            return RetrieveEntitiesBySQL<MessageActivity>(sql, false);
        }

        /// <summary>
        /// True when any status row for the mapping's Torlevia entity has the NotFollow status,
        /// regardless of which owner the row belongs to.
        /// </summary>
        public bool IsNotFollowing(Mappings item)
        {
            using (var pm = new TorleviaStorageEm(this.cControler.GetSqlConnectionSafe))
            {
                pm.DeferredLoadingEnabled = false;
                pm.ObjectTrackingEnabled = false;
                return pm.MessageStatus.Any(x => x.MessageID == item.TorleviaEntityID && x.Status == (int)TorleviaActivityStatusType.NotFollow);
            }
        }

        #region  SalesUnit
        /// <summary>
        /// The same list is passed as both arguments, so the starting units are excluded from the
        /// first parent lookup. Because it is one list object, units appended to it at that level
        /// also join the omit set.
        /// </summary>
        public List<UpTimeSalesUnit> GetSalesUnitRecursive(List<UpTimeSalesUnit> salesUnits)
        {
            return GetSalesUnitRecursive(salesUnits, salesUnits);
        }


        /// <summary>
        /// Climbs the hierarchy one level per call. It loads the units whose ID is a ParentID of
        /// the current level, minus those in omitSalesUnits, appends them and recurses on them
        /// until a level yields nothing. For example, with unit C whose parent is B and B whose
        /// parent is A, the first call finds B, the next finds A, and the next finds no new parent
        /// and stops. Empty input returns an empty list at once.
        /// </summary>
        public List<UpTimeSalesUnit> GetSalesUnitRecursive(List<UpTimeSalesUnit> salesUnits, List<UpTimeSalesUnit> omitSalesUnits)
        {
            if (salesUnits.Count == 0)
            {
                return new List<UpTimeSalesUnit>();
            }
            string[] parents = salesUnits.Select(x => x.ParentID).Distinct().ToArray();
            // A null ParentID becomes '' in the IN list.
            string parentSalesIds = String.Join("','", parents.Select(x => (x ?? string.Empty).Replace("'", "''")));
            String sql = String.Format(@"SELECT UPTIME_SALES_UNIT.* from  UPTIME_SALES_UNIT where ID in ('{0}')", parentSalesIds);
            // Excluding the units already gathered stops the recursion from revisiting a unit, so
            // it ends even if the parent links form a cycle.
            if (omitSalesUnits.Count > 0)
            {
                parents = omitSalesUnits.Select(x => x.ID).Distinct().ToArray();
                parentSalesIds = String.Join("','", parents.Select(x => (x ?? string.Empty).Replace("'", "''")));
                sql += String.Format(" and ID not in ('{0}')", parentSalesIds);
            }

            List<UpTimeSalesUnit> newunits = RetrieveEntitiesBySQL<UpTimeSalesUnit>(sql, false);
            if (newunits.Count() > 0)
            {
                salesUnits.AddRange(newunits);
                // Passes the omit list joined with the grown salesUnits, so every unit gathered so far is
                // excluded from higher levels.
                salesUnits.AddRange(GetSalesUnitRecursive(newunits, omitSalesUnits.Union(salesUnits).ToList()));
            }
            // The result is a copy holding the starting units followed by the ancestors found.
            return salesUnits.ToList();
        }

        #endregion

        /// <summary>
        /// Applies the same visibility, deletion and change rules as GetTasks to appointments.
        /// Appointments also return START_DATE and LOCATION, but not the status, completion or
        /// priority columns.
        /// </summary>
        public List<MessageAppointment> GetAppoitments(DateTime lastSyncTime, int lastRevision, int currentOwnerId)
        {
            IEnumerable<UpTimeSalesUnit> salesUnits = GetSalesUnits(currentOwnerId);
            string[] senderSalesUnitIds = GetSalesUnitRecursive(salesUnits.ToList()).Select(x => x.ID).ToArray();
            string senderSalesIds = String.Join("','", senderSalesUnitIds.Select(x => (x ?? string.Empty).Replace("'", "''")));
            string sql = @"SELECT DISTINCT 
                            MSG.ID, MSG.SUBJECT, MSG.OWNER_ID, MSG.DELEGATED_CLIENT_ID, MSG.ACTIVITY_TYPES_ID, MSG.OPPTY_ID, MSG.ADDRESSBOOK_ID 
                            ,MSG.DESCRIPTION, MSG.START_DATE, MSG.END_DATE, MSG.LOCATION, MSG.REVISION, MSG. CREATED, MSG.MODIFIED, 
                            CASE MESSAGE_STATUS.STATUS WHEN 2 THEN 1 ELSE MSG.IS_DELETED END as IS_DELETED
                        FROM 
                                    MESSAGE_APPOINTMENT as MSG
                            LEFT JOIN
                                  RECIPIENT_CLIENT 
                                        ON RECIPIENT_CLIENT.MESSAGE_ID = MSG.ID 

                             LEFT JOIN
                               RECIPIENT_SALES_UNIT 
                                         ON RECIPIENT_SALES_UNIT.MESSAGE_ID = MSG.ID

                            LEFT JOIN 
                                 MESSAGE_STATUS 
                                        ON MESSAGE_STATUS.MESSAGE_ID = MSG.ID and MESSAGE_STATUS.OWNER_ID={0}

                        WHERE 
                                (
                                    MSG.DELEGATED_CLIENT_ID={0}
                                    OR 
                                    MSG.OWNER_ID ={0} " +
                                (String.IsNullOrEmpty(senderSalesIds) ?
                                "" :
                                " OR RECIPIENT_SALES_UNIT.SALES_UNIT_ID in ('{1}') ")
                                    + @"                                   
                                   OR 
                                    RECIPIENT_CLIENT.CLIENTS_ID={0}
                                )

                            AND 
                                 (
                                    MAX(MSG.MODIFIED,IFNULL(MESSAGE_STATUS.MODIFIED,0)) >= julianday(strftime('%Y-%m-%d %H:%M:%S','{2}'))
                                    OR 
                                    MSG.REVISION > {3}
                                )
                             ";

            // The placeholders follow the same order as in GetTasks.
            sql = String.Format(sql, currentOwnerId, senderSalesIds, lastSyncTime.ToString("u"), lastRevision);
            return RetrieveEntitiesBySQL<MessageAppointment>(sql, false);
        }
    }
}
