/*
 * Stores the add-in object for the plugin, passes the host's language on, logs a debug banner at
 * startup and hands Visio a ribbon built for the requested version.
 */
using System;
using AlvaFen;
using AlvaFen.Addins;
using AlvaFen.Core;

namespace VisioPlugin
{
	class PluginInit
	{
		public PluginInit(object ThisAddIn)
		{
			// Must come first, because the language lookup on the next line reads from this field.
			Globals.ThisAddIn = ThisAddIn;			
			// The host's language fixes the one the texts are shown in.
			AlvaFen.LocalContent.GetLCID(LocalContent.GetLCID());
		}

		public void ThisAddIn_Startup(object sender, System.EventArgs e)
		{
			var msg = @"

			******************************
			*  Visio Plugin Initialized  *
			******************************
			
			";

			AlvaFen.LocalContent.GetLogger().LogIt(msg, NLog.LogLevel.Debug);

		}

		public void ThisAddIn_Shutdown(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Creates Ribbon.
		/// </summary>
		public Microsoft.Office.Core.IRibbonExtensibility CreateRibbonExtensibilityObject(int version)
		{
			Visio.Ribbon ribbon = new Visio.Ribbon(version);
			return ribbon;
		}

	}
}
