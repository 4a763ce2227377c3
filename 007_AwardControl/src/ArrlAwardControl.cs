/*
 * Lists the ARRL-sponsored awards in a combo box and, when one is picked, sets label visibility,
 * the mode combo's enabled state and the grid-loading routine from the award's code. The
 * constructor fills the combo from FileManagement.LoadAwardList, then wires both the award and
 * mode combos to OnAwardSelectionChanged. Callers pass country statistics through
 * LoadSubmissionList, which forces the first award to be selected so the handler runs. The handler
 * stores the selected Award in the award field and calls ApplyAwardCodeState, which switches on
 * AwardCode. Three public events keep their subscribers in private delegate fields.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using DXCCControl;
using RSTControl;

namespace AwardControl
{
    public partial class ArrlAwardControl : BaseControl
    {
        #region EventArgs/Delegates
        /// <summary>
        /// Backing delegates for the three public events below; their add and remove accessors
        /// combine subscribers into and out of these fields.
        /// </summary>
        private ContextMenuClickHandler contextMenuClickCallback;
        private ExportToAdifHandler adifExportCallback;
        private ExportToCsvHandler csvExportListener;

        public event ContextMenuClickHandler ContextMenuClickEvent
        {
            add { contextMenuClickCallback += value; }
            remove { contextMenuClickCallback -= value; }
        }

        public event ExportToAdifHandler ExportToAdifEvent
        {
            add { adifExportCallback += value; }
            remove { adifExportCallback -= value; }
        }

        public event ExportToCsvHandler ExportToCsvEvent
        {
            add { csvExportListener += value; }
            remove { csvExportListener -= value; }
        }
        #endregion

        #region Controls
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TabControl mainTabControl;
        private System.Windows.Forms.TabPage awardTabPage;
        private System.Windows.Forms.SplitContainer outerSplitContainer;
        private System.Windows.Forms.DataGridView awardGrid;
        private System.Windows.Forms.GroupBox awardGroupBox;
        private System.Windows.Forms.Label titleLabel;
        private System.Windows.Forms.Label subtitleLabel;
        private System.Windows.Forms.Label callSignLabel;
        private System.Windows.Forms.Label countryLabel;
        private System.Windows.Forms.Label bandLabel;
        private System.Windows.Forms.Label modeLabel;
        private System.Windows.Forms.ComboBox awardComboBox;
        private System.Windows.Forms.Label awardLabel;
        private System.Windows.Forms.SplitContainer innerSplitContainer;
        private System.Windows.Forms.ToolStrip mainToolStrip;
        private System.Windows.Forms.Label infoLabel;
        private System.Windows.Forms.Label pendingLabel2;
        private System.Windows.Forms.Label pendingLabel;
        private System.Windows.Forms.Label summaryLabel2;
        private System.Windows.Forms.Label neededLabel;
        private System.Windows.Forms.Label workedLabel;
        private System.Windows.Forms.Label confirmedLabel;
        private System.Windows.Forms.Label confirmedLabel2;
        private System.Windows.Forms.Label summaryLabel;
        private System.Windows.Forms.Label dateLabel;
        private System.Windows.Forms.Label reportLabel;
        private System.Windows.Forms.Label messageLabel;
        private System.Windows.Forms.Label footerLabel;
        private System.Windows.Forms.Label hintLabel;
        private System.Windows.Forms.ToolStripDropDownButton exportDropDownButton;
        private System.Windows.Forms.ToolStripMenuItem fileMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportMenuItem;
        private System.Windows.Forms.ToolStripMenuItem importMenuItem;
        private System.Windows.Forms.ToolStripMenuItem printMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpMenuItem;
        private System.Windows.Forms.ToolStripButton workedOnlyButton;
        private System.Windows.Forms.ContextMenuStrip gridContextMenu;
        private System.Windows.Forms.ToolStripButton confirmedOnlyButton;
        private System.Windows.Forms.ToolStripMenuItem contextMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem contextMenuItem2;
        private System.Windows.Forms.ToolStripDropDownButton importDropDownButton;
        private System.Windows.Forms.ToolStripMenuItem copyMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pasteMenuItem;
        private System.Windows.Forms.ToolStripMenuItem clearMenuItem;
        private System.Windows.Forms.ToolStripMenuItem refreshMenuItem;
        private System.Windows.Forms.ToolStripComboBox modeComboBox;
        private System.Windows.Forms.Label awardStatusLabel;
        private System.Windows.Forms.Label awardDetailLabel;
        #endregion

        #region Fields
        private int totalCount;
        private int bandCount;
        private int modeCount;
        private int confirmedCount2;
        private int confirmedCount;
        private int workedCount;
        private int pendingCount2;
        private int pendingCount;
        private int totalPoints;
        private int neededCount;
        private int selectedIndexCache;
        private int maxSubmissions;
        /// <summary>
        /// Starts with statistics built over a fresh Countries instance until LoadSubmissionList
        /// replaces it with the caller's object.
        /// </summary>
        private CountryStatistics countryStatistics = new CountryStatistics(new Countries());
        private Log log = new Log();
        /// <summary>
        /// Overwritten by OnAwardSelectionChanged with the combo's selected item, so it can become
        /// null when nothing is selected.
        /// </summary>
        private Award award = new Award();
        private Log awardLog = new Log();
        // Column keys of the credit grid; the QSO columns carry the names that
        // _dataGridViewLogQsoList_AutoAddQsoToGridView fills.
        private const string PrefixText = "Country";
        private const string DxccText = "DXCC";
        private const string ArrlPrefixText = "Prefix";
        private const string SubmittedText = "CALLSIGN";
        private const string ConfFormatsText = "QSOINFORMATION";
        private const string QslMgrText = "AWARDWPX";
        private const string BandText = "LOTWRECEIVE";
        private const string PointsText = "Points";
        private const string LoTWText = "LOTW";
        /// <summary>
        /// These three properties look the column up by name on every access rather than caching
        /// it, so they always reflect the columns the grid holds at that moment.
        /// </summary>
        private DataGridViewColumn dataGridViewTextBoxColumnCallUs { get { return awardGrid.Columns[Resources.LastContacted]; } }
        private DataGridViewColumn dataGridViewCheckBoxColumnLotw { get { return awardGrid.Columns[Resources.Worked]; } }
        private DataGridViewColumn dataGridViewTextBoxColumnCreditsGranted { get { return awardGrid.Columns[Resources.Starred]; } }
        #endregion

        #region Public

		#region Constructor
        public ArrlAwardControl()
        {
            // Must run first, because every control used below is created here.
            InitializeComponent();
            this.Fix(this);
            // Any exception in this block skips the remaining steps, so the award list may be only
            // partly filled and the selection handlers left unattached.
            try
            {

                // Clears any designer-time entries so the combo holds only awards loaded from the
                // file.
                awardComboBox.Items.Clear();
                // Set before the handlers are attached, so this first selection does not trigger
                // an award load; if the mode combo has no items this throws and the catch ends
                // construction early.
                modeComboBox.SelectedIndex = 0;

                FileManagement oFileMgmt = new FileManagement();
                foreach (Award oAward in oFileMgmt.LoadAwardList())
                {
                    // Only ARRL awards are kept; awards from every other sponsor in the loaded
                    // list are dropped.
                    if (oAward.AwardSponsor == AwardSponsorEnum.ARRL)
                    {
                        awardComboBox.Items.Add(oAward);
                    }
                }
                // Attached after the list is filled, so adding items never triggers a load. Both
                // combos share one handler, so changing the mode re-runs the full dispatch for the
                // currently selected award.
                this.awardComboBox.SelectedIndexChanged += new System.EventHandler(this.OnAwardSelectionChanged);
                this.modeComboBox.SelectedIndexChanged += OnAwardSelectionChanged;
            }
            catch
            {
                // Ignore errors
            }
        }
        #endregion

        public void LoadSubmissionList(CountryStatistics statistics)
        {
            try
            {
                countryStatistics = statistics;
                // Setting index 0 raises SelectedIndexChanged only when the index actually
                // changes; if item 0 is already selected, the handler is called directly so the
                // grid is rebuilt with the new statistics. With an empty combo box this throws and
                // the catch swallows it.
                if (awardComboBox.SelectedIndex == 0)
                    OnAwardSelectionChanged(awardComboBox, EventArgs.Empty);
                else
                    awardComboBox.SelectedIndex = 0;                   // Triggers change that shows the reports
            }
            catch
            {
                // Ignore errors
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Has no catch, so an exception from ApplyAwardCodeState propagates to whoever raised the
        /// change; LoadSubmissionList swallows it, while a user-driven change passes it to the
        /// WinForms event dispatch.
        /// </summary>
        void OnAwardSelectionChanged(object sender, EventArgs e)
        {
            try
            {
                // SelectedItem is null when nothing is selected; the cast then yields null and
                // the award-code dispatch is skipped.
                award = (Award)awardComboBox.SelectedItem;
                if (award != null)
                    ApplyAwardCodeState();
            }
            finally
            {
                // Runs in finally, so the grid regains focus even when loading fails.
                awardGrid.Focus();
            }
        }

        #endregion

        #region PrivateMethods

        /// <summary>
        /// Dispatches on the selected award's code. Every branch writes a single null character to
        /// awardStatusLabel. For example, "VUCC_GRID_SUMMARY_EME_5760" shows both detail labels and
        /// calls LoadPointsGrid, while any code not listed, including a null AwardCode, falls to
        /// default. Requires award to be non-null, which the caller checks.
        /// </summary>
        private void ApplyAwardCodeState()
        {
            try
            {
                switch (award.AwardCode)
                {
                    // Each of the four codes from here through the 1296 case hides both labels and
                    // disables the mode combo, and differs only in which grid loader it calls.
                    case "VUCC_GRID_SUMMARY_EME_2M":
                        awardDetailLabel.Visible = false;
                        awardStatusLabel.Visible = false;
                        awardStatusLabel.Text = "\0";

                        modeComboBox.Enabled = false;

                        LoadMixedModeGrid();
                        break;
                    case "VUCC_GRID_SUMMARY_EME_432":
                        awardDetailLabel.Visible = false;
                        awardStatusLabel.Visible = false;
                        awardStatusLabel.Text = "\0";

                        modeComboBox.Enabled = false;

                        LoadPhoneGrid();
                        break;
                    case "VUCC_GRID_SUMMARY_EME_902":
                        awardDetailLabel.Visible = false;
                        awardStatusLabel.Visible = false;
                        awardStatusLabel.Text = "\0";

                        modeComboBox.Enabled = false;
                        LoadCwGrid();
                        break;
                    case "VUCC_GRID_SUMMARY_EME_1296":
                        awardDetailLabel.Visible = false;
                        awardStatusLabel.Visible = false;
                        awardStatusLabel.Text = "\0";

                        modeComboBox.Enabled = false;
                        LoadDigitalGrid();
                        break;
                    // The only case that shows the detail and status labels.
                    case "VUCC_GRID_SUMMARY_EME_5760":
                        awardDetailLabel.Visible = true;
                        awardStatusLabel.Visible = true;
                        awardStatusLabel.Text = "\0";

                        modeComboBox.Enabled = false;
                        LoadPointsGrid();
                        break;
                    // The only branch that enables the mode combo, so a mode choice matters only
                    // for award codes not listed above; changing it re-enters this method through
                    // the shared handler.
                    default:
                        awardDetailLabel.Visible = false;
                        awardStatusLabel.Visible = false;
                        awardStatusLabel.Text = "\0";

                        // Enabling the combo does not change its selection, so no reload is
                        // triggered here.
                        modeComboBox.Enabled = true;

                        LoadSingleBandGrid();
                        break;
                }
            }
            catch (Exception oErr)
            {
                // Logs and rethrows with the original stack, so the failure still reaches
                // OnAwardSelectionChanged and its caller.
                LogWriter.Write(oErr);
                throw;
            }
        }

		#endregion

    }
}
