using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using GalvoTra.Memory;
using GalvoTra.TCPServer;
using Log4OmCommunicator.BE;
using Log4OmCommunicator.BL;
using Log4OmCommunicator.Storage;
using Log4OmCommunicator.TCPClient;
using LogOMUI;
using Xunit;
using Storage = GalvoTra.Storage.Storage;

namespace Tests
{
    /// <summary>
    /// The radio jobs: CAT (OmniRig stand-in, Hamlib's rigctld dummy rig), frequency memories,
    /// rotator commands and rig status through the notifier, tune reminders, spot alerts, the CW
    /// keyer window, the cluster's telnet link and its note rules.
    /// </summary>
    public class RadioJobsTests
    {
        /// <summary>
        /// The running logbook: the main window on an empty data folder of its own, in an
        /// application domain of its own (the program keeps its state in static classes), driven
        /// through its menu items as a user does.
        /// </summary>
        public sealed class RunningLogbook : MarshalByRefObject
        {
            private Log4OMMainWindow window;

            private T Field<T>(string name)
            {
                return (T)typeof(Log4OMMainWindow).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window);
            }

            /// <summary>Pumps the window's messages until done holds (or the seconds pass).</summary>
            private static bool Pump(Func<bool> done, int seconds)
            {
                var watch = Stopwatch.StartNew();
                while (!done() && watch.Elapsed < TimeSpan.FromSeconds(seconds))
                {
                    Application.DoEvents();
                    Thread.Sleep(20);
                }
                return done();
            }

            /// <summary>Runs work off the window's thread (socket events are raised on their own threads).</summary>
            private static void Run(Action work)
            {
                Task task = Task.Run(work);
                Pump(() => task.IsCompleted, 30);
                task.Wait();
            }

            private string[] Start(string folder, Func<string[]> job)
            {
                return MainWindowThread.Run(folder, shown =>
                {
                    window = shown;
                    Assert.True(Pump(() => Storage.Connected, 60));
                    return job();
                }, 240);
            }

            /// <summary>
            /// The notifier connected to the logbook's TCP server and its PstRotator link on
            /// rotatorPort; CAT through the OmniRig stand-in; a frequency memory double-clicked;
            /// the beam turned, the rig put on USB. Returns the notifier's rig status, the entry
            /// form's frequency and mode and the rotator's datagram.
            /// </summary>
            public string[] CatMemoryAndRotator(string folder, int rotatorPort)
            {
                return Start(folder, () =>
                {
                    int port = ServicesJobsTests.FreePort();
                    StorageFile.TheProgramConfig = new ProgramConfig();
                    StorageFile.TheProgramConfig.PstConfiguration.PortPstRotator = rotatorPort;
                    StorageFile.TheProgramConfig.PstConfiguration.PstRotatorAzimuth = true;
                    TCPManagement.StartPstRotatorService();
                    bool connected = false;
                    TCPClientManager.TcpClientStatusEvent += state => connected |= state.StartsWith("Connected");
                    // The notifier's client runs here, not its program beside the tests.
                    Constants.Log4OMApplicationPath = folder;
                    Run(() => TCPServer.RunServices(port));
                    Run(() => TCPClientManager.Connect("127.0.0.1", port));
                    Assert.True(Pump(() => connected && Storage.TCPRunning, 30));

                    Storage.TheUserConfiguration.SelectedCat = CatSoftwareEnum.OmniRig;
                    Field<ToolStripMenuItem>("rigConnectMenuItem").PerformClick();
                    Assert.True(Pump(() => Storage.CATRunning, 30));
                    // The rig receives on VFO B (A on 40 m), in CW.
                    OmniRigManagement.Rig1.FreqA = 7000000;
                    OmniRigManagement.Rig1.Vfo = OmniRig.RigParamX.PM_VFOB;
                    OmniRigManagement.Rig1.Mode = OmniRig.RigParamX.PM_CW_U;

                    Field<ToolStripMenuItem>("memoryMenuItem").PerformClick();
                    MemoryReminder memory = Application.OpenForms.Cast<Form>().SelectMany(f => f.Controls.OfType<MemoryReminder>()).Single();
                    // A memory kept with more decimals than the rig's Hz need.
                    var node = new TreeNode("14074 -> FT8") { Tag = "14074.50000" };
                    typeof(MemoryReminder).GetMethod("tvMemory_NodeMouseDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic)
                        .Invoke(memory, new object[] { null, new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 2, 0, 0) });
                    Pump(() => StorageFile.Frequency == 14074.5m, 30);

                    var rotator = new UdpClient(new IPEndPoint(IPAddress.Loopback, rotatorPort));
                    rotator.Client.ReceiveTimeout = 30000;
                    Field<NumericUpDown>("antennaAzimuthNumeric").Value = 123;
                    Field<ToolStripMenuItem>("rotatorMenuItem").DropDownItems[0].PerformClick();
                    Task<string> datagram = Task.Run(() =>
                    {
                        var from = new IPEndPoint(IPAddress.Any, 0);
                        return Encoding.ASCII.GetString(rotator.Receive(ref from));
                    });
                    Pump(() => datagram.IsCompleted, 30);
                    rotator.Close();
                    Field<TextBox>("searchTextBox").Text = "ja1abc";
                    Pump(() => StorageFile.SelectedCallsign == "JA1ABC", 30);
                    string cw = Field<RSTControl.ModeControl>("modeControl").Text;
                    OmniRigManagement.Rig1.Mode = OmniRig.RigParamX.PM_SSB_U;
                    Pump(() => Field<RSTControl.ModeControl>("modeControl").Text != cw, 10);
                    string ssb = Field<RSTControl.ModeControl>("modeControl").Text;
                    OmniRigManagement.Rig1.Mode = OmniRig.RigParamX.PM_DIG_U;
                    Pump(() => StorageFile.ModeForLog == "USB", 10);
                    var result = new[] { StorageFile.Frequency.ToString(CultureInfo.InvariantCulture), StorageFile.Band, StorageFile.CatConnected.ToString(),
                        Field<RSTControl.FrequencyControl>("RadioFrequencyPanel").Value.ToString(CultureInfo.InvariantCulture), datagram.Result, StorageFile.SelectedCallsign,
                        cw, ssb, StorageFile.ModeForLog };
                    TCPClientManager.ForceClose();
                    Run(TCPServer.StopServices);
                    TCPManagement.StopPstRotatorService();
                    return result;
                });
            }

