using GalvoTra.Common;
using GalvoTra.Shared;
using GalvoTra.Storage;
using Messages;
using Nito.Async;
using Nito.Async.Sockets;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Timers;
using System.Xml.Serialization;

namespace GalvoTra.TCPServer
{
    public static partial class TCPServer
    {
        public delegate void TCPConnectedHandler(bool connected);
        public static event TCPConnectedHandler TCPConnectedEvent;

        private static ServerTcpSocket TCPServerSocket = null;
        internal static System.Diagnostics.Process communicatorProcess = null;
        private static Timer CheckSockets = new Timer();
        /// <summary>The context the sockets raise their events on; the keepalive runs there too.</summary>
        private static System.Threading.SynchronizationContext SocketsContext;

        private sealed class ClientSession
        {
            private SocketPacketProtocol protocol;
            public ConnectionState State;

            public SocketPacketProtocol GetProtocol()
            {
                return protocol;
            }

            public void SetProtocol(SocketPacketProtocol protocol)
            {
                this.protocol = protocol;
            }
        }
        private static Dictionary<ServerChildTcpSocket, ClientSession> SocketList
            = new Dictionary<ServerChildTcpSocket, ClientSession>();

        private static void ReleaseSocketsResources()
        {
            try
            {
                //LOG...
                LogWriter.Write("Closing TCPServer...", LogWriter.Log4OmLogLevel.Info);

                //Global Socket
                foreach (KeyValuePair<ServerChildTcpSocket, ClientSession> elem in SocketList)
                {
                    elem.Key.Close();
                }
                SocketList.Clear();

                //Tcp Listener
                if (TCPServerSocket != null)
                {
                    TCPServerSocket.Close();
                    TCPServerSocket.Dispose();
                    TCPServerSocket = null;
                }
            }
            catch
            {
                //Don't care on purpose
            }
            finally
            {
                //Signal connection changed to all subscribers
                if (TCPConnectedEvent != null && Storage.Storage.TCPRunning)
                {
                    TCPConnectedEvent(false);
                    try
                    {
                        CheckSockets.Enabled = false;
                        CheckSockets.Elapsed -= CheckSockets_Elapsed;
                    }
                    catch
                    {
                        //In case it does not exist click
                    }
                }
            }
        }

        private static void ReleaseSocketResource(ServerChildTcpSocket socket)
        {
            // One client leaving leaves the server running for the others: only
            // ReleaseSocketsResources signals the server stopped.
            //LOG...
            LogWriter.Write("Closing ServerChildTcpSocket...", LogWriter.Log4OmLogLevel.Info);

            //Disconnect
            if (socket != null)
            {
                socket.Close();
            }

            //Clear
            SocketList.Remove(socket);
        }

        private static void AcceptSocketHandler(AsyncResultEventArgs<ServerChildTcpSocket> result)
        {
            if (result.Error != null)
            {
                //ReopenSocket...
                ReleaseSocketsResources();
                return;
            }

            ServerChildTcpSocket socket = null;

            try
            {
                TCPServerSocket.AcceptAsync();
                socket = result.Result;
                SocketPacketProtocol protocol = new SocketPacketProtocol(socket);
                ClientSession session = new ClientSession();
                session.SetProtocol(protocol);
                session.State = ConnectionState.Connected;
                SocketList.Add(socket, session);

                protocol.PacketArrived += new Action<AsyncResultEventArgs<byte[]>>(delegate (AsyncResultEventArgs<byte[]> read)
                {
                    ReadReceivedPacketAsync(socket, read);
                });

                socket.WriteCompleted += new Action<System.ComponentModel.AsyncCompletedEventArgs>(delegate (System.ComponentModel.AsyncCompletedEventArgs ea)
                {
                    ShutdownCompletedAsync(socket, ea);
                });

                socket.ShutdownCompleted += new Action<System.ComponentModel.AsyncCompletedEventArgs>(delegate (System.ComponentModel.AsyncCompletedEventArgs ea)
                {
                    WriteCompletedAsync(socket, ea);
                });

                protocol.Start();
            }
            catch (Exception exp)
            {
                ReleaseSocketResource(socket);
                LogWriter.Write(exp, LogWriter.Log4OmLogLevel.Debug);
            }
        }

