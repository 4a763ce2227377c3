namespace AwardControl {
  public partial class WasAwardControl {
  
    private void InitializeComponent() {
      this.Components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof (WasAwardControl));
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
      this.MainSplitter = new System.Windows.Forms.SplitContainer();
      this.PhoneCountLabel = new System.Windows.Forms.Label();
      this.TotalCountLabel = new System.Windows.Forms.Label();
      this.AllWorkedLabel = new System.Windows.Forms.Label();
      this.AverageLabel = new System.Windows.Forms.Label();
      this.MinimumLabel = new System.Windows.Forms.Label();
      this.MaximumLabel = new System.Windows.Forms.Label();
      this.TotalWorkedLabel = new System.Windows.Forms.Label();
      this.DigitalCountLabel = new System.Windows.Forms.Label();
      this.DescriptionLabel = new System.Windows.Forms.Label();
      this.CwCountLabel = new System.Windows.Forms.Label();
      this.ReferenceLabel = new System.Windows.Forms.Label();
      this.ModeLabel = new System.Windows.Forms.Label();
      this.ValueLabel = new System.Windows.Forms.Label();
      this.ResultLabel = new System.Windows.Forms.Label();
      this.InfoLabel = new System.Windows.Forms.Label();
      this.HintLabel = new System.Windows.Forms.Label();
      this.SponsorFilterLabel = new System.Windows.Forms.Label();
      this.SponsorFilter = new System.Windows.Forms.ComboBox();
      this.FilterGroup = new System.Windows.Forms.GroupBox();
      this.TitleLabel = new System.Windows.Forms.Label();
      this.SubtitleLabel = new System.Windows.Forms.Label();
      this.SponsorLabel = new System.Windows.Forms.Label();
      this.StatusLabel = new System.Windows.Forms.Label();
      this.CountLabel = new System.Windows.Forms.Label();
      this.DateLabel = new System.Windows.Forms.Label();
      this.ResultsGrid = new System.Windows.Forms.DataGridView();
      this.DetailSplitter = new System.Windows.Forms.SplitContainer();
      this.MainTabs = new System.Windows.Forms.TabControl();
      this.ReportTab = new System.Windows.Forms.TabPage();
      this.MainToolStrip = new System.Windows.Forms.ToolStrip();
      this.ExportDropDown = new System.Windows.Forms.ToolStripDropDownButton();
      this.ExportAdifMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.ExportCsvMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.PrintMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.FileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.ViewMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.ContextExportMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.ContextCopyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.workedOnlyButton = new System.Windows.Forms.ToolStripButton();
      this.CloseButton = new System.Windows.Forms.ToolStripButton();
      this.ToolsDropDown = new System.Windows.Forms.ToolStripDropDownButton();
      this.ToolsAdifMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.ToolsCsvMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.ToolsSettingsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.ToolsHelpMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.ModeComboBox = new System.Windows.Forms.ToolStripComboBox();
      this.GridContextMenu = new System.Windows.Forms.ContextMenuStrip(this.Components);
      this.ModeSelector = new RSTControl.ModeControl();
      ((System.ComponentModel.ISupportInitialize) (this.MainSplitter)).BeginInit();
      this.MainSplitter.Panel1.SuspendLayout();
      this.MainSplitter.Panel2.SuspendLayout();
      this.MainSplitter.SuspendLayout();
      this.FilterGroup.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize) (this.ResultsGrid)).BeginInit();
      ((System.ComponentModel.ISupportInitialize) (this.DetailSplitter)).BeginInit();
      this.DetailSplitter.Panel1.SuspendLayout();
      this.DetailSplitter.Panel2.SuspendLayout();
      this.DetailSplitter.SuspendLayout();
      this.MainTabs.SuspendLayout();
      this.ReportTab.SuspendLayout();
      this.MainToolStrip.SuspendLayout();
      this.SuspendLayout();
      resources.ApplyResources(this.MainSplitter, "splitContainer1");
      this.MainSplitter.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
      this.MainSplitter.Name = "splitContainer1";
      this.MainSplitter.Panel1.Controls.Add(this.ModeSelector);
      this.MainSplitter.Panel1.Controls.Add(this.PhoneCountLabel);
      this.MainSplitter.Panel1.Controls.Add(this.TotalCountLabel);
      this.MainSplitter.Panel1.Controls.Add(this.AllWorkedLabel);
      this.MainSplitter.Panel1.Controls.Add(this.AverageLabel);
      this.MainSplitter.Panel1.Controls.Add(this.MinimumLabel);
      this.MainSplitter.Panel1.Controls.Add(this.MaximumLabel);
      this.MainSplitter.Panel1.Controls.Add(this.TotalWorkedLabel);
      this.MainSplitter.Panel1.Controls.Add(this.DigitalCountLabel);
      this.MainSplitter.Panel1.Controls.Add(this.DescriptionLabel);
      this.MainSplitter.Panel1.Controls.Add(this.CwCountLabel);
      this.MainSplitter.Panel1.Controls.Add(this.ReferenceLabel);
      this.MainSplitter.Panel1.Controls.Add(this.ModeLabel);
      this.MainSplitter.Panel1.Controls.Add(this.ValueLabel);
      this.MainSplitter.Panel1.Controls.Add(this.ResultLabel);
      this.MainSplitter.Panel1.Controls.Add(this.InfoLabel);
      this.MainSplitter.Panel1.Controls.Add(this.HintLabel);
      this.MainSplitter.Panel1.Controls.Add(this.SponsorFilterLabel);
      this.MainSplitter.Panel1.Controls.Add(this.SponsorFilter);
      this.MainSplitter.Panel1.Controls.Add(this.FilterGroup);
      this.MainSplitter.Panel2.Controls.Add(this.ResultsGrid);
      resources.ApplyResources(this.PhoneCountLabel, "label3");
      this.PhoneCountLabel.Name = "label3";
      resources.ApplyResources(this.TotalCountLabel, "label4");
      this.TotalCountLabel.Name = "label4";
      resources.ApplyResources(this.AllWorkedLabel, "label8");
      this.AllWorkedLabel.Name = "label8";
      resources.ApplyResources(this.AverageLabel, "comboBox1");
      this.AverageLabel.Name = "comboBox1";
      resources.ApplyResources(this.MinimumLabel, "label11");
      this.MinimumLabel.Name = "label11";
      resources.ApplyResources(this.MaximumLabel, "label1");
      this.MaximumLabel.Name = "label1";
      resources.ApplyResources(this.TotalWorkedLabel, "label10");
      this.TotalWorkedLabel.Name = "label10";
      resources.ApplyResources(this.DigitalCountLabel, "label15");
      this.DigitalCountLabel.Name = "label15";
      resources.ApplyResources(this.DescriptionLabel, "label14");
      this.DescriptionLabel.Name = "label14";
      resources.ApplyResources(this.CwCountLabel, "label20");
      this.CwCountLabel.Name = "label20";
      resources.ApplyResources(this.ReferenceLabel, "label18");
      this.ReferenceLabel.Name = "label18";
      resources.ApplyResources(this.ModeLabel, "label17");
      this.ModeLabel.Name = "label17";
      resources.ApplyResources(this.ValueLabel, "label24");
      this.ValueLabel.Name = "label24";
      resources.ApplyResources(this.ResultLabel, "label23");
      this.ResultLabel.Name = "label23";
      resources.ApplyResources(this.InfoLabel, "label28");
      this.InfoLabel.Name = "label28";
      resources.ApplyResources(this.HintLabel, "label30");
      this.HintLabel.Name = "label30";
      resources.ApplyResources(this.SponsorFilterLabel, "label22");
      this.SponsorFilterLabel.Name = "label22";
      this.SponsorFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.SponsorFilter.FormattingEnabled = true;
      resources.ApplyResources(this.SponsorFilter, "comboBox5");
      this.SponsorFilter.Name = "comboBox5";
      resources.ApplyResources(this.FilterGroup, "groupBox1");
      this.FilterGroup.Controls.Add(this.TitleLabel);
      this.FilterGroup.Controls.Add(this.SubtitleLabel);
      this.FilterGroup.Controls.Add(this.SponsorLabel);
      this.FilterGroup.Controls.Add(this.StatusLabel);
      this.FilterGroup.Controls.Add(this.CountLabel);
      this.FilterGroup.Controls.Add(this.DateLabel);
      this.FilterGroup.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
      this.FilterGroup.Name = "groupBox1";
      this.FilterGroup.TabStop = false;
      this.TitleLabel.BackColor = System.Drawing.Color.Gray;
      this.TitleLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      resources.ApplyResources(this.TitleLabel, "label12");
      this.TitleLabel.ForeColor = System.Drawing.Color.White;
      this.TitleLabel.Name = "label12";
      this.SubtitleLabel.BackColor = System.Drawing.Color.Violet;
      this.SubtitleLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      resources.ApplyResources(this.SubtitleLabel, "label6");
      this.SubtitleLabel.ForeColor = System.Drawing.Color.Black;
      this.SubtitleLabel.Name = "label6";
      this.SponsorLabel.BackColor = System.Drawing.Color.Gold;
      this.SponsorLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      resources.ApplyResources(this.SponsorLabel, "label2");
      this.SponsorLabel.Name = "label2";
      this.StatusLabel.BackColor = System.Drawing.Color.DarkOrange;
      this.StatusLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      resources.ApplyResources(this.StatusLabel, "label9");
      this.StatusLabel.Name = "label9";
      this.CountLabel.BackColor = System.Drawing.Color.Cyan;
      this.CountLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      resources.ApplyResources(this.CountLabel, "label7");
      this.CountLabel.ForeColor = System.Drawing.Color.Black;
      this.CountLabel.Name = "label7";
      this.DateLabel.BackColor = System.Drawing.Color.Lime;
      this.DateLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      resources.ApplyResources(this.DateLabel, "label34");
      this.DateLabel.Name = "label34";
      this.ResultsGrid.AllowUserToAddRows = false;
      this.ResultsGrid.AllowUserToDeleteRows = false;
      dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
      this.ResultsGrid.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
      this.ResultsGrid.BackgroundColor = System.Drawing.SystemColors.Window;
      this.ResultsGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      resources.ApplyResources(this.ResultsGrid, "dataGridViewCustom3");
      this.ResultsGrid.MultiSelect = false;
      this.ResultsGrid.Name = "dataGridViewCustom3";
      this.ResultsGrid.ReadOnly = true;
      this.ResultsGrid.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
      this.ResultsGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
      this.ResultsGrid.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.AwardGridCellDoubleClick);
      this.ResultsGrid.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.AwardGridCellMouseClick);
      this.ResultsGrid.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.HandleGridCellMouseClick);
      resources.ApplyResources(this.DetailSplitter, "splitContainer2");
      this.DetailSplitter.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
      this.DetailSplitter.Name = "splitContainer2";
      this.DetailSplitter.Panel1.Controls.Add(this.MainTabs);
      this.DetailSplitter.Panel2.Controls.Add(this.MainToolStrip);
      this.MainTabs.Controls.Add(this.ReportTab);
      resources.ApplyResources(this.MainTabs, "tabControl2");
      this.MainTabs.Name = "tabControl2";
      this.MainTabs.SelectedIndex = 0;
      this.ReportTab.Controls.Add(this.MainSplitter);
      resources.ApplyResources(this.ReportTab, "tabPage1");
      this.ReportTab.Name = "tabPage1";
      this.ReportTab.UseVisualStyleBackColor = true;
      this.MainToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[5]
      {
        (System.Windows.Forms.ToolStripItem) this.ExportDropDown,
        (System.Windows.Forms.ToolStripItem) this.workedOnlyButton,
        (System.Windows.Forms.ToolStripItem) this.CloseButton,
        (System.Windows.Forms.ToolStripItem) this.ToolsDropDown,
        (System.Windows.Forms.ToolStripItem) this.ModeComboBox
      });
      resources.ApplyResources(this.MainToolStrip, "toolStrip1");
      this.MainToolStrip.Name = "toolStrip1";
      this.ExportDropDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
      this.ExportDropDown.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[4]
      {
        (System.Windows.Forms.ToolStripItem) this.ExportAdifMenuItem,
        (System.Windows.Forms.ToolStripItem) this.FileMenuItem,
        (System.Windows.Forms.ToolStripItem) this.ContextExportMenuItem,
        (System.Windows.Forms.ToolStripItem) this.ContextCopyMenuItem
      });
      resources.ApplyResources(this.ExportDropDown, "tbnMenu");
      this.ExportDropDown.Name = "tbnMenu";
      this.ExportAdifMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[2]
      {
        (System.Windows.Forms.ToolStripItem) this.ExportCsvMenuItem,
        (System.Windows.Forms.ToolStripItem) this.PrintMenuItem
      });
      this.ExportAdifMenuItem.Name = "newToolStripMenuItem";
      resources.ApplyResources(this.ExportAdifMenuItem, "newToolStripMenuItem");
      this.ExportCsvMenuItem.Name = "toolStripMenuItemDelete";
      resources.ApplyResources(this.ExportCsvMenuItem, "toolStripMenuItemDelete");
      this.ExportCsvMenuItem.Click += new System.EventHandler(this.ChangeType);
      this.PrintMenuItem.Name = "toolStripMenuItem1";
      resources.ApplyResources(this.PrintMenuItem, "toolStripMenuItem1");
      this.PrintMenuItem.Click += new System.EventHandler(this.SubmitAllCredits);
      this.FileMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[1]{ (System.Windows.Forms.ToolStripItem) this.ViewMenuItem});
      this.FileMenuItem.Name = "optionsToolStripMenuItem";
      resources.ApplyResources(this.FileMenuItem, "optionsToolStripMenuItem");
      this.ViewMenuItem.Name = "dXCCStatusBarToolStripMenuItem";
      resources.ApplyResources(this.ViewMenuItem, "dXCCStatusBarToolStripMenuItem");
      this.ViewMenuItem.Click += new System.EventHandler(this.GrantAwardCredits);
      this.ContextExportMenuItem.CheckOnClick = true;
      this.ContextExportMenuItem.Name = "mapToolStripMenuItem";
      resources.ApplyResources(this.ContextExportMenuItem, "mapToolStripMenuItem");
      this.ContextExportMenuItem.Click += new System.EventHandler(this.OnRefreshClicked);
      this.ContextCopyMenuItem.Name = "chartToolStripMenuItem";
      resources.ApplyResources(this.ContextCopyMenuItem, "chartToolStripMenuItem");
      this.ContextCopyMenuItem.Click += new System.EventHandler(this.OnSearchChanged);
      this.workedOnlyButton.CheckOnClick = true;
      this.workedOnlyButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
      resources.ApplyResources(this.workedOnlyButton, "tbnExpand");
      this.workedOnlyButton.Name = "tbnExpand";
      this.workedOnlyButton.Click += new System.EventHandler(this.SponsorFilterSelectedIndexChanged);
      this.CloseButton.CheckOnClick = true;
      this.CloseButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
      resources.ApplyResources(this.CloseButton, "tbnShowAll");
      this.CloseButton.Name = "tbnShowAll";
      this.CloseButton.Click += new System.EventHandler(this.OnRefreshClicked);
      this.ToolsDropDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
      this.ToolsDropDown.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[4]
      {
        (System.Windows.Forms.ToolStripItem) this.ToolsAdifMenuItem,
        (System.Windows.Forms.ToolStripItem) this.ToolsCsvMenuItem,
        (System.Windows.Forms.ToolStripItem) this.ToolsSettingsMenuItem,
        (System.Windows.Forms.ToolStripItem) this.ToolsHelpMenuItem
      });
      resources.ApplyResources(this.ToolsDropDown, "exportVisibleToolStripMenuItem");
      this.ToolsDropDown.Name = "exportVisibleToolStripMenuItem";
      this.ToolsAdifMenuItem.Name = "adiExportVisibleToolStripMenuItem";
      resources.ApplyResources(this.ToolsAdifMenuItem, "adiExportVisibleToolStripMenuItem");
      this.ToolsAdifMenuItem.Click += new System.EventHandler(this.ShowGridQsos);
      this.ToolsCsvMenuItem.Name = "excelExportVisibleToolStripMenuItem";
      resources.ApplyResources(this.ToolsCsvMenuItem, "excelExportVisibleToolStripMenuItem");
      this.ToolsCsvMenuItem.Click += new System.EventHandler(this.ShowGridQsosByStatus);
      this.ToolsSettingsMenuItem.Name = "tQSLWebEntriesToolStripMenuItem";
      resources.ApplyResources(this.ToolsSettingsMenuItem, "tQSLWebEntriesToolStripMenuItem");
      this.ToolsSettingsMenuItem.Click += new System.EventHandler(this.ShowArrlSubmittedQsl);
      this.ToolsHelpMenuItem.Name = "aDIFileEntriesToolStripMenuItem";
      resources.ApplyResources(this.ToolsHelpMenuItem, "aDIFileEntriesToolStripMenuItem");
      this.ToolsHelpMenuItem.Click += new System.EventHandler(this.ShowGridQsosByTag);
      this.ModeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.ModeComboBox.Items.AddRange(new object[4]
      {
        (object) resources.GetString("toolStripComboBox1.Items"),
        (object) resources.GetString("toolStripComboBox1.Items1"),
        (object) resources.GetString("toolStripComboBox1.Items2"),
        (object) resources.GetString("toolStripComboBox1.Items3")
      });
      this.ModeComboBox.Name = "toolStripComboBox1";
      resources.ApplyResources(this.ModeComboBox, "toolStripComboBox1");
      this.GridContextMenu.Name = "contextMenuStrip";
      resources.ApplyResources(this.GridContextMenu, "contextMenuStrip");
      this.GridContextMenu.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.HandleContextMenuClick);
      this.ModeSelector.AllowBlank = true;
      resources.ApplyResources(this.ModeSelector, "modeControl1");
      this.ModeSelector.Name = "modeControl1";
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      this.Controls.Add(this.DetailSplitter);
      this.DoubleBuffered = true;
      this.Name = nameof (WasAwardControl);
      resources.ApplyResources((object) this, "$this");
      this.MainSplitter.Panel1.ResumeLayout(false);
      this.MainSplitter.Panel1.PerformLayout();
      this.MainSplitter.Panel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize) (this.MainSplitter)).EndInit();
      this.MainSplitter.ResumeLayout(false);
      this.FilterGroup.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize) (this.ResultsGrid)).EndInit();
      this.DetailSplitter.Panel1.ResumeLayout(false);
      this.DetailSplitter.Panel2.ResumeLayout(false);
      this.DetailSplitter.Panel2.PerformLayout();
      ((System.ComponentModel.ISupportInitialize) (this.DetailSplitter)).EndInit();
      this.DetailSplitter.ResumeLayout(false);
      this.MainTabs.ResumeLayout(false);
      this.ReportTab.ResumeLayout(false);
      this.MainToolStrip.ResumeLayout(false);
      this.MainToolStrip.PerformLayout();
      this.ResumeLayout(false);
    }
  }
}
