/*
 * Both form regions share this base control; AppointmentControl and TaskControl only supply the
 * owning message class, the mapping type and the pipeline call that writes the link. On Load, the
 * control takes the inspector's current item and finds its pipeline. It fills the list with a "no
 * opportunity" entry and that pipeline's cached opportunities, then preselects the one stored on
 * the item. The assign button writes the chosen ID to the item first and only then to the
 * pipeline. The click relies on item and dbID having been set by Load.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using AlvaFen.Core;
using AlvaFen.Database.EntityModel;
using AlvaFen.Database.OfficeAddin;
using AlvaFen.Database.Torlevia;
using Microsoft.Office.Interop.Outlook;
using NLog;
using OutlookPlugin.Database.OfficeApp;
using OutlookPlugin.Replication;

namespace OutlookPlugin.Forms
{
    /// <summary>
    /// The form region of an open appointment or task: it shows the opportunity the item is
    /// linked to and lets the user link it to another opportunity of the item's pipeline. The
    /// link is kept on the item (AssignedOpptyID) and, for an item already synchronized, written
    /// to the pipeline at once. Items the CRM owns for someone else are shown read-only.
    /// </summary>
    public abstract class OpportunityRegionControl : UserControl
    {
        private readonly ComboBox cmbOpportunity = new ComboBox();
        private readonly Button btnAssignOpportunity = new Button();
        /// <summary>
        /// Set by the Load handler and read by the click handler; if Load found no item, both stay
        /// null and the click does nothing.
        /// </summary>
        private dynamic item;
        private string dbID;

        protected OpportunityRegionControl()
        {
            var lang = AlvaFen.LocalContent.GetLanguageHelper();
            var lblAssignedOpportunity = new Label { Text = lang.GetControlText("lblAssignedOpportunity"), AutoSize = true, Margin = new Padding(3, 7, 3, 3) };
            cmbOpportunity.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbOpportunity.Width = 300;
            btnAssignOpportunity.Text = lang.GetControlText("btnAssignOpportunity");
            btnAssignOpportunity.AutoSize = true;
            btnAssignOpportunity.Click += btnAssignOpportunity_Click;

            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.LeftToRight };
            panel.Controls.Add(lblAssignedOpportunity);
            panel.Controls.Add(cmbOpportunity);
            panel.Controls.Add(btnAssignOpportunity);
            Controls.Add(panel);
            Size = new Size(600, 40);

            Load += OpportunityRegionControl_Load;
        }

        /// <summary>
        /// The message class of the items the CRM owns for someone else.
        /// </summary>
        protected abstract string TorleviaMessageClass { get; }

        /// <summary>
        /// The mapping type under which the synchronization links such items to CRM records.
        /// </summary>
        protected abstract OAStorage.EntityType MappingType { get; }

        /// <summary>
        /// Writes the link for the item's own kind in the pipeline; the click handler ignores the
        /// returned result.
        /// </summary>
        protected abstract bool AssignInPipeline(TorleviaStorage pStorage, string torleviaEntityID, string opptyID);

        private void OpportunityRegionControl_Load(object sender, EventArgs e)
        {
            // The control starts disabled and is only enabled at the end of Load. With no
            // inspector item, no pipeline ID or an exception, it stays disabled, so the button
            // cannot be clicked.
            Enabled = false;
            try
            {
                item = Globals.inspector != null ? Globals.inspector.CurrentItem : null;
                if (item == null)
                    return;
                dbID = Actions.Actions.TryToFindDbID(item);
                if (string.IsNullOrEmpty(dbID))
                    return;

                // The cache is empty when this process has not replicated yet or the pipeline has
                // no opportunities. In that case a silent replication of every pipeline runs once
                // and the cache is read again; its failures are only logged.
                List<TorleViacAche> opportunities = ReplicateObjects.GetAvailableOpportunities(dbID);
                if (opportunities.Count == 0)
                {
                    new ReplicateObjects(true).FetchAvailableObjects();
                    opportunities = ReplicateObjects.GetAvailableOpportunities(dbID);
                }

                string assigned = OutlookStorage.GetItemProperty(CustomUserPropertyName.OpptyID, item.ItemProperties);
                // The entry with a null ID comes first and is selected by default. Assigning it
                // writes a null ID, which clears the link. It also stays selected when the stored
                // ID matches no listed opportunity.
                cmbOpportunity.Items.Add(new OpportunityEntry(null, AlvaFen.LocalContent.GetLanguageHelper().GetText("NoOpportunity")));
                cmbOpportunity.SelectedIndex = 0;
                foreach (TorleViacAche opportunity in opportunities)
                {
                    int index = cmbOpportunity.Items.Add(new OpportunityEntry(opportunity.OpportunityID, opportunity.OpportunityName));
                    // IDs are compared as plain strings; if the same ID appeared twice, the later
                    // entry would end up selected.
                    if (opportunity.OpportunityID == assigned)
                        cmbOpportunity.SelectedIndex = index;
                }

                // Items of the CRM's own message class keep the list and button disabled, which
                // makes them read-only here.
                Enabled = Convert.ToString(item.MessageClass) != TorleviaMessageClass;
            }
            catch (System.Exception exception)
            {
                Globals.logHelper.LogIt(exception, LogLevel.Error);
            }
        }

        private void btnAssignOpportunity_Click(object sender, EventArgs e)
        {
            var entry = cmbOpportunity.SelectedItem as OpportunityEntry;
            if (entry == null || item == null)
                return;
            try
            {
                // The link is saved on the Outlook item before any pipeline work. If no controller
                // is found or the pipeline step fails, the local link still stands.
                OutlookStorage.SetUserProperty(CustomUserPropertyName.OpptyID, entry.ID, item.UserProperties, OlUserPropertyType.olText);
                item.Save();

                Core.ConnectionControler controler = Globals.CCManager.GetControlerByDbId(dbID);
                if (controler == null)
                    return;
                try
                {
                    // If access is not granted, the pipeline is simply left unchanged and nothing
                    // is shown.
                    if (controler.GetDBAccess(ConnectionControlerBase.AccessTo.DbAccess))
                    {
                        // An empty ID means the synchronization holds no mapping for this item's
                        // EntryID under this control's mapping type.
                        string torleviaEntityID = controler.DataSources.OAStorage.GetTorleviaEntityID(Convert.ToString(item.EntryID), MappingType);
                        // An item not synchronized yet takes its link along at its first
                        // synchronization.
                        if (!string.IsNullOrEmpty(torleviaEntityID))
                            AssignInPipeline(controler.DataSources.PStorage, torleviaEntityID, entry.ID);
                    }
                }
                finally
                {
                    // Runs even when GetDBAccess returned false, matching the release pattern used
                    // in ReplicateObjects.ForEachPipeline.
                    controler.RemoveDBAccess(ConnectionControlerBase.AccessTo.DbAccess);
                }
            }
            catch (System.Exception exception)
            {
                Globals.logHelper.LogIt(exception, LogLevel.Error);
                // Any failure, local or in the pipeline, is both logged and reported to the user.
                LocalContent.GetPopups().ShowMessageCannotDoThisAction();
            }
        }

        /// <summary>
        /// The combo box shows each entry through ToString, so the name is displayed while the ID
        /// is what gets stored.
        /// </summary>
        private class OpportunityEntry
        {
            public OpportunityEntry(string id, string name)
            {
                ID = id;
                Name = name;
            }

            public string ID { get; private set; }

            private string Name { get; set; }

            public override string ToString()
            {
                return Name;
            }
        }
    }

    /// <summary>
    /// The appointment region links through the pipeline's appointment assignment.
    /// </summary>
    public class AppointmentControl : OpportunityRegionControl
    {
        protected override string TorleviaMessageClass
        {
            get { return OutlookStorage.AppoitmentTorleviaMessageClass; }
        }

        protected override OAStorage.EntityType MappingType
        {
            get { return OAStorage.EntityType.Appointment; }
        }

        protected override bool AssignInPipeline(TorleviaStorage pStorage, string torleviaEntityID, string opptyID)
        {
            return pStorage.AssignOpportunityToAppointment(torleviaEntityID, opptyID);
        }
    }

    /// <summary>
    /// The task region links through the pipeline's task assignment.
    /// </summary>
    public class TaskControl : OpportunityRegionControl
    {
        protected override string TorleviaMessageClass
        {
            get { return OutlookStorage.TaskTorleviaMessageClass; }
        }

        protected override OAStorage.EntityType MappingType
        {
            get { return OAStorage.EntityType.Task; }
        }

        protected override bool AssignInPipeline(TorleviaStorage pStorage, string torleviaEntityID, string opptyID)
        {
            return pStorage.AssignOpportunityToTask(torleviaEntityID, opptyID);
        }
    }
}
