/*
 * Reads and writes string values under the add-in's per-user registry key, and reads arbitrary
 * values from HKLM and HKCU. The key path comes from GetRegistryKey, which both reads and writes
 * call, so they use the same key. Failures are logged or swallowed and reported as null or false
 * instead of thrown.
 */
using AlvaFen.Properties;
using NLog;
using System;
using System.Security;
using Microsoft.Win32;

namespace AlvaFen.Utils
{
    public class RegistryHelper
    {
        /// <summary>
        /// Member names become value names through ToString, so renaming a member changes which
        /// registry value is read or written.
        /// </summary>
        public enum RegistryKeyType
        {
            DatabasePath,
            LastDatabaseID,
            PanePosition,
            PaneVisibility,
            SyncAddressBook,
            SyncCalendar,
            SyncTasks,
            ContactFolderName,
            TasksFolderName,
            CalendarFolderName,
            AutoSyncEnabled,
            AddinVersion,
            NotUseLastDbID,
            LcidDefault,
            LastSelectedItem,
            AddressBookVisibleColumns,
            PipelineVisibleColumns,
            DocumentVisibleColumns,
            WindowWidth,
            WindowHeight,
            WindowTop,
            WindowLeft,
            WindowMaximized,
            DisplayDeviceName,
            DisplayDeviceCount,
            AutoSyncDelayMinutes,
            FieldPaneVisibility,
            FieldPanePosition,
            Replication_Interval,
            Ask_for_DB_Mode,
            UseDBFromActiveTeam,
        }

        public string ReadValue(RegistryKeyType keyType)
        {
            return _readValue(keyType.ToString());
        }

        public string ReadValue(string keyName)
        {
            return _readValue(keyName);
        }
        public string ReadValue(string keyName, RegistryKey registryRoot)
        {
            return _readValue(keyName);
        }

        public bool WriteKeyValue(RegistryKeyType keyType, string value)
        {
            return _writeKeyValue(keyType.ToString(), value);
        }

        public bool WriteKeyValue(string keyName, string value)
        {
            return _writeKeyValue(keyName, value);
        }

        protected string _readValue(string KeyName)
        {
            RegistryKey HKCU = Registry.CurrentUser;

            string sKey = GetRegistryKey();

            // Opened read-only; a missing key yields null rather than being created.
            RegistryKey rk = HKCU.OpenSubKey(sKey);
            if (rk == null)
            {
                return null;
            }

            try
            {
                // Upper-casing still finds values written in any case, since registry value names
                // are case-insensitive. A value stored as a non-string type makes the cast throw,
                // which is logged and returns null.
                return (string)rk.GetValue(KeyName.ToUpper());
            }
            catch (Exception ex)
            {
                LocalContent.GetLogger().LogIt(ex, LogLevel.Error);
                return null;
            }
        }

        protected bool _writeKeyValue(string keyName, string Value)
        {
            try
            {
                RegistryKey rkRoot = Registry.CurrentUser;

                string sKey = GetRegistryKey();
                // CreateSubKey opens the key for writing and creates it if needed, so the first
                // write also creates the add-in key.
                RegistryKey rk = rkRoot.CreateSubKey(sKey);
                rk.SetValue(keyName, Value);

                return true;
            }
            catch (Exception ex)
            {
                LocalContent.GetLogger().LogIt(ex, LogLevel.Error);
                return false;
            }
        }

        protected string GetRegistryKey()
        {
            // The older path wins when present; otherwise the current path is returned even if it
            // does not exist yet.
            if (Registry.CurrentUser.OpenSubKey(Resources.OfficeAddInRegisterPathOld) == null)
                return Resources.OfficeAddInRegisterPath;
            return Resources.OfficeAddInRegisterPathOld;
        }

        public string GetHKLMValue(string subkey, string valueName)
        {
            try
            {
                // A missing subkey or value gives a null that makes this chain throw; that and
                // access errors are caught and return null.
                return Registry.LocalMachine.OpenSubKey(subkey).GetValue(valueName).ToString();
            }
            catch (SecurityException s)
            {
                return null;
            }
            catch (Exception e)
            {
                return null;
            }
        }

        public string GetHKCUValue(string subkey, string valueName)
        {
            try
            {
                return Registry.CurrentUser.OpenSubKey(subkey).GetValue(valueName).ToString();
            }
            catch (SecurityException s)
            {
                return null;
            }
            catch (Exception e)
            {
                return null;
            }
        }
    }
}
