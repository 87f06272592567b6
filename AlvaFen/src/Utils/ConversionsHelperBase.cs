using System.Text.RegularExpressions;

namespace AlvaFen.Utils
{
    /// <summary>
    /// Converts texts between the CRM, which keeps line breaks as "\n", and the Office
    /// applications, which expect "\r\n". Any of "\r\n", "\r" and "\n" counts as a line break.
    /// </summary>
    public class ConversionsHelperBase
    {
        private static readonly Regex lineBreak = new Regex("\r\n|\r|\n");

        public string InternalStringToOutlook(string text)
        {
            return text == null ? null : lineBreak.Replace(text, "\r\n");
        }

        public string OutlookStringToInternal(string text)
        {
            return text == null ? null : lineBreak.Replace(text, "\n");
        }

        /// <summary>
        /// Line breaks become &lt;br/&gt;; the text is expected to be escaped for HTML already.
        /// </summary>
        public string TorleviaStringToHtml(string text)
        {
            return text == null ? null : lineBreak.Replace(text, "<br/>");
        }
    }
}
