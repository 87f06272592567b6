using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

using AlvaFen.Addins;
using AlvaFen.Database.EntityModel;
using AlvaFen.Database.Torlevia;
using AlvaFen.Utils;
using Desktop;
using ExcelPlugin;
using Microsoft.Office.StandIn;
using Microsoft.Office.Tools;
using TemplateFields.Controls;
using TemplateFields.DocumentTemplates;
using WordPlugin;
using AccessTo = AlvaFen.Core.ConnectionControlerBase.AccessTo;
using Word = Microsoft.Office.Interop.Word;

namespace CrmClient.Tests
{
	/// <summary>
	/// The document add-ins started the way the Office loader starts them, their ribbons,
	/// the copy "Save to Torlevia" takes, and the Word and Excel field templates. Excel's and Word's
	/// Globals hold WPF types, so their PluginInit and host ribbons' document calls do not run under
	/// Mono: their templates and document wrappers are driven directly.
	/// </summary>
	[Collection(SharedState.Name)]
	public class AddinTests
	{
		/// <summary>
		/// The loader's part: RuntimeSettings names the dll and class, the add-in gets the host
		/// add-in object, its ribbon gives the custom UI and is handed the ribbon UI on load.
		/// </summary>
		private static CommonAddinRibbon start(string appName, object application, RibbonUI ribbonUI)
		{
			var runtimeSettings = new RuntimeSettings.RuntimeSettings();
			Dictionary<string, string> settings = runtimeSettings.GetRuntimeSettings(appName, "6.0.0", "15.0");
			Assert.True(runtimeSettings.CheckCompatibility(1033));
			Type initType = Assembly.Load(Path.GetFileNameWithoutExtension(settings["dllname"])).GetType(settings["rootnamespace"] + "." + settings["initclassname"], true);
			object init = TestHome.New(initType, new HostAddIn { application = application });
			var ribbon = (CommonAddinRibbon)TestHome.Call(init, "CreateRibbonExtensibilityObject", 15);
			XDocument customUI = XDocument.Parse(ribbon.GetCustomUI(null));
			TestHome.Call(ribbon, (string)customUI.Root.Attribute("onLoad"), ribbonUI);
			return ribbon;
		}

		/// <summary>A stand-in application of the host and how a file is opened in it.</summary>
		private static object application(string appName, out Action<string> open)
		{
			switch (appName)
			{
				case "powerpoint": { var app = new PowerPointApplication(); open = p => app.Open(p); return app; }
				case "msproject": { var app = new ProjectApplication(); open = p => app.Open(p); return app; }
				default: { var app = new VisioApplication(); open = p => app.Open(p); return app; }
			}
		}

		private static string newFile(string extension, byte[] content)
		{
			string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Documents");
			Directory.CreateDirectory(folder);
			string path = Path.Combine(folder, Guid.NewGuid() + extension);
			File.WriteAllBytes(path, content);
			return path;
		}

		// Visio's ribbon has no IsDocumentOpened of its own and its add-in subscribes to no
		// application event: its save button is enabled with no drawing open, and nothing redraws.
		[Theory]
		[InlineData("powerpoint", true)]
		[InlineData("msproject", true)]
		[InlineData("visio", false)]
		public void AddinStartsAndEnablesSaveWhenADocumentOpens(string appName, bool followsDocuments)
		{
			var ribbonUI = new RibbonUI();
			Action<string> open;
			CommonAddinRibbon ribbon = start(appName, application(appName, out open), ribbonUI);
			var save = new RibbonControl("btnSaveToTorlevia");
			XElement button = XDocument.Parse(ribbon.GetCustomUI(null)).Descendants().Single(x => (string)x.Attribute("id") == save.Id);
			Assert.Equal("SaveToTorleviaRib", (string)button.Attribute("onAction"));
			Assert.Equal("Save to Torlevia", ribbon.GetLabel(save));
			Assert.NotNull(ribbon.GetImage(save));
			Assert.Equal(!followsDocuments, ribbon.GetEnabled(save));

			open(newFile(".bin", new byte[] { 1, 2, 3 }));
			Assert.True(ribbon.GetEnabled(save));
			Assert.Equal(followsDocuments, ribbonUI.InvalidateCount > 0);
		}

		[Theory]
		[InlineData("powerpoint", ".pptx", typeof(PowerPointDocument))]
		[InlineData("msproject", ".mpp", typeof(MSProjectDocument))]
		[InlineData("visio", ".vsdx", typeof(VisioDocument))]
		public void SaveToTorleviaCopiesTheActiveDocument(string appName, string extension, Type wrapper)
		{
			Action<string> open;
			CommonAddinRibbon ribbon = start(appName, application(appName, out open), new RibbonUI());
			Assert.Null(ribbon.GetOfficeDocument());

			byte[] content = { 4, 5, 6, 7 };
			string path = newFile(extension, content);
			open(path);
			OfficeDocument document = ribbon.GetOfficeDocument();
			Assert.IsType(wrapper, document);
			string copy = document.TempFile;
			Assert.NotEqual(path, copy);
			Assert.Equal(content, File.ReadAllBytes(copy));
			Assert.Equal(Path.GetFileName(path), document.Name);
			Assert.True(document.DeleteTempFile());
			Assert.False(File.Exists(copy));
		}

