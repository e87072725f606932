/*
 * Buffers log entries in memory and appends them to a file in batches. GetLogger hands out one
 * shared Logger, while the file name, batch size, on/off switch and level sit in static fields
 * that Configure and SetLevel fill. Each level method checks the level and switch, records the
 * calling class and method, and adds a LogEntry under a shared lock. Once the buffer reaches the
 * retention number, it calls DumpLogEntries, which appends the buffer to the file and empties it.
 * ExportLog copies the written file to a folder the user picks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Reflection;
using System.IO;
using System.Windows.Forms;

namespace CimToolsUtilities.Log
{
    public class Logger
    {

        /// <summary>
        /// Levels compare by their numbers, DEBUG 0 up to FATAL 5. A message passes when the set
        /// level is at or below its own, so a WARN setting (3) keeps WARN, ERROR and FATAL. NONE is
        /// -1, which is below every level.
        /// </summary>
        public enum Level { DEBUG, TRACE, INFO, WARN, ERROR, FATAL, NONE=-1 };

        private List<LogEntry> logEntries = new List<LogEntry>();
        static private Logger instance = null;
        static private string _fileName = string.Empty;
        /// <summary>
        /// Gates both the buffering in the level methods and the file write in DumpLogEntries.
        /// </summary>
        static private bool _switchOn { get; set; } = false;
        /// <summary>
        /// The buffer is written once its count reaches this value. With 5, the fifth entry
        /// triggers the write; with 0 or 1, every entry is written as soon as it is added.
        /// </summary>
        static private int _retentionNumber = 0;
        static private Level _level = Level.DEBUG;
        /// <summary>
        /// Static, so all level methods and all Logger objects serialize on the same lock.
        /// </summary>
        static readonly object lockObj = new object();

        /// <summary>
        /// Stores into static fields, so the values apply to every Logger. A null file name stays
        /// null through the null-conditional Trim, and DumpLogEntries then writes nothing.
        /// </summary>
        public void Configure (string fileName, int retentionNumber, bool switchOn)
        {
            // Remove leading and trailing whitespaces from the file name.
            _fileName = fileName?.Trim();
            _retentionNumber = retentionNumber;
            _switchOn = switchOn;
        }

        /// <summary>
        /// Log messages are accumulated in memory
        /// and written to the log file once the retention number is reached.
        /// Export the current log file on demand.
        /// </summary>
        public static void ExportLog()
        {
            // Reads the whole configured log file and writes it as ValidationLog.txt into the
            // chosen folder, overwriting any file of that name. Any read or write exception
            // produces the same message box.
            string folder = null;
            var dialog = new FolderBrowserDialog();

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                folder = dialog.SelectedPath;

                if (folder != null && folder.Length > 0)
                {
                    // Adds a trailing separator so the file name can be appended by plain
                    // concatenation.
                    if (!folder.EndsWith("\\"))
                    {
                        folder += "\\";
                    }
                    
                    try
                    {
                        var logData = File.ReadAllText(_fileName);
                        File.WriteAllText(folder + "ValidationLog.txt", logData);
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("There is no log file to export.");
                    }
                }
            }
            dialog.Dispose();
        }

        /// <summary>
        /// Creates the shared instance on first call and returns that same object afterwards.
        /// </summary>
        public static Logger GetLogger()
        {
            if (instance == null)
            {
                instance = new Logger();
            }
            return instance;
        }

        public void SetLevel(Level level)
        {
            _level = level;
        }
        
        public Level GetLevel()
        {
            return _level;
        }

        //flush logger to output
        public void DumpLogEntries()
        {
            // The buffer is cleared at the end even when nothing was written because the switch is
            // off or the name is null.
            if (_switchOn && _fileName != null)
            {
               // Append mode creates the file if it is missing. FileShare.None keeps other opens
               // out while the batch is written.
               using (Stream outStream = new FileStream(_fileName, FileMode.Append, FileAccess.Write, FileShare.None))
                {
                for (int i = 0; i < logEntries.Count; i++)
                    {
                        // The BOM flag affects only GetPreamble, so GetBytes writes the entry text
                        // without a byte order mark.
                        Byte[] line = new System.Text.UTF8Encoding(true).GetBytes(logEntries[i].ToString());

                        outStream.Write(line, 0, line.Length);
                        outStream.Flush();
                    }
                    outStream.Close();
                }
            }
            Clear();
        }

        public void Info(string message)
        {
            // For example, with the level set to WARN (3), INFO (2) fails this test and the call
            // does nothing.
            if (_level <= Level.INFO && _switchOn)
            {                
                // The lock is held through a possible file write, so concurrent log calls wait for
                // it.
                lock (lockObj)
                {
                    var stackTrace = new StackTrace();
                    // Frame 1 is the method that called Info. When the call arrives through Log,
                    // that frame is Logger.Log itself.
                    var method = stackTrace.GetFrame(1).GetMethod();
                    var className = method.ReflectedType.Name;
                    var methodName = className + "." + method.Name;

                    // DateTime.UtcNow converts to a DateTimeOffset with a zero offset.
                    logEntries.Add(new LogEntry(Level.INFO, DateTime.UtcNow, methodName + ": " + message));
                    if (logEntries.Count >= _retentionNumber)
                    {
                        DumpLogEntries();
                    }
                }
            } 
        }

        public void Warn(string message)
        {
            // Same steps as Info, at level WARN (3).
            if (_level <= Level.WARN && _switchOn)
            {
                lock (lockObj)
                {
                    var stackTrace = new StackTrace();
                    var method = stackTrace.GetFrame(1).GetMethod();
                    var className = method.ReflectedType.Name;
                    var methodName = className + "." + method.Name;

                    logEntries.Add(new LogEntry(Level.WARN, DateTime.UtcNow, methodName + ": " + message));

                    if (logEntries.Count >= _retentionNumber)
                    {
                        DumpLogEntries();
                    }
                }
            }
        }

        public void Debug(string message)
        {
            // Same steps as Info, at level DEBUG (0), the lowest named level.
            if (_level <= Level.DEBUG && _switchOn)
            {
                lock (lockObj)
                {
                    var stackTrace = new StackTrace();
                    var method = stackTrace.GetFrame(1).GetMethod();
                    var className = method.ReflectedType.Name;
                    var methodName = className + "." + method.Name;

                    logEntries.Add(new LogEntry(Level.DEBUG, DateTime.UtcNow, methodName + ": " + message));

                    if (logEntries.Count >= _retentionNumber)
                    {
                        DumpLogEntries();
                    }
                }
            }
        }

        public void Error(string message)
        {
            // Same steps as Info, at level ERROR (4).
            if (_level <= Level.ERROR && _switchOn)
            {
                lock (lockObj)
                {
                    var stackTrace = new StackTrace();
                    var method = stackTrace.GetFrame(1).GetMethod();
                    var className = method.ReflectedType.Name;
                    var methodName = className + "." + method.Name;

                    logEntries.Add(new LogEntry(Level.ERROR, DateTime.UtcNow, methodName + ": " + message));

                    if (logEntries.Count >= _retentionNumber)
                    {
                        DumpLogEntries();
                    }
                }
            }
        }

        public void Fatal(string message)
        {
            // Same steps as Info, at level FATAL (5).
            if (_level <= Level.FATAL && _switchOn)
            {
                lock (lockObj)
                {
                    var stackTrace = new StackTrace();
                    var method = stackTrace.GetFrame(1).GetMethod();
                    var className = method.ReflectedType.Name;
                    var methodName = className + "." + method.Name;

                    logEntries.Add(new LogEntry(Level.FATAL, DateTime.UtcNow, methodName + ": " + message));


                    if (logEntries.Count >= _retentionNumber)
                    {
                        DumpLogEntries();
                    }
                }
            }
        }

        public void Trace(string message)
        {
            // Same steps as Info, at level TRACE (1).
            if (_level <= Level.TRACE && _switchOn)
            {
                lock (lockObj)
                {
                    var stackTrace = new StackTrace();
                    var method = stackTrace.GetFrame(1).GetMethod();
                    var className = method.ReflectedType.Name;
                    var methodName = className + "." + method.Name;

                    logEntries.Add(new LogEntry(Level.TRACE, DateTime.UtcNow, methodName + ": " + message));

                    if (logEntries.Count >= _retentionNumber)
                    {
                        DumpLogEntries();
                    }
                }
            }
        }
       
        /// <summary>
        /// Dispatches to the matching level method. NONE or any other value logs nothing.
        /// </summary>
        public void Log(Level level, string message)
        {
            switch (level)
            {
                case Level.DEBUG:
                    this.Debug(message);
                    break;
                case Level.TRACE:
                    this.Trace(message);
                    break;
                case Level.INFO:
                    this.Info(message);
                    break;
                case Level.WARN:
                    this.Warn(message);
                    break;
                case Level.ERROR:
                    this.Error(message);
                    break;
                case Level.FATAL:
                    this.Fatal(message);
                    break;
                default:
                    break; // NOOP
            }
        }

        /// <summary>
        /// Covers only entries still buffered, not those already dumped to the file. Since each
        /// entry already ends in a newline, the extra one leaves a blank line between entries.
        /// </summary>
        public string Report()
        {
            StringBuilder sb = new StringBuilder();
            foreach (LogEntry entry in logEntries)
            {
                sb.Append(entry.ToString()).Append("\n");
            }
            return sb.ToString();
        }

        public void Clear()
        {
            logEntries.Clear();
        }

    }
}
