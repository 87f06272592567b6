using System;
using System.Data.SQLite;
using System.IO;
using Xunit;

namespace CrmClient.Tests
{
	/// <summary>
	/// All tests share the core library's singletons, the desktop pipe name and the token file, so
	/// they run in this one collection, one at a time.
	/// </summary>
	[CollectionDefinition(Name, DisableParallelization = true)]
	public class SharedState : ICollectionFixture<TestHome>
	{
		public const string Name = "shared state";
	}

	/// <summary>
	/// test.runsettings points HOME and XDG_CONFIG_HOME (Mono's %AppData%) at a scratch folder; a
	/// run without it is refused before anything touches the user's files.
	/// </summary>
	public class TestHome
	{
		public TestHome()
		{
			string appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			if (!appData.Contains("crmclient-tests"))
				throw new InvalidOperationException("Run the tests with tests/test.runsettings; %AppData% is " + appData);
			foreach (string dir in new[] { "Torlevia", "Torlevia_Tools" })
				if (Directory.Exists(Path.Combine(appData, dir)))
					Directory.Delete(Path.Combine(appData, dir), true);
		}

		/// <summary>
		/// Runs SQL on a database file with @p0, @p1, ... bound to values; returns the first
		/// column of the first row.
		/// </summary>
		public static object Sql(string dbPath, string sql, params object[] values)
		{
			using (var connection = new SQLiteConnection("Data Source=\"" + dbPath + "\""))
			using (var command = new SQLiteCommand(sql, connection))
			{
				connection.Open();
				for (int i = 0; i < values.Length; i++)
					command.Parameters.AddWithValue("@p" + i, values[i]);
				return command.ExecuteScalar();
			}
		}
	}
}
