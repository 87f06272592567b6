/*
 * Process-wide state for the add-in: the Outlook application, its version string, and the language
 * code, with 1033 as fallback.
 */
namespace Torlevia_Outlook_AddIn_Plugins
{
    public class Globals
    {
        public Globals() { }
        public const int Lcid_default = 1033;
        public static string OutlookVersion = string.Empty;
        public static int Lcid = 0;
        public static Microsoft.Office.Interop.Outlook.Application application = null;
    }
}
