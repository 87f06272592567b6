using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using AlvaFen.Database.EntityModel;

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
            AlvaFen.Forms.DialogLayout.SetUpFixedDialog(this, "SalesUnitList", new Size(320, 260));

            lstSalesUnits.Dock = DockStyle.Fill;
            lstSalesUnits.DisplayMember = "SalesUnitName";
            foreach (UpTimeSalesUnit unit in salesUnits)
                lstSalesUnits.Items.Add(unit);
            if (lstSalesUnits.Items.Count > 0)
                lstSalesUnits.SelectedIndex = 0;
            lstSalesUnits.DoubleClick += (s, e) => confirm();

            AlvaFen.Forms.DialogLayout.AddOkCancelBar(this, lstSalesUnits, "btnOK", (s, e) => confirm());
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
