/*
 * Shows progress for awards whose sponsor is ARRL_WAC in a Windows Forms control. At construction
 * it reads a semicolon-separated prefix file into a dictionary, builds the statistics object from
 * it, fills the award drop-down and wires both the award list and the mode selector to one
 * selection handler. That handler takes the selected award and dispatches on its award code to set
 * label visibility, enable or disable the mode selector and call one grid loader.
 * LoadSubmissionList lets a caller swap in new statistics and force the same reload. Three events,
 * for context-menu clicks and ADIF and CSV export, expose lock-free subscription.
 */
using DXCCControl;
using GMap.NET.WindowsForms;
using GMap.NET.WindowsForms.Markers;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using GalvoTra.Storage;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using RSTControl;

namespace AwardControl
{
    public partial class WacAwardControl : BaseControl
    {
        /// <summary>
        /// Designer-created controls and their component container; the running state of the view
        /// starts after them.
        /// </summary>
        private IContainer components;
        private TabControl mainTabs;
        private TabPage submissionTab;
        private SplitContainer outerSplit;
        private DataGridView resultsGrid;
        private GroupBox detailsGroup;
        private Label infoLabel1;
        private Label infoLabel2;
        private Label infoLabel3;
        private Label infoLabel4;
        private Label infoLabel5;
        private Label infoLabel6;
        private ComboBox updFilterDropList;
        private Label infoLabel7;
        private SplitContainer innerSplit;
        private ToolStrip toolStrip;
        private Label ModeSlotsLabel;
        private Label infoLabel9;
        private Label TotalSlotsLabel;
        private Label infoLabel11;
        private Label unconfirmedLabel;
        private Label requestedLabel;
        private Label infoLabel14;
        private Label infoLabel15;
        private Label summaryLabel;
        private Label infoLabel17;
        private Label infoLabel18;
        private Label infoLabel19;
        private Label infoLabel20;
        private Label infoLabel21;
        private ToolStripDropDownButton exportDropDown;
        private ToolStripMenuItem menuItem1;
        private ToolStripMenuItem menuItem2;
        private ToolStripMenuItem menuItem3;
        private ToolStripMenuItem menuItem4;
        private ToolStripMenuItem menuItem5;
        private ToolStripButton toolButton1;
        private ContextMenuStrip cellContextMenu;
        private ToolStripButton toolButton2;
        private ToolStripMenuItem menuItem6;
        private ToolStripMenuItem menuItem7;
        private ToolStripDropDownButton menuDropDown;
        private ToolStripMenuItem menuItem8;
        private ToolStripMenuItem menuItem9;
        private ToolStripMenuItem menuItem10;
        private ToolStripMenuItem menuItem11;
        private ToolStripComboBox ModeSelector;
        private Label statusLabel;
        private Label detailLabel;

        private int keyCount;
        private int requestedCount;
        private int unconfirmedCount;
        private int status1Count;
        private int confirmedCount;
        private int totalCount;
        private int TotalSlots;
        private int ModeSlots;
        private int counter9;
        private int counter10;
        private int counter11;
        private int counter12;

        /// <summary>
        /// Maps an upper-cased, trimmed prefix to the text after the first semicolon of the same
        /// file line; it is filled once in the constructor.
        /// </summary>
        private Dictionary<string, string> descriptions = new Dictionary<string, string>();
        private AwardStatistics awardStatistics;
        private Log primaryLog = new Log();
        /// <summary>
        /// Starts as an empty Award so the field is non-null before the first selection; each
        /// selection replaces it with the chosen list item.
        /// </summary>
        private Award award = new Award();
        private Log matchLog = new Log();

        /// <summary>
        /// Column keys and cell texts of the phone view (LoadPhoneGrid). The QSO columns carry
        /// the names PopulateQsoRow fills; each status text is the one FillGrid writes for the
        /// bucket it is counted in.
        /// </summary>
        private sealed class TextInfo
        {
            public readonly string Market = "Key";
            public readonly string MarketHeader = "Continent";
            public readonly string Location = "Description";
            public readonly string Export = "Call";
            public readonly string Remarks = "QsoInformation";
            public readonly string ArrlCell = "Status";
            public readonly string Arrl = "ARRL";
            public readonly string Edited = "LotW";
            public readonly string Submitted = Language.ReturnMessage(ControlLanguageMessagesEnum.Received, Language.enumLanguages.Spanish);
            public readonly string Worked = Language.ReturnMessage(ControlLanguageMessagesEnum.Requested, Language.enumLanguages.Spanish);
            public readonly string Confirmed = Language.ReturnMessage(ControlLanguageMessagesEnum.qslSent, Language.enumLanguages.Spanish);
            public readonly string ArrlSent = Language.ReturnMessage(ControlLanguageMessagesEnum.lotwSent, Language.enumLanguages.Spanish);
            public readonly string Requested = Language.ReturnMessage(ControlLanguageMessagesEnum.Worked, Language.enumLanguages.Spanish);
            public readonly string NotWorked = Language.ReturnMessage(ControlLanguageMessagesEnum.NotWorked, Language.enumLanguages.Spanish);
        }

