extern alias outlook;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xunit;

using AlvaFen.Database.EntityModel;
using AlvaFen.Database.OfficeAddin;
using AlvaFen.Database.Torlevia;
using AlvaFen.Remapping;
using Desktop;
using AccessTo = AlvaFen.Core.ConnectionControlerBase.AccessTo;
using CrmTask = AlvaFen.Entities.Task;
using CrmAppointment = AlvaFen.Entities.Appointment;
using CrmContact = AlvaFen.Entities.Contact;
using Ol = outlook::Microsoft.Office.Interop.Outlook;
using Controler = outlook::OutlookPlugin.Core.ConnectionControler;

namespace CrmClient.Tests
{
	/// <summary>
	/// What the Outlook add-in's jobs rest on: the conversions between Outlook items and
	/// pipeline rows, the storage calls of the synchronization, its mappings, and the linked-record
	/// pages.
	/// </summary>
	[Collection(SharedState.Name)]
	public class OutlookSyncTests
	{
		private static readonly Type outlookToInternal = typeof(Controler).Assembly.GetType("OutlookPlugin.Remapping.OutlookToInternal");

		/// <summary>
		/// The add-in's controller of a new pipeline of user 7, seeded first (given the database
		/// file), with its pipeline and add-in databases open, as the synchronization holds it.
		/// </summary>
		private static Controler open(DesktopApplication desktop, Action<string> seed = null)
		{
			string db = TestHome.LicensedPipeline(desktop, "Sales");
			if (seed != null)
				seed(TorleviaConnectionControler.GetDBFilePath(db));
			return TestHome.Open(new Controler(db, "Sales"), AccessTo.DBStorage);
		}

		private static Action<string> statements(params string[] sql)
		{
			return db => { foreach (string statement in sql) TestHome.Sql(db, statement); };
		}

		/// <summary>
		/// One pass of SyncTasks or SyncCalendar on the pipeline side: the mappings and the
		/// pipeline's items read as LoadData reads them, Outlook's items as given (OutlookStorage
		/// reads them with COM calls that Mono can't make; outlookSide stands for its marking of
		/// the mappings of items gone from the folder), then the pipeline saved and the mappings
		/// kept as SaveData does. Returns the pipeline's items the pass read.
		/// </summary>
		private static IList pass(string sync, Controler controler, IEnumerable outlookItems, Action<List<Mappings>> outlookSide = null)
		{
			object pass = TestHome.New(typeof(Controler).Assembly.GetType("OutlookPlugin.Synchronization." + sync), controler);
			TestHome.Call(pass, "fromMappings");
			TestHome.Call(pass, "fromTorlevia");
			if (outlookSide != null)
				outlookSide((List<Mappings>)pass.GetType().GetField("mappingItems").GetValue(pass));
			var items = (IList)pass.GetType().GetProperty(sync == "SyncTasks" ? "oTaskItems" : "oAppoitmentItems").GetValue(pass);
			foreach (object item in outlookItems)
				items.Add(item);
			TestHome.Call(pass, "SaveTorleviaData");
			TestHome.Call(pass, "SaveMappingDataItems");
			return (IList)pass.GetType().GetProperty(sync == "SyncTasks" ? "pTaskItems" : "pAppoitmentList").GetValue(pass);
		}

		private static Ol.TaskItem outlookTask(Ol.Application outlook, string subject)
		{
			var item = (Ol.TaskItem)outlook.Session.DefaultStore.GetDefaultFolder(Ol.OlDefaultFolders.olFolderTasks).Items.Add();
			item.Subject = subject;
			item.ReminderSet = true;
			item.ReminderTime = new DateTime(2030, 5, 5, 9, 30, 0, DateTimeKind.Local);
			item.Save();
			return item;
		}

