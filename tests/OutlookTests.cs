extern alias outlook;
extern alias addin005;

using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.Win32;
using Xunit;

using FlashPlayer;
using Microsoft.Office.Tools;
using Desktop;
using RegistryKeyType = AlvaFen.Utils.RegistryHelper.RegistryKeyType;
using Ol = outlook::Microsoft.Office.Interop.Outlook;
using RibbonControl = outlook::Microsoft.Office.StandIn.OutlookRibbonControl;
using RibbonUI = outlook::Microsoft.Office.StandIn.OutlookRibbonUI;
using RibbonBase = outlook::OutlookPlugin.Outlook2010.RibbonBase;
using Globals = outlook::OutlookPlugin.Globals;

namespace CrmClient.Tests
{
	/// <summary>
	/// Outlook starts the add-in (OutlookPlugin) and asks its ribbon; the small add-in (Torlevia_Outlook_AddIn_Plugins) reports
	/// itself incompatible.
	/// </summary>
	[Collection(SharedState.Name)]
	public class OutlookTests
	{
		// MsoCTPDockPosition's numbers; the add-in's enumeration is an embedded interop type.
		private const int Left = 0, Right = 2;

		private static int panePosition()
		{
			return Convert.ToInt32(((dynamic)Globals.outlookGuiCustomizations).PanePosition);
		}

		/// <summary>
		/// Outlook with the add-in started the way the host starts it: PluginInit with the host
		/// object, the ribbon asked for and loaded, the explorer reported; disposing stops it.
		/// </summary>
		public sealed class Session : IDisposable
		{
			public readonly Ol.Application Application = new Ol.Application();
			public readonly HostAddIn Host = new HostAddIn();
			public readonly RibbonUI RibbonUI = new RibbonUI();
			/// <summary>
			/// The ribbon's callbacks take the add-in's embedded interop types, so they are called
			/// by name, as Office calls them.
			/// </summary>
			public readonly dynamic Ribbon;
			public readonly FlashPlayerControl Player;
			private readonly object plugin;
			private string previousCommand;

			/// <summary>
			/// With paneMovie, the desktop application's pane movie is installed and the host
			/// gives a pane container with a Flash player.
			/// </summary>
			public Session(bool paneMovie)
			{
				Host.application = Application;
				if (paneMovie)
				{
					installPaneMovie();
					Player = new FlashPlayerControl();
					var container = new UserControl();
					container.Controls.Add(Player);
					Host.flashContainer = container;
				}
				plugin = TestHome.New(typeof(Globals).Assembly.GetType("OutlookPlugin.PluginInit"), Host);
				Ribbon = TestHome.Call(plugin, "CreateRibbonExtensibilityObject");
				Ribbon.Ribbon_Load(RibbonUI);
				TestHome.Call(plugin, "ExplorerCreated", true);
				// The databases are taken up in the background; the ribbon is asked again after.
				// (Under Mono that fails: the controller manager names the WPF popups.)
				for (int i = 0; i < 100 && RibbonUI.InvalidateCount < 2; i++)
					Thread.Sleep(50);
				Assert.True(RibbonUI.InvalidateCount >= 2);
			}

			/// <summary>
			/// The desktop application's installer registers its open command; its folder holds
			/// the pane movie. The command is machine-wide: Dispose gives back what was there.
			/// </summary>
			private void installPaneMovie()
			{
				string folder = Path.Combine(Path.GetTempPath(), "crmclient-tests-desktop");
				Directory.CreateDirectory(folder);
				File.WriteAllBytes(Path.Combine(folder, "torlevia-mini.swf"), new byte[] { 0x46, 0x57, 0x53 });
				using (RegistryKey command = Registry.ClassesRoot.CreateSubKey(@"Torlevia\shell\open\command"))
				{
					previousCommand = (string)command.GetValue("");
					command.SetValue("", "\"" + Path.Combine(folder, "Torlevia.exe") + "\" \"%1\"");
				}
			}

			public bool Enabled(string id) { return Ribbon.GetEnabled(new RibbonControl(id)); }
			public bool Visible(string id) { return Ribbon.GetVisible(new RibbonControl(id)); }
			public bool Pressed(string id) { return Ribbon.GetPressed(new RibbonControl(id)); }
			public string Label(string id) { return Ribbon.GetLabel(new RibbonControl(id)); }
			public void Action(string id) { Ribbon.OnAction(new RibbonControl(id)); }

			public void Dispose()
			{
				TestHome.Call(plugin, "Stop");
				if (Player == null)
					return;
				if (previousCommand == null)
					Registry.ClassesRoot.DeleteSubKeyTree("Torlevia", false);
				else
					using (RegistryKey command = Registry.ClassesRoot.CreateSubKey(@"Torlevia\shell\open\command"))
						command.SetValue("", previousCommand);
			}
		}

