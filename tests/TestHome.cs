using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Xml.Linq;
using AlvaFen.Core;
using AlvaFen.Utils;
using Microsoft.Office.Tools;
using Xunit;
using AccessTo = AlvaFen.Core.ConnectionControlerBase.AccessTo;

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

		/// <summary>
		/// A new pipeline of the desktop whose licence is in force, so that the add-ins' controller
		/// managers take it up; returns its dbGuid.
		/// </summary>
		public static string LicensedPipeline(Desktop.DesktopApplication desktop, string name)
		{
			string dbGuid = desktop.CreatePipeline(name);
			desktop.SetLicence(dbGuid, false, false, DateTime.UtcNow.AddDays(30));
			return dbGuid;
		}

		/// <summary>
		/// The controller initialised on its pipeline and holding the access asked for.
		/// </summary>
		public static T Open<T>(T controler, AccessTo access) where T : ConnectionControlerBase
		{
			Assert.True(controler.Init());
			Assert.True(controler.GetDBAccess(access));
			return controler;
		}

		/// <summary>
		/// A setting as the user left it. The registry helper reads value names in upper case,
		/// which Windows matches whatever case they were written in; Mono's registry matches case,
		/// so the setting is stored under the name read.
		/// </summary>
		public static void StoreSetting(RegistryHelper.RegistryKeyType key, string value)
		{
			Assert.True(AlvaFen.LocalContent.GetRegistryHelper().WriteKeyValue(key.ToString().ToUpperInvariant(), value));
		}

		/// <summary>
		/// What a ribbon does not serve of its custom UI: each callback the XML names that the
		/// ribbon lacks, and each control whose getLabel callback gives no text or whose getImage
		/// callback gives no image (called as Office calls them, with the control made of its id).
		/// </summary>
		public static List<string> Unserved(object ribbon, XElement customUI, Func<string, object> control)
		{
			var missing = new List<string>();
			foreach (XElement element in customUI.DescendantsAndSelf())
				foreach (XAttribute callback in element.Attributes().Where(x => x.Name.LocalName.StartsWith("on") || x.Name.LocalName.StartsWith("get")))
				{
					string id = (string)element.Attribute("id"), kind = callback.Name.LocalName;
					if (ribbon.GetType().GetMethod(callback.Value) == null)
						missing.Add(id + " " + kind + "=" + callback.Value);
					else if (kind == "getLabel" ? string.IsNullOrEmpty((string)Call(ribbon, callback.Value, control(id))) : kind == "getImage" && Call(ribbon, callback.Value, control(id)) == null)
						missing.Add(id + " " + kind);
				}
			return missing;
		}

		private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

		/// <summary>
		/// Calls a method the project keeps internal or private, by name (on a Type: a static one),
		/// with the overload the arguments fit; its own exception comes through.
		/// </summary>
		public static object Call(object target, string method, params object[] args)
		{
			Type type = target as Type ?? target.GetType();
			MethodInfo info = type.GetMethods(Any).First(x => x.Name == method && x.GetParameters().Length == args.Length
				&& x.GetParameters().Zip(args, (p, a) => a == null || p.ParameterType.IsByRef || p.ParameterType.IsInstanceOfType(a) || Nullable.GetUnderlyingType(p.ParameterType) == a.GetType()).All(fits => fits));
			try
			{
				return info.Invoke(target is Type ? null : target, args);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		/// <summary>
		/// Makes an object of a type the project keeps internal.
		/// </summary>
		public static object New(Type type, params object[] args)
		{
			return Activator.CreateInstance(type, Any, null, args, null);
		}
	}

	/// <summary>
	/// The host's add-in object a PluginInit receives from the Office loader, with the members the
	/// add-ins read from it (flashContainer, CustomTaskPanes and ReloadTorleviaFormRegion: Outlook's).
	/// </summary>
	public class HostAddIn
	{
		public object application;
		public int lcid = 1033;
		public object flashContainer;
		public CustomTaskPaneCollection CustomTaskPanes = new CustomTaskPaneCollection();

		public void ReloadTorleviaFormRegion()
		{
		}
	}
}
