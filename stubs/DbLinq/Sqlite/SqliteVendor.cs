// Stands in for DbLinq: the SQLite dialect (bracketed names, last_insert_rowid()).
using System.Data;
using System.Data.SQLite;
using DbLinq.Vendor;

namespace DbLinq.Sqlite
{
	public class SqliteVendor : IVendor
	{
		public string GetSqlName(string mappedName)
		{
			// Brackets, not double quotes: SQLite reads an unknown "NAME" as a string, but an
			// unknown [NAME] is an error.
			string[] parts = mappedName.Split('.');
			for (int i = 0; i < parts.Length; i++)
				parts[i] = "[" + parts[i] + "]";
			return string.Join(".", parts);
		}

		public string LastInsertIdSql
		{
			get { return "SELECT last_insert_rowid()"; }
		}

		public IDbConnection CreateConnection(string connectionString)
		{
			return new SQLiteConnection(connectionString);
		}
	}
}
