/*
 * Project ribbon that links the shared add-in ribbon to the host: it reports whether any project
 * is open and wraps the active project as a document for the document manager window.
 */
using System.Runtime.InteropServices;
using DocumentManager;
using AlvaFen.Addins;
using static AlvaFen.Core.AccessManager;
using AlvaFen.Database.Torlevia;

namespace ProjectPlugin.Project
{
    [ComVisible(true)]
    public class Ribbon : CommonAddinRibbon
    {
        public Ribbon(int version) : base(version)
        {
            
        }
        protected override bool IsDocumentOpened()
        {
            // Any open project counts, even when it is not the active one.
            return Globals.application.Projects.Count > 0;
        }

        /// <summary>
        /// Wraps the active project, or gives null when none is open.
        /// </summary>
        public override OfficeDocument GetOfficeDocument()
        {
            if (!IsDocumentOpened())
                return null;
            return new MSProjectDocument(Globals.application, Globals.application.ActiveProject);
        }

        public override void ShowDocManager(OfficeDocument doc)
        {
            MainWindow.ShowInSTAThread(doc);
        }
    }
}
