using AlvaFen.Forms;

using System.Windows;
using System.Runtime.CompilerServices;

namespace StageChooser
{
    /// <summary>
    /// All state here is static and shared by every stage chooser window in the process.
    /// </summary>
    public class LocalContent : AlvaFen.LocalContent
    {
        private static AlvaFen.Core.ConnectionControlerManager<StageChooser.Core.ConnectionControler> ccmanager;
        private static StageChooser.Core.ConnectionControler ccontroler;

        /// <summary>
        /// Guid of the pipeline database the document is saved to.
        /// </summary>
        public static string ActiveDBID { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static new AlvaFen.Core.ConnectionControlerManager<StageChooser.Core.ConnectionControler> GetCCManager()
        {
            if (ccmanager == null)
                ccmanager = new AlvaFen.Core.ConnectionControlerManager<StageChooser.Core.ConnectionControler>();
            return ccmanager;
        }

        /// <summary>
        /// Returns null when no database is active. The controller is fetched again on reset or
        /// when the active database changed since it was cached.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static StageChooser.Core.ConnectionControler GetActiveCControler(bool reset = false)
        {
            if (string.IsNullOrEmpty(ActiveDBID))
                return null;

            if (ccontroler == null || reset || ccontroler.dbID != ActiveDBID)
            {
                ccontroler = GetCCManager().GetControlerByDbId(ActiveDBID);
            }
            return ccontroler;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetDBAccess()
        {
            // reset=true fetches the controller of the active database afresh.
            if (GetActiveCControler(true) == null)
                return false;

            return ccontroler.GetDBAccess(AlvaFen.Core.ConnectionControlerBase.AccessTo.Database);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool RemoveDBAccess()
        {
            // Popups are suppressed while releasing access, so the release cannot prompt the user.
            if (ccontroler == null)
                return false;
            GetCCManager().NoPopUps = true;
            bool ret = ccontroler.RemoveDBAccess(AlvaFen.Core.ConnectionControlerBase.AccessTo.Database);
            GetCCManager().NoPopUps = false;
            return ret;
        }

        /// <summary>
        /// Popups owned by the window given (none for null). Each call makes new ones: the window
        /// asks once, as it opens, so there is nothing to keep or renew.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PopUpsBase GetPopups(Window appWindow, bool renew = false)
        {
            return new PopUpsBase(GetLanguageHelper(), appWindow);
        }
    }
}
