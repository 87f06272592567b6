using NLog;
using AlvaFen.Utils;

using System;
using System.IO;
using System.Windows;
using System.Runtime.CompilerServices;

namespace DocumentManager
{
    /// <summary>
    /// All state here is static and shared by every document manager window in the process: the
    /// file to save, the active pipeline database and the access state shown by the main window.
    /// </summary>
    public class LocalContent : AlvaFen.LocalContent
    {
        private static AlvaFen.Core.ConnectionControlerManager<DocumentManager.Core.ConnectionControler> ccmanager;
        private static DocumentManager.Core.ConnectionControler ccontroler;
        private static DocumentManager.Forms.PopUps popups;
        // Kept as object so that this class names no WPF type in its fields.
        private static object popupsOwner;
        private static string _filepath;
        private static string _fileName;

        private static bool? accessgranted;
        private static string currentuserid;
        private static readonly object locker = new object();

        /// <summary>
        /// Guid of the pipeline database the window works on; null or empty while none is chosen.
        /// </summary>
        public static string ActiveDBID { get; set; }

        #region File methods
        /// <summary>
        /// Stores the path and checks the file; a null path stores that there is no file (as when
        /// a record is only chosen) and is not checked. With useStoredPath the path given earlier
        /// is checked again instead. Throws FileNotFoundException when there is no file, and
        /// FileIsTooLarge when the file is over MaxFileSize (30 MB).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetFilePath(string path, bool useStoredPath = false)
        {
            if (!useStoredPath)
            {
                _filepath = path;
                if (path == null)
                {
                    _fileName = null;
                    return null;
                }
            }

            if (string.IsNullOrEmpty(_filepath) || !GetFileHelper().FileExists(_filepath))
                throw new FileNotFoundException("The file to save was not found.", _filepath);

            if (new FileInfo(_filepath).Length > MaxFileSize)
                throw new FileIsTooLarge();

            return _filepath;
        }

        /// <summary>
        /// Checks the stored path again and returns it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetFilePath()
        {
            return GetFilePath(null, true);
        }

        /// <summary>
        /// A non-null name is stored as the name the file is saved under (the file itself may sit
        /// under a temporary name). Returns the stored name, else the name of the stored file,
        /// null when there is no file.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetFileName(string name)
        {
            if (name != null)
                _fileName = name;
            return _fileName ?? Path.GetFileName(_filepath);
        }
        #endregion

        #region Torlevia methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static new AlvaFen.Core.ConnectionControlerManager<DocumentManager.Core.ConnectionControler> GetCCManager()
        {
            if (ccmanager == null)
                ccmanager = new AlvaFen.Core.ConnectionControlerManager<DocumentManager.Core.ConnectionControler>();
            return ccmanager;
        }

        /// <summary>
        /// Returns null when no database is active. The controller is fetched again on reset or
        /// when the active database changed since it was cached.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DocumentManager.Core.ConnectionControler GetActiveCControler(bool reset = false)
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
        public static bool GetDBAccess(bool refreshcontroler = false)
        {
            var controler = GetActiveCControler(refreshcontroler);
            if (controler == null)
                return false;

            return controler.GetDBAccess(AlvaFen.Core.ConnectionControlerBase.AccessTo.Database);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool RemoveDBAccess(bool refreshcontroler = true)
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
        /// Gets Current user ID
        /// </summary>
        /// <returns>Current user Id from the Torlevia database, or null when for some reasone there was not able to get it</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetCurrentUserID(bool reset)
        {
            // The cached id is returned without locking. reset forces a reload under the lock.
            if (!string.IsNullOrEmpty(currentuserid) && !reset)
                return currentuserid;
            lock (locker)
            {
                try
                {
                    currentuserid = null;
                    if (GetDBAccess())
                        currentuserid = GetActiveCControler().DataSources.PStorage.GetCurrentOwnerID();
                }
                finally
                {
                    // Access is released even when reading the owner id fails.
                    RemoveDBAccess();
                }
                return currentuserid;
            }
        }

        /// <summary>
        /// Reads the base currency symbol of the active database into CurrencySymbol, which the
        /// opportunity values are shown with. Does nothing while no database is active.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LoadCurrencySymbol()
        {
            if (GetActiveCControler() == null)
                return;
            try
            {
                if (GetDBAccess())
                    CurrencySymbol = GetActiveCControler().DataSources.PStorage.GetBaseCurrencySymbol();
            }
            catch (Exception ex)
            {
                GetLogger().LogIt(ex, LogLevel.Error);
            }
            finally
            {
                RemoveDBAccess();
            }
        }

        /// <summary>
        /// Whether the current user may save documents to the active database (the same right,
        /// AccessDocumentsExT of 2 or more, that saving to a stage needs). A given value is taken
        /// as it is; otherwise reload reads the rights from the database and null means they could
        /// not be read. Only with store does the result replace the remembered state, which is
        /// what a call without value and reload returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool? AccessGranted(bool? value, bool reload, bool store)
        {
            bool? result = accessgranted;
            if (value.HasValue)
                result = value;
            else if (reload)
                result = readAccess();

            if (store)
                accessgranted = result;
            return result;
        }

        private static bool? readAccess()
        {
            lock (locker)
            {
                try
                {
                    if (!GetDBAccess())
                        return null;
                    var storage = GetActiveCControler().DataSources.PStorage;
                    var userId = storage.GetCurrentOwnerID();
                    if (string.IsNullOrEmpty(userId))
                        return null;
                    var rights = storage.GetMasterRightByUserID(userId);
                    return rights != null && rights.AccessDocumentsExT >= 2;
                }
                catch (Exception ex)
                {
                    GetLogger().LogIt(ex, LogLevel.Error);
                    return null;
                }
                finally
                {
                    RemoveDBAccess();
                }
            }
        }
        #endregion

        /// <summary>
        /// The popups are owned by the window given (none for null). They are made again when
        /// another owner is given or renew is set; otherwise the existing ones are returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DocumentManager.Forms.PopUps GetPopups(Window appWindow = null, bool renew = false)
        {
            if (popups == null || renew || !ReferenceEquals(appWindow, popupsOwner))
            {
                popups = new DocumentManager.Forms.PopUps(GetLanguageHelper(), appWindow);
                popupsOwner = appWindow;
            }
            return popups;
        }
    }
}
