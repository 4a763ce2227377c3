/*
 * Keeps one TCP client connection to the Log4OmServer in static state by pairing a Nito.Async
 * ClientTcpSocket with a SocketPacketProtocol that frames whole packets. Connect creates both
 * objects, hooks the connect, write, shutdown and packet callbacks, and starts an asynchronous
 * connect, and ConnectCompleted then starts packet reading. Incoming packets are turned back into
 * a StringMessage whose text is parsed as an XML TCPMessage and passed to
 * TCPEventManager.DecodeMessage, while SendMessage runs the same two layers in reverse. Most paths
 * end in UpdateStatus, which raises TcpClientStatusEvent and, for Closed or Connected, writes the
 * status file. Error paths call ResetSocket, which tears the connection down.
 */
using System;
using System.IO;
using System.Net;
using System.Xml.Serialization;
using Log4OmCommunicator.BE;
using Log4OmCommunicator.Common;
using Log4OmCommunicator.Storage;
using GalvoTra.Shared;
using Messages;
using Nito.Async.Sockets;

namespace Log4OmCommunicator.TCPClient
{
    public static partial class TCPClientManager
    {
        /// <summary>
        /// The single live socket. It is null before Connect and after ResetSocket or ForceClose,
        /// so any method that dereferences it relies on Connect having run first.
        /// </summary>
        private static ClientTcpSocket            clientSocket;
        /// <summary>
        /// Packet framer bound to clientSocket. It is created together with the socket in Connect
        /// and cleared together with it in ResetSocket.
        /// </summary>
        private static SocketPacketProtocol       socketPacketProtocol;
        /// <summary>
        /// Drives both UpdateStatus and the keepalive check. Connect sets Connecting, only a
        /// successful ConnectCompleted sets Connected, Disconnect sets Disconnecting, and
        /// ResetSocket or ForceClose set Closed.
        /// </summary>
        private static ConnectionState                  _socketState;

        /// <summary>
        /// Receives "Closed", "Connecting", "Disconnecting", or "Connected: " followed by the
        /// remote endpoint.
        /// </summary>
        public delegate void TcpClientStatusHandler (string clientSocketState);
        public static event TcpClientStatusHandler TcpClientStatusEvent;

        /// <summary>
        /// Can be called repeatedly: with no socket it only sets Closed and republishes status.
        /// Even if Close throws, the state still becomes Closed, and the finally block always
        /// clears TcpRunning and publishes the status.
        /// </summary>
        public static void ResetSocket()
        {
            try
            {
                if (clientSocket != null)
                {
                    clientSocket.Close();
                    // Socket and protocol are dropped together, so later null checks on
                    // clientSocket also mean there is no protocol to use.
                    clientSocket          = null;
                    socketPacketProtocol  = null;
                }
                _socketState = ConnectionState.Closed;

            }
            catch
            {
                _socketState = ConnectionState.Closed;
            }
            finally
            {
                StorageFile.TcpRunning = false;
                UpdateStatus();
            }
        }

