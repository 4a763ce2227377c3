/*
 * Shows QSO records in a grid with a toolstrip under it, loading them either from a Log handed in
 * by the host or from a database query that merges the user's search filter with parameters handed
 * in by the host. UpdateStatus starts a BackgroundWorker. Its DoWork gathers the QSOs and reports
 * them one by one, ProgressChanged turns each into a row, and RunWorkerCompleted passes the result
 * to the detached ExternalLookup form and ends the wait state. Columns come from
 * ViewConfigurations loaded for ConfigType, plus a hidden urlLogId column holding each QSO id,
 * which edits, deletes and menu events use. CellValueChanged is unhooked during loads and
 * code-driven writes, so only user edits reach EditQso.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using GalvoTra.BE;
using GalvoTra.Common;
using System.Globalization;
using GalvoTra.BL;
using GalvoTra.Storage;
using System.Resources;


namespace DataGridViewCustom
{
    /// <summary>
    /// Hosts the grid in Panel1 and the toolstrip in Panel2 of a split container whose Panel2 is
    /// fixed; FixSplitContainer relies on that fixed panel when it rescales the toolstrip band.
    /// </summary>
    public class Log4OMDataGrid : UserControl

    {
        /// <summary>
        /// The action is the clicked item's Name ("edit" or one of the Constants commands) and
        /// qsoId is the QSO id as text. It is raised by a double click, by a context menu click,
        /// and again when the detached form raises its own.
        /// </summary>
        public delegate void ContextMenuClickHandler(string action, string qsoId);
        public event ContextMenuClickHandler ContextMenuClickEvent;
        /// <summary>
        /// Raised from CursorToWait(false), so it fires at the end of every load, whether it
        /// finished, failed to start or found no database, and also when the detached form reports
        /// its own refresh.
        /// </summary>
        public delegate void RefreshCompletedHandler();
        public event RefreshCompletedHandler RefreshCompletedEvent;

        #region fields

        /// <summary>
        /// True when the next RefreshColumns_ must rebuild all columns from
        /// mActualViewConfigurations. ConfigType, RefreshConfig and RefreshColumns set it, and the
        /// rebuild clears it before it starts adding columns.
        /// </summary>
        private bool mMustRefreshColumns = true;
        private DataGridVisualizationMethod mVisualizationMethod;
        private bool mShowHrdLog;
        private bool mShowClublog;
        private bool mShowHamQth;
        private bool mShowQrzCom;
        private bool mShowLookup;
        private bool mShowDetachButton;
        private bool mShowCheckbox;
        /// <summary>
        /// A new worker is created by each UpdateStatus call; while the previous one is still busy
        /// no new load is started.
        /// </summary>
        private BackgroundWorker bwDoRun;
        /// <summary>
        /// Set by CursorToWait(true) and cleared by CursorToWait(false). While it is set,
        /// UpdateStatus and the cell edit handler return at once.
        /// </summary>
        private bool mIsBusy;
        private ViewConfigurations mActualViewConfigurations = new ViewConfigurations();
        /// <summary>
        /// The user's own search filter from DefineSearchParameters; each query merges it first and
        /// mExternalParameters after it.
        /// </summary>
        private QueryParameters mParameters = new QueryParameters();
        private bool mReadOnly = true;
        private ConfigurationType mConfigType = ConfigurationType.QSO;
        /// <summary>
        /// Kept in step with the toolstrip text box. DoWork reads the box: a positive number limits
        /// the query, while zero or non-numeric text runs the unlimited GetLog overload.
        /// </summary>
        private int mMaxItems = 5000;
        /// <summary>
        /// Query parameters supplied by the host, used in UseQueryParameters mode and passed on to
        /// the detached form.
        /// </summary>
        private QueryParameters mExternalParameters = new QueryParameters();
        /// <summary>
        /// Log supplied by the host, shown as-is in UseLog mode.
        /// </summary>
        private Log mExternalLog = new Log();
        private bool mShowEdit = true;
        private bool mAutonomousSearch = true;
        private string mGridName = string.Empty;
        private string mCheckboxName = string.Empty;
        /// <summary>
        /// Given as Name to this control's detached ExternalLookup form, so that form can be found
        /// again among Application.OpenForms.
        /// </summary>
        private Guid mExternalFormId = Guid.NewGuid();
        /// <summary>
        /// The QSOs of the latest load, replaced at the start of each DoWork. In UseLog mode it is
        /// the very mExternalLog object.
        /// </summary>
        private Log mTempLog = new Log();
        /// <summary>
        /// Product of every factor passed to ScaleControl, starting at 1 by 1; FixSplitContainer
        /// scales splitter positions by it.
        /// </summary>
        private SizeF mScaleFactor = new SizeF(1f, 1f);

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.SplitContainer splitContainerMain;
        public System.Windows.Forms.DataGridView dataGridViewMain;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStrip toolStripMain;
        private System.Windows.Forms.ToolStripButton toolStripBtnConfig;
        private System.Windows.Forms.ToolStripButton toolStripBtnRefresh;
        private System.Windows.Forms.ToolStripButton toolStripBtnSearch;
        private System.Windows.Forms.ToolStripLabel toolStripLabelItemsCaption;
        private System.Windows.Forms.ToolStripLabel toolStripLabelItems;
        private System.Windows.Forms.ToolStripLabel toolStripLabelLoading;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripTextBox toolStripTextEdit;
        private System.Windows.Forms.ToolStripLabel toolStripLabelMaxItems;
        private System.Windows.Forms.ToolStripButton toolStripBtnDetach;
        private System.Windows.Forms.ToolStripButton toolStripMultiSelect;

        #endregion

        /// <summary>
        /// Fix walks the child controls and rescales split containers by the factor gathered so
        /// far. With a factor of 1 the Panel1 branch multiplies by 1 and the Panel2 branch
        /// subtracts 0, so nothing moves.
        /// </summary>
        public Log4OMDataGrid()
        {
            InitializeComponent();
            Fix(this);
        }

        #region properties


        /// <summary>
        /// The select-all button is only visible while multi-selection is on.
        /// </summary>
        public bool MultiSelect
        {
            get
            {
                return dataGridViewMain.MultiSelect;
            }
            set
            {
                dataGridViewMain.MultiSelect = value;
                if (value)
                    toolStripMultiSelect.Visible = true;
                else
                    toolStripMultiSelect.Visible = false;

            }
        }

        /// <summary>
        /// Used as the grid's name in column refresh log messages and passed to the detached form.
        /// </summary>
        public String GridName
        {
            get
            {
                return mGridName;
            }
            set
            {
                mGridName = value;
            }
        }

        /// <summary>
        /// Returns the field itself, so a caller holds the object of the latest load, which the
        /// next DoWork replaces with a new one.
        /// </summary>
        public Log TempLog
        {
            get
            {
                return mTempLog;
            }
        }


        /// <summary>
        /// The same object the config dialog receives and the column rebuild reads.
        /// </summary>
        public ViewConfigurations ActualViewConfigurations
        {
            get { return mActualViewConfigurations; }
        }

        /// <summary>
        /// When false, the refresh button is hidden, and neither that button nor a confirmed search
        /// dialog reloads the grid; loading is left to the host.
        /// </summary>
        public bool AutonomousSearch
        {
            get { return mAutonomousSearch; }
            set { mAutonomousSearch = value; 
                toolStripBtnRefresh.Visible = mAutonomousSearch; }
        }

        /// <summary>
        /// Header text of the optional "Check" column, read only when the columns are rebuilt.
        /// </summary>
        public String CheckboxName
        {
            get
            {
                return mCheckboxName;
            }
            set
            {
                mCheckboxName = value;
            }
        }

        /// <summary>
        /// Start value comes from the designer (false). The Delete key handler also checks it.
        /// </summary>
        public bool AllowUserToDeleteRows
        {
            get { return dataGridViewMain.AllowUserToDeleteRows; }
            set { dataGridViewMain.AllowUserToDeleteRows = value; }
        }

        /// <summary>
        /// Read only when the columns are built, so a change shows after the next column rebuild.
        /// </summary>
        public bool ReadOnlyGrid
        {
            get
            {
                return mReadOnly;
            }
            set
            {
                mReadOnly = value;
            }
        }

        /// <summary>
        /// In UseLog mode the rows come from the external log and not from a query, so the search
        /// button and the max-items box and label are hidden.
        /// </summary>
        public DataGridVisualizationMethod VisualizationMethod
        {
            get
            {
                return mVisualizationMethod;
            }
            set
            {
                mVisualizationMethod = value;
                if (mVisualizationMethod == DataGridVisualizationMethod.UseLog)
                {
                    toolStripBtnSearch.Visible = false;
                    toolStripTextEdit.Visible = false;
                    toolStripLabelMaxItems.Visible = false;
                }
                else
                {
                    toolStripBtnSearch.Visible =  true ;
                    toolStripTextEdit.Visible =  true ;
                    toolStripLabelMaxItems.Visible =  true ;
                }

            }
        }

        #endregion


        #region external properties



        /// <summary>
        /// Setting the external log does not reload; only ExternalParameters, Update(log) and
        /// Update(qps) start UpdateStatus.
        /// </summary>
        public GalvoTra.BE.Log ExternalLog {  set { mExternalLog = value; } }
        public GalvoTra.BE.QueryParameters ExternalParameters { set { mExternalParameters = value; UpdateStatus(); } }
        public GalvoTra.BE.QueryParameters Parameters { 
            get { return mParameters; }  
        }

        /// <summary>
        /// Writing the text box raises TextChanged, which also stores the number in mMaxItems and
        /// in the user configuration; if that throws, the old value is written back.
        /// </summary>
        public int MaxItems
        {
            get { return mMaxItems; }
            set
            {
                try
                {
                    toolStripTextEdit.Text = value.ToString();
                    mMaxItems = value;
                }
                catch
                {

                    toolStripTextEdit.Text = mMaxItems.ToString();
                }
            }
        }
        /// <summary>
        /// Loads the view configuration for the new type and marks the columns for a rebuild on the
        /// next load. If loading throws, the error is dropped: the type has already changed but the
        /// old configurations and flag stay.
        /// </summary>
        public ConfigurationType ConfigType
        {
            get
            {
                return mConfigType;
            }
            set
            {
                try
                {
                    mConfigType = value;
                    FileManagement fm = new FileManagement();
                    mActualViewConfigurations = fm.LoadViewConfiguration(mConfigType);
                    mMustRefreshColumns = true;
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// The Show flags below are read when the right-click menu is built, except
        /// ShowDetachButton (read on Load) and ShowCheckbox (read on column rebuild).
        /// </summary>
        public bool ShowEdit
        {
            get
            {
                return mShowEdit;
            }
            set
            {
                mShowEdit = value;
            }
        }
        public bool ShowClublog
        {
            get
            {
                return mShowClublog;
            }
            set
            {
                mShowClublog = value;
            }
        }
        public bool ShowLookup
        {
            get
            {
                return mShowLookup;
            }
            set
            {
                mShowLookup = value;
            }
        }
        public bool ShowHrdLog
        {
            get
            {
                return mShowHrdLog;
            }
            set
            {
                mShowHrdLog = value;
            }
        }
        public bool ShowHamQth
        {
            get
            {
                return mShowHamQth;
            }
            set
            {
                mShowHamQth = value;
            }
        }
        public bool ShowQrzCom
        {
            get
            {
                return mShowQrzCom;
            }
            set
            {
                mShowQrzCom = value;
            }
        }
        /// <summary>
        /// Applied to the detach button only in the Load handler, so a later change needs another
        /// Load.
        /// </summary>
        public bool ShowDetachButton
        {
            get
            {
                return mShowDetachButton;
            }
            set
            {
                mShowDetachButton = value;
            }
        }
        /// <summary>
        /// Read by RefreshColumns_, ProgressChanged and AddRow. After a change, the columns must be
        /// rebuilt before the rows refer to the "Check" cell.
        /// </summary>
        public bool ShowCheckbox
        {
            get
            {
                return mShowCheckbox;
            }
            set
            {
                mShowCheckbox = value;
            }
        }
        #endregion



        #region methods




        /// <summary>
        /// Give the current selected rows as Log.
        /// </summary>
        /// <returns>Log</returns>
        public Log GetCurrentLog()
        {
            // Takes the selected rows if there are any, otherwise every row. Each QSO is cloned,
            // so changes to the returned Log leave the row tags alone, and rows whose Tag is
            // another type are skipped. Any exception is logged and an empty Log returned.
            try
            {     
                Log log = new Log();
                if (dataGridViewMain.SelectedRows.Count > 0)
                {
                    foreach (DataGridViewRow row in dataGridViewMain.SelectedRows)
                    {
                        if (row.Tag.GetType() == typeof(GalvoTra.BE.QSO))
                        {
                            GalvoTra.BE.QSO qso = (GalvoTra.BE.QSO)((GalvoTra.BE.QSO)row.Tag).Clone();
                            log.Add(qso);
                        }
                    }
                    return log;
                }
                else
                {
                    foreach (DataGridViewRow row in dataGridViewMain.Rows)
                    {
                        if (row.Tag.GetType() == typeof(GalvoTra.BE.QSO))
                        {
                            GalvoTra.BE.QSO qso = (GalvoTra.BE.QSO)((GalvoTra.BE.QSO)row.Tag).Clone();
                            log.Add(qso);
                        }
                    }
                    return log ;
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                return new Log ();
            }
        }

        /// <summary>
        /// Refreshes log
        /// </summary>
        public void RefreshLog()
        {
            // Same as UpdateStatus, so it is ignored while a load is running.
            UpdateStatus();
        }


        /// <summary>
        /// Give the external Log
        /// </summary>
        /// <returns>Log</returns>
        public GalvoTra.BE.Log GetExternalLog()
        {
            return mExternalLog;
        }

        /// <summary>
        /// DataGridView keeps DoubleBuffered non-public, so it is set by reflection to limit
        /// redrawing while rows are added one by one.
        /// </summary>
        private void Log4OMDataGrid_Load(object sender, EventArgs e)
        {
            //when control is loaded
            dataGridViewMain.GetType().GetProperty("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(dataGridViewMain, true, null);

            // Applies the same toolstrip visibility as the VisualizationMethod setter for whatever
            // mode is already set.
            if (VisualizationMethod == DataGridVisualizationMethod.UseLog)
            {
                toolStripBtnSearch.Visible = false;
                toolStripTextEdit.Visible = false;
                toolStripLabelMaxItems.Visible = false;
            }

            else
            {
                toolStripBtnSearch.Visible = true;
                toolStripTextEdit.Visible = true;
                toolStripLabelMaxItems.Visible = true;
            }


            toolStripBtnRefresh.Visible = mAutonomousSearch;
            toolStripBtnDetach.Visible = mShowDetachButton;
            // Setting MaxItems writes the text box, and its TextChanged saves the same number back
            // to the user configuration.
            MaxItems = GalvoTra.Storage.Storage.TheUserConfiguration.MaximumViewableQsoNumber;
        }



        /// <summary>
        /// Saves a user's cell edit as a single-field change of that QSO. The new text is parsed
        /// for the column type, sent to EditQso, and the cell is rewritten with the normalized
        /// value.
        /// </summary>
        private void dataGridViewMain_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Rows being filled by a load must not be written back to the database.
            if (mIsBusy)
                return;
            try
            {
                // The checkbox column is local selection state with no QSO field behind it.
                if (dataGridViewMain.Columns[e.ColumnIndex].Name == "Check")
                    return;
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }

            try
            {
                // Unhooked so that the write-back below does not call this handler again. The
                // finally block hooks it again, and it also runs for each early return inside this
                // try.
                dataGridViewMain.CellValueChanged -= dataGridViewMain_CellValueChanged;
                ViewConfiguration viewConfig = (ViewConfiguration)dataGridViewMain.Columns[e.ColumnIndex].Tag;
                // The id comes from the hidden column; a row without an id saves nothing.
                String qsoid = dataGridViewMain.Rows[e.RowIndex].Cells["urlLogId"].FormattedValue.ToString();
                if (String.IsNullOrEmpty(qsoid))
                    return;
                Dictionary<String, String> param = new Dictionary<string, string>();
                // Builds one entry keyed by the column's ColumnId. For example " 59 " in an
                // Integer column becomes "59". Text that does not parse returns with the database
                // untouched and the typed text left in the cell. Date and Time read the raw Value
                // rather than FormattedValue and are stored as yyyy-MM-dd and yyyy-MM-dd HH:mm.
                switch (viewConfig.ConfigType)
                {
                    case ItemType.String:
                        param.Add(viewConfig.ColumnId, dataGridViewMain.Rows[e.RowIndex].Cells[e.ColumnIndex].FormattedValue.ToString().Trim());
                        break;
                    case ItemType.Date:
                        String strDate = dataGridViewMain.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString().Trim();
                        DateTime myDate = DateTime.MinValue;
                        if (DateTime.TryParse(strDate, out myDate))
                            param.Add(viewConfig.ColumnId, myDate.ToString("yyyy-MM-dd"));
                        else
                            return;
                        break;
                    case ItemType.Time:
                        String strUtcDate = dataGridViewMain.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString().Trim();
                        DateTime myUtcDate = DateTime.MinValue;
                        if (DateTime.TryParse(strUtcDate, out myUtcDate))
                            param.Add(viewConfig.ColumnId, myUtcDate.ToString("yyyy-MM-dd HH:mm"));
                        else
                            return;
                        break;
                    case ItemType.Integer:
                        string strNum = dataGridViewMain.Rows[e.RowIndex].Cells[e.ColumnIndex].FormattedValue.ToString().Trim();
                        int num = 0;
                        if (int.TryParse(strNum, out num))
                            param.Add(viewConfig.ColumnId, num.ToString());
                        else
                            return;
                        break;
                    case ItemType.Decimal:
                        string strNumDevCol = dataGridViewMain.Rows[e.RowIndex].Cells[e.ColumnIndex].FormattedValue.ToString().Trim();
                        decimal numDecCol = (decimal)0.0;
                        if (decimal.TryParse(strNumDevCol, out numDecCol))
                            param.Add(viewConfig.ColumnId, numDecCol.ToString());
                        else
                            return;
                        break;
                }
                // Column types with no case above (such as Boolean) leave param empty, so nothing
                // is sent to the database.
                if (param.Count == 0)
                    return;
                // Only after a successful save is the cell rewritten.
                DatabaseManagement.CurrentDatabase.EditQso(param, qsoid);
                PropertyInfo pQso = typeof(GalvoTra.BE.QSO).GetProperty(viewConfig.ColumnId);
                // Writes back a typed value (DateTime, int, decimal) where it parses again,
                // otherwise the stored text. Dates and times first go through ConvertDate or
                // ConvertTime.
                switch (viewConfig.ConfigType)
                {
                    case ItemType.String:
                        dataGridViewMain.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = param[viewConfig.ColumnId].ToString();
                        break;
                    case ItemType.Date:
                        DateTime dtDate = DateTime.MinValue;
                        if (DateTime.TryParse(GalvoTra.Common.Functions.ConvertDate(param[viewConfig.ColumnId].ToString()), out dtDate))
                            dataGridViewMain.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = dtDate;
                        else
                            dataGridViewMain.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = GalvoTra.Common.Functions.ConvertDate(param[viewConfig.ColumnId].ToString());
                        break;
                    case ItemType.Time:
                        DateTime dtUTC = DateTime.MinValue;
                        if (DateTime.TryParse(GalvoTra.Common.Functions.ConvertTime(param[viewConfig.ColumnId].ToString()), out dtUTC))
                            dataGridViewMain.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = dtUTC;
                        else
                            dataGridViewMain.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = GalvoTra.Common.Functions.ConvertTime(param[viewConfig.ColumnId].ToString());

                        break;
                    case ItemType.Integer:
                        int intnum = 0;
                        if (int.TryParse(param[viewConfig.ColumnId].ToString(), out intnum))
                            dataGridViewMain.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = intnum;
                        else
                            dataGridViewMain.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = param[viewConfig.ColumnId].ToString();

                        break;
                    case ItemType.Decimal:
                        decimal decnum = 0;
                        if (decimal.TryParse(param[viewConfig.ColumnId].ToString(), out decnum))
                            dataGridViewMain.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = decnum;
                        else
                            dataGridViewMain.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = param[viewConfig.ColumnId].ToString();
                        break;
                    case ItemType.Undefined:
                        dataGridViewMain.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = param[viewConfig.ColumnId].ToString();
                        break;

                    default:
                        dataGridViewMain.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = param[viewConfig.ColumnId].ToString();
                        break;
                }

                return;
            }
            catch (Exception ee)
            {
                // A failing save shows the message, and the cell keeps what the user typed.
                MessageBox.Show(ee.Message, StringResources.ResourceNameLookup(-890297592), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            finally
            {
                dataGridViewMain.CellValueChanged += dataGridViewMain_CellValueChanged;
            }
        }


        /// <summary>
        /// Updates the log into the control
        /// </summary>
        /// <param name="log"></param>
        public void Update(GalvoTra.BE.Log log)
        {
            // Replaces the external log and reloads; the grid shows it only in UseLog mode.
            mExternalLog = log;
            UpdateStatus();
        }
        /// <summary>
        /// Updates the query parameters into the control
        /// </summary>
        /// <param name="qps"></param>
        public void Update(GalvoTra.BE.QueryParameters qps)
        {
            // Replaces the external parameters and reloads; they take part in the query only in
            // UseQueryParameters mode.
            mExternalParameters = qps;
            UpdateStatus();
        }

        /// <summary>
        /// Reads the view configuration for the current type from file again, marks the columns for
        /// a rebuild and reloads, so the rebuild happens inside UpdateStatus.
        /// </summary>
        public void RefreshConfig()
        {
            try
            {
                FileManagement fm = new FileManagement();
                mActualViewConfigurations = fm.LoadViewConfiguration(mConfigType);
                mMustRefreshColumns = true;
                UpdateStatus();
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Forces a column rebuild without loading data; the grid is left with no rows.
        /// </summary>
        public void RefreshColumns()
        {
            dataGridViewMain.Rows.Clear();
            mMustRefreshColumns = true;
            RefreshColumns_();
        }

        /// <summary>
        /// Rebuilds the columns in this display order: the optional "Check" column at 0, each
        /// configured column at its Order shifted by one when the checkbox is shown, then the
        /// hidden urlLogId column. For example, with the checkbox and five configurations ordered 0
        /// to 4 they land at 1 to 5 and urlLogId at 5 + 1 = 6.
        /// </summary>
        private void RefreshColumns_()
        {
            try
            {
                // Returns at once unless a rebuild has been requested.
                if (!mMustRefreshColumns)
                    return;
                LogWriter.Write("Refreshing columns for " +  mGridName, LogWriter.Log4OmLogLevel.Info);
                // Cleared before the work, so a rebuild that throws is not tried again until the
                // flag is set once more.
                mMustRefreshColumns = false;
                dataGridViewMain.Rows.Clear();
                dataGridViewMain.Columns.Clear();
                // A FontSize of zero or less keeps the grid's current font.
                if (mActualViewConfigurations.FontSize > 0)
                {
                    dataGridViewMain.DefaultCellStyle.Font = new Font("Tahome", mActualViewConfigurations.FontSize);
                }
                int adjCheck = 0;
                if (mShowCheckbox)
                {
                    adjCheck = 1;
                    // The checkbox column has a null Tag, so AddRow skips it when it fills cells.
                    DataGridViewCheckBoxColumn aColumn = new DataGridViewCheckBoxColumn();
                    aColumn.HeaderText = mCheckboxName;
                    aColumn.Name = "Check";
                    aColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
                    aColumn.FlatStyle = FlatStyle.Standard;
                    aColumn.ThreeState = false;
                    aColumn.CellTemplate = new DataGridViewCheckBoxCell();
                    aColumn.CellTemplate.Style.BackColor = Color.Red;
                    aColumn.TrueValue = true;
                    aColumn.FalseValue = false;
                    aColumn.Tag = null;
                    aColumn.DisplayIndex = 0;
                    aColumn.ReadOnly = false; 
                    dataGridViewMain.Columns.Add(aColumn);
                }

                foreach (ViewConfiguration viewConfig in this.mActualViewConfigurations)
                {
                    // Each column is named by its ColumnId, so rows address cells by ColumnId. Its
                    // Tag holds the ViewConfiguration that the edit handler and AddRow read.
                    dataGridViewMain.Columns.Add(viewConfig.ColumnId, viewConfig.ColumnName);
                    dataGridViewMain.Columns[viewConfig.ColumnId].Visible = true;
                    dataGridViewMain.Columns[viewConfig.ColumnId].HeaderText = viewConfig.ColumnName;
                    dataGridViewMain.Columns[viewConfig.ColumnId].DisplayIndex = viewConfig.Order + adjCheck;
                    dataGridViewMain.Columns[viewConfig.ColumnId].ReadOnly = mReadOnly;
                    if (viewConfig.ColumnWidth > 0)
                        dataGridViewMain.Columns[viewConfig.ColumnId].Width = viewConfig.ColumnWidth;
                    dataGridViewMain.Columns[viewConfig.ColumnId].Tag = viewConfig;
                    // Date and Time columns are typed as string; Time cells also show only hours
                    // and minutes.
                    if (viewConfig.ConfigType == ItemType.Date)
                    {
                        dataGridViewMain.Columns[viewConfig.ColumnId].ValueType = System.Type.GetType("System.String");
                    }
                    if (viewConfig.ConfigType == ItemType.Time )
                    {
                        dataGridViewMain.Columns[viewConfig.ColumnId].ValueType = System.Type.GetType("System.String");
                        dataGridViewMain.Columns[viewConfig.ColumnId].DefaultCellStyle.Format = "HH:mm";
                    }
                    if (viewConfig.ConfigType == ItemType.Integer)
                    {
                        dataGridViewMain.Columns[viewConfig.ColumnId].ValueType = System.Type.GetType(StringResources.ResourceNameLookup(-890297491));
                    }
                        
                    // The "#,##0.00" format shows 1234.5 as 1,234.50 where the culture groups with
                    // a comma and separates decimals with a dot.
                    if (viewConfig.ConfigType == ItemType.Decimal)
                    {
                        dataGridViewMain.Columns[viewConfig.ColumnId].ValueType = System.Type.GetType(StringResources.ResourceNameLookup(-890297488));
                        dataGridViewMain.Columns[viewConfig.ColumnId].DefaultCellStyle.Format = "#,##0.00";
                    }
                        

                }

                // Holds each row's QSO id for edits, deletes, double clicks and the detached form;
                // it is never shown.
                dataGridViewMain.Columns.Add("urlLogId", StringResources.ResourceNameLookup(-890297442));
                dataGridViewMain.Columns["urlLogId"].Visible = false;
                dataGridViewMain.Columns["urlLogId"].DisplayIndex = this.mActualViewConfigurations.Count + adjCheck;
                dataGridViewMain.Columns["urlLogId"].Tag = new ViewConfiguration();
                dataGridViewMain.AutoResizeRows();

            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Starts a background reload unless one is already running. The wait state, layout
        /// suspension and the unhooked edit handler all stay in place until RunWorkerCompleted,
        /// which undoes them.
        /// </summary>
        public void UpdateStatus()
        {
            // mIsBusy is still set while the completed handler finishes, so calls made then are
            // dropped.
            if (mIsBusy)
                return; 
            // While the previous worker runs, the call only shows the wait state and does not
            // queue a second load.
            if (bwDoRun != null && bwDoRun.IsBusy == true)
            {
                CursorToWait(true);
                return;
            }
            try
            {
                this.dataGridViewMain.CellValueChanged -= dataGridViewMain_CellValueChanged;
                bwDoRun = new BackgroundWorker();
                bwDoRun.WorkerReportsProgress = true;
                bwDoRun.WorkerSupportsCancellation = true;
                bwDoRun.RunWorkerCompleted += bwDoRun_RunWorkerCompleted;
                bwDoRun.ProgressChanged += bwDoRun_ProgressChanged;
                bwDoRun.DoWork += bwDoRun_DoWork;
                CursorToWait(true);
                dataGridViewMain.SuspendLayout();
                dataGridViewMain.Rows.Clear();
                // With no open database, everything done above is undone and the grid stays empty.
                if (DatabaseManagement.CurrentDatabase == null)
                {
                    dataGridViewMain.ResumeLayout();
                    dataGridViewMain.CellValueChanged += dataGridViewMain_CellValueChanged;
                    CursorToWait(false);
                    return;
                }
                // Columns are rebuilt before the worker starts, because ProgressChanged writes
                // cells by ColumnId.
                RefreshColumns_();
                // The worker gets the box's text, or "0" when it is not numeric; DoWork passes
                // that number on as the query limit.
                if (!GalvoTra.Common.Functions.IsNumeric(toolStripTextEdit.Text))
                    bwDoRun.RunWorkerAsync("0");
                else
                    bwDoRun.RunWorkerAsync(toolStripTextEdit.Text);

            }
            catch
            {
                dataGridViewMain.ResumeLayout();
                dataGridViewMain.CellValueChanged += dataGridViewMain_CellValueChanged;
                CursorToWait(false);
                return;
            }
        }

        /// <summary>
        /// Adds one row for the QSO reported by DoWork and fills each configured column from the
        /// QSO property of the same name, converted for the column type. A value that does not
        /// convert leaves the cell null.
        /// </summary>
        private void bwDoRun_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Once the control is no longer on a form, the worker is cancelled. DoWork checks
            // CancellationPending before each report, so no further rows come.
            if (this.ParentForm == null && bwDoRun != null && bwDoRun.IsBusy == true)
            {
                bwDoRun.CancelAsync();
                return;
            }
            this.Invoke((EventHandler)delegate
            {

                try
                {
                    int rowPos;
                    GalvoTra.BE.QSO qso = (GalvoTra.BE.QSO)e.UserState;
                    rowPos = dataGridViewMain.Rows.Add();
                    dataGridViewMain.Rows[rowPos].Tag = qso;


                    foreach (ViewConfiguration viewConfig in this.mActualViewConfigurations)
                    {
                        PropertyInfo pQso = typeof(GalvoTra.BE.QSO).GetProperty(viewConfig.ColumnId);
                        // A column that names no QSO property (IsRepeat) stays empty.
                        if (pQso == null) continue;
                        switch (viewConfig.ConfigType)
                        {
                            case ItemType.String:
                                if (pQso != null)
                                    dataGridViewMain.Rows[rowPos].Cells[viewConfig.ColumnId].Value = pQso.GetValue(qso, null).ToString();
                                break;
                            case ItemType.Date:
                                DateTime dtDate = DateTime.MinValue;
                                if (DateTime.TryParse(GalvoTra.Common.Functions.ConvertDate(pQso.GetValue(qso, null).ToString()), out dtDate))
                                    dataGridViewMain.Rows[rowPos].Cells[viewConfig.ColumnId].Value = dtDate;
                                else
                                    dataGridViewMain.Rows[rowPos].Cells[viewConfig.ColumnId].Value = null;
                                break;
                            case ItemType.Time:
                                DateTime dtUTC = DateTime.MinValue;
                                if (DateTime.TryParse(GalvoTra.Common.Functions.ConvertTime(pQso.GetValue(qso, null).ToString()), out dtUTC))
                                    dataGridViewMain.Rows[rowPos].Cells[viewConfig.ColumnId].Value = dtUTC;
                                else
                                    dataGridViewMain.Rows[rowPos].Cells[viewConfig.ColumnId].Value = null;
                                break;
                            case ItemType.Integer:
                                int intnum = 0;
                                if (int.TryParse(pQso.GetValue(qso, null).ToString(), out intnum))
                                    dataGridViewMain.Rows[rowPos].Cells[viewConfig.ColumnId].Value = intnum;
                                else
                                    dataGridViewMain.Rows[rowPos].Cells[viewConfig.ColumnId].Value = null;
                                break;
                            case ItemType.Decimal:
                                decimal decnum = 0;
                                // Commas are replaced by the current decimal separator: where that
                                // separator is a dot, "14,074" becomes "14.074" and parses as
                                // 14.074.
                                if (decimal.TryParse(pQso.GetValue(qso, null).ToString().Replace(",", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator), out decnum))
                                    dataGridViewMain.Rows[rowPos].Cells[viewConfig.ColumnId].Value = decnum;
                                else
                                    dataGridViewMain.Rows[rowPos].Cells[viewConfig.ColumnId].Value = null;
                                break;
                            default:
                                dataGridViewMain.Rows[rowPos].Cells[viewConfig.ColumnId].Value = pQso.GetValue(qso, null).ToString();
                                break;
                        }
                    }
                    //id for external references
                    dataGridViewMain.Rows[rowPos].Cells["urlLogId"].Value = qso.QsoId;
                    if (mShowCheckbox)
                    {
                        dataGridViewMain.Rows[rowPos].Cells["Check"].Value = false;
                    }

                }
                catch (Exception ex)
                {
                    // A QSO that throws while its cells are filled keeps the row with the cells
                    // filled so far; the error is logged and the load goes on.
                    LogWriter.Write("Error  reading QSO.", LogWriter.Log4OmLogLevel.Info, ex);
                }

            });
    }

        /// <summary>
        /// Runs on the worker thread. It chooses the source for the current mode, stores the result
        /// in mTempLog, then reports each QSO in turn with a progress value of 0.
        /// </summary>
        private void bwDoRun_DoWork(object sender, DoWorkEventArgs e)
        {
            mTempLog = new GalvoTra.BE.Log();
            try
            {
                switch (VisualizationMethod)
                {
                    case DataGridVisualizationMethod.UseLog:
                        // The external log is used as the same object, not a copy.
                        mTempLog = mExternalLog;
                        break;
                    case DataGridVisualizationMethod.UseQueryParameters:
                        GalvoTra.BE.QueryParameters qp = new QueryParameters();
                        // Starts from an empty set so neither mParameters nor mExternalParameters
                        // is changed by the merge.
                        qp = qp.MergeParameters(mParameters);
                        qp = qp.MergeParameters(mExternalParameters);
                        int i = 0;
                        // Each parameter with an empty Query gets a numbered name, NON_Exists0,
                        // NON_Exists1 and so on, so no two of them share a name.
                        foreach (QueryParameter aqpex in qp)
                        {
                            if (string.IsNullOrEmpty(aqpex.Query))
                                aqpex.ParamName = "NON_Exists" + i++;
                        }
                        // A box holding 5000 runs GetLog(qp, 5000); a box holding 0 runs
                        // GetLog(qp) with no limit.
                        if (GalvoTra.Common.Functions.IsNumeric(toolStripTextEdit.Text) && (int.Parse(toolStripTextEdit.Text) > 0))
                            mTempLog = DatabaseManagement.CurrentDatabase.GetLog(qp, int.Parse(e.Argument.ToString()));
                        else
                            mTempLog = DatabaseManagement.CurrentDatabase.GetLog(qp);
                        break;
                }
                foreach (QSO aQso in mTempLog)
                {
                    if (bwDoRun.CancellationPending) // Check periodically for the cancel signal
                        break;
                    bwDoRun.ReportProgress(0, aQso); // Send the extracted data to ProgressChanged
                }

            }
            catch (Exception ee)
            {
                // Errors are logged only; the completed handler still runs and ends the wait
                // state.
                LogWriter.Write("Error loading data.", LogWriter.Log4OmLogLevel.Info, ee);
            }
        }

        /// <summary>
        /// Runs after DoWork. Unless the control has left its form, it pushes the data to the
        /// detached form, clears the selection, hooks the edit handler back and shows the row
        /// count. The finally block resumes layout and ends the wait state.
        /// </summary>
        private void bwDoRun_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // With no parent form the UI steps are skipped, but the finally block below still
                // runs.
                if (this.ParentForm == null)
                {
                    return;
                }
                this.Invoke((EventHandler)delegate
                {

                    RefreshExternalLookup();
                    dataGridViewMain.ClearSelection();
                    dataGridViewMain.CellValueChanged += dataGridViewMain_CellValueChanged;
                    toolStripLabelItems.Text = dataGridViewMain.Rows.Count.ToString();
                });
            }
            catch (Exception ee)
            {
                LogWriter.Write(ee, LogWriter.Log4OmLogLevel.Info);
            }
            finally
            {
                try
                {
                    dataGridViewMain.ResumeLayout();
                    // This also clears mIsBusy and raises RefreshCompletedEvent.
                    CursorToWait(false);
                }
                catch
                {

                }

            }
        }

        /// <summary>
        /// Clears the control
        /// </summary>
        public void Clear()
        {
            // Removes the rows only; columns, mTempLog and the external data stay.
            try
            {
                dataGridViewMain.SuspendLayout();
                dataGridViewMain.Rows.Clear();
                toolStripLabelItems.Text = dataGridViewMain.Rows.Count.ToString();
            }
            finally
            {
                dataGridViewMain.ResumeLayout();
            }
        }

        /// <summary>
        /// Switches between the loading and idle states. While loading, mIsBusy is set, the loading
        /// label shows and the config, refresh, search and max-items controls are disabled; going
        /// idle reverses all of this.
        /// </summary>
        private void CursorToWait(bool isWaiting)
        {
            if (isWaiting)
            {
                mIsBusy = true;
                toolStripLabelLoading.Visible = true;
                toolStripBtnRefresh.Enabled = false;
                toolStripBtnSearch.Enabled = false;
                toolStripBtnConfig.Enabled = false;
                toolStripTextEdit.Enabled = false;
                this.Cursor = Cursors.WaitCursor;
            }
            else
            {
                mIsBusy = false;
                toolStripLabelLoading.Visible = false;
                toolStripBtnRefresh.Enabled = true;
                toolStripBtnSearch.Enabled = true;
                toolStripBtnConfig.Enabled = true;
                toolStripTextEdit.Enabled = true;
                this.Cursor = Cursors.Default;

                // Raised on every return to idle, whatever ended the load.
                RefreshCompletedEvent?.Invoke();
            }
        }


        /// <summary>
        /// Adds a new row
        /// </summary>
        /// <param name="qso"></param>
        public void AddRow(GalvoTra.BE.QSO qso)
        {
            // Inserts the QSO as the first row, so the newest entry shows at the top. Cells are
            // filled with the same conversions as ProgressChanged, but by walking the grid's
            // columns and skipping those without a ViewConfiguration tag or ColumnId.
            try
            {
                // Unhooked so that filling the new cells does not send them to EditQso; the
                // finally block hooks it again.
                this.dataGridViewMain.CellValueChanged -= dataGridViewMain_CellValueChanged;
                dataGridViewMain.SuspendLayout();
                DataGridViewRow row = new DataGridViewRow();
                row.Tag = qso;
                dataGridViewMain.Rows.Insert(0, row);
                foreach (DataGridViewColumn column in dataGridViewMain.Columns)
                {
                    if (column.Tag != null)
                    {
                        ViewConfiguration viewConfig = (ViewConfiguration)column.Tag;
                        if (!String.IsNullOrEmpty(viewConfig.ColumnId))
                        {
                            PropertyInfo pQso = typeof(GalvoTra.BE.QSO).GetProperty(viewConfig.ColumnId);
                            // A column that names no QSO property (IsRepeat) stays empty.
                            if (pQso == null) continue;
                            switch (viewConfig.ConfigType)
                            {
                                case ItemType.String:
                                    dataGridViewMain.Rows[0].Cells[viewConfig.ColumnId].Value = pQso.GetValue(qso, null).ToString();
                                    break;
                                case ItemType.Date:
                                    DateTime dtDate = DateTime.MinValue;
                                    if (DateTime.TryParse(GalvoTra.Common.Functions.ConvertDate(pQso.GetValue(qso, null).ToString()), out dtDate))
                                        dataGridViewMain.Rows[0].Cells[viewConfig.ColumnId].Value = dtDate;
                                    else
                                        dataGridViewMain.Rows[0].Cells[viewConfig.ColumnId].Value = null;
                                    break;
                                case ItemType.Time:
                                    DateTime dtUTC = DateTime.MinValue;
                                    if (DateTime.TryParse(GalvoTra.Common.Functions.ConvertTime(pQso.GetValue(qso, null).ToString()), out dtUTC))
                                        dataGridViewMain.Rows[0].Cells[viewConfig.ColumnId].Value = dtUTC;
                                    else
                                        dataGridViewMain.Rows[0].Cells[viewConfig.ColumnId].Value = null;
                                    break;
                                case ItemType.Integer:
                                    int intnum = 0;
                                    if (int.TryParse(pQso.GetValue(qso, null).ToString(), out intnum))
                                        dataGridViewMain.Rows[0].Cells[viewConfig.ColumnId].Value = intnum;
                                    else
                                        dataGridViewMain.Rows[0].Cells[viewConfig.ColumnId].Value = null;
                                    break;
                                case ItemType.Decimal:
                                    decimal decnum = 0;
                                    if (decimal.TryParse(pQso.GetValue(qso, null).ToString().Replace(",", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator), out decnum))
                                        dataGridViewMain.Rows[0].Cells[viewConfig.ColumnId].Value = decnum;
                                    else
                                        dataGridViewMain.Rows[0].Cells[viewConfig.ColumnId].Value = null;
                                    break;
                                default:
                                    dataGridViewMain.Rows[0].Cells[viewConfig.ColumnId].Value = pQso.GetValue(qso, null).ToString();
                                    break;
                            }
                        }
                    }

                }
                dataGridViewMain.Rows[0].Cells["urlLogId"].Value = qso.QsoId;
                if (mShowCheckbox)
                {
                    dataGridViewMain.Rows[0].Cells["Check"].Value = false;
                }

                try
                {
                    // Also adds the QSO to this control's detached form when it is open; errors
                    // there are ignored.
                    foreach (System.Windows.Forms.Form f in Application.OpenForms)
                    {
                        if (f.GetType() == typeof(ExternalLookup) && f.Name == mExternalFormId.ToString())
                        {
                            ((ExternalLookup)f).AddRow(qso);
                        }
                    }

                }
                catch
                {
                }



            }

            finally
            {
                // Selection is cleared so the new top row is not taken as the current selection by
                // GetCurrentLog.
                dataGridViewMain.ClearSelection();
                dataGridViewMain.ResumeLayout();
                this.dataGridViewMain.CellValueChanged += dataGridViewMain_CellValueChanged;
                toolStripLabelItems.Text = dataGridViewMain.Rows.Count.ToString();
            }
        }



        /// <summary>
        /// Asks the host to edit the double-clicked row's QSO by raising the "edit" action with the
        /// id from the hidden column.
        /// </summary>
        private void dataGridViewMain_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (this.ContextMenuClickEvent != null)
                {
                    this.ContextMenuClickEvent("edit", dataGridViewMain.Rows[e.RowIndex].Cells["urlLogId"].Value.ToString());
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }

        }

        /// <summary>
        /// Only items tagged with a QSO clone raise the event; the disabled first item has no tag
        /// and is ignored. The item's Name becomes the action.
        /// </summary>
        private void contexMenuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            try
            {
                if (e.ClickedItem.Tag == null || e.ClickedItem.Tag.GetType() != typeof(GalvoTra.BE.QSO))
                    return;
                if (ContextMenuClickEvent == null)
                    return;
                this.ContextMenuClickEvent(e.ClickedItem.Name, ((GalvoTra.BE.QSO)e.ClickedItem.Tag).QsoId.ToString());
            }
            catch
            {

            }
        }


        /// <summary>
        /// Rebuilds the context menu on each right click over a cell. The cell under the mouse
        /// becomes current, a disabled first item is added, then one item for each enabled Show
        /// flag, each tagged with a clone of that row's QSO and named by its command.
        /// </summary>
        private void dataGridViewMain_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                if (e.RowIndex != -1 && e.ColumnIndex != -1 && e.Button == MouseButtons.Right)
                {
                    DataGridViewCell c = (sender as DataGridView).Rows[e.RowIndex].Cells[e.ColumnIndex];
                    dataGridViewMain.CurrentCell = c;
                    var cords = dataGridViewMain.PointToClient(Cursor.Position);
                    // The row is found again by a hit test at the cursor's position in grid
                    // coordinates; a negative index adds no QSO items.
                    int rowIndex = dataGridViewMain.HitTest(cords.X, cords.Y).RowIndex;
                    contextMenuStrip.Items.Clear();

                    ToolStripMenuItem tsSpot = new ToolStripMenuItem();
                    tsSpot.Enabled = false;
                    tsSpot.ForeColor = Color.Black;
                    tsSpot.Text = "NOT NOW - Send spot to:";
                    contextMenuStrip.Items.Add(tsSpot);

                    ToolStripMenuItem tsEdit = new ToolStripMenuItem();
                    if (rowIndex >= 0)
                    {
                        QSO qso = (QSO)dataGridViewMain.Rows[rowIndex].Tag;
                        // Rows without a QSO or a call get no command items.
                        if (qso == null || String.IsNullOrEmpty(qso.Call))
                            return;

                        if (this.mShowHrdLog)
                        {
                            ToolStripMenuItem tsHrd = new ToolStripMenuItem();
                            // Each label puts the call between two resource strings.
                            tsHrd.Text = StringResources.ResourceNameLookup(-890297365) + qso.Call + StringResources.ResourceNameLookup(-890298357);
                            tsHrd.Tag = (QSO)qso.Clone();
                            tsHrd.Name = Constants.HrdLogCommand;
                            contextMenuStrip.Items.Add(tsHrd);
                            // The menu is shown again after each item is added, at the cursor
                            // point.
                            contextMenuStrip.Show(dataGridViewMain, cords);
                        }
                        if (mShowClublog)
                        {
                            ToolStripMenuItem tsClub = new ToolStripMenuItem();
                            tsClub.Text = StringResources.ResourceNameLookup(-890298349) + qso.Call + StringResources.ResourceNameLookup(-890298357);
                            tsClub.Tag = (QSO)qso.Clone();
                            tsClub.Name = Constants.ClubLogCommand;
                            contextMenuStrip.Items.Add(tsClub);
                            contextMenuStrip.Show(dataGridViewMain, cords);
                        }
                        if (mShowHamQth)
                        {
                            ToolStripMenuItem tsHamQth = new ToolStripMenuItem();
                            tsHamQth.Text = StringResources.ResourceNameLookup(-890298303) + qso.Call + StringResources.ResourceNameLookup(-890298357);
                            tsHamQth.Tag = (QSO)qso.Clone();
                            tsHamQth.Name = Constants.HamQthCommand;
                            contextMenuStrip.Items.Add(tsHamQth);
                            contextMenuStrip.Show(dataGridViewMain, cords);
                        }
                        if (mShowQrzCom)
                        {
                            ToolStripMenuItem tsQrzCom = new ToolStripMenuItem();
                            tsQrzCom.Text = StringResources.ResourceNameLookup(-890298266) + qso.Call + StringResources.ResourceNameLookup(-890298357);
                            tsQrzCom.Tag = (QSO)qso.Clone();
                            tsQrzCom.Name = Constants.QrzComCommand;
                            contextMenuStrip.Items.Add(tsQrzCom);
                            contextMenuStrip.Show(dataGridViewMain, cords);
                        }

                        if (mShowEdit)
                        {
                            tsEdit.Text = "Edit: " + qso.Call;
                            tsEdit.Tag = (QSO)qso.Clone();
                            tsEdit.Name = "edit";
                            contextMenuStrip.Items.Add(tsEdit);
                            contextMenuStrip.Show(dataGridViewMain, cords);
                        }
                        if (mShowLookup)
                        {
                            ToolStripMenuItem tsLookup = new ToolStripMenuItem();
                            tsLookup.Text = "Lookup: " + qso.Call;
                            tsLookup.Tag = (QSO)qso.Clone();
                            tsLookup.Name = Constants.WebLookupCommand;
                            contextMenuStrip.Items.Add(tsLookup);
                            contextMenuStrip.Show(dataGridViewMain, cords);
                        }


                    }

                }

            }
            catch
            {

            }
        }

        /// <summary>
        /// Opens the view config dialog on the current configurations. On OK, RefreshConfig reads
        /// them back from file, rebuilds the columns and reloads.
        /// </summary>
        private void toolStripBtnConfig_Click(object sender, EventArgs e)
        {
            try
            {
                UpdateViewConfigForm configForm = new UpdateViewConfigForm(ActualViewConfigurations, true);
                if (configForm.ShowDialog() == DialogResult.OK)
                    RefreshConfig();
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// The button is hidden when AutonomousSearch is off; the check keeps a click from
        /// reloading anyway.
        /// </summary>
        private void toolStripBtnRefresh_Click(object sender, EventArgs e)
        {
            if (mAutonomousSearch)
                UpdateStatus();
        }

        /// <summary>
        /// Deletes from the database the QSO of every selected row, found by the id in the hidden
        /// column. Only single-select mode asks for confirmation; with multi-select the delete goes
        /// ahead without a prompt.
        /// </summary>
        private void dataGridViewMain_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            if (!dataGridViewMain.MultiSelect)
                if (MessageBox.Show(GalvoTra.Storage.Storage.TheResourceStrings.GetString("STR_MessageDeleteQSO"), GalvoTra.Storage.Storage.TheResourceStrings.GetString("STR_WarningMessage"), MessageBoxButtons.OKCancel, MessageBoxIcon.Error) != DialogResult.OK)
                {
                    e.Cancel = true;
                    return;
                }
            this.Cursor = Cursors.WaitCursor;
            try
            {
                // Rows are deleted in turn, so if one fails, those deleted before it stay deleted
                // while the cancel keeps every row in the grid.
                foreach (DataGridViewRow r in dataGridViewMain.SelectedRows)
                    DatabaseManagement.CurrentDatabase.DeleteQso(long.Parse(r.Cells["urlLogId"].Value.ToString()));
            }
            catch (Exception ex)
            {
                e.Cancel = true;
                MessageBox.Show(GalvoTra.Storage.Storage.TheResourceStrings.GetString("STR_ErrorDeletingQSO") + Environment.NewLine + ex.Message, StringResources.ResourceNameLookup(-890297592), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Deletes the QSOs of the selected rows through the handler above (same confirmation) for
        /// the menus' Delete: Mono's DataGridView never raises UserDeletingRow. False when nothing
        /// was deleted.
        /// </summary>
        public bool DeleteSelectedRows()
        {
            if (dataGridViewMain.SelectedRows.Count == 0)
                return false;
            // The arguments name only the first selected row, but the handler itself loops over
            // all selected rows.
            var deleting = new DataGridViewRowCancelEventArgs(dataGridViewMain.SelectedRows[0]);
            dataGridViewMain_UserDeletingRow(dataGridViewMain, deleting);
            return !deleting.Cancel;
        }

        /// <summary>
        /// The Delete key deletes through DeleteSelectedRows too. Mono's grid then removes the
        /// selected rows itself, so the selection is cleared first and a done delete reloads.
        /// </summary>
        private void dataGridViewMain_KeyDown(object sender, KeyEventArgs e)
        {
            // Other keys, or a grid that forbids deleting, keep the default key handling.
            if (e.KeyCode != Keys.Delete || !dataGridViewMain.AllowUserToDeleteRows)
                return;
            // Reloading after a delete makes the grid show what the database now holds.
            if (DeleteSelectedRows())
                UpdateStatus();
            dataGridViewMain.ClearSelection();
        }

        /// <summary>
        /// Shows this control's detached form, bringing it to the front if it is already open.
        /// Otherwise it creates the form, names it by mExternalFormId, copies the grid settings
        /// below and forwards its events.
        /// </summary>
        private void toolStripBtnDetachForm_Click(object sender, EventArgs e)
        {
            try
            {
                foreach (System.Windows.Forms.Form f in Application.OpenForms)
                {
                    if (f.GetType() == typeof(ExternalLookup) && f.Name == mExternalFormId.ToString())
                    {
                        ((ExternalLookup)f).Show();
                        f.Activate();
                        return;
                    }
                }
                ExternalLookup ext = new ExternalLookup(mGridName);
                ext.Name = mExternalFormId.ToString();
                ext.MultiSelect = dataGridViewMain.MultiSelect;
                ext.AllowUserToDeleteRows = dataGridViewMain.AllowUserToDeleteRows;
                ext.ReadOnly = mReadOnly;
                ext.MaxItems = mMaxItems;
                ext.ConfigType = mConfigType;
                ext.ShowEdit = mShowEdit;
                ext.ShowClublog = mShowClublog;
                ext.ShowHrdLog = mShowHrdLog;
                ext.ShowHamQth = ShowHamQth;
                ext.ShowQrzCom = ShowQrzCom;
                ext.SetGridName(mGridName);
                ext.VisualizationMethod = mVisualizationMethod;
                ext.RefreshCompletedEvent += Ext_RefreshCompletedEvent;
                ext.ContextMenuClickEvent += Ext_ContextMenuClickEvent;

                ext.Show();
                // The new form is given data only when this control can search by itself or
                // already holds loaded QSOs.
                if (mAutonomousSearch || mTempLog.Count > 0)
                    UpdateExternalLookup(ext);

            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                if (Storage.DebugMode)
                    MessageBox.Show(ex.Message, "DataGridViewCustom", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        /// <summary>
        /// Forwards the detached form's menu actions to this control's own subscribers.
        /// </summary>
        private void Ext_ContextMenuClickEvent(string action, string qsoId)
        {
            ContextMenuClickEvent?.Invoke(action, qsoId);
        }

        /// <summary>
        /// Forwards the detached form's refresh to this control's own subscribers.
        /// </summary>
        private void Ext_RefreshCompletedEvent()
        {
           RefreshCompletedEvent?.Invoke();
        }



        /// <summary>
        /// UseLog mode passes the QSOs this control loaded. Otherwise it passes only
        /// mExternalParameters, so the detached form queries without this control's own search
        /// filter.
        /// </summary>
        private void UpdateExternalLookup(ExternalLookup ext)
        {
            try
            {
                if (ext.VisualizationMethod == DataGridVisualizationMethod.UseLog)
                {
                    ext.Update(mTempLog);
                }
                else
                {
                    ext.Update(mExternalParameters);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Updates the first open form carrying this control's id, the same way
        /// UpdateExternalLookup does; errors are ignored.
        /// </summary>
        private void RefreshExternalLookup()
        {
            try
            {
                foreach (System.Windows.Forms.Form f in Application.OpenForms)
                {
                    if (f.GetType() == typeof(ExternalLookup) && f.Name == mExternalFormId.ToString())
                    {
                        if (((ExternalLookup)f).VisualizationMethod == DataGridVisualizationMethod.UseLog)
                        {
                            ((ExternalLookup)f).Update(mTempLog);
                        }
                        else
                        {
                            ((ExternalLookup)f).Update(mExternalParameters);
                        }
                        break;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// open define search params form
        /// </summary>
        private void toolStripBtnSearch_Click(object sender, EventArgs e)
        {
            // The dialog starts from the current filter. On OK the filter is replaced, the button
            // turns dark orange while any parameter is set (light steel blue otherwise), and the
            // grid reloads only when AutonomousSearch is on.
            try
            {
                DefineSearchParameters filter = new DefineSearchParameters(mParameters);
                if (filter.ShowDialog() == DialogResult.OK)
                {
                    this.mParameters = filter.Parameters;
                    if (mParameters.Count > 0)
                        toolStripBtnSearch.BackColor = Color.DarkOrange;
                    else
                        toolStripBtnSearch.BackColor = Color.LightSteelBlue;

                    if (mAutonomousSearch)
                        UpdateStatus();

                }
                filter.Close();
                filter = null;
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }
        #endregion

        #region private
        private void toolStripTextEdit_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only digits and control keys such as Backspace get through; pasted text is not
            // filtered here, and TextChanged resets anything that does not parse.
            if (!Char.IsDigit(e.KeyChar) && !Char.IsControl(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Keeps mMaxItems and the saved user setting in step with the box. Text that is not an
        /// int, such as "12a", an empty box or a number beyond int range, is replaced by "0". That
        /// raises this handler once more, and then "0" parses.
        /// </summary>
        private void toolStripTextEdit_TextChanged(object sender, EventArgs e)
        {
            int num = 0;
            if (int.TryParse(toolStripTextEdit.Text, out num))
            {
                mMaxItems = num;
                Storage.TheUserConfiguration.MaximumViewableQsoNumber = num;
            }
            else
            {
                toolStripTextEdit.Text = "0";
                mMaxItems = 0;
            }
            
        }

        /// <summary>
        /// Selects every row; the button is only visible in multi-select mode.
        /// </summary>
        private void toolStripMultiSelect_Click(object sender, EventArgs e)
        {
            try
            {
                dataGridViewMain.SelectAll();
            }
            catch
            {
            }
        }

        #endregion

        #region scaling

        /// <summary>
        /// Factors multiply, so scalings of 1.25 and then 1.2 give a stored factor of 1.5.
        /// </summary>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            mScaleFactor = new SizeF(mScaleFactor.Width * factor.Width, mScaleFactor.Height * factor.Height);
            base.ScaleControl(factor, specified);
        }

        /// <summary>
        /// Walks the control tree and rescales each split container before going into its two
        /// panels.
        /// </summary>
        protected void Fix(Control c)
        {
            foreach (Control child in c.Controls)
            {
                if (child is SplitContainer)
                {
                    SplitContainer split = (SplitContainer)child;
                    FixSplitContainer(split);
                    Fix(split.Panel1);
                    Fix(split.Panel2);
                }
                else
                {
                    Fix(child);
                }
            }
        }

        /// <summary>
        /// Uses the width factor for a vertical splitter and the height factor otherwise. With
        /// Panel1 fixed, a distance of 200 at scale 1.5 becomes 300. With Panel2 fixed, a 40-pixel
        /// panel becomes 60, so the distance drops by 20. Errors from the SplitterDistance setter
        /// are ignored.
        /// </summary>
        private void FixSplitContainer(SplitContainer split)
        {
            try
            {
                float scale = split.Orientation == Orientation.Vertical ? mScaleFactor.Width : mScaleFactor.Height;
                if (split.FixedPanel == FixedPanel.Panel1)
                {
                    split.SplitterDistance = (int)Math.Round((double)(split.SplitterDistance * scale));
                }
                else if (split.FixedPanel == FixedPanel.Panel2)
                {
                    int panelSize = split.Orientation == Orientation.Vertical ? split.Panel2.ClientSize.Width : split.Panel2.ClientSize.Height;
                    int scaledSize = (int)(panelSize * scale);
                    split.SplitterDistance -= scaledSize - panelSize;
                }
            }
            catch
            {
            }
        }

        #endregion

        #region designer

        /// <summary>
        /// components owns the context menu strip, so disposing it frees that menu too.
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
        /// Puts the grid in Panel1 and the toolstrip in Panel2 and sets the grid to full-row
        /// selection with no user adding or resizing. It wires the grid, menu and toolstrip
        /// handlers and applies names and layout from the resources.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Log4OMDataGrid));
            System.Windows.Forms.DataGridViewCellStyle alternatingRowsCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            this.splitContainerMain = new System.Windows.Forms.SplitContainer();
            this.dataGridViewMain = new System.Windows.Forms.DataGridView();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMain = new System.Windows.Forms.ToolStrip();
            this.toolStripBtnConfig = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtnRefresh = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtnSearch = new System.Windows.Forms.ToolStripButton();
            this.toolStripMultiSelect = new System.Windows.Forms.ToolStripButton();
            this.toolStripLabelItemsCaption = new System.Windows.Forms.ToolStripLabel();
            this.toolStripLabelItems = new System.Windows.Forms.ToolStripLabel();
            this.toolStripBtnDetach = new System.Windows.Forms.ToolStripButton();
            this.toolStripLabelLoading = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripTextEdit = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripLabelMaxItems = new System.Windows.Forms.ToolStripLabel();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerMain)).BeginInit();
            this.splitContainerMain.Panel1.SuspendLayout();
            this.splitContainerMain.Panel2.SuspendLayout();
            this.splitContainerMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewMain)).BeginInit();
            this.toolStripMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainerMain
            // 
            resources.ApplyResources(this.splitContainerMain, StringResources.ResourceNameLookup(-890298112));
            this.splitContainerMain.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainerMain.Name = StringResources.ResourceNameLookup(-890298112);
            this.splitContainerMain.Panel1.Controls.Add(this.dataGridViewMain);
            this.splitContainerMain.Panel2.Controls.Add(this.toolStripMain);
            // 
            // dataGridViewMain
            // 
            this.dataGridViewMain.AllowUserToAddRows = false;
            this.dataGridViewMain.AllowUserToDeleteRows = false;
            this.dataGridViewMain.AllowUserToResizeColumns = false;
            this.dataGridViewMain.AllowUserToResizeRows = false;
            alternatingRowsCellStyle.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
            this.dataGridViewMain.AlternatingRowsDefaultCellStyle = alternatingRowsCellStyle;
            this.dataGridViewMain.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewMain.ContextMenuStrip = this.contextMenuStrip;
            resources.ApplyResources(this.dataGridViewMain, "dataGridViewMain");
            this.dataGridViewMain.MultiSelect = false;
            this.dataGridViewMain.Name = "dataGridViewMain";
            this.dataGridViewMain.RowHeadersVisible = false;
            this.dataGridViewMain.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewMain.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewMain_CellDoubleClick);
            this.dataGridViewMain.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridViewMain_CellMouseDown);
            this.dataGridViewMain.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.dataGridViewMain_UserDeletingRow);
            this.dataGridViewMain.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dataGridViewMain_KeyDown);
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Name = StringResources.ResourceNameLookup(-890298090);
            resources.ApplyResources(this.contextMenuStrip, StringResources.ResourceNameLookup(-890298090));
            this.contextMenuStrip.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contexMenuStrip_ItemClicked);
            // 
            // toolStripMain
            // 
            resources.ApplyResources(this.toolStripMain, StringResources.ResourceNameLookup(-890298050));
            this.toolStripMain.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.toolStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripBtnConfig,
            this.toolStripBtnRefresh,
            this.toolStripBtnSearch,
            this.toolStripMultiSelect,
            this.toolStripLabelItemsCaption,
            this.toolStripLabelItems,
            this.toolStripBtnDetach,
            this.toolStripLabelLoading,
            this.toolStripSeparator1,
            this.toolStripTextEdit,
            this.toolStripLabelMaxItems});
            this.toolStripMain.Name = StringResources.ResourceNameLookup(-890298050);
            // 
            // toolStripBtnConfig
            // 
            this.toolStripBtnConfig.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.toolStripBtnConfig, StringResources.ResourceNameLookup(-890298033));
            this.toolStripBtnConfig.Name = StringResources.ResourceNameLookup(-890298033);
            this.toolStripBtnConfig.Click += new System.EventHandler(this.toolStripBtnConfig_Click);
            // 
            // toolStripBtnRefresh
            // 
            this.toolStripBtnRefresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.toolStripBtnRefresh, StringResources.ResourceNameLookup(-890298007));
            this.toolStripBtnRefresh.Name = StringResources.ResourceNameLookup(-890298007);
            this.toolStripBtnRefresh.Click += new System.EventHandler(this.toolStripBtnRefresh_Click);
            // 
            // toolStripBtnSearch
            // 
            this.toolStripBtnSearch.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.toolStripBtnSearch, StringResources.ResourceNameLookup(-890297998));
            this.toolStripBtnSearch.Name = StringResources.ResourceNameLookup(-890297998);
            this.toolStripBtnSearch.Click += new System.EventHandler(this.toolStripBtnSearch_Click);
            // 
            // toolStripMultiSelect
            // 
            this.toolStripMultiSelect.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.toolStripMultiSelect, StringResources.ResourceNameLookup(-890297964));
            this.toolStripMultiSelect.Name = StringResources.ResourceNameLookup(-890297964);
            this.toolStripMultiSelect.Click += new System.EventHandler(this.toolStripMultiSelect_Click);
            // 
            // toolStripLabelItemsCaption
            // 
            this.toolStripLabelItemsCaption.Name = StringResources.ResourceNameLookup(-890297921);
            resources.ApplyResources(this.toolStripLabelItemsCaption, StringResources.ResourceNameLookup(-890297921));
            // 
            // toolStripLabelItems
            // 
            this.toolStripLabelItems.Name = StringResources.ResourceNameLookup(-890297915);
            resources.ApplyResources(this.toolStripLabelItems, StringResources.ResourceNameLookup(-890297915));
            // 
            // toolStripBtnDetach
            // 
            resources.ApplyResources(this.toolStripBtnDetach, StringResources.ResourceNameLookup(-890297885));
            this.toolStripBtnDetach.Image = ImageResources.GetBitmap02();
            this.toolStripBtnDetach.Name = StringResources.ResourceNameLookup(-890297885);
            this.toolStripBtnDetach.Click += new System.EventHandler(this.toolStripBtnDetachForm_Click);
            // 
            // toolStripLabelLoading
            // 
            this.toolStripLabelLoading.BackColor = System.Drawing.Color.Red;
            this.toolStripLabelLoading.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.toolStripLabelLoading, StringResources.ResourceNameLookup(-890294773));
            this.toolStripLabelLoading.ForeColor = System.Drawing.Color.Red;
            this.toolStripLabelLoading.Name = StringResources.ResourceNameLookup(-890294773);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = StringResources.ResourceNameLookup(-890294766);
            resources.ApplyResources(this.toolStripSeparator1, StringResources.ResourceNameLookup(-890294766));
            // 
            // toolStripTextEdit
            // 
            this.toolStripTextEdit.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripTextEdit.Name = StringResources.ResourceNameLookup(-890294724);
            resources.ApplyResources(this.toolStripTextEdit, StringResources.ResourceNameLookup(-890294724));
            this.toolStripTextEdit.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.toolStripTextEdit_KeyPress);
            this.toolStripTextEdit.TextChanged += new System.EventHandler(this.toolStripTextEdit_TextChanged);
            // 
            // toolStripLabelMaxItems
            // 
            this.toolStripLabelMaxItems.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripLabelMaxItems.Name = StringResources.ResourceNameLookup(-890294717);
            resources.ApplyResources(this.toolStripLabelMaxItems, StringResources.ResourceNameLookup(-890294717));
            // 
            // Log4OMDataGrid
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.splitContainerMain);
            this.DoubleBuffered = true;
            this.Name = StringResources.ResourceNameLookup(-890294687);
            resources.ApplyResources(this, StringResources.ResourceNameLookup(-890297779));
            this.Load += new System.EventHandler(this.Log4OMDataGrid_Load);
            this.splitContainerMain.Panel1.ResumeLayout(false);
            this.splitContainerMain.Panel2.ResumeLayout(false);
            this.splitContainerMain.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerMain)).EndInit();
            this.splitContainerMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewMain)).EndInit();
            this.toolStripMain.ResumeLayout(false);
            this.toolStripMain.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion


    }


}