		/// <summary>
		/// New Outlook tasks are created in the pipeline with their reminders and mapped; the next
		/// pass saves an edit (a removed reminder too), deletes what was deleted in Outlook, and
		/// keeps the pipeline's copy where it is the newer one.
		/// </summary>
		[Fact]
		public void TaskSyncSavesOutlooksTasksToThePipeline()
		{
			var outlook = new Ol.Application();
			Ol.TaskItem edited = outlookTask(outlook, "Call Acme"), deleted = outlookTask(outlook, "Visit Beta"), conflicting = outlookTask(outlook, "Mail Gamma");
			edited.Body = "About the offer";
			edited.Status = Ol.OlTaskStatus.olTaskInProgress;
			edited.Importance = Ol.OlImportance.olImportanceHigh;
			edited.DueDate = new DateTime(2030, 5, 6, 0, 0, 0, DateTimeKind.Local);
			edited.UserProperties.Add("AssignedOpptyID", Ol.OlUserPropertyType.olText).Value = "O1";
			edited.Save();
			Func<Ol.TaskItem, CrmTask> read = item => (CrmTask)TestHome.Call(outlookToInternal, "ToTask", item, "alice", 7);
			Assert.False(read(edited)._Reminder.isDeleted);
			using (var desktop = new DesktopApplication("alice", userId: 7))
			{
				Controler controler = open(desktop);
				TorleviaStorage storage = controler.DataSources.PStorage;
				OAStorage mappings = controler.DataSources.OAStorage;
				pass("SyncTasks", controler, new[] { edited, deleted, conflicting }.Select(read));
				string editedId = mappings.GetTorleviaEntityID(edited.EntryID, OAStorage.EntityType.Task), deletedId = mappings.GetTorleviaEntityID(deleted.EntryID, OAStorage.EntityType.Task);
				string conflictingId = mappings.GetTorleviaEntityID(conflicting.EntryID, OAStorage.EntityType.Task);
				// Meanwhile the desktop changed one of them.
				storage.SetTask(new MessageActivity { Subject = "Mail Gamma today", OwnerID = 7 }, conflictingId, DateTime.UtcNow.AddMinutes(1));

				edited.Subject = "Call Acme back";
				edited.ReminderSet = false;
				edited.Save();
				conflicting.Subject = "Mail Gamma tomorrow";
				conflicting.Save();
				IList pipeline = pass("SyncTasks", controler, new[] { edited, conflicting }.Select(read),
					outlookSide: list => list.Single(x => x.OutlookEntityID == deleted.EntryID).Deleted = DateTime.UtcNow);
				CrmTask saved = pipeline.Cast<CrmTask>().Single(x => x.ID == editedId);
				Assert.Equal(Tuple.Create("Call Acme", "About the offer", 2, 3, "O1", false), Tuple.Create(saved.Subject, saved.Description, saved.Status, saved.Priority, saved.OpptyID, saved.isDeleted));
				Assert.Equal(edited.DueDate.ToUniversalTime(), saved.EndDate);
				Assert.Equal(edited.ReminderTime.ToUniversalTime(), saved._Reminder.EndDate);

				Assert.Equal("Call Acme back", storage.GetTaskById(editedId).Subject);
				Assert.Equal(1, storage.GetReminder(null, editedId, 7).IsDeleted);
				Assert.Equal(1, storage.GetTaskById(deletedId).IsDeleted);
				// Its loaded copy is marked deleted, so it is not made again in Outlook.
				Assert.True(pipeline.Cast<CrmTask>().Single(x => x.ID == deletedId).isDeleted);
				Assert.Equal(1, storage.GetReminder(null, deletedId, 7).IsDeleted);
				Assert.Equal("Mail Gamma today", storage.GetTaskById(conflictingId).Subject);
				Assert.Equal(0, storage.GetReminder(null, conflictingId, 7).IsDeleted);
				Assert.True(controler.RemoveDBAccess(AccessTo.DBStorage));
			}
		}

