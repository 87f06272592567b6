/*
 * Tests how add-ins reach the desktop application: through the token file that the desktop
 * publishes and TokenManager reads or refuses, through the pipe lock that TorleviaPipeLock asks a
 * started DesktopApplication for, and through a pipeline database opened by
 * ConnectionControlerBase. Each test holds a DesktopApplication in a using block. The database
 * tests go through open, which creates a pipeline, runs seed SQL against its file and then opens
 * the controller with DBStorage access. After saving through TorleviaStorage, they call
 * RemoveDBAccess before querying the file with TestHome.Sql, and check row counts and
 * COLLABORATION journal rows.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

using AlvaFen;
using AlvaFen.Core;
using AlvaFen.Database.EntityModel;
using AlvaFen.Database.Torlevia;
using AlvaFen.Utils;
using Desktop;
using AccessTo = AlvaFen.Core.ConnectionControlerBase.AccessTo;

namespace CrmClient.Tests
{
	/// <summary>
	/// The add-ins' access to the desktop application: its token, its lock and its
	/// pipeline databases.
	/// </summary>
	[Collection(SharedState.Name)]
	public class AccessTests
	{
		[Fact]
		public void TokenPublishedByTheDesktopIsRead()
		{
			using (var desktop = new DesktopApplication("alice", userId: 7))
			{
				// Creating a pipeline is enough for the desktop to list it in the token and to
				// record it as the last one opened.
				string dbGuid = desktop.CreatePipeline("Sales");
				Token token = new TokenManager().GetToken();
				Assert.Equal("alice", token.userProfile.firstname);
				Assert.Equal(7, token.userProfile.user_id);
				Assert.Equal(dbGuid, token.lastOpenedDbGuid);
				TeamPipeline pipeline = Assert.Single(token.teamPipelines);
				// A freshly created pipeline comes back with its file present and marked both
				// expired and a trial, until SetLicence changes that.
				Assert.Equal(Tuple.Create("Sales", dbGuid, true, true, true), Tuple.Create(pipeline.displayName, pipeline.dbGuid, pipeline.dbFileExists, pipeline.expired, pipeline.isTrial));

				var expires = new DateTime(2031, 1, 2, 3, 4, 5, DateTimeKind.Utc);
				desktop.SetLicence(dbGuid, false, false, expires);
				// A new TokenManager reads the token again, so it sees the licence that SetLicence
				// wrote.
				pipeline = new TokenManager().GetToken().teamPipelines.Single();
				Assert.Equal(Tuple.Create(false, false, expires), Tuple.Create(pipeline.expired, pipeline.isTrial, pipeline.expires));
			}
		}

		/// <summary>
		/// Each case is refused with its own exception. A missing or blank file is empty, and text
		/// that is not a JSON object does not parse. The expired flag and a past expiry date are
		/// each enough on their own to refuse a token. A token that passes both expiry checks but
		/// has productFamily 11 is incompatible.
		/// </summary>
		[Theory]
		[InlineData(null, typeof(EmptyToken))]
		[InlineData(" ", typeof(EmptyToken))]
		[InlineData("not json", typeof(JsonParseException))]
		[InlineData("[1]", typeof(JsonParseException))]
		[InlineData("{\"expires\":\"2999-01-01T00:00:00Z\",\"expired\":true,\"productFamily\":12}", typeof(TokenExpired))]
		[InlineData("{\"expires\":\"2001-01-01T00:00:00Z\",\"expired\":false,\"productFamily\":12}", typeof(TokenExpired))]
		[InlineData("{\"expires\":\"2999-01-01T00:00:00Z\",\"expired\":false,\"productFamily\":11}", typeof(TokenIncompatible))]
		public void TokenManagerRefusesTokensItCanNotUse(string json, Type refusal)
		{
			// The store directory is created first, so that File.Delete and File.WriteAllText do
			// not fail on a machine where the desktop never ran.
			Directory.CreateDirectory(DesktopApplication.LocalStorePath);
			if (json == null)
				File.Delete(DesktopApplication.TokenPath);
			else
				File.WriteAllText(DesktopApplication.TokenPath, json);
			Assert.Throws(refusal, () => new TokenManager().GetToken());
		}

		[Fact]
		public void PipeLockGrantedToOneClientAtATime()
		{
			var first = new TorleviaPipeLock();
			var second = new TorleviaPipeLock();
			// With no desktop running, the lock can't be granted.
			Assert.False(first.GetAccess());
			using (var desktop = new DesktopApplication("alice", userId: 7))
			{
				// The lock is only answered once the desktop has been started.
				desktop.Start();
				try
				{
					Assert.True(first.GetAccess());
					Assert.Equal(first.ClientID, desktop.LockHolder);
					// While the first client holds the lock, the second is refused. Once the first
					// releases it, the desktop holds no one and the second can take it.
					Assert.False(second.GetAccess());
					Assert.True(first.RemoveAccess());
					Assert.Null(desktop.LockHolder);
					Assert.True(second.GetAccess());
					Assert.True(second.RemoveAccess());
				}
				finally
				{
					// Pinging is cancelled in the finally block, so both lock objects stop even
					// when an assertion fails.
					first.CancelPinging();
					second.CancelPinging();
				}
			}
		}

		[Fact]
		public void PingAnsweredBothWays()
		{
			var locker = new TorleviaPipeLock();
			int pongs = 0;
			var pinged = new ManualResetEventSlim();
			locker.OnPong += (sender, e) => pongs++;
			locker.OnPing += (sender, e) => pinged.Set();
			locker.Ping();
			// A ping with no desktop to answer raises no OnPong.
			Assert.Equal(0, pongs);
			using (var desktop = new DesktopApplication("alice", userId: 7))
			{
				desktop.Start();
				locker.Ping();
				// Once the desktop runs, one Ping raises OnPong once, before Ping returns.
				Assert.Equal(1, pongs);

				Assert.True(locker.GetAccess());
				// The desktop pings the client that holds the lock. The client's OnPing may come
				// after PingClient returns, so the test waits up to 2000 ms for it.
				Assert.True(desktop.PingClient(locker.ClientID));
				Assert.True(pinged.Wait(2000));
				locker.CancelPinging();
				// After CancelPinging the client no longer answers the desktop, yet it still holds
				// the lock and can release it.
				Assert.False(desktop.PingClient(locker.ClientID));
				Assert.True(locker.RemoveAccess());
			}
		}

		/// <summary>
		/// A controller for a new pipeline database of the desktop, seeded with plain SQL first, with
		/// the pipeline and add-in databases open.
		/// </summary>
		private static ConnectionControlerBase open(DesktopApplication desktop, params Tuple<string, object[]>[] seed)
		{
			string dbGuid = desktop.CreatePipeline("Sales");
			foreach (var statement in seed)
				TestHome.Sql(TorleviaConnectionControler.GetDBFilePath(dbGuid), statement.Item1, statement.Item2);
			return TestHome.Open(new ConnectionControlerBase(dbGuid, "Sales"), AccessTo.DBStorage);
		}

		/// <summary>
		/// Lets seeds be written as row(sql, a, b) through params.
		/// </summary>
		private static Tuple<string, object[]> row(string sql, params object[] values)
		{
			return Tuple.Create(sql, values);
		}

		[Fact]
		public void ControlerOpensAPipelineDatabaseOnlyWhenItExists()
		{
			using (var desktop = new DesktopApplication("alice", userId: 7))
			{
				ConnectionControlerBase controler = open(desktop);
				// The controller's dbID equals the GUID stored inside the database.
				Assert.Equal(controler.dbID, TorleviaStorage.GetDBGuid(controler.connectionControlers.PConnection));
				Assert.Equal("7", controler.DataSources.PStorage.GetCurrentOwnerID());
				MasterRights rights = controler.DataSources.PStorage.GetMasterRightByUserID(7);
				// The desktop's user 7 gets level 2 on all four rights, while user 8 has no rights
				// row and gets null.
				Assert.Equal(new[] { 2, 2, 2, 2 }, new[] { rights.AccessAccountsAndContacts, rights.AccessPrivateAccountsAndContacts, rights.AccessDocumentsExT, rights.AccessPublicOpPtYS });
				Assert.Null(controler.DataSources.PStorage.GetMasterRightByUserID(8));
				Assert.NotNull(controler.DataSources.OAStorage);
				Assert.True(controler.RemoveDBAccess(AccessTo.DBStorage));

				// For a GUID with no pipeline, Init and GetDBAccess fail, RemoveDBAccess doesn't
				// throw, and no database file is left behind.
				var gone = new ConnectionControlerBase(Guid.NewGuid().ToString(), "Gone");
				Assert.False(gone.Init());
				Assert.False(gone.GetDBAccess(AccessTo.Database));
				gone.RemoveDBAccess(AccessTo.Database);
				Assert.False(File.Exists(gone.connectionControlers.PConnection.dbPath));
			}
		}

		[Fact]
		public void AddressBookSavedWithJournalAndFound()
		{
			using (var desktop = new DesktopApplication("alice", userId: 7))
			{
				ConnectionControlerBase controler = open(desktop);
				TorleviaStorage storage = controler.DataSources.PStorage;
				string accountId = Guid.NewGuid().ToString(), contactId = Guid.NewGuid().ToString();
				Assert.Equal(accountId, storage.SetAddressBook(new UpTimeAddressBook { Organization = "Acme", Created = DateTime.Now }, accountId, TorleviaStorage.AddressBookEntityType.Account, 7, DateTime.Now));
				Assert.Equal(contactId, storage.SetAddressBook(new UpTimeAddressBook { FirstName = "John", Surname = "Doe", Company = "Acme", Created = DateTime.Now }, contactId, TorleviaStorage.AddressBookEntityType.Contact, 7, DateTime.Now));
				// Saving again under contactId updates the contact rather than adding one, so 175
				// counts 2 rows and not 3.
				Assert.Equal(contactId, storage.SetAddressBook(new UpTimeAddressBook { FirstName = "Jon", Surname = "Doe", Company = "Acme" }, contactId, TorleviaStorage.AddressBookEntityType.Contact, 7, DateTime.Now));

				Assert.Equal("Acme", storage.GetAccount(accountId).Organization);
				// GetAccount and GetContact each find only rows of their own type.
				Assert.Null(storage.GetAccount(contactId));
				Assert.Null(storage.GetContact(accountId));
				Assert.Equal("Jon", storage.GetContact(contactId).FirstName);
				// FindMappedAccount matches the account's organization, but not a contact's
				// surname.
				Assert.Equal(accountId, storage.FindMappedAccount("Acme", null).ID);
				Assert.Null(storage.FindMappedAccount("Doe", null));
				Assert.True(controler.RemoveDBAccess(AccessTo.DBStorage));

				string db = controler.connectionControlers.PConnection.dbPath;
				Assert.Equal(2L, TestHome.Sql(db, "SELECT count(*) FROM UPTIME_ADDRESSBOOK"));
				// The contact was saved twice, and its journal rows across the two address-book
				// tables still number two, all marked modified and not yet synced.
				Assert.Equal(2L, TestHome.Sql(db, "SELECT count(*) FROM COLLABORATION WHERE FID = @p0 AND TABLE_NAME IN ('UPTIME_ADDRESSBOOK', 'ADDRESSBOOK_EX') AND MODIFIED = 1 AND SYNC = 0", contactId));
			}
		}

		[Fact]
		public void TaskAndAppointmentSavedWithJournal()
		{
			using (var desktop = new DesktopApplication("alice", userId: 7))
			{
				ConnectionControlerBase controler = open(desktop);
				TorleviaStorage storage = controler.DataSources.PStorage;
				string taskId = Guid.NewGuid().ToString(), appointmentId = Guid.NewGuid().ToString();
				Assert.Equal(taskId, storage.SetTask(new MessageActivity { Subject = "Call", OwnerID = 7, Created = DateTime.Now }, taskId, DateTime.Now));
				Assert.Equal(taskId, storage.SetTask(new MessageActivity { Subject = "Call back", OwnerID = 7 }, taskId, DateTime.Now));
				var start = new DateTime(2030, 5, 6, 7, 8, 9);
				Assert.Equal(appointmentId, storage.SetAppointment(new MessageAppointment { Subject = "Visit", Location = "Berlin", OwnerID = 7, StartDate = start, EndDate = start.AddHours(1) }, appointmentId, DateTime.Now));
				// A new reminder is stored under the ID it is given and returns.
				string reminderId = Guid.NewGuid().ToString();
				Assert.Equal(reminderId, storage.SetReminder(new Reminder { OwnerID = 7, MessageActivityID = taskId, EndDate = start, Created = DateTime.Now, Modified = DateTime.Now }, reminderId, DateTime.Now));
				Assert.Equal(reminderId, storage.GetReminder(null, taskId, 7).ID);

				Assert.Equal("Call back", storage.GetTaskById(taskId).Subject);
				// The task was given no activity type, yet it comes back with "DV-ACTIVITY-1".
				Assert.Equal("DV-ACTIVITY-1", storage.GetTaskById(taskId).ActivityTypesID);
				Assert.Equal("Berlin", storage.GetAppointmentById(appointmentId).Location);
				// The start date is compared within one second, because it makes the round trip
				// through a stored Julian day number.
				Assert.Equal(start, storage.GetAppointmentById(appointmentId).StartDate, TimeSpan.FromSeconds(1));
				Assert.True(controler.RemoveDBAccess(AccessTo.DBStorage));

				string db = controler.connectionControlers.PConnection.dbPath;
				Assert.Equal(1L, TestHome.Sql(db, "SELECT count(*) FROM MESSAGE_ACTIVITY"));
				// Dates are stored as Julian day numbers, which the desktop and the sync queries compare.
				Assert.Equal("real", TestHome.Sql(db, "SELECT typeof(START_DATE) FROM MESSAGE_APPOINTMENT"));
				Assert.Equal(1L, TestHome.Sql(db, "SELECT count(*) FROM COLLABORATION WHERE TABLE_NAME = 'MESSAGE_ACTIVITY' AND FID = @p0 AND MODIFIED = 1", taskId));
				Assert.Equal(1L, TestHome.Sql(db, "SELECT count(*) FROM COLLABORATION WHERE TABLE_NAME = 'MESSAGE_APPOINTMENT' AND FID = @p0 AND MODIFIED = 1", appointmentId));
			}
		}

		[Fact]
		public void OpportunityStagesAndState()
		{
			using (var desktop = new DesktopApplication("alice", userId: 7))
			{
				const string stage = "INSERT INTO UPTIME_STAGE (ID, STAGE_NAME, STAGE_ORDER, IS_DELETED, CREATED, MODIFIED) VALUES (@p0, @p1, @p2, 0, julianday('now'), julianday('now'))";
				// Two stages are seeded: S1 named Qualify with order 1, and S2 named Won with
				// order 2.
				ConnectionControlerBase controler = open(desktop, row(stage, "S1", "Qualify", 1), row(stage, "S2", "Won", 2));
				TorleviaStorage storage = controler.DataSources.PStorage;
				Assert.Equal(new[] { "S1", "S2" }, storage.GetStages().Select(x => x.ID).OrderBy(x => x).ToArray());
				Assert.Equal("Won", storage.GetStage("S2").StageName);

				// GetOpportunityState gives 2 for an opportunity in S2, 1 for an archived one in
				// S1, and 0 for an open one in S1.
				Assert.Equal(2, storage.GetOpportunityState(new UpTimeOpPtY { Stage = "S2" }));
				Assert.Equal(1, storage.GetOpportunityState(new UpTimeOpPtY { Stage = "S1", IsArchive = 1 }));
				Assert.Equal(0, storage.GetOpportunityState(new UpTimeOpPtY { Stage = "S1" }));
				Assert.True(controler.RemoveDBAccess(AccessTo.DBStorage));
			}
		}

		[Fact]
		public void SalesUnitsOfAUser()
		{
			using (var desktop = new DesktopApplication("alice", userId: 7))
			{
				// The unit's ID doubles as its name, since @p0 fills both columns.
				const string unit = "INSERT INTO UPTIME_SALES_UNIT (ID, SALES_UNIT_NAME, PARENT_ID, IS_DELETED, CREATED, MODIFIED) VALUES (@p0, @p0, @p1, @p2, julianday('now'), julianday('now'))";
				const string member = "INSERT INTO UPTIME_SALES_UNIT_MEMBERS (ID, CLIENT_ID, SALES_UNIT_ID, ROLE, CREATED, MODIFIED) VALUES (@p0, @p1, @p2, 1, julianday('now'), julianday('now'))";
				// ROOT is above EAST, OLD is deleted and WEST belongs to user 8. C1, C2 and C3 are
				// each other's parents in a cycle, and user 10 is a member of C1.
				ConnectionControlerBase controler = open(desktop,
					row(unit, "ROOT", null, 0), row(unit, "EAST", "ROOT", 0), row(unit, "OLD", null, 1), row(unit, "WEST", null, 0),
					row(unit, "C1", "C2", 0), row(unit, "C2", "C3", 0), row(unit, "C3", "C1", 0),
					row(member, "m1", 7, "EAST"), row(member, "m2", 7, "OLD"), row(member, "m3", 8, "WEST"), row(member, "m4", 10, "C1"));
				TorleviaStorage storage = controler.DataSources.PStorage;
				// GetSalesUnits includes the deleted unit OLD, while GetActiveSalesUnits leaves it
				// out.
				Assert.Equal(new[] { "EAST", "OLD" }, storage.GetSalesUnits(7).Select(x => x.ID).OrderBy(x => x).ToArray());
				Assert.Equal("EAST", Assert.Single(storage.GetActiveSalesUnits(7)).ID);
				// The units whose messages the user receives: their own and those above them.
				Assert.Equal(new[] { "EAST", "OLD", "ROOT" }, storage.GetSalesUnitRecursive(storage.GetSalesUnits(7)).Select(x => x.ID).Distinct().OrderBy(x => x).ToArray());
				// Units whose parents form a cycle are each taken once.
				Assert.Equal(new[] { "C1", "C2", "C3" }, storage.GetSalesUnitRecursive(storage.GetSalesUnits(10)).Select(x => x.ID).Distinct().OrderBy(x => x).ToArray());
				// A user with no memberships gets an empty list, not null.
				Assert.Empty(storage.GetSalesUnits(9));
				Assert.True(controler.RemoveDBAccess(AccessTo.DBStorage));
			}
		}

		[Fact]
		public void DocumentSavedWithItsFileAndFoundByName()
		{
			using (var desktop = new DesktopApplication("alice", userId: 7))
			{
				ConnectionControlerBase controler = open(desktop);
				TorleviaStorage storage = controler.DataSources.PStorage;
				string documentId = Guid.NewGuid().ToString(), fileId = Guid.NewGuid().ToString();
				byte[] content = { 1, 2, 3, 4 };
				var document = new UpTimeDocuments { Filename = "Offer.docx", FileID = fileId, FileSize = content.Length, OpID = "OP1", StageID = "S1", Position = storage.GetDocMaxPositionOffset("S1", "OP1"), Created = DateTime.Now, Modified = DateTime.Now };
				Assert.True(storage.SetDocumentAndFile(document, new UpTimeFiles { Content = content, Created = DateTime.Now, Modified = DateTime.Now }, documentId, fileId));

				UpTimeDocuments found = storage.GetDocumentByFileName("Offer.docx");
				Assert.Equal(Tuple.Create(documentId, fileId, 1), Tuple.Create(found.ID, found.FileID, found.Position));
				Assert.Equal(content, storage.GetFile(fileId).Content);
				Assert.Equal(2, storage.GetDocMaxPositionOffset("S1", "OP1"));
				Assert.Null(storage.GetDocumentByFileName("Other.docx"));
				Assert.True(controler.RemoveDBAccess(AccessTo.DBStorage));

				string db = controler.connectionControlers.PConnection.dbPath;
				// Saving the document with its file journals one row for each of them.
				Assert.Equal(2L, TestHome.Sql(db, "SELECT count(*) FROM COLLABORATION WHERE (TABLE_NAME = 'UPTIME_DOCUMENTS' AND FID = @p0) OR (TABLE_NAME = 'UPTIME_FILES' AND FID = @p1)", documentId, fileId));
			}
		}
	}
}
