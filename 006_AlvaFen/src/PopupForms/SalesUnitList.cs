using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using AlvaFen.Database.EntityModel;
using AlvaFen.Languages;

namespace AlvaFen.PopupForms
{
    /// <summary>
    /// Lets the user choose the sales unit a new record belongs to when more than one is active.
    /// </summary>
    public class SalesUnitList : System.Windows.Forms.Form
    {
        /// <summary>
        /// The ID of the chosen sales unit; null until the user confirms a choice.
        /// </summary>
        public string selectedSalesUnitId;

        private readonly ListBox lstSalesUnits = new ListBox();

        public SalesUnitList(List<UpTimeSalesUnit> salesUnits)
        {
            LanguageHelper lang = LocalContent.GetLanguageHelper();

            Name = "SalesUnitList";
            Text = lang.GetControlText(Name);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(320, 260);

            lstSalesUnits.Dock = DockStyle.Fill;
            lstSalesUnits.DisplayMember = "SalesUnitName";
            foreach (UpTimeSalesUnit unit in salesUnits)
                lstSalesUnits.Items.Add(unit);
            if (lstSalesUnits.Items.Count > 0)
                lstSalesUnits.SelectedIndex = 0;
            lstSalesUnits.DoubleClick += (s, e) => confirm();

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 40 };
            var btnCancel = new Button { Name = "btnCancel", Text = lang.GetControlText("btnCancel"), DialogResult = DialogResult.Cancel };
            var btnOK = new Button { Name = "btnOK", Text = lang.GetControlText("btnOK") };
            btnOK.Click += (s, e) => confirm();
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnOK);

            Controls.Add(lstSalesUnits);
            Controls.Add(buttons);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }

        /// <summary>
        /// Shows the list modally; true when the user confirmed a sales unit.
        /// </summary>
        public bool ShowModalAndReturnBool()
        {
            return ShowDialog() == DialogResult.OK && selectedSalesUnitId != null;
        }

        private void confirm()
        {
            var unit = lstSalesUnits.SelectedItem as UpTimeSalesUnit;
            if (unit == null)
                return;
            selectedSalesUnitId = unit.ID;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
