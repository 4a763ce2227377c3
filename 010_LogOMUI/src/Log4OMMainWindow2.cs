/*
 * Holds the declarations and startup hooks of the main logging window: the Windows Forms controls
 * for its menus, toolbars, status bar, tab pages, log grids, cluster and spot views, radio
 * readouts and lookup fields, plus background workers, timers and a few state flags. The
 * constructor builds the controls first and then keeps the command-line arguments. The
 * window-procedure override watches for the Windows session-end query and records it in a flag. It
 * then passes every message on to the base form, so normal message handling is not skipped. The
 * eagerly created collections, strings and timers are never null once the form exists.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Web;

using GalvoTra.Common;
using GalvoTra.BE;
using GalvoTra.WCF;

using GalvoTra.WinKeyer;

namespace LogOMUI
{
    public sealed partial class Log4OMMainWindow : FormBase
    {
        /// <summary>
        /// Defaults to false and is not set by the constructor, so the form starts out marked as
        /// not yet initialized.
        /// </summary>
        private bool isInitialized;
        /// <summary>
        /// Stays null until the constructor body assigns it, which happens only after
        /// InitializeComponent returns. It then refers to the caller's array, which may itself be
        /// null.
        /// </summary>
        private string[] startupArguments;
        /// <summary>
        /// Set to true only by WndProc when the session-end query arrives. Otherwise it keeps its
        /// default of false.
        /// </summary>
        private bool sessionEnding;
        /// <summary>
        /// Background workers run DoWork on a thread-pool thread, not the UI thread. Results meant
        /// for controls should come back through ProgressChanged or RunWorkerCompleted, which are
        /// raised on the UI thread when RunWorkerAsync is called from it.
        /// </summary>
        private BackgroundWorker spotWorker;
        private BackgroundWorker clusterWorker;
        private BackgroundWorker dataWorker;
        private IContainer components;
        /// <summary>
        /// Top-level menu entries of the window. The separate View, Tools, Edit and Help items
        /// below are created independently and are not nested by these declarations.
        /// </summary>
        private MenuStrip mainMenu;
        private ToolStripMenuItem fileMenuItem;
        /// <summary>
        /// Status strip whose labels further down show counts, clock, connection and upload
        /// information.
        /// </summary>
        private StatusStrip statusBar;
        private Panel filterPanel;
        private DateTimePicker LookupDatePicker;
        private DateTimePicker dateToPicker;
        private DateTimePicker durationPicker;
        private CheckBox autoScrollCheckBox;
        private Button refreshButton;
        private CheckBox ExtendedLookupCheckBox;
        private TextBox searchTextBox;
        private Label searchLabel;
        private ToolStripMenuItem viewMenuItem;
        private ToolStripMenuItem toolsMenuItem;
        private ToolStripStatusLabel statusLabelOne;
        private ToolStripStatusLabel qsoCountLabel;
        private Button clearButton;
        /// <summary>
        /// Fully qualified because both System.Threading and System.Windows.Forms are imported and
        /// each defines a Timer, so a bare Timer would not compile. This timer raises Tick on the
        /// UI thread.
        /// </summary>
        private System.Windows.Forms.Timer uiTimer;
        private Button closeButton;
        private Label callLabel;
        private TextBox NameTextBox;
        private Label nameLabel;
        private Label rstLabel;
        private ToolStripSeparator toolbarSeparatorOne;
        private ToolStripMenuItem helpMenuItem;
        private IOTAControl.IOTAControl iotaControl;
        private ToolStripMenuItem exportMenuItem;
        private Label qsoDateLabel;
        private DateTimePicker endTimePicker;
        private Label timeLabel;
        private DXCCControl.DXCCControl dxccControl;
        private ToolStripMenuItem settingsMenuItem;
        private Label bandLabel;
        private Label modeLabel;
        private TextBox commentTextBox;
        /// <summary>
        /// Main tab control. The log, statistics, awards, lists, cluster, spot and other tab pages
        /// declared below are separate fields.
        /// </summary>
        private TabControl mainTabs;
        private TabPage logTab;
        private TabPage statisticsTab;
        private ToolStripMenuItem editMenuItem;
        private ToolStripMenuItem deleteMenuItem;
        private ToolStripMenuItem copyMenuItem;
        private ToolStripMenuItem pasteMenuItem;
        private ToolStripMenuItem selectAllMenuItem;
        private ToolStripMenuItem findMenuItem;
        private ToolStripMenuItem sortMenuItem;
        private ToolStripMenuItem filterMenuItem;
        private TextBox IotaIslandTextBox;
        private Label qthLabel;
        private TextBox qthTextBox;
        private Label gridLabel;
        /// <summary>
        /// Also a Windows Forms timer, qualified for the same reason as uiTimer, so its Tick
        /// handler may touch controls directly.
        /// </summary>
        private System.Windows.Forms.Timer clusterTimer;
        private PictureBox LookupProgressPicture;
        private TextBox QslViaTextBox;
        private GroupBox detailsGroupBox;
        private Label frequencyLabel;
        private TextBox contestSuffixBox;
        private NumericUpDown contestNumberUpDown;
        private Label powerLabel;
        private TextBox contestPrefixBox;
        private TextBox contestFixedTextBox;
        private RadioButton primaryRadioButton;
        private RadioButton fixedContestRadio;
        private Label operatorLabel;
        private TextBox operatorTextBox;
        private Label contestLabel;
        private TextBox contestTextBox;
        private CheckBox confirmedCheckBox;
        private Button saveButton;
        private Button ExternalLookupButton;
        private ToolStripMenuItem windowMenuItem;
        private ToolStripMenuItem languageMenuItem;
        private Label countryLabel;
        private Label continentLabel;
        private ComboBox contestComboBox;
        private Label zoneLabel;
        private ToolStripMenuItem updateMenuItem;
        private PictureBox countryPictureBox;
        private ToolStripMenuItem backupMenuItem;
        private ToolStripMenuItem restoreMenuItem;
        private ToolStripMenuItem importMenuItem;
        private ToolStripMenuItem printMenuItem;
        private Label addressLabel;
        private ToolStripStatusLabel progressStatusLabel;
        private ToolStripSeparator toolbarSeparatorTwo;
        private ToolStripMenuItem logMenuItem;
        private CheckBox qslSentCheckBox;
        private DateTimePicker qslDatePicker;
        private Label qslLabel;
        private DateTimePicker lotwDatePicker;
        private Label lotwLabel;
        private ToolStripMenuItem propagationMenuItem;
        private ToolStripSeparator toolbarSeparatorThree;
        private ToolStripSeparator toolbarSeparatorFour;
        private ToolStripMenuItem mapMenuItem;
        private ToolStripMenuItem chartMenuItem;
        private Label sourceLabel;
        /// <summary>
        /// Toolbar holding the new, save, search, filter, map, cluster and activation buttons
        /// declared below.
        /// </summary>
        private ToolStrip mainToolStrip;
        private ToolStripButton newQsoToolButton;
        private ToolStripSeparator toolbarSeparatorFive;
        private ToolStripButton saveToolButton;
        private ToolStripButton searchToolButton;
        private ToolStripStatusLabel statusLabelThree;
        private ToolStripStatusLabel statusLabelFour;
        private PictureBox logoPictureBox;
        private ToolTip helpToolTip;
        private Button lookupButton;
        /// <summary>
        /// Context menu for the log grid. Its items and search box are separate fields so each can
        /// be wired on its own.
        /// </summary>
        private ContextMenuStrip gridContextMenu;
        private ToolStripMenuItem gridCopyMenuItem;
        private ToolStripTextBox gridSearchTextBox;
        private ToolStripMenuItem gridExportMenuItem;
        private ToolStripMenuItem gridPrintMenuItem;
        /// <summary>
        /// Inner tab control for the details area, separate from mainTabs. Its QSO, QSL, notes and
        /// map pages belong to it rather than to the main tabs.
        /// </summary>
        private TabControl detailTabs;
        private TabPage detailQsoTab;
        private TabPage detailQslTab;
        private TabPage detailNotesTab;
        private TabPage detailMapTab;
        private TextBox notesTextBox;
        private Label notesLabel;
        /// <summary>
        /// Differs only in letter case from CountyTextBox. C# is case-sensitive, so these are two
        /// different controls, and renaming either must keep them distinct.
        /// </summary>
        private TextBox countyTextBox;
        private Label emailLabel;
        private TabPage awardsTab;
        private Button awardsRefreshButton;
        /// <summary>
        /// Despite its name, this context menu's declared neighbours are the awards copy and export
        /// items and a ToolStripTextBox. Check its real item list before changing it.
        /// </summary>
        private ContextMenuStrip RigContextMenu;
        private ToolStripMenuItem awardsCopyMenuItem;
        private ToolStripTextBox CallsignInputBox;
        private ToolStripMenuItem awardsExportMenuItem;
        private TabPage listsTab;
        private Label listLabelOne;
        private Label listLabelTwo;
        private Label listLabelThree;
        private Label listLabelFour;
        private Label listLabelFive;
        private Label listLabelSix;
        private Label listLabelSeven;
        private ListBox listBoxOne;
        private ListBox listBoxTwo;
        private ListBox listBoxThree;
        private ListBox listBoxFour;
        private ListBox listBoxFive;
        private ListBox listBoxSix;
        private ListBox listBoxSeven;
        private Label filterLabel;
        /// <summary>
        /// Distinct from countyTextBox above because identifiers differ by case. Referring to the
        /// wrong one compiles silently.
        /// </summary>
        private TextBox CountyTextBox;
        private Label modeFilterLabel;
        private ComboBox modeFilterComboBox;
        private Label qslFilterLabel;
        private Label yearFilterLabel;
        private ComboBox qslSentComboBox;
        private ToolStripButton filterToolButton;
        private ToolStripSeparator toolbarSeparatorSix;
        private ToolStripMenuItem filterClearMenuItem;
        private GroupBox mapGroupBox;
        private SplitContainer mapSplitContainer;
        private ToolStripButton mapToolButton;
        private Label latitudeLabel;
        private TextBox latitudeTextBox;
        private Label longitudeLabel;
        private TextBox longitudeTextBox;
        private Label gridSquareLabel;
        private ToolStripMenuItem viewLogMenuItem;
        private ToolStripMenuItem viewMapMenuItem;
        private ToolStripMenuItem viewStatsMenuItem;
        private ToolStripMenuItem viewAwardsMenuItem;
        private ToolStripStatusLabel clockStatusLabel;
        private ToolStripStatusLabel HrdStatusLabel;
        private Label distanceLabelOne;
        private Label distanceLabelTwo;
        private Label bearingLabel;
        private Label headingLabel;
        private Label beamLabel;
        private Label pathLabel;
        private ToolStripStatusLabel WcfStatusLabel;
        private ToolStripSeparator toolbarSeparatorSeven;
        private SplitContainer statsSplitContainer;
        private PictureBox statsPictureBox;
        private Label statsLabel;
        private TextBox statsTextBox;
        private SplitContainer clusterSplitContainer;
        private TableLayoutPanel clusterLayoutPanel;
        private ToolStripMenuItem clusterMenuItem;
        private CheckBox clusterAutoCheckBox;
        private Button clusterConnectButton;
        private Label clusterHostLabel;
        private TextBox addressTextBox;
        private Label clusterPortLabel;
        private TabPage clusterTab;
        private Label clusterStatusLabel;
        private Panel clusterPanel;
        private CheckBox clusterShowCheckBox;
        private Label clusterBandLabel;
        private ComboBox clusterBandComboBox;
        private Label clusterModeLabel;
        private ToolStripButton clusterToolButton;
        private ToolStripMenuItem spotMenuItem;
        private ToolStripMenuItem spotClearMenuItem;
        private ToolStripMenuItem spotFilterMenuItem;
        private ToolStripMenuItem spotSortMenuItem;
        private Button spotSendButton;
        private NumericUpDown spotFrequencyUpDown;
        private Label spotFrequencyLabel;
        private TabPage spotTab;
        private SplitContainer spotSplitContainer;
        private Button spotUpButton;
        private Button spotDownButton;
        private TextBox spotCommentTextBox;
        /// <summary>
        /// Embedded WebBrowser control in the spot area. Navigation and document access on it must
        /// happen on the UI thread that created it.
        /// </summary>
        private WebBrowser spotWebBrowser;
        private ToolStripStatusLabel spotStatusLabelOne;
        private ToolStripStatusLabel spotStatusLabelTwo;
        private ToolStripStatusLabel ConnectionStatusLabel;
        private ToolStripStatusLabel spotStatusLabelFour;
        private ToolStripStatusLabel spotStatusLabelFive;
        private ToolStripStatusLabel spotStatusLabelSix;
        private ToolStripStatusLabel spotStatusLabelSeven;
        private ToolStripStatusLabel spotStatusLabelEight;
        /// <summary>
        /// Split button, so the main part and the drop-down arrow raise separate events.
        /// </summary>
        private ToolStripSplitButton spotDropDownButton;
        private ToolStripMenuItem spotViewMenuItem;
        private ToolStripMenuItem spotExportMenuItem;
        private ToolStripMenuItem spotImportMenuItem;
        private RSTUserControl.RSTUserControl rstControlOne;
        private RSTUserControl.RSTUserControl rstControlTwo;
        private SplitContainer outerSplitContainer;
        private SplitContainer innerSplitContainer;
        private ToolStripLabel gridToolLabel;
        /// <summary>
        /// Two instances of the same custom grid type. Code that configures one does not
        /// automatically affect the other.
        /// </summary>
        private DataGridViewCustom.Log4OMDataGrid logGridPrimary;
        private DataGridViewCustom.Log4OMDataGrid logGridSecondary;
        private ToolStripMenuItem gridViewMenuItem;
        private ToolStripMenuItem gridFormatMenuItem;
        private ToolStripMenuItem gridColumnsMenuItem;
        private ToolStripMenuItem gridRefreshMenuItem;
        private ToolStripMenuItem gridResetMenuItem;
        private ToolStripMenuItem gridSaveMenuItem;
        private ToolStripSeparator toolbarSeparatorEight;
        private ToolStripMenuItem gridDeleteMenuItem;
        private Label StandardTagLabel;
        private Label SpecialTagLabel;
        private StatisticControl.WorkedBands workedBandsControl;
        private ClusterViewControl.ClusterView clusterViewControl;
        private ToolStripMenuItem clusterShowMenuItem;
        private ToolStripMenuItem clusterHideMenuItem;
        private ClusterViewControl.SmallListView smallClusterListView;
        private RSTControl.DistanceControl distanceControl;
        private ToolStripMenuItem distanceMenuItem;
        private Label distanceUnitLabel;
        private ComboBox distanceUnitComboBox;
        private Label distanceRangeLabel;
        private NumericUpDown antennaElevationNumeric;
        private Label distanceStepLabel;
        private ComboBox antennaPathComboBox;
        private ToolStripMenuItem autoUpdateMenuItem;
        private ToolStripMenuItem radioSettingsMenuItem;
        private ToolStripSeparator toolbarSeparatorNine;
        /// <summary>
        /// Differs from bandComboBox only in case. Both are ToolStripComboBox fields, so they are
        /// separate toolbar controls.
        /// </summary>
        private ToolStripComboBox BandComboBox;
        private ToolStripLabel catLabel;
        /// <summary>
        /// Two FrequencyControl instances exist (RadioFrequencyPanel and frequencyControlTwo).
        /// Updates meant for both must target each one.
        /// </summary>
        private RSTControl.FrequencyControl RadioFrequencyPanel;
        private RSTControl.FrequencyControl frequencyControlTwo;
        private RSTControl.ModeControl modeControl;
        private RSTControl.BandControl bandControl;
        private ToolStripSeparator toolbarSeparatorTen;
        private ToolStripMenuItem rigMenuItem;
        private NumericUpDown rigPollUpDown;
        private Label rigPollLabel;
        private ToolStripMenuItem rigConnectMenuItem;
        private ToolStripMenuItem rigDisconnectMenuItem;
        private ComboBox commentComboBox;
        private ToolStripStatusLabel TcpStatusLabel;
        private ToolStripDropDownButton ConnectionWarningButton;
        private ToolStripMenuItem TcpMenuItem;
        private ToolStripMenuItem WcfMenuItem;
        private ToolStripStatusLabel rigInfoStatusLabel;
        private ToolStripMenuItem rigLogMenuItem;
        private CheckBox externalBrowserCheckBox;
        private CheckBox rigSplitCheckBox;
        private Label rigAddressLabel;
        private NumericUpDown antennaAzimuthNumeric;
        private TextBox rigAddressTextBox;
        private Label rigPortLabel;
        private TextBox rigPortTextBox;
        private Label rigSpeedLabel;
        private Label rigParityLabel;
        /// <summary>
        /// Separate from notesTextBox. The numeric suffix is part of the name, not an index into a
        /// collection.
        /// </summary>
        private TextBox notesTextBox2;
        private CheckBox rigEchoCheckBox;
        private Label rigStopBitsLabel;
        private Label rigDataBitsLabel;
        private Label rigFlowLabel;
        private TextBox fistsTextBox;
        private Label rigTimeoutLabel;
        private TextBox rigTimeoutTextBox;
        private NumericUpDown fistsCcNumeric;
        private Label rigRetryLabel;
        private TabPage bratavexTab;
        private BRATAVEXControl.BratavexList bratavexList;
        private ToolStripSeparator toolbarSeparatorEleven;
        private ToolStripMenuItem bratavexMenuItem;
        private ActivationsControl.ActivationControl activationControl;
        private ToolStripSeparator toolbarSeparatorTwelve;
        private ToolStripMenuItem activationMenuItem;
        private ToolStripButton activationToolButton;
        private ToolStripLabel activationLabel;
        private ToolStripMenuItem exitMenuItem;
        private ToolStripMenuItem aboutMenuItem;
        private ToolStripMenuItem checkUpdateMenuItem;
        private ToolStripSeparator toolbarSeparatorThirteen;
        private ToolStripMenuItem donateMenuItem;
        private ToolStripMenuItem websiteMenuItem;
        private ToolStripStatusLabel versionStatusLabel;
        private ToolStripStatusLabel UploadStatusLabel;
        private ToolStripStatusLabel timeStatusLabel;
        private ToolStripStatusLabel dateStatusLabel;
        private ToolStripStatusLabel messageStatusLabel;
        private ToolStripMenuItem logFormatMenuItem;
        private ToolStripSeparator toolbarSeparatorFourteen;
        private CheckBox liveCheckBox;
        private ToolStripMenuItem adifImportMenuItem;
        private ToolStripMenuItem adifExportMenuItem;
        private ToolStripMenuItem cabrilloExportMenuItem;
        private ToolStripMenuItem cabrilloImportMenuItem;
        private ToolStripMenuItem importExportMenuItem;
        private ToolStripSeparator toolbarSeparatorFifteen;
        private ToolStripSeparator toolbarSeparatorSixteen;
        private ToolStripMenuItem rigInterfaceMenuItem;
        private ToolStripMenuItem hamlibMenuItem;
        private ToolStripMenuItem flrigMenuItem;
        /// <summary>
        /// Second band combo box distinct from BandComboBox. Keep the two apart when wiring band
        /// changes.
        /// </summary>
        private ToolStripComboBox bandComboBox;
        private TextBox commandTextBox;
        private TextBox latTextBox;
        private Label commandLabel;
        private Label responseLabel;
        /// <summary>
        /// VFO A and VFO B each get their own display control, RX/TX labels, frequency label, text
        /// label and select checkbox below. Changes to one side should be mirrored on the other.
        /// </summary>
        private DigitalDisplayControl.DigitalDisplayControl VfoADisplay;
        private DigitalDisplayControl.DigitalDisplayControl VfoBDisplay;
        private RSTControl.GridSquareControl gridSquareControl;
        private ToolStripMenuItem mapZoomMenuItem;
        private ToolStripMenuItem mapCenterMenuItem;
        private ToolStripMenuItem mapLayerMenuItem;
        private ToolStripMenuItem mapMarkerMenuItem;
        private Label RxVfoALabel;
        private Label TxVfoALabel;
        private Label TxVfoBLabel;
        private Label RxVfoBLabel;
        private Label VfoAFrequencyLabel;
        private Label VfoBFrequencyLabel;
        private ToolStripSeparator toolbarSeparatorSeventeen;
        private ToolStripMenuItem gridZoomMenuItem;
        private NumericUpDown zoomUpDown;
        private Label zoomValueLabel;
        private Label VfoATextLabel;
        private Label VfoBTextLabel;
        private ToolStripMenuItem gridSquareMenuItem;
        private Label gridSquareValueLabel;
        private RSTControl.BandControl bandControlTwo;
        private ToolStripMenuItem bandMenuItem;
        private Label bandValueLabel;
        private Label modeValueLabel;
        private Label powerValueLabel;
        private CheckBox lockGridCheckBox;
        private RSTControl.ModeControl modeControlTwo;
        private ToolStripMenuItem modeMenuItem;
        private ToolStripMenuItem modeSettingsMenuItem;
        private ToolStripMenuItem modeResetMenuItem;
        private CheckBox VfoASelectBox;
        private CheckBox VfoBSelectBox;
        private Label autoLabelOne;
        private Label autoLabelTwo;
        private NumericUpDown autoUpDownOne;
        private NumericUpDown autoUpDownTwo;
        private Label autoLabelThree;
        private ToolStripMenuItem autoMenuItem;
        private ToolTip helpBubbleToolTip;
        /// <summary>
        /// Further workers for lookups, country lookups and solar data. The same UI-thread rule as
        /// the workers above applies to their results.
        /// </summary>
        private BackgroundWorker lookupWorker;
        private BackgroundWorker CountryLookupWorker;
        private BackgroundWorker SolarDataWorker;
        /// <summary>
        /// Plain int starting at zero, with no synchronization in its declaration.
        /// </summary>
        private int activeWorkerCount;
        /// <summary>
        /// Another BackgroundWorker, declared apart from the others but following the same
        /// threading rules.
        /// </summary>
        private BackgroundWorker refreshWorker;
        /// <summary>
        /// These three flags default to false, so logging, filtering and update-in-progress all
        /// start switched off.
        /// </summary>
        private bool isLoggingEnabled;
        private bool isFilterActive;
        private bool isUpdateRunning;
        /// <summary>
        /// Captured once, in UTC, when the form object is created. Field initializers run before
        /// the constructor body, so this time is earlier than InitializeComponent and does not
        /// advance afterwards.
        /// </summary>
        private DateTime defaultDate = DateTime.UtcNow;
        /// <summary>
        /// The interval is in milliseconds: 5,400,000 ms is 5,400 s, or 90 minutes. A
        /// System.Timers.Timer starts disabled and, once enabled, repeats by default. It raises
        /// Elapsed on a thread-pool thread, so any handler that touches controls must marshal back
        /// to the UI thread.
        /// </summary>
        private System.Timers.Timer ninetyMinuteTimer = new System.Timers.Timer(5400000d);
        /// <summary>
        /// 300,000 ms is 300 s, or 5 minutes, with the same start-disabled and thread-pool
        /// behaviour as the 90-minute timer.
        /// </summary>
        private System.Timers.Timer fiveMinuteTimer = new System.Timers.Timer(300000d);
        /// <summary>
        /// Starts as an empty string rather than null, so string comparisons and Length checks work
        /// before any callsign is stored.
        /// </summary>
        private string lastCallsign = string.Empty;
        /// <summary>
        /// Both pending-text fields also start as empty strings rather than null.
        /// </summary>
        private string pendingTextTwo = string.Empty;
        private string pendingTextThree = string.Empty;
        /// <summary>
        /// Created by a field initializer, so it already exists before the constructor body and
        /// InitializeComponent run.
        /// </summary>
        private ClusterItems clusterItems = new ClusterItems();
        /// <summary>
        /// Also created eagerly, so code running during InitializeComponent can use it without a
        /// null check.
        /// </summary>
        private ViewConfigurations viewConfigurations = new ViewConfigurations();

        /// <summary>
        /// Takes the process arguments so they can be read later through startupArguments.
        /// </summary>
        public Log4OMMainWindow(string[] args)
        {
            // Must come first because it creates the controls declared above. Until it returns,
            // every control field is null and cannot be used.
            InitializeComponent();
            // Stores the array reference itself, not a copy. Later changes the caller makes to the
            // array's elements are visible through this field.
            startupArguments = args;
        }

        /// <summary>
        /// Value compared against Message.Msg in WndProc. 17 is the Win32 WM_QUERYENDSESSION
        /// message (0x0011), which Windows sends to top-level windows when the user logs off or the
        /// system shuts down.
        /// </summary>
        private static int QueryEndSessionCode = 17;

        /// <summary>
        /// Intercepts every message sent to this window before the base form handles it.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // Only this one message code is checked. Every other message goes straight to the base
            // handler with no change.
            if (m.Msg == QueryEndSessionCode)
            {
                // Nothing here resets it, so it stays true even if the logoff or shutdown is later
                // cancelled.
                sessionEnding = true;
            }
            // Called for every message, including the session-end query, so the standard Form
            // handling and its reply to Windows still happen. Returning without this call would
            // leave messages unprocessed and the window unresponsive.
            base.WndProc(ref m);
        }
    }
}
