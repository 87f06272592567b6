/*
 * Supplies the Outlook ribbon markup and answers its callbacks. The host asks GetCustomUI for the
 * XML of each ribbon ID, then calls GetLabel, GetImage, GetEnabled, GetVisible and GetPressed to
 * draw each control, and OnAction or OnActionToggle when one is clicked. Almost every callback
 * first checks isPluginIntialized and, until the shared Globals state is ready, gives an empty,
 * false or no-op answer. Actions mostly read the current Outlook selection through Globals helpers
 * and hand it to an Actions object, or move and show the side pane and store that choice in the
 * registry. After each action, _invalidate clears cached flags and asks the ribbon to query every
 * callback again, so labels and enabled states follow the new state.
 */
using System;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Reflection;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using DocumentManager;

using OutlookPlugin.Properties;

using NLog;

namespace OutlookPlugin.Outlook2010
{
    // must be public
    [ComVisible(true)]
    public class RibbonBase : IRibbonExtensibility
    {
        /// <summary>
        /// Set by the constructor to the most recently created instance, so code with no reference
        /// to this object, such as the manual sync handler in OnAction, can still reach it and call
        /// _invalidate.
        /// </summary>
        public static RibbonBase _ribbonBase;
        public bool enableCal = false;
        public bool enableTask = false;
        /// <summary>
        /// GetPressed returns this for control IDs that have no case of their own.
        /// </summary>
        public bool isChecked = false;
        /// <summary>
        /// Cached tri-state flags, where null means not yet known; _invalidate resets all three to
        /// null just before each ribbon refresh.
        /// </summary>
        private bool? isFolderActive = null;
        /// <summary>
        /// enableThisLead uses this value when it has one, and while it is null counts the
        /// selection again through isMultiSelected.
        /// </summary>
        private bool? isMultiselect = null;
        private bool? leadExists = true;
        /// <summary>
        /// Host ribbon handle stored by Ribbon_Load; while it is still null, _invalidate does
        /// nothing, so refresh requests made before the ribbon loads are dropped.
        /// </summary>
        public IRibbonUI ribbon = null;
        /// <summary>
        /// Explorer selection stored by enableThisLead and read later by isSelectedItem and
        /// isAttachableItem, which therefore see the selection as of the last enableThisLead call,
        /// and return false while it is null.
        /// </summary>
        private Selection selectedObject = null;
        #region IRibbonExtensibility Members

        /// <summary>
        /// Registers this instance in the static _ribbonBase field; a later instance replaces the
        /// earlier one there.
        /// </summary>
        public RibbonBase()
        {
            _ribbonBase = this;
        }

        /// <summary>
        /// Maps the ribbon ID passed by Outlook to one embedded ribbon XML resource, for example
        /// "Microsoft.Outlook.Task" loads RibbonTask.xml. Any ID not listed gets an empty string.
        /// </summary>
        public string GetCustomUI(string ribbonID)
        {
            switch (ribbonID)
            {
                case "Microsoft.Outlook.Mail.Read":
                    // GetResourceText matches these resource names ignoring case and returns null
                    // when no resource matches.
                    return GetResourceText("OutlookPlugin.Outlook2010.RibbonXml.RibbonMailRead.xml");
                case "Microsoft.Outlook.Explorer":
                    return GetResourceText("OutlookPlugin.Outlook2010.RibbonXml.RibbonExplorer.xml");
                case "Microsoft.Outlook.Appointment":
                    return GetResourceText("OutlookPlugin.Outlook2010.RibbonXml.RibbonAppointment.xml");
                case "Microsoft.Outlook.Contact":
                    return GetResourceText("OutlookPlugin.Outlook2010.RibbonXml.RibbonContact.xml");
                case "Microsoft.Outlook.Task":
                    return GetResourceText("OutlookPlugin.Outlook2010.RibbonXml.RibbonTask.xml");
                case "Microsoft.Outlook.Mail.Compose":
                    return GetResourceText("OutlookPlugin.Outlook2010.RibbonXml.RibbonMailCompose.xml");
                
            }
            return "";
        }

        #endregion
        #region Ribbon Callbacks

