/*
 * Sets up a Windows Forms control that shows progress toward an award, based on BaseControl. The
 * constructor builds the designer controls and loads the mode list. It then builds an
 * AwardStatistics from Storage.WasStates and fills SponsorFilter with only the ARRL_WAS awards
 * from the stored award list. Both selectors then share the OnAwardSelected handler, and the first
 * award is selected so that handler runs once while the control is being built. The QsoColumns
 * struct finds the trailing QSO columns from the grid's current column count.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Storage;

namespace AwardControl
{
    public partial class WasAwardControl : BaseControl
    {
        private int keyCount;
        private int DigitalWorkedCount;
        private int ApprovedAwardCount;
        private int PhoneWorkedCount;
        private int CwWorkedCount;
        private int WorkedCount;
        private int pendingCount;
        private int TotalCount;
        private int RowIndex;
        private int ColumnIndex;
        private int PageSize;
        private int SelectedCount;

        private ContextMenuClickHandler ContextMenuClickCallback;
        private ExportToAdifHandler ExportAdifCallback;
        private ExportToCsvHandler ExportCsvCallback;

        private Log CurrentLog = new Log();
        private AwardStatistics statistics;
        private Award award = new Award();
        private Log AuditLog = new Log();

        /// <summary>
        /// Positions of the QSO columns that DataAdditionHelper fills: the last three text
        /// columns and the closing check box column, after the band columns of each view.
        /// </summary>
        private QsoColumns _columns { get { return new QsoColumns(ResultsGrid.Columns.Count); } }

        /// <summary>
        /// Holds column indexes counted back from the end of the grid, so it keeps working however
        /// many band columns a view adds. For a grid of 10 columns, qsoid is 6, worked1 is 7,
        /// statusCode is 8 and lotwQsl is 9.
        /// </summary>
        private struct QsoColumns
        {
            public readonly int qsoid, worked1, statusCode, lotwQsl;

            /// <summary>
            /// Expects at least four columns. With fewer, the indexes come out negative and are not
            /// valid column positions. Because _columns builds a new value on each access, it
            /// always matches the columns the grid has at that moment.
            /// </summary>
            public QsoColumns(int count)
            {
                qsoid = count - 4;
                worked1 = count - 3;
                statusCode = count - 2;
                lotwQsl = count - 1;
            }
        }

        private System.ComponentModel.IContainer Components;
        private System.Windows.Forms.TabControl MainTabs;
        private System.Windows.Forms.TabPage ReportTab;
        private System.Windows.Forms.SplitContainer MainSplitter;
        private System.Windows.Forms.DataGridView ResultsGrid;
        private System.Windows.Forms.GroupBox FilterGroup;
        private System.Windows.Forms.Label TitleLabel;
        private System.Windows.Forms.Label SubtitleLabel;
        private System.Windows.Forms.Label SponsorLabel;
        private System.Windows.Forms.Label StatusLabel;
        private System.Windows.Forms.Label CountLabel;
        private System.Windows.Forms.Label DateLabel;
        private System.Windows.Forms.ComboBox SponsorFilter;
        private System.Windows.Forms.Label SponsorFilterLabel;
        private System.Windows.Forms.SplitContainer DetailSplitter;
        private System.Windows.Forms.ToolStrip MainToolStrip;
        private System.Windows.Forms.Label AllWorkedLabel;
        private System.Windows.Forms.Label AverageLabel;
        private System.Windows.Forms.Label MinimumLabel;
        private System.Windows.Forms.Label MaximumLabel;
        private System.Windows.Forms.Label TotalWorkedLabel;
        private System.Windows.Forms.Label DigitalCountLabel;
        private System.Windows.Forms.Label DescriptionLabel;
        private System.Windows.Forms.Label CwCountLabel;
        private System.Windows.Forms.Label ReferenceLabel;
        private System.Windows.Forms.Label ModeLabel;
        private System.Windows.Forms.Label ValueLabel;
        private System.Windows.Forms.Label ResultLabel;
        private System.Windows.Forms.Label InfoLabel;
        private System.Windows.Forms.Label HintLabel;
        private System.Windows.Forms.ToolStripDropDownButton ExportDropDown;
        private System.Windows.Forms.ToolStripMenuItem ExportAdifMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ExportCsvMenuItem;
        private System.Windows.Forms.ToolStripMenuItem PrintMenuItem;
        private System.Windows.Forms.ToolStripMenuItem FileMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ViewMenuItem;
        private System.Windows.Forms.ToolStripButton workedOnlyButton;
        private System.Windows.Forms.ContextMenuStrip GridContextMenu;
        private System.Windows.Forms.ToolStripButton CloseButton;
        private System.Windows.Forms.ToolStripMenuItem ContextExportMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ContextCopyMenuItem;
        private System.Windows.Forms.ToolStripDropDownButton ToolsDropDown;
        private System.Windows.Forms.ToolStripMenuItem ToolsAdifMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ToolsCsvMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ToolsSettingsMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ToolsHelpMenuItem;
        private System.Windows.Forms.ToolStripComboBox ModeComboBox;
        private System.Windows.Forms.Label PhoneCountLabel;
        private System.Windows.Forms.Label TotalCountLabel;
        private RSTControl.ModeControl ModeSelector;

        public WasAwardControl()
        {
            // Must run first, because every step below uses controls that InitializeComponent
            // creates.
            InitializeComponent();

            Fix(this);
            try
            {
                FileManagement objFileMgnt = new FileManagement();
                // The mode list is loaded before ValueChangedEvent is wired, so loading it does
                // not call gp_clickTimer_Tick.
                ModeSelector.LoadMode(Storage.TheModeList);

                statistics = new AwardStatistics(Storage.WasStates);

                SponsorFilter.Items.Clear();
                // Set before ModeComboBox's handler is attached, so this does not call
                // OnAwardSelected. If the combo box has no items, this line throws and the catch
                // below skips the rest of the setup.
                ModeComboBox.SelectedIndex = 0;

                // The cast only succeeds if LoadAwardList returns a List<Award>. Otherwise it
                // throws and the rest of the setup is skipped.
                List<Award> objAwardList = (List<Award>)objFileMgnt.LoadAwardList();
                foreach (Award obj in objAwardList)
                {
                    // Awards from other sponsors are left out, so SponsorFilter lists only
                    // ARRL_WAS entries.
                    if (obj.AwardSponsor == AwardSponsorEnum.ARRL_WAS)
                    {
                        SponsorFilter.Items.Add(obj);
                    }
                }

                // A new sponsor choice and a new ModeComboBox choice both go to the same handler,
                // so either change refreshes the selected award.
                SponsorFilter.SelectedIndexChanged += OnAwardSelected;
                ModeSelector.ValueChangedEvent += gp_clickTimer_Tick;
                ModeComboBox.SelectedIndexChanged += OnAwardSelected;

                // After Items.Clear the selected index is -1. Setting it to 0 therefore raises
                // SelectedIndexChanged and loads the first award through OnAwardSelected. If no
                // ARRL_WAS award was found, nothing is selected and the handler does not run.
                if (SponsorFilter.Items.Count > 0)
                {
                    SponsorFilter.SelectedIndex = 0;
                }
            }
            catch { }
        }
    }
}
