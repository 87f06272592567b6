using System.Runtime.InteropServices;

namespace AlvaFen.Utils
{
    /// <summary>
    /// Windows API calls of the core library.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// Adds a folder to the search path of native DLLs (e.g. the SQLite interop library); only
        /// the last folder set is kept.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool SetDllDirectory(string lpPathName);
    }
}
