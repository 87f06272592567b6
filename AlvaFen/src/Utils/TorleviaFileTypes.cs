/*
 * Maps file extensions to integer type ids. The FileType enum defines the ids, static int
 * properties expose each one without a cast, and FileTypeByExtension parses a cleaned extension
 * against the enum names.
 */
using System;

namespace AlvaFen.Utils
{
    public class TorleviaFileTypes
    {
        public enum FileType
        {
            UNKNOWN = 0,
            ZIP = 0x00000002,
            XLSX = 0x00000004,
            RAR = 0x00000006,
            PPTX = 0x00000008,
            PNG = 0x0000000A,
            PDF = 0x0000000C,
            JPG = 0x0000000E,
            DOCX = 0x00000010,
            XLS = 0x00000012,
            DOC = 0x00000014,
            PPT = 0x00000016,
            JPEG = 0x00000018,
            EML = 0x0000001A,
            HTML = 0x0000001E,
            URL = 0x0000001C,
        }

        public static int UNKNOWN { get { return (int)FileType.UNKNOWN; } }
        public static int ZIP { get { return (int)FileType.ZIP; } }
        public static int XLSX { get { return (int)FileType.XLSX; } }
        public static int RAR { get { return (int)FileType.RAR; } }
        public static int PPTX { get { return (int)FileType.PPTX; } }
        public static int PNG { get { return (int)FileType.PNG; } }
        public static int PDF { get { return (int)FileType.PDF; } }
        public static int JPG { get { return (int)FileType.JPG; } }
        public static int DOCX { get { return (int)FileType.DOCX; } }
        public static int XLS { get { return (int)FileType.XLS; } }
        public static int DOC { get { return (int)FileType.DOC; } }
        public static int PPT { get { return (int)FileType.PPT; } }
        public static int JPEG { get { return (int)FileType.JPEG; } }
        public static int EML { get { return (int)FileType.EML; } }
        public static int HTML { get { return (int)FileType.HTML; } }
        public static int URL { get { return (int)FileType.URL; } }

        /// <summary>
        /// Example: " .docx" becomes DOCX and returns 16, while "tar.gz" becomes TARGZ, fails to
        /// parse and returns 0. Because Enum.TryParse also accepts numbers, ".4" returns 4. The
        /// extension must not be null.
        /// </summary>
        public static int FileTypeByExtension(string extension)
        {
            string exttmp = extension.Trim().Replace(".", string.Empty).ToUpper();
            FileType extTypeId = FileType.UNKNOWN;
            // This TryParse overload is case-sensitive, hence the ToUpper above; on failure it
            // sets the out value to the default 0, which is UNKNOWN.
            Enum.TryParse(exttmp, out extTypeId);
            return (int)extTypeId;
        }
    }
}
