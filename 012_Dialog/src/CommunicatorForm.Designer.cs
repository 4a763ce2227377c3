#region Using statements

using System;
using System.Drawing;
using System.Windows.Forms;

#endregion

public sealed partial class CommunicatorForm : ScalingSplitForm
{
    #region Vom Windows Form-Designer generierter Code

    /// <summary>
    /// Erforderliche Methode für die Designerunterstützung.
    /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CommunicatorForm));
        this.splitContainer1 = new System.Windows.Forms.SplitContainer();
        this.pictureBox2 = new System.Windows.Forms.PictureBox();
        this.label9 = new System.Windows.Forms.Label();
        this.label1 = new System.Windows.Forms.Label();
        this.hrdLogUploadCodeBox = new System.Windows.Forms.TextBox();
        this.label2 = new System.Windows.Forms.Label();
        this.hrdLogUserBox = new System.Windows.Forms.TextBox();
        this.settingsButton = new System.Windows.Forms.Button();
        this.stopButton = new System.Windows.Forms.Button();
        this.startButton2 = new System.Windows.Forms.Button();
        this.deviceLabel = new System.Windows.Forms.Label();
        this.deviceComboBox = new System.Windows.Forms.ComboBox();
        this.mainTabControl = new System.Windows.Forms.TabControl();
        this.mainTabPage = new System.Windows.Forms.TabPage();
        this.mainGroupBox = new System.Windows.Forms.GroupBox();
        this.servicesGroupBox = new System.Windows.Forms.GroupBox();
        this.n1mmLabel = new System.Windows.Forms.Label();
        this.N1MMIcon = new System.Windows.Forms.PictureBox();
        this.qarTestLabel = new System.Windows.Forms.Label();
        this.QarTestIcon = new System.Windows.Forms.PictureBox();
        this.FlDigiReceiveButton = new System.Windows.Forms.Button();
        this.FlDigiSendButton = new System.Windows.Forms.Button();
        this.reconnectTcpButton = new System.Windows.Forms.Button();
        this.flDigi2LogLabel = new System.Windows.Forms.Label();
        this.FlDigi2LogIcon = new System.Windows.Forms.PictureBox();
        this.log4OmFlDigiLabel = new System.Windows.Forms.Label();
        this.Log4OmFlDigiIcon = new System.Windows.Forms.PictureBox();
        this.tcpLabel = new System.Windows.Forms.Label();
        this.TcpIcon = new System.Windows.Forms.PictureBox();
        this.debugModeCheckBox = new System.Windows.Forms.CheckBox();
        this.radioStatusGroupBox = new System.Windows.Forms.GroupBox();
        this.logModeCaptionLabel = new System.Windows.Forms.Label();
        this.LogModeLabel = new System.Windows.Forms.Label();
        this.frequencyCaptionLabel = new System.Windows.Forms.Label();
        this.catStatusCaptionLabel = new System.Windows.Forms.Label();
        this.FrequencyLabel = new System.Windows.Forms.Label();
        this.CatStatusLabel = new System.Windows.Forms.Label();
        this.bandCaptionLabel = new System.Windows.Forms.Label();
        this.BandLabel = new System.Windows.Forms.Label();
        this.modeCaptionLabel = new System.Windows.Forms.Label();
        this.ModeLabel = new System.Windows.Forms.Label();
        this.autoStartCheckBox = new System.Windows.Forms.CheckBox();
        this.shutdownButton = new System.Windows.Forms.Button();
        this.startButton = new System.Windows.Forms.Button();
        this.controlTabPage = new System.Windows.Forms.TabPage();
        this.logTabPage = new System.Windows.Forms.TabPage();
        this.logListBox = new System.Windows.Forms.ListBox();
        this.adifMonitorTimer = new System.Windows.Forms.Timer(this.components);
        this.statusStrip = new System.Windows.Forms.StatusStrip();
        this.statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
        this.trayIcon = new System.Windows.Forms.NotifyIcon(this.components);
        this.trayMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
        this.trayShowMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.trayExitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.mainMenu = new System.Windows.Forms.MenuStrip();
        this.optionsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.settingsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.optionsSeparator = new System.Windows.Forms.ToolStripSeparator();
        this.exitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.connectionMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.firstDialogMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.connectionSeparator = new System.Windows.Forms.ToolStripSeparator();
        this.autoSendMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.secondDialogMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.fifthDialogMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.environmentMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.thirdDialogMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.fourthDialogMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.logItemMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.queueMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.logItemSeparator = new System.Windows.Forms.ToolStripSeparator();
        this.mappingMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.fldigiTimer = new System.Windows.Forms.Timer(this.components);
        this.udpLabel = new System.Windows.Forms.Label();
        this.UdpIcon = new System.Windows.Forms.PictureBox();
        ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
        this.splitContainer1.Panel1.SuspendLayout();
        this.splitContainer1.Panel2.SuspendLayout();
        this.splitContainer1.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
        this.mainTabControl.SuspendLayout();
        this.mainTabPage.SuspendLayout();
        this.mainGroupBox.SuspendLayout();
        this.servicesGroupBox.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.N1MMIcon)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.QarTestIcon)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.FlDigi2LogIcon)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.Log4OmFlDigiIcon)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.TcpIcon)).BeginInit();
        this.radioStatusGroupBox.SuspendLayout();
        this.controlTabPage.SuspendLayout();
        this.logTabPage.SuspendLayout();
        this.statusStrip.SuspendLayout();
        this.trayMenu.SuspendLayout();
        this.mainMenu.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.UdpIcon)).BeginInit();
        this.SuspendLayout();
        // 
        // splitContainer1
        // 
        resources.ApplyResources(this.splitContainer1, "splitContainer1");
        this.splitContainer1.Name = "splitContainer1";
        // 
        // splitContainer1.Panel1
        // 
        this.splitContainer1.Panel1.Controls.Add(this.pictureBox2);
        // 
        // splitContainer1.Panel2
        // 
        this.splitContainer1.Panel2.Controls.Add(this.label9);
        this.splitContainer1.Panel2.Controls.Add(this.label1);
        this.splitContainer1.Panel2.Controls.Add(this.hrdLogUploadCodeBox);
        this.splitContainer1.Panel2.Controls.Add(this.label2);
        this.splitContainer1.Panel2.Controls.Add(this.hrdLogUserBox);
        this.splitContainer1.Panel2.Controls.Add(this.settingsButton);
        this.splitContainer1.Panel2.Controls.Add(this.stopButton);
        this.splitContainer1.Panel2.Controls.Add(this.startButton2);
        this.splitContainer1.Panel2.Controls.Add(this.deviceLabel);
        this.splitContainer1.Panel2.Controls.Add(this.deviceComboBox);
        // 
        // pictureBox2
        // 
        resources.ApplyResources(this.pictureBox2, "pictureBox2");
        this.pictureBox2.Name = "pictureBox2";
        this.pictureBox2.TabStop = false;
        // 
        // label9
        // 
        resources.ApplyResources(this.label9, "label9");
        this.label9.Name = "label9";
        // 
        // label1
        // 
        resources.ApplyResources(this.label1, "label1");
        this.label1.Name = "label1";
        // 
        // hrdLogUploadCodeBox
        // 
        resources.ApplyResources(this.hrdLogUploadCodeBox, "textBox1");
        this.hrdLogUploadCodeBox.Name = "textBox1";
        // 
        // label2
        // 
        resources.ApplyResources(this.label2, "label2");
        this.label2.Name = "label2";
        // 
        // hrdLogUserBox
        // 
        resources.ApplyResources(this.hrdLogUserBox, "textBox2");
        this.hrdLogUserBox.Name = "textBox2";
        // 
        // settingsButton
        // 
        resources.ApplyResources(this.settingsButton, "button3");
        this.settingsButton.Name = "button3";
        this.settingsButton.UseVisualStyleBackColor = true;
        this.settingsButton.Click += new System.EventHandler(this.OnRefreshButtonClick);
        // 
        // stopButton
        // 
        resources.ApplyResources(this.stopButton, "button1");
        this.stopButton.Name = "button1";
        this.stopButton.UseVisualStyleBackColor = true;
        this.stopButton.Click += new System.EventHandler(this.OnStopButtonClick);
        // 
        // startButton2
        // 
        resources.ApplyResources(this.startButton2, "button2");
        this.startButton2.Name = "button2";
        this.startButton2.UseVisualStyleBackColor = true;
        this.startButton2.Click += new System.EventHandler(this.OnStartButtonClick);
        // 
        // deviceLabel
        // 
        resources.ApplyResources(this.deviceLabel, "lblTrackHistory");
        this.deviceLabel.Name = "lblTrackHistory";
        // 
        // deviceComboBox
        // 
        this.deviceComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.deviceComboBox.FormattingEnabled = true;
        resources.ApplyResources(this.deviceComboBox, "cbTrackHistory");
        this.deviceComboBox.Name = "cbTrackHistory";
        this.deviceComboBox.SelectedIndexChanged += new System.EventHandler(this.OnDeviceSelectionChanged);
        // 
        // mainTabControl
        // 
        resources.ApplyResources(this.mainTabControl, "tabControl1");
        this.mainTabControl.Controls.Add(this.mainTabPage);
        this.mainTabControl.Controls.Add(this.controlTabPage);
        this.mainTabControl.Controls.Add(this.logTabPage);
        this.mainTabControl.Name = "tabControl1";
        this.mainTabControl.SelectedIndex = 0;
        // 
        // mainTabPage
        // 
        this.mainTabPage.Controls.Add(this.mainGroupBox);
        resources.ApplyResources(this.mainTabPage, "tabPage1");
        this.mainTabPage.Name = "tabPage1";
        this.mainTabPage.UseVisualStyleBackColor = true;
        // 
        // mainGroupBox
        // 
        this.mainGroupBox.Controls.Add(this.servicesGroupBox);
        this.mainGroupBox.Controls.Add(this.debugModeCheckBox);
        this.mainGroupBox.Controls.Add(this.radioStatusGroupBox);
        this.mainGroupBox.Controls.Add(this.autoStartCheckBox);
        this.mainGroupBox.Controls.Add(this.shutdownButton);
        this.mainGroupBox.Controls.Add(this.startButton);
        resources.ApplyResources(this.mainGroupBox, "tabPage4");
        this.mainGroupBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.mainGroupBox.Name = "tabPage4";
        this.mainGroupBox.TabStop = false;
        // 
        // servicesGroupBox
        // 
        this.servicesGroupBox.Controls.Add(this.udpLabel);
        this.servicesGroupBox.Controls.Add(this.UdpIcon);
        this.servicesGroupBox.Controls.Add(this.n1mmLabel);
        this.servicesGroupBox.Controls.Add(this.N1MMIcon);
        this.servicesGroupBox.Controls.Add(this.qarTestLabel);
        this.servicesGroupBox.Controls.Add(this.QarTestIcon);
        this.servicesGroupBox.Controls.Add(this.FlDigiReceiveButton);
        this.servicesGroupBox.Controls.Add(this.FlDigiSendButton);
        this.servicesGroupBox.Controls.Add(this.reconnectTcpButton);
        this.servicesGroupBox.Controls.Add(this.flDigi2LogLabel);
        this.servicesGroupBox.Controls.Add(this.FlDigi2LogIcon);
        this.servicesGroupBox.Controls.Add(this.log4OmFlDigiLabel);
        this.servicesGroupBox.Controls.Add(this.Log4OmFlDigiIcon);
        this.servicesGroupBox.Controls.Add(this.tcpLabel);
        this.servicesGroupBox.Controls.Add(this.TcpIcon);
        resources.ApplyResources(this.servicesGroupBox, "groupBox3");
        this.servicesGroupBox.Name = "groupBox3";
        this.servicesGroupBox.TabStop = false;
        // 
        // n1mmLabel
        // 
        resources.ApplyResources(this.n1mmLabel, "label4");
        this.n1mmLabel.Name = "label4";
        // 
        // N1MMIcon
        // 
        this.N1MMIcon.Image = ImageResources.GetBitmap31();
        resources.ApplyResources(this.N1MMIcon, "pbClubLogLogo");
        this.N1MMIcon.Name = "pbClubLogLogo";
        this.N1MMIcon.TabStop = false;
        // 
        // qarTestLabel
        // 
        resources.ApplyResources(this.qarTestLabel, "lblSendOperatorData");
        this.qarTestLabel.Name = "lblSendOperatorData";
        // 
        // QarTestIcon
        // 
        this.QarTestIcon.Image = ImageResources.GetBitmap31();
        resources.ApplyResources(this.QarTestIcon, "pictureBox2");
        this.QarTestIcon.Name = "pictureBox2";
        this.QarTestIcon.TabStop = false;
        // 
        // FlDigiReceiveButton
        // 
        this.FlDigiReceiveButton.BackgroundImage = ImageResources.GetBitmap25();
        resources.ApplyResources(this.FlDigiReceiveButton, "pbClubLogKey");
        this.FlDigiReceiveButton.Name = "pbClubLogKey";
        this.FlDigiReceiveButton.UseVisualStyleBackColor = true;
        this.FlDigiReceiveButton.Click += new System.EventHandler(this.MarkFlDigiReceiveRunning);
        // 
        // FlDigiSendButton
        // 
        this.FlDigiSendButton.BackgroundImage = ImageResources.GetBitmap25();
        resources.ApplyResources(this.FlDigiSendButton, "pbClubLogTest");
        this.FlDigiSendButton.Name = "pbClubLogTest";
        this.FlDigiSendButton.UseVisualStyleBackColor = true;
        this.FlDigiSendButton.Click += new System.EventHandler(this.MarkFlDigiSendRunning);
        // 
        // reconnectTcpButton
        // 
        this.reconnectTcpButton.BackgroundImage = ImageResources.GetBitmap25();
        resources.ApplyResources(this.reconnectTcpButton, "pbClubLogSave");
        this.reconnectTcpButton.Name = "pbClubLogSave";
        this.reconnectTcpButton.UseVisualStyleBackColor = true;
        this.reconnectTcpButton.Click += new System.EventHandler(this.ReconnectTcpIfDown);
        // 
        // flDigi2LogLabel
        // 
        resources.ApplyResources(this.flDigi2LogLabel, "lblClubLogAPIKey");
        this.flDigi2LogLabel.Name = "lblClubLogAPIKey";
        // 
        // FlDigi2LogIcon
        // 
        this.FlDigi2LogIcon.Image = ImageResources.GetBitmap31();
        resources.ApplyResources(this.FlDigi2LogIcon, "pbQRZLogo");
        this.FlDigi2LogIcon.Name = "pbQRZLogo";
        this.FlDigi2LogIcon.TabStop = false;
        // 
        // log4OmFlDigiLabel
        // 
        resources.ApplyResources(this.log4OmFlDigiLabel, "lblQRZUserName");
        this.log4OmFlDigiLabel.Name = "lblQRZUserName";
        // 
        // Log4OmFlDigiIcon
        // 
        this.Log4OmFlDigiIcon.Image = ImageResources.GetBitmap31();
        resources.ApplyResources(this.Log4OmFlDigiIcon, "pictureBox1");
        this.Log4OmFlDigiIcon.Name = "pictureBox1";
        this.Log4OmFlDigiIcon.TabStop = false;
        // 
        // tcpLabel
        // 
        resources.ApplyResources(this.tcpLabel, "lblQRZPassword");
        this.tcpLabel.Name = "lblQRZPassword";
        // 
        // TcpIcon
        // 
        this.TcpIcon.Image = ImageResources.GetBitmap31();
        resources.ApplyResources(this.TcpIcon, "pbQRZ");
        this.TcpIcon.Name = "pbQRZ";
        this.TcpIcon.TabStop = false;
        // 
        // debugModeCheckBox
        // 
        resources.ApplyResources(this.debugModeCheckBox, "cbRestLogQSOs");
        this.debugModeCheckBox.Name = "cbRestLogQSOs";
        this.debugModeCheckBox.UseVisualStyleBackColor = false;
        this.debugModeCheckBox.CheckedChanged += new System.EventHandler(this.OnDebugModeChanged);
        // 
        // radioStatusGroupBox
        // 
        this.radioStatusGroupBox.Controls.Add(this.logModeCaptionLabel);
        this.radioStatusGroupBox.Controls.Add(this.LogModeLabel);
        this.radioStatusGroupBox.Controls.Add(this.frequencyCaptionLabel);
        this.radioStatusGroupBox.Controls.Add(this.catStatusCaptionLabel);
        this.radioStatusGroupBox.Controls.Add(this.FrequencyLabel);
        this.radioStatusGroupBox.Controls.Add(this.CatStatusLabel);
        this.radioStatusGroupBox.Controls.Add(this.bandCaptionLabel);
        this.radioStatusGroupBox.Controls.Add(this.BandLabel);
        this.radioStatusGroupBox.Controls.Add(this.modeCaptionLabel);
        this.radioStatusGroupBox.Controls.Add(this.ModeLabel);
        resources.ApplyResources(this.radioStatusGroupBox, "groupBox2");
        this.radioStatusGroupBox.Name = "groupBox2";
        this.radioStatusGroupBox.TabStop = false;
        // 
        // logModeCaptionLabel
        // 
        resources.ApplyResources(this.logModeCaptionLabel, "label25");
        this.logModeCaptionLabel.Name = "label25";
        // 
        // LogModeLabel
        // 
        resources.ApplyResources(this.LogModeLabel, "label24");
        this.LogModeLabel.Name = "label24";
        // 
        // frequencyCaptionLabel
        // 
        resources.ApplyResources(this.frequencyCaptionLabel, "label6");
        this.frequencyCaptionLabel.Name = "label6";
        // 
        // catStatusCaptionLabel
        // 
        resources.ApplyResources(this.catStatusCaptionLabel, "label12");
        this.catStatusCaptionLabel.Name = "label12";
        // 
        // FrequencyLabel
        // 
        resources.ApplyResources(this.FrequencyLabel, "label17");
        this.FrequencyLabel.Name = "label17";
        // 
        // CatStatusLabel
        // 
        resources.ApplyResources(this.CatStatusLabel, "label13");
        this.CatStatusLabel.Name = "label13";
        // 
        // bandCaptionLabel
        // 
        resources.ApplyResources(this.bandCaptionLabel, "label23");
        this.bandCaptionLabel.Name = "label23";
        // 
        // BandLabel
        // 
        resources.ApplyResources(this.BandLabel, "label16");
        this.BandLabel.Name = "label16";
        // 
        // modeCaptionLabel
        // 
        resources.ApplyResources(this.modeCaptionLabel, "label7");
        this.modeCaptionLabel.Name = "label7";
        // 
        // ModeLabel
        // 
        resources.ApplyResources(this.ModeLabel, "lblDescription");
        this.ModeLabel.Name = "lblDescription";
        // 
        // autoStartCheckBox
        // 
        resources.ApplyResources(this.autoStartCheckBox, "cbSendDXCCStatus");
        this.autoStartCheckBox.Name = "cbSendDXCCStatus";
        this.autoStartCheckBox.UseVisualStyleBackColor = true;
        // 
        // shutdownButton
        // 
        resources.ApplyResources(this.shutdownButton, "btnURLHelp");
        this.shutdownButton.Image = ImageResources.GetBitmap20();
        this.shutdownButton.Name = "btnURLHelp";
        this.shutdownButton.TabStop = false;
        this.shutdownButton.UseVisualStyleBackColor = true;
        this.shutdownButton.Click += new System.EventHandler(this.OnShutdownRequested);
        // 
        // startButton
        // 
        resources.ApplyResources(this.startButton, "btnFileHelp");
        this.startButton.Image = ImageResources.GetBitmap19();
        this.startButton.Name = "btnFileHelp";
        this.startButton.TabStop = false;
        this.startButton.UseVisualStyleBackColor = true;
        this.startButton.Click += new System.EventHandler(this.ReloadServices);
        // 
        // controlTabPage
        // 
        this.controlTabPage.Controls.Add(this.splitContainer1);
        resources.ApplyResources(this.controlTabPage, "tabPage2");
        this.controlTabPage.Name = "tabPage2";
        this.controlTabPage.UseVisualStyleBackColor = true;
        // 
        // logTabPage
        // 
        this.logTabPage.Controls.Add(this.logListBox);
        resources.ApplyResources(this.logTabPage, "tabPage3");
        this.logTabPage.Name = "tabPage3";
        this.logTabPage.UseVisualStyleBackColor = true;
        // 
        // logListBox
        // 
        this.logListBox.FormattingEnabled = true;
        resources.ApplyResources(this.logListBox, "listBox2");
        this.logListBox.Name = "listBox2";
        // 
        // adifMonitorTimer
        // 
        this.adifMonitorTimer.Interval = 15000;
        this.adifMonitorTimer.Tick += new System.EventHandler(this.Log4OmADIFMonitorTimer_Tick);
        // 
        // statusStrip
        // 
        this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.statusLabel});
        resources.ApplyResources(this.statusStrip, "statusStrip1");
        this.statusStrip.Name = "statusStrip1";
        // 
        // statusLabel
        // 
        this.statusLabel.BackColor = System.Drawing.SystemColors.Control;
        this.statusLabel.Name = "toolStripStatusLabel1";
        resources.ApplyResources(this.statusLabel, "toolStripStatusLabel1");
        // 
        // trayIcon
        // 
        this.trayIcon.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Info;
        resources.ApplyResources(this.trayIcon, "notifyIcon1");
        this.trayIcon.ContextMenuStrip = this.trayMenu;
        this.trayIcon.DoubleClick += new System.EventHandler(this.RestoreWindowState);
        // 
        // trayMenu
        // 
        this.trayMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.trayShowMenuItem,
        this.trayExitMenuItem});
        this.trayMenu.Name = "contextMenuStrip1";
        resources.ApplyResources(this.trayMenu, "contextMenuStrip1");
        // 
        // trayShowMenuItem
        // 
        this.trayShowMenuItem.Name = "showSettingsToolStripMenuItem";
        resources.ApplyResources(this.trayShowMenuItem, "showSettingsToolStripMenuItem");
        this.trayShowMenuItem.Click += new System.EventHandler(this.RestoreFromTray);
        // 
        // trayExitMenuItem
        // 
        this.trayExitMenuItem.Name = "exitToolStripMenuItem";
        resources.ApplyResources(this.trayExitMenuItem, "exitToolStripMenuItem");
        this.trayExitMenuItem.Click += new System.EventHandler(this.CloseFromMenu);
        // 
        // mainMenu
        // 
        this.mainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.optionsMenuItem,
        this.connectionMenuItem,
        this.logItemMenuItem});
        resources.ApplyResources(this.mainMenu, "mainMenu");
        this.mainMenu.Name = "mainMenu";
        // 
        // optionsMenuItem
        // 
        this.optionsMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.settingsMenuItem,
        this.optionsSeparator,
        this.exitMenuItem});
        this.optionsMenuItem.Name = "options";
        resources.ApplyResources(this.optionsMenuItem, "options");
        // 
        // settingsMenuItem
        // 
        this.settingsMenuItem.Name = "settings";
        resources.ApplyResources(this.settingsMenuItem, "settings");
        this.settingsMenuItem.Click += new System.EventHandler(this.SaveFromMenu);
        // 
        // optionsSeparator
        // 
        this.optionsSeparator.Name = "toolStripSeparator1";
        resources.ApplyResources(this.optionsSeparator, "toolStripSeparator1");
        // 
        // exitMenuItem
        // 
        this.exitMenuItem.Name = "logToolStripMenuItem";
        resources.ApplyResources(this.exitMenuItem, "logToolStripMenuItem");
        this.exitMenuItem.Click += new System.EventHandler(this.ExitFromTrayMenu);
        // 
        // connectionMenuItem
        // 
        this.connectionMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.firstDialogMenuItem,
        this.connectionSeparator,
        this.autoSendMenuItem,
        this.environmentMenuItem,
        this.fourthDialogMenuItem});
        this.connectionMenuItem.Name = "wSJTXToolStripMenuItem";
        resources.ApplyResources(this.connectionMenuItem, "wSJTXToolStripMenuItem");
        // 
        // firstDialogMenuItem
        // 
        this.firstDialogMenuItem.Name = "logInMenuStripToolStripMenuItem";
        resources.ApplyResources(this.firstDialogMenuItem, "logInMenuStripToolStripMenuItem");
        this.firstDialogMenuItem.Click += new System.EventHandler(this.OpenFirstDialog);
        // 
        // connectionSeparator
        // 
        this.connectionSeparator.Name = "toolStripSeparator3";
        resources.ApplyResources(this.connectionSeparator, "toolStripSeparator3");
        // 
        // autoSendMenuItem
        // 
        this.autoSendMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.secondDialogMenuItem,
        this.fifthDialogMenuItem});
        this.autoSendMenuItem.Name = "sendAutoToolStripMenuItem";
        resources.ApplyResources(this.autoSendMenuItem, "sendAutoToolStripMenuItem");
        // 
        // secondDialogMenuItem
        // 
        this.secondDialogMenuItem.Name = "sendRadioInfoToolStripMenuItem";
        resources.ApplyResources(this.secondDialogMenuItem, "sendRadioInfoToolStripMenuItem");
        this.secondDialogMenuItem.Click += new System.EventHandler(this.OpenSecondDialog);
        // 
        // fifthDialogMenuItem
        // 
        this.fifthDialogMenuItem.Name = "selectPortInstanceToolStripMenuItem";
        resources.ApplyResources(this.fifthDialogMenuItem, "selectPortInstanceToolStripMenuItem");
        this.fifthDialogMenuItem.Click += new System.EventHandler(this.OpenFifthDialog);
        // 
        // environmentMenuItem
        // 
        this.environmentMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.thirdDialogMenuItem});
        this.environmentMenuItem.Name = "environmentToolStripMenuItem";
        resources.ApplyResources(this.environmentMenuItem, "environmentToolStripMenuItem");
        // 
        // thirdDialogMenuItem
        // 
        this.thirdDialogMenuItem.Name = "productionToolStripMenuItem";
        resources.ApplyResources(this.thirdDialogMenuItem, "productionToolStripMenuItem");
        this.thirdDialogMenuItem.Click += new System.EventHandler(this.OpenThirdDialog);
        // 
        // fourthDialogMenuItem
        // 
        this.fourthDialogMenuItem.Name = "toolStripTCPIP";
        resources.ApplyResources(this.fourthDialogMenuItem, "toolStripTCPIP");
        this.fourthDialogMenuItem.Click += new System.EventHandler(this.OpenFourthDialog);
        // 
        // logItemMenuItem
        // 
        this.logItemMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.queueMenuItem,
        this.logItemSeparator,
        this.mappingMenuItem});
        this.logItemMenuItem.Name = "setLogItemToolStripMenuItem";
        resources.ApplyResources(this.logItemMenuItem, "setLogItemToolStripMenuItem");
        // 
        // queueMenuItem
        // 
        this.queueMenuItem.Name = "setQueueToolStripMenuItem";
        resources.ApplyResources(this.queueMenuItem, "setQueueToolStripMenuItem");
        this.queueMenuItem.Click += new System.EventHandler(this.OpenLogFile);
        // 
        // logItemSeparator
        // 
        this.logItemSeparator.Name = "toolStripSeparator4";
        resources.ApplyResources(this.logItemSeparator, "toolStripSeparator4");
        // 
        // mappingMenuItem
        // 
        this.mappingMenuItem.Name = "MappingToolStripMenuItem";
        resources.ApplyResources(this.mappingMenuItem, "MappingToolStripMenuItem");
        this.mappingMenuItem.Click += new System.EventHandler(this.ShowInfoForm);
        // 
        // fldigiTimer
        // 
        this.fldigiTimer.Interval = 5000;
        this.fldigiTimer.Tick += new System.EventHandler(this.OnFlDigiPollTick);
        // 
        // udpLabel
        // 
        resources.ApplyResources(this.udpLabel, "label5");
        this.udpLabel.Name = "label5";
        // 
        // UdpIcon
        // 
        this.UdpIcon.Image = ImageResources.GetBitmap31();
        resources.ApplyResources(this.UdpIcon, "pbEqsl");
        this.UdpIcon.Name = "pbEqsl";
        this.UdpIcon.TabStop = false;
        // 
        // CommunicatorForm
        // 
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
        this.BackColor = System.Drawing.Color.SteelBlue;
        resources.ApplyResources(this, "$this");
        this.Controls.Add(this.mainTabControl);
        this.Controls.Add(this.mainMenu);
        this.Controls.Add(this.statusStrip);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.MainMenuStrip = this.mainMenu;
        this.MaximizeBox = false;
        this.Name = "MainForm";
        this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ConfirmAndShutdown);
        this.Load += new System.EventHandler(this.OnFormLoad);
        this.Shown += new System.EventHandler(this.ShowSettingsFromMenu);
        this.Resize += new System.EventHandler(this.HandleMinimizeToTray);
        this.splitContainer1.Panel1.ResumeLayout(false);
        this.splitContainer1.Panel2.ResumeLayout(false);
        this.splitContainer1.Panel2.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
        this.splitContainer1.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
        this.mainTabControl.ResumeLayout(false);
        this.mainTabPage.ResumeLayout(false);
        this.mainGroupBox.ResumeLayout(false);
        this.mainGroupBox.PerformLayout();
        this.servicesGroupBox.ResumeLayout(false);
        this.servicesGroupBox.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.N1MMIcon)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.QarTestIcon)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.FlDigi2LogIcon)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.Log4OmFlDigiIcon)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.TcpIcon)).EndInit();
        this.radioStatusGroupBox.ResumeLayout(false);
        this.radioStatusGroupBox.PerformLayout();
        this.controlTabPage.ResumeLayout(false);
        this.logTabPage.ResumeLayout(false);
        this.statusStrip.ResumeLayout(false);
        this.statusStrip.PerformLayout();
        this.trayMenu.ResumeLayout(false);
        this.mainMenu.ResumeLayout(false);
        this.mainMenu.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.UdpIcon)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
    #endregion
}
