#pragma warning disable 1591

namespace AlvaFen.Database.EntityModel
{
	/// <summary>
	/// DbLinq data context over the add-in's SQLite storage file.
	/// </summary>
	public class OutlookAddInStorageEm : DbLinq.Data.Linq.DataContext
	{
		public OutlookAddInStorageEm(string connectionString)
			: base(connectionString)
		{
		}

		public OutlookAddInStorageEm(string connection, global::System.Data.Linq.Mapping.MappingSource mappingSource)
			: base(connection, mappingSource)
		{
		}

		public OutlookAddInStorageEm(global::System.Data.IDbConnection connection, global::System.Data.Linq.Mapping.MappingSource mappingSource)
			: base(connection, mappingSource)
		{
		}

		/// <summary>
		/// Each access returns a table bound to this context; queries run on the context's
		/// connection.
		/// </summary>
		public DbLinq.Data.Linq.Table<Mappings> Mappings { get { return base.GetTable<Mappings>(); } }
		public DbLinq.Data.Linq.Table<TorleViacAche> TorleViacAche { get { return base.GetTable<TorleViacAche>(); } }
		public DbLinq.Data.Linq.Table<TorleviacacheOld20120611> TorleviacacheOld20120611 { get { return base.GetTable<TorleviacacheOld20120611>(); } }
		public DbLinq.Data.Linq.Table<Settings> Settings { get { return base.GetTable<Settings>(); } }

		/// <summary>
		/// Create an OutlookAddInStorage context
		/// </summary>
		/// <param name="connection">connection to database</param>
		public OutlookAddInStorageEm(global::System.Data.IDbConnection connection) : 
				base(connection, new DbLinq.Sqlite.SqliteVendor())
		{
		}

		/// <summary>
		/// Create an OutlookAddInStorage context
		/// </summary>
		/// <param name="connection">connection to database</param>
		/// <param name="sqlDialect">the vendor to use</param>
		public OutlookAddInStorageEm(global::System.Data.IDbConnection connection, DbLinq.Vendor.IVendor sqlDialect) : 
				base(connection, sqlDialect)
		{
		}

		/// <summary>
		/// Create an OutlookAddInStorage context
		/// </summary>
		/// <param name="connection">connection to database</param>
		/// <param name="mappingSource">mapping source to use</param>
		/// <param name="sqlDialect">the vendor to use</param>
		public OutlookAddInStorageEm(global::System.Data.IDbConnection connection, global::System.Data.Linq.Mapping.MappingSource mappingSource, DbLinq.Vendor.IVendor sqlDialect) : 
				base(connection, mappingSource, sqlDialect)
		{
		}
    }
}
#pragma warning restore 1591
