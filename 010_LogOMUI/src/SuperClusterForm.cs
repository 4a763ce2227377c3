/*
 * Shows the spots of a downloaded super-cluster list in two views, a grid and a world map, and
 * lets the user filter them and pick one to work. A BackgroundWorker, started by the auto-refresh
 * check box and a one-minute timer, replaces Storage.Storage.TheSuperCluster through
 * HRDLogManagement.LoadSuperCluster, and its completion runs UpdateSuperClusterList on the UI
 * thread. That method marks each spot with worked and confirmed flags from
 * Storage.Storage.TheStatistics, filters and sorts them into _visibleSuperCluster, fills and
 * colors the grid, redraws the map and rebuilds the country filter. Each filter control's change
 * handler calls the same method, so filtering works on the last downloaded data without a new
 * download. Other parts of the program learn of connection changes, refreshes, picked spots and
 * newly spotted items through four private events reached through Add/Remove method pairs.
 */
#pragma warning disable 1591
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using GalvoTra.Storage;
using static GalvoTra.Storage.Notifications;
using LogOMUI.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Storage = GalvoTra.Storage;

namespace LogOMUI
{
    /// <summary>
    /// The form is hidden instead of closed in tabFormClosing, so one instance keeps its events,
    /// its worker, its built grid columns and its cached band list across showings, and subscribers
    /// stay attached until they remove themselves.
    /// </summary>
    public sealed class SuperClusterForm : FormBase
    {
        /// <summary>
        /// Raised by UpdateSuperClusterList after the grid rows are filled but before their cells
        /// are colored, so a handler sees the new row values without their final styles.
        /// </summary>
        public delegate void ClusterRefreshedHandler();
        /// <summary>
        /// grabMode is true when the worker reports at the start of a download and false once the
        /// grid has been rebuilt or auto refresh has been switched off, so a listener can tell a
        /// running download from a finished one.
        /// </summary>
        public delegate void ConnStateChangedHandler(ConnState state, bool grabMode);
        /// <summary>
        /// Both callers in this form, the map menu and the grid double click, pass an empty country
        /// list and grabMode true; the frequency comes either from the spot object or from parsing
        /// the grid's Frequency cell.
        /// </summary>
        public delegate void SpotRequestedHandler(string callsign, decimal frequency, string band, List<string> loggedQsoCountries, bool grabMode);
        /// <summary>
        /// Carries spots converted from SuperClusterItem by NewSuperClusterItemEvent, so listeners
        /// only deal with ClusterItem and never with the super-cluster type.
        /// </summary>
        public delegate void ClusterItemNotifiedHandler(ClusterItem clusterItem, NotificationSource source);

        /// <summary>
        /// The events are private so outside code can only subscribe through the Add/Remove methods
        /// below; standard delegate combination means a handler added twice is invoked twice and
        /// each Remove call takes out one copy.
        /// </summary>
        private event SpotRequestedHandler SpotRequested;
        private event ClusterRefreshedHandler ClusterRefreshed;
        private event ConnStateChangedHandler ConnStateChanged;
        private event ClusterItemNotifiedHandler ClusterItemNotified;

        /// <summary>
        /// Set on the first pass through the column-building block of UpdateSuperClusterList;
        /// Rows.Clear keeps columns, so this flag makes the named columns get added once per form
        /// instance.
        /// </summary>
        private bool _dgvInitialized;
        /// <summary>
        /// Written only by cbAutoRefresh_CheckedChanged; the worker reads it in DoWork and in its
        /// completion handler, so whatever state the check box last set is what listeners receive
        /// after each download.
        /// </summary>
        private ConnState _connState;
        /// <summary>
        /// Created in the constructor and reused for every download; tmClicked checks IsBusy before
        /// starting it again.
        /// </summary>
        private BackgroundWorker _loadSuperClusterBackgroundWorker;

        private IContainer components;
        private TabControl tabControl;
        private TabPage tabMap;
        private TabPage tabList;
        private SplitContainer splitContainer;
        private DataGridView _theDgv;
        private PictureBox _postCluster;
        private GroupBox grpFilter;
        private Button btnActualBand;
        private CheckBox cbDxcc;
        private CheckBox cbEmissionType;
        private Label lblBands;
        private ComboBox cbBands;
        private CheckBox cbComplete;
        private CheckBox cbMapOverlay;
        private ContextMenuStrip cmMap;
        private Label lblRefresh;
        private CheckBox cbAutoRefresh;
        private System.Windows.Forms.Timer refreshTimer;
        private ComboBox cbCountryFilter;
        private Label lblCountry;
        private Label lblSearch;
        private TextBox txtSearch;
        private CheckBox cbDigi;
        private CheckBox cbSsb;
        private CheckBox cbCw;

        /// <summary>
        /// Filtered and sorted subset of the stored super cluster, replaced on each refresh; the
        /// map drawing and the map click lookup both read it, so they show the same spots as the
        /// grid.
        /// </summary>
        private SuperClusterItems _visibleSuperCluster = new SuperClusterItems();

        /// <summary>
        /// Draws the map with spots; its MapUpdatedEvent is hooked in the constructor to redraw the
        /// picture box.
        /// </summary>
        private ImageManagement _theImageManagement = new ImageManagement();
        /// <summary>
        /// Copy of the configured cluster bands last loaded into cbBands; LoadClusterBand compares
        /// against it to skip rebuilding the combo when the configuration has not changed. It is
        /// copied item by item so that later edits to the configured list show up as a difference.
        /// </summary>
        private List<string> _tempClusterBands = new List<string>();

        /// <summary>
        /// Performs the super-cluster download for the worker and raises ClusterSpottedEvent, which
        /// tabFormLoad forwards through NewSuperClusterItemEvent.
        /// </summary>
        private HRDLogManagement _hrdLogManagement = new HRDLogManagement();

        /// <summary>
        /// Builds the controls first because the handlers hooked here refer to them, then wires the
        /// map redraw and the download worker.
        /// </summary>
        public SuperClusterForm()
        {
            InitializeComponent();
            GridViewExtensions.SetNonPublicProperty(_theDgv, true);
            // When the image manager reports a new map, the picture is redrawn from the current
            // _visibleSuperCluster and the overlay check box, without refiltering the spot list.
            _theImageManagement.MapUpdatedEvent += new ImageManagement.MapUpdatedHandler(() =>
            {
                UpdateWorldMap();
            });
            _loadSuperClusterBackgroundWorker = new BackgroundWorker();
            // DoWork runs on a thread-pool thread, so the work handler only downloads and stores
            // data and leaves all control updates to the completion handler.
            _loadSuperClusterBackgroundWorker.DoWork += new DoWorkEventHandler(LoadSuperCluster_bwLoadFile_DoWork); ;
            // Because the worker is started from the UI thread, the completion handler runs back
            // on that thread and may touch controls. It runs also when DoWork caught a download
            // error, in which case the grid is rebuilt from the unchanged stored data; the status
            // is then reported with grabMode false.
            _loadSuperClusterBackgroundWorker.RunWorkerCompleted += (s, be) =>
            {
                UpdateSuperClusterList();
                ClusterConnectionStatus(_connState, false);
            };
        }

        /// <summary>
        /// Subscribes a handler to SpotRequested, which fires when the user double-clicks a grid
        /// row or picks a spot from the map menu.
        /// </summary>
        public void AddSpotRequested(SpotRequestedHandler handler)
        {
            SpotRequested += handler;
        }

        public void RemoveSpotRequested(SpotRequestedHandler handler)
        {
            SpotRequested -= handler;
        }

        /// <summary>
        /// Subscribes to the refresh notification raised after each grid rebuild.
        /// </summary>
        public void AddRowsRefreshed(ClusterRefreshedHandler handler)
        {
            ClusterRefreshed += handler;
        }

        public void RemoveRowsRefreshed(ClusterRefreshedHandler handler)
        {
            ClusterRefreshed -= handler;
        }

        /// <summary>
        /// Subscribes to connection-state reports; a handler may be called on the worker thread,
        /// see ClusterConnectionStatus.
        /// </summary>
        public void AddConnStateChanged(ConnStateChangedHandler handler)
        {
            ConnStateChanged += handler;
        }

        public void RemoveConnStateChanged(ConnStateChangedHandler handler)
        {
            ConnStateChanged -= handler;
        }

        /// <summary>
        /// Subscribes to newly spotted items forwarded from HRDLogManagement.
        /// </summary>
        public void AddClusterItemNotified(ClusterItemNotifiedHandler handler)
        {
            ClusterItemNotified += handler;
        }

        public void RemoveClusterItemNotified(ClusterItemNotifiedHandler handler)
        {
            ClusterItemNotified -= handler;
        }

        /// <summary>
        /// Handler for HRDLogManagement.ClusterSpottedEvent, hooked in tabFormLoad; the conversion
        /// with ToClusterItem happens only when at least one listener is attached.
        /// </summary>
        void NewSuperClusterItemEvent(SuperClusterItem item, NotificationSource source)
        {
            if (ClusterItemNotified != null)
            {
                ClusterItemNotified.Invoke(item.ToClusterItem(), source);
            }
        }

        /// <summary>
        /// Called from DoWork on the worker thread and from the UI thread, so ConnStateChanged
        /// handlers run on whichever thread called this and must marshal to the UI themselves
        /// before touching controls.
        /// </summary>
        private void ClusterConnectionStatus(ConnState state, bool grabMode)
        {
            if(ConnStateChanged != null)
            {
                ConnStateChanged.Invoke(state, grabMode);
            }
        }

