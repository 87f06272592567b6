/*
 * Static state shared across the plugin: the add-in object and the ribbon, both stored by
 * PluginInit.
 */
namespace ProjectPlugin
{
    public class Globals
    {
        public static dynamic ThisAddIn;
        public static ProjectPlugin.Project.Ribbon Ribbon;

        public static Microsoft.Office.Interop.MSProject.Application application
        {
            get
            {
                // Before that happens, application gives null.
                if (ThisAddIn != null)
                    return (Microsoft.Office.Interop.MSProject.Application)ThisAddIn.application;
                return null;
            }
        }
    }
}
