using AlvaFen;
using AlvaFen.Addins;
using static AlvaFen.Core.AccessManager;
using AlvaFen.Database.Torlevia;
using System.Runtime.InteropServices;
using TemplateFields.DocumentTemplates;

namespace ExcelPlugin.Excel
{
    /// <summary>
    /// Ribbon class for Excel plugin
    /// </summary>
    [ComVisible(true)]
    public class Ribbon : TemplateAddinRibbon
    {
        /// <summary>
        /// Constructor. Inits FieldTemplate. 
        /// </summary>
        public Ribbon(int version)
            : base(version)
        {
        }

        /// <summary>
        /// Is opened some file?
        /// </summary>
        /// <returns></returns>
        protected override bool IsDocumentOpened()
        {
            // A workbook counts as open only when the field panel also has a database id; with no
            // id the document commands stay unavailable.
            return Globals.application.Workbooks.Count > 0 && !string.IsNullOrEmpty(Globals.FieldPanelControl.DbId);
        }

        /// <summary>
        /// Wraps the active workbook; the template variant also checks the file type, which saving
        /// to a record skips.
        /// </summary>
        public override OfficeDocument GetOfficeDocument()
        {
            var workbook = Globals.application.ActiveWorkbook;
            if (workbook == null)
                return null;
            if (IgnoreTemplateCheck)
                return new ExcelDocument(workbook);
            return new ExcelDocumentTemplate(workbook);
        }

        /// <summary>
        /// Show StageChooser. Called from ribbon.
        /// </summary>
        /// <param name="doc">The document, where find properties</param>
        public override void ShowStageChooser(OfficeDocument doc)
        {
            // The document is marked as a template when the active workbook holds at least one
            // template field name.
            doc.IsTemplateFile = Globals.FieldPanelControl.FieldtemplateStore.GetFieldsCount() > 0;
            string sPplId = null;
            sPplId = Globals.FieldPanelControl.DbId;
            StageChooser.MainWindow stageChooser = new StageChooser.MainWindow(doc, sPplId);
            stageChooser.ShowDialog();
        }

        /// <summary>
        /// Show DokumentManager. Called from ribbon.
        /// </summary>
        /// <param name="doc">The document, where find properties</param>
        public override void ShowDocManager(OfficeDocument doc)
        {
            // The manager is shown on its own STA thread, which WPF windows need.
            DocumentManager.MainWindow.ShowInSTAThread(doc);
        }

    }
}
