/*
 * Presents the WPF FieldPanelControl, which the designer docks inside an ElementHost, as a
 * WinForms user control, and tears both down in a Dispose that the finalizer also calls.
 */
using System.Windows.Forms;
using AlvaFen;
using NLog;
using System;

namespace TemplateFields.Controls
{
    public partial class FieldPanelContainer : UserControl
    {
        /// <summary>
        /// The setter discards its value, so callers only read the designer-created panel.
        /// </summary>
        public FieldPanelControl FieldPanel { get { return this.FieldPanelControl; } private set { } }

        public FieldPanelContainer()
        {
            InitializeComponent();
        }

        public void Dispose()
        {
            // An exception at any step is logged and skips the remaining steps.
            try
            {
                this.FieldPanelControl.Dispose();
                this.FieldPanelControl = null;
                controlerHost.Dispose();
                controlerHost = null;
                base.Dispose();
            }
            catch (Exception e)
            {
                LocalContent.GetLogger().LogIt(e, LogLevel.Error);
            }
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        ~FieldPanelContainer()
        {
            Dispose();
        }
    }
}
