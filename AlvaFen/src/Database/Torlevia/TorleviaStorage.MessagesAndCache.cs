/*
 * Serves reminders, appointment attendee names, cache rows and extended records from the SQLite
 * store. Reads use two styles. Some methods use LINQ over a TorleviaStorageEm context that is
 * created and disposed per call, with tracking and deferred loading turned off. The others run raw
 * SQLiteCommand queries on the connection from cControler.GetSqlConnectionSafe. The attendee and
 * organizer queries build each display name as first name, middle name only when non-empty, then
 * last name, and the list queries join names with "; ". The methods keep no state of their own
 * between calls, so they can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using DbLinq.Data.Linq;
using NLog;
using AlvaFen.Database.EntityModel;
using AlvaFen.Entities;
using Reminder = AlvaFen.Database.EntityModel.Reminder;

namespace AlvaFen.Database.Torlevia
{
    public partial class TorleviaStorage : SQLiteStorage
    {
        #region Messages helper
        /// <summary>
        /// Appointment id wins: the activity id is consulted only when the appointment id is null
        /// or empty, and null is returned when both are empty or nothing matches. Unlike
        /// ReminderExist, deleted rows and any status are returned.
        /// </summary>
        public Reminder GetReminder(string appoitmentID, string activityID, int ownerID)
        {
            Reminder reminder = null;
            using (var db = new TorleviaStorageEm(cControler.GetSqlConnectionSafe))
            {
                // Settings for a read-only context, so the entity returned after disposal is a
                // detached snapshot and no related rows are loaded on access.
                db.ObjectTrackingEnabled = false;
                db.DeferredLoadingEnabled = false;

                if (!string.IsNullOrEmpty(appoitmentID))
                {
                    reminder =
                        db.Reminder.Where(
                            x => (x.MessageAppointmentID == appoitmentID) && (x.OwnerID == ownerID))
                            .FirstOrDefault();
                }
                else if (!string.IsNullOrEmpty(activityID))
                {
                    reminder =
                        db.Reminder.Where(
                            x => (x.MessageActivityID == activityID) && (x.OwnerID == ownerID))
                            .FirstOrDefault();
                }
            }

            return reminder;
        }
        /// <summary>
        /// Accepted means a response row with TYPE 1, sorted by name. Example: "Ann", "", "Lee" and
        /// "Bo", "K", "Ray" give "Ann Lee; Bo K Ray". group_concat over zero rows still returns one
        /// NULL row, so ExecuteScalar yields DBNull and ToString gives an empty string.
        /// </summary>
        public string GetAcceptedAttendes(string messageAppotimentID)
        {
            var cmdValidateUserIDPassword = new SQLiteCommand(
              @"select group_concat(name,'; ')  FROM  (SELECT FIRSTNAME ||' ' || (CASE IFNULL(MIDDLENAME,'') WHEN '' THEN '' ELSE MIDDLENAME ||' ' END ) || LASTNAME as name from UPTIME_CLIENTS as T1 JOIN RECIPIENTS_RESPONSES as T2 on T2.UPTIME_CLIENT_ID = T1.ID WHERE  T2.TYPE=1 and T2.MESSAGE_APPOINTMENT_ID = @messageID ORDER BY (name) );",
              cControler.GetSqlConnectionSafe);

            cmdValidateUserIDPassword.Parameters.Add("@messageID", System.Data.DbType.String).Value = messageAppotimentID;
            var obj = cmdValidateUserIDPassword.ExecuteScalar();

            return obj.ToString();
        }
        /// <summary>
        /// Organizer is the client whose ID equals the appointment's OWNER_ID.
        /// </summary>
        public string GetOrganizerName(string messageAppotimentID)
        {
            var cmdValidateUserIDPassword = new SQLiteCommand(
              @"SELECT FIRSTNAME ||' ' || (CASE IFNULL(MIDDLENAME,'') WHEN '' THEN '' ELSE MIDDLENAME ||' ' END ) || LASTNAME as name from UPTIME_CLIENTS as T1 JOIN MESSAGE_APPOINTMENT as T2 on T2.OWNER_ID = T1.ID WHERE T2.ID = @messageID LIMIT 1 ",
              cControler.GetSqlConnectionSafe);

            cmdValidateUserIDPassword.Parameters.Add("@messageID", System.Data.DbType.String).Value = messageAppotimentID;
            var obj = cmdValidateUserIDPassword.ExecuteScalar();

            // This query returns no row at all when nothing matches, so ExecuteScalar gives null
            // here, unlike the aggregate queries; the check turns that into an empty string.
            if (obj == null) return string.Empty;
            return obj.ToString();
        }

        /// <summary>
        /// Same shape as GetAcceptedAttendes, but response TYPE 2 marks rejection.
        /// </summary>
        public string GetRejectedAttendes(string messageAppotimentID)
        {
            var cmdValidateUserIDPassword = new SQLiteCommand(
              @"select group_concat(name,'; ')  FROM  (SELECT FIRSTNAME ||' ' || (CASE IFNULL(MIDDLENAME,'') WHEN '' THEN '' ELSE MIDDLENAME ||' ' END ) || LASTNAME as name from UPTIME_CLIENTS as T1 JOIN RECIPIENTS_RESPONSES as T2 on T2.UPTIME_CLIENT_ID = T1.ID WHERE  T2.TYPE=2 and T2.MESSAGE_APPOINTMENT_ID = @messageID ORDER BY (name) );",
              cControler.GetSqlConnectionSafe);

            cmdValidateUserIDPassword.Parameters.Add("@messageID", System.Data.DbType.String).Value = messageAppotimentID;
            var obj = cmdValidateUserIDPassword.ExecuteScalar();

            return obj.ToString();
        }

        public string GetTentativeAttendes(string messageAppotimentID)
        {
            // Attendees counted as tentative are recipients of the message with no row in
            // RECIPIENTS_RESPONSES for this message. The LEFT JOIN matches responses by both
            // UPTIME_CLIENT_ID and the message id.
            var cmdValidateUserIDPassword = new SQLiteCommand(
              @"select group_concat(name,'; '  )  FROM  ( SELECT FIRSTNAME ||' ' || (CASE IFNULL(MIDDLENAME,'') WHEN '' THEN '' ELSE MIDDLENAME ||' ' END ) || LASTNAME as name from UPTIME_CLIENTS as T1 JOIN RECIPIENT_CLIENT as T3 on T3.CLIENTS_ID = T1.ID LEFT JOIN RECIPIENTS_RESPONSES as T2 on T2.UPTIME_CLIENT_ID = T1.ID AND T2.MESSAGE_APPOINTMENT_ID = @messageID WHERE T2.ID IS NULL AND T3.MESSAGE_ID = @messageID ORDER BY (name) )",
              cControler.GetSqlConnectionSafe);

            // @messageID appears twice in the query, in the LEFT JOIN condition and in the WHERE;
            // this one parameter binds both.
            cmdValidateUserIDPassword.Parameters.Add("@messageID", System.Data.DbType.String).Value = messageAppotimentID;
            var obj = cmdValidateUserIDPassword.ExecuteScalar();

            return obj.ToString();
        }

        #endregion

        /// <summary>
        /// Only live reminders count, meaning IsDeleted is 0 and Status is not 2. The activity id
        /// is checked first, which is the reverse of GetReminder's priority. Select(x =&gt;
        /// true).FirstOrDefault() turns "no row" into false.
        /// </summary>
        public bool ReminderExist(string messageActivityID, string messageAppoitmentId, int currentOwnerID, AlvaFen.Entities.Reminder reminder)
        {
            bool retVal = false;
            using (var db = new TorleviaStorageEm(cControler.GetSqlConnectionSafe))
            {
                db.ObjectTrackingEnabled = false;
                db.DeferredLoadingEnabled = false;

                if (!string.IsNullOrEmpty(messageActivityID))
                {
                    retVal =
                        db.Reminder.Where(
                            x => (x.MessageActivityID == messageActivityID) && (x.OwnerID == currentOwnerID) &&
                                 (x.IsDeleted == 0) && (x.Status != 2))
                            .Select(x => true)
                            .FirstOrDefault();
                }
                else if (!string.IsNullOrEmpty(messageAppoitmentId))
                {
                    retVal =
                        db.Reminder.Where(
                            x =>
                            (x.MessageAppointmentID == messageAppoitmentId) && (x.OwnerID == currentOwnerID) &&
                            (x.IsDeleted == 0) && (x.Status != 2))
                           .Select(x => true)
                           .FirstOrDefault();
                }
            }

            return retVal;
        }

        public List<TorleViacAche> getOpportunitiesCacheContent(string ownerID, string opptyID = null)
        {
            // OPPORTUNITY_STATE is 2 when the stage has the highest STAGE_ORDER in UPTIME_STAGE,
            // otherwise 1 if archived, otherwise 0. With stage orders 1 to 5, an archived
            // opportunity at order 5 is 2, and one at order 3 is 1. OWNER_ID is kept only when it
            // equals the ce_client_id setting, and ROLE comes from that client's sales-team row.
            string query = @"SELECT * FROM(SELECT CASE WHEN ST.STAGE_ORDER=(SELECT max(STAGE_ORDER) FROM UPTIME_STAGE ) THEN 2
        ELSE (
                CASE IS_ARCHIVE WHEN 1 THEN 1 ELSE 0 END
             ) END AS OPPORTUNITY_STATE,
    CASE WHEN OP.OWNER_ID = (SELECT IFNULL(VALUE,0) from UPTIME_SETTINGS where NAME = ""ce_client_id"") THEN OP.OWNER_ID ELSE null END AS OWNER_ID,
    OP.ID as OPPORTUNITY_ID, OP.OPPORTUNITY_NAME, OP.OPPORTUNITY_DESCRIPTION, OP.OPPORTUNITY_VALUE,
    OP.OPPORTUNITY_VALUE_FOREGIN, OP.CLOSING_DATE, OP.LOST_OR_FINISHED_DATE, OP.IS_ARCHIVE, OP.IS_DELETED,
    OP.RANKING, OP.QUICK_FIRST_NAME, OP.QUICK_LAST_NAME, OP.QUICK_PHONE, OP.QUICK_EMAIL,
    OP.QUICK_ACCOUNT_NAME, OP.CURRENCY_ID, OP.CUSTOMER_ACCOUNT, OP.KEYCUSTOMER_CONTACT,  CU.CODE, CU.SYMBOL,
    SU.ID as SALES_UNIT_ID, SU.SALES_UNIT_NAME, ST.ID as STAGE_ID, ST.ID as STAGE, ST.STAGE_NAME, ST.STAGE_ORDER,
    ST.STAGE_PERCENT, UST.ROLE FROM UPTIME_OPPTY as OP LEFT JOIN UPTIME_CURRENCY as CU on CU.ID = OP.CURRENCY_ID
    LEFT JOIN UPTIME_SALES_UNIT as SU on SU.ID = OP.SALES_UNIT_ID LEFT JOIN UPTIME_STAGE as ST on ST.ID = OP.STAGE
    LEFT JOIN UPTIME_SALES_TEAM as UST on UST.OPID = OP.ID and (UST.CLIENT_ID =
    (SELECT IFNULL(VALUE,0) from UPTIME_SETTINGS where NAME = ""ce_client_id"")) WHERE OP.IS_DELETED = 0)";
            // Keeps only non-deleted opportunities that the configured client owns or holds a
            // sales-team role on.
            query += " WHERE (ROLE not null or OWNER_ID not null)";

            if (opptyID != null)
            {
                // The id goes into the SQL text as a double-quoted literal with inner quotes
                // doubled, e.g. a"b becomes "a""b".
                query += string.Format(" AND OPPORTUNITY_ID = \"{0}\"", opptyID.Replace("\"", "\"\""));
            }

            List<TorleViacAche> objects = RetrieveEntitiesBySQL<TorleViacAche>(query, true);
            // Convert.ToInt32 maps a null ownerID to 0 and throws on non-numeric text. When the
            // result is 0, every row's Symbol is replaced by the base currency's symbol, if one
            // exists.
            if (Convert.ToInt32(ownerID) == 0)
            {
                UpTimeCurrency _curr = GetBaseCurrency();
                if (_curr != null)
                {
                    // Each item is written once by a single worker, so the parallel pass shares no
                    // mutable state beyond the captured symbol.
                    objects.AsParallel().ForAll(item => { item.Symbol = _curr.Symbol; });
                }

            }
            return objects;
        }

        public List<TorleViacAche> getStagesCacheContent()
        {
            // The table's ROWID becomes ID, while the stage's own ID column fills both STAGE_ID
            // and STAGE.
            string query = @"SELECT  ST.ROWID as ID,
	ST.ID as STAGE_ID, ST.ID as STAGE, ST.STAGE_NAME,
	ST.STAGE_ORDER, ST.STAGE_PERCENT FROM UPTIME_STAGE as ST";
            List<TorleViacAche> objects = RetrieveEntitiesBySQL<TorleViacAche>(query, true);
            return objects;
        }

        public List<TorleViacAche> getAddressbookCacheContent()
        {
            // As with stages, ROWID becomes ID and the record's own ID is exposed as
            // ADDRESSBOOK_ID.
            string query = @"SELECT  AB.ROWID as ID,
	AB.ID as ADDRESSBOOK_ID, AB.SALUTATION, AB.FIRST_NAME, AB.SURNAME,
	AB.MIDDLE_NAME, AB.TITLE, AB.ORGANIZATION, AB.CITY, AB.ADDRESS,
	AB.COUNTRY, AB.STATE_PROVINCE, AB.GENDER, AB.ZIP_CODE, AB.HOME_PAGE,
	AB.COMMENTS, AB.PHONE1, AB.EMAIL1, AB.TYPE
    FROM UPTIME_ADDRESSBOOK as AB;";
            return RetrieveEntitiesBySQL<TorleViacAche>(query, true);

        }

        /// <summary>
        /// Returns the first joined row as a dictionary, or null when no row matches; the loop body
        /// returns on its first pass. Each column name is prefixed with "Opportunity." unless STAGE
        /// is "0", which gives "Lead.", e.g. STAGE 3 yields "Opportunity.OPPORTUNITY_NAME".
        /// </summary>
        public Dictionary<string, object> getOpportunityExtended(string id)
        {
            string query = "SELECT * FROM UPTIME_OPPTY JOIN OPPTY_EX ON OPPTY_EX.ID=UPTIME_OPPTY.ID WHERE UPTIME_OPPTY.ID=@id;";
            var command = new SQLiteCommand(query, cControler.GetSqlConnectionSafe);
            command.Parameters.Add("@id", System.Data.DbType.String).Value = id;
            using (SQLiteDataReader sqReader = command.ExecuteReader())
            {
                while (sqReader.Read())
                {
                    // Distinct keeps ToDictionary from throwing on a repeated column name, such as
                    // ID from both tables; a lookup by that name reads the first matching column.
                    IEnumerable<string> _keys = sqReader.GetValues().AllKeys.Distinct();
                    return _keys.ToDictionary(x => ((sqReader["STAGE"].ToString() != "0") ? "Opportunity." : "Lead.") + x, x => sqReader[x]);
                }
            }
            return null;
        }
        /// <summary>
        /// Same pattern as getOpportunityExtended; TYPE "1" prefixes keys with "Account.", and any
        /// other value uses "Contact.".
        /// </summary>
        public Dictionary<string, object> getAddressbookExtended(string id)
        {
            string query = "SELECT * FROM UPTIME_ADDRESSBOOK JOIN ADDRESSBOOK_EX ON ADDRESSBOOK_EX.ID=UPTIME_ADDRESSBOOK.ID WHERE UPTIME_ADDRESSBOOK.ID=@id;";
            var command = new SQLiteCommand(query, cControler.GetSqlConnectionSafe);
            command.Parameters.Add("@id", System.Data.DbType.String).Value = id;
            using (SQLiteDataReader sqReader = command.ExecuteReader())
            {
                while (sqReader.Read())
                {
                    IEnumerable<string> _keys = sqReader.GetValues().AllKeys.Distinct();
                    return _keys.ToDictionary(x => ((sqReader["TYPE"].ToString() == "1") ? "Account." : "Contact.") + x, x => sqReader[x]);
                }
            }
            return null;
        }

        /// <summary>
        /// Returns a detached appointment, or null when the id matches nothing.
        /// </summary>
        public MessageAppointment GetMessageAppointment(string entityID)
        {
            MessageAppointment retVal;
            using (var db = new TorleviaStorageEm(cControler.GetSqlConnectionSafe))
            {
                db.ObjectTrackingEnabled = false;
                db.DeferredLoadingEnabled = false;

                retVal = db.MessageAppointment.Where(x => x.ID == entityID).FirstOrDefault();
            }

            return retVal;
        }

        /// <summary>
        /// Same as GetMessageAppointment, but for activities.
        /// </summary>
        public MessageActivity GetMessageActivity(string entityID)
        {
            MessageActivity retVal;
            using (var db = new TorleviaStorageEm(cControler.GetSqlConnectionSafe))
            {
                db.ObjectTrackingEnabled = false;
                db.DeferredLoadingEnabled = false;

                retVal = db.MessageActivity.Where(x => x.ID == entityID).FirstOrDefault();
            }

            return retVal;
        }
    }
}
