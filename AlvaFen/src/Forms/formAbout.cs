/*
 * Shows three version lines as transparent labels over the stretched about picture, with an OK
 * button along the bottom that closes the dialog.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using AlvaFen.Languages;

namespace AlvaFen.Forms
{
    /// <summary>
    /// Shows the Office application's version, the add-in's version and the core library's
    /// version over the about picture.
    /// </summary>
    public class formAbout : Form
    {
        public formAbout(string appVersion, string pluginVersion)
        {
            LanguageHelper lang = LocalContent.GetLanguageHelper();

            DialogLayout.SetUpFixedDialog(this, "formAbout", new Size(420, 220));
            BackgroundImage = Properties.Resources.AboutWindow;
            BackgroundImageLayout = ImageLayout.Stretch;

            var versions = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(16), BackColor = Color.Transparent };
            versions.Controls.Add(new Label { AutoSize = true, BackColor = Color.Transparent, Text = lang.GetControlText("lblAppVersion") + " " + appVersion });
            versions.Controls.Add(new Label { AutoSize = true, BackColor = Color.Transparent, Text = lang.GetControlText("lblPluginVersion") + " " + pluginVersion });
            // The library version is that of the assembly this form is compiled into, read through
            // reflection.
            versions.Controls.Add(new Label { AutoSize = true, BackColor = Color.Transparent, Text = lang.GetControlText("lblLibraryVersion") + " " + Assembly.GetExecutingAssembly().GetName().Version });

            var btnOK = new Button { Name = "btnOK", Text = lang.GetControlText("btnOK"), DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };

            // The order matters for docking: the control added later is docked first, so btnOK
            // claims the bottom strip and the filling panel takes the space that is left.
            Controls.Add(versions);
            Controls.Add(btnOK);
            // Enter closes the form with DialogResult.OK, the same as clicking the button.
            AcceptButton = btnOK;
        }
    }
}
