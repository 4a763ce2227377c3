using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Drawing;
using GMap.NET;
using GMap.NET.WindowsForms;
using GMap.NET.WindowsForms.ToolTips;
using GMap.NET.WindowsForms.Markers;

using GalvoTra;
using GalvoTra.Common;
using System.Text;
using GalvoTra.Storage;
using DXCCControl;
using RSTControl;


namespace AwardControl
{
    public partial class WazAwardControl : BaseControl
    {
        /// <summary>
        /// Resource keys and Name strings differ from field names; ApplyResources matches by those
        /// strings.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WazAwardControl));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.listSplitContainer = new System.Windows.Forms.SplitContainer();
            this.searchLabel = new System.Windows.Forms.Label();
            this.legendLabel = new System.Windows.Forms.Label();
            this.ExemptLabel = new System.Windows.Forms.Label();
            this.callSignLabel = new System.Windows.Forms.Label();
            this.workedLabel = new System.Windows.Forms.Label();
            this.zoneNumberLabel = new System.Windows.Forms.Label();
            this.NotReceivedLabel = new System.Windows.Forms.Label();
            this.receivedLabel = new System.Windows.Forms.Label();
            this.PartialLabel = new System.Windows.Forms.Label();
            this.confirmedLabel = new System.Windows.Forms.Label();
            this.summaryLabel = new System.Windows.Forms.Label();
            this.endorsementLabel = new System.Windows.Forms.Label();
            this.achievedLabel = new System.Windows.Forms.Label();
            this.achievedCountLabel = new System.Windows.Forms.Label();
            this.remainingCountLabel = new System.Windows.Forms.Label();
            this.percentLabel = new System.Windows.Forms.Label();
            this.statusLabel = new System.Windows.Forms.Label();
            this.awardComboBox = new System.Windows.Forms.ComboBox();
            this.filterGroupBox = new System.Windows.Forms.GroupBox();
            this.titleLabel = new System.Windows.Forms.Label();
            this.subtitleLabel = new System.Windows.Forms.Label();
            this.sponsorLabel = new System.Windows.Forms.Label();
            this.dateLabel = new System.Windows.Forms.Label();
            this.infoLabel = new System.Windows.Forms.Label();
            this.zoneLabel = new System.Windows.Forms.Label();
            this.awardGrid = new System.Windows.Forms.DataGridView();
            this.mainSplitContainer = new System.Windows.Forms.SplitContainer();
            this.mainTabControl = new System.Windows.Forms.TabControl();
            this.awardListTabPage = new System.Windows.Forms.TabPage();
            this.mainToolStrip = new System.Windows.Forms.ToolStrip();
            this.exportDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.exportAdifMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportCsvMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.printMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.refreshMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextExportAdifItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextExportCsvItem = new System.Windows.Forms.ToolStripMenuItem();
            this.workedOnlyButton = new System.Windows.Forms.ToolStripButton();
            this.filterButton = new System.Windows.Forms.ToolStripButton();
            this.helpDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.aboutMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.settingsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.searchModeBox = new System.Windows.Forms.ToolStripComboBox();
            this.gridContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.listSplitContainer)).BeginInit();
            this.listSplitContainer.Panel1.SuspendLayout();
            this.listSplitContainer.Panel2.SuspendLayout();
            this.listSplitContainer.SuspendLayout();
            this.filterGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.awardGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mainSplitContainer)).BeginInit();
            this.mainSplitContainer.Panel1.SuspendLayout();
            this.mainSplitContainer.Panel2.SuspendLayout();
            this.mainSplitContainer.SuspendLayout();
            this.mainTabControl.SuspendLayout();
            this.awardListTabPage.SuspendLayout();
            this.mainToolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // listSplitContainer
            // 
            resources.ApplyResources(this.listSplitContainer, "p_HC");
            this.listSplitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.listSplitContainer.Name = "p_HC";
            // 
            // listSplitContainer.Panel1
            // 
            this.listSplitContainer.Panel1.Controls.Add(this.searchLabel);
            this.listSplitContainer.Panel1.Controls.Add(this.legendLabel);
            this.listSplitContainer.Panel1.Controls.Add(this.ExemptLabel);
            this.listSplitContainer.Panel1.Controls.Add(this.callSignLabel);
            this.listSplitContainer.Panel1.Controls.Add(this.workedLabel);
            this.listSplitContainer.Panel1.Controls.Add(this.zoneNumberLabel);
            this.listSplitContainer.Panel1.Controls.Add(this.NotReceivedLabel);
            this.listSplitContainer.Panel1.Controls.Add(this.receivedLabel);
            this.listSplitContainer.Panel1.Controls.Add(this.PartialLabel);
            this.listSplitContainer.Panel1.Controls.Add(this.confirmedLabel);
            this.listSplitContainer.Panel1.Controls.Add(this.summaryLabel);
            this.listSplitContainer.Panel1.Controls.Add(this.endorsementLabel);
            this.listSplitContainer.Panel1.Controls.Add(this.achievedLabel);
            this.listSplitContainer.Panel1.Controls.Add(this.achievedCountLabel);
            this.listSplitContainer.Panel1.Controls.Add(this.remainingCountLabel);
            this.listSplitContainer.Panel1.Controls.Add(this.percentLabel);
            this.listSplitContainer.Panel1.Controls.Add(this.statusLabel);
            this.listSplitContainer.Panel1.Controls.Add(this.awardComboBox);
            this.listSplitContainer.Panel1.Controls.Add(this.filterGroupBox);
            // 
            // listSplitContainer.Panel2
            // 
            this.listSplitContainer.Panel2.Controls.Add(this.awardGrid);
            // 
            // lblRPartBands
            // 
            resources.ApplyResources(this.searchLabel, "lblRPartBands");
            this.searchLabel.Name = "lblRPartBands";
            // 
            // lblRPartMode
            // 
            resources.ApplyResources(this.legendLabel, "lblRPartMode");
            this.legendLabel.Name = "lblRPartMode";
            // 
            // ExemptLabel
            // 
            resources.ApplyResources(this.ExemptLabel, "lblRPartSatDep");
            this.ExemptLabel.Name = "lblRPartSatDep";
            // 
            // callSignLabel
            // 
            resources.ApplyResources(this.callSignLabel, "lblRPartCQDepMixed");
            this.callSignLabel.Name = "lblRPartCQDepMixed";
            // 
            // workedLabel
            // 
            resources.ApplyResources(this.workedLabel, "lblRPartSatStd");
            this.workedLabel.Name = "lblRPartSatStd";
            // 
            // zoneNumberLabel
            // 
            resources.ApplyResources(this.zoneNumberLabel, "lblRPartCQStd");
            this.zoneNumberLabel.Name = "lblRPartCQStd";
            // 
            // NotReceivedLabel
            // 
            resources.ApplyResources(this.NotReceivedLabel, "lblRPartSatMixedDep");
            this.NotReceivedLabel.Name = "lblRPartSatMixedDep";
            // 
            // lblRpartSatMixed
            // 
            resources.ApplyResources(this.receivedLabel, "lblRpartSatMixed");
            this.receivedLabel.Name = "lblRpartSatMixed";
            // 
            // PartialLabel
            // 
            resources.ApplyResources(this.PartialLabel, "lblRPartCQMixed");
            this.PartialLabel.Name = "lblRPartCQMixed";
            // 
            // confirmedLabel
            // 
            resources.ApplyResources(this.confirmedLabel, "lblRpartMixed");
            this.confirmedLabel.Name = "lblRpartMixed";
            // 
            // summaryLabel
            // 
            resources.ApplyResources(this.summaryLabel, "lblRPartBandModeDep");
            this.summaryLabel.Name = "lblRPartBandModeDep";
            // 
            // endorsementLabel
            // 
            resources.ApplyResources(this.endorsementLabel, "lblRPartCQDep");
            this.endorsementLabel.Name = "lblRPartCQDep";
            // 
            // lblRPartBandMode
            // 
            resources.ApplyResources(this.achievedLabel, "lblRPartBandMode");
            this.achievedLabel.Name = "lblRPartBandMode";
            // 
            // achievedCountLabel
            // 
            resources.ApplyResources(this.achievedCountLabel, "lblRPartMixedDep");
            this.achievedCountLabel.Name = "lblRPartMixedDep";
            // 
            // remainingCountLabel
            // 
            resources.ApplyResources(this.remainingCountLabel, "lblRPartBand");
            this.remainingCountLabel.Name = "lblRPartBand";
            // 
            // percentLabel
            // 
            resources.ApplyResources(this.percentLabel, "lblRPartDep");
            this.percentLabel.Name = "lblRPartDep";
            // 
            // statusLabel
            // 
            resources.ApplyResources(this.statusLabel, "lblRPartCQ");
            this.statusLabel.Name = "lblRPartCQ";
            // 
            // awardComboBox
            // 
            this.awardComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.awardComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.awardComboBox, "cbAwardType");
            this.awardComboBox.Name = "cbAwardType";
            // 
            // filterGroupBox
            // 
            resources.ApplyResources(this.filterGroupBox, "grpbAwardBand");
            this.filterGroupBox.Controls.Add(this.titleLabel);
            this.filterGroupBox.Controls.Add(this.subtitleLabel);
            this.filterGroupBox.Controls.Add(this.sponsorLabel);
            this.filterGroupBox.Controls.Add(this.dateLabel);
            this.filterGroupBox.Controls.Add(this.infoLabel);
            this.filterGroupBox.Controls.Add(this.zoneLabel);
            this.filterGroupBox.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.filterGroupBox.Name = "grpbAwardBand";
            this.filterGroupBox.TabStop = false;
            // 
            // titleLabel
            // 
            this.titleLabel.BackColor = System.Drawing.Color.Gray;
            this.titleLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.titleLabel, "lblGreen");
            this.titleLabel.ForeColor = System.Drawing.Color.White;
            this.titleLabel.Name = "lblGreen";
            // 
            // subtitleLabel
            // 
            this.subtitleLabel.BackColor = System.Drawing.Color.Violet;
            this.subtitleLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.subtitleLabel, "lblRed");
            this.subtitleLabel.ForeColor = System.Drawing.Color.Black;
            this.subtitleLabel.Name = "lblRed";
            // 
            // sponsorLabel
            // 
            this.sponsorLabel.BackColor = System.Drawing.Color.Gold;
            this.sponsorLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.sponsorLabel, "lblGold");
            this.sponsorLabel.Name = "lblGold";
            // 
            // dateLabel
            // 
            this.dateLabel.BackColor = System.Drawing.Color.DarkOrange;
            this.dateLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.dateLabel, "lblOrange");
            this.dateLabel.Name = "lblOrange";
            // 
            // lblCyan
            // 
            this.infoLabel.BackColor = System.Drawing.Color.Cyan;
            this.infoLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.infoLabel, "lblCyan");
            this.infoLabel.ForeColor = System.Drawing.Color.Black;
            this.infoLabel.Name = "lblCyan";
            // 
            // zoneLabel
            // 
            this.zoneLabel.BackColor = System.Drawing.Color.Lime;
            this.zoneLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.zoneLabel, "lblLime");
            this.zoneLabel.Name = "lblLime";
            // 
            // awardGrid
            // 
            this.awardGrid.AllowUserToAddRows = false;
            this.awardGrid.AllowUserToDeleteRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.awardGrid.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.awardGrid.BackgroundColor = System.Drawing.SystemColors.Window;
            this.awardGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            resources.ApplyResources(this.awardGrid, "dgCounter");
            this.awardGrid.MultiSelect = false;
            this.awardGrid.Name = "dgCounter";
            this.awardGrid.ReadOnly = true;
            this.awardGrid.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.awardGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.awardGrid.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.GridCellDoubleClick);
            this.awardGrid.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.ShowCellDetails);
            this.awardGrid.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.AwardGrid_CellMouseClick);
            // 
            // p_VC
            // 
            resources.ApplyResources(this.mainSplitContainer, "p_VC");
            this.mainSplitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.mainSplitContainer.Name = "p_VC";
            // 
            // p_VC.Panel1
            // 
            this.mainSplitContainer.Panel1.Controls.Add(this.mainTabControl);
            // 
            // p_VC.Panel2
            // 
            this.mainSplitContainer.Panel2.Controls.Add(this.mainToolStrip);
            // 
            // mainTabControl
            // 
            this.mainTabControl.Controls.Add(this.awardListTabPage);
            resources.ApplyResources(this.mainTabControl, "tcMainPanel");
            this.mainTabControl.Name = "tcMainPanel";
            this.mainTabControl.SelectedIndex = 0;
            // 
            // awardListTabPage
            // 
            this.awardListTabPage.Controls.Add(this.listSplitContainer);
            resources.ApplyResources(this.awardListTabPage, "myPlot");
            this.awardListTabPage.Name = "myPlot";
            this.awardListTabPage.UseVisualStyleBackColor = true;
            // 
            // mainToolStrip
            // 
            this.mainToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exportDropDownButton,
            this.workedOnlyButton,
            this.filterButton,
            this.helpDropDownButton,
            this.searchModeBox});
            resources.ApplyResources(this.mainToolStrip, "toolStrip");
            this.mainToolStrip.Name = "toolStrip";
            // 
            // exportDropDownButton
            // 
            this.exportDropDownButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.exportDropDownButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exportAdifMenuItem,
            this.copyMenuItem,
            this.contextExportAdifItem,
            this.contextExportCsvItem});
            resources.ApplyResources(this.exportDropDownButton, "tbtnWorkingStatus");
            this.exportDropDownButton.Name = "tbtnWorkingStatus";
            // 
            // exportAdifMenuItem
            // 
            this.exportAdifMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exportCsvMenuItem,
            this.printMenuItem});
            this.exportAdifMenuItem.Name = "tmiChart";
            resources.ApplyResources(this.exportAdifMenuItem, "tmiChart");
            // 
            // niShowAwardMap
            // 
            this.exportCsvMenuItem.Name = "niShowAwardMap";
            resources.ApplyResources(this.exportCsvMenuItem, "niShowAwardMap");
            this.exportCsvMenuItem.Click += new System.EventHandler(this.LoadMatchingQsos);
            // 
            // printMenuItem
            // 
            this.printMenuItem.Name = "niShowAwardList";
            resources.ApplyResources(this.printMenuItem, "niShowAwardList");
            this.printMenuItem.Click += new System.EventHandler(this.BtnSubmitCq_Click);
            // 
            // copyMenuItem
            // 
            this.copyMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.refreshMenuItem});
            this.copyMenuItem.Name = "tmiLog";
            resources.ApplyResources(this.copyMenuItem, "tmiLog");
            // 
            // refreshMenuItem
            // 
            this.refreshMenuItem.Name = "mapShowCompleteGrid";
            resources.ApplyResources(this.refreshMenuItem, "mapShowCompleteGrid");
            this.refreshMenuItem.Click += new System.EventHandler(this.ToolStripButtonApplyChangesToCheckedCwZones_Click);
            // 
            // contextExportAdifItem
            // 
            this.contextExportAdifItem.CheckOnClick = true;
            this.contextExportAdifItem.Name = "tmiNotWorked";
            resources.ApplyResources(this.contextExportAdifItem, "tmiNotWorked");
            this.contextExportAdifItem.Click += new System.EventHandler(this.OnConfirmationChanged);
            // 
            // contextExportCsvItem
            // 
            this.contextExportCsvItem.Name = "niNotWorkedReversed";
            resources.ApplyResources(this.contextExportCsvItem, "niNotWorkedReversed");
            this.contextExportCsvItem.Click += new System.EventHandler(this.OnStatusChanged);
            // 
            // workedOnlyButton
            // 
            this.workedOnlyButton.CheckOnClick = true;
            this.workedOnlyButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.workedOnlyButton, "tbtnShowBuildCountries");
            this.workedOnlyButton.Name = "tbtnShowBuildCountries";
            this.workedOnlyButton.Click += new System.EventHandler(this.OnAwardSelectionChanged);
            // 
            // tbtnDepMixedHandling
            // 
            this.filterButton.CheckOnClick = true;
            this.filterButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.filterButton, "tbtnDepMixedHandling");
            this.filterButton.Name = "tbtnDepMixedHandling";
            this.filterButton.Click += new System.EventHandler(this.OnAwardChanged);
            // 
            // helpDropDownButton
            // 
            this.helpDropDownButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.helpDropDownButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutMenuItem,
            this.settingsMenuItem,
            this.exitMenuItem,
            this.helpMenuItem});
            resources.ApplyResources(this.helpDropDownButton, "tbtnAwardsEnhancements");
            this.helpDropDownButton.Name = "tbtnAwardsEnhancements";
            // 
            // aboutMenuItem
            // 
            this.aboutMenuItem.Name = "niShowWorkedCall";
            resources.ApplyResources(this.aboutMenuItem, "niShowWorkedCall");
            this.aboutMenuItem.Click += new System.EventHandler(this.ShowConfirmedQsos);
            // 
            // settingsMenuItem
            // 
            this.settingsMenuItem.Name = "niShowNotWorkedCall";
            resources.ApplyResources(this.settingsMenuItem, "niShowNotWorkedCall");
            this.settingsMenuItem.Click += new System.EventHandler(this.ShowUnconfirmedQsos);
            // 
            // exitMenuItem
            // 
            this.exitMenuItem.Name = "niCopyWorked";
            resources.ApplyResources(this.exitMenuItem, "niCopyWorked");
            this.exitMenuItem.Click += new System.EventHandler(this.ShowSubmittedQsos);
            // 
            // niCopyNotWorked
            // 
            this.helpMenuItem.Name = "niCopyNotWorked";
            resources.ApplyResources(this.helpMenuItem, "niCopyNotWorked");
            this.helpMenuItem.Click += new System.EventHandler(this.ShowAllQsos);
            // 
            // searchModeBox
            // 
            this.searchModeBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.searchModeBox.Items.AddRange(new object[] {
            resources.GetString("cbBasis.Items"),
            resources.GetString("cbBasis.Items1"),
            resources.GetString("cbBasis.Items2"),
            resources.GetString("cbBasis.Items3")});
            this.searchModeBox.Name = "cbBasis";
            resources.ApplyResources(this.searchModeBox, "cbBasis");
            // 
            // contextMenuStrip1
            // 
            this.gridContextMenu.Name = "contextMenuStrip1";
            resources.ApplyResources(this.gridContextMenu, "contextMenuStrip1");
            this.gridContextMenu.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.ContextMenu_ItemClicked);
            // 
            // WazAwardControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.mainSplitContainer);
            this.DoubleBuffered = true;
            this.Name = "WazAwardControl";
            resources.ApplyResources(this, "$this");
            this.listSplitContainer.Panel1.ResumeLayout(false);
            this.listSplitContainer.Panel1.PerformLayout();
            this.listSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.listSplitContainer)).EndInit();
            this.listSplitContainer.ResumeLayout(false);
            this.filterGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.awardGrid)).EndInit();
            this.mainSplitContainer.Panel1.ResumeLayout(false);
            this.mainSplitContainer.Panel2.ResumeLayout(false);
            this.mainSplitContainer.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mainSplitContainer)).EndInit();
            this.mainSplitContainer.ResumeLayout(false);
            this.mainTabControl.ResumeLayout(false);
            this.awardListTabPage.ResumeLayout(false);
            this.mainToolStrip.ResumeLayout(false);
            this.mainToolStrip.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
