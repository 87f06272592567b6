/*
 * Wraps a Visio document as an OfficeDocument. A copy is produced by saving the document to its
 * own FullName and copying that file to the requested path, overwriting whatever is there. An
 * empty target path throws before anything is saved.
 */
using Microsoft.Office.Interop.Visio;
using System;
using System.Collections.Generic;

namespace AlvaFen.Addins
{
    public class VisioDocument : OfficeDocument
    {
        private readonly Document _document;
        public VisioDocument(Document document) { _document = document; }
        public override string Name
        {
            get
            {
                // Unsaved drawings have no extension in their name, so GetFileExtension(false) is
                // appended to form a file name.
                if (System.IO.Path.HasExtension(_document.Name))
                    return _document.Name;
                else
                    return _document.Name + GetFileExtension(false);
            }
        }
        public override string FullName { get { return _document.FullName; } }
        public override string DefaultFileExtension { get { return ".vsdx"; } }
        protected override void SaveCopyAs(string Filename)
        {
            if (string.IsNullOrEmpty(Filename))
                throw new Exception("FullName is empty!");
            _document.SaveAs(FullName);
            //needed since Visio cannot save to a given File-name - at least not without:
            //1. Close the current document, or
            //2. Quit Visio
            System.IO.File.Copy(FullName, Filename, true);
        }
        public override List<string> AlowedFileExtensions
        {
            get
            {
                return new List<string>();
            }
        }
    }
}
