using Log4OmCommunicator.Storage;

namespace Log4OmCommunicator.BL
{
    /// <summary>
    /// The three UDP listeners, each on its configured port with the message type that the form
    /// routes: QAR-Test contact XML, N1MM XML and plain ADIF text.
    /// </summary>
    public static class UDPManagement
    {
        // The names that the notifier's window compares with (hidden strings).
        public static readonly string QarTestServiceName = StringTable.Get(-498979456);
        public static readonly string N1MMServiceName = StringTable.Get(-498979419);
        public static readonly string AdifServiceName = StringTable.Get(-498979496);

        public static void QarTestListenerService()
        {
            UDPListener.UDPService(StorageFile.TheProgramConfig.UdpQarIncomingPort, QarTestServiceName, "CqData");
        }

        public static void N1MMListenerService()
        {
            UDPListener.UDPService(StorageFile.TheProgramConfig.UdpN1MMIncomingPort, N1MMServiceName, "IncomingXml");
        }

        public static void AdifListenerService()
        {
            UDPListener.UDPService(StorageFile.TheProgramConfig.UdpAdifIncomingPort, AdifServiceName, "AdifString");
        }
    }
}
