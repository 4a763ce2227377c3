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
            // The program folder, where the shipped reference files and schema scripts lie.
            Constants.Log4OMApplicationPath = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "/";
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
                    // Mono posts every WindowsFormsSynchronizationContext callback (the grid's
                    // worker progress) to the thread of the first control the process made; this
                    // window's thread gets them itself.
                    WindowsFormsSynchronizationContext.AutoInstall = false;
                    var window = new Log4OMMainWindow(new string[0]);
                    SynchronizationContext.SetSynchronizationContext(new WindowContext(window));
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
                finally
                {
                    WindowsFormsSynchronizationContext.AutoInstall = true;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            // A modal message box on the window's thread would block it: the test fails instead.
            thread.IsBackground = true;
            thread.Start();
            Assert.True(thread.Join(TimeSpan.FromSeconds(120)), "The main window did not finish (a message box?).");
            if (failure != null)
                throw failure;
        }

        private sealed class WindowContext : SynchronizationContext
        {
            private readonly Control window;

            public WindowContext(Control window)
            {
                this.window = window;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                window.BeginInvoke(d, state);
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                window.Invoke(d, state);
            }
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
                var shown = LogGrid(window).Rows.Cast<DataGridViewRow>().SelectMany(row => row.Cells.Cast<DataGridViewCell>()).Select(cell => cell.Value as string).ToList();
                Assert.Contains("G4ABC", shown);
                Assert.Contains("JA1XYZ", shown);
            });
        }
    }
}
