partial class PstRotatorForm
{
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PstRotatorForm));
        this.panelPstSettings = new System.Windows.Forms.Panel();
        this.label7 = new System.Windows.Forms.Label();
        this.nudPstRotatorRadio = new System.Windows.Forms.NumericUpDown();
        this.lbPstRotatorTitle = new System.Windows.Forms.Label();
        this.cbPstRotatorFrequency = new System.Windows.Forms.CheckBox();
        this.cbRunPstDirect = new System.Windows.Forms.CheckBox();
        this.cbPstRotatorCallsign = new System.Windows.Forms.CheckBox();
        this.nudPstPort = new System.Windows.Forms.NumericUpDown();
        this.checkPstAzimuth = new System.Windows.Forms.CheckBox();
        this.lbPstInfoPort = new System.Windows.Forms.Label();
        this.btSavePstSettings = new System.Windows.Forms.Button();
        this.panelPstSettings.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.nudPstRotatorRadio)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.nudPstPort)).BeginInit();
        this.SuspendLayout();
        // 
        // panelPstSettings
        // 
        this.panelPstSettings.Controls.Add(this.label7);
        this.panelPstSettings.Controls.Add(this.nudPstRotatorRadio);
        this.panelPstSettings.Controls.Add(this.lbPstRotatorTitle);
        this.panelPstSettings.Controls.Add(this.cbPstRotatorFrequency);
        this.panelPstSettings.Controls.Add(this.cbRunPstDirect);
        this.panelPstSettings.Controls.Add(this.cbPstRotatorCallsign);
        this.panelPstSettings.Controls.Add(this.nudPstPort);
        this.panelPstSettings.Controls.Add(this.checkPstAzimuth);
        this.panelPstSettings.Controls.Add(this.lbPstInfoPort);
        this.panelPstSettings.Location = new System.Drawing.Point(12, 12);
        this.panelPstSettings.Name = "panelPstSettings";
        this.panelPstSettings.Size = new System.Drawing.Size(377, 150);
        this.panelPstSettings.TabIndex = 128;
        // 
        // label7
        // 
        this.label7.AutoSize = true;
        this.label7.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.label7.Location = new System.Drawing.Point(133, 120);
        this.label7.Name = "label7";
        this.label7.Size = new System.Drawing.Size(82, 13);
        this.label7.TabIndex = 9;
        this.label7.Text = "PstRotatorRadio";
        // 
        // nudPstRotatorRadio
        // 
        this.nudPstRotatorRadio.Location = new System.Drawing.Point(221, 117);
        this.nudPstRotatorRadio.Maximum = new decimal(new int[] {
        4,
        0,
        0,
        0});
        this.nudPstRotatorRadio.Minimum = new decimal(new int[] {
        1,
        0,
        0,
        0});
        this.nudPstRotatorRadio.Name = "nudPstRotatorRadio";
        this.nudPstRotatorRadio.Size = new System.Drawing.Size(38, 20);
        this.nudPstRotatorRadio.TabIndex = 8;
        this.nudPstRotatorRadio.Value = new decimal(new int[] {
        1,
        0,
        0,
        0});
        // 
        // lbPstRotatorTitle
        // 
        this.lbPstRotatorTitle.BackColor = System.Drawing.Color.SteelBlue;
        this.lbPstRotatorTitle.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.lbPstRotatorTitle.Dock = System.Windows.Forms.DockStyle.Top;
        this.lbPstRotatorTitle.ForeColor = System.Drawing.Color.White;
        this.lbPstRotatorTitle.Location = new System.Drawing.Point(0, 0);
        this.lbPstRotatorTitle.Name = "lbPstRotatorTitle";
        this.lbPstRotatorTitle.Size = new System.Drawing.Size(377, 16);
        this.lbPstRotatorTitle.TabIndex = 0;
        this.lbPstRotatorTitle.Text = "PST Rotator";
        this.lbPstRotatorTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // cbPstRotatorFrequency
        // 
        this.cbPstRotatorFrequency.AutoSize = true;
        this.cbPstRotatorFrequency.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.cbPstRotatorFrequency.Location = new System.Drawing.Point(136, 95);
        this.cbPstRotatorFrequency.Name = "cbPstRotatorFrequency";
        this.cbPstRotatorFrequency.Size = new System.Drawing.Size(152, 17);
        this.cbPstRotatorFrequency.TabIndex = 7;
        this.cbPstRotatorFrequency.Text = "PstRotatorFrequency";
        this.cbPstRotatorFrequency.UseVisualStyleBackColor = true;
        // 
        // cbRunPstDirect
        // 
        this.cbRunPstDirect.AutoSize = true;
        this.cbRunPstDirect.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.cbRunPstDirect.Location = new System.Drawing.Point(5, 23);
        this.cbRunPstDirect.Name = "cbRunPstDirect";
        this.cbRunPstDirect.Size = new System.Drawing.Size(174, 17);
        this.cbRunPstDirect.TabIndex = 0;
        this.cbRunPstDirect.Text = "Rotator control via PstDirect";
        this.cbRunPstDirect.UseVisualStyleBackColor = true;
        // 
        // cbPstRotatorCallsign
        // 
        this.cbPstRotatorCallsign.AutoSize = true;
        this.cbPstRotatorCallsign.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.cbPstRotatorCallsign.Location = new System.Drawing.Point(5, 118);
        this.cbPstRotatorCallsign.Name = "cbPstRotatorCallsign";
        this.cbPstRotatorCallsign.Size = new System.Drawing.Size(90, 17);
        this.cbPstRotatorCallsign.TabIndex = 6;
        this.cbPstRotatorCallsign.Text = "PstRotatorCall";
        this.cbPstRotatorCallsign.UseVisualStyleBackColor = true;
        // 
        // nudPstPort
        // 
        this.nudPstPort.Location = new System.Drawing.Point(35, 51);
        this.nudPstPort.Maximum = new decimal(new int[] {
        100000,
        0,
        0,
        0});
        this.nudPstPort.Name = "nudPstPort";
        this.nudPstPort.Size = new System.Drawing.Size(71, 20);
        this.nudPstPort.TabIndex = 3;
        this.nudPstPort.Value = new decimal(new int[] {
        12040,
        0,
        0,
        0});
        // 
        // checkPstAzimuth
        // 
        this.checkPstAzimuth.AutoSize = true;
        this.checkPstAzimuth.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.checkPstAzimuth.Location = new System.Drawing.Point(5, 95);
        this.checkPstAzimuth.Name = "checkPstAzimuth";
        this.checkPstAzimuth.Size = new System.Drawing.Size(91, 17);
        this.checkPstAzimuth.TabIndex = 5;
        this.checkPstAzimuth.Text = "PstAzimuth";
        this.checkPstAzimuth.UseVisualStyleBackColor = true;
        // 
        // lbPstInfoPort
        // 
        this.lbPstInfoPort.AutoSize = true;
        this.lbPstInfoPort.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.lbPstInfoPort.Location = new System.Drawing.Point(3, 53);
        this.lbPstInfoPort.Name = "lbPstInfoPort";
        this.lbPstInfoPort.Size = new System.Drawing.Size(26, 13);
        this.lbPstInfoPort.TabIndex = 4;
        this.lbPstInfoPort.Text = "Port";
        // 
        // btSavePstSettings
        // 
        this.btSavePstSettings.BackgroundImage = ImageResources.GetBitmap03();
        this.btSavePstSettings.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
        this.btSavePstSettings.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.btSavePstSettings.Location = new System.Drawing.Point(395, 124);
        this.btSavePstSettings.Name = "btSavePstSettings";
        this.btSavePstSettings.Size = new System.Drawing.Size(40, 38);
        this.btSavePstSettings.TabIndex = 113;
        this.btSavePstSettings.UseVisualStyleBackColor = true;
        this.btSavePstSettings.Click += new System.EventHandler(this.btSavePstSettings_Click);
        // 
        // PstRotatorForm
        // 
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
        this.ClientSize = new System.Drawing.Size(440, 167);
        this.Controls.Add(this.panelPstSettings);
        this.Controls.Add(this.btSavePstSettings);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "PstRotatorSettingsForm";
        this.Text = "PST Rotator";
        this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormSettingsPstRotator_Closing);
        this.Load += new System.EventHandler(this.PstRotatorSettingsForm_Load);
        this.Shown += new System.EventHandler(this.FormSettings_Shown);
        this.panelPstSettings.ResumeLayout(false);
        this.panelPstSettings.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.nudPstRotatorRadio)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.nudPstPort)).EndInit();
        this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.Button btSavePstSettings;
    private System.Windows.Forms.Panel panelPstSettings;
    private System.Windows.Forms.Label lbPstRotatorTitle;
    private System.Windows.Forms.Label label7;
    private System.Windows.Forms.NumericUpDown nudPstRotatorRadio;
    private System.Windows.Forms.CheckBox cbPstRotatorFrequency;
    private System.Windows.Forms.CheckBox cbRunPstDirect;
    private System.Windows.Forms.CheckBox cbPstRotatorCallsign;
    private System.Windows.Forms.NumericUpDown nudPstPort;
    private System.Windows.Forms.CheckBox checkPstAzimuth;
    private System.Windows.Forms.Label lbPstInfoPort;
}