        /// <summary>
        /// Runs on each activation of the form; rebuilds the band combo from the configured cluster
        /// bands while keeping the band the user had selected, if that band is still configured.
        /// </summary>
        private void LoadClusterBand()
        {
            try
            {
                // No need to apply filters if nothing has changed!
                if (Functions.CompareList(_tempClusterBands, Storage.Storage.TheUserConfiguration.SelectedClusterBand))
                {
                    return;
                }

                LogWriter.Write("Cluster Bands aus Config laden", LogWriter.Log4OmLogLevel.Debug);

                // The cache is updated before the combo is rebuilt, so a later failure in the
                // rebuild does not cause a retry on the next activation unless the configuration
                // changes again.
                _tempClusterBands.Clear();
                foreach (string s in Storage.Storage.TheUserConfiguration.SelectedClusterBand)
                {
                    _tempClusterBands.Add(s);
                }
                // Reads the old selection only when the combo already has items; on the first call
                // it is empty and the empty string is used, which selects the blank first item
                // below.
                string buffer = string.Empty;
                if (cbBands.Items.Count > 0)
                {
                    buffer = cbBands.Text;
                }
                cbBands.Items.Clear();
                // The blank first entry stands for no band; tmClicked requests "ALL" when the
                // combo text is empty.
                cbBands.Items.Add(string.Empty);
                foreach (string p in Storage.Storage.TheUserConfiguration.SelectedClusterBand)
                {
                    cbBands.Items.Add(p);
                }
                try
                {
                    // A real selection change raises cbBands_SelectedIndexChanged, which refreshes
                    // the grid. Example: configured bands change from 20m and 40m to 40m and 80m
                    // while 20m was selected; FindStringExact returns -1, so the blank item at
                    // index 0 is chosen.
                    cbBands.SelectedIndex = cbBands.FindStringExact(buffer);
                    if (cbBands.SelectedIndex < 0)
                    {
                        cbBands.SelectedIndex = 0;
                    }
                }
                catch
                {
                    cbBands.SelectedIndex = 0;
                }
                LogWriter.Write("Cluster Bands aus Config geladen.", LogWriter.Log4OmLogLevel.Debug);
            }
            catch (Exception ex)
            {
                cbBands.Items.Clear();
                cbBands.SelectedIndex = 0;
                LogWriter.Write("SuperCluster -- LoadClusterBand : Fehler!", ex);
                // Errors are always written to the log; the message box appears only in debug
                // mode.
                if (Storage.Storage.DebugMode)
                {
                    MessageBox.Show(ex.Message, "GalvoTra", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Rebuilds the grid from the stored super cluster: marks worked and confirmed flags,
        /// filters and sorts into _visibleSuperCluster, builds the columns once, fills the rows,
        /// raises ClusterRefreshed, colors cells by the user's visualization setting, redraws the
        /// map, restores the scroll position and rebuilds the country filter. It runs on the UI
        /// thread from the worker completion, from each filter handler and from form load, and
        /// keeps errors inside, logging them.
        /// </summary>
        private void UpdateSuperClusterList()
        {
            try
            {
                // Defaults of 0 put the grid back at the top when no cell is displayed;
                // FirstDisplayedCell is null on an empty grid, and the resulting exception is
                // swallowed by the empty catch.
                int rowIndex = 0;
                int columnIndex = 0;
                try
                {
                    rowIndex = _theDgv.FirstDisplayedCell.RowIndex;
                    columnIndex = _theDgv.FirstDisplayedCell.ColumnIndex;
                }
                catch
                {
                }

                // Layout is suspended while rows are replaced and resumed in the outer finally, so
                // it is resumed even when the refresh fails part way.
                _theDgv.SuspendLayout();
                // Only rows are cleared; the columns created on the first run stay in place and
                // are reused.
                _theDgv.Rows.Clear();
                // The flags are set on every item of the stored cluster, before filtering, so
                // items outside the current filter are marked as well.
                foreach(SuperClusterItem x in Storage.Storage.TheSuperCluster)
                {
                    // Per-band and per-mode flags are assigned only for countries marked as worked
                    // in the statistics; for unworked countries only CountryWorked is set here.
                    Statistic us = Storage.Storage.TheStatistics.GetCountry(x.Country);
                    x.CountryWorked = us.Worked;

                    if (us.Worked)
                    {
                        // If the band lookup or any status read throws, the remaining assignments
                        // for this item are skipped silently and the item keeps whatever values it
                        // already had.
                        try
                        {
                            Band b = us.GetBand(x.Band);
                            x.CountryBandWorked = b.Worked;

                            x.QslConfirmed = us.WorkedStatus.QslConfirmed;
                            x.EqslConfirmed = us.WorkedStatus.EqslConfirmed;
                            x.LotwConfirmed = us.WorkedStatus.LotwConfirmed;
                            x.QslConfirmedOnBand = b.WorkedStatus.QslConfirmed;
                            x.EqslConfirmedOnBand = b.WorkedStatus.EqslConfirmed;
                            x.LotwConfirmedOnBand = b.WorkedStatus.LotwConfirmed;

                            // The emission type selects which mode block of the statistics is
                            // copied. Example: a CW spot on 20m gets its on-mode flags from the
                            // country's Cw status and its mode-on-band flags from the 20m band's
                            // Cw status.
                            switch (x.EmissionType)
                            {
                                case BandPlanEmissionTypeEnum.CW:
                                    x.CountryModeWorked = us.WorkedStatus.Cw.Worked;
                                    x.QslConfirmedOnMode = us.WorkedStatus.Cw.QslConfirmed;
                                    x.EqslConfirmedOnMode = us.WorkedStatus.Cw.EqslConfirmed;
                                    x.LotwConfirmedOnMode = us.WorkedStatus.Cw.LotwConfirmed;
                                    x.CountryModeOnBandWorked = b.WorkedStatus.Cw.Worked;
                                    x.QslConfirmedModeOnBand = b.WorkedStatus.Cw.QslConfirmed;
                                    x.EqslConfirmedModeOnBand = b.WorkedStatus.Cw.EqslConfirmed;
                                    x.LotwConfirmedModeOnBand = b.WorkedStatus.Cw.LotwConfirmed;
                                    break;
                                case BandPlanEmissionTypeEnum.DIGITAL:
                                    x.CountryModeWorked = us.WorkedStatus.Digital.Worked;
                                    x.QslConfirmedOnMode = us.WorkedStatus.Digital.QslConfirmed;
                                    x.EqslConfirmedOnMode = us.WorkedStatus.Digital.EqslConfirmed;
                                    x.LotwConfirmedOnMode = us.WorkedStatus.Digital.LotwConfirmed;
                                    x.CountryModeOnBandWorked = b.WorkedStatus.Digital.Worked;
                                    x.QslConfirmedModeOnBand = b.WorkedStatus.Digital.QslConfirmed;
                                    x.EqslConfirmedModeOnBand = b.WorkedStatus.Digital.EqslConfirmed;
                                    x.LotwConfirmedModeOnBand = b.WorkedStatus.Digital.LotwConfirmed;
                                    break;
                                case BandPlanEmissionTypeEnum.PHONE:
                                    x.CountryModeWorked = us.WorkedStatus.Phone.Worked;
                                    x.QslConfirmedOnMode = us.WorkedStatus.Phone.QslConfirmed;
                                    x.EqslConfirmedOnMode = us.WorkedStatus.Phone.EqslConfirmed;
                                    x.LotwConfirmedOnMode = us.WorkedStatus.Phone.LotwConfirmed;
                                    x.CountryModeOnBandWorked = b.WorkedStatus.Phone.Worked;
                                    x.QslConfirmedModeOnBand = b.WorkedStatus.Phone.QslConfirmed;
                                    x.EqslConfirmedModeOnBand = b.WorkedStatus.Phone.EqslConfirmed;
                                    x.LotwConfirmedModeOnBand = b.WorkedStatus.Phone.LotwConfirmed;
                                    break;
                                // Emission types other than CW, DIGITAL and PHONE get every mode
                                // flag cleared, so such spots are colored as not worked whenever
                                // the coloring below looks at mode flags.
                                default:
                                    x.CountryModeWorked = false;
                                    x.QslConfirmedOnMode = false;
                                    x.EqslConfirmedOnMode = false;
                                    x.LotwConfirmedOnMode = false;
                                    x.CountryModeOnBandWorked = false;
                                    x.QslConfirmedModeOnBand = false;
                                    x.EqslConfirmedModeOnBand = false;
                                    x.LotwConfirmedModeOnBand = false;
                                    break;
                            }
                        }
                        catch
                        {
                        }
                    }
                }

                {
                    // Builds the list of emission types passed to GetFiltered from the three mode
                    // check boxes.
                    List<BandPlanEmissionTypeEnum> emissionTypes = new List<BandPlanEmissionTypeEnum>();
                    if (cbCw.Checked)
                    {
                        emissionTypes.Add(BandPlanEmissionTypeEnum.CW);
                    }
                    // cbDigi adds PHONE and cbSsb adds DIGITAL; tabFormLoad restores the boxes
                    // from ModeFilters with the same pairing, so both places must be changed
                    // together.
                    if (cbDigi.Checked)
                    {
                        emissionTypes.Add(BandPlanEmissionTypeEnum.PHONE);
                    }
                    if (cbSsb.Checked)
                    {
                        emissionTypes.Add(BandPlanEmissionTypeEnum.DIGITAL);
                    }
                    // With no mode box checked the list holds UNDEFINED instead of staying empty,
                    // so GetFiltered always receives at least one entry.
                    if (emissionTypes.Count == 0)
                    {
                        emissionTypes.Add(BandPlanEmissionTypeEnum.UNDEFINED);
                    }

                    // The search text is upper-cased and trimmed and the country text trimmed
                    // before filtering; the band argument is the combo text, which is empty when
                    // the blank band item is selected.
                    _visibleSuperCluster = Storage.Storage.TheSuperCluster.GetFiltered(emissionTypes, cbComplete.Checked, cbEmissionType.Checked, cbBands.Text, cbDxcc.Checked, Storage.Storage.TheUserConfiguration.SelectedClusterBand, txtSearch.Text.ToUpper().Trim(), cbCountryFilter.Text.Trim());
                    // Rows are added in this sorted order; the grid itself does no sorting here.
                    _visibleSuperCluster.Sort();

                    // Generate DGV-Content first time if form is opened
                    if (!_dgvInitialized)
                    {
                        // The flag is set before the columns are added, so if adding a column
                        // throws, the block is not retried on the next refresh.
                        _dgvInitialized = true;
                        // Hides any columns that already exist on the grid, so only the named
                        // columns added below are shown.
                        foreach (var pColumn in _theDgv.Columns)
                        {
                            ((DataGridViewColumn)pColumn).Visible = false;
                        }

                        // pIndex fixes the display order in the sequence the columns are added.
                        // Hidden check-box columns still hold the boolean values the coloring code
                        // below reads by name, so renaming a column means changing the fill loop
                        // and every coloring branch as well.
                        int pIndex = 0;

                        _theDgv.Columns.Add("LastQSO", "LastQSO");
                        _theDgv.Columns["LastQSO"].Visible = true;
                        _theDgv.Columns["LastQSO"].HeaderText = "Last QSO";
                        _theDgv.Columns["LastQSO"].DisplayIndex = pIndex++;

                        _theDgv.Columns.Add("Station", "Station");
                        // Only the Station column gets a bold cell style; the other columns use
                        // the grid defaults and the alternating-row style from
                        // InitializeComponent.
                        DataGridViewCellStyle boldStationName = new DataGridViewCellStyle();
                        boldStationName.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold);
                        _theDgv.Columns["Station"].Visible = true;
                        _theDgv.Columns["Station"].HeaderText = "Station";
                        _theDgv.Columns["Station"].DefaultCellStyle = boldStationName;
                        _theDgv.Columns["Station"].DisplayIndex = pIndex++;

                        _theDgv.Columns.Add("Country", "Country");
                        _theDgv.Columns["Country"].Visible = true;
                        _theDgv.Columns["Country"].HeaderText = "Country";
                        _theDgv.Columns["Country"].DisplayIndex = pIndex++;

                        _theDgv.Columns.Add("SpottedBy", "SpottedBy");
                        _theDgv.Columns["SpottedBy"].Visible = true;
                        _theDgv.Columns["SpottedBy"].HeaderText = "SpottedBy";
                        _theDgv.Columns["SpottedBy"].DisplayIndex = pIndex++;

                        _theDgv.Columns.Add("Frequency", "Frequency");
                        _theDgv.Columns["Frequency"].Visible = true;
                        _theDgv.Columns["Frequency"].HeaderText = "Frequency";
                        _theDgv.Columns["Frequency"].DisplayIndex = pIndex++;

                        _theDgv.Columns.Add("Band", "Band");
                        _theDgv.Columns["Band"].Visible = true;
                        _theDgv.Columns["Band"].HeaderText = "Band";
                        _theDgv.Columns["Band"].DisplayIndex = pIndex++;

                        _theDgv.Columns.Add("Mode", "Mode");
                        _theDgv.Columns["Mode"].Visible = true;
                        _theDgv.Columns["Mode"].HeaderText = "Mode";
                        _theDgv.Columns["Mode"].DisplayIndex = pIndex++;

                        _theDgv.Columns.Add("Emission Type", "Emission Type");
                        _theDgv.Columns["Emission Type"].Visible = true;
                        _theDgv.Columns["Emission Type"].HeaderText = "Emission Type";
                        _theDgv.Columns["Emission Type"].DisplayIndex = pIndex++;

                        {
                            // The hidden check-box columns carry booleans; their Value turns into
                            // "True" or "False" through ToString, which is what Boolean.Parse
                            // reads during coloring.
                            DataGridViewCheckBoxColumn newColumn = new DataGridViewCheckBoxColumn();
                            newColumn.Name = "CountryWorked";
                            _theDgv.Columns.Add(newColumn);
                            _theDgv.Columns["CountryWorked"].Visible = false;
                            _theDgv.Columns["CountryWorked"].HeaderText = "CountryWorked";
                            _theDgv.Columns["CountryWorked"].DisplayIndex = pIndex++;
                        }

                        {
                            DataGridViewCheckBoxColumn newColumn = new DataGridViewCheckBoxColumn();
                            newColumn.Name = "StationWorked";
                            _theDgv.Columns.Add(newColumn);
                            _theDgv.Columns["StationWorked"].Visible = false;
                            _theDgv.Columns["StationWorked"].HeaderText = "Station worked";
                            _theDgv.Columns["StationWorked"].DisplayIndex = pIndex++;

                            _theDgv.Columns.Add("Continent", "Continent");
                            _theDgv.Columns["Continent"].Visible = false;
                            _theDgv.Columns["Continent"].HeaderText = "Continent";
                            _theDgv.Columns["Continent"].DisplayIndex = pIndex++;

                            {
                                DataGridViewCheckBoxColumn newColumn2 = new DataGridViewCheckBoxColumn();
                                newColumn2.Name = "Highlighted";
                                _theDgv.Columns.Add(newColumn2);
                                _theDgv.Columns["Highlighted"].Visible = false;
                                _theDgv.Columns["Highlighted"].HeaderText = "Highlighted";
                                _theDgv.Columns["Highlighted"].DisplayIndex = pIndex++;

                                _theDgv.Columns.Add("Locator", "Locator");
                                _theDgv.Columns["Locator"].Visible = true;
                                _theDgv.Columns["Locator"].HeaderText = "Locator";
                                _theDgv.Columns["Locator"].DisplayIndex = pIndex++;

                                {
                                    DataGridViewCheckBoxColumn newColumn3 = new DataGridViewCheckBoxColumn();
                                    newColumn3.Name = "CountryBandWorked";
                                    _theDgv.Columns.Add(newColumn3);
                                    _theDgv.Columns["CountryBandWorked"].Visible = false;
                                    _theDgv.Columns["CountryBandWorked"].HeaderText = "Band worked";
                                    _theDgv.Columns["CountryBandWorked"].DisplayIndex = pIndex++;
                                }

                                {
                                    DataGridViewCheckBoxColumn newColumn4 = new DataGridViewCheckBoxColumn();
                                    newColumn4.Name = "CountryModeWorked";
                                    _theDgv.Columns.Add(newColumn4);
                                    _theDgv.Columns["CountryModeWorked"].Visible = false;
                                    _theDgv.Columns["CountryModeWorked"].HeaderText = "CountryModeWorked";
                                    _theDgv.Columns["CountryModeWorked"].DisplayIndex = pIndex++;
                                }

                                {
                                    DataGridViewCheckBoxColumn newColumn5 = new DataGridViewCheckBoxColumn();
                                    newColumn5.Name = "CountryModeOnBandWorked";
                                    _theDgv.Columns.Add(newColumn5);
                                    _theDgv.Columns["CountryModeOnBandWorked"].Visible = false;
                                    _theDgv.Columns["CountryModeOnBandWorked"].HeaderText = "CountryModeOnBandWorked";
                                    _theDgv.Columns["CountryModeOnBandWorked"].DisplayIndex = pIndex++;
                                }

                                {
                                    DataGridViewCheckBoxColumn newColumn6 = new DataGridViewCheckBoxColumn();
                                    newColumn6.Name = "LotwUser";
                                    _theDgv.Columns.Add(newColumn6);
                                    _theDgv.Columns["LotwUser"].Visible = false;
                                    _theDgv.Columns["LotwUser"].HeaderText = "LoTW";
                                    _theDgv.Columns["LotwUser"].DisplayIndex = pIndex++;
                                }

                                {
                                    DataGridViewCheckBoxColumn newColumn7 = new DataGridViewCheckBoxColumn();
                                    newColumn7.Name = "qslconfirmed";
                                    _theDgv.Columns.Add(newColumn7);
                                    _theDgv.Columns["qslconfirmed"].Visible = false;
                                    _theDgv.Columns["qslconfirmed"].HeaderText = "QSL confirmed";
                                    _theDgv.Columns["qslconfirmed"].DisplayIndex = pIndex++;
                                }

                                {
                                    DataGridViewCheckBoxColumn newColumn8 = new DataGridViewCheckBoxColumn();
                                    newColumn8.Name = "eqslconfirmed";
                                    _theDgv.Columns.Add(newColumn8);
                                    _theDgv.Columns["eqslconfirmed"].Visible = false;
                                    _theDgv.Columns["eqslconfirmed"].HeaderText = "e-QSL confirmed";
                                    _theDgv.Columns["eqslconfirmed"].DisplayIndex = pIndex++;
                                }

                                {
                                    DataGridViewCheckBoxColumn newColumn9 = new DataGridViewCheckBoxColumn();
                                    newColumn9.Name = "lotwconfirmed";
                                    _theDgv.Columns.Add(newColumn9);
                                    _theDgv.Columns["lotwconfirmed"].Visible = false;
                                    _theDgv.Columns["lotwconfirmed"].HeaderText = "EQSL confirmed";
                                    _theDgv.Columns["lotwconfirmed"].DisplayIndex = pIndex++;
                                }

                                {
                                    DataGridViewCheckBoxColumn newColumn10 = new DataGridViewCheckBoxColumn();
                                    newColumn10.Name = "qslconfirmedOnBand";
                                    _theDgv.Columns.Add(newColumn10);
                                    _theDgv.Columns["qslconfirmedOnBand"].Visible = false;
                                    _theDgv.Columns["qslconfirmedOnBand"].HeaderText = "QSL confirmed on band";
                                    _theDgv.Columns["qslconfirmedOnBand"].DisplayIndex = pIndex++;
                                }

                                {
                                    DataGridViewCheckBoxColumn newColumn11 = new DataGridViewCheckBoxColumn();
                                    newColumn11.Name = "eqslconfirmedOnBand";
                                    _theDgv.Columns.Add(newColumn11);
                                    _theDgv.Columns["eqslconfirmedOnBand"].Visible = false;
                                    _theDgv.Columns["eqslconfirmedOnBand"].HeaderText = "eQSL confirmed on band";
                                    _theDgv.Columns["eqslconfirmedOnBand"].DisplayIndex = pIndex++;
                                }

                                {
                                    DataGridViewCheckBoxColumn newColumn12 = new DataGridViewCheckBoxColumn();
                                    newColumn12.Name = "lotwconfirmedOnBand";
                                    _theDgv.Columns.Add(newColumn12);
                                    _theDgv.Columns["lotwconfirmedOnBand"].Visible = false;
                                    _theDgv.Columns["lotwconfirmedOnBand"].HeaderText = "EQSL confirmed on band";
                                    _theDgv.Columns["lotwconfirmedOnBand"].DisplayIndex = pIndex++;
                                }

                                {
                                    DataGridViewCheckBoxColumn newColumn13 = new DataGridViewCheckBoxColumn();
                                    newColumn13.Name = "qslconfirmedOnMode";
                                    _theDgv.Columns.Add(newColumn13);
                                    _theDgv.Columns["qslconfirmedOnMode"].Visible = false;
                                    _theDgv.Columns["qslconfirmedOnMode"].HeaderText = "QSL confirmed";
                                    _theDgv.Columns["qslconfirmedOnMode"].DisplayIndex = pIndex++;
                                }

                                {
                                    DataGridViewCheckBoxColumn newColumn14 = new DataGridViewCheckBoxColumn();
                                    newColumn14.Name = "eqslconfirmedOnMode";
                                    _theDgv.Columns.Add(newColumn14);
                                    _theDgv.Columns["eqslconfirmedOnMode"].Visible = false;
                                    _theDgv.Columns["eqslconfirmedOnMode"].HeaderText = "EQSL confirmed";
                                    _theDgv.Columns["eqslconfirmedOnMode"].DisplayIndex = pIndex++;
                                }

                                {
                                    DataGridViewCheckBoxColumn newColumn15 = new DataGridViewCheckBoxColumn();
                                    newColumn15.Name = "lotwconfirmedOnMode";
                                    _theDgv.Columns.Add(newColumn15);
                                    _theDgv.Columns["lotwconfirmedOnMode"].Visible = false;
                                    _theDgv.Columns["lotwconfirmedOnMode"].HeaderText = "EQSL confirmed on band";
                                    _theDgv.Columns["lotwconfirmedOnMode"].DisplayIndex = pIndex++;
                                }

                                {
                                    DataGridViewCheckBoxColumn newColumn18 = new DataGridViewCheckBoxColumn();
                                    newColumn18.Name = "qslconfirmedModeBand";
                                    _theDgv.Columns.Add(newColumn18);
                                    _theDgv.Columns["qslconfirmedModeBand"].Visible = false;
                                    _theDgv.Columns["qslconfirmedModeBand"].HeaderText = "qslconfirmedModeBand";
                                    _theDgv.Columns["qslconfirmedModeBand"].DisplayIndex = pIndex++;
                                }

                                {
                                    DataGridViewCheckBoxColumn newColumn19 = new DataGridViewCheckBoxColumn();
                                    newColumn19.Name = "eqslconfirmedModeBand";
                                    _theDgv.Columns.Add(newColumn19);
                                    _theDgv.Columns["eqslconfirmedModeBand"].Visible = false;
                                    _theDgv.Columns["eqslconfirmedModeBand"].HeaderText = "eqslconfirmedModeBand";
                                    _theDgv.Columns["eqslconfirmedModeBand"].DisplayIndex = pIndex++;
                                }

                                {
                                    DataGridViewCheckBoxColumn newColumn20 = new DataGridViewCheckBoxColumn();
                                    newColumn20.Name = "lotwconfirmedModeBand";
                                    _theDgv.Columns.Add(newColumn20);
                                    _theDgv.Columns["lotwconfirmedModeBand"].Visible = false;
                                    _theDgv.Columns["lotwconfirmedModeBand"].HeaderText = "lotwconfirmedModeBand";
                                    _theDgv.Columns["lotwconfirmedModeBand"].DisplayIndex = pIndex++;
                                }
                            }

                            // BearingSP is added last and stays visible; it shows both bearings in
                            // one text cell.
                            _theDgv.Columns.Add("BearingSP", "BearingSP");
                            _theDgv.Columns["BearingSP"].Visible = true;
                            _theDgv.Columns["BearingSP"].HeaderText = "BearingSP";
                            _theDgv.Columns["BearingSP"].DisplayIndex = pIndex++;

                            // This runs while the grid has no rows, so the widths are fitted to
                            // the header texts only and are not recomputed for later row contents.
                            _theDgv.AutoResizeColumns();
                        }
                    }
                    // One grid row per visible spot; every named column gets a value so the
                    // coloring pass can read each cell without checking for a missing column.
                    foreach (var pItem in _visibleSuperCluster)
                    {
                        int pRow = _theDgv.Rows.Add();
                        // Only the time of day is shown; the date part of LastQSO is dropped by
                        // the "HH:mm" format.
                        _theDgv.Rows[pRow].Cells["LastQSO"].Value = pItem.LastQSO.ToString("HH:mm");
                        _theDgv.Rows[pRow].Cells["Station"].Value = pItem.Callsign;
                        _theDgv.Rows[pRow].Cells["Country"].Value = pItem.Country;
                        // The SpottedBy cell shows the spot's data-quality value as text; that
                        // text also picks the cell's background color further down.
                        _theDgv.Rows[pRow].Cells["SpottedBy"].Value = pItem.InformationDataQuality.ToString();
                        _theDgv.Rows[pRow].Cells["Frequency"].Value = pItem.Frequency;
                        _theDgv.Rows[pRow].Cells["Band"].Value = pItem.Band;
                        _theDgv.Rows[pRow].Cells["Mode"].Value = pItem.Mode;
                        _theDgv.Rows[pRow].Cells["Emission Type"].Value = pItem.EmissionType.ToString();
                        _theDgv.Rows[pRow].Cells["CountryWorked"].Value = pItem.CountryWorked;
                        _theDgv.Rows[pRow].Cells["StationWorked"].Value = pItem.StationWorked;
                        _theDgv.Rows[pRow].Cells["Continent"].Value = pItem.Continent;
                        _theDgv.Rows[pRow].Cells["Highlighted"].Value = pItem.Highlighted;
                        _theDgv.Rows[pRow].Cells["Locator"].Value = pItem.Locator;
                        _theDgv.Rows[pRow].Cells["CountryBandWorked"].Value = pItem.CountryBandWorked;
                        _theDgv.Rows[pRow].Cells["CountryModeWorked"].Value = pItem.CountryModeWorked;
                        _theDgv.Rows[pRow].Cells["CountryModeOnBandWorked"].Value = pItem.CountryModeOnBandWorked;
                        _theDgv.Rows[pRow].Cells["LotwUser"].Value = pItem.LotwUser;
                        _theDgv.Rows[pRow].Cells["qslconfirmed"].Value = pItem.QslConfirmed;
                        _theDgv.Rows[pRow].Cells["eqslconfirmed"].Value = pItem.EqslConfirmed;
                        _theDgv.Rows[pRow].Cells["lotwconfirmed"].Value = pItem.LotwConfirmed;
                        _theDgv.Rows[pRow].Cells["qslconfirmedOnBand"].Value = pItem.QslConfirmedOnBand;
                        _theDgv.Rows[pRow].Cells["eqslconfirmedOnBand"].Value = pItem.EqslConfirmedOnBand;
                        _theDgv.Rows[pRow].Cells["lotwconfirmedOnBand"].Value = pItem.LotwConfirmedOnBand;
                        _theDgv.Rows[pRow].Cells["qslconfirmedOnMode"].Value = pItem.QslConfirmedOnMode;
                        _theDgv.Rows[pRow].Cells["eqslconfirmedOnMode"].Value = pItem.EqslConfirmedOnMode;
                        _theDgv.Rows[pRow].Cells["lotwconfirmedOnMode"].Value = pItem.LotwConfirmedOnMode;
                        _theDgv.Rows[pRow].Cells["qslconfirmedModeBand"].Value = pItem.QslConfirmedModeOnBand;
                        _theDgv.Rows[pRow].Cells["eqslconfirmedModeBand"].Value = pItem.EqslConfirmedModeOnBand;
                        _theDgv.Rows[pRow].Cells["lotwconfirmedModeBand"].Value = pItem.LotwConfirmedModeOnBand;
                        // Joins both bearings into one string. Example: short path 45 and long
                        // path 225 give "45° / 225°".
                        _theDgv.Rows[pRow].Cells["BearingSP"].Value = pItem.BearingShortPath + "° / " + pItem.BearingLongPath + "°";
                    }

                    // Raised once per refresh, after the rows are filled and before they are
                    // colored.
                    if (ClusterRefreshed != null)
                    {
                        ClusterRefreshed.Invoke();
                    }

                    // DGV-Einfärbungen
                    foreach (DataGridViewRow dr in _theDgv.Rows)
                    {
                        // Each of the five visualization modes is tested in its own if; the
                        // setting holds one value, so at most one block recolors the Country, Band
                        // and Emission Type cells. A value matching none of them leaves those
                        // cells in their default style.
                        if (Storage.Storage.TheUserConfiguration.ClusterVisualizationBy == ClusterVisualization.Country)
                        {
                            // Boolean.Parse reads the text of the boolean stored above; the cell
                            // value must not be null, otherwise the parse throws and the outer
                            // catch ends the whole refresh.
                            if (Boolean.Parse(dr.Cells["CountryWorked"].Value.ToString()))
                            {
                                dr.Cells["Country"].Style.BackColor = Storage.Storage.TheUserConfiguration.ColorWorked;
                                dr.Cells["Country"].Style.ForeColor = Storage.Storage.TheUserConfiguration.ForeColorWorked;
                            }
                            else
                            {
                                dr.Cells["Country"].Style.BackColor = Storage.Storage.TheUserConfiguration.ColorUnworked;
                                dr.Cells["Country"].Style.ForeColor = Storage.Storage.TheUserConfiguration.ForeColorUnworked;
                            }

                            // Color DGV-Band
                            if (Boolean.Parse((dr.Cells["CountryBandWorked"].Value.ToString())) == true)
                            {
                                dr.Cells["Band"].Style.BackColor = Storage.Storage.TheUserConfiguration.ColorWorked;
                                dr.Cells["Band"].Style.ForeColor = Storage.Storage.TheUserConfiguration.ForeColorWorked;
                            }
                            else
                            {
                                dr.Cells["Band"].Style.BackColor = Storage.Storage.TheUserConfiguration.ColorBandNotWorked;
                                dr.Cells["Band"].Style.ForeColor = Storage.Storage.TheUserConfiguration.ForeColorBandNotWorked;
                            }

                            // Mode
                            if (Storage.Storage.TheUserConfiguration.ClusterModeOnBand == true)
                            {
                                if (Boolean.Parse(dr.Cells["CountryModeOnBandWorked"].Value.ToString()) == true)
                                {
                                    dr.Cells["Emission Type"].Style.BackColor = Storage.Storage.TheUserConfiguration.ColorWorked;
                                    dr.Cells["Emission Type"].Style.ForeColor = Storage.Storage.TheUserConfiguration.ForeColorWorked;
                                }
                                else
                                {
                                    dr.Cells["Emission Type"].Style.BackColor = Storage.Storage.TheUserConfiguration.ColorBandNotWorked;
                                    dr.Cells["Emission Type"].Style.ForeColor = Storage.Storage.TheUserConfiguration.ForeColorBandNotWorked;
                                }
                            }
                            else
                            {
                                if (Boolean.Parse(dr.Cells["CountryModeWorked"].Value.ToString()) == true)
                                {
                                    dr.Cells["Emission Type"].Style.BackColor = Storage.Storage.TheUserConfiguration.ColorWorked;
                                    dr.Cells["Emission Type"].Style.ForeColor = Storage.Storage.TheUserConfiguration.ForeColorWorked;
                                }
                                else
                                {
                                    dr.Cells["Emission Type"].Style.BackColor = Storage.Storage.TheUserConfiguration.ColorBandNotWorked;
                                    dr.Cells["Emission Type"].Style.ForeColor = Storage.Storage.TheUserConfiguration.ForeColorBandNotWorked;
                                }
                            }
                        }

                        // Same three-cell layout as the Country mode, but driven by paper-QSL
                        // confirmation flags instead of worked flags.
                        if (Storage.Storage.TheUserConfiguration.ClusterVisualizationBy == ClusterVisualization.QSL)
                        {
                            if (Boolean.Parse(dr.Cells["qslconfirmed"].Value.ToString()) == true)
                            {
                                dr.Cells["Country"].Style.BackColor = Storage.Storage.TheUserConfiguration.ColorWorked;
                                dr.Cells["Country"].Style.ForeColor = Storage.Storage.TheUserConfiguration.ForeColorWorked;
                            }
                            else
                            {
                                dr.Cells["Country"].Style.BackColor = Storage.Storage.TheUserConfiguration.ColorUnworked;
                                dr.Cells["Country"].Style.ForeColor = Storage.Storage.TheUserConfiguration.ForeColorUnworked;
                            }

                            // Color DGV-Band
                            if (Boolean.Parse((dr.Cells["qslconfirmedOnBand"].Value.ToString())) == true)
                            {
                                dr.Cells["Band"].Style.BackColor = Storage.Storage.TheUserConfiguration.ColorWorked;
                                dr.Cells["Band"].Style.ForeColor = Storage.Storage.TheUserConfiguration.ForeColorWorked;
                            }
                            else
                            {
                                dr.Cells["Band"].Style.BackColor = Storage.Storage.TheUserConfiguration.ColorBandNotWorked;
                                dr.Cells["Band"].Style.ForeColor = Storage.Storage.TheUserConfiguration.ForeColorBandNotWorked;
                            }

                            // Mode
                            if (Storage.Storage.TheUserConfiguration.ClusterModeOnBand == true)
                            {
                                if (Boolean.Parse(dr.Cells["qslconfirmedModeBand"].Value.ToString()) == true)
                                {
                                    dr.Cells["Emission Type"].Style.BackColor = Storage.Storage.TheUserConfiguration.ColorWorked;
                                    dr.Cells["Emission Type"].Style.ForeColor = Storage.Storage.TheUserConfiguration.ForeColorWorked;
                                }
                                else
                                {
                                    dr.Cells["Emission Type"].Style.BackColor = Storage.Storage.TheUserConfiguration.ColorBandNotWorked;
                                    dr.Cells["Emission Type"].Style.ForeColor = Storage.Storage.TheUserConfiguration.ForeColorBandNotWorked;
                                }
                            }
                            else
                            {
                                if (Boolean.Parse(dr.Cells["qslconfirmedOnMode"].Value.ToString()) == true)
                                {
                                    dr.Cells["Emission Type"].Style.BackColor = Storage.Storage.TheUserConfiguration.ColorWorked;
                                    dr.Cells["Emission Type"].Style.ForeColor = Storage.Storage.TheUserConfiguration.ForeColorWorked;
                                }
                                else
                                {
                                    dr.Cells["Emission Type"].Style.BackColor = Storage.Storage.TheUserConfiguration.ColorBandNotWorked;
                                    dr.Cells["Emission Type"].Style.ForeColor = Storage.Storage.TheUserConfiguration.ForeColorBandNotWorked;
                                }
                            }
                        }

                        // Same layout driven by the eQSL confirmation flags.
                        if (Storage.Storage.TheUserConfiguration.ClusterVisualizationBy == ClusterVisualization.EQSL)
                        {
                            if (Boolean.Parse(dr.Cells["eqslconfirmed"].Value.ToString()) == true)
                            {
                                dr.Cells["Country"].Style.BackColor = Storage.Storage.TheUserConfiguration.ColorWorked;
                                dr.Cells["Country"].Style.ForeColor = Storage.Storage.TheUserConfiguration.ForeColorWorked;
                            }
                            else
                            {
                                dr.Cells["Country"].Style.BackColor = Storage.Storage.TheUserConfiguration.ColorUnworked;
                                dr.Cells["Country"].Style.ForeColor = Storage.Storage.TheUserConfiguration.ForeColorUnworked;
                            }

                            // Color DGV-Band
                            if (Boolean.Parse((dr.Cells["eqslconfirmedOnBand"].Value.ToString())) == true)
                            {
                                dr.Cells["Band"].Style.BackColor = Storage.Storage.TheUserConfiguration.ColorWorked;
                                dr.Cells["Band"].Style.ForeColor = Storage.Storage.TheUserConfiguration.ForeColorWorked;
                            }
                            else
                            {
                                dr.Cells["Band"].Style.BackColor = Storage.Storage.TheUserConfiguration.ColorBandNotWorked;
                                dr.Cells["Band"].Style.ForeColor = Storage.Storage.TheUserConfiguration.ForeColorBandNotWorked;
                            }

                            // Mode
                            if (Storage.Storage.TheUserConfiguration.ClusterModeOnBand == true)
                            {
                                if (Boolean.Parse(dr.Cells["eqslconfirmedModeBand"].Value.ToString()) == true)
                                {
                                    dr.Cells["Emission Type"].Style.BackColor = Storage.Storage.TheUserConfiguration.ColorWorked;
                                    dr.Cells["Emission Type"].Style.ForeColor = Storage.Storage.TheUserConfiguration.ForeColorWorked;
                                }
                                else
                                {
                                    dr.Cells["Emission Type"].Style.BackColor = Storage.Storage.TheUserConfiguration.ColorBandNotWorked;
                                    dr.Cells["Emission Type"].Style.ForeColor = Storage.Storage.TheUserConfiguration.ForeColorBandNotWorked;
                                }
                            }
                            else
                            {
                                if (Boolean.Parse(dr.Cells["eqslconfirmedOnMode"].Value.ToString()) == true)
                                {
                                    dr.Cells["Emission Type"].Style.BackColor = Storage.Storage.TheUserConfiguration.ColorWorked;
                                    dr.Cells["Emission Type"].Style.ForeColor = Storage.Storage.TheUserConfiguration.ForeColorWorked;
                                }
                                else
                                {
                                    dr.Cells["Emission Type"].Style.BackColor = Storage.Storage.TheUserConfiguration.ColorBandNotWorked;
                                    dr.Cells["Emission Type"].Style.ForeColor = Storage.Storage.TheUserConfiguration.ForeColorBandNotWorked;
                                }
                            }
                        }

                        // Same layout driven by the LoTW confirmation flags.
                        if (Storage.Storage.TheUserConfiguration.ClusterVisualizationBy == ClusterVisualization.LOTW)
                        {
                            if (Boolean.Parse(dr.Cells["lotwconfirmed"].Value.ToString()) == true)
                            {
                                dr.Cells["Country"].Style.BackColor = Storage.Storage.TheUserConfiguration.ColorWorked;
                                dr.Cells["Country"].Style.ForeColor = Storage.Storage.TheUserConfiguration.ForeColorWorked;
                            }
                            else
                            {
                                dr.Cells["Country"].Style.BackColor = Storage.Storage.TheUserConfiguration.ColorUnworked;
                                dr.Cells["Country"].Style.ForeColor = Storage.Storage.TheUserConfiguration.ForeColorUnworked;
                            }

                            // Color DGV-Band
                            if (Boolean.Parse((dr.Cells["lotwconfirmedOnBand"].Value.ToString())) == true)
                            {
                                dr.Cells["Band"].Style.BackColor = Storage.Storage.TheUserConfiguration.ColorWorked;
                                dr.Cells["Band"].Style.ForeColor = Storage.Storage.TheUserConfiguration.ForeColorWorked;
                            }
                            else
                            {
                                dr.Cells["Band"].Style.BackColor = Storage.Storage.TheUserConfiguration.ColorBandNotWorked;
                                dr.Cells["Band"].Style.ForeColor = Storage.Storage.TheUserConfiguration.ForeColorBandNotWorked;
                            }

                            // Mode
                            if (Storage.Storage.TheUserConfiguration.ClusterModeOnBand == true)
                            {
                                if (Boolean.Parse(dr.Cells["lotwconfirmedModeBand"].Value.ToString()) == true)
                                {
                                    dr.Cells["Emission Type"].Style.BackColor = Storage.Storage.TheUserConfiguration.ColorWorked;
                                    dr.Cells["Emission Type"].Style.ForeColor = Storage.Storage.TheUserConfiguration.ForeColorWorked;
                                }
                                else
                                {
                                    dr.Cells["Emission Type"].Style.BackColor = Storage.Storage.TheUserConfiguration.ColorBandNotWorked;
                                    dr.Cells["Emission Type"].Style.ForeColor = Storage.Storage.TheUserConfiguration.ForeColorBandNotWorked;
                                }
                            }
                            else
                            {
                                if (Boolean.Parse(dr.Cells["lotwconfirmedOnMode"].Value.ToString()) == true)
                                {
                                    dr.Cells["Emission Type"].Style.BackColor = Storage.Storage.TheUserConfiguration.ColorWorked;
                                    dr.Cells["Emission Type"].Style.ForeColor = Storage.Storage.TheUserConfiguration.ForeColorWorked;
                                }
                                else
                                {
                                    dr.Cells["Emission Type"].Style.BackColor = Storage.Storage.TheUserConfiguration.ColorBandNotWorked;
                                    dr.Cells["Emission Type"].Style.ForeColor = Storage.Storage.TheUserConfiguration.ForeColorBandNotWorked;
                                }
                            }
                        }

                        // Either a LoTW or a paper-QSL confirmation counts. Example: lotwconfirmed
                        // false and qslconfirmed true still give the Country cell the worked
                        // colors.
                        if (Storage.Storage.TheUserConfiguration.ClusterVisualizationBy == ClusterVisualization.LOTW_QSL)
                        {
                            if (Boolean.Parse(dr.Cells["lotwconfirmed"].Value.ToString()) == true || Boolean.Parse(dr.Cells["qslconfirmed"].Value.ToString()) == true)
                            {
                                dr.Cells["Country"].Style.BackColor = Storage.Storage.TheUserConfiguration.ColorWorked;
                                dr.Cells["Country"].Style.ForeColor = Storage.Storage.TheUserConfiguration.ForeColorWorked;
                            }
                            else
                            {
                                dr.Cells["Country"].Style.BackColor = Storage.Storage.TheUserConfiguration.ColorUnworked;
                                dr.Cells["Country"].Style.ForeColor = Storage.Storage.TheUserConfiguration.ForeColorUnworked;
                            }

                            // Color DGV-Band
                            if (Boolean.Parse((dr.Cells["lotwconfirmedOnBand"].Value.ToString())) == true || Boolean.Parse(dr.Cells["qslconfirmedOnBand"].Value.ToString()) == true)
                            {
                                dr.Cells["Band"].Style.BackColor = Storage.Storage.TheUserConfiguration.ColorWorked;
                                dr.Cells["Band"].Style.ForeColor = Storage.Storage.TheUserConfiguration.ForeColorWorked;
                            }
                            else
                            {
                                dr.Cells["Band"].Style.BackColor = Storage.Storage.TheUserConfiguration.ColorBandNotWorked;
                                dr.Cells["Band"].Style.ForeColor = Storage.Storage.TheUserConfiguration.ForeColorBandNotWorked;
                            }

                            // Mode
                            if (Storage.Storage.TheUserConfiguration.ClusterModeOnBand == true)
                            {
                                if (Boolean.Parse(dr.Cells["lotwconfirmedModeBand"].Value.ToString()) == true || Boolean.Parse(dr.Cells["qslconfirmedModeBand"].Value.ToString()) == true)
                                {
                                    dr.Cells["Emission Type"].Style.BackColor = Storage.Storage.TheUserConfiguration.ColorWorked;
                                    dr.Cells["Emission Type"].Style.ForeColor = Storage.Storage.TheUserConfiguration.ForeColorWorked;
                                }
                                else
                                {
                                    dr.Cells["Emission Type"].Style.BackColor = Storage.Storage.TheUserConfiguration.ColorBandNotWorked;
                                    dr.Cells["Emission Type"].Style.ForeColor = Storage.Storage.TheUserConfiguration.ForeColorBandNotWorked;
                                }
                            }
                            else
                            {
                                if (Boolean.Parse(dr.Cells["lotwconfirmedOnMode"].Value.ToString()) == true || Boolean.Parse(dr.Cells["qslconfirmedOnMode"].Value.ToString()) == true)
                                {
                                    dr.Cells["Emission Type"].Style.BackColor = Storage.Storage.TheUserConfiguration.ColorWorked;
                                    dr.Cells["Emission Type"].Style.ForeColor = Storage.Storage.TheUserConfiguration.ForeColorWorked;
                                }
                                else
                                {
                                    dr.Cells["Emission Type"].Style.BackColor = Storage.Storage.TheUserConfiguration.ColorBandNotWorked;
                                    dr.Cells["Emission Type"].Style.ForeColor = Storage.Storage.TheUserConfiguration.ForeColorBandNotWorked;
                                }
                            }
                        }


                        // The station cell is colored from the text of StationWorked: "Real" takes
                        // the not-worked pair, "Qrz" the worked pair and "QrzBand" the
                        // worked-on-band pair; any other text leaves the Station cell in its
                        // default style.
                        switch (dr.Cells["StationWorked"].Value.ToString())
                        {
                            case "Real":
                                dr.Cells["Station"].Style.BackColor = Storage.Storage.TheUserConfiguration.ColorUserNotWorked;
                                dr.Cells["Station"].Style.ForeColor = Storage.Storage.TheUserConfiguration.ForeColorUserNotWorked;
                                break;

                            case "Qrz":
                                dr.Cells["Station"].Style.BackColor = Storage.Storage.TheUserConfiguration.ColorUserWorked;
                                dr.Cells["Station"].Style.ForeColor = Storage.Storage.TheUserConfiguration.ForeColorUserWorked;
                                break;

                            case "QrzBand":
                                dr.Cells["Station"].Style.BackColor = Storage.Storage.TheUserConfiguration.ColorUserWorkedOnBand;
                                dr.Cells["Station"].Style.ForeColor = Storage.Storage.TheUserConfiguration.ForeColorUserWorkedOnBand;
                                break;
                        }

                        // Compared upper-cased, so the boolean's "True" text matches and marks the
                        // LastQSO time in red.
                        if (dr.Cells["LotwUser"].Value.ToString().ToUpper() == "TRUE")
                        {
                            dr.Cells["LastQSO"].Style.ForeColor = Color.Red;
                        }


                        // The data-quality text is upper-cased before matching. Example: "Band"
                        // becomes "BAND" and gets light green; any unmatched value falls to the
                        // white default.
                        switch (dr.Cells["SpottedBy"].Value.ToString().ToUpper())
                        {
                            case "DX":
                            case "NO":
                                dr.Cells["SpottedBy"].Style.BackColor = Color.White;
                                break;

                            case "WORKED":
                                dr.Cells["SpottedBy"].Style.BackColor = Color.LightGray;
                                break;

                            case "QRZ":
                                dr.Cells["SpottedBy"].Style.BackColor = Color.Gold;
                                break;

                            case "BAND":
                                dr.Cells["SpottedBy"].Style.BackColor = Color.LightGreen;
                                break;

                            case "TRUE":
                                dr.Cells["SpottedBy"].Style.BackColor = Color.Cyan;
                                break;

                            default:
                                dr.Cells["SpottedBy"].Style.BackColor = Color.White;
                                break;
                        }

                    }

                    // The map is redrawn after the grid, from the same filtered list, so both
                    // views show the same spots.
                    UpdateWorldMap();

                    try
                    {
                        // Restores the scroll position saved before the rows were cleared.
                        // Example: the first displayed row was 40 and the new list has 30 rows;
                        // the indexer throws, the exception is ignored and the grid stays at the
                        // top.
                        if (_theDgv.Rows.Count > 0)
                        {
                            _theDgv.FirstDisplayedCell = _theDgv.Rows[rowIndex].Cells[columnIndex];
                        }
                    }
                    catch (Exception)
                    {
                        //just do nothing - its not necessary to deal with this exception
                    }


                    // Select land filter in UI
                    try
                    {
                        // The old country text is kept before the list is cleared so it can be
                        // selected again afterwards.
                        string bufferCombo = cbCountryFilter.Text;
                        // The handler is detached so clearing and refilling the combo does not
                        // call this method again from inside itself; the finally block reattaches
                        // it even when the rebuild fails.
                        cbCountryFilter.SelectedIndexChanged -= CountryFilter_SelectedIndexChanged;
                        cbCountryFilter.Items.Clear();
                        cbCountryFilter.Items.Add(string.Empty);
                        // Filters again with the same settings but no country, so the list offers
                        // every country that the other filters would show, not only the currently
                        // selected one.
                        var pTempFilteredSuperCluster = Storage.Storage.TheSuperCluster.GetFiltered(emissionTypes, cbComplete.Checked, cbEmissionType.Checked, cbBands.Text, cbDxcc.Checked, Storage.Storage.TheUserConfiguration.SelectedClusterBand, txtSearch.Text.ToUpper().Trim(), string.Empty);
                        foreach (var pItem in pTempFilteredSuperCluster)
                        {
                            // FindStringExact skips countries already listed, so each country
                            // appears once no matter how many spots it has.
                            if (cbCountryFilter.FindStringExact(pItem.Country) == -1)
                            {
                                cbCountryFilter.Items.Add(pItem.Country);
                            }
                        }

                        // Vorherigen Eintrag wiederherstellen
                        try
                        {
                            // Reselects the earlier country; when it is no longer listed, the
                            // blank first item is chosen, which means no country filter from the
                            // next refresh on.
                            cbCountryFilter.SelectedIndex = cbCountryFilter.FindStringExact(bufferCombo);
                            if (cbCountryFilter.SelectedIndex == -1)
                            {
                                cbCountryFilter.SelectedIndex = 0;
                            }
                        }
                        catch
                        {
                            cbCountryFilter.SelectedIndex = 0;
                        }

                    }
                    catch
                    {
                        // do not show any exceptions to the user
                    }
                    finally
                    {
                        cbCountryFilter.SelectedIndexChanged += CountryFilter_SelectedIndexChanged;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged always and shown to the user only in debug mode; the finally
                // below still resumes grid layout.
                LogWriter.Write("SuperCluster -- UpdateSuperClusterList : Fehler!", ex);
                if (Storage.Storage.DebugMode)
                {
                    MessageBox.Show(ex.Message, "GalvoTra", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            finally
            {
                _theDgv.ResumeLayout();
            }
        }

        /// <summary>
        /// Draws the visible spots onto the sun-lit world map, first merging an overlay image into
        /// the map when the overlay box is checked; on any error the plain sun map is shown
        /// instead.
        /// </summary>
        private void UpdateWorldMap()
        {
            try
            {
                if (cbMapOverlay.Checked)
                {
                    string filename = @"images/rec_worldmap_mainsquares.gif";
                    // The overlay is built from the user's grid square, the selected band text and
                    // the configured image link; the out parameter overwrites filename, and the
                    // merged image becomes the base for the spot drawing.
                    Image bitmapOverlay = _theImageManagement.MergeImage(Storage.Storage.TheWorldImageWithSun,
                                                                      Storage.Storage.TheUserConfiguration.My_gridsquare,
                                                                      cbBands.Text,
                                                                      Settings.Default.HRDImageLink.ToString(), out filename);
                    _postCluster.Image = _theImageManagement.SetSuperClusterImage(_visibleSuperCluster, bitmapOverlay);
                }
                else
                {
                    _postCluster.Image = _theImageManagement.SetSuperClusterImage(_visibleSuperCluster, Storage.Storage.TheWorldImageWithSun);
                }
            }
            catch (Exception ex)
            {
                // Any failure in merging or drawing falls back to the map without spots, so the
                // picture box never keeps a half-drawn image.
                _postCluster.Image = Storage.Storage.TheWorldImageWithSun;
                LogWriter.Write("Error on HRDLogManagement.MergeImageIntoWorldmap()", ex);
            }
        }

        /// <summary>
        /// cbEmissionType can be changed only while cbComplete is checked; the refresh below
        /// applies the new state at once.
        /// </summary>
        void cbComplete_CheckedChanged(object sender, EventArgs e)
        {
            if (cbComplete.Checked == true)
            {
                cbEmissionType.Enabled = true;
            }
            else
            {
                cbEmissionType.Enabled = false;
            }
            UpdateSuperClusterList();
        }

        /// <summary>
        /// Refiltering alone: changing the band does not start a download here, but the next timer
        /// tick builds its request from the new band text.
        /// </summary>
        void cbBands_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateSuperClusterList();
        }

        /// <summary>
        /// A full refresh is run so the map is redrawn with or without the overlay.
        /// </summary>
        void cbMapOverlay_CheckedChanged(object sender, EventArgs e)
        {
            UpdateSuperClusterList();
        }

        /// <summary>
        /// Shared by cbDxcc and cbEmissionType; both only refilter the data already downloaded.
        /// </summary>
        void ClusterVisibilityFilter_CheckedChanged(object sender, EventArgs e)
        {
            UpdateSuperClusterList();
        }

        /// <summary>
        /// Shared by the three mode check boxes, whose states become the emission-type list in
        /// UpdateSuperClusterList.
        /// </summary>
        void EmmissionFilter_CheckedChanged(object sender, EventArgs e)
        {
            UpdateSuperClusterList();
        }

        /// <summary>
        /// Runs on each keystroke, so every typed character refilters and redraws grid and map.
        /// </summary>
        void SearchFilter_TextChanged(object sender, EventArgs e)
        {
            UpdateSuperClusterList();
        }

        /// <summary>
        /// Detached and reattached by UpdateSuperClusterList while it rebuilds the country list, so
        /// only user changes reach this handler.
        /// </summary>
        void CountryFilter_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateSuperClusterList();
        }

        /// <summary>
        /// Selects the band the rest of the program reports as current; a real selection change
        /// refreshes the grid through cbBands_SelectedIndexChanged. When that band is not listed,
        /// FindStringExact returns -1 and the combo is left with no selection.
        /// </summary>
        private void btnActualBand_Click(object sender, EventArgs e)
        {
            try
            {
                cbBands.SelectedIndex = cbBands.FindStringExact(Storage.Storage.ActualBand);
            }
            catch (Exception ex)
            {
                LogWriter.Write("SCForm -- btnActualBand_Click : Fehler!", ex);
            }
        }

        /// <summary>
        /// Turning auto refresh on starts a download at once and then one per timer tick; turning
        /// it off stops the timer and reports Disconnected immediately.
        /// </summary>
        private void cbAutoRefresh_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (cbAutoRefresh.Checked)
                {
                    // The state is set before tmClicked so the worker reports Connected for this
                    // first download.
                    _connState = ConnState.Connected;
                    tmClicked();
                    refreshTimer.Enabled = true;
                    cbAutoRefresh.Image = ImageResources.GetImage186();
                }
                else
                {
                    refreshTimer.Enabled = false;
                    // A download already running is not cancelled; its completion later reports
                    // the state stored here, which is Disconnected.
                    cbAutoRefresh.Image = ImageResources.GetImage185();
                    _connState = ConnState.Disconnected;
                    ClusterConnectionStatus(_connState, false);
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write("SCForm -- cbAutoRefresh_CheckedChanged : Fehler!", ex);
            }
        }

        /// <summary>
        /// On a mouse release over the map, lists the visible spots near the click point in the map
        /// menu, widening the search radius in steps until something is found.
        /// </summary>
        private void postCluster_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                SuperClusterItem newItem;
                // The click point is turned into a position string from the picture box size and
                // the mouse coordinates; it is then used as the second locator for the distance
                // calculation.
                string posKm = new ImageManagement().GetClickPosition(((PictureBox)sender).Width, ((PictureBox)sender).Height, e.X, e.Y);
                // The menu is rebuilt on every release, so it reflects the current visible spots;
                // the first entry is a disabled header with no Tag, which cmMap_ItemClicked
                // ignores.
                cmMap.Items.Clear();
                {
                    ToolStripMenuItem subItem = new ToolStripMenuItem();
                    subItem.Enabled = false;
                    subItem.ForeColor = Color.Black;
                    subItem.Text = "Cluster DX in vicinity";
                    cmMap.Items.Add(subItem);
                }

                // Radii of 250, 500, 750 and 1000 in the units of MaidenheadLocator.Distance.
                // Example: spots at distances 300 and 600; the 250 pass finds nothing, the 500
                // pass adds the 300 spot and the loop stops, so the 600 spot is not listed.
                for (int pDistance = 250; pDistance <= 1000; pDistance += 250)
                {
                    foreach (var pItem in _visibleSuperCluster)
                    {
                        double pCurrentDxToClikPointDistance = 0;
                        if (string.IsNullOrEmpty(pItem.Locator))
                        {
                            pCurrentDxToClikPointDistance = MaidenheadLocator.Distance(pItem.Locator, posKm);
                        }
                        else
                        {
                            pCurrentDxToClikPointDistance = MaidenheadLocator.Distance(pItem.Locator, posKm);
                        }
                        
                        if (pCurrentDxToClikPointDistance <= pDistance)
                        {
                            // A clone goes into the Tag, so the menu entry keeps its spot data
                            // even after a later refresh replaces _visibleSuperCluster.
                            newItem = (SuperClusterItem)pItem.Clone();
                            ToolStripMenuItem si = new ToolStripMenuItem();
                            si.Text = pItem.Callsign + " " + pItem.Country + " " + pItem.Band + " " + pItem.Frequency.ToString().Trim() + "kHz";
                            si.Tag = newItem;
                            si.Name = pItem.Callsign;
                            // Icon choice in priority order: highlighted spot; seen within the
                            // last five minutes on a band not worked; seen within five minutes on
                            // a worked band; older on a band not worked. Older spots on a worked
                            // band get no icon.
                            if (pItem.Highlighted)
                            {
                                si.Image = ImageResources.GetImage188();
                            }
                            else if ((DateTime.UtcNow.AddMinutes(-5) < newItem.LastQSO) && (newItem.CountryBandWorked == false))
                            {
                                si.Image = ImageResources.GetImage190();
                            }
                            else if ((DateTime.UtcNow.AddMinutes(-5) < newItem.LastQSO) && (newItem.CountryBandWorked == true))
                            {
                                si.Image = ImageResources.GetImage035();
                            }
                            else if (newItem.CountryBandWorked == false)
                            {
                                si.Image = ImageResources.GetImage078();
                            }

                            // Entries are added while the menu holds at most 21 items, so it ends
                            // with the header plus at most 21 spots.
                            if (cmMap.Items.Count <= 21)
                            {
                                cmMap.Items.Add(si);
                            }
                        }
                    }
                    // Any spot entry beyond the header ends the widening, so only the smallest
                    // radius that finds spots is listed.
                    if (cmMap.Items.Count > 1)
                    {
                        break;
                    }
                }

                // The menu is shown only when at least one spot was found; with the header alone
                // nothing is shown.
                if (cmMap.Items.Count > 1)
                {
                    ((PictureBox)sender).ContextMenuStrip.Show((PictureBox)sender, e.Location);
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write("Error on postCluster_MouseUp", ex);
            }
        }

        /// <summary>
        /// Sends the picked spot to SpotRequested; entries without a SuperClusterItem Tag, such as
        /// the header, are ignored.
        /// </summary>
        private void cmMap_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            try
            {
                if (e.ClickedItem.Tag == null || e.ClickedItem.Tag.GetType() != typeof(SuperClusterItem))
                {
                    return;
                }

                SuperClusterItem item = (SuperClusterItem)e.ClickedItem.Tag;
                if (SpotRequested != null)
                {
                    SpotRequested.Invoke(item.Callsign, item.Frequency, item.Band, new List<string>(), true);
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write("Error on cmMap_ItemClicked", ex);
            }
        }

        /// <summary>
        /// Sends the double-clicked row's callsign, frequency and band to SpotRequested; the header
        /// row has index -1 and is skipped. The frequency round-trips through text, since the cell
        /// holds the decimal and it is parsed back with the same culture.
        /// </summary>
        private void _theDgv_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (e.RowIndex == -1)
                    return;

                SpotRequested.Invoke(_theDgv.Rows[e.RowIndex].Cells["Station"].Value.ToString(),
                                    Decimal.Parse(_theDgv.Rows[e.RowIndex].Cells["Frequency"].Value.ToString()),
                                    _theDgv.Rows[e.RowIndex].Cells["Band"].Value.ToString(),
                                    new List<string>(),
                                        true);
            }
            catch (Exception ex)
            {
                LogWriter.Write("Error on _theDgv_CellDoubleClick", ex);
            }
        }

        /// <summary>
        /// Fires every 60000 ms, the interval set in InitializeComponent, while auto refresh is on.
        /// </summary>
        private void refreshTimerTick_Tick(object sender, EventArgs e)
        {
            tmClicked();
        }

        /// <summary>
        /// Starts a download unless one is still running, because RunWorkerAsync on a busy
        /// BackgroundWorker throws. The request is the configured super-cluster address followed by
        /// the band text, for example "20m", or by "ALL" when no band is selected.
        /// </summary>
        private void tmClicked()
        {
            try
            {
                if(_loadSuperClusterBackgroundWorker != null && _loadSuperClusterBackgroundWorker.IsBusy)
                {
                    return;
                }

                if (string.IsNullOrEmpty(cbBands.Text))
                {
                    _loadSuperClusterBackgroundWorker.RunWorkerAsync(Settings.Default.HrdLogSuperCluster + "ALL");
                }
                else
                {
                    _loadSuperClusterBackgroundWorker.RunWorkerAsync(Settings.Default.HrdLogSuperCluster + cbBands.Text.Trim());
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write("SCForm -- tmClicked : Fehler!", ex);
            }
        }

        /// <summary>
        /// Runs on the worker thread: reports the stored state with grabMode true, then replaces
        /// the stored super cluster with the downloaded list. On failure the exception is logged
        /// and the previous list stays in place for the completion handler to display.
        /// </summary>
        private void LoadSuperCluster_bwLoadFile_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                ClusterConnectionStatus(_connState, true);
                Storage.Storage.TheSuperCluster = _hrdLogManagement.LoadSuperCluster(e.Argument.ToString());
            }
            catch (Exception ex)
            {
                LogWriter.Write("SCForm -- LoadSuperCluster_bwLoadFile_DoWork - Unable to load super cluster - failed.", ex);
            }
        }

        /// <summary>
        /// Closing is cancelled and the form hidden, after its position is stored in the user
        /// configuration, so it can be shown again with its state intact.
        /// </summary>
        private void tabFormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                Storage.Storage.TheUserConfiguration.FormPositions.AddLocation(this);
                e.Cancel = true;
                Hide();
            }
            catch (Exception ex)
            {
                LogWriter.Write("SCForm -- tabFormClosing : Fehler!", ex);
            }
        }


