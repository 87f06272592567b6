/*
 * Adds nothing to its base, so code in this namespace reaches the base's static members through
 * this name.
 */
using AlvaFen;

using TemplateFields;

namespace WordPlugin
{
    public class LocalContent : TemplateFields.LocalContent
    {
        public LocalContent()
            : base()
        {
           
        }
    }
}
