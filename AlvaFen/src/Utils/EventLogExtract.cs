/*
 * Reads Error entries from the local Application event log, either into a text file limited to the
 * last ten days or into a list of messages. SaveErrorsTo and GetErrorsList catch any exception and
 * try to write it to the event log under a fixed source. They also pass it to the application
 * logger, then return an empty string or an empty list instead of throwing. The lower-case
 * getErrorsList and getOfficeErrorsList are also public but unguarded, so their exceptions reach
 * the caller, and both return every Error message with no date or source filter.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace AlvaFen.Utils {
    public class EventLogExtract {
        public string SaveErrorsTo(string fullFileName) {

            // An empty string tells the caller the export failed.
            string result = "";

            try {
                result = saveErrorsTo(fullFileName);
            }
            catch (Exception ex) {
                try {
                    // This inner try keeps a failed event-log write from stopping the logger call
                    // below.
                    EventLog.WriteEntry("CaltaVo Integration", ex.ToString(), EventLogEntryType.Error);
                }
                catch { } //write this to log, could throw exception if there is no access to event log

                LocalContent.GetLogger().LogIt(ex, NLog.LogLevel.Error);
            }

            return result;
        }

        private string saveErrorsTo(string fullFileName) {
            string machinename = Environment.MachineName;
            var log = new EventLog {
                Log = "Application"
            };

            // FileMode.Create overwrites any existing file. Each entry is written as the
            // generation time, the InstanceId, the message and a separator line.
            using (StreamWriter fs = new StreamWriter(new FileStream(fullFileName, FileMode.Create))) {
                foreach (EventLogEntry entry in log.Entries) {
                    if (entry.EntryType == EventLogEntryType.Error) {
                        // Filters on TimeWritten but prints TimeGenerated.
                        if (entry.TimeWritten >= DateTime.Now.AddDays(-10)) //we want only last
                        {
                            fs.WriteLine(entry.TimeGenerated);
                            fs.WriteLine("InstanceID:" + entry.InstanceId);
                            fs.WriteLine("Message:");
                            fs.WriteLine(entry.Message);
                            fs.WriteLine("-----------------------");
                        }
                    }
                }
            }

            // On success, returns the same path the caller passed in.
            return fullFileName;
        }

        public List<string> GetErrorsList() {
            var result = new List<string>();

            try {
                result = getErrorsList();
            }
            catch (Exception ex) {
                try {
                    EventLog.WriteEntry("CaltaVo Integration", ex.ToString(), EventLogEntryType.Error);
                }
                catch { }

                LocalContent.GetLogger().LogIt(ex, NLog.LogLevel.Error);
            }

            return result;
        }

        /// <summary>
        /// Exceptions propagate from here, unlike GetErrorsList.
        /// </summary>
        public List<string> getErrorsList() {
            string machinename = Environment.MachineName;

            var log = new EventLog("Application");
            var result = new List<string>();

            foreach (EventLogEntry entry in log.Entries) {
                if (entry.EntryType == EventLogEntryType.Error) {
                    result.Add(entry.Message);
                }
            }

            return result;
        }

        /// <summary>
        /// Uses the same filter as getErrorsList: every Error entry's message, from any source.
        /// </summary>
        public List<string> getOfficeErrorsList() {
            string machinename = Environment.MachineName;

            var log = new EventLog("Application");
            var result = new List<string>();

            foreach (EventLogEntry entry in log.Entries) {
                if (entry.EntryType == EventLogEntryType.Error) {
                    result.Add(entry.Message);
                }
            }

            return result;
        }
    }
}
