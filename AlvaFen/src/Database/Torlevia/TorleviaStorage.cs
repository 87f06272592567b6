/*
 * Builds and runs paged, searchable list queries against the SQLite store for address book
 * entries, opportunities and documents, and also provides a few single-entity lookups. Each Load
 * method picks a sub-type filter and turns the semicolon-separated search text into a
 * parenthesized LIKE clause with named parameters. It then binds the owner or parent id, formats
 * the full SELECT and passes it to dataLoader, which runs it under the shared lock and maps the
 * rows to the requested type. Localized labels for account, contact and lead are fetched once per
 * instance and cached in fields. The other lookups go either through the controller's data context
 * via MultiTryExecQueryMethod or through a short-lived entity model with tracking and deferred
 * loading switched off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlvaFen.Database.EntityModel;
using System.Data.SQLite;
using System.Text;
using static AlvaFen.Entities.VirtualEntities;
using AlvaFen.Utils;
using NLog;

namespace AlvaFen.Database.Torlevia {
    public partial class TorleviaStorage : SQLiteStorage {
        private string accountName;
        private string contactName;
        private string leadsName;
        public string maxStageID;

        /// <summary>
        /// Lazily caches the localized label that the address book query shows for type-1 rows; a
        /// null field means not yet fetched, so the language helper is asked only on first use.
        /// </summary>
        private string AccountName {
            get {
                if (accountName == null)
                    accountName = LocalContent.GetLanguageHelper().GetText("Account");

                return accountName;
            }
        }

        /// <summary>
        /// Same lazy cache, for the label shown on rows whose type is not 1.
        /// </summary>
        private string ContactName {
            get {
                if (contactName == null)
                    contactName = LocalContent.GetLanguageHelper().GetText("Contact");
                
                return contactName;
            }
        }

        /// <summary>
        /// Same lazy cache, for the label the opportunity query shows when STAGE is 0.
        /// </summary>
        private string LeadsName {
            get {
                if (leadsName == null)
                    leadsName = LocalContent.GetLanguageHelper().GetText("Leads");

                return leadsName;
            }
        }

        /// <summary>
        /// Sub-type Account adds "Type = '1' and" and Contact adds "Type = '0' and". Any other
        /// sub-type leaves the fragment empty, so both kinds are listed. The fragment ends in "and"
        /// because it is placed directly before the owner condition in the WHERE.
        /// </summary>
        public List<AddressBook> LoadDataAddressbook(SqlQueryParams sqlqueryparam) {
            var query = string.Empty;
            if (sqlqueryparam.EntitySubTypes == EntitySubType.Account)
                query = string.Format(" Type = '{0}' and ", "1");

            if (sqlqueryparam.EntitySubTypes == EntitySubType.Contact)
                query = string.Format(" Type = '{0}' and ", "0");

            var sqlparams = new List<SQLiteParameter>();
            
            // SQLLikeBuilderParam replaces the list created above with a new one, so the ownerID
            // parameter must be added after this call or it would be lost.
            var condition = SQLLikeBuilderParam(sqlqueryparam.ColumnsList, sqlqueryparam.SearchText, out sqlparams);
            // A null owner is bound as an empty string.
            sqlparams.Add(new SQLiteParameter("ownerID", sqlqueryparam.OwnerID ?? string.Empty));

            var sql = getGetAddressbookQuery(sqlqueryparam.OwnerID, condition, sqlqueryparam.SortBy, sqlqueryparam.Offset, sqlqueryparam.Limit, sqlqueryparam.SortDirection, sqlqueryparam.AddRowCounter, query);

            return dataLoader<AddressBook>(sql, sqlparams.ToArray());
        }
        
        /// <summary>
        /// Lead selects stage 0, Opportunity selects any non-zero stage, and any other sub-type
        /// applies no stage filter.
        /// </summary>
        public List<Opportunity> LoadDataOppty(SqlQueryParams sqlqueryparam) {
            var query = string.Empty;
            if (sqlqueryparam.EntitySubTypes == EntitySubType.Lead)
                query = " Stage = '0' and ";

            if (sqlqueryparam.EntitySubTypes == EntitySubType.Opportunity)
                query = " Stage != '0' and ";

            var sqlparams = new List<SQLiteParameter>();

            var condition = SQLLikeBuilderParam(sqlqueryparam.ColumnsList, sqlqueryparam.SearchText, out sqlparams);
            sqlparams.Add(new SQLiteParameter("ownerID", sqlqueryparam.OwnerID ?? string.Empty));
                     
            var sql = getGetOpportunityQuery(sqlqueryparam.OwnerID, condition, sqlqueryparam.SortBy, sqlqueryparam.Offset, sqlqueryparam.Limit, sqlqueryparam.SortDirection, sqlqueryparam.AddRowCounter, query, sqlqueryparam.IgnoreOpptyRoles);

            return dataLoader<Opportunity>(sql, sqlparams.ToArray());
        }

        /// <summary>
        /// With no opportunity id, documents are filtered by account id, and a null account id is
        /// bound as an empty string. Otherwise only the opportunity id is bound and the account id
        /// is ignored. getDocumentQuery chooses its placeholder by the same test, so the two must
        /// stay in step.
        /// </summary>
        public List<Document> LoadDocuments(SqlQueryParams sqlqueryparam) {
            var sqlparams = new List<SQLiteParameter>();

            var condition = SQLLikeBuilderParam(sqlqueryparam.ColumnsList, sqlqueryparam.SearchText, out sqlparams);
            if (string.IsNullOrEmpty(sqlqueryparam.OpportunityId))
                sqlparams.Add(new SQLiteParameter("addressbid", sqlqueryparam.AccountId ?? string.Empty));
            else
                sqlparams.Add(new SQLiteParameter("oppid", sqlqueryparam.OpportunityId));

            var sql = getDocumentQuery(sqlqueryparam.AccountId, sqlqueryparam.OpportunityId, condition, sqlqueryparam.SortBy, sqlqueryparam.Offset, sqlqueryparam.Limit, sqlqueryparam.SortDirection, sqlqueryparam.AddRowCounter);

            return dataLoader<Document>(sql, sqlparams.ToArray());
        }

        /// <summary>
        /// Queries run while holding the shared locker object, one at a time. Any exception is
        /// logged at Fatal level and an empty list is returned, so a caller sees a failure the same
        /// way as no rows.
        /// </summary>
        private List<T> dataLoader<T>(string query, SQLiteParameter[] sqlparams) where T : new() {
            lock (locker) {
                try {
                    return RetrieveEntitiesBySQLGenericParam<T>(query, sqlparams);
                }
                catch (Exception e) {
                    LocalContent.GetLogger().LogIt(e, LogLevel.Fatal);
                    return new List<T>();
                }
            }
        }

        private string SQLLikeBuilderParam(List<string> columns, string searchtext, out List<SQLiteParameter> sqlparams) {
            sqlparams = new List<SQLiteParameter>();
            var sqlquery = new StringBuilder();
            Func<string, string, SQLiteParameter> funcsqlparams = (p, s) => new SQLiteParameter(p, string.Format("%{0}%", s));
            
            if (!string.IsNullOrEmpty(searchtext)) {
                var array = searchtext.Split(new[] {";"}, StringSplitOptions.RemoveEmptyEntries);

                sqlquery.Append("(");
                for (var i = 0; i < array.Length; i++) {
                    var searchtextarray = array[i].TrimStart().TrimEnd();
                    var newcolumns = columns.Except(new List<string>() {"ID", "COUNTER","Modified"}).ToArray();
                    for (var x = 0; x < newcolumns.Count(); x++) {
                        // OR is appended after every column except the last one of each term, so
                        // terms do not end in a dangling OR.
                        sqlquery.Append(string.Format(" {0} LIKE {1} {2} ", newcolumns[x], "@searchtext" + i + x, newcolumns.Count() == x + 1 ? "" : "OR"));
                        sqlparams.Add(funcsqlparams("searchtext" + i + x, searchtextarray));
                    }

                    // Terms are joined with OR, so a row qualifies if any term matches any
                    // searched column.
                    if (i + 1 < array.Count())
                        sqlquery.Append(" OR ");
                }
                sqlquery.Append(")");
            }
            return sqlquery.ToString();    
        }
        /// <summary>
        /// When addcounter is true, COUNT(1) as COUNTER leads the select list and the LIMIT is
        /// dropped. Without GROUP BY, SQLite then returns a single row that carries the total.
        /// Type-1 rows show ORGANIZATION as Name; other rows show "SURNAME, FIRST_NAME
        /// MIDDLE_NAME", with a missing middle name treated as empty.
        /// </summary>
        private string getGetAddressbookQuery(string ownerID,string likequery,string orderBy,int offset, int limit, string sortDirection, bool addcounter, string subEntityCondition) {
            var countsql = addcounter ? "COUNT(1) as COUNTER, " : string.Empty;
            countsql = countsql + string.Format("A.ID, case when TYPE = 1 then A.ORGANIZATION else (A.SURNAME || ', ' || A.FIRST_NAME || ' ' || (case when A.MIDDLE_NAME is NULL then '' else A.MIDDLE_NAME end)) end as Name, case when TYPE = 1 then '{0}' else '{1}' end as Type, A.EMAIL1 as Email1, A.PHONE1 as Phone, case when TYPE = 1 then '' else (case when A.ACCOUNT_ID is NULL then A.COMPANY else A.COMPANY end) end as Company, (C.LASTNAME || ', ' || C.FIRSTNAME || ' ' || (case when C.MIDDLENAME is NULL then '' else C.MIDDLENAME end)) as Owner, S.SALES_UNIT_NAME as SalesUnit, A.COUNTRY as Country ", AccountName, ContactName);

            // The sales team join matches only entries the user does not own and only ROLE = 2. An
            // entry is listed if @ownerID owns it or such a team row links the user to it. Paging
            // example: offset 20 and limit 10 give " LIMIT 20,10", which skips 20 rows and returns
            // the next 10.
            return string.Format(" SELECT " + countsql + "from UPTIME_ADDRESSBOOK as A join UPTIME_CLIENTS as C on C.ID = A.OWNER_ID join UPTIME_SALES_UNIT as S on S.ID= A.SALES_UNIT_ID left join ADDRESSBOOK_SALES_TEAM as AST on AST.ADDRESSBOOK_ID = A.ID and A.OWNER_ID != @ownerID and AST.ROLE = 2 Where A.IS_DELETED = 0 and {5} (A.OWNER_ID = @ownerID or AST.CLIENT_ID = @ownerID) {1} ORDER BY {2} {3} {4};", ownerID, string.IsNullOrEmpty(likequery) ? string.Empty : "AND " + likequery, orderBy, sortDirection, addcounter ? string.Empty : " LIMIT " + offset + "," + limit, subEntityCondition);
        }

        /// <summary>
        /// Stage 0 shows the cached lead label; any other stage shows the name looked up by its id.
        /// Account, contact and their emails fall back to the QUICK_ columns when the linked
        /// address book id is null.
        /// </summary>
        private string getGetOpportunityQuery(string ownerID, string likequery, string orderBy, int offset, int limit, string sortDirection, bool addcounter, string subEntityCondition, bool ignoreopproles) {
            var countsql = addcounter ? "COUNT(1) as COUNTER," : string.Empty;
            countsql = countsql + string.Format("O.ID, O.OPPORTUNITY_NAME as Name, case when STAGE = 0 then '{0}' else (SELECT STAGE_NAME FROM UPTIME_STAGE WHERE ID=O.STAGE) end as Stage, O.OPPORTUNITY_VALUE as Value, CLOSING_DATE as ClosingDate, case when O.CUSTOMER_ACCOUNT is NULL then '' else (SELECT EMAIL1 FROM UPTIME_ADDRESSBOOK WHERE ID = O.CUSTOMER_ACCOUNT) end as AccountPrimaryEmail, case when O.KEYCUSTOMER_CONTACT is NULL then QUICK_EMAIL else (SELECT EMAIL1 FROM UPTIME_ADDRESSBOOK WHERE ID = O.KEYCUSTOMER_CONTACT) end as ContactPrimaryEmail, (C.LASTNAME || ', ' || C.FIRSTNAME || ' ' || (case when C.MIDDLENAME is NULL then '' else C.MIDDLENAME end)) as Owner, case when O.CUSTOMER_ACCOUNT is NULL then O.QUICK_ACCOUNT_NAME else (SELECT ORGANIZATION FROM UPTIME_ADDRESSBOOK WHERE ID = O.CUSTOMER_ACCOUNT) end as Account, case when O.KEYCUSTOMER_CONTACT is NULL then (O.QUICK_CONTACT_NAME || ' ' || O.QUICK_EMAIL || ' ' || O.QUICK_PHONE) else (SELECT (SURNAME || ', ' || FIRST_NAME || ' ' || (case when MIDDLE_NAME is NULL then '' else MIDDLE_NAME end)) FROM UPTIME_ADDRESSBOOK WHERE ID = O.KEYCUSTOMER_CONTACT) end as Contact, S.SALES_UNIT_NAME as SalesUnit ", LeadsName);
                      
            // Unless ignoreopproles is true, slot {6} adds "and ST.ROLE = 2" both to the join and
            // to the team test in the WHERE. When it is true, any team membership of the user is
            // enough.
            return string.Format(" SELECT " + countsql + "From UPTIME_OPPTY as O join UPTIME_CLIENTS as C on C.ID = O.OWNER_ID join UPTIME_SALES_UNIT as S on S.ID= O.SALES_UNIT_ID left join UPTIME_SALES_TEAM as ST on ST.OPID = O.ID and ST.CLIENT_ID = @ownerID {6} Where O.IS_DELETED = 0 and {5} (O.OWNER_ID = @ownerID or (ST.CLIENT_ID = @ownerID {6})){1} ORDER BY {2} {3} {4};", ownerID, string.IsNullOrEmpty(likequery) ? string.Empty : "AND " + likequery, orderBy, sortDirection, addcounter ? string.Empty : "LIMIT " + offset + "," + limit, subEntityCondition, ignoreopproles ?  "" : "and ST.ROLE = 2");
        }

        /// <summary>
        /// Picks the parent filter with the same empty-oppid test as LoadDocuments, so the
        /// placeholder matches the parameter bound there.
        /// </summary>
        private string getDocumentQuery(string addressbid, string oppid, string likequery, string orderBy, int offset, int limit, string sortDirection, bool addcounter) {
            string where = null;
            if (string.IsNullOrEmpty(oppid))
                where = "D.ADDRESSBOOK_ID = @addressbid";
            else
                where = "D.OPID = @oppid";

            var countsql = addcounter ? "COUNT(1) as COUNTER, " : string.Empty;
            countsql = countsql + "D.ID, D.FILENAME as Name,D.FILESIZE as Size,D.MODIFIED as Modified,(C.LASTNAME || ', ' || C.FIRSTNAME || ' ' || (case when C.MIDDLENAME is NULL then '' else C.MIDDLENAME end)) as Owner ";
                      
            // Only documents that are not deleted and have a null LINK are listed. Owner comes
            // from the client who owns either the linked opportunity or the linked address book
            // entry.
            return string.Format("SELECT " + countsql + "FROM UPTIME_DOCUMENTS as D left join UPTIME_OPPTY as O on O.ID = D.OPID left join UPTIME_ADDRESSBOOK as A on A.ID = D.ADDRESSBOOK_ID join UPTIME_CLIENTS as C on C.ID = O.OWNER_ID OR C.ID = A.OWNER_ID WHERE D.IS_DELETED = 0 AND D.LINK is NULL AND {0} {1}  ORDER BY {2} {3}{4};", where, string.IsNullOrEmpty(likequery) ? string.Empty : "AND " + likequery, orderBy, sortDirection,  addcounter ? string.Empty : " LIMIT " + offset + "," + limit);
        }
        #region Basic Methods
        private TorleviaConnectionControler cControler { get; set; }

        /// <summary>
        /// The controller supplies the SQLite connection and data context that every query in this
        /// class uses.
        /// </summary>
        public TorleviaStorage(TorleviaConnectionControler connectionControler) {
            cControler = connectionControler;
        }

        /// <summary>
        /// Executes raw SQL with no parameters and hands the open reader to the mapper, which
        /// builds the entity list; ignorePK is passed through unchanged.
        /// </summary>
        protected List<DbEntity> RetrieveEntitiesBySQL<DbEntity>(string sql, bool ignorePK=false) where DbEntity : new() {
            var comm = new SQLiteCommand(sql, cControler.GetSqlConnectionSafe);
            SQLiteDataReader reader = comm.ExecuteReader();   
            return AlvaFen.Remapping.GenericRemapp.SQLResultTOList<DbEntity>(reader, ignorePK);
        }

        protected List<DbEntity> RetrieveEntitiesBySQLGeneric<DbEntity>(string sql, bool ignorePK = false) where DbEntity : new() {
            var comm = new SQLiteCommand(sql, cControler.GetSqlConnectionSafe);
            SQLiteDataReader reader = comm.ExecuteReader();
            return AlvaFen.Remapping.GenericRemapp.SQLResultTOListGeneric<DbEntity>(reader, ignorePK);
        }

        /// <summary>
        /// Parameters are added before execution, and their names must match the @ placeholders in
        /// the SQL built above.
        /// </summary>
        protected List<DbEntity> RetrieveEntitiesBySQLGenericParam<DbEntity>(string sql, SQLiteParameter[] sqlparams, bool ignorePK = false) where DbEntity : new() {
            var comm = new SQLiteCommand(sql, cControler.GetSqlConnectionSafe);
            comm.Parameters.AddRange(sqlparams);
            SQLiteDataReader reader = comm.ExecuteReader();
            return AlvaFen.Remapping.GenericRemapp.SQLResultTOListGeneric<DbEntity>(reader, ignorePK);
        }

        #endregion

        public MasterRights GetMasterRightByUserID(int ID)
        {
            // Converts the numeric id to text and uses the string overload.
            return GetMasterRightByUserID(ID.ToString());
        }

        public MasterRights GetMasterRightByUserID(string ID)
        {
            Func<MasterRights> action = () =>
            {
                // SingleOrDefault returns null when no row matches and throws when more than one
                // row has this client id; either outcome goes back through
                // MultiTryExecQueryMethod.
                var result = (from x in cControler.GetPLDataContext.MasterRights where x.UpTime_ClientID == ID select x).SingleOrDefault();
                return  result;
            };
            return MultiTryExecQueryMethod(action);
        }

        /// <summary>
        /// Returns type-0 entries owned by the user whose Modified time is at or after
        /// lastSyncTime. ToList runs the query before the context is disposed at the end of the
        /// using block.
        /// </summary>
        public IEnumerable<UpTimeAddressBook> GetContacts(DateTime lastSyncTime, int currentUserID) {
            using (var db = new TorleviaStorageEm(cControler.GetSqlConnectionSafe)) {
                db.ObjectTrackingEnabled = false;
                db.DeferredLoadingEnabled = false;
                return
                    db.UpTimeAddressBook.Where(
                        x => x.Modified >= lastSyncTime && x.Type == 0 && x.OwnerID == currentUserID)
                        .Select(x => x).ToList();
            }
        }

        public UpTimeAddressBook GetContact(string entityID) {
            using (var db = new TorleviaStorageEm(cControler.GetSqlConnectionSafe)) {
                db.ObjectTrackingEnabled = false;
                db.DeferredLoadingEnabled = false;
                // Returns null when no type-0 entry has this id; a type-1 entry with the same id
                // is not returned.
                return db.UpTimeAddressBook.Where(x => x.ID == entityID && x.Type == 0).Select(x => x).FirstOrDefault();
            }
        }

        public UpTimeClients GetClient(int? clientId) {
            Func<UpTimeClients> action = () =>
            {
                // clientId is nullable, and FirstOrDefault yields null when no client matches.
                var result = (from x in cControler.GetPLDataContext.UpTimeClients where x.ID == clientId select x).FirstOrDefault();
                return result;
            };
            return MultiTryExecQueryMethod(action);
        }

        public IEnumerable<Field> GetFields() {
            using (var db = new TorleviaStorageEm(cControler.GetSqlConnectionSafe)) {
                db.ObjectTrackingEnabled = false;
                db.DeferredLoadingEnabled = false;
                // Lists only fields with IsDeleted equal to 0, materialized before the context is
                // disposed.
                return db.Field.Where(x => x.IsDeleted == 0).Select(x => x).ToList();
            }
        }
    }
}
