using AlvaFen;
using TemplateFields;

namespace ExcelPlugin
{
    /// <summary>
    /// Local consts file
    /// </summary>
    public class LocalContent : TemplateFields.LocalContent
    {
        public LocalContent()
            : base()
        {

        }

    }

    /// <summary>
    /// Class for global shared objects
    /// </summary>
    public class Globals
    {
        /// <summary>
        /// Excel add-in
        /// </summary>
        public static object ThisAddIn;
        /// <summary>
        /// Custom pane collection
        /// </summary>
        public static Microsoft.Office.Tools.CustomTaskPaneCollection CustomTaskPanes;
        /// <summary>
        /// The Excel field panel, which show fields in custom task panes
        /// </summary>
        public static Microsoft.Office.Tools.CustomTaskPane FieldPane;

        /// <summary>
        /// Shared field panel objects; the Ribbon reads FieldPanelControl for the database id and
        /// field count.
        /// </summary>
        public static TemplateFields.Controls.FieldPanelContainer FieldContainer;
        public static TemplateFields.Controls.FieldPanelControl FieldPanelControl;
        /// <summary>
        /// Instance of Ribbon
        /// </summary>
        public static Excel.Ribbon Ribbon;

        /// <summary>
        /// Gets application for all plugin code
        /// </summary>
        public static Microsoft.Office.Interop.Excel.Application application
        {
            // Late-bound through dynamic because ThisAddIn is stored as object; null until
            // PluginInit sets it.
            get
            {
                return (ThisAddIn != null) ? (ThisAddIn as dynamic).application : null;
            }
        }
    }
}
