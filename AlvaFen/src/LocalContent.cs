/*
 * Keeps the application's shared helper objects in static fields and hands each one out through a
 * Get method that creates it on first use with createInstance. The static constructor runs before
 * any member is used and sets the native DLL search directory, which itself pulls in the
 * FileHelper and, on failure, the logger. Some getters depend on others: GetPopups needs
 * GetLanguageHelper, which needs GetLCID, so the first of these calls fixes the language for the
 * process. The class also keeps a small table of entity names that can be re-translated on demand.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Globalization;

namespace AlvaFen
{
    using Core;
    using static Core.AccessManager;
    using Forms;
    using Languages;
    using Messaging;
    using Remapping;
    using Utils;
    using NLog;

    [ExcludeFromCodeCoverage]
    public class LocalContent
    {
        /// <summary>
        /// 30 * 1024 * 1024 = 31,457,280 bytes.
        /// </summary>
        protected const long MaxFileSize = 30 * 1024 * 1024; // 30 MB

        //using lazy init
        protected static TorleviaAccess torleviaAccess       = null;
        protected static TorleviaPipeLock torleviaLocker     = null;
        protected static LogHelper logger                      = null;
        protected static PopUpsBase popups                     = null;
        protected static LanguageHelper languageHelper         = null;

        /// <summary>
        /// -1 means no language has been chosen yet; GetLCID replaces it once and keeps that value
        /// for the rest of the process.
        /// </summary>
        protected static int lcid = -1;

        protected static InternalToTorlevia internaltotorlevia               = null;
        protected static TorleviaToInternal torleviatointernal               = null;

        protected static ConnectionControlerManager<ConnectionControlerBase> ccmanager = null;

        protected static RegistryHelper registryhelper         = null;
        protected static pGuid pguid                           = null;
        protected static FileHelper filehelper                 = null;
        protected static AMFByteArrayConversions amf3byteConvertor = null;
        protected static FileIconLoader fileiconloader           = null;
        protected static ImageProcessing imageProcessing       = null;
        protected static GlobalWindows globalWindows           = null;

        public static string CurrencySymbol                                                = null;
        /// <summary>
        /// Read from Config when the class is initialized; it is a public non-readonly field, so a
        /// later assignment changes it for every reader.
        /// </summary>
        public static int TargetProductFamily = global::AlvaFen.Config.TargetProductFamily;

        /// <summary>
        /// Each key starts out mapped to itself and doubles as the text key passed to GetText when
        /// GetEntityLocalized reloads.
        /// </summary>
        private static readonly Dictionary<string, string> entitieslocalization = new Dictionary<string, string>() {
            { "Addressbook", "Addressbook" },
            { "Pipeline", "Pipeline" },
            { "Contact", "Contact" },
            { "Account", "Account" },
            { "Lead", "Lead" },
            { "Opportunity", "Opportunity" },
            { "Document", "Document" },
        };

        /// <summary>
        /// Runs once, before any static method of this class executes its body, so the DLL
        /// directory is set before any getter returns.
        /// </summary>
        static LocalContent()
        {
            AddDllLoadPaths();
        }

        [ExcludeFromCodeCoverage]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void AddDllLoadPaths()
        {
            try
            {
                // Building the path creates the shared FileHelper through GetFileHelper, so that
                // helper already exists once this step succeeds.
                var mydir = GetFileHelper().GetOfficeIntRuntimePath();
                NativeMethods.SetDllDirectory(mydir);
                // IntPtr.Size is 4 in a 32-bit process and 8 in a 64-bit one, which selects the
                // x86 or x64 subfolder under the runtime path.
                if (IntPtr.Size == 4)
                {
                    NativeMethods.SetDllDirectory(System.IO.Path.Combine(mydir, "x86"));
                }
                else
                {
                    NativeMethods.SetDllDirectory(System.IO.Path.Combine(mydir, "x64"));
                }
            }
            catch (Exception ex)
            {
                // Any failure here, including one from creating FileHelper, is logged at Fatal
                // level and swallowed, so this step does not make type initialization throw.
                GetLogger().LogIt(ex, LogLevel.Fatal);
            }
        }

        [ExcludeFromCodeCoverage]
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void createInstance<T>(ref T toObject, params object[] param)
        {
            // Only fills a null reference, so param is ignored on every later call. param must
            // match a constructor of T, or Activator.CreateInstance throws.
            if (toObject == null) { toObject = (T)Activator.CreateInstance(typeof(T), param); }
        }

        [ExcludeFromCodeCoverage]
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static TorleviaAccess GetTorleviaAccess()
        {
            createInstance(ref torleviaAccess);
            return torleviaAccess;
        }

        [ExcludeFromCodeCoverage]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TorleviaPipeLock GetTorleviaLocker()
        {
            createInstance(ref torleviaLocker);
            return torleviaLocker;
        }

        [ExcludeFromCodeCoverage]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LogHelper GetLogger()
        {
            createInstance(ref logger);
            return logger;
        }

        [ExcludeFromCodeCoverage]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Forms.PopUpsBase GetPopups()
        {
            // Only the language helper is passed, so the shared instance has no owner window and
            // its boxes are shown ownerless.
            createInstance(ref popups, GetLanguageHelper());
            return popups;
        }

        /// <summary>
        /// With no argument and a current culture LCID of 1031, the Where finds 1031. With an LCID
        /// outside the list, FirstOrDefault yields 0, which the check below turns into 1033. An
        /// explicit argument is stored only if nothing has been chosen yet, so calling
        /// GetLCID(1031) after the first call still returns the earlier value.
        /// </summary>
        [ExcludeFromCodeCoverage]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetLCID(int LCID = -1)
        {
            int[] LCID_available = { 1031, 1033 };
            if (LCID == -1)
            {
                if (lcid == -1)
                {
                    lcid = LCID_available
                        .Where(x => x == System.Globalization.CultureInfo.CurrentCulture.LCID)
                        .FirstOrDefault();
                    if (lcid <= 0)
                        lcid = 1033;
                }
            }
            else
            {
                if (lcid == -1)
                    lcid = LCID;
            }
            return lcid;
        }

        [ExcludeFromCodeCoverage]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LanguageHelper GetLanguageHelper()
        {
            // The helper is built with whatever GetLCID returns on first use; later culture
            // changes do not reach it.
            createInstance(ref languageHelper, GetLCID());
            return languageHelper;
        }

        [ExcludeFromCodeCoverage]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static InternalToTorlevia GetInternalToTorlevia()
        {
            createInstance(ref internaltotorlevia);
            return internaltotorlevia;
        }

        [ExcludeFromCodeCoverage]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TorleviaToInternal GetTorleviaToInternal()
        {
            createInstance(ref torleviatointernal);
            return torleviatointernal;
        }

        [ExcludeFromCodeCoverage]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ConnectionControlerManager<ConnectionControlerBase> GetCCManager()
        {
            createInstance(ref ccmanager);
            return ccmanager;
        }

        [ExcludeFromCodeCoverage]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static RegistryHelper GetRegistryHelper()
        {
            createInstance(ref registryhelper);
            return registryhelper;
        }

        [ExcludeFromCodeCoverage]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static pGuid GetpGuid()
        {
            createInstance(ref pguid);
            return pguid;
        }

        [ExcludeFromCodeCoverage]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FileHelper GetFileHelper()
        {
            createInstance(ref filehelper);
            return filehelper;
        }
        [ExcludeFromCodeCoverage]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static AMFByteArrayConversions GetAMF3ByteConvertor()
        {
            createInstance(ref amf3byteConvertor);
            return amf3byteConvertor;
        }
        [ExcludeFromCodeCoverage]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FileIconLoader GetFileIconLoader()
        {
            createInstance(ref fileiconloader);
            return fileiconloader;
        }
        [ExcludeFromCodeCoverage]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ImageProcessing ImageProcessing()
        {
            createInstance(ref imageProcessing);
            return imageProcessing;
        }

        [ExcludeFromCodeCoverage]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static GlobalWindows GetGlobalWindows()
        {
            createInstance(ref globalWindows);
            return globalWindows;
        }

        [ExcludeFromCodeCoverage]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Dictionary<string, string> GetEntityLocalized(bool reLoad)
        {
            if (reLoad)
            {
                // The keys are copied with ToList, so the loop walks a separate list while values
                // in the dictionary are overwritten with fresh translations.
                foreach (string key in entitieslocalization.Keys.ToList())
                {
                    entitieslocalization[key] = GetLanguageHelper().GetText(key);
                }
            }
            // Returns the shared dictionary itself, so a caller that edits it changes what every
            // later call returns. Without reLoad, the values are whatever the last reload left,
            // which at first are the keys themselves.
            return entitieslocalization;
        }

        [ExcludeFromCodeCoverage]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ForceUnlockTorlevia()
        {
            try
            {
                // RemoveAccess runs before CancelPinging; if it throws, the empty catch ends the
                // method and CancelPinging is not called.
                GetTorleviaLocker().RemoveAccess();
                GetTorleviaLocker().CancelPinging();
            }
            catch
            {
            }
        }
    }
}