        /// <summary>
        /// The plugin counts as ready when the GUI customizations object exists and either the log
        /// helper is set or a nonzero Lcid has been read. Callbacks that pass this check go on to
        /// use Globals.logHelper and Globals.outlookGuiCustomizations directly.
        /// </summary>
        private bool isPluginIntialized()
        {


            // Either condition is enough: with no log helper but a nonzero Lcid, the check still
            // passes once outlookGuiCustomizations is set.
            if (Globals.logHelper != null || Globals.Lcid != 0)
            {
                if (Globals.outlookGuiCustomizations != null)
                    return true;
            }
            return false;
        }
        //Create callback methods here. For more information about adding callback methods, visit http://go.microsoft.com/fwlink/?LinkID=271226
        public Bitmap GetImage(IRibbonControl control)
        {
            // Reads only embedded resources and does not check isPluginIntialized, so images are
            // available before the plugin is ready. Each call returns a new Bitmap copied from a
            // resource image, and several IDs share one resource; matching on the ID is exact and
            // case-sensitive.
            switch (control.Id)
            {
                case "btnPaneToLeft":
                    return new Bitmap(Resources.show_left_16x16);

                case "btnPaneToRight":
                    return new Bitmap(Resources.show_right_16x16);

                case "btnManualSync":
                    return new Bitmap(Resources.synchronization_now_32x32);

                case "btnSyncOptions":
                    return new Bitmap(Resources.synchronization_option_16x16);

                case "btnStartTorlevia":
                    return new Bitmap(AlvaFen.Properties.Resources.RunTorlevia);

                case "btnMailCreateLead":
                    return new Bitmap(Resources.create_lead_16x16);

                case "btnTabReadMailCreateAttachment":
                    return new Bitmap(Resources.add_attachment_32x32);

                case "btnTabComposeMailCreateAttachment":
                    return new Bitmap(Resources.add_attachment_32x32);

                case "btnTabAttachmentToTorlevia":
                    return new Bitmap(Resources.add_attachment_32x32);

                case "btnAttachmentToTorlevia":
                    return new Bitmap(Resources.add_attachment_16x16);

                case "btnTabReadMailCreateLead":
                    return new Bitmap(Resources.create_lead_32x32);

                case "btnTabMailCreateLead":
                    return new Bitmap(Resources.create_lead_32x32);

                case "btnTabComposeMailCreateLead":
                    return new Bitmap(Resources.create_lead_32x32);

                case "btnSplit":
                    return new Bitmap(Resources.DashboardPane);

                case "btnPaneHide":
                    return new Bitmap(Resources.Dashboard);

                case "btnAutoSync":
                    return new Bitmap(Resources.synchronization_auto_32x32);

                case "btnTabMailCreateAttachment":
                    return new Bitmap(Resources.add_attachment_32x32);

                case "btnMailCreateAttachment":
                    return new Bitmap(Resources.add_attachment_32x32);

                case "toggleButtonAssignTaskOpp":
                    return new Bitmap(Resources.assign_oppty_32x32);

                case "toggleButtonAssignCalViewOpp":
                    return new Bitmap(Resources.assign_oppty_32x32);

                case "btnTabContactCreateLead":
                    return new Bitmap(Resources.create_lead_32x32);

                case "btnContactCreateLead":
                    return new Bitmap(Resources.create_lead_32x32);

                case "btnTaskAssignOpportunity":
                    return new Bitmap(Resources.assign_oppty_32x32);

                case "btnCalendarAssignOpportunity":
                    return new Bitmap(Resources.assign_oppty_32x32);

                case "tbtnTabAppoitmentAssignOpp":
                    return new Bitmap(Resources.assign_oppty_32x32);

                case "tbtnTabTaskAssignOpp":
                    return new Bitmap(Resources.assign_oppty_32x32);

                case "btnTabReadContactCreateLead":
                    return new Bitmap(Resources.create_lead_32x32);

                case "btnMultiAttachmentToTorlevia":
                    return new Bitmap(Resources.add_attachment_16x16);

                case "btnErrorReport":
                    return new Bitmap(AlvaFen.Properties.Resources.send_error_16x16);

                case "btnAboutPlugin":
                    return new Bitmap(AlvaFen.Properties.Resources.About);

                case "btnTabMailLinkedEntityInfo":
                    return new Bitmap(Resources.Info);

                case "btnTabContactLinkedEntityInfo":
                    return new Bitmap(Resources.Info);

                case "btnLinkedEntityInfo":
                    return new Bitmap(Resources.Info);

                case "btnGetHelp":
                    return new Bitmap(AlvaFen.Properties.Resources.Help);
                
                case "btnTabReadMailCreateTopic":
                    return new Bitmap(Resources.topic_Large);
                
                case "btnMailCreateTopic":
                    return new Bitmap(Resources.topic_Small);
                
                case "btnTabMailCreateTopic":
                    return new Bitmap(Resources.topic_Large);
                
                case "btnTabComposeMailCreateTopic":
                    return new Bitmap(Resources.topic_Large);
            }
            // Any ID without a case gets the same image as btnStartTorlevia rather than null, so
            // the host always receives a bitmap.
            return new Bitmap(AlvaFen.Properties.Resources.RunTorlevia);
        }

        /// <summary>
        /// Labels come from the language helper keyed by control ID; before initialization every
        /// label is an empty string.
        /// </summary>
        public string GetLabel(IRibbonControl control)
        {
            if (!isPluginIntialized())
            {
                return String.Empty;
            }

            // btnPaneHide is the one label that depends on state: it reads the PaneHide text while
            // the pane is visible and PaneShow while it is hidden. Because OnAction calls
            // _invalidate after toggling the pane, the label flips after each click.
            if (control.Id == "btnPaneHide")
            {
                var isVisible = Globals.outlookGuiCustomizations.isPaneVisible();
                return (isVisible) ? AlvaFen.LocalContent.GetLanguageHelper().GetText("PaneHide") : AlvaFen.LocalContent.GetLanguageHelper().GetText("PaneShow");
            }

            return AlvaFen.LocalContent.GetLanguageHelper().GetControlText(control.Id);
        }

        /// <summary>
        /// GetLabelGroups
        /// </summary>
        /// <param name="control">IRibbonControl</param>
        /// <returns>name of group</returns>
        public string GetLabelGroups(IRibbonControl control)
        {
            // Every group asks with its own control, but all of them receive the single text
            // stored under the ribbonGroupsName key.
            if (!isPluginIntialized())
            {
                return String.Empty;
            }

            return AlvaFen.LocalContent.GetLanguageHelper().GetControlText("ribbonGroupsName");
        }

