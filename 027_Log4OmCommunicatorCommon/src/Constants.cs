using System;
using System.IO;
using System.Threading;

namespace Log4OmCommunicator.Common
{
    /// <summary>
    /// Folders and shared values of the notifier program. Every folder ends with a separator,
    /// because callers build paths by plain concatenation onto them.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Name under which the notifier registers with Growl and names its notification type.
        /// </summary>
        public const string Program = "Log4OmCommunicator";

        /// <summary>
        /// Folder of the running program, with a trailing separator.
        /// </summary>
        public static readonly string Log4OMCommunicatorApplicationPath = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// Data folder; the form replaces it with a custom or portable folder at load.
        /// </summary>
        public static string Log4OMCommunicatorFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Program) + Path.DirectorySeparatorChar;

        public static string Log4OMCommunicatorLogFolder = Log4OMCommunicatorFolder + "Log" + Path.DirectorySeparatorChar;

        /// <summary>
        /// Cancelled when the communicator stops; a stop before the first start finds a source here.
        /// </summary>
        public static CancellationTokenSource ShutdownTokenSource = new CancellationTokenSource();
    }
}
