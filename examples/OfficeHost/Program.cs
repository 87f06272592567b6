// Example host: does the part of the Office add-in loader (absent here) for one stand-in Office
// application, then calls the ribbon callbacks named on its command line and prints the results.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using FlashPlayer;
using Microsoft.Office.StandIn;
using Microsoft.Office.Tools;

namespace OfficeHost
{
	/// <summary>
	/// The host add-in object a PluginInit receives; the add-in reads application, lcid and
	/// CustomTaskPanes from it.
	/// </summary>
	public class HostAddIn
	{
		public object application { get; set; }
		public int lcid { get; set; }
		public CustomTaskPaneCollection CustomTaskPanes { get; set; }
	}

	/// <summary>
	/// Outlook's host add-in object: beside the above, the container of the Flash player that shows
	/// the desktop application's pane (the add-in sets it to null when the movie does not start),
	/// and the reload of the add-in's form region that the add-in asks for once its databases are
	/// connected. No inspector, so no form region, is open here: the request is reported, with the
	/// ribbon's redraw count then (the add-in's start ends with a redraw after it).
	/// </summary>
	public class OutlookAddIn : HostAddIn
	{
		public UserControl flashContainer { get; set; }
		public Func<int> InvalidateCount;
		public int? InvalidatesAtReload;

		public void ReloadTorleviaFormRegion()
		{
			Console.WriteLine("Form region reload requested.");
			InvalidatesAtReload = InvalidateCount();
		}
	}

	internal static class Program
	{
		private const string Usage =
			"usage: OfficeHost <excel|word|powerpoint|msproject|visio> [--open <file>] [--lcid <n>]\n" +
			"                  [--office-version <v>] [--addin-version <v>] [--addins <dir>] [callback ...]\n" +
			"       OfficeHost outlook [--ribbon <ribbon id>] [--plugins] [--lcid <n>] [--office-version <v>]\n" +
			"                  [--addin-version <v>] [--addins <dir>] [callback ...]\n" +
			"  --ribbon: the ribbon id asked of GetCustomUI (default Microsoft.Outlook.Explorer);\n" +
			"  --plugins: also loads the Outlook plug-ins (Torlevia_Outlook_AddIn_Plugins.dll)\n" +
			"  callback: \"GetCustomUI\" or \"<Callback> <controlId> [argument]\",\n" +
			"            e.g. \"GetLabel btnSaveToTorlevia\", \"GetEnabled btnSaveToTorlevia\", \"OnAction btnStartTorlevia\"";

		/// <summary>A stand-in application and what the loader needs to know of it.</summary>
		private class Host
		{
			public object Application;
			public Func<object> ActiveWindow;
			public Action<string> Open;
			public string RibbonId;
		}