        /// <summary>
        /// Dispatches a button click by control ID. Nothing runs before initialization; after it,
        /// each click is logged with its ID, handled, and followed by _invalidate so the ribbon
        /// asks again for labels and enabled states.
        /// </summary>
        public void OnAction(IRibbonControl control)
        {
            if (!isPluginIntialized())
            {
                return;
            }
            Globals.logHelper.LogIt(System.Reflection.MethodBase.GetCurrentMethod().Name + " > " + "[ACTION: " + control.Id + "]", LogLevel.Info);
            switch (control.Id)
            {

                case "btnSplit":
                    // Flips the dock side: a pane on the right moves left, and any other position,
                    // including top, bottom or floating, moves right.
                    var position = (Globals.outlookGuiCustomizations.PanePosition == Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionRight) ? Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionLeft : Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionRight;
                    Globals.outlookGuiCustomizations.SetPanePosition(position);
                    // The chosen position is stored in the registry as the integer value of the
                    // dock position enum.
                    AlvaFen.LocalContent.GetRegistryHelper().WriteKeyValue(AlvaFen.Utils.RegistryHelper.RegistryKeyType.PanePosition, ((int)position).ToString());
                    break;

                case "btnPaneToLeft":
                    Globals.outlookGuiCustomizations.SetPanePosition(MsoCTPDockPosition.msoCTPDockPositionLeft);
                    AlvaFen.LocalContent.GetRegistryHelper().WriteKeyValue(AlvaFen.Utils.RegistryHelper.RegistryKeyType.PanePosition, ((int)MsoCTPDockPosition.msoCTPDockPositionLeft).ToString());

                    break;

                case "btnPaneToRight":
                    Globals.outlookGuiCustomizations.SetPanePosition(MsoCTPDockPosition.msoCTPDockPositionRight);
                    AlvaFen.LocalContent.GetRegistryHelper().WriteKeyValue(AlvaFen.Utils.RegistryHelper.RegistryKeyType.PanePosition, ((int)MsoCTPDockPosition.msoCTPDockPositionRight).ToString());

                    break;

                case "btnManualSync":
                    // IsSyncRuning is set and the ribbon invalidated before the sync starts, so
                    // GetEnabled already reports btnManualSync as disabled on that refresh, on
                    // both of its branches.
                    Globals.IsSyncRuning = true;
                    _ribbonBase._invalidate();
                    // Every status change is forwarded to SyncStatus_Changed; the extra steps
                    // below run only when the status is Finished.
                    AlvaFen.Synchronization.SyncEventHandler syncHandler = delegate(object sender, AlvaFen.Synchronization.SyncEventArgs e)
                    {
                        Synchronization.SyncManagerBase.SyncStatus_Changed(sender, e);
                        if (e.Status == AlvaFen.Utils.Enums.Enums.SynchronizationStatus.Finished)
                        {
                            // The follow-up runs only while the replication interval is still
                            // Never: it fetches available objects, replicates with a SyncManager
                            // kept in Globals and cleared afterwards, and switches the interval to
                            // Daily in Globals, user settings and the registry. Any later Finished
                            // status therefore skips this block.
                            if (Globals.OnlyReplicatePropertiesOnLoad == AlvaFen.Utils.Enums.Enums.ReplicationIntervalType.Never)
                            {
                                ((Globals.outlookGuiCustomizations.ManualSync) as AlvaFen.SyncPanel.SyncPanel).ShowBubble(false);
                                new Replication.ReplicateObjects(true).FetchAvailableObjects();
                                Globals.syncManager = new Synchronization.SyncManager();
                                Globals.OnlyReplicatePropertiesOnLoad = AlvaFen.Utils.Enums.Enums.ReplicationIntervalType.Daily;
                                Settings.Default.OnlyReplicatePropertiesOnLoad = AlvaFen.Utils.Enums.Enums.ReplicationIntervalType.Daily;
                                Settings.Default.Save();
                                Globals.syncManager.ReplicateThisObject(false);
                                Globals.syncManager = null;
                                AlvaFen.LocalContent.GetRegistryHelper().WriteKeyValue(AlvaFen.Utils.RegistryHelper.RegistryKeyType.Replication_Interval, ((int)AlvaFen.Utils.Enums.Enums.ReplicationIntervalType.Daily).ToString());
                            }

                            
                            ((Globals.outlookGuiCustomizations.ManualSync) as AlvaFen.SyncPanel.SyncPanel).InitNotifyIcon();
                        }
                    };
                    new Synchronization.SyncManager().SyncAllInThread(false, syncHandler);
                    break;

                case "btnSyncOptions":
                    {
                        // An existing ReplicationOption window is reused and brought to the front;
                        // otherwise a new one is shown modally, closed once ShowDialog returns,
                        // and then passed to BringWindowsInFront as well.
                        var replicationForm = Globals.GetCurrentInstance(typeof(AlvaFen.Forms.ReplicationOption));
                        if (replicationForm == null)
                        {
                            replicationForm = new AlvaFen.Forms.ReplicationOption(AlvaFen.Utils.Enums.Enums.ShowHideReplication.Hideform);
                            replicationForm.ShowDialog();
                            replicationForm.Close();
                        }
                        AlvaFen.LocalContent.GetGlobalWindows().BringWindowsInFront(replicationForm);
                    }
                    break;

                case "btnErrorReport":
                    AlvaFen.Forms.ErrorReport errorReport = new AlvaFen.Forms.ErrorReport();
                    errorReport.ShowDialog();
                    break;

                case "btnGetHelp":
                    // The help location is localized text under the urlHelp key, so it follows the
                    // active language.
                    System.Windows.Forms.Help.ShowHelp(null, AlvaFen.LocalContent.GetLanguageHelper().GetText("urlHelp"));
                    break;

                case "btnAboutPlugin":
                    // The About form receives both Outlook's version string and the plugin's own
                    // version.
                    AlvaFen.Forms.formAbout formAbout = new AlvaFen.Forms.formAbout(Globals.application.Version, Globals.GetCurrentOutlookPluginVersion());
                    formAbout.ShowDialog();
                    break;

                // All three linked entity IDs open the same form for the current item.
                case "btnTabMailLinkedEntityInfo":
                    ShowLinkedEntity();
                    break;

                case "btnTabContactLinkedEntityInfo":
                    ShowLinkedEntity();
                    break;

                case "btnLinkedEntityInfo":
                    ShowLinkedEntity();
                    break;

                case "btnStartTorlevia":
                    AlvaFen.Utils.ProcessHooks.ShowTorlevia(IntPtr.Zero);
                    break;

                // Mail and contact lead buttons go to separate methods: mails are saved through
                // SaveEmailAs and contacts through SaveContactAsLead.
                case "btnMailCreateLead":
                    CreateEmailAsLead();
                    break;

                case "btnTabReadMailCreateLead":
                    CreateEmailAsLead();
                    break;

                // The create attachment buttons and the multi-attachment button open the
                // opportunity chooser on the active items, while the two single attachment buttons
                // first gather attachments through saveMailAttachment.
                case "btnMailCreateAttachment":
                    OpportunitySelectorShow();
                    break;

                case "btnTabMailCreateLead":
                    CreateEmailAsLead();
                    break;

                case "btnTabContactCreateLead":
                    CreateContactAsLead();
                    break;

                case "btnContactCreateLead":
                    CreateContactAsLead();
                    break;

                case "btnTabReadContactCreateLead":
                    CreateContactAsLead();
                    break;

                case "btnTabAttachmentToTorlevia":
                    saveMailAttachment();
                    break;

                case "btnAttachmentToTorlevia":
                    saveMailAttachment();
                    break;

                case "btnMultiAttachmentToTorlevia":
                    OpportunitySelectorShow();
                    break;

                case "btnTabMailCreateAttachment":
                    OpportunitySelectorShow();
                    break;

                case "btnTabReadMailCreateAttachment":
                    OpportunitySelectorShow();
                    break;

                // All four topic buttons run CreateTopic.
                case "btnTabReadMailCreateTopic":
                    CreateTopic();
                    break;

                case "btnMailCreateTopic":
                    CreateTopic();
                    break;

                case "btnTabMailCreateTopic":
                    CreateTopic();
                    break;

                case "btnTabComposeMailCreateTopic":
                    CreateTopic();
                    break;

                case "btnPaneHide":
                    // The visibility is inverted from the pane's current state, applied, and
                    // stored in the registry as the True or False text that bool.ToString
                    // produces.
                    var visible = !Globals.outlookGuiCustomizations.isPaneVisible();
                    Globals.outlookGuiCustomizations.SetPaneVisibility(visible);
                    AlvaFen.LocalContent.GetRegistryHelper().WriteKeyValue(AlvaFen.Utils.RegistryHelper.RegistryKeyType.PaneVisibility, visible.ToString());
                    break;
                default:
                    break;

            }

            // Runs for every ID, unknown ones included, so every click refreshes the whole ribbon.
            _invalidate();
        }
        /// <summary>
        /// ShowLinkedEntity
        /// </summary>
        private static void ShowLinkedEntity()
        {
            // Opens the linked entity form for the first active item, or with null when nothing is
            // active; Show opens it modelessly, so the click handler returns at once.
            var activeItem = Globals.GetSafeActiveItem();
            if (activeItem != null && activeItem.Count > 0)
            {
                new OutlookPlugin.Forms.LinkedEntityInfoForm(activeItem.First()).Show();
            }
            else
            {
                new OutlookPlugin.Forms.LinkedEntityInfoForm(null).Show();
            }
        }

