using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;
using Xunit;

using AlvaFen.Database.Torlevia;
using AlvaFen.Utils;
using Desktop;
using DocumentManager.DataProvider;
using DocumentManager.DataVirtualization;
using DM = DocumentManager.LocalContent;

namespace CrmClient.Tests
{
	/// <summary>
	/// The parts of the document manager (DocumentManager) that run without WPF: its record lists read
	/// page by page from the active pipeline, their default columns, the file to save and the
	/// access state.
	/// </summary>
	[Collection(SharedState.Name)]
	public class DocumentManagerTests
	{
		/// <summary>
		/// A record of a page's list. The pages' own row types (VirtualEntities) hold WPF images,
		/// which Mono can't load; the storage maps the same columns by name into this one.
		/// </summary>
		public class Row
		{
			public int COUNTER { get; set; }
			public string ID { get; set; }
			public string Name { get; set; }
		}

		/// <summary>
		/// A page's rows as TorleviaStorage.LoadDataAddressbook, LoadDataOppty and LoadDocuments
		/// read them (search, owner, sort, then a page or the count), through the storage's own
		/// query builders and reader; the first two without an entity subtype filter.
		/// </summary>
		private static List<Row> listRows(TorleviaStorage storage, string page, TorleviaStorage.SqlQueryParams p)
		{
			var args = new object[] { p.ColumnsList, p.SearchText, null };
			string like = (string)TestHome.Call(storage, "SQLLikeBuilderParam", args);
			var parameters = (List<SQLiteParameter>)args[2];
			object sql;
			if (page == "Document")
			{
				parameters.Add(new SQLiteParameter("addressbid", p.AccountId));
				sql = TestHome.Call(storage, "getDocumentQuery", p.AccountId, null, like, p.SortBy, p.Offset, p.Limit, p.SortDirection, p.AddRowCounter);
			}
			else
			{
				parameters.Add(new SQLiteParameter("ownerID", p.OwnerID));
				sql = page == "AddressBook"
					? TestHome.Call(storage, "getGetAddressbookQuery", p.OwnerID, like, p.SortBy, p.Offset, p.Limit, p.SortDirection, p.AddRowCounter, "")
					: TestHome.Call(storage, "getGetOpportunityQuery", p.OwnerID, like, p.SortBy, p.Offset, p.Limit, p.SortDirection, p.AddRowCounter, "", p.IgnoreOpptyRoles);
			}
			MethodInfo reader = typeof(TorleviaStorage).GetMethod("RetrieveEntitiesBySQLGenericParam", BindingFlags.NonPublic | BindingFlags.Instance).MakeGenericMethod(typeof(Row));
			return (List<Row>)reader.Invoke(storage, new object[] { sql, parameters.ToArray(), false });
		}

		/// <summary>
		/// A pipeline of user 7 with four address book entries of theirs (sorted by name: Acme,
		/// Beta, "Doe, John ", Gamma), one of user 8, an opportunity and a document of Acme.
		/// </summary>
		private static string seededPipeline(DesktopApplication desktop)
		{
			string db = TestHome.LicensedPipeline(desktop, "Sales");
			string path = TorleviaConnectionControler.GetDBFilePath(db);
			TestHome.Sql(path, "INSERT INTO UPTIME_SALES_UNIT (ID, SALES_UNIT_NAME, IS_DELETED) VALUES ('U1', 'East', 0)");
			TestHome.Sql(path, "INSERT INTO UPTIME_CLIENTS (ID, FIRSTNAME, LASTNAME, IS_DELETED) VALUES (8, 'bob', 'Brown', 0)");
			const string entry = "INSERT INTO UPTIME_ADDRESSBOOK (ID, TYPE, ORGANIZATION, FIRST_NAME, SURNAME, EMAIL1, PHONE1, COUNTRY, OWNER_ID, SALES_UNIT_ID, IS_DELETED) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, '+49 1', 'Germany', @p6, 'U1', 0)";
			TestHome.Sql(path, entry, "A1", 1, "Acme", null, null, "info@acme.test", 7);
			TestHome.Sql(path, entry, "A2", 1, "Gamma", null, null, "info@gamma.test", 7);
			TestHome.Sql(path, entry, "A3", 1, "Beta", null, null, "info@beta.test", 7);
			TestHome.Sql(path, entry, "C1", 0, null, "John", "Doe", "john@acme.test", 7);
			TestHome.Sql(path, entry, "A4", 1, "Other", null, null, "info@other.test", 8);
			TestHome.Sql(path, "INSERT INTO UPTIME_STAGE (ID, STAGE_NAME, STAGE_ORDER, IS_DELETED) VALUES ('S1', 'Qualify', 1, 0)");
			TestHome.Sql(path, "INSERT INTO UPTIME_OPPTY (ID, OPPORTUNITY_NAME, STAGE, OPPORTUNITY_VALUE, CLOSING_DATE, CUSTOMER_ACCOUNT, KEYCUSTOMER_CONTACT, OWNER_ID, SALES_UNIT_ID, IS_DELETED) VALUES ('O1', 'Acme deal', 'S1', 1234.5, julianday('2030-01-02'), 'A1', 'C1', 7, 'U1', 0)");
			TestHome.Sql(path, "INSERT INTO UPTIME_DOCUMENTS (ID, FILENAME, FILESIZE, MODIFIED, ADDRESSBOOK_ID, IS_DELETED) VALUES ('D1', 'Acme offer.docx', 2048, julianday('now'), 'A1', 0)");
			return db;
		}

