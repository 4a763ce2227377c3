/*
 * Builds a user control that lists CQ WAZ awards and holds a forty-entry zone description table
 * for its statistics. The constructor sets up the designer-created controls, fills that table and
 * hands it to an AwardStatistics instance. It then loads the award list, keeping only awards whose
 * sponsor is CQ_WAZ. Both combo boxes share one selection handler, which is attached only after
 * their starting values are set, so selecting the first award is what triggers it.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using GalvoTra.Common;
using GalvoTra.BE;
using GalvoTra.BL;
using RSTControl;

namespace AwardControl
{
    public partial class WazAwardControl : BaseControl
    {
        private int KeyCount;
        private int ReceivedBandCount;
        private int NotReceivedCount;
        private int PartialCount;
        private int confirmedCount;
        private int WorkedCount;
        private int AwaitingCount;
        private int startYear;
        private int endYear;
        private int statusCode;
        private int zoneCount;
        private int totalCount;
        private ContextMenuClickHandler contextMenuClickHandler;
        private ExportToAdifHandler exportToAdifHandler;
        private ExportToCsvHandler exportToCsvHandler;
        AwardStatistics statistics;
        private System.ComponentModel.IContainer components;
        private TabControl mainTabControl;
        private TabPage awardListTabPage;
        private SplitContainer listSplitContainer;
        private DataGridView awardGrid;
        private GroupBox filterGroupBox;
        private Label titleLabel;
        private Label subtitleLabel;
        private Label sponsorLabel;
        private Label dateLabel;
        private Label infoLabel;
        private Label zoneLabel;
        private ComboBox awardComboBox;
        private Label statusLabel;
        private SplitContainer mainSplitContainer;
        private ToolStrip mainToolStrip;
        private Label ExemptLabel;
        private Label callSignLabel;
        private Label workedLabel;
        private Label zoneNumberLabel;
        private Label NotReceivedLabel;
        private Label receivedLabel;
        private Label PartialLabel;
        private Label confirmedLabel;
        private Label summaryLabel;
        private Label endorsementLabel;
        private Label achievedLabel;
        private Label achievedCountLabel;
        private Label remainingCountLabel;
        private Label percentLabel;
        private ToolStripDropDownButton exportDropDownButton;
        private ToolStripMenuItem exportAdifMenuItem;
        private ToolStripMenuItem exportCsvMenuItem;
        private ToolStripMenuItem printMenuItem;
        private ToolStripMenuItem copyMenuItem;
        private ToolStripMenuItem refreshMenuItem;
        private ToolStripButton workedOnlyButton;
        private ContextMenuStrip gridContextMenu;
        private ToolStripButton filterButton;
        private ToolStripMenuItem contextExportAdifItem;
        private ToolStripMenuItem contextExportCsvItem;
        private ToolStripDropDownButton helpDropDownButton;
        private ToolStripMenuItem aboutMenuItem;
        private ToolStripMenuItem settingsMenuItem;
        private ToolStripMenuItem exitMenuItem;
        private ToolStripMenuItem helpMenuItem;
        private ToolStripComboBox searchModeBox;
        private Label searchLabel;
        private Label legendLabel;
        Log currentLog = new Log();
        Award award = new Award();
        Log backupLog = new Log();
        /// <summary>
        /// Maps zone numbers, held as strings, to display text. The constructor replaces it with a
        /// fresh table.
        /// </summary>
        Dictionary<string, string> Descriptions = new Dictionary<string, string>() { };

        public WazAwardControl()
        {
            InitializeComponent();

            Fix(this);

            // Any exception from loading or setup is swallowed by the empty catch. The control is
            // left with whatever was filled in before the failure.
            try
            {
                FileManagement fm = new FileManagement();

                Descriptions = new Dictionary<string, string>() { };
                // Keys run from "1" to "40", so Add never meets a duplicate key. For i = 7, key
                // "7" maps to Lang.CqZoneS followed by "7".
                for (int i = 1; i <= 40; i++)
                {
                    Descriptions.Add(i.ToString(), Lang.CqZoneS + i.ToString());
                }

                // The statistics object receives the table only after all forty entries are added.
                statistics = new AwardStatistics(Descriptions);
                awardComboBox.Items.Clear();

                // This is set before the handlers are attached, so this initial choice does not
                // fire OnAwardSelectionChanged.
                searchModeBox.SelectedIndex = 0;
                // The loop variable award hides the field of the same name. Only the combo box
                // receives the matching awards.
                foreach (Award award in fm.LoadAwardList())
                {
                    if (award.AwardSponsor == AwardSponsorEnum.CQ_WAZ)
                    {
                        awardComboBox.Items.Add(award);
                    }
                }
                awardComboBox.SelectedIndexChanged += OnAwardSelectionChanged;
                searchModeBox.SelectedIndexChanged += OnAwardSelectionChanged;
                // With no matching awards, nothing is selected and the handler does not run here.
                if (awardComboBox.Items.Count > 0)
                {
                    awardComboBox.SelectedIndex = 0;
                }
            }
            catch { }
        }
    }
}
