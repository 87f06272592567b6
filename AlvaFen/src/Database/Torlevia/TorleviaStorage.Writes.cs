/*
 * Upserts appointments, tasks, reminders, opportunities and documents into the local SQLite store.
 * Appointments and tasks go through raw SQL: a count query, an UPDATE and an INSERT are handed to
 * sqlAutoSetWrapper. The other entities use a TorleviaStorageEm context: look the row up by ID,
 * insert it if absent, otherwise copy fields onto the loaded row, then submit. Every public setter
 * reports success by returning the entity ID, or true, and failure by returning an empty string,
 * or false, after the collaboration submit.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Linq.Expressions;
using DbLinq.Data.Linq;
using AlvaFen.Database.EntityModel;

namespace AlvaFen.Database.Torlevia
{
    public partial class TorleviaStorage : SQLiteStorage
    {
        /// <summary>
        /// Returns entityID when both the SQL write and the collaboration submit succeed, and an
        /// empty string otherwise. The caller's appointment object is changed in place: its ID,
        /// Modified, Revision, activity type and deleted flag are overwritten before any SQL runs.
        /// </summary>
        public string SetAppointment(MessageAppointment appointment,string entityID,DateTime outlookModTime)
        {
            // The ID comes from the caller, not from the appointment, so the UPDATE's WHERE clause
            // and the @ID parameter always name the same row.
            appointment.ID = entityID;
            appointment.Modified = outlookModTime;
            // Revision is reset to null for every write, so @REVISION is always bound to null.
            appointment.Revision = null;
            appointment.ActivityTypesID = null;
            appointment.ActivityTypesID = "DV-ACTIVITY-2";
            // Writing through this method always leaves the row undeleted, even if it was
            // soft-deleted before.
            appointment.IsDeleted = 0;
            // The numbered order matters: index 0 is the existence check, 1 the update and 2 the
            // insert, and all three are passed by position below. Slots 0 and 1 take the ID
            // through string.Format, while slot 2 uses only bound parameters.
            var sqlc = new List<string>
                               {
                                   //0
                                   "SELECT count(1) FROM MESSAGE_APPOINTMENT WHERE ID = '{0}';",
                                   //1
                                   @"UPDATE MESSAGE_APPOINTMENT SET ID = @ID, SUBJECT= @SUBJECT, OWNER_ID= @OWNER_ID, DELEGATED_CLIENT_ID= @DELEGATED_CLIENT_ID, ACTIVITY_TYPES_ID= @ACTIVITY_TYPES_ID, OPPTY_ID= @OPPTY_ID, ADDRESSBOOK_ID= @ADDRESSBOOK_ID, DESCRIPTION= @DESCRIPTION, START_DATE= @START_DATE, END_DATE= @END_DATE, LOCATION= @LOCATION, REVISION= @REVISION, IS_DELETED= @IS_DELETED, MODIFIED= @MODIFIED WHERE ID = '{0}';",
                                   //2
                                   @"INSERT INTO MESSAGE_APPOINTMENT ( ID, SUBJECT, OWNER_ID, DELEGATED_CLIENT_ID, ACTIVITY_TYPES_ID, OPPTY_ID, ADDRESSBOOK_ID, DESCRIPTION, START_DATE, END_DATE, LOCATION, REVISION, IS_DELETED, CREATED, MODIFIED) VALUES ( @ID, @SUBJECT, @OWNER_ID, @DELEGATED_CLIENT_ID, @ACTIVITY_TYPES_ID, @OPPTY_ID, @ADDRESSBOOK_ID, @DESCRIPTION, @START_DATE, @END_DATE, @LOCATION, @REVISION, @IS_DELETED, @CREATED, @MODIFIED);"
                               };

            // One list serves both the UPDATE and the INSERT. The UPDATE text has no @CREATED
            // placeholder, so the extra parameter only takes effect on insert, and an existing row
            // keeps its creation date.
            var paramsForEdit = new List<SQLiteParameter>
                                    {
                                        new SQLiteParameter("@ID", System.Data.DbType.String) {Value = appointment.ID},
                                        new SQLiteParameter("@SUBJECT", System.Data.DbType.String) {Value = appointment.Subject},
                                       new SQLiteParameter("@OWNER_ID", System.Data.DbType.Int32) {Value = appointment.OwnerID},
                                       new SQLiteParameter("@DELEGATED_CLIENT_ID", System.Data.DbType.Int32) {Value = appointment.DelegatedClientID},
                                       new SQLiteParameter("@ACTIVITY_TYPES_ID", System.Data.DbType.String) {Value = appointment.ActivityTypesID},
                                       new SQLiteParameter("@OPPTY_ID", System.Data.DbType.String) {Value = appointment.OpPtYID},
                                       new SQLiteParameter("@ADDRESSBOOK_ID", System.Data.DbType.String) {Value = appointment.AddressBookID},
                                       new SQLiteParameter("@DESCRIPTION", System.Data.DbType.String) {Value = appointment.Description},
                                       new SQLiteParameter("@START_DATE", System.Data.DbType.DateTime) {Value = appointment.StartDate},
                                       new SQLiteParameter("@END_DATE", System.Data.DbType.DateTime) {Value = appointment.EndDate},
                                       new SQLiteParameter("@LOCATION", System.Data.DbType.String) {Value = appointment.Location},
                                       new SQLiteParameter("@REVISION", System.Data.DbType.Int32) {Value = appointment.Revision},
                                       new SQLiteParameter("@IS_DELETED", System.Data.DbType.Int32) {Value = appointment.IsDeleted},
                                       new SQLiteParameter("@CREATED", System.Data.DbType.DateTime) {Value = appointment.Created},
                                       new SQLiteParameter("@MODIFIED", System.Data.DbType.DateTime) {Value = appointment.Modified}
                                   };

            // Single quotes are doubled because the ID is spliced into the quoted literal of the
            // SELECT and UPDATE text. For example, O'Neil becomes O''Neil. A null ID becomes an
            // empty string, so it matches only a row whose ID is empty.
            var safeID = (entityID ?? string.Empty).Replace("'", "''");
            // The fourth argument is null and the same parameter list is given for both the update
            // and the insert.
            if (sqlAutoSetWrapper(string.Format(sqlc[0], safeID), string.Format(sqlc[1], safeID),
                                  sqlc[2], null, paramsForEdit, paramsForEdit))
            {
                // The collaboration submit runs only after the wrapper reports success. Either
                // step failing yields an empty string.
                return SubmitChangesWithCollaborationP(entityID, "MESSAGE_APPOINTMENT")?entityID:string.Empty;
            }

            return string.Empty;
        }

        /// <summary>
        /// Mirrors SetAppointment for the MESSAGE_ACTIVITY table, with task-specific columns
        /// (STATUS, COMPLETED_AT, COMPLETED_BY, PRIORITY) and no start date or location. It
        /// likewise mutates the passed task and returns entityID or an empty string.
        /// </summary>
        public string SetTask(MessageActivity task, string entityID,DateTime outlookModTime )
        {
            task.ID = entityID;
            task.Modified = outlookModTime;
            task.Revision = null;
            task.ActivityTypesID = null;
            task.ActivityTypesID = "DV-ACTIVITY-1";
            task.IsDeleted = 0;
            // Same positional layout as in SetAppointment: 0 counts, 1 updates and 2 inserts.
            var sqlc = new List<string>
                               {
                                   //0
                                   "SELECT count(1) FROM MESSAGE_ACTIVITY WHERE ID = '{0}';",
                                   //1
                                   @"UPDATE MESSAGE_ACTIVITY SET ID= @ID, SUBJECT= @SUBJECT, OWNER_ID= @OWNER_ID, DELEGATED_CLIENT_ID= @DELEGATED_CLIENT_ID, ACTIVITY_TYPES_ID= @ACTIVITY_TYPES_ID, OPPTY_ID= @OPPTY_ID, ADDRESSBOOK_ID= @ADDRESSBOOK_ID, DESCRIPTION= @DESCRIPTION, END_DATE= @END_DATE, STATUS= @STATUS, COMPLETED_AT= @COMPLETED_AT, COMPLETED_BY= @COMPLETED_BY, PRIORITY= @PRIORITY, REVISION= @REVISION, IS_DELETED = @IS_DELETED, MODIFIED= @MODIFIED WHERE ID = '{0}';",
                                   //2
                                   @"INSERT INTO MESSAGE_ACTIVITY ( ID, SUBJECT, OWNER_ID, DELEGATED_CLIENT_ID, ACTIVITY_TYPES_ID, OPPTY_ID, ADDRESSBOOK_ID, DESCRIPTION, END_DATE, STATUS, COMPLETED_AT, COMPLETED_BY, PRIORITY, REVISION, IS_DELETED, CREATED, MODIFIED) VALUES ( @ID, @SUBJECT, @OWNER_ID, @DELEGATED_CLIENT_ID, @ACTIVITY_TYPES_ID, @OPPTY_ID, @ADDRESSBOOK_ID, @DESCRIPTION, @END_DATE, @STATUS, @COMPLETED_AT, @COMPLETED_BY, @PRIORITY, @REVISION, @IS_DELETED, @CREATED, @MODIFIED);",
                               };

            // Unlike the appointment path, a null Subject is stored as an empty string here. As
            // before, @CREATED appears only in the INSERT text.
            var paramsForEdit = new List<SQLiteParameter>
                                    {
                                        new SQLiteParameter("@ID", System.Data.DbType.String) {Value = task.ID},
                                       new SQLiteParameter("@SUBJECT", System.Data.DbType.String) {Value = task.Subject??""},
                                       new SQLiteParameter("@OWNER_ID", System.Data.DbType.Int32) {Value = task.OwnerID},
                                       new SQLiteParameter("@DELEGATED_CLIENT_ID", System.Data.DbType.Int32) {Value = task.DelegatedClientID},
                                       new SQLiteParameter("@ACTIVITY_TYPES_ID", System.Data.DbType.String) {Value = task.ActivityTypesID},
                                       new SQLiteParameter("@OPPTY_ID", System.Data.DbType.String) {Value = task.OpPtYID},
                                       new SQLiteParameter("@ADDRESSBOOK_ID", System.Data.DbType.String) {Value = task.AddressBookID},
                                       new SQLiteParameter("@DESCRIPTION", System.Data.DbType.String) {Value = task.Description},
                                       new SQLiteParameter("@END_DATE", System.Data.DbType.DateTime) {Value = task.EndDate},
                                       new SQLiteParameter("@STATUS", System.Data.DbType.Int32) {Value = task.Status},
                                       new SQLiteParameter("@COMPLETED_AT", System.Data.DbType.DateTime) {Value = task.CompletedAt},
                                       new SQLiteParameter("@COMPLETED_BY", System.Data.DbType.String) {Value = task.CompletedBy},
                                       new SQLiteParameter("@PRIORITY", System.Data.DbType.Int32) {Value = task.Priority},
                                       new SQLiteParameter("@REVISION", System.Data.DbType.Int32) {Value = task.Revision},
                                       new SQLiteParameter("@IS_DELETED", System.Data.DbType.Int32) {Value = task.IsDeleted},
                                       new SQLiteParameter("@CREATED", System.Data.DbType.DateTime) {Value = task.Created},
                                       new SQLiteParameter("@MODIFIED", System.Data.DbType.DateTime) {Value = task.Modified},
                                   };

            // The quote-doubling here keeps the formatted ID inside its SQL string literal, as in
            // SetAppointment.
            var safeID = (entityID ?? string.Empty).Replace("'", "''");
            if (sqlAutoSetWrapper(string.Format(sqlc[0], safeID), string.Format(sqlc[1], safeID),
                                  sqlc[2], null, paramsForEdit, paramsForEdit))
            {
                return SubmitChangesWithCollaborationP(entityID, "MESSAGE_ACTIVITY")?entityID:string.Empty;
            }

            return string.Empty;
        }

        /// <summary>
        /// With a non-empty entityID, the reminder is written under that ID directly. With an empty
        /// one, an existing reminder for the same owner and linked appointment is reused, or for
        /// the same owner and activity if no appointment is linked. When neither is found a fresh
        /// GUID is used, so repeated calls without an ID update the same row instead of creating
        /// duplicates.
        /// </summary>
        public string SetReminder(Reminder reminder, string entityID, DateTime outlookModTime)
        {
            Reminder linqREminder = null;
            // This context is used only for the lookup. setReminder opens its own context for the
            // write while this one is still open.
            using (var torleviaSm = new TorleviaStorageEm(cControler.GetSqlConnectionSafe))
            {
                if (string.IsNullOrEmpty(entityID))
                {
                    // The appointment link is checked first. A reminder carrying both IDs is
                    // matched only by its appointment.
                    if (reminder.MessageAppointmentID != null)
                        linqREminder = torleviaSm.Reminder.Where(x => x.OwnerID == reminder.OwnerID && x.MessageAppointmentID == reminder.MessageAppointmentID).FirstOrDefault();
                    else if (reminder.MessageActivityID != null)
                        linqREminder = torleviaSm.Reminder.Where(x => x.OwnerID == reminder.OwnerID && x.MessageActivityID == reminder.MessageActivityID).FirstOrDefault();
                    // linqREminder is still null when no match exists, and also when both link IDs
                    // are null. In both cases a new ID is generated.
                    if (linqREminder != null)
                    {
                        return setReminder(reminder, linqREminder.ID, outlookModTime);
                    }
                    else
                    {
                        return setReminder(reminder, LocalContent.GetpGuid().NewGuid(), outlookModTime);
                    }
                }
                return setReminder(reminder, entityID, outlookModTime);
            }
        }

        /// <summary>
        /// Upsert by ID on a context of its own. The incoming reminder's ID is set first, so the
        /// insert path stores it under entityID.
        /// </summary>
        private string setReminder(Reminder reminder, string entityID, DateTime outlookModTime)
        {
            Reminder dbReminder = null;
            using (var torleviaSm = new TorleviaStorageEm(cControler.GetSqlConnectionSafe))
            {
                reminder.ID = entityID;
                dbReminder = torleviaSm.Reminder.Where(x => x.ID == entityID).FirstOrDefault();
                if (dbReminder == null)
                {
                    torleviaSm.Reminder.InsertOnSubmit(reminder);
                }
                else
                {
                    // Only these fields are copied onto an existing row. Its ID and creation data
                    // stay as loaded, and Modified comes from the incoming reminder.
                    dbReminder.EndDate = reminder.EndDate;
                    dbReminder.IsDeleted = reminder.IsDeleted;
                    dbReminder.MessageActivityID = reminder.MessageActivityID;
                    dbReminder.MessageAppointmentID = reminder.MessageAppointmentID;
                    dbReminder.Modified = reminder.Modified;
                    dbReminder.OwnerID = reminder.OwnerID;
                    // Status is forced to 1 only when an existing row is updated. A newly inserted
                    // reminder keeps whatever Status it arrived with.
                    dbReminder.Status = 1;
                }
                // The collaboration submit both persists the context's pending changes and decides
                // the result. entityID is returned on success, an empty string otherwise.
                return SubmitChangesWithCollaboration(entityID, "REMINDER", torleviaSm) ? entityID : string.Empty;
            }
        }

        /// <summary>
        /// Soft-deletes the reminder found by GetReminder for the given appointment or activity and
        /// owner. When no reminder exists there is nothing to delete, and the result is true.
        /// </summary>
        public bool SetReminderToDel(string appoitmentID, string activityID, int ownerID, DateTime outlookModTime)
        {
            var reminder = GetReminder(appoitmentID, activityID, ownerID);
            if (reminder != null)
            {
                reminder.IsDeleted = 1;
                // The reminder's own ID is passed, so SetReminder takes its direct path unless
                // that ID is empty. An empty returned ID is reported as false.
                return string.IsNullOrEmpty(SetReminder(reminder, reminder.ID, outlookModTime)) ? false : true;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Upserts an opportunity by its ID and returns that ID, or an empty string if the
        /// collaboration submit fails.
        /// </summary>
        public string SetOpportunity(UpTimeOpPtY opportunityLead)
        {
            // A missing or empty name is replaced by the localized "EmptyName" text before the
            // lookup. Both the insert and the update paths therefore store a non-empty name.
            opportunityLead.OpportunityName = !string.IsNullOrEmpty(opportunityLead.OpportunityName)
                                                  ? opportunityLead.OpportunityName
                                                  : LocalContent.GetLanguageHelper().GetText("EmptyName");
            using (var torleviaSm = new TorleviaStorageEm(cControler.GetSqlConnectionSafe))
            {
                var opportanityS = (from o in torleviaSm.UpTimeOpPtY
                                    where o.ID == opportunityLead.ID
                                    select o).FirstOrDefault();
                if (opportanityS == null)
                {
                    torleviaSm.UpTimeOpPtY.InsertOnSubmit(opportunityLead);
                }
                else
                {
                    // On update every listed field is overwritten from the incoming object,
                    // including with nulls. ID and any field not listed here keep their stored
                    // values.
                    opportanityS.AccountOverview = opportunityLead.AccountOverview;
                    opportanityS.AccountStrategy = opportunityLead.AccountStrategy;
                    opportanityS.ClosingDate = opportunityLead.ClosingDate;
                    opportanityS.CurrencyExchangeFixed = opportunityLead.CurrencyExchangeFixed;
                    opportanityS.CurrencyID = opportunityLead.CurrencyID;
                    opportanityS.CustomerAccount = opportunityLead.CustomerAccount;
                    opportanityS.HistoryOfRelationship = opportunityLead.HistoryOfRelationship;
                    opportanityS.InDustRYDrivers = opportunityLead.InDustRYDrivers;
                    opportanityS.IsArchive = opportunityLead.IsArchive;
                    opportanityS.IsDeleted = opportunityLead.IsDeleted;
                    opportanityS.KeyCustomerContact = opportunityLead.KeyCustomerContact;
                    opportanityS.LeadImportID = opportunityLead.LeadImportID;
                    opportanityS.LostOrFinishedDate = opportunityLead.LostOrFinishedDate;
                    opportanityS.Modified = opportunityLead.Modified;
                    opportanityS.OpportunityDescription = opportunityLead.OpportunityDescription;
                    opportanityS.OpportunityName = opportunityLead.OpportunityName;
                    opportanityS.OpportunityOwner = opportunityLead.OpportunityOwner;
                    opportanityS.PublishState = opportunityLead.PublishState;
                    opportanityS.QuickAccountName = opportunityLead.QuickAccountName;
                    opportanityS.QuickEmail = opportunityLead.QuickEmail;
                    opportanityS.QuickPhone = opportunityLead.QuickPhone;
                    opportanityS.Ranking = opportunityLead.Ranking;
                    opportanityS.SalesTeam = opportunityLead.SalesTeam;
                    opportanityS.SalesUnitID = opportunityLead.SalesUnitID;
                    opportanityS.Stage = opportunityLead.Stage;
                    // The audit field is cleared on each update rather than copied.
                    opportanityS.OpPtYAudit = "";
                    opportanityS.OpportunityValueForeGIn = opportunityLead.OpportunityValueForeGIn;
                    opportanityS.OwnerID = opportunityLead.OwnerID;
                }
                return SubmitChangesWithCollaboration(opportunityLead.ID, "UPTIME_OPPTY", torleviaSm) ? opportunityLead.ID : string.Empty;
            }
        }

        /// <summary>
        /// SetFile runs first, and because of the short-circuit &amp;&amp; SetDocument runs only if
        /// the file write succeeded. If the document write then fails, this method does not undo
        /// the file write; it returns false.
        /// </summary>
        public bool SetDocumentAndFile(UpTimeDocuments document, UpTimeFiles file, string docuItemID, string fileItemID)
        {
            if (SetFile(file, fileItemID) && SetDocument(document, docuItemID))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Forces the document's ID to docuItemID before the lookup, so the search, the insert and
        /// the submit all use the same key.
        /// </summary>
        private bool SetDocument(UpTimeDocuments document, string docuItemID)
        {
            document.ID = docuItemID;

            using (var torleviaSm = new TorleviaStorageEm(cControler.GetSqlConnectionSafe))
            {
                var dbDoc = (from o in torleviaSm.UpTimeDocuments
                             where o.ID == document.ID
                             select o).FirstOrDefault();
                if (dbDoc == null)
                {
                    torleviaSm.UpTimeDocuments.InsertOnSubmit(document);
                }
                else
                {
                    dbDoc.AddressBookID = document.AddressBookID;
                    // Unlike the opportunity update, Created is also overwritten from the incoming
                    // document.
                    dbDoc.Created = document.Created;
                    dbDoc.FileID = document.FileID;
                    dbDoc.Filename = document.Filename;
                    dbDoc.FileSize = document.FileSize;
                    dbDoc.ID = document.ID;
                    dbDoc.IsDeleted = document.IsDeleted;
                    dbDoc.Link = document.Link;
                    dbDoc.MessageID = document.MessageID;
                    dbDoc.Modified = document.Modified;
                    dbDoc.OpID = document.OpID;
                    dbDoc.Position = document.Position;
                    dbDoc.StageID = document.StageID;
                    dbDoc.Type = document.Type;
                    dbDoc.IsTemplate = document.IsTemplate;
                }
                // Returns the collaboration submit's result directly, with no ID mapping.
                return SubmitChangesWithCollaboration(docuItemID, "UPTIME_DOCUMENTS", torleviaSm);
            }
        }
    }
}
