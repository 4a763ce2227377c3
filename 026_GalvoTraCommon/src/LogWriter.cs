using System;
using System.IO;

namespace GalvoTra.Common
{
    /// <summary>
    /// The program's log: one text file under Constants.Log4OMLogFolder, started by InitLogger.
    /// Every line written is also handed to LogWriterEventRaiser for the debug log window.
    /// </summary>
    public static class LogWriter
    {
        /// <summary>
        /// Levels from the most severe to the most verbose: a message is written when its level
        /// is not above CurrentLogLevel.
        /// </summary>
        public enum Log4OmLogLevel
        {
            Fatal,
            Error,
            Warn,
            Info,
            Debug,
            Trace,
            Verbose
        }

        private const string LogFileName = "GalvoTraLog.txt";
        private static readonly object writeLock = new object();
        private static string logPath = string.Empty;

        public static Log4OmLogLevel CurrentLogLevel { get; private set; } = Log4OmLogLevel.Debug;

        /// <summary>
        /// Creates the log folder, keeps the previous run's log as *.bak.txt and starts a new
        /// file. Returns the file name, relative to Constants.Log4OMLogFolder.
        /// </summary>
        public static string InitLogger()
        {
            lock (writeLock)
            {
                Directory.CreateDirectory(Constants.Log4OMLogFolder);
                string path = Constants.Log4OMLogFolder + LogFileName;
                string backup = path.Replace(".txt", ".bak.txt");
                if (File.Exists(path))
                {
                    File.Copy(path, backup, true);
                    File.Delete(path);
                }
                logPath = path;
            }
            Write("Log started", Log4OmLogLevel.Info);
            return LogFileName;
        }

        public static void Write(string message)
        {
            Write(message, Log4OmLogLevel.Info);
        }

        public static void Write(Exception ex)
        {
            Write(ex.ToString(), Log4OmLogLevel.Error);
        }

        public static void Write(Exception ex, Log4OmLogLevel level)
        {
            Write(ex.ToString(), level);
        }

        public static void Write(string message, Exception ex)
        {
            Write(message + " " + ex, Log4OmLogLevel.Error);
        }

        public static void Write(string message, Exception ex, Log4OmLogLevel level)
        {
            Write(message + " " + ex, level);
        }

        public static void Write(string message, Log4OmLogLevel level, Exception ex)
        {
            Write(message + " " + ex, level);
        }

        public static void Write(string message, Log4OmLogLevel level)
        {
            if (level > CurrentLogLevel)
                return;
            lock (writeLock)
            {
                if (!string.IsNullOrEmpty(logPath))
                {
                    try
                    {
                        File.AppendAllText(logPath, DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss") + " " + level.ToString().ToUpper().PadRight(8) + message + Environment.NewLine);
                    }
                    catch (IOException)
                    {
                        // a locked log file loses the line; logging never stops the caller
                    }
                }
            }
            LogWriterEventRaiser.Raise(message, level);
        }
    }

    /// <summary>
    /// Hands every logged line to the debug log window.
    /// </summary>
    public static class LogWriterEventRaiser
    {
        public delegate void DebugLogUpdatedHandler(string message, LogWriter.Log4OmLogLevel level);

        public static event DebugLogUpdatedHandler DebugLogUpdatedEvent;

        internal static void Raise(string message, LogWriter.Log4OmLogLevel level)
        {
            DebugLogUpdatedEvent?.Invoke(message, level);
        }
    }
}
