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
        /// <summary>
        /// One start of the program. It runs in an application domain of its own, as a new process
        /// would: the program keeps its state in static classes.
        /// </summary>
        public sealed class ProgramStart : MarshalByRefObject
        {
            /// <summary>
            /// Opens the main window on the data folder and pumps its messages until the log is
            /// connected and its grid holds qsosShown QSOs (or 60 s pass), saves callsToSave into
            /// the log, closes the window and returns whether the log was connected, its file and
            /// the texts of the grid's cells.
            /// </summary>
            public string[] Run(string folder, int qsosShown, string[] callsToSave)
            {
                return MainWindowThread.Run(folder, window =>
                {
                    var watch = Stopwatch.StartNew();
                    while (!(Storage.Connected && LogGrid(window).Rows.Cast<DataGridViewRow>().Count(row => row.Tag is QSO) >= qsosShown) && watch.Elapsed < TimeSpan.FromSeconds(60))
                    {
                        Application.DoEvents();
                        Thread.Sleep(20);
                    }
                    string[] result = new[] { Storage.Connected.ToString(), Storage.TheUserConfiguration.DbConfiguration.Path, Constants.Log4OMQSLFolder, Storage.OffsetVfoA + "/" + Storage.OffsetVfoB }
                        .Concat(LogGrid(window).Rows.Cast<DataGridViewRow>().SelectMany(row => row.Cells.Cast<DataGridViewCell>()).Select(cell => cell.Value as string).Where(text => text != null)).ToArray();
                    Offset(window, "autoUpDownTwo").Value = 116;
                    Offset(window, "autoUpDownOne").Value = -50;
                    foreach (string call in callsToSave)
                        DatabaseManagement.CurrentDatabase.SaveQso(new QSO { Call = call, QsoDate = "20240101", TimeOn = "120000", Band = "20m", Mode = "SSB", Action = QsoAction.Insert });
                    return result;
                });
            }
        }

        private static DataGridView LogGrid(Log4OMMainWindow window)
        {
            var logGrid = (Control)typeof(Log4OMMainWindow).GetField("logGridSecondary", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window);
            return Descendants(logGrid).OfType<DataGridView>().First();
        }

        private static NumericUpDown Offset(Log4OMMainWindow window, string name)
        {
            return (NumericUpDown)typeof(Log4OMMainWindow).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window);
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

        private static string[] Start(string folder, int qsosShown, params string[] callsToSave)
        {
            AppDomain domain = AppDomain.CreateDomain("start", null, AppDomain.CurrentDomain.SetupInformation);
            var start = (ProgramStart)domain.CreateInstanceAndUnwrap(typeof(ProgramStart).Assembly.FullName, typeof(ProgramStart).FullName);
            return start.Run(folder, qsosShown, callsToSave);
        }

        [Fact]
        public void FirstStartCreatesTheLog_LaterStartShowsItsQsos()
        {
            string folder = Path.Combine(Path.GetTempPath(), "galvotra-logbook-" + Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(folder);

            string[] first = Start(folder, 0, "G4ABC", "JA1XYZ");
            Assert.Equal("True", first[0]);
            Assert.StartsWith(folder, first[1]);
            Assert.True(File.Exists(first[1]));
            Assert.True(File.Exists(folder + "countries.xml"));
            // eQSL cards go under the data folder, as the other folders do.
            Assert.Equal(folder + "QSL\\", first[2]);

            string[] later = Start(folder, 2);
            Assert.Equal("True", later[0]);
            Assert.Equal(first[1], later[1]);
            Assert.Contains("G4ABC", later.Skip(2));
            Assert.Contains("JA1XYZ", later.Skip(2));
            // The transverter offsets typed in the first start are set again.
            Assert.Equal("116/-50", later[3]);
        }
    }
}