        /// <summary>
        /// CreateTopic
        /// </summary>
        private void CreateTopic()
        {
            // Opens the opportunity chooser in Topic mode on the active items, using the active
            // database.
            Globals.logHelper.LogIt(String.Format("RibbonBase > {0}", MethodBase.GetCurrentMethod().Name), LogLevel.Info);
            var val = Globals.GetSafeActiveItem();
            var selectedItem = val[0];

            var actions = new OutlookPlugin.Actions.Actions(OutlookPlugin.Actions.Actions.DbIdOption.UseActiveDB, Globals.GetSafeActiveItem());
            actions.ShowOpportunityChooser(MainWindow.FunctionTargetType.Topic);
        }

        /// <summary>
        /// When selectedItem is null the current active items are used instead. Only null triggers
        /// that fallback, so an empty list from saveMailAttachment is passed on as it is and the
        /// chooser works on no items.
        /// </summary>
        private void OpportunitySelectorShow(List<object> selectedItem = null)
        {
            Globals.logHelper.LogIt(String.Format("RibbonBase > {0}", MethodBase.GetCurrentMethod().Name), LogLevel.Info);
            var actions = new OutlookPlugin.Actions.Actions(OutlookPlugin.Actions.Actions.DbIdOption.UseActiveDB, selectedItem ?? Globals.GetSafeActiveItem());
            actions.ShowOpportunityChooser(MainWindow.FunctionTargetType.Opportunity);
        }

        /// <summary>
        /// Creates the email as lead.
        /// </summary>
        private void CreateEmailAsLead()
        {
            // Saves the active items as a lead; whether the active database is used or a new one
            // is asked for depends on the Ask_for_DB_Mode registry value.
            Globals.logHelper.LogIt(MethodBase.GetCurrentMethod().Name + "()", LogLevel.Info);
            List<object> selectedItem = Globals.GetSafeActiveItem();

            Actions.Actions actions = null;
            bool askForDbMode = false;
            // TryParse accepts true or false text in any case; a missing or unparsable value
            // leaves askForDbMode false, so the active database is used.
            bool.TryParse(AlvaFen.LocalContent.GetRegistryHelper().ReadValue(AlvaFen.Utils.RegistryHelper.RegistryKeyType.Ask_for_DB_Mode), out askForDbMode);
            if (!askForDbMode)
            {
                actions = new OutlookPlugin.Actions.Actions(OutlookPlugin.Actions.Actions.DbIdOption.UseActiveDB, null);
            }
            else
            {
                actions = new OutlookPlugin.Actions.Actions(OutlookPlugin.Actions.Actions.DbIdOption.AskForNew, null);
            }
            // The Actions object is built with no items; the active items go straight to
            // SaveEmailAs, along with two empty string arguments.
            actions.SaveEmailAs(selectedItem, OutlookPlugin.Actions.ActionBase.ObjectAsType.Lead, "", "");
        }

