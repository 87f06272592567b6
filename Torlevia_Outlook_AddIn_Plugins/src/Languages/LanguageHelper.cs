/*
 * Looks up localized strings in an embedded XML resource chosen by Globals.Lcid. The resource text
 * is read on the first lookup and kept in a static cache, so Globals.Lcid must be set before any
 * lookup; later changes to it are not seen. Each lookup parses the cached XML again and matches
 * the key without regard to case. It returns the value of the attribute that directly follows
 * "key". ExistResourceText lets a caller check that a language resource exists before relying on
 * it.
 */
using System;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Windows;
using System.Xml.Linq;

namespace Torlevia_Outlook_AddIn_Plugins.Languages
{
    internal class LanguageHelper
    {
        /// <summary>
        /// Shared by all three lookup methods and by every instance; stays empty until the first
        /// lookup loads it.
        /// </summary>
        private static string XmlTexts { get; set; }
        public string GetControltext(string keyName)
        {
            if (String.IsNullOrEmpty(XmlTexts))
            {
                XmlTexts = GetResourceText("Torlevia_Outlook_AddIn_Plugins.Languages.LanguagesXml." + Globals.Lcid + ".xml");
            }
            XDocument xdoc = XDocument.Parse(XmlTexts);
            // The text is taken from the attribute right after key, so each element must put its
            // value attribute directly after key; with no following attribute, NextAttribute is
            // null and the select throws.
            var item = from control in xdoc.Descendants("controls").AsParallel().Elements("control").Attributes("key")
                       where (control.Value.ToLower() == keyName.ToLower())
                       select control.NextAttribute.Value;
            // Returns null when no key matches; because the query is parallel and unordered,
            // duplicate keys do not reliably yield the first one in document order.
            return item.FirstOrDefault();
        }

        /// <summary>
        /// Static form of GetControltext, with the same lookup over control elements under
        /// controls.
        /// </summary>
        public static string GetControlText(string keyName)
        {
            if (String.IsNullOrEmpty(XmlTexts))
            {
                XmlTexts = GetResourceText("Torlevia_Outlook_AddIn_Plugins.Languages.LanguagesXml." + Globals.Lcid + ".xml");
            }
            XDocument xdoc = XDocument.Parse(XmlTexts);
            var item = from control in xdoc.Descendants("controls").AsParallel().Elements("control").Attributes("key")
                       where (control.Value.ToLower() == keyName.ToLower())
                       select control.NextAttribute.Value;
            return item.FirstOrDefault();
        }

        /// <summary>
        /// Same lookup as GetControlText, but over text elements under texts, which hold message
        /// strings.
        /// </summary>
        public static string GetText(string keyName)
        {
            if (String.IsNullOrEmpty(XmlTexts))
            {
                XmlTexts = GetResourceText("Torlevia_Outlook_AddIn_Plugins.Languages.LanguagesXml." + Globals.Lcid + ".xml");
            }
            XDocument xdoc = XDocument.Parse(XmlTexts);
            var item = from control in xdoc.Descendants("texts").AsParallel().Elements("text").Attributes("key")
                       where (control.Value.ToLower() == keyName.ToLower())
                       select control.NextAttribute.Value;
            return item.FirstOrDefault();
        }

        /// <summary>
        /// Compares resource names ignoring case and returns the whole resource as text, or null
        /// when no name matches.
        /// </summary>
        private static String GetResourceText(String resourceName)
        {
            var assembly = Assembly.GetExecutingAssembly();
            var resources = assembly.GetManifestResourceNames();
            for (int i = 0; i < resources.Length; i++)
                if (String.Compare(resourceName, resources[i], StringComparison.OrdinalIgnoreCase) == 0)
                    using (StreamReader resourceReader = new StreamReader(assembly.GetManifestResourceStream(resources[i])))
                        if (resourceReader != null)
                            return resourceReader.ReadToEnd();

            return null;
        }

        /// <summary>
        /// Uses the same case-insensitive name match as GetResourceText but does not open the
        /// stream.
        /// </summary>
        public static bool ExistResourceText(String resourceName)
        {
            var assembly = Assembly.GetExecutingAssembly();
            var resources = assembly.GetManifestResourceNames();
            for (int i = 0; i < resources.Length; i++)
                if (String.Compare(resourceName, resources[i], StringComparison.OrdinalIgnoreCase) == 0)
                    return true;
            return false;
        }

    }
}