        private static void ReadReceivedPacketAsync(ServerChildTcpSocket socket, AsyncResultEventArgs<byte[]> data)
        {
            try
            {
                if (data.Error != null)
                {
                    LogWriter.Write("ReadReceivedPacketAsync from: " + data.Error.ToString(), LogWriter.Log4OmLogLevel.Trace);

                    //ReopenSocket...
                    ReleaseSocketResource(socket);
                }
                else if (data.Result == null)
                {
                    LogWriter.Write("Disconnect detected METHOD: ReadReceivedPacketAsync", LogWriter.Log4OmLogLevel.Trace);

                    //ReopenSocket...
                    ReleaseSocketResource(socket);
                }
                else
                {
                    LogWriter.Write("[TCP] Decode received packet...", LogWriter.Log4OmLogLevel.Trace);
                    var mexp = Util.Deserialize(data.Result) as StringMessage;
                    if (mexp != null)
                    {
                        //De-serialize obj
                        XmlSerializer deserializer = new XmlSerializer(typeof(TCPMessage));
                        using (TextReader textReader = new StringReader(mexp.Message))
                        {
                            LogWriter.Write("[TCP] Decode mex from: " + mexp.Message, LogWriter.Log4OmLogLevel.Trace);
                            TCPMessage deserializedObj = (TCPMessage)deserializer.Deserialize(textReader);
                            TCPEventManager.DecodeMessage(deserializedObj);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                LogWriter.Write("ReadReceivedPacketAsync from: " + socket.RemoteEndPoint.ToString() + " --> " + exp.GetType().Name + " EXP: " + exp.Message, exp);

                //ReopenSocket...
                ReleaseSocketResource(socket);
            }
        }

        private static void WriteCompletedAsync(ServerChildTcpSocket socket, System.ComponentModel.AsyncCompletedEventArgs args)
        {
            if (args.Error != null)
            {
                LogWriter.Write("WriteCompletedAsync from: " + socket.RemoteEndPoint.ToString() + " --> " + args.Error.GetType().Name + " EXP: " + args.Error.Message, LogWriter.Log4OmLogLevel.Error);

                //ReopenSocket...
                ReleaseSocketResource(socket);
                return;
            }

            //ReopenSocket...
            ReleaseSocketResource(socket);
        }

        private static void ShutdownCompletedAsync(ServerChildTcpSocket socket, System.ComponentModel.AsyncCompletedEventArgs args)
        {
            if (args.Error != null)
            {
                ReleaseSocketResource(socket);
                return;
            }
        }

        public static void RunServices()
        {
            int port = Storage.Storage.TheUserConfiguration.WcfConfiguration.TcpPort;
            RunServices(port);
        }

        public static void RunServices(int port)
        {
            try
            {
                ShutdownCommunicator(); // a restart starts a new notifier: the running one exits first
                if (SocketList.Count > 0) System.Threading.Thread.Sleep(1000);
                ReleaseSocketsResources();

                TCPServerSocket = new ServerTcpSocket();
                SocketsContext = System.Threading.SynchronizationContext.Current;
                TCPServerSocket.AcceptCompleted += new Action<AsyncResultEventArgs<ServerChildTcpSocket>>(AcceptSocketHandler);
                TCPServerSocket.Bind(port);
                TCPServerSocket.AcceptAsync();

                CheckSockets.Interval = 5000;
                if (TCPConnectedEvent != null && !Storage.Storage.TCPRunning)
                {
                    TCPConnectedEvent(true);
                    CheckSockets.Enabled = true;
                    CheckSockets.Elapsed += CheckSockets_Elapsed;
                }

                LogWriter.Write("Server open on port: " + port, LogWriter.Log4OmLogLevel.Info);

                RunCommunicator();
            }
            catch (Exception exp)
            {
                ReleaseSocketsResources();
                LogWriter.Write("Exception while opening port: " + port + " --> " + exp.GetType().Name + " EXP: " + exp.Message, LogWriter.Log4OmLogLevel.Error);
            }
        }

        public static void StopServices()
        {
            try
            {
                //LOG...
                LogWriter.Write("Closing TCP.", LogWriter.Log4OmLogLevel.Info);

                //Shut down communicator
                ShutdownCommunicator(); // its exit message: under Mono its process is not found by name below
                TCPEventManager.ShutdownCommunicator();
                System.Threading.Thread.Sleep(1000);

                //Close
                ReleaseSocketsResources();

                //Kill comminucator process
                foreach (System.Diagnostics.Process p in System.Diagnostics.Process.GetProcesses())
                {
                    if (p.ProcessName == "GalvoTra.TCPComunicator")
                    {
#if !DEBUG
                        LogWriter.Write("Kill TCP Comunicator", LogWriter.Log4OmLogLevel.Info);
#endif
                        communicatorProcess.CloseMainWindow();
                        communicatorProcess.Dispose();
                    }
                }

            }
            catch (Exception exp)
            {
                LogWriter.Write("TCP StopServices Exception: ", exp);
            }
        }

        public static void SendMessage(TCPMessage mex)
        {
            try
            {
                LogWriter.Write("Sending message: " + mex.ToString(), LogWriter.Log4OmLogLevel.Debug);

                StringMessage stringMessage = new StringMessage();
                XmlSerializer serializer = new XmlSerializer(typeof(TCPMessage));
                StringWriter textWriter = new StringWriter();
                serializer.Serialize(textWriter, mex);
                stringMessage.Message = textWriter.ToString();

                string id = "TCPREQUEST[_1_[" + stringMessage.Message + "]]";
                byte[] content = Util.Serialize(stringMessage);

                Dictionary<ServerChildTcpSocket, Exception> listExceptions = new Dictionary<ServerChildTcpSocket, Exception>();
                foreach (KeyValuePair<ServerChildTcpSocket, ClientSession> elem in SocketList)
                {
                    if (elem.Value.State == ConnectionState.Connected)
                    {
                        try
                        {
                            SocketPacketProtocol.WritePacketAsync(elem.Key, content, id);
                        }
                        catch (Exception exp)
                        {
                            listExceptions.Add(elem.Key, exp);
                        }
                    }
                }

                foreach (KeyValuePair<ServerChildTcpSocket, Exception> elem in listExceptions)
                {
                    ReleaseSocketResource(elem.Key);
                }
            }
            catch (Exception exp)
            {
                LogWriter.Write(exp);
            }
        }

        public static void SendComplexMessage(String inputMessage)
        {
            try
            {
                ComplexMessage message = new ComplexMessage();
                message.UniqueID = Guid.NewGuid();
                message.Time = DateTimeOffset.Now;
                message.Message = inputMessage;

                String id = "TCPCOMPLEX[_1_[" + message.UniqueID.ToString() + "]]";
                byte[] content = Util.Serialize(message);

                Dictionary<ServerChildTcpSocket, Exception> listExceptions = new Dictionary<ServerChildTcpSocket, Exception>();
                foreach (KeyValuePair<ServerChildTcpSocket, ClientSession> elem in SocketList)
                {
                    if (elem.Value.State == ConnectionState.Connected)
                    {
                        try
                        {
                            SocketPacketProtocol.WritePacketAsync(elem.Key, content, id);
                        }
                        catch (Exception exp)
                        {
                            listExceptions.Add(elem.Key, exp);
                        }
                    }
                }

                foreach (KeyValuePair<ServerChildTcpSocket, Exception> elem in listExceptions)
                {
                    ReleaseSocketResource(elem.Key);
                }
            }
            catch (Exception exp)
            {
                LogWriter.Write(exp);
            }
        }

        private static void CloseAllConnections()
        {
            try
            {
                LogWriter.Write("Closing connections Server", LogWriter.Log4OmLogLevel.Info);

                //Clear list
                Dictionary<ServerChildTcpSocket, Exception> listExceptions = new Dictionary<ServerChildTcpSocket, Exception>();
                foreach (KeyValuePair<ServerChildTcpSocket, ClientSession> elem in SocketList)
                {
                    try
                    {
                        elem.Key.ShutdownAsync();
                        elem.Value.State = ConnectionState.Disconnecting;
                    }
                    catch (Exception exp)
                    {
                        listExceptions.Add(elem.Key, exp);
                        LogWriter.Write(exp);
                    }
                }

                foreach (KeyValuePair<ServerChildTcpSocket, Exception> elem in listExceptions)
                {
                    ReleaseSocketResource(elem.Key);
                }
            }
            catch (Exception exp)
            {
                LogWriter.Write(exp);
            }
        }

        public static void ForceDisconnect()
        {
            try
            {
                LogWriter.Write("Closing connections Server", LogWriter.Log4OmLogLevel.Info);

                //Clear list
                Dictionary<ServerChildTcpSocket, Exception> listExceptions = new Dictionary<ServerChildTcpSocket, Exception>();
                foreach (KeyValuePair<ServerChildTcpSocket, ClientSession> elem in SocketList)
                {
                    try
                    {
                        elem.Key.AbortiveClose();
                    }
                    catch (Exception exp)
                    {
                        listExceptions.Add(elem.Key, exp);
                        LogWriter.Write(exp);
                    }
                }

                foreach (KeyValuePair<ServerChildTcpSocket, Exception> elem in listExceptions)
                {
                    ReleaseSocketResource(elem.Key);
                }

                SocketList.Clear();
            }
            catch (Exception exp)
            {
                LogWriter.Write(exp);
            }
        }

        #region KEEPALIVE

        private static void CheckSockets_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The timer ticks on a pool thread, while clients connect and leave on the sockets'
            // context: the tick is handed there, so SocketList is never used from two threads.
            if (sender != null && SocketsContext != null)
            {
                SocketsContext.Post(state => CheckSockets_Elapsed(null, e), null);
                return;
            }
            try
            {
                Dictionary<ServerChildTcpSocket, Exception> listExceptions = new Dictionary<ServerChildTcpSocket, Exception>();
                foreach (KeyValuePair<ServerChildTcpSocket, ClientSession> elem in SocketList)
                {
                    try
                    {
                        //Skip ones that are not valid
                        if (elem.Value.State != ConnectionState.Connected)
                        {
                            continue;
                        }

                        SocketPacketProtocol.WriteKeepaliveAsync(elem.Key);
                    }
                    catch (Exception exp)
                    {
                        listExceptions.Add(elem.Key, exp);
                    }
                }

                foreach (KeyValuePair<ServerChildTcpSocket, Exception> elem in listExceptions)
                {
                    ReleaseSocketResource(elem.Key);
                }
            }
            catch
            {
            }
        }
        #endregion

        //Run Communicator
        public static void RunCommunicator()
        {
            try
            {
                String communicatorApplication = Constants.Log4OMApplicationPath + @"GalvoTra.TCPComunicator.exe";
                if (File.Exists(communicatorApplication))
                {
                    System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();
                    startInfo.FileName = communicatorApplication;
                    startInfo.Arguments += @" -p:" + Storage.Storage.TheUserConfiguration.WcfConfiguration.TcpPort.ToString();
                    startInfo.Arguments += @" -u:" + QuoteArgument(Storage.Storage.TheUserConfiguration.HrdLogUser);
                    startInfo.Arguments += @" -c:" + QuoteArgument(Storage.Storage.TheUserConfiguration.HrdUploadCode);
                    startInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
                    startInfo.UseShellExecute = true;

                    LogWriter.Write("[RunCommunicator]: " + communicatorApplication, LogWriter.Log4OmLogLevel.Info);
                    communicatorProcess = System.Diagnostics.Process.Start(startInfo);
                }
                else
                {
                    LogWriter.Write("[RunCommunicator] file does not exist: " + communicatorApplication + " NOT RUNNING!!!!", LogWriter.Log4OmLogLevel.Warn);
                }
            }
            catch (Exception exp)
            {
                LogWriter.Write("[RunCommunicator]: ", exp);
            }
        }

        private static string QuoteArgument(string value)
        {
            StringBuilder quoted = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char ch in value ?? string.Empty)
            {
                if (ch == '\\')
                {
                    backslashes++;
                    continue;
                }
                if (ch == '"')
                {
                    quoted.Append('\\', backslashes * 2 + 1);
                }
                else
                {
                    quoted.Append('\\', backslashes);
                }
                quoted.Append(ch);
                backslashes = 0;
            }
            quoted.Append('\\', backslashes * 2);
            quoted.Append('"');
            return quoted.ToString();
        }

        //Shutdown Communicator
        public static void ShutdownCommunicator()
        {
            try
            {
                //Send the comunicator
                SendMessage(new TCPMessage()
                {
                    MessageType = MessageTypeEnum.ShutDown
                });
            }
            catch (Exception exp)
            {
                LogWriter.Write(exp);
            }
        }
    }
}
