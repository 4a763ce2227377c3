namespace AwardControl
{
    public partial class ArrlAwardControl
    {
        /// <summary>
        /// Sizes, positions and text come from resources keyed by each control's Name.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ArrlAwardControl));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.outerSplitContainer = new System.Windows.Forms.SplitContainer();
            this.awardStatusLabel = new System.Windows.Forms.Label();
            this.awardDetailLabel = new System.Windows.Forms.Label();
            this.workedLabel = new System.Windows.Forms.Label();
            this.pendingLabel2 = new System.Windows.Forms.Label();
            this.pendingLabel = new System.Windows.Forms.Label();
            this.summaryLabel2 = new System.Windows.Forms.Label();
            this.neededLabel = new System.Windows.Forms.Label();
            this.infoLabel = new System.Windows.Forms.Label();
            this.confirmedLabel = new System.Windows.Forms.Label();
            this.confirmedLabel2 = new System.Windows.Forms.Label();
            this.summaryLabel = new System.Windows.Forms.Label();
            this.dateLabel = new System.Windows.Forms.Label();
            this.reportLabel = new System.Windows.Forms.Label();
            this.messageLabel = new System.Windows.Forms.Label();
            this.footerLabel = new System.Windows.Forms.Label();
            this.hintLabel = new System.Windows.Forms.Label();
            this.awardLabel = new System.Windows.Forms.Label();
            this.awardComboBox = new System.Windows.Forms.ComboBox();
            this.awardGroupBox = new System.Windows.Forms.GroupBox();
            this.titleLabel = new System.Windows.Forms.Label();
            this.subtitleLabel = new System.Windows.Forms.Label();
            this.callSignLabel = new System.Windows.Forms.Label();
            this.countryLabel = new System.Windows.Forms.Label();
            this.bandLabel = new System.Windows.Forms.Label();
            this.modeLabel = new System.Windows.Forms.Label();
            this.awardGrid = new System.Windows.Forms.DataGridView();
            this.innerSplitContainer = new System.Windows.Forms.SplitContainer();
            this.mainTabControl = new System.Windows.Forms.TabControl();
            this.awardTabPage = new System.Windows.Forms.TabPage();
            this.mainToolStrip = new System.Windows.Forms.ToolStrip();
            this.exportDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.fileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.importMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.printMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.workedOnlyButton = new System.Windows.Forms.ToolStripButton();
            this.confirmedOnlyButton = new System.Windows.Forms.ToolStripButton();
            this.importDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.copyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clearMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.refreshMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.modeComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.gridContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.outerSplitContainer)).BeginInit();
            this.outerSplitContainer.Panel1.SuspendLayout();
            this.outerSplitContainer.Panel2.SuspendLayout();
            this.outerSplitContainer.SuspendLayout();
            this.awardGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.awardGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.innerSplitContainer)).BeginInit();
            this.innerSplitContainer.Panel1.SuspendLayout();
            this.innerSplitContainer.Panel2.SuspendLayout();
            this.innerSplitContainer.SuspendLayout();
            this.mainTabControl.SuspendLayout();
            this.awardTabPage.SuspendLayout();
            this.mainToolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // awardSplitContainer
            // 
            resources.ApplyResources(this.outerSplitContainer, "dje_qTVEGUL566HJJTMMPKZJN6XBN7C66SYDF7MLYE4Z6F7SCYAKS2M8Q_ejd");
            this.outerSplitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.outerSplitContainer.Name = "dje_qTVEGUL566HJJTMMPKZJN6XBN7C66SYDF7MLYE4Z6F7SCYAKS2M8Q_ejd";
            // 
            // awardSplitContainer.Panel1
            // 
            this.outerSplitContainer.Panel1.Controls.Add(this.awardStatusLabel);
            this.outerSplitContainer.Panel1.Controls.Add(this.awardDetailLabel);
            this.outerSplitContainer.Panel1.Controls.Add(this.workedLabel);
            this.outerSplitContainer.Panel1.Controls.Add(this.pendingLabel2);
            this.outerSplitContainer.Panel1.Controls.Add(this.pendingLabel);
            this.outerSplitContainer.Panel1.Controls.Add(this.summaryLabel2);
            this.outerSplitContainer.Panel1.Controls.Add(this.neededLabel);
            this.outerSplitContainer.Panel1.Controls.Add(this.infoLabel);
            this.outerSplitContainer.Panel1.Controls.Add(this.confirmedLabel);
            this.outerSplitContainer.Panel1.Controls.Add(this.confirmedLabel2);
            this.outerSplitContainer.Panel1.Controls.Add(this.summaryLabel);
            this.outerSplitContainer.Panel1.Controls.Add(this.dateLabel);
            this.outerSplitContainer.Panel1.Controls.Add(this.reportLabel);
            this.outerSplitContainer.Panel1.Controls.Add(this.messageLabel);
            this.outerSplitContainer.Panel1.Controls.Add(this.footerLabel);
            this.outerSplitContainer.Panel1.Controls.Add(this.hintLabel);
            this.outerSplitContainer.Panel1.Controls.Add(this.awardLabel);
            this.outerSplitContainer.Panel1.Controls.Add(this.awardComboBox);
            this.outerSplitContainer.Panel1.Controls.Add(this.awardGroupBox);
            // 
            // awardSplitContainer.Panel2
            // 
            this.outerSplitContainer.Panel2.Controls.Add(this.awardGrid);
            // 
            // awardStatusLabel
            // 
            resources.ApplyResources(this.awardStatusLabel, "dje_qKL98UDTWTTBPET876YRT6CF5BS_ejd");
            this.awardStatusLabel.Name = "dje_qKL98UDTWTTBPET876YRT6CF5BS_ejd";
            // 
            // awardDetailLabel
            // 
            resources.ApplyResources(this.awardDetailLabel, "dje_qJJFXZK79V2NRUR4VTJXPB85JNA_ejd");
            this.awardDetailLabel.Name = "dje_qJJFXZK79V2NRUR4VTJXPB85JNA_ejd";
            // 
            // workedLabel
            // 
            resources.ApplyResources(this.workedLabel, "dje_qL2PUNNCTCUPG2YWMXYLYJ2EZJRPD6ST7JE5MAWQD4KUN4RSJ53FQ_ejd");
            this.workedLabel.Name = "dje_qL2PUNNCTCUPG2YWMXYLYJ2EZJRPD6ST7JE5MAWQD4KUN4RSJ53FQ_ejd";
            // 
            // pendingLabel2
            // 
            resources.ApplyResources(this.pendingLabel2, "dje_qVMTBKZHYQBAPJEU53T2LKZBGPA_ejd");
            this.pendingLabel2.Name = "dje_qVMTBKZHYQBAPJEU53T2LKZBGPA_ejd";
            // 
            // pendingLabel
            // 
            resources.ApplyResources(this.pendingLabel, "dje_q2XEDPF4TH5EU5LFEWRYJ5VUHZ84DSDYKAA2GUQJ65S3QJSAVCCFQ_ejd");
            this.pendingLabel.Name = "dje_q2XEDPF4TH5EU5LFEWRYJ5VUHZ84DSDYKAA2GUQJ65S3QJSAVCCFQ_ejd";
            // 
            // summaryLabel2
            // 
            resources.ApplyResources(this.summaryLabel2, "dje_qUHVELSEXD7CQVNC7663GWPDLSQ_ejd");
            this.summaryLabel2.Name = "dje_qUHVELSEXD7CQVNC7663GWPDLSQ_ejd";
            // 
            // neededLabel
            // 
            resources.ApplyResources(this.neededLabel, "dje_q8XD6WXLZARJK6CZ8ZHWJZ9L6QYAA59FLVK29AV2E6GA7EWNUUCFQ_ejd");
            this.neededLabel.Name = "dje_q8XD6WXLZARJK6CZ8ZHWJZ9L6QYAA59FLVK29AV2E6GA7EWNUUCFQ_ejd";
            // 
            // neededLabel2
            // 
            resources.ApplyResources(this.infoLabel, "dje_qH9TSNUY5SWE5WH93CAGG367M7A_ejd");
            this.infoLabel.Name = "dje_qH9TSNUY5SWE5WH93CAGG367M7A_ejd";
            // 
            // confirmedLabel
            // 
            resources.ApplyResources(this.confirmedLabel, "dje_qUL6F33C6YAGLKWT4GYCSFRADJX_ejd");
            this.confirmedLabel.Name = "dje_qUL6F33C6YAGLKWT4GYCSFRADJX_ejd";
            // 
            // confirmedLabel2
            // 
            resources.ApplyResources(this.confirmedLabel2, "dje_qZ6UCTBK5AYCF9NW7F77YTJG6TW_ejd");
            this.confirmedLabel2.Name = "dje_qZ6UCTBK5AYCF9NW7F77YTJG6TW_ejd";
            // 
            // summaryLabel
            // 
            resources.ApplyResources(this.summaryLabel, "dje_qHL993FBF5DZSTNBFX9U6J9X8C2_ejd");
            this.summaryLabel.Name = "dje_qHL993FBF5DZSTNBFX9U6J9X8C2_ejd";
            // 
            // dateLabel
            // 
            resources.ApplyResources(this.dateLabel, "dje_qNS5EV9ZV3F83KX7G987MW37DVA_ejd");
            this.dateLabel.Name = "dje_qNS5EV9ZV3F83KX7G987MW37DVA_ejd";
            // 
            // reportLabel
            // 
            resources.ApplyResources(this.reportLabel, "dje_qMV58LRFKNY24RKAGJANU7D6ZVX_ejd");
            this.reportLabel.Name = "dje_qMV58LRFKNY24RKAGJANU7D6ZVX_ejd";
            // 
            // messageLabel
            // 
            resources.ApplyResources(this.messageLabel, "dje_qQY5XA9UX6SMXS6KTT84X7AMXZW_ejd");
            this.messageLabel.Name = "dje_qQY5XA9UX6SMXS6KTT84X7AMXZW_ejd";
            // 
            // footerLabel
            // 
            resources.ApplyResources(this.footerLabel, "dje_qMJY8XP5CVDELFYRX7WVAA3URJ3_ejd");
            this.footerLabel.Name = "dje_qMJY8XP5CVDELFYRX7WVAA3URJ3_ejd";
            // 
            // hintLabel
            // 
            resources.ApplyResources(this.hintLabel, "dje_qVYC3C7QZJW49D74VR3YJYMA47A_ejd");
            this.hintLabel.Name = "dje_qVYC3C7QZJW49D74VR3YJYMA47A_ejd";
            // 
            // awardLabel
            // 
            resources.ApplyResources(this.awardLabel, "dje_qLTQ4382K2PCAVUKAUDQKH9ECYX_ejd");
            this.awardLabel.Name = "dje_qLTQ4382K2PCAVUKAUDQKH9ECYX_ejd";
            // 
            // awardComboBox
            // 
            this.awardComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.awardComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.awardComboBox, "dje_qFLR4A86PVKE7K9QD4AV7SKFVNW_ejd");
            this.awardComboBox.Name = "dje_qFLR4A86PVKE7K9QD4AV7SKFVNW_ejd";
            // 
            // awardGroupBox
            // 
            resources.ApplyResources(this.awardGroupBox, "dje_qPVYS85DC7LYXBDZSW7DZLG2CXS_ejd");
            this.awardGroupBox.Controls.Add(this.titleLabel);
            this.awardGroupBox.Controls.Add(this.subtitleLabel);
            this.awardGroupBox.Controls.Add(this.callSignLabel);
            this.awardGroupBox.Controls.Add(this.countryLabel);
            this.awardGroupBox.Controls.Add(this.bandLabel);
            this.awardGroupBox.Controls.Add(this.modeLabel);
            this.awardGroupBox.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.awardGroupBox.Name = "dje_qPVYS85DC7LYXBDZSW7DZLG2CXS_ejd";
            this.awardGroupBox.TabStop = false;
            // 
            // titleLabel
            // 
            this.titleLabel.BackColor = System.Drawing.Color.Gray;
            this.titleLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.titleLabel, "dje_q8TJR8BVGW4T372FQ2C3N64EYFZ_ejd");
            this.titleLabel.ForeColor = System.Drawing.Color.White;
            this.titleLabel.Name = "dje_q8TJR8BVGW4T372FQ2C3N64EYFZ_ejd";
            // 
            // subtitleLabel
            // 
            this.subtitleLabel.BackColor = System.Drawing.Color.Violet;
            this.subtitleLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.subtitleLabel, "dje_qXF8HF8AY5Y8RGY8GR2KS62VVNS_ejd");
            this.subtitleLabel.ForeColor = System.Drawing.Color.Black;
            this.subtitleLabel.Name = "dje_qXF8HF8AY5Y8RGY8GR2KS62VVNS_ejd";
            // 
            // callSignLabel
            // 
            this.callSignLabel.BackColor = System.Drawing.Color.Gold;
            this.callSignLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.callSignLabel, "dje_q9XHKSB6BMQNDECALRL2R36HP5A_ejd");
            this.callSignLabel.Name = "dje_q9XHKSB6BMQNDECALRL2R36HP5A_ejd";
            // 
            // countryLabel
            // 
            this.countryLabel.BackColor = System.Drawing.Color.DarkOrange;
            this.countryLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.countryLabel, "dje_qNT2TJPD8UYYS5DYVJVGEN4BGNA_ejd");
            this.countryLabel.Name = "dje_qNT2TJPD8UYYS5DYVJVGEN4BGNA_ejd";
            // 
            // bandLabel
            // 
            this.bandLabel.BackColor = System.Drawing.Color.Cyan;
            this.bandLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.bandLabel, "dje_qKAXDDHFNZ2E84UGXEK7ABZPY2W_ejd");
            this.bandLabel.ForeColor = System.Drawing.Color.Black;
            this.bandLabel.Name = "dje_qKAXDDHFNZ2E84UGXEK7ABZPY2W_ejd";
            // 
            // modeLabel
            // 
            this.modeLabel.BackColor = System.Drawing.Color.Lime;
            this.modeLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.modeLabel, "dje_qAGT3UP85GQ49XN8FGUTTKRMPJA_ejd");
            this.modeLabel.Name = "dje_qAGT3UP85GQ49XN8FGUTTKRMPJA_ejd";
            // 
            // awardGrid
            // 
            this.awardGrid.AllowUserToAddRows = false;
            this.awardGrid.AllowUserToDeleteRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.awardGrid.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.awardGrid.BackgroundColor = System.Drawing.SystemColors.Window;
            this.awardGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            resources.ApplyResources(this.awardGrid, "dje_qF5E6Q7WNEZYZCY568TKEBK278GEBCMWCJGBB6DZSYJ6NPMBHA78A_ejd");
            this.awardGrid.MultiSelect = false;
            this.awardGrid.Name = "dje_qF5E6Q7WNEZYZCY568TKEBK278GEBCMWCJGBB6DZSYJ6NPMBHA78A_ejd";
            this.awardGrid.ReadOnly = true;
            this.awardGrid.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.awardGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.awardGrid.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnResultCellDoubleClick);
            this.awardGrid.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.ShowCellDetails);
            this.awardGrid.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this._GridAward_CellMouseDown);
            // 
            // innerSplitContainer
            // 
            resources.ApplyResources(this.innerSplitContainer, "dje_qPAVP66ZPSX36KCNGPYDGT8AQDVGLHBWKXKBPE8V245SUU6DNQG3Q_ejd");
            this.innerSplitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.innerSplitContainer.Name = "dje_qPAVP66ZPSX36KCNGPYDGT8AQDVGLHBWKXKBPE8V245SUU6DNQG3Q_ejd";
            // 
            // innerSplitContainer.Panel1
            // 
            this.innerSplitContainer.Panel1.Controls.Add(this.mainTabControl);
            // 
            // innerSplitContainer.Panel2
            // 
            this.innerSplitContainer.Panel2.Controls.Add(this.mainToolStrip);
            // 
            // mainTabControl
            // 
            this.mainTabControl.Controls.Add(this.awardTabPage);
            resources.ApplyResources(this.mainTabControl, "dje_qSMA23GDJN8TET795YNJS77D82W_ejd");
            this.mainTabControl.Name = "dje_qSMA23GDJN8TET795YNJS77D82W_ejd";
            this.mainTabControl.SelectedIndex = 0;
            // 
            // awardTabPage
            // 
            this.awardTabPage.Controls.Add(this.outerSplitContainer);
            resources.ApplyResources(this.awardTabPage, "dje_qSCMUYUKAFUJJJX489EHKPEJJUS_ejd");
            this.awardTabPage.Name = "dje_qSCMUYUKAFUJJJX489EHKPEJJUS_ejd";
            this.awardTabPage.UseVisualStyleBackColor = true;
            // 
            // mainToolStrip
            // 
            this.mainToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exportDropDownButton,
            this.workedOnlyButton,
            this.confirmedOnlyButton,
            this.importDropDownButton,
            this.modeComboBox});
            resources.ApplyResources(this.mainToolStrip, "dje_qEM268CARHSVHXS589266M4DCWW_ejd");
            this.mainToolStrip.Name = "dje_qEM268CARHSVHXS589266M4DCWW_ejd";
            // 
            // exportDropDownButton
            // 
            this.exportDropDownButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.exportDropDownButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileMenuItem,
            this.printMenuItem,
            this.contextMenuItem1,
            this.contextMenuItem2});
            resources.ApplyResources(this.exportDropDownButton, "dje_qQYGCE6SN249588BZ4VJ6DC4XYPASVK6GYH49BNUXX87B46T9E5AQ_ejd");
            this.exportDropDownButton.Name = "dje_qQYGCE6SN249588BZ4VJ6DC4XYPASVK6GYH49BNUXX87B46T9E5AQ_ejd";
            // 
            // fileMenuItem
            // 
            this.fileMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exportMenuItem,
            this.importMenuItem});
            this.fileMenuItem.Name = "dje_qWWUGSKEJSPMBQSNC2RAJU7XRLWT2N63PDE4XRQ7BXMYYC3247BEQ_ejd";
            resources.ApplyResources(this.fileMenuItem, "dje_qWWUGSKEJSPMBQSNC2RAJU7XRLWT2N63PDE4XRQ7BXMYYC3247BEQ_ejd");
            // 
            // refreshGridMenuItem
            // 
            this.exportMenuItem.Name = "dje_qKFUYT26ZCA8XT8VSNJX9WJ6H9WV7YCGH7D8G8RBXR44SWLRC7MC8AKEK3B3FHQXU7W3584N9AWDFA_ejd";
            resources.ApplyResources(this.exportMenuItem, "dje_qKFUYT26ZCA8XT8VSNJX9WJ6H9WV7YCGH7D8G8RBXR44SWLRC7MC8AKEK3B3FHQXU7W3584N9AWDFA_ejd");
            this.exportMenuItem.Click += new System.EventHandler(this.RefreshGrid);
            // 
            // importMenuItem
            // 
            this.importMenuItem.Name = "dje_qN3FKEFVRU5DBBX2RP8UZFGME9Y8X3ULL44N5CV6E54L59UC3PAM3BW2DYPMHMQR6DFRAHTUQMX9CQ_ejd";
            resources.ApplyResources(this.importMenuItem, "dje_qN3FKEFVRU5DBBX2RP8UZFGME9Y8X3ULL44N5CV6E54L59UC3PAM3BW2DYPMHMQR6DFRAHTUQMX9CQ_ejd");
            this.importMenuItem.Click += new System.EventHandler(this.SubmitVisibleCredits);
            // 
            // printMenuItem
            // 
            this.printMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.helpMenuItem});
            this.printMenuItem.Name = "dje_qNMC89LAEQTBSQSNJLSYGC6NQGAZWJM5B5GM73EVZ5PFUZHV3GKT8769W9ED7NDNEJMX5RUYLP7NAA_ejd";
            resources.ApplyResources(this.printMenuItem, "dje_qNMC89LAEQTBSQSNJLSYGC6NQGAZWJM5B5GM73EVZ5PFUZHV3GKT8769W9ED7NDNEJMX5RUYLP7NAA_ejd");
            // 
            // helpMenuItem
            // 
            this.helpMenuItem.Name = "dje_qT2Y8EGABNTQZZPZWPL8NZS2QVPCUJ6Z3SF3Q2EHRWPGSNL3JYZP4KSXY8T5UPBHG8QLVJUNKBURTF_ejd";
            resources.ApplyResources(this.helpMenuItem, "dje_qT2Y8EGABNTQZZPZWPL8NZS2QVPCUJ6Z3SF3Q2EHRWPGSNL3JYZP4KSXY8T5UPBHG8QLVJUNKBURTF_ejd");
            this.helpMenuItem.Click += new System.EventHandler(this.GrantLogCredits);
            // 
            // toggleMenuItem
            // 
            this.contextMenuItem1.CheckOnClick = true;
            this.contextMenuItem1.Name = "dje_qNU3GYY6APEFLYWKXKLP28D2WV8HNAXGBKWN8XTERW6QB9UACRZ9A_ejd";
            resources.ApplyResources(this.contextMenuItem1, "dje_qNU3GYY6APEFLYWKXKLP28D2WV8HNAXGBKWN8XTERW6QB9UACRZ9A_ejd");
            this.contextMenuItem1.Click += new System.EventHandler(this.MenuItemAuszeichnungZuruecksetzen_Click);
            // 
            // extraMenuItem
            // 
            this.contextMenuItem2.Name = "dje_qRSN9EN66CZ3KUSP85W6UJHAZCJCZBY6U32MTUMQXU8EQ6MNRS74A_ejd";
            resources.ApplyResources(this.contextMenuItem2, "dje_qRSN9EN66CZ3KUSP85W6UJHAZCJCZBY6U32MTUMQXU8EQ6MNRS74A_ejd");
            this.contextMenuItem2.Click += new System.EventHandler(this.MenuItemNachberechnen_Click);
            // 
            // workedOnlyButton
            // 
            this.workedOnlyButton.CheckOnClick = true;
            this.workedOnlyButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.workedOnlyButton, "dje_q3P5PCXEEFMRE55BTSK2H5BD3AN445DEQJVZJLKMCER2RDV6NVP5Q_ejd");
            this.workedOnlyButton.Name = "dje_q3P5PCXEEFMRE55BTSK2H5BD3AN445DEQJVZJLKMCER2RDV6NVP5Q_ejd";
            this.workedOnlyButton.Click += new System.EventHandler(this.OnWorkedOnlyClick);
            // 
            // confirmedOnlyButton
            // 
            this.confirmedOnlyButton.CheckOnClick = true;
            this.confirmedOnlyButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.confirmedOnlyButton, "dje_q8GLBZVZPCFBZD2WBSKM6R7QKQ9XYHT98Y5HU9D92EGUPVYZ6A9LA_ejd");
            this.confirmedOnlyButton.Name = "dje_q8GLBZVZPCFBZD2WBSKM6R7QKQ9XYHT98Y5HU9D92EGUPVYZ6A9LA_ejd";
            this.confirmedOnlyButton.Click += new System.EventHandler(this.toolStripSwitch_Click);
            // 
            // importDropDownButton
            // 
            this.importDropDownButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.importDropDownButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyMenuItem,
            this.pasteMenuItem,
            this.clearMenuItem,
            this.refreshMenuItem});
            resources.ApplyResources(this.importDropDownButton, "dje_q9P6K6WJFFVM4N35T64BBUZCQEHGBXWAKMPFG5SEUAJZYS9MK426Q_ejd");
            this.importDropDownButton.Name = "dje_q9P6K6WJFFVM4N35T64BBUZCQEHGBXWAKMPFG5SEUAJZYS9MK426Q_ejd";
            // 
            // copyMenuItem
            // 
            this.copyMenuItem.Name = "dje_qWDJ5LEHDC93ZFSLGVZASC53UEJRR28WRLND73NV8PSN3JX862SJA_ejd";
            resources.ApplyResources(this.copyMenuItem, "dje_qWDJ5LEHDC93ZFSLGVZASC53UEJRR28WRLND73NV8PSN3JX862SJA_ejd");
            this.copyMenuItem.Click += new System.EventHandler(this.ShowGrantedQsls);
            // 
            // pasteMenuItem
            // 
            this.pasteMenuItem.Name = "dje_qEXAMA4Q5SFT5TQRL5KKSR95LYSS6BTJFNUX26NE8WCA6RQEWMRV8A9YGMUZ6PZ37X2ZH4ZKFXF7M4_ejd";
            resources.ApplyResources(this.pasteMenuItem, "dje_qEXAMA4Q5SFT5TQRL5KKSR95LYSS6BTJFNUX26NE8WCA6RQEWMRV8A9YGMUZ6PZ37X2ZH4ZKFXF7M4_ejd");
            this.pasteMenuItem.Click += new System.EventHandler(this.MenuItemBearbeitet_Click);
            // 
            // clearMenuItem
            // 
            this.clearMenuItem.Name = "dje_qVANM9DW2VFS7BGPB5NU22RG434VUYC9K68QHUKYWF2MVJJRQHEQWZA4JURWDY4U3B9QBBDJJ573VQ_ejd";
            resources.ApplyResources(this.clearMenuItem, "dje_qVANM9DW2VFS7BGPB5NU22RG434VUYC9K68QHUKYWF2MVJJRQHEQWZA4JURWDY4U3B9QBBDJJ573VQ_ejd");
            this.clearMenuItem.Click += new System.EventHandler(this.ShowArrlSubmittedQsls);
            // 
            // refreshMenuItem
            // 
            this.refreshMenuItem.Name = "dje_qLFZS9C8R2K9YGUHTSFKA5VPCFL2DENMF4KNDLH54TFJLCGVLTAVQ_ejd";
            resources.ApplyResources(this.refreshMenuItem, "dje_qLFZS9C8R2K9YGUHTSFKA5VPCFL2DENMF4KNDLH54TFJLCGVLTAVQ_ejd");
            this.refreshMenuItem.Click += new System.EventHandler(this.ShowAllQsls);
            // 
            // modeComboBox
            // 
            this.modeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.modeComboBox.Items.AddRange(new object[] {
            resources.GetString("dje_qSC3ZSYL6TFR8S8H23HMMTCDYC8X3GA96GSTD6WK6FT7M8K29BK4A_ejd.Items"),
            resources.GetString("dje_qSC3ZSYL6TFR8S8H23HMMTCDYC8X3GA96GSTD6WK6FT7M8K29BK4A_ejd.Items1"),
            resources.GetString("dje_qSC3ZSYL6TFR8S8H23HMMTCDYC8X3GA96GSTD6WK6FT7M8K29BK4A_ejd.Items2"),
            resources.GetString("dje_qSC3ZSYL6TFR8S8H23HMMTCDYC8X3GA96GSTD6WK6FT7M8K29BK4A_ejd.Items3"),
            resources.GetString("dje_qSC3ZSYL6TFR8S8H23HMMTCDYC8X3GA96GSTD6WK6FT7M8K29BK4A_ejd.Items4")});
            this.modeComboBox.Name = "dje_qKVMMG4F3KFEFQ42UM9Q5V7VGHRPLBQZ4MC8QAAME83QLLLZ9FXJA_ejd";
            resources.ApplyResources(this.modeComboBox, "dje_qKVMMG4F3KFEFQ42UM9Q5V7VGHRPLBQZ4MC8QAAME83QLLLZ9FXJA_ejd");
            // 
            // gridContextMenu
            // 
            this.gridContextMenu.Name = "dje_qLVHLRY546J93XFLR5FUCPZCFQLP7SX4ED7DANWADJ7H467T7BVUA_ejd";
            resources.ApplyResources(this.gridContextMenu, "dje_qLVHLRY546J93XFLR5FUCPZCFQLP7SX4ED7DANWADJ7H467T7BVUA_ejd");
            this.gridContextMenu.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.OnContextMenuItemClicked);
            // 
            // ArrlAwardControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.innerSplitContainer);
            this.Name = "ArrlAwardControl";
            resources.ApplyResources(this, "$this");
            this.outerSplitContainer.Panel1.ResumeLayout(false);
            this.outerSplitContainer.Panel1.PerformLayout();
            this.outerSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.outerSplitContainer)).EndInit();
            this.outerSplitContainer.ResumeLayout(false);
            this.awardGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.awardGrid)).EndInit();
            this.innerSplitContainer.Panel1.ResumeLayout(false);
            this.innerSplitContainer.Panel2.ResumeLayout(false);
            this.innerSplitContainer.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.innerSplitContainer)).EndInit();
            this.innerSplitContainer.ResumeLayout(false);
            this.mainTabControl.ResumeLayout(false);
            this.awardTabPage.ResumeLayout(false);
            this.mainToolStrip.ResumeLayout(false);
            this.mainToolStrip.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
