/*
 * Adds a Yes/No confirmation for clearing template fields to the shared pop-ups, worded through
 * the language helper and owned by an optional application window.
 */
using System.Windows;

using AlvaFen.Forms;
using AlvaFen.Languages;

namespace TemplateFields.Forms
{
    /// <summary>
    /// Message Calls Library 
    /// </summary>
    public class PopUps : AlvaFen.Forms.PopUpsBase
    {
        public PopUps(LanguageHelper languageHelper) :base(languageHelper)
        {
            this.languageHelper = languageHelper;
        }
        public PopUps(LanguageHelper languageHelper, Window appWindow) : this(languageHelper)
        {
            ownerWindow = appWindow;
        }

        /// <summary>
        /// True only for Yes; any other result keeps the fields.
        /// </summary>
        public bool ShowMessageClearTemplates()
        {
            var result = MessageBoxEx.Show(ownerWindow, languageHelper.GetText("ShowMessageClearTemplates"), _MessageTitle, MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
            return (result == MessageBoxResult.Yes);
        }
    }
}