		// What Excel's and Word's ribbons return for saving to a record (plain wrapper) and for
		// attaching a template to a stage (template wrapper: only .xlsx / .docx).
		[Theory]
		[InlineData(".xlsx", true, true)]
		[InlineData(".xls", true, false)]
		[InlineData(".xls", false, true)]
		[InlineData(".docx", true, true)]
		[InlineData(".doc", true, false)]
		public void TemplateCopiedOnlyInItsOwnFormat(string extension, bool template, bool copied)
		{
			string path = newFile(extension, System.Text.Encoding.UTF8.GetBytes("Dear customer"));
			OfficeDocument document;
			if (extension.StartsWith(".xls"))
			{
				OpenWorkbook workbook = new ExcelApplication().Open(path);
				document = template ? new ExcelDocumentTemplate(workbook) : new ExcelDocument(workbook);
			}
			else
			{
				OpenWordDocument word = new WordApplication().Open(path);
				document = template ? new WordDocumentTemplate(word) : new WordDocument(word);
			}
			try
			{
				if (!copied)
					Assert.Throws<UnsupportedFileTypeExeption>(() => document.TempFile);
				else if (extension.StartsWith(".xls"))
					Assert.Equal(File.ReadAllBytes(path), File.ReadAllBytes(document.TempFile));
				else
					using (var package = ZipFile.OpenRead(document.TempFile))
					using (var body = new StreamReader(package.GetEntry("word/document.xml").Open()))
						Assert.Contains("Dear customer", body.ReadToEnd());
			}
			finally
			{
				document.DeleteTempFile();
			}
		}

		[Fact]
		public void TemplateRibbonMergesItsTabAndServesEveryControl()
		{
			var ribbon = new WordPlugin.Word.Ribbon(15);
			XDocument customUI = XDocument.Parse(ribbon.GetCustomUI("Microsoft.Word.Document"));
			XNamespace ui = "http://schemas.microsoft.com/office/2009/07/customui";
			Assert.Equal(new[] { ui + "ribbon", ui + "backstage" }, customUI.Root.Elements().Select(x => x.Name));
			Assert.Equal("Ribbon_Load", (string)customUI.Root.Attribute("onLoad"));

			var controls = customUI.Descendants().Where(x => x.Attribute("id") != null).ToList();
			Assert.Contains(controls, x => (string)x.Attribute("id") == "btnFillTemplate");
			Assert.Contains(controls, x => (string)x.Attribute("id") == "btnSaveToTorlevia");
			Assert.Empty(TestHome.Unserved(ribbon, customUI.Root, id => new RibbonControl(id)));
		}

		[Fact]
		public void FieldPaneToggledFromTheRibbon()
		{
			var ribbon = new ExcelPlugin.Excel.Ribbon(15);
			var ribbonUI = new RibbonUI();
			ribbon.Ribbon_Load(ribbonUI);
			var toggle = new RibbonControl("toggleBtnFieldPane");
			Assert.False(ribbon.GetPressed(toggle));

			TestHome.StoreSetting(RegistryHelper.RegistryKeyType.FieldPaneVisibility, "True");
			CustomTaskPane pane = new CustomTaskPaneCollection().Add(new UserControl(), "Fields");
			ribbon.FieldPane = pane;
			Assert.True(pane.Visible);
			Assert.True(ribbon.GetPressed(toggle));

			int redraws = ribbonUI.InvalidateCount;
			ribbon.OnActionToggle(toggle, false);
			Assert.False(pane.Visible);
			Assert.False(ribbon.GetPressed(toggle));
			Assert.True(ribbonUI.InvalidateCount > redraws);
		}

		/// <summary>
		/// A field dropped on a template already bound to the field's pipeline: what AfterFieldDrop
		/// does after its pipeline check, whose other branch asks with a WPF popup.
		/// </summary>
		private static void drop(FieldTemplate template, DroppableField field)
		{
			TestHome.Call(template, "AddNewField", new DropEventArgs(field, template.TemplatePipelineId));
		}

		private static readonly DroppableField organization = new DroppableField { ID = "Account.ORGANIZATION", EntityName = "Account", Name = "ORGANIZATION", Type = "TEXT", UseLang = true };
		private static readonly DroppableField accountClass = new DroppableField { ID = "Account.ACCOUNT_CLASS", EntityName = "Account", Name = "ACCOUNT_CLASS", Type = "CHECKBOX", UseLang = true };

