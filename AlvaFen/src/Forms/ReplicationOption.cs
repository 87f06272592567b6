using System;
using System.Drawing;
using System.Windows.Forms;
using AlvaFen.Languages;
using AlvaFen.Utils;

namespace AlvaFen.Forms
{
    /// <summary>
    /// The synchronization options: which kinds of items are synchronized (contacts, calendar,
    /// tasks) and, when shown, how often the CRM properties are replicated. The choices are kept
    /// in the registry under the names the synchronization reads.
    /// </summary>
    public class ReplicationOption : Form
    {
        /// <summary>
        /// True once the user has applied the options; false when the form was cancelled.
        /// </summary>
        public bool applied;

        private readonly CheckBox chkSyncAddressBook = new CheckBox();
        private readonly CheckBox chkSyncCalendar = new CheckBox();
        private readonly CheckBox chkSyncTasks = new CheckBox();
        private readonly ComboBox cmbReplicationInterval = new ComboBox();

        /// <summary>
        /// The form shown after the active pipeline changed: it says so above the options and
        /// shows the replication part as well.
        /// </summary>
        public ReplicationOption(bool pipelineChanged)
            : this(AlvaFen.Utils.Enums.Enums.ShowHideReplication.Showform)
        {
            if (pipelineChanged)
            {
                var lblPipelineChanged = new Label
                {
                    Text = LocalContent.GetLanguageHelper().GetText("ShowMessagePipelineChanged"),
                    Dock = DockStyle.Top,
                    Height = 40
                };
                Controls.Add(lblPipelineChanged);
                Height += lblPipelineChanged.Height;
            }
        }

        public ReplicationOption(AlvaFen.Utils.Enums.Enums.ShowHideReplication showHideReplication)
        {
            LanguageHelper lang = LocalContent.GetLanguageHelper();
            RegistryHelper registry = LocalContent.GetRegistryHelper();

            DialogLayout.SetUpFixedDialog(this, "ReplicationOption", new Size(360, 230));

            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(12) };
            addOption(panel, chkSyncAddressBook, "chkSyncAddressBook", registry.ReadValue(RegistryHelper.RegistryKeyType.SyncAddressBook));
            addOption(panel, chkSyncCalendar, "chkSyncCalendar", registry.ReadValue(RegistryHelper.RegistryKeyType.SyncCalendar));
            addOption(panel, chkSyncTasks, "chkSyncTasks", registry.ReadValue(RegistryHelper.RegistryKeyType.SyncTasks));

            if (showHideReplication == AlvaFen.Utils.Enums.Enums.ShowHideReplication.Showform)
            {
                panel.Controls.Add(new Label { Text = lang.GetControlText("lblReplicationInterval"), AutoSize = true, Margin = new Padding(3, 12, 3, 3) });
                cmbReplicationInterval.DropDownStyle = ComboBoxStyle.DropDownList;
                cmbReplicationInterval.Width = 200;
                foreach (AlvaFen.Utils.Enums.Enums.ReplicationIntervalType interval in Enum.GetValues(typeof(AlvaFen.Utils.Enums.Enums.ReplicationIntervalType)))
                {
                    cmbReplicationInterval.Items.Add(new IntervalItem(interval, lang.GetControlText("ReplicationInterval" + interval)));
                }
                int stored;
                int.TryParse(registry.ReadValue(RegistryHelper.RegistryKeyType.Replication_Interval), out stored);
                cmbReplicationInterval.SelectedIndex = Enum.IsDefined(typeof(AlvaFen.Utils.Enums.Enums.ReplicationIntervalType), stored) ? stored : 0;
                panel.Controls.Add(cmbReplicationInterval);
            }

            DialogLayout.AddOkCancelBar(this, panel, "btnApply", btnApply_Click);
        }

        /// <summary>
        /// A kind with no stored value is synchronized and one with an unreadable value is not, as
        /// the synchronization itself reads them (bool.TryParse leaves false on failure).
        /// </summary>
        private static void addOption(FlowLayoutPanel panel, CheckBox checkBox, string name, string storedValue)
        {
            // A value TryParse can not read leaves enabled false.
            bool enabled;
            bool.TryParse(storedValue ?? bool.TrueString, out enabled);
            checkBox.Name = name;
            checkBox.Text = LocalContent.GetLanguageHelper().GetControlText(name);
            checkBox.AutoSize = true;
            checkBox.Checked = enabled;
            panel.Controls.Add(checkBox);
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            RegistryHelper registry = LocalContent.GetRegistryHelper();
            registry.WriteKeyValue(RegistryHelper.RegistryKeyType.SyncAddressBook, chkSyncAddressBook.Checked.ToString());
            registry.WriteKeyValue(RegistryHelper.RegistryKeyType.SyncCalendar, chkSyncCalendar.Checked.ToString());
            registry.WriteKeyValue(RegistryHelper.RegistryKeyType.SyncTasks, chkSyncTasks.Checked.ToString());
            var interval = cmbReplicationInterval.SelectedItem as IntervalItem;
            if (interval != null)
            {
                registry.WriteKeyValue(RegistryHelper.RegistryKeyType.Replication_Interval, ((int)interval.Interval).ToString());
            }
            applied = true;
            DialogResult = DialogResult.OK;
            Close();
        }

        private class IntervalItem
        {
            public IntervalItem(AlvaFen.Utils.Enums.Enums.ReplicationIntervalType interval, string text)
            {
                Interval = interval;
                Text = text;
            }

            public AlvaFen.Utils.Enums.Enums.ReplicationIntervalType Interval { get; private set; }

            private string Text { get; set; }

            public override string ToString()
            {
                return Text;
            }
        }
    }
}
