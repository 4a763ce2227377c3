using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Log4OmCommunicator.BE;
using Log4OmCommunicator.BL;
using Log4OmCommunicator.Common;
using Log4OmCommunicator.Storage;
using Log4OmCommunicator.TCPClient;
using GalvoTra.BE;
using GalvoTra.Shared;
using GalvoTra.TCPServer;
using ServerEvents = GalvoTra.TCPServer.TCPEventManager;
using Xunit;
using LogbookStorage = GalvoTra.Storage.Storage;

namespace Tests
{
    /// <summary>
    /// The notifier's jobs, and its link with the logbook's TCP server.
    /// </summary>
    public class NotifierTests
    {
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static string TempFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "notifier-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void Config_IsSavedAndLoadedAgain_AndDefaultsWithoutAFile()
        {
            Constants.Log4OMCommunicatorFolder = TempFolder();
            Assert.Equal(8081, new FileManagement().LoadConfig().Log4OmServerTCPPort);

            var config = new ProgramConfig { Log4OmServerTCPPort = 9090, AutoStart = true };
            config.PstConfiguration.PortPstRotator = 12345;
            new FileManagement().SaveConfig(config);

            var loaded = new FileManagement().LoadConfig();
            Assert.Equal(9090, loaded.Log4OmServerTCPPort);
            Assert.True(loaded.AutoStart);
            Assert.Equal(12345, loaded.PstConfiguration.PortPstRotator);
        }

        [Fact]
        public void AdifMonitor_ReturnsWholeNewRecordsOnly_AndRereadsAReplacedFile()
        {
            var file = TempFolder() + "monitor.adi";
            StorageFile.TheProgramConfig = new ProgramConfig { AdifMonitorForImportFilename = file };
            var monitor = new AdifMonitorManagement();

            File.WriteAllText(file, "<eoh>\n<call:4>AA1A<eor>\n<call:4>BB");
            Assert.Equal("<eoh>\n<call:4>AA1A<eor>", monitor.ReadAdifFile());
            Assert.Equal(string.Empty, monitor.ReadAdifFile());

            File.AppendAllText(file, "2B<EOR>\n");
            Assert.Equal("\n<call:4>BB2B<EOR>", monitor.ReadAdifFile());

            File.WriteAllText(file, "<call:4>CC3C<eor>");
            Assert.Equal("<call:4>CC3C<eor>", monitor.ReadAdifFile());
        }

        [Fact]
        public void TcpListener_PassesOnTheTextThatAProgramSends()
        {
            StorageFile.TheProgramConfig = new ProgramConfig { TcpIncomingPort = FreePort() };
            var received = new TaskCompletionSource<string>();
            TCPManagement.TcpIncomingAddMessageHandler handler = text => received.TrySetResult(text);
            TCPManagement.TcpIncomingAddMessageEvent += handler;
            try
            {
                TCPManagement.StartListenerService();
                using (var client = new TcpClient("127.0.0.1", StorageFile.TheProgramConfig.TcpIncomingPort))
                {
                    var bytes = Encoding.UTF8.GetBytes("<call:4>AA1A<eor>");
                    client.GetStream().Write(bytes, 0, bytes.Length);
                }
                Assert.True(received.Task.Wait(5000));
                Assert.Equal("<call:4>AA1A<eor>", received.Task.Result);
            }
            finally
            {
                TCPManagement.StopListenerService();
                TCPManagement.TcpIncomingAddMessageEvent -= handler;
            }
        }

        [Fact]
        public void UdpListener_PassesOnDatagramsWithItsMessageType_UntilTheCommunicatorStops()
        {
            StorageFile.TheProgramConfig = new ProgramConfig { UdpAdifIncomingPort = FreePort() };
            Constants.ShutdownTokenSource = new CancellationTokenSource();
            var received = new TaskCompletionSource<string>();
            var stopped = new TaskCompletionSource<bool>();
            UDPListener.UDPIncomingAddMessageHandler handler = (message, type, source) => received.TrySetResult(message + "|" + type + "|" + source);
            UDPListener.UDPServiceStatusHandler status = (name, running) => { if (!running) stopped.TrySetResult(true); };
            UDPListener.UDPIncomingAddMessageEvent += handler;
            UDPListener.UDPServiceStatusEvent += status;
            try
            {
                var service = Task.Run((Action)UDPManagement.AdifListenerService);
                using (var sender = new UdpClient())
                {
                    var bytes = Encoding.UTF8.GetBytes("<call:4>AA1A<eor>");
                    // The listener may not be bound yet: send until it answers.
                    for (var i = 0; i < 50 && !received.Task.IsCompleted; i++)
                    {
                        sender.Send(bytes, bytes.Length, "127.0.0.1", StorageFile.TheProgramConfig.UdpAdifIncomingPort);
                        received.Task.Wait(100);
                    }
                }
                Assert.Equal("<call:4>AA1A<eor>|AdifString|" + UDPManagement.AdifServiceName, received.Task.Result);

                Constants.ShutdownTokenSource.Cancel();
                Assert.True(service.Wait(5000));
                Assert.True(stopped.Task.IsCompleted);
            }
            finally
            {
                UDPListener.UDPIncomingAddMessageEvent -= handler;
                UDPListener.UDPServiceStatusEvent -= status;
            }
        }