            /// <summary>
            /// A tuner with two settings and the reminder window at 14080 kHz; then a spot that
            /// a notification rule alerts, and the alert's "Go". Returns the reminder's load, the
            /// window title, the alert text and the call the entry form took.
            /// </summary>
            public string[] TuneReminderAndSpotAlert(string folder)
            {
                return Start(folder, () =>
                {
                    var antenna = new TuneAntenna { AntennaDescription = "DIPOLE" };
                    antenna.SaveSetting(new TuneSetting { Frequency = 14000m, Band = "20m", TuneValue = 1m, LoadValue = 1m, PlateValue = 1m });
                    antenna.SaveSetting(new TuneSetting { Frequency = 14100m, Band = "20m", TuneValue = 2m, LoadValue = 2m, PlateValue = 2m });
                    var tuner = new TuneReminder { TuneDescription = "AMP" };
                    tuner.SaveAntenna(antenna);
                    Storage.TheTuneReminders.SaveTuner(tuner);
                    Field<ToolStripMenuItem>("tuneReminderMenuItem").PerformClick();
                    Form reminder = Application.OpenForms.Cast<Form>().Single(f => f.GetType().Name == "TuneReminderPopupForm");
                    Storage.ActualFreq = 14080m;
                    Application.DoEvents();
                    string load = reminder.Controls.Find("lblLoad", true)[0].Text;
                    string title = window.Text;

                    Storage.TheProgramConfig.AudioAlertEnabled = true;
                    Storage.TheUserConfiguration.UserNotificationList.Add(new SpotNotification { Enabled = true, DxCallsign = "JA1", AudioAlert = true });
                    var spot = new ClusterItem { Callsign = "JA1ABC", Frequency = 14025m, Country = "Japan", Dxcc = "339", EmissionType = BandPlanEmissionTypeEnum.CW };
                    typeof(Log4OMMainWindow).GetMethod("ShowClusterSpot", BindingFlags.Instance | BindingFlags.NonPublic)
                        .Invoke(window, new object[] { spot, GalvoTra.Storage.Notifications.NotificationSource.Cluster });
                    Form alert = Application.OpenForms.Cast<Form>().Single(f => f is AlertBox);
                    string alertText = alert.Controls.OfType<TextBox>().Single().Text;
                    alert.Controls.OfType<Button>().Single().PerformClick();

                    // The tuners window deletes the selected antenna.
                    tuner.SaveAntenna(new TuneAntenna { AntennaDescription = "VERTICAL" });
                    using (var tuners = new LogOMUI.TR.TuneReminderForm())
                    {
                        tuners.Show();
                        ((Button)tuners.Controls.Find("buttonDeleteAntenna", true)[0]).PerformClick();
                    }
                    return new[] { load, title, alertText, Field<TextBox>("searchTextBox").Text, Field<RSTControl.FrequencyControl>("RadioFrequencyPanel").Value.ToString(CultureInfo.InvariantCulture),
                        string.Join(",", tuner.TuneAntennas.Select(a => a.AntennaDescription)) };
                });
            }

