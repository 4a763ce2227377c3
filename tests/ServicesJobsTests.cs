/*
 * Exercises the logbook's WCF service and TCP server together with the notifier program's client,
 * windows and forwarders, with each test driving real sockets on loopback ports. Helpers pick free
 * ports, make temporary folders ending in a slash, read private fields by reflection and pump the
 * window message loop while waiting. LogbookServer and ConnectNotifier bring up a server and a
 * connected client. NotifierWindow hosts the notifier form with a saved configuration, and small
 * local GNTP, SMTP and XML-RPC listeners record what the programs send into blocking collections
 * that the tests wait on. All of this works through static state (path constants, Storage and
 * StorageFile settings, flags and events), so each test restores that state or unsubscribes in
 * Dispose or finally. ConnectNotifier replaces StorageFile.TheProgramConfig, so tests change
 * settings only after it returns.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
        /// <summary>
        /// Binds a listener to port 0 so the system assigns an unused loopback port, reads that
        /// number, then releases the port for the code under test to bind.
        /// </summary>
        internal static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static string TempFolder()
        {
            // A GUID makes each folder unique per call. The trailing slash lets callers append
            // file names by plain concatenation, as folder + script does below.
            string folder = Path.Combine(Path.GetTempPath(), "galvotra-services-" + Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// Reads a private instance field by name through reflection and casts it to T. A misspelt
        /// name makes GetField return null, and the call then throws NullReferenceException, so a
        /// renamed control field fails here first.
        /// </summary>
        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>Runs the window's message loop until the condition holds.</summary>
        private static bool PumpUntil(Func<bool> condition, int milliseconds = 5000)
        {
            // The deadline is fixed once. With the default 5000 ms and a 10 ms sleep per round,
            // the condition is tried about 500 times before false is returned.
            var end = DateTime.UtcNow.AddMilliseconds(milliseconds);
            // The condition is checked before any pumping, so a condition that already holds
            // returns true at once.
            while (!condition())
            {
                if (DateTime.UtcNow > end) return false;
                // Runs the pending window messages on this thread, which lets the form's timers
                // and marshalled handlers update the controls being polled.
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
            /// <summary>
            /// Set by the field initializer, which runs before the constructor body replaces the
            /// path, so Dispose can restore the original value.
            /// </summary>
            private readonly string applicationPath = Constants.Log4OMApplicationPath;
            /// <summary>
            /// Chosen when the object is created, then used both to start the server and for every
            /// client connect in a test.
            /// </summary>
            public readonly int Port = FreePort();

            public LogbookServer()
            {
                Constants.Log4OMApplicationPath = TempFolder();
                // A single 20m range from 14000 to 14350. The notifier test's 14074 falls inside
                // it, which is why its band label reads 20m.
                Storage.TheBandPlan = new BandPlan { new BandPlanRange { Band = "20m", Start = 14000m, End = 14350m } };
                // Subscribed before the server starts, so a connect or disconnect event raised
                // from then on already updates Storage.TCPRunning.
                TCPServer.TCPConnectedEvent += KeepRunningFlag;
                // Without a synchronization context the server raises its events on its own threads.
                Task.Run(() => TCPServer.RunServices(Port)).Wait();
                Storage.TCPRunning = true;
            }

            /// <summary>The main window keeps Storage.TCPRunning in step with the server.</summary>
            private static void KeepRunningFlag(bool running)
            {
                Storage.TCPRunning = running;
            }

            /// <summary>The server knows a client once its accept handler has run.</summary>
            public void WaitForClient()
            {
                // SocketList is a private static member of the server. Reading it as a non-generic
                // IDictionary means the test needs to know neither its key type nor its value
                // type.
                var sessions = (IDictionary)typeof(TCPServer).GetField("SocketList", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                // Waits up to 5 seconds for exactly one entry, which suits tests that connect one
                // client at a time. After a reconnect, the count has to be back at one for this to
                // pass.
                Assert.True(SpinWait.SpinUntil(() => sessions.Count == 1, 5000));
            }

            public void Dispose()
            {
                // The client is closed before the server stops. The handler is then removed and
                // both running flags are cleared, so the next test starts with no link and no
                // leftover flag; the application path is restored last.
                TCPClientManager.ForceClose();
                TCPServer.StopServices();
                TCPServer.TCPConnectedEvent -= KeepRunningFlag;
                Storage.TCPRunning = false;
                Storage.CATRunning = false;
                Constants.Log4OMApplicationPath = applicationPath;
            }
        }

        /// <summary>The notifier's client connected to the server, as its Start connects it.</summary>
        private static LogbookServer ConnectNotifier()
        {
            // Starts from a fresh notifier configuration, so settings that an earlier test left in
            // the static config do not carry over into this connection.
            StorageFile.TheProgramConfig = new ProgramConfig();
            var server = new LogbookServer();
            var connected = new ManualResetEventSlim();
            // The client reports its state as text, and any status beginning with "Connected"
            // releases the wait.
            TCPClientManager.TcpClientStatusHandler onStatus = state => { if (state.StartsWith("Connected")) connected.Set(); };
            TCPClientManager.TcpClientStatusEvent += onStatus;
            // Connect runs on a pool thread without a synchronization context, like the server
            // start, and Wait returns once Connect has returned.
            Task.Run(() => TCPClientManager.Connect("127.0.0.1", server.Port)).Wait();
            // Allows up to 5 seconds on the client side. The handler is then removed, so later
            // status changes no longer touch this local event.
            Assert.True(connected.Wait(5000));
            TCPClientManager.TcpClientStatusEvent -= onStatus;
            // The client's status alone does not show that the server's accept handler has run, so
            // the server's side is checked as well.
            server.WaitForClient();
            return server;
        }

        /// <summary>
        /// The notifier's window, loaded from a settings file of its own data folder as the program
        /// starts it; Dispose closes it as the user does.
        /// </summary>
        private sealed class NotifierWindow : IDisposable
        {
            /// <summary>
            /// Creating a Windows Forms control installs a WindowsFormsSynchronizationContext on
            /// the thread. The previous context is therefore captured here, before the form exists,
            /// and restored in Dispose.
            /// </summary>
            private readonly SynchronizationContext context = SynchronizationContext.Current;
            /// <summary>
            /// Both notifier folders are saved here so that Dispose can restore them.
            /// </summary>
            private readonly string folder = NotifierConstants.Log4OMCommunicatorFolder;
            private readonly string logFolder = NotifierConstants.Log4OMCommunicatorLogFolder;
            public readonly CommunicatorForm Form;

            /// <summary>
            /// Field initializers run before the constructor body, so this temp folder already
            /// exists when the constructor points the notifier's folder at it.
            /// </summary>
            public readonly string Folder = TempFolder();

            public NotifierWindow(ProgramConfig config)
            {
                // Order matters here: the folder has to be set before SaveConfig runs and before
                // the form is constructed, or both would use the previous folder.
                NotifierConstants.Log4OMCommunicatorFolder = Folder;
                new Log4OmCommunicator.BL.FileManagement().SaveConfig(config);
                Form = new CommunicatorForm();
                // The import timers tick at once instead of every 15 and 5 seconds.
                Field<System.Windows.Forms.Timer>(Form, "adifMonitorTimer").Interval = 100;
                Field<System.Windows.Forms.Timer>(Form, "fldigiTimer").Interval = 100;
                Form.Show();
            }

            /// <summary>
            /// Gives typed access by name to any private control field of the form, through Field.
            /// </summary>
            public T Control<T>(string name)
            {
                return Field<T>(Form, name);
            }

            public void Dispose()
            {
                // Closes and disposes the window as the user would. The static folders and config
                // are then restored, and the thread's synchronization context is put back so the
                // next test does not post to a disposed window.
                Form.Close();
                Form.Dispose();
                NotifierConstants.Log4OMCommunicatorFolder = folder;
                NotifierConstants.Log4OMCommunicatorLogFolder = logFolder;
                StorageFile.TheProgramConfig = new ProgramConfig();
                SynchronizationContext.SetSynchronizationContext(context);
            }
        }

        /// <summary>A local GNTP (Growl) server: keeps each request and answers -OK.</summary>
        private sealed class Growl : IDisposable
        {
            /// <summary>
            /// Port 0 lets the system choose a port, and Port reads the actual number once Start
            /// has run.
            /// </summary>
            private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            /// <summary>
            /// Filled by the accept loop's thread and taken by the test with a timeout.
            /// </summary>
            public readonly BlockingCollection<string> Requests = new BlockingCollection<string>();

            public Growl()
            {
                listener.Start();
                Task.Run(() =>
                {
                    // Handles one connection at a time: it reads one request, writes one answer,
                    // then disposes the client.
                    while (true)
                    {
                        using (TcpClient client = listener.AcceptTcpClient())
                        {
                            NetworkStream stream = client.GetStream();
                            string request = string.Empty;
                            byte[] buffer = new byte[65536];
                            // Appends decoded chunks until the text ends with an empty line, so a
                            // request split across several reads is joined before it is stored.
                            while (!request.EndsWith("\r\n\r\n"))
                                request += Encoding.UTF8.GetString(buffer, 0, stream.Read(buffer, 0, buffer.Length));
                            Requests.Add(request);
                            // Every request gets the same success answer, whatever its type.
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
            /// <summary>
            /// Same port-0 pattern as the GNTP listener, with the port read through Port after
            /// Start.
            /// </summary>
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
                            // Sends the 220 greeting before reading any command.
                            writer.WriteLine("220 localhost");
                            for (string line; (line = reader.ReadLine()) != null;)
                            {
                                // Every command line is kept, so MAIL FROM and RCPT TO appear in
                                // the stored mail for the tests to check.
                                mail.AppendLine(line);
                                // After DATA the server answers 354 and copies body lines up to
                                // the lone dot. At that point line holds ".", which does not start
                                // with QUIT, so the loop answers 250 OK for the accepted message.
                                if (line.StartsWith("DATA"))
                                {
                                    writer.WriteLine("354 go on");
                                    while ((line = reader.ReadLine()) != ".") mail.AppendLine(line);
                                }
                                // QUIT gets 221 and ends the session. A client that just closes
                                // makes ReadLine return null, which ends the loop too.
                                if (line.StartsWith("QUIT"))
                                {
                                    writer.WriteLine("221 bye");
                                    break;
                                }
                                writer.WriteLine("250 OK");
                            }
                            // The mail is stored only when the session ends, so a test's TryTake
                            // completes after QUIT or after the client closes.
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
            // The database is built in a temp folder from the two SQL scripts copied out of the
            // test output folder.
            string folder = TempFolder();
            foreach (string script in new[] { "Log4OM2.sql", "dbDeploy.sql" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, script), folder + script);
            // The program folder, log folder and status path all point at the temp folder before
            // the database is deployed.
            Constants.Log4OMFolder = folder;
            Constants.Log4OMLogFolder = folder + "Log/";
            Storage.StatusPath = folder;
            // Deploys the database, points the user configuration at the new file, then connects.
            // The assert stops the test here if the connection fails.
            DatabaseManagement.DeployDatabase(folder + "log.sqlite");
            Storage.TheUserConfiguration.DbConfiguration.Path = folder + "log.sqlite";
            Assert.True(DatabaseManagement.Connect(DatabaseTypes.SqlLite));

            int port = FreePort();
            // The HTTP endpoint uses this port, and the service's TCP port is set to the next
            // number.
            Storage.TheUserConfiguration.WcfConfiguration.Port = port;
            Storage.TheUserConfiguration.WcfConfiguration.TcpPort = port + 1;
            QSO added = null;
            string edited = null;
            // The handlers only record what the service raised, so the test can compare it after
            // each call.
            WCFManagement.WCFAddQsoHandler onAdd = qso => added = qso;
            WCFManagement.WCFOpenQsoForEditHandler onEdit = id => edited = id;
            WCFManagement.WCFAddQsoEvent += onAdd;
            WCFManagement.WCFOpenQsoForEditEvent += onEdit;
            // The address as the settings window hands it over: without a scheme.
            WCFManagement.RunServices("localhost:" + port + "/OMService/Test");
            // Mono's transaction-flow channel would leave a TransactionScope on the test's thread.
            var binding = new WSHttpBinding(SecurityMode.None).CreateBindingElements();
            binding.Remove<TransactionFlowBindingElement>();
            // The client names the http scheme itself and targets the same path the service was
            // given.
            var factory = new ChannelFactory<IWCFService>(new CustomBinding(binding), "http://localhost:" + port + "/OMService/Test");
            try
            {
                // GetStatus reports the host state as text: Opened after RunServices, Closed after
                // StopServices.
                Assert.Equal("Opened", WCFManagement.GetStatus());
                IWCFService service = factory.CreateChannel();
                // ConnectionTest makes one round trip before any data call.
                Assert.True(service.ConnectionTest());

                // AddQSO takes an ADIF record, and the add event carries the parsed call to the
                // test.
                Assert.True(service.AddQSO("<EOH><CALL:5>G4ABC <QSO_DATE:8>20240101 <TIME_ON:4>1200 <BAND:3>20m <MODE:3>SSB <EOR>"));
                Assert.Equal("G4ABC", added.Call);

                // UpdateQSO succeeds for a record with a CALL field and returns false for one
                // without it.
                Assert.True(service.UpdateQSO("<CALL:6>EA8XYZ <QSO_DATE:8>20240102 <TIME_ON:4>0800 <BAND:3>40m <MODE:2>CW <EOR>"));
                Assert.False(service.UpdateQSO("<QSO_DATE:8>20240102 <EOR>"));
                // The list holds only the record from UpdateQSO: with 0 and 10 it returns exactly
                // EA8XYZ, and with 2 and 10 it returns nothing. The record from AddQSO reaches the
                // test through the event only.
                Log page = service.GetQslList(null, null, 0, 10);
                Assert.Equal("EA8XYZ", Assert.Single(page).Call);
                Assert.Empty(service.GetQslList(null, null, 2, 10));
                // The ADIF export for the same arguments contains the call field, compared without
                // regard to case.
                Assert.Contains("<CALL:6>EA8XYZ", service.GetQslAdif(null, null, 0, 10), StringComparison.OrdinalIgnoreCase);

                // EditQSO raises the edit event with the record's id as text.
                Assert.True(service.EditQSO(page[0].QsoId));
                Assert.Equal(page[0].QsoId.ToString(), edited);
                ((IClientChannel)service).Close();
            }
            finally
            {
                // Runs in finally, so a failed assertion still aborts the client factory, stops
                // the host and removes both handlers.
                factory.Abort();
                WCFManagement.StopServices();
                WCFManagement.WCFAddQsoEvent -= onAdd;
                WCFManagement.WCFOpenQsoForEditEvent -= onEdit;
            }
            // Checked after StopServices has run in the finally block.
            Assert.Equal("Closed", WCFManagement.GetStatus());
            // Opening the host leaves no transaction that the program's own database work would join.
            Assert.Null(System.Transactions.Transaction.Current);
        }

        [Fact]
        public void TcpServer_NamesTheQsoToDelete_AndRestartingOrStoppingTellsTheNotifierToStop()
        {
            // Blocking collections and events let the test wait for work that the server and
            // client do on their own threads.
            var deleted = new BlockingCollection<QSO>();
            var stopped = new ManualResetEventSlim();
            var exited = new ManualResetEventSlim();
            // The server raises DelQsoEvent, and the two StorageFile events are the notifier's
            // shutdown signals.
            ServerEvents.DelQsoHandler onDelete = qso => deleted.Add(qso);
            StorageFile.ShutdownHandler onStop = () => stopped.Set();
            StorageFile.ShutdownApplicationHandler onExit = () => exited.Set();
            ServerEvents.DelQsoEvent += onDelete;
            StorageFile.ShutdownEvent += onStop;
            StorageFile.ShutdownApplicationEvent += onExit;
            try
            {
                using (LogbookServer server = ConnectNotifier())
                {
                    // A QSO message with the DEL_ADIF action carries the ADIF record and its
                    // source as named items.
                    var message = new TCPMessage { MessageType = MessageTypeEnum.QsoMessage, MessageAction = "DEL_ADIF" };
                    message.Items.Add(new TCPMessageItem("ADIF_STRING", "<EOH><CALL:6>DL1ABC <QSO_DATE:8>20240315 <TIME_ON:4>1234 <EOR>"));
                    message.Items.Add(new TCPMessageItem("SOURCE", "Test"));
                    TCPClientManager.SendMessage(message);
                    QSO qso;
                    // The server parses the ADIF and raises the delete event, and the call and
                    // date are then compared.
                    Assert.True(deleted.TryTake(out qso, 5000));
                    Assert.Equal(new[] { "DL1ABC", "20240315" }, new[] { qso.Call, qso.QsoDate });

                    // Services > TCP restarts the server and its notifier: the running one exits first.
                    Task.Run(() => TCPServer.RunServices(server.Port)).Wait();
                    // exited is awaited and then Reset, so the wait further down sees only the
                    // event raised by stopping.
                    Assert.True(exited.Wait(5000));
                    exited.Reset();
                    // The client reconnects to the same port, and WaitForClient confirms the
                    // server holds one session again.
                    Task.Run(() => TCPClientManager.Connect("127.0.0.1", server.Port)).Wait();
                    server.WaitForClient();

                    // Stopping has to raise the shutdown event within 5 seconds.
                    TCPServer.StopServices();
                    Assert.True(stopped.Wait(5000));
                    // The notifier program exits too.
                    Assert.True(exited.Wait(5000));
                }
            }
            finally
            {
                ServerEvents.DelQsoEvent -= onDelete;
                StorageFile.ShutdownEvent -= onStop;
                StorageFile.ShutdownApplicationEvent -= onExit;
            }
        }

        [Fact]
        public void Push_TheLogbooksSpotAlertIsSentToGrowl()
        {
            // The GNTP listener starts before the connect. The push settings come after
            // ConnectNotifier, which replaces the program config.
            using (var growl = new Growl())
            using (ConnectNotifier())
            {
                StorageFile.TheProgramConfig.GrowlServer = "127.0.0.1";
                StorageFile.TheProgramConfig.GrowlPort = growl.Port;
                // The first request the listener receives has to be the registration, before any
                // notification.
                NotificationManagement.StartPushTimer();
                try
                {
                    string request;
                    Assert.True(growl.Requests.TryTake(out request, 5000));
                    Assert.StartsWith("GNTP/1.0 REGISTER NONE", request);

                    // A push sent through the server's events reaches the listener as NOTIFY, with
                    // title and text as headers and High priority written as 1.
                    ServerEvents.SendPush("DX spot", "DL1ABC on 14.025", "Spot", NotificationPriority.High);
                    Assert.True(growl.Requests.TryTake(out request, 5000));
                    Assert.StartsWith("GNTP/1.0 NOTIFY NONE", request);
                    Assert.Contains("Notification-Title: DX spot\r\nNotification-Text: DL1ABC on 14.025\r\nNotification-Priority: 1\r\n", request);
                }
                finally
                {
                    // Stopped in finally so that no timer keeps sending after the test.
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
                StorageFile.CommunicatorRunning = false; // the settings are open to change while stopped
                // Set after ConnectNotifier, which replaces the config. The RCPT TO check shows
                // that the sender address is also the test mail's recipient.
                StorageFile.TheProgramConfig.SmtpFrom = "station@example.org";
                StorageFile.TheProgramConfig.SmtpServer = "127.0.0.1";
                StorageFile.TheProgramConfig.SmtpServerPort = smtp.Port;
                using (var settings = new GrowlSmtpSettingsForm())
                {
                    settings.Show();
                    // Clicking the form's first button sends the test mail to the local SMTP
                    // listener.
                    Field<Button>(settings, "button1").PerformClick();
                }
                string mail;
                // The listener stores the mail when the session ends, so this waits up to 5
                // seconds for the whole session.
                Assert.True(smtp.Mails.TryTake(out mail, 5000));
                Assert.Contains("RCPT TO:<station@example.org>", mail);

                // From here on, mails go through the timer's queue.
                NotificationManagement.StartEmailTimer();
                try
                {
                    // Two alerts with the same recipient and subject arrive as one mail holding
                    // both bodies in send order. The longer wait covers the timer.
                    ServerEvents.SendEmail(new List<string> { "dx@example.org" }, "New one", "DL1ABC");
                    ServerEvents.SendEmail(new List<string> { "dx@example.org" }, "New one", "EA8XYZ");
                    Assert.True(smtp.Mails.TryTake(out mail, 10000));
                    Assert.Contains("RCPT TO:<dx@example.org>", mail);
                    Assert.Contains("Subject: New one", mail);
                    // An index above zero means DL1ABC was found after the envelope lines, and the
                    // comparison shows that EA8XYZ follows it.
                    Assert.True(mail.IndexOf("DL1ABC") < mail.IndexOf("EA8XYZ") && mail.IndexOf("DL1ABC") > 0);
                    // The queue is empty once the combined mail has been sent.
                    Assert.Empty(StorageFile.EmailList);
                }
                finally
                {
                    NotificationManagement.StopEmailTimer();
                }
            }
        }

        /// <summary>
        /// A local fldigi: answers each XML-RPC call with a value of the type its method returns.
        /// </summary>
        private static HttpListener Fldigi(int port, BlockingCollection<string> calls)
        {
            // Listens over HTTP on the given port and records each request body before answering
            // it.
            var fldigi = new HttpListener();
            fldigi.Prefixes.Add("http://127.0.0.1:" + port + "/");
            fldigi.Start();
            Task.Run(() =>
            {
                while (fldigi.IsListening)
                {
                    HttpListenerContext call = fldigi.GetContext();
                    string body = new StreamReader(call.Request.InputStream).ReadToEnd();
                    calls.Add(body);
                    // rig.set_frequency is answered with a double and every other method with a
                    // string.
                    string value = body.Contains("rig.set_frequency") ? "<double>0</double>" : "<string>rx</string>";
                    byte[] answer = Encoding.UTF8.GetBytes("<?xml version=\"1.0\"?><methodResponse><params><param><value>" + value + "</value></param></params></methodResponse>");
                    call.Response.ContentType = "text/xml";
                    call.Response.OutputStream.Write(answer, 0, answer.Length);
                    // Close sends the response and ends that call, so the next GetContext can take
                    // the next request.
                    call.Response.Close();
                }
            });
            // Disposing the returned listener stops it, which the tests do through using.
            return fldigi;
        }

        [Fact]
        public void Notifier_ConnectsAtStart_ShowsTheRigAndTurnsTheRotator_ReconnectsAndStops()
        {
            // A UDP socket on an ephemeral loopback port receives the rotator commands.
            using (var rotator = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            using (var server = new LogbookServer())
            {
                // With AutoStart the window connects to the test server's port when shown, and
                // with push off nothing is sent to a GNTP server.
                var config = new ProgramConfig { AutoStart = true, Log4OmServerTCPPort = server.Port, GrowlEnabled = false };
                // Rotator output goes to the UDP socket's port, with the azimuth included.
                config.PstConfiguration.RunPstRotator = true;
                config.PstConfiguration.PortPstRotator = ((IPEndPoint)rotator.Client.LocalEndPoint).Port;
                config.PstConfiguration.PstRotatorAzimuth = true;
                using (var window = new NotifierWindow(config))
                {
                    var status = window.Control<ToolStripStatusLabel>("statusLabel");
                    // Polls the status label while pumping messages until the form shows it is
                    // connected.
                    Assert.True(PumpUntil(() => status.Text.StartsWith("Connected")));
                    // The status file in the window's own folder and the log file in the log
                    // folder both record the start.
                    Assert.Contains("TCPSTATUS = CONNECTED", File.ReadAllText(window.Folder + "Log4OmCommunicatorStatus.ini"));
                    Assert.Contains("Communicator Running!", File.ReadAllText(NotifierConstants.Log4OMCommunicatorLogFolder + StorageFile.LogFileName));
                    server.WaitForClient();

                    // Marks CAT as running before the rig data is sent, and the form then reports
                    // it as CAT on.
                    Storage.CATRunning = true;
                    // 14074 on VFO A, used for both receive and transmit, falls inside the 20m
                    // range of the server's band plan. USB and FT8 go to the mode and log-mode
                    // labels.
                    ServerEvents.UpdatedRigInformation(new RadioInformation { VfoA = 14074m, RxVfo = RadioInformation.VFO.VfoA, TxVfo = RadioInformation.VFO.VfoA, Mode = "USB", ModeForLog = "FT8" });
                    Assert.True(PumpUntil(() => window.Control<Label>("BandLabel").Text == "20m"));
                    // The band label is polled first, and the other four labels are then read
                    // once.
                    Assert.Equal(new[] { "CAT on", "USB", "FT8", "14074" }, new[] { "CatStatusLabel", "ModeLabel", "LogModeLabel", "FrequencyLabel" }.Select(name => window.Control<Label>(name).Text));

                    // Turning the beam to azimuth 123 sends one PST datagram to the rotator port.
                    ServerEvents.RotateBeam(123, "JA1ABC", 14025m);
                    // Available counts the bytes received, so the poll ends once the datagram has
                    // arrived.
                    Assert.True(PumpUntil(() => rotator.Available > 0));
                    var from = new IPEndPoint(IPAddress.Any, 0);
                    // from receives the sender's address and is not checked.
                    Assert.Equal("<PST><AZIMUTH>123</AZIMUTH></PST>", Encoding.ASCII.GetString(rotator.Receive(ref from)));

                    // The logbook drops the link: the reconnect button shows and connects again.
                    TCPServer.ForceDisconnect();
                    // The reconnect button appears after the link drops, and clicking it connects
                    // again.
                    var reconnect = window.Control<Button>("reconnectTcpButton");
                    Assert.True(PumpUntil(() => reconnect.Visible));
                    reconnect.PerformClick();
                    Assert.True(PumpUntil(() => status.Text.StartsWith("Connected")));

                    // Shutdown closes the link, shows Closed and enables Start again.
                    window.Control<Button>("shutdownButton").PerformClick();
                    Assert.True(PumpUntil(() => status.Text == "Closed"));
                    Assert.True(window.Control<Button>("startButton").Enabled);

                    // The notifier left once: the logbook still sends to it when it is back.
                    window.Control<Button>("startButton").PerformClick();
                    // After Start the client reconnects, WaitForClient sees one session again, and
                    // a second beam command to azimuth 45 has to arrive.
                    Assert.True(PumpUntil(() => status.Text.StartsWith("Connected")));
                    server.WaitForClient();
                    ServerEvents.RotateBeam(45, "JA1ABC", 14025m);
                    Assert.True(PumpUntil(() => rotator.Available > 0));
                    Assert.Equal("<PST><AZIMUTH>45</AZIMUTH></PST>", Encoding.ASCII.GetString(rotator.Receive(ref from)));
                }
            }
        }

        [Fact]
        public void Notifier_GivesFldigiTheRigFrequencyAndMode_AndForwardsFldigisLog()
        {
            // calls collects the XML-RPC request bodies, and added collects the QSOs the server
            // reports.
            var calls = new BlockingCollection<string>();
            var added = new BlockingCollection<QSO>();
            ServerEvents.AddQsoHandler onAdd = qso => added.Add(qso);
            ServerEvents.AddQsoEvent += onAdd;
            int port = FreePort();
            // The log file holds one ADIF record, with call FL1D.
            string log = TempFolder() + "logbook.adif";
            File.WriteAllText(log, "<EOH>\n<CALL:4>FL1D <QSO_DATE:8>20240315 <TIME_ON:4>1234 <BAND:3>20m <MODE:4>PSK31 <EOR>\n");
            // fldigi's log is read once it has not been written for two seconds.
            File.SetLastWriteTimeUtc(log, DateTime.UtcNow.AddMinutes(-1));
            try
            {
                // The XML-RPC listener, the server and the window are disposed in reverse order at
                // the end.
                using (Fldigi(port, calls))
                using (var server = new LogbookServer())
                using (var window = new NotifierWindow(new ProgramConfig
                {
                    AutoStart = true, Log4OmServerTCPPort = server.Port, GrowlEnabled = false,
                    FlDigiEnabled = true, FlDigiSendFreq = true, FlDigiAddress = "127.0.0.1", FlDigiPort = port, FlDigiAdifPath = log
                }))
                {
                    QSO qso = null;
                    // The record from the log file reaches the server's add event through the 100
                    // ms import timer that the window sets.
                    Assert.True(PumpUntil(() => added.TryTake(out qso)));
                    Assert.Equal("FL1D", qso.Call);

                    server.WaitForClient();
                    // Rig data is sent only after the server knows the client, so it reaches the
                    // notifier.
                    Storage.CATRunning = true;
                    ServerEvents.UpdatedRigInformation(new RadioInformation { VfoA = 14074m, RxVfo = RadioInformation.VFO.VfoA, TxVfo = RadioInformation.VFO.VfoA, Mode = "USB", ModeForLog = "FT8" });
                    // Waits for two calls. The frequency 14074 is sent as 14074000, a factor of
                    // 1000, and the mode sent is ModeForLog, FT8, not Mode, USB.
                    Assert.True(PumpUntil(() => calls.Count >= 2));
                    // Take returns calls in arrival order, so the frequency has to be set before
                    // the mode.
                    Assert.Contains("<methodName>rig.set_frequency</methodName><params><param><value><double>14074000</double>", calls.Take());
                    Assert.Contains("<methodName>rig.set_mode</methodName><params><param><value><string>FT8</string>", calls.Take());
                }
            }
            finally
            {
                ServerEvents.AddQsoEvent -= onAdd;
            }
        }

        [Fact]
        public void Notifier_ForwardsTheQsosOfItsListenersAndOfTheMonitoredFile()
        {
            // Keyed by call, so a datagram that is resent before its QSO is counted writes the
            // same key again, and the count tracks distinct calls.
            var calls = new ConcurrentDictionary<string, QSO>();
            ServerEvents.AddQsoHandler onAdd = qso => calls[qso.Call] = qso;
            ServerEvents.AddQsoEvent += onAdd;
            // The monitored file holds one record.
            string file = TempFolder() + "monitor.adi";
            File.WriteAllText(file, "<EOH>\n<CALL:4>MO1N <QSO_DATE:8>20240315 <TIME_ON:4>1234 <BAND:3>20m <MODE:2>CW <EOR>\n");
            // Five inputs feed the server: the monitored file, the TCP add listener, and the UDP
            // ADIF, N1MM and QAR listeners, each on its own free port.
            var config = new ProgramConfig
            {
                AutoStart = true, GrowlEnabled = false, AdifMonitorForImportEnabled = true, AdifMonitorForImportFilename = file,
                UdpAdifIncomingEnabled = true, UdpAdifIncomingPort = FreePort(), UdpIncomingN1MMEnabled = true, UdpN1MMIncomingPort = FreePort(),
                UdpIncomingQarTestEnabled = true, UdpQarIncomingPort = FreePort(), TcpIncomingAddMessageEnabled = true, TcpIncomingPort = FreePort()
            };
            // Each UDP port maps to the text its listener parses: an ADIF record and two XML
            // contact formats.
            var datagrams = new Dictionary<int, string>
            {
                { config.UdpAdifIncomingPort, "<CALL:4>UD1P <QSO_DATE:8>20240315 <TIME_ON:4>1235 <BAND:3>20m <MODE:2>CW <EOR>" },
                { config.UdpN1MMIncomingPort, "<contactinfo><qso_add_record><qso_date>20240315123600</qso_date><callsign>NM1M</callsign><txfreq>1407400</txfreq><application>FT8</application><tx_pwr>100</tx_pwr></qso_add_record></contactinfo>" },
                { config.UdpQarIncomingPort, "<contactinfo><call>QA1R</call><timestamp>2024-03-15 12:38:00</timestamp><band>14000</band><mode>SSB</mode><rsttx>59</rsttx><rstrx>57</rstrx></contactinfo>" }
            };
            try
            {
                using (var server = new LogbookServer())
                {
                    // The server port is known only once the server exists, so it is set on the
                    // config before the window saves it.
                    config.Log4OmServerTCPPort = server.Port;
                    using (var window = new NotifierWindow(config))
                    using (var sender = new UdpClient())
                    {
                        Assert.True(PumpUntil(() => window.Control<ToolStripStatusLabel>("statusLabel").Text.StartsWith("Connected")));
                        // The TCP listener receives one ADIF record, and the using closes the
                        // connection after the write.
                        using (var client = new TcpClient("127.0.0.1", config.TcpIncomingPort))
                        {
                            byte[] adif = Encoding.UTF8.GetBytes("<CALL:4>TC1P <QSO_DATE:8>20240315 <TIME_ON:4>1237 <BAND:3>20m <MODE:2>CW <EOR>");
                            client.GetStream().Write(adif, 0, adif.Length);
                        }
                        // The listeners may not be bound yet: each datagram is sent until its QSO is in.
                        Assert.True(PumpUntil(() =>
                        {
                            foreach (var datagram in datagrams)
                            {
                                byte[] bytes = Encoding.UTF8.GetBytes(datagram.Value);
                                sender.Send(bytes, bytes.Length, "127.0.0.1", datagram.Key);
                            }
                            Thread.Sleep(100);
                            // Allows up to ten seconds. On failure, the message lists the calls
                            // that did arrive.
                            return calls.Count == 5;
                        }, 10000), string.Join(",", calls.Keys));
                        // The three UDP listeners report themselves as running.
                        Assert.True(StorageFile.QarTestRunning && StorageFile.N1MMRunning && StorageFile.UdpRunning);
                    }
                }
                // Checked after the window has closed: the sorted keys list one call from each of
                // the five sources.
                Assert.Equal(new[] { "MO1N", "NM1M", "QA1R", "TC1P", "UD1P" }, calls.Keys.OrderBy(call => call));
                // The QAR timestamp supplies the date and the hour and minute of TimeOn, so
                // 12:38:00 gives 1238.
                Assert.Equal(new[] { "20240315", "1238" }, new[] { calls["QA1R"].QsoDate, calls["QA1R"].TimeOn.Substring(0, 4) });
                // QARTest's tx fields are what the other station sent, as its serials are read.
                Assert.Equal(new[] { "59", "57" }, new[] { calls["QA1R"].RstRcvd, calls["QA1R"].RstSent });
                // N1MM's tx_pwr of 100 arrives as a decimal power of 100.
                Assert.Equal(100m, calls["NM1M"].TxPwrDecimal);
            }
            finally
            {
                ServerEvents.AddQsoEvent -= onAdd;
            }
        }

        [Fact]
        public void Webcam_TheFrameIsUploadedToHrdLogWithTheUsersKey()
        {
            // HRDLog's stand-in at the address of the notifier's settings.
            using (var hrdLog = new OnlineServices.Server(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OnlineServicesData"), 8089, FreePort()))
            using (var window = new NotifierWindow(new ProgramConfig { GrowlEnabled = false }))
            {
                // Started before any upload so that it can receive one.
                hrdLog.Start();
                // The webcam tab is selected before its controls are used.
                window.Control<TabControl>("mainTabControl").SelectedTab = window.Control<TabPage>("controlTabPage");
                // The trailing space is trimmed, since the upload is stored under G4ABC.
                window.Control<TextBox>("hrdLogUserBox").Text = "G4ABC ";
                // Without the upload code nothing is uploaded, and Start stays usable.
                window.Control<Button>("startButton2").PerformClick();
                // Without an upload code, Start stays enabled and no upload is stored.
                Assert.True(window.Control<Button>("startButton2").Enabled);
                Assert.Empty(hrdLog.Webcams);

                // With an upload code, Start enables Stop, and Stop enables Start again and logs
                // the stop.
                window.Control<TextBox>("hrdLogUploadCodeBox").Text = "HRDCODE1";
                window.Control<Button>("startButton2").PerformClick();
                Assert.True(window.Control<Button>("stopButton").Enabled);
                window.Control<Button>("stopButton").PerformClick();
                Assert.True(window.Control<Button>("startButton2").Enabled);
                Assert.Contains("Stopped HRDLog Webcam Update", File.ReadAllText(NotifierConstants.Log4OMCommunicatorLogFolder + StorageFile.LogFileName));
                // The stored upload for the trimmed user begins with the two bytes the test
                // expects.
                Assert.Equal(new byte[] { 0xFF, 0xD8 }, hrdLog.Webcams["G4ABC"].Take(2));
            }
        }

        [Fact]
        public void Dialogs_ConfigurationIsKeptOnlyWhileStopped_AndStatisticsShowTheQueues()
        {
            // A fresh config and one queued mail give known values for both dialogs.
            StorageFile.TheProgramConfig = new ProgramConfig();
            StorageFile.EmailList.Add(new EmailQueue());
            try
            {
                using (var configuration = new ConfigurationForm())
                {
                    configuration.Show();
                    // While the program is running, closing the form leaves the stored port at
                    // 8081. Once stopped, the same change to 9090 is kept.
                    Field<NumericUpDown>(configuration, "serverPortBox").Value = 9090;
                    StorageFile.CommunicatorRunning = true;
                    configuration.Close();
                    Assert.Equal(8081, StorageFile.TheProgramConfig.Log4OmServerTCPPort);
                }
                StorageFile.CommunicatorRunning = false;
                using (var configuration = new ConfigurationForm())
                {
                    configuration.Show();
                    Field<NumericUpDown>(configuration, "serverPortBox").Value = 9090;
                    configuration.Close();
                    Assert.Equal(9090, StorageFile.TheProgramConfig.Log4OmServerTCPPort);
                }
                using (var statistics = new StatisticsForm())
                {
                    statistics.Show();
                    // The row labelled E-mails queued shows the single queued item as 1.
                    ListViewItem queued = Field<ListView>(statistics, "statisticsList").Items.Cast<ListViewItem>().Single(item => item.Text == "E-mails queued");
                    Assert.Equal("1", queued.SubItems[1].Text);
                }
            }
            finally
            {
                // The running flag, mail queue and config are reset, so later tests start from
                // known values.
                StorageFile.CommunicatorRunning = false;
                StorageFile.EmailList.Clear();
                StorageFile.TheProgramConfig = new ProgramConfig();
            }
        }

        [Fact]
        public void TcpClient_KeepsTheLinkToTheLogbookAlive()
        {
            // A plain listener accepts the client's connection so the bytes it sends can be read
            // directly.
            var logbook = new TcpListener(IPAddress.Loopback, 0);
            logbook.Start();
            try
            {
                StorageFile.TheProgramConfig = new ProgramConfig();
                // Connects from a pool thread, and the accept below completes once the client has
                // connected.
                Task.Run(() => TCPClientManager.Connect("127.0.0.1", ((IPEndPoint)logbook.LocalEndpoint).Port)).Wait();
                using (TcpClient link = logbook.AcceptTcpClient())
                {
                    // Read fails after 8 seconds without data, which bounds the wait for the
                    // keep-alive.
                    link.ReceiveTimeout = 8000;
                    byte[] keepalive = new byte[4];
                    // The keep-alive is four zero bytes, read in a single call.
                    Assert.Equal(4, link.GetStream().Read(keepalive, 0, 4));
                    Assert.Equal(new byte[4], keepalive);
                }
            }
            finally
            {
                // The client is closed before the listener stops.
                TCPClientManager.ForceClose();
                logbook.Stop();
            }
        }
    }
}