        /// <summary>
        /// Creates the contact as lead.
        /// </summary>
        private void CreateContactAsLead()
        {
            // Chooses the database the same way as CreateEmailAsLead, but saves the active items
            // through SaveContactAsLead.
            Globals.logHelper.LogIt(MethodBase.GetCurrentMethod().Name + "()", LogLevel.Info);
            List<object> selectedItem = Globals.GetSafeActiveItem();

            Actions.Actions actions = null;
            bool askForDbMode = false;
            bool.TryParse(AlvaFen.LocalContent.GetRegistryHelper().ReadValue(AlvaFen.Utils.RegistryHelper.RegistryKeyType.Ask_for_DB_Mode), out askForDbMode);
            if (!askForDbMode)
            {
                actions = new OutlookPlugin.Actions.Actions(OutlookPlugin.Actions.Actions.DbIdOption.UseActiveDB, null);
            }
            else
            {
                actions = new OutlookPlugin.Actions.Actions(OutlookPlugin.Actions.Actions.DbIdOption.AskForNew, null);
            }
            actions.SaveContactAsLead(selectedItem);
        }
        /// <summary>
        /// IsMultiselectedAttachment
        /// </summary>
        /// <returns>true if atachment is multi selectede</returns>
        public bool IsMultiselectedAttachment()
        {
            // Returns true when more than one attachment is selected in the active inspector or
            // explorer, and also when no attachment selection can be read, for example when the
            // active window is neither. Any exception is logged as a warning and the result is
            // false.
            try
            {
                AttachmentSelection selectedObject = null;
                // ActiveWindow is held as dynamic so it can be tested against both Inspector and
                // Explorer.
                dynamic ActiveID = Globals.application.ActiveWindow();
                if (ActiveID is Inspector)
                {
                    selectedObject = ((Inspector)ActiveID).AttachmentSelection;
                }
                else if (ActiveID is Explorer)
                {
                    selectedObject = ((Explorer)ActiveID).AttachmentSelection;
                }

                if (selectedObject == null || selectedObject.Count > 1)
                {
                    return true;
                }
                else
                {
                    // With zero or one attachment selected, the window's COM reference is released
                    // before false is returned.
                    Marshal.ReleaseComObject(ActiveID);
                    ActiveID = null;
                }
            }
            catch (System.Exception exc)
            {
                Globals.logHelper.LogIt(exc, LogLevel.Warn);
            }
            return false;
        }

        /// <summary>
        /// Counts the active explorer's selection: more than one item gives true, one or zero gives
        /// false, and a missing selection object also gives false. On both non-null paths the COM
        /// selection is released before returning.
        /// </summary>
        public bool isMultiSelected()
        {
            Selection ActiveEmailSelection = Globals.GetSafeActiveExplorerCurrentselection();
            // if it is multi selected
            if (ActiveEmailSelection == null)
            {
                return false;
            }
            else if (ActiveEmailSelection.Count > 1)
            {
                // Clean up Oulook objects
                Marshal.ReleaseComObject(ActiveEmailSelection);
                ActiveEmailSelection = null;
                return true;
            }
            else
            {
                // Clean up Oulook objects
                Marshal.ReleaseComObject(ActiveEmailSelection);
                ActiveEmailSelection = null;
                return false;
            }
        }

        public bool isCurrentFolderActive()
        {
            // A new Actions object with DbIdOption.Use and no items answers the question;
            // GetEnabled negates the result for the InviteAttendees and ShowSchedulingPage
            // controls.
            return new OutlookPlugin.Actions.Actions(OutlookPlugin.Actions.Actions.DbIdOption.Use, null).IsCurrentFolderActive();
        }

        /// <summary>
        /// Handles toggle buttons, where pressed is the new state. The pane toggle applies and
        /// stores visibility; btnAutoSync stores the flag as lower-case text and either starts a
        /// new SyncDaemon or stops the current one. _invalidate follows as in OnAction.
        /// </summary>
        public void OnActionToggle(IRibbonControl control, bool pressed)
        {
            if (!isPluginIntialized())
            {
                return;
            }

            switch (control.Id)
            {
                case "toggleBtnUHidePane":
                    Globals.outlookGuiCustomizations.SetPaneVisibility(pressed);
                    AlvaFen.LocalContent.GetRegistryHelper().WriteKeyValue(AlvaFen.Utils.RegistryHelper.RegistryKeyType.PaneVisibility, pressed.ToString());
                    break;

                case "btnAutoSync":
                    if (pressed)
                    {
                        AlvaFen.LocalContent.GetRegistryHelper().WriteKeyValue(AlvaFen.Utils.RegistryHelper.RegistryKeyType.AutoSyncEnabled, "true");
                        // The new daemon replaces whatever Globals.syncDaemon held before it is
                        // started.
                        Globals.syncDaemon = new OutlookPlugin.Daemons.SyncDaemon();

                        Globals.syncDaemon.Start();
                    }
                    else
                    {
                        AlvaFen.LocalContent.GetRegistryHelper().WriteKeyValue(AlvaFen.Utils.RegistryHelper.RegistryKeyType.AutoSyncEnabled, "false");
                        Globals.syncDaemon.Stop();
                    }
                    break;

            }

            _invalidate();
        }


