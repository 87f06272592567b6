/*
 * Excel workbook variant whose supported-format check also requires the mapped extension to pass
 * IsInSupportedType, not just to be non-empty.
 */
using Microsoft.Office.Interop.Excel;

namespace AlvaFen.Addins
{
    public class ExcelDocumentTemplate : ExcelDocument
    {
        public ExcelDocumentTemplate(_Workbook workbook)
            : base(workbook)
        {
        }

        protected override bool CheckIfSupportedFormat()
        {
            string test = OfficeFileTypes.GetExcelFileTypeExtensions(_workbook.FileFormat);

            return IsInSupportedType(test);
        }
    }
}
