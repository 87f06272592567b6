/*
 * Looks up how Windows presents a file type, judged only by the file's extension. GetFileIcon asks
 * the shell through SHGetFileInfo for a type's icon, copies it into a managed Icon and releases
 * the native handle. GetFileByName and GetFileByNameAsBitmap turn the small icon into a WPF
 * BitmapImage or a GDI+ Bitmap. GetDescription and ReadDefaultValue read type descriptions from
 * the default values of keys under HKEY_CLASSES_ROOT.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime;
using System.Windows.Media.Imaging;
using M =Microsoft.Win32;

namespace AlvaFen.Utils
{
    public class FileIconLoader
    {

        #region shell32.dll library

        /// <summary>
        /// SHGetFileInfo fills the SHFILEINFO passed by reference; cbSizeFileInfo must be the
        /// structure's marshalled size, and when the icon flag is set the returned hIcon belongs to
        /// the caller and must be destroyed.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "SHGetFileInfo")]
        static extern IntPtr SHGetFileInfo(string pszPath,
                                           uint dwFileAttributes,
                                           ref SHFILEINFO psfi,
                                           uint cbSizeFileInfo,
                                           uint uFlags);

        /// <summary>
        /// Frees a native icon handle; GetFileIcon calls it after copying the shell icon.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool DestroyIcon(IntPtr hIcon);

        /// <summary>
        /// Members are combined with | to form uFlags; LargeIcon is zero and sets no bit, so a
        /// large icon is what the shell returns whenever SmallIcon is absent.
        /// </summary>
        [Flags]
        private enum SHGFI : int
        {
            /// <summary>get icon</summary>
            Icon = 0x000000100,
            /// <summary>get display name</summary>
            DisplayName = 0x000000200,
            /// <summary>get type name</summary>
            TypeName = 0x000000400,
            /// <summary>get attributes</summary>
            Attributes = 0x000000800,
            /// <summary>get icon location</summary>
            IconLocation = 0x000001000,
            /// <summary>return exe type</summary>
            ExeType = 0x000002000,
            /// <summary>get system icon index</summary>
            SysIconIndex = 0x000004000,
            /// <summary>put a link overlay on icon</summary>
            LinkOverlay = 0x000008000,
            /// <summary>show icon in selected state</summary>
            Selected = 0x000010000,
            /// <summary>get only specified attributes</summary>
            Attr_Specified = 0x000020000,
            /// <summary>get large icon</summary>
            LargeIcon = 0x000000000,
            /// <summary>get small icon</summary>
            SmallIcon = 0x000000001,
            /// <summary>get open icon</summary>
            OpenIcon = 0x000000002,
            /// <summary>get shell size icon</summary>
            ShellIconSize = 0x000000004,
            /// <summary>pszPath is a pidl</summary>
            PIDL = 0x000000008,
            /// <summary>use passed dwFileAttribute</summary>
            UseFileAttributes = 0x000000010,
            /// <summary>apply the appropriate overlays</summary>
            AddOverlays = 0x000000020,
            /// <summary>Get the index of the overlay in the upper 8 bits of the iIcon</summary>
            OverlayIndex = 0x000000040

        }

        const uint SHGFI_ICON = 0x100;
        const uint SHGFI_LARGEICON = 0x0; // 'Large icon
        const uint SHGFI_SMALLICON = 0x1; // 'Small icon
        const uint SHGFI_USEFILEATTRIBUTES = 0x10;
        /// <summary>
        /// FILE_ATTRIBUTE_NORMAL is the attribute GetFileIcon passes together with the
        /// UseFileAttributes flag.
        /// </summary>
        const uint FILE_ATTRIBUTE_NORMAL = 0x80;
        const uint SHGFI_TYPENAME = 0x400;
        #endregion

        public string GetFileTypeName(string fileName)
        {
            string ext = Path.GetExtension(fileName);
            fileName += ext;
            M.RegistryKey root = M.Registry.ClassesRoot;
            M.RegistryKey key = root.OpenSubKey(ext);
            key.GetValueNames();

            M.RegistryKey extkey = root.OpenSubKey(key.GetValue("").ToString());
            M.RegistryKey ext1 = null;
            try
            {
                ext1 = root.OpenSubKey(extkey.OpenSubKey("CurVer").GetValue("").ToString());
            }
            catch (Exception) { }
            if (ext1 != null)
                extkey = ext1;
            return "";

        }


        /// <summary>
        /// Opens the key read-only under HKEY_CLASSES_ROOT and returns its unnamed default value
        /// when that value is a string; a missing key or a non-string value gives null.
        /// </summary>
        public string ReadDefaultValue(string regKey)
        {
            using (Microsoft.Win32.RegistryKey key = M.Registry.ClassesRoot.OpenSubKey(regKey, false))
            {
                if (key != null)
                    return key.GetValue("") as string;
            }
            return null;
        }

        public string GetDescription(string ext)
        {
            // Accepts a path, a file name or a dotted extension: "C:\a\report.txt" becomes ".txt"
            // and then "txt".
            ext = System.IO.Path.GetExtension(ext);
            if (ext.StartsWith(".") && ext.Length > 1)
                ext = ext.Substring(1);
            // The first attempt reads the default value of the "<ext>file" key, e.g. "txtfile",
            // and uses it as the description when it is not empty.
            string descr = ReadDefaultValue(ext + "file");
            if (!string.IsNullOrEmpty(descr))
                return descr;
            // Otherwise each value name under the ".ext" key's OpenWithProgids subkey is treated
            // as a ProgID, and the first ProgID key with a non-empty default value supplies the
            // description; any missing key or empty list yields an empty string.
            using (Microsoft.Win32.RegistryKey key = M.Registry.ClassesRoot.OpenSubKey("." + ext, false))
            {
                if(key==null)
                    return "";
                using (Microsoft.Win32.RegistryKey keyOpenWithProgids = key.OpenSubKey("OpenWithProgids"))
                {
                    if (keyOpenWithProgids == null)
                        return "";
                    var valueNames = keyOpenWithProgids.GetValueNames();
                    if (valueNames == null || valueNames.Length == 0)
                        return "";
                    foreach (var valueName in valueNames)
                    {
                        descr = ReadDefaultValue(valueName);
                        if (!string.IsNullOrEmpty(descr))
                            return descr;
                    }
                }
            }
            return "";
        }

        public System.Drawing.Icon GetFileIcon(string fileName, bool largeIcon)
        {
            // Only the extension matters: "C:\x\report.pdf" becomes "*.pdf". With
            // UseFileAttributes and FILE_ATTRIBUTE_NORMAL the shell answers from the file type
            // alone, so the file does not need to exist.
            string ext = Path.GetExtension(fileName);
            fileName = "*" + ext;

            SHFILEINFO shfileinfo = new SHFILEINFO();
            if (largeIcon)
                SHGetFileInfo(fileName, FILE_ATTRIBUTE_NORMAL, ref shfileinfo, (uint)Marshal.SizeOf(shfileinfo), (int)(SHGFI.Icon | SHGFI.UseFileAttributes | SHGFI.LargeIcon));
            else SHGetFileInfo(fileName, FILE_ATTRIBUTE_NORMAL, ref shfileinfo, (uint)Marshal.SizeOf(shfileinfo), (int)(SHGFI.Icon | SHGFI.UseFileAttributes | SHGFI.SmallIcon));
            // Any exception while wrapping or cloning the handle yields null, and the finally
            // still frees the native icon.
            try
            {
                // FromHandle does not take ownership of hIcon, so a copy is returned and the
                // native icon handle is released afterwards.
                return (System.Drawing.Icon)System.Drawing.Icon.FromHandle(shfileinfo.hIcon).Clone();
            }
            catch { return null; }
            finally
            {
                if (shfileinfo.hIcon != IntPtr.Zero)
                    DestroyIcon(shfileinfo.hIcon);
            }
        }

        public BitmapImage GetFileByName(string Name)

        {
            MemoryStream ms = new MemoryStream();

            // The small icon is used here, whatever size the caller needs.
            System.Drawing.Bitmap tmpIcon = this.GetFileIcon(Name, false).ToBitmap();
            tmpIcon.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
            // Save leaves the stream positioned at its end, so it is rewound before the
            // BitmapImage reads it; otherwise the decoder would find no data.
            ms.Position = 0;

            BitmapImage img = new BitmapImage();
            img.BeginInit();
            img.StreamSource = ms;
            img.EndInit();

            return img;
        }

        public Bitmap GetFileByNameAsBitmap(string Name)
        {
            MemoryStream ms = new MemoryStream();

            // Goes through the shared loader from LocalContent rather than this instance and
            // always asks for the small icon.
            System.Drawing.Bitmap retVal = LocalContent.GetFileIconLoader().GetFileIcon(Name, false).ToBitmap();

            retVal.Save(ms, System.Drawing.Imaging.ImageFormat.Png);

            return retVal;
        }
    }
}