        [Fact]
        public void PstRotator_GetsTheCommandsThatItsOptionsAllow()
        {
            using (var rotator = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                StorageFile.TheProgramConfig = new ProgramConfig();
                StorageFile.TheProgramConfig.PstConfiguration.PortPstRotator = ((IPEndPoint)rotator.Client.LocalEndPoint).Port;
                StorageFile.TheProgramConfig.PstConfiguration.PstRotatorAzimuth = true;
                rotator.Client.ReceiveTimeout = 5000;
                var from = new IPEndPoint(IPAddress.Any, 0);
                TCPManagement.StartPstRotatorService();
                try
                {
                    // Only the azimuth option is on: no call and no frequency are sent.
                    TCPManagement.SendRotatorMessage(123, "AA1A", 14074m);
                    TCPManagement.StopRotator();
                    Assert.Equal("<PST><AZIMUTH>123</AZIMUTH></PST>", Encoding.ASCII.GetString(rotator.Receive(ref from)));
                    Assert.Equal("<PST><STOP>1</STOP></PST>", Encoding.ASCII.GetString(rotator.Receive(ref from)));
                }
                finally
                {
                    TCPManagement.StopPstRotatorService();
                }
            }
        }

        [Fact]
        public void Fldigi_TxStateIsAskedOverXmlRpc()
        {
            var port = FreePort();
            using (var fldigi = new HttpListener())
            {
                fldigi.Prefixes.Add("http://127.0.0.1:" + port + "/");
                fldigi.Start();
                var request = fldigi.GetContextAsync().ContinueWith(t =>
                {
                    var body = new StreamReader(t.Result.Request.InputStream).ReadToEnd();
                    var answer = Encoding.UTF8.GetBytes("<?xml version=\"1.0\"?><methodResponse><params><param><value><string>tx</string></value></param></params></methodResponse>");
                    t.Result.Response.ContentType = "text/xml";
                    t.Result.Response.OutputStream.Write(answer, 0, answer.Length);
                    t.Result.Response.Close();
                    return body;
                });
                StorageFile.TheProgramConfig = new ProgramConfig { FlDigiAddress = "127.0.0.1", FlDigiPort = port };

                FldigiManagement.Initialize();
                try
                {
                    Assert.True(FldigiManagement.IsTransmitting());
                    Assert.Contains("<methodName>main.get_trx_status</methodName>", request.Result);
                }
                finally
                {
                    FldigiManagement.Close();
                }
            }
        }

        [Fact]
        public void Loopback_RigStatusReachesTheNotifier_AndItsQsoReachesTheLogbook()
        {
            var port = FreePort();
            StorageFile.TheProgramConfig = new ProgramConfig();
            LogbookStorage.TheBandPlan = new BandPlan { new BandPlanRange { Band = "20m", Start = 14.0m, End = 14.35m } };
            var connected = new TaskCompletionSource<bool>();
            var rigStatus = new TaskCompletionSource<bool>();
            var qso = new TaskCompletionSource<QSO>();
            TCPClientManager.TcpClientStatusHandler onStatus = state => { if (state.StartsWith("Connected")) connected.TrySetResult(true); };
            StorageFile.RigInformationUpdatedHandler onRig = () => rigStatus.TrySetResult(true);
            ServerEvents.AddQsoHandler onQso = q => qso.TrySetResult(q);
            TCPClientManager.TcpClientStatusEvent += onStatus;
            StorageFile.RigInformationUpdatedEvent += onRig;
            ServerEvents.AddQsoEvent += onQso;
            try
            {
                // Without a synchronization context the sockets raise their events on their own
                // threads, not on the test runner's.
                Task.Run(() =>
                {
                    TCPServer.RunServices(port);
                    LogbookStorage.TCPRunning = true;
                    TCPClientManager.Connect("127.0.0.1", port);
                }).Wait();
                Assert.True(connected.Task.Wait(5000));

                var radio = new RadioInformation { VfoA = 14.074m, RxVfo = RadioInformation.VFO.VfoA, TxVfo = RadioInformation.VFO.VfoA, Mode = "USB", ModeForLog = "FT8" };
                LogbookStorage.CATRunning = true;
                // The server knows the client once its accept handler has run.
                for (var i = 0; i < 50 && !rigStatus.Task.IsCompleted; i++)
                {
                    ServerEvents.UpdatedRigInformation(radio);
                    rigStatus.Task.Wait(100);
                }
                Assert.True(rigStatus.Task.IsCompleted);
                Assert.Equal(14.074m, StorageFile.Frequency);
                Assert.Equal("20m", StorageFile.Band);
                Assert.Equal("USB", StorageFile.Mode);
                Assert.Equal("FT8", StorageFile.ModeForLog);
                Assert.True(StorageFile.CatConnected);

                var message = new TCPMessage { MessageType = MessageTypeEnum.QsoMessage, MessageAction = MessageActionCatalog.AddQso };
                message.Items.Add(new TCPMessageItem("ADIF_STRING", "<EOH><call:4>AA1A <qso_date:8>20240315 <time_on:6>123456 <band:3>20m <mode:3>FT8 <freq:6>14.074 <eor>"));
                message.Items.Add(new TCPMessageItem("SOURCE", "Test"));
                TCPClientManager.SendMessage(message);
                Assert.True(qso.Task.Wait(5000));
                Assert.Equal("AA1A", qso.Task.Result.Call);
            }
            finally
            {
                TCPClientManager.TcpClientStatusEvent -= onStatus;
                StorageFile.RigInformationUpdatedEvent -= onRig;
                ServerEvents.AddQsoEvent -= onQso;
                TCPClientManager.ForceClose();
                TCPServer.StopServices();
                LogbookStorage.TCPRunning = false;
                LogbookStorage.CATRunning = false;
            }
        }
    }
}