		// What FillTemplateBody gets from LoadFieldValues (which names a WPF popup, so it does not run
		// here): the pipeline's fields, read after the access is given back, and the record's values
		// under "<entity>.<column>".
		[Fact]
		public void FieldsAndValuesLoadedForFilling()
		{
			using (var desktop = new DesktopApplication("alice", userId: 7))
			{
				string dbGuid = desktop.CreatePipeline("Sales");
				string db = TorleviaConnectionControler.GetDBFilePath(dbGuid);
				TestHome.Sql(db, "INSERT INTO FIELD (ID, COLUMN_NAME, ENTITY_NAME, IS_DELETED, NAME, TYPE) VALUES (@p0, @p1, @p2, 0, @p1, @p3)", organization.ID, organization.Name, organization.EntityName, organization.Type);
				string accountId = Guid.NewGuid().ToString();
				TestHome.Sql(db, "INSERT INTO UPTIME_ADDRESSBOOK (ID, TYPE, ORGANIZATION, IS_DELETED) VALUES (@p0, 1, 'Acme', 0)", accountId);
				TestHome.Sql(db, "INSERT INTO ADDRESSBOOK_EX (ID, IS_DELETED) VALUES (@p0, 0)", accountId);
				var controler = TestHome.Open(new TemplateFields.Core.ConnectionControler(dbGuid, "Sales"), AccessTo.Database);
				IEnumerable<Field> fields;
				Dictionary<string, object> values;
				try
				{
					fields = controler.DataSources.PStorage.GetFields();
					values = controler.DataSources.PStorage.getAddressbookExtended(accountId);
				}
				finally
				{
					controler.RemoveDBAccess(AccessTo.Database);
				}
				Assert.Equal("Acme", values["Account.ORGANIZATION"]);
				Assert.Equal(organization.Name, fields.Single(x => x.EntityName == organization.EntityName).ColumnName);
			}
		}

		// Filling does not run here: FieldTemplate.LoadFieldValues names a WPF popup.
		[Fact]
		public void WordFieldsDroppedAsMappedControlsAndCleared()
		{
			var word = new WordApplication();
			OpenWordDocument document = word.Open(newFile(".docx", new byte[0]));
			var template = new WordFieldTemplate(word) { instanceId = Guid.NewGuid().ToString() };
			string dbGuid = Guid.NewGuid().ToString();
			template.TemplatePipelineId = dbGuid;
			foreach (DroppableField field in new[] { organization, accountClass, organization })
				drop(template, field);

			List<Word.ContentControl> controls = document.ContentControls.Cast<Word.ContentControl>().ToList();
			Assert.Equal(new[] { "ppl.Account.ORGANIZATION.1 wdContentControlText", "ppl.Account.ACCOUNT_CLASS.1 wdContentControlCheckBox", "ppl.Account.ORGANIZATION.1 wdContentControlText" },
				controls.Select(x => x.Tag + " " + x.Type));
			Assert.True(controls.All(x => x.LockContents));
			Assert.Equal(organization.LocalizedName, controls[0].Range.Text);
			// One node per field in the document's data part; controls of one field share it.
			XElement data = XElement.Parse(document.CustomXMLParts.Cast<CustomXmlPartEntry>().Single().XML);
			Assert.Equal(new[] { organization.ID, accountClass.ID }, data.Elements().Select(x => x.Name.LocalName));
			Assert.Equal(dbGuid, (string)document.CustomDocumentProperties["PipelineDbId"].Value);
			Assert.True(template.IsFillEnabled());

			template.RemoveTemplateFields();
			Assert.Empty(document.ContentControls);
			Assert.False(template.IsFillEnabled());
			Assert.Null(template.TemplatePipelineId);
		}

		// Dropping (AddNewField) and filling do not run here: both name WPF popups. The workbook is
		// given the cell names a drop makes.
		[Fact]
		public void ExcelTemplateFieldsCleared()
		{
			var excel = new ExcelApplication();
			OpenWorkbook workbook = excel.Open(newFile(".xlsx", new byte[0]));
			var template = new ExcelFieldTemplate(excel) { instanceId = Guid.NewGuid().ToString() };
			template.TemplatePipelineId = Guid.NewGuid().ToString();
			foreach (var name in new[] { Tuple.Create("ppl.Account.ORGANIZATION.1", "B2"), Tuple.Create("ppl.Account.ORGANIZATION.2", "C3"), Tuple.Create("Total", "D4") })
			{
				workbook.Select(name.Item2);
				workbook.Names.Add(name.Item1, excel.ActiveCell);
				excel.ActiveCell.Value2 = "Acme";
			}
			Assert.True(template.IsFillEnabled());

			template.RemoveTemplateFields();
			Assert.Equal("Total", workbook.Names.Cast<DefinedName>().Single().Name);
			Func<string, object> cell = address => { workbook.Select(address); return excel.ActiveCell.Value2; };
			Assert.Equal(new object[] { null, null, "Acme" }, new[] { "B2", "C3", "D4" }.Select(cell));
			Assert.False(template.IsFillEnabled());
			Assert.Null(template.TemplatePipelineId);
		}
	}
}
