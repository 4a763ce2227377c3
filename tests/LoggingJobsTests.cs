using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using LogOMUI;
using Xunit;
using Storage = GalvoTra.Storage.Storage;

namespace Tests
{
    /// <summary>
    /// The logging jobs as the user runs them in the started logbook: the entry form, the log
    /// grids, the archive and statistics windows and the references of a QSO. Each test starts the
    /// main window on an empty data folder in an application domain of its own (the program keeps
    /// its state in static classes) and runs one job on the window's thread once the log is
    /// connected. Message boxes are recorded and closed, so none can block a test.
    /// </summary>
    public class LoggingJobsTests
    {
        public sealed class ProgramStart : MarshalByRefObject
        {
            public void Run(string folder, string job)
            {
                MainWindowThread.Run(folder, window =>
                {
                    var watch = Stopwatch.StartNew();
                    while (!Storage.Connected && watch.Elapsed < TimeSpan.FromSeconds(60))
                        Pump(20);
                    Pump(500);
                    return typeof(LoggingJobsTests).GetMethod(job, BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { window });
                }, prepare: () =>
                {
                    // Launcher's culture (its default setting), which the localized messages are looked up in.
                    Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en-US");
                    var closer = new System.Windows.Forms.Timer { Interval = 200 };
                    closer.Tick += delegate
                    {
                        foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name.Contains("MessageBox")).ToList())
                        {
                            MessageTexts.Add(box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(box) as string);
                            box.Close();
                        }
                    };
                    closer.Start();
                });
            }
        }

        private static readonly List<string> MessageTexts = new List<string>();

        private static void Start(string job)
        {
            string folder = Path.Combine(Path.GetTempPath(), "galvotra-logging-" + Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(folder);
            AppDomain domain = AppDomain.CreateDomain(job, null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                ((ProgramStart)domain.CreateInstanceAndUnwrap(typeof(ProgramStart).Assembly.FullName, typeof(ProgramStart).FullName)).Run(folder, job);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        #region Helpers (run inside the program's domain)

        private static void Pump(int milliseconds)
        {
            var watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        private static void Call(object owner, string name, params object[] args)
        {
            owner.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic).First(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(owner, args);
        }

        private static IEnumerable<Control> Descendants(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (Control grandChild in Descendants(child))
                    yield return grandChild;
            }
        }

        private static DataGridView Grid(Control control)
        {
            return Descendants(control).OfType<DataGridView>().First();
        }

        private static IEnumerable<QSO> Qsos(DataGridView grid)
        {
            return grid.Rows.Cast<DataGridViewRow>().Select(r => r.Tag).OfType<QSO>();
        }

        /// <summary>
        /// Acts on the first shown window of type T, as a user would on a modal dialog.
        /// </summary>
        private static void WhenShown<T>(Action<T> act) where T : Form
        {
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += delegate
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form == null)
                    return;
                timer.Stop();
                act(form);
            };
            timer.Start();
        }

        private static void TypeCall(Log4OMMainWindow window, string call)
        {
            Field<TextBox>(window, "searchTextBox").Text = call;
            Pump(1500);
        }

        private static void SetBandAndMode(Log4OMMainWindow window, string band, string mode)
        {
            Field<RSTControl.BandControl>(window, "bandControl").SetBand(band);
            Field<RSTControl.ModeControl>(window, "modeControl").SetMode(mode);
        }

        private static void SaveClick(Log4OMMainWindow window)
        {
            Field<ToolStripButton>(window, "saveToolButton").PerformClick();
            Pump(800);
        }

        private static void Store(params string[] calls)
        {
            foreach (string call in calls)
                DatabaseManagement.CurrentDatabase.SaveQso(new QSO { Call = call, QsoDate = "20240101", TimeOn = "120000", Band = "20m", Mode = call.StartsWith("J") ? "CW" : "SSB", Action = QsoAction.Insert });
        }

        #endregion

        /// <summary>
        /// Job 2: the entry form's band and mode lists come from the data folder; Save stores the
        /// QSO with its country, contest serials and satellite fields, the sent serial goes on by
        /// one, and the log grid shows it. In contest mode an empty received exchange stops the
        /// first save; a save the log refuses keeps the typed QSO on the form.
        /// </summary>
        private static void EnterAndSave(Log4OMMainWindow window)
        {
            SetBandAndMode(window, "20m", "CW");
            Field<ComboBox>(window, "contestComboBox").Text = "CQ-WW-CW";
            TypeCall(window, "JA1XYZ");
            SaveClick(window);
            Assert.Equal(0, DatabaseManagement.CurrentDatabase.CountQso());

            Field<TextBox>(window, "operatorTextBox").Text = "025";
            Field<CheckBox>(window, "clusterShowCheckBox").Checked = true;
            Field<ComboBox>(window, "clusterBandComboBox").Text = "AO-91 | FM";
            Field<RSTControl.BandControl>(window, "bandControlTwo").SetBand("2m");
            Field<RSTControl.ModeControl>(window, "modeControlTwo").SetMode("U/V");
            DatabaseManagement.CurrentDatabase.ExecuteArbitraryQuery("CREATE TRIGGER refuse BEFORE INSERT ON log BEGIN SELECT RAISE(ABORT, 'refused'); END");
            SaveClick(window);
            Assert.Equal("JA1XYZ", Field<TextBox>(window, "searchTextBox").Text);
            DatabaseManagement.CurrentDatabase.ExecuteArbitraryQuery("DROP TRIGGER refuse");
            SaveClick(window);

            QSO saved = DatabaseManagement.CurrentDatabase.GetLog().Cast<QSO>().Single();
            Assert.Equal(new[] { "JA1XYZ", "20m", "CW", "Japan", "339", "CQ-WW-CW", "025", "1", "001", "AO-91", "U/V", "2m" },
                new[] { saved.Call, saved.Band, saved.Mode, saved.Country, saved.Dxcc, saved.ContestId, saved.Srx, saved.Stx, saved.StxString, saved.SatName, saved.SatMode, saved.BandRx });
            Assert.Equal("002", Field<TextBox>(window, "contestTextBox").Text);
            Assert.Equal(string.Empty, Field<TextBox>(window, "searchTextBox").Text);
            Assert.Contains("JA1XYZ", Qsos(Grid(Field<Control>(window, "logGridSecondary"))).Select(q => q.Call));
        }

        [Fact]
        public void EnterAndSave_StoresCountryContestSerialsAndSatelliteFields()
        {
            Start(nameof(EnterAndSave));
        }

        /// <summary>
        /// Job 3 and job 24: typing a call shows its country, zones, distance and azimuth from the
        /// home square, the path on the map, the new-country, new-square and LoTW-user alerts;
        /// once it is logged, the worked label, the worked bands panel and no new-country alert.
        /// </summary>
        private static void CallsignAnalysis(Log4OMMainWindow window)
        {
            Storage.TheUserConfiguration.My_gridsquare = "JN45AA";
            Storage.TheUserConfiguration.AlertLOTWuser = true;
            Storage.TheUserConfiguration.RealtimeQsoLookup = true;
            Storage.LotwMaxAgeInYears = 100;
            SetBandAndMode(window, "20m", "SSB");
            Field<RSTControl.GridSquareControl>(window, "gridSquareControl").Text = "IO91WM";
            TypeCall(window, "G4ABC");

            var dxcc = Field<DXCCControl.DXCCControl>(window, "dxccControl");
            Assert.Equal(new object[] { "England", 14, 27 }, new object[] { dxcc.CountryName, dxcc.CQ, dxcc.ITU });
            Assert.Equal("322.9", Field<TextBox>(window, "commentTextBox").Text);
            Assert.True(Field<Label>(window, "distanceLabelTwo").Visible, "new country");
            Assert.True(Field<Label>(window, "pathLabel").Visible, "LoTW user");
            Assert.True(Field<Label>(window, "bandValueLabel").Visible, "new grid square");
            Assert.True(Field<bool>(window, "isLoggingEnabled"), "path drawn on the map");

            SaveClick(window);
            TypeCall(window, "G4ABC");
            Assert.True(Field<Label>(window, "countryLabel").Visible);
            Assert.False(Field<Label>(window, "distanceLabelTwo").Visible);
            ListView bands = Descendants(Field<Control>(window, "workedBandsControl")).OfType<ListView>().First();
            ListViewItem band20 = bands.Items.Cast<ListViewItem>().Single(i => i.Text == "20m");
            Assert.IsType<EXControls.EXBoolListViewSubItem>(band20.SubItems[1]);
        }

        [Fact]
        public void CallsignAnalysis_ShowsCountryDistanceAlertsAndWorkedBands()
        {
            Start(nameof(CallsignAnalysis));
        }

        /// <summary>
        /// Job 4: the worked-before list of the typed call (a call with a zero) shows its earlier
        /// QSOs, and the name of the last one is taken over.
        /// </summary>
        private static void WorkedBefore(Log4OMMainWindow window)
        {
            Storage.TheUserConfiguration.RealtimeQsoLookup = true;
            Storage.TheUserConfiguration.UsePreviousQsoInformations = true;
            Storage.TheUserConfiguration.RealTimeCountryChecks = true;
            DatabaseManagement.CurrentDatabase.SaveQso(new QSO { Call = "G0ABC", Name = "John", QsoDate = "20240101", TimeOn = "120000", Band = "40m", Mode = "CW", Action = QsoAction.Insert });
            Store("JA1XYZ");
            SetBandAndMode(window, "20m", "CW");
            TypeCall(window, "G0ABC/P");
            Assert.Equal(new[] { "G0ABC" }, Qsos(Grid(Field<Control>(window, "logGridPrimary"))).Select(q => q.Call));
            Assert.Equal("John", Field<TextBox>(window, "NameTextBox").Text);
            // The worked label: the station's own call was worked, on another band.
            Assert.Equal("1076311786", Field<Label>(window, "countryLabel").Text);
        }

        [Fact]
        public void WorkedBefore_ListsTheEarlierQsosOfTheTypedCall()
        {
            Start(nameof(WorkedBefore));
        }

        /// <summary>
        /// Job 7: the lookup button lists the special-callsign entries of the typed call (a call
        /// with a zero, typed in lower case); with the list's lookup on, the call gets its country
        /// from its entry while typing.
        /// </summary>
        private static void SpecialCallsign(Log4OMMainWindow window)
        {
            Storage.TheUserConfiguration.UseSclLookup = true;
            Storage.TheUserConfiguration.RealTimeCountryChecks = true;
            Storage.TheScl.Items[0].Callsign = "GB0RN";
            Storage.TheScl.ActualItems[0].Callsign = "GB0RN";
            TypeCall(window, "gb0rn");
            Pump(600);
            Assert.Equal("England", Field<DXCCControl.DXCCControl>(window, "dxccControl").CountryName);
            Field<Button>(window, "lookupButton").PerformClick();
            Pump(600);
            Assert.Contains(MessageTexts, t => t != null && t.StartsWith("GB0RN 223") && t.Contains("via bureau"));
        }

        [Fact]
        public void SpecialCallsign_LookupButtonListsTheEntries()
        {
            Start(nameof(SpecialCallsign));
        }

        /// <summary>
        /// Job 8: a cell edited in the log grid and a QSO changed in the edit window are stored;
        /// the columns after IsRepeat are filled (Prefix, Propagation and TimeOn with the QSO's
        /// values); the right-click menu offers the uploads and the lookup; a saved search set loaded
        /// after another search replaces it; a column removed in the column window leaves the grid;
        /// the detached window shows the rows; Edit > Delete asks first (in single-select mode) and
        /// deletes the selected QSO. The edit window, shown modeless, closes on OK.
        /// </summary>
        private static void LogGrid(Log4OMMainWindow window)
        {
            Store("JA1XYZ");
            DatabaseManagement.CurrentDatabase.SaveQso(new QSO { Call = "G4ABC", Pfx = "G4", PropMode = "TR", QsoDate = "20240101", TimeOn = "123400", Band = "20m", Mode = "SSB", Action = QsoAction.Insert });
            Call(window, "RefreshAfterSave");
            Pump(1500);
            var logGrid = Field<DataGridViewCustom.Log4OMDataGrid>(window, "logGridSecondary");
            DataGridView grid = Grid(logGrid);
            DataGridViewRow row = grid.Rows.Cast<DataGridViewRow>().First(r => ((QSO)r.Tag).Call == "G4ABC");
            Assert.Equal(new object[] { "SSB", "G4", "TR", "12:34" }, new[] { row.Cells["Mode"].Value, row.Cells["Pfx"].Value, row.Cells["PropMode"].Value, row.Cells["TimeOn"].FormattedValue });
            Cursor.Position = grid.PointToScreen(grid.GetCellDisplayRectangle(row.Cells["Mode"].ColumnIndex, row.Index, false).Location + new System.Drawing.Size(2, 2));
            Call(logGrid, "dataGridViewMain_CellMouseDown", grid, new DataGridViewCellMouseEventArgs(row.Cells["Mode"].ColumnIndex, row.Index, 2, 2, new MouseEventArgs(MouseButtons.Right, 1, 0, 0, 0)));
            var menu = Field<ContextMenuStrip>(logGrid, "contextMenuStrip");
            Assert.Equal(new[] { "", Constants.HrdLogCommand, Constants.ClubLogCommand, Constants.HamQthCommand, Constants.QrzComCommand, "edit", Constants.WebLookupCommand }, menu.Items.Cast<ToolStripItem>().Select(i => i.Name));
            menu.Close();

            grid.CurrentCell = row.Cells["Name"];
            grid.BeginEdit(true);
            row.Cells["Name"].Value = "Bob";
            grid.EndEdit();
            Assert.Equal("Bob", DatabaseManagement.CurrentDatabase.GetLogByCallsign("G4ABC")[0].Name);

            var editWindow = new UpdateQSOForm();
            editWindow.LoadQso(DatabaseManagement.CurrentDatabase.GetLogByCallsign("JA1XYZ")[0]);
            editWindow.Qso.Name = "Taro";
            editWindow.Show();
            Field<Button>(editWindow, "okButton").PerformClick();
            Assert.Equal(DialogResult.OK, editWindow.DialogResult);
            Assert.True(editWindow.IsDisposed, "closed");
            Assert.Equal("Taro", DatabaseManagement.CurrentDatabase.GetLogByCallsign("JA1XYZ")[0].Name);

            WhenShown<DataGridViewCustom.DefineSearchParameters>(search =>
            {
                var column = Field<ComboBox>(search, "TheColumn");
                column.SelectedItem = column.Items.Cast<ViewConfiguration>().First(v => v.ColumnId == "Call");
                Field<ComboBox>(search, "UserOperators").SelectedIndex = 0;
                Field<TextBox>(search, "TheValueText").Text = "G4ABC";
                Call(search, "btnOK_Click", null, EventArgs.Empty);
                Field<TextBox>(search, "txtSearchName").Text = "mine";
                Call(search, "btnSaveSearch_Click", null, EventArgs.Empty);
                Call(search, "btnClear_Click", null, EventArgs.Empty);
                Call(search, "btnCW_Click", null, EventArgs.Empty);
                Field<Button>(search, "btnOK").PerformClick();
            });
            Field<ToolStripButton>(window, "searchToolButton").PerformClick();
            Pump(1500);
            Assert.Equal(new[] { "JA1XYZ" }, Qsos(grid).Select(q => q.Call));
            WhenShown<DataGridViewCustom.DefineSearchParameters>(search =>
            {
                Call(search, "btnLoadSearch_Click", null, EventArgs.Empty);
                Field<Button>(search, "btnOK").PerformClick();
            });
            Field<ToolStripButton>(window, "searchToolButton").PerformClick();
            Pump(1500);
            Assert.Equal(new[] { "G4ABC" }, Qsos(grid).Select(q => q.Call));
            Assert.Equal("mine", new FileManagement().LoadQueryParametersSet().Single().SearchSetName);

            WhenShown<DataGridViewCustom.UpdateViewConfigForm>(columns =>
            {
                var shown = Field<ListBox>(columns, "viewDataListBox");
                shown.SelectedItem = shown.Items.Cast<ViewConfiguration>().First(v => v.ColumnId == "Name");
                Call(columns, "Show2HideItem");
                Field<Button>(columns, "okButton").PerformClick();
            });
            Field<ToolStripMenuItem>(window, "gridColumnsMenuItem").PerformClick();
            Pump(1500);
            Assert.False(grid.Columns.Contains("Name"));
            Assert.True(grid.Columns.Contains("Mode"));

            Call(logGrid, "toolStripBtnDetachForm_Click", null, EventArgs.Empty);
            Pump(1500);
            Assert.Equal(new[] { "G4ABC" }, Qsos(Grid(Application.OpenForms.OfType<DataGridViewCustom.ExternalLookup>().Single())).Select(q => q.Call));

            grid.Rows[0].Selected = true;
            Field<ToolStripMenuItem>(window, "deleteMenuItem").PerformClick();
            Pump(600);
            Assert.Contains("Delete the selected QSO from the log?", MessageTexts);
            // In multi-select mode the delete asks nothing.
            logGrid.MultiSelect = true;
            grid.Rows[0].Selected = true;
            Field<ToolStripMenuItem>(window, "deleteMenuItem").PerformClick();
            Pump(1500);
            Assert.Equal(new[] { "JA1XYZ" }, DatabaseManagement.CurrentDatabase.GetLog().Cast<QSO>().Select(q => q.Call));
            Assert.DoesNotContain("G4ABC", Qsos(grid).Select(q => q.Call));
        }

        [Fact]
        public void LogGrid_EditsSearchSetsColumnsAndDetachedWindow()
        {
            Start(nameof(LogGrid));
        }

        /// <summary>
        /// Job 9: the archive (Window menu, Log) finds QSOs by date range (as the log keeps dates),
        /// call (typed with a trailing space) and mode, modifies the selected ones in bulk, edits
        /// one offline and deletes a row by the Delete key once deleting is allowed.
        /// </summary>
        private static void Archive(Log4OMMainWindow window)
        {
            Store("G4ABC", "JA1XYZ");
            DatabaseManagement.CurrentDatabase.SaveQso(new QSO { Call = "K1ABC", QsoDate = DateTime.UtcNow.ToString("yyyyMMdd"), TimeOn = "120000", Band = "20m", Mode = "SSB", Action = QsoAction.Insert });
            Field<ToolStripMenuItem>(window, "viewLogMenuItem").PerformClick();
            Pump(1000);
            QSOArchiveForm archive = Application.OpenForms.OfType<QSOArchiveForm>().Single();
            DataGridView grid = Grid(archive);
            ToolStripButton query = Field<ToolStripButton>(archive, "tsQueryButton");

            Field<CheckBox>(archive, "cbQsoDateRange").Checked = true;
            query.PerformClick();
            Pump(1500);
            Assert.Equal(new[] { "K1ABC" }, Qsos(grid).Select(q => q.Call));

            Field<CheckBox>(archive, "cbQsoDateRange").Checked = false;
            Field<ToolStripTextBox>(archive, "tsCallsignTextbox").Text = "ABC ";
            Field<CheckBox>(archive, "cbQsoMode").Checked = true;
            Field<ComboBox>(archive, "cbMode").SelectedItem = "SSB";
            query.PerformClick();
            Pump(1500);
            Assert.Equal(new[] { "G4ABC", "K1ABC" }, Qsos(grid).Select(q => q.Call).OrderBy(c => c));

            grid.SelectAll();
            WhenShown<FormMassiveQsoUpdate>(bulk =>
            {
                Field<ComboBox>(bulk, "fieldComboBox").SelectedItem = "Comment";
                Field<TextBox>(bulk, "valueTextBox").Text = "bulk";
                Field<Button>(bulk, "applyButton").PerformClick();
            });
            Field<ToolStripButton>(archive, "tsBtnModifyMassiveQso").PerformClick();
            Pump(1500);
            Assert.Equal(new[] { "G4ABC=bulk", "JA1XYZ=", "K1ABC=bulk" }, DatabaseManagement.CurrentDatabase.GetLog().Cast<QSO>().Select(q => q.Call + "=" + q.Comment).OrderBy(c => c));

            Storage.InternetConnected = false;
            QSO edited = Qsos(grid).First();
            WhenShown<UpdateQSOForm>(edit =>
            {
                edit.Qso.Name = "Offline";
                Field<Button>(edit, "okButton").PerformClick();
            });
            Call(Descendants(archive).OfType<DataGridViewCustom.Log4OMDataGrid>().Single(), "dataGridViewMain_CellDoubleClick", grid, new DataGridViewCellEventArgs(0, 0));
            Assert.Equal("Offline", DatabaseManagement.CurrentDatabase.GetQsoById(edited.QsoId.ToString()).Name);

            Field<CheckBox>(archive, "cbAllowModifyQso").Checked = true;
            Field<CheckBox>(archive, "cbAllowDeleteQso").Checked = true;
            Pump(1500);
            Assert.True(grid.AllowUserToDeleteRows);
            DataGridViewRow row = grid.Rows.Cast<DataGridViewRow>().First(r => ((QSO)r.Tag).Call == "K1ABC");
            grid.ClearSelection();
            row.Selected = true;
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid, new object[] { new KeyEventArgs(Keys.Delete) });
            Pump(1500);
            Assert.Equal(new[] { "G4ABC", "JA1XYZ" }, DatabaseManagement.CurrentDatabase.GetLog().Cast<QSO>().Select(q => q.Call).OrderBy(c => c));
            Assert.DoesNotContain("K1ABC", Qsos(grid).Select(q => q.Call));

            // The online update of the selected QSOs: a call of no known country (no zones to
            // fill) ends the run, and the failure reaches the completion handler.
            typeof(QSOArchiveForm).GetField("updateWorker", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(archive, new System.ComponentModel.BackgroundWorker());
            Assert.Throws<TargetInvocationException>(() => Call(archive, "UpdateWorker_DoWork", null, new System.ComponentModel.DoWorkEventArgs(new Log { new QSO { Call = "ZZ9ZZ", QsoDate = "20240101" } })));
            archive.Close();
        }

        [Fact]
        public void Archive_FiltersByDateAndMode_ModifiesInBulkAndDeletes()
        {
            Start(nameof(Archive));
        }

        /// <summary>
        /// Job 22: the statistics window (Window menu) lists the worked entities and draws the
        /// worked and confirmed map.
        /// </summary>
        private static void Statistics(Log4OMMainWindow window)
        {
            DatabaseManagement.CurrentDatabase.SaveQso(new QSO { Call = "G4ABC", Dxcc = "223", QsoDate = "20240101", TimeOn = "120000", Band = "20m", Mode = "SSB", QslRcvd = "Y", Action = QsoAction.Insert });
            Field<ToolStripMenuItem>(window, "viewStatsMenuItem").PerformClick();
            Pump(2000);
            FormStatistics statistics = Application.OpenForms.OfType<FormStatistics>().Single();
            DataGridView countries = Grid(Field<Control>(statistics, "statisticControl"));
            Assert.Contains(countries.Rows.Cast<DataGridViewRow>(), r => Convert.ToString(r.Cells[1].Value) == "223");

            Field<TabControl>(statistics, "tabControl1").SelectedTab = Field<TabPage>(statistics, "tabPageMap");
            Pump(300);
            Field<Button>(statistics, "buttonShowMapArrl").PerformClick();
            Assert.NotNull(Field<PictureBox>(statistics, "pictureBoxArrl").Image);
            statistics.Close();
        }

        [Fact]
        public void Statistics_ListsWorkedEntitiesAndDrawsTheMap()
        {
            Start(nameof(Statistics));
        }

        /// <summary>
        /// The calls that the QSO list shown by click lists.
        /// </summary>
        private static string[] Listed(Action click)
        {
            string[] calls = null;
            WhenShown<AwardControl.FormShowQsl>(list =>
            {
                Pump(1000);
                calls = Qsos(Grid(list)).Select(q => q.Call).ToArray();
                list.Close();
            });
            click();
            return calls;
        }

        /// <summary>
        /// Job 23: the awards (Window menu) open in the statistics window; a summit's band cell of
        /// the BRATAVEX award lists its QSOs, and their ADIF export opens the export window with
        /// them; so do the 20m cells of the shipped WAC, IOTA and Locator awards.
        /// </summary>
        private static void Awards(Log4OMMainWindow window)
        {
            DatabaseManagement.CurrentDatabase.SaveQso(new QSO { Call = "G4ABC", QsoDate = "20240101", TimeOn = "120000", Band = "20m", Mode = "SSB", BratavexRef = "G/LD-001", Cont = "EU", Country = "England", Iota = "EU-005", Gridsquare = "IO91wm", Action = QsoAction.Insert });
            // A QSO of the same country and band without the IOTA reference is not in its list.
            DatabaseManagement.CurrentDatabase.SaveQso(new QSO { Call = "G3ACT", QsoDate = "20240101", TimeOn = "130000", Band = "20m", Mode = "CW", Country = "England", Action = QsoAction.Insert });
            Store("JA1XYZ");
            DatabaseManagement.CurrentDatabase.RecalculateStatistics();
            Field<ToolStripMenuItem>(window, "viewAwardsMenuItem").PerformClick();
            Pump(2000);
            FormStatistics statistics = Application.OpenForms.OfType<FormStatistics>().Single();
            Field<TabControl>(statistics, "tabControl1").SelectedTab = Field<TabPage>(statistics, "tabPageAwards");
            Field<TabControl>(statistics, "tabControl2").SelectedTab = Field<TabPage>(statistics, "tabPage8");
            Control bratavex = Field<Control>(statistics, "bratavexAwardControl");
            Field<ComboBox>(bratavex, "statTypeComboBox").SelectedItem = BratavexStatEnum.Chaser;
            Field<Button>(bratavex, "calculateButton").PerformClick();
            DataGridView award = Field<DataGridView>(bratavex, "awardGrid");
            DataGridViewRow summit = award.Rows.Cast<DataGridViewRow>().Single();
            Assert.Equal("G/LD-001", summit.Cells["SummitCode"].Value);

            Log listed = null, exported = null;
            WhenShown<AwardControl.FormShowQsl>(list =>
            {
                Pump(1000);
                listed = new Log();
                listed.AddRange(Qsos(Grid(list)));
                WhenShown<FormExport>(export =>
                {
                    exported = Field<Log>(export, "qsoLog");
                    export.Close();
                });
                Field<ToolStrip>(list, "toolStrip").Items["exportAdifButton"].PerformClick();
                list.Close();
            });
            Call(bratavex, "awardGrid_CellClick", award, new DataGridViewCellEventArgs(summit.Cells["20m"].ColumnIndex, summit.Index));
            Assert.Equal(new[] { "G4ABC" }, listed.Select(q => q.Call));
            Assert.Equal(new[] { "G4ABC" }, exported.Select(q => q.Call));

            var left = new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0);
            Control wac = Field<Control>(statistics, "wacAwardControl");
            award = Field<DataGridView>(wac, "resultsGrid");
            DataGridViewRow europe = award.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["Key"].Value == "EU");
            Assert.Equal(new[] { "G4ABC" }, Listed(() => Call(wac, "HandleGridCellMouseClick", award, new DataGridViewCellMouseEventArgs(award.Columns["20m"].Index, europe.Index, 0, 0, left))));
            Control iota = Field<Control>(statistics, "iotaAwardControl");
            ComboBox iotaAwards = Field<ComboBox>(iota, "awardSelector");
            iotaAwards.SelectedItem = iotaAwards.Items.Cast<Award>().Single(a => a.AwardName == "IOTA 20m");
            award = Field<DataGridView>(iota, "awardGrid");
            DataGridViewRow britain = award.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["Refno"].Value == "EU-005");
            Assert.Equal(new[] { "G4ABC" }, Listed(() => Call(iota, "OnAwardGridCellMouseDown", award, new DataGridViewCellMouseEventArgs(award.Columns["20m"].Index, britain.Index, 0, 0, left))));
            Control locator = Field<Control>(statistics, "locatorAwardControl");
            award = Field<DataGridView>(locator, "dgvAward");
            DataGridViewRow square = award.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["dgvAwardGridsqureColumn"].Value == "IO91");
            Assert.Equal(new[] { "G4ABC" }, Listed(() => Call(locator, "dgvAward_CellClick", award, new DataGridViewCellEventArgs(award.Columns["20m"].Index, square.Index))));
            statistics.Close();
        }

        [Fact]
        public void Awards_SummitCellListsItsQsosForExport()
        {
            Start(nameof(Awards));
        }

        /// <summary>
        /// Jobs 25 and 26: the activation reference, IOTA group and BRATAVEX summit chosen on the
        /// entry form are saved with the QSO.
        /// </summary>
        private static void References(Log4OMMainWindow window)
        {
            SetBandAndMode(window, "20m", "SSB");
            TypeCall(window, "G4ABC");
            Field<ToolStripButton>(window, "activationToolButton").PerformClick();
            Control activation = Field<Control>(window, "activationControl");
            Field<ComboBox>(activation, "cmbActivationProgram").SelectedIndex = 0;
            Pump(300);
            Field<ComboBox>(activation, "cmbActivation").SelectedIndex = 0;
            Field<Button>(activation, "btnAdd").PerformClick();
            ComboBox iotaGroups = Field<ComboBox>(Field<Control>(window, "iotaControl"), "Gui_iotaGrp");
            iotaGroups.SelectedItem = iotaGroups.Items.Cast<object>().First(i => i.ToString().Contains("EU-005"));
            List<ComboBox> bratavex = Descendants(Field<Control>(window, "bratavexList")).OfType<ComboBox>().ToList();
            bratavex.Last().SelectedIndex = 0;
            bratavex.First().SelectedIndex = 0;
            SaveClick(window);

            QSO saved = DatabaseManagement.CurrentDatabase.GetLog().Cast<QSO>().Single();
            Assert.Equal("WWFF@GFF-0001", saved.QsoAwards);
            Assert.Equal("EU-005", saved.Iota);
            Assert.Equal("G/LD-001", saved.BratavexRef);
        }

        [Fact]
        public void References_ActivationIotaAndSummitAreSavedWithTheQso()
        {
            Start(nameof(References));
        }

        /// <summary>
        /// Job 42: Tools > Net control logs each call entered in its dialog, with the country the
        /// dialog finds, the UTC date and time and the entry form's band, mode and frequency, and
        /// shows it empty for the next call until the user closes it; Done with no call logs nothing.
        /// </summary>
        private static void NetControl(Log4OMMainWindow window)
        {
            string next = null;
            bool emptyDone = false;
            SetBandAndMode(window, "20m", "CW");
            Field<RSTControl.FrequencyControl>(window, "RadioFrequencyPanel").Value = 14025;
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += delegate
            {
                var entry = Application.OpenForms.OfType<LogOMUI.NetControl.NetCallEntry>().FirstOrDefault(f => f.Visible);
                if (entry == null)
                    return;
                TextBox call = Field<TextBox>(entry, "txtCall");
                if (next != null || call.Text.Length > 0)
                    return;
                if (!emptyDone)
                {
                    emptyDone = true;
                    Field<Button>(entry, "btnDone").PerformClick();
                    return;
                }
                if (DatabaseManagement.CurrentDatabase.CountQso() > 0)
                {
                    next = call.Text;
                    timer.Stop();
                    entry.Close();
                    return;
                }
                call.Text = "G4ABC";
                typeof(Control).GetMethod("OnKeyUp", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(call, new object[] { new KeyEventArgs(Keys.C) });
                Field<TextBox>(entry, "txtName").Text = " Bob ";
                Field<Button>(entry, "btnDone").PerformClick();
            };
            timer.Start();
            Field<ToolStripMenuItem>(window, "netControlMenuItem").PerformClick();

            QSO saved = DatabaseManagement.CurrentDatabase.GetLog().Cast<QSO>().Single();
            Assert.Equal(new[] { "G4ABC", "Bob", "England", "223", string.Empty, DateTime.UtcNow.ToString("yyyyMMdd"), "20m", "CW", "14025.000" }, new[] { saved.Call, saved.Name, saved.Country, saved.Dxcc, next, saved.QsoDate, saved.Band, saved.Mode, saved.Freq });
            Assert.Equal(6, saved.TimeOn.Length);
        }

        [Fact]
        public void NetControl_LogsEachEnteredCallUntilClosed()
        {
            Start(nameof(NetControl));
        }

        /// <summary>
        /// The callsign analysis rests on splitting a call into the station's own call and the
        /// prefix it works under; a call without a slash is a call of its own.
        /// </summary>
        [Theory]
        [InlineData("DL1ABC", true, "DL1ABC", "")]
        [InlineData("EA8/G4ABC", true, "G4ABC", "EA8")]
        [InlineData("G4ABC/EA8", true, "G4ABC", "EA8")]
        [InlineData("G4ABC/P", true, "G4ABC", "")]
        [InlineData("G4ABC/MM", true, "G4ABC", "")]
        [InlineData("4U1UN/XX", false, "", "")]
        [InlineData("G4 ABC", false, "", "")]
        public void ExtractCallsign_SplitsCallAndPrefix(string text, bool found, string call, string prefix)
        {
            Constants.NonStandardCallsign = new List<string> { "4U1ITU", "4U1UN" };
            // The country list takes part only for a call whose two parts are equally long.
            Countries countries = Storage.TheCountries;
            Storage.TheCountries = new Countries();
            try
            {
                string outCall, outPrefix;
                Assert.Equal(found, SharedFunctionsManagement.ExtractCallsign(text, out outCall, out outPrefix));
                Assert.Equal(call, outCall);
                Assert.Equal(prefix, outPrefix);
            }
            finally
            {
                Constants.NonStandardCallsign = new List<string>();
                Storage.TheCountries = countries;
            }
        }
    }
}
