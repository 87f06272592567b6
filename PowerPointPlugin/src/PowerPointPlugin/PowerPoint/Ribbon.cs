/*
 * Supplies the PowerPoint ribbon on top of the shared add-in ribbon. It reports whether a
 * presentation is open, wraps the active presentation as an office document, and opens the
 * document manager window for that document.
 */
using AlvaFen.Addins;

namespace PowerPointPlugin.PowerPoint
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class Ribbon : CommonAddinRibbon
    {
        public Ribbon(int version) : base(version)
        {
        }

        protected override bool IsDocumentOpened()
        {
            return Globals.application.Presentations.Count > 0;
        }

        /// <summary>
        /// Wraps the active presentation, or gives null when none is open.
        /// </summary>
        public override AlvaFen.Addins.OfficeDocument GetOfficeDocument()
        {
            // Checked first, so ActivePresentation is never read while the presentation count is
            // zero.
            if (!IsDocumentOpened())
                return null;
            return new AlvaFen.Addins.PowerPointDocument(Globals.application.ActivePresentation);
        }

        public override void ShowDocManager(AlvaFen.Addins.OfficeDocument doc)
        {
            DocumentManager.MainWindow.ShowInSTAThread(doc, null, null, default(DocumentManager.MainWindow.FunctionTargetType));
        }
    }
}