        /// <summary>
        /// Reports toggle state: the pane toggle mirrors actual pane visibility, btnAutoSync
        /// mirrors the registry flag written by OnActionToggle, and toggleOppINfoRegion always
        /// shows as not pressed.
        /// </summary>
        public bool GetPressed(IRibbonControl control)
        {
            if (!isPluginIntialized())
            {
                return false;
            }

            switch (control.Id)
            {
                
                case "toggleOppINfoRegion":
                    return false;

                case "toggleBtnUHidePane":
                    return Globals.outlookGuiCustomizations.isPaneVisible();

                case "btnAutoSync":
                    bool autoSync;
                    // The lower-case "true" written by OnActionToggle parses because TryParse
                    // ignores case; a missing value leaves the button not pressed.
                    bool.TryParse(AlvaFen.LocalContent.GetRegistryHelper().ReadValue(AlvaFen.Utils.RegistryHelper.RegistryKeyType.AutoSyncEnabled), out autoSync);
                    return autoSync;

                default:
                    break;

            }

            return isChecked;
        }

        /// <summary>
        /// Decides whether a create lead button is enabled. It stores the explorer selection in
        /// selectedObject, which isSelectedItem and isAttachableItem then read, and chooses the
        /// item to test: the first selected item, replaced by the open inspector's item when an
        /// inspector window is active.
        /// </summary>
        private bool enableThisLead()
        {
            if (!isPluginIntialized())
            {
                return false;
            }

            selectedObject = Globals.GetSafeActiveExplorerCurrentselection();

            // Outlook collections are indexed from 1, so selectedObject[1] is the first selected
            // item.
            dynamic ActiveItem = (selectedObject != null && selectedObject.Count > 0) ? selectedObject[1] : null;

            try
            {
                // When the active window is an inspector, the item open in it takes precedence
                // over the explorer selection.
                if (Globals.application.ActiveInspector() != null && Globals.application.ActiveWindow() is Inspector)
                {
                    ActiveItem = Globals.application.ActiveInspector().CurrentItem;
                }
            }
            catch (System.Exception exc)
            {
                Globals.logHelper.LogIt(exc, LogLevel.Warn);
            }

            // Every condition must hold: the active item counts as sent, default and action
            // controls are enabled, the explorer's first item counts as sent too, the active item
            // is a mail or contact, and the selection holds at most one item. For example, an
            // unsent draft open in an inspector fails the first test, so the button is disabled.
            bool result = IsMailItemSent(ActiveItem) && Globals.outlookGuiCustomizations.EnabledDefaultRibbonControls;
            result &= isSelectedItem();
            result &= ActiveItem is MailItem || ActiveItem is ContactItem;
            result &= isMultiselect.HasValue ? !isMultiselect.Value : !isMultiSelected();
            result &= Globals.outlookGuiCustomizations.EnabledActionRibbonControls;
            return result;
        }

        /// <summary>
        /// IsMailItemSent
        /// </summary>
        /// <param name="selectedItem">dynamic</param>
        /// <returns>true if mail item is sent</returns>
        private static bool IsMailItemSent(dynamic selectedItem)
        {
            bool sent;
            if (selectedItem != null && selectedItem is MailItem)
            {
                sent = selectedItem.Sent;
            }
            else
            {
                sent = true;
            }
            return sent;
        }
        /// <summary>
        /// True when the selection stored by enableThisLead holds at least one item and its first
        /// item counts as sent under IsMailItemSent.
        /// </summary>
        private bool isSelectedItem()
        {
            return (selectedObject != null && selectedObject.Count > 0 && IsMailItemSent(selectedObject[1]));
        }

        /// <summary>
        /// True when the stored selection's first item is a mail or a contact; an empty or missing
        /// selection gives false.
        /// </summary>
        private bool isAttachableItem()
        {
            if (selectedObject == null || selectedObject.Count == 0)
            {
                return false;
            }
            return selectedObject[1] is MailItem || selectedObject[1] is ContactItem;
        }

        /// <summary>
        /// Hides controls in three cases only; any other control, and these three when their tests
        /// pass, is visible.
        /// </summary>
        public bool GetVisible(IRibbonControl control)
        {
            if (!isPluginIntialized())
            {
                return false;
            }

            switch (control.Id)
            {

                case "btnMultiAttachmentToTorlevia":
                    // The multi-attachment button shows only while the explorer's first selected
                    // item is a mail; otherwise the break reaches the final return true.
                    Selection currentSelection = Globals.GetSafeActiveExplorerCurrentselection();
                    if (!(currentSelection != null && currentSelection.Count > 0 && currentSelection[1] is MailItem))
                    {
                        return false;
                    }
                    break;

                case "TabAppointment":
                    // The appointment tab is hidden while the current message class equals the
                    // appointment message class defined in OutlookStorage; the task tab below is
                    // hidden in the same way for the task message class.
                    if (Globals.MessageClassName == Database.OfficeApp.OutlookStorage.AppoitmentTorleviaMessageClass)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }

                case "TabTask":
                    if (Globals.MessageClassName == Database.OfficeApp.OutlookStorage.TaskTorleviaMessageClass)
                    {
                        return false;
                    }

                    return true;

                default:
                    break;
            }

            return true;
        }



