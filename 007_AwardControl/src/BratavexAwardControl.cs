/*
 * Shows the BRATAVEX award as a grid built from a cached statistics result. Calculate asks the
 * current database to recalculate for the chosen type and stores the result in statistics.
 * ShowData rebuilds columns, rows and counters from that cache, and the only-worked box reruns it
 * without touching the database. Rows keep their BratavexStatistic in Tag and worked band cells
 * keep their Band, which the cell-click handler reads back. The export buttons build a log of
 * summit contacts and hand it to the host through events.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using GalvoTra.Storage;

namespace AwardControl
{
    /// <summary>
    /// BRATAVEX summits of the statistics window: one row per summit of the summit list, one
    /// column per selected statistic band, worked and confirmed as the BRATAVEX statistics of the
    /// log give them for activator, chaser or summit-to-summit contacts. A band cell lists its
    /// contacts, a summit code opens its map page, and the two BRATAVEX files are exported from
    /// the log through the host.
    /// </summary>
    public class BratavexAwardControl : BaseControl
    {
        public delegate void ContextMenuClickHandler(string action, string qsoId);
        public delegate void ExportToAdifHandler(Log tempLog);
        public delegate void ExportToCsvHandler(Log tempLog);
        public delegate void ExportToBratavexHandler(Log tempLog);

        /// <summary>
        /// Raised only by relaying the matching events of the FormShowQsl that a band-cell click
        /// opens; with no subscriber the relayed action does nothing.
        /// </summary>
        public event ContextMenuClickHandler ContextMenuClickEvent;
        public event ExportToAdifHandler ExportToAdifEvent;
        public event ExportToCsvHandler ExportToCsvEvent;
        /// <summary>
        /// Each carries the log that GetSummitLog builds for its own summit field; neither depends
        /// on the selected statistic type.
        /// </summary>
        public event ExportToBratavexHandler ExportToBratavexActivatorEvent;
        public event ExportToBratavexHandler ExportToBratavexChaserEvent;

        private const string CodeColumn = "SummitCode";
        private const string NameColumn = "SummitName";
        private const string RegionColumn = "Region";
        private const string PointsColumn = "Points";

        /// <summary>
        /// Empty disables the map link: a click on a summit code then does nothing.
        /// </summary>
        private string mapsUrl = string.Empty;
        /// <summary>
        /// Null until the first Calculate succeeds; while null, ShowData leaves the grid empty.
        /// </summary>
        private BratavexStatistics statistics;
        /// <summary>
        /// Reset by each ShowData; the total and worked counts include summits that the only-worked
        /// filter hides.
        /// </summary>
        private int totalCount;
        private int workedCount;
        private int confirmedCount;

        private IContainer components;
        private SplitContainer splitContainer;
        private ComboBox statTypeComboBox;
        private Button calculateButton;
        private CheckBox onlyWorkedCheckBox;
        private Button exportActivatorButton;
        private Button exportChaserButton;
        private Label workedLabel;
        private Label confirmedLabel;
        private DataGridView awardGrid;

        public BratavexAwardControl()
        {
            InitializeComponent();
            Fix(this);
            // Lists every value of the enum in declaration order and selects the first, so a
            // calculation always has a type; an enum with no values would make setting index 0
            // throw.
            foreach (BratavexStatEnum statType in Enum.GetValues(typeof(BratavexStatEnum)))
            {
                statTypeComboBox.Items.Add(statType);
            }
            statTypeComboBox.SelectedIndex = 0;
        }

        /// <summary>
        /// The summit map page: a summit code is appended to this address.
        /// </summary>
        public void BratavexMapsUrl(string url)
        {
            mapsUrl = url ?? string.Empty;
        }

        private void calculateButton_Click(object sender, EventArgs e)
        {
            try
            {
                // With no open database nothing is recalculated and the grid keeps what it showed.
                if (DatabaseManagement.CurrentDatabase == null) return;
                Cursor = Cursors.WaitCursor;
                // If this call throws, statistics keeps the earlier result and ShowData is not
                // run.
                statistics = DatabaseManagement.CurrentDatabase.RecalculateBratavexStatistics((BratavexStatEnum)statTypeComboBox.SelectedItem, null, null);
                ShowData();
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
            finally
            {
                // Runs on every path, including the early return, so the cursor never stays busy.
                Cursor = Cursors.Default;
            }
        }

        private void onlyWorkedCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Reuses the cached statistics: toggling the filter never recalculates.
            ShowData();
        }

        /// <summary>
        /// Rebuilds the grid and the counters from the last calculation. A summit counts as
        /// confirmed when a paper card, LoTW or a verification confirms any of its bands.
        /// </summary>
        private void ShowData()
        {
            // Cleared before the try so that the finally block writes 0 / 0 when there are no
            // statistics or an early step throws.
            totalCount = 0;
            workedCount = 0;
            confirmedCount = 0;
            try
            {
                awardGrid.SuspendLayout();
                awardGrid.Rows.Clear();
                // Columns are rebuilt as well as rows because the selected statistic bands in the
                // user configuration may differ from the previous call.
                awardGrid.Columns.Clear();
                if (statistics == null) return;

                awardGrid.Columns.Add(CodeColumn, CodeColumn);
                awardGrid.Columns.Add(NameColumn, NameColumn);
                awardGrid.Columns.Add(RegionColumn, RegionColumn);
                awardGrid.Columns.Add(PointsColumn, PointsColumn);
                // Band columns follow the order of SelectedStatisticBand and use the band name as
                // column name, which the row loop uses to find each cell.
                foreach (string band in Storage.TheUserConfiguration.SelectedStatisticBand)
                {
                    awardGrid.Columns.Add(band, band);
                    awardGrid.Columns[band].Width = 35;
                    awardGrid.Columns[band].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                }

                foreach (BratavexStatistic statistic in statistics)
                {
                    // Counting comes before the filter check, so the labels cover all summits
                    // while the grid may show fewer. Example: 10 summits, 3 worked, 1 confirmed,
                    // filter on: 3 rows, labels 3 / 10 and 1 / 3.
                    totalCount++;
                    if (statistic.WorkedStatus.Worked) workedCount++;
                    if (statistic.WorkedStatus.LotwAndQslConfirmed) confirmedCount++;
                    if (onlyWorkedCheckBox.Checked && !statistic.WorkedStatus.Worked) continue;

                    int rowIndex = awardGrid.Rows.Add();
                    awardGrid.Rows[rowIndex].Tag = statistic;
                    awardGrid.Rows[rowIndex].Cells[CodeColumn].Value = statistic.Bratavex.SummitCode;
                    awardGrid.Rows[rowIndex].Cells[NameColumn].Value = statistic.Bratavex.SummitName;
                    awardGrid.Rows[rowIndex].Cells[RegionColumn].Value = statistic.Bratavex.RegionName;
                    awardGrid.Rows[rowIndex].Cells[PointsColumn].Value = statistic.Bratavex.Points;
                    foreach (string band in Storage.TheUserConfiguration.SelectedStatisticBand)
                    {
                        Band bandStatistic = statistic.GetBand(band);
                        // Unworked bands stay blank and get no Tag, so clicking them opens
                        // nothing.
                        if (!bandStatistic.Worked) continue;
                        DataGridViewCell cell = awardGrid.Rows[rowIndex].Cells[band];
                        cell.Tag = bandStatistic;
                        switch (bandStatistic.WorkedStatus.QslAndLotwRcvdStatus)
                        {
                            case ReceivedStatusEnum.Verified:
                            case ReceivedStatusEnum.Submitted:
                            case ReceivedStatusEnum.Confirmed:
                                cell.Value = "C";
                                cell.Style.BackColor = Color.Lime;
                                break;
                            case ReceivedStatusEnum.Requested:
                                cell.Value = "R";
                                cell.Style.BackColor = Color.Gold;
                                break;
                            case ReceivedStatusEnum.Invalid:
                                cell.Value = "I";
                                cell.Style.BackColor = Color.Red;
                                break;
                            default:
                                cell.Value = "W";
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
            finally
            {
                awardGrid.ResumeLayout();
                // Written in finally so the labels are updated even when filling the grid fails,
                // with the counts reached so far.
                workedLabel.Text = workedCount + " / " + totalCount;
                confirmedLabel.Text = confirmedCount + " / " + workedCount;
            }
        }

        /// <summary>
        /// The summit of the contacts depends on the statistic: the own summit for activations,
        /// the other station's summit for chases and summit-to-summit contacts.
        /// </summary>
        private string SummitColumn()
        {
            // Only Activator selects the own-summit field; every other type value selects the
            // other station's field.
            return (BratavexStatEnum)statTypeComboBox.SelectedItem == BratavexStatEnum.Activator ? CommonConstants.AdifMyBratavexRef : CommonConstants.AdifBratavexRef;
        }

        private void awardGrid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (e.RowIndex < 0 || e.ColumnIndex < 0) return;
                BratavexStatistic statistic = awardGrid.Rows[e.RowIndex].Tag as BratavexStatistic;
                if (statistic == null) return;

                if (awardGrid.Columns[e.ColumnIndex].Name == CodeColumn)
                {
                    // The code is appended to the address with no separator or escaping; the
                    // return keeps a code-column click from ever opening the contact list.
                    if (!string.IsNullOrEmpty(mapsUrl)) Process.Start(mapsUrl + statistic.Bratavex.SummitCode);
                    return;
                }

                Band band = awardGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Tag as Band;
                // Cells without a Band in Tag are unworked bands or non-band columns.
                if (band == null) return;
                QueryParameters parameters = new QueryParameters();
                // Lists contacts whose summit field equals this row's code and whose band equals
                // the cell's band.
                parameters.Add(new QueryParameter("Summit", SummitColumn(), "=", statistic.Bratavex.SummitCode));
                parameters.Add(new QueryParameter("Band", CommonConstants.AdifBand, "=", band.BandName));
                using (FormShowQsl form = new FormShowQsl(parameters))
                {
                    // Relays are attached before ShowDialog so they are in place while the modal
                    // window runs; the using block disposes the window once it closes.
                    form.ContextMenuClickEvent += (action, qsoId) => ContextMenuClickEvent?.Invoke(action, qsoId);
                    form.ExportToAdifEvent += log => ExportToAdifEvent?.Invoke(log);
                    form.ExportToCSVEvent += log => ExportToCsvEvent?.Invoke(log);
                    form.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// The contacts made from a summit (activator) or with a station on a summit (chaser).
        /// </summary>
        private Log GetSummitLog(string summitColumn)
        {
            QueryParameters parameters = new QueryParameters();
            // Not equal to empty: every contact with this summit field filled in, whatever the
            // selected statistic type.
            parameters.Add(new QueryParameter("Summit", summitColumn, "<>", string.Empty));
            return DatabaseManagement.CurrentDatabase.GetLog(parameters);
        }

        private void exportActivatorButton_Click(object sender, EventArgs e)
        {
            try
            {
                if (DatabaseManagement.CurrentDatabase == null) return;
                ExportToBratavexActivatorEvent?.Invoke(GetSummitLog(CommonConstants.AdifMyBratavexRef));
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        private void exportChaserButton_Click(object sender, EventArgs e)
        {
            try
            {
                if (DatabaseManagement.CurrentDatabase == null) return;
                ExportToBratavexChaserEvent?.Invoke(GetSummitLog(CommonConstants.AdifBratavexRef));
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.splitContainer = new SplitContainer();
            this.statTypeComboBox = new ComboBox();
            this.calculateButton = new Button();
            this.onlyWorkedCheckBox = new CheckBox();
            this.exportActivatorButton = new Button();
            this.exportChaserButton = new Button();
            this.workedLabel = new Label();
            this.confirmedLabel = new Label();
            this.awardGrid = new DataGridView();
            ((ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            ((ISupportInitialize)(this.awardGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = DockStyle.Fill;
            this.splitContainer.FixedPanel = FixedPanel.Panel1;
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Orientation = Orientation.Horizontal;
            this.splitContainer.Panel1.Controls.Add(this.statTypeComboBox);
            this.splitContainer.Panel1.Controls.Add(this.calculateButton);
            this.splitContainer.Panel1.Controls.Add(this.onlyWorkedCheckBox);
            this.splitContainer.Panel1.Controls.Add(this.exportActivatorButton);
            this.splitContainer.Panel1.Controls.Add(this.exportChaserButton);
            this.splitContainer.Panel1.Controls.Add(this.workedLabel);
            this.splitContainer.Panel1.Controls.Add(this.confirmedLabel);
            this.splitContainer.Panel2.Controls.Add(this.awardGrid);
            this.splitContainer.Size = new Size(800, 500);
            this.splitContainer.SplitterDistance = 40;
            // 
            // statTypeComboBox
            // 
            this.statTypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.statTypeComboBox.Location = new Point(8, 8);
            this.statTypeComboBox.Name = "statTypeComboBox";
            this.statTypeComboBox.Size = new Size(100, 21);
            // 
            // calculateButton
            // 
            this.calculateButton.Location = new Point(116, 7);
            this.calculateButton.Name = "calculateButton";
            this.calculateButton.Size = new Size(80, 23);
            this.calculateButton.Text = "Calculate";
            this.calculateButton.Click += new EventHandler(this.calculateButton_Click);
            // 
            // onlyWorkedCheckBox
            // 
            this.onlyWorkedCheckBox.Location = new Point(204, 9);
            this.onlyWorkedCheckBox.Name = "onlyWorkedCheckBox";
            this.onlyWorkedCheckBox.Size = new Size(100, 20);
            this.onlyWorkedCheckBox.Text = "Only worked";
            this.onlyWorkedCheckBox.CheckedChanged += new EventHandler(this.onlyWorkedCheckBox_CheckedChanged);
            // 
            // exportActivatorButton
            // 
            this.exportActivatorButton.Location = new Point(312, 7);
            this.exportActivatorButton.Name = "exportActivatorButton";
            this.exportActivatorButton.Size = new Size(110, 23);
            this.exportActivatorButton.Text = "Export activator";
            this.exportActivatorButton.Click += new EventHandler(this.exportActivatorButton_Click);
            // 
            // exportChaserButton
            // 
            this.exportChaserButton.Location = new Point(430, 7);
            this.exportChaserButton.Name = "exportChaserButton";
            this.exportChaserButton.Size = new Size(110, 23);
            this.exportChaserButton.Text = "Export chaser";
            this.exportChaserButton.Click += new EventHandler(this.exportChaserButton_Click);
            // 
            // workedLabel
            // 
            this.workedLabel.Location = new Point(550, 11);
            this.workedLabel.Name = "workedLabel";
            this.workedLabel.Size = new Size(100, 16);
            // 
            // confirmedLabel
            // 
            this.confirmedLabel.Location = new Point(660, 11);
            this.confirmedLabel.Name = "confirmedLabel";
            this.confirmedLabel.Size = new Size(100, 16);
            // 
            // awardGrid
            // 
            this.awardGrid.AllowUserToAddRows = false;
            this.awardGrid.AllowUserToDeleteRows = false;
            this.awardGrid.BackgroundColor = SystemColors.Window;
            this.awardGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.awardGrid.Dock = DockStyle.Fill;
            this.awardGrid.MultiSelect = false;
            this.awardGrid.Name = "awardGrid";
            this.awardGrid.ReadOnly = true;
            this.awardGrid.RowHeadersVisible = false;
            this.awardGrid.SelectionMode = DataGridViewSelectionMode.CellSelect;
            this.awardGrid.CellClick += new DataGridViewCellEventHandler(this.awardGrid_CellClick);
            // 
            // BratavexAwardControl
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(this.splitContainer);
            this.Name = "BratavexAwardControl";
            this.Size = new Size(800, 500);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            ((ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            ((ISupportInitialize)(this.awardGrid)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
