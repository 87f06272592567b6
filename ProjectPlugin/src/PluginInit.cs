/*
 * Starts the plugin: it stores the add-in object, sets the text language from the host, and hooks
 * project events so the ribbon is refreshed. The ribbon itself is made later, in
 * CreateRibbonExtensibilityObject, and kept in Globals. The event handlers use Globals.Ribbon
 * directly, so they rely on it being set before any of these events fires.
 */
using System;
using AlvaFen.Addins;
using AlvaFen.Core;
using AlvaFen.Database;
using Microsoft.Office.Core;
using ProjectPlugin.Project;
using System.Security.AccessControl;
using DocumentManager;
using System.Security.Principal;
using Microsoft.Office.Interop.MSProject;

namespace ProjectPlugin
{
    class PluginInit
    {
        public PluginInit(object ThisAddIn)
        {
            // This must come before the hooks below, since Globals.application reads this object.
            Globals.ThisAddIn = ThisAddIn;
            // The host's language fixes the one the texts are shown in.
            AlvaFen.LocalContent.GetLCID(LocalContent.GetLCID());
            // Refresh the ribbon whenever the active pane changes or a project opens or closes.
            Globals.application.PaneActivate += application_PaneActivate;
            Globals.application.ProjectBeforeClose += application_ProjectBeforeClose;
            Globals.application.NewProject += application_NewProject;
        }

        void application_PaneActivate()
        {
            Globals.Ribbon.InvalidateRibbon();
        }

        private void application_ProjectBeforeClose(Microsoft.Office.Interop.MSProject.Project pj, ref bool Cancel)
        {
            Globals.Ribbon.InvalidateRibbon();
        }

        private void application_NewProject(Microsoft.Office.Interop.MSProject.Project pj)
        {
            Globals.Ribbon.InvalidateRibbon();
        }

        public void ThisAddIn_Shutdown(object sender, EventArgs e)
        {
        }

        public IRibbonExtensibility CreateRibbonExtensibilityObject(int version)
        {
            ProjectPlugin.Globals.Ribbon = new ProjectPlugin.Project.Ribbon(version);
            return ProjectPlugin.Globals.Ribbon;
        }
    }
}
