/*
 * Builds a per-reference activation award table for one activation program chosen by the user.
 * Calculate loads a fresh copy of the program and starts a BackgroundWorker. The worker queries
 * the current database for QSOs tagged with that program, parses each QSO's award string and feeds
 * matching references into an ActivationStatistics object. When the worker finishes,
 * ProcessingCompleted draws the grid with ShowData and enables only the mode filters the program
 * supports. Clicking a code or band cell opens a modal QSO list whose context-menu and export
 * events are passed on through this control's own events. A separate export writes the program's
 * QSOs to a CSV file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using GalvoTra.Storage;

namespace AwardControl
{
    /// <summary>
    /// WinForms user control that keeps the loaded program and its statistics between the
    /// Calculate, Show, cell-click and export handlers, so those handlers rely on the state that
    /// Calculate leaves behind.
    /// </summary>
    public class ActivationsAwardControl : BaseControl
    {
        /// <summary>
        /// Program chosen at the last Calculate, loaded fresh from ActivationManagement.
        /// ProcessingStart nulls it, and ShowData returns early while it is null. The cell-click
        /// and export query builders dereference it directly.
        /// </summary>
        private QsoActivationProgram _activationProgram;
        /// <summary>
        /// Statistics for the current program. The worker thread fills it during DoWork, and
        /// ShowData reads it afterwards to build one grid row per entry.
        /// </summary>
        private ActivationStatistics _theActivations;
        /// <summary>
        /// A new worker is created on each Calculate. Its IsBusy flag is the only thing that blocks
        /// a second calculation from starting while one is running.
        /// </summary>
        private BackgroundWorker _backgroundWorker;

        /// <summary>
        /// Container disposed by Dispose. It is only disposed when not null.
        /// </summary>
        private IContainer components = null;
        private SplitContainer splitContainer;
        private ProgressBar progressBarProgress;
        private Button buttonCalculate;
        private ComboBox comboBoxActivationPrograms;
        private Label labelActivationProgram;
        private CheckBox checkBoxShowOnlyWorked;
        private GroupBox groupBoxMode;
        private RadioButton radioButtonAllBands;
        private RadioButton radioButtonDigital;
        private RadioButton radioButtonPhone;
        private RadioButton radioButtonCw;
        private Button buttonShow;
        private GroupBox groupBoxStatus;
        private RadioButton radioButtonShowLotwAndQslConfirmed;
        private RadioButton radioButtonShowWorked;
        private RadioButton radioButtonShowLotwConfirmed;
        private RadioButton radioButtonShowEqslConfirmed;
        private RadioButton radioButtonShowQslConfirmed;
        private DataGridView dataGridViewQsoCollection;
        private Button buttonExportToCsv;

        #region Constructor
        /// <summary>
        /// InitializeComponent must run before anything else here, because every handler assumes
        /// the designer controls exist.
        /// </summary>
        public ActivationsAwardControl()
        {
            InitializeComponent();
            Fix(this);
        }
        #endregion

        #region Public Events
        /// <summary>
        /// Raised only by OnContextMenuClickHandler, which relays the same action and QSO id from a
        /// FormShowQsl dialog opened by a cell click.
        /// </summary>
        public delegate void ContextMenuClickHandler(string action, string qsoId);
        public event ContextMenuClickHandler ContextMenuClickEvent;

        /// <summary>
        /// Raised when a FormShowQsl dialog opened from the grid asks for an ADIF export of its
        /// log.
        /// </summary>
        public delegate void ExportToAdifHandler(Log tempLog);
        public event ExportToAdifHandler ExportToAdifEvent;

        /// <summary>
        /// Raised when a FormShowQsl dialog opened from the grid asks for a CSV export of its log.
        /// The control's own CSV button does not use this event.
        /// </summary>
        public delegate void ExportToCsvHandler(Log tempLog);
        public event ExportToCsvHandler ExportToCsvEvent;
        #endregion

        /// <summary>
        /// Runs on the control's Load event, wired in InitializeComponent. It fills the program
        /// combo box from the shared storage list, and any exception is logged rather than shown.
        /// </summary>
        private void Form_Load(object sender, EventArgs e)
        {
            try
            {
                // Load the ActivationPrograms
                comboBoxActivationPrograms.Items.Clear();
                // The combo box holds the QsoActivationProgram objects themselves.
                // buttonCalculate_Click depends on this when it checks the selected item's exact
                // type and casts it.
                foreach (QsoActivationProgram tempQsoActivationProgram in Storage.TheActivationProgramList)
                {
                    comboBoxActivationPrograms.Items.Add(tempQsoActivationProgram);
                }
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }

        #region Private Methods
        /// <summary>
        /// Resets the UI and the shared state before a new calculation. It runs even when no
        /// program is selected, which leaves both fields null so that ShowData and later clicks
        /// have nothing to work with.
        /// </summary>
        private void ProcessingStart()
        {
            try
            {
                progressBarProgress.Value = 0;
                progressBarProgress.Maximum = 100;
                // Forces the all-bands mode, because the CW, phone and digital buttons may be
                // disabled for the next program until ProcessingCompleted sets them again.
                radioButtonAllBands.Checked = true;
                // Clearing both fields here means a Show click between Calculate and completion
                // finds nothing to draw instead of stale data.
                _activationProgram = null;
                _theActivations = null;
                LogWriter.Write(ResStrings.GetStr(460), LogWriter.Log4OmLogLevel.Debug);
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }
        #endregion

        #region Buttons
        /// <summary>
        /// Redraws the grid from the existing statistics without recalculating. It is used after
        /// changing the mode, status or show-only-worked filters.
        /// </summary>
        private void buttonShow_Click(object sender, EventArgs e)
        {
            ShowData();
        }
        /// <summary>
        /// Starts a calculation. Its steps run in this order: guard, reset, load the program,
        /// create the statistics object, then start the worker, because DoWork reads both fields.
        /// </summary>
        private void buttonCalculate_Click(object sender, EventArgs e)
        {
            try
            {
                // Ignores clicks while a previous run is still busy, so the shared statistics are
                // never filled by two workers at once.
                if (_backgroundWorker != null && _backgroundWorker.IsBusy) return;

                // The reset happens before the selection check, so pressing Calculate with nothing
                // selected clears the previous results.
                ProcessingStart();
                // A comparison of the exact runtime type, so the cast below only ever sees a
                // QsoActivationProgram.
                if (comboBoxActivationPrograms.SelectedItem != null &&
                    comboBoxActivationPrograms.SelectedItem.GetType() == typeof(QsoActivationProgram))
                {
                    // Reloads the full program by its code rather than using the combo box
                    // instance. DoWork, ShowData and the export all work with this reloaded
                    // object.
                    _activationProgram = new ActivationManagement().GetActivationProgram(((QsoActivationProgram)comboBoxActivationPrograms.SelectedItem).ActivationProgramCode, true);
                    LogWriter.Write(ResStrings.GetStr(461) + _activationProgram.ToString(), LogWriter.Log4OmLogLevel.Debug);
                    // A new statistics object is created for every run, so results from an earlier
                    // program never mix into this one.
                    _theActivations = new ActivationStatistics(_activationProgram);
                    // A new worker each time means the handlers below are attached exactly once
                    // per instance.
                    _backgroundWorker = new BackgroundWorker();
                    _backgroundWorker.WorkerReportsProgress = true;
                    // Completion is handled through ProcessingCompleted, which redraws the grid
                    // and restores the cursor.
                    _backgroundWorker.RunWorkerCompleted += BackgroundWorker_RunWorkerCompleted;
                    _backgroundWorker.ProgressChanged += BackgroundWorker_ProgressChanged;
                    _backgroundWorker.DoWork += BackgroundWorker_DoWork;
                    // Returns at once, and DoWork continues on a thread-pool thread.
                    _backgroundWorker.RunWorkerAsync();
                    // Set after the start. ProcessingCompleted's finally clause puts the default
                    // cursor back.
                    Cursor = Cursors.WaitCursor;
                }
            }
            catch (Exception exception)
            {
                // Restores the cursor if loading the program or starting the worker throws, since
                // completion will not run in that case.
                Cursor = Cursors.Default;
                LogWriter.Write(exception);
            }
        }
        #endregion

        #region BackgroundWorker
        /// <summary>
        /// Runs off the UI thread. It reads the QSOs for the current program and adds each matching
        /// award reference to _theActivations, reporting progress once per QSO. UI controls are
        /// touched only through Invoke.
        /// </summary>
        private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Without a database the worker ends at once. Completion still fires, so ShowData
                // draws the column headers with no rows.
                if (DatabaseManagement.CurrentDatabase == null) return;
                // Starts as an empty log, so a failed query below leaves zero QSOs to scan and no
                // exception escapes.
                Log theLog = new Log();
                try
                {
                    QueryParameters queryParameters = new QueryParameters();
                    // Filters the log with a condition built from resource strings wrapped around
                    // RealProgramCode. The cell-click and CSV export queries reuse the same form.
                    queryParameters.Add(new QueryParameter(ResStrings.GetStr(81), ResStrings.GetStr(91), ResStrings.GetStr(93),
                        ResStrings.GetStr(118) + _activationProgram.RealProgramCode + ResStrings.GetStr(107)));
                    // The query narrows the QSOs read, but each award entry is still checked again
                    // below against the program code.
                    theLog = DatabaseManagement.CurrentDatabase.GetLog(queryParameters);
                }
                catch (Exception exception)
                {
                    // A query failure is logged and the worker goes on with the empty log.
                    LogWriter.Write(ResStrings.GetStr(474), exception);
                }

                // Invoke is synchronous, so the bar's Maximum is already set to the QSO count
                // before the first ReportProgress. For example, 250 QSOs give a Maximum of 250 and
                // reports 1 to 250.
                Invoke(new EventHandler((s, args) =>
                {
                    progressBarProgress.Maximum = theLog.Count;
                    progressBarProgress.Value = 0;
                }));

                // A running QSO count, not a percentage. It is passed as the progress value, which
                // ProgressChanged compares with the bar's Maximum.
                int localCount = 0;
                foreach (QSO tempQso in theLog)
                {
                    // The count is incremented before the QSO is processed, so the last report
                    // equals the total and the bar ends full.
                    _backgroundWorker.ReportProgress(++localCount);
                    try
                    {
                        // QsoAwards holds entries separated by ';'. Each entry is expected to be a
                        // program code and a reference joined by '@'.
                        foreach (string item in Functions.StringToList(tempQso.QsoAwards, ';'))
                        {
                            // For example, with RealProgramCode "ABC", the entry "abc @ x-1 "
                            // splits into "abc " and " x-1 ". Upper-casing and trimming turns them
                            // into "ABC", which matches, and the reference "X-1".
                            string[] strParts = item.Split('@');
                            // An entry without '@', or with more than one '@', gives a different
                            // part count and is skipped. The code is normalised only on the QSO
                            // side, so RealProgramCode must already be upper-case and trimmed to
                            // match.
                            if (strParts.Length == 2 && strParts[0].ToUpper().Trim() == _activationProgram.RealProgramCode)
                            {
                                // Each matching entry adds this QSO under the normalised
                                // reference. Several entries for the program on one QSO each add
                                // separately.
                                _theActivations.AddReference(tempQso, strParts[1].ToUpper().Trim());
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        // A bad award string is logged together with its raw text, and the loop
                        // carries on with the next QSO.
                        LogWriter.Write(tempQso.QsoAwards, exception);
                    }
                }
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }

        /// <summary>
        /// Moves the bar to the reported QSO count on the UI thread. Values above Maximum are
        /// ignored, because the ProgressBar setter rejects them, and any other error is swallowed.
        /// </summary>
        private void BackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                Invoke(new EventHandler(delegate
                {
                    // This guard keeps an out-of-range count from throwing, for example a report
                    // that arrives after the bar has been reset.
                    if (e.ProgressPercentage <= progressBarProgress.Maximum)
                        progressBarProgress.Value = e.ProgressPercentage;
                }));
            }
            catch { }
        }

        /// <summary>
        /// Passes completion to ProcessingCompleted on the UI thread. It still runs when DoWork
        /// returned early or logged errors.
        /// </summary>
        private void BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Invoke(new EventHandler(ProcessingCompleted));
        }
        #endregion

        /// <summary>
        /// Rebuilds the whole grid from _theActivations using the current filter controls. Columns
        /// are recreated on every call, so band columns always follow the current band list.
        /// </summary>
        private void ShowData()
        {
            try
            {
                // Nothing is drawn before a Calculate has set both fields. The finally block still
                // runs.
                if (_activationProgram == null || _theActivations == null) return;

                int rowNumber;
                // Chooses the band columns in priority order: the program's own valid bands, then
                // the bands selected in the user configuration, then every known band. The first
                // non-empty list wins.
                List<string> bandsToShow = new List<string>();
                if (_activationProgram.ValidBands.Count > 0)
                {
                    bandsToShow = _activationProgram.ValidBands;
                }
                else if (Storage.TheUserConfiguration.SelectedStatisticBand.Count > 0)
                {
                    bandsToShow = Storage.TheUserConfiguration.SelectedStatisticBand;
                }
                else
                {
                    bandsToShow = Storage.TheBandList;
                }

                // Rows are cleared before the columns, because the grid cannot drop columns that
                // still have rows attached.
                dataGridViewQsoCollection.Rows.Clear();
                dataGridViewQsoCollection.SuspendLayout();
                // Columns are named by their header text, and cells below are looked up by these
                // names. For that reason a band name must not equal one of the resource-string
                // column names.
                dataGridViewQsoCollection.Columns.Clear();
                dataGridViewQsoCollection.Columns.Add(ResStrings.GetStr(19), ResStrings.GetStr(19));
                dataGridViewQsoCollection.Columns.Add(ResStrings.GetStr(456), ResStrings.GetStr(456));
                dataGridViewQsoCollection.Columns.Add(ResStrings.GetStr(457), ResStrings.GetStr(457));
                dataGridViewQsoCollection.Columns.Add(ResStrings.GetStr(458), ResStrings.GetStr(458));
                dataGridViewQsoCollection.Columns.Add(ResStrings.GetStr(459), ResStrings.GetStr(459));
                // One narrow column per band. Its name is the band string, which is also the key
                // passed to TheBands.GetBand below.
                foreach (string currentBand in bandsToShow)
                {
                    dataGridViewQsoCollection.Columns.Add(currentBand, currentBand);
                    dataGridViewQsoCollection.Columns[currentBand].Width = 35;
                }
                // The four trailing columns hold the activation's validity dates and scores. Each
                // gets a name and header text from separate resource strings, and the row code
                // uses the name.
                dataGridViewQsoCollection.Columns.Add(ResStrings.GetStr(450), ResStrings.GetStr(463));
                dataGridViewQsoCollection.Columns.Add(ResStrings.GetStr(476), ResStrings.GetStr(477));
                dataGridViewQsoCollection.Columns.Add(ResStrings.GetStr(479), ResStrings.GetStr(479));
                dataGridViewQsoCollection.Columns.Add(ResStrings.GetStr(481), ResStrings.GetStr(483));

                dataGridViewQsoCollection.AutoResizeRows();

                // One row per statistic entry, in the order the statistics object enumerates them.
                foreach (ActivationStatistic currentStat in _theActivations)
                {
                    // When the checkbox is ticked, entries that were never worked are hidden. When
                    // it is cleared, every reference in the program is listed.
                    if (!checkBoxShowOnlyWorked.Checked || currentStat.Worked)
                    {
                        rowNumber = dataGridViewQsoCollection.Rows.Add();
                        // The row keeps its statistic as its Tag, so the cell-click handler can
                        // rebuild a query for this reference.
                        dataGridViewQsoCollection.Rows[rowNumber].Tag = currentStat;
                        dataGridViewQsoCollection.Rows[rowNumber].Cells[ResStrings.GetStr(19)].Value = currentStat.TheActivation.ActivationCode.ToUpper().Trim();
                        dataGridViewQsoCollection.Rows[rowNumber].Cells[ResStrings.GetStr(456)].Value = currentStat.TheActivation.ActivationCodeDescription;
                        dataGridViewQsoCollection.Rows[rowNumber].Cells[ResStrings.GetStr(457)].Value = currentStat.TheActivation.ActivationCodeGroup;
                        dataGridViewQsoCollection.Rows[rowNumber].Cells[ResStrings.GetStr(458)].Value = currentStat.TheActivation.ActivationCodeSubGroup;
                        dataGridViewQsoCollection.Rows[rowNumber].Cells[ResStrings.GetStr(459)].Value = currentStat.TheActivation.Dxcc;

                        // A code the activation marks as not valid is shown white on red in the
                        // code column only.
                        if (!currentStat.TheActivation.Valid)
                        {
                            dataGridViewQsoCollection.Rows[rowNumber].Cells[ResStrings.GetStr(19)].Style.BackColor = Color.Red;
                            dataGridViewQsoCollection.Rows[rowNumber].Cells[ResStrings.GetStr(19)].Style.ForeColor = Color.White;
                        }

                        // Every band cell gets its Band object as a Tag. A colour and marker are
                        // set only when the chosen status applies, so other cells stay empty and
                        // are ignored by the click handler.
                        foreach (string currentBand in bandsToShow)
                        {
                            // The mode radio buttons choose which status is read: all modes, or
                            // the Cw, Phone or Digital sub-status. The status radio buttons then
                            // choose which flag is tested.
                            if (radioButtonAllBands.Checked)
                            {
                                Band tempBand;
                                // GetBand is called for every listed band, even one the reference
                                // has no QSO on. The code below reads the result without a null
                                // check.
                                tempBand = currentStat.TheBands.GetBand(currentBand);
                                // The Tag is set before any colouring, so a cell can carry a Band
                                // while still showing no value.
                                dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Tag = tempBand;
                                // In Worked status mode only a worked check is made: green with
                                // resource string 235. For the all-modes case this reads
                                // Band.Worked rather than WorkedStatus.Worked.
                                if (radioButtonShowWorked.Checked)
                                {
                                    if (tempBand.Worked)
                                    {
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Style.BackColor = Color.Green;
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Value = ResStrings.GetStr(235);
                                    }
                                }
                                else if (radioButtonShowQslConfirmed.Checked)
                                {
                                    // In confirmation modes a confirmed band is green with string
                                    // 237. A band that is worked but not confirmed falls through
                                    // to gold with string 235. A band not worked at all stays
                                    // blank.
                                    if (tempBand.WorkedStatus.QslConfirmed)
                                    {
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Style.BackColor = Color.Green;
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Value = ResStrings.GetStr(237);
                                    }
                                    else if (tempBand.WorkedStatus.Worked)
                                    {
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Style.BackColor = Color.Gold;
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Value = ResStrings.GetStr(235);
                                    }
                                }
                                else if (radioButtonShowEqslConfirmed.Checked)
                                {
                                    if (tempBand.WorkedStatus.EqslConfirmed)
                                    {
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Style.BackColor = Color.Green;
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Value = ResStrings.GetStr(237);
                                    }
                                    else if (tempBand.WorkedStatus.Worked)
                                    {
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Style.BackColor = Color.Gold;
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Value = ResStrings.GetStr(235);
                                    }
                                }
                                else if (radioButtonShowLotwConfirmed.Checked)
                                {
                                    if (tempBand.WorkedStatus.LotwConfirmed)
                                    {
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Style.BackColor = Color.Green;
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Value = ResStrings.GetStr(237);
                                    }
                                    else if (tempBand.WorkedStatus.Worked)
                                    {
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Style.BackColor = Color.Gold;
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Value = ResStrings.GetStr(235);
                                    }
                                }
                                else if (radioButtonShowLotwAndQslConfirmed.Checked)
                                {
                                    if (tempBand.WorkedStatus.LotwAndQslConfirmed)
                                    {
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Style.BackColor = Color.Green;
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Value = ResStrings.GetStr(237);
                                    }
                                    else if (tempBand.WorkedStatus.Worked)
                                    {
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Style.BackColor = Color.Gold;
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Value = ResStrings.GetStr(235);
                                    }
                                }
                            }
                            else if (radioButtonCw.Checked)
                            {
                                // The same pattern as the all-modes block, applied to the CW
                                // sub-status. For example, a band with Cw.QslConfirmed false and
                                // Cw.Worked true shows gold with string 235 in QSL mode.
                                Band tempBand;
                                tempBand = currentStat.TheBands.GetBand(currentBand);
                                dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Tag = tempBand;
                                if (radioButtonShowWorked.Checked)
                                {
                                    if (tempBand.WorkedStatus.Cw.Worked)
                                    {
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Style.BackColor = Color.Green;
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Value = ResStrings.GetStr(235);
                                    }
                                }
                                else if (radioButtonShowQslConfirmed.Checked)
                                {
                                    if (tempBand.WorkedStatus.Cw.QslConfirmed)
                                    {
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Style.BackColor = Color.Green;
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Value = ResStrings.GetStr(237);
                                    }
                                    else if (tempBand.WorkedStatus.Cw.Worked)
                                    {
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Style.BackColor = Color.Gold;
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Value = ResStrings.GetStr(235);
                                    }
                                }
                                else if (radioButtonShowEqslConfirmed.Checked)
                                {
                                    if (tempBand.WorkedStatus.Cw.EqslConfirmed)
                                    {
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Style.BackColor = Color.Green;
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Value = ResStrings.GetStr(237);
                                    }
                                    else if (tempBand.WorkedStatus.Cw.Worked)
                                    {
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Style.BackColor = Color.Gold;
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Value = ResStrings.GetStr(235);
                                    }
                                }
                                else if (radioButtonShowLotwConfirmed.Checked)
                                {
                                    if (tempBand.WorkedStatus.Cw.LotwConfirmed)
                                    {
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Style.BackColor = Color.Green;
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Value = ResStrings.GetStr(237);
                                    }
                                    else if (tempBand.WorkedStatus.Cw.Worked)
                                    {
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Style.BackColor = Color.Gold;
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Value = ResStrings.GetStr(235);
                                    }
                                }
                                else if (radioButtonShowLotwAndQslConfirmed.Checked)
                                {
                                    if (tempBand.WorkedStatus.Cw.LotwAndQslConfirmed)
                                    {
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Style.BackColor = Color.Green;
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Value = ResStrings.GetStr(237);
                                    }
                                    else if (tempBand.WorkedStatus.Cw.Worked)
                                    {
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Style.BackColor = Color.Gold;
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Value = ResStrings.GetStr(235);
                                    }
                                }
                            }
                            else if (radioButtonPhone.Checked)
                            {
                                Band tempBand;
                                tempBand = currentStat.TheBands.GetBand(currentBand);
                                dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Tag = tempBand;
                                if (radioButtonShowWorked.Checked)
                                {
                                    if (tempBand.WorkedStatus.Phone.Worked)
                                    {
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Style.BackColor = Color.Green;
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Value = ResStrings.GetStr(235);
                                    }
                                }
                                else if (radioButtonShowQslConfirmed.Checked)
                                {
                                    if (tempBand.WorkedStatus.Phone.QslConfirmed)
                                    {
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Style.BackColor = Color.Green;
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Value = ResStrings.GetStr(237);
                                    }
                                    else if (tempBand.WorkedStatus.Phone.Worked)
                                    {
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Style.BackColor = Color.Gold;
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Value = ResStrings.GetStr(235);
                                    }
                                }
                                else if (radioButtonShowEqslConfirmed.Checked)
                                {
                                    if (tempBand.WorkedStatus.Phone.EqslConfirmed)
                                    {
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Style.BackColor = Color.Green;
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Value = ResStrings.GetStr(237);
                                    }
                                    else if (tempBand.WorkedStatus.Phone.Worked)
                                    {
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Style.BackColor = Color.Gold;
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Value = ResStrings.GetStr(235);
                                    }
                                }
                                else if (radioButtonShowLotwConfirmed.Checked)
                                {
                                    if (tempBand.WorkedStatus.Phone.LotwConfirmed)
                                    {
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Style.BackColor = Color.Green;
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Value = ResStrings.GetStr(237);
                                    }
                                    else if (tempBand.WorkedStatus.Phone.Worked)
                                    {
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Style.BackColor = Color.Gold;
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Value = ResStrings.GetStr(235);
                                    }
                                }
                                else if (radioButtonShowLotwAndQslConfirmed.Checked)
                                {
                                    if (tempBand.WorkedStatus.Phone.LotwAndQslConfirmed)
                                    {
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Style.BackColor = Color.Green;
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Value = ResStrings.GetStr(237);
                                    }
                                    else if (tempBand.WorkedStatus.Phone.Worked)
                                    {
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Style.BackColor = Color.Gold;
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Value = ResStrings.GetStr(235);
                                    }
                                }
                            }
                            else if (radioButtonDigital.Checked)
                            {
                                Band tempBand;
                                tempBand = currentStat.TheBands.GetBand(currentBand);
                                dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Tag = tempBand;
                                if (radioButtonShowWorked.Checked)
                                {
                                    if (tempBand.WorkedStatus.Digital.Worked)
                                    {
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Style.BackColor = Color.Green;
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Value = ResStrings.GetStr(235);
                                    }
                                }
                                else if (radioButtonShowQslConfirmed.Checked)
                                {
                                    if (tempBand.WorkedStatus.Digital.QslConfirmed)
                                    {
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Style.BackColor = Color.Green;
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Value = ResStrings.GetStr(237);
                                    }
                                    else if (tempBand.WorkedStatus.Digital.Worked)
                                    {
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Style.BackColor = Color.Gold;
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Value = ResStrings.GetStr(235);
                                    }
                                }
                                else if (radioButtonShowEqslConfirmed.Checked)
                                {
                                    if (tempBand.WorkedStatus.Digital.EqslConfirmed)
                                    {
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Style.BackColor = Color.Green;
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Value = ResStrings.GetStr(237);
                                    }
                                    else if (tempBand.WorkedStatus.Digital.Worked)
                                    {
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Style.BackColor = Color.Gold;
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Value = ResStrings.GetStr(235);
                                    }
                                }
                                else if (radioButtonShowLotwConfirmed.Checked)
                                {
                                    if (tempBand.WorkedStatus.Digital.LotwConfirmed)
                                    {
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Style.BackColor = Color.Green;
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Value = ResStrings.GetStr(237);
                                    }
                                    else if (tempBand.WorkedStatus.Digital.Worked)
                                    {
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Style.BackColor = Color.Gold;
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Value = ResStrings.GetStr(235);
                                    }
                                }
                                else if (radioButtonShowLotwAndQslConfirmed.Checked)
                                {
                                    if (tempBand.WorkedStatus.Digital.LotwAndQslConfirmed)
                                    {
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Style.BackColor = Color.Green;
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Value = ResStrings.GetStr(237);
                                    }
                                    else if (tempBand.WorkedStatus.Digital.Worked)
                                    {
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Style.BackColor = Color.Gold;
                                        dataGridViewQsoCollection.Rows[rowNumber].Cells[currentBand].Value = ResStrings.GetStr(235);
                                    }
                                }
                            }
                        }
                        // The trailing columns are filled after the band loop, for every shown row
                        // whatever the filter settings.
                        dataGridViewQsoCollection.Rows[rowNumber].Cells[ResStrings.GetStr(450)].Value = currentStat.TheActivation.ValidFrom;
                        dataGridViewQsoCollection.Rows[rowNumber].Cells[ResStrings.GetStr(476)].Value = currentStat.TheActivation.ValidTo;
                        dataGridViewQsoCollection.Rows[rowNumber].Cells[ResStrings.GetStr(479)].Value = currentStat.TheActivation.ActivationScore;
                        dataGridViewQsoCollection.Rows[rowNumber].Cells[ResStrings.GetStr(481)].Value = currentStat.TheActivation.ActivationBonusScore;
                    }
                }
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
            finally
            {
                // Runs on every exit, including the early return and any logged exception, so the
                // grid's row heights and layout are always resumed.
                dataGridViewQsoCollection.AutoResizeRows();
                dataGridViewQsoCollection.ResumeLayout();
            }
        }

        /// <summary>
        /// Invoked on the UI thread when the worker finishes. It draws the results, then enables
        /// only the mode buttons that the loaded program supports.
        /// </summary>
        private void ProcessingCompleted(object sender, EventArgs e)
        {
            try
            {
                ShowData();
                // Enabling the mode buttons after ShowData is safe, because ProcessingStart left
                // the all-bands button checked for that first drawing.
                radioButtonCw.Enabled = _activationProgram.IsCw;
                radioButtonPhone.Enabled = _activationProgram.IsPhone;
                radioButtonDigital.Enabled = _activationProgram.IsDigital;
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
            finally
            {
                // Always restores the cursor that buttonCalculate_Click set, even if drawing
                // throws.
                Cursor = Cursors.Default;
            }
        }
        /// <summary>
        /// Opens a modal QSO list for a clicked cell. A code cell lists every QSO for that
        /// reference. A band cell lists the QSOs for that reference on that band, narrowed to the
        /// current mode. Cells with no value do nothing.
        /// </summary>
        private void dataGridViewQsoCollection_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                // Empty band cells and blank descriptive cells end here, so only marked or filled
                // cells open a dialog.
                if (dataGridViewQsoCollection.Rows[e.RowIndex].Cells[e.ColumnIndex].Value == null ||
                    string.IsNullOrEmpty(dataGridViewQsoCollection.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString())) return;

                // The cell comes from the sender grid. Its value is appended to the program filter
                // when the code column is clicked.
                DataGridViewCell tempCell = (sender as DataGridView).Rows[e.RowIndex].Cells[e.ColumnIndex];
                // Identifies the code column by its name, which ShowData set from the same
                // resource string.
                if ((sender as DataGridView).Columns[e.ColumnIndex].Name == ResStrings.GetStr(19))
                {
                    QueryParameters queryParameters = new QueryParameters();
                    // The same program filter as DoWork, with the clicked code appended so the
                    // query targets this one reference.
                    queryParameters.Add(new QueryParameter(ResStrings.GetStr(81), ResStrings.GetStr(91), ResStrings.GetStr(93),
                        ResStrings.GetStr(118) + _activationProgram.RealProgramCode + ResStrings.GetStr(107) + tempCell.Value));
                    using (FormShowQsl formShowQsl = new FormShowQsl(queryParameters))
                    {
                        formShowQsl.ContextMenuClickEvent += OnContextMenuClickHandler;
                        formShowQsl.ExportToAdifEvent += FormShowQslHandlerExportToAdifEvent;
                        formShowQsl.ExportToCSVEvent += FormShowQslHandlerExportToCSVEvent;
                        // Modal. The using block disposes the dialog after it closes, and its
                        // events are relayed through this control's events while it is open.
                        formShowQsl.ShowDialog();
                    }
                }
                else
                {
                    ActivationStatistic currentStat;
                    // The row Tag must be exactly an ActivationStatistic, which ShowData sets on
                    // every row it adds.
                    if (dataGridViewQsoCollection.Rows[e.RowIndex].Tag != null && dataGridViewQsoCollection.Rows[e.RowIndex].Tag.GetType() == typeof(ActivationStatistic))
                    {
                        currentStat = (ActivationStatistic)dataGridViewQsoCollection.Rows[e.RowIndex].Tag;
                    }
                    else
                    {
                        return;
                    }

                    Band localBand;
                    // Only band cells carry a Band Tag, so clicks on the description, group, DXCC,
                    // date or score columns return here.
                    if (dataGridViewQsoCollection.Rows[e.RowIndex].Cells[e.ColumnIndex].Tag != null && dataGridViewQsoCollection.Rows[e.RowIndex].Cells[e.ColumnIndex].Tag.GetType() == typeof(Band))
                    {
                        localBand = (Band)dataGridViewQsoCollection.Rows[e.RowIndex].Cells[e.ColumnIndex].Tag;
                    }
                    else
                    {
                        return;
                    }

                    QueryParameters queryParameters = new QueryParameters();
                    // The reference comes from the row's statistic rather than from the cell,
                    // because a band cell only shows a marker string.
                    queryParameters.Add(new QueryParameter(ResStrings.GetStr(81), ResStrings.GetStr(91), ResStrings.GetStr(93),
                        ResStrings.GetStr(118) + _activationProgram.RealProgramCode + ResStrings.GetStr(107) + currentStat.TheActivation.ActivationCode));
                    // A second parameter narrows the list to the clicked band's name.
                    queryParameters.Add(new QueryParameter(ResStrings.GetStr(136), ResStrings.GetStr(136), ResStrings.GetStr(134), localBand.BandName));
                    // At most one of these three applies, because the mode radio buttons share a
                    // group. All-bands mode adds no mode filter.
                    if (radioButtonCw.Checked) queryParameters.AddCWSearch();
                    if (radioButtonPhone.Checked) queryParameters.AddPhoneSearch();
                    if (radioButtonDigital.Checked) queryParameters.AddDigitalSearch(Storage.TheModeList);

                    {
                        // Same dialog wiring as the code-column branch, with the band and mode
                        // query.
                        using (FormShowQsl formShowQsl = new FormShowQsl(queryParameters))
                        {
                            formShowQsl.ContextMenuClickEvent += OnContextMenuClickHandler;
                            formShowQsl.ExportToAdifEvent += FormShowQslHandlerExportToAdifEvent;
                            formShowQsl.ExportToCSVEvent += FormShowQslHandlerExportToCSVEvent;
                            formShowQsl.ShowDialog();
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }

        /// <summary>
        /// Passes a dialog's ADIF export request on to this control's subscribers. With no
        /// subscriber nothing happens, and a subscriber's exception is logged.
        /// </summary>
        private void FormShowQslHandlerExportToAdifEvent(Log tempLog)
        {
            try
            {
                ExportToAdifEvent?.Invoke(tempLog);
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }

        /// <summary>
        /// Passes a dialog's CSV export request on to ExportToCsvEvent. A subscriber's exception is
        /// logged rather than returned to the dialog.
        /// </summary>
        private void FormShowQslHandlerExportToCSVEvent(Log tempLog)
        {
            try
            {
                ExportToCsvEvent?.Invoke(tempLog);
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }
        /// <summary>
        /// Passes a dialog's context-menu action and QSO id on to ContextMenuClickEvent unchanged.
        /// </summary>
        private void OnContextMenuClickHandler(string action, string qsoId)
        {
            try
            {
                ContextMenuClickEvent?.Invoke(action, qsoId);
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }

        /// <summary>
        /// Handler of the export-to-CSV button. It asks for a file, queries the program's QSOs with
        /// the current mode filter, and writes one separated line per QSO whose reference resolves
        /// to an activation.
        /// </summary>
        private void Button1_Click(object sender, EventArgs e)
        {
            try
            {
                // Export QSO's to CSV
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                // The default extension and the filter come from resource strings. Cancelling the
                // dialog ends the export before any query is made.
                saveFileDialog.DefaultExt = ResStrings.GetStr(407);
                saveFileDialog.Filter = ResStrings.GetStr(408);
                // Returning here leaves nothing written.
                if (saveFileDialog.ShowDialog() != DialogResult.OK) return;

                // The text starts with resource string 460, the same string ProcessingStart logs,
                // followed by a line break before the data lines.
                StringBuilder logBuilder = new StringBuilder(ResStrings.GetStr(460));
                logBuilder.AppendLine();
                // With no database the method returns after the file was chosen, without creating
                // the file or showing a message.
                if (DatabaseManagement.CurrentDatabase == null) return;
                Log tempLog = new Log();
                try
                {
                    QueryParameters queryParameters = new QueryParameters();
                    // Uses the loaded program. If Calculate has not run, it is null and the
                    // exception is reported through the message box in the catch below.
                    queryParameters.Add(new QueryParameter(ResStrings.GetStr(81), ResStrings.GetStr(91), ResStrings.GetStr(93), ResStrings.GetStr(118) + 
                        _activationProgram.RealProgramCode + ResStrings.GetStr(107)));
                    if (radioButtonCw.Checked) queryParameters.AddCWSearch();
                    if (radioButtonPhone.Checked) queryParameters.AddPhoneSearch();
                    if (radioButtonDigital.Checked) queryParameters.AddDigitalSearch(Storage.TheModeList);
                    // The whole filtered log is read before the file is opened. The StreamWriter
                    // then creates the file or overwrites it.
                    tempLog = DatabaseManagement.CurrentDatabase.GetLog(queryParameters);
                    // The writer is disposed at the end of the block, which flushes the text even
                    // when no QSO matched.
                    using (StreamWriter writer = new StreamWriter(saveFileDialog.FileName))
                    {
                        Dictionary<string, string> award;
                        string activationReference;
                        foreach (QSO qso in tempLog)
                        {
                            // Parses the award string into a dictionary keyed by program code, so
                            // each QSO gives at most one reference for this program.
                            award = Functions.StringToDict(qso.QsoAwards, ';', '@');
                            activationReference = string.Empty;
                            // QSOs without an entry for RealProgramCode are skipped with no line.
                            if (award.TryGetValue(_activationProgram.RealProgramCode, out activationReference))
                            {
                                // Resolves the reference at the QSO's own date and time, so the
                                // activation whose validity covers that contact supplies the
                                // description and scores.
                                QsoActivation tempActivation = _activationProgram.GetByCode(activationReference, Functions.ConvertDateTime(qso.QsoDate + qso.TimeOn));
                                // Each line holds code, description, group, subgroup, the QSO's
                                // own CSV text, score and bonus score, joined with resource string
                                // 441. References that do not resolve are left out.
                                if (tempActivation != null)
                                    logBuilder.AppendLine(tempActivation.ActivationCode + ResStrings.GetStr(441) + tempActivation.ActivationCodeDescription
                                        + ResStrings.GetStr(441) + tempActivation.ActivationCodeGroup + ResStrings.GetStr(441) + tempActivation.ActivationCodeSubGroup
                                        + ResStrings.GetStr(441) + qso.ToCsv() + ResStrings.GetStr(441) + tempActivation.ActivationScore + ResStrings.GetStr(441) + tempActivation.ActivationBonusScore);
                            }
                        }
                        // The whole text is written in one call after the loop, so a failure
                        // during the loop leaves an empty file.
                        writer.Write(logBuilder);
                    }
                    // The confirmation is shown only when the query and the write both succeeded.
                    MessageBox.Show(ResStrings.GetStr(469), ResStrings.GetStr(470), MessageBoxButtons.OK);
                }
                catch (Exception exception)
                {
                    // Failures in the query, file or formatting are shown to the user with the
                    // exception message and also logged.
                    MessageBox.Show(ResStrings.GetStr(473) + exception.Message, ResStrings.GetStr(467), MessageBoxButtons.OK);
                    LogWriter.Write(ResStrings.GetStr(474), exception);
                }
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }

        /// <summary>
        /// Standard control disposal. Owned components are disposed only on an explicit dispose,
        /// and the base class always runs last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: filters and buttons in the fixed left panel and the read-only,
        /// single-cell-select grid on the right. By default the worked status, all-bands mode and
        /// show-only-worked are selected. It wires Load to Form_Load, the export button to
        /// Button1_Click, and the grid's cell clicks to the click handler.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ActivationsAwardControl));
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            splitContainer = new SplitContainer();
            buttonExportToCsv = new Button();
            groupBoxStatus = new GroupBox();
            radioButtonShowLotwAndQslConfirmed = new RadioButton();
            radioButtonShowWorked = new RadioButton();
            radioButtonShowLotwConfirmed = new RadioButton();
            radioButtonShowEqslConfirmed = new RadioButton();
            radioButtonShowQslConfirmed = new RadioButton();
            buttonShow = new Button();
            groupBoxMode = new GroupBox();
            radioButtonAllBands = new RadioButton();
            radioButtonDigital = new RadioButton();
            radioButtonPhone = new RadioButton();
            radioButtonCw = new RadioButton();
            checkBoxShowOnlyWorked = new CheckBox();
            progressBarProgress = new ProgressBar();
            buttonCalculate = new Button();
            comboBoxActivationPrograms = new ComboBox();
            labelActivationProgram = new Label();
            dataGridViewQsoCollection = new DataGridView();
            ((ISupportInitialize)splitContainer).BeginInit();
            splitContainer.Panel1.SuspendLayout();
            splitContainer.Panel2.SuspendLayout();
            splitContainer.SuspendLayout();
            groupBoxStatus.SuspendLayout();
            groupBoxMode.SuspendLayout();
            ((ISupportInitialize)dataGridViewQsoCollection).BeginInit();
            SuspendLayout();

            // splitContainer
            resources.ApplyResources(splitContainer, "splitContainer");
            splitContainer.FixedPanel = FixedPanel.Panel1;
            splitContainer.Name = "splitContainer";
            splitContainer.Panel1.BackgroundImage = Properties.Resources.Background;
            resources.ApplyResources(splitContainer.Panel1, "splitContainer.Panel1");
            splitContainer.Panel1.Controls.Add(buttonExportToCsv);
            splitContainer.Panel1.Controls.Add(groupBoxStatus);
            splitContainer.Panel1.Controls.Add(buttonShow);
            splitContainer.Panel1.Controls.Add(groupBoxMode);
            splitContainer.Panel1.Controls.Add(checkBoxShowOnlyWorked);
            splitContainer.Panel1.Controls.Add(progressBarProgress);
            splitContainer.Panel1.Controls.Add(buttonCalculate);
            splitContainer.Panel1.Controls.Add(comboBoxActivationPrograms);
            splitContainer.Panel1.Controls.Add(labelActivationProgram);
            splitContainer.Panel2.Controls.Add(dataGridViewQsoCollection);

            // buttonExportToCsv
            resources.ApplyResources(buttonExportToCsv, "buttonExportToCsv");
            buttonExportToCsv.Name = "buttonExportToCsv";
            buttonExportToCsv.UseVisualStyleBackColor = true;
            buttonExportToCsv.Click += Button1_Click;

            // groupBoxStatus
            groupBoxStatus.Controls.Add(radioButtonShowLotwAndQslConfirmed);
            groupBoxStatus.Controls.Add(radioButtonShowWorked);
            groupBoxStatus.Controls.Add(radioButtonShowLotwConfirmed);
            groupBoxStatus.Controls.Add(radioButtonShowEqslConfirmed);
            groupBoxStatus.Controls.Add(radioButtonShowQslConfirmed);
            resources.ApplyResources(groupBoxStatus, "groupBoxStatus");
            groupBoxStatus.Name = "groupBoxStatus";
            groupBoxStatus.TabStop = false;

            // radioButtonShowLotwAndQslConfirmed
            resources.ApplyResources(radioButtonShowLotwAndQslConfirmed, "radioButtonShowLotwAndQslConfirmed");
            radioButtonShowLotwAndQslConfirmed.Name = "radioButtonShowLotwAndQslConfirmed";
            radioButtonShowLotwAndQslConfirmed.UseVisualStyleBackColor = true;

            // radioButtonShowWorked
            resources.ApplyResources(radioButtonShowWorked, "radioButtonShowWorked");
            radioButtonShowWorked.Checked = true;
            radioButtonShowWorked.Name = "radioButtonShowWorked";
            radioButtonShowWorked.TabStop = true;
            radioButtonShowWorked.UseVisualStyleBackColor = true;

            // radioButtonShowLotwConfirmed
            resources.ApplyResources(radioButtonShowLotwConfirmed, "radioButtonShowLotwConfirmed");
            radioButtonShowLotwConfirmed.Name = "radioButtonShowLotwConfirmed";
            radioButtonShowLotwConfirmed.UseVisualStyleBackColor = true;

            // radioButtonShowEqslConfirmed
            resources.ApplyResources(radioButtonShowEqslConfirmed, "radioButtonShowEqslConfirmed");
            radioButtonShowEqslConfirmed.Name = "radioButtonShowEqslConfirmed";
            radioButtonShowEqslConfirmed.UseVisualStyleBackColor = true;

            // radioButtonShowQslConfirmed
            resources.ApplyResources(radioButtonShowQslConfirmed, "radioButtonShowQslConfirmed");
            radioButtonShowQslConfirmed.Name = "radioButtonShowQslConfirmed";
            radioButtonShowQslConfirmed.UseVisualStyleBackColor = true;

            // buttonShow
            resources.ApplyResources(buttonShow, "buttonShow");
            buttonShow.Name = "buttonShow";
            buttonShow.UseVisualStyleBackColor = true;
            buttonShow.Click += buttonShow_Click;

            // groupBoxMode
            groupBoxMode.Controls.Add(radioButtonAllBands);
            groupBoxMode.Controls.Add(radioButtonDigital);
            groupBoxMode.Controls.Add(radioButtonPhone);
            groupBoxMode.Controls.Add(radioButtonCw);
            resources.ApplyResources(groupBoxMode, "groupBoxMode");
            groupBoxMode.Name = "groupBoxMode";
            groupBoxMode.TabStop = false;

            // radioButtonAllBands
            resources.ApplyResources(radioButtonAllBands, "radioButtonAllBands");
            radioButtonAllBands.Checked = true;
            radioButtonAllBands.Name = "radioButtonAllBands";
            radioButtonAllBands.TabStop = true;
            radioButtonAllBands.UseVisualStyleBackColor = true;

            // radioButtonDigital
            resources.ApplyResources(radioButtonDigital, "radioButtonDigital");
            radioButtonDigital.Name = "radioButtonDigital";
            radioButtonDigital.UseVisualStyleBackColor = true;

            // radioButtonPhone
            resources.ApplyResources(radioButtonPhone, "radioButtonPhone");
            radioButtonPhone.Name = "radioButtonPhone";
            radioButtonPhone.UseVisualStyleBackColor = true;

            // radioButtonCw
            resources.ApplyResources(radioButtonCw, "radioButtonCw");
            radioButtonCw.Name = "radioButtonCw";
            radioButtonCw.UseVisualStyleBackColor = true;

            // checkBoxShowOnlyWorked
            resources.ApplyResources(checkBoxShowOnlyWorked, "checkBoxShowOnlyWorked");
            checkBoxShowOnlyWorked.BackColor = Color.Transparent;
            checkBoxShowOnlyWorked.Checked = true;
            checkBoxShowOnlyWorked.CheckState = CheckState.Checked;
            checkBoxShowOnlyWorked.ForeColor = Color.White;
            checkBoxShowOnlyWorked.Name = "checkBoxShowOnlyWorked";
            checkBoxShowOnlyWorked.UseVisualStyleBackColor = false;

            // progressBarProgress
            resources.ApplyResources(progressBarProgress, "progressBarProgress");
            progressBarProgress.Name = "progressBarProgress";

            // buttonCalculate
            resources.ApplyResources(buttonCalculate, "buttonCalculate");
            buttonCalculate.Name = "buttonCalculate";
            buttonCalculate.UseVisualStyleBackColor = true;
            buttonCalculate.Click += buttonCalculate_Click;

            // comboBoxActivationPrograms
            comboBoxActivationPrograms.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxActivationPrograms.FormattingEnabled = true;
            resources.ApplyResources(comboBoxActivationPrograms, "comboBoxActivationPrograms");
            comboBoxActivationPrograms.Name = "comboBoxActivationPrograms";

            // labelActivationProgram
            resources.ApplyResources(labelActivationProgram, "labelActivationProgram");
            labelActivationProgram.BackColor = Color.Transparent;
            labelActivationProgram.ForeColor = Color.White;
            labelActivationProgram.Name = "labelActivationProgram";

            // dataGridViewQsoCollection
            dataGridViewQsoCollection.AllowUserToAddRows = false;
            dataGridViewQsoCollection.AllowUserToDeleteRows = false;
            dataGridViewCellStyle1.BackColor = Color.FromArgb(224, 224, 224);
            dataGridViewQsoCollection.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            dataGridViewQsoCollection.BackgroundColor = SystemColors.Window;
            dataGridViewQsoCollection.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            resources.ApplyResources(dataGridViewQsoCollection, "dataGridViewQsoCollection");
            dataGridViewQsoCollection.MultiSelect = false;
            dataGridViewQsoCollection.Name = "dataGridViewQsoCollection";
            dataGridViewQsoCollection.ReadOnly = true;
            dataGridViewQsoCollection.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            dataGridViewQsoCollection.SelectionMode = DataGridViewSelectionMode.CellSelect;
            dataGridViewQsoCollection.CellMouseClick += dataGridViewQsoCollection_CellMouseClick;

            // ActivationsAwardControl
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Inherit;
            Controls.Add(splitContainer);
            Name = "ActivationsAwardControl";
            Load += Form_Load;
            splitContainer.Panel1.ResumeLayout(false);
            splitContainer.Panel1.PerformLayout();
            splitContainer.Panel2.ResumeLayout(false);
            ((ISupportInitialize)splitContainer).EndInit();
            splitContainer.ResumeLayout(false);
            groupBoxStatus.ResumeLayout(false);
            groupBoxStatus.PerformLayout();
            groupBoxMode.ResumeLayout(false);
            groupBoxMode.PerformLayout();
            ((ISupportInitialize)dataGridViewQsoCollection).EndInit();
            ResumeLayout(false);
        }
    }
}