		/// <summary>
		/// A new Outlook appointment is created in the pipeline with its reminder (kept as the time
		/// it rings, in UTC) and mapped; an edit in Outlook is saved by the next pass, also when the
		/// user has appointments of colleagues.
		/// </summary>
		[Fact]
		public void CalendarSyncSavesOutlooksAppointmentsToThePipeline()
		{
			var outlook = new Ol.Application();
			var item = (Ol.AppointmentItem)outlook.Session.DefaultStore.GetDefaultFolder(Ol.OlDefaultFolders.olFolderCalendar).Items.Add();
			item.Subject = "Visit Acme";
			item.Location = "Berlin";
			item.Start = new DateTime(2030, 5, 6, 10, 0, 0, DateTimeKind.Local);
			item.End = item.Start.AddHours(1);
			item.ReminderSet = true;
			item.ReminderMinutesBeforeStart = 15;
			item.Save();
			Func<CrmAppointment> read = () => (CrmAppointment)TestHome.Call(outlookToInternal, "ToAppointment", item, 7);
			Assert.False(read()._Reminder.isDeleted);
			using (var desktop = new DesktopApplication("alice", userId: 7))
			{
				Controler controler = open(desktop, statements(
					"INSERT INTO UPTIME_CLIENTS (ID, FIRSTNAME, LASTNAME, IS_DELETED) VALUES (8, 'bob', 'Brown', 0)",
					"INSERT INTO MESSAGE_APPOINTMENT (ID, SUBJECT, OWNER_ID, DELEGATED_CLIENT_ID, START_DATE, END_DATE, IS_DELETED, CREATED, MODIFIED) VALUES ('M8', 'Team meeting', 8, 0, julianday('2030-05-07 09:00'), julianday('2030-05-07 10:00'), 0, julianday('now'), julianday('now'))",
					"INSERT INTO RECIPIENT_CLIENT (ID, MESSAGE_ID, CLIENTS_ID) VALUES ('r1', 'M8', 7)",
					"INSERT INTO RECIPIENTS_RESPONSES (ID, MESSAGE_APPOINTMENT_ID, UPTIME_CLIENT_ID, TYPE) VALUES ('a1', 'M1', 7, 1)"));
				TorleviaStorage storage = controler.DataSources.PStorage;
				pass("SyncCalendar", controler, new[] { read() });
				string id = controler.DataSources.OAStorage.GetTorleviaEntityID(item.EntryID, OAStorage.EntityType.Appointment);

				item.Location = "Hamburg";
				item.Save();
				IList pipeline = pass("SyncCalendar", controler, new[] { read() });
				Assert.Contains(pipeline.Cast<CrmAppointment>(), x => x.ID == "M8");
				// Alice has answered another appointment, not this one.
				Assert.Equal("alice ", storage.GetTentativeAttendes("M8"));
				CrmAppointment saved = pipeline.Cast<CrmAppointment>().Single(x => x.ID == id);
				Assert.Equal(Tuple.Create("Visit Acme", "Berlin", item.StartUTC, item.EndUTC), Tuple.Create(saved.Subject, saved.Location, saved.StartDate, saved.EndDate));
				Assert.Equal(item.StartUTC.AddMinutes(-15), saved._Reminder.EndDate);
				Assert.Equal("Hamburg", storage.GetAppointmentById(id).Location);
				Assert.True(controler.RemoveDBAccess(AccessTo.DBStorage));
			}
		}

