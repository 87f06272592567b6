/*
 * Holds the add-in's process-wide static state: the Outlook Application object, the sync daemon
 * and manager, sync status flags, logging and GUI helpers. It also provides helpers that read the
 * active Outlook window and return its selection, current item or selected attachments. Each
 * helper catches every exception, logs it through logHelper and returns null instead of throwing.
 * The helpers therefore need application and logHelper to be assigned before their first call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using AlvaFen.Core;
using OutlookPlugin.Daemons;
using OutlookPlugin.Flash;
using Microsoft.Office.Interop.Outlook;
using AlvaFen.Utils;
using OutlookPlugin.Core;
using OutlookPlugin.Outlook2010;

namespace OutlookPlugin
{
    public class Globals
    {
        /// <summary>
        /// 1033 is the Windows locale ID for English (United States).
        /// </summary>
        public const int Lcid_default = 1033;
        public static string OutlookVersion = string.Empty;
        public static int Lcid = 0;

        /// <summary>
        /// Outlook reports 4501-01-01 in date properties that have no value, so comparing against
        /// this constant detects an unset date.
        /// </summary>
        public static readonly DateTime OutlookDateNotSet = new DateTime(4501, 1, 1, 0, 0, 0, DateTimeKind.Local);

        public static OutlookGUICustomizations outlookGuiCustomizations = null;

        public static FlashRControl flashControl = null;
        public static ConnectionControlerManager<ConnectionControler> CCManager = new ConnectionControlerManager<ConnectionControler>();

        public static Microsoft.Office.Interop.Outlook.Application application = null;

        public static SyncDaemon syncDaemon = null;

        internal static Synchronization.SyncManager syncManager = null;

        /// <summary>
        /// How often the CRM properties are replicated; Never until a first replication was made.
        /// </summary>
        public static AlvaFen.Utils.Enums.Enums.ReplicationIntervalType OnlyReplicatePropertiesOnLoad = Properties.Settings.Default.OnlyReplicatePropertiesOnLoad;

        public static bool IsSyncRuning = false;
        public static bool IsSyncWaiting = false;

        public delegate void reloadTorleviaFormRegion();
        /// <summary>
        /// Null until another component assigns a reload callback.
        /// </summary>
        public static reloadTorleviaFormRegion _reloadTorleviaFormRegion = null;

        public static LogHelper logHelper = null;

        public static DateTime CurrentSyncStartDateTime = DateTime.MinValue;

        public static int CurrentRevisionSync = 0;

        public static GuiDeamon guiDaemon = null;

        public static bool isPipelineChangeInterupted = false;

        /// <summary>
        /// Returns null in two cases: there is no active explorer (logged at Info level), or a COM
        /// call throws (logged at Error level). Otherwise it returns the explorer's Selection,
        /// which may have no items.
        /// </summary>
        public static Microsoft.Office.Interop.Outlook.Selection GetSafeActiveExplorerCurrentselection()
        {
            Selection selection;
            try
            {
                Explorer activeExplorer = application.ActiveExplorer();
                
                if (activeExplorer == null)
                {
                    logHelper.LogIt(MethodBase.GetCurrentMethod().Name + " > There is no Active explorer.", NLog.LogLevel.Info);
                    return null;
                }
                selection = activeExplorer.Selection;
            }
            catch (System.Exception exception)
            {
                logHelper.LogIt(exception, NLog.LogLevel.Error);
                selection = null;
            }
            return selection;
        }

        /// <summary>
        /// There is no explicit null check on the explorer here. If ActiveExplorer returns null,
        /// reading AttachmentSelection throws, and the catch logs it at Error level and returns
        /// null.
        /// </summary>
        internal static Microsoft.Office.Interop.Outlook.AttachmentSelection GetSafeActiveExplorerCurrentAttachmentSelection()
        {
            AttachmentSelection attachmentSelection;
            try
            {
                Explorer activeExplorer = application.ActiveExplorer();
                attachmentSelection = activeExplorer.AttachmentSelection;
            }
            catch (System.Exception exception)
            {
                logHelper.LogIt(exception, NLog.LogLevel.Error);
                attachmentSelection = null;
            }
            return attachmentSelection;
        }

        public static string MessageClassName = string.Empty;

        public static Inspectors inspectors = null;

        public static Microsoft.Office.Interop.Outlook.Inspector inspector = null;

        public static bool cancelSync = false;

        /// <summary>
        /// For an Inspector window, the list holds its single CurrentItem. For an Explorer window,
        /// it holds every selected item, for example three selected mails give three entries. Any
        /// other window type gives an empty list. Null means an exception was caught, which callers
        /// can tell apart from an empty list.
        /// </summary>
        public static List<object> GetSafeActiveItem()
        {
            object item;
            List<object> Items = new List<object>();

            try
            {
                item = application.ActiveWindow();
                // The dynamic alias is only used for the runtime type checks below; the casts go
                // back to the static interop types.
                dynamic activeWindow = item;

                if (activeWindow is Microsoft.Office.Interop.Outlook.Inspector)
                {
                    Items.Add(((Microsoft.Office.Interop.Outlook.Inspector)activeWindow).CurrentItem);
                }
                else if (activeWindow is Microsoft.Office.Interop.Outlook.Explorer)
                {
                    Selection selection = ((Microsoft.Office.Interop.Outlook.Explorer)activeWindow).Selection;
                    if (selection.Count > 0)
                    {
                        Items.AddRange(selection.Cast<object>());
                    }
                }
                // Releases the window's runtime callable wrapper once the items are collected. The
                // returned items themselves are not released and stay with the caller.
                Marshal.ReleaseComObject(item);
                item = null;
            }
            catch (System.Exception exception)
            {
                logHelper.LogIt(exception, NLog.LogLevel.Warn);
                return null;
            }

            return (Items);
        }

        public static AttachmentSelection LastAttachmentSelection = null;

        /// <summary>
        /// Works like GetSafeActiveItem, but reads the AttachmentSelection of an Inspector or
        /// Explorer window. Other window types give an empty list, and an exception gives null.
        /// </summary>
        public static List<object> GetSafeActiveAttachment()
        {
            object item;
            List<object> Items = new List<object>();

            try
            {
                item = application.ActiveWindow();
                dynamic activeWindow = item;

                if (activeWindow is Microsoft.Office.Interop.Outlook.Inspector)
                {
                    AttachmentSelection attachmentSelection = ((Microsoft.Office.Interop.Outlook.Inspector)activeWindow).AttachmentSelection;
                    if (attachmentSelection.Count > 0)
                    {
                        // Keeps only entries that are Attachment objects, so the list may be
                        // shorter than attachmentSelection.Count.
                        Items.AddRange(attachmentSelection.Cast<object>().Where(x => x is Microsoft.Office.Interop.Outlook.Attachment));
                    }
                }
                else if (activeWindow is Microsoft.Office.Interop.Outlook.Explorer)
                {
                    AttachmentSelection attachmentSelection = ((Microsoft.Office.Interop.Outlook.Explorer)activeWindow).AttachmentSelection;

                    if (attachmentSelection.Count > 0)
                    {
                        Items.AddRange(attachmentSelection.Cast<object>().Where(x => x is Microsoft.Office.Interop.Outlook.Attachment));
                    }
                }
                Marshal.ReleaseComObject(item);
                item = null;
            }
            catch (System.Exception exception)
            {
                logHelper.LogIt(exception, NLog.LogLevel.Warn);
                return null;
            }

            return (Items);
        }

        public static Folders deleteFolders = null;

        public static FoldersEventsHandler foldersEventHandler = null;

        public static bool IamCompatible = false;

        /// <summary>
        /// The open form of the given type, or null when none is open.
        /// </summary>
        public static System.Windows.Forms.Form GetCurrentInstance(Type formType)
        {
            // Compares exact runtime types, so a form derived from formType does not match. If
            // several matching forms are open, the first in OpenForms order is returned.
            return System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().FirstOrDefault(x => x.GetType() == formType);
        }

        public static string GetCurrentOutlookPluginVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

    }
}
