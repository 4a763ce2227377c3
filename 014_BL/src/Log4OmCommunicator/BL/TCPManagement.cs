/*
 * Runs a TCP listener on all interfaces that accepts clients on a pool task, reads each connection
 * to its end as UTF-8 and raises TcpIncomingAddMessageEvent with the whole text. It also keeps one
 * UDP client connected to a loopback port and sends PstRotator commands through it, each as
 * <PST><COMMAND>value</COMMAND></PST>. Each Start method first calls its Stop method, so starting
 * again replaces the running listener or client. The two static fields are the shared state, and
 * the code that sends or accepts works on a local copy of the reference rather than on the field.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Log4OmCommunicator.Common;
using Log4OmCommunicator.Storage;

namespace Log4OmCommunicator.BL
{
    /// <summary>
    /// The TCP add-message listener (other programs connect, send an ADIF text and close) and the
    /// UDP link to PstRotator, which takes its commands as small XML datagrams.
    /// </summary>
    public static class TCPManagement
    {
        public delegate void TcpIncomingAddMessageHandler(string adifString);
        /// <summary>
        /// Raised on a pool thread, once per connection, and several connections can raise it at
        /// the same time; handlers that touch controls must marshal to the UI thread.
        /// </summary>
        public static event TcpIncomingAddMessageHandler TcpIncomingAddMessageEvent;

        private static TcpListener listener;
        private static UdpClient pstRotatorClient;

        #region Add-message listener

        public static void StartListenerService()
        {
            StopListenerService();
            var port = StorageFile.TheProgramConfig.TcpIncomingPort;
            listener = new TcpListener(IPAddress.Any, port);
            listener.Start();
            // The loop gets this instance instead of reading the field, so after a stop sets the
            // field to null or a restart replaces it, the old loop keeps waiting on its own
            // listener and ends when that one is stopped.
            var current = listener;
            Task.Run(() => AcceptClients(current));
            LogWriter.Write("TCP listener service started on port " + port, LogWriter.Log4OmLogLevel.Info);
        }

        public static void StopListenerService()
        {
            if (listener != null)
            {
                listener.Stop();
                listener = null;
                LogWriter.Write("TCP listener service stopped", LogWriter.Log4OmLogLevel.Info);
            }
        }

        private static void AcceptClients(TcpListener server)
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    // Blocks until a client connects; each client then gets its own task, so a
                    // slow sender does not hold up the next accept.
                    client = server.AcceptTcpClient();
                }
                catch (Exception)
                {
                    // Stop() ends the wait with an exception.
                    return;
                }
                Task.Run(() => ReadClient(client));
            }
        }

        private static void ReadClient(TcpClient client)
        {
            try
            {
                using (client)
                using (var reader = new StreamReader(client.GetStream(), Encoding.UTF8))
                {
                    // ReadToEnd returns only when the client closes its side, which marks the end
                    // of one message; a client that never closes keeps this task waiting.
                    var message = reader.ReadToEnd();
                    LogWriter.Write("TCP listener received: " + message, LogWriter.Log4OmLogLevel.Debug);
                    TcpIncomingAddMessageEvent?.Invoke(message);
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write("TCP listener", ex);
            }
        }

        #endregion

        #region PstRotator

        public static void StartPstRotatorService()
        {
            StopPstRotatorService();
            pstRotatorClient = new UdpClient();
            // Connect only fixes the remote endpoint used by Send(byte[], int); no packet goes out
            // here, so it succeeds even when nothing listens on the port.
            pstRotatorClient.Connect(IPAddress.Loopback, StorageFile.TheProgramConfig.PstConfiguration.PortPstRotator);
            LogWriter.Write("PstRotator service started on port " + StorageFile.TheProgramConfig.PstConfiguration.PortPstRotator, LogWriter.Log4OmLogLevel.Info);
        }

        public static void StopPstRotatorService()
        {
            if (pstRotatorClient != null)
            {
                pstRotatorClient.Close();
                pstRotatorClient = null;
                LogWriter.Write("PstRotator service stopped", LogWriter.Log4OmLogLevel.Info);
            }
        }

        /// <summary>
        /// Sends the frequency when the rotator link runs and its frequency option is on.
        /// </summary>
        public static void SendFrequency(decimal frequency)
        {
            if (StorageFile.TheProgramConfig.PstConfiguration.PstRotatorFrequency)
            {
                // Invariant culture keeps the dot as decimal separator, e.g. 14074.5m is sent as
                // 14074.5.
                SendPstCommand("QRG", frequency.ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Points the antenna at a station: azimuth, call and frequency, each as its option allows.
        /// </summary>
        public static void SendRotatorMessage(int azimuth, string callsign, decimal frequency)
        {
            if (StorageFile.TheProgramConfig.PstConfiguration.PstRotatorAzimuth)
            {
                SendPstCommand("AZIMUTH", azimuth.ToString(CultureInfo.InvariantCulture));
            }
            if (StorageFile.TheProgramConfig.PstConfiguration.PstRotatorCallsign && !string.IsNullOrEmpty(callsign))
            {
                SendPstCommand("CALL", callsign);
            }
            SendFrequency(frequency);
        }

        public static void StopRotator()
        {
            // STOP and PARK check no option and are sent whenever the UDP client exists.
            SendPstCommand("STOP", "1");
        }

        public static void ParkAntenna()
        {
            SendPstCommand("PARK", "1");
        }

        private static void SendPstCommand(string command, string value)
        {
            var client = pstRotatorClient;
            if (client == null)
            {
                return;
            }
            try
            {
                // SecurityElement.Escape replaces XML special characters in the value, e.g. an
                // ampersand becomes &amp;, while the command name goes in unescaped;
                // Encoding.ASCII turns any non-ASCII character into a question mark.
                var datagram = Encoding.ASCII.GetBytes("<PST><" + command + ">" + System.Security.SecurityElement.Escape(value) + "</" + command + "></PST>");
                client.Send(datagram, datagram.Length);
                LogWriter.Write("PstRotator: " + command + " " + value, LogWriter.Log4OmLogLevel.Debug);
            }
            catch (Exception ex)
            {
                // A send error is only logged; the client stays open for later commands.
                LogWriter.Write("PstRotator " + command, ex);
            }
        }

        #endregion
    }
}
