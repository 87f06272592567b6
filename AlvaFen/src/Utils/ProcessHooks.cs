/*
 * Finds, launches and brings forward the Torlevia desktop process through process lookups and
 * user32 window calls. ShowTorlevia restores and focuses a given window handle. Given a zero
 * handle, it uses the running process's main window, or starts the executable from the preloader
 * path and waits for it. IsTorleviaProcessOpen serializes access to shared static state, which
 * caches a debug flag read from a local config file that widens the process match.
 */
using AlvaFen.Addins;
using NLog;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace AlvaFen.Utils
{
    public class ProcessHooks
    {
        private const int SC_MAXIMIZE = 0xF030;
        private const int SC_MINIMIZE = 0xF020;
        private const int WM_SYSCOMMAND = 0x0112;
        private const int SC_RESTORE = 0xF120;

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern int SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern IntPtr GetForegroundWindow();

        /// <summary>
        /// Returns IntPtr.Zero when launching fails; the failure is only logged as a warning.
        /// </summary>
        private static IntPtr getTorleviaProcessInstance()
        {
            var process = TorleviaProcess();
            if (process != null)
                return process.MainWindowHandle;
            else
            {
                using (Process procCmd = new System.Diagnostics.Process())
                {
                    procCmd.StartInfo.UseShellExecute = false;
                    procCmd.StartInfo.FileName = Path.Combine(LocalContent.GetFileHelper().GetPreloaderPath(), "Torlevia.exe");
                    try
                    {
                        procCmd.Start();
                        // WaitForInputIdle, then polling Responding every 50 ms with Refresh so
                        // cached process data is reread, holds off until the new process answers
                        // before its main window handle is read.
                        procCmd.WaitForInputIdle();
                        while (!procCmd.Responding)
                        {
                            Thread.Sleep(50);
                            procCmd.Refresh();
                        }
                        return procCmd.MainWindowHandle;
                    }
                    catch (Exception be)
                    {
                        LocalContent.GetLogger().LogIt(be, LogLevel.Warn);
                        return new IntPtr();
                    }
                }
            }
        }

        /// <summary>
        /// Guards debugmode and debugModeAge, which isProcessOpen reads and updates; only
        /// IsTorleviaProcessOpen takes this lock.
        /// </summary>
        private static readonly object locker = new object();
        private static Stopwatch debugModeAge = new System.Diagnostics.Stopwatch();
        private static bool debugmode = false;
        public static bool IsTorleviaProcessOpen()
        {
            lock (locker)
            {
                return isProcessOpen("Torlevia");
            }
        }
        private static bool isProcessOpen(string name)
        {
            // The config file is reread only when the previous call was at least 5000 ms ago,
            // because the stopwatch is restarted on every call; with calls every 2 s it is read
            // just once. A read can set debugmode but never clears it.
            if (!debugModeAge.IsRunning || debugModeAge.ElapsedMilliseconds >= 5000)
            {
                var configFile = Path.Combine(LocalContent.GetFileHelper().GetLocalStorePath(), "torlevia-config.properties");
                if (File.Exists(configFile))
                    foreach (string readline in File.ReadLines(configFile))
                    {
                        if (readline.Trim().ToLower() == "debug=1")
                        {
                            debugmode = true;
                            break;
                        }
                    }
            }
            if (!debugModeAge.IsRunning)
                debugModeAge.Start();
            else
                debugModeAge.Restart();

            // In debug mode, any process whose name equals the given name, ignoring case, matches.
            // So does a process named adl whose main module description contains a fixed word and
            // whose main window title equals the name.
            Func<Process> whereDebug = () => { return Process.GetProcesses().Where(x => x.ProcessName.ToLower() == name.ToLower()
                    || (x.ProcessName.ToLower() == "adl" && x.MainModule.FileVersionInfo.FileDescription.ToLower().Contains("adobe") && x.MainWindowTitle.ToLower() == name.ToLower())).FirstOrDefault(); };

            Process process = debugmode ? whereDebug() : TorleviaProcess();
            if (process != null)
                return true;
            else
                return false;
        }

        public static Process TorleviaProcess()
        {
            var name = "torlevia";
            var processes = Process.GetProcessesByName(name);

            var res = processes.FirstOrDefault();
            return res;
        }

        public static void ShowTorlevia(IntPtr handle)
        {
            // SC_RESTORE undoes a minimized or maximized state before the window is made
            // foreground.
            Action<IntPtr> ShowWindow = (_handle) =>
            {
                SendMessage(_handle, WM_SYSCOMMAND, SC_RESTORE, 0);
                SetForegroundWindow(_handle);
            };

            if (handle != IntPtr.Zero)
            {
                ShowWindow(handle);
            }
            else
            {
                IntPtr ptr = getTorleviaProcessInstance();
                ShowWindow(ptr);
            }
        }

        public static bool IsTorleviaWindowForeGround()
        {
            var torleviaProcess = TorleviaProcess();
            if (torleviaProcess == null)
                return false;
            IntPtr _ptr = GetForegroundWindow();
            if (torleviaProcess.MainWindowHandle == _ptr)
                return true;
            else
                return false;
        }
    }
}
