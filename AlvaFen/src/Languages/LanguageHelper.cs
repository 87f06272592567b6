using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Globalization;
using System.Reflection;
using System.Xml.Linq;
using NLog;

namespace AlvaFen.Languages
{
    /// <summary>
    /// Loads the localized texts of the embedded language resources for a given LCID
    /// </summary>
    public class LanguageHelper
    {
        private readonly int lcid;

        private string XmlTexts { get; set; }

        private Dictionary<string, string> ExternalLang { get; set; }

        /// <summary>
        /// Constructor, sets the lcid provided to the default if it's not found.
        /// Then loads the language texts according to the LCID
        /// </summary>
        /// <param name="lcid"></param>
        public LanguageHelper(int lcid = 1033)
        {
            this.lcid = lcid;
            string langFolder = "AlvaFen.Languages.LanguagesXml.";

            // GetResourceText returns null when no resource name matches, which is what triggers
            // the 1033 fallback below.
            XmlTexts = GetResourceText(langFolder + this.lcid + ".xml");
            if (XmlTexts == null)
            {
                this.lcid = 1033;
                XmlTexts = GetResourceText(langFolder + this.lcid + ".xml"); // Default to a language so the user isn't locked out.

            }

            // Built from the LCID actually loaded, so a missing XML also switches the properties
            // file to the fallback language; 1033 gives "en-US", then "en_US".
            String language = (new CultureInfo(this.lcid)).Name.Replace('-', '_');

            String externalLangPath = "AlvaFen.Languages.external." + language + ".torlevia.properties";

            GetResourceText(langFolder + this.lcid + ".xml");
            LoadExternalLanguages(externalLangPath);
        }

        private void LoadExternalLanguages(String externalLangPath)
        {
            // Always assigned, even when the file is missing, so GetExternalText finds an empty
            // dictionary rather than null.
            ExternalLang = new Dictionary<string, string>();
            String text = GetResourceText(externalLangPath);
            if (text == null)
            {
                return;
            }

            using (StringReader reader = new StringReader(text))
            {
                String line = null;
                while((line = reader.ReadLine()) != null)
                {
                    // Lines starting with # are skipped as comment lines.
                    if (line.StartsWith("#")) // Deal with comments!
                    {
                        continue;
                    }

                    // Index > 0 skips lines with no '=' and lines with an empty key. The value
                    // keeps everything after the first '=', so "a=b=c" maps "a" to "b=c". A
                    // repeated key keeps its last value.
                    Int32 index = line.IndexOf('=');
                    if(index > 0)
                    ExternalLang[line.Substring(0, index)] = line.Substring(index + 1);
                }
            }
        }

        /// <summary>
        /// Searches a specific xml document for the specified text and returns it
        /// </summary>
        /// <param name="keyName">Text key to search for</param>
        /// <returns>The string that is found, or empty ifit's not</returns>
        public string GetControlText(string keyName)
        {
            // The whole XML text is parsed again on every lookup. Keys match ignoring case.
            XDocument doc = XDocument.Parse(XmlTexts);

            // The text must be the attribute written directly after "key". Because of AsParallel,
            // which of several duplicate keys is returned is not fixed.
            var results = from seg in doc.Descendants("controls").AsParallel().Elements("control").Attributes("key")
                          where (seg.Value.ToLower() == keyName.ToLower())
                          select seg.NextAttribute.Value;

            return results.FirstOrDefault() ?? string.Empty;
        }
        
        public string GetText(string keyName)
        {
            XDocument doc = XDocument.Parse(XmlTexts);

            var results = from seg in doc.Descendants("texts").AsParallel().Elements("text").Attributes("key")
                          where (seg.Value.ToLower() == keyName.ToLower())
                          select seg.NextAttribute.Value;

            return results.FirstOrDefault() ?? string.Empty;
        }

        public string GetExternalText(string keyName)
        {
            // A missing key is logged as an error and yields an empty string.
            if(ExternalLang.ContainsKey(keyName))
            {
                return ExternalLang[keyName];
            }
            else
            {
                LocalContent.GetLogger().LogIt(string.Format("Missing external language translation ({0}), for key: {1}", lcid, keyName), LogLevel.Error);
            }

            return string.Empty;
        }
        /// <summary>
        /// Returns the embedded resources with the specified resource name, assuming it exists
        /// </summary>
        /// <param name="resourceName">The file location of the embedded resource</param>
        /// <returns></returns>
        private string GetResourceText(string resourceName)
        {
            //Get the DLL's assembly
            var assembly = Assembly.GetExecutingAssembly();

            //Returns names of all the resources from the assemble
            string[] names = assembly.GetManifestResourceNames();
            for (int i = 0; i < names.Length; i++)
            {

                //check if the name is to our specific resource
                if (string.Compare(resourceName, names[i], StringComparison.OrdinalIgnoreCase) == 0)
                {
                    using (StreamReader resourceReader = new StreamReader(assembly.GetManifestResourceStream(names[i])))
                    {
                        if (resourceReader != null)
                        {
                            return resourceReader.ReadToEnd();
                        }
                    }
                }

            }
            return null;
        }

        public bool ExistResourceText(string resourceName)
        {
            //Get the DLL's assembly
            var assembly = Assembly.GetExecutingAssembly();

            //Returns names of all the resources from the assemble
            string[] names = assembly.GetManifestResourceNames();
            for (int i = 0; i < names.Length; i++)
            {

                //check if the name is to our specific resource
                if (string.Compare(resourceName, names[i], StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return true;
                }

            }
            return false;
        }

    }
}
