using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using MySql.Data.MySqlClient;
using Xunit;
using Storage = GalvoTra.Storage.Storage;

namespace Tests
{
    /// <summary>
    /// The log through DatabaseManagement as the program uses it: a new SQLite log file, and a new
    /// log on the MariaDB server of this machine (the database user below is made by .ci/run).
    /// </summary>
    public class DatabaseTests
    {
        private const string MySqlAddress = "localhost";
        private const int MySqlPort = 3306;
        private const string MySqlDatabase = "galvotra_test";
        private const string MySqlUser = "galvotra";
        private const string MySqlPassword = "galvotra";

        public DatabaseTests()
        {
            // The deploy reads the schema scripts from the data folder.
            string folder = Path.Combine(Path.GetTempPath(), "galvotra-db-" + Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(folder);
            foreach (string script in new[] { "Log4OM2.sql", "dbDeploy.sql" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, script), folder + script);
            Constants.Log4OMFolder = folder;
            Constants.Log4OMLogFolder = folder + "Log/";
            Storage.StatusPath = folder + "status.ini";
        }

        private static AbstractDatabase NewSQLiteLog()
        {
            string file = Constants.Log4OMFolder + "log.sqlite";
            DatabaseManagement.DeployDatabase(file);
            Storage.TheUserConfiguration.DbConfiguration.Path = file;
            Assert.True(DatabaseManagement.Connect(DatabaseTypes.SqlLite));
            return DatabaseManagement.CurrentDatabase;
        }

        private static AbstractDatabase NewMySqlLog()
        {
            using (var connection = new MySqlConnection("Server=" + MySqlAddress + ";Port=" + MySqlPort + ";uid=" + MySqlUser + ";password=" + MySqlPassword))
            {
                connection.Open();
                new MySqlCommand("DROP DATABASE IF EXISTS " + MySqlDatabase, connection).ExecuteNonQuery();
            }
            DatabaseManagement.DeployDatabase(MySqlAddress, MySqlDatabase, MySqlUser, MySqlPassword, MySqlPort);
            var configuration = new DatabaseConfiguration
            {
                DatabaseType = DatabaseTypes.MySql, Address = MySqlAddress, Port = MySqlPort,
                DatabaseName = MySqlDatabase, User = MySqlUser, Password = MySqlPassword
            };
            Assert.True(DatabaseManagement.Connect(DatabaseTypes.MySql, configuration));
            return DatabaseManagement.CurrentDatabase;
        }

        private static QSO NewQso(string call, string date, string time, string band, string mode, string dxcc)
        {
            return new QSO { Call = call, QsoDate = date, TimeOn = time, Band = band, Mode = mode, Dxcc = dxcc, Action = QsoAction.Insert };
        }

        private static void SaveReadEditDelete(AbstractDatabase db)
        {
            var first = NewQso("G4ABC", "20240101", "1200", "20m", "SSB", "223");
            first.Cqz = 14;
            first.TxPwrDecimal = 100.5m;
            first.Portable = true;
            first.Name = "O'Brien";
            db.SaveQso(first);
            int worked = 0;
            bool? completed = null;
            using (AbstractDatabase import = DatabaseManagement.GetCurrentDatabase())
            {
                import.WorkedEvent += (value, message) => worked++;
                import.OperationCompletedEvent += (ok, exception) => completed = ok;
                Assert.Equal(2, import.SaveLog(new Log { NewQso("EA8XY", "20240102", "0800", "40m", "CW", "29"), NewQso("G4ABC", "20240103", "0900", "40m", "CW", "223") }));
            }
            Assert.Equal(2, worked);
            Assert.True(completed);
            Assert.Equal(3, db.CountQso());

            QSO read = db.GetQsoById(first.QsoId.ToString());
            Assert.Equal(new object[] { "G4ABC", "20240101", "1200", 14, 100.5m, true, false, "O'Brien" },
                new object[] { read.Call, read.QsoDate, read.TimeOn, read.Cqz, read.TxPwrDecimal, read.Portable, read.Mobile, read.Name });
            Assert.Equal(2, db.GetLogByCallsign("G4ABC").Count);
            // Columns named as the grid and the archive name them, a bound value and a raw condition.
            var parameters = new QueryParameters { new QueryParameter("Callsign", "Callsign", "LIKE", "%ABC"), new QueryParameter("Band", "Band", "=", "40m") };
            parameters.AddCWSearch();
            parameters.Add(new QueryParameter(db.ConcatenateFields("qso_date", "time_on") + " > '202401020800'"));
            Assert.Equal("20240103", db.GetLog(parameters).Single().QsoDate);
            Assert.Equal("20240103", db.GetLog(1).Single().QsoDate);
            var sort = new SortParameters { new SortParameter { OrderBy = "QsoDate", OrderType = "ASC" } };
            Assert.Equal(new[] { "20240101", "20240102" }, db.GetLog(new QueryParameters(), 2, sort).Select(q => q.QsoDate));

            Assert.True(db.EditQso(new Dictionary<string, string> { { "QslRcvd", "Y" } }, first.QsoId.ToString()));
            read = db.GetQsoById(first.QsoId.ToString());
            read.Comment = "edited";
            read.Action = QsoAction.Update;
            db.SaveQso(read);
            read = db.GetQsoById(first.QsoId.ToString());
            Assert.Equal(new[] { "Y", "edited" }, new[] { read.QslRcvd, read.Comment });

            db.DeleteQso(first.QsoId);
            Assert.Equal(2, db.CountQso());
            Assert.True(db.GetQsoById(first.QsoId.ToString()).IsError);
        }

        [Fact]
        public void SQLiteLog_SaveReadEditDelete()
        {
            SaveReadEditDelete(NewSQLiteLog());
        }

        [Fact]
        public void MySqlLog_SaveReadEditDelete()
        {
            SaveReadEditDelete(NewMySqlLog());
        }

        [Fact]
        public void RecalculateStatistics_CountsTheCountriesOfTheLog()
        {
            Storage.TheCountries = new Countries();
            Storage.TheCountries.CountryList.Add(new Country { CountryName = "England", Dxcc = "223", Active = true });
            Storage.TheCountries.CountryList.Add(new Country { CountryName = "Canary Islands", Dxcc = "29", Active = true });
            AbstractDatabase db = NewSQLiteLog();
            QSO confirmed = NewQso("G4ABC", "20240101", "1200", "20m", "SSB", "223");
            confirmed.QslRcvd = "Y";
            db.SaveLog(new Log { confirmed, NewQso("G4XYZ", "20240102", "1300", "40m", "CW", "223") });

            db.RecalculateStatistics();

            Statistic england = Storage.TheStatistics.GetCountryByDxcc("223");
            Assert.True(england.WorkedStatus.Phone.QslConfirmed);
            Assert.False(england.WorkedStatus.Cw.QslConfirmed);
            Assert.Equal(2, england.TheBands.Count);
            Assert.False(Storage.TheStatistics.GetCountryByDxcc("29").WorkedStatus.Worked);
        }

        [Fact]
        public void MergeLogs_UpdatesTheLoggedQsoAndAddsTheNewOne()
        {
            AbstractDatabase db = NewSQLiteLog();
            db.SaveQso(NewQso("G4ABC", "20240101", "1200", "20m", "SSB", "223"));
            QSO again = NewQso("G4ABC", "20240101", "1200", "20m", "SSB", "223");
            again.Comment = "merged";

            db.MergeLogs(new Log { again, NewQso("EA8XY", "20240102", "0800", "40m", "CW", "29") });

            Assert.Equal(2, db.CountQso());
            Assert.Equal("merged", db.GetLogByCallsign("G4ABC").Single().Comment);
        }

        [Fact]
        public void HrdLogRecord_IsAddedThenUpdated()
        {
            AbstractDatabase db = NewSQLiteLog();
            db.SaveHrdLog(new HrdLogQSO { QsoId = 7, HrdLogId = 100, OriginalCall = "G4ABC", OriginalQsoDate = "20240101", OriginalTimeOn = "1200" }, true);
            db.SaveHrdLog(new HrdLogQSO { QsoId = 7, HrdLogId = 101, OriginalCall = "G4ABC", OriginalQsoDate = "20240101", OriginalTimeOn = "1200" }, false);

            HrdLogQSO record = db.GetHrdLogByQsoId("7").Single();
            Assert.Equal(101, record.HrdLogId);
            Assert.Equal("G4ABC", record.OriginalCall);
            Assert.Empty(db.GetHrdLogByQsoId("8"));
        }
    }
}