		/// <summary>
		/// A setting as the add-in wrote it, under the name written.
		/// </summary>
		private static object writtenSetting(RegistryKeyType key)
		{
			string path = (string)TestHome.Call(AlvaFen.LocalContent.GetRegistryHelper(), "GetRegistryKey");
			using (RegistryKey settings = Registry.CurrentUser.OpenSubKey(path))
				return settings.GetValue(key.ToString());
		}

		[Fact]
		public void StartShowsThePaneMovieBoundToTheDesktopLock()
		{
			TestHome.StoreSetting(RegistryKeyType.PanePosition, Left.ToString());
			TestHome.StoreSetting(RegistryKeyType.PaneVisibility, "True");
			bool trayIconDisposed = false;
			using (var desktop = new DesktopApplication("alice", userId: 7))
			{
				desktop.Start();
				using (var outlook = new Session(paneMovie: true))
				{
					Assert.Same(outlook.Application, Globals.application);
					Assert.Equal(1033, Globals.Lcid);
					Assert.Equal(FlashPlayerControl.Complete, outlook.Player.ReadyState);
					// The pane holding the movie is docked and shown as last chosen.
					CustomTaskPane pane = outlook.Host.CustomTaskPanes.Single();
					Assert.True(pane.Visible);
					Assert.Equal(Left, panePosition());
					Assert.Contains("customUI", (string)outlook.Ribbon.GetCustomUI("Microsoft.Outlook.Explorer"));

					// The desktop's answer to the add-in's ping reaches the movie.
					AlvaFen.LocalContent.GetTorleviaLocker().Ping();
					Assert.Contains(outlook.Player.Calls, x => XElement.Parse(x).Attribute("name").Value == "pong");
					Globals.outlookGuiCustomizations.ManualSync.Disposed += (sender, e) => trayIconDisposed = true;
				}
				// Stopping takes the synchronization's tray icon away.
				Assert.True(trayIconDisposed);
				Assert.Null(Globals.application);
				Assert.Null(Globals.flashControl);
			}
		}

		/// <summary>
		/// Every control of the six ribbons is one the ribbon's callbacks know: the callbacks the
		/// XML names exist, and each control gets its image and its text in the host's language.
		/// </summary>
		[Theory]
		[InlineData("Microsoft.Outlook.Mail.Read")]
		[InlineData("Microsoft.Outlook.Explorer")]
		[InlineData("Microsoft.Outlook.Appointment")]
		[InlineData("Microsoft.Outlook.Contact")]
		[InlineData("Microsoft.Outlook.Task")]
		[InlineData("Microsoft.Outlook.Mail.Compose")]
		public void RibbonOfEachWindowIsServedByTheCallbacks(string ribbonId)
		{
			using (var outlook = new Session(paneMovie: false))
			{
				XElement ui = XElement.Parse((string)outlook.Ribbon.GetCustomUI(ribbonId));
				Assert.Equal("customUI", ui.Name.LocalName);
				Assert.Equal("Ribbon_Load", (string)ui.Attribute("onLoad"));
				Assert.Empty(TestHome.Unserved((object)outlook.Ribbon, ui, id => new RibbonControl(id)));
			}
			Assert.Equal("", new RibbonBase().GetCustomUI("Microsoft.Outlook.Journal"));
		}

		/// <summary>
		/// Controls that need the pipelines follow the default switch, those that act on items
		/// also the action switch, manual sync waits for a running sync; the pane buttons need the
		/// pane movie.
		/// </summary>
		[Theory]
		[InlineData("btnSyncOptions", true, true, false, true)]
		[InlineData("btnSyncOptions", false, true, false, false)]
		[InlineData("btnStartTorlevia", false, true, false, false)]
		[InlineData("btnErrorReport", false, false, false, true)]
		[InlineData("btnManualSync", true, true, false, true)]
		[InlineData("btnManualSync", true, true, true, false)]
		[InlineData("btnLinkedEntityInfo", true, true, false, true)]
		[InlineData("btnLinkedEntityInfo", true, false, false, false)]
		[InlineData("btnPaneHide", true, true, false, false)]
		public void RibbonControlsEnabledByTheAddinsState(string control, bool pipelines, bool actions, bool syncRunning, bool enabled)
		{
			using (var outlook = new Session(paneMovie: false))
			{
				Globals.outlookGuiCustomizations.EnableDefaultRibbonControls(pipelines);
				Globals.outlookGuiCustomizations.EnableRibbonActionControls(actions);
				Globals.IsSyncRuning = syncRunning;
				try
				{
					Assert.Equal(enabled, outlook.Enabled(control));
				}
				finally
				{
					Globals.IsSyncRuning = false;
				}
			}
		}

