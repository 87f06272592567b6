/*
 * Turns a content control's tag into a field id by matching it against the template id pattern.
 */
using Microsoft.Office.Interop.Word;
using TemplateFields.DocumentTemplates;

namespace WordPlugin
{
    public static class CCExtensions
    {
        public static string GetTorleviaFieldId(this ContentControl control)
        {
            System.Text.RegularExpressions.Match match =
                FieldTemplate.TemplateIdRegex.Match(control.Tag);
            if (match.Success)
            {
                // Joins the second and third captured groups with a dot; a tag that doesn't match
                // gives an empty string.
                return string.Format("{0}.{1}", match.Groups[2], match.Groups[3]);
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
