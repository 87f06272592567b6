/*
 * Adapts the shared template ribbon to Word: it decides whether a bound document is open, wraps
 * the active document, and opens the stage chooser and document manager for it.
 */
using DocumentManager;
using AlvaFen.Addins;
using StageChooser;
using System.Runtime.InteropServices;
using TemplateFields.Controls;
using TemplateFields.DocumentTemplates;

namespace WordPlugin.Word
{
    /// <summary>
    /// Office reaches ribbon callbacks through COM, so the class is made visible to it.
    /// </summary>
    [ComVisible(true)]
    public class Ribbon : TemplateAddinRibbon
    {
        public Ribbon(int version)
            : base(version)
        {
        }


        protected override bool IsDocumentOpened()
        {
            // True only with at least one open document and a panel bound to a non-empty database
            // id.
            return Globals.application.Documents.Count > 0 && !string.IsNullOrEmpty(Globals.FieldPanelControl.DbId);
        }

        /// <summary>
        /// Wraps the active document; the template variant also checks the file type, which saving
        /// to a record skips.
        /// </summary>
        public override OfficeDocument GetOfficeDocument()
        {
            if (Globals.application.Documents.Count == 0)
                return null;
            if (IgnoreTemplateCheck)
                return new WordDocument(Globals.application.ActiveDocument);
            return new WordDocumentTemplate(Globals.application.ActiveDocument);
        }

        public override void ShowStageChooser(OfficeDocument doc)
        {
            // A document counts as a template file when it holds at least one field control; with
            // none it is false.
            doc.IsTemplateFile = Globals.FieldPanelControl.FieldtemplateStore.GetFieldsCount() > 0;           
            string dbID = null; 
            dbID = Globals.FieldPanelControl.DbId;
            StageChooser.MainWindow mw = new StageChooser.MainWindow(doc, dbID);
            mw.ShowDialog();
        }

        public override void ShowDocManager(OfficeDocument doc)
        {
            DocumentManager.MainWindow.ShowInSTAThread(doc);
        }
    }
}
