using System;
using System.Drawing;
using System.Windows.Forms;

namespace AlvaFen.Forms
{
    /// <summary>
    /// The frame the add-ins' small WinForms dialogs share: a fixed size centred on the screen,
    /// title and button texts from the language files, and the buttons in a bar at the bottom.
    /// </summary>
    public static class DialogLayout
    {
        /// <summary>
        /// A fixed dialog without minimize and maximize boxes, titled with the control text of its
        /// name.
        /// </summary>
        public static void SetUpFixedDialog(Form form, string name, Size clientSize)
        {
            form.Name = name;
            form.Text = LocalContent.GetLanguageHelper().GetControlText(name);
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = FormStartPosition.CenterScreen;
            form.MaximizeBox = false;
            form.MinimizeBox = false;
            form.ClientSize = clientSize;
        }

        /// <summary>
        /// Fills the form with content above a bar that holds the buttons from the right.
        /// </summary>
        public static void AddButtonBar(Form form, Control content, params Button[] buttons)
        {
            var bar = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 40 };
            bar.Controls.AddRange(buttons);
            form.Controls.Add(content);
            form.Controls.Add(bar);
        }

        /// <summary>
        /// The bar with btnCancel (Escape), which closes the dialog as cancelled, and the accept
        /// button acceptName (Enter), which runs accept.
        /// </summary>
        public static void AddOkCancelBar(Form form, Control content, string acceptName, EventHandler accept)
        {
            var lang = LocalContent.GetLanguageHelper();
            var btnCancel = new Button { Name = "btnCancel", Text = lang.GetControlText("btnCancel"), DialogResult = DialogResult.Cancel };
            var btnAccept = new Button { Name = acceptName, Text = lang.GetControlText(acceptName) };
            btnAccept.Click += accept;
            AddButtonBar(form, content, btnCancel, btnAccept);
            form.AcceptButton = btnAccept;
            form.CancelButton = btnCancel;
        }
    }
}
