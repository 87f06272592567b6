/*
 * Checks the core library: the runtime settings and version check the Office loader reads,
 * language texts chosen by LCID, the local logger, language and registry helpers, and the two
 * SQLite storages (pipeline opportunities through TorleviaStorage, add-in mappings and settings
 * through OAStorage). Each test builds its own objects. The shared xUnit collection keeps these
 * tests from running in parallel with other classes in the same collection.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

using AlvaFen;
using AlvaFen.Database.EntityModel;
using AlvaFen.Database.OfficeAddin;
using AlvaFen.Database.Torlevia;
using AlvaFen.Languages;
using AlvaFen.Utils;
using Desktop;

namespace CrmClient.Tests
{
	/// <summary>
	/// The core library and the runtime settings the Office loader reads.
	/// </summary>
	[Collection(SharedState.Name)]
	public class CoreTests
	{
		[Theory]
		[InlineData("Outlook", "OutlookPlugin", "Outlook2010.RibbonBase")]
		[InlineData("word", "WordPlugin", null)]
		[InlineData("EXCEL", "ExcelPlugin", null)]
		[InlineData("powerpoint", "PowerPointPlugin", null)]
		[InlineData("visio", "VisioPlugin", null)]
		[InlineData("infopath", "InfoPathPlugin", null)]
		[InlineData("msproject", "ProjectPlugin", null)]
		[InlineData("access", null, null)]
		public void RuntimeSettingsNameTheAddinOfEachApplication(string application, string rootNamespace, string ribbonClass)
		{
			// The application names come in mixed case (Outlook, word, EXCEL) and each still finds
			// its add-in; access has none and gets an empty dictionary.
			var settings = new RuntimeSettings.RuntimeSettings().GetRuntimeSettings(application, "2.4.0.1", "15.0");
			if (rootNamespace == null)
			{
				Assert.Empty(settings);
				return;
			}
			Assert.Equal(rootNamespace + ".dll", settings["dllname"]);
			Assert.Equal(rootNamespace, settings["rootnamespace"]);
			Assert.Equal("PluginInit", settings["initclassname"]);
			string ribbon;
			// Only Outlook's settings carry a ribbon class, so for the others TryGetValue fails
			// and null is compared.
			Assert.Equal(ribbonClass, settings.TryGetValue("ribbonclassname", out ribbon) ? ribbon : null);
		}

		// A refused version also asks for a message window; without WPF only its log entry remains.
		[Theory]
		[InlineData("2.4.0.15", "15.0.4569.1506", true)]
		[InlineData("6.0.0.1", "14.0", true)]
		[InlineData("2.5.0.1", "15.0", false)]
		[InlineData("2.4.0.15", "16.0.1", false)]
		public void CompatibilityAcceptsOnlyListedVersions(string addinVersion, string officeVersion, bool compatible)
		{
			var settings = new RuntimeSettings.RuntimeSettings();
			settings.GetRuntimeSettings("word", addinVersion, officeVersion);
			Assert.Equal(compatible, settings.CheckCompatibility(1033));
		}

		[Theory]
		[InlineData(1033, "Account", "Choose Pipeline", "Opportunity Name")]
		[InlineData(1031, "Firma", "Pipeline auswählen", "Name der Verkaufschance")]
		[InlineData(1036, "Account", "Choose Pipeline", "Opportunity Name")]
		public void LanguageTextsByLcidWithEnglishFallback(int lcid, string text, string controlText, string externalText)
		{
			// 1036 has no texts of its own, so its rows expect the English ones.
			var language = new LanguageHelper(lcid);
			Assert.Equal(text, language.GetText("account"));
			Assert.Equal(controlText, language.GetControlText("pchWindowTitle"));
			Assert.Equal(externalText, language.GetExternalText("OpportunityName"));
			// An unknown key yields an empty string, not null or an exception.
			Assert.Equal("", language.GetText("NoSuchKey"));
			Assert.Equal("", language.GetExternalText("NoSuchKey"));
		}

		[Fact]
		public void LocalContentServicesStartUnderMono()
		{
			var logger = LocalContent.GetLogger();
			string marker = Guid.NewGuid().ToString();
			logger.LogIt(marker, NLog.LogLevel.Info);
			// ReadWrite sharing lets the file open while the logger may still hold it for writing.
			using (var log = new StreamReader(new FileStream(logger.getLogPath() + logger.getLogFilename(), FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
				Assert.Contains(marker, log.ReadToEnd());

			Assert.NotEqual("", LocalContent.GetLanguageHelper().GetText("Account"));

			// Writing and then reading the same value checks the registry helper end to end.
			Assert.True(LocalContent.GetRegistryHelper().WriteKeyValue("TESTVALUE", marker));
			Assert.Equal(marker, LocalContent.GetRegistryHelper().ReadValue("TESTVALUE"));
		}

		[Fact]
		public void OpportunityWrittenAndReadThroughDbLinq()
		{
			using (var desktop = new DesktopApplication("alice", userId: 7))
			{
				var connection = new TorleviaConnectionControler(desktop.CreatePipeline("Core"));
				var storage = new TorleviaStorage(connection);
				string id = Guid.NewGuid().ToString();
				Assert.True(connection.AutoConnect());
				// SetOpportunity returns the ID of the saved row; the opportunity is saved without
				// a name.
				Assert.Equal(id, storage.SetOpportunity(new UpTimeOpPtY { ID = id, Stage = "S1", OwnerID = 7, SalesUnitID = "DV-PRIVATE_UNIT", Created = DateTime.Now, Modified = DateTime.Now }));
				// A nameless opportunity reads back with the EmptyName language text as its name.
				Assert.Equal(LocalContent.GetLanguageHelper().GetText("EmptyName"), storage.GetOpportunity(id).OpportunityName);
				Assert.Null(storage.GetLead(id));

				// Saved again under its ID: the stored row is updated, here into a lead of another owner.
				Assert.Equal(id, storage.SetOpportunity(new UpTimeOpPtY { ID = id, OpportunityName = "Big deal", Stage = "0", OwnerID = 8, SalesUnitID = "DV-PRIVATE_UNIT", Modified = DateTime.Now }));
				// Passing false to AutoDisconnect still lets the reads below run against the same
				// storage.
				Assert.True(connection.AutoDisconnect(false));

				// Stage "0" now makes the row a lead, so GetLead finds it and GetOpportunity
				// returns null.
				UpTimeOpPtY lead = storage.GetLead(id);
				Assert.Equal("Big deal", lead.OpportunityName);
				Assert.Equal(8, lead.OwnerID);
				Assert.Null(storage.GetOpportunity(id));
				// One row in the table shows the second save updated the row and added none.
				Assert.Equal(1L, TestHome.Sql(connection.dbPath, "SELECT count(*) FROM UPTIME_OPPTY"));
				// The change is logged in COLLABORATION under the row's ID with MODIFIED set to 1.
				Assert.Equal(1L, TestHome.Sql(connection.dbPath, "SELECT MODIFIED FROM COLLABORATION WHERE TABLE_NAME = 'UPTIME_OPPTY' AND FID = @p0", id));
			}
		}

		[Fact]
		public void MappingsAndSettingsSavedAndFoundByOAStorage()
		{
			// A file that is not the add-in's database (here an empty one) is made anew.
			string id = Guid.NewGuid().ToString();
			File.WriteAllBytes(new OAConnectionControler(id).dbPath, new byte[0]);
			var connection = new OAConnectionControler(id);
			var storage = new OAStorage(connection);
			// Mappings.EntityType holds an int, so the enum value is cast.
			int contact = (int)OAStorage.EntityType.Contact;
			Assert.True(connection.AutoConnect());
			Assert.True(storage.SetMappingsItem(new Mappings { TorleviaEntityID = "T1", OutlookEntityID = "O1", EntityType = contact }));
			Assert.Equal("T1", storage.GetTorleviaEntityID("O1", OAStorage.EntityType.Contact));
			// Lookups are per entity type: the same Outlook ID finds nothing as an account.
			Assert.Null(storage.GetTorleviaEntityID("O1", OAStorage.EntityType.Account));

			// The same record mapped again moves its link instead of adding a second one.
			Assert.True(storage.SetMappingsItem(new Mappings { TorleviaEntityID = "T1", OutlookEntityID = "O2", EntityType = contact }));
			Assert.Equal("O2", Assert.Single(storage.GetMappingsByEntityType(OAStorage.EntityType.Contact)).OutlookEntityID);
			Assert.Equal("O2", storage.GetOutlookEntityID("T1"));

			// The mapping is marked rather than removed; a later lookup with false as the second
			// argument still returns it.
			Assert.True(storage.SetMappingsToDel("O2"));
			Assert.Equal("T1", Assert.Single(storage.GetMappingsByEntityType(OAStorage.EntityType.Contact, false)).TorleviaEntityID);
			// An Outlook ID with no mapping returns false.
			Assert.False(storage.SetMappingsToDel("unknown"));

			Assert.True(storage.SetSettingsItem(new Settings { Name = "LastSync", Value = "1" }));
			// A second save under the same name replaces the value, leaving one SETTINGS row.
			Assert.True(storage.SetSettingsItem(new Settings { Name = "LastSync", Value = "2" }));
			Assert.True(connection.AutoDisconnect());
			// The stored value can still be read after AutoDisconnect.
			Assert.Equal("2", storage.GetSettingsItem("LastSync").Value);
			Assert.Equal(1L, TestHome.Sql(connection.dbPath, "SELECT count(*) FROM SETTINGS"));
		}
	}
}