        /// <summary>
        /// Only Closed and Connected change StatusInfo and persist it to StatusPath, while
        /// Connecting and Disconnecting only raise the event. Any exception, for example a missing
        /// status group key, is logged and swallowed so the finally blocks that call this method
        /// still complete.
        /// </summary>
        private static void UpdateStatus()
        {
            try
            {
                switch (_socketState)
                {
                    case ConnectionState.Closed:
                        TcpClientStatusEvent?.Invoke("Closed");
                        StorageFile.StatusInfo[LogWriter.statusGroup]["Port"]    = string.Empty;
                        StorageFile.StatusInfo[LogWriter.statusGroup]["IP"]      = string.Empty;
                        StorageFile.StatusInfo[LogWriter.statusGroup]["TCPSTATUS"] = "DISCONNECTED";
                        Functions.WriteStatusInfo(StorageFile.StatusInfo, StorageFile.StatusPath);
                        break;

                    case ConnectionState.Connecting:
                        TcpClientStatusEvent?.Invoke("Connecting");
                        break;

                    case ConnectionState.Connected:
                        // Reads clientSocket.RemoteEndPoint, so a null socket in the Connected
                        // state ends in the catch below and is only logged.
                        TcpClientStatusEvent?.Invoke("Connected: " + clientSocket.RemoteEndPoint);
                        StorageFile.StatusInfo[LogWriter.statusGroup]["Port"]    = StorageFile.TheProgramConfig.Log4OmServerTCPPort.ToString();
                        // Publishes the configured address and port, not the values that were
                        // actually passed to Connect.
                        StorageFile.StatusInfo[LogWriter.statusGroup]["IP"]      = StorageFile.TheProgramConfig.Log4OmServerAddress;
                        StorageFile.StatusInfo[LogWriter.statusGroup]["TCPSTATUS"] = "CONNECTED";
                        Functions.WriteStatusInfo(StorageFile.StatusInfo, StorageFile.StatusPath);
                        break;

                    case ConnectionState.Disconnecting:
                        TcpClientStatusEvent?.Invoke("Disconnecting");
                        break;
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// On failure ResetSocket runs first, which closes the socket and sets Closed. The
        /// following Disconnect then finds no socket, so it only logs and republishes Closed.
        /// </summary>
        private static void ClientSocket_ConnectCompleted(System.ComponentModel.AsyncCompletedEventArgs asyncCompletedEventArgs)
        {
            try
            {
                if (asyncCompletedEventArgs.Error != null)
                {
                    ResetSocket();
                    LogWriter.Write("Error while connecting: " + asyncCompletedEventArgs.Error.GetType().Name + ": " + asyncCompletedEventArgs.Error.Message, LogWriter.Log4OmLogLevel.Error);
                    Disconnect();
                    return;
                }

                // The state becomes Connected before Start, so a keepalive tick can write as soon
                // as reading begins. Packets are only read once the connect has succeeded.
                _socketState = ConnectionState.Connected;
                LogWriter.Write("Connection with Log4OmServer on " + clientSocket.RemoteEndPoint, LogWriter.Log4OmLogLevel.Info);
                socketPacketProtocol.Start();
                UpdateStatus();
            }
            catch (Exception ex)
            {
                ResetSocket();
                LogWriter.Write("Error in ClientSocket_ConnectCompleted: " + ex.GetType().Name + ": " + ex.Message, LogWriter.Log4OmLogLevel.Error, ex);
            }
        }

        /// <summary>
        /// A failed write of either kind resets the whole connection. A successful write changes
        /// nothing except republishing the current status.
        /// </summary>
        public static void ClientSocket_WriteCompleted(System.ComponentModel.AsyncCompletedEventArgs e)
        {
            try
            {
                if (e.Error != null)
                {
                    ResetSocket();
                    // A string user state is the context that the send methods pass with their
                    // packet, and any other state is reported as a keepalive failure.
                    if (e.UserState is string)
                        LogWriter.Write("Error while writing: " + e.Error.GetType().Name + ": " + e.Error.Message, LogWriter.Log4OmLogLevel.Error);
                    else
                        LogWriter.Write("Error while keepaliving: " + e.Error.GetType().Name + ": " + e.Error.Message, LogWriter.Log4OmLogLevel.Error);
                }
                else
                {
                    string dummy = (string)e.UserState;
                }
                UpdateStatus();
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                UpdateStatus();
            }
        }

        /// <summary>
        /// Both the success and the error branch end in ResetSocket, so the connection is fully
        /// released whether the graceful shutdown worked or not. The finally block then publishes
        /// Closed a second time.
        /// </summary>
        public static void ClientSocket_ShutdownCompleted(System.ComponentModel.AsyncCompletedEventArgs e)
        {
            try
            {
                if (e.Error != null)
                {
                    ResetSocket();
                    LogWriter.Write("Error while shutting down: " + e.Error.GetType().Name + ": " + e.Error.Message, LogWriter.Log4OmLogLevel.Error);
                }
                else
                {
                    LogWriter.Write("Disconnected from Log4OmServer", LogWriter.Log4OmLogLevel.Info);
                    ResetSocket();
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
            finally
            {
                UpdateStatus();
            }
        }

        /// <summary>
        /// An error or a null packet resets the connection. Any other packet goes through two
        /// decoding layers: the bytes become a StringMessage, and its text becomes an XML
        /// TCPMessage.
        /// </summary>
        public static void ClientSocket_PacketArrived(Nito.Async.AsyncResultEventArgs <byte[]> e)
        {
            try
            {
                if (e.Error != null)
                {
                    ResetSocket();
                    LogWriter.Write("Error in ClientSocket_ConnectCompleted: " + e.Error.GetType().Name + ": " + e.Error.Message, LogWriter.Log4OmLogLevel.Error);
                }
                else if (e.Result == null)
                {
                    ResetSocket();
                }
                else
                {
                    LogWriter.Write("Packet arrived: " + e.Result.ToString(), LogWriter.Log4OmLogLevel.Debug);
                    try
                    {
                        // Payloads that do not deserialize to StringMessage are ignored without a
                        // log entry and fall through to UpdateStatus.
                        if (Util.Deserialize(e.Result) is StringMessage receiveMsg)
                        {
                            LogWriter.Write(receiveMsg.Message, LogWriter.Log4OmLogLevel.Debug);

                            var serializer = new XmlSerializer(typeof(TCPMessage));
                            using (TextReader reader = new StringReader(receiveMsg.Message))
                            {
                                try
                                {

                                    TCPMessage msg               = (TCPMessage)serializer.Deserialize(reader);
                                    TCPEventManager.DecodeMessage(msg);
                                    // A successful decode returns before UpdateStatus. A decode
                                    // failure is logged with the raw text and then falls through
                                    // to publish the status.
                                    return;
                                }
                                catch (Exception ex)
                                {
                                    LogWriter.Write("Error Decoding message" + receiveMsg.Message, ex);
                                }
                            }
                        }


                    }
                    catch (Exception ex)
                    {
                        LogWriter.Write(ex);
                    }
                }
                UpdateStatus();
                
            }
            catch (Exception ex)
            {
               // Only failures outside the inner try blocks reach this point, since decode errors
               // are already caught and logged above.
               ResetSocket();
               LogWriter.Write("Error in PacketArrived: " + ex.GetType().Name + ": " + ex.Message, LogWriter.Log4OmLogLevel.Error, ex);
            }
        }

        /// <summary>
        /// An unparsable address is logged and the method returns, but the finally block still
        /// publishes whatever state already existed. Only numeric IP strings are accepted, because
        /// TryParse does no name lookup.
        /// </summary>
        public static  void Connect(string ipAddress, int port)
        {
            try
            {
                if (!IPAddress.TryParse(ipAddress, out IPAddress remoteIpAddress))
                {
                    LogWriter.Write("Server Address invalid: " + ipAddress, LogWriter.Log4OmLogLevel.Error);
                    return;
                }

                // Logs the configured address and port, which may differ from the ipAddress and
                // port arguments.
                LogWriter.Write("Connecting to Log4OmServer on IP: " + StorageFile.TheProgramConfig.Log4OmServerAddress + " on port: " + StorageFile.TheProgramConfig.Log4OmServerTCPPort.ToString(), LogWriter.Log4OmLogLevel.Info);
                // Create a client socket object and a protocol object
                clientSocket = new ClientTcpSocket();
                // The protocol wraps the new socket and is what raises PacketArrived, so it has to
                // exist before the handlers are attached.
                socketPacketProtocol = new SocketPacketProtocol(clientSocket);

                // register event handlers
                clientSocket.ConnectCompleted          += ClientSocket_ConnectCompleted;
                clientSocket.WriteCompleted            += ClientSocket_WriteCompleted;
                clientSocket.ShutdownCompleted         += ClientSocket_ShutdownCompleted;
                socketPacketProtocol.PacketArrived     += ClientSocket_PacketArrived;

                // Setting Connecting before ConnectAsync makes the finally block publish
                // "Connecting". ConnectCompleted later replaces it with Connected or Closed.
                _socketState = ConnectionState.Connecting;
                clientSocket.ConnectAsync(remoteIpAddress, port);
                LogWriter.Write("Connecting to " + new IPEndPoint(remoteIpAddress, port).ToString(), LogWriter.Log4OmLogLevel.Info);
                LogWriter.Write("Sent notification of Readiness to receive data", LogWriter.Log4OmLogLevel.Info);
                // TcpRunning becomes true once the connect is started, before it is known to
                // succeed. A failed connect clears it again through ResetSocket.
                StorageFile.TcpRunning = true;
            }
            catch (Exception ex)
            {
                ResetSocket();
                LogWriter.Write("Error in connecting " + ex.GetType().Name + ": " + ex.Message, LogWriter.Log4OmLogLevel.Error, ex);
                LogWriter.Write("Please try to change TCP Port and IP Address.", LogWriter.Log4OmLogLevel.Info);
            }
            finally
            {
                UpdateStatus();
            }
        }

        /// <summary>
        /// Starts a graceful shutdown and leaves the final cleanup to ShutdownCompleted, which
        /// calls ResetSocket. With no socket it only logs and republishes the status.
        /// </summary>
        public static void Disconnect()
        {
            try
            {
                if (clientSocket != null)
                {
                    clientSocket.ShutdownAsync();
                    _socketState = ConnectionState.Disconnecting;
                }

                LogWriter.Write("Disconnecting. Waiting for server to shutdown our connection", LogWriter.Log4OmLogLevel.Info);
            }
            catch (Exception ex)
            {
                ResetSocket();
                LogWriter.Write("Error while closing Log4OmServer Socket: " + ex.GetType().Name + ": " + ex.Message, LogWriter.Log4OmLogLevel.Error, ex);
            }
            finally
            {
                UpdateStatus();
            }
        }

        /// <summary>
        /// Closes abortively without waiting for ShutdownCompleted. Unlike ResetSocket, it leaves
        /// TcpRunning and socketPacketProtocol as they were, unless a null socket throws and the
        /// catch calls ResetSocket.
        /// </summary>
        public static void ForceClose()
        {
            try
            {
                clientSocket.AbortiveClose();
                clientSocket = null;
                _socketState = ConnectionState.Closed;
                LogWriter.Write("Log4OmServer Socket closed abortively", LogWriter.Log4OmLogLevel.Fatal);
            }
            catch (Exception ex)
            {
                ResetSocket();
                LogWriter.Write("Error while closing Log4OmServer Socket: " + ex.GetType().Name + ": " + ex.Message, LogWriter.Log4OmLogLevel.Error, ex);
            }
            finally
            {
                UpdateStatus();
            }
        }

        /// <summary>
        /// Builds the packet in two layers: the TCPMessage is XML-serialized to text inside a
        /// StringMessage, which Util.Serialize then turns into bytes. PacketArrived reverses
        /// exactly these layers, so both sides must use the same TCPMessage shape.
        /// </summary>
        public static void SendMessage(TCPMessage mex)
        {
            try
            {
                var sendMessage = new StringMessage();

                var serializer = new XmlSerializer(typeof(TCPMessage));
                var textWriter = new StringWriter();
                serializer.Serialize(textWriter, mex);
                sendMessage.Message = textWriter.ToString();
                byte[] packetToSend = Util.Serialize(sendMessage);

                var context = "Sending String message; Message contains " + sendMessage.Message + " bytes";
                // The string context travels with the write so WriteCompleted can class a failure
                // as a data write rather than a keepalive. Failures that surface only later arrive
                // in WriteCompleted, not in this catch.
                SocketPacketProtocol.WritePacketAsync(clientSocket, packetToSend, context);
            }
            catch (Exception ex)
            {
                ResetSocket();
                LogWriter.Write("Error while Sending message to server: " + ex.GetType().Name + ": " + ex.Message, LogWriter.Log4OmLogLevel.Error, ex);
            }
        }

        /// <summary>
        /// Sends a ComplexMessage directly through Util.Serialize, with no XML layer. Each call
        /// gets a fresh GUID and the current local time with its offset.
        /// </summary>
        public static void buttonSendComplexMessage_Click(string messageString)
        {
            try
            {
                var sendMessage = new ComplexMessage();

                sendMessage.UniqueID = Guid.NewGuid();
                sendMessage.Time = DateTimeOffset.Now;
                sendMessage.Message = messageString;
                byte[] packetToSend = Util.Serialize(sendMessage);

                var context = "Sending Complex message with ID: " + sendMessage.UniqueID + " bytes";
                SocketPacketProtocol.WritePacketAsync(clientSocket, packetToSend, context);
            }
            catch (Exception ex)

            {
                ResetSocket();

                LogWriter.Write("Error while Sending message to server: " + ex.GetType().Name + ": " + ex.Message, LogWriter.Log4OmLogLevel.Error, ex);
            }
        }

        /// <summary>
        /// Keepalives go out only while the state is Connected, so no keepalive is sent during
        /// Connecting or Disconnecting. A keepalive that fails to start resets the connection.
        /// </summary>
        private static void StopwatchTick(object sender, EventArgs e)
        {
            try
            {
                if (_socketState == ConnectionState.Connected)
                    SocketPacketProtocol.WriteKeepaliveAsync(clientSocket);
            }
            catch (Exception ex)
            {
                ResetSocket();
                LogWriter.Write("Error in stopwatchTick: " + ex.GetType().Name + ": " + ex.Message, ex);
            }
        }
    }
}
