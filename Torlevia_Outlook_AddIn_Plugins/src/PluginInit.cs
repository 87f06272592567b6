/*
 * Sets the add-in globals from the object the host passes in and provides a compatibility check
 * that reports through a message box. The constructor must run before any LanguageHelper lookup,
 * because the Globals.Lcid it sets picks the language resource that is cached on first use.
 */
using System.Windows;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using Torlevia_Outlook_AddIn_Plugins.Properties;
using Torlevia_Outlook_AddIn_Plugins.Utils;
using Torlevia_Outlook_AddIn_Plugins.Languages;

namespace Torlevia_Outlook_AddIn_Plugins
{
    class PluginInit
    {       
        private readonly object outlookAddIn;

        /// <summary>
        /// Takes Outlook and its language from the host's add-in object; a language without texts
        /// here falls back to 1033.
        /// </summary>
        public PluginInit(object outlookAddIn)
        {
            this.outlookAddIn = outlookAddIn;
            // Members are bound at run time, so the host object must expose application and lcid,
            // or a RuntimeBinderException is thrown.
            dynamic addIn = outlookAddIn;
            Globals.application = addIn.application;
            Globals.OutlookVersion = Globals.application.Version;
            int lcid = addIn.lcid;
            Globals.Lcid = LanguageHelper.ExistResourceText("Torlevia_Outlook_AddIn_Plugins.Languages.LanguagesXml." + lcid + ".xml") ? lcid : Globals.Lcid_default;
        }

        /// <summary>
        /// Shows the localized not-compatible message and returns false whatever OAversion holds.
        /// </summary>
        public bool CheckVersionCompatibility(string OAversion)
        {
            string messageTitle = LanguageHelper.GetText("MessageTitle");
            MessageBox.Show( LanguageHelper.GetText("ShowMessageOutlookAddInIsNotCompatible"), messageTitle, MessageBoxButton.OK, MessageBoxImage.Hand);
            return false;			
        }

        public void Run()
        {
        }
    }
}
