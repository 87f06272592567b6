using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace OutlookPlugin.Forms
{
    /// <summary>
    /// Lets the user pick which of several attachments are sent to the CRM; all are checked at
    /// first.
    /// </summary>
    public class AttachmentSelector : Form
    {
        private readonly CheckedListBox lstAttachments = new CheckedListBox();

        public AttachmentSelector()
        {
            AlvaFen.Forms.DialogLayout.SetUpFixedDialog(this, "AttachmentSelector", new Size(360, 280));

            lstAttachments.Dock = DockStyle.Fill;
            lstAttachments.CheckOnClick = true;

            AlvaFen.Forms.DialogLayout.AddOkCancelBar(this, lstAttachments, "btnOK", btnOK_Click);
            SelectedAttachmentList = new List<object>();
        }

        /// <summary>
        /// The attachments checked when the user confirmed; empty after a cancel.
        /// </summary>
        public List<object> SelectedAttachmentList { get; private set; }

        /// <summary>
        /// Lists the attachments of an attachment selection or of a mail's attachments.
        /// </summary>
        public void Bind(dynamic attachments)
        {
            lstAttachments.Items.Clear();
            foreach (object attachment in attachments)
                lstAttachments.Items.Add(new AttachmentEntry(attachment), true);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            SelectedAttachmentList = lstAttachments.CheckedItems.Cast<AttachmentEntry>().Select(x => x.Attachment).ToList();
            DialogResult = DialogResult.OK;
            Close();
        }

        private class AttachmentEntry
        {
            public AttachmentEntry(object attachment)
            {
                Attachment = attachment;
            }

            public object Attachment { get; private set; }

            public override string ToString()
            {
                return ((dynamic)Attachment).FileName;
            }
        }
    }
}