		/// <summary>
		/// A contact whose company is an account of the pipeline is linked to it (and remembers the
		/// link); another company stays the contact's own text, and a link the contact had is
		/// dropped and saved.
		/// </summary>
		[Theory]
		[InlineData("Acme", "A1", null)]
		[InlineData("Unknown Ltd", null, null)]
		[InlineData("Unknown Ltd", null, "A1")]
		public void OutlookContactSavedToThePipelineAndReadBack(string company, string accountId, string storedLink)
		{
			var outlook = new Ol.Application();
			var item = (Ol.ContactItem)outlook.Session.DefaultStore.GetDefaultFolder(Ol.OlDefaultFolders.olFolderContacts).Items.Add();
			item.FirstName = "John";
			item.LastName = "Doe";
			item.CompanyName = company;
			item.Email1Address = "john@acme.test";
			item.MobileTelephoneNumber = "+49 170";
			item.HomeTelephoneNumber = "+49 30";
			if (storedLink != null)
				item.UserProperties.Add("AssignedAccountID", Ol.OlUserPropertyType.olText).Value = storedLink;
			item.Save();
			DateTime modified = item.LastModificationTime;
			DateTime lastSync = DateTime.UtcNow.AddMinutes(-1);
			using (var desktop = new DesktopApplication("alice", userId: 7))
			{
				Controler controler = open(desktop, statements("INSERT INTO UPTIME_ADDRESSBOOK (ID, TYPE, ORGANIZATION, OWNER_ID, IS_DELETED, MODIFIED) VALUES ('A1', 1, 'Acme', 7, 0, julianday('2020-01-01'))"));
				TorleviaStorage storage = controler.DataSources.PStorage;
				var contact = (CrmContact)TestHome.Call(outlookToInternal, "ToContact", item, storage, controler.dbID);
				Assert.Equal(accountId, contact.AccountID);
				Assert.Equal(accountId ?? "", (string)item.UserProperties["AssignedAccountID"].Value);
				Assert.Equal(accountId != null || storedLink != null, item.LastModificationTime != modified);
				string id = Guid.NewGuid().ToString();
				Assert.Equal(id, storage.SetAddressBook(new InternalToTorlevia().ToContact(contact), id, TorleviaStorage.AddressBookEntityType.Contact, 7, contact.Modified));

				UpTimeAddressBook row = Assert.Single(storage.GetContacts(lastSync, 7));
				CrmContact back = new TorleviaToInternal().ToContact(row, storage);
				Assert.Equal(Tuple.Create(id, "John", "Doe", company, accountId), Tuple.Create(back.ID, back.FirstName, back.Lastname, back.Company, back.AccountID));
				Assert.Equal(Tuple.Create("john@acme.test", "+49 170", "+49 30"), Tuple.Create(back.Email, back.PhoneMobile, back.PhoneHome));
				Assert.True(controler.RemoveDBAccess(AccessTo.DBStorage));
			}
		}

		/// <summary>
		/// A mail made a lead: named by its subject, rated by its importance, with the sender as
		/// quick contact (from the sender's Outlook contact when there is one, else from the
		/// sender's name), saved to the pipeline as a lead.
		/// </summary>
		[Theory]
		[InlineData("John Doe <john@acme.test>", true, "Acme", "Doe, John", "+49 30")]
		[InlineData("Jane Smith <jane@beta.test>", false, null, "Smith, Jane", null)]
		public void MailBecomesALeadOfItsSender(string sender, bool knownContact, string account, string contact, string phone)
		{
			var outlook = new Ol.Application();
			if (knownContact)
			{
				var known = (Ol.ContactItem)outlook.Session.DefaultStore.GetDefaultFolder(Ol.OlDefaultFolders.olFolderContacts).Items.Add();
				known.FirstName = "John";
				known.LastName = "Doe";
				known.CompanyName = "Acme";
				known.Email1Address = "john@acme.test";
				known.BusinessTelephoneNumber = "+49 30";
				known.Save();
			}
			var mail = (Ol.MailItem)outlook.Session.DefaultStore.GetDefaultFolder(Ol.OlDefaultFolders.olFolderInbox).Items.Add();
			mail.Subject = "Two machines";
			mail.Body = "Please send an offer.";
			mail.Importance = Ol.OlImportance.olImportanceHigh;
			mail.Sent = true;
			((dynamic)mail).Sender = ((dynamic)outlook.Session.CreateRecipient(sender)).AddressEntry;
			mail.Save();
			using (var desktop = new DesktopApplication("alice", userId: 7))
			{
				Controler controler = open(desktop);
				TorleviaStorage storage = controler.DataSources.PStorage;
				var lead = (UpTimeOpPtY)TestHome.Call(typeof(Controler).Assembly.GetType("OutlookPlugin.Remapping.DirectMapping"), "ToLead", mail, (int?)7, "DV-PRIVATE_UNIT");
				Assert.Equal(lead.ID, storage.SetOpportunity(lead));
				UpTimeOpPtY saved = storage.GetLead(lead.ID);
				Assert.Equal(Tuple.Create("Two machines", "Please send an offer.", 7, 100, "DV-PRIVATE_UNIT"), Tuple.Create(saved.OpportunityName, saved.OpportunityDescription, saved.OwnerID.Value, saved.Ranking, saved.SalesUnitID));
				Assert.Equal(Tuple.Create(account, contact, sender.Split('<', '>')[1], phone), Tuple.Create(saved.QuickAccountName, saved.QuickContactName, saved.QuickEmail, saved.QuickPhone));
				Assert.True(controler.RemoveDBAccess(AccessTo.DBStorage));
			}
		}