        /// <summary>
        /// Chooses each control's enabled state by ID. Most item actions need both
        /// EnabledActionRibbonControls and EnabledDefaultRibbonControls plus a check of the
        /// selection; error report, help, about and the pane position menu are enabled whenever the
        /// plugin is ready; unlisted IDs follow EnabledDefaultRibbonControls alone.
        /// </summary>
        public bool GetEnabled(IRibbonControl control)
        {
            if (!isPluginIntialized())
            {
                return false;
            }

            switch (control.Id)
            {

                case "btnPaneToLeft":
                    // Pane moves need the flash control and a visible pane, and each direction is
                    // disabled when the pane already docks on that side; for example, a pane on
                    // the right enables only btnPaneToLeft.
                    if (Globals.flashControl == null || !Globals.outlookGuiCustomizations.isPaneVisible())
                    {
                        return false;
                    }

                    return Globals.outlookGuiCustomizations.PanePosition != Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionLeft;


                case "btnPaneToRight":
                    if (Globals.flashControl == null || !Globals.outlookGuiCustomizations.isPaneVisible())
                    {
                        return false;
                    }

                    return Globals.outlookGuiCustomizations.PanePosition != Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionRight;

                case "btnSplit":
                    // The split button follows pane visibility, and is disabled with no flash
                    // control.
                    if (Globals.flashControl != null)
                    {
                        return Globals.outlookGuiCustomizations.IsPaneVisible;
                    }
                    return false;

                case "btnMailCreateLead":
                    return enableThisLead();

                case "btnTabMailCreateLead":
                    return enableThisLead();

                case "btnTabReadMailCreateLead":
                    return enableThisLead();

                // Creating a lead or an attachment from the compose window is disabled whatever
                // the state.
                case "btnTabComposeMailCreateLead":
                    return false;

                case "btnManualSync":
                    // With an interrupted pipeline change only a running sync matters; otherwise
                    // default controls must also be enabled. In both branches a running sync
                    // disables the button.
                    if (Globals.isPipelineChangeInterupted)
                    {
                        return !Globals.IsSyncRuning;
                    }

                    if (!Globals.IsSyncRuning)
                    {
                        return Globals.outlookGuiCustomizations.EnabledDefaultRibbonControls;
                    }

                    return false;

                case "btnPaneHide":
                    // Enabled only with the flash control present and the pane docked left or
                    // right; top, bottom or floating positions disable it.
                    if (Globals.flashControl != null)
                    {
                        if (Globals.outlookGuiCustomizations.PanePosition == Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionRight || Globals.outlookGuiCustomizations.PanePosition == Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionLeft)
                        {
                            return true;
                        }
                    }
                    return false;

                case "sbtnPanelPosition":
                    return true;

                case "btnErrorReport":
                    return true;
                
                case "btnGetHelp":
                    return true;

                case "btnAboutPlugin":
                    return true;
                
                case "btnTabMailCreateAttachment":
                    // These checks read selectedObject, last refreshed by enableThisLead: both
                    // control flags must be on, the first selected item must count as sent and be
                    // a mail or contact, and the explorer selection must hold at most one item.
                    if (((Globals.outlookGuiCustomizations.EnabledActionRibbonControls && Globals.outlookGuiCustomizations.EnabledDefaultRibbonControls) && isSelectedItem() && isAttachableItem()))
                    {
                        return !isMultiSelected();
                    }

                    return false;

                case "btnSyncOptions":
                    return Globals.outlookGuiCustomizations.EnabledDefaultRibbonControls;

                case "btnMailCreateAttachment":
                    if (((Globals.outlookGuiCustomizations.EnabledActionRibbonControls && Globals.outlookGuiCustomizations.EnabledDefaultRibbonControls) && isSelectedItem()))
                    {
                        return isAttachableItem();
                    }

                    return false;

                case "btnMultiAttachmentToTorlevia":
                    return Globals.outlookGuiCustomizations.EnabledActionRibbonControls && Globals.outlookGuiCustomizations.EnabledDefaultRibbonControls;

                case "btnTabContactCreateLead":
                    return enableThisLead();

                case "btnContactCreateLead":
                    return enableThisLead();

                case "btnTabReadContactCreateLead":
                    return enableThisLead();

                case "btnAttachmentToTorlevia":
                    // Bitwise & on two bools evaluates both sides, so enableMailAttachment runs
                    // every time; the result matches what && would give.
                    return (Globals.outlookGuiCustomizations.EnabledActionRibbonControls & enableMailAttachment());

                case "btnTabAttachmentToTorlevia":
                    if ((Globals.outlookGuiCustomizations.EnabledActionRibbonControls && Globals.outlookGuiCustomizations.EnabledDefaultRibbonControls))
                    {
                        return !isMultiSelected();
                    }
                    return false;

                case "btnTabReadMailCreateAttachment":
                    if (Globals.outlookGuiCustomizations.EnabledActionRibbonControls && Globals.outlookGuiCustomizations.EnabledDefaultRibbonControls)
                    {
                        return isSelectedItem();
                    }
                    return false;

                case "btnTabComposeMailCreateAttachment":
                    return false;

                case "InviteAttendees":
                    // Both the invite and the scheduling controls are disabled while
                    // isCurrentFolderActive returns true.
                    var isActive = !isCurrentFolderActive();
                    return isActive;

                case "ShowSchedulingPage":
                    return !isCurrentFolderActive();

                case "btnTabReadMailCreateTopic":
                    // The four topic buttons use the same rule as btnTabMailCreateAttachment.
                    if (((Globals.outlookGuiCustomizations.EnabledActionRibbonControls && Globals.outlookGuiCustomizations.EnabledDefaultRibbonControls) && isSelectedItem() && isAttachableItem()))
                    {
                        return !isMultiSelected();
                    }

                    return false;

                case "btnMailCreateTopic":
                    if (((Globals.outlookGuiCustomizations.EnabledActionRibbonControls && Globals.outlookGuiCustomizations.EnabledDefaultRibbonControls) && isSelectedItem() && isAttachableItem()))
                    {
                        return !isMultiSelected();
                    }

                    return false;

                case "btnTabMailCreateTopic":
                    if (((Globals.outlookGuiCustomizations.EnabledActionRibbonControls && Globals.outlookGuiCustomizations.EnabledDefaultRibbonControls) && isSelectedItem() && isAttachableItem()))
                    {
                        return !isMultiSelected();
                    }

                    return false;

                case "btnTabComposeMailCreateTopic":
                    if (((Globals.outlookGuiCustomizations.EnabledActionRibbonControls && Globals.outlookGuiCustomizations.EnabledDefaultRibbonControls) && isSelectedItem() && isAttachableItem()))
                    {
                        return !isMultiSelected();
                    }

                    return false;

                case "btnTabMailLinkedEntityInfo":
                    return Globals.outlookGuiCustomizations.EnabledActionRibbonControls && Globals.outlookGuiCustomizations.EnabledDefaultRibbonControls;
                
                case "btnTabContactLinkedEntityInfo":
                    return Globals.outlookGuiCustomizations.EnabledActionRibbonControls && Globals.outlookGuiCustomizations.EnabledDefaultRibbonControls;

                case "btnLinkedEntityInfo":
                    return Globals.outlookGuiCustomizations.EnabledActionRibbonControls && Globals.outlookGuiCustomizations.EnabledDefaultRibbonControls;

                default:
                    break;
            }

            // The default for any ID without its own case.
            return Globals.outlookGuiCustomizations.EnabledDefaultRibbonControls;
        }

