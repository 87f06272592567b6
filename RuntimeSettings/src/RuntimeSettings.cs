/*
 * Maps an Office host name to a fixed set of plugin load settings, and passes a locale-based
 * compatibility check to an external utility. GetRuntimeSettings stores the add-in and application
 * versions in private properties, and CheckCompatibility reads them back. GetRuntimeSettings must
 * therefore run first on the same instance, or the check receives null versions. Each lookup
 * builds a new dictionary, so callers can change the result without affecting later calls.
 */
using System.Collections.Generic;
using System;


namespace RuntimeSettings
{
    public class RuntimeSettings
    {
        /// <summary>
        /// Set only by GetRuntimeSettings and read only by CheckCompatibility, as is appversion
        /// below.
        /// </summary>
        private string addinversion { get; set; }

        private string appversion { get; set; }

        public Dictionary<string, string> GetRuntimeSettings(string typeName, string addinVersion, string appVersion)
        {
            // Stays empty when typeName matches no branch. For example, "onenote" returns a
            // dictionary with zero entries rather than null.
            Dictionary<string, string> dict = new Dictionary<string, string>();
            // The versions are stored before typeName is examined, so they are kept even for an
            // unknown or null host name.
            this.addinversion = addinVersion;
            this.appversion = appVersion;

            // The input is lowercased before comparing, so "Outlook" and "OUTLOOK" both match. A
            // null typeName throws here, after the versions are already stored.
            if (typeName.ToLower() == "outlook")
            {
                dict = LoadOutlookSettings();
            }
            else if (typeName.ToLower() == "word")
            {
                dict = LoadWordSettings();
            }
            else if (typeName.ToLower() == "excel")
            {
                dict = LoadExcelSettings();
            }
            else if (typeName.ToLower() == "powerpoint")
            {
                dict = LoadPowerPointSettings();
            }
            else if (typeName.ToLower() == "visio")
            {
                dict = LoadVisioSettings();
            }
            else if (typeName.ToLower() == "infopath")
            {
                dict = LoadInfoPathSettings();
            }
            else if (typeName.ToLower() == "msproject")
            {
                // The host key is "msproject", but the settings it loads use the shorter Project
                // names.
                dict = LoadMSProjectSettings();
            }
           
            return dict;
        }

        private Dictionary<string, string> LoadOutlookSettings()
        { 
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("dllname", "OutlookPlugin.dll");
            dict.Add("rootnamespace", "OutlookPlugin");
            // Only Outlook supplies ribbonclassname. For every other host the key is absent, so
            // readers should use TryGetValue or ContainsKey rather than the indexer.
            dict.Add("ribbonclassname", "Outlook2010.RibbonBase");
            dict.Add("initclassname", "PluginInit");
            return dict;
        }

        private Dictionary<string, string> LoadWordSettings()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("dllname", "WordPlugin.dll");
            dict.Add("rootnamespace", "WordPlugin");
            dict.Add("initclassname", "PluginInit");
            return dict;
        }

        private Dictionary<string, string> LoadExcelSettings()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("dllname", "ExcelPlugin.dll");
            dict.Add("rootnamespace", "ExcelPlugin");
            dict.Add("initclassname", "PluginInit");
            return dict;
        }

        private Dictionary<string, string> LoadPowerPointSettings()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("dllname", "PowerPointPlugin.dll");
            dict.Add("rootnamespace", "PowerPointPlugin");
            dict.Add("initclassname", "PluginInit");
            return dict;
        }

        private Dictionary<string, string> LoadInfoPathSettings()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("dllname", "InfoPathPlugin.dll");
            dict.Add("rootnamespace", "InfoPathPlugin");
            dict.Add("initclassname", "PluginInit");
            return dict;
        }

        private Dictionary<string, string> LoadVisioSettings()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("dllname", "VisioPlugin.dll");
            dict.Add("rootnamespace", "VisioPlugin");
            dict.Add("initclassname", "PluginInit");
            return dict;
        }

        private Dictionary<string, string> LoadMSProjectSettings()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("dllname", "ProjectPlugin.dll");
            dict.Add("rootnamespace", "ProjectPlugin");
            dict.Add("initclassname", "PluginInit");
            return dict;
        }
        /// <summary>
        /// lcid goes to the Compatibility constructor. The versions passed with the literal true
        /// come from the most recent GetRuntimeSettings call on this instance.
        /// </summary>
        public bool CheckCompatibility(int lcid)
        {
            return new AlvaFen.Utils.Compatibility(lcid).CheckCompatibility(true, this.addinversion, this.appversion);
        }

    }
}