		/// <summary>
		/// The tasks a user synchronizes: their own, those delegated to them and those sent to them
		/// or to a sales unit they belong to (or one above it); not other users' tasks.
		/// </summary>
		[Theory]
		[InlineData(7, null, null, null, true)]
		[InlineData(8, 7, null, null, true)]
		[InlineData(8, null, 7, null, true)]
		[InlineData(8, null, null, "ROOT", true)]
		[InlineData(8, null, 9, "WEST", false)]
		public void TasksOfAUserAreOwnedDelegatedOrSentToThem(int owner, int? delegated, int? recipient, string recipientUnit, bool synchronized)
		{
			using (var desktop = new DesktopApplication("alice", userId: 7))
			{
				string id = Guid.NewGuid().ToString();
				Controler controler = open(desktop, db =>
				{
					statements("INSERT INTO UPTIME_SALES_UNIT (ID, SALES_UNIT_NAME, PARENT_ID, IS_DELETED) VALUES ('ROOT', 'Root', NULL, 0), ('EAST', 'East', 'ROOT', 0), ('WEST', 'West', NULL, 0)",
						"INSERT INTO UPTIME_SALES_UNIT_MEMBERS (ID, CLIENT_ID, SALES_UNIT_ID, ROLE) VALUES ('m1', 7, 'EAST', 1)")(db);
					TestHome.Sql(db, "INSERT INTO MESSAGE_ACTIVITY (ID, SUBJECT, OWNER_ID, DELEGATED_CLIENT_ID, IS_DELETED, CREATED, MODIFIED) VALUES (@p0, 'Call', @p1, @p2, 0, julianday('now'), julianday('now'))", id, owner, delegated ?? 0);
					if (recipient.HasValue)
						TestHome.Sql(db, "INSERT INTO RECIPIENT_CLIENT (ID, MESSAGE_ID, CLIENTS_ID) VALUES ('r1', @p0, @p1)", id, recipient.Value);
					if (recipientUnit != null)
						TestHome.Sql(db, "INSERT INTO RECIPIENT_SALES_UNIT (ID, MESSAGE_ID, SALES_UNIT_ID) VALUES ('r2', @p0, @p1)", id, recipientUnit);
				});
				TorleviaStorage storage = controler.DataSources.PStorage;
				Assert.Equal(synchronized, storage.GetTasks(DateTime.UtcNow.AddMinutes(-1), 0, 7).Any(x => x.ID == id));
				Assert.True(controler.RemoveDBAccess(AccessTo.DBStorage));
			}
		}

		/// <summary>
		/// A task deleted in the pipeline, or one the user no longer follows, comes to the
		/// synchronization as deleted, so it is removed from Outlook.
		/// </summary>
		[Fact]
		public void DeletedOrUnfollowedTasksComeBackDeleted()
		{
			using (var desktop = new DesktopApplication("alice", userId: 7))
			{
				string deleted = Guid.NewGuid().ToString(), unfollowed = Guid.NewGuid().ToString(), kept = Guid.NewGuid().ToString();
				Controler controler = open(desktop, db => TestHome.Sql(db, "INSERT INTO MESSAGE_STATUS (ID, MESSAGE_ID, STATUS, OWNER_ID, MODIFIED) VALUES ('s1', @p0, 2, 7, julianday('now'))", unfollowed));
				TorleviaStorage storage = controler.DataSources.PStorage;
				foreach (string id in new[] { deleted, unfollowed, kept })
					storage.SetTask(new MessageActivity { Subject = "Call", OwnerID = 7, Created = DateTime.UtcNow }, id, DateTime.UtcNow);
				Assert.True(storage.SetEntityToDel<MessageActivity>(deleted));
				Assert.False(storage.SetEntityToDel<MessageActivity>("unknown"));

				var tasks = storage.GetTasks(DateTime.UtcNow.AddMinutes(-1), 0, 7).ToDictionary(x => x.ID, x => new TorleviaToInternal().ToTask(x, null).isDeleted);
				Assert.True(tasks[deleted]);
				Assert.True(tasks[unfollowed]);
				Assert.False(tasks[kept]);
				Assert.True(controler.RemoveDBAccess(AccessTo.DBStorage));
				Assert.Equal(1L, TestHome.Sql(controler.connectionControlers.PConnection.dbPath, "SELECT count(*) FROM COLLABORATION WHERE TABLE_NAME = 'MESSAGE_ACTIVITY' AND FID = @p0 AND MODIFIED = 1", deleted));
			}
		}

