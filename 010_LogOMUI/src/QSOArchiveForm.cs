/*
 * Lets the user search the stored contact log by callsign, date range, operator suffix, mode and
 * confirmation, and act on the results shown in a custom grid. The filter controls feed
 * BuildQueryParameters. Its parameters either reload the grid, or are merged with the grid's own
 * parameters to fetch a log for export and printing when no rows are selected. Selected rows can
 * be edited in bulk or refreshed from an online lookup service. That refresh runs on a
 * BackgroundWorker that saves each contact and reports progress to the status bar, and closing is
 * blocked while it is busy. Single-contact edits and uploads run from the grid's context menu, and
 * the grid's current log can be plotted.
 */
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Storage;
using GalvoTra.Common;
using LogOMUI.KML;
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using LogOMUI.Properties;
using System.Threading;
using System.Threading.Tasks;

namespace LogOMUI
{
    /// <summary>
    /// All controls are built in InitializeComponent, which also wires most handlers as inline
    /// delegates; the context menu handler is attached later, in the Load handler.
    /// </summary>
    public sealed class QSOArchiveForm : FormBase
    {
        /// <summary>
        /// Null until the first online update. Each run gets a new worker, and the IsBusy checks in
        /// the update button and the closing handler keep a second run from starting while one is
        /// active.
        /// </summary>
        private BackgroundWorker updateWorker;
        private System.ComponentModel.IContainer components;
        private CheckBox cbQsoDateRange;
        private DateTimePicker dtQsoFrom;
        private ToolStrip toolStripQuery;
        private Panel panelFilters;
        private Label dtLabel;
        private DateTimePicker dtQsoTo;
        private ToolStripLabel tsCallsignLabel;
        private ToolStripTextBox tsCallsignTextbox;
        private ToolStripButton tsQueryButton;
        private ToolStripSeparator toolStripSeparator2;
        private CheckBox cbOtherOperator;
        private CheckBox cbQsoMode;
        private ComboBox cbMode;
        private ComboBox cbOtherOperatorCallsign;
        /// <summary>
        /// Its inline handler switches the grid between read-only and editable and enables or
        /// disables cbAllowDeleteQso.
        /// </summary>
        private CheckBox cbAllowModifyQso;
        private StatusStrip statusStrip;
        private CheckBox cbAllowDeleteQso;
        private ToolStripButton btnExportQsoList;
        private CheckBox cbFilterConfirmed;
        private ToolStripButton tsBtnCsvExport;
        private ToolStripButton btnPrint;
        private ToolStripButton tsBtnUpdateOnlineData;
        /// <summary>
        /// Before each run its Maximum is set to the number of selected contacts. During the run it
        /// receives the running contact count as its value, and it is reset to zero when the run
        /// ends.
        /// </summary>
        private ToolStripProgressBar pbQsoUpdate;
        private ToolStripButton tsBtnModifyMassiveQso;
        /// <summary>
        /// Starts read-only and filtered by query parameters. Its MaxItems caps both the rows shown
        /// and the logs fetched for export and printing.
        /// </summary>
        private DataGridViewCustom.Log4OMDataGrid qsoGrid;
        private ToolStripButton btnClearSelection;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripButton tsBtnPlotOverKml;
        public QSOArchiveForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Enter in the callsign box runs the query and returns true, so the key is consumed. Enter
        /// anywhere else, and every other key, goes to the base handling.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Return)
            {
                if (this.tsCallsignTextbox.Focused)
                {
                    this.tsQueryButton.PerformClick();
                }
                else
                {
                    return base.ProcessCmdKey(ref msg, keyData);
                }
            }
            else
            {
                return base.ProcessCmdKey(ref msg, keyData);
            }
            return true;
        }
        
