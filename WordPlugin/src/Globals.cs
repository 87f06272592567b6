/*
 * Holds state shared across the add-in in static members: the host add-in object, the task pane
 * collection, the active pane, its container and panel, the ribbon and the current document, which
 * PluginInit sets and the ribbon and field template read.
 */
using Microsoft.Office.Interop.Word;
using TemplateFields;
using TemplateFields.Controls;

namespace WordPlugin
{
    public class Globals
    {
        public static dynamic ThisAddIn;
        public static new  Microsoft.Office.Tools.CustomTaskPaneCollection CustomTaskPanes;
        public static new Microsoft.Office.Tools.CustomTaskPane FieldPane;
        public static FieldPanelContainer FieldContainer;
        public static Word.Ribbon Ribbon;
        public static  FieldPanelControl FieldPanelControl; 

        public static Document currentDocument { get; set; }
        public static new Microsoft.Office.Interop.Word.Application application
        {
            get
            {
                // Read late through the dynamic add-in object, so this is null until the
                // PluginInit constructor stores ThisAddIn.
                if (ThisAddIn != null)
                {
                    return ThisAddIn.application;
                }
                else
                {
                    return null;
                }
            }
        }

       
    }
}