        /// <summary>
        /// One shared instance, so the Spanish texts are looked up once, when the control is
        /// created, not on each grid load.
        /// </summary>
        private readonly TextInfo _textInfo = new TextInfo();

        public WacAwardControl()
        {
            InitializeComponent();
            Fix(this);
            // Any exception from loading files, building the award list or the first grid load is
            // swallowed by the outer catch, so construction still completes with whatever state
            // was reached.
            try
            {
                FileManagement files = new FileManagement();
                string[] parts;
                foreach (string prefix in files.LoadTextFile(Constants.Log4OMFolder + "Files\\" + "ContinentsPrefixes.txt"))
                {
                    try
                    {
                        // A line with no semicolon gives a one-element array, so parts[1] throws;
                        // the inner catch logs it and moves on to the next line.
                        parts = prefix.Split(';');
                        // Example: the line " ab ;Text" stores key "AB" with value "Text"; the
                        // value is not trimmed. A repeated key makes Add throw, so the first
                        // occurrence is kept and the repeat is only logged.
                        descriptions.Add(parts[0].ToUpper().Trim(), parts[1]);
                    }
                    catch (Exception ex)
                    {
                        LogWriter.Write(ex);
                    }
                }

                // Built only after every prefix line has been read, so it sees the complete map;
                // LoadSubmissionList can later replace this instance.
                awardStatistics = new AwardStatistics(descriptions);

                updFilterDropList.Items.Clear();
                // Set before any handler is attached, so this selection raises no reload.
                ModeSelector.SelectedIndex = 0;

                List<Award> awardList = files.LoadAwardList();
                // This loop variable shadows the award field; the field itself is not changed
                // while the list is being filled.
                foreach (Award award in awardList)
                {
                    // Only awards with this sponsor reach the drop-down, so the award-code
                    // dispatch runs only for them.
                    if (award.AwardSponsor == AwardSponsorEnum.ARRL_WAC)
                    {
                        updFilterDropList.Items.Add(award);
                    }
                }

                // Both selectors share one handler: a mode change reloads the currently selected
                // award the same way an award change does.
                updFilterDropList.SelectedIndexChanged += new EventHandler(OnAwardSelectionChanged2);
                ModeSelector.SelectedIndexChanged += new EventHandler(OnAwardSelectionChanged2);
                // Selecting index 0 after the handlers are wired triggers the first load; with no
                // matching awards the list stays empty and no grid is loaded.
                if (updFilterDropList.Items.Count > 0)
                {
                    updFilterDropList.SelectedIndex = 0;
                }

            }
            catch
            {
                // Do nothing but tried...
            }
        }

        private void OnAwardSelectionChanged2(object sender, EventArgs e)
        {
            try
            {
                // SelectedItem is null when nothing is selected; the cast then leaves award null
                // and the award-code dispatch is skipped.
                award = (Award)updFilterDropList.SelectedItem;
                if (award != null)
                    ApplyAwardCodeState();
            }
            finally
            {
                // Runs even when loading throws, so focus returns to the grid before the exception
                // reaches whoever raised the event.
                resultsGrid.Focus();
            }
        }

        /// <summary>
        /// Replaces the statistics source, then reselects the first award to refresh the view.
        /// Setting index 0 throws on an empty list, and that exception is swallowed. If index 0 is
        /// already selected, SelectedIndexChanged is not raised, so the view is reloaded directly.
        /// </summary>
        public void LoadSubmissionList(AwardStatistics statistics)
        {
            try
            {
                // The new statistics are stored before the reselect, so the reload triggered below
                // runs after the replacement.
                awardStatistics = statistics;
                if (updFilterDropList.SelectedIndex == 0)
                {
                    OnAwardSelectionChanged2(updFilterDropList, EventArgs.Empty);
                }
                else
                {
                    updFilterDropList.SelectedIndex = 0;
                }
            }
            catch
            {
            }
        }

        #region Control Clicks

        /// <summary>
        /// Backing delegate for ContextMenuClickEvent; it is null until the first subscriber is
        /// added.
        /// </summary>
        private ContextMenuClickHandler contextMenuClick;

