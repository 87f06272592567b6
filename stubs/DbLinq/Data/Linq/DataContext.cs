// Stands in for DbLinq: DataContext over an ADO.NET connection (SQLite), with change tracking.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Linq.Mapping;
using System.Linq;
using DbLinq.Sqlite;
using DbLinq.Vendor;

namespace DbLinq.Data.Linq
{
	public class DataContext : IDisposable
	{
		private sealed class TrackedEntity
		{
			public object Entity;
			public EntityMapping Mapping;
			public object[] Original;
			public string Key;
		}

		private readonly IDbConnection connection;
		private readonly bool ownsConnection;
		private readonly IVendor vendor;
		private readonly Dictionary<Type, object> tables = new Dictionary<Type, object>();
		private readonly Dictionary<string, TrackedEntity> identityMap = new Dictionary<string, TrackedEntity>();
		private readonly List<TrackedEntity> trackedEntities = new List<TrackedEntity>();
		private readonly List<KeyValuePair<object, EntityMapping>> pendingInserts = new List<KeyValuePair<object, EntityMapping>>();
		private bool disposed;

		/// <summary>
		/// When true (the default), rows read are kept with a copy of their values, and
		/// SubmitChanges writes back the ones changed since.
		/// </summary>
		public bool ObjectTrackingEnabled { get; set; }

		/// <summary>
		/// The mapped entities have no associations, so there is nothing loaded on demand either
		/// way.
		/// </summary>
		public bool DeferredLoadingEnabled { get; set; }

		/// <summary>
		/// The context creates, and later disposes, a SQLite connection for the string.
		/// </summary>
		public DataContext(string connectionString)
			: this(new SqliteVendor(), connectionString)
		{
		}

		/// <summary>
		/// The mapping is always read from the entities' attributes.
		/// </summary>
		public DataContext(string connection, MappingSource mappingSource)
			: this(connection)
		{
		}

		public DataContext(IDbConnection connection, MappingSource mappingSource)
			: this(connection, mappingSource, new SqliteVendor())
		{
		}

		public DataContext(IDbConnection connection, IVendor vendor)
			: this(connection, null, vendor)
		{
		}

		/// <summary>
		/// The caller keeps the connection: it is opened for a statement only if closed, and never
		/// disposed here.
		/// </summary>
		public DataContext(IDbConnection connection, MappingSource mappingSource, IVendor vendor)
		{
			if (connection == null)
				throw new ArgumentNullException("connection");
			this.connection = connection;
			this.vendor = vendor;
			ObjectTrackingEnabled = true;
			DeferredLoadingEnabled = true;
		}

		private DataContext(IVendor vendor, string connectionString)
			: this(vendor.CreateConnection(connectionString), null, vendor)
		{
			ownsConnection = true;
		}

		internal IVendor Vendor
		{
			get { return vendor; }
		}

		public Table<T> GetTable<T>() where T : class
		{
			object table;
			if (!tables.TryGetValue(typeof(T), out table))
			{
				table = new Table<T>(this);
				tables.Add(typeof(T), table);
			}
			return (Table<T>)table;
		}

		/// <summary>
		/// Runs work on the connection, opening it first if it is closed and closing it again
		/// afterwards.
		/// </summary>
		internal TResult WithConnection<TResult>(Func<IDbConnection, TResult> work)
		{
			if (disposed)
				throw new ObjectDisposedException(GetType().Name);
			bool opened = false;
			if (connection.State != ConnectionState.Open)
			{
				connection.Open();
				opened = true;
			}
			try
			{
				return work(connection);
			}
			finally
			{
				if (opened)
					connection.Close();
			}
		}

		internal static IDbCommand CreateCommand(IDbConnection conn, string sql, IList<object> args)
		{
			IDbCommand command = conn.CreateCommand();
			command.CommandText = sql;
			for (int i = 0; i < args.Count; i++)
			{
				IDbDataParameter parameter = command.CreateParameter();
				parameter.ParameterName = "@p" + i;
				parameter.Value = EntityMapping.ToDbValue(args[i]);
				command.Parameters.Add(parameter);
			}
			return command;
		}

		/// <summary>
		/// With tracking on, a row already tracked comes back as the tracked object (its current
		/// values, not the row's); otherwise the new object is tracked from now on.
		/// </summary>
		internal object Attach(object entity, EntityMapping mapping)
		{
			if (!ObjectTrackingEnabled)
				return entity;
			string key = mapping.GetKey(entity);
			TrackedEntity tracked;
			if (key != null && identityMap.TryGetValue(key, out tracked))
				return tracked.Entity;
			tracked = new TrackedEntity { Entity = entity, Mapping = mapping, Original = mapping.Snapshot(entity), Key = key };
			trackedEntities.Add(tracked);
			if (key != null)
				identityMap.Add(key, tracked);
			return entity;
		}

		internal void QueueInsert(object entity, EntityMapping mapping)
		{
			if (entity == null)
				throw new ArgumentNullException("entity");
			pendingInserts.Add(new KeyValuePair<object, EntityMapping>(entity, mapping));
		}