        /// <summary>
        /// One-time setup on first load: restores the saved form position, hooks spotted-item
        /// forwarding, shows the plain map, opens the list tab, restores the mode check boxes and
        /// fills the grid.
        /// </summary>
        private void tabFormLoad(object sender, EventArgs e)
        {
            try
            {
                LogWriter.Write("SCForm -- tabFormLoad : Starten", LogWriter.Log4OmLogLevel.Info);
                // Activated is detached while the saved form status is applied and hooked again
                // afterwards, so that step does not run LoadClusterBand through tabFormActivated.
                this.Activated -= tabFormActivated;
                Storage.Storage.TheUserConfiguration.FormPositions.UpdateFormStatus(this);
                this.Activated += tabFormActivated;

                _hrdLogManagement.ClusterSpottedEvent += new HRDLogManagement.ClusterSpottedHandler(NewSuperClusterItemEvent);

                _postCluster.Image = Storage.Storage.TheWorldImageWithSun;
                // Index 1 is the list tab, which holds the grid and the filter box; index 0 is the
                // map.
                tabControl.SelectedIndex = 1;

                // Each assignment that changes a check box raises EmmissionFilter_CheckedChanged
                // and refreshes the grid; the explicit call below refreshes once more so the grid
                // is filled even when no box changed.
                cbCw.Checked = Storage.Storage.TheUserConfiguration.ModeFilters.Contains(BandPlanEmissionTypeEnum.CW);
                cbSsb.Checked = Storage.Storage.TheUserConfiguration.ModeFilters.Contains(BandPlanEmissionTypeEnum.DIGITAL);
                cbDigi.Checked = Storage.Storage.TheUserConfiguration.ModeFilters.Contains(BandPlanEmissionTypeEnum.PHONE);

                UpdateSuperClusterList();

                LogWriter.Write("SCForm -- tabFormLoad : Gestartet", LogWriter.Log4OmLogLevel.Info);
            }
            catch (Exception ex)
            {
                LogWriter.Write("SCForm -- tabFormLoad : Fehler!", ex);
            }
        }

