// Stands in for DbLinq: the SQL dialect a DataContext writes its statements in.
using System.Data;

namespace DbLinq.Vendor
{
	/// <summary>
	/// What a DataContext needs from a database engine besides plain ADO.NET.
	/// </summary>
	public interface IVendor
	{
		/// <summary>
		/// Quotes a table or column name as mapped; a "schema.table" name is quoted part by part.
		/// </summary>
		string GetSqlName(string mappedName);

		/// <summary>
		/// A query returning the key the last INSERT on the connection generated.
		/// </summary>
		string LastInsertIdSql { get; }

		/// <summary>
		/// Opens nothing: creates a connection object for a connection string.
		/// </summary>
		IDbConnection CreateConnection(string connectionString);
	}
}
