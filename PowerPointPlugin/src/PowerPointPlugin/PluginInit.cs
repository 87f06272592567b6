/*
 * Wires the plugin into PowerPoint: the constructor stores the add-in, sets the text language and
 * subscribes to window activation, whose handler refreshes the ribbon. The handler calls
 * Globals.Ribbon, so CreateRibbonExtensibilityObject has to have built the ribbon before any
 * window is activated.
 */
using AlvaFen;
using System;

namespace PowerPointPlugin
{
    internal class PluginInit
    {
        public PluginInit(object ThisAddIn)
        {
            Globals.ThisAddIn = ThisAddIn;
            // The host's language fixes the one the texts are shown in.
            AlvaFen.LocalContent.GetLCID(LocalContent.GetLCID());
            Globals.application.WindowActivate += application_WindowActivate;
        }

        private void application_WindowActivate(Microsoft.Office.Interop.PowerPoint.Presentation Pres, Microsoft.Office.Interop.PowerPoint.DocumentWindow Wn)
        {
            // Makes the host query the ribbon state again, such as whether a document is open.
            Globals.Ribbon.InvalidateRibbon();
        }

        public void ThisAddIn_Shutdown(object sender, EventArgs e)
        {
        }

        public Microsoft.Office.Core.IRibbonExtensibility CreateRibbonExtensibilityObject(int version)
        {
            Globals.Ribbon = new PowerPoint.Ribbon(version);
            return Globals.Ribbon;
        }
    }
}
