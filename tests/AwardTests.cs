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
        private readonly AbstractDatabase db;

        public AwardTests()
        {
            string folder = Path.Combine(Path.GetTempPath(), "galvotra-award-" + Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(folder + "Files");
            foreach (string script in new[] { "Log4OM2.sql", "dbDeploy.sql" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, script), folder + script);
            Constants.Log4OMFolder = folder;
            Constants.Log4OMLogFolder = folder + "Log/";
            Storage.StatusPath = folder + "status.ini";
            DatabaseManagement.DeployDatabase(folder + "log.sqlite");
            Storage.TheUserConfiguration.DbConfiguration.Path = folder + "log.sqlite";
            Assert.True(DatabaseManagement.Connect(DatabaseTypes.SqlLite));
            db = DatabaseManagement.CurrentDatabase;
            Storage.TheUserConfiguration.SelectedStatisticBand = new List<string> { "20m", "40m" };
            Storage.TheModeList = new List<string> { "SSB", "CW", "RTTY", "FT8" };
        }

        private static void SaveAward(string code, string band, AwardSponsorEnum sponsor)
        {
            new FileManagement().SaveAwardList(new Awards { new Award { AwardCode = code, AwardName = code, Band = band, AwardSponsor = sponsor } });
        }

        private static QSO Qso(string call, string band, string mode, string qslRcvd = "N", string lotwRcvd = "N")
        {
            return new QSO { Call = call, QsoDate = "20240101", TimeOn = "1200", Band = band, Mode = mode, QslRcvd = qslRcvd, LotwQslRcvd = lotwRcvd, Action = QsoAction.Insert };
        }

        private static T Field<T>(object control, string name)
        {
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
            DataGridViewRow row = grid.Rows.Cast<DataGridViewRow>().Single(r => Convert.ToString(r.Cells[keyColumn].Value) == key);
            return Convert.ToString(row.Cells[column].Value);
        }

        [Fact]
        public void Wac_ContinentIsConfirmedByPaperOrLotwAndWorkedWithout()
        {
            File.WriteAllLines(Constants.Log4OMFolder + "Files/ContinentsPrefixes.txt", new[] { "AF;Africa", "AS;Asia", "EU;Europe", "NA;North America", "OC;Oceania", "SA;South America", "AN;Antarctica" });
            SaveAward("WAC", "20m|40m", AwardSponsorEnum.ARRL_WAC);
            QSO europe = Qso("G4ABC", "20m", "SSB", qslRcvd: "Y");
            europe.Cont = "EU";
            QSO asia = Qso("JA1XYZ", "40m", "CW");
            asia.Cont = "AS";
            QSO america = Qso("W1AW", "20m", "FT8", lotwRcvd: "Y");
            america.Cont = "NA";
            db.SaveLog(new Log { europe, asia, america });

            var control = new AwardControl.WacAwardControl();

            DataGridView grid = Field<DataGridView>(control, "resultsGrid");
            Assert.Equal("QSL enviada", Cell(grid, Resource.LANG_AwardControl_Key, "EU", "20m"));
            Assert.Equal("", Cell(grid, Resource.LANG_AwardControl_Key, "EU", "40m"));
            Assert.Equal("Trabajado", Cell(grid, Resource.LANG_AwardControl_Key, "AS", "40m"));
            Assert.Equal("LoTW enviado", Cell(grid, Resource.LANG_AwardControl_Key, "NA", "20m"));
            Assert.Equal("3 / 7", Text(control, "summaryLabel"));
            Assert.Equal("1 / 3", Text(control, "infoLabel11"));
            Assert.Equal("1 / 3", Text(control, "infoLabel15"));
            Assert.Equal("1 / 3", Text(control, "requestedLabel"));
        }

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
            SaveAward("DXCC", "20m", AwardSponsorEnum.ARRL);
            QSO england = Qso("G4ABC", "20m", "SSB", qslRcvd: "Y");
            england.Dxcc = "223";
            QSO japan = Qso("JA1XYZ", "20m", "CW", lotwRcvd: "Y");
            japan.Dxcc = "339";
            QSO states = Qso("W1AW", "20m", "CW");
            states.Dxcc = "291";
            db.SaveLog(new Log { england, japan, states });
            db.RecalculateStatistics();

            var control = new AwardControl.ArrlAwardControl();
            control.LoadSubmissionList(Storage.TheStatistics);

            DataGridView grid = Field<DataGridView>(control, "awardGrid");
            Assert.Equal("Q", Cell(grid, "Country", "England", "20m"));
            Assert.Equal("T", Cell(grid, "Country", "Japan", "20m"));
            Assert.Equal("S", Cell(grid, "Country", "United States", "20m"));
            Assert.Equal("", Cell(grid, "Country", "Canary Islands", "20m"));
            Assert.Equal("3 / 4", Text(control, "summaryLabel"));
            Assert.Equal("1 / 3", Text(control, "confirmedLabel"));
            Assert.Equal("1 / 3", Text(control, "confirmedLabel2"));
            Assert.Equal("1 / 3", Text(control, "neededLabel"));

            // Only the CW contacts count on the CW view: the phone card of England is left out.
            Field<ToolStripComboBox>(control, "modeComboBox").SelectedItem = "CW";
            Assert.Equal("", Cell(grid, "Country", "England", "20m"));
            Assert.Equal("T", Cell(grid, "Country", "Japan", "20m"));
            Assert.Equal("2 / 4", Text(control, "summaryLabel"));
            Assert.Equal("0 / 2", Text(control, "confirmedLabel"));
        }
    }
}
