/*
 * Drives the award controls of the statistics window against a real SQLite log. Each test stores a
 * few QSOs, builds one control, and reads the status text of its grid cells and its tally labels.
 * For some awards it then invokes the private handlers behind buttons and menus to submit and
 * grant credits, and checks the QSOs read back from the database. The constructor deploys a new
 * database file in a unique temporary folder and points the shared Constants and Storage paths at
 * it. Private members are reached by reflection by name, and modal dialogs are closed or answered
 * by a WinForms timer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using Xunit;
using Storage = GalvoTra.Storage.Storage;

namespace Tests
{
    /// <summary>
    /// The award views of the statistics window over a SQLite log: what each one shows as worked
    /// and confirmed per band and mode, and the tallies under it.
    /// </summary>
    public class AwardTests
    {
        /// <summary>
        /// The connected database of this test instance, read back after credits are submitted or
        /// granted.
        /// </summary>
        private readonly AbstractDatabase db;

        public AwardTests()
        {
            // A unique folder per instance. It ends in '/' because every path below is built by
            // plain concatenation with it.
            string folder = Path.Combine(Path.GetTempPath(), "galvotra-award-" + Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(folder + "Files");
            // Copies the two SQL scripts from the test's output folder into the new folder, which
            // Constants.Log4OMFolder then points to.
            foreach (string script in new[] { "Log4OM2.sql", "dbDeploy.sql" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, script), folder + script);
            Constants.Log4OMFolder = folder;
            Constants.Log4OMLogFolder = folder + "Log/";
            Storage.StatusPath = folder;
            // Deploys the database file, and the user configuration then names it before Connect
            // opens it as SQLite. If Connect returns false, the test stops here.
            DatabaseManagement.DeployDatabase(folder + "log.sqlite");
            Storage.TheUserConfiguration.DbConfiguration.Path = folder + "log.sqlite";
            Assert.True(DatabaseManagement.Connect(DatabaseTypes.SqlLite));
            db = DatabaseManagement.CurrentDatabase;
            // Shared settings for every test: the statistic bands 20m and 40m and a list of four
            // modes.
            Storage.TheUserConfiguration.SelectedStatisticBand = new List<string> { "20m", "40m" };
            Storage.TheModeList = new List<string> { "SSB", "CW", "RTTY", "FT8" };
        }

        /// <summary>
        /// The award definitions that the program ships, loaded as the main window loads them; the
        /// award named name is chosen in the control's award list.
        /// </summary>
        private static void ShippedAwards()
        {
            // Overwrites any copy left by an earlier test, so LoadAwardList reads the shipped file
            // from this test's folder.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Awards.bin"), Constants.Log4OMFolder + "Awards.bin", true);
            Storage.AwardsList = new FileManagement().LoadAwardList();
        }

        private static void Choose(object control, string list, string name)
        {
            // Single throws if no award or more than one has the name, so a missing or duplicated
            // award fails the test. Setting SelectedItem raises the combo box's selection events
            // as a user's pick would.
            ComboBox awards = Field<ComboBox>(control, list);
            awards.SelectedItem = awards.Items.Cast<Award>().Single(a => a.AwardName == name);
        }

        private static void Call(object control, string name, params object[] args)
        {
            // Invokes a private instance method by name. An exception thrown inside it reaches the
            // test wrapped in a TargetInvocationException.
            control.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, args);
        }

        private static DataGridViewCellMouseEventArgs Click(DataGridView grid, DataGridViewRow row, string column, MouseButtons button)
        {
            // The mouse event of a single click with the given button on the cell at the named
            // column of the row.
            return new DataGridViewCellMouseEventArgs(grid.Columns[column].Index, row.Index, 0, 0, new MouseEventArgs(button, 1, 0, 0, 0));
        }

        /// <summary>
        /// The window of type T that the action shows as a dialog, closed as soon as it is shown.
        /// </summary>
        private static T Shown<T>(Action action) where T : Form
        {
            T shown = null;
            // A WinForms timer ticks through the message loop, so it still fires while the
            // action's modal dialog runs its own loop, and can close the dialog. Without it, the
            // action would block.
            var timer = new Timer { Interval = 100 };
            timer.Tick += delegate
            {
                shown = Application.OpenForms.OfType<T>().FirstOrDefault();
                shown?.Close();
            };
            timer.Start();
            // Returns once the dialog is closed. If the action shows no T, the timer never ticks
            // during it and the result is null.
            action();
            timer.Stop();
            return shown;
        }

        /// <summary>
        /// Runs the action, answering Yes to the message box that it asks.
        /// </summary>
        private static void AnsweringYes(Action action)
        {
            var timer = new Timer { Interval = 100 };
            timer.Tick += delegate
            {
                // Message boxes are found by the type name MessageBoxForm. Setting DialogResult on
                // a modal form closes it with that answer.
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                    box.DialogResult = DialogResult.Yes;
            };
            timer.Start();
            action();
            timer.Stop();
        }

        private static QSO Qso(string call, string band, string mode, string qslRcvd = "N", string lotwRcvd = "N")
        {
            // All QSOs share one date and time and differ by call, band, mode and QSL flags.
            // Action is set to Insert for SaveLog.
            return new QSO { Call = call, QsoDate = "20240101", TimeOn = "1200", Band = band, Mode = mode, QslRcvd = qslRcvd, LotwQslRcvd = lotwRcvd, Action = QsoAction.Insert };
        }

        /// <summary>
        /// The calls of the log's QSOs that hold the credit, in order.
        /// </summary>
        private IEnumerable<string> Calls(Func<QSO, bool> credit)
        {
            // Reads the whole log from the database rather than the in-memory QSOs, so it shows
            // what the controls saved. The sort makes the comparison independent of the log's
            // order.
            return db.GetLog().Cast<QSO>().Where(credit).Select(q => q.Call).OrderBy(c => c);
        }

        private static T Field<T>(object control, string name)
        {
            // Reads a private instance field by name. A wrong name makes GetField return null, and
            // the call then throws.
            return (T)control.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(control);
        }

        private static string Text(object control, string label)
        {
            return Field<Label>(control, label).Text;
        }

        /// <summary>
        /// The value of one cell in the row whose key column holds key.
        /// </summary>
        private static string Cell(DataGridView grid, string keyColumn, string key, string column)
        {
            return Convert.ToString(Row(grid, keyColumn, key).Cells[column].Value);
        }

        private static DataGridViewRow Row(DataGridView grid, string keyColumn, string key)
        {
            // Single: the key must match exactly one row of the key column.
            return grid.Rows.Cast<DataGridViewRow>().Single(r => Convert.ToString(r.Cells[keyColumn].Value) == key);
        }

        [Fact]
        public void Wac_ContinentIsConfirmedByPaperOrLotwAndWorkedWithout()
        {
            // The continent list is written into the deployed Files folder before the control is
            // built; its seven lines give the "of 7" total below.
            File.WriteAllLines(Constants.Log4OMFolder + "Files/ContinentsPrefixes.txt", new[] { "AF;Africa", "AS;Asia", "EU;Europe", "NA;North America", "OC;Oceania", "SA;South America", "AN;Antarctica" });
            ShippedAwards();
            QSO europe = Qso("G4ABC", "20m", "SSB", qslRcvd: "Y");
            europe.Cont = "EU";
            QSO asia = Qso("JA1XYZ", "40m", "CW");
            asia.Cont = "AS";
            QSO america = Qso("W1AW", "20m", "FT8", lotwRcvd: "Y");
            america.Cont = "NA";
            QSO requested = Qso("DL1ABC", "40m", "CW", qslRcvd: "R");
            requested.Cont = "EU";
            db.SaveLog(new Log { europe, asia, america, requested });

            // The grid is read straight after construction, with no award chosen.
            var control = new AwardControl.WacAwardControl();

            DataGridView grid = Field<DataGridView>(control, "resultsGrid");
            // The cell texts are Spanish: a paper QSL (EU on 20m) reads "QSL enviada", LoTW (NA on
            // 20m) "LoTW enviado", and no confirmation (AS on 40m) "Trabajado". EU on 40m has only
            // the DL1ABC QSO, whose QSL received R leaves the cell empty.
            Assert.Equal("QSL enviada", Cell(grid, Resource.LANG_AwardControl_Key, "EU", "20m"));
            Assert.Equal("", Cell(grid, Resource.LANG_AwardControl_Key, "EU", "40m"));
            Assert.Equal("Trabajado", Cell(grid, Resource.LANG_AwardControl_Key, "AS", "40m"));
            Assert.Equal("LoTW enviado", Cell(grid, Resource.LANG_AwardControl_Key, "NA", "20m"));
            // Three of the seven continents are worked: EU, AS and NA. Each of the three labels
            // below counts one of those three.
            Assert.Equal("3 / 7", Text(control, "summaryLabel"));
            Assert.Equal("1 / 3", Text(control, "infoLabel11"));
            Assert.Equal("1 / 3", Text(control, "infoLabel15"));
            Assert.Equal("1 / 3", Text(control, "requestedLabel"));

            // A worked band cell without a status text opens the submission form.
            Assert.NotNull(Shown<AwardControl.SubmissionForm>(() => Call(control, "HandleGridCellMouseClick", grid, Click(grid, Row(grid, Resource.LANG_AwardControl_Key, "EU"), "40m", MouseButtons.Left))));

            // Refresh results fills each row's confirming QSO, which Submit credits for WAC.
            Call(control, "RefreshResults", null, EventArgs.Empty);
            Assert.Equal("Confirmed", Cell(grid, Resource.LANG_AwardControl_Key, "NA", "Status"));
            // Submit credits WAC only to G4ABC and W1AW, the card- and LoTW-confirmed QSOs.
            // JA1XYZ, worked only, and DL1ABC, requested, are left out.
            Call(control, "SubmitGridCredits", null, EventArgs.Empty);
            Assert.Equal(new[] { "G4ABC", "W1AW" }, Calls(q => q.GetCreditSubmitted("WAC")));
        }

        /// <summary>
        /// Replaces the shared country list with four active entities, which gives the DXCC grid
        /// four rows and the "of 4" total. Canary Islands is never worked.
        /// </summary>
        private static void SetCountries()
        {
            Storage.TheCountries = new Countries();
            Storage.TheCountries.CountryList.Add(new Country { CountryName = "England", Dxcc = "223", ArrlPrefix = "G", Active = true });
            Storage.TheCountries.CountryList.Add(new Country { CountryName = "Japan", Dxcc = "339", ArrlPrefix = "JA", Active = true });
            Storage.TheCountries.CountryList.Add(new Country { CountryName = "United States", Dxcc = "291", ArrlPrefix = "K", Active = true });
            Storage.TheCountries.CountryList.Add(new Country { CountryName = "Canary Islands", Dxcc = "29", ArrlPrefix = "EA8", Active = true });
        }

        [Fact]
        public void Dxcc_BandCellsShowQslLotwAndWorkedPerMode()
        {
            SetCountries();
            ShippedAwards();
            QSO england = Qso("G4ABC", "20m", "SSB", qslRcvd: "Y");
            england.Dxcc = "223";
            QSO japan = Qso("JA1XYZ", "20m", "CW", lotwRcvd: "Y");
            japan.Dxcc = "339";
            QSO states = Qso("W1AW", "20m", "CW");
            states.Dxcc = "291";
            db.SaveLog(new Log { england, japan, states });
            // The control's submission list is loaded from Storage.TheStatistics, so the
            // statistics are recalculated after the save.
            db.RecalculateStatistics();

            var control = new AwardControl.ArrlAwardControl();
            control.LoadSubmissionList(Storage.TheStatistics);
            Choose(control, "awardComboBox", "DXCC 20m");

            DataGridView grid = Field<DataGridView>(control, "awardGrid");
            // Cell codes on 20m: Q for a paper QSL (England, SSB), T for LoTW (Japan), S for
            // worked only (United States), and empty for an unworked country.
            Assert.Equal("Q", Cell(grid, "Country", "England", "20m"));
            Assert.Equal("T", Cell(grid, "Country", "Japan", "20m"));
            Assert.Equal("S", Cell(grid, "Country", "United States", "20m"));
            Assert.Equal("", Cell(grid, "Country", "Canary Islands", "20m"));
            // Three of the four countries are worked, and each of the three tallies below counts
            // one of those three.
            Assert.Equal("3 / 4", Text(control, "summaryLabel"));
            Assert.Equal("1 / 3", Text(control, "confirmedLabel"));
            Assert.Equal("1 / 3", Text(control, "confirmedLabel2"));
            Assert.Equal("1 / 3", Text(control, "neededLabel"));

            // The menu of a worked country offers to pick its QSO for the credit.
            Call(control, "_GridAward_CellMouseDown", grid, Click(grid, Row(grid, "Country", "United States"), "Country", MouseButtons.Right));
            Assert.Contains(Field<ContextMenuStrip>(control, "gridContextMenu").Items.Cast<ToolStripItem>(), i => i.Name == "showStatToolStripMenuItem");

            // The submission form reads the QSL-confirmed country as confirmed.
            var form = new AwardControl.SubmissionForm(new QueryParameters(), Storage.TheStatistics.GetCountryByDxcc("223"), "", "");
            DataGridView submission = Field<DataGridView>(form, "dataGridView");
            // The form's grid gets a Call column and a row tagged with the England QSO, so the
            // cell click reads that QSO.
            submission.Columns.Add("Call", "Call");
            int row = submission.Rows.Add();
            submission.Rows[row].Tag = england;
            Call(form, "dataGridView_CellClick", submission, new DataGridViewCellEventArgs(0, row));
            // England's QSL received Y shows as Yes in the detail label.
            Assert.Equal("Yes", Field<Label>(form, "dataGridViewTextBox6").Text);
            // A QSO that the form loads fills its row under the shipped columns, unticked for Submit.
            Assert.NotEqual(IntPtr.Zero, form.Handle);
            Call(form, "loadWorker_ProgressChanged", null, new System.ComponentModel.ProgressChangedEventArgs(0, england));
            DataGridViewRow loaded = submission.Rows.Cast<DataGridViewRow>().Last(r => r.Tag == england);
            Assert.Equal(new object[] { false, "G4ABC" }, new[] { loaded.Cells["Submitted"].Value, loaded.Cells["Call"].Value });

            // Only the CW contacts count on the CW view: the phone card of England is left out.
            Field<ToolStripComboBox>(control, "modeComboBox").SelectedItem = "CW";
            Assert.Equal("", Cell(grid, "Country", "England", "20m"));
            Assert.Equal("T", Cell(grid, "Country", "Japan", "20m"));
            // On CW only Japan and the United States are worked. Japan's cell still reads T, yet
            // confirmedLabel reads 0 / 2.
            Assert.Equal("2 / 4", Text(control, "summaryLabel"));
            Assert.Equal("0 / 2", Text(control, "confirmedLabel"));
        }

        [Fact]
        public void Iota_ReferenceIsConfirmedByCardAndEligibleWhenOnlyWorked()
        {
            // Replaces the shared IOTA database with three groups, one per QSO. OC-001 is worked
            // on 40m only, so its 20m cell stays empty.
            Storage.TheIotaDatabase = new IotaDatabase();
            Storage.TheIotaDatabase.Groups.Add(new IotaGroup { Refno = "EU-005", Name = "Great Britain", Dxcc = "England" });
            Storage.TheIotaDatabase.Groups.Add(new IotaGroup { Refno = "AS-007", Name = "Honshu", Dxcc = "Japan" });
            Storage.TheIotaDatabase.Groups.Add(new IotaGroup { Refno = "OC-001", Name = "Australia", Dxcc = "Australia" });
            ShippedAwards();
            QSO britain = Qso("G4ABC", "20m", "SSB", qslRcvd: "Y");
            britain.Iota = "EU-005";
            QSO honshu = Qso("JA1XYZ", "20m", "CW", qslRcvd: "R");
            honshu.Iota = "AS-007";
            QSO australia = Qso("VK2ABC", "40m", "CW");
            australia.Iota = "OC-001";
            db.SaveLog(new Log { britain, honshu, australia });
            db.RecalculateStatistics();

            var control = new AwardControl.IotaAwardControl();
            control.LoadSubmissionList(Storage.TheIotaStatistics);
            Choose(control, "awardSelector", "IOTA 20m");

            DataGridView grid = Field<DataGridView>(control, "awardGrid");
            // A card confirmation reads Confirmed, and a QSO with QSL received R reads Eligible.
            Assert.Equal("Confirmed", Cell(grid, "Refno", "EU-005", "20m"));
            Assert.Equal("Eligible", Cell(grid, "Refno", "AS-007", "20m"));
            Assert.Equal("", Cell(grid, "Refno", "OC-001", "20m"));
            // Two of the three references are worked on 20m. Of those two, one counts as confirmed
            // and one in the other status.
            Assert.Equal("2/3", Text(control, "workedLabel"));
            Assert.Equal("1/2", Text(control, "confirmedLabel"));
            Assert.Equal("1/2", Text(control, "OtherStatusLabel"));

            // A click in the DXCC column lists the reference's QSOs.
            Assert.NotNull(Shown<AwardControl.FormShowQsl>(() => Call(control, "OnAwardGridCellMouseDown", grid, Click(grid, Row(grid, "Refno", "EU-005"), "DXCC", MouseButtons.Left))));

            // The menu of a confirmed reference offers to pick its QSO for the credit.
            Call(control, "OnAwardGridCellMouseDown", grid, Click(grid, Row(grid, "Refno", "EU-005"), "Refno", MouseButtons.Right));
            Assert.Contains(Field<ContextMenuStrip>(control, "contextMenu").Items.Cast<ToolStripItem>(), i => i.Name == "menuSentReq");
        }

        [Fact]
        public void Was_StateCellsShowLotwCardAndWorked()
        {
            // Four states form the award's rows, which gives the "of 4" totals below.
            Storage.WasStates = new Dictionary<string, string> { { "CT", "Connecticut" }, { "MA", "Massachusetts" }, { "NY", "New York" }, { "TX", "Texas" } };
            ShippedAwards();
            QSO connecticut = Qso("W1AW", "20m", "CW", lotwRcvd: "Y");
            connecticut.State = "CT";
            QSO massachusetts = Qso("K1ABC", "20m", "SSB", qslRcvd: "Y");
            massachusetts.State = "MA";
            QSO newYork = Qso("W2XYZ", "20m", "FT8");
            newYork.State = "NY";
            // A state outside the United States (DXCC 291) does not count.
            QSO texasElsewhere = Qso("VE3ABC", "20m", "CW");
            texasElsewhere.State = "TX";
            // Another band's QSO of a state is not this award's.
            QSO forty = Qso("K1XYZ", "40m", "CW", lotwRcvd: "Y");
            forty.State = "MA";
            QSO twoMetres = Qso("W5ABC", "2m", "FT8", lotwRcvd: "Y");
            twoMetres.State = "TX";
            // Every QSO except VE3ABC's gets DXCC 291. The 40m and 2m QSOs are outside the 20m
            // award but count later for WAS Mixed.
            foreach (QSO qso in new[] { forty, connecticut, massachusetts, newYork, twoMetres })
                qso.Dxcc = "291";
            db.SaveLog(new Log { forty, connecticut, massachusetts, newYork, texasElsewhere, twoMetres });

            var control = new AwardControl.WasAwardControl();
            Choose(control, "SponsorFilter", "WAS 20m");

            DataGridView grid = Field<DataGridView>(control, "ResultsGrid");
            // 20m codes: R for LoTW (CT), WQ for a paper card (MA), __ for worked only (NY), and
            // empty for TX, whose only 20m QSO is not in DXCC 291.
            Assert.Equal("R", Cell(grid, "TheKey", "CT", "20m"));
            Assert.Equal("WQ", Cell(grid, "TheKey", "MA", "20m"));
            Assert.Equal("__", Cell(grid, "TheKey", "NY", "20m"));
            Assert.Equal("", Cell(grid, "TheKey", "TX", "20m"));
            // Three of the four states are worked, and each of the three tallies below counts one
            // of them.
            Assert.Equal("3 worked out of 4", Text(control, "ReferenceLabel"));
            Assert.Equal("1 worked out of 3", Text(control, "CwCountLabel"));
            Assert.Equal("1 worked out of 3", Text(control, "DescriptionLabel"));
            Assert.Equal("1 worked out of 3", Text(control, "TotalWorkedLabel"));

            // Fill QSOs finds the confirmed rows' QSOs, which the row menu offers and Submit all credits submits.
            Call(control, "ChangeType", null, EventArgs.Empty);
            Call(control, "HandleGridCellMouseClick", grid, Click(grid, Row(grid, "TheKey", "CT"), "TheKey", MouseButtons.Right));
            Assert.Contains(Field<ContextMenuStrip>(control, "GridContextMenu").Items.Cast<ToolStripItem>(), i => i.Name == "show_qso");
            Call(control, "SubmitAllCredits", null, EventArgs.Empty);
            // Only the two confirmed QSOs are submitted. W1AW also gets the mixed award's credit,
            // asserted below.
            Assert.Equal(new[] { "K1ABC", "W1AW" }, Calls(q => q.GetCreditSubmitted("ARRL-WAS")));
            // Once submitted, CT's cell changes from R to WC.
            Assert.Equal("WC", Cell(grid, "TheKey", "CT", "20m"));
            Assert.Equal("2 worked out of 3", Text(control, "MinimumLabel"));
            Assert.True(db.GetLog().Cast<QSO>().Single(q => q.Call == "W1AW").GetCreditSubmitted("ARRL-WAS-MIX"));

            // Submitted, the QSO is found again: the row menu offers to revert the submission or grant it,
            // and its Grant credit grants it; Grant award credits grants the others.
            Call(control, "ChangeType", null, EventArgs.Empty);
            Call(control, "HandleGridCellMouseClick", grid, Click(grid, Row(grid, "TheKey", "CT"), "TheKey", MouseButtons.Right));
            ContextMenuStrip menu = Field<ContextMenuStrip>(control, "GridContextMenu");
            Assert.Contains(menu.Items.Cast<ToolStripItem>(), i => i.Name == "grant_credit");
            // The item is found by its text Grant credit and passed as the clicked item. Granted,
            // CT then reads RC.
            Call(control, "HandleContextMenuClick", menu, new ToolStripItemClickedEventArgs(menu.Items.Cast<ToolStripItem>().Single(i => i.Text == "Grant credit")));
            Assert.Equal("RC", Cell(grid, "TheKey", "CT", "20m"));
            Call(control, "ChangeType", null, EventArgs.Empty);
            // Granting all credits asks a question first, answered Yes. Both submitted QSOs are
            // then granted ARRL-WAS.
            AnsweringYes(() => Call(control, "GrantAwardCredits", null, EventArgs.Empty));
            Assert.Equal(new[] { "K1ABC", "W1AW" }, Calls(q => q.GetCreditGranted("ARRL-WAS")));
            Assert.Equal("RC", Cell(grid, "TheKey", "MA", "20m"));
            Assert.Equal("2 worked out of 3", Text(control, "AllWorkedLabel"));

            // WAS Mixed: a QSO of any of its bands, 2m among them, counts in its one status column.
            Choose(control, "SponsorFilter", "WAS Mixed");
            // The mixed award's single status column is named by the award's Band value, read from
            // the list here rather than written out.
            string mixed = Storage.AwardsList.GetByAwardCode("ARRL-WAS-MIX").Band;
            Assert.Equal("RC", Cell(grid, "TheKey", "MA", mixed));
            // TX now reads R from W5ABC's 2m LoTW QSO, which the 20m view left out, so all four
            // states count as worked.
            Assert.Equal("R", Cell(grid, "TheKey", "TX", mixed));
            Assert.Equal("__", Cell(grid, "TheKey", "NY", mixed));
            Assert.Equal("4 worked out of 4", Text(control, "ReferenceLabel"));
            Assert.Equal("1 worked out of 4", Text(control, "CwCountLabel"));
            Assert.Equal("2 worked out of 4", Text(control, "AllWorkedLabel"));

            // Fill QSOs and Submit give it to the 2m QSO too, shown submitted and then granted.
            Call(control, "ChangeType", null, EventArgs.Empty);
            Call(control, "SubmitAllCredits", null, EventArgs.Empty);
            // Once W5ABC's QSO is submitted, TX's cell turns to WC.
            Assert.Equal("WC", Cell(grid, "TheKey", "TX", mixed));
            Call(control, "ChangeType", null, EventArgs.Empty);
            AnsweringYes(() => Call(control, "GrantAwardCredits", null, EventArgs.Empty));
            // The grant reaches W5ABC too, and the all-worked tally rises from 2 to 3 of 4.
            Assert.Equal(new[] { "K1ABC", "W1AW", "W5ABC" }, Calls(q => q.GetCreditGranted("ARRL-WAS-MIX")));
            Assert.Equal("3 worked out of 4", Text(control, "AllWorkedLabel"));
        }

        [Fact]
        public void Waz_ZoneCellsShowLotwCardAndWorked()
        {
            ShippedAwards();
            QSO europe = Qso("G4ABC", "20m", "SSB", qslRcvd: "Y");
            europe.Cqz = 14;
            QSO japan = Qso("JA1XYZ", "20m", "SSB", lotwRcvd: "Y");
            japan.Cqz = 25;
            QSO america = Qso("W1AW", "20m", "FT8");
            america.Cqz = 5;
            // Another band's LoTW-confirmed QSO of zone 14 is no credit for the 20m award.
            QSO forty = Qso("DL1ABC", "40m", "CW", lotwRcvd: "Y");
            forty.Cqz = 14;
            QSO twoMetres = Qso("W0ABC", "2m", "FT8", lotwRcvd: "Y");
            twoMetres.Cqz = 4;
            db.SaveLog(new Log { forty, europe, japan, america, twoMetres });

            var control = new AwardControl.WazAwardControl();
            Choose(control, "awardComboBox", "WAZ 20m");

            DataGridView grid = Field<DataGridView>(control, "awardGrid");
            // Zone codes on 20m: E+LOTW for the card-confirmed zone 14, LOTW for zone 25, UNKNOWN
            // for zone 5 (worked only), and empty for the unworked zone 1.
            Assert.Equal("E+LOTW", Cell(grid, "Zone", "14", "20m"));
            Assert.Equal("LOTW", Cell(grid, "Zone", "25", "20m"));
            Assert.Equal("UNKNOWN", Cell(grid, "Zone", "5", "20m"));
            Assert.Equal("", Cell(grid, "Zone", "1", "20m"));
            // These tallies separate their numbers with a backslash. Three of 40 zones are worked,
            // and each of the three labels below counts one of those three.
            Assert.Equal("3\\40", Text(control, "summaryLabel"));
            Assert.Equal("1\\3", Text(control, "confirmedLabel"));
            Assert.Equal("1\\3", Text(control, "PartialLabel"));
            Assert.Equal("1\\3", Text(control, "NotReceivedLabel"));

            // Credits: the QSOs found for the confirmed zones are submitted for the CQ credit.
            Call(control, "LoadMatchingQsos", null, EventArgs.Empty);
            Call(control, "BtnSubmitCq_Click", null, EventArgs.Empty);
            Assert.Equal(new[] { "G4ABC", "JA1XYZ" }, Calls(q => q.GetCreditSubmitted("CQ") && q.GetCreditSubmitted("WAZ")));

            // Submitted, the QSO's row menu offers to revert the submission, and Grant grants its WAZ codes.
            Call(control, "LoadMatchingQsos", null, EventArgs.Empty);
            Call(control, "AwardGrid_CellMouseClick", grid, Click(grid, Row(grid, "Zone", "25"), "Zone", MouseButtons.Right));
            // The item's text begins "Revert credit submitted", so the menu reflects the submitted
            // state of zone 25's QSO.
            Assert.StartsWith("Revert credit submitted", Field<ContextMenuStrip>(control, "gridContextMenu").Items.Cast<ToolStripItem>().Single(i => i.Name == "revert_credit").Text);
            // The apply button asks for confirmation, answered Yes, and grants WAZ to the two
            // submitted QSOs.
            AnsweringYes(() => Call(control, "ToolStripButtonApplyChangesToCheckedCwZones_Click", null, EventArgs.Empty));
            Assert.Equal(new[] { "G4ABC", "JA1XYZ" }, Calls(q => q.GetCreditGranted("WAZ")));

            // The all-band view (code WAZ) counts the LoTW-confirmed zone as confirmed, of the two phone zones (FT8 is digital).
            Choose(control, "awardComboBox", "WAZ");
            // The expected text is built with Strings.S, so it follows the localized separator
            // between the numbers: 1 confirmed of 2.
            Assert.Equal("1" + Strings.S("WaxBandAllBands") + "2", Text(control, "confirmedLabel"));

            // Its credits take the QSOs of all its bands, 2m among them, and grant them WAZ.
            Call(control, "LoadMatchingQsos", null, EventArgs.Empty);
            Call(control, "BtnSubmitCq_Click", null, EventArgs.Empty);
            Call(control, "LoadMatchingQsos", null, EventArgs.Empty);
            AnsweringYes(() => Call(control, "ToolStripButtonApplyChangesToCheckedCwZones_Click", null, EventArgs.Empty));
            // DL1ABC's 40m and W0ABC's 2m QSOs join the two 20m QSOs in the granted list.
            Assert.Equal(new[] { "DL1ABC", "G4ABC", "JA1XYZ", "W0ABC" }, Calls(q => q.GetCreditGranted("WAZ")));
        }

        [Fact]
        public void Locator_SquareIsConfirmedByLotwOrCardAndDrawnOnTheMap()
        {
            // Three squares: JO31 confirmed by LoTW on 20m, IO91 worked only on 40m, and PM95
            // confirmed by LoTW on 40m.
            QSO germany = Qso("DL1ABC", "20m", "SSB", lotwRcvd: "Y");
            germany.Gridsquare = "JO31aa";
            QSO london = Qso("G4ABC", "40m", "CW");
            london.Gridsquare = "IO91wm";
            QSO tokyo = Qso("JA1XYZ", "40m", "CW", lotwRcvd: "Y");
            tokyo.Gridsquare = "PM95aa";
            db.SaveLog(new Log { germany, london, tokyo });
            db.RecalculateStatistics();

            var control = new AwardControl.LocatorAwardControl();
            control.SetStatistics(Storage.TheLocatorStatistics);

            DataGridView grid = Field<DataGridView>(control, "dgvAward");
            // Rows are keyed by the first four characters of the gridsquare. A confirmed cell
            // holds two full-block characters, a worked-only one two dashes, and an unworked band
            // nothing.
            Assert.Equal("\u2588\u2588", Cell(grid, "dgvAwardGridsqureColumn", "JO31", "20m"));
            Assert.Equal("--", Cell(grid, "dgvAwardGridsqureColumn", "IO91", "40m"));
            Assert.Equal("", Cell(grid, "dgvAwardGridsqureColumn", "IO91", "20m"));
            // Three squares are worked; lblTotal reads 1/3 and lblConfirmedTotal 2/3.
            Assert.Equal("3", Text(control, "lblWorked"));
            Assert.Equal("1/3", Text(control, "lblTotal"));
            Assert.Equal("2/3", Text(control, "lblConfirmedTotal"));
            // The map overlay holds one polygon per worked square, named by the four-character
            // square. The names are sorted before comparison.
            Assert.Equal(new[] { "PM95", "JO31", "IO91" }, Field<GMap.NET.WindowsForms.GMapOverlay>(control, "polyRoute").Polygons.Select(p => p.Name).OrderByDescending(n => n));
            // The CW view draws only the squares worked in CW.
            Field<RadioButton>(control, "radioCw").Checked = true;
            Assert.Equal(new[] { "PM95", "IO91" }, Field<GMap.NET.WindowsForms.GMapOverlay>(control, "polyRoute").Polygons.Select(p => p.Name).OrderByDescending(n => n));
        }

        [Fact]
        public void Bratavex_ChaserSummitsWorkedAndConfirmedPerBand()
        {
            // The summit database replaces the shared one. HB/VS-001 is never worked, so its cells
            // stay empty.
            Storage.TheBratavexDatabase = new BratavexDatabase { new Summit { SummitCode = "HB/BE-001", SummitName = "Gantrisch" }, new Summit { SummitCode = "HB/BE-002", SummitName = "Stockhorn" }, new Summit { SummitCode = "HB/VS-001", SummitName = "Monte Rosa" } };
            // QSL received C shows this QSO's summit as C on 20m. The 40m QSO, with no
            // confirmation, shows W.
            QSO first = Qso("HB9ABC", "20m", "CW", qslRcvd: "C");
            first.BratavexRef = "HB/BE-001";
            QSO second = Qso("HB9XYZ", "40m", "SSB");
            second.BratavexRef = "HB/BE-002";
            db.SaveLog(new Log { first, second });

            var control = new AwardControl.BratavexAwardControl();
            // The grid is filled by invoking the calculate button's private handler directly.
            typeof(AwardControl.BratavexAwardControl).GetMethod("calculateButton_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { null, EventArgs.Empty });

            DataGridView grid = Field<DataGridView>(control, "awardGrid");
            Assert.Equal("C", Cell(grid, "SummitCode", "HB/BE-001", "20m"));
            Assert.Equal("W", Cell(grid, "SummitCode", "HB/BE-002", "40m"));
            Assert.Equal("", Cell(grid, "SummitCode", "HB/VS-001", "20m"));
            Assert.Equal("2 / 3", Text(control, "workedLabel"));
            // Two of the three summits are worked, and one of those two is confirmed.
            Assert.Equal("1 / 2", Text(control, "confirmedLabel"));
        }
    }
}
