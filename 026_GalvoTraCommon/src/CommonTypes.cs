namespace GalvoTra.Common
{
    /// <summary>
    /// State of the DX cluster telnet connection.
    /// </summary>
    public enum ConnState
    {
        Disconnected,
        Connecting,
        Connected,
        Disconnecting,
        ForceDisconnected,
        Closed,
        Error
    }

    /// <summary>
    /// Which VFO's offset changed.
    /// </summary>
    public enum enmOffset
    {
        VFOA,
        VFOB
    }

    /// <summary>
    /// Telnet negotiation commands (RFC 854).
    /// </summary>
    public enum Verbs
    {
        Will = 251,
        Wont = 252,
        Do = 253,
        Dont = 254,
        Iac = 255
    }

    /// <summary>
    /// Telnet options (RFC 858).
    /// </summary>
    public enum Options
    {
        SuppressGoAhead = 3
    }

    /// <summary>
    /// Texts of the DX cluster dialogue.
    /// </summary>
    public static class LogStrings
    {
        public const string ClusterCtrlG = "\a";
        public const string ClusterCtrlM = "\r";
        public const string ClusterSep = "\n";
        public const string ClusterSpace = " ";
        public const string ClusterDash = ":";
        public const string ClusterCmdDx = "DX ";
        public const string ClusterCmdSleep = "SLEEP";
        public const string ClusterLoginWait = "login:";
        public const string DebugBye = "bye";
    }

    /// <summary>
    /// Column names of the QSO table.
    /// </summary>
    public static class ConstantsDb
    {
        public const string Call = "CALLSIGN";
        public const string StationCallsign = "STATION_CALLSIGN";
        public const string QsoDate = "QSO_DATE";
        public const string TimeOn = "TIME_ON";
        public const string Band = "BAND";
        public const string Mode = "MODE";
    }

    /// <summary>
    /// Formats of the spot time: a sortable number yyMMddHHmmss and the shown time.
    /// </summary>
    public static class DXLogMessageEnum
    {
        public const string DATE_FORMAT = "yyMMddHHmmss";
        public const string TIME_FORMAT = "HHmm";
    }

    /// <summary>
    /// Separators of the printed configuration.
    /// </summary>
    public static class MultipleStrings
    {
        public const string DotBarSlashed = " / ";
        public const string DotSpaced = ": ";
        public const string SpaceQuestionMark = " ?";
    }
}