        private bool enableMailAttachment()
        {
            AttachmentSelection attachmentSelection = Globals.GetSafeActiveExplorerCurrentAttachmentSelection();
            // The major version is parsed from the first two characters of Application.Version, so
            // a string starting "16." gives 16. From 15 up with no remembered selection, the
            // active explorer's attachment selection alone decides; otherwise
            // Globals.LastAttachmentSelection must also exist. Either way default controls must be
            // on and the selection must exist with at most one attachment, zero included.
            if (int.Parse(Globals.application.Version.Substring(0, 2)) >= 15 && Globals.LastAttachmentSelection == null)
            {
                return Globals.outlookGuiCustomizations.EnabledDefaultRibbonControls && (attachmentSelection != null && attachmentSelection.Count <= 1);
            }
            else
            {
                return Globals.outlookGuiCustomizations.EnabledDefaultRibbonControls && (Globals.LastAttachmentSelection != null && attachmentSelection != null && attachmentSelection.Count <= 1);
            }
        }

        /// <summary>
        /// Gathers attachments for the opportunity chooser. From version 15 with no remembered
        /// selection it uses the explorer's attachment selection, or else the attachments of a mail
        /// among the active items; several candidates open AttachmentSelector for the user to pick,
        /// and a single one is taken directly. Otherwise the remembered LastAttachmentSelection is
        /// filtered down to Attachment objects.
        /// </summary>
        private void saveMailAttachment()
        {
            var selectedObjects = new List<object>();
            if (int.Parse(Globals.application.Version.Substring(0, 2)) >= 15 && Globals.LastAttachmentSelection == null)
            {
                // dynamic lets this one variable hold an AttachmentSelection, a List<object> or an
                // Attachments collection, each of which has Count and can be enumerated.
                dynamic selection = Globals.GetSafeActiveExplorerCurrentAttachmentSelection();
                if (selection == null || selection.Count == 0)
                {
                    var activeItems = Globals.GetSafeActiveItem();
                    selection = new List<object>();
                    if (activeItems != null && activeItems.Count > 0)
                    {
                        // The loop continues after a match, so with several mails among the active
                        // items the last mail's attachments are used.
                        foreach (object attachement in activeItems)
                        {
                            if (attachement is MailItem)
                            {
                                selection = (attachement as MailItem).Attachments;
                            }
                        }
                    }
                }

                // With zero candidates neither branch runs and the list stays empty.
                if (selection.Count > 1)
                {
                    var AttachmentSelector = new OutlookPlugin.Forms.AttachmentSelector();
                    AttachmentSelector.Bind(selection);
                    AttachmentSelector.ShowDialog();
                    selectedObjects.AddRange(AttachmentSelector.SelectedAttachmentList);
                }
                else if (selection.Count == 1)
                {
                    foreach (dynamic attachment in selection)
                    {
                        selectedObjects.Add(attachment);
                    }
                }
            }
            else if (Globals.LastAttachmentSelection != null)
            {
                foreach (var attachment in Globals.LastAttachmentSelection)
                {
                    if (attachment is Attachment)
                    {
                        selectedObjects.Add(attachment);
                    }
                }
            }
            // The list here is never null, so OpportunitySelectorShow uses it even when empty
            // instead of falling back to the active items.
            OpportunitySelectorShow(selectedObjects);
        }

        /// <summary>
        /// Keeps the IRibbonUI the host passes in; until it is stored, _invalidate has no ribbon to
        /// refresh.
        /// </summary>
        public void Ribbon_Load(IRibbonUI ribbonUI)
        {
            this.ribbon = ribbonUI;

        }

        /// <summary>
        /// Clears the three cached flags and calls Invalidate, after which the host queries the
        /// callbacks again for its controls, so enabled, label and pressed states are recomputed
        /// from current state.
        /// </summary>
        public void _invalidate()
        {
            if (this.ribbon != null)
            {
                leadExists = null;
                isMultiselect = null;
                isFolderActive = null;
                this.ribbon.Invalidate();
            }

        }
        #endregion

        #region Helpers

        /// <summary>
        /// Read all embedded text based resources
        /// </summary>
        /// <param name="resourceName">resource name</param>
        /// <returns>resource text</returns>
        private static string GetResourceText(string resourceName)
        {
            // Scans the assembly's manifest resource names for one matching resourceName
            // regardless of case and returns its full text; with no match it returns null.
            var asm = System.Reflection.Assembly.GetExecutingAssembly();
            string[] resourceNames = asm.GetManifestResourceNames();
            for (int i = 0; i < resourceNames.Length; ++i)
            {
                if (string.Compare(resourceName, resourceNames[i], StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // The using block disposes the reader, and with it the resource stream, once
                    // the text has been read.
                    using (StreamReader resourceReader = new StreamReader(asm.GetManifestResourceStream(resourceNames[i])))
                    {
                        if (resourceReader != null)
                        {
                            return resourceReader.ReadToEnd();
                        }
                    }
                }
            }
            return null;
        }
        #endregion

    }
}
