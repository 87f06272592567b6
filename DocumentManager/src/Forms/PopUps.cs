using System.Windows;

using AlvaFen.Forms;
using AlvaFen.Languages;

namespace DocumentManager.Forms
{
    /// <summary>
    /// The core library's localized messages plus the two about the file to save.
    /// </summary>
    public class PopUps : AlvaFen.Forms.PopUpsBase
    {
        /// <summary>
        /// ownerWindow, when given, owns the dialogs.
        /// </summary>
        public PopUps(LanguageHelper languageHelper, Window appWindow) : base(languageHelper, appWindow)
        {
        }

        public void ShowMessageFileIsTooLarge()
        {
            MessageBoxEx.Show(ownerWindow, languageHelper.GetText("ShowMessageFileIsTooLarge"), _MessageTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        public void ShowMessageFileNotFound()
        {
            MessageBoxEx.Show(ownerWindow, languageHelper.GetText("ShowMessageFileNotFound"), _MessageTitle, MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
