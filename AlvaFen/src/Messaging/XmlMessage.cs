/*
 * Parses short XML replies holding an invoke element with a name attribute and an arguments
 * element. Each parser prepends a declaration and reads the method name from the first name
 * attribute, which is null if there is none. The parsers differ only in which argument node they
 * read and whether they return a bool or a string.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace AlvaFen.Messaging
{
    /// <summary>
    /// Class PingEventArgs for arguments if ping event.
    /// </summary>
    public class PingEventArgs : EventArgs
    {
        /// <summary>
        /// Defaults to the text "null", not a null reference.
        /// </summary>
        public string configuration = "null";

        public PingEventArgs(string configuration = "null")
        {
            this.configuration = configuration;
        }
    }

    /// <summary>
    /// Class XmlMessage for parsing xml message responses. 
    /// </summary>
    public class XmlMessage
    {
        /// <summary>
        /// Reads the second element under arguments; with fewer than two, ElementAt throws.
        /// </summary>
        public static void XmlTorleviaPipeMiniparser(string torleviaMiniResult, out string methodName, out bool resultValue)
        {

            // The input must not carry its own declaration, which XDocument.Parse would reject.
            string xmlStringResult = "<?xml version=\"1.0\"?>" + torleviaMiniResult;
            XDocument doc = XDocument.Parse(xmlStringResult);

            //methodName
            methodName = (from seg in doc.Descendants("invoke").Attributes("name").AsParallel() select seg.Value).FirstOrDefault();

            //resultValue
            string result = doc.Descendants("invoke").Elements("arguments").Descendants().ElementAt(1).ToString();
            // Checks the whole markup, tags included, case-insensitively: "<True/>" gives true,
            // "<false/>" gives false.
            resultValue = result.ToLower().Contains("true");
        }
        /// <summary>
        /// Reads the first child node, element or text, of the first arguments element; First
        /// throws if there is none.
        /// </summary>
        public static void XmlTorleviaMiniparser(string torleviaMiniResult, out string methodName, out bool resultValue)
        {

            string xmlStringResult = "<?xml version=\"1.0\"?>" + torleviaMiniResult;
            XDocument doc = XDocument.Parse(xmlStringResult);

            //methodName
            methodName = (from seg in doc.Descendants("invoke").Attributes("name").AsParallel() select seg.Value).FirstOrDefault();

            //resultValue
            string result = doc.Descendants("invoke").Elements("arguments").First().FirstNode.ToString();
            resultValue = result.ToLower().Contains("true");
        }

        public static void XmlTorleviaMiniparser(string torleviaMiniResult, out string methodName, out string resultValue)
        {

            string xmlStringResult = "<?xml version=\"1.0\"?>" + torleviaMiniResult;
            XDocument doc = XDocument.Parse(xmlStringResult);

            //methodName
            methodName = (from seg in doc.Descendants("invoke").Attributes("name").AsParallel() select seg.Value).FirstOrDefault();

            //resultValue
            XNode firstNode = doc.Descendants("invoke").Elements("arguments").First().FirstNode;
            // A text node casts to null here and takes the ToString branch.
            XElement firstElement = firstNode as XElement;
            // An element with content gives its text; otherwise strips the tag markup so that
            // "<true/>" becomes "true".
            resultValue = (firstElement != null && !firstElement.IsEmpty) ? firstElement.Value : firstNode.ToString().Replace("<", "").Replace("/>", "");
        }
    }
}