        /// <summary>
        /// Shown fires once, the first time the form is displayed.
        /// </summary>
        private void SuperClusterForm_Shown(object sender, EventArgs e)
        {
            base.Fix(this);
        }

        /// <summary>
        /// F1 switches to the map tab and F2 to the list tab.
        /// </summary>
        private void SuperClusterForm_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                switch (e.KeyCode)
                {
                    case Keys.F1:
                        tabControl.SelectedIndex = 0;
                        break;
                    case Keys.F2:
                        tabControl.SelectedIndex = 1;
                        break;
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write("SCForm -- KeyDown : Fehler!", ex);
            }
        }

        /// <summary>
        /// Each activation rechecks the configured cluster bands, so band changes made elsewhere
        /// show up when the user returns to this form.
        /// </summary>
        private void tabFormActivated(object sender, EventArgs e)
        {
            LoadClusterBand();
        }

        /// <summary>
        /// The components container disposes the context menu and the refresh timer, both created
        /// with it in InitializeComponent.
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
        /// Builds and wires the controls: the list tab holds a split container with the read-only,
        /// single-row-select grid and the filter group, the map tab holds the picture box with
        /// cmMap as its context menu, and the refresh timer gets a one-minute interval. cbBands and
        /// cbCountryFilter are drop-down lists, so their Text can only be one of their items, which
        /// UpdateSuperClusterList relies on when it passes that text to the filter.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SuperClusterForm));
            DataGridViewCellStyle alternatingRowsStyle = new DataGridViewCellStyle();
            splitContainer = new SplitContainer();
            _theDgv = new DataGridView();
            grpFilter = new GroupBox();
            cbDigi = new CheckBox();
            cbSsb = new CheckBox();
            cbCw = new CheckBox();
            cbCountryFilter = new ComboBox();
            btnActualBand = new Button();
            lblCountry = new Label();
            cbDxcc = new CheckBox();
            lblSearch = new Label();
            cbEmissionType = new CheckBox();
            txtSearch = new TextBox();
            lblRefresh = new Label();
            lblBands = new Label();
            cbAutoRefresh = new CheckBox();
            cbMapOverlay = new CheckBox();
            cbBands = new ComboBox();
            cbComplete = new CheckBox();
            tabControl = new TabControl();
            tabMap = new TabPage();
            _postCluster = new PictureBox();
            cmMap = new ContextMenuStrip(components);
            tabList = new TabPage();
            refreshTimer = new System.Windows.Forms.Timer(components);
            ((ISupportInitialize)splitContainer).BeginInit();
            splitContainer.Panel1.SuspendLayout();
            splitContainer.Panel2.SuspendLayout();
            splitContainer.SuspendLayout();
            ((ISupportInitialize)_theDgv).BeginInit();
            grpFilter.SuspendLayout();
            tabControl.SuspendLayout();
            tabMap.SuspendLayout();
            ((ISupportInitialize)_postCluster).BeginInit();
            tabList.SuspendLayout();
            SuspendLayout();
            // 
            // splitContainer
            // 
            resources.ApplyResources(splitContainer, "splitContainer");
            splitContainer.FixedPanel = FixedPanel.Panel2;
            splitContainer.Name = "splitContainer";
            splitContainer.Panel1.Controls.Add(_theDgv);
            splitContainer.Panel2.Controls.Add(grpFilter);
            // 
            // _theDgv
            // 
            _theDgv.AllowUserToAddRows = false;
            _theDgv.AllowUserToDeleteRows = false;
            alternatingRowsStyle.BackColor = Color.FromArgb(224, 224, 224);
            _theDgv.AlternatingRowsDefaultCellStyle = alternatingRowsStyle;
            resources.ApplyResources(_theDgv, "_theDgv");
            _theDgv.MultiSelect = false;
            _theDgv.Name = "_theDgv";
            _theDgv.ReadOnly = true;
            _theDgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            _theDgv.CellDoubleClick += new DataGridViewCellEventHandler(_theDgv_CellDoubleClick);
            // 
            // grpFilter
            // 
            resources.ApplyResources(grpFilter, "grpFilter");
            grpFilter.Controls.Add(cbDigi);
            grpFilter.Controls.Add(cbSsb);
            grpFilter.Controls.Add(cbCw);
            grpFilter.Controls.Add(cbCountryFilter);
            grpFilter.Controls.Add(btnActualBand);
            grpFilter.Controls.Add(lblCountry);
            grpFilter.Controls.Add(cbDxcc);
            grpFilter.Controls.Add(lblSearch);
            grpFilter.Controls.Add(cbEmissionType);
            grpFilter.Controls.Add(txtSearch);
            grpFilter.Controls.Add(lblRefresh);
            grpFilter.Controls.Add(lblBands);
            grpFilter.Controls.Add(cbAutoRefresh);
            grpFilter.Controls.Add(cbMapOverlay);
            grpFilter.Controls.Add(cbBands);
            grpFilter.Controls.Add(cbComplete);
            grpFilter.Name = "grpFilter";
            grpFilter.TabStop = false;
            // 
            // cbDigi
            // 
            resources.ApplyResources(cbDigi, "cbDigi");
            cbDigi.Name = "cbDigi";
            cbDigi.UseVisualStyleBackColor = true;
            cbDigi.CheckedChanged += new EventHandler(EmmissionFilter_CheckedChanged);
            // 
            // cbSsb
            // 
            resources.ApplyResources(cbSsb, "cbSsb");
            cbSsb.Name = "cbSsb";
            cbSsb.UseVisualStyleBackColor = true;
            cbSsb.CheckedChanged += new EventHandler(EmmissionFilter_CheckedChanged);
            // 
            // cbCw
            // 
            resources.ApplyResources(cbCw, "cbCw");
            cbCw.Name = "cbCw";
            cbCw.UseVisualStyleBackColor = true;
            cbCw.CheckedChanged += new EventHandler(EmmissionFilter_CheckedChanged);
            // 
            // cbCountryFilter
            // 
            cbCountryFilter.DropDownStyle = ComboBoxStyle.DropDownList;
            cbCountryFilter.FormattingEnabled = true;
            resources.ApplyResources(cbCountryFilter, "cbCountryFilter");
            cbCountryFilter.Name = "cbCountryFilter";
            cbCountryFilter.SelectedIndexChanged += new EventHandler(CountryFilter_SelectedIndexChanged);
            // 
            // btnActualBand
            // 
            btnActualBand.BackColor = SystemColors.ButtonFace;
            resources.ApplyResources(btnActualBand, "btnActualBand");
            btnActualBand.ForeColor = Color.Black;
            btnActualBand.Name = "btnActualBand";
            btnActualBand.UseVisualStyleBackColor = false;
            btnActualBand.Click += new EventHandler(btnActualBand_Click);
            // 
            // lblCountry
            // 
            resources.ApplyResources(lblCountry, "lblCountry");
            lblCountry.Name = "lblCountry";
            // 
            // cbDxcc
            // 
            resources.ApplyResources(cbDxcc, "cbDxcc");
            cbDxcc.Name = "cbDxcc";
            cbDxcc.UseVisualStyleBackColor = true;
            cbDxcc.CheckedChanged += new EventHandler(ClusterVisibilityFilter_CheckedChanged);
            // 
            // lblSearch
            // 
            resources.ApplyResources(lblSearch, "lblSearch");
            lblSearch.Name = "lblSearch";
            // 
            // cbEmissionType
            // 
            resources.ApplyResources(cbEmissionType, "cbEmissionType");
            cbEmissionType.Name = "cbEmissionType";
            cbEmissionType.UseVisualStyleBackColor = true;
            cbEmissionType.CheckedChanged += new EventHandler(ClusterVisibilityFilter_CheckedChanged);
            // 
            // txtSearch
            // 
            resources.ApplyResources(txtSearch, "txtSearch");
            txtSearch.Name = "txtSearch";
            txtSearch.TextChanged += new EventHandler(SearchFilter_TextChanged);
            // 
            // lblRefresh
            // 
            resources.ApplyResources(lblRefresh, "lblRefresh");
            lblRefresh.Name = "lblRefresh";
            // 
            // lblBands
            // 
            resources.ApplyResources(lblBands, "lblBands");
            lblBands.Name = "lblBands";
            // 
            // cbAutoRefresh
            // 
            resources.ApplyResources(cbAutoRefresh, "cbAutoRefresh");
            cbAutoRefresh.Image = ImageResources.GetImage185();
            cbAutoRefresh.Name = "cbAutoRefresh";
            cbAutoRefresh.UseVisualStyleBackColor = true;
            cbAutoRefresh.CheckedChanged += new EventHandler(cbAutoRefresh_CheckedChanged);
            // 
            // cbMapOverlay
            // 
            resources.ApplyResources(cbMapOverlay, "cbMapOverlay");
            cbMapOverlay.Name = "cbMapOverlay";
            cbMapOverlay.UseVisualStyleBackColor = true;
            cbMapOverlay.CheckedChanged += new EventHandler(cbMapOverlay_CheckedChanged);
            // 
            // cbBands
            // 
            cbBands.DropDownStyle = ComboBoxStyle.DropDownList;
            cbBands.FormattingEnabled = true;
            resources.ApplyResources(cbBands, "cbBands");
            cbBands.Name = "cbBands";
            cbBands.TabStop = false;
            cbBands.SelectedIndexChanged += new EventHandler(cbBands_SelectedIndexChanged);
            // 
            // cbComplete
            // 
            resources.ApplyResources(cbComplete, "cbComplete");
            cbComplete.Name = "cbComplete";
            cbComplete.UseVisualStyleBackColor = true;
            cbComplete.CheckedChanged += new EventHandler(cbComplete_CheckedChanged);
            // 
            // tabControl
            // 
            tabControl.Controls.Add(tabMap);
            tabControl.Controls.Add(tabList);
            resources.ApplyResources(tabControl, "tabControl");
            tabControl.Name = "tabControl";
            tabControl.SelectedIndex = 0;
            // 
            // tabMap
            // 
            tabMap.Controls.Add(_postCluster);
            resources.ApplyResources(tabMap, "tabMap");
            tabMap.Name = "tabMap";
            tabMap.UseVisualStyleBackColor = true;
            // 
            // _postCluster
            // 
            _postCluster.ContextMenuStrip = cmMap;
            resources.ApplyResources(_postCluster, "_postCluster");
            _postCluster.Name = "_postCluster";
            _postCluster.TabStop = false;
            _postCluster.MouseUp += new MouseEventHandler(postCluster_MouseUp);
            // 
            // cmMap
            // 
            cmMap.Name = "cmMap";
            resources.ApplyResources(cmMap, "cmMap");
            cmMap.ItemClicked += new ToolStripItemClickedEventHandler(cmMap_ItemClicked);
            // 
            // tabList
            // 
            tabList.Controls.Add(splitContainer);
            resources.ApplyResources(tabList, "tabList");
            tabList.Name = "tabList";
            tabList.UseVisualStyleBackColor = true;
            // 
            // refreshTimer
            // 
            refreshTimer.Interval = 60000;
            refreshTimer.Tick += new EventHandler(refreshTimerTick_Tick);
            // 
            // SuperClusterForm
            // 
            AutoScaleMode = AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            Controls.Add(tabControl);
            DoubleBuffered = true;
            Name = "SuperClusterForm";
            Activated += new EventHandler(tabFormActivated);
            FormClosing += new FormClosingEventHandler(tabFormClosing);
            Load += new EventHandler(tabFormLoad);
            Shown += new EventHandler(SuperClusterForm_Shown);
            KeyDown += new KeyEventHandler(SuperClusterForm_KeyDown);
            splitContainer.Panel1.ResumeLayout(false);
            splitContainer.Panel2.ResumeLayout(false);
            ((ISupportInitialize)splitContainer).EndInit();
            splitContainer.ResumeLayout(false);
            ((ISupportInitialize)_theDgv).EndInit();
            grpFilter.ResumeLayout(false);
            grpFilter.PerformLayout();
            tabControl.ResumeLayout(false);
            tabMap.ResumeLayout(false);
            ((ISupportInitialize)_postCluster).EndInit();
            tabList.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
