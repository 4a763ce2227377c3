using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Log4OmCommunicator.Common;

namespace Log4OmCommunicator.BL
{
    /// <summary>
    /// One UDP listener loop: every datagram is passed on as text with the listener's message type
    /// and name, until the communicator's shutdown token is cancelled.
    /// </summary>
    public static class UDPListener
    {
        public delegate void UDPIncomingAddMessageHandler(string message, string messageType, string source);
        public static event UDPIncomingAddMessageHandler UDPIncomingAddMessageEvent;

        public delegate void UDPServiceStatusHandler(string serviceName, bool running);
        public static event UDPServiceStatusHandler UDPServiceStatusEvent;

        /// <summary>
        /// Blocks while the listener runs; callers start it on a pool thread.
        /// </summary>
        public static void UDPService(int port, string serviceName, string messageType)
        {
            var token = Constants.ShutdownTokenSource.Token;
            try
            {
                using (var client = new UdpClient(port))
                using (token.Register(() => client.Close()))
                {
                    UDPServiceStatusEvent?.Invoke(serviceName, true);
                    LogWriter.Write(serviceName + " UDP service listening on port " + port, LogWriter.Log4OmLogLevel.Info);
                    var remote = new IPEndPoint(IPAddress.Any, 0);
                    while (!token.IsCancellationRequested)
                    {
                        var message = Encoding.UTF8.GetString(client.Receive(ref remote));
                        LogWriter.Write(serviceName + " UDP received: " + message, LogWriter.Log4OmLogLevel.Debug);
                        UDPIncomingAddMessageEvent?.Invoke(message, messageType, serviceName);
                    }
                }
            }
            catch (Exception ex)
            {
                // Closing the socket on shutdown ends Receive with an exception.
                if (!token.IsCancellationRequested)
                {
                    LogWriter.Write(serviceName + " UDP service", ex);
                }
            }
            finally
            {
                UDPServiceStatusEvent?.Invoke(serviceName, false);
                LogWriter.Write(serviceName + " UDP service stopped", LogWriter.Log4OmLogLevel.Info);
            }
        }
    }
}