		/// <summary>
		/// INSERTs the objects queued with InsertOnSubmit, then UPDATEs (by primary key) the
		/// tracked objects whose mapped values changed. All of it or none of it is written.
		/// </summary>
		public void SubmitChanges()
		{
			var updates = new List<KeyValuePair<TrackedEntity, List<int>>>();
			foreach (TrackedEntity tracked in trackedEntities)
			{
				object[] current = tracked.Mapping.Snapshot(tracked.Entity);
				var changed = new List<int>();
				for (int i = 0; i < current.Length; i++)
				{
					if (!EntityMapping.SameValue(current[i], tracked.Original[i]))
						changed.Add(i);
				}
				if (changed.Count > 0 && tracked.Key == null)
					throw new InvalidOperationException("Cannot update " + tracked.Mapping.EntityType.Name + ": it has no primary key mapped.");
				if (changed.Count > 0)
					updates.Add(new KeyValuePair<TrackedEntity, List<int>>(tracked, changed));
			}

			WithConnection(conn =>
			{
				Execute(conn, "SAVEPOINT dblinq_submit");
				try
				{
					foreach (var insert in pendingInserts)
						Insert(conn, insert.Key, insert.Value);
					foreach (var update in updates)
						Update(conn, update.Key, update.Value);
					Execute(conn, "RELEASE dblinq_submit");
				}
				catch
				{
					Execute(conn, "ROLLBACK TO dblinq_submit");
					Execute(conn, "RELEASE dblinq_submit");
					throw;
				}
				return 0;
			});

			// Written: the values now stored become the originals.
			foreach (var update in updates)
			{
				TrackedEntity tracked = update.Key;
				tracked.Original = tracked.Mapping.Snapshot(tracked.Entity);
				identityMap.Remove(tracked.Key);
				tracked.Key = tracked.Mapping.GetKey(tracked.Entity);
				identityMap[tracked.Key] = tracked;
			}
			foreach (var insert in pendingInserts)
				Attach(insert.Key, insert.Value);
			pendingInserts.Clear();
		}

		private void Insert(IDbConnection conn, object entity, EntityMapping mapping)
		{
			var columns = mapping.Columns.Where(c => !c.IsDbGenerated).ToList();
			var args = columns.Select(c => c.GetValue(entity)).ToList();
			string sql = columns.Count == 0
				? string.Format("INSERT INTO {0} DEFAULT VALUES", vendor.GetSqlName(mapping.TableName))
				: string.Format("INSERT INTO {0} ({1}) VALUES ({2})",
					vendor.GetSqlName(mapping.TableName),
					string.Join(", ", columns.Select(c => vendor.GetSqlName(c.Name))),
					string.Join(", ", columns.Select((c, i) => "@p" + i)));
			using (IDbCommand command = CreateCommand(conn, sql, args))
				command.ExecuteNonQuery();

			// The generated key is read back unless its mapping says AutoSync.Never.
			ColumnMapping generated = mapping.Columns.FirstOrDefault(c => c.IsDbGenerated && c.AutoSync != AutoSync.Never);
			if (generated != null)
			{
				using (IDbCommand command = CreateCommand(conn, vendor.LastInsertIdSql, new object[0]))
					generated.SetValue(entity, EntityMapping.ToMemberType(command.ExecuteScalar(), generated.Type));
			}
		}

		private void Update(IDbConnection conn, TrackedEntity tracked, List<int> changed)
		{
			EntityMapping mapping = tracked.Mapping;
			var args = new List<object>();
			var set = new List<string>();
			foreach (int i in changed)
			{
				set.Add(vendor.GetSqlName(mapping.Columns[i].Name) + " = @p" + args.Count);
				args.Add(mapping.Columns[i].GetValue(tracked.Entity));
			}
			var where = new List<string>();
			foreach (ColumnMapping key in mapping.PrimaryKey)
			{
				where.Add(vendor.GetSqlName(key.Name) + " = @p" + args.Count);
				args.Add(tracked.Original[mapping.Columns.IndexOf(key)]);
			}
			string sql = string.Format("UPDATE {0} SET {1} WHERE {2}", vendor.GetSqlName(mapping.TableName), string.Join(", ", set), string.Join(" AND ", where));
			using (IDbCommand command = CreateCommand(conn, sql, args))
				command.ExecuteNonQuery();
		}

		private static void Execute(IDbConnection conn, string sql)
		{
			using (IDbCommand command = CreateCommand(conn, sql, new object[0]))
				command.ExecuteNonQuery();
		}

		/// <summary>
		/// After this, queries on the context (also ones built before) and SubmitChanges throw
		/// ObjectDisposedException. A connection the caller gave is left open.
		/// </summary>
		public void Dispose()
		{
			if (disposed)
				return;
			disposed = true;
			identityMap.Clear();
			trackedEntities.Clear();
			pendingInserts.Clear();
			if (ownsConnection)
				connection.Dispose();
		}
	}
}
