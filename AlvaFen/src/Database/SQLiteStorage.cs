/*
 * Base for SQLite stores. It offers a bulk insert that reuses one parameterized command, and two
 * wrappers that retry or rethrow a query delegate.
 */
using System;
using System.Threading;

using System.Collections.Generic;

using System.Data.SQLite;

using AlvaFen.Remapping;
using NLog;

namespace AlvaFen.Database
{
	public abstract class SQLiteStorage
	{
        /// <summary>
        /// Example: with mapped columns a and b, the command becomes INSERT INTO table (a,b) VALUES
        /// (:a,:b), because the join puts ",:" between names and the template supplies the first
        /// colon. Parameters are cleared and refilled for each entity. An empty list executes
        /// nothing, and no transaction is opened here.
        /// </summary>
        protected void InsertEntitiesMuchMoreFasterThanLinqDB<DBEntity>(SQLiteConnection connection, List<DBEntity> entities, bool useReplace = false) where DBEntity : new()
		{
			string commandTemplate = useReplace ?
					"INSERT OR REPLACE INTO {0} ({1}) VALUES (:{2})" :
					"INSERT INTO {0} ({1}) VALUES (:{2})";
			
			var propsMap = GenericRemapp.getTableMappingInfo(typeof(DBEntity));

			var command = String.Format(commandTemplate,
				GenericRemapp.getTableInfo(typeof(DBEntity)),
				String.Join(",", propsMap.Keys),
				String.Join(",:", propsMap.Keys));

			var prComm = new SQLiteCommand(command, connection);

			foreach (DBEntity r in entities)
			{
				prComm.Parameters.Clear();
				GenericRemapp.TableToSqlParams<DBEntity>(r, prComm);

				prComm.ExecuteNonQuery();
			}
		}

        /// Multi-try execute query, three attempts before it is accepted as final
        protected Result MultiTryExecQueryMethod<Result>(Func<Result> queryMethod)
        {
            // Sleeps 100 ms after each failure. If all attempts fail, the exceptions are swallowed
            // and default(Result) is returned. The log line shows the limit 3, not the attempt
            // number.
            var attemptCount = 100;
            var tryCount = 3;

            var result = (Result)default(Result);

            for (int i = 0; i < tryCount; ++i)
            {
                try
                {
                    result = (Result)queryMethod();
                    break;
                }
                catch (Exception ex)
                {
                    LocalContent.GetLogger().LogIt(string.Format("Trying execute query, count:{0}{1}{2}", tryCount, Environment.NewLine, ex.Message), LogLevel.Error);
                    Thread.Sleep(attemptCount);
                }
            }
            return result;
        }

        protected static Result STMultiTryExecQueryMethod<Result>(Func<Result> queryMethod)
        {
            var attemptCount = 100;
            var tryCount = 3;

            var result = (Result)default(Result);

            // tryCount starts at 3, so the loop is entered and a first failure takes the else
            // branch. The query therefore runs once, and on failure its exception is rethrown to
            // the caller.
            while (tryCount >= 3)
            {
                try
                {
                    result = (Result)queryMethod();
                    break;
                }
                catch (Exception ex)
                {
                    if (tryCount < 3)
                    {
                        LocalContent.GetLogger().LogIt(string.Format("Trying execute query, count:{0}{1}{2}", tryCount, Environment.NewLine, ex.Message), LogLevel.Error);
                        Thread.Sleep(attemptCount);
                    } 
                    else
                    {
                        throw ex;
                    }                    
                }

                ++tryCount;
            }
            return result;
        }
    }
}
