/*
 * Wraps an NLog logger that writes to a log file under the user's application-data folder. The
 * constructor runs Configurate, which creates the application directory, sets up one file target
 * with size- and month-based archiving, installs it as NLog's global configuration and names the
 * logger after a caller found on the stack. The LogIt overloads supply default levels (Debug for
 * messages, Error for exceptions) and append an exception's message and stack trace, then pass the
 * text to Log, which prefixes the process and thread ids.
 */
using System;
using NLog;
using NLog.Config;
using NLog.Targets;
using System.Threading;
using System.Diagnostics;

namespace AlvaFen.Utils
{
    public class LogHelper
    {
        public LogHelper()
        {
            Configurate();
        }

        #region Properties

        private Logger _logger { get; set; }
        #endregion Properties

        private string _fileName;
        private string _folderPath;

        public void LogIt(string message)
        {
            LogIt(message, LogLevel.Debug);
        }

        public void LogIt(string message, LogLevel loglevel)
        {
            Log(loglevel, message);
        }

        public void LogIt(Exception ex)
        {
            LogIt(ex, LogLevel.Error);
        }

        public void LogIt(Exception ex, LogLevel loglevel)
        {
            Log(loglevel, ex.Message + Environment.NewLine + ex.StackTrace + Environment.NewLine);
        }

        public void LogIt(string message, Exception ex, LogLevel loglevel)
        {
            Log(loglevel, message + " " + ex.Message + Environment.NewLine + ex.StackTrace + Environment.NewLine);
        }



        private void Log(LogLevel logLevel, string message)
        {

            // The prefix looks like "[pid: 1234, tid: 5] " and is placed before every message.
            string logentry = string.Format("[pid: {0}, tid: {1}] ", Process.GetCurrentProcess().Id, Thread.CurrentThread.ManagedThreadId);

            _logger.Log(logLevel, logentry + message);
        }

        private static string GetCallerIdentity()
        {
            var stf = new StackTrace();
            // Frame 0 is this method and frame 1 is Configurate, so index 3 is two calls further
            // up; when the constructor calls Configurate, that is the code creating the LogHelper,
            // and the name has the form " Type > Method ".
            return string.Format(" {0} > {1} ", stf.GetFrame(3).GetMethod().DeclaringType.Name, stf.GetFrame(3).GetMethod().Name);
        }

        public void Configurate()
        {
            LocalContent.GetFileHelper().CreateDir(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)
                + AlvaFen.Properties.Resources.Torlevia_Tools_dir_path);

            LoggingConfiguration config = new LoggingConfiguration();
            FileTarget logfile = new FileTarget();
            config.AddTarget("file", logfile);

            _folderPath =
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + AlvaFen.Properties.Resources.Torlevia_Tools_Log_dir_path;
            _fileName = "log.log";
            // The paths are built by plain concatenation, so the folder path from resources must
            // end with a separator for log.log and the archives folder to land inside it.
            logfile.FileName = _folderPath + _fileName;
            logfile.ArchiveFileName = _folderPath + @"archives\log.{#####}.log";
            logfile.Layout = "${date:format=HH\\:mm\\:ss} ${logger} ${level} ${message}";
            logfile.ConcurrentWrites = true;
            // The file is archived when it passes 100000 bytes or when the month changes; rolling
            // numbering with a five-digit pattern keeps at most 14 archives.
            logfile.ArchiveAboveSize = 100000L;
            logfile.ArchiveEvery = FileArchivePeriod.Month;
            logfile.ArchiveNumbering = ArchiveNumberingMode.Rolling;
            logfile.MaxArchiveFiles = 14;
            logfile.CreateDirs = true;

            // The rule applies to every logger name and to Debug and all higher levels, so only
            // Trace is dropped.
            var rule2 = new LoggingRule("*", LogLevel.Debug, logfile);
            config.LoggingRules.Add(rule2);
            // Assigning LogManager.Configuration replaces NLog's configuration for the whole
            // process, so each new LogHelper reconfigures logging.
            LogManager.Configuration = config;

            _logger = LogManager.GetLogger(GetCallerIdentity());
        }

        public string getLogPath()
        {
            return _folderPath;
        }

        public string getLogFilename()
        {
            return _fileName;
        }
    }
}