		private static int Main(string[] args)
		{
			if (args.Length == 0)
			{
				Console.Error.WriteLine(Usage);
				return 64;
			}
			string appName = args[0];
			string open = null, addinsDir = null, ribbonId = null;
			bool plugins = false;
			string officeVersion = "15.0", addinVersion = "6.0.0";
			int lcid = 1033;
			var callbacks = new List<string>();
			for (int i = 1; i < args.Length; i++)
			{
				bool hasValue = i + 1 < args.Length;
				if (args[i] == "--open" && hasValue)
					open = args[++i];
				else if (args[i] == "--lcid" && hasValue)
					lcid = int.Parse(args[++i]);
				else if (args[i] == "--office-version" && hasValue)
					officeVersion = args[++i];
				else if (args[i] == "--addin-version" && hasValue)
					addinVersion = args[++i];
				else if (args[i] == "--addins" && hasValue)
					addinsDir = args[++i];
				else if (args[i] == "--ribbon" && hasValue)
					ribbonId = args[++i];
				else if (args[i] == "--plugins")
					plugins = true;
				else if (args[i].StartsWith("--"))
				{
					Console.Error.WriteLine(Usage);
					return 64;
				}
				else
					callbacks.Add(args[i]);
			}

			Host host = CreateHost(appName);
			if (host == null)
			{
				Console.Error.WriteLine("Unknown Office application: " + appName);
				Console.Error.WriteLine(Usage);
				return 64;
			}

			// What the loader reads for this application, and whether it may load the add-in.
			var runtimeSettings = new RuntimeSettings.RuntimeSettings();
			Dictionary<string, string> settings = runtimeSettings.GetRuntimeSettings(appName, addinVersion, officeVersion);
			Console.WriteLine("Runtime settings: " + string.Join(", ", settings.Select(x => x.Key + "=" + x.Value)));
			if (!runtimeSettings.CheckCompatibility(lcid))
			{
				Console.WriteLine("Not compatible (add-in " + addinVersion + ", Office " + officeVersion + "): the add-in is not loaded.");
				return 2;
			}

			string dllPath = FindAddin(settings["dllname"], addinsDir);
			if (dllPath == null)
			{
				Console.Error.WriteLine(settings["dllname"] + " not found; build it or name its folder with --addins.");
				return 3;
			}
			string initClass = settings["rootnamespace"] + "." + settings["initclassname"];
			if (host.Application == null) // Outlook: its application comes from the add-in
				return RunOutlook(dllPath, initClass, ribbonId ?? host.RibbonId, lcid, addinVersion, addinsDir, plugins, callbacks);

			object init;
			object ribbon;
			var ribbonUI = new RibbonUI();
			XDocument customUI;
			try
			{
				Assembly addin = LoadAddin(dllPath);
				init = NewPluginInit(addin.GetType(initClass, true), new HostAddIn
				{
					application = host.Application,
					lcid = lcid,
					CustomTaskPanes = new CustomTaskPaneCollection(host.ActiveWindow)
				});
				int version = int.Parse(officeVersion.Split('.')[0]);
				ribbon = LoadRibbon(init, new object[] { version }, host.RibbonId, ribbonUI, out customUI);
				CallIfPresent(init, "ThisAddIn_Startup");
				if (open != null)
				{
					host.Open(open);
					Console.WriteLine("Opened " + open);
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine("The add-in did not start: " + Unwrap(ex));
				return 1;
			}

			bool allDone = RunCallbacks(ribbon, customUI, host.RibbonId, callbacks, id => new RibbonControl(id), ribbonUI);
			allDone &= Stop("Shutdown", () => CallIfPresent(init, "ThisAddIn_Shutdown"));
			return allDone ? 0 : 1;
		}

		private static Host CreateHost(string appName)
		{
			switch (appName.ToLowerInvariant())
			{
				case "excel":
					{
						var app = new ExcelApplication();
						return new Host { Application = app, Open = p => app.Open(p), RibbonId = "Microsoft.Excel.Workbook" };
					}
				case "word":
					{
						var app = new WordApplication();
						return new Host { Application = app, ActiveWindow = () => app.ActiveWindow, Open = p => app.Open(p), RibbonId = "Microsoft.Word.Document" };
					}
				case "powerpoint":
					{
						var app = new PowerPointApplication();
						return new Host { Application = app, ActiveWindow = () => app.ActiveWindow, Open = p => app.Open(p), RibbonId = "Microsoft.PowerPoint.Presentation" };
					}
				case "msproject":
					{
						var app = new ProjectApplication();
						return new Host { Application = app, Open = p => app.Open(p), RibbonId = "Microsoft.Project.Project" };
					}
				case "visio":
					{
						var app = new VisioApplication();
						return new Host { Application = app, Open = p => app.Open(p), RibbonId = "Microsoft.Visio.Drawing" };
					}
				case "outlook":
					// Outlook's stand-in is compiled into its add-in: RunOutlook creates it.
					return new Host { RibbonId = "Microsoft.Outlook.Explorer" };
			}
			return null;
		}

		/// <summary>
		/// Outlook's part of the loader. The add-in's Office types are its own (embedded interop types
		/// and the Outlook stand-in compiled in), so the application, the ribbon UI and the ribbon
		/// controls are created from its assembly. The add-in starts when Outlook's explorer is
		/// created and stops with Stop().
		/// </summary>
		private static int RunOutlook(string dllPath, string initClass, string ribbonId, int lcid,
			string addinVersion, string addinsDir, bool plugins, List<string> callbacks)
		{
			object init;
			object ribbon;
			object ribbonUI;
			OutlookAddIn outlookAddIn;
			Func<string, object> newControl;
			XDocument customUI;
			try
			{
				Assembly addin = LoadAddin(dllPath);
				object application = Activator.CreateInstance(addin.GetType("Microsoft.Office.Interop.Outlook.Application", true));
				MethodInfo activeWindow = application.GetType().GetMethod("ActiveWindow");
				var flashContainer = new UserControl();
				flashContainer.Controls.Add(new FlashPlayerControl { Dock = DockStyle.Fill });
				ribbonUI = Activator.CreateInstance(addin.GetType("Microsoft.Office.StandIn.OutlookRibbonUI", true));
				outlookAddIn = new OutlookAddIn
				{
					application = application,
					lcid = lcid,
					flashContainer = flashContainer,
					CustomTaskPanes = new CustomTaskPaneCollection(() => activeWindow.Invoke(application, null)),
					InvalidateCount = () => InvalidateCount(ribbonUI)
				};
				init = NewPluginInit(addin.GetType(initClass, true), outlookAddIn);
				ribbon = LoadRibbon(init, null, ribbonId, ribbonUI, out customUI);
				Type controlType = addin.GetType("Microsoft.Office.StandIn.OutlookRibbonControl", true);
				newControl = id => Activator.CreateInstance(controlType, id);

				init.GetType().GetMethod("ExplorerCreated").Invoke(init, new object[] { true });
			}
			catch (Exception ex)
			{
				Console.WriteLine("The add-in did not start: " + Unwrap(ex));
				return 1;
			}

			// The callbacks and the stop wait for the add-in's start: the form region reload, then
			// the ribbon enabling.
			if (!SpinWait.SpinUntil(() => outlookAddIn.InvalidatesAtReload < InvalidateCount(ribbonUI), TimeSpan.FromSeconds(30)))
				Console.WriteLine("The add-in's start did not finish in 30 s.");
			bool allDone = !plugins || RunPlugins(lcid, addinVersion, addinsDir);
			allDone &= RunCallbacks(ribbon, customUI, ribbonId, callbacks, newControl, ribbonUI);
			allDone &= Stop("Stop", () => init.GetType().GetMethod("Stop").Invoke(init, null));
			return allDone ? 0 : 1;
		}

		/// <summary>
		/// The Outlook plug-ins, which RuntimeSettings does not name. They compile in an Outlook
		/// stand-in of their own, so they are handed an application of their own types.
		/// </summary>
		private static bool RunPlugins(int lcid, string addinVersion, string addinsDir)
		{
			const string dllName = "Torlevia_Outlook_AddIn_Plugins.dll";
			string dllPath = FindAddin(dllName, addinsDir);
			if (dllPath == null)
			{
				Console.WriteLine(dllName + " not found; build it or name its folder with --addins.");
				return false;
			}
			try
			{
				Assembly plugins = LoadAddin(dllPath);
				Type initType = plugins.GetType("Torlevia_Outlook_AddIn_Plugins.PluginInit", true);
				object init = NewPluginInit(initType, new HostAddIn
				{
					application = Activator.CreateInstance(plugins.GetType("Microsoft.Office.Interop.Outlook.Application", true)),
					lcid = lcid
				});
				try
				{
					object compatible = initType.GetMethod("CheckVersionCompatibility").Invoke(init, new object[] { addinVersion });
					Console.WriteLine("Plug-ins compatible with add-in " + addinVersion + ": " + compatible);
				}
				catch (Exception ex)
				{
					Console.WriteLine("CheckVersionCompatibility failed: " + Unwrap(ex));
				}
				initType.GetMethod("Run").Invoke(init, null);
				Console.WriteLine("Plug-ins run.");
				return true;
			}
			catch (Exception ex)
			{
				Console.WriteLine("The plug-ins did not start: " + Unwrap(ex));
				return false;
			}
		}

		/// <summary>
		/// The add-in from --addins, from beside the host, or else the newest build of it in a part's
		/// bin folder of this checkout.
		/// </summary>
		private static string FindAddin(string dllName, string addinsDir)
		{
			if (addinsDir != null)
				return File.Exists(Path.Combine(addinsDir, dllName)) ? Path.GetFullPath(Path.Combine(addinsDir, dllName)) : null;
			string hostDir = AppDomain.CurrentDomain.BaseDirectory;
			if (File.Exists(Path.Combine(hostDir, dllName)))
				return Path.Combine(hostDir, dllName);
			for (var dir = new DirectoryInfo(hostDir); dir != null; dir = dir.Parent)
			{
				if (!File.Exists(Path.Combine(dir.FullName, "CrmClient.slnx")))
					continue;
				return dir.GetDirectories()
					.Select(part => Path.Combine(part.FullName, "bin"))
					.Where(Directory.Exists)
					.SelectMany(bin => Directory.GetFiles(bin, dllName, SearchOption.AllDirectories))
					.OrderByDescending(File.GetLastWriteTimeUtc)
					.FirstOrDefault();
			}
			return null;
		}

		/// <summary>The add-in's own references are resolved from its folder.</summary>
		private static Assembly LoadAddin(string dllPath)
		{
			string folder = Path.GetDirectoryName(dllPath);
			AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
			{
				string candidate = Path.Combine(folder, new AssemblyName(e.Name).Name + ".dll");
				return File.Exists(candidate) ? Assembly.LoadFrom(candidate) : null;
			};
			Assembly addin = Assembly.LoadFrom(dllPath);
			Console.WriteLine("Loaded " + dllPath);
			return addin;
		}

		/// <summary>The add-in's PluginInit, created with the host add-in object (its constructor need not be public).</summary>
		private static object NewPluginInit(Type initType, HostAddIn addIn)
		{
			return Activator.CreateInstance(initType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { addIn }, null);
		}

		/// <summary>
		/// Takes the add-in's ribbon and, as Office does, reads its custom UI once and hands the
		/// ribbon UI to the onLoad callback the UI names. An unknown ribbon id gets no custom UI; the
		/// callbacks are then called by name.
		/// </summary>
		private static object LoadRibbon(object init, object[] arguments, string ribbonId, object ribbonUI, out XDocument customUI)
		{
			object ribbon = init.GetType().GetMethod("CreateRibbonExtensibilityObject").Invoke(init, arguments);
			Console.WriteLine("Ribbon: " + ribbon.GetType().FullName);
			string xml = GetCustomUI(ribbon, ribbonId);
			customUI = xml.Length == 0 ? new XDocument(new XElement("customUI")) : XDocument.Parse(xml);
			string onLoad = (string)customUI.Root.Attribute("onLoad");
			if (onLoad != null)
				ribbon.GetType().GetMethod(onLoad).Invoke(ribbon, new object[] { ribbonUI });
			return ribbon;
		}

		/// <summary>Calls the callbacks named on the command line, then reports how often the ribbon was asked to redraw.</summary>
		private static bool RunCallbacks(object ribbon, XDocument customUI, string ribbonId, List<string> callbacks, Func<string, object> newControl, object ribbonUI)
		{
			bool allDone = true;
			foreach (string callback in callbacks)
				allDone &= RunCallback(ribbon, customUI, ribbonId, callback, newControl);
			Console.WriteLine("Ribbon invalidated " + InvalidateCount(ribbonUI) + " time(s).");
			return allDone;
		}

		private static int InvalidateCount(object ribbonUI)
		{
			return (int)ribbonUI.GetType().GetProperty("InvalidateCount").GetValue(ribbonUI, null);
		}

		/// <summary>Stops the add-in; false when that fails.</summary>
		private static bool Stop(string name, Action stop)
		{
			try
			{
				stop();
				return true;
			}
			catch (Exception ex)
			{
				Console.WriteLine(name + " failed: " + Unwrap(ex));
				return false;
			}
		}

		private static void CallIfPresent(object init, string name)
		{
			MethodInfo method = init.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null)
				method.Invoke(init, new object[] { null, EventArgs.Empty });
		}

