/*
 * Static helpers that share no state: reading whole files, saving byte arrays (optionally after an
 * IV), converting bytes to JPEG images and thumbnails, writing into the temp folder, parsing hex,
 * and finding the Torlevia install folder from the registry. Error handling differs: some methods
 * catch and return false or null, while others let exceptions reach the caller.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Text.RegularExpressions;
using System.IO.MemoryMappedFiles;

namespace Torlevia_Outlook_AddIn_Plugins.Utils
{
    class FileHelper
    {
        /// <summary>
        /// Reads the whole file in one call; a missing file throws from FileStream, and
        /// Convert.ToInt32 throws OverflowException for lengths above int.MaxValue.
        /// </summary>
        public static byte[] ReadFileToBytes(string _path)
        {
            byte[] bytes;
            using(FileStream fs = new FileStream(_path, FileMode.Open, FileAccess.Read))
            {
                try
                {
                    BinaryReader br = new BinaryReader(fs);
                    bytes = br.ReadBytes(Convert.ToInt32(fs.Length));
                    br.Close();
                }
                finally
                {
                    fs.Close();
                }
            }
            return bytes;
        }
        
        public static string GetValidFileName(string filename)
        {
            // Builds a character class from the OS's invalid file-name characters plus colon and
            // comma, and turns each run of them into one space: "a<>b:c.txt" becomes "a b c.txt".
            string regexp = Regex.Escape(new string(Path.GetInvalidFileNameChars())) + ":,";
            string removeCharRegex = string.Format("[{0}]+", regexp);
            filename = Regex.Replace(filename, removeCharRegex, " ");
            // Text from the last dot onward counts as the extension; with no dot, the extension is
            // empty.
            int extensionStartPos = filename.LastIndexOf(".");
            if (extensionStartPos < 0) extensionStartPos = filename.Length;
            string extension = filename.Substring(extensionStartPos);
            filename = filename.Substring(0, extensionStartPos);
            // Caps the name at 200 characters by shortening the base and keeping the extension: a
            // 250-character base with ".txt" becomes 196 plus 4.
            if (filename.Length + extension.Length > 200)
                filename = filename.Substring(0, 200 - extension.Length);
            filename += extension;
            return filename;
        }

        /// <summary>
        /// Creates or overwrites fileName; any exception is swallowed and reported as false.
        /// </summary>
        public static bool ByteArrayToFile(string fileName, byte[] byteArray)
        {
            bool saved = true;
            try
            {
                FileStream fs;
                fs = new FileStream(fileName, FileMode.Create, FileAccess.Write);
                fs.Write(byteArray, 0, byteArray.Length);
                fs.Close();
            }
            catch (Exception)
            {
                // Error creating stream or writing to it.
                saved = false;
            }
            return saved;
        }

        public static bool ByteArrayToFile(string fileName, byte[] byteArray, byte[] randomIV)
        {
            bool saved = true;
            try
            {
                FileStream fs;
                fs = new FileStream(fileName, FileMode.Create, FileAccess.Write);
                // The file holds the IV first and then the payload, so a reader must split off the
                // IV length from the front.
                fs.Write(randomIV, 0, randomIV.Length);
                fs.Write(byteArray, 0, byteArray.Length);
                fs.Close();
            }
            catch (Exception)
            {
                // Error creating stream or writing to it.
                saved = false;
            }
            return saved;
        }

        /// <summary>
        /// Decodes the bytes and scales them to fit 77 by 89; null or undecodable input yields
        /// null.
        /// </summary>
        public static Image ByteArrayToImage(byte[] byteArrayIn)
        {
            try
            {
                MemoryStream ms = new MemoryStream(byteArrayIn);
                Image returnImage = Image.FromStream(ms);
                return ResizeImage(returnImage, 77, 89);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static Image ResizeImage(Image img, int width, int height)
        {
            float ratio;
            int newWidth, newHeight;
            // The longer side sets the scale. A 154x100 image with width 77 gets ratio 0.5 and
            // becomes 77x50. A square image takes the height branch, so 100x100 becomes 89x89.
            if (img.Width > img.Height)
            {
                newWidth = width;
                ratio = (float)((float)width / (float)img.Width);
                newHeight = Convert.ToInt32(img.Height * ratio);
            }
            else
            {
                newHeight = height;
                ratio = (float)((float)height / (float)img.Height);
                newWidth = Convert.ToInt32(img.Width * ratio);
            }
            // The new Bitmap is returned to the caller, who owns it.
            Bitmap thumbBmp = new Bitmap(newWidth, newHeight);
            Graphics thumbGraph = Graphics.FromImage(thumbBmp);
            thumbGraph.InterpolationMode = InterpolationMode.HighQualityBicubic;
            thumbGraph.CompositingQuality = CompositingQuality.Default;
            thumbGraph.SmoothingMode = SmoothingMode.Default;
            thumbGraph.DrawImage(img, 0, 0, newWidth, newHeight);
            thumbGraph.Dispose();
            return thumbBmp;
        }

        public static byte[] ImageToByteArray(Image imageIn)
        {
            MemoryStream ms = new MemoryStream();
            // Always re-encodes as JPEG, whatever the source format was.
            imageIn.Save(ms, ImageFormat.Jpeg);
            return ms.ToArray();
        }

        public static string CreateImageFile(byte[] dataContent, string fileName)
        {
            // GetTempPath ends with a separator, so concatenation places a plain file name inside
            // the temp folder; an existing file with that name is overwritten.
            string tempFile = Path.GetTempPath() + fileName;
            using (Image x = Image.FromStream(new MemoryStream(dataContent)))
            {
              x.Save(tempFile, ImageFormat.Jpeg);
            }
            return tempFile;
        }

        public static string CreateFile(byte[] dataContent, string fileName)
        {
            string tempFile = Path.GetTempPath() + fileName;
            using (FileStream fs = File.Create(tempFile))
            {
                fs.Write(dataContent, 0, dataContent.Length);
                fs.Close();
            }
            return tempFile;
        }

        /// <summary>
        /// Sends the text through a named memory-mapped map, not a disk file, and returns the
        /// UTF-16 bytes read back, with no BOM. Empty text gives capacity 0, which CreateNew
        /// rejects, and a name already in use throws IOException.
        /// </summary>
        public static byte[] CreateFileFromString(string textContent, string fileName)
        {
            byte[] binaryFormat = System.Text.Encoding.Unicode.GetBytes(textContent);

            byte[] returnArray;
            using (MemoryMappedFile mmf = MemoryMappedFile.CreateNew(fileName, binaryFormat.Length, MemoryMappedFileAccess.ReadWrite))
            {
                MemoryMappedViewStream mmfVs = mmf.CreateViewStream(0, binaryFormat.Length, MemoryMappedFileAccess.Write);
                {
                    mmfVs.Write(binaryFormat, 0, binaryFormat.Length);
                    mmfVs.Flush();
                    mmfVs.Close();
                }
                mmfVs = mmf.CreateViewStream(0, binaryFormat.Length, MemoryMappedFileAccess.Read);
                {
                    BinaryReader objbinaryreader = new BinaryReader(mmfVs);

                    returnArray = objbinaryreader.ReadBytes((int)mmfVs.Length);

                    objbinaryreader.Close();

                    mmfVs.Close();
                }
            }
            return returnArray;
        }

        /// <summary>
        /// True only for an existing, non-empty file; any exception, such as denied access, gives
        /// false.
        /// </summary>
        public static bool checkFile(String path)
        {
            bool result = false;
            try
            {
                if (File.Exists(path))
                {
                    FileInfo fileflagInfo = new FileInfo(path);
                    if (fileflagInfo.Length > 0) { result = true; }
                }
            }
            catch { }
            return result;
        }

        public static void CreateDir(string _path)
        {
            if (!Directory.Exists(_path)) Directory.CreateDirectory(_path);
        }

        public static string ProgramFilesx86()
        {
            // Pointer size 8 means a 64-bit process, and PROCESSOR_ARCHITEW6432 is set for a
            // 32-bit process under WOW64; either way the OS is 64-bit, so the 32-bit folder is
            // ProgramFiles(x86).
            if ((8 == IntPtr.Size) ||
                (!String.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432"))))
            {
                return Environment.GetEnvironmentVariable("ProgramFiles(x86)");
            }
            else
                return Environment.GetEnvironmentVariable("ProgramFiles");
        }

        /// <summary>
        /// Returns null when the key is missing or parsing throws, an empty string when the parsed
        /// folder does not exist, and otherwise the folder path.
        /// </summary>
        public static string GetTorleviaPath()
        {
            Microsoft.Win32.RegistryKey rootKey = Microsoft.Win32.Registry.ClassesRoot;
            Microsoft.Win32.RegistryKey shell_open_command = rootKey.OpenSubKey(@"Torlevia\shell\open\command");
            if (shell_open_command == null)
            {
                return null; // Torlevia not installed !!
            }
            //Get open command value
            try
            {
                // Expects the default value to start with a quoted executable path. It drops the
                // opening quote, cuts at the closing quote, and then strips the file name:
                // "\"C:\Apps\T\t.exe\" \"%1\"" gives C:\Apps\T.
                string shell_open_command_value = shell_open_command.GetValue("").ToString().Substring(1);
                int stringPos = shell_open_command_value.IndexOf('"');
                shell_open_command_value = shell_open_command_value.Substring(0, stringPos);
                stringPos = shell_open_command_value.LastIndexOf('\\');
                shell_open_command_value = shell_open_command_value.Substring(0, stringPos);
                if (Directory.Exists(shell_open_command_value)) return shell_open_command_value;
                return string.Empty;

            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Reads two hex digits per byte, so "0aFF" gives {0x0A, 0xFF}; an odd length makes the
        /// last Substring throw, and non-hex digits throw FormatException.
        /// </summary>
        public static byte[] StringToByteArray(String hex)
        {
            int NumberChars = hex.Length;
            byte[] bytes = new byte[NumberChars / 2];
            for (int i = 0; i < NumberChars; i += 2)
                bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
            return bytes;
        }
    }
}
