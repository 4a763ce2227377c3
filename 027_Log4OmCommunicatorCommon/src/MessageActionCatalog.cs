namespace Log4OmCommunicator.Common
{
    /// <summary>
    /// Actions of the messages that the notifier sends to the logbook server.
    /// </summary>
    public static class MessageActionCatalog
    {
        /// <summary>
        /// The server's action that imports the ADIF of a QSO into the log.
        /// </summary>
        public const string AddQso = "ADD_ADIF";
        public const string RandomMessage = "RANDOM_MESSAGE";
        public const string DisplayBandScopeData = "DISPLAY_BAND_SCOPE_DATA";
    }
}
