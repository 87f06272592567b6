/*
 * Maps Office save-format codes to file extensions. The Excel method casts the interop format to
 * int, looks up that number's name in a private enum, and switches on the name. The Word methods
 * switch on the interop enum's own ToString text. Both return null for unknown formats, and a few
 * formats return only ".".
 */
using System;
using System.Linq;

namespace AlvaFen.Addins
{
    class OfficeFileTypes
    {
        /// <summary>
        /// Only the caller's number is read, so the names and numbers here, not the interop names,
        /// decide the extension.
        /// </summary>
        private enum ExcelFileTypes
        {
            UnicodeText = 42,
            TextMSDOS = 21,
            XML = 46,
            HTML = 44,
            XLS = -4143,
            XLSX = 51 //XlFileFormat.xlOpenXMLWorkbook
            ,
            XLSM = 52 //xlOpenXMLWorkbookMacroEnabled
            ,
            CSV = 6,
            CSVUnicode = 23,
            CSVUTF8 = 62,
            CSVMac = 22,
            CSVMSDOS = 24,
            WebPage = 45,
            TextPrinter = 36,
            TextWindows = 20,
            TextMacintosh = 19,
            Text = -4158,
            PDF = -1,
            XPS = -2,
            XLSB = 50 //xlExcel12
            ,
            XLTX = 54 //xlOpenXMLTemplate
            ,
            XLTM = 53 // renamed in Office 16 to:  xlOpenXMLTemplateMacroEnabled
            ,
            XLAM = 55 //xlOpenXMLAddIn
            ,
            DIF = 9,
            Excel5 = 39,
            /// <summary>
            /// Excel5 and Excel7 share 39, so Enum.GetName may return either name, but both map to
            /// .xlw and the result is the same.
            /// </summary>
            Excel7 = 39 // Same as Excel5
            ,
            SYLK = 2,
            Template = 17,
            AddIn = 18,
            InternationalAddIn = 26,
            /// <summary>
            /// Code 25 resolves to this name alone and gives ".".
            /// </summary>
            InternationalMacro = 25,
            Excel2 = 16,
            Excel2FarEast = 27,
            Excel3 = 29,
            Excel4 = 33,
            Excel4Workbook = 35,
            Excel97_95 = 43,
            DBF2 = 7,
            DBF3 = 8,
            DBF4 = 11,
            WK1 = 5,
            WK1All = 31,
            WK1Format = 30,
            WK3 = 15,
            WK4 = 38,
            WK3Format = 32,
            WKS = 4,
            Works2FarEast = 28,
            WQ1 = 34,
            WJ2WD1 = 14,
            WJ3 = 40,
            WJ3Format = 41
        }

        /// <summary>
        /// Example: 51 resolves to XLSX and returns .xlsx. A number absent from ExcelFileTypes
        /// gives a null name, which matches no case, goes to default and returns null.
        /// </summary>
        public static string GetExcelFileTypeExtensions(Microsoft.Office.Interop.Excel.XlFileFormat xlFileFormatTypeName)
        {
            string fileFormatType = Enum.GetName(typeof(ExcelFileTypes), (int)xlFileFormatTypeName);
            switch (fileFormatType)
            {
                // Every text variant returns .txt and every CSV variant returns .csv, so several
                // formats share one extension and an extension cannot be mapped back to a single
                // format.
                case "UnicodeText":
                    return ".txt";
                case "TextMSDOS":
                    return ".txt";
                case "XML":
                    return ".xml";
                case "HTML":
                    return ".html";
                case "XLS":
                    return ".xls";
                case "XLSX":
                    return ".xlsx";
                case "XLSM":
                    return ".xlsm";
                case "CSV":
                    return ".csv";
                case "CSVUnicode":
                    return ".csv";
                case "CSVUTF8":
                    return ".csv";
                case "CSVMac":
                    return ".csv";
                case "CSVMSDOS":
                    return ".csv";
                case "WebPage":
                    // WebPage saves get .mht, while HTML gets .html.
                    return ".mht";
                case "TextPrinter":
                    return ".prn";
                case "TextWindows":
                    return ".txt";
                case "TextMacintosh":
                    return ".txt";
                case "Text":
                    return ".txt";
                case "PDF":
                    return ".pdf";
                case "XPS":
                    return ".xps";
                case "XLSB":
                    return ".xlsb";
                case "XLTX":
                    return ".xltx";
                case "XLTM":
                    return ".xltm";
                case "XLAM":
                    return ".xlam";
                case "DIF":
                    return ".dif";
                // Excel5, Excel7 and Excel4Workbook all give .xlw; Excel2 through Excel4 and
                // Excel97_95 give .xls, the same as XLS.
                case "Excel5":
                    return ".xlw";
                case "Excel7":
                    return ".xlw";
                case "SYLK":
                    return ".slk";
                case "Template":
                    return ".xlt";
                case "AddIn":
                    return ".xla";
                // Both international formats return a bare dot instead of a named extension or
                // null.
                case "InternationalAddIn":
                    return ".";
                case "InternationalMacro":
                    return ".";
                case "Excel2":
                    return ".xls";
                case "Excel2FarEast":
                    return ".xls";
                case "Excel3":
                    return ".xls";
                case "Excel4":
                    return ".xls";
                case "Excel4Workbook":
                    return ".xlw";
                case "Excel97_95":
                    return ".xls";
                case "DBF2":
                    return ".dbf";
                case "DBF3":
                    return ".dbf";
                case "DBF4":
                    return ".dbf";
                case "WK1":
                    return ".wk1";
                case "WK1All":
                    return ".wk1";
                case "WK1Format":
                    return ".wk1";
                case "WK3":
                    return ".wk3";
                case "WK4":
                    return ".wk4";
                case "WK3Format":
                    return ".wk3";
                case "WKS":
                    return ".wks";
                case "Works2FarEast":
                    return ".wks";
                case "WQ1":
                    return ".wq1";
                case "WJ2WD1":
                    return ".wj2";
                case "WJ3":
                    return ".wj3";
                case "WJ3Format":
                    return ".wj3";
                default:
                    return null;
            }
        }

