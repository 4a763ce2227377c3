/*
 * Lists QSOs from the current database that match the caller's query parameters plus a
 * Submission_Type = LOTW condition, keeps only those whose band or mode status in the passed
 * statistic passes a filter, and lets the user tick rows and mark them as ARRL-submitted. Loading
 * runs on a BackgroundWorker: DoWork queries and filters, and each QSO it reports becomes one grid
 * row on the form's thread, built from the view configuration columns. Submitting runs a second
 * worker that saves each ticked QSO and moves the progress bar once per QSO. When it finishes, the
 * button is re-enabled and the log is read again with the last parameters. Clicking a row fills
 * the side labels with country, mode-group and band confirmation answers, and double-clicking
 * raises ContextMenuClickEvent with the row's QsoId.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using GalvoTra.Storage;

namespace AwardControl
{
    /// <summary>
    /// Form that shows the log to submit and the confirmation panel beside it; the grid is split
    /// from the fixed-size panel holding the labels, progress bar and submit button.
    /// </summary>
    public class SubmissionForm : FormBase
    {
        /// <summary>
        /// Signature for ContextMenuClickEvent: an action word and a QSO id as text; this form
        /// raises it only with "See" on a row double-click.
        /// </summary>
        public delegate void ContextMenuClickHandler(string action, string qsoId);
        /// <summary>
        /// Set after the grid columns are built, so a form instance builds its columns at most once
        /// and later loads only replace rows.
        /// </summary>
        private bool _columnsLoaded;
        /// <summary>
        /// True from the start of a load until loadWorker_RunWorkerCompleted; FillLog returns at
        /// once while it is set, so a reload asked for during a load is dropped.
        /// </summary>
        private bool _readingLog;
        /// <summary>
        /// A new worker is created on each FillLog; this field keeps the latest one for the IsBusy
        /// check.
        /// </summary>
        private BackgroundWorker _loadWorker;
        /// <summary>
        /// A new worker is created on each submit; it is checked for IsBusy so a second click while
        /// saving does nothing.
        /// </summary>
        private BackgroundWorker _submitWorker;
        /// <summary>
        /// The parameters as passed to ReadLog; the LOTW condition is added to a Clone of them, and
        /// these are reused by the reload after a submit.
        /// </summary>
        private QueryParameters _lastParameters = new QueryParameters();
        /// <summary>
        /// Read on the worker thread in loadWorker_DoWork to filter QSOs and on the form's thread
        /// in dataGridView_CellClick for the Yes/No labels.
        /// </summary>
        private Statistic _countryStatistic = new Statistic();
        /// <summary>
        /// Column definitions for the grid; each entry's ColumnId is both the grid column name and
        /// the QSO property name read for its cell.
        /// </summary>
        private ViewConfigurations _configurations = new ViewConfigurations();
        /// <summary>
        /// Holds the query result of the latest load; loadWorker_DoWork replaces it each time.
        /// </summary>
        private Log _results = new Log();

        private IContainer components;
        private SplitContainer splitContainer;
        private DataGridView dataGridView;
        private Button button_Submit;
        private ProgressBar progressBar;
        private GroupBox groupBox;
        private Label dataGridViewTextBox7;
        private Label dataGridViewTextBox8;
        private Label dataGridViewTextBox3;
        private Label textBox4;
        private Label label1;
        private Label dataGridViewTextBox6;
        private Label label2;
        private Label label3;
        private Label textBox17;
        private Label dataGridViewTextBox1;
        private Label label4;
        private Label dataGridViewTextBox2;
        private Label dataGridViewTextBox;
        private Label label5;
        private Label label6;
        private Label label7;

        /// <summary>
        /// Raised by dataGridView_CellDoubleClick; with no subscriber a double-click does nothing.
        /// </summary>
        public event ContextMenuClickHandler ContextMenuClickEvent;

        /// <summary>
        /// InitializeComponent runs first because FillLog touches the grid, and the statistic is
        /// stored before ReadLog because the load worker reads it. The load is asynchronous, so
        /// rows appear after the constructor returns.
        /// </summary>
        public SubmissionForm(QueryParameters parameters, Statistic countryStatistic, string modeFiltered, string bandFiltered)
        {

            InitializeComponent();
            _countryStatistic = countryStatistic;
            ReadLog(parameters);

            foreach (var param in parameters)
            {
                // Each parameter named Band writes its text to the band label; with several, the
                // last one shown wins.
                if (param.ParamName == @"Band")
                {
                    dataGridViewTextBox.Text = param.ToString();
                    dataGridViewTextBox.Visible = true;
                }
            }

            // The mode label stays hidden unless a non-empty mode text was passed.
            if (!string.IsNullOrEmpty(modeFiltered))
            {
                dataGridViewTextBox2.Text = modeFiltered;
                dataGridViewTextBox2.Visible = true;
            }
        }

        /// <summary>
        /// The same form for an award key (continent, state ...): its bands and worked status stand
        /// in for the country statistic.
        /// </summary>
        public SubmissionForm(QueryParameters parameters, AwardStatistic awardStatistic, string modeFiltered, string bandFiltered)
            : this(parameters, new Statistic { TheBands = awardStatistic.TheBands, WorkedStatus = awardStatistic.WorkedStatus }, modeFiltered, bandFiltered)
        {
        }

        /// <summary>
        /// Restores the stored form position; SubmissionFormFormClosing stores it again when the
        /// form closes.
        /// </summary>
        private void HandleFormLoad(object sender, EventArgs e)
        {
            Storage.TheUserConfiguration.FormPositions.UpdateFormStatus(this);
        }

        /// <summary>
        /// Builds the query for the grid and starts the asynchronous load; exceptions are only
        /// logged, so a failure leaves the grid as it was.
        /// </summary>
        private void ReadLog(QueryParameters parameters)
        {
            try
            {
                _lastParameters = parameters;
                var paramsNotSubmitted = _lastParameters.Clone();
                // The extra condition is joined with AND, so only QSOs that also match
                // Submission_Type = LOTW are queried.
                var paramNotSubmitted = new QueryParameter("Submission_Type", "=", "LOTW", "AND");
                paramsNotSubmitted.Add(paramNotSubmitted);
                paramsNotSubmitted.ArrlNotSubmitted();
                // FillLog returns before any rows exist; rows arrive later through
                // loadWorker_ProgressChanged.
                this.FillLog(paramsNotSubmitted);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }


        /// <summary>
        /// Gathers the ticked rows and hands their QSOs to a new submit worker; the progress bar
        /// and button are set up first, on the form's thread.
        /// </summary>
        private void button_Submit_Click(object sender, EventArgs e)
        {
            if (_submitWorker != null && _submitWorker.IsBusy)
            {
                return;
            }
            try
            {
                var updatedQso = new Log();
                foreach (DataGridViewRow row in dataGridView.Rows)
                {
                    // Every row gets a Submitted value of false when it is built, so an unticked
                    // row parses "False" and a ticked one "True".
                    if (bool.Parse(row.Cells["Submitted"].Value.ToString()))
                    {
                        var qso = (QSO)row.Tag;
                        updatedQso.Add(qso);
                    }
                }

                // With nothing ticked no worker starts and the button stays enabled.
                if (updatedQso.Count == 0) return;

                // Maximum equals the number of QSOs so that one increment per QSO fills the bar
                // exactly; for 3 ticked rows the bar goes 0, 1, 2, 3.
                progressBar.Minimum = 0;
                progressBar.Value = 0;
                progressBar.Maximum = updatedQso.Count;

                // Stays disabled until _callback_RefreshButton runs after the worker completes.
                button_Submit.Enabled = false;
             
                // Handlers are attached to the new worker before RunWorkerAsync, so no event of
                // this run can be missed.
                _submitWorker = new BackgroundWorker();
                _submitWorker.WorkerReportsProgress = true;
                _submitWorker.ProgressChanged += submitWorker_ProgressChanged;
                _submitWorker.RunWorkerCompleted += submitWorker_RunWorkerCompleted;
                _submitWorker.DoWork += submitWorker_DoWork;
                _submitWorker.RunWorkerAsync(updatedQso);
            }
            catch(Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Runs off the form's thread, so it touches no controls and reports each step through
        /// ReportProgress instead.
        /// </summary>
        private void submitWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                var log = (Log)e.Argument;
                foreach (var qso in log)
                {
                    // Each QSO has its own try, so one failed save is logged and the rest are
                    // still saved.
                    try
                    {
                        // The QSO is given ARRL status Submitted and flagged Dirty with action
                        // Update before SaveQso writes it.
                        qso.SetSubmissionStatus(SubmissionTypeEnum.ARRL, SubmissionStatusEnum.Submitted);
                        qso.Dirty = true;
                        qso.Action = QsoAction.Update;
                        DatabaseManagement.CurrentDatabase.SaveQso(qso);
                    }
                    catch(Exception ex)
                    {
                        LogWriter.Write(ex);
                    }
                    finally
                    {
                        // Reported in finally, so a failed QSO still moves the bar and the count
                        // matches the Maximum set before the run.
                        _submitWorker.ReportProgress(0);
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Marshals to the form's thread to re-enable the button and reload the log.
        /// </summary>
        private void submitWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Invoke(new EventHandler(_callback_RefreshButton));
        }

        /// <summary>
        /// Each report moves the progress bar by one; the percentage passed is always 0 and is not
        /// used.
        /// </summary>
        private void submitWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            Invoke(new EventHandler(_callback_NextLoop));
        }

        #region Loading

        /// <summary>
        /// Creates the grid columns from the Submission view configuration: a checkbox column
        /// first, one column per configuration entry, then a hidden QsoId column.
        /// </summary>
        private void LoadConfiguration()
        {
            try
            {
                // Returns when the columns exist, so repeated loads keep the columns and any
                // widths the user set.
                if (_columnsLoaded) return;

                var fileManagement = new FileManagement();
                _configurations = fileManagement.LoadViewConfiguration(ConfigurationType.Submission);
                _columnsLoaded = true;

                dataGridView.Rows.Clear();
                dataGridView.Columns.Clear();

                // A FontSize of 0 or less keeps the grid's default font.
                if (_configurations.FontSize > 0)
                    dataGridView.DefaultCellStyle.Font = new Font("Microsoft Sans Serif", _configurations.FontSize);

                // Offset added to each configured Order so the checkbox keeps display index 0;
                // Order 0 gets index 1, Order 1 gets 2.
                var cont = 1;
                var chk = new DataGridViewCheckBoxColumn();
                chk.HeaderText = @"Submit";
                // The name Submitted is the key read by button_Submit_Click and set to false for
                // each new row in loadWorker_ProgressChanged.
                chk.Name = @"Submitted";
                chk.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
                chk.FlatStyle = FlatStyle.Standard;
                chk.ThreeState = false;
                chk.CellTemplate = new DataGridViewCheckBoxCell();
                chk.CellTemplate.Style.BackColor = Color.Red;
                chk.TrueValue = true;
                chk.FalseValue = false;
                chk.Tag = null;
                chk.DisplayIndex = 0;
                // The only editable column; every configured column below is read-only.
                chk.ReadOnly = false;

                dataGridView.Columns.Add(chk);

                foreach (var configuration in _configurations)
                {
                    dataGridView.Columns.Add(configuration.ColumnId, configuration.ColumnName);
                    dataGridView.Columns[configuration.ColumnId].Visible = true;
                    dataGridView.Columns[configuration.ColumnId].HeaderText = configuration.ColumnName;
                    dataGridView.Columns[configuration.ColumnId].DisplayIndex = configuration.Order + cont;
                    dataGridView.Columns[configuration.ColumnId].ReadOnly = true;
                    // A ColumnWidth of 0 or less keeps the grid's default width.
                    if (configuration.ColumnWidth > 0) dataGridView.Columns[configuration.ColumnId].Width = configuration.ColumnWidth;
                    // The configuration entry stays on the column as its Tag; the QsoId column
                    // gets an empty ViewConfiguration below.
                    dataGridView.Columns[configuration.ColumnId].Tag = configuration;
                    // ValueType is set per ConfigType; String and any other type keep the default.
                    if (configuration.ConfigType == ItemType.Date)
                    {
                        dataGridView.Columns[configuration.ColumnId].ValueType = Type.GetType("System.Int32");
                    }
                    if (configuration.ConfigType == ItemType.Time)
                    {
                        dataGridView.Columns[configuration.ColumnId].ValueType = Type.GetType("System.Int32");
                        dataGridView.Columns[configuration.ColumnId].DefaultCellStyle.Format = "dd/MM/yyyy HH:mm:ss";
                    }
                    if (configuration.ConfigType == ItemType.Integer)
                    {
                        dataGridView.Columns[configuration.ColumnId].ValueType = Type.GetType("System.Char[]");
                    }
                    if (configuration.ConfigType == ItemType.Decimal)
                    {
                        dataGridView.Columns[configuration.ColumnId].ValueType = Type.GetType("System.Double");
                    }
                }

                // Hidden column holding each row's QsoId, read by the double-click handler.
                dataGridView.Columns.Add("QsoId", "QsoId");
                dataGridView.Columns["QsoId"].Visible = false;
                // Placed after the configured columns; with 5 entries ordered 0 to 4 they take
                // indexes 1 to 5 and QsoId takes 6.
                dataGridView.Columns["QsoId"].DisplayIndex = _configurations.Count + cont;
                dataGridView.Columns["QsoId"].Tag = new ViewConfiguration();

                dataGridView.AutoResizeRows();

                _columnsLoaded = true;
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Keeps the busy flag and the cursor together: a wait cursor while reading, the default
        /// one otherwise.
        /// </summary>
        private void SetCursor(bool isRead)
        {
            if (isRead)
            {
                _readingLog = true;
                Cursor = Cursors.WaitCursor;
            }
            else
            {
                _readingLog = false;
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Clears the grid and starts a worker that queries and filters the log; rows are added as
        /// the worker reports each QSO.
        /// </summary>
        private void FillLog(QueryParameters searchParameters)
        {
            if (_readingLog) return;

            // A call while the worker is still running only shows the wait cursor and starts
            // nothing.
            if (_loadWorker != null && _loadWorker.IsBusy)
            {
                SetCursor(true);
                return;
            }
            
            try
            {
                _loadWorker = new BackgroundWorker();
                _loadWorker.WorkerReportsProgress = true;
                _loadWorker.RunWorkerCompleted += loadWorker_RunWorkerCompleted;
                _loadWorker.ProgressChanged += loadWorker_ProgressChanged;
                _loadWorker.DoWork += loadWorker_DoWork;
                SetCursor(true);
                // Layout stays suspended while rows are added one by one;
                // loadWorker_RunWorkerCompleted resumes it, and so does the catch below if
                // starting fails.
                dataGridView.SuspendLayout();
                dataGridView.Rows.Clear();

                // With no current database nothing is queried and the grid stays empty.
                if (DatabaseManagement.CurrentDatabase == null)
                {
                    return;
                }

                // Columns must exist before the worker starts, because each reported QSO writes to
                // cells by column name.
                LoadConfiguration();
                
                _loadWorker.RunWorkerAsync(searchParameters);
            }
            catch
            {
                dataGridView.ResumeLayout();
            }
        }

        /// <summary>
        /// Adds one grid row for the QSO carried in UserState. Invoke runs the body on the form's
        /// thread, and the row's Tag keeps the QSO for the click and submit handlers.
        /// </summary>
        private void loadWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            Invoke(new EventHandler((o, args) =>
            {
                try
                {
                    var normalQso = (QSO)e.UserState;
                    var row = dataGridView.Rows.Add();
                    dataGridView.Rows[row].Tag = normalQso;

                    foreach (var configuration in _configurations)
                    {
                        // A ColumnId that names no public property of QSO leaves its cell
                        // empty, and a null value is shown as empty text.
                        var prop = typeof (QSO).GetProperty(configuration.ColumnId);
                        if (prop == null) continue;
                        var text = Convert.ToString(prop.GetValue(normalQso, null));
                        object value;
                        // The property text is converted by the column's ConfigType; a failed
                        // parse stores null, so the cell shows empty, as with "12a" in an Integer
                        // column.
                        switch (configuration.ConfigType)
                        {
                            case ItemType.String:
                                // String columns may be shown as a display text chosen by
                                // GetStatusText instead of the stored value.
                                value = GetStatusText(configuration.ColumnId, text);
                                break;
                            case ItemType.Date:
                            {
                                DateTime date;
                                value = DateTime.TryParse(Functions.ConvertDate(text), out date) ? (object)date : null;
                                break;
                            }
                            case ItemType.Time:
                            {
                                DateTime time;
                                value = DateTime.TryParse(Functions.ConvertTime(text), out time) ? (object)time : null;
                                break;
                            }
                            case ItemType.Integer:
                            {
                                int number;
                                value = int.TryParse(text, out number) ? (object)number : null;
                                break;
                            }
                            case ItemType.Decimal:
                            {
                                decimal amount;
                                // A text from StringLookup is replaced by the current culture's
                                // decimal separator, so TryParse, which uses the current culture,
                                // can read the amount.
                                value = decimal.TryParse(text.Replace(StringLookup.Get(2136731016), CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out amount) ? (object)amount : null;
                                break;
                            }
                            default:
                                value = text;
                                break;
                        }
                        dataGridView.Rows[row].Cells[configuration.ColumnId].Value = value;
                    }

                    // Submitted starts false, so a newly loaded row is never submitted until the
                    // user ticks it.
                    dataGridView.Rows[row].Cells["QsoId"].Value = normalQso.QsoId;
                    dataGridView.Rows[row].Cells["Submitted"].Value = false;
                }
                catch (Exception ex)
                {
                    LogWriter.Write(ex);
                }
            }));
        }

        /// <summary>
        /// Chooses a text mapping by column id: three ids use GetSentText, three use
        /// GetReceivedText with one of two verified texts, and two use GetViaText. Any other column
        /// returns the status unchanged.
        /// </summary>
        private static string GetStatusText(string columnId, string status)
        {
            if (columnId == StringLookup.Get(2136731622) || columnId == StringLookup.Get(2136730626) || columnId == StringLookup.Get(2136730662))
            {
                return GetSentText(status);
            }
            if (columnId == StringLookup.Get(2136731636))
            {
                return GetReceivedText(status, StringLookup.Get(2136730872));
            }
            if (columnId == StringLookup.Get(2136730644) || columnId == StringLookup.Get(2136730696))
            {
                return GetReceivedText(status, StringLookup.Get(2136730893));
            }
            if (columnId == StringLookup.Get(2136730714) || columnId == StringLookup.Get(2136730733))
            {
                return GetViaText(status);
            }
            return status;
        }

        /// <summary>
        /// Maps a status code to its display text; the first match wins, and an unknown status is
        /// returned unchanged.
        /// </summary>
        private static string GetSentText(string status)
        {
            if (status == "AND") return StringLookup.Get(2136730780);
            if (status == StringLookup.Get(2136730748)) return StringLookup.Get(2136730794);
            if (status == StringLookup.Get(2136730740)) return StringLookup.Get(2136730809);
            if (status == StringLookup.Get(2136730764)) return StringLookup.Get(2136730829);
            if (status == StringLookup.Get(2136730756)) return StringLookup.Get(2136730844);
            return status;
        }

        /// <summary>
        /// Same mapping as GetSentText except one code, which returns the verifiedText chosen by
        /// the caller for the column.
        /// </summary>
        private static string GetReceivedText(string status, string verifiedText)
        {
            if (status == "AND") return StringLookup.Get(2136730780);
            if (status == StringLookup.Get(2136730748)) return StringLookup.Get(2136730794);
            if (status == StringLookup.Get(2136730740)) return StringLookup.Get(2136730809);
            if (status == StringLookup.Get(2136729416)) return verifiedText;
            if (status == StringLookup.Get(2136730756)) return StringLookup.Get(2136730844);
            return status;
        }

        /// <summary>
        /// Maps one of four codes to a display text; any other status is returned unchanged.
        /// </summary>
        private static string GetViaText(string status)
        {
            if (status == StringLookup.Get(2136730897)) return StringLookup.Get(2136730929);
            if (status == StringLookup.Get(2136730921)) return StringLookup.Get(2136730944);
            if (status == StringLookup.Get(2136730913)) return StringLookup.Get(2136730963);
            if (status == StringLookup.Get(2136730937)) return StringLookup.Get(2136730982);
            return status;
        }

        /// <summary>
        /// The finally resumes the grid layout and clears the busy flag even if the Invoke throws,
        /// so a later FillLog can run.
        /// </summary>
        private void loadWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                Invoke(new EventHandler(_callback_LoadOk));
            }
            finally
            {
                dataGridView.ResumeLayout();
                SetCursor(false);
            }
        }

        /// <summary>
        /// Runs the query off the form's thread and reports each QSO that passes the statistic
        /// filter; exceptions are only logged, and the completed handler still runs.
        /// </summary>
        private void loadWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                var parameters = (QueryParameters)e.Argument;
                // Results come newest first: DateTime in descending order.
                var sortParameter = new SortParameters();
                var sort = new SortParameter {OrderBy = "DateTime", OrderType = "DESC"};
                sortParameter.Add(sort);

                _results = new Log();

                // Each parameter with an empty Query is renamed in place, in order: two such
                // parameters become Something0 and Something1.
                var cont = 0;
                foreach (var parameter in parameters)
                {
                    if (string.IsNullOrEmpty(parameter.Query))
                    {
                        parameter.ParamName = "Something" + cont++;
                    }
                }

                _results = DatabaseManagement.CurrentDatabase.GetLog(parameters, sortParameter);
                foreach (var qso in _results)
                {
                    // A QSO is reported when its band's status in the statistic is not Unworked,
                    // or its mode's status on that band is greater than Requested.
                    var band = _countryStatistic.GetBand(qso.Band);
                    var mode = band.GetMode(qso.Mode);
                    if (band.WorkedStatus.QslAndLotwRcvdStatus != ReceivedStatusEnum.Unworked || mode.WorkedStatus.QslAndLotwRcvdStatus > ReceivedStatusEnum.Requested)
                    {
                        // The QSO travels as UserState; loadWorker_ProgressChanged turns each
                        // report into one row.
                        _loadWorker.ReportProgress(0, qso);
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Fills the side labels for the clicked row's QSO: country, band and mode text, then Yes
        /// or No answers from the stored statistic, green when confirmed and grey otherwise.
        /// </summary>
        private void dataGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // Only rows whose Tag is a QSO are read; other rows leave the labels unchanged.
                if (dataGridView.Rows[e.RowIndex].Tag != null && dataGridView.Rows[e.RowIndex].Tag.GetType() == typeof (QSO))
                {
                    var qso = (QSO)dataGridView.Rows[e.RowIndex].Tag;
                    dataGridViewTextBox3.Text = qso.Country;
                    dataGridViewTextBox7.Text = qso.Band;
                    dataGridViewTextBox8.Text = qso.Mode;

                    // Country-wide status for any band or mode: a status before Requested in the
                    // enum order (Verified, Submitted, Confirmed) counts as confirmed, here and in
                    // the mode and band answers below.
                    if (_countryStatistic.WorkedStatus.QslAndLotwRcvdStatus < ReceivedStatusEnum.Requested)
                    {
                        dataGridViewTextBox6.Text = "Yes";
                        dataGridViewTextBox6.BackColor = Color.LightGreen;
                        dataGridViewTextBox6.ForeColor = Color.Black;
                    }
                    else
                    {
                        dataGridViewTextBox6.Text = "No";
                        dataGridViewTextBox6.BackColor = Color.White;
                        dataGridViewTextBox6.ForeColor = Color.DarkGray;
                    }

                    // IsCW, IsDigital and IsPhone are tested in that order and the first true one
                    // picks the branch; a mode that is none of them gets Not Workable on both
                    // mode-group labels.
                    var mode = new Mode(qso.Mode);

                    // The band here comes from the statistic's band list, so the band-level
                    // answers use the same statistic as the country-level ones.
                    var band = _countryStatistic.TheBands.GetBand(qso.Band);
                    // textBox4 answers for the mode group across the country, textBox17 for the
                    // mode group on this band.
                    if (mode.IsCW)
                    {
                        if (_countryStatistic.WorkedStatus.Cw.QslAndLotwRcvdStatus < ReceivedStatusEnum.Requested)
                        {
                            textBox4.Text = "Yes";
                            textBox4.BackColor = Color.LightGreen;
                            textBox4.ForeColor = Color.Black;
                        }
                        else
                        {
                            textBox4.Text = "No";
                            textBox4.BackColor = Color.White;
                            textBox4.ForeColor = Color.DarkGray;
                        }

                        if (band.WorkedStatus.Cw.QslAndLotwRcvdStatus < ReceivedStatusEnum.Requested)
                        {
                            textBox17.Text = "Yes";
                            textBox17.BackColor = Color.LightGreen;
                            textBox17.ForeColor = Color.Black;
                        }
                        else
                        {
                            textBox17.Text = "No";
                            textBox17.BackColor = Color.White;
                            textBox17.ForeColor = Color.DarkGray;
                        }
                    }
                    else if (mode.IsDigital)
                    {
                        if (_countryStatistic.WorkedStatus.Digital.QslAndLotwRcvdStatus < ReceivedStatusEnum.Requested)
                        {
                            textBox4.Text = "Yes";
                            textBox4.BackColor = Color.LightGreen;
                            textBox4.ForeColor = Color.Black;
                        }
                        else
                        {
                            textBox4.Text = "No";
                            textBox4.BackColor = Color.White;
                            textBox4.ForeColor = Color.DarkGray;
                        }

                        if (band.WorkedStatus.Digital.QslAndLotwRcvdStatus < ReceivedStatusEnum.Requested)
                        {
                            textBox17.Text = "Yes";
                            textBox17.BackColor = Color.LightGreen;
                            textBox17.ForeColor = Color.Black;
                        }
                        else
                        {
                            textBox17.Text = "No";
                            textBox17.BackColor = Color.White;
                            textBox17.ForeColor = Color.DarkGray;
                        }
                    }
                    else if (mode.IsPhone)
                    {
                        if (_countryStatistic.WorkedStatus.Phone.QslAndLotwRcvdStatus < ReceivedStatusEnum.Requested)
                        {
                            textBox4.Text = "Yes";
                            textBox4.BackColor = Color.LightGreen;
                            textBox4.ForeColor = Color.Black;
                        }
                        else
                        {
                            textBox4.Text = "No";
                            textBox4.BackColor = Color.White;
                            textBox4.ForeColor = Color.DarkGray;
                        }

                        if (band.WorkedStatus.Phone.QslAndLotwRcvdStatus < ReceivedStatusEnum.Requested)
                        {
                            textBox17.Text = "Yes";
                            textBox17.BackColor = Color.LightGreen;
                            textBox17.ForeColor = Color.Black;
                        }
                        else
                        {
                            textBox17.Text = "No";
                            textBox17.BackColor = Color.White;
                            textBox17.ForeColor = Color.DarkGray;
                        }
                    }
                    else
                    {
                        textBox4.Text = "Not Workable";
                        textBox4.BackColor = Color.White;
                        textBox4.ForeColor = Color.DarkGray;
                        textBox17.Text = "Not Workable";
                        textBox17.BackColor = Color.White;
                        textBox17.ForeColor = Color.DarkGray;
                    }

                    // Band-wide answer for any mode, set whichever mode branch ran.
                    if (band.WorkedStatus.QslAndLotwRcvdStatus < ReceivedStatusEnum.Requested)
                    {
                        dataGridViewTextBox1.Text = "Yes";
                        dataGridViewTextBox1.BackColor = Color.LightGreen;
                        dataGridViewTextBox1.ForeColor = Color.Black;
                    }
                    else
                    {
                        dataGridViewTextBox1.Text = "No";
                        dataGridViewTextBox1.BackColor = Color.White;
                        dataGridViewTextBox1.ForeColor = Color.DarkGray;
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Calls FormBase's Fix on the form once it is shown.
        /// </summary>
        private void HandleFormShown(object sender, EventArgs e)
        {
            Fix(this);
        }

        /// <summary>
        /// Stores the form position for HandleFormLoad to restore next time.
        /// </summary>
        private void SubmissionFormFormClosing(object sender, FormClosingEventArgs e)
        {
            Storage.TheUserConfiguration.FormPositions.AddLocation(this);
        }

        #endregion

        /// <summary>
        /// Raises ContextMenuClickEvent with the action "See" and the text of the row's hidden
        /// QsoId cell; exceptions are only logged.
        /// </summary>
        private void dataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (ContextMenuClickEvent != null)
                {
                    ContextMenuClickEvent(@"See", dataGridView.Rows[e.RowIndex].Cells["QsoId"].Value.ToString());
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Disposes the designer component container before the base form.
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
        /// Builds the controls, applies resources by StringLookup names and wires every handler of
        /// this form: grid click and double-click, the submit button, and form Load, Shown and
        /// FormClosing. Panel2 is fixed, so resizing the form resizes only the grid side.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(SubmissionForm));
            splitContainer = new SplitContainer();
            dataGridView = new DataGridView();
            groupBox = new GroupBox();
            label5 = new Label();
            label6 = new Label();
            label7 = new Label();
            dataGridViewTextBox2 = new Label();
            dataGridViewTextBox = new Label();
            dataGridViewTextBox1 = new Label();
            label4 = new Label();
            dataGridViewTextBox7 = new Label();
            dataGridViewTextBox8 = new Label();
            dataGridViewTextBox3 = new Label();
            textBox4 = new Label();
            label1 = new Label();
            dataGridViewTextBox6 = new Label();
            label2 = new Label();
            label3 = new Label();
            textBox17 = new Label();
            progressBar = new ProgressBar();
            button_Submit = new Button();
            ((ISupportInitialize)splitContainer).BeginInit();
            splitContainer.Panel1.SuspendLayout();
            splitContainer.Panel2.SuspendLayout();
            splitContainer.SuspendLayout();
            ((ISupportInitialize)dataGridView).BeginInit();
            groupBox.SuspendLayout();
            SuspendLayout();

            resources.ApplyResources(splitContainer, StringLookup.Get(2136732284));
            splitContainer.FixedPanel = FixedPanel.Panel2;
            splitContainer.Name = StringLookup.Get(2136732284);
            splitContainer.Panel1.Controls.Add(dataGridView);
            splitContainer.Panel2.Controls.Add(groupBox);
            splitContainer.Panel2.Controls.Add(progressBar);
            splitContainer.Panel2.Controls.Add(button_Submit);

            dataGridView.AllowUserToAddRows = false;
            dataGridView.AllowUserToDeleteRows = false;
            dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            resources.ApplyResources(dataGridView, StringLookup.Get(2136732290));
            dataGridView.Name = StringLookup.Get(2136732290);
            dataGridView.CellClick += dataGridView_CellClick;
            dataGridView.CellDoubleClick += dataGridView_CellDoubleClick;

            groupBox.Controls.Add(label5);
            groupBox.Controls.Add(label6);
            groupBox.Controls.Add(label7);
            groupBox.Controls.Add(dataGridViewTextBox2);
            groupBox.Controls.Add(dataGridViewTextBox);
            groupBox.Controls.Add(dataGridViewTextBox1);
            groupBox.Controls.Add(label4);
            groupBox.Controls.Add(dataGridViewTextBox7);
            groupBox.Controls.Add(dataGridViewTextBox8);
            groupBox.Controls.Add(dataGridViewTextBox3);
            groupBox.Controls.Add(textBox4);
            groupBox.Controls.Add(label1);
            groupBox.Controls.Add(dataGridViewTextBox6);
            groupBox.Controls.Add(label2);
            groupBox.Controls.Add(label3);
            groupBox.Controls.Add(textBox17);
            resources.ApplyResources(groupBox, StringLookup.Get(2136727641));
            groupBox.Name = StringLookup.Get(2136727641);
            groupBox.TabStop = false;

            resources.ApplyResources(label5, StringLookup.Get(2136730309));
            label5.Name = StringLookup.Get(2136730309);

            resources.ApplyResources(label6, StringLookup.Get(2136730364));
            label6.Name = StringLookup.Get(2136730364);

            resources.ApplyResources(label7, StringLookup.Get(2136729085));
            label7.Name = StringLookup.Get(2136729085);

            resources.ApplyResources(dataGridViewTextBox2, StringLookup.Get(2136732321));
            dataGridViewTextBox2.BackColor = Color.Aquamarine;
            dataGridViewTextBox2.BorderStyle = BorderStyle.FixedSingle;
            dataGridViewTextBox2.Name = StringLookup.Get(2136732321);

            resources.ApplyResources(dataGridViewTextBox, StringLookup.Get(2136732343));
            dataGridViewTextBox.BackColor = Color.Aquamarine;
            dataGridViewTextBox.BorderStyle = BorderStyle.FixedSingle;
            dataGridViewTextBox.Name = StringLookup.Get(2136732343);

            dataGridViewTextBox1.BackColor = Color.White;
            dataGridViewTextBox1.BorderStyle = BorderStyle.FixedSingle;
            dataGridViewTextBox1.ForeColor = Color.DarkGray;
            resources.ApplyResources(dataGridViewTextBox1, StringLookup.Get(2136732381));
            dataGridViewTextBox1.Name = StringLookup.Get(2136732381);

            resources.ApplyResources(label4, StringLookup.Get(2136730198));
            label4.Name = StringLookup.Get(2136730198);

            resources.ApplyResources(dataGridViewTextBox7, StringLookup.Get(2136732385));
            dataGridViewTextBox7.BorderStyle = BorderStyle.FixedSingle;
            dataGridViewTextBox7.Name = StringLookup.Get(2136732385);

            resources.ApplyResources(dataGridViewTextBox8, StringLookup.Get(2136732415));
            dataGridViewTextBox8.BorderStyle = BorderStyle.FixedSingle;
            dataGridViewTextBox8.Name = StringLookup.Get(2136732415);

            resources.ApplyResources(dataGridViewTextBox3, StringLookup.Get(2136732429));
            dataGridViewTextBox3.BorderStyle = BorderStyle.FixedSingle;
            dataGridViewTextBox3.Name = StringLookup.Get(2136732429);

            textBox4.BackColor = Color.White;
            textBox4.BorderStyle = BorderStyle.FixedSingle;
            textBox4.ForeColor = Color.DarkGray;
            resources.ApplyResources(textBox4, StringLookup.Get(2136732444));
            textBox4.Name = StringLookup.Get(2136732444);

            resources.ApplyResources(label1, StringLookup.Get(2136730213));
            label1.Name = StringLookup.Get(2136730213);

            dataGridViewTextBox6.BackColor = Color.White;
            dataGridViewTextBox6.BorderStyle = BorderStyle.FixedSingle;
            dataGridViewTextBox6.ForeColor = Color.DarkGray;
            resources.ApplyResources(dataGridViewTextBox6, StringLookup.Get(2136732448));
            dataGridViewTextBox6.Name = StringLookup.Get(2136732448);

            resources.ApplyResources(label2, StringLookup.Get(2136729031));
            label2.Name = StringLookup.Get(2136729031);

            resources.ApplyResources(label3, StringLookup.Get(2136727781));
            label3.Name = StringLookup.Get(2136727781);

            textBox17.BackColor = Color.White;
            textBox17.BorderStyle = BorderStyle.FixedSingle;
            textBox17.ForeColor = Color.DarkGray;
            resources.ApplyResources(textBox17, StringLookup.Get(2136732489));
            textBox17.Name = StringLookup.Get(2136732489);

            resources.ApplyResources(progressBar, StringLookup.Get(2136732497));
            progressBar.Name = StringLookup.Get(2136732497);

            button_Submit.BackColor = Color.Gold;
            resources.ApplyResources(button_Submit, StringLookup.Get(2136732514));
            button_Submit.Name = StringLookup.Get(2136732514);
            button_Submit.UseVisualStyleBackColor = false;
            button_Submit.Click += button_Submit_Click;

            AutoScaleMode = AutoScaleMode.Inherit;
            resources.ApplyResources(this, StringLookup.Get(2136727809));
            Controls.Add(splitContainer);
            DoubleBuffered = true;
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            Name = StringLookup.Get(2136734136);
            FormClosing += SubmissionFormFormClosing;
            Load += HandleFormLoad;
            Shown += HandleFormShown;
            splitContainer.Panel1.ResumeLayout(false);
            splitContainer.Panel2.ResumeLayout(false);
            ((ISupportInitialize)splitContainer).EndInit();
            splitContainer.ResumeLayout(false);
            ((ISupportInitialize)dataGridView).EndInit();
            groupBox.ResumeLayout(false);
            groupBox.PerformLayout();
            ResumeLayout(false);
        }

        #region Callbacks
        /// <summary>
        /// Callbacks run on the form's thread through Invoke from the worker handlers.
        /// </summary>
        private void _callback_LoadOk(object sender, EventArgs e)
        {
            dataGridView.ClearSelection();
        }

        private void _callback_NextLoop(object sender, EventArgs e)
        {
            // One step per QSO handled; with Maximum set to the QSO count, the last step reaches
            // Maximum.
            progressBar.Value++;
        }

        private void _callback_RefreshButton(object sender, EventArgs e)
        {
            // Re-enabled only after the save loop ends, then the log is read again with the same
            // parameters so the grid reflects the saved statuses.
            button_Submit.Enabled = true;
            ReadLog(_lastParameters);
        }

        #endregion
    }
}
