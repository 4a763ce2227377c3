namespace AwardControl
{
    public partial class WacAwardControl
    {
        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WacAwardControl));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.outerSplit = new System.Windows.Forms.SplitContainer();
            this.statusLabel = new System.Windows.Forms.Label();
            this.detailLabel = new System.Windows.Forms.Label();
            this.ModeSlotsLabel = new System.Windows.Forms.Label();
            this.infoLabel9 = new System.Windows.Forms.Label();
            this.TotalSlotsLabel = new System.Windows.Forms.Label();
            this.infoLabel14 = new System.Windows.Forms.Label();
            this.unconfirmedLabel = new System.Windows.Forms.Label();
            this.requestedLabel = new System.Windows.Forms.Label();
            this.infoLabel15 = new System.Windows.Forms.Label();
            this.infoLabel11 = new System.Windows.Forms.Label();
            this.summaryLabel = new System.Windows.Forms.Label();
            this.infoLabel17 = new System.Windows.Forms.Label();
            this.infoLabel18 = new System.Windows.Forms.Label();
            this.infoLabel19 = new System.Windows.Forms.Label();
            this.infoLabel20 = new System.Windows.Forms.Label();
            this.infoLabel21 = new System.Windows.Forms.Label();
            this.infoLabel7 = new System.Windows.Forms.Label();
            this.updFilterDropList = new System.Windows.Forms.ComboBox();
            this.detailsGroup = new System.Windows.Forms.GroupBox();
            this.infoLabel1 = new System.Windows.Forms.Label();
            this.infoLabel2 = new System.Windows.Forms.Label();
            this.infoLabel3 = new System.Windows.Forms.Label();
            this.infoLabel4 = new System.Windows.Forms.Label();
            this.infoLabel5 = new System.Windows.Forms.Label();
            this.infoLabel6 = new System.Windows.Forms.Label();
            this.resultsGrid = new System.Windows.Forms.DataGridView();
            this.innerSplit = new System.Windows.Forms.SplitContainer();
            this.mainTabs = new System.Windows.Forms.TabControl();
            this.submissionTab = new System.Windows.Forms.TabPage();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.exportDropDown = new System.Windows.Forms.ToolStripDropDownButton();
            this.menuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItem4 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItem5 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItem6 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItem7 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolButton1 = new System.Windows.Forms.ToolStripButton();
            this.toolButton2 = new System.Windows.Forms.ToolStripButton();
            this.menuDropDown = new System.Windows.Forms.ToolStripDropDownButton();
            this.menuItem8 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItem9 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItem10 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItem11 = new System.Windows.Forms.ToolStripMenuItem();
            this.ModeSelector = new System.Windows.Forms.ToolStripComboBox();
            this.cellContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.outerSplit)).BeginInit();
            this.outerSplit.Panel1.SuspendLayout();
            this.outerSplit.Panel2.SuspendLayout();
            this.outerSplit.SuspendLayout();
            this.detailsGroup.SuspendLayout();
    ((System.ComponentModel.ISupportInitialize)(this.resultsGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.innerSplit)).BeginInit();
            this.innerSplit.Panel1.SuspendLayout();
            this.innerSplit.Panel2.SuspendLayout();
            this.innerSplit.SuspendLayout();
            this.mainTabs.SuspendLayout();
            this.submissionTab.SuspendLayout();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // outerSplit
            // 
            resources.ApplyResources(this.outerSplit, "dje_qCFRBB6QA5URA3VD5SQV3WSLJJBEMXSTLL5XZ5X5WL94WRFZZSQYQ_ejd");
            this.outerSplit.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.outerSplit.Name = "dje_qCFRBB6QA5URA3VD5SQV3WSLJJBEMXSTLL5XZ5X5WL94WRFZZSQYQ_ejd";
            // 
            // outerSplit.Panel1
            // 
            this.outerSplit.Panel1.Controls.Add(this.statusLabel);
            this.outerSplit.Panel1.Controls.Add(this.detailLabel);
            this.outerSplit.Panel1.Controls.Add(this.ModeSlotsLabel);
            this.outerSplit.Panel1.Controls.Add(this.infoLabel9);
            this.outerSplit.Panel1.Controls.Add(this.TotalSlotsLabel);
            this.outerSplit.Panel1.Controls.Add(this.infoLabel14);
            this.outerSplit.Panel1.Controls.Add(this.unconfirmedLabel);
            this.outerSplit.Panel1.Controls.Add(this.requestedLabel);
            this.outerSplit.Panel1.Controls.Add(this.infoLabel15);
            this.outerSplit.Panel1.Controls.Add(this.infoLabel11);
            this.outerSplit.Panel1.Controls.Add(this.summaryLabel);
            this.outerSplit.Panel1.Controls.Add(this.infoLabel17);
            this.outerSplit.Panel1.Controls.Add(this.infoLabel18);
            this.outerSplit.Panel1.Controls.Add(this.infoLabel19);
            this.outerSplit.Panel1.Controls.Add(this.infoLabel20);
            this.outerSplit.Panel1.Controls.Add(this.infoLabel21);
            this.outerSplit.Panel1.Controls.Add(this.infoLabel7);
            this.outerSplit.Panel1.Controls.Add(this.updFilterDropList);
            this.outerSplit.Panel1.Controls.Add(this.detailsGroup);
            // 
            // outerSplit.Panel2
            // 
            this.outerSplit.Panel2.Controls.Add(this.resultsGrid);
            // 
            // statusLabel
            // 
            resources.ApplyResources(this.statusLabel, "dje_q4XLNE6998RK6ZGEVW2AEF4T3DA_ejd");
            this.statusLabel.Name = "dje_q4XLNE6998RK6ZGEVW2AEF4T3DA_ejd";
            // 
            // detailLabel
            // 
            resources.ApplyResources(this.detailLabel, "dje_qWA27REYMWFZN3AD3S5R3B9QPJ2_ejd");
            this.detailLabel.Name = "dje_qWA27REYMWFZN3AD3S5R3B9QPJ2_ejd";
            // 
            // ModeSlotsLabel
            // 
            resources.ApplyResources(this.ModeSlotsLabel, "dje_qA6RNMAAJVCUDKUP4FXLMDWMAY3RE83YH9TCUJULV2HP6FX3CA7GQ_ejd");
            this.ModeSlotsLabel.Name = "dje_qA6RNMAAJVCUDKUP4FXLMDWMAY3RE83YH9TCUJULV2HP6FX3CA7GQ_ejd";
            // 
            // infoLabel9
            // 
            resources.ApplyResources(this.infoLabel9, "dje_qZJSQVPCL47CXSWA7QSMPQMQUSQ_ejd");
            this.infoLabel9.Name = "dje_qZJSQVPCL47CXSWA7QSMPQMQUSQ_ejd";
            // 
            // TotalSlotsLabel
            // 
            resources.ApplyResources(this.TotalSlotsLabel, "dje_qTRBLTNQEJF2WJ8ZGX2VUAGKP925NGV54RQYCQ6PUW9YWKXBQCGUA_ejd");
            this.TotalSlotsLabel.Name = "dje_qTRBLTNQEJF2WJ8ZGX2VUAGKP925NGV54RQYCQ6PUW9YWKXBQCGUA_ejd";
            // 
            // infoLabel8
            // 
            resources.ApplyResources(this.infoLabel14, "dje_qPUNKAMYD5Q8AWN6V6VW5MN72VZ_ejd");
            this.infoLabel14.Name = "dje_qPUNKAMYD5Q8AWN6V6VW5MN72VZ_ejd";
            // 
            // unconfirmedLabel
            // 
            resources.ApplyResources(this.unconfirmedLabel, "dje_qGVLN5VTE6DJQBJ8ZXF4UHLTG6A67ENTJLWMK2H9WH4HZHFFVKYMQ_ejd");
            this.unconfirmedLabel.Name = "dje_qGVLN5VTE6DJQBJ8ZXF4UHLTG6A67ENTJLWMK2H9WH4HZHFFVKYMQ_ejd";
            // 
            // requestedLabel
            // 
            resources.ApplyResources(this.requestedLabel, "dje_qFUNWZ6TG735438DUEJCDELWRFX_ejd");
            this.requestedLabel.Name = "dje_qFUNWZ6TG735438DUEJCDELWRFX_ejd";
            // 
            // infoLabel10
            // 
            resources.ApplyResources(this.infoLabel15, "infoLabel15");
            this.infoLabel15.Name = "infoLabel15";
            // 
            // infoLabel11
            // 
            resources.ApplyResources(this.infoLabel11, "infoLabel11");
            this.infoLabel11.Name = "infoLabel11";
            // 
            // summaryLabel
            // 
            resources.ApplyResources(this.summaryLabel, "dje_qYZM9UVZ67M32ECSUXUYYARTC2S_ejd");
            this.summaryLabel.Name = "dje_qYZM9UVZ67M32ECSUXUYYARTC2S_ejd";
            // 
            // infoLabel17
            // 
            resources.ApplyResources(this.infoLabel17, "dje_qLYMYDG4ZP7QF8WNQM7JQQHMJG2_ejd");
            this.infoLabel17.Name = "dje_qLYMYDG4ZP7QF8WNQM7JQQHMJG2_ejd";
            // 
            // infoLabel12
            // 
            resources.ApplyResources(this.infoLabel18, "dje_qSUGH3KT3CCVLM343B4RP7HH2VQ_ejd");
            this.infoLabel18.Name = "dje_qSUGH3KT3CCVLM343B4RP7HH2VQ_ejd";
            // 
            // infoLabel19
            // 
            resources.ApplyResources(this.infoLabel19, "dje_qJWXK6HGTGQT6XXXHBGBGFQYCQQ_ejd");
            this.infoLabel19.Name = "dje_qJWXK6HGTGQT6XXXHBGBGFQYCQQ_ejd";
            // 
            // infoLabel13
            // 
            resources.ApplyResources(this.infoLabel20, "dje_q38N5EAJVE63NZ2PUDRSYJQQEPQ_ejd");
            this.infoLabel20.Name = "dje_q38N5EAJVE63NZ2PUDRSYJQQEPQ_ejd";
            // 
            // infoLabel21
            // 
            resources.ApplyResources(this.infoLabel21, "dje_qP363PYKQAHHNUTN525DD2VRZPA_ejd");
            this.infoLabel21.Name = "dje_qP363PYKQAHHNUTN525DD2VRZPA_ejd";
            // 
            // infoLabel7
            // 
            resources.ApplyResources(this.infoLabel7, "dje_qAU6TCJ7KQFYN97AH4AQGYJAGGW_ejd");
            this.infoLabel7.Name = "dje_qAU6TCJ7KQFYN97AH4AQGYJAGGW_ejd";
            // 
            // selectionComboBox
            // 
            this.updFilterDropList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.updFilterDropList.FormattingEnabled = true;
            resources.ApplyResources(this.updFilterDropList, "updFilterDropList");
            this.updFilterDropList.Name = "updFilterDropList";

            // 
            // detailsGroup
            // 
            resources.ApplyResources(this.detailsGroup, "dje_qGYUU5CA4TC8QKSGBGSBYJUH5MW_ejd");
            this.detailsGroup.Controls.Add(this.infoLabel1);
            this.detailsGroup.Controls.Add(this.infoLabel2);
            this.detailsGroup.Controls.Add(this.infoLabel3);
            this.detailsGroup.Controls.Add(this.infoLabel4);
            this.detailsGroup.Controls.Add(this.infoLabel5);
            this.detailsGroup.Controls.Add(this.infoLabel6);
            this.detailsGroup.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.detailsGroup.Name = "dje_qGYUU5CA4TC8QKSGBGSBYJUH5MW_ejd";
            this.detailsGroup.TabStop = false;
            // 
            // infoLabel1
            // 
            this.infoLabel1.BackColor = System.Drawing.Color.Gray;
            this.infoLabel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.infoLabel1, "dje_q9D4NGDL436YE4UPUDDZBLJP4XA_ejd");
            this.infoLabel1.ForeColor = System.Drawing.Color.White;
            this.infoLabel1.Name = "dje_q9D4NGDL436YE4UPUDDZBLJP4XA_ejd";
            // 
            // infoLabel2
            // 
            this.infoLabel2.BackColor = System.Drawing.Color.Violet;
            this.infoLabel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.infoLabel2, "dje_qXF8HF8AY5Y8RGY8GR2KS62VVNS_ejd");
            this.infoLabel2.ForeColor = System.Drawing.Color.Black;
            this.infoLabel2.Name = "dje_qXF8HF8AY5Y8RGY8GR2KS62VVNS_ejd";
            // 
            // infoLabel3
            // 
            this.infoLabel3.BackColor = System.Drawing.Color.Gold;
            this.infoLabel3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.infoLabel3, "dje_q6UH3B6NJ5CHULQT5JYPBXJAWFZ_ejd");
            this.infoLabel3.Name = "dje_q6UH3B6NJ5CHULQT5JYPBXJAWFZ_ejd";
            // 
            // infoLabel4
            // 
            this.infoLabel4.BackColor = System.Drawing.Color.DarkOrange;
            this.infoLabel4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.infoLabel4, "dje_q2VCYUWGPAEQFXX32U5DBRMX72Z_ejd");
            this.infoLabel4.Name = "dje_q2VCYUWGPAEQFXX32U5DBRMX72Z_ejd";
            // 
            // infoLabel5
            // 
            this.infoLabel5.BackColor = System.Drawing.Color.Cyan;
            this.infoLabel5.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.infoLabel5, "dje_q3JVN58MJFLCRAFE6C86UNTKYPW_ejd");
            this.infoLabel5.ForeColor = System.Drawing.Color.Black;
            this.infoLabel5.Name = "dje_q3JVN58MJFLCRAFE6C86UNTKYPW_ejd";
            // 
            // infoLabel6
            // 
            this.infoLabel6.BackColor = System.Drawing.Color.Lime;
            this.infoLabel6.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.infoLabel6, "dje_q6MMYFNPXCQU5ZA5XQHLY659D4A_ejd");
            this.infoLabel6.Name = "dje_q6MMYFNPXCQU5ZA5XQHLY659D4A_ejd";
            // 
            // resultsGrid
            // 
            this.resultsGrid.AllowUserToAddRows = false;
            this.resultsGrid.AllowUserToDeleteRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.resultsGrid.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.resultsGrid.BackgroundColor = System.Drawing.SystemColors.Window;
            this.resultsGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            resources.ApplyResources(this.resultsGrid, "dje_qNMYRZ4MB4FWJGP8S8WSXHSL2VS8VYFBDCQAAJWTRL3JFFH2XHL2A_ejd");
            this.resultsGrid.MultiSelect = false;
            this.resultsGrid.Name = "dje_qNMYRZ4MB4FWJGP8S8WSXHSL2VS8VYFBDCQAAJWTRL3JFFH2XHL2A_ejd";
            this.resultsGrid.ReadOnly = true;
            this.resultsGrid.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.resultsGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.resultsGrid.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.HandleResultCellClick);
            this.resultsGrid.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.HandleGridCellMouseClick);
            this.resultsGrid.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.BuildCellContextMenu);
            // 
            // rootSplit
            // 
            resources.ApplyResources(this.innerSplit, "dje_qSW8RU5WYQGFF8G5HH8GQ4Z7HXSP5DBH4KBX76FE7PPBA4RBMM3DA_ejd");
            this.innerSplit.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.innerSplit.Name = "dje_qSW8RU5WYQGFF8G5HH8GQ4Z7HXSP5DBH4KBX76FE7PPBA4RBMM3DA_ejd";
            // 
            // rootSplit.Panel1
            // 
            this.innerSplit.Panel1.Controls.Add(this.mainTabs);
            // 
            // rootSplit.Panel2
            // 
            this.innerSplit.Panel2.Controls.Add(this.toolStrip);
            // 
            // mainTabs
            // 
            this.mainTabs.Controls.Add(this.submissionTab);
            resources.ApplyResources(this.mainTabs, "dje_qWHKK3X4J4DVNVHJ4DTCYDKPETZ_ejd");
            this.mainTabs.Name = "dje_qWHKK3X4J4DVNVHJ4DTCYDKPETZ_ejd";
            this.mainTabs.SelectedIndex = 0;
            // 
            // submissionTab
            // 
            this.submissionTab.Controls.Add(this.outerSplit);
            resources.ApplyResources(this.submissionTab, "dje_qBQ24WKNGE9DKVB9ZT42A8J57ZW_ejd");
            this.submissionTab.Name = "dje_qBQ24WKNGE9DKVB9ZT42A8J57ZW_ejd";
            this.submissionTab.UseVisualStyleBackColor = true;
            // 
            // toolStrip
            // 
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exportDropDown,
            this.toolButton1,
            this.toolButton2,
            this.menuDropDown,
            this.ModeSelector});
            resources.ApplyResources(this.toolStrip, "dje_qQ4X2VVCQ5AXP7D4UXEVDLFK28Q_ejd");
            this.toolStrip.Name = "dje_qQ4X2VVCQ5AXP7D4UXEVDLFK28Q_ejd";
            // 
            // exportDropDown
            // 
            this.exportDropDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.exportDropDown.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItem1,
            this.menuItem4,
            this.menuItem6,
            this.menuItem7});
            resources.ApplyResources(this.exportDropDown, "dje_q6H9K4MJHJPBWSKB87PPKWBH63M6EJ9U8BWZ54HMYFLBHP5ZL2V3Q_ejd");
            this.exportDropDown.Name = "dje_q6H9K4MJHJPBWSKB87PPKWBH63M6EJ9U8BWZ54HMYFLBHP5ZL2V3Q_ejd";
            // 
            // menuItem1
            // 
            this.menuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItem2,
            this.menuItem3});
            this.menuItem1.Name = "dje_qXUELEHUALUY3DGGMZCZNMUQ4VLUHXPJTMGZPZZVQH6QP67UQHDRA_ejd";
            resources.ApplyResources(this.menuItem1, "dje_qXUELEHUALUY3DGGMZCZNMUQ4VLUHXPJTMGZPZZVQH6QP67UQHDRA_ejd");
            // 
            // menuItem2
            // 
            this.menuItem2.Name = "dje_qURBKWVB2QLE83QCNGVN9ZK65D5TZ6YYJVTS54KQ8RJCUBL37SQGQTEPA6VSDAZRF2VJS7DUDF3D8F_ejd";
            resources.ApplyResources(this.menuItem2, "dje_qURBKWVB2QLE83QCNGVN9ZK65D5TZ6YYJVTS54KQ8RJCUBL37SQGQTEPA6VSDAZRF2VJS7DUDF3D8F_ejd");
            this.menuItem2.Click += new System.EventHandler(this.RefreshResults);
            // 
            // menuItem3
            // 
            this.menuItem3.Name = "dje_q4RGUA3MRMEX739ZBZXNC8DR9ZNMUS3W5EAF26HJFMFEHK3YB22GAV3SMZBFC3JPNXAWBDPGH5348A_ejd";
            resources.ApplyResources(this.menuItem3, "dje_q4RGUA3MRMEX739ZBZXNC8DR9ZNMUS3W5EAF26HJFMFEHK3YB22GAV3SMZBFC3JPNXAWBDPGH5348A_ejd");
            this.menuItem3.Click += new System.EventHandler(this.SubmitGridCredits);
            // 
            // menuItem4
            // 
            this.menuItem4.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItem5});
            this.menuItem4.Name = "dje_qFYBCX7HSWM4BJPHNNZ22A4BBVQUNTPCAKQ3LG7WSWFWHKKZESJ8NJY3RHXGKFJQ29BLNQMW4VF273_ejd";
            resources.ApplyResources(this.menuItem4, "dje_qFYBCX7HSWM4BJPHNNZ22A4BBVQUNTPCAKQ3LG7WSWFWHKKZESJ8NJY3RHXGKFJQ29BLNQMW4VF273_ejd");
            // 
            // menuItem5
            // 
            this.menuItem5.Name = "dje_qL86J3HSFWGAZ4PZFKA5QASUCEZKBC5AF3ELFT4RJBAHA84KPGJ2S3YNVN9CCA5KME7FUE8HV8NG7S_ejd";
            resources.ApplyResources(this.menuItem5, "dje_qL86J3HSFWGAZ4PZFKA5QASUCEZKBC5AF3ELFT4RJBAHA84KPGJ2S3YNVN9CCA5KME7FUE8HV8NG7S_ejd");
            this.menuItem5.Click += new System.EventHandler(this.GrantAwardCredits);
            // 
            // menuItem6
            // 
            this.menuItem6.CheckOnClick = true;
            this.menuItem6.Name = "dje_qDX6YQK2WQXHSLG7ZLU7S72CJ547PWE6TF5PVYJEH3QWC3WE4U8WA_ejd";
            resources.ApplyResources(this.menuItem6, "dje_qDX6YQK2WQXHSLG7ZLU7S72CJ547PWE6TF5PVYJEH3QWC3WE4U8WA_ejd");
            this.menuItem6.Click += new System.EventHandler(this.OnSearchTypeChanged);
            // 
            // menuItem7
            // 
            this.menuItem7.Name = "dje_qD8X2HVUSY55U8BYS548HPXA5Z7A6KGD7KPXG6BK8ZQMPH4V4JN9A_ejd";
            resources.ApplyResources(this.menuItem7, "dje_qD8X2HVUSY55U8BYS548HPXA5Z7A6KGD7KPXG6BK8ZQMPH4V4JN9A_ejd");
            this.menuItem7.Click += new System.EventHandler(this.OnAwardSelectionChanged);
            // 
            // optionButton
            // 
            this.toolButton1.CheckOnClick = true;
            this.toolButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.toolButton1, "toolButton1");
            this.toolButton1.Name = "toolButton1";
            this.toolButton1.Click += new System.EventHandler(this.cboAward_SelectedIndexChanged);
            // 
            // filterButton
            // 
            this.toolButton2.CheckOnClick = true;
            this.toolButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.toolButton2, "toolButton2");
            this.toolButton2.Name = "toolButton2";
            this.toolButton2.Click += new System.EventHandler(this.OnFilterButtonClick);
            // 
            // menuDropDown
            // 
            this.menuDropDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.menuDropDown.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItem8,
            this.menuItem9,
            this.menuItem10,
            this.menuItem11});
            resources.ApplyResources(this.menuDropDown, "dje_qWBTBSMWTC5G7HRSQBFLM2AH6BRZURH3DNQ5BZN955Y3TD6CSDUFQ_ejd");
            this.menuDropDown.Name = "dje_qWBTBSMWTC5G7HRSQBFLM2AH6BRZURH3DNQ5BZN955Y3TD6CSDUFQ_ejd";
            // 
            // menuItem8
            // 
            this.menuItem8.Name = "dje_q25QGPD5E7BXNWEQFKKP2GVKNDN3HDG28JBK32LYGRR8UMBYVP4LQ_ejd";
            resources.ApplyResources(this.menuItem8, "dje_q25QGPD5E7BXNWEQFKKP2GVKNDN3HDG28JBK32LYGRR8UMBYVP4LQ_ejd");
            this.menuItem8.Click += new System.EventHandler(this.dgvStatistic_CellContentDoubleClick);
            // 
            // menuItem9
            // 
            this.menuItem9.Name = "dje_qEGNF9845BVFKXKL7NBS5FA45KPGK9XZY3GWG34YXAYFUP5ZL3N9FT6UB8K35VJTX7EL83BGTEE8X4_ejd";
            resources.ApplyResources(this.menuItem9, "dje_qEGNF9845BVFKXKL7NBS5FA45KPGK9XZY3GWG34YXAYFUP5ZL3N9FT6UB8K35VJTX7EL83BGTEE8X4_ejd");
            this.menuItem9.Click += new System.EventHandler(this.ShowConfirmedQsos);
            // 
            // menuItem10
            // 
            this.menuItem10.Name = "dje_qR5XY9PZMCUP5NGV6Y3NQ82VQM7QVGRQDZ3A3EZARUD87VF99SHHXD3Y8ZTAGHEWRNH4A3LW6X3SDQ_ejd";
            resources.ApplyResources(this.menuItem10, "dje_qR5XY9PZMCUP5NGV6Y3NQ82VQM7QVGRQDZ3A3EZARUD87VF99SHHXD3Y8ZTAGHEWRNH4A3LW6X3SDQ_ejd");
            this.menuItem10.Click += new System.EventHandler(this.ShowArrlSubmittedQsos);
            // 
            // menuItem11
            // 
            this.menuItem11.Name = "dje_qCYNTZRGXXFNC7MNAH6QUYVDXA7TZV2TXX6SZMMC7VCSH382QYJ3Q_ejd";
            resources.ApplyResources(this.menuItem11, "dje_qCYNTZRGXXFNC7MNAH6QUYVDXA7TZV2TXX6SZMMC7VCSH382QYJ3Q_ejd");
            this.menuItem11.Click += new System.EventHandler(this.ShowGridQsos);
            // 
            // ModeSelector
            // 
            this.ModeSelector.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ModeSelector.Items.AddRange(new object[] {
            resources.GetString("resources.dje_qEXHVDPZX4NFN4ZG27FQUUKW08ZC0LE048773V8KUKH9TXJ3UR6W_ejd"),
            resources.GetString("resources.dje_qEXHVDPZX4NFN4ZG27FQUUKW08ZC2LE104H1RUPM7B"),
            resources.GetString("resources.dje_qEXHVDPZX4NFN4ZG27FQUUKW08ZC1LE158H6N129RU6"),
            resources.GetString("resources.dje_qEXHVDPZX4NFN4ZG27FQUUKW08ZC3LE205K")});
            resources.ApplyResources(this.ModeSelector, "dje_qWCKMXSVAEWWYTDERJZXWYB46UWN837WLJ27QAS2LXDMQJRLPUF5A_ejd");
            this.ModeSelector.Name = "dje_qWCKMXSVAEWWYTDERJZXWYB46UWN837WLJ27QAS2LXDMQJRLPUF5A_ejd";
            // 
            // cellContextMenu
            // 
            this.cellContextMenu.Name = "dje_q52QSXNDPGB9UZZ58GBVXD7QYJ9J2S3C5SETEVZDGJRTZMMPPGA3Q_ejd";
            resources.ApplyResources(this.cellContextMenu, "dje_q52QSXNDPGB9UZZ58GBVXD7QYJ9J2S3C5SETEVZDGJRTZMMPPGA3Q_ejd");
            this.cellContextMenu.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.cellContextMenu_ItemClicked);
            // 
            // WacAwardControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.innerSplit);
            this.DoubleBuffered = true;
            this.Name = "WacAwardControl";
            resources.ApplyResources(this, "$this");

            this.outerSplit.Panel1.ResumeLayout(false);
            this.outerSplit.Panel1.PerformLayout();
            this.outerSplit.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.outerSplit)).EndInit();
            this.outerSplit.ResumeLayout(false);
            this.detailsGroup.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.resultsGrid)).EndInit();
            this.innerSplit.Panel1.ResumeLayout(false);
            this.innerSplit.Panel2.ResumeLayout(false);
            this.innerSplit.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.innerSplit)).EndInit();
            this.innerSplit.ResumeLayout(false);
            this.mainTabs.ResumeLayout(false);
            this.submissionTab.ResumeLayout(false);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
