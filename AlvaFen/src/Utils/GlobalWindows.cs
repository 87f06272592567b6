using System.Windows.Forms;

namespace AlvaFen.Utils
{
    /// <summary>
    /// Brings the add-in's own windows in front of the Office application's windows.
    /// </summary>
    public class GlobalWindows
    {
        /// <summary>
        /// A form that is closed or hidden is left alone; a minimized one is restored first.
        /// </summary>
        public void BringWindowsInFront(Form form)
        {
            if (form == null || form.IsDisposed || !form.Visible)
                return;
            if (form.WindowState == FormWindowState.Minimized)
                form.WindowState = FormWindowState.Normal;
            // Setting TopMost and clearing it again raises the form above other top-level windows
            // without keeping it on top afterwards.
            form.TopMost = true;
            form.BringToFront();
            form.Activate();
            form.TopMost = false;
        }
    }
}
