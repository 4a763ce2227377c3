using System;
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

// The programs keep their state in static classes (Storage, Constants, DatabaseManagement), so the
// test classes must not run at the same time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The logbook program as Launcher starts it: the main window with an empty data folder of its
    /// own, its Load handler (InitializeApplication) creating and connecting the log, and a later
    /// start connecting the saved log and showing its QSOs.
    /// </summary>
    public class LogbookTests
    {
        private readonly string folder;

        public LogbookTests()
        {
            folder = Path.Combine(Path.GetTempPath(), "galvotra-logbook-" + Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(folder);
            Constants.Log4OMFolder = folder;
        }

        /// <summary>
        /// Opens the main window on an STA thread, pumps its messages until done says so (or 60 s
        /// pass), runs check on the window, then closes it.
        /// </summary>
        private static void RunMainWindow(Func<Log4OMMainWindow, bool> done, Action<Log4OMMainWindow> check)
        {
            Exception failure = null;
            var thread = new Thread(() =>
            {
                try
                {
                    var window = new Log4OMMainWindow(new string[0]);
                    window.Show();
                    var watch = Stopwatch.StartNew();
                    while (!done(window) && watch.Elapsed < TimeSpan.FromSeconds(60))
                    {
                        Application.DoEvents();
                        Thread.Sleep(20);
                    }
                    check(window);
                    window.Close();
                    window.Dispose();
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (failure != null)
                throw failure;
        }

        private static DataGridView LogGrid(Log4OMMainWindow window)
        {
            var logGrid = (Control)typeof(Log4OMMainWindow).GetField("logGridSecondary", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window);
            return Descendants(logGrid).OfType<DataGridView>().First();
        }

        private static System.Collections.Generic.IEnumerable<Control> Descendants(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (Control grandChild in Descendants(child))
                    yield return grandChild;
            }
        }

        [Fact]
        public void FirstStartCreatesTheLog_LaterStartShowsItsQsos()
        {
            RunMainWindow(window => Storage.Connected, window =>
            {
                Assert.True(Storage.Connected);
                Assert.True(File.Exists(Storage.TheUserConfiguration.DbConfiguration.Path));
                Assert.StartsWith(folder, Storage.TheUserConfiguration.DbConfiguration.Path);
                Assert.True(File.Exists(folder + "countries.xml"));
            });
            string logFile = Storage.TheUserConfiguration.DbConfiguration.Path;

            foreach (string call in new[] { "G4ABC", "JA1XYZ" })
            {
                DatabaseManagement.CurrentDatabase.SaveQso(new QSO { Call = call, QsoDate = "20240101", TimeOn = "120000", Band = "20m", Mode = "SSB", Action = QsoAction.Insert });
            }
            DatabaseManagement.Disconnect();

            RunMainWindow(window => Storage.Connected && LogGrid(window).Rows.Cast<DataGridViewRow>().Count(row => row.Tag is QSO) >= 2, window =>
            {
                Assert.True(Storage.Connected);
                Assert.Equal(logFile, Storage.TheUserConfiguration.DbConfiguration.Path);
                var calls = LogGrid(window).Rows.Cast<DataGridViewRow>().Where(row => row.Tag is QSO).Select(row => ((QSO)row.Tag).Call).ToList();
                Assert.Contains("G4ABC", calls);
                Assert.Contains("JA1XYZ", calls);
            });
        }
    }
}