        /// <summary>
        /// The cast accepts any int; a value that matches no case falls to default and returns
        /// null.
        /// </summary>
        public static string GetWordFileTypeExtensions(int formatType)
        {
            return GetWordFileTypeExtensions((Microsoft.Office.Interop.Word.WdSaveFormat)formatType);
        }

        public static string GetWordFileTypeExtensions(Microsoft.Office.Interop.Word.WdSaveFormat wdSaveFormatName)
        {
            // The switch matches member names. For a value with no named member, ToString gives
            // the value's decimal digits, and the "24" case depends on that.
            switch (wdSaveFormatName.ToString())
            {
                // Names listed in pairs give the same extension, so a value carried by two names
                // gives one result whichever name ToString returns.
                case "wdFormatDocument97":
                    return ".doc";
                case "wdFormatDocument":
                    return ".doc";
                case "wdFormatTemplate97":
                    return ".dot";
                case "wdFormatTemplate":
                    return ".dot";
                case "wdFormatText":
                    return ".txt";
                case "wdFormatTextLineBreaks":
                    return ".txt";
                case "wdFormatDOSText":
                    return ".txt";
                case "wdFormatDOSTextLineBreaks":
                    return ".txt";
                case "wdFormatRTF":
                    return ".rtf";
                case "wdFormatUnicodeText":
                    return ".txt";
                case "wdFormatEncodedText":
                    return ".txt";
                case "wdFormatHTML":
                    return ".html";
                case "wdFormatWebArchive":
                    return ".mhtml";
                case "wdFormatFilteredHTML":
                    return ".html";
                case "wdFormatXML":
                    return ".xml";
                case "wdFormatXMLDocument":
                    return ".docx";
                case "wdFormatXMLDocumentMacroEnabled":
                    return ".docm";
                case "wdFormatXMLTemplate":
                    return ".dotx";
                case "wdFormatXMLTemplateMacroEnabled":
                    return ".dotm";
                case "wdFormatDocumentDefault":
                    return ".docx";
                case "wdFormatPDF":
                    return ".pdf";
                case "wdFormatXPS":
                    return ".xps";
                // All four flat XML variants, with or without macros or a template, return .xml,
                // the same as wdFormatXML.
                case "wdFormatFlatXML":
                    return ".xml";
                case "wdFormatFlatXMLMacroEnabled":
                    return ".xml";
                case "wdFormatFlatXMLTemplate":
                    return ".xml";
                case "wdFormatFlatXMLTemplateMacroEnabled":
                    return ".xml";
                case "wdFormatOpenDocumentText": //.odt
                    return ".odt";
                case "24": // for from next versions of office if needed
                    return ".docx";

                default:
                    return null;
            }
        }
    }
}
