namespace AwardControl
{
    partial class IotaAwardControl
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IotaAwardControl));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            this.mainSplit = new System.Windows.Forms.SplitContainer();
            this.queuedLabel = new System.Windows.Forms.Label();
            this.infoLabel = new System.Windows.Forms.Label();
            this.modeQueuedLabel = new System.Windows.Forms.Label();
            this.countLabel = new System.Windows.Forms.Label();
            this.OtherStatusLabel = new System.Windows.Forms.Label();
            this.confirmedLabel = new System.Windows.Forms.Label();
            this.workedLabel = new System.Windows.Forms.Label();
            this.hintLabel = new System.Windows.Forms.Label();
            this.noteLabel = new System.Windows.Forms.Label();
            this.footerLabel = new System.Windows.Forms.Label();
            this.awardLabel = new System.Windows.Forms.Label();
            this.awardSelector = new System.Windows.Forms.ComboBox();
            this.summaryGroup = new System.Windows.Forms.GroupBox();
            this.titleLabel = new System.Windows.Forms.Label();
            this.sponsorLabel = new System.Windows.Forms.Label();
            this.bandLabel = new System.Windows.Forms.Label();
            this.statusLabel = new System.Windows.Forms.Label();
            this.awardGrid = new System.Windows.Forms.DataGridView();
            this.gridSplit = new System.Windows.Forms.SplitContainer();
            this.mainTabs = new System.Windows.Forms.TabControl();
            this.statisticsTab = new System.Windows.Forms.TabPage();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.optionsDropDown = new System.Windows.Forms.ToolStripDropDownButton();
            this.fileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportAdifMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportCsvMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.refreshMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextCopyItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextShowItem = new System.Windows.Forms.ToolStripMenuItem();
            this.FilterWorkedButton = new System.Windows.Forms.ToolStripButton();
            this.bandsDropDown = new System.Windows.Forms.ToolStripDropDownButton();
            this.bandSelectionItem = new System.Windows.Forms.ToolStripMenuItem();
            this.bandWorkedItem = new System.Windows.Forms.ToolStripMenuItem();
            this.bandOptionItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.mainSplit)).BeginInit();
            this.mainSplit.Panel1.SuspendLayout();
            this.mainSplit.Panel2.SuspendLayout();
            this.mainSplit.SuspendLayout();
            this.summaryGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.awardGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridSplit)).BeginInit();
            this.gridSplit.Panel1.SuspendLayout();
            this.gridSplit.Panel2.SuspendLayout();
            this.gridSplit.SuspendLayout();
            this.mainTabs.SuspendLayout();
            this.statisticsTab.SuspendLayout();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // _splitContainerGroupFilter
            // 
            resources.ApplyResources(this.mainSplit, "_splitContainerGroupFilter");
            this.mainSplit.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.mainSplit.Name = "_splitContainerGroupFilter";
            // 
            // _splitContainerGroupFilter.Panel1
            // 
            this.mainSplit.Panel1.Controls.Add(this.queuedLabel);
            this.mainSplit.Panel1.Controls.Add(this.infoLabel);
            this.mainSplit.Panel1.Controls.Add(this.modeQueuedLabel);
            this.mainSplit.Panel1.Controls.Add(this.countLabel);
            this.mainSplit.Panel1.Controls.Add(this.OtherStatusLabel);
            this.mainSplit.Panel1.Controls.Add(this.confirmedLabel);
            this.mainSplit.Panel1.Controls.Add(this.workedLabel);
            this.mainSplit.Panel1.Controls.Add(this.hintLabel);
            this.mainSplit.Panel1.Controls.Add(this.noteLabel);
            this.mainSplit.Panel1.Controls.Add(this.footerLabel);
            this.mainSplit.Panel1.Controls.Add(this.awardLabel);
            this.mainSplit.Panel1.Controls.Add(this.awardSelector);
            this.mainSplit.Panel1.Controls.Add(this.summaryGroup);
            // 
            // _splitContainerGroupFilter.Panel2
            // 
            this.mainSplit.Panel2.Controls.Add(this.awardGrid);
            // 
            // _uxLabelTotalGroupFilter
            // 
            resources.ApplyResources(this.queuedLabel, "_uxLabelTotalGroupFilter");
            this.queuedLabel.Name = "_uxLabelTotalGroupFilter";
            // 
            // _uxLabelTotalGroupFilterCount
            // 
            resources.ApplyResources(this.infoLabel, "_uxLabelTotalGroupFilterCount");
            this.infoLabel.Name = "_uxLabelTotalGroupFilterCount";
            // 
            // _uxLabelUsedColorText
            // 
            resources.ApplyResources(this.modeQueuedLabel, "_uxLabelUsedColorText");
            this.modeQueuedLabel.Name = "_uxLabelUsedColorText";
            // 
            // _uxLabelWorkedQsosText
            // 
            resources.ApplyResources(this.countLabel, "_uxLabelWorkedQsosText");
            this.countLabel.Name = "_uxLabelWorkedQsosText";
            // 
            // _uxLabelUsedColor
            // 
            resources.ApplyResources(this.OtherStatusLabel, "_uxLabelUsedColor");
            this.OtherStatusLabel.Name = "_uxLabelUsedColor";
            // 
            // _uxLabelConfirmedQsosText
            // 
            resources.ApplyResources(this.confirmedLabel, "_uxLabelConfirmedQsosText");
            this.confirmedLabel.Name = "_uxLabelConfirmedQsosText";
            // 
            // _uxLabelDupeColorText
            // 
            resources.ApplyResources(this.workedLabel, "_uxLabelDupeColorText");
            this.workedLabel.Name = "_uxLabelDupeColorText";
            // 
            // _uxLabelDupeColor
            // 
            resources.ApplyResources(this.hintLabel, "_uxLabelDupeColor");
            this.hintLabel.Name = "_uxLabelDupeColor";
            // 
            // _uxLabelAwardedColorText
            // 
            resources.ApplyResources(this.noteLabel, "_uxLabelAwardedColorText");
            this.noteLabel.Name = "_uxLabelAwardedColorText";
            // 
            // _uxLabelCurrentColorText
            // 
            resources.ApplyResources(this.footerLabel, "_uxLabelCurrentColorText");
            this.footerLabel.Name = "_uxLabelCurrentColorText";
            // 
            // _uxLabelAwardedColor
            // 
            resources.ApplyResources(this.awardLabel, "_uxLabelAwardedColor");
            this.awardLabel.Name = "_uxLabelAwardedColor";
            // 
            // _uxComboBoxGroupFilter
            // 
            this.awardSelector.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.awardSelector.FormattingEnabled = true;
            resources.ApplyResources(this.awardSelector, "_uxComboBoxGroupFilter");
            this.awardSelector.Name = "_uxComboBoxGroupFilter";
            // 
            // _grpClassification
            // 
            resources.ApplyResources(this.summaryGroup, "_grpClassification");
            this.summaryGroup.Controls.Add(this.titleLabel);
            this.summaryGroup.Controls.Add(this.sponsorLabel);
            this.summaryGroup.Controls.Add(this.bandLabel);
            this.summaryGroup.Controls.Add(this.statusLabel);
            this.summaryGroup.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.summaryGroup.Name = "_grpClassification";
            this.summaryGroup.TabStop = false;
            // 
            // _uxLabelCurrent
            // 
            this.titleLabel.BackColor = System.Drawing.Color.Gray;
            this.titleLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.titleLabel, "_uxLabelCurrent");
            this.titleLabel.ForeColor = System.Drawing.Color.White;
            this.titleLabel.Name = "_uxLabelCurrent";
            // 
            // _uxLabelAwarded
            // 
            this.sponsorLabel.BackColor = System.Drawing.Color.Lime;
            this.sponsorLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.sponsorLabel, "_uxLabelAwarded");
            this.sponsorLabel.ForeColor = System.Drawing.Color.Black;
            this.sponsorLabel.Name = "_uxLabelAwarded";
            // 
            // _uxLabelDupe
            // 
            this.bandLabel.BackColor = System.Drawing.Color.DarkOrange;
            this.bandLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.bandLabel, "_uxLabelDupe");
            this.bandLabel.Name = "_uxLabelDupe";
            // 
            // _uxLabelNotWorked
            // 
            this.statusLabel.BackColor = System.Drawing.Color.Cyan;
            this.statusLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.statusLabel, "_uxLabelNotWorked");
            this.statusLabel.ForeColor = System.Drawing.Color.Black;
            this.statusLabel.Name = "_uxLabelNotWorked";
            // 
            // _uxGridViewSummaryView
            // 
            this.awardGrid.AllowUserToAddRows = false;
            this.awardGrid.AllowUserToDeleteRows = false;
            dataGridViewCellStyle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.awardGrid.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle;
            this.awardGrid.BackgroundColor = System.Drawing.SystemColors.Window;
            this.awardGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            resources.ApplyResources(this.awardGrid, "_uxGridViewSummaryView");
            this.awardGrid.MultiSelect = false;
            this.awardGrid.Name = "_uxGridViewSummaryView";
            this.awardGrid.ReadOnly = true;
            this.awardGrid.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.awardGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.awardGrid.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnGridCellClick);
            this.awardGrid.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.OnAwardGridCellMouseDown);
            // 
            // _splitContainerAll
            // 
            resources.ApplyResources(this.gridSplit, "_splitContainerAll");
            this.gridSplit.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.gridSplit.Name = "_splitContainerAll";
            // 
            // _splitContainerAll.Panel1
            // 
            this.gridSplit.Panel1.Controls.Add(this.mainTabs);
            // 
            // _splitContainerAll.Panel2
            // 
            this.gridSplit.Panel2.Controls.Add(this.toolStrip);
            // 
            // _tabControlFilters
            // 
            this.mainTabs.Controls.Add(this.statisticsTab);
            resources.ApplyResources(this.mainTabs, "_tabControlFilters");
            this.mainTabs.Name = "_tabControlFilters";
            this.mainTabs.SelectedIndex = 0;
            // 
            // _awardSetupTabPage
            // 
            this.statisticsTab.Controls.Add(this.mainSplit);
            resources.ApplyResources(this.statisticsTab, "_awardSetupTabPage");
            this.statisticsTab.Name = "_awardSetupTabPage";
            this.statisticsTab.UseVisualStyleBackColor = true;
            // 
            // _toolStripMain
            // 
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.optionsDropDown,
            this.FilterWorkedButton,
            this.bandsDropDown});
            resources.ApplyResources(this.toolStrip, "_toolStripMain");
            this.toolStrip.Name = "_toolStripMain";
            // 
            // _toolStripList
            // 
            this.optionsDropDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.optionsDropDown.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileMenuItem,
            this.exportCsvMenuItem,
            this.contextCopyItem,
            this.contextShowItem});
            resources.ApplyResources(this.optionsDropDown, "_toolStripList");
            this.optionsDropDown.Name = "_toolStripList";
            // 
            // _toolStripSortByCoutnryName
            // 
            this.fileMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exportMenuItem,
            this.exportAdifMenuItem});
            this.fileMenuItem.Name = "_toolStripSortByCoutnryName";
            resources.ApplyResources(this.fileMenuItem, "_toolStripSortByCoutnryName");
            // 
            // _toolStripSortByMission
            // 
            this.exportMenuItem.Name = "_toolStripSortByMission";
            resources.ApplyResources(this.exportMenuItem, "_toolStripSortByMission");
            this.exportMenuItem.Click += new System.EventHandler(this.PopulateResultsGrid);
            // 
            // _toolStripBandMode
            // 
            this.exportAdifMenuItem.Name = "_toolStripBandMode";
            resources.ApplyResources(this.exportAdifMenuItem, "_toolStripBandMode");
            this.exportAdifMenuItem.Click += new System.EventHandler(this.OnRefreshResults);
            // 
            // _toolStripSortByReference
            // 
            this.exportCsvMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.refreshMenuItem});
            this.exportCsvMenuItem.Name = "_toolStripSortByReference";
            resources.ApplyResources(this.exportCsvMenuItem, "_toolStripSortByReference");
            // 
            // _toolStripSortByAwarded
            // 
            this.refreshMenuItem.Name = "_toolStripSortByAwarded";
            resources.ApplyResources(this.refreshMenuItem, "_toolStripSortByAwarded");
            this.refreshMenuItem.Click += new System.EventHandler(this.GrantAllCredits);
            // 
            // _singleWorkedKeptQsl
            // 
            this.contextCopyItem.CheckOnClick = true;
            this.contextCopyItem.Name = "_singleWorkedKeptQsl";
            resources.ApplyResources(this.contextCopyItem, "_singleWorkedKeptQsl");
            this.contextCopyItem.Click += new System.EventHandler(this.OnDataChanged);
            // 
            // _toolStripSortByUsedColor
            // 
            this.contextShowItem.Name = "_toolStripSortByUsedColor";
            resources.ApplyResources(this.contextShowItem, "_toolStripSortByUsedColor");
            this.contextShowItem.Click += new System.EventHandler(this.OnRecalculateStatistics);
            // 
            // _toolStripExport
            // 
            this.FilterWorkedButton.CheckOnClick = true;
            this.FilterWorkedButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.FilterWorkedButton, "_toolStripExport");
            this.FilterWorkedButton.Name = "_toolStripExport";
            this.FilterWorkedButton.Click += new System.EventHandler(this.OnFilterWorkedClick);
            // 
            // _toolStripImportDropDownButton
            // 
            this.bandsDropDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.bandsDropDown.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.bandSelectionItem,
            this.bandWorkedItem,
            this.bandOptionItem});
            resources.ApplyResources(this.bandsDropDown, "_toolStripImportDropDownButton");
            this.bandsDropDown.Name = "_toolStripImportDropDownButton";
            // 
            // _singleWorkedColorClear
            // 
            this.bandSelectionItem.Name = "_singleWorkedColorClear";
            resources.ApplyResources(this.bandSelectionItem, "_singleWorkedColorClear");
            this.bandSelectionItem.Click += new System.EventHandler(this.OnShowSelectedQsos);
            // 
            // _uploadLOTWTimestamp
            // 
            this.bandWorkedItem.Name = "_uploadLOTWTimestamp";
            resources.ApplyResources(this.bandWorkedItem, "_uploadLOTWTimestamp");
            this.bandWorkedItem.Click += new System.EventHandler(this.ShowConfirmedQsls);
            // 
            // _toolStripClearAwardedQsos
            // 
            this.bandOptionItem.Name = "_toolStripClearAwardedQsos";
            resources.ApplyResources(this.bandOptionItem, "_toolStripClearAwardedQsos");
            this.bandOptionItem.Click += new System.EventHandler(this.lblTotalWorkQso_Click);
            // 
            // _contextMenu
            // 
            this.contextMenu.Name = "_contextMenu";
            resources.ApplyResources(this.contextMenu, "_contextMenu");
            this.contextMenu.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.OnContextMenuItemClicked);
            // 
            // MugenControlHost
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.gridSplit);
            this.DoubleBuffered = true;
            this.Name = "MugenControlHost";
            resources.ApplyResources(this, "$this");
            this.mainSplit.Panel1.ResumeLayout(false);
            this.mainSplit.Panel1.PerformLayout();
            this.mainSplit.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.mainSplit)).EndInit();
            this.mainSplit.ResumeLayout(false);
            this.summaryGroup.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.awardGrid)).EndInit();
            this.gridSplit.Panel1.ResumeLayout(false);
            this.gridSplit.Panel2.ResumeLayout(false);
            this.gridSplit.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridSplit)).EndInit();
            this.gridSplit.ResumeLayout(false);
            this.mainTabs.ResumeLayout(false);
            this.statisticsTab.ResumeLayout(false);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
