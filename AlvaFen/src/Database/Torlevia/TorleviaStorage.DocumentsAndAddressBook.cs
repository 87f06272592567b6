/*
 * Reads and writes document, address book and activity records in the SQLite store behind
 * TorleviaStorage. The read methods open a short-lived TorleviaStorageEm context on the
 * controller's connection, with tracking and deferred loading off, and run one query each.
 * SetAddressBook fills fixed fields on the entity, then passes select, update and insert SQL to
 * sqlAutoSetWrapper, which counts matching rows and picks update or insert. It then updates the
 * extended row and marks both tables through SetCollaborationRecord. The assign methods load one
 * appointment or activity, set its opportunity link, and submit it before marking it for
 * collaboration.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Linq;

using System.Linq;
using System.Xml.Serialization;
using System.Data.SQLite;
using AlvaFen.Database.EntityModel;
using System.Linq.Expressions;
using System.Data.Common;
using System.Management;
namespace AlvaFen.Database.Torlevia
{
    public partial class TorleviaStorage : SQLiteStorage
    {
        #region slow ass GetDocumentByFileName
        /// <summary>
        /// Returns the first document whose Filename equals the argument exactly, or null when
        /// there is none; the Select(x =&gt; x) is an identity projection and changes nothing.
        /// </summary>
        public UpTimeDocuments GetDocumentByFileName(string filename)
        {
            using (TorleviaStorageEm platform = new TorleviaStorageEm(cControler.GetSqlConnectionSafe))
            {
                // With tracking off the context only reads, so the returned entity is detached and
                // edits to it are not saved through this context.
                platform.ObjectTrackingEnabled = false;
                // Deferred loading is off, so associated rows are not fetched lazily later, after
                // the context is disposed at the end of the using block.
                platform.DeferredLoadingEnabled = false;
            
            
                return platform.UpTimeDocuments.Where(x => x.Filename == filename).Select(x => x).FirstOrDefault();
            }
        }
        #endregion


        #region slow ass GetDocMaxPositionOffset
        public int GetDocMaxPositionOffset(string stageID, string opID)
        {
            using (TorleviaStorageEm platform = new TorleviaStorageEm(cControler.GetSqlConnectionSafe))
            {
                platform.ObjectTrackingEnabled = false;
                platform.DeferredLoadingEnabled = false;
                // Takes the highest Position among documents with both the given stage and op;
                // FirstOrDefault yields 0 when no document matches.
                int __Position = platform.UpTimeDocuments.Where(x => x.OpID == opID && x.StageID == stageID).OrderByDescending(x => x.Position).Select(x => x.Position).FirstOrDefault();
                // Returns the next free slot: for positions 0, 3 and 7 the result is 8, and with
                // no matching documents it is 1.
                return ++__Position;
            }
        }
        #endregion


        #region dummy insert to stupid SQlite_Transaget
        /// <summary>
        /// Это тупо. Но таблицу UPTIME_SETTINGS. по крайней мере, надо изменить. 
        /// Чтобы заинсерт обновил файл базы данных, после чего ентити можно создавать заново
        /// </summary>
        /// <param name="conControler"></param>
        public static void dummyInsert(TorleviaConnectionControler conControler)
        {
            // The delegate returns an empty string only so it fits the Func<string> that
            // SQLiteStorage.STMultiTryExecQueryMethod takes.
            Func<string> myAction = delegate
            {
                // INSERT OR REPLACE replaces a row that conflicts on a unique key instead of
                // failing, so if NAME is unique, repeat calls rewrite the same row.
                string req = "INSERT OR REPLACE INTO UPTIME_SETTINGS (NAME,VALUE) VALUES ('outlook_dummy_record', NULL)";
                // The command runs on the controller's shared connection, not on a connection of
                // its own.
                var cmd = new System.Data.SQLite.SQLiteCommand(req, conControler.GetSqlConnectionSafe);
                

                cmd.ExecuteNonQuery();
                return "";
            };
            SQLiteStorage.STMultiTryExecQueryMethod(myAction);
        }
        #endregion 

        #region special SubmitChanges functions
        //submit changes and force collaboration in sqlite too
        public bool SubmitChangesWithCollaborationP(string entityID, string tableName)
        {
            // Submits nothing itself; it only writes the collaboration record for the given table
            // and ID, and any exception is logged and turned into false.
            try
            {
                return SetCollaborationRecord(tableName, entityID, false);
            }
            catch (Exception ex) { LocalContent.GetLogger().LogIt(ex, NLog.LogLevel.Error); return false; }
        }
        /// <summary>
        /// This function requires the entitymodel to be constructed to actually submit changes, and later on mark it for collaboration
        /// </summary>
        /// <param name="entityID"></param>
        /// <param name="tableName"></param>
        /// <param name="dataContext"></param>
        /// <returns></returns>
        public bool SubmitChangesWithCollaboration(string entityID, string tableName, TorleviaStorageEm dataContext)
        {
            try
            {
                // Changes are written first so the entity is stored before it is marked; if
                // SubmitChanges throws, no collaboration record is set and false is returned.
                dataContext.SubmitChanges();
                return SetCollaborationRecord(tableName, entityID, false);
            }
            catch (Exception ex) { LocalContent.GetLogger().LogIt(ex, NLog.LogLevel.Error); return false; }
        }

        #endregion

        #region sqlite job wrapper
        /// <summary>
        /// Saves system/activity fields for sqlite
        /// </summary>
        private bool sqlAutoSetWrapper(string selectQuery, string updateQuery, string insertQuery, List<SQLiteParameter> selectParams = null, List<SQLiteParameter> updateParams = null, List<SQLiteParameter> insertParams = null)
        {
            // Starts as true, so the result stays true when the select finds no row and no insert
            // query is given.
            bool ret = true;

            try
            {
                // One command object serves the select and then the update or insert;
                // commandSetAction swaps its text and parameters between them.
                using (var cmd = new SQLiteCommand(cControler.GetSqlConnectionSafe))
                {
                    Action<string, List<SQLiteParameter>> commandSetAction = delegate(string _query, List<SQLiteParameter> _params)
                    {
                        cmd.CommandText = _query;
                        // Clearing is needed because the command is reused, and parameters from
                        // the select would otherwise stay attached to the update or insert.
                        cmd.Parameters.Clear();
                        if (_params != null) { cmd.Parameters.AddRange(_params.ToArray()); }
                    };

                    //select query
                    object scalResult = null;
                    if (!String.IsNullOrEmpty(selectQuery))
                    {
                        // The scalar is compared as text with "1" below, so a count of 0 leads to
                        // the insert branch, and a count of 2 or more also falls to insert rather
                        // than update.
                        commandSetAction(selectQuery, selectParams);

                        //chek if uptime has such record
                        scalResult = cmd.ExecuteScalar();
                    }

                    // do we need an UPDATE scenario?
                    if (!String.IsNullOrEmpty(updateQuery) && scalResult != null && scalResult.ToString() == "1")
                    {
                        //an old bug
                        var _param = updateParams.Where(x => x.ParameterName == "@CREATED").FirstOrDefault();
                        // The address book update SQL has no CREATED or SALES_UNIT_ID
                        // placeholders, so both parameters are dropped; Remove on a null result is
                        // a no-op. The removal changes the caller's list in place.
                        updateParams.Remove(_param);
                        _param = updateParams.Where(x => x.ParameterName == "@SALES_UNIT_ID").FirstOrDefault();
                        updateParams.Remove(_param);

                        //update it
                        commandSetAction(updateQuery, updateParams);
                        // ExecuteNonQuery gives the affected row count, so an update that matches
                        // 0 rows still counts as success.
                        ret = (cmd.ExecuteNonQuery() >= 0);
                    }
                    else // dow we need an INSERT scenario?
                        if (!String.IsNullOrEmpty(insertQuery))
                        {

                            // A failing insert, such as a constraint violation, throws and ends in
                            // the catch below rather than in a false row count.
                            commandSetAction(insertQuery, insertParams);
                            ret = (cmd.ExecuteNonQuery() >= 0);
                        }
                }
            }
            catch (Exception ex)
            {
                // Callers only see false; the exception detail is left in the log.
                LocalContent.GetLogger().LogIt(ex, NLog.LogLevel.Error);
                ret = false;
            }


            // Returns true when no query ran at all; an exception that was caught and logged, or a
            // negative row count, makes it false.
            return ret;
        }
        
        #endregion
        
        /// <summary>
        /// Upserts the address book row and its extended row, returning entityID on success and
        /// String.Empty when the main write or its collaboration mark fails.
        /// </summary>
        public string SetAddressBook(UpTimeAddressBook addressBook, string entityID, AddressBookEntityType addressbookEntityType, int currentOwnerID, DateTime outlookModTime)
        {
            // These assignments change the caller's entity object, which is then the source of
            // every parameter below.
            addressBook.ID = entityID;
            addressBook.AccountTypeID = "DV-1";
            addressBook.OwnerID = currentOwnerID;
            addressBook.Type = (int)addressbookEntityType;
            // DateTime.MinValue stands for "no time given": in that case the entity keeps its own
            // Modified value.
            addressBook.Modified = outlookModTime == DateTime.MinValue ? addressBook.Modified : outlookModTime;
            addressBook.AccountClass = 1;
            addressBook.IsDeleted = 0;
            addressBook.SalesUnitID = "DV-PRIVATE_UNIT";
           
            // ADDRESSBOOK
            string addressbook_selectQuery = "SELECT count(1) FROM UPTIME_ADDRESSBOOK WHERE ID = @ID;";
            string addressbook_updateQuery = "UPDATE UPTIME_ADDRESSBOOK SET ID=@ID, TYPE=@TYPE, OWNER_ID=@OWNER_ID, FIRST_NAME=@FIRST_NAME, SURNAME=@SURNAME, MIDDLE_NAME=@MIDDLE_NAME, TITLE=@TITLE, ORGANIZATION=@ORGANIZATION, COUNTRY=@COUNTRY, STATE_PROVINCE=@STATE_PROVINCE, ADDRESS=@ADDRESS, GENDER=@GENDER, INDUSTRIES_ID=@INDUSTRIES_ID, CITY=@CITY, ZIP_CODE=@ZIP_CODE, HOME_PAGE=@HOME_PAGE, COMMENTS=@COMMENTS, PICTURE=@PICTURE, SALUTATION=@SALUTATION, PUBLISH_STATE=@PUBLISH_STATE, POSITION=@POSITION, COMPANY=@COMPANY, PHONE1=@PHONE1, PHONE2=@PHONE2, PHONE3=@PHONE3, PHONE4=@PHONE4, PHONE5=@PHONE5, EMAIL1=@EMAIL1, EMAIL2=@EMAIL2, EMAIL3=@EMAIL3, EMAIL4=@EMAIL4, EMAIL5=@EMAIL5, ACCOUNT_CLASS=@ACCOUNT_CLASS, ACCOUNT_TYPE_ID=@ACCOUNT_TYPE_ID, ACCOUNT_ID=@ACCOUNT_ID, IS_DELETED=@IS_DELETED, MODIFIED=@MODIFIED WHERE ID = @ID;";
            string addressbook_insertQuery = "INSERT INTO UPTIME_ADDRESSBOOK ( ID, TYPE, OWNER_ID, FIRST_NAME, SURNAME, MIDDLE_NAME, TITLE, ORGANIZATION, COUNTRY, STATE_PROVINCE, ADDRESS, GENDER, INDUSTRIES_ID, CITY, ZIP_CODE, HOME_PAGE, COMMENTS, PICTURE, SALUTATION, PUBLISH_STATE, POSITION, COMPANY, PHONE1, PHONE2, PHONE3, PHONE4, PHONE5, EMAIL1, EMAIL2, EMAIL3, EMAIL4, EMAIL5, ACCOUNT_CLASS, ACCOUNT_TYPE_ID, SALES_UNIT_ID, ACCOUNT_ID, IS_DELETED, CREATED, MODIFIED) VALUES ( @ID, @TYPE, @OWNER_ID, @FIRST_NAME, @SURNAME, @MIDDLE_NAME, @TITLE, @ORGANIZATION, @COUNTRY, @STATE_PROVINCE, @ADDRESS, @GENDER, @INDUSTRIES_ID, @CITY, @ZIP_CODE, @HOME_PAGE, @COMMENTS, @PICTURE, @SALUTATION, @PUBLISH_STATE, @POSITION, @COMPANY, @PHONE1, @PHONE2, @PHONE3, @PHONE4, @PHONE5, @EMAIL1, @EMAIL2, @EMAIL3, @EMAIL4, @EMAIL5, @ACCOUNT_CLASS, @ACCOUNT_TYPE_ID, @SALES_UNIT_ID, @ACCOUNT_ID, @IS_DELETED, @CREATED, @MODIFIED);";

            // The select gets its own list with a separate @ID parameter, so it does not share
            // parameter objects with the update or insert list.
            List<SQLiteParameter> addressbook_selectParams = new List<SQLiteParameter>();
            addressbook_selectParams.Add(new SQLiteParameter("@ID", DbType.String) { Value = entityID });

            // One list feeds both update and insert; on the update path the wrapper removes
            // @CREATED and @SALES_UNIT_ID from it, which is harmless since the insert branch does
            // not run then.
            List<SQLiteParameter> addressbook_params = new List<SQLiteParameter>();
            addressbook_params.Add(new SQLiteParameter("@ID", DbType.String) { Value = addressBook.ID });
            addressbook_params.Add(new SQLiteParameter("@TYPE", DbType.Int32) { Value = addressBook.Type });
            addressbook_params.Add(new SQLiteParameter("@OWNER_ID", DbType.Int32) { Value = addressBook.OwnerID });
            addressbook_params.Add(new SQLiteParameter("@FIRST_NAME", DbType.String) { Value = addressBook.FirstName });
            addressbook_params.Add(new SQLiteParameter("@SURNAME", DbType.String) { Value = addressBook.Surname });
            addressbook_params.Add(new SQLiteParameter("@MIDDLE_NAME", DbType.String) { Value = addressBook.MiddleName });
            addressbook_params.Add(new SQLiteParameter("@TITLE", DbType.String) { Value = addressBook.Title });
            addressbook_params.Add(new SQLiteParameter("@ORGANIZATION", DbType.String) { Value = addressBook.Organization });
            addressbook_params.Add(new SQLiteParameter("@COUNTRY", DbType.String) { Value = addressBook.Country });
            addressbook_params.Add(new SQLiteParameter("@STATE_PROVINCE", DbType.String) { Value = addressBook.StateProvince });
            addressbook_params.Add(new SQLiteParameter("@ADDRESS", DbType.String) { Value = addressBook.Address });
            addressbook_params.Add(new SQLiteParameter("@GENDER", DbType.Int32) { Value = addressBook.Gender });
            addressbook_params.Add(new SQLiteParameter("@INDUSTRIES_ID", DbType.String) { Value = addressBook.InDustRiEsID });
            addressbook_params.Add(new SQLiteParameter("@CITY", DbType.String) { Value = addressBook.City });
            addressbook_params.Add(new SQLiteParameter("@ZIP_CODE", DbType.String) { Value = addressBook.ZipCode });
            addressbook_params.Add(new SQLiteParameter("@HOME_PAGE", DbType.String) { Value = addressBook.Homepage });
            addressbook_params.Add(new SQLiteParameter("@COMMENTS", DbType.String) { Value = addressBook.Comments });
            addressbook_params.Add(new SQLiteParameter("@PICTURE", DbType.Binary) { Value = addressBook.Picture });
            addressbook_params.Add(new SQLiteParameter("@SALUTATION", DbType.String) { Value = addressBook.Salutation });
            addressbook_params.Add(new SQLiteParameter("@PUBLISH_STATE", DbType.Int32) { Value = addressBook.PublishState });
            addressbook_params.Add(new SQLiteParameter("@POSITION", DbType.String) { Value = addressBook.Position });
            addressbook_params.Add(new SQLiteParameter("@COMPANY", DbType.String) { Value = addressBook.Company });
            addressbook_params.Add(new SQLiteParameter("@PHONE1", DbType.String) { Value = addressBook.Phone1 });
            addressbook_params.Add(new SQLiteParameter("@PHONE2", DbType.String) { Value = addressBook.Phone2 });
            addressbook_params.Add(new SQLiteParameter("@PHONE3", DbType.String) { Value = addressBook.Phone3 });
            addressbook_params.Add(new SQLiteParameter("@PHONE4", DbType.String) { Value = addressBook.Phone4 });
            addressbook_params.Add(new SQLiteParameter("@PHONE5", DbType.String) { Value = addressBook.Phone5 });
            addressbook_params.Add(new SQLiteParameter("@EMAIL1", DbType.String) { Value = addressBook.Email1 });
            addressbook_params.Add(new SQLiteParameter("@EMAIL2", DbType.String) { Value = addressBook.Email2 });
            addressbook_params.Add(new SQLiteParameter("@EMAIL3", DbType.String) { Value = addressBook.Email3 });
            addressbook_params.Add(new SQLiteParameter("@EMAIL4", DbType.String) { Value = addressBook.Email4 });
            addressbook_params.Add(new SQLiteParameter("@EMAIL5", DbType.String) { Value = addressBook.Email5 });
            addressbook_params.Add(new SQLiteParameter("@ACCOUNT_CLASS", DbType.Int32) { Value = addressBook.AccountClass });
            addressbook_params.Add(new SQLiteParameter("@ACCOUNT_TYPE_ID", DbType.String) { Value = addressBook.AccountTypeID });
            addressbook_params.Add(new SQLiteParameter("@SALES_UNIT_ID", DbType.String) { Value = addressBook.SalesUnitID });
            addressbook_params.Add(new SQLiteParameter("@ACCOUNT_ID", DbType.String) { Value = addressBook.AccountID });
            addressbook_params.Add(new SQLiteParameter("@IS_DELETED", DbType.Int32) { Value = addressBook.IsDeleted });
            addressbook_params.Add(new SQLiteParameter("@CREATED", DbType.DateTime) { Value = addressBook.Created });
            addressbook_params.Add(new SQLiteParameter("@MODIFIED", DbType.DateTime) { Value = addressBook.Modified });
            
            // Only when this main upsert reports true does the extended row and collaboration
            // marking follow; otherwise the method returns String.Empty.
            if (sqlAutoSetWrapper(
                    addressbook_selectQuery,
                    addressbook_updateQuery,
                    addressbook_insertQuery,
                    addressbook_selectParams,
                    addressbook_params,
                    addressbook_params))
            {

                //ADDRESSBOOK_EX
                string addressbookEX_selectQuery = "SELECT count(1) FROM ADDRESSBOOK_EX WHERE ID = @ID;";
                // No insert query is given for ADDRESSBOOK_EX, so when no row exists nothing is
                // written there, and the wrapper still returns true.
                string addressbookEX_updateQuery = "UPDATE ADDRESSBOOK_EX SET ID=@ID, IS_DELETED=@IS_DELETED, MODIFIED=@MODIFIED WHERE ID = @ID;";

                List<SQLiteParameter> addressbookEX_selectParams = new List<SQLiteParameter>();
                addressbookEX_selectParams.Add(new SQLiteParameter("@ID", DbType.String) { Value = entityID });

                List<SQLiteParameter> addressbookEX_params = new List<SQLiteParameter>();
                addressbookEX_params.Add(new SQLiteParameter("@ID", DbType.String) { Value = addressBook.ID });
                addressbookEX_params.Add(new SQLiteParameter("@IS_DELETED", DbType.Int32) { Value = addressBook.IsDeleted });
                addressbookEX_params.Add(new SQLiteParameter("@MODIFIED", DbType.DateTime) { Value = addressBook.Modified });

                // usually extended addressbook entry is alredy exists, so this function does not seem to have the insert scenario
                sqlAutoSetWrapper(
                           addressbookEX_selectQuery,
                           addressbookEX_updateQuery,
                           null,
                           addressbookEX_selectParams,
                           addressbookEX_params,
                           null);


                
                // The result of marking ADDRESSBOOK_EX is ignored; only the UPTIME_ADDRESSBOOK
                // mark decides whether entityID or String.Empty is returned.
                SubmitChangesWithCollaborationP(entityID, "ADDRESSBOOK_EX");
                if (!SubmitChangesWithCollaborationP(entityID, "UPTIME_ADDRESSBOOK")) { return String.Empty; }

                return entityID;
            }
            else { return String.Empty; }
        }

        #region special functions to assign activity to appointments and tasks
        /// <summary>
        /// Returns false without querying when entityID is null or empty, and false when no
        /// appointment has that ID.
        /// </summary>
        public bool AssignOpportunityToAppointment(string entityID, string oppID)
        {
            // Tracking is left at its default here, unlike the read methods, because the change to
            // the loaded appointment must be written by SubmitChanges.
            using (TorleviaStorageEm platform = new TorleviaStorageEm(cControler.GetSqlConnectionSafe))
            {
                MessageAppointment res = (String.IsNullOrEmpty(entityID) == false) ? platform.MessageAppointment.Where(x => x.ID == entityID).FirstOrDefault() : null;
                if (res != null)
                {
                    res.OpPtYID = oppID;
                    

                    // Passing this same context lets SubmitChangesWithCollaboration write the
                    // changed opportunity link before it marks MESSAGE_APPOINTMENT for
                    // collaboration.
                    return SubmitChangesWithCollaboration(entityID, "MESSAGE_APPOINTMENT", platform);
                }
                else return false;
            }
        }
        /// <summary>
        /// Works like AssignOpportunityToAppointment but on MessageActivity rows, and marks the
        /// MESSAGE_ACTIVITY table instead.
        /// </summary>
        public bool AssignOpportunityToTask(string entityID, string oppID)
        {
            using (TorleviaStorageEm platform = new TorleviaStorageEm(cControler.GetSqlConnectionSafe))
            {
                MessageActivity res = (String.IsNullOrEmpty(entityID) == false) ? platform.MessageActivity.Where(x => x.ID == entityID).FirstOrDefault() : null;
                if (res != null)
                {
                    res.OpPtYID = oppID;

                    // Returns false if the submit or the collaboration mark throws, since both
                    // errors are logged and turned into false.
                    return SubmitChangesWithCollaboration(entityID, "MESSAGE_ACTIVITY", platform);
                }
                else return false;
            }
        }
        #endregion 
    }
}
