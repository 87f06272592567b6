/*
 * Builds a plain-text support report once, when the form is constructed, and shows it read-only in
 * a text box that fills the form above a bar with a close button and a save button. BuildReport
 * joins a header line, the assembly list, the event log errors and the add-in's log file into one
 * string. Saving writes exactly the text already shown, so nothing is collected again when the
 * user saves.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using AlvaFen.Languages;
using AlvaFen.Utils;

namespace AlvaFen.Forms
{
    /// <summary>
    /// Collects what support needs about a failure: the add-in assemblies with their versions,
    /// the recent errors of the Application event log and the add-in's own log, shows it and saves
    /// it to a file the user chooses.
    /// </summary>
    public class ErrorReport : Form
    {
        private readonly TextBox txtReport = new TextBox();

        public ErrorReport()
        {
            LanguageHelper lang = LocalContent.GetLanguageHelper();

            Name = "ErrorReport";
            Text = lang.GetControlText(Name);
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(640, 480);

            // Word wrap is off and both scroll bars are on, so the lines of the log and the lists
            // keep their own layout.
            txtReport.Multiline = true;
            txtReport.ReadOnly = true;
            txtReport.ScrollBars = ScrollBars.Both;
            txtReport.WordWrap = false;
            txtReport.Dock = DockStyle.Fill;
            txtReport.Text = BuildReport();

            // Close carries DialogResult.Cancel and is also the CancelButton, so both a click and
            // Escape close the form without saving.
            var btnClose = new Button { Name = "btnClose", Text = lang.GetControlText("btnClose"), DialogResult = DialogResult.Cancel };
            var btnSaveReport = new Button { Name = "btnSaveReport", Text = lang.GetControlText("btnSaveReport"), AutoSize = true };
            btnSaveReport.Click += btnSaveReport_Click;
            DialogLayout.AddButtonBar(this, txtReport, btnClose, btnSaveReport);
            CancelButton = btnClose;
        }

        private static string BuildReport()
        {
            var report = new StringBuilder();
            // The header line gives the local time, the OS version and whether the process runs as
            // 64-bit or 32-bit.
            report.AppendLine(string.Format("{0} {1}, {2}", DateTime.Now, Environment.OSVersion, Environment.Is64BitProcess ? "64-bit" : "32-bit"));
            report.AppendLine();
            report.AppendLine("Assemblies:");
            foreach (string line in new AssembliesInfo().GetUsingAssmList())
                report.AppendLine(line);
            report.AppendLine();
            report.AppendLine("Event log errors:");
            foreach (string line in new EventLogExtract().GetErrorsList())
                report.AppendLine(line);
            report.AppendLine();
            report.AppendLine("Log:");
            LogHelper logger = LocalContent.GetLogger();
            string logFile = logger.getLogPath() + logger.getLogFilename();
            // When there is no log file, the Log section stays empty and the rest of the report is
            // still returned.
            if (File.Exists(logFile))
            {
                // The log is still open for writing by NLog, so it is read with shared access.
                using (var reader = new StreamReader(new FileStream(logFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                    report.Append(reader.ReadToEnd());
            }
            return report.ToString();
        }

        private void btnSaveReport_Click(object sender, EventArgs e)
        {
            using (var dialog = new SaveFileDialog { FileName = "ErrorReport.txt", Filter = "Text (*.txt)|*.txt" })
            {
                // A cancelled save dialog writes nothing; otherwise File.WriteAllText creates or
                // replaces the chosen file with the report text.
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                File.WriteAllText(dialog.FileName, txtReport.Text);
            }
        }
    }
}
