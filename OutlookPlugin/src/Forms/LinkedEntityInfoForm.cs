using System;
using System.Drawing;
using System.Windows.Forms;
using NLog;
using OutlookPlugin.Forms.LinkedInfo;

namespace OutlookPlugin.Forms
{
    /// <summary>
    /// Shows the CRM record an Outlook item is linked to (opportunity or lead of a mail, account
    /// of a contact, opportunity or address book entry of a task or appointment) as the HTML page
    /// LinkedInfoLoader builds. Without an item it says that nothing is linked.
    /// </summary>
    public class LinkedEntityInfoForm : Form
    {
        private readonly WebBrowser webBrowser = new WebBrowser();
        private readonly LinkedInfoLoader loader;

        public LinkedEntityInfoForm(object item)
        {
            Name = "LinkedEntityInfoForm";
            Text = AlvaFen.LocalContent.GetLanguageHelper().GetControlText(Name);
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(1000, 550);
            webBrowser.Dock = DockStyle.Fill;
            Controls.Add(webBrowser);

            if (item == null)
            {
                webBrowser.DocumentText = new NotLinkedInfo().GetContent(null);
                return;
            }
            loader = new LinkedInfoLoader(webBrowser, item);
            loader.Resized += (o, e) => ClientSize = new Size(e.Width, e.Height);
            Shown += LinkedEntityInfoForm_Shown;
        }

        private void LinkedEntityInfoForm_Shown(object sender, EventArgs e)
        {
            try
            {
                loader.LoadContent();
            }
            catch (Exception exception)
            {
                Globals.logHelper.LogIt(exception, LogLevel.Error);
            }
        }
    }
}
