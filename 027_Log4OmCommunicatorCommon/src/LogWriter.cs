using System;
using System.IO;

namespace Log4OmCommunicator.Common
{
    /// <summary>
    /// Writes the notifier's log: one line per entry into the file that InitLogger opens in the
    /// log folder, and to the subscribers of DebugLogUpdatedEvent. Writing never throws, because
    /// callers log from inside their catch blocks.
    /// </summary>
    public static class LogWriter
    {
        public enum Log4OmLogLevel
        {
            Trace,
            Debug,
            Info,
            Warning,
            Error,
            Fatal
        }

        /// <summary>
        /// Section of the status file that holds the TCP client's state.
        /// </summary>
        public static string statusGroup = "Status";

        public delegate void DebugLogUpdatedHandler(string logLine);
        public static event DebugLogUpdatedHandler DebugLogUpdatedEvent;

        private static readonly object logLock = new object();
        private static string logFilePath = string.Empty;

        /// <summary>
        /// Creates the log folder and starts a log file for today. Returns the file name, which
        /// callers join to Constants.Log4OMCommunicatorLogFolder.
        /// </summary>
        public static string InitLogger()
        {
            var fileName = Constants.Program + "_" + DateTime.UtcNow.ToString("yyyyMMdd") + ".log";
            try
            {
                Directory.CreateDirectory(Constants.Log4OMCommunicatorLogFolder);
                lock (logLock)
                {
                    logFilePath = Constants.Log4OMCommunicatorLogFolder + fileName;
                }
            }
            catch
            {
                // No file: entries still reach DebugLogUpdatedEvent.
            }
            return fileName;
        }

        public static void Write(Exception ex)
        {
            Write(string.Empty, Log4OmLogLevel.Error, ex);
        }

        public static void Write(string message, Exception ex)
        {
            Write(message, Log4OmLogLevel.Error, ex);
        }

        public static void Write(string message, Log4OmLogLevel level)
        {
            Write(message, level, null);
        }

        public static void Write(string message, Log4OmLogLevel level, Exception ex)
        {
            try
            {
                var line = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + level + "] " + message;
                if (ex != null)
                {
                    line += " " + ex;
                }
                lock (logLock)
                {
                    if (logFilePath.Length > 0)
                    {
                        File.AppendAllText(logFilePath, line + Environment.NewLine);
                    }
                }
                DebugLogUpdatedEvent?.Invoke(line);
            }
            catch
            {
                // ignored
            }
        }
    }
}