		/// <summary>
		/// The synchronization keeps one folder per kind (made again when deleted) and one mapping
		/// per item, by the entity types SyncBase, Sync* and LinkedInfoLoader use; a mapping
		/// deleted in Outlook keeps the time the synchronization compares.
		/// </summary>
		[Fact]
		public void FolderAndItemMappingsAsTheSynchronizationKeepsThem()
		{
			using (var desktop = new DesktopApplication("alice", userId: 7))
			{
				Controler controler = open(desktop);
				OAStorage mappings = controler.DataSources.OAStorage;
				var folders = new[] { OAStorage.EntityType.ContactFolder, OAStorage.EntityType.CalendarFolder, OAStorage.EntityType.TaskFolder };
				foreach (var folder in folders)
					Assert.True(mappings.SetMappingsItemP(new Mappings { OutlookEntityID = "F-" + folder, EntityType = (int)folder, IsDeleted = 0, TorleviaEntityID = "" }));
				Assert.True(mappings.SetMappingsItemP(new Mappings { OutlookEntityID = "F2-TaskFolder", EntityType = (int)OAStorage.EntityType.TaskFolder, IsDeleted = 0, TorleviaEntityID = "" }));
				Assert.Equal(new[] { "F-ContactFolder", "F-CalendarFolder", "F2-TaskFolder" }, folders.Select(x => mappings.GetActiveFolderID(x)).ToArray());

				Assert.True(mappings.SetMappingsItemP(new Mappings { OutlookEntityID = "OT1", TorleviaEntityID = "T1", EntityType = (int)OAStorage.EntityType.Task }));
				Assert.True(mappings.SetMappingsItemP(new Mappings { OutlookEntityID = "OA1", TorleviaEntityID = "A1", EntityType = (int)OAStorage.EntityType.Appointment }));
				Assert.True(mappings.SetMappingsItemP(new Mappings { OutlookEntityID = "OC1", TorleviaEntityID = "C1", EntityType = (int)OAStorage.EntityType.Contact }));
				Assert.Equal("T1", mappings.GetTorleviaEntityID("OT1", OAStorage.EntityType.Task));
				Assert.Equal("A1", mappings.GetTorleviaEntityID("OA1", OAStorage.EntityType.Appointment));
				Assert.Equal("C1", mappings.GetTorleviaEntityID("OC1", OAStorage.EntityType.Contact));
				Assert.Null(mappings.GetTorleviaEntityID("OT1", OAStorage.EntityType.Appointment));

				var deletedAt = new DateTime(2030, 1, 2, 3, 4, 5, DateTimeKind.Utc);
				Assert.True(mappings.SetMappingsItemP(new Mappings { OutlookEntityID = "OT1", TorleviaEntityID = "T1", EntityType = (int)OAStorage.EntityType.Task, IsDeleted = 1, Deleted = deletedAt }));
				Mappings task = Assert.Single(mappings.GetMappingsByEntityType(OAStorage.EntityType.Task));
				// The time comes back as local time, as OutlookStorage reads it (ToUniversalTime).
				Assert.Equal(Tuple.Create("OT1", 1, deletedAt), Tuple.Create(task.OutlookEntityID, task.IsDeleted, task.Deleted.Value.ToUniversalTime()));
				Assert.True(controler.RemoveDBAccess(AccessTo.DBStorage));
			}
		}

