/*
 * Holds one log record (level, time and message text) and renders it as a single output line. The
 * constructor appends a newline to the message, so each rendered entry already ends its own line
 * when Logger writes it to the file.
 */
using System;

namespace CimToolsUtilities.Log
{
    public class LogEntry
    {
        private Logger.Level level;
        private DateTimeOffset timestamp;
        private string message;

        public LogEntry (Logger.Level level, DateTimeOffset timestamp, string message) {
            this.level = level;
            this.timestamp = timestamp;
            // The newline is added only here; assigning Message later stores the text exactly as
            // given, without it.
            this.message = message + "\n";
        }

        public Logger.Level Level
        {
            get { return this.level; }
            set { this.level = value;  }
        }
        public DateTimeOffset Timestamp
        {
            get { return this.timestamp; }
            set { this.timestamp = value; }
        }
        public string Message
        {
            get { return this.message; }
            set { this.message = value; }
        }

        public override string ToString()
        {
            // Produces the level name, a space, the timestamp with millisecond precision, a colon
            // and the message, so the line ends with the newline added by the constructor.
            return level.ToString() + " " + timestamp.ToString("yyyy:MM:dd HH:mm:ss.fff") + ": " + message;
        } 
       
    }

}