		/// <summary>
		/// Calls one callback the way Office does: a control declared in the custom UI is served by
		/// the method its attribute names (OnAction -> onAction="..."); a control the UI does not
		/// declare is handed to the method of the given name.
		/// </summary>
		private static bool RunCallback(object ribbon, XDocument customUI, string ribbonId, string command, Func<string, object> newControl)
		{
			string[] parts = command.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0)
				return true;
			string callback = parts[0];
			try
			{
				if (callback == "GetCustomUI")
				{
					Console.WriteLine(GetCustomUI(ribbon, parts.Length > 1 ? parts[1] : ribbonId));
					return true;
				}
				if (parts.Length < 2)
				{
					Console.WriteLine(callback + ": needs a control id");
					return false;
				}
				string id = parts[1];
				string attribute = char.ToLowerInvariant(callback[0]) + callback.Substring(1);
				string methodName = callback;
				XElement control = customUI.Descendants().FirstOrDefault(x => (string)x.Attribute("id") == id);
				if (control != null)
				{
					methodName = (string)control.Attribute(attribute);
					if (methodName == null)
					{
						Console.WriteLine(callback + " " + id + ": the control names no " + attribute + " callback");
						return true;
					}
				}
				MethodInfo method = ribbon.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public);
				if (method == null)
				{
					Console.WriteLine(callback + " " + id + ": the ribbon has no method " + methodName);
					return false;
				}
				object ribbonControl = newControl(id);
				object[] arguments = method.GetParameters()
					.Select(p => p.ParameterType.IsInstanceOfType(ribbonControl) ? ribbonControl
						: p.ParameterType == typeof(bool) ? (object)(parts.Length > 2 ? bool.Parse(parts[2]) : true)
						: parts.Length > 2 ? parts[2] : id)
					.ToArray();
				object result = method.Invoke(ribbon, arguments);
				Console.WriteLine(callback + " " + id + " -> " + Describe(result, method.ReturnType));
				return true;
			}
			catch (Exception ex)
			{
				Console.WriteLine(command + " failed: " + Unwrap(ex));
				return false;
			}
		}

		/// <summary>
		/// By name: the Outlook add-in's IRibbonExtensibility is its own embedded type.
		/// </summary>
		private static string GetCustomUI(object ribbon, string ribbonId)
		{
			return (string)ribbon.GetType().GetMethod("GetCustomUI").Invoke(ribbon, new object[] { ribbonId });
		}

		private static string Describe(object result, Type returnType)
		{
			if (returnType == typeof(void))
				return "done";
			if (result == null)
				return "null";
			var bitmap = result as Bitmap;
			if (bitmap != null)
				return "Bitmap " + bitmap.Width + "x" + bitmap.Height;
			return result.ToString();
		}

		private static string Unwrap(Exception ex)
		{
			while (ex is TargetInvocationException && ex.InnerException != null)
				ex = ex.InnerException;
			return ex.GetType().FullName + ": " + ex.Message;
		}
	}
}