		/// <summary>
		/// An item the add-in made itself opens without Outlook's own appointment or task tab.
		/// </summary>
		[Theory]
		[InlineData("TabAppointment", "IPM.Appointment.Torlevia", false)]
		[InlineData("TabAppointment", "IPM.Appointment", true)]
		[InlineData("TabTask", "IPM.Task.Torlevia", false)]
		[InlineData("TabTask", "IPM.Task", true)]
		public void OwnItemsOpenWithoutOutlooksTab(string tab, string messageClass, bool visible)
		{
			using (var outlook = new Session(paneMovie: false))
			{
				var item = (Ol.MailItem)outlook.Application.Session.DefaultStore.GetDefaultFolder(Ol.OlDefaultFolders.olFolderInbox).Items.Add();
				item.MessageClass = messageClass;
				outlook.Application.Inspectors.Add(item);
				Assert.Equal(visible, outlook.Visible(tab));
			}
		}

		[Fact]
		public void PaneButtonsMoveAndHideThePaneAndRememberIt()
		{
			TestHome.StoreSetting(RegistryKeyType.PanePosition, Right.ToString());
			TestHome.StoreSetting(RegistryKeyType.PaneVisibility, "True");
			using (var outlook = new Session(paneMovie: true))
			{
				CustomTaskPane pane = outlook.Host.CustomTaskPanes.Single();
				Assert.False(outlook.Enabled("btnPaneToRight"));
				outlook.Action("btnPaneToLeft");
				Assert.Equal(Left, panePosition());
				Assert.Equal(Left.ToString(), writtenSetting(RegistryKeyType.PanePosition));
				Assert.True(outlook.Enabled("btnPaneToRight"));
				outlook.Action("btnSplit");
				Assert.Equal(Right, panePosition());
				Assert.Equal(Right.ToString(), writtenSetting(RegistryKeyType.PanePosition));

				Assert.Equal(AlvaFen.LocalContent.GetLanguageHelper().GetText("PaneHide"), outlook.Label("btnPaneHide"));
				outlook.Action("btnPaneHide");
				Assert.False(pane.Visible);
				Assert.Equal("False", writtenSetting(RegistryKeyType.PaneVisibility));
				Assert.False(outlook.Pressed("toggleBtnUHidePane"));
				Assert.Equal(AlvaFen.LocalContent.GetLanguageHelper().GetText("PaneShow"), outlook.Label("btnPaneHide"));
				outlook.Ribbon.OnActionToggle(new RibbonControl("toggleBtnUHidePane"), true);
				Assert.True(pane.Visible);
				Assert.Equal("True", writtenSetting(RegistryKeyType.PaneVisibility));
			}
		}

		/// <summary>
		/// The small add-in takes Outlook and its language from the host, English when it has no
		/// texts in it; its incompatibility message is in that language (the message box itself is
		/// WPF).
		/// </summary>
		[Theory]
		[InlineData(1031, 1031, "Dieses Outlook-Add-in ist mit der installierten Torlevia-Version nicht kompatibel")]
		[InlineData(1036, 1033, "This Outlook add-in is not compatible with the installed Torlevia version")]
		public void SmallAddinSpeaksTheHostsLanguageOrEnglish(int hostLcid, int lcid, string message)
		{
			var application = new addin005::Microsoft.Office.Interop.Outlook.Application("15.0.0.0", Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pst"));
			var assembly = typeof(addin005::Torlevia_Outlook_AddIn_Plugins.Globals).Assembly;
			TestHome.New(assembly.GetType("Torlevia_Outlook_AddIn_Plugins.PluginInit"), new HostAddIn { application = application, lcid = hostLcid });
			Assert.Same(application, addin005::Torlevia_Outlook_AddIn_Plugins.Globals.application);
			Assert.Equal("15.0.0.0", addin005::Torlevia_Outlook_AddIn_Plugins.Globals.OutlookVersion);
			Assert.Equal(lcid, addin005::Torlevia_Outlook_AddIn_Plugins.Globals.Lcid);

			Type language = assembly.GetType("Torlevia_Outlook_AddIn_Plugins.Languages.LanguageHelper");
			// Its texts are read once per process; here once per language.
			language.GetProperty("XmlTexts", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
			Assert.StartsWith(message, (string)TestHome.Call(language, "GetText", "ShowMessageOutlookAddInIsNotCompatible"));
		}
	}
}
