/*
 * Reads single records, lists and setting values from the SQLite store for the partial
 * TorleviaStorage class. Most methods open a new TorleviaStorageEm data context on the connection
 * from cControler, switch off object tracking and deferred loading, query with LINQ and dispose
 * the context before returning. The others run raw SQL through SQLiteCommand on the same
 * connection and read one scalar. Several reads are passed as delegates to
 * MultiTryExecQueryMethod, or to STMultiTryExecQueryMethod in the static case, and the method
 * returns its result. Lookups by ID use FirstOrDefault, so a missing row gives null.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Collections.Generic;
using System.Linq;
using DbLinq.Data.Linq;
using AlvaFen.Database.EntityModel;
using System.Security.Cryptography;
using System.Web.UI.WebControls;
using System.Data.Common;

namespace AlvaFen.Database.Torlevia
{
    public partial class TorleviaStorage : SQLiteStorage
    {
        /// <summary>
        /// Only address book rows with Type 1 count as accounts, so an ID that exists with another
        /// Type gives null.
        /// </summary>
        public UpTimeAddressBook GetAccount(string entityID)
        {
            using (var MyCompanyDataContext = new TorleviaStorageEm(cControler.GetSqlConnectionSafe))
            {
                // Entities are returned read-only once the context is disposed, so no change
                // tracking is kept and related rows are not loaded on access; the same pair of
                // settings recurs in the other context-based methods.
                MyCompanyDataContext.ObjectTrackingEnabled = false;
                MyCompanyDataContext.DeferredLoadingEnabled = false;
                return
                    (MyCompanyDataContext.UpTimeAddressBook.Where(x => x.ID == entityID && x.Type == 1).Select(x => x)).
                        FirstOrDefault();
            }
        }

        public UpTimeIndustries GetIndustry(string industryID)
        {
            using (var MyCompanyDataContext = new TorleviaStorageEm(cControler.GetSqlConnectionSafe))
            {
                MyCompanyDataContext.ObjectTrackingEnabled = false;
                MyCompanyDataContext.DeferredLoadingEnabled = false;
                return (MyCompanyDataContext.UpTimeIndustries.Where(x => x.ID == industryID).Select(x => x)).FirstOrDefault();
            }
        }

        /// <summary>
        /// Opportunities and leads share the UpTimeOpPtY table and differ only by Stage: here any
        /// stage other than "0" matches, and GetLead takes the "0" rows.
        /// </summary>
        public UpTimeOpPtY GetOpportunity(string entityID)
        {
            using (var MyCompanyDataContext = new TorleviaStorageEm(cControler.GetSqlConnectionSafe))
            {
                MyCompanyDataContext.ObjectTrackingEnabled = false;
                MyCompanyDataContext.DeferredLoadingEnabled = false;
                   return
                    (MyCompanyDataContext.UpTimeOpPtY.Where(x => x.ID == entityID && x.Stage != "0").Select(x => x)).
                        FirstOrDefault();
            }
        }

        /// <summary>
        /// Returns 2 when the opportunity sits in the stage with the highest StageOrder, otherwise
        /// 1 if archived and 0 if not. For example, with stages ordered 1, 2, 3 and stage "C" at 3,
        /// an opportunity in "C" gives 2 even when IsArchive is 1. First throws when the stage
        /// table is empty.
        /// </summary>
        public int GetOpportunityState(UpTimeOpPtY oppty)
        {
            using (var MyCompanyDataContext = new TorleviaStorageEm(cControler.GetSqlConnectionSafe))
            {
                MyCompanyDataContext.ObjectTrackingEnabled = false;
                MyCompanyDataContext.DeferredLoadingEnabled = false;
                if (
                    (MyCompanyDataContext.UpTimeStage.OrderByDescending(x => x.StageOrder)).First().ID == oppty.Stage)
                    return 2;
                // A null IsArchive counts as 0, so an unset flag reads as not archived.
                return ((oppty.IsArchive ?? 0) == 1) ? 1 : 0;
            }
        }

        /// <summary>
        /// A lead is an UpTimeOpPtY row whose Stage is "0"; the same ID gives null here if its
        /// stage is anything else.
        /// </summary>
        public UpTimeOpPtY GetLead(string entityID)
        {
            using (var MyCompanyDataContext = new TorleviaStorageEm(cControler.GetSqlConnectionSafe))
            {
                MyCompanyDataContext.ObjectTrackingEnabled = false;
                MyCompanyDataContext.DeferredLoadingEnabled = false;
                return
                    (MyCompanyDataContext.UpTimeOpPtY.Where(x => x.ID == entityID && x.Stage == "0").Select(x => x)).
                        FirstOrDefault();
            }
        }

        public UpTimeLocalSettings GetLocalSettingValue(string keyName)
        {
            return MultiTryExecQueryMethod(() =>
            {
                using (TorleviaStorageEm pEntityModel = new TorleviaStorageEm(cControler.GetSqlConnectionSafe))
                {
                    pEntityModel.ObjectTrackingEnabled = false;
                    pEntityModel.DeferredLoadingEnabled = false;
                    // First, unlike FirstOrDefault in GetSettingValue, does not return null for a
                    // missing name but throws inside the delegate.
                    UpTimeLocalSettings result = pEntityModel.UpTimeLocalSettings
                                                    .Where(x => x.Name == keyName)
                                                    .First();
                    return result;
                }
            });
        }

        public UpTimeSettings GetSettingValue(string keyName)
        {
            return MultiTryExecQueryMethod(
                () =>
                    {
                        using (TorleviaStorageEm pEntityModel = new TorleviaStorageEm(cControler.GetSqlConnectionSafe))
                        {
                            pEntityModel.ObjectTrackingEnabled = false;
                            pEntityModel.DeferredLoadingEnabled = false;
                            UpTimeSettings result = pEntityModel.UpTimeSettings
                                                                .Where(x => x.Name == keyName)
                                                                .FirstOrDefault();
                            return result;
                        }
                    });
        }

        /// <summary>
        /// Static so it can run with only a connection controller, before an instance is available;
        /// it reads the database ID from the local settings table.
        /// </summary>
        public static string GetDBGuid(TorleviaConnectionControler conControler)
        {
            return STMultiTryExecQueryMethod(() =>
            {
                const string selectDbId = "SELECT Value FROM UPTIME_LOCAL_SETTINGS WHERE Name = 'currentDatabaseId';";
                try
                {
                    SQLiteCommand selCommand = new SQLiteCommand(selectDbId, conControler.GetSqlConnectionSafe);
                    // With no matching row ExecuteScalar gives null, and ToString then throws, so
                    // the catch below also covers a missing setting.
                    return selCommand.ExecuteScalar().ToString();
                }
                catch (Exception exception)
                {
                    // Any failure is logged at Fatal level and turned into a null result rather
                    // than rethrown.
                    LocalContent.GetLogger().LogIt(exception, NLog.LogLevel.Fatal);
                    return null;
                }
            });
        }

        public UpTimeStage GetStage(string entityID)
        {
            using (var MyCompanyDataContext = new TorleviaStorageEm(cControler.GetSqlConnectionSafe))
            {
                MyCompanyDataContext.ObjectTrackingEnabled = false;
                MyCompanyDataContext.DeferredLoadingEnabled = false;
                return (MyCompanyDataContext.UpTimeStage.Where(x => x.ID == entityID).Select(x => x)).FirstOrDefault();
            }
        }

        public IEnumerable<UpTimeStage> GetStages()
        {
            using (TorleviaStorageEm MyCompanyDataContext = new TorleviaStorageEm(cControler.GetSqlConnectionSafe))
            {
                MyCompanyDataContext.ObjectTrackingEnabled = false;
                MyCompanyDataContext.DeferredLoadingEnabled = false;
                // The rows are read before the data context is disposed on return.
                return (MyCompanyDataContext.UpTimeStage.Select(x => x)).ToList();
            }
        }

        public UpTimeCurrency GetCurrency(string entityID)
        {
            return MultiTryExecQueryMethod(() =>
            {
                using (TorleviaStorageEm MyCompanyDataContext = new TorleviaStorageEm(cControler.GetSqlConnectionSafe))
                {
                    MyCompanyDataContext.ObjectTrackingEnabled = false;
                    MyCompanyDataContext.DeferredLoadingEnabled = false;
                    return (MyCompanyDataContext.UpTimeCurrency.Where(x => x.ID == entityID).Select(x => x)).FirstOrDefault();
                }
            });

        }

        public UpTimeCurrency GetBaseCurrency()
        {
            using (TorleviaStorageEm MyCompanyDataContext = new TorleviaStorageEm(cControler.GetSqlConnectionSafe))
            {
                MyCompanyDataContext.ObjectTrackingEnabled = false;
                MyCompanyDataContext.DeferredLoadingEnabled = false;
                // If several currencies are flagged as base, whichever row the query yields first
                // is returned.
                var cur = (MyCompanyDataContext.UpTimeCurrency.Where(x => x.IsBase == 1));
                return (cur).FirstOrDefault();
            }
        }

        public string GetBaseCurrencySymbol()
        {
            Func<string> currSymbol = () =>
            {
                // Reads the same base currency as GetBaseCurrency, but only its symbol, without
                // building an entity.
                const string baseCur = "SELECT Symbol FROM UPTIME_CURRENCY WHERE Is_Base = 1;";
                try
                {
                    SQLiteCommand selComm = new SQLiteCommand(baseCur, cControler.GetSqlConnectionSafe);
                    return selComm.ExecuteScalar().ToString();
                }
                catch (Exception exception)
                {
                    LocalContent.GetLogger().LogIt(exception, NLog.LogLevel.Fatal);
                    return null;
                }
            };
            return this.MultiTryExecQueryMethod(currSymbol);
        }

        public UpTimeSalesUnit GetSalesUnit(string entityID)
        {
            using (var MyCompanyDataContext = new TorleviaStorageEm(cControler.GetSqlConnectionSafe))
            {
                MyCompanyDataContext.ObjectTrackingEnabled = false;
                MyCompanyDataContext.DeferredLoadingEnabled = false;
                IQueryable<UpTimeSalesUnit> salesUnits = (MyCompanyDataContext.UpTimeSalesUnit.Where(x => x.ID == entityID).Select(x => x));
                return (salesUnits).FirstOrDefault();
            }
        }

        /// <summary>
        /// The sales units the user is a member of, deleted ones included. The list is read before
        /// the context is disposed.
        /// </summary>
        public List<UpTimeSalesUnit> GetSalesUnits(int userId)
        {
            using (var MyCompanyDataContext = new TorleviaStorageEm(cControler.GetSqlConnectionSafe))
            {
                MyCompanyDataContext.ObjectTrackingEnabled = false;
                MyCompanyDataContext.DeferredLoadingEnabled = false;
                // The member IDs are read into a list first, so the second query can filter sales
                // units with Contains on that list.
                List<string> salesUnitIDs = MyCompanyDataContext.UpTimeSalesUnitMembers.Where(x => x.ClientID == userId).Select(x => x.SalesUnitID).ToList();
                return MyCompanyDataContext.UpTimeSalesUnit.Where(x => salesUnitIDs.Contains(x.ID)).ToList();
            }
        }

        public IEnumerable<UpTimeSalesUnit> GetActiveSalesUnits(int currentUserID)
        {
            // The deleted filter runs in memory on the list already read, since GetSalesUnits
            // returns all memberships.
            var salesUnits = GetSalesUnits(currentUserID);
            return salesUnits.Where(x => x.IsDeleted == 0);
        }

        public string GetCurrentOwnerID()
        {
            Func<string> getOwnerID = () =>
            {
                // The owner ID is stored as text in the settings table under the name ce_client_id
                // and returned unparsed.
                const string cet = "SELECT Value FROM UPTIME_SETTINGS WHERE Name = 'ce_client_id';";
                try
                {
                    // The command is disposed here, unlike the uncached commands in the other raw
                    // SQL methods.
                    using (SQLiteCommand selComm = new SQLiteCommand(cet, cControler.GetSqlConnectionSafe))
                    {
                        return selComm.ExecuteScalar().ToString();
                    }
                }
                catch (Exception exception)
                {
                    // A missing row or a failed query is logged and gives null.
                    LocalContent.GetLogger().LogIt(exception, NLog.LogLevel.Fatal);
                    return null;
                }
            };
            return this.MultiTryExecQueryMethod(getOwnerID);
        }

        public int getRevisionSync()
        {
            Func<int> getRev = () =>
            {
                // MIN skips NULL revisions and yields NULL when no file row has a revision. For
                // example, revisions 5 and 3 give 3.
                string minRev = "SELECT min(Last_Sync_Rev) as minRev FROM uptime_file;";
                SQLiteCommand selComm = new SQLiteCommand(minRev, cControler.GetSqlConnectionSafe);
                // A NULL minimum becomes 0. Otherwise the query runs a second time for the
                // conversion. There is no catch, so errors leave the delegate.
                return selComm.ExecuteScalar() is DBNull ? 0 : Convert.ToInt32(selComm.ExecuteScalar());
            };
            return this.MultiTryExecQueryMethod(getRev);
        }

        public int getDBVersion()
        {
            Func<int> getVer = () =>
            {
                const string selectVer = "select Ver from UPTIME_DB_VERSION;";
                // With no row ExecuteScalar gives null, which Convert.ToInt32 turns into 0; a NULL
                // Ver value would throw instead.
                return Convert.ToInt32(new SQLiteCommand(selectVer, cControler.GetSqlConnectionSafe).ExecuteScalar());
            };
            return this.MultiTryExecQueryMethod(getVer);
        }

        public string GetCurrentUserFullName(int ownerID)
        {
            using (var MyCompanyDataContext = new TorleviaStorageEm(cControler.GetSqlConnectionSafe))
            {
                MyCompanyDataContext.ObjectTrackingEnabled = false;
                MyCompanyDataContext.DeferredLoadingEnabled = false;
                // An unknown owner ID gives null here and an empty string below.
                UpTimeClients usr =
                    MyCompanyDataContext.UpTimeClients.Where(x => x.ID == ownerID).FirstOrDefault();
                // The middle name gets its own leading space only when present. For example,
                // "Ann", "" and "Lee" give "Ann Lee", and with middle name "B" the result is "Ann
                // B Lee".
                if (usr != null)
                    return string.Format("{0}{1} {2}", usr.FirstName,
                        string.IsNullOrEmpty(usr.MiddleName) ? string.Empty : " " + usr.MiddleName,
                        usr.LastName);
                return string.Empty;
            }
        }
    }
}
