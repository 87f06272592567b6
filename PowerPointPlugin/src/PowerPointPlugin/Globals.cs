/*
 * Shares process-wide plugin state: the host add-in object, the PowerPoint application reached
 * through it, the single ribbon, and the host's language ID.
 */
namespace PowerPointPlugin
{
    public class LocalContent : AlvaFen.LocalContent
    {
        public static int GetLCID()
        {
            return Globals.ThisAddIn.lcid;
        }

    }

    public class Globals
    {
        public static dynamic ThisAddIn;
        public static Microsoft.Office.Interop.PowerPoint.Application application
        {
            get
            {
                // Stays null until PluginInit stores the add-in, so callers must expect a null
                // application before then.
                if ((ThisAddIn != null))
                {
                    return ((Microsoft.Office.Interop.PowerPoint.Application)(ThisAddIn.application));
                }
                else
                {
                    return null;
                }
            }
        }
        public static PowerPoint.Ribbon Ribbon;
    }
}
