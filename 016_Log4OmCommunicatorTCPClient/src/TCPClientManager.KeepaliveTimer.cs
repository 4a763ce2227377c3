namespace Log4OmCommunicator.TCPClient
{
    public static partial class TCPClientManager
    {
        /// <summary>
        /// Ticks StopwatchTick, which sends the server a keepalive while connected, so a link that
        /// died without closing is found by the failing write.
        /// </summary>
        private static readonly System.Timers.Timer stopwatch = new System.Timers.Timer(5000);

        static TCPClientManager()
        {
            stopwatch.Elapsed += StopwatchTick;
            stopwatch.Start();
        }
    }
}
