using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using OnlineServices;
using Xunit;
using Storage = GalvoTra.Storage.Storage;

namespace Tests
{
    /// <summary>
    /// The jobs that go to outside web services, run against the stand-in server of
    /// stubs/OnlineServices at the addresses of the program's settings.
    /// </summary>
    public class OnlineJobsTests : IDisposable
    {
        private readonly Server server;
        private readonly string folder;
        private readonly UserConfiguration savedConfiguration = Storage.TheUserConfiguration;
        private readonly string[] savedFolders = { Constants.Log4OMFolder, Constants.Log4OMTemporaryFolder, Constants.Log4OMAwardsFolder, Constants.Log4OMQSLFolder };
        private readonly bool savedConnected = Storage.InternetConnected;
        private readonly SynchronizationContext savedContext = SynchronizationContext.Current;

        public OnlineJobsTests()
        {
            folder = Path.Combine(Path.GetTempPath(), "galvotra-online-" + Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(folder);
            Constants.Log4OMFolder = folder;
            Constants.Log4OMTemporaryFolder = folder + "Temporary/";
            Constants.Log4OMAwardsFolder = folder + "Awards/";
            Constants.Log4OMQSLFolder = folder + "QSL/";
            // The program makes its temporary folder at start.
            Directory.CreateDirectory(Constants.Log4OMTemporaryFolder);
            Storage.TheUserConfiguration = new UserConfiguration { Station_callsign = "G4ABC" };
            server = new Server(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OnlineServicesData"), 8089, 8021, folder + "ftp");
            // An account on each service whose password must be URL-encoded.
            foreach (string service in new[] { "hamqth", "qrz", "qrzcq", "eqsl", "hrdlog", "lotw" })
                server.Accounts.Add(new Account { Service = service, User = "G4ABC", Password = "pw&x=1+#", Callsign = "G4ABC" });
            server.Start();
        }

        public void Dispose()
        {
            server.Stop();
            Storage.TheUserConfiguration = savedConfiguration;
            Constants.Log4OMFolder = savedFolders[0];
            Constants.Log4OMTemporaryFolder = savedFolders[1];
            Constants.Log4OMAwardsFolder = savedFolders[2];
            Constants.Log4OMQSLFolder = savedFolders[3];
            Storage.InternetConnected = savedConnected;
            SynchronizationContext.SetSynchronizationContext(savedContext);
        }

        /// <summary>
        /// A new SQLite log holding one QSO of G4ABC with W1AW, which is returned as read back.
        /// </summary>
        private QSO NewLogWithQso()
        {
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log4OM2.sql"), folder + "Log4OM2.sql");
            string file = folder + "log.sqlite";
            DatabaseManagement.DeployDatabase(file);
            Storage.TheUserConfiguration.DbConfiguration.Path = file;
            Assert.True(DatabaseManagement.Connect(DatabaseTypes.SqlLite));
            DatabaseManagement.CurrentDatabase.SaveQso(new QSO
            {
                Call = "W1AW", QsoDate = "20240601", TimeOn = "120000", Band = "20m", Mode = "SSB", Freq = "14200",
                RstSent = "59", RstRcvd = "57", StationCallsign = "G4ABC", Action = QsoAction.Insert
            });
            return LoggedQso();
        }

        private static QSO LoggedQso()
        {
            return DatabaseManagement.CurrentDatabase.GetLog().Single();
        }

        /// <summary>
        /// The main window as Launcher builds it, before it is shown (its Load handler not run).
        /// </summary>
        private static LogOMUI.Log4OMMainWindow NewMainWindow()
        {
            return new LogOMUI.Log4OMMainWindow(new string[0]);
        }

        private static object Call(object target, string method, params object[] arguments)
        {
            return target.GetType().GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(target, arguments);
        }

        private static bool WaitFor(Func<bool> condition, int seconds = 20)
        {
            return Wait(() => condition() ? "" : null, seconds) != null;
        }

        /// <summary>
        /// A web address of the logbook's settings (LogOMUI.Properties.Settings), as the program
        /// reads it.
        /// </summary>
        private static string Setting(string name)
        {
            Type settings = typeof(LogOMUI.Log4OMMainWindow).Assembly.GetType("LogOMUI.Properties.Settings");
            object instance = settings.GetProperty("Default").GetValue(null);
            return settings.GetProperty(name).GetValue(instance).ToString();
        }

        private static T Wait<T>(Func<T> value, int seconds = 20) where T : class
        {
            var until = DateTime.UtcNow.AddSeconds(seconds);
            T result;
            // The window's thread takes what the program posts to it (WebClient completions).
            while ((result = value()) == null && DateTime.UtcNow < until)
            {
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(50);
            }
            return result;
        }

        #region callbook lookup

        /// <summary>
        /// The entry form's deferred lookup as the main window starts it (OnLookupTimerTick with
        /// the links that LoadApplicationState hands on): the callbook of the profile logs in,
        /// looks the call up, asks the QSL manager directory and raises CallsignLookupEvent, which
        /// the main window applies to the form.
        /// </summary>
        [Theory]
        [InlineData(1, "Klaus", "Manager: DL9XYZ")]
        [InlineData(2, "Klaus Becker", "via DL9XYZ (DL9XYZ Direct or bureau-2019)")]
        [InlineData(3, "Klaus Becker", "(ID=DL9XYZ ")]
        public void CallbookLookup_FillsTheQsoOfTheLookupEvent(int source, string name, string manager)
        {
            var c = Storage.TheUserConfiguration;
            c.ExternalSource = source;
            c.HamQthUser = c.QrzComUser = c.QrzCQUser = "G4ABC";
            c.HamQthPassword = c.QrzComPassword = c.QrzCQPassword = "pw&x=1+#";
            HamQthManagement.HamQTHSearchLink = Setting("HamQTHSearchLink");
            HamQthManagement.HamQTHSearchNamespace = Setting("HamQTHSearchNamespace");
            HamQthManagement.IK3QARManagerUrl = Setting("VALDEVEXManagerUrl");
            QrzComManagement.QRZSearchLink = Setting("QRZSearchLink");
            QrzComManagement.QRZSearchNamespace = Setting("QRZSearchNamespace");
            QrzComManagement.VALDEVEXManagerUrl = Setting("VALDEVEXManagerUrl");
            QrzCQManagement.QRZSearchLink = Setting("QRZCQSearchLink");
            QrzCQManagement.QRZSearchNamespace = Setting("QRZCQSearchNamespace");
            QrzCQManagement.IK3QARManagerUrl = Setting("VALDEVEXManagerUrl");
            QSO found = null;
            Storage.CallsignLookupHandler handler = qso => found = qso;
            Storage.CallsignLookupEvent += handler;
            try
            {
                if (source == 1)
                    HamQthManagement.SearchHamQTHCallsign("DL1ABC");
                else if (source == 2)
                    QrzComManagement.SearchQrzComCallsign("DL1ABC");
                else
                    QrzCQManagement.SearchQrzCQCallsign("DL1ABC");
                Assert.NotNull(Wait(() => found));
            }
            finally
            {
                Storage.CallsignLookupEvent -= handler;
            }
            Assert.False(found.IsError, found.ErrorMessage);
            Assert.Equal(new object[] { "DL1ABC", name, "230", "JO30LW", 14, 28 }, new object[] { found.Call.ToUpper(), found.Name, found.Dxcc, found.Gridsquare, found.Cqz, found.Ituz });
            Assert.Contains("Koeln", found.Address);
            Assert.DoesNotContain("5Koeln", found.Address);
            Assert.Contains(manager, found.QslVia);
        }

        /// <summary>
        /// A stored session that the callbook no longer knows is renewed once and the lookup goes
        /// on; a refused login or an unknown call comes back as an error QSO.
        /// </summary>
        [Theory]
        [InlineData("expired-session", "hamqth-pw", "DL1ABC", "")]
        [InlineData("", "wrong-pw", "DL1ABC", "Invalid session id")]
        [InlineData("", "hamqth-pw", "XX9XX", "Callsign not found")]
        public void HamQthLookup_RenewsAnExpiredSessionOnce_AndReportsRefusals(string session, string password, string call, string error)
        {
            var c = Storage.TheUserConfiguration;
            c.HamQthUser = "G4ABC";
            c.HamQthPassword = password;
            c.HamQthSessionId = session;

            QSO found = HamQthManagement.Search(call, Setting("HamQTHSearchLink"), Setting("HamQTHSearchNamespace"));

            Assert.Equal(new object[] { error.Length > 0, error, error.Length > 0 ? "" : "Klaus" }, new object[] { found.IsError, found.ErrorMessage ?? "", found.Name ?? "" });
        }

        #endregion

        #region station web page

        /// <summary>
        /// The log grid's "Lookup" command opens the worked station's page of the web callbook
        /// chosen in the profile in the window's browser box.
        /// </summary>
        [Fact]
        public void GridLookup_OpensTheStationsPageOfTheChosenCallbook()
        {
            QSO qso = NewLogWithQso();
            Storage.TheUserConfiguration.ExternalSourceWeb = Constants.ExternalSources.QRZ;
            using (var window = NewMainWindow())
            {
                Call(window, "ProcessQsoCommand", Constants.WebLookupCommand, qso.QsoId.ToString());
                var box = (System.Windows.Forms.TextBox)typeof(LogOMUI.Log4OMMainWindow).GetField("spotCommentTextBox", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(window);
                Assert.Equal(Setting("QRZComLink") + "W1AW", box.Text);
                Assert.Contains("Newington", new WebClient().DownloadString(box.Text));
            }
        }

        #endregion

        #region logbook uploads

        /// <summary>
        /// A new QSO goes to the QRZ.com logbook of the profile's API key when it is saved.
        /// </summary>
        [Fact]
        public void SavedQso_IsUploadedToTheQrzLogbook()
        {
            QSO qso = NewLogWithQso();
            Storage.InternetConnected = true;
            Storage.TheUserConfiguration.QrzcomAutoUpload = true;
            Storage.TheUserConfiguration.QrzcomApiKey = "AB12-CD34-EF56-7890";

            LogOMUI.Log4OMMainWindow.UploadQsoOnline(qso);

            UploadedQso upload = Wait(() => server.Uploads("qrzlogbook").SingleOrDefault());
            Assert.NotNull(upload);
            Assert.Equal(new[] { "G4ABC", "W1AW", "20m", "SSB", "20240601", "1200" },
                new[] { upload.Owner, upload.Record.Get("CALL"), upload.Record.Get("BAND"), upload.Record.Get("MODE"), upload.Record.Get("QSO_DATE"), upload.Record.Get("TIME_ON").Substring(0, 4) });
        }

        /// <summary>
        /// A new QSO goes to HamQTH with the profile's upload account, its password URL-encoded:
        /// the login passes and HamQTH refuses the row (its field names are hidden strings, see the
        /// README) with 400. The debug log shows the refusal, and the upload is not reported as
        /// completed.
        /// </summary>
        [Fact]
        public void SavedQso_IsUploadedToHamQth()
        {
            QSO qso = NewLogWithQso();
            Storage.InternetConnected = true;
            Storage.TheUserConfiguration.HamQthAutomaticUpload = true;
            Storage.TheUserConfiguration.HamQthUserUpload = Storage.TheUserConfiguration.HamQthCallsignUpload = "G4ABC";
            Storage.TheUserConfiguration.HamQthPasswordUpload = "pw&x=1+#";
            bool completed = false;
            var lines = new List<string>();
            HamQthManagement.QsoUploadCompletedHandler onCompleted = () => completed = true;
            LogWriterEventRaiser.DebugLogUpdatedHandler onLine = (message, level) => { lock (lines) lines.Add(message); };
            HamQthManagement.QsoUploadCompletedEvent += onCompleted;
            LogWriterEventRaiser.DebugLogUpdatedEvent += onLine;
            try
            {
                LogOMUI.Log4OMMainWindow.UploadQsoOnline(qso);
                var sender = (System.ComponentModel.BackgroundWorker)typeof(HamQthManagement).GetField("TheQsoSender", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
                Assert.True(WaitFor(() => !sender.IsBusy));
            }
            finally
            {
                HamQthManagement.QsoUploadCompletedEvent -= onCompleted;
                LogWriterEventRaiser.DebugLogUpdatedEvent -= onLine;
            }

            lock (lines)
                Assert.Contains(lines, line => line.Contains("(400) Bad Request"));
            Assert.False(completed);
        }

        /// <summary>
        /// The QRZ.com command of the log grid (main window or QSO archive) uploads the QSO and
        /// marks it uploaded in the log.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void GridQrzUpload_UploadsTheQsoAndMarksIt(bool archive)
        {
            QSO qso = NewLogWithQso();
            Storage.InternetConnected = true;
            Storage.TheUserConfiguration.QrzcomApiKey = "AB12-CD34-EF56-7890";
            if (archive)
                using (var form = new LogOMUI.QSOArchiveForm())
                {
                    form.Show();
                    object grid = form.GetType().GetField("qsoGrid", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(form);
                    Call(grid, "contexMenuStrip_ItemClicked", null, new System.Windows.Forms.ToolStripItemClickedEventArgs(new System.Windows.Forms.ToolStripMenuItem { Name = Constants.QrzComCommand, Tag = qso }));
                }
            else
                using (var window = NewMainWindow())
                    Call(window, "ProcessQsoCommand", Constants.QrzComCommand, qso.QsoId.ToString());

            Assert.True(WaitFor(() => LoggedQso().QrzcomQsoUploadStatus == "Y"));
            Assert.Equal("W1AW", server.Uploads("qrzlogbook").Single().Record.Get("CALL"));
        }

        #endregion

        #region eQSL upload and download

        /// <summary>
        /// eQSL upload (Log > QSL): the window sends the log and lists the service's answer for
        /// each QSO. (The upload row is a hidden string, so the service finds no EQSL_USER in it.)
        /// The other QSL windows open laid out too; the automatic upload adds no row.
        /// </summary>
        [Fact]
        public void EqslUploadWindow_ListsTheAnswerOfTheService()
        {
            NewLogWithQso();
            Storage.InternetConnected = true;
            var c = Storage.TheUserConfiguration;
            (c.EqslUserId, c.EqslPassword, c.EqslHome) = ("G4ABC", "eqsl-pw", "Home");
            Assert.Equal(new[] { "eQSL download", "LoTW upload", "LoTW download" }, new[] { typeof(LogOMUI.QSL.FormDownloadEQSL), typeof(LogOMUI.QSL.FormUploadLOTW), typeof(LogOMUI.QSL.FormDownloadLOTW) }
                .Select(type => { using (var window = (System.Windows.Forms.Form)Activator.CreateInstance(type)) return window.Text; }));
            using (var form = new LogOMUI.QSL.FormUploadEQSL())
            {
                form.Show();
                Call(form, "Eqsl_Click", null, EventArgs.Empty);
                var list = (System.Windows.Forms.ListBox)form.GetType().GetField("listboxEqslResult", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(form);
                Assert.StartsWith("Fail|", Wait(() => list.Items.Count > 0 ? (string)list.Items[0] : null));
                Assert.Contains("EQSL_USER", (string)list.Items[0]);
            }
            // The automatic upload gets the QSO just saved, still an insert: it stays one row.
            QSO saved = LoggedQso();
            (saved.Action, saved.Dirty) = (QsoAction.Insert, true);
            var eqsl = new EqslManagement();
            bool sent = false;
            eqsl.QsoUploadCompletedEvent += () => sent = true;
            eqsl.SendSingleQso(saved, Setting("EqslURL"));
            Assert.True(WaitFor(() => sent));
            Assert.Single(DatabaseManagement.CurrentDatabase.GetLog());
        }

        /// <summary>
        /// eQSL download with card images: W1AW's card for the QSO confirms it in the log and its
        /// image is stored as the QSO's eQSL attachment; a refused login changes nothing.
        /// </summary>
        [Theory]
        [InlineData("pw&x=1+#", true)]
        [InlineData("wrong-pw", false)]
        public void EqslDownload_ConfirmsTheQsoAndStoresTheCard(string password, bool confirmed)
        {
            QSO qso = NewLogWithQso();
            // W1AW's program uploads the card (1202 UTC: within the half hour of the logged QSO).
            string card = "<EQSL_USER:4>W1AW<EQSL_PSWD:8>eqsl-pw2<EOH><CALL:5>G4ABC<QSO_DATE:8>20240601<TIME_ON:4>1202<BAND:3>20m<MODE:3>SSB<RST_SENT:2>57<QSLMSG:3>TNX<EOR>";
            Assert.Contains("Information:", new WebClient().DownloadString(Setting("EqslURL") + "?ADIFData=" + WebUtility.UrlEncode(card)));
            var eqsl = new EqslManagement();
            bool? completed = null;
            var messages = new List<string>();
            eqsl.QsoDownloadCompleteEvent += ok => completed = ok;
            eqsl.SendMessageEvent += message => { lock (messages) messages.Add(message); };
            DateTime lastDownload = new DateTime(2024, 1, 1);
            Storage.TheUserConfiguration.EqslLastDownload = lastDownload;

            eqsl.ReceiveLog("G4ABC", password, "Home", Setting("EqslURLDownload"), Setting("EqslImageURL"), Setting("EqslURLDownloadAdif"),
                Setting("EqslURLInternalDownload"), DateTime.UtcNow.AddDays(-1), true, int.Parse(Setting("EqslDelay")), Setting("EqslBaseUrl"));

            Assert.True(WaitFor(() => completed != null, 30));
            QSO logged = LoggedQso();
            Assert.Equal(new object[] { confirmed, confirmed ? "Y" : "", confirmed ? DateTime.UtcNow.ToString("yyyyMMdd") : "", confirmed ? 1 : 0 },
                new object[] { completed, logged.EqslQslRcvd ?? "", logged.EqslQslrdate ?? "", QSLDocumentManagement.GetQSLFileCount(logged, AttachmentType.EQSL) });
            // Only a completed download moves the time that the next check starts from.
            Assert.Equal(confirmed, WaitFor(() => Storage.TheUserConfiguration.EqslLastDownload != lastDownload, 2));
        }

        #endregion

        #region LoTW

        /// <summary>
        /// LoTW upload: the log is signed by TQSL (its stand-in, version 2.2) for the station
        /// location and the signed file is posted; the accepted QSOs are marked sent. A location
        /// that TQSL doesn't know gives no signed file: nothing is posted or marked.
        /// </summary>
        [Theory]
        [InlineData("Home", true)]
        [InlineData("Portable", false)]
        public void LotwUpload_SignsPostsAndMarksTheQsosSent(string location, bool signed)
        {
            NewLogWithQso();
            Directory.CreateDirectory(folder + "TrustedQSL");
            File.WriteAllText(folder + "TrustedQSL/station_data", "<StationDataFile><StationData name=\"Home\"><CALL>G4ABC</CALL><GRIDSQUARE>IO91IR</GRIDSQUARE></StationData></StationDataFile>");
            // TQSL's folder in the user's configuration folder, where the upload window reads its
            // station locations.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", folder);
            Storage.TheUserConfiguration.LotwExecutablePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "tqsl.exe");
            Storage.TheUserConfiguration.LotwTemporaryPath = folder + "lotw";
            var lotw = new LotwManagement();
            bool? uploaded = null;
            lotw.QsoUploadedEvent += ok => uploaded = ok;
            // The form lists the messages (the service's reply is read only for a listener).
            var messages = new List<string>();
            lotw.SendMessageEvent += message => { lock (messages) messages.Add(message); };
            try
            {
                Assert.Equal(new[] { "Home" }, lotw.ReadLOTWStationData("station_data"));
                lotw.UploadLotw(DatabaseManagement.CurrentDatabase.GetLog(), Setting("LOTWUpload"), "G4ABC", "lotw-pw", location);
                Assert.True(WaitFor(() => uploaded != null, 60));
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
            }

            Assert.True(signed == uploaded, string.Join("\n", messages));
            Assert.Equal(signed ? "Y" : "", LoggedQso().LotwQslSent ?? "");
            Assert.Equal(signed ? new[] { "G4ABC W1AW IO91IR" } : new string[0],
                server.Uploads("lotw").Select(u => u.Owner + " " + u.Record.Get("CALL") + " " + u.Record.Get("MY_GRIDSQUARE")));
        }

        /// <summary>
        /// LoTW download: the QSOs that W1AW confirmed by its own upload come back as the
        /// confirmation report and mark the logged QSO LoTW received.
        /// </summary>
        [Fact]
        public void LotwDownload_ReadsTheConfirmationsOfTheOtherStation()
        {
            NewLogWithQso();
            foreach (var station in new[] { ("G4ABC", "W1AW", "1200"), ("W1AW", "G4ABC", "1215") })
            {
                string signed = folder + station.Item1 + ".tq8";
                File.WriteAllBytes(signed, Server.Gzip(System.Text.Encoding.UTF8.GetBytes("<STATION_CALLSIGN:" + station.Item1.Length + ">" + station.Item1
                    + "<EOH><CALL:" + station.Item2.Length + ">" + station.Item2 + "<QSO_DATE:8>20240601<TIME_ON:4>" + station.Item3 + "<BAND:3>20m<MODE:3>SSB<EOR>")));
                Upload.PostFile(new Uri(Setting("LOTWUpload")), null, signed, null, "file", null, null).Close();
            }
            var lotw = new LotwManagement();
            bool? completed = null;
            var messages = new List<string>();
            lotw.QsoDownloadCompleteEvent += ok => completed = ok;
            lotw.SendMessageEvent += message => { lock (messages) messages.Add(message); };

            // A password that holds the query string's own characters goes out URL-encoded.
            lotw.ReceiveLog("G4ABC", "pw&x=1+#", Setting("LOTWDownload"), DateTime.UtcNow.AddDays(-1), "G4ABC");

            Assert.True(WaitFor(() => completed != null, 30));
            Assert.True(completed, string.Join("\n", messages));
            Assert.Contains("Recordes received 1...", messages);
            Assert.Equal("Y", LoggedQso().LotwQslRcvd);
        }

        #endregion

        #region HRDLog

        /// <summary>
        /// The on-air announce of the main window's timer (and its every sixth tick) sends the rig's
        /// frequency to HRDLog, where it shows among the stations on the air.
        /// </summary>
        [Theory]
        [InlineData("AnnounceRxFrequency")]
        [InlineData("SendCurrentFrequency")]
        public void OnAirAnnounce_ShowsTheStationOnHrdLog(string announce)
        {
            bool savedCat = Storage.CATRunning;
            RadioInformation savedRadio = Storage.CurrentRadioInformation;
            Storage.CATRunning = true;
            Storage.CurrentRadioInformation = new RadioInformation { VfoA = 14074m, RxVfo = RadioInformation.VFO.VfoA };
            Storage.TheUserConfiguration.HrdAutoAnnounce = true;
            Storage.TheUserConfiguration.HrdLogUser = "G4ABC";
            Storage.TheUserConfiguration.HrdUploadCode = "pw&x=1+#";
            try
            {
                using (var window = NewMainWindow())
                    Call(window, announce, announce == "SendCurrentFrequency" ? new object[0] : new object[] { null, EventArgs.Empty });
                Assert.True(WaitFor(() => new WebClient().DownloadString(Setting("HrdLogSuperCluster") + "ALL").Contains("<frequency>14074000</frequency>")));
            }
            finally
            {
                Storage.CATRunning = savedCat;
                Storage.CurrentRadioInformation = savedRadio;
            }
        }

        /// <summary>
        /// SuperCluster window: the stations on the air become spots with band, locator and
        /// bearing, and the propagation overlay for the band is merged into the map.
        /// </summary>
        [Fact]
        public void SuperCluster_ListsTheStationsOnTheAirAndMergesTheirMap()
        {
            var saved = (Storage.TheSuperCluster, Storage.TheImageCache, Storage.TheCountries, Storage.TheBandPlan, Storage.TheStatistics);
            string shipped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data") + "/";
            foreach (string file in new[] { "countries.xml", "bandplans_1.xml" })
                File.Copy(shipped + file, folder + file);
            Storage.TheCountries = new FileManagement().LoadCountries();
            Storage.TheBandPlan = new FileManagement().LoadBandPlan(1);
            Storage.TheStatistics = new CountryStatistics(Storage.TheCountries);
            Storage.TheSuperCluster = new SuperClusterItems();
            Storage.TheImageCache = new ImageCaches();
            Storage.TheUserConfiguration.My_gridsquare = "IO91IR";
            try
            {
                // W1AW's program announces it on 20 m.
                new HRDLogManagement().UpdateStatus(14074000m, "FT8", "W1AW", "IC-7300", "W1AW", "HRDCODE2", Setting("HRDLogOnAir"));
                SuperClusterItems spots = Wait(() =>
                {
                    var loaded = new HRDLogManagement().LoadSuperCluster(Setting("HrdLogSuperCluster") + "20m");
                    return loaded.Count > 0 ? loaded : null;
                });
                Assert.NotNull(spots);
                SuperClusterItem spot = spots.Cast<SuperClusterItem>().Single();
                Assert.Equal(new object[] { "W1AW", 14074m, "20m", "FN31PR" }, new object[] { spot.Callsign, spot.Frequency, spot.Band, spot.Locator });
                Assert.InRange(spot.BearingShortPath, 280, 300);

                Storage.TheSuperCluster = spots;
                var map = new System.Drawing.Bitmap(720, 360);
                var images = new ImageManagement();
                string last;
                images.MergeImage(map, "IO91IR", "20m", Setting("HRDImageLink"), out last);
                Assert.True(WaitFor(() => Storage.TheImageCache.GetImageFromCache("20m", "IO91IR")?.ClusterImage != null));
                var merged = (System.Drawing.Bitmap)images.MergeImage(map, "IO91IR", "20m", Setting("HRDImageLink"), out last);
                // The overlay's mark of W1AW's square FN31.
                Assert.NotEqual(0, merged.GetPixel(2 * (180 - 73), 2 * (90 - 41)).A);
                Assert.NotEqual("0", last);
            }
            finally
            {
                (Storage.TheSuperCluster, Storage.TheImageCache, Storage.TheCountries, Storage.TheBandPlan, Storage.TheStatistics) = saved;
            }
        }

        #endregion

        #region reference data

        /// <summary>
        /// The update at start (and the Update menu item) fetches the countries, IOTA list,
        /// ClubLog exceptions and most-wanted ranking, special callsign lists, LoTW users,
        /// award definitions and BRATAVEX summits, and the program takes them in.
        /// </summary>
        [Fact]
        public void ReferenceDataUpdate_TakesInEveryList()
        {
            var saved = (Storage.TheCountries, Storage.TheIotaDatabase, Storage.TheClubLogDatabase, Storage.MostWantedRanking, Storage.TheScl,
                new Dictionary<string, DateTime>(Storage.LoTWusers), Storage.TheActivationProgramList, Storage.TheBratavexDatabase);
            string shipped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data") + "/";
            foreach (string file in new[] { "countries.xml", "activation.l4om", "summitslist.csv", "sotaanasummitfinder.csv", "lotw-user-activity.csv" })
                File.Copy(shipped + file, folder + file);
            // Files of an earlier update: the downloads replace the longer ones whole. The WWFF list
            // fails to download: the local lists (mod.scl, here holding DL0NP) still load, and the
            // earlier WWFF list is kept.
            string[] csv = { "summitslist.csv", "sotaanasummitfinder.csv", "lotw-user-activity.csv" };
            foreach (string file in csv)
                File.AppendAllText(folder + file, new string('x', 1 << 20) + "\nOLD TAIL");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OnlineServicesData/scl/wwff.scl"), folder + "mod.scl");
            File.Copy(folder + "mod.scl", folder + "wwff.scl");
            var settings = (System.Configuration.ApplicationSettingsBase)typeof(LogOMUI.Log4OMMainWindow).Assembly.GetType("LogOMUI.Properties.Settings").GetProperty("Default").GetValue(null);
            string scl = Setting("DownloadSCC");
            settings["DownloadSCC"] = scl + ".missing";
            Storage.TheCountries = new FileManagement().LoadCountries();
            Storage.ActivationProgramListUpdated(new ActivationManagement().GetActivationList());
            try
            {
                using (var window = NewMainWindow())
                {
                    foreach (string update in new[] { "ImportCountries", "ImportIotaDatabase", "ImportClubLogDatabase", "UpdateSpecialCallsigns", "StartBackgroundTask", "UpdateAwardList", "UpdateBratavexData" })
                        Call(window, update, false);

                    Assert.True(WaitFor(() => File.ReadAllText(folder + "countries.xml").Contains("<LastUpdate>2024-06-01</LastUpdate>")), "countries");
                    Assert.True(WaitFor(() => Storage.TheIotaDatabase.GetByIotaGroup("AS-007") != null), "IOTA");
                    Assert.True(WaitFor(() => Storage.TheClubLogDatabase?.Exceptions.Cast<ExceptionRecord>().Any(e => e.Call == "GB2RN") == true), "ClubLog exceptions");
                    Assert.Equal(339, Storage.MostWantedRanking.Cast<MostWantedRank>().Single(r => r.Ranking == 1).Dxcc);
                    Assert.True(WaitFor(() => Storage.TheScl.Items.Cast<SCLItem>().Select(i => i.Callsign).Contains("DL0NP")), "special callsigns");
                    Assert.Contains("GB70RAF", Storage.TheScl.Items.Cast<SCLItem>().Select(i => i.Callsign));
                    Assert.True(File.Exists(folder + "wwff.scl"));
                    Assert.True(WaitFor(() => Storage.LoTWusers.ContainsKey("K1JT")), "LoTW users");
                    Assert.True(WaitFor(() => Storage.TheActivationProgramList.Cast<QsoActivationProgram>().Any(p => p.ActivationProgramCode == "WWFF" && p.LastUpdate == new DateTime(2024, 6, 1))), "awards");
                    Assert.True(WaitFor(() => Storage.TheBratavexDatabase.Cast<Summit>().Any(s => s.SummitCode == "DM/NW-001")), "BRATAVEX");
                    Assert.DoesNotContain("OLD TAIL", string.Concat(csv.Select(file => File.ReadAllText(folder + file))));
                }
            }
            finally
            {
                settings["DownloadSCC"] = scl;
                (Storage.TheCountries, Storage.TheIotaDatabase, Storage.TheClubLogDatabase, Storage.MostWantedRanking, Storage.TheScl, _, Storage.TheActivationProgramList, Storage.TheBratavexDatabase) = saved;
                Storage.LoTWusers.Clear();
                foreach (var user in saved.Item6)
                    Storage.LoTWusers.Add(user.Key, user.Value);
            }
        }

        /// <summary>
        /// Solar data: the daily geomagnetic and solar files (FTP) and the predicted cycle (HTTP)
        /// give the K and A indices, flux and sunspot number of the window's title.
        /// </summary>
        [Fact]
        public void SolarData_LoadsTheIndicesOfTheLatestDay()
        {
            var saved = (Storage.TheGeomagneticDataSerie, Storage.TheDailySolarDataSerie, Storage.ThePredictedSunspotSerie);
            try
            {
                using (var window = NewMainWindow())
                    Call(window, "LoadSolarData", null, null);

                Assert.Equal(new DateTime(2024, 6, 7), Storage.TheDailySolarDataSerie.ActualSolarData.InformationDate);
                Assert.Equal(7, Storage.TheGeomagneticDataSerie.Count);
                Assert.Equal(7, Storage.ThePredictedSunspotSerie.Count);
                Assert.InRange(Storage.TheDailySolarDataSerie.ActualSolarData.RadioFlux, 140, 190);
            }
            finally
            {
                (Storage.TheGeomagneticDataSerie, Storage.TheDailySolarDataSerie, Storage.ThePredictedSunspotSerie) = saved;
            }
        }

        #endregion

        #region status web page

        /// <summary>
        /// Every five minutes the program writes the status page of the latest QSOs into its
        /// template and uploads it by FTP.
        /// </summary>
        [Fact]
        public void StatusWebPage_IsWrittenAndUploadedByFtp()
        {
            NewLogWithQso();
            File.WriteAllText(folder + "template.html", "<html><body><TABLE><????></body></html>");
            WebUpload web = Storage.TheUserConfiguration.WUpload;
            web.WebpageOutputEnabled = true;
            web.WebpageOutputFolder = folder + "web";
            web.WebpageOutputFileName = "logbook.html";
            web.WebpageSourceFile = folder + "template.html";
            web.WebpageQsoCount = 10;
            web.WebpageFtpUpload = true;
            web.WebpageFtpServer = "localhost";
            web.WebpageFtpPort = 8021;
            web.WebpageFtpFolder = "www";
            web.WebpageFtpName = "logbook.html";
            web.WebpageFtpUser = "web";
            web.WebpageFtpPassword = "web-pw";
            Type actions = typeof(LogOMUI.Log4OMMainWindow).GetNestedType("BackgroundActions", System.Reflection.BindingFlags.NonPublic);
            object instance = actions.GetField("Instance").GetValue(null);

            actions.GetMethod("CheckConnectionAndBuildWebpage", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(instance, null);

            string uploaded = File.ReadAllText(folder + "ftp/www/logbook.html");
            Assert.Contains("<td align='center'>W1AW</td>", uploaded);
            Assert.StartsWith("<html><body><TABLE><TR>", uploaded);
        }

        #endregion
    }
}
