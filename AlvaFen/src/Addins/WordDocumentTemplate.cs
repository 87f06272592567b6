/*
 * Word document variant whose supported-format check requires the extension mapped from SaveFormat
 * to pass IsInSupportedType instead of merely being non-empty.
 */
using AlvaFen.Utils;
using ExcelApp = Microsoft.Office.Interop.Excel;
using Microsoft.Office.Interop.Word;
using NLog;
using System.Xml.XPath;

namespace AlvaFen.Addins
{
    public class WordDocumentTemplate : WordDocument
    {
        public WordDocumentTemplate(Document document)
            : base(document)
        {
        }

        protected override bool CheckIfSupportedFormat()
        {
            string test = OfficeFileTypes.GetWordFileTypeExtensions(_document.SaveFormat);

            return IsInSupportedType(test);
        }
    }

}
