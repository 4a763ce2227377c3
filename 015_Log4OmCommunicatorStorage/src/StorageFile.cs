/*
 * Holds process-wide shared state in static fields: program configuration, email and push queues,
 * rig and QSO values, file paths, and running flags for each poller. It also exposes static events
 * that let other parts of the program react to changes. Every poller flag raises
 * PollerStatusUpdatedEvent whenever it is set. The rig, QSO and shutdown events fire only when
 * their matching method is called. All state lives for the life of the process and is shared by
 * every caller.
 */
using Log4OmCommunicator.BE;
using GalvoTra.BE;
using System;
using System.Collections.Generic;

namespace Log4OmCommunicator.Storage
{
    public static class StorageFile
    {
        public static ProgramConfig TheProgramConfig = new ProgramConfig();

        /// <summary>
        /// Both timestamps start at DateTime.MinValue, so any real save time compares as later.
        /// </summary>
        public static DateTime ImportedAdifLastSave = DateTime.MinValue;
        public static DateTime ImportedFlDigiLastSave = DateTime.MinValue;

        public static string Log4OMWCFUrl = string.Empty;

        public static bool IsPortable = false;

        public static EmailQueueList EmailList = new EmailQueueList();

        public static PushQueueList PushList = new PushQueueList();

        public static bool CommunicatorRunning = false;

        public static bool DebugMode = false;

        public delegate void ShutdownHandler();
        public static event ShutdownHandler ShutdownEvent;
        public delegate void ShutdownApplicationHandler();
        public static event ShutdownApplicationHandler ShutdownApplicationEvent;

        public delegate void RigInformationUpdatedHandler();
        public static event RigInformationUpdatedHandler RigInformationUpdatedEvent;
        public delegate void QsoInformationUpdatedHandler();
        public static event QsoInformationUpdatedHandler QsoInformationUpdatedEvent;

        public static Bands TheBands = new Bands();

        public static Dictionary<string, string> QarTestBands = new Dictionary<string, string>();

        public delegate void PollersStatusHandler();
        public static event PollersStatusHandler PollerStatusUpdatedEvent;

        private static bool wcfRunning = false;
        /// <summary>
        /// The setter stores the value before invoking PollerStatusUpdatedEvent, so handlers that
        /// read WcfRunning see the new value. It fires even when the value is unchanged: setting
        /// true twice raises the event twice. The other running flags below follow the same
        /// pattern.
        /// </summary>
        public static bool WcfRunning { get { return wcfRunning; } set { wcfRunning = value; PollerStatusUpdatedEvent?.Invoke(); } }
        private static bool tcpRunning = false;
        public static bool TcpRunning { get { return tcpRunning; } set { tcpRunning = value; PollerStatusUpdatedEvent?.Invoke(); } }
        private static bool udpRunning = false;
        public static bool UdpRunning { get { return udpRunning; } set { udpRunning = value; PollerStatusUpdatedEvent?.Invoke(); } }
        private static bool n1MMRunning = false;
        public static bool N1MMRunning { get { return n1MMRunning; } set { n1MMRunning = value; PollerStatusUpdatedEvent?.Invoke(); } }

        private static bool flDigi2Log4OMRunning = false;
        public static bool FlDigi2Log4OMRunning { get { return flDigi2Log4OMRunning; } set { flDigi2Log4OMRunning = value; PollerStatusUpdatedEvent?.Invoke(); } }
        private static bool log4OM2FlDigiRunning = false;
        public static bool Log4OM2FlDigiRunning { get { return log4OM2FlDigiRunning; } set { log4OM2FlDigiRunning = value; PollerStatusUpdatedEvent?.Invoke(); } }

        private static bool qarTestRunning = false;
        public static bool QarTestRunning { get { return qarTestRunning; } set { qarTestRunning = value; PollerStatusUpdatedEvent?.Invoke(); } }

        public static string LogFileName = string.Empty;
        public static IniParser.Model.IniData StatusInfo = new IniParser.Model.IniData();
        public static string StatusPath = string.Empty;

        public static decimal Frequency = 0;
        public static string Band = string.Empty;
        public static string Mode = string.Empty;
        public static string ModeForLog = string.Empty;

        public static bool FldigiTx = false;

        private static bool catConnected = false;
        /// <summary>
        /// Unlike the poller flags, setting CatConnected or SelectedCallsign raises no event.
        /// </summary>
        public static bool CatConnected { get { return catConnected; } set { catConnected = value; } }

        private static string selectedCallsign = string.Empty;
        public static string SelectedCallsign { get { return selectedCallsign; } set { selectedCallsign = value; } }

        /// <summary>
        /// Setting Frequency, Band, Mode or ModeForLog raises nothing by itself. Handlers see the
        /// current values only if those fields are assigned before this call. The null-conditional
        /// invoke makes the call a no-op when there are no subscribers.
        /// </summary>
        public static void RigInformationUpdated()
        {
            RigInformationUpdatedEvent?.Invoke();
        }

        public static void QsoInformationUpdated()
        {
            QsoInformationUpdatedEvent?.Invoke();
        }

        /// <summary>
        /// Handlers run synchronously on the calling thread, in subscription order, before this
        /// method returns.
        /// </summary>
        public static void CallShutdownEvent()
        {
            ShutdownEvent?.Invoke();
        }

        /// <summary>
        /// This event is separate from ShutdownEvent, so subscribers to one are not notified by the
        /// other.
        /// </summary>
        public static void CallShutdownApplicationEvent()
        {
            ShutdownApplicationEvent?.Invoke();
        }
    }
}