		/// <summary>
		/// Makes the pipeline the document manager's active one. Its controller manager would hand
		/// over the controller, but ConnectionControlerManager.WrappToAccess names the WPF popups,
		/// which Mono can't load; so the controller it makes for the pipeline (and initialises) is
		/// put in its place.
		/// </summary>
		private static void activate(string dbGuid)
		{
			DM.ActiveDBID = dbGuid;
			var controler = new DocumentManager.Core.ConnectionControler(dbGuid, "Sales");
			controler.Init();
			typeof(DM).GetField("ccontroler", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, controler);
		}

		[Fact]
		public void AddressBookReadPageByPageFromTheActivePipeline()
		{
			SynchronizationContext.SetSynchronizationContext(null);
			using (var desktop = new DesktopApplication("alice", userId: 7))
			{
				activate(seededPipeline(desktop));
				var query = new TorleviaStorage.SqlQueryParams { OwnerID = "7", ColumnsList = new List<string> { "Name", "Email1" }, SortBy = "Name", SortDirection = "ASC" };
				// As AddressBookPage builds it: the storage of the active controller, read under the
				// access the provider takes.
				var operation = new DataOperation<Row>(query, p => listRows(DM.GetActiveCControler().DataSources.PStorage, "AddressBook", p));
				int refused = 0;
				var provider = new DataProvider<Row>(operation, () => refused++);
				var rows = new AsyncVirtualizingCollection<Row>(provider, 2, 60000);
				var completed = new AutoResetEvent(false);
				rows.CollectionChangeCompleted += (sender, e) => completed.Set();

				// The count and each page are read in the background; the list resets once counted.
				Assert.Empty(rows);
				Assert.True(completed.WaitOne(5000));
				Assert.Equal(4, rows.Count);
				DataWrapper<Row> third = rows[2];
				Assert.True(completed.WaitOne(5000));
				Assert.Equal(Tuple.Create(2, "Doe, John "), Tuple.Create(third.Index, third.Data.Name));

				// Going through the list reads every page, as the pages' FindFileName does.
				Assert.Equal(new[] { "Acme", "Beta", "Doe, John ", "Gamma" }, rows.Select(x => x.Data.Name).ToArray());
				Assert.Equal(3, rows.IndexOf(rows.Last()));
				Assert.Equal(-1, rows.IndexOf(new DataWrapper<Row>(1)));
				Assert.Throws<ArgumentOutOfRangeException>(() => rows[4]);
				Assert.Empty(provider.FetchRange(4, 2));
				Assert.Equal(0, refused);
			}
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void ProviderReportsRefusedOrFailedReadsAndGivesNoRows(bool pipelineKnown)
		{
			using (var desktop = new DesktopApplication("alice", userId: 7))
			{
				// A pipeline whose database is gone refuses access; a known one fails in the read.
				activate(pipelineKnown ? TestHome.LicensedPipeline(desktop, "Sales") : Guid.NewGuid().ToString());
				int refused = 0;
				var operation = new DataOperation<Row>(new TorleviaStorage.SqlQueryParams(), p => { throw new SQLiteException("no such column: Nmae"); });
				var provider = new DataProvider<Row>(operation, () => refused++);
				Assert.Equal(0, provider.FetchCount());
				Assert.Empty(provider.FetchRange(0, 10));
				Assert.Equal(2, refused);
			}
		}

		/// <summary>
		/// The names of the default column lists are the columns the pages search and sort the
		/// storage's list queries by; the address book's Email column sorts by Email1
		/// (VirtualEntities.AddressBook's SortAliasOf).
		/// </summary>
		[Theory]
		[InlineData("DefaultAddressBookVisibleColumns", "AddressBook", "Acme")]
		[InlineData("DefaultPipelineVisibleColumns", "Pipeline", "Acme deal")]
		[InlineData("DefaultDocumentVisibleColumns", "Document", "Acme offer.docx")]
		public void DefaultColumnsAreColumnsOfTheListQueries(string resource, string page, string name)
		{
			string columns = new ResourceManager("DocumentManager.Properties.Resources", typeof(DM).Assembly).GetString(resource);
			List<string> sortColumns = columns.Split(';').Select(x => x == "Email" ? "Email1" : x).ToList();
			Assert.True(sortColumns.Count >= 4, columns);
			using (var desktop = new DesktopApplication("alice", userId: 7))
			{
				var controler = TestHome.Open(new AlvaFen.Core.ConnectionControlerBase(seededPipeline(desktop), "Sales"), AlvaFen.Core.ConnectionControlerBase.AccessTo.Database);
				foreach (string column in sortColumns)
				{
					var query = new TorleviaStorage.SqlQueryParams { OwnerID = "7", AccountId = "A1", ColumnsList = sortColumns, SearchText = "acme", SortBy = column, SortDirection = "DESC", Limit = 10 };
					Assert.Contains(name, listRows(controler.DataSources.PStorage, page, query).Select(x => x.Name));
				}
				Assert.True(controler.RemoveDBAccess(AlvaFen.Core.ConnectionControlerBase.AccessTo.Database));
			}
		}

		[Fact]
		public void FileToSaveMustExistAndFitTheLimit()
		{
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".docx");
			Assert.Throws<FileNotFoundException>(() => DM.GetFilePath(path));
			// A record chosen without a file stores that there is none.
			Assert.Null(DM.GetFilePath(null));
			Assert.Null(DM.GetFileName(null));

			File.WriteAllBytes(path, new byte[] { 1, 2, 3 });
			Assert.Equal(path, DM.GetFilePath(path));
			Assert.Equal(Path.GetFileName(path), DM.GetFileName(null));
			Assert.Equal("Offer.docx", DM.GetFileName("Offer.docx"));
			using (var file = new FileStream(path, FileMode.Open))
				file.SetLength(30 * 1024 * 1024 + 1);
			Assert.Throws<FileIsTooLarge>(() => DM.GetFilePath());
			File.Delete(path);
			Assert.Throws<FileNotFoundException>(() => DM.GetFilePath());
		}

		/// <summary>
		/// The main window locks itself when the user may not save documents to the active
		/// pipeline, or when its rights can't be read (no pipeline chosen).
		/// </summary>
		[Theory]
		[InlineData(2, true)]
		[InlineData(1, false)]
		[InlineData(null, null)]
		public void DocumentRightDecidesAccess(int? documentRight, bool? granted)
		{
			using (var desktop = new DesktopApplication("alice", userId: 7))
			{
				string db = TestHome.LicensedPipeline(desktop, "Sales");
				activate(db);
				if (documentRight.HasValue)
					TestHome.Sql(TorleviaConnectionControler.GetDBFilePath(db), "UPDATE MASTER_RIGHTS SET ACCESS_DOCUMENTS_EXT = @p0", documentRight.Value);
				else
					DM.ActiveDBID = null;
				Assert.Equal(granted, DM.AccessGranted(null, true, true));
				Assert.Equal(granted, DM.AccessGranted(null, false, false));
				Assert.Equal(false, DM.AccessGranted(false, false, false));
				Assert.Equal(granted, DM.AccessGranted(null, false, false));
			}
		}
	}
}