            /// <summary>
            /// The keyer window from the Tools menu on a new profile whose first macro is set.
            /// Closed, it is opened again. Returns the ten macro boxes' texts, how many rows they
            /// take and whether it shows.
            /// </summary>
            public string[] KeyerWindow(string folder)
            {
                return Start(folder, () =>
                {
                    Storage.TheUserConfiguration.WkConfiguration.WkMacros[0] = "CQ TEST";
                    Field<ToolStripMenuItem>("winKeyerMenuItem").PerformClick();
                    Form keyer = Application.OpenForms.Cast<Form>().Single(f => f is GalvoTra.WinKeyer.WinKeyerUI);
                    // Closed, it opens again.
                    keyer.Close();
                    Field<ToolStripMenuItem>("winKeyerMenuItem").PerformClick();
                    List<Control> boxes = Enumerable.Range(1, 10).Select(i => keyer.Controls.Find("textBoxMacro" + i, true)[0]).ToList();
                    return boxes.Select(b => b.Text).Concat(new[] { boxes.Select(b => b.Top).Distinct().Count().ToString(), keyer.Visible.ToString() }).ToArray();
                });
            }

            /// <summary>
            /// A cluster note rule kept from the last run is ticked. Then W1AW goes on the air on
            /// the stand-in's HRDLog, a profile rule asks for its alert, and the cluster window
            /// (tool bar) loads with its auto-refresh; its spot is double-clicked, the refresh
            /// turned off; closed, it is opened from the Cluster menu and hidden. Returns the rules
            /// listed, the spot's call, the alert, the entry form's call, frequency and band, whether
            /// the map was drawn, which status icons were shown (loaded, off), whether the window
            /// showed and hid, and whether the tick was kept.
            /// </summary>
            public string[] ClusterRulesAndWindow(string folder)
            {
                var server = new OnlineServices.Server(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OnlineServicesData"), 8089, 8021, folder + "ftp");
                server.Start();
                var rule = new RegularExpressionFilter { RuleDescription = "Split" };
                rule.RegularExpressionValue.Add("QSX");
                string[] result;
                try
                {
                    result = MainWindowThread.Run(folder, shown =>
                    {
                        window = shown;
                        Assert.True(Pump(() => Storage.Connected, 60));
                        var rules = (CheckedListBox)window.Controls.Find("_clbFilters", true)[0];
                        string listed = string.Join(",", rules.Items.Cast<object>());
                        rules.SetItemChecked(0, true);

                        object settings = typeof(Log4OMMainWindow).Assembly.GetType("LogOMUI.Properties.Settings").GetProperty("Default").GetValue(null);
                        new HRDLogManagement().UpdateStatus(14074000m, "FT8", "W1AW", "IC-7300", "W1AW", "HRDCODE2", (string)settings.GetType().GetProperty("HRDLogOnAir").GetValue(settings));
                        Storage.TheProgramConfig.AudioAlertEnabled = true;
                        Storage.TheUserConfiguration.UserNotificationList.Add(new SpotNotification { Enabled = true, DxCallsign = "W1AW", AudioAlert = true });
                        Field<ToolStripButton>("clusterToolButton").PerformClick();
                        Form cluster = Application.OpenForms.Cast<Form>().Single(f => f is SuperClusterForm);
                        var grid = (DataGridView)cluster.Controls.Find("_theDgv", true)[0];
                        var refresh = (CheckBox)cluster.Controls.Find("cbAutoRefresh", true)[0];
                        refresh.Checked = true;
                        Assert.True(Pump(() => grid.Rows.Count > 0 && Application.OpenForms.OfType<AlertBox>().Any(), 30));
                        string alert = Application.OpenForms.OfType<AlertBox>().Single().Controls.OfType<TextBox>().Single().Text;
                        typeof(SuperClusterForm).GetMethod("_theDgv_CellDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic)
                            .Invoke(cluster, new object[] { grid, new DataGridViewCellEventArgs(1, 0) });
                        bool drawn = !ReferenceEquals(((PictureBox)cluster.Controls.Find("_postCluster", true)[0]).Image, Storage.TheWorldImageWithSun);
                        // The status icons are blank placeholders, one per image name.
                        Func<string, object> icon = name => typeof(Log4OMMainWindow).Assembly.GetType("ImageResources").GetMethod(name, BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
                        var status = Field<ToolStripStatusLabel>("ConnectionStatusLabel");
                        bool loaded = ReferenceEquals(status.Image, icon("GetImage078"));
                        refresh.Checked = false;
                        // Closed, it opens again from the Cluster menu; Hide hides it.
                        cluster.Close();
                        Field<ToolStripMenuItem>("clusterShowMenuItem").PerformClick();
                        string reopened = cluster.Visible.ToString();
                        Field<ToolStripMenuItem>("clusterHideMenuItem").PerformClick();
                        return new[] { listed, grid.Rows[0].Cells["Station"].Value.ToString(), alert, Field<TextBox>("searchTextBox").Text,
                            Field<RSTControl.FrequencyControl>("RadioFrequencyPanel").Value.ToString(CultureInfo.InvariantCulture), Field<RSTControl.BandControl>("bandControl").Text,
                            drawn.ToString(), loaded + "," + ReferenceEquals(status.Image, icon("GetImage190")), reopened + "," + cluster.Visible };
                    }, 240, () => new GalvoTra.BL.FileManagement().SaveRegExpFilters(new RegularExpressionFilters { rule }, GalvoTra.BL.FileManagement.RegExpAreaEnum.Cluster));
                }
                finally
                {
                    server.Stop();
                }
                return result.Concat(new[] { new GalvoTra.BL.FileManagement().LoadRegExpFilters(GalvoTra.BL.FileManagement.RegExpAreaEnum.Cluster).Single().Enabled.ToString() }).ToArray();
            }
        }

        private static RunningLogbook StartLogbook(out string folder)
        {
            folder = Path.Combine(Path.GetTempPath(), "galvotra-radio-" + Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(folder);
            AppDomain domain = AppDomain.CreateDomain("radio", null, AppDomain.CurrentDomain.SetupInformation);
            return (RunningLogbook)domain.CreateInstanceAndUnwrap(typeof(RunningLogbook).Assembly.FullName, typeof(RunningLogbook).FullName);
        }

        [Fact]
        public void RunningLogbook_MemoryTunesTheRig_NotifierShowsTheRigStatus_AndTurnsTheBeam()
        {
            string folder;
            RunningLogbook logbook = StartLogbook(out folder);
            string[] result = logbook.CatMemoryAndRotator(folder, ServicesJobsTests.FreePort());

            // The OmniRig stand-in was tuned to 14074 kHz on VFO B; the band comes from the shipped band plan.
            Assert.Equal("14074", result[0].Split('.')[0]);
            Assert.Equal("20m", result[1]);
            Assert.Equal("True", result[2]);
            Assert.Equal("14074", result[3].Split('.')[0]);
            Assert.Equal("<PST><AZIMUTH>123</AZIMUTH></PST>", result[4]);
            // The call typed in the entry form is the notifier's selected call.
            Assert.Equal("JA1ABC", result[5]);
            // The entry form takes the rig's mode; USB is logged as SSB, and USB data as USB.
            Assert.Equal(new[] { "CW", "SSB", "USB" }, result.Skip(6));
        }

        [Fact]
        public void RunningLogbook_RemindsTheNearestTuneSetting_AndAlertsASpotThatGoesToTheEntryForm()
        {
            string folder;
            RunningLogbook logbook = StartLogbook(out folder);
            string[] result = logbook.TuneReminderAndSpotAlert(folder);

            Assert.Equal("2", result[0]);
            Assert.Contains("14100", result[1]);
            Assert.Contains("JA1ABC", result[2]);
            Assert.Equal("JA1ABC", result[3]);
            Assert.Equal("14025", result[4].Split('.')[0]);
            Assert.Equal("VERTICAL", result[5]);
            // The reminders are kept for the next start.
            Assert.Contains("AMP", File.ReadAllText(folder + "LOg4OMTune.xml"));
        }

        [Fact]
        public void RunningLogbook_KeepsTheClusterNoteRules_AndTheClusterWindowListsAlertsFillsAndMapsTheHrdLogSpots()
        {
            string folder;
            string[] result = StartLogbook(out folder).ClusterRulesAndWindow(folder);

            Assert.Equal("Split", result[0]);
            Assert.Equal("W1AW", result[1]);
            Assert.Contains("W1AW", result[2]);
            Assert.Equal(new[] { "W1AW", "14074", "20m" }, new[] { result[3], result[4].Split('.')[0], result[5] });
            Assert.Equal("True", result[6]);
            Assert.Equal("True,True", result[7]);
            Assert.Equal("True,False", result[8]);
            Assert.Equal("True", result[9]);
        }

        [Fact]
        public void RunningLogbook_KeyerWindowShowsTheProfileMacrosEachOnItsRow()
        {
            string folder;
            string[] result = StartLogbook(out folder).KeyerWindow(folder);

            Assert.Equal("CQ TEST", result[0]);
            Assert.All(result.Skip(1).Take(9), text => Assert.Equal(string.Empty, text));
            Assert.Equal("10", result[10]);
            Assert.Equal("True", result[11]);
        }

        [Fact]
        public void Hamlib_DummyRigIsPolledAndTunedThroughTheTransverterOffset_AndKeyed()
        {
            int port = ServicesJobsTests.FreePort();
            var rigctld = Process.Start(new ProcessStartInfo("rigctld", "-m 1 -P RIG -t " + port) { UseShellExecute = false });
            CatSoftwareEnum selected = Storage.TheUserConfiguration.SelectedCat;
            var readings = new System.Collections.Concurrent.BlockingCollection<RadioInformation>();
            HamlibManagement.CATInformationUpdatedHandler handler = info => readings.Add((RadioInformation)info.Clone());
            HamlibManagement.CatInformationUpdatedEvent += handler;
            Func<Func<RadioInformation, bool>, bool> seen = wanted =>
            {
                RadioInformation info;
                while (readings.TryTake(out info, 10000))
                {
                    if (wanted(info)) return true;
                }
                return false;
            };
            try
            {
                // Rig > Interface chosen after the rig commands were first used: the next ones go to Hamlib.
                Storage.TheUserConfiguration.SelectedCat = CatSoftwareEnum.OmniRig;
                CatManagementHub.SetPTT(false);
                Storage.TheUserConfiguration.SelectedCat = CatSoftwareEnum.Hamlib;
                HamlibManagement.PollingStart(port, "127.0.0.1", 50);
                // The dummy rig starts on 145 MHz FM; rigctld answers in Hz without a unit.
                Assert.True(seen(info => info.GetRxFreq() == 145000m && info.GetTxFreq() == 145000m && info.Mode == "FM" && info.ModeForLog == "FM"));

                // A whole kHz (a spot's frequency) tunes that kHz; the offset counts only with its box ticked.
                Storage.OffsetVfoA = 116000m;
                CatManagementHub.SetFrequency(14074m);
                Assert.True(seen(info => info.GetRxFreq() == 14074m));
                // More decimals than the rig's Hz need tune the same Hz.
                CatManagementHub.SetFrequency(14074.50000m);
                Assert.True(seen(info => info.GetRxFreq() == 14074.5m));

                // A 2 m transverter on a 10 m rig: the rig is set 116 MHz lower and read back with it.
                Storage.EnableOffsetVfoA = true;
                CatManagementHub.SetFrequency(144074.5m);
                Assert.True(seen(info => info.GetRxFreq() == 144074.5m));
                HamlibManagement.SetPTT(true);
                using (var rig = new TcpClient("127.0.0.1", port))
                {
                    var stream = new StreamReader(rig.GetStream());
                    rig.GetStream().Write(Encoding.ASCII.GetBytes("f\n"), 0, 2);
                    Assert.Equal("28074500", stream.ReadLine());
                    // The keying goes out with the next poll.
                    Assert.True(SpinWait.SpinUntil(() =>
                    {
                        rig.GetStream().Write(Encoding.ASCII.GetBytes("t\n"), 0, 2);
                        return stream.ReadLine() == "1";
                    }, 10000));
                }
            }
            finally
            {
                HamlibManagement.PollingStop();
                HamlibManagement.CatInformationUpdatedEvent -= handler;
                Storage.OffsetVfoA = 0m;
                Storage.EnableOffsetVfoA = false;
                Storage.TheUserConfiguration.SelectedCat = selected;
                rigctld.Kill();
            }
        }

        [Fact]
        public void FrequencyMemories_AreSavedAndReadBack_AndAFrequencyEntryTunes()
        {
            string folder = Constants.Log4OMFolder;
            Constants.Log4OMFolder = Path.Combine(Path.GetTempPath(), "galvotra-memory-" + Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(Constants.Log4OMFolder);
            try
            {
                var saved = new MemoryReminder();
                TreeView tree = (TreeView)saved.Controls.Find("tvMemory", true)[0];
                var radio = new TreeNode("Radio 1") { Tag = "rootnode" };
                var ft8 = new TreeNode("FT8") { Tag = "treenode" };
                ft8.Nodes.Add(new TreeNode("14074 -> 20 m") { Tag = 14074m });
                radio.Nodes.Add(ft8);
                tree.Nodes.Add(radio);
                // A save that fails (a folder in the file's place) keeps the tree for the next save.
                Directory.CreateDirectory(Constants.Log4OMFolder + "mymemory.xml");
                saved.Save();
                Directory.Delete(Constants.Log4OMFolder + "mymemory.xml");
                saved.Save();

                var read = new MemoryReminder();
                var form = new Form();
                form.Controls.Add(read);
                form.Show();
                TreeNode entry = ((TreeView)read.Controls.Find("tvMemory", true)[0]).Nodes[0].Nodes[0].Nodes[0];
                decimal tuned = 0m;
                read.FreqUpdatedEvent += f => tuned = f;
                MethodInfo doubleClick = typeof(MemoryReminder).GetMethod("tvMemory_NodeMouseDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic);
                // A folder does not tune; a frequency entry does.
                doubleClick.Invoke(read, new object[] { null, new TreeNodeMouseClickEventArgs(entry.Parent, MouseButtons.Left, 2, 0, 0) });
                Assert.Equal(0m, tuned);
                doubleClick.Invoke(read, new object[] { null, new TreeNodeMouseClickEventArgs(entry, MouseButtons.Left, 2, 0, 0) });
                Assert.Equal("14074 -> 20 m", entry.Text);
                Assert.Equal(14074m, tuned);
                form.Dispose();
            }
            finally
            {
                Constants.Log4OMFolder = folder;
            }
        }

        [Fact]
        public void ClusterTelnet_LogsInRelaysTheNodesLinesSendsASpotAndSaysBye()
        {
            var node = new TcpListener(IPAddress.Loopback, 0);
            node.Start();
            int port = ((IPEndPoint)node.LocalEndpoint).Port;
            Task<string[]> heard = Task.Run(() =>
            {
                using (TcpClient client = node.AcceptTcpClient())
                {
                    NetworkStream stream = client.GetStream();
                    stream.ReadTimeout = 15000;
                    // The node asks the client to suppress go-ahead, then prompts for the call.
                    stream.Write(new byte[] { 255, 253, 3 }, 0, 3);
                    byte[] prompt = Encoding.ASCII.GetBytes("Welcome\r\nlogin: ");
                    stream.Write(prompt, 0, prompt.Length);
                    var answer = new byte[3];
                    for (int read = 0; read < 3; read += stream.Read(answer, read, 3 - read)) { }
                    var reader = new StreamReader(stream);
                    string login = reader.ReadLine();
                    byte[] spot = Encoding.ASCII.GetBytes("DX de K1TTT:     14025.0  JA1ABC       CW                             1200Z\a\r\n");
                    stream.Write(spot, 0, spot.Length);
                    return new[] { string.Join(",", answer), login, reader.ReadLine(), reader.ReadLine() };
                }
            });
            var rows = new System.Collections.Concurrent.BlockingCollection<string>();
            ClusterManagement.ClusterRowHandler onRow = row => rows.Add(row);
            ClusterManagement.ClusterRowEvent += onRow;
            try
            {
                Assert.True(ClusterManagement.Connect("127.0.0.1", port, false));
                ClusterManagement.Login(1, new List<string> { "IK1ABC" });
                string row;
                var seen = new List<string>();
                while (!seen.Any(r => r.StartsWith("DX de")) && rows.TryTake(out row, 10000))
                {
                    seen.Add(row);
                }
                Assert.Equal(new[] { "Welcome", "login:", "> IK1ABC", "DX de K1TTT:     14025.0  JA1ABC       CW                             1200Z" }, seen);
                Assert.Equal(string.Empty, ClusterManagement.SendSpot("G4ABC", "7025.0", "up 2"));
                ClusterManagement.Disconnect();

                Assert.True(heard.Wait(15000));
                Assert.Equal(new[] { "255,251,3", "IK1ABC", "DX G4ABC 7025.0 up 2", "bye" }, heard.Result);
            }
            finally
            {
                ClusterManagement.ClusterRowEvent -= onRow;
                node.Stop();
            }
        }

        [Fact]
        public void ClusterView_ColoursTheNoteOfASpotThatAProfileRuleMatches()
        {
            // The rule as the rule editor saves it, one expression a line (Mono's TextBox gives LF).
            var made = new RegularExpressionFilters();
            var editor = new RSTControl.RegularExpressionEditor(made);
            editor.Show();
            Func<string, object> part = name => typeof(RSTControl.RegularExpressionEditor).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(editor);
            Action<string> click = name => typeof(RSTControl.RegularExpressionEditor).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(editor, new object[] { null, EventArgs.Empty });
            click("btnAdd_Click");
            ((TextBox)part("txtRuleName")).Text = "Split";
            ((TextBox)part("txtExpressions")).Text = "UP\\s*\\d\nQSX";
            click("btnSave_Click");
            editor.Dispose();
            RegularExpressionFilter rule = made.Single();
            rule.Enabled = true;
            rule.BackColor = Color.Yellow;
            RegularExpressionFilters savedRules = Storage.RegExpFiltersCluster;
            Storage.RegExpFiltersCluster = new RegularExpressionFilters { rule };
            Storage.TheUserConfiguration.SelectedClusterBand = new List<string> { "20M" };
            CountryStatistics savedStatistics = Storage.TheStatistics;
            Storage.TheStatistics = new CountryStatistics(new Countries());
            Storage.TheCluster = new ClusterItems
            {
                new ClusterItem { Callsign = "JA1ABC", Band = "20M", EmissionType = BandPlanEmissionTypeEnum.CW, Frequency = 14025m, Note = "up 2" },
                new ClusterItem { Callsign = "G4ABC", Band = "20M", EmissionType = BandPlanEmissionTypeEnum.CW, Frequency = 14030m, Note = "cq" },
                new ClusterItem { Callsign = "K1ABC", Band = "20M", EmissionType = BandPlanEmissionTypeEnum.CW, Frequency = 14035m, Note = "qsx 14040" }
            };
            var form = new Form();
            try
            {
                var view = new ClusterViewControl.ClusterView { Dock = DockStyle.Fill };
                form.Controls.Add(view);
                form.Show();
                var grid = (DataGridView)view.Controls.Find("dataGridViewCluster", true)[0];
                DataGridViewRow split = grid.Rows.Cast<DataGridViewRow>().Single(r => ((ClusterItem)r.Tag).Callsign == "JA1ABC");
                DataGridViewRow plain = grid.Rows.Cast<DataGridViewRow>().Single(r => ((ClusterItem)r.Tag).Callsign == "G4ABC");
                int note = grid.Columns.Cast<DataGridViewColumn>().Single(c => split.Cells[c.Index].Value as string == "up 2").Index;
                Assert.Equal(Color.Yellow, split.Cells[note].Style.BackColor);
                Assert.NotEqual(Color.Yellow, plain.Cells[note].Style.BackColor);
                Assert.Equal(Color.Yellow, grid.Rows.Cast<DataGridViewRow>().Single(r => ((ClusterItem)r.Tag).Callsign == "K1ABC").Cells[note].Style.BackColor);
            }
            finally
            {
                form.Dispose();
                Storage.RegExpFiltersCluster = savedRules;
                Storage.TheStatistics = savedStatistics;
                Storage.TheCluster = new ClusterItems();
            }
        }
    }
}
