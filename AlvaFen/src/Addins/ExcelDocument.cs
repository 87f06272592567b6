/*
 * Wraps an open Excel workbook as an OfficeDocument. The name, full path and default extension are
 * read live from the workbook. The supported-format check succeeds when the workbook's FileFormat
 * maps to a non-empty extension. Saving a copy runs the base step first, then has Excel write the
 * copy without moving the open workbook.
 */
using Microsoft.Office.Interop.Excel;
using System.Collections.Generic;
using System.IO;

namespace AlvaFen.Addins
{
    public class ExcelDocument : OfficeDocument
    {
        /// <summary>
        /// Protected so that ExcelDocumentTemplate can read the file format; the finalizer sets it
        /// to null.
        /// </summary>
        protected _Workbook _workbook;

        public ExcelDocument(_Workbook workbook)
        {
            _workbook = workbook;
        }

        public override string Name
        {
            get
            {
                // An unsaved workbook such as Book1 has no extension, so GetFileExtension(false)
                // is appended to give a file name.
                if (Path.HasExtension(_workbook.Name))
                    return _workbook.Name;
                else
                    return _workbook.Name + GetFileExtension(false);
            }
        }

        public override string FullName
        {
            get
            {
                return _workbook.FullName;
            }
        }

        public override string DefaultFileExtension
        {
            get
            {
                return OfficeFileTypes.GetExcelFileTypeExtensions(_workbook.FileFormat);
            }
        }

        public override List<string> AlowedFileExtensions
        {
            get
            {
                return new List<string>() { ".xlsx" };
            }
        }

        protected override void SaveCopyAs(string Filename)
        {
            base.SaveCopyAs(Filename);
            _workbook.SaveCopyAs(Filename);
        }

        protected override bool CheckIfSupportedFormat()
        {
            string test = OfficeFileTypes.GetExcelFileTypeExtensions(_workbook.FileFormat);

            if (!string.IsNullOrEmpty(test))
                return true;
            return false;
        }
        
        //make sure _workbook is not used when this object is disposed
        ~ExcelDocument()
        {
            _workbook = null;
        }
    }
}
