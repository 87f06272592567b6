using System.Runtime.CompilerServices;
using AlvaFen.Core;

namespace OutlookPlugin
{
    /// <summary>
    /// The Outlook add-in's single instances on top of the core library's: its own connection
    /// controllers, pop-ups and text/date conversions.
    /// </summary>
    public class LocalContent : AlvaFen.LocalContent
    {
        private static Forms.PopUps outlookPopups;
        private static Utils.ConversionsHelper converter;

        /// <summary>
        /// The add-in keeps one controller manager for the whole process, in Globals.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static new ConnectionControlerManager<Core.ConnectionControler> GetCCManager()
        {
            return Globals.CCManager;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static new Forms.PopUps GetPopups()
        {
            createInstance(ref outlookPopups, GetLanguageHelper());
            return outlookPopups;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Utils.ConversionsHelper GetConverter()
        {
            createInstance(ref converter);
            return converter;
        }
    }
}
