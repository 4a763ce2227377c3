/*
 * Tests that drive the logbook's file windows and jobs against a new SQLite log in a temporary
 * data folder, which the constructor prepares for every test. Each test fills a window's private
 * controls, reached by reflection through Field, and presses its button through Run. Run pumps
 * Windows Forms messages until a condition holds, and it records and closes any message box that
 * opens. The tests then check the files written (ADIF, CSV, PDF, KML, zip) or the contents of the
 * log. The constructor sets static state in Constants and Storage, and xUnit builds a new instance
 * for each test, so each test begins from its own folder and database. Two tests start the main
 * window in a separate application domain and unload that domain afterwards.
 */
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
    /// The logbook's import, export, print, backup and system windows (jobs 10-16, 41-45), each
    /// opened as its menu item opens it and driven through its own buttons, on a new SQLite log in
    /// a new data folder.
    /// </summary>
    public class FilesJobsTests
    {
        /// <summary>
        /// The main window started in an application domain of its own (see LogbookTests): it
        /// chooses the only language of the localization file in the Tools menu and returns the
        /// item's text and a text of the file before and after.
        /// </summary>
        public sealed class LanguageChoice : MarshalByRefObject
        {
            /// <summary>
            /// Runs inside the other domain through the MarshalByRefObject proxy, so it returns
            /// only strings, which cross the domain boundary by value. The five values are, in
            /// order: the menu item's text, the Logbook text before the click, the Logbook text
            /// after it, whether the item is checked, and the culture saved in the settings.
            /// </summary>
            public string[] Run(string folder)
            {
                return MainWindowThread.Run(folder, window =>
                {
                    // The menu item is a private field of the main window, so it is read by
                    // reflection with the same flags that Field uses.
                    var language = (ToolStripMenuItem)typeof(Log4OMMainWindow).GetField("languageMenuItem", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window);
                    // This is read before any click so that the test can compare it with the text
                    // after the language changes.
                    string before = Storage.TheResourceStrings.GetString("Logbook");
                    // The settings setting Culture is set to another culture and saved before the
                    // click. The click must then overwrite it, and the later Reload shows what the
                    // click itself stored.
                    var settings = (System.Configuration.ApplicationSettingsBase)typeof(Log4OMMainWindow).Assembly.GetType("LogOMUI.Properties.Settings").GetProperty("Default").GetValue(null);
                    settings["Culture"] = "it-IT";
                    settings.Save();
                    // Single throws unless the language menu holds exactly one item, which is the
                    // one-language case that this test expects.
                    ToolStripItem item = language.DropDownItems.Cast<ToolStripItem>().Single();
                    item.PerformClick();
                    // The choice is kept for the next start.
                    settings.Reload();
                    // The order of these values is the order of the indexes that
                    // LanguageMenu_SwitchesTheTextsToTheChosenCulture checks.
                    return new[] { item.Text, before, Storage.TheResourceStrings.GetString("Logbook"), ((ToolStripMenuItem)language.DropDownItems[0]).Checked.ToString(), (string)settings["Culture"] };
                });
            }
        }

        /// <summary>
        /// The folder ends with a slash, so the constructor and the tests build paths by plain
        /// concatenation with +.
        /// </summary>
        private readonly string folder;
        /// <summary>
        /// The same list is filled by Run's timer, returned by Run, and polled by tests whose done
        /// condition is boxes.Count &gt; 0.
        /// </summary>
        private readonly List<string> boxes = new List<string>();

        public FilesJobsTests()
        {
            // A GUID in the name gives each test instance its own folder, so files from one test
            // never appear in the file searches of another.
            folder = Path.Combine(Path.GetTempPath(), "galvotra-files-" + Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(folder);
            // The SQL file beside the test assembly is copied into the data folder before the
            // database is deployed there.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log4OM2.sql"), folder + "Log4OM2.sql");
            // The sub-folders as the main window's start derives them from the data folder.
            Constants.Log4OMFolder = folder;
            Constants.Log4OMLogFolder = folder + "Log/";
            Constants.Log4OMTemporaryFolder = folder + "Temporary/";
            Constants.Log4OMLabelFolder = folder + "QSLLabels/";
            Constants.Log4OMBackupFolder = folder + "Backup/";
            // Only the temporary folder is created here. The backup test creates the backup folder
            // itself.
            Directory.CreateDirectory(Constants.Log4OMTemporaryFolder);
            Storage.StatusPath = folder;
            // The database is deployed first and the configuration then pointed at it. The Assert
            // makes the constructor throw if Connect fails, so every test then fails before it
            // touches its window.
            DatabaseManagement.DeployDatabase(folder + "Log4OM2.SQLite");
            Storage.TheUserConfiguration.DbConfiguration.Path = folder + "Log4OM2.SQLite";
            Assert.True(DatabaseManagement.Connect(DatabaseTypes.SqlLite));
        }

        /// <summary>
        /// Reads a private instance field by name. If the name is misspelled, GetField returns null
        /// and the call throws; if the type is wrong, the cast throws. Private fields declared on a
        /// base class are not found this way.
        /// </summary>
        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        /// <summary>
        /// Starts a job on the window thread and pumps its messages until done holds or 90 s pass;
        /// a message box that opens meanwhile is closed, and its caption and text are returned.
        /// </summary>
        private List<string> Run(Action start, Func<bool> done)
        {
            // The list is cleared, not replaced, so any list returned by an earlier Run is emptied
            // too.
            boxes.Clear();
            // A Windows Forms timer ticks on the thread that pumps its messages. The message boxes
            // are therefore found and closed on the window thread, whether the pumping happens in
            // DoEvents below or in the modal loop of a box that start opens.
            using (var timer = new System.Windows.Forms.Timer { Interval = 50 })
            {
                timer.Tick += delegate
                {
                    // Boxes are matched by the type name MessageBoxForm. ToList takes a copy
                    // because Close removes forms from OpenForms while the loop is running.
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                    {
                        boxes.Add(box.Text + ": " + box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box));
                        box.Close();
                    }
                };
                timer.Start();
                // The timer starts before start runs. If the click opens a modal box, the box's
                // own message loop fires the tick that closes it, and start can then return.
                start();
                var watch = Stopwatch.StartNew();
                // The done condition is checked before each pump. After 90 seconds the loop ends
                // without failing, and the test's assertions report whatever state was reached.
                while (!done() && watch.Elapsed < TimeSpan.FromSeconds(90))
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
                // One last pump lets queued messages run before the timer is disposed.
                Application.DoEvents();
            }
            return boxes;
        }

        /// <summary>
        /// Saves two QSOs that differ in band and mode, and returns the log as the database reads
        /// it back.
        /// </summary>
        private static Log SaveTwoQsos()
        {
            DatabaseManagement.CurrentDatabase.SaveQso(Qso("G4ABC", "20240101", "120000", "20m", "SSB"));
            DatabaseManagement.CurrentDatabase.SaveQso(Qso("JA1XYZ", "20240102", "080000", "40m", "CW"));
            return DatabaseManagement.CurrentDatabase.GetLog();
        }

        /// <summary>
        /// Every field that the checks read gets a fixed value, and the action is Insert so that
        /// SaveQso adds a record. Tests change single fields afterwards when a case needs it.
        /// </summary>
        private static QSO Qso(string call, string date, string time, string band, string mode)
        {
            return new QSO { Call = call, QsoDate = date, TimeOn = time, Band = band, Mode = mode, Freq = "14200", RstSent = "59", RstRcvd = "57", Name = "Bob", Qth = "Leeds", StationCallsign = "DL1XYZ", Gridsquare = "IO93fs", Action = QsoAction.Insert };
        }

        [Fact]
        public void ImportWindow_SavesTheRecordsOfTheFileIntoTheLog()
        {
            // The file has free text before a lower-case header and holds three records. The first
            // carries a DXCC value that the country list below does not match.
            string file = folder + "import.adi";
            // A header in lower case, as some programs write it: its fields stay out of the records.
            // George holds the letters eor (counted as a record), dl1abc/p a lower-case portable suffix.
            File.WriteAllText(file, "Exported log\r\n<adif_ver:5>3.1.0 <programid:6>Logger <eoh>\r\n"
                + "<CALL:5>G4ABC <QSO_DATE:8>20240101 <TIME_ON:4>1200 <BAND:3>20m <MODE:3>SSB <NAME:6>George <DXCC:3>230 <eor>\r\n"
                + "<CALL:6>JA1XYZ <QSO_DATE:8>20240102 <TIME_ON:4>0800 <BAND:3>40m <MODE:2>CW <eor>\r\n"
                + "<CALL:8>dl1abc/p <QSO_DATE:8>20240103 <TIME_ON:4>0900 <BAND:3>40m <MODE:2>CW <eor>\r\n");
            using (var form = new FormImport())
            {
                form.Show();
                Field<TextBox>(form, "TxtFileLocation").Text = file;
                // "Fix missing countries" replaces G4ABC's wrong DXCC and says so, new value first.
                Storage.TheCountries = new Countries();
                Storage.TheCountries.CountryList.Add(new Country { CountryName = "England", Dxcc = "223", PrefixList = "^G[0-9]", Active = true });
                Field<CheckBox>(form, "CbCheckDoubles").Checked = true;
                // The job counts as finished once the button named button1 is enabled again.
                Run(Field<Button>(form, "btnStart").PerformClick, () => Field<Button>(form, "button1").Enabled);

                // Exactly one box is expected, the finished message. The message list must then
                // hold only the DXCC correction, and label3 must show 3, one for each record in
                // the file.
                Assert.Equal(new[] { "Import: " + Storage.TheResourceStrings.GetString("Done importing") }, boxes);
                Assert.EndsWith("] updated 223 instead of 230", Field<ListBox>(form, "lstMessages").Items.Cast<string>().Single());
                Assert.Equal("3", Field<Label>(form, "label3").Text);
            }
            Log log = DatabaseManagement.CurrentDatabase.GetLog();
            // The stored calls come out in upper case, including the call with the lower-case
            // portable suffix.
            Assert.Equal(new[] { "DL1ABC/P", "G4ABC", "JA1XYZ" }, log.Select(q => q.Call).OrderBy(c => c));
            Assert.Equal(new[] { "DL1ABC/P" }, log.Where(q => q.Portable).Select(q => q.Call));
            // The program id sits only in the header, so no record may carry it.
            Assert.All(log, q => Assert.Equal(string.Empty, q.Programid));
            Assert.Equal("CW", log.Single(q => q.Call == "JA1XYZ").Mode);
        }

        [Fact]
        public void ExportWindow_WritesTheLogAsAdif()
        {
            SaveTwoQsos();
            string file = folder + "export.adi";
            using (var form = new FormExport())
            {
                form.Show();
                // Choosing the item Version3x is what the check below finds as the 3.x version
                // field in the file's header.
                Field<ComboBox>(form, "cboAdifVersion").SelectedItem = "Version3x";
                Field<TextBox>(form, "txtFileName").Text = file;
                Button export = Field<Button>(form, "btnExport");
                // The export button is expected to be enabled again once the export ends, and
                // Assert.Empty requires that no message box opened on the way.
                Assert.Empty(Run(export.PerformClick, () => export.Enabled));
            }
            string text = File.ReadAllText(file);
            Assert.Contains("<ADIF_VER:3>3.x", text);
            // The written file is read back with the same ADIF importer that the program uses, so
            // the check covers a full round trip of call, band and mode.
            Log read = new AdifManagement().ImportAdif(text, false, false, false);
            Assert.Equal(new[] { "G4ABC 20m SSB", "JA1XYZ 40m CW" }, read.Select(q => q.Call + " " + q.Band + " " + q.Mode).OrderBy(c => c));
        }

        [Fact]
        public void CsvExportWindow_WritesAHeaderAndOneLinePerQso()
        {
            Log log = SaveTwoQsos();
            string file = folder + "export.csv";
            using (var form = new FormExportCSV(log))
            {
                form.Show();
                Field<TextBox>(form, "txtFileName").Text = file;
                Button export = Field<Button>(form, "btnExport");
                Assert.Empty(Run(export.PerformClick, () => export.Enabled));
            }
            string[] lines = File.ReadAllLines(file);
            // Three lines are expected: one header line and one line for each of the two QSOs.
            Assert.Equal(3, lines.Length);
            string[] columns = lines[0].Split(',');
            // The call column is found by its header name, which may be either spelling in any
            // case, so the test does not depend on the column's position.
            int call = Array.FindIndex(columns, c => c.Equals("Call", StringComparison.OrdinalIgnoreCase) || c.Equals("CallSign", StringComparison.OrdinalIgnoreCase));
            Assert.True(call >= 0, lines[0]);
            Assert.Equal(new[] { "G4ABC", "JA1XYZ" }, lines.Skip(1).Select(l => l.Split(',')[call]).OrderBy(c => c));
            // Every line must split into as many comma-separated fields as the header. This also
            // means that no written value contains a comma.
            Assert.All(lines, l => Assert.Equal(columns.Length, l.Split(',').Length));
        }

        [Theory]
        [InlineData(1, 31, 2)]
        [InlineData(2, 31, 1)]
        [InlineData(3, 33, 2)]
        public void PrintLogbook_TakesTheStationsQsos_ThirtyRowsAPage(int workMode, int qsos, int pages)
        {
            // Call letters come from i modulo 26 and i divided by 26, so every QSO gets its own
            // call. For example, i = 27 gives the letters B and B.
            var log = new Log();
            for (int i = 0; i < qsos; i++)
                log.Add(Qso("G4A" + (char)('A' + i % 26) + (char)('A' + i / 26), "20240101", "120000", "20m", "SSB"));
            // Mode 2 takes the calls that start with the station's, mode 3 only the station's own.
            log[0].StationCallsign = "DL1XYZ/P";
            // With 30 rows to a page: mode 1 keeps all 31 QSOs, which gives 2 pages; mode 2 drops
            // this one, which leaves 30 and gives 1 page; mode 3 drops both changed QSOs of 33,
            // which leaves 31 and gives 2 pages.
            log[1].StationCallsign = "DK1XYZ";
            string file = folder + "log.pdf";
            using (var form = new PrintLogbookForm(log, string.Empty))
            {
                form.Show();
                Field<RadioButton>(form, new[] { "workModeSummary", "workModeMVP", "workModeDX" }[workMode - 1]).Checked = true;
                Field<CheckBox>(form, "TranslateCheckBox").Checked = false;
                Field<TextBox>(form, "FileNameTextBox").Text = file;
                Field<TextBox>(form, "StationCallTextBox").Text = "DL1XYZ";
                // The job counts as finished once a message box has appeared. That box is closed
                // by Run and its text is not checked.
                Run(Field<Button>(form, "OKButton").PerformClick, () => boxes.Count > 0);
            }

            string pdf = File.ReadAllText(file);
            // The word boundary keeps "/Type /Pages" out of the count, so only page objects are
            // counted.
            Assert.Equal(pages, System.Text.RegularExpressions.Regex.Matches(pdf, @"/Type /Page\b").Count);
            Assert.Equal(workMode == 1, pdf.Contains("(DK1XYZ)"));
            Assert.Equal(workMode != 3, pdf.Contains("(DL1XYZ/P)"));
            // The footer: the last page's number after "Page :", the log's callsign after "Callsign :".
            Assert.Contains("(" + Storage.TheResourceStrings.GetString(Strings.Page) + " : " + pages + ")", pdf);
            Assert.Contains("(" + Strings.Callsign + " : DL1XYZ)", pdf);
        }

        [Theory]
        [InlineData("JN", 10.0, 45.0, "0 40 0;0 50 0;20 50 0;")]
        [InlineData("JN45", 9.0, 45.5, "8 45 0;8 46 0;10 46 0;")]
        [InlineData("io93fs", -1.5416666666666572, 53.770833333333329, "-1.583333333")]
        public void Locator_GivesTheCentreAndOutlineOfTheSquareOfItsLength(string locator, double longitude, double latitude, string outlineStart)
        {
            // For the two-letter field JN, J sets the longitude to 0 to 20 degrees and N the
            // latitude to 40 to 50, so the centre is 10, 45. The square digits 4 and 5 narrow this
            // to 8 to 10 and 45 to 46, so the centre is 9, 45.5. The lower-case six-character case
            // shows that case is not significant.
            MaidenheadLocator.LatLong centre = MaidenheadLocator.LocatorToLatLong(locator);
            Assert.Equal(longitude, centre.Long, 9);
            Assert.Equal(latitude, centre.Lat, 9);
            // Only the start of the outline is compared. For the fields and squares, the first
            // three corners read as longitude, latitude and height.
            Assert.StartsWith(outlineStart, MaidenheadLocator.LocatorCoordinates(locator, 0, true));
        }

        [Theory]
        [InlineData("JO62qm", "placemarkIO placemarkJO placemarkxme01")]
        // A profile with no home locator (no window sets one) gets no own-QTH placemark.
        [InlineData("", "placemarkIO placemarkJO")]
        public void KmlWindow_WritesAPlacemarkPerLocatorOfTheShownQsos(string home, string ids)
        {
            // Four QSOs are saved: one in the IO field, two sharing a JO62 locator, and one with
            // no locator, which gives no placemark.
            DatabaseManagement.CurrentDatabase.SaveQso(Qso("G4ABC", "20240101", "120000", "20m", "SSB"));
            QSO berlin = Qso("DL2ABC", "20240102", "080000", "40m", "CW");
            berlin.Gridsquare = "JO62qm";
            DatabaseManagement.CurrentDatabase.SaveQso(berlin);
            berlin.Call = "DL3ABC";
            DatabaseManagement.CurrentDatabase.SaveQso(berlin);
            QSO noLocator = Qso("JA1XYZ", "20240103", "080000", "40m", "CW");
            noLocator.Gridsquare = string.Empty;
            DatabaseManagement.CurrentDatabase.SaveQso(noLocator);
            // The home locator decides whether the extra placemark in the expected ids appears.
            Storage.TheUserConfiguration.My_gridsquare = home;
            using (var form = new LogOMUI.KML.PlotKmlForm())
            {
                form.SetLog(DatabaseManagement.CurrentDatabase.GetLog());
                form.Show();
                // The map takes the QSOs that the window's grid shows, once it has loaded them.
                Run(delegate { }, () => Field<DataGridViewCustom.Log4OMDataGrid>(form, "log4OMDataGrid1").dataGridViewMain.Rows.Count == 4);
                // Fields (two characters) keep the test short: finer levels make the window
                // generate every subsquare of the world first.
                Field<RadioButton>(form, "rbLocator2digits").Checked = true;
                Field<CheckBox>(form, "cbExtended").Checked = true;
                Button generate = Field<Button>(form, "btnGenerate");
                // The options panel opens at its width, Generate inside it.
                Assert.True(Field<SplitContainer>(form, "splitContainer1").Panel2.Width > generate.Right);
                Assert.Empty(Run(generate.PerformClick, () => generate.Enabled));
            }
            // Exactly one KML file may be in the temporary folder; Single throws otherwise.
            var kml = System.Xml.Linq.XDocument.Load(Directory.GetFiles(Constants.Log4OMTemporaryFolder, "*.kml").Single());
            System.Xml.Linq.XNamespace ns = "http://www.opengis.net/kml/2.2";
            var placemarks = kml.Root.Element(ns + "Document").Elements(ns + "Placemark").ToList();
            // Placemark ids are compared as a sorted list, so the order in which the window writes
            // them does not matter.
            Assert.Equal(ids.Split(' '), placemarks.Select(p => (string)p.Attribute("id")).OrderBy(i => i));
            var io = placemarks.Single(p => (string)p.Attribute("id") == "placemarkIO");
            Assert.Contains("G4ABC", (string)io.Element(ns + "description"));
            // The field IO spans 20 degrees west to the meridian and 50 to 60 degrees north; the
            // height is 10000 per "<br />"-separated part of the balloon (one more than its QSOs).
            Assert.Equal("-20,50,20000 -20,60,20000 0,60,20000 0,50,20000 -20,50,20000", io.Descendants(ns + "LinearRing").Single().Value.Trim());
            // The JO placemark holds two QSOs, so its balloon has three parts and its height is
            // 30000.
            Assert.EndsWith(",30000", placemarks.Single(p => (string)p.Attribute("id") == "placemarkJO").Descendants(ns + "LinearRing").Single().Value.Trim());
        }

        [Fact]
        public void QslLabels_PrintOneCardPerStationAndItsAddressToPdf()
        {
            // An A4 sheet of 3 x 8 labels, saved as the label formats are.
            new FileManagement().SaveLabelFormat(new LabelFormat { LabelName = "A4", PageWidth = 21m, PageHeight = 29.7m, Columns = 3, Rows = 8, TopMargin = 1m, BottomMargin = 1m, LeftMargin = 0.5m, RightMargin = 0.5m });
            QSO first = Qso("G4ABC", "20240101", "120000", "20m", "SSB");
            first.Address = "1 High Street\r\nLeeds";
            first.QslSentVia = "B";
            QSO second = Qso("G4ABC", "20240105", "090000", "40m", "CW");
            QSO direct = Qso("JA1XYZ", "20240102", "080000", "15m", "CW");
            direct.QslVia = "DIRECT";
            var labels = new LabelSet();
            // The two QSOs of the first call share one card, the direct QSO gets its own card, and
            // only the bureau card's station gets an address label.
            labels.FillLabelList(new Log { first, second, direct });
            labels.QslLabelFormat.LabelName = "A4";

            new LabelPrintManagement().PrintLabels(labels, 8, 8, true, 4, 0, true, QslMessage.UseQslMsg);

            string pdf = File.ReadAllText(Constants.Log4OMLabelFolder + "qsllabel.pdf");
            Assert.StartsWith("%PDF", pdf);
            // Collects every text string drawn with the Tj operator, matching lazily up to the
            // next ") Tj". This works only on page content that is not compressed.
            List<string> texts = System.Text.RegularExpressions.Regex.Matches(pdf, @"\((.*?)\) Tj").Cast<System.Text.RegularExpressions.Match>().Select(m => m.Groups[1].Value).ToList();
            // G4ABC's card holds both QSOs and goes by bureau, its address on the next label;
            // JA1XYZ's card goes direct, with no address label.
            Assert.Equal(new[] { "G4ABC", "2024-01-01", "2024-01-05", "To: BUREAU", "Bob", "1 High Street", "Leeds", "JA1XYZ", "2024-01-02" },
                texts.Where(t => t.StartsWith("2024") || t.StartsWith("To:") || new[] { "G4ABC", "JA1XYZ", "Bob", "1 High Street", "Leeds" }.Contains(t)));
        }

        [Fact]
        public void Backup_WritesTheLogAsAdifAndZipsTheSettings_KeepingTheNewestCopies()
        {
            // Three old copies plus the new one make four. With a rotation of 2, the oldest is
            // deleted and three are left.
            SaveTwoQsos();
            Directory.CreateDirectory(Constants.Log4OMBackupFolder);
            foreach (string old in new[] { "20200101_000000", "20210101_000000", "20220101_000000" })
                File.WriteAllText(Constants.Log4OMBackupFolder + old + "_Log4OM2.adi", string.Empty);
            // Another file whose name holds the log's name is no backup copy.
            File.WriteAllText(Constants.Log4OMBackupFolder + "2019 Log4OM2 notes.txt", string.Empty);
            File.WriteAllText(folder + "lotw.ini", "[lotw]");
            // The rotation is part of the shared static user configuration, so it is put back in
            // finally even when the backup throws.
            int rotation = Storage.TheUserConfiguration.BackupRotation;
            Storage.TheUserConfiguration.BackupRotation = 2;
            try
            {
                new BackupManagement().ExecuteBackup();
            }
            finally
            {
                Storage.TheUserConfiguration.BackupRotation = rotation;
            }

            // The names begin with a sortable timestamp, so the two old copies sort first and the
            // new copy sorts last, at index 2.
            List<string> copies = Directory.GetFiles(Constants.Log4OMBackupFolder, "*_Log4OM2.adi").Select(Path.GetFileName).OrderBy(f => f).ToList();
            Assert.Equal(3, copies.Count);
            Assert.True(File.Exists(Constants.Log4OMBackupFolder + "2019 Log4OM2 notes.txt"));
            Assert.Equal(new[] { "20210101_000000_Log4OM2.adi", "20220101_000000_Log4OM2.adi" }, copies.Take(2));
            Log saved = new AdifManagement().ImportAdif(File.ReadAllText(Constants.Log4OMBackupFolder + copies[2]), false, false, false);
            Assert.Equal(new[] { "G4ABC", "JA1XYZ" }, saved.Select(q => q.Call).OrderBy(c => c));
            string zip = Directory.GetFiles(Constants.Log4OMBackupFolder, "*_z.zip").Single();
            // The settings zip must hold only the one settings file written to the data folder.
            using (var archive = new ICSharpCode.SharpZipLib.Zip.ZipFile(zip))
                Assert.Equal(new[] { "lotw.ini" }, archive.Cast<ICSharpCode.SharpZipLib.Zip.ZipEntry>().Select(e => e.Name));
            // The zip folder's copies take the backup's own names (no colons, which Windows refuses).
            Assert.Equal(new[] { copies[2], Path.GetFileName(zip) }, Directory.GetFiles(Constants.Log4OMBackupFolder + "Zip/").Select(Path.GetFileName).OrderBy(f => f));
        }

        [Fact]
        public void SupportWindow_ZipsTheReportAndTheLogIntoTheTemporaryFolder()
        {
            SaveTwoQsos();
            // The configuration is saved first so that the support archive can include the
            // configuration file.
            new FileManagement().SaveConfig(new ProgramConfiguration());
            using (var form = new SupportForm())
            {
                form.Show();
                Field<TextBox>(form, "NameText").Text = "Bob";
                Field<TextBox>(form, "Email").Text = "The rig does not connect";
                Field<TextBox>(form, "EstimateListeningFreq").Text = "Debian";
                Field<CheckBox>(form, "EstimateSendingFreq2").Checked = true;
                Button send = Field<Button>(form, "sendEmailButton");
                // The privacy agreement comes first.
                Run(send.PerformClick, () => boxes.Count > 0);
                Assert.Equal("要求が違います: You must agree to the privacy policy", Assert.Single(boxes));
                // With SendLogCheck checked, the second click goes on to build the archive.
                Field<CheckBox>(form, "SendLogCheck").Checked = true;
                Run(send.PerformClick, () => boxes.Count > 0);
            }
            // The archive is written with the extension .log into the temporary folder, and the
            // single box that follows must name its path.
            string zip = Directory.GetFiles(Constants.Log4OMTemporaryFolder, "*.log").Single();
            Assert.Contains(zip, Assert.Single(boxes));
            using (var archive = new ICSharpCode.SharpZipLib.Zip.ZipFile(zip))
            {
                // The four entries are sorted by name before they are compared, so the order in
                // which they were written does not matter.
                Assert.Equal(new[] { Constants.Log4OMADIFBackupFileName, Constants.InfoFileName, "Log4OM2.SQLite", "Log4OMConfig.bin" }, archive.Cast<ICSharpCode.SharpZipLib.Zip.ZipEntry>().Select(e => e.Name).OrderBy(n => n));
                string info = new StreamReader(archive.GetInputStream(archive.GetEntry(Constants.InfoFileName))).ReadToEnd();
                Assert.Contains("The rig does not connect", info);
                Assert.Contains("<CALL:5>G4ABC", new StreamReader(archive.GetInputStream(archive.GetEntry(Constants.Log4OMADIFBackupFileName))).ReadToEnd());
            }
        }

        [Fact]
        public void DebugLogWindow_ShowsTheLoggedLinesAndTheUsersNote()
        {
            using (var form = new DebugLogScreen())
            {
                form.Show();
                LogWriter.Write("Rig connected", LogWriter.Log4OmLogLevel.Info);
                // The note box lies three levels down in the control tree. Single requires that
                // exactly one TextBox exists at that depth.
                TextBox note = form.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>()).SelectMany(c => c.Controls.Cast<Control>()).OfType<TextBox>().Single();
                note.Text = "before the crash";
                Field<Button>(form, "button1").PerformClick();
                List<string> lines = Field<ListBox>(form, "lboDataLog").Items.Cast<string>().ToList();
                Assert.Contains(lines, l => l.EndsWith(": Info      Rig connected"));
                // The note stands between two marker lines (the marker is a hidden string).
                Assert.Equal(new[] { "Debug     1076335277", "Debug     before the crash", "Debug     1076335277" }, lines.Skip(lines.Count - 3).Select(l => l.Substring(l.IndexOf(": ") + 2)));
                Assert.Equal(string.Empty, note.Text);
                form.Close();
            }
            // A write after the window is closed must not throw, since any exception fails the
            // test.
            LogWriter.Write("After closing", LogWriter.Log4OmLogLevel.Info);
        }

        [Fact]
        public void ProgramStart_RunsTheProfilesEnabledExternalProgramsBeforeAndAfter()
        {
            string ran = folder + "ran.txt";
            var config = new ProgramConfiguration();
            ExternalStartConfigurations programs = config.GetActualUserConfiguration().StartConfigurations;
            // The commands run through /bin/sh and append one word each to the same file. The
            // disabled entry must never add its word.
            programs.Add(new ExternalStartConfiguration { Id = 1, Enabled = true, ExecuteBefore = true, Delay = 1, FileName = "/bin/sh", Parameters = "-c \"echo before >> " + ran + "\"" });
            programs.Add(new ExternalStartConfiguration { Id = 2, Enabled = true, FileName = "/bin/sh", Parameters = "-c \"echo after >> " + ran + "\"" });
            programs.Add(new ExternalStartConfiguration { Id = 3, Enabled = false, ExecuteBefore = true, FileName = "/bin/sh", Parameters = "-c \"echo disabled >> " + ran + "\"" });
            new FileManagement().SaveConfig(config);

            // A separate domain keeps the main window's start and its static state out of the
            // test's own domain. The domain is unloaded in finally.
            AppDomain domain = AppDomain.CreateDomain("start", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                var start = (LogbookTests.ProgramStart)domain.CreateInstanceAndUnwrap(typeof(LogbookTests.ProgramStart).Assembly.FullName, typeof(LogbookTests.ProgramStart).FullName);
                Assert.Equal("True", start.Run(folder, 0, new string[0])[0]);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
            var watch = Stopwatch.StartNew();
            // The programs run as separate processes, so the file is polled for up to 30 seconds
            // until it has two lines.
            while (!(File.Exists(ran) && File.ReadAllLines(ran).Length >= 2) && watch.Elapsed < TimeSpan.FromSeconds(30))
                Thread.Sleep(50);
            Assert.Equal(new[] { "before", "after" }, File.ReadAllLines(ran));
        }

        [Fact]
        public void SettingsWindow_StartsTheServicesOnTheNameAndPortItKeepsInTheProfile()
        {
            WCFConfiguration saved = Storage.TheUserConfiguration.WcfConfiguration;
            // Two ports are taken from ServicesJobsTests.FreePort: one for the TCP server in the
            // profile and one for the field that the window saves.
            Storage.TheUserConfiguration.WcfConfiguration = new WCFConfiguration { TcpPort = ServicesJobsTests.FreePort() };
            int port = ServicesJobsTests.FreePort();
            string applicationPath = Constants.Log4OMApplicationPath;
            Constants.Log4OMApplicationPath = folder; // the notifier program is not started beside the tests
            try
            {
                using (var form = new FormSettings())
                {
                    form.Show();
                    Field<TextBox>(form, "bak").Text = "Test";
                    Field<NumericUpDown>(form, "baj").Value = port;
                    // The done condition is already true, so Run only presses the button and pumps
                    // messages once before returning.
                    Assert.Empty(Run(Field<Button>(form, "bai").PerformClick, () => true));

                    Assert.Equal(new object[] { "Test", port }, new object[] { Storage.TheUserConfiguration.WcfConfiguration.ServiceName, Storage.TheUserConfiguration.WcfConfiguration.Port });
                    Assert.Equal("Http Port number " + port + "/OMService/Test", Field<Label>(form, "bag").Text);
                    // The window's running state comes from the main window's status handler,
                    // which compares with a hidden string; the services themselves run.
                    Assert.Equal("Opened", GalvoTra.WCF.WCFManagement.GetStatus());
                    // Connect throws if nothing listens on the profile's TCP port, which fails the
                    // test.
                    using (var client = new System.Net.Sockets.TcpClient())
                        client.Connect("127.0.0.1", Storage.TheUserConfiguration.WcfConfiguration.TcpPort);
                }
            }
            finally
            {
                // The services are stopped in finally so that later tests can bind their own
                // ports.
                GalvoTra.WCF.WCFManagement.StopServices();
                GalvoTra.TCPServer.TCPServer.StopServices();
                Storage.TheUserConfiguration.WcfConfiguration = saved;
                Constants.Log4OMApplicationPath = applicationPath;
            }
        }

        [Fact]
        public void LanguageMenu_SwitchesTheTextsToTheChosenCulture()
        {
            // The main window starts in a new domain, so a change of culture made there does not
            // reach the test's own domain.
            AppDomain domain = AppDomain.CreateDomain("start", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                var start = (LanguageChoice)domain.CreateInstanceAndUnwrap(typeof(LanguageChoice).Assembly.FullName, typeof(LanguageChoice).FullName);
                string[] result = start.Run(folder);
                Assert.Equal("en-US", result[0]);
                // Before the click, the resource lookup returns a message that begins with this
                // text instead of a translation.
                Assert.StartsWith("Key<Logbook> does not exist", result[1]);
                // After the click, the real text is returned, the item is checked, and the saved
                // culture has replaced the it-IT value that the test had saved.
                Assert.Equal(new[] { "Logbook", "True", "en-US" }, result.Skip(2));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }
    }
}