        public event ContextMenuClickHandler ContextMenuClickEvent
        {
            add
            {
                // Reads the current delegate, builds the combined one and swaps it in only if the
                // field still holds what was read; otherwise the loop retries with the newer
                // value, so concurrent subscribers are not lost.
                ContextMenuClickHandler handler = contextMenuClick;
                ContextMenuClickHandler handler2;
                do
                {
                    handler2 = handler;
                    ContextMenuClickHandler value2 = (ContextMenuClickHandler)Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref contextMenuClick, value2, handler2);
                }
                while (handler != handler2);
            }
            remove
            {
                // Same retry loop as add, but with Delegate.Remove; removing a handler that was
                // never added leaves the delegate as it was.
                ContextMenuClickHandler handler = contextMenuClick;
                ContextMenuClickHandler handler2;
                do
                {
                    handler2 = handler;
                    ContextMenuClickHandler value2 = (ContextMenuClickHandler)Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref contextMenuClick, value2, handler2);
                }
                while (handler != handler2);
            }
        }

        /// <summary>
        /// Backing delegate for ExportToAdifEvent, updated by the same compare-and-swap retry loops
        /// as the context-menu event.
        /// </summary>
        private ExportToAdifHandler exportAdif;

        public event ExportToAdifHandler ExportToAdifEvent
        {
            add
            {
                ExportToAdifHandler handler = exportAdif;
                ExportToAdifHandler handler2;
                do
                {
                    handler2 = handler;
                    ExportToAdifHandler value2 = (ExportToAdifHandler)Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref exportAdif, value2, handler2);
                }
                while (handler != handler2);
            }
            remove
            {
                ExportToAdifHandler handler = exportAdif;
                ExportToAdifHandler handler2;
                do
                {
                    handler2 = handler;
                    ExportToAdifHandler value2 = (ExportToAdifHandler)Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref exportAdif, value2, handler2);
                }
                while (handler != handler2);
            }
        }

        /// <summary>
        /// Backing delegate for ExportToCsvEvent, using the same compare-and-swap add and remove
        /// loops.
        /// </summary>
        private ExportToCsvHandler exportCsv;

        public event ExportToCsvHandler ExportToCsvEvent
        {
            add
            {
                ExportToCsvHandler handler = exportCsv;
                ExportToCsvHandler handler2;
                do
                {
                    handler2 = handler;
                    ExportToCsvHandler value2 = (ExportToCsvHandler)Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref exportCsv, value2, handler2);
                }
                while (handler != handler2);
            }
            remove
            {
                ExportToCsvHandler handler = exportCsv;
                ExportToCsvHandler handler2;
                do
                {
                    handler2 = handler;
                    ExportToCsvHandler value2 = (ExportToCsvHandler)Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref exportCsv, value2, handler2);
                }
                while (handler != handler2);
            }
        }

        #endregion

        private void ApplyAwardCodeState()
        {
            try
            {
                // Exact, case-sensitive match on the award code; a null or unlisted code falls
                // through to default.
                switch (award.AwardCode)
                {
                    case "WAC":
                        detailLabel.Visible = false;
                        statusLabel.Visible = false;
                        // The status text is assigned even while the label is hidden; every branch
                        // uses the same lookup, so only visibility differs between cases.
                        statusLabel.Text = StringLookup.Get(2136729174);
                        // Here and in the other named codes the mode selector is disabled; only
                        // codes not matched by name leave it enabled and go through LoadSingleBandGrid.
                        ModeSelector.Enabled = false;
                        // WAC and WAE both load the mixed-mode grid; they differ from each other
                        // in no setting shown here.
                        LoadMixedModeGrid();
                        break;
                    case "WAS":
                        detailLabel.Visible = false;
                        statusLabel.Visible = false;
                        statusLabel.Text = StringLookup.Get(2136729174);
                        ModeSelector.Enabled = false;
                        LoadPhoneGrid();
                        break;
                    case "WAZ":
                        detailLabel.Visible = false;
                        statusLabel.Visible = false;
                        statusLabel.Text = StringLookup.Get(2136729174);
                        ModeSelector.Enabled = false;
                        LoadCwGrid();
                        break;
                    case "WAE":
                        detailLabel.Visible = false;
                        statusLabel.Visible = false;
                        statusLabel.Text = StringLookup.Get(2136729174);
                        ModeSelector.Enabled = false;
                        LoadMixedModeGrid();
                        break;
                    case "WAC-POTA":
                        // WAC-POTA is the only code that makes the detail and status labels
                        // visible before loading its band-slot grid.
                        detailLabel.Visible = true;
                        statusLabel.Visible = true;
                        statusLabel.Text = StringLookup.Get(2136729174);
                        ModeSelector.Enabled = false;
                        LoadBandSlotGrid();
                        break;
                    default:
                        detailLabel.Visible = false;
                        statusLabel.Visible = false;
                        statusLabel.Text = StringLookup.Get(2136729174);
                        // Only the default branch leaves the mode selector usable, since that is
                        // the path where a mode change triggers a reload through
                        // LoadSingleBandGrid.
                        ModeSelector.Enabled = true;
                        LoadSingleBandGrid();
                        break;
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                // The exception is logged and then rethrown unchanged, so the selection handler
                // runs its finally block and the failure still reaches the caller.
                throw;
            }
        }

    }
}