        private void QSOArchiveForm_Load(object sender, EventArgs e)
        {
            try
            {
                // Paired with AddLocation in the closing handler, which stores the form's state
                // only when no update job is running.
                Storage.TheUserConfiguration.FormPositions.UpdateFormStatus(this);
                // The dates are UTC, like the fallback date used when updating contacts. The
                // default range covers the last three months: opened on 15 May, it starts on 15
                // February.
                this.dtQsoTo.Value = DateTime.UtcNow;
                this.dtQsoTo.MaxDate = DateTime.UtcNow;
                this.dtQsoFrom.Value = DateTime.UtcNow.AddMonths(-3);
                this.dtQsoTo.MaxDate = DateTime.UtcNow;
                new FileManagement();
                try
                {
                    // A missing or unreadable suffix file only shows a message, and the form still
                    // opens with an empty operator list.
                    this.cbOtherOperatorCallsign.Items.Clear();
                    this.cbOtherOperatorCallsign.Items.AddRange(Functions.loadTxtDataIntoArray(Constants.Log4OMFolder + "\\Hash\\callsignsuffix.txt"));
                }
                catch (Exception suffixEx)
                {
                    MessageBox.Show("Unable to load callsign suffix list: " + suffixEx.Message, "QSO Archive", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }

                try
                {
                    this.cbMode.Items.Clear();
                    // Modes come from the shared mode list; a failure here also only shows a
                    // message and loading continues.
                    this.cbMode.Items.AddRange(Storage.TheModeList.ToArray());
                }
                catch (Exception modeEx)
                {
                    MessageBox.Show("Unable to add Modes to combobox: " + modeEx.Message, "QSO Archive", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                // A configured limit of zero or less falls back to 5000 rows, the same value set
                // in InitializeComponent.
                if (Storage.TheUserConfiguration.MaximumViewableQsoNumber > 0)
                {
                    this.qsoGrid.MaxItems = Storage.TheUserConfiguration.MaximumViewableQsoNumber;
                }
                else
                {
                    this.qsoGrid.MaxItems = 5000;
                }
                // This handler is async, so the uploads below run off the UI thread while the form
                // stays responsive. Without an internet connection each upload action only writes a
                // log entry and gives the user no message; editing needs no connection.
                this.qsoGrid.ContextMenuClickEvent += async delegate (string action, string qsoId)
                {
                    // A failure in any branch lands in this catch and is only logged, including
                    // one thrown inside an awaited Task.Run.
                    try
                    {
                        // Actions not listed here are ignored.
                        switch (action)
                        {
                            case "edit":
                                {
                                    // The database object is disposed right after the contact is
                                    // read, before the dialog is shown. The grid is reloaded only
                                    // when the dialog returns OK.
                                    UpdateQSOForm updateForm = new UpdateQSOForm();
                                    using (AbstractDatabase database = DatabaseManagement.GetCurrentDatabase())
                                    {
                                        updateForm.LoadQso(database.GetQsoById(qsoId));
                                    }
                                    if (updateForm.ShowDialog() == DialogResult.OK)
                                    {
                                        this.RefreshGrid();
                                    }
                                    break;
                                }
                            case "HamQTHQso":
                                {
                                    if (!Storage.InternetConnected)
                                    {
                                        LogWriter.Write("Internet connection is not available. Upload qso.", LogWriter.Log4OmLogLevel.Info);
                                        // This return leaves the whole handler, not just the
                                        // switch.
                                        return;
                                    }
                                    QSO hamQthQso = new QSO();
                                    using (AbstractDatabase database = DatabaseManagement.GetCurrentDatabase())
                                    {
                                        // The contact is read on the UI thread. Only the upload
                                        // call below runs on the thread pool, and the await
                                        // resumes on the UI thread when it finishes.
                                        hamQthQso = database.GetQsoById(qsoId);
                                    }
                                    await Task.Run(delegate
                                    {
                                        HamQthManagement.SendSingleQso(hamQthQso, Settings.Default.HamQTHUploadUrl);
                                    });
                                    break;
                                }
                            case "QrzCom":
                                {
                                    if (!Storage.InternetConnected)
                                    {
                                        LogWriter.Write("Internet connection is not available. Upload qso.", LogWriter.Log4OmLogLevel.Info);
                                        return;
                                    }
                                    QSO qrzQso = new QSO();
                                    using (AbstractDatabase database = DatabaseManagement.GetCurrentDatabase())
                                    {
                                        qrzQso = database.GetQsoById(qsoId);
                                    }
                                    await Task.Run(delegate
                                    {
                                        new QrzComUpload().UploadQso(Properties.Settings.Default.QrzComLogbook, Storage.TheUserConfiguration.QrzcomApiKey, qrzQso, true);
                                    });
                                    break;
                                }
                            case "ClubLogQso":
                                {
                                    if (!Storage.InternetConnected)
                                    {
                                        LogWriter.Write("Internet connection is not available. Upload qso.", LogWriter.Log4OmLogLevel.Info);
                                        return;
                                    }
                                    ClubLogManagement clubLog = new ClubLogManagement();
                                    QSO clubLogQso = new QSO();
                                    using (AbstractDatabase database = DatabaseManagement.GetCurrentDatabase())
                                    {
                                        clubLogQso = database.GetQsoById(qsoId);
                                    }
                                    await Task.Run(delegate
                                    {
                                        clubLog.UploadQso(clubLogQso, Settings.Default.ClubLogUploadLink, Storage.TheUserConfiguration.ClublogEmail, Storage.TheUserConfiguration.ClublogCallsign, Storage.TheUserConfiguration.ClublogPassword, Functions.Base64ToString(Settings.Default.ClubLogUploadCode), true);
                                    });
                                    break;
                                }
                            case "HRDLogQso":
                                {
                                    if (!Storage.InternetConnected)
                                    {
                                        LogWriter.Write("Internet connection is not available. Upload qso.", LogWriter.Log4OmLogLevel.Info);
                                        return;
                                    }
                                    HRDLogManagement hrdLog = new HRDLogManagement();
                                    QSO hrdLogQso = new QSO();
                                    using (AbstractDatabase database = DatabaseManagement.GetCurrentDatabase())
                                    {
                                        hrdLogQso = database.GetQsoById(qsoId);
                                    }
                                    await Task.Run(delegate
                                    {
                                        hrdLog.UploadQSO(hrdLogQso, Properties.Settings.Default.HRDLog, Storage.TheUserConfiguration.HrdLogUser, Storage.TheUserConfiguration.HrdUploadCode, true);
                                    });
                                    break;
                                }
                        }
                    }
                    catch (Exception menuEx)
                    {
                        LogWriter.Write(menuEx);
                    }
                };
            }
            catch (Exception ex)
            {
                LogWriter.Write("Unable to open Qso Archive form", ex);
            }
        }

        /// <summary>
        /// Only checked filters and a non-blank callsign add parameters, so with nothing set the
        /// result is an empty set. RefreshGrid passes the set as it is, while export and print
        /// merge it with the grid's own parameters.
        /// </summary>
        private QueryParameters BuildQueryParameters()
        {
            QueryParameters parameters = new QueryParameters();
            if (!string.IsNullOrEmpty(this.tsCallsignTextbox.Text.Trim()))
            {
                QueryParameter callsignParameter = new QueryParameter();
                callsignParameter.TableColumn = "callsign";
                callsignParameter.ParamName = "@callsign";
                callsignParameter.ParamOperator = "like";
                // Only a leading % is added, so with SQL like the text matches the end of a
                // callsign. Typing K1 sends %K1, which matches W9K1 and K1 but not K1AB.
                callsignParameter.ParamValue = "%" + this.tsCallsignTextbox.Text.Trim();
                parameters.Add(callsignParameter);
            }
            if (this.cbQsoDateRange.Checked)
            {
                QueryParameter dateFromParameter = new QueryParameter();
                dateFromParameter.TableColumn = "qso_date";
                dateFromParameter.ParamName = "@dateqso1";
                dateFromParameter.ParamOperator = ">=";
                // Only the date part is sent, as the log keeps it (yyyyMMdd), and both ends are
                // inclusive. With 2024-01-01 to 2024-01-31, every contact on the 31st is included
                // whatever its time.
                dateFromParameter.ParamValue = this.dtQsoFrom.Value.ToString("yyyyMMdd");
                parameters.Add(dateFromParameter);
                QueryParameter dateToParameter = new QueryParameter();
                dateToParameter.TableColumn = "qso_date";
                dateToParameter.ParamName = "@dateqso2";
                dateToParameter.ParamOperator = "<=";
                dateToParameter.ParamValue = this.dtQsoTo.Value.ToString("yyyyMMdd");
                parameters.Add(dateToParameter);
            }
            if (this.cbOtherOperator.Checked)
            {
                QueryParameter suffixParameter = new QueryParameter();
                suffixParameter.TableColumn = "callsignsuffix";
                suffixParameter.ParamName = "@callsignsuffix";
                suffixParameter.ParamOperator = "=";
                // Sent as picked from the drop-down list and compared with =.
                suffixParameter.ParamValue = this.cbOtherOperatorCallsign.Text;
                parameters.Add(suffixParameter);
            }
            if (this.cbQsoMode.Checked)
            {
                QueryParameter modeParameter = new QueryParameter();
                modeParameter.TableColumn = "mode";
                modeParameter.ParamName = "@mode";
                modeParameter.ParamOperator = "=";
                modeParameter.ParamValue = this.cbMode.Text;
                parameters.Add(modeParameter);
            }
            if (this.cbFilterConfirmed.Checked)
            {
                QueryParameter confirmedParameter = new QueryParameter();
                confirmedParameter.TableColumn = "confirmed";
                confirmedParameter.ParamName = "@confirmed";
                confirmedParameter.ParamOperator = "=";
                // Inside this branch Checked is always true, so the value is always the string
                // "True". Unchecking the box drops the filter rather than asking for unconfirmed
                // contacts.
                confirmedParameter.ParamValue = this.cbFilterConfirmed.Checked.ToString();
                parameters.Add(confirmedParameter);
            }
            return parameters;
        }

        private void CbQsoMode_CheckedChanged(object sender, EventArgs e)
        {
            // The mode list is shown only while its filter is checked. BuildQueryParameters reads
            // the checkbox, not the list's visibility.
            if (this.cbQsoMode.Checked)
            {
                this.cbMode.Visible = true;
            }
            else
            {
                this.cbMode.Visible = false;
            }
        }

        private void TsBtnCsvExport_Click(object sender, EventArgs e)
        {
            try
            {
                // Without a database connection only a message is shown.
                if (!Storage.Connected)
                {
                    MessageBox.Show(Storage.TheResourceStrings.GetString("MACDatabaseMissing"), "QSO Archive", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                else
                {
                    LogWriter.Write("Start CSV export procedures", LogWriter.Log4OmLogLevel.Info);
                    Log log = new Log();
                    // Selected grid rows take priority. Only when none are selected is the log
                    // re-queried, from the filters merged with the grid's parameters, up to
                    // MaxItems contacts; an empty result shows a message and stops.
                    log = this.GetSelectedLog();
                    if (log.Count == 0)
                    {
                        QueryParameters queryParameters = this.BuildQueryParameters();
                        queryParameters = queryParameters.MergeParameters(this.qsoGrid.Parameters);
                        log = DatabaseManagement.CurrentDatabase.GetLog(queryParameters, this.qsoGrid.MaxItems);
                        if (log.Count == 0)
                        {
                            MessageBox.Show(Storage.TheResourceStrings.GetString("MACQsoListEmpty"), "QSO Archive", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return;
                        }
                    }
                    FormExportCSV exportForm = new FormExportCSV(log);
                    exportForm.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                // Errors are always logged but are shown to the user only in debug mode.
                LogWriter.Write("Unable to load CSV export form", ex);
                if (Storage.DebugMode)
                {
                    MessageBox.Show(ex.Message, "QSO Archive", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
        }

        private void BtnPrint_Click(object sender, EventArgs e)
        {
            try
            {
                if (!Storage.Connected)
                {
                    MessageBox.Show(Storage.TheResourceStrings.GetString("MACDatabaseMissing"), "QSO Archive", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                else
                {
                    LogWriter.Write("Start logbook printing procedures", LogWriter.Log4OmLogLevel.Info);
                    Log log = new Log();
                    string selectionDescription = string.Empty;
                    log = this.GetSelectedLog();
                    if (log.Count == 0)
                    {
                        QueryParameters queryParameters = this.BuildQueryParameters();
                        queryParameters = queryParameters.MergeParameters(this.qsoGrid.Parameters);
                        // Unlike the export query, this one sorts newest first: by date, then by
                        // time within a day.
                        log = DatabaseManagement.CurrentDatabase.GetLog(queryParameters, this.qsoGrid.MaxItems, new SortParameters
                        {
                            new SortParameter
                            {
                                OrderBy = "qso_date",
                                OrderType = "DESC"
                            },
                            new SortParameter
                            {
                                OrderBy = "time_on",
                                OrderType = "DESC"
                            }
                        });
                        if (log.Count == 0)
                        {
                            MessageBox.Show(Storage.TheResourceStrings.GetString("MACQsoListEmpty"), "QSO Archive", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return;
                        }
                        // The text describing the active filters is built only for a queried log.
                        // Its pieces come from resource strings, and the callsign is shown
                        // upper-cased and trimmed.
                        if (this.cbQsoDateRange.Checked)
                        {
                            selectionDescription = selectionDescription + Storage.TheResourceStrings.GetString("MACVisualizedPrintJournalSelection1") + ": " + this.dtQsoFrom.Value.Date.ToShortDateString() + ": " + Storage.TheResourceStrings.GetString("MACVisualizedPrintJournalSelection2") + ": " + this.dtQsoTo.Value.Date.ToShortDateString();
                        }
                        if (this.cbOtherOperator.Checked)
                        {
                            selectionDescription = selectionDescription + "; " + this.cbOtherOperatorCallsign.Text + ": " + Storage.TheResourceStrings.GetString("MACVisualizedPrintJournalSelectionClose");
                        }
                        if (this.cbQsoMode.Checked)
                        {
                            selectionDescription = selectionDescription + "; " + this.cbMode.Text + ": " + Storage.TheResourceStrings.GetString("MACVisualizedPrintJournalSelectionClose");
                        }
                        if (!string.IsNullOrEmpty(this.tsCallsignTextbox.Text))
                        {
                            selectionDescription = selectionDescription + " " + Storage.TheResourceStrings.GetString("MACPrintJournalSearchCallsignName") + ": " + this.tsCallsignTextbox.Text.ToUpper().Trim() + ".";
                        }
                    }
                    else
                    {
                        // When rows were selected, the description is this fixed text instead of
                        // the filters.
                        selectionDescription = "All items";
                    }
                    PrintLogbookForm printForm = new PrintLogbookForm(log, selectionDescription);
                    printForm.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write("Unable to print Qso List", ex);
                if (Storage.DebugMode)
                {
                    MessageBox.Show(ex.Message, "QSO Archive", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
        }

        /// <summary>
        /// The worker is created on the UI thread, so this runs there and can touch controls. The
        /// success message appears even when some lookups failed, because those failures are only
        /// logged inside the loop; a failure that ends the loop is shown instead.
        /// </summary>
        private void UpdateWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                if (e.Cancelled)
                {
                    LogWriter.Write("Job aborted by the user", LogWriter.Log4OmLogLevel.Info);
                    MessageBox.Show("The operation was aborted by the user.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else if (e.Error != null)
                {
                    MessageBox.Show(e.Error.Message, "QSO Archive", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                else
                {
                    LogWriter.Write("Job finished", LogWriter.Log4OmLogLevel.Info);
                    MessageBox.Show("Qso file generation successfully completed.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                // Runs after every outcome, so the bar is cleared and the grid reloaded even after
                // a cancellation or an error.
                this.pbQsoUpdate.Value = 0;
                this.RefreshGrid();
            }
            catch {}
        }

        /// <summary>
        /// Runs on a thread-pool thread with the selected log as its argument. For each contact it
        /// sets country, DXCC and continent, fills zones that are zero, asks the configured lookup
        /// service for more data, and saves the result. It touches no controls, only the worker's
        /// cancellation flag and progress reports.
        /// </summary>
        private void UpdateWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                Log log = e.Argument as Log;
                int processed = 0;
                foreach (QSO qSO in log)
                {
                    // Counted before the cancellation check, so the reported value is the 1-based
                    // position of the contact just finished. With 40 contacts selected, the bar
                    // reads 10 of 40 after the tenth.
                    processed++;
                    // Checked once per contact, so a cancel takes effect only after the current
                    // lookup and the one-second pause have finished.
                    if (this.updateWorker.CancellationPending)
                    {
                        e.Cancel = true;
                        break;
                    }
                    // All changes below are made on the value Clone returns, and that value is
                    // what gets saved.
                    QSO qso = (QSO)qSO.Clone();
                    string qsoDate = qso.QsoDate;
                    if (string.IsNullOrEmpty(qsoDate))
                    {
                        // The country lookup needs a date, so a contact without one is resolved as
                        // of today's UTC date, in yyyy-MM-dd form.
                        qsoDate = DateTime.UtcNow.ToString("yyyy-MM-dd");
                    }
                    Country country = new Country();
                    country = SharedFunctionsManagement.GetCountryInformation(country, qso.Call, qsoDate, true, false, false, false);
                    qso.Country = country.CountryName;
                    qso.Dxcc = country.Dxcc;
                    qso.Cont = country.Continent;
                    // Zones already set on the contact are kept. Only zero is replaced. A
                    // non-numeric zone string throws, and the outer catch then ends the whole run
                    // and hands the error to the completion handler.
                    if (qso.Ituz == 0)
                    {
                        qso.Ituz = int.Parse(country.ItuZone);
                    }
                    if (qso.Cqz == 0)
                    {
                        qso.Cqz = int.Parse(country.CqZone);
                    }
                    // Values 1 to 3 pick the service. For any other value, the country and zone
                    // changes stay on the cloned contact and are never saved; 0 never gets here
                    // because the update button does nothing for it.
                    switch (Storage.TheUserConfiguration.ExternalSource)
                    {
                        case 1:
                            // A failed lookup or save for one contact is logged and the loop moves
                            // on. That contact keeps its stored data, including the country fields
                            // that would have been set above.
                            try
                            {
                                qso = HamQthManagement.UpdateQSO(qso, Settings.Default.HamQTHSearchLink, Settings.Default.HamQTHSearchNamespace, null);
                                qso.Dirty = true;
                                qso.Action = QsoAction.Update;
                                DatabaseManagement.CurrentDatabase.SaveQso(qso);
                            }
                            catch (Exception hamQthEx)
                            {
                                LogWriter.Write(hamQthEx, LogWriter.Log4OmLogLevel.Error);
                            }
                            break;
                        case 2:
                            try
                            {
                                qso = QrzComManagement.UpdateQSO(qso, Settings.Default.QRZSearchLink, Settings.Default.QRZSearchNamespace, null);
                                qso.Dirty = true;
                                qso.Action = QsoAction.Update;
                                DatabaseManagement.CurrentDatabase.SaveQso(qso);
                            }
                            catch (Exception qrzEx)
                            {
                                LogWriter.Write(qrzEx, LogWriter.Log4OmLogLevel.Error);
                            }
                            break;
                        case 3:
                            try
                            {
                                qso = QrzCQManagement.UpdateQSO(qso, Settings.Default.QRZCQSearchLink, Settings.Default.QRZCQSearchNamespace, null);
                                qso.Dirty = true;
                                qso.Action = QsoAction.Update;
                                DatabaseManagement.CurrentDatabase.SaveQso(qso);
                            }
                            catch (Exception qrzCqEx)
                            {
                                LogWriter.Write(qrzCqEx, LogWriter.Log4OmLogLevel.Error);
                            }
                            break;
                    }
                    // Reports the count, not a percentage. This works because the bar's Maximum
                    // was set to the size of the selection.
                    this.updateWorker.ReportProgress(processed);
                    // Pauses one second after each contact, so 60 contacts take at least a minute.
                    Thread.Sleep(1000);
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                // Rethrowing makes the error reach RunWorkerCompleted through e.Error, where it is
                // shown.
                throw;
            }
        }

        /// <summary>
        /// While the update job runs, closing is always cancelled. Answering Yes only requests
        /// cancellation, and the user must close the form again once the job ends.
        /// </summary>
        private void QSOArchiveForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                if (this.updateWorker != null && this.updateWorker.IsBusy)
                {
                    if (MessageBox.Show("Job in progress. Do you really want to abort?", "QSO Archive", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
                    {
                        this.updateWorker.CancelAsync();
                    }
                    e.Cancel = true;
                }
                else
                {
                    Storage.TheUserConfiguration.FormPositions.AddLocation(this);
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Collects the selected rows whose Tag is exactly a QSO; the exact type test skips
        /// subclasses. With no selection it returns an empty log, which callers use either to fall
        /// back to a query or to stop. A row with a null Tag throws, and the error is logged and
        /// rethrown to the caller's catch.
        /// </summary>
        private Log GetSelectedLog()
        {
            try
            {
                Log log = new Log();
                foreach (DataGridViewRow dataGridViewRow in this.qsoGrid.dataGridViewMain.SelectedRows)
                {
                    if (dataGridViewRow.Tag.GetType() == typeof(QSO))
                    {
                        QSO qso = (QSO)dataGridViewRow.Tag;
                        log.Add(qso);
                    }
                }
                return log;
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                throw;
            }
        }

        /// <summary>
        /// Reloads the grid from the filter controls alone, without merging in the grid's own
        /// parameters as the export and print paths do.
        /// </summary>
        private void RefreshGrid()
        {
            QueryParameters queryParameters = this.BuildQueryParameters();
            this.qsoGrid.Update(queryParameters);
        }

        private void CbAllowDeleteQso_CheckedChanged(object sender, EventArgs e)
        {
            // The modify checkbox clears this box whenever it changes, which turns deleting off
            // again through this handler if it was on.
            this.qsoGrid.AllowUserToDeleteRows = this.cbAllowDeleteQso.Checked;
        }

        private void TsBtnPlotOverKml_Click(object sender, EventArgs e)
        {
            try
            {
                // The plot uses the grid's current log, not the selection. With an empty grid, the
                // plot form opens without a log.
                PlotKmlForm plotKmlForm = new PlotKmlForm();
                Log log = this.qsoGrid.GetCurrentLog();
                if (log.Count > 0)
                {
                    plotKmlForm.SetLog(log);
                }
                plotKmlForm.Show();
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        private void QSOArchiveForm_Shown(object sender, EventArgs e)
        {
            this.Fix(this);
            // Focusing the callsign box lets the user type a call and press Enter, which
            // ProcessCmdKey turns into a query.
            this.tsCallsignTextbox.Focus();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Creates the controls, applies localized resources and wires the handlers. The query
        /// button calls RefreshGrid, and clear empties the grid and the callsign box. ADIF export
        /// follows the same selection-or-query path as CSV export. The online update button does
        /// nothing when the external source is 0, offers to cancel while a job runs, and otherwise
        /// starts a new worker on the selected rows. Bulk modify needs a selection and reloads the
        /// grid after its dialog. The modify checkbox sets the grid's read-only state and resets
        /// the delete checkbox, and the date and operator checkboxes show or hide their inputs.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(QSOArchiveForm));
            this.cbQsoDateRange = new CheckBox();
            this.dtQsoFrom = new DateTimePicker();
            this.toolStripQuery = new ToolStrip();
            this.tsCallsignLabel = new ToolStripLabel();
            this.tsCallsignTextbox = new ToolStripTextBox();
            this.tsQueryButton = new ToolStripButton();
            this.btnClearSelection = new ToolStripButton();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.btnExportQsoList = new ToolStripButton();
            this.tsBtnCsvExport = new ToolStripButton();
            this.btnPrint = new ToolStripButton();
            this.tsBtnUpdateOnlineData = new ToolStripButton();
            this.tsBtnModifyMassiveQso = new ToolStripButton();
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.tsBtnPlotOverKml = new ToolStripButton();
            this.panelFilters = new Panel();
            this.cbFilterConfirmed = new CheckBox();
            this.cbAllowDeleteQso = new CheckBox();
            this.cbAllowModifyQso = new CheckBox();
            this.cbQsoMode = new CheckBox();
            this.cbMode = new ComboBox();
            this.cbOtherOperatorCallsign = new ComboBox();
            this.cbOtherOperator = new CheckBox();
            this.dtLabel = new Label();
            this.dtQsoTo = new DateTimePicker();
            this.statusStrip = new StatusStrip();
            this.pbQsoUpdate = new ToolStripProgressBar();
            this.qsoGrid = new DataGridViewCustom.Log4OMDataGrid();
            this.toolStripQuery.SuspendLayout();
            this.panelFilters.SuspendLayout();
            this.statusStrip.SuspendLayout();
            base.SuspendLayout();
            resources.ApplyResources(this.cbQsoDateRange, "CBQSODateRange");
            this.cbQsoDateRange.Name = "CBQSODateRange";
            this.cbQsoDateRange.UseVisualStyleBackColor = true;
            this.cbQsoDateRange.CheckedChanged += delegate (object sender, EventArgs e)
            {
                if (this.cbQsoDateRange.Checked)
                {
                    this.dtQsoFrom.Visible = true;
                    this.dtQsoTo.Visible = true;
                    this.dtLabel.Visible = true;
                }
                else
                {
                    this.dtQsoFrom.Visible = false;
                    this.dtQsoTo.Visible = false;
                    this.dtLabel.Visible = false;
                }
            };
            this.dtQsoFrom.Format = DateTimePickerFormat.Short;
            resources.ApplyResources(this.dtQsoFrom, "DtQSOFrom");
            this.dtQsoFrom.Name = "DtQSOFrom";
            resources.ApplyResources(this.toolStripQuery, "toolStripquery");
            this.toolStripQuery.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.toolStripQuery.Items.AddRange(new ToolStripItem[]
            {
            this.tsCallsignLabel,
            this.tsCallsignTextbox,
            this.tsQueryButton,
            this.btnClearSelection,
            this.toolStripSeparator2,
            this.btnExportQsoList,
            this.tsBtnCsvExport,
            this.btnPrint,
            this.tsBtnUpdateOnlineData,
            this.tsBtnModifyMassiveQso,
            this.toolStripSeparator3,
            this.tsBtnPlotOverKml
            });
            this.toolStripQuery.Name = "toolStripquery";
            this.tsCallsignLabel.Name = "TSCallsignLabel";
            resources.ApplyResources(this.tsCallsignLabel, "TSCallsignLabel");
            this.tsCallsignTextbox.CharacterCasing = CharacterCasing.Upper;
            this.tsCallsignTextbox.Name = "TSCallsignTextbox";
            resources.ApplyResources(this.tsCallsignTextbox, "TSCallsignTextbox");
            this.tsQueryButton.Image = ImageResources.GetImage021();
            resources.ApplyResources(this.tsQueryButton, "TSQueryButton");
            this.tsQueryButton.Name = "TSQueryButton";
            this.tsQueryButton.Click += delegate (object sender, EventArgs e)
            {
                this.RefreshGrid();
            };
            this.btnClearSelection.DisplayStyle = ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.btnClearSelection, "btnClearSelectionLabel");
            this.btnClearSelection.Name = "btnClearSelectionLabel";
            this.btnClearSelection.Click += delegate (object sender, EventArgs e)
            {
                try
                {
                    this.qsoGrid.Clear();
                    this.tsCallsignTextbox.Text = string.Empty;
                    this.tsCallsignTextbox.Focus();
                }
                catch (Exception exp)
                {
                    LogWriter.Write(exp);
                }
            };
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            this.btnExportQsoList.Image = ImageResources.GetImage058();
            resources.ApplyResources(this.btnExportQsoList, "BtnExportQsoList");
            this.btnExportQsoList.Name = "BtnExportQsoList";
            this.btnExportQsoList.Click += delegate (object sender, EventArgs e)
            {
                try
                {
                    if (!Storage.Connected)
                    {
                        MessageBox.Show(Storage.TheResourceStrings.GetString("MACDatabaseMissing"), "QSO Archive", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    else
                    {
                        LogWriter.Write("Start Adif export procedures", LogWriter.Log4OmLogLevel.Info);
                        Log log = new Log();
                        log = this.GetSelectedLog();
                        if (log.Count == 0)
                        {
                            QueryParameters queryParameters = this.BuildQueryParameters();
                            queryParameters = queryParameters.MergeParameters(this.qsoGrid.Parameters);
                            log = DatabaseManagement.CurrentDatabase.GetLog(queryParameters, this.qsoGrid.MaxItems);
                            if (log.Count == 0)
                            {
                                MessageBox.Show(Storage.TheResourceStrings.GetString("MACQsoListEmpty"), "QSO Archive", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                return;
                            }
                        }
                        FormExport formExport = new FormExport(log);
                        formExport.ShowDialog();
                    }
                }
                catch (Exception ex)
                {
                    LogWriter.Write("Unable to load Export form", ex);
                    if (Storage.DebugMode)
                    {
                        MessageBox.Show(ex.Message, "QSO Archive", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }
            };
            this.tsBtnCsvExport.Image = ImageResources.GetImage058();
            resources.ApplyResources(this.tsBtnCsvExport, "TSbtnCSVExport");
            this.tsBtnCsvExport.Name = "TSbtnCSVExport";
            this.tsBtnCsvExport.Click += this.TsBtnCsvExport_Click;
            this.btnPrint.Image = ImageResources.GetImage169();
            resources.ApplyResources(this.btnPrint, "btnPrintLabel");
            this.btnPrint.Name = "btnPrintLabel";
            this.btnPrint.Click += this.BtnPrint_Click;
            this.tsBtnUpdateOnlineData.Image = ImageResources.GetImage068();
            resources.ApplyResources(this.tsBtnUpdateOnlineData, "TSbtnUpdateOnlineData");
            this.tsBtnUpdateOnlineData.Name = "TSbtnUpdateOnlineData";
            this.tsBtnUpdateOnlineData.Click += delegate (object sender, EventArgs e)
            {
                try
                {
                    if (Storage.TheUserConfiguration.ExternalSource != 0)
                    {
                        LogWriter.Write("Start Online data Qso update", LogWriter.Log4OmLogLevel.Info);
                        if (this.updateWorker != null && this.updateWorker.IsBusy)
                        {
                            if (MessageBox.Show("Job in progress. Do you really want to abort?", "QSO Archive", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
                            {
                                this.updateWorker.CancelAsync();
                            }
                        }
                        else
                        {
                            if (!Storage.Connected)
                            {
                                MessageBox.Show(Storage.TheResourceStrings.GetString("MACDatabaseMissing"), "QSO Archive", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            }
                            else
                            {
                                Log log = new Log();
                                log = this.GetSelectedLog();
                                if (log.Count == 0)
                                {
                                    MessageBox.Show(Storage.TheResourceStrings.GetString("MACQsoListEmpty"), "QSO Archive update", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                }
                                else
                                {
                                    this.pbQsoUpdate.Maximum = log.Count;
                                    this.updateWorker = new BackgroundWorker();
                                    this.updateWorker.DoWork += new DoWorkEventHandler(this.UpdateWorker_DoWork);
                                    this.updateWorker.ProgressChanged += delegate (object progressSender, ProgressChangedEventArgs progressArgs)
                                    {
                                        try
                                        {
                                            this.pbQsoUpdate.Value = progressArgs.ProgressPercentage;
                                        }
                                        catch { }
                                    };
                                    this.updateWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.UpdateWorker_RunWorkerCompleted);
                                    this.updateWorker.WorkerReportsProgress = true;
                                    this.updateWorker.WorkerSupportsCancellation = true;
                                    this.updateWorker.RunWorkerAsync(log);
                                }
                            }
                        }
                    }
                }
                catch (Exception exp)
                {
                    LogWriter.Write(exp);
                    if (Storage.DebugMode)
                    {
                        MessageBox.Show(exp.Message, "QSO Archive", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }
            };
            this.tsBtnModifyMassiveQso.Image = ImageResources.GetImage016();
            resources.ApplyResources(this.tsBtnModifyMassiveQso, "TSbtnModifyMassiveQso");
            this.tsBtnModifyMassiveQso.Name = "TSbtnModifyMassiveQso";
            this.tsBtnModifyMassiveQso.Click += delegate (object sender, EventArgs e)
            {
                try
                {
                    if (!Storage.Connected)
                    {
                        MessageBox.Show(Storage.TheResourceStrings.GetString("MACDatabaseMissing"), "QSO Archive", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    else
                    {
                        LogWriter.Write("Start Qso bulk modification procedure", LogWriter.Log4OmLogLevel.Info);
                        Log log = new Log();
                        log = this.GetSelectedLog();
                        if (log.Count == 0)
                        {
                            MessageBox.Show(Storage.TheResourceStrings.GetString("MACQsoListEmpty"), "QSO Archive", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return;
                        }
                        FormMassiveQsoUpdate formMassiveQsoUpdate = new FormMassiveQsoUpdate(log);
                        formMassiveQsoUpdate.ShowDialog();
                        this.RefreshGrid();
                    }
                }
                catch (Exception ex)
                {
                    LogWriter.Write("Unable to start Qso bulk modification procedure", ex);
                    if (Storage.DebugMode)
                    {
                        MessageBox.Show(ex.Message, "QSO Archive", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }
            };
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            this.tsBtnPlotOverKml.Image = ImageResources.GetImage171();
            resources.ApplyResources(this.tsBtnPlotOverKml, "TSbtnPlotOverKml");
            this.tsBtnPlotOverKml.Name = "TSbtnPlotOverKml";
            this.tsBtnPlotOverKml.Click += this.TsBtnPlotOverKml_Click;
            this.panelFilters.BackColor = System.Drawing.Color.Bisque;
            this.panelFilters.Controls.Add(this.cbFilterConfirmed);
            this.panelFilters.Controls.Add(this.cbAllowDeleteQso);
            this.panelFilters.Controls.Add(this.cbAllowModifyQso);
            this.panelFilters.Controls.Add(this.cbQsoMode);
            this.panelFilters.Controls.Add(this.cbMode);
            this.panelFilters.Controls.Add(this.cbOtherOperatorCallsign);
            this.panelFilters.Controls.Add(this.cbOtherOperator);
            this.panelFilters.Controls.Add(this.dtLabel);
            this.panelFilters.Controls.Add(this.dtQsoTo);
            this.panelFilters.Controls.Add(this.cbQsoDateRange);
            this.panelFilters.Controls.Add(this.dtQsoFrom);
            resources.ApplyResources(this.panelFilters, "Panel1");
            this.panelFilters.Name = "Panel1";
            resources.ApplyResources(this.cbFilterConfirmed, "CBFilterConfirmed");
            this.cbFilterConfirmed.Name = "CBFilterConfirmed";
            this.cbFilterConfirmed.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.cbAllowDeleteQso, "CBAllowDeleteQso");
            this.cbAllowDeleteQso.Name = "CBAllowDeleteQso";
            this.cbAllowDeleteQso.UseVisualStyleBackColor = true;
            this.cbAllowDeleteQso.CheckedChanged += this.CbAllowDeleteQso_CheckedChanged;
            resources.ApplyResources(this.cbAllowModifyQso, "CBAllowModifyQso");
            this.cbAllowModifyQso.Name = "CBAllowModifyQso";
            this.cbAllowModifyQso.UseVisualStyleBackColor = true;
            this.cbAllowModifyQso.CheckedChanged += delegate (object sender, EventArgs e)
            {
                if (this.cbAllowModifyQso.Checked)
                {
                    this.cbAllowDeleteQso.Enabled = true;
                    this.cbAllowDeleteQso.Checked = false;
                    this.qsoGrid.ReadOnlyGrid = false;
                    this.qsoGrid.RefreshConfig();
                }
                else
                {
                    this.cbAllowDeleteQso.Checked = false;
                    this.cbAllowDeleteQso.Enabled = false;
                    this.qsoGrid.ReadOnlyGrid = true;
                    this.qsoGrid.RefreshConfig();
                }
            };
            resources.ApplyResources(this.cbQsoMode, "CBQSOMode");
            this.cbQsoMode.Name = "CBQSOMode";
            this.cbQsoMode.UseVisualStyleBackColor = true;
            this.cbQsoMode.CheckedChanged += this.CbQsoMode_CheckedChanged;
            this.cbMode.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbMode.FormattingEnabled = true;
            resources.ApplyResources(this.cbMode, "CBMode");
            this.cbMode.Name = "CBMode";
            this.cbMode.TabStop = false;
            this.cbOtherOperatorCallsign.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbOtherOperatorCallsign.FormattingEnabled = true;
            resources.ApplyResources(this.cbOtherOperatorCallsign, "CBOtherOperatorCallsign");
            this.cbOtherOperatorCallsign.Name = "CBOtherOperatorCallsign";
            this.cbOtherOperatorCallsign.TabStop = false;
            resources.ApplyResources(this.cbOtherOperator, "CBOtherOperator");
            this.cbOtherOperator.Name = "CBOtherOperator";
            this.cbOtherOperator.UseVisualStyleBackColor = true;
            this.cbOtherOperator.CheckedChanged += delegate (object sender, EventArgs e)
            {
                if (this.cbOtherOperator.Checked)
                {
                    this.cbOtherOperatorCallsign.Visible = true;
                }
                else
                {
                    this.cbOtherOperatorCallsign.Visible = false;
                }
            };
            resources.ApplyResources(this.dtLabel, "DtLabel");
            this.dtLabel.Name = "DtLabel";
            this.dtQsoTo.Format = DateTimePickerFormat.Short;
            resources.ApplyResources(this.dtQsoTo, "DtQSOTo");
            this.dtQsoTo.Name = "DtQSOTo";
            this.statusStrip.Items.AddRange(new ToolStripItem[]
            {
            this.pbQsoUpdate
            });
            resources.ApplyResources(this.statusStrip, "StatusStrip1");
            this.statusStrip.Name = "StatusStrip1";
            this.pbQsoUpdate.Name = "PBQsoUpdate";
            resources.ApplyResources(this.pbQsoUpdate, "PBQsoUpdate");
            this.qsoGrid.AllowUserToDeleteRows = false;
            this.qsoGrid.AutonomousSearch = false;
            this.qsoGrid.CheckboxName = string.Empty;
            this.qsoGrid.ConfigType = ConfigurationType.QSO;
            this.qsoGrid.Cursor = Cursors.Default;
            resources.ApplyResources(this.qsoGrid, "CustomDataGridQsoLink");
            this.qsoGrid.GridName = "QsoDataListGrid.xml";
            this.qsoGrid.MaxItems = 5000;
            this.qsoGrid.MultiSelect = true;
            this.qsoGrid.Name = "CustomDataGridQsoLink";
            this.qsoGrid.ReadOnlyGrid = true;
            this.qsoGrid.ShowCheckbox = false;
            this.qsoGrid.ShowClublog = true;
            this.qsoGrid.ShowDetachButton = true;
            this.qsoGrid.ShowEdit = true;
            this.qsoGrid.ShowHamQth = true;
            this.qsoGrid.ShowHrdLog = true;
            this.qsoGrid.ShowLookup = false;
            this.qsoGrid.ShowQrzCom = true;
            this.qsoGrid.VisualizationMethod = DataGridViewCustom.DataGridVisualizationMethod.UseQueryParameters;
            base.AutoScaleMode = AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            base.Controls.Add(this.qsoGrid);
            base.Controls.Add(this.statusStrip);
            base.Controls.Add(this.panelFilters);
            base.Controls.Add(this.toolStripQuery);
            this.DoubleBuffered = true;
            base.Name = "frmQsoArchive";
            this.FormClosing += new FormClosingEventHandler(this.QSOArchiveForm_FormClosing);
            this.Load += new EventHandler(this.QSOArchiveForm_Load);
            this.Shown += new EventHandler(this.QSOArchiveForm_Shown);
            this.toolStripQuery.ResumeLayout(false);
            this.toolStripQuery.PerformLayout();
            this.panelFilters.ResumeLayout(false);
            this.panelFilters.PerformLayout();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
