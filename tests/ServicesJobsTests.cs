using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Shared;
using GalvoTra.TCPServer;
using GalvoTra.WCF;
using Log4OmCommunicator.BE;
using Log4OmCommunicator.BL;
using Log4OmCommunicator.Storage;
using Log4OmCommunicator.TCPClient;
using Xunit;
using Constants = GalvoTra.Common.Constants;
using NotifierConstants = Log4OmCommunicator.Common.Constants;
using ServerEvents = GalvoTra.TCPServer.TCPEventManager;
using Storage = GalvoTra.Storage.Storage;

namespace Tests
{
    /// <summary>
    /// The logbook's WCF service (job 39) and TCP server (job 40), and the notifier program's jobs
    /// (N1-N12) as its window runs them against the logbook's server.
    /// </summary>
    public class ServicesJobsTests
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
            string folder = Path.Combine(Path.GetTempPath(), "galvotra-services-" + Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(folder);
            return folder;
        }

        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>Runs the window's message loop until the condition holds.</summary>
        private static bool PumpUntil(Func<bool> condition, int milliseconds = 5000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(milliseconds);
            while (!condition())
            {
                if (DateTime.UtcNow > end) return false;
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return true;
        }

        /// <summary>
        /// The logbook's TCP server on a free port, started as the main window starts it (no
        /// notifier program is started beside the tests).
        /// </summary>
        private sealed class LogbookServer : IDisposable
        {
            private readonly string applicationPath = Constants.Log4OMApplicationPath;
            public readonly int Port = FreePort();

            public LogbookServer()
            {
                Constants.Log4OMApplicationPath = TempFolder();
                Storage.TheBandPlan = new BandPlan { new BandPlanRange { Band = "20m", Start = 14.0m, End = 14.35m } };
                // Without a synchronization context the server raises its events on its own threads.
                Task.Run(() => TCPServer.RunServices(Port)).Wait();
                Storage.TCPRunning = true;
            }

            /// <summary>The server knows a client once its accept handler has run.</summary>
            public void WaitForClient()
            {
                var sessions = (IDictionary)typeof(TCPServer).GetField("SocketList", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                Assert.True(SpinWait.SpinUntil(() => sessions.Count == 1, 5000));
            }

            public void Dispose()
            {
                TCPClientManager.ForceClose();
                TCPServer.StopServices();
                Storage.TCPRunning = false;
                Storage.CATRunning = false;
                Constants.Log4OMApplicationPath = applicationPath;
            }
        }

        /// <summary>The notifier's client connected to the server, as its Start connects it.</summary>
        private static LogbookServer ConnectNotifier()
        {
            StorageFile.TheProgramConfig = new ProgramConfig();
            var server = new LogbookServer();
            var connected = new ManualResetEventSlim();
            TCPClientManager.TcpClientStatusHandler onStatus = state => { if (state.StartsWith("Connected")) connected.Set(); };
            TCPClientManager.TcpClientStatusEvent += onStatus;
            Task.Run(() => TCPClientManager.Connect("127.0.0.1", server.Port)).Wait();
            Assert.True(connected.Wait(5000));
            TCPClientManager.TcpClientStatusEvent -= onStatus;
            server.WaitForClient();
            return server;
        }

        /// <summary>
        /// The notifier's window, loaded from a settings file of its own data folder as the program
        /// starts it; Dispose closes it as the user does.
        /// </summary>
        private sealed class NotifierWindow : IDisposable
        {
            private readonly SynchronizationContext context = SynchronizationContext.Current;
            private readonly string folder = NotifierConstants.Log4OMCommunicatorFolder;
            public readonly CommunicatorForm Form;

            public NotifierWindow(ProgramConfig config)
            {
                NotifierConstants.Log4OMCommunicatorFolder = TempFolder();
                new Log4OmCommunicator.BL.FileManagement().SaveConfig(config);
                Form = new CommunicatorForm();
                // The import timers tick at once instead of every 15 and 5 seconds.
                Field<System.Windows.Forms.Timer>(Form, "adifMonitorTimer").Interval = 100;
                Field<System.Windows.Forms.Timer>(Form, "fldigiTimer").Interval = 100;
                Form.Show();
            }

            public T Control<T>(string name)
            {
                return Field<T>(Form, name);
            }

            public void Dispose()
            {
                Form.Close();
                Form.Dispose();
                NotifierConstants.Log4OMCommunicatorFolder = folder;
                StorageFile.TheProgramConfig = new ProgramConfig();
                SynchronizationContext.SetSynchronizationContext(context);
            }
        }

        /// <summary>A local GNTP (Growl) server: keeps each request and answers -OK.</summary>
        private sealed class Growl : IDisposable
        {
            private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            public readonly BlockingCollection<string> Requests = new BlockingCollection<string>();

            public Growl()
            {
                listener.Start();
                Task.Run(() =>
                {
                    while (true)
                    {
                        using (TcpClient client = listener.AcceptTcpClient())
                        {
                            NetworkStream stream = client.GetStream();
                            string request = string.Empty;
                            byte[] buffer = new byte[65536];
                            while (!request.EndsWith("\r\n\r\n"))
                                request += Encoding.UTF8.GetString(buffer, 0, stream.Read(buffer, 0, buffer.Length));
                            Requests.Add(request);
                            byte[] answer = Encoding.UTF8.GetBytes("GNTP/1.0 -OK NONE\r\n\r\n");
                            stream.Write(answer, 0, answer.Length);
                        }
                    }
                });
            }

            public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

            public void Dispose()
            {
                listener.Stop();
            }
        }

        /// <summary>A local SMTP server: keeps each mail's envelope and data.</summary>
        private sealed class Smtp : IDisposable
        {
            private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            public readonly BlockingCollection<string> Mails = new BlockingCollection<string>();

            public Smtp()
            {
                listener.Start();
                Task.Run(() =>
                {
                    while (true)
                    {
                        using (TcpClient client = listener.AcceptTcpClient())
                        using (var reader = new StreamReader(client.GetStream()))
                        using (var writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" })
                        {
                            var mail = new StringBuilder();
                            writer.WriteLine("220 localhost");
                            for (string line; (line = reader.ReadLine()) != null;)
                            {
                                mail.AppendLine(line);
                                if (line.StartsWith("DATA"))
                                {
                                    writer.WriteLine("354 go on");
                                    while ((line = reader.ReadLine()) != ".") mail.AppendLine(line);
                                }
                                if (line.StartsWith("QUIT"))
                                {
                                    writer.WriteLine("221 bye");
                                    break;
                                }
                                writer.WriteLine("250 OK");
                            }
                            Mails.Add(mail.ToString());
                        }
                    }
                });
            }

            public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

            public void Dispose()
            {
                listener.Stop();
            }
        }

        [Fact]
        public void Wcf_AClientCallsEachOperationOfTheStartedService()
        {
            string folder = TempFolder();
            foreach (string script in new[] { "Log4OM2.sql", "dbDeploy.sql" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, script), folder + script);
            Constants.Log4OMFolder = folder;
            Constants.Log4OMLogFolder = folder + "Log/";
            Storage.StatusPath = folder;
            DatabaseManagement.DeployDatabase(folder + "log.sqlite");
            Storage.TheUserConfiguration.DbConfiguration.Path = folder + "log.sqlite";
            Assert.True(DatabaseManagement.Connect(DatabaseTypes.SqlLite));

            int port = FreePort();
            Storage.TheUserConfiguration.WcfConfiguration.Port = port;
            Storage.TheUserConfiguration.WcfConfiguration.TcpPort = port + 1;
            QSO added = null;
            string edited = null;
            WCFManagement.WCFAddQsoHandler onAdd = qso => added = qso;
            WCFManagement.WCFOpenQsoForEditHandler onEdit = id => edited = id;
            WCFManagement.WCFAddQsoEvent += onAdd;
            WCFManagement.WCFOpenQsoForEditEvent += onEdit;
            // The address as the settings window hands it over: without a scheme.
            WCFManagement.RunServices("localhost:" + port + "/OMService/Test");
            // Mono's transaction-flow channel would leave a TransactionScope on the test's thread.
            var binding = new WSHttpBinding(SecurityMode.None).CreateBindingElements();
            binding.Remove<TransactionFlowBindingElement>();
            var factory = new ChannelFactory<IWCFService>(new CustomBinding(binding), "http://localhost:" + port + "/OMService/Test");
            try
            {
                Assert.Equal("Opened", WCFManagement.GetStatus());
                IWCFService service = factory.CreateChannel();
                Assert.True(service.ConnectionTest());

                Assert.True(service.AddQSO("<EOH><CALL:5>G4ABC <QSO_DATE:8>20240101 <TIME_ON:4>1200 <BAND:3>20m <MODE:3>SSB <EOR>"));
                Assert.Equal("G4ABC", added.Call);

                Assert.True(service.UpdateQSO("<CALL:6>EA8XYZ <QSO_DATE:8>20240102 <TIME_ON:4>0800 <BAND:3>40m <MODE:2>CW <EOR>"));
                Assert.False(service.UpdateQSO("<QSO_DATE:8>20240102 <EOR>"));
                Log page = service.GetQslList(null, null, 0, 10);
                Assert.Equal("EA8XYZ", Assert.Single(page).Call);
                Assert.Empty(service.GetQslList(null, null, 2, 10));
                Assert.Contains("<CALL:6>EA8XYZ", service.GetQslAdif(null, null, 0, 10), StringComparison.OrdinalIgnoreCase);

                Assert.True(service.EditQSO(page[0].QsoId));
                Assert.Equal(page[0].QsoId.ToString(), edited);
                ((IClientChannel)service).Close();
            }
            finally
            {
                factory.Abort();
                WCFManagement.StopServices();
                WCFManagement.WCFAddQsoEvent -= onAdd;
                WCFManagement.WCFOpenQsoForEditEvent -= onEdit;
            }
            Assert.Equal("Closed", WCFManagement.GetStatus());
            // Opening the host leaves no transaction that the program's own database work would join.
            Assert.Null(System.Transactions.Transaction.Current);
        }

        [Fact]
        public void TcpServer_NamesTheQsoToDelete_AndStoppingTellsTheNotifierToStop()
        {
            var deleted = new BlockingCollection<QSO>();
            var stopped = new ManualResetEventSlim();
            ServerEvents.DelQsoHandler onDelete = qso => deleted.Add(qso);
            StorageFile.ShutdownHandler onStop = () => stopped.Set();
            ServerEvents.DelQsoEvent += onDelete;
            StorageFile.ShutdownEvent += onStop;
            try
            {
                using (ConnectNotifier())
                {
                    var message = new TCPMessage { MessageType = MessageTypeEnum.QsoMessage, MessageAction = "DEL_ADIF" };
                    message.Items.Add(new TCPMessageItem("ADIF_STRING", "<EOH><CALL:6>DL1ABC <QSO_DATE:8>20240315 <TIME_ON:4>1234 <EOR>"));
                    message.Items.Add(new TCPMessageItem("SOURCE", "Test"));
                    TCPClientManager.SendMessage(message);
                    QSO qso;
                    Assert.True(deleted.TryTake(out qso, 5000));
                    Assert.Equal(new[] { "DL1ABC", "20240315" }, new[] { qso.Call, qso.QsoDate });

                    TCPServer.StopServices();
                    Assert.True(stopped.Wait(5000));
                }
            }
            finally
            {
                ServerEvents.DelQsoEvent -= onDelete;
                StorageFile.ShutdownEvent -= onStop;
            }
        }

        [Fact]
        public void Push_TheLogbooksSpotAlertIsSentToGrowl()
        {
            using (var growl = new Growl())
            using (ConnectNotifier())
            {
                StorageFile.TheProgramConfig.GrowlServer = "127.0.0.1";
                StorageFile.TheProgramConfig.GrowlPort = growl.Port;
                NotificationManagement.StartPushTimer();
                try
                {
                    string request;
                    Assert.True(growl.Requests.TryTake(out request, 5000));
                    Assert.StartsWith("GNTP/1.0 REGISTER NONE", request);

                    ServerEvents.SendPush("DX spot", "DL1ABC on 14.025", "Spot", NotificationPriority.High);
                    Assert.True(growl.Requests.TryTake(out request, 5000));
                    Assert.StartsWith("GNTP/1.0 NOTIFY NONE", request);
                    Assert.Contains("Notification-Title: DX spot\r\nNotification-Text: DL1ABC on 14.025\r\nNotification-Priority: 1\r\n", request);
                }
                finally
                {
                    NotificationManagement.StopPushTimer();
                }
            }
        }

        [Fact]
        public void Email_TheTestMailAndADigestOfTheLogbooksAlertsAreSentOverSmtp()
        {
            using (var smtp = new Smtp())
            using (ConnectNotifier())
            {
                StorageFile.TheProgramConfig.SmtpFrom = "station@example.org";
                StorageFile.TheProgramConfig.SmtpServer = "127.0.0.1";
                StorageFile.TheProgramConfig.SmtpServerPort = smtp.Port;
                using (var settings = new GrowlSmtpSettingsForm())
                {
                    settings.Show();
                    Field<Button>(settings, "button1").PerformClick();
                }
                string mail;
                Assert.True(smtp.Mails.TryTake(out mail, 5000));
                Assert.Contains("RCPT TO:<station@example.org>", mail);

                NotificationManagement.StartEmailTimer();
                try
                {
                    ServerEvents.SendEmail(new List<string> { "dx@example.org" }, "New one", "DL1ABC");
                    ServerEvents.SendEmail(new List<string> { "dx@example.org" }, "New one", "EA8XYZ");
                    Assert.True(smtp.Mails.TryTake(out mail, 10000));
                    Assert.Contains("RCPT TO:<dx@example.org>", mail);
                    Assert.Contains("Subject: New one", mail);
                    Assert.True(mail.IndexOf("DL1ABC") < mail.IndexOf("EA8XYZ") && mail.IndexOf("DL1ABC") > 0);
                    Assert.Empty(StorageFile.EmailList);
                }
                finally
                {
                    NotificationManagement.StopEmailTimer();
                }
            }
        }
    }
}
