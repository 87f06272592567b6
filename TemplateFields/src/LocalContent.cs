/*
 * Static per-process state for the template add-in: the lazily built connection manager, one
 * cached connection controller, the pop-ups, and a map from template instance id to active
 * database id. Database access follows a set, get, release order: SetActiveDbId, then GetDBAccess,
 * which refetches the controller for that id, then RemoveDBAccess. The field pane's position and
 * visibility are read and written through the registry helper.
 */
using Microsoft.Win32;

using NLog;
using AlvaFen;
using AlvaFen.Utils;

using System;
using System.Windows;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace TemplateFields
{
    public class LocalContent : AlvaFen.LocalContent
    {
        private static AlvaFen.Core.ConnectionControlerManager<TemplateFields.Core.ConnectionControler> ccmanager;
        /// <summary>
        /// One controller for the whole process, not one per instance; it is replaced only when
        /// reset is passed.
        /// </summary>
        private static TemplateFields.Core.ConnectionControler ccontroler;
        private static string entityname;
        private static TemplateFields.Forms.PopUps popups;
        private static string _filepath;
        private static string _fileName;

        private static bool accessgranted;
        private static string currentuserid;
        private static string currentuserdbid;

        #region Settings values
        /// <summary>
        /// Keyed by template instance id; a null id makes the dictionary calls throw.
        /// </summary>
        private static readonly Dictionary<string, string> activeDbIds = new Dictionary<string, string>();

        private static readonly bool? fieldPaneVisibility = null;
        private static readonly object locker = new object();

        #endregion

        #region Default Settings values
        public static int DeafultOfficePaneWidth
        {
            get
            {
                return 270;
            }
        }

        public static string FieldPanePosition
        {
            get { return AlvaFen.LocalContent.GetRegistryHelper().ReadValue(AlvaFen.Utils.RegistryHelper.RegistryKeyType.FieldPanePosition); }
            set { AlvaFen.LocalContent.GetRegistryHelper().WriteKeyValue(AlvaFen.Utils.RegistryHelper.RegistryKeyType.FieldPanePosition, value);}

        }

        /// <summary>
        /// The registry text is parsed as a boolean, and missing or unparsable text gives false;
        /// setting writes True or False, the text the ribbon's FieldPane setter compares against.
        /// </summary>
        public static bool FieldPaneVisibility
        {
            get
            {
                bool val = false;
                if (!(fieldPaneVisibility is bool))
                    Boolean.TryParse(AlvaFen.LocalContent.GetRegistryHelper().ReadValue(AlvaFen.Utils.RegistryHelper.RegistryKeyType.FieldPaneVisibility), out val);
                else
                    return (bool)fieldPaneVisibility;
                return val;
            }
            set { AlvaFen.LocalContent.GetRegistryHelper().WriteKeyValue(AlvaFen.Utils.RegistryHelper.RegistryKeyType.FieldPaneVisibility, value.ToString()); }
        }


        #endregion

        #region Torlevia methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static AlvaFen.Core.ConnectionControlerManager<TemplateFields.Core.ConnectionControler> GetCCManager()
        {
            // Created on first use and kept for the process, without a lock.
            if (ccmanager == null)
                ccmanager = new AlvaFen.Core.ConnectionControlerManager<TemplateFields.Core.ConnectionControler>();
            return ccmanager;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TemplateFields.Core.ConnectionControler GetActiveCControler(string instanceId, bool reset = false)
        {
            // With no database id for the instance, null is returned and the cache is left as it
            // is.
            if (string.IsNullOrEmpty(GetActiveDbId(instanceId)))
                return null;

            if (ccontroler == null || reset)
            {
                ccontroler = GetCCManager().GetControlerByDbId(GetActiveDbId(instanceId));
            }
            return ccontroler;
        }

        /// <summary>
        /// Returns false without a database id; otherwise refetches the controller with reset, so
        /// the id last set for the instance is used, and asks it for database access.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetDBAccess(string instanceId)
        {
            if (GetActiveCControler(instanceId) == null)
                return false;

            return GetActiveCControler(instanceId, true).GetDBAccess(AlvaFen.Core.ConnectionControlerBase.AccessTo.Database);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool RemoveDBAccess(bool refreshcontroler = true)
        {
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
        public static string GetCurrentUserID(string instanceId, bool reset = false)
        {
            // The id cached for the instance's database is returned without locking. reset, or
            // another database, forces a reload under the lock.
            if (!string.IsNullOrEmpty(currentuserid) && currentuserdbid == GetActiveDbId(instanceId) && !reset)
                return currentuserid;
            // The lock serializes reloads; access is released in finally even when reading the
            // owner id throws, and the exception then reaches the caller.
            lock (locker)
            {
                try
                {
                    // The result of GetDBAccess isn't checked; with no controller the id becomes
                    // null.
                    GetDBAccess(instanceId);
                    TemplateFields.Core.ConnectionControler controler = GetActiveCControler(instanceId);
                    currentuserid = controler == null ? null : controler.DataSources.PStorage.GetCurrentOwnerID();
                    currentuserdbid = GetActiveDbId(instanceId);
                }
                finally
                {
                    RemoveDBAccess();
                }
                return currentuserid;
            }
        }

        public static string GetActiveDbId(string instanceId)
        {
            if (!activeDbIds.ContainsKey(instanceId))
                return null;
            return activeDbIds[instanceId];
        }

        /// <summary>
        /// Adds or overwrites, so the last call for an instance wins.
        /// </summary>
        public static void SetActiveDbId(string instanceId, string dbId)
        {
            if (activeDbIds.ContainsKey(instanceId))
                activeDbIds[instanceId] = dbId;
            else
                activeDbIds.Add(instanceId, dbId);
        }

        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TemplateFields.Forms.PopUps GetPopups(Window appWindow = null)
        {
            // The shared field is passed by reference to the base class's createInstance, and
            // whatever it holds afterwards is returned.
            createInstance(ref popups, GetLanguageHelper(), appWindow);
            return popups;
        }
    }
}
