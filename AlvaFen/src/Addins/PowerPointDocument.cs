/*
 * Wraps a PowerPoint presentation as an OfficeDocument whose name and path come from the
 * presentation. Its copy is written by PowerPoint's SaveCopyAs, which leaves the open presentation
 * at its own path.
 */
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace AlvaFen.Addins
{
    public class PowerPointDocument : OfficeDocument
    {
        private readonly Presentation _presentation;
        public PowerPointDocument(Presentation workbook) { _presentation = workbook; }
        public override string Name { get { return System.IO.Path.HasExtension(_presentation.Name) ? _presentation.Name : _presentation.Name + GetFileExtension(false); } }
        public override string FullName { get { return _presentation.FullName; } }
        public override string DefaultFileExtension { get { return ".pptx"; } }
        public override List<string> AlowedFileExtensions
        {
            get
            {
                return new List<string>();
            }
        }
        protected override void SaveCopyAs(string Filename)
        {
            try
            {
                // A FullName with an extension means the presentation was saved before, so
                // ppSaveAsDefault keeps its own format; an unsaved one such as Presentation1 is
                // written as a presentation file.
                if (System.IO.Path.HasExtension(FullName))
                    ((_Presentation)_presentation).SaveCopyAs(Filename, PpSaveAsFileType.ppSaveAsDefault, MsoTriState.msoTriStateMixed);
                else
                    ((_Presentation)_presentation).SaveCopyAs(Filename, PpSaveAsFileType.ppSaveAsPresentation, MsoTriState.msoTriStateMixed);
            }
            catch (COMException ex)
            {
                // This COM error is turned into a protected-view exception; any other COMException
                // is rethrown.
                if (ex.ErrorCode == -2147467259)
                    throw new ProtectedViewException();
                // A bare throw keeps the original stack trace of the COM error.
                throw;
            }
        }

    }
}