		/// <summary>
		/// The linked-record page of a mail's opportunity or lead, and of a contact's account (or
		/// an item's contact): the template of the record's kind, filled with the record and the
		/// records it links to.
		/// </summary>
		[Theory]
		[InlineData("OpptyLeadInfo", "O1", "OpportunityTypeName", "Big deal|Qualify|Acme|Doe, John|john@acme.test|02.01.2030|East|alice")]
		[InlineData("OpptyLeadInfo", "L1", "LeadTypeName", "Hot lead|East|alice")]
		[InlineData("AddressBookInfo", "A1", "AccountTypeName", "Acme|Machinery|Berlin|Germany|info@acme.test|East|alice")]
		[InlineData("AddressBookInfo", "C1", "ContactTypeName", "Doe, John|Buyer|john@acme.test|Acme|info@acme.test|East|alice")]
		public void LinkedRecordPageShowsTheRecord(string page, string id, string kind, string values)
		{
			using (var desktop = new DesktopApplication("alice", userId: 7))
			{
				Controler controler = open(desktop, statements(
					"INSERT INTO UPTIME_SALES_UNIT (ID, SALES_UNIT_NAME, IS_DELETED) VALUES ('U1', 'East', 0)",
					"INSERT INTO UPTIME_INDUSTRIES (ID, INDUSTRY_NAME) VALUES ('I1', 'Machinery')",
					"INSERT INTO UPTIME_ADDRESSBOOK (ID, TYPE, ORGANIZATION, INDUSTRIES_ID, CITY, COUNTRY, PHONE1, EMAIL1, OWNER_ID, SALES_UNIT_ID, IS_DELETED) VALUES ('A1', 1, 'Acme', 'I1', 'Berlin', 'Germany', '+49 30 1', 'info@acme.test', 7, 'U1', 0)",
					"INSERT INTO UPTIME_ADDRESSBOOK (ID, TYPE, FIRST_NAME, SURNAME, POSITION, ACCOUNT_ID, PHONE1, EMAIL1, OWNER_ID, SALES_UNIT_ID, IS_DELETED) VALUES ('C1', 0, 'John', 'Doe', 'Buyer', 'A1', '+49 30 2', 'john@acme.test', 7, 'U1', 0)",
					"INSERT INTO UPTIME_STAGE (ID, STAGE_NAME, STAGE_ORDER, IS_DELETED) VALUES ('S1', 'Qualify', 1, 0), ('S2', 'Won', 2, 0)",
					"INSERT INTO UPTIME_CURRENCY (ID, CODE, SYMBOL, IS_BASE, IS_DELETED) VALUES ('EUR', 'EUR', '€', 1, 0)",
					"INSERT INTO UPTIME_OPPTY (ID, OPPORTUNITY_NAME, OPPORTUNITY_DESCRIPTION, STAGE, OPPORTUNITY_VALUE, CURRENCY_ID, CLOSING_DATE, RANKING, CUSTOMER_ACCOUNT, KEYCUSTOMER_CONTACT, OWNER_ID, SALES_UNIT_ID, IS_ARCHIVE, IS_DELETED) VALUES ('O1', 'Big deal', 'Two machines', 'S1', 1234.5, 'EUR', julianday('2030-01-02'), 45, 'A1', 'C1', 7, 'U1', 0, 0)",
					"INSERT INTO UPTIME_OPPTY (ID, OPPORTUNITY_NAME, STAGE, RANKING, QUICK_EMAIL, QUICK_PHONE, OWNER_ID, SALES_UNIT_ID, IS_ARCHIVE, IS_DELETED) VALUES ('L1', 'Hot lead', '0', 100, 'lead@hot.test', '+49 40', 7, 'U1', 0, 0)"));
				object info = TestHome.New(typeof(Controler).Assembly.GetType("OutlookPlugin.Forms.LinkedInfo." + page), controler.dbID, id);
				string html = (string)TestHome.Call(info, "GetContent", controler);
				Assert.DoesNotContain("{!#", html);
				string kindName = AlvaFen.LocalContent.GetLanguageHelper().GetText(kind);
				Assert.NotEqual("", kindName);
				Assert.Contains(kindName, html);
				foreach (string value in values.Split('|'))
					Assert.Contains(System.Security.SecurityElement.Escape(value), html);
				Assert.True(controler.RemoveDBAccess(AccessTo.DBStorage));
			}
		}
	}
}
