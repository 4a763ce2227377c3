using System;
using System.Net;
using System.Net.Mail;
using System.Windows.Forms;
using Log4OmCommunicator.Common;
using Log4OmCommunicator.Storage;

public sealed class GrowlSmtpSettingsForm : ScalingSplitForm
{
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Button btnCancel;
    private System.Windows.Forms.Panel pSmtp;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Panel p_2;
    private System.Windows.Forms.Label lSMTP;
    private System.Windows.Forms.CheckBox ckSmtpSSL;
    private System.Windows.Forms.NumericUpDown nudSmtpPort;
    private System.Windows.Forms.TextBox tbSmtpFrom;
    private System.Windows.Forms.Label lScore;
    private System.Windows.Forms.CheckBox cbSmptAuthentcation;
    private System.Windows.Forms.Label lSmtpServer;
    private System.Windows.Forms.TextBox tbSmptPwd;
    private System.Windows.Forms.Label lSmtpEmail;
    private System.Windows.Forms.Label lsmtPwd;
    private System.Windows.Forms.TextBox tbSmptSmtpUser;
    private System.Windows.Forms.Label lSmptUser;
    private System.Windows.Forms.TextBox tbSmtpServer;
    private System.Windows.Forms.CheckBox ckGrowlUse;
    private System.Windows.Forms.NumericUpDown nudGrowlPort;
    private System.Windows.Forms.Label lGrowlPort;
    private System.Windows.Forms.TextBox tbGrowlServer;
    private System.Windows.Forms.Label lGrowlServer;
    private System.Windows.Forms.TextBox tbGrowlPassword;
    private System.Windows.Forms.Label lGrowlPassword;
    private System.Windows.Forms.Button button1;

    public GrowlSmtpSettingsForm()
    {
        InitializeComponent();
    }

    private void BtnCancelClick(object sender, EventArgs e)
    {
        SaveSettings();
    }

    private void SaveSettings()
    {
        try {
            if (!StorageFile.CommunicatorRunning) {
                StorageFile.TheProgramConfig.GrowlPassword = tbGrowlPassword.Text;
                StorageFile.TheProgramConfig.GrowlServer = tbGrowlServer.Text;
                StorageFile.TheProgramConfig.GrowlPort = (int)nudGrowlPort.Value;
                StorageFile.TheProgramConfig.GrowlEnabled = ckGrowlUse.Checked;
                StorageFile.TheProgramConfig.SmtpFrom = tbSmtpFrom.Text.Trim();
                StorageFile.TheProgramConfig.SmtpServer = tbSmtpServer.Text.Trim();
                StorageFile.TheProgramConfig.SmtpRequiresAuthentication = cbSmptAuthentcation.Checked;
                StorageFile.TheProgramConfig.SmtpUser = tbSmptSmtpUser.Text.Trim();
                StorageFile.TheProgramConfig.SmtpPassword = tbSmptPwd.Text.Trim();
                StorageFile.TheProgramConfig.SmtpServerPort = (int)nudSmtpPort.Value;
                StorageFile.TheProgramConfig.SmtpSSL = ckSmtpSSL.Checked;
            }
        } catch (Exception ex) {
            LogWriter.Write(StringTable.Get(-498979006), ex);
        }
    }

    private void GrowlSmtpSettingsFormLoad(object sender, EventArgs e)
    {
        try {
            tbGrowlPassword.Text = StorageFile.TheProgramConfig.GrowlPassword;
            tbGrowlServer.Text = StorageFile.TheProgramConfig.GrowlServer;
            nudGrowlPort.Value = StorageFile.TheProgramConfig.GrowlPort;
            ckGrowlUse.Checked = StorageFile.TheProgramConfig.GrowlEnabled;
            tbSmtpFrom.Text = StorageFile.TheProgramConfig.SmtpFrom;
            tbSmtpServer.Text = StorageFile.TheProgramConfig.SmtpServer;
            cbSmptAuthentcation.Checked = StorageFile.TheProgramConfig.SmtpRequiresAuthentication;
            tbSmptSmtpUser.Text = StorageFile.TheProgramConfig.SmtpUser;
            tbSmptPwd.Text = StorageFile.TheProgramConfig.SmtpPassword;
            nudSmtpPort.Value = StorageFile.TheProgramConfig.SmtpServerPort;
            ckSmtpSSL.Checked = StorageFile.TheProgramConfig.SmtpSSL;
            if (StorageFile.CommunicatorRunning) {
                btnCancel.Enabled = false;
                pSmtp.Enabled = false;
                p_2.Enabled = false;
            }
        } catch (Exception ex) {
            LogWriter.Write(ex);
        }
    }

    private void GrowlSmtpSettingsFormClosing(object sender, FormClosingEventArgs e)
    {
        SaveSettings();
    }

    private void CbSmptAuthentcationCheckedChanged(object sender, EventArgs e)
    {
        tbSmptSmtpUser.Enabled = cbSmptAuthentcation.Checked;
        tbSmptPwd.Enabled = cbSmptAuthentcation.Checked;
    }

    private void GrowlSmtpSettingsFormShown(object sender, EventArgs e)
    {
        ScaleSplitContainers(this);
    }

    private void BtnTestSmtpClick(object sender, EventArgs e)
    {
        try {
            LogWriter.Write(StringTable.Get(-498976795), LogWriter.Log4OmLogLevel.Info);
            SmtpClient client;
            MailMessage message = new MailMessage();
            message.IsBodyHtml = true;
            message.From = new MailAddress(tbSmtpFrom.Text);
            LogWriter.Write(StringTable.Get(-498976882) + tbSmtpFrom.Text, LogWriter.Log4OmLogLevel.Info);
            message.To.Add(new MailAddress(tbSmtpFrom.Text));
            message.Subject = StringTable.Get(-498976838);
            message.Body = StringTable.Get(-498976929) + DateTime.UtcNow.ToString();
            client = new SmtpClient(tbSmtpServer.Text);
            client.DeliveryMethod = SmtpDeliveryMethod.Network;
            NetworkCredential credential;
            if (cbSmptAuthentcation.Checked) {
                client.UseDefaultCredentials = false;
                credential = new NetworkCredential(tbSmptSmtpUser.Text, tbSmptPwd.Text);
                client.Credentials = credential;
            } else {
                client.Credentials = CredentialCache.DefaultNetworkCredentials;
            }
            client.Port = (int)nudSmtpPort.Value;
            client.EnableSsl = ckSmtpSSL.Checked;
            try { client.ServicePoint.MaxIdleTime = 1; } catch (NotImplementedException) { } // Mono's SmtpClient has no ServicePoint
            client.Send(message);
            message.Dispose();
            LogWriter.Write(StringTable.Get(-498976916), LogWriter.Log4OmLogLevel.Info);
        } catch (Exception ex) {
            LogWriter.Write(StringTable.Get(-498977006), ex);
        }
    }

    #region Managed Resources

    protected override void Dispose( bool disposing )
    {
        if (disposing && (components != null)) {
            components.Dispose();
        }
        base.Dispose( disposing );
    }

    #endregion Managed Resources

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GrowlSmtpSettingsForm));
        this.pSmtp = new System.Windows.Forms.Panel();
        this.ckSmtpSSL = new System.Windows.Forms.CheckBox();
        this.label1 = new System.Windows.Forms.Label();
        this.nudSmtpPort = new System.Windows.Forms.NumericUpDown();
        this.tbSmtpFrom = new System.Windows.Forms.TextBox();
        this.lScore = new System.Windows.Forms.Label();
        this.cbSmptAuthentcation = new System.Windows.Forms.CheckBox();
        this.lSmtpServer = new System.Windows.Forms.Label();
        this.tbSmptPwd = new System.Windows.Forms.TextBox();
        this.lSmtpEmail = new System.Windows.Forms.Label();
        this.lsmtPwd = new System.Windows.Forms.Label();
        this.tbSmptSmtpUser = new System.Windows.Forms.TextBox();
        this.lSmptUser = new System.Windows.Forms.Label();
        this.tbSmtpServer = new System.Windows.Forms.TextBox();
        this.p_2 = new System.Windows.Forms.Panel();
        this.ckGrowlUse = new System.Windows.Forms.CheckBox();
        this.nudGrowlPort = new System.Windows.Forms.NumericUpDown();
        this.lGrowlPort = new System.Windows.Forms.Label();
        this.tbGrowlServer = new System.Windows.Forms.TextBox();
        this.lGrowlServer = new System.Windows.Forms.Label();
        this.tbGrowlPassword = new System.Windows.Forms.TextBox();
        this.lGrowlPassword = new System.Windows.Forms.Label();
        this.lSMTP = new System.Windows.Forms.Label();
        this.btnCancel = new System.Windows.Forms.Button();
        this.button1 = new System.Windows.Forms.Button();
        this.pSmtp.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.nudSmtpPort)).BeginInit();
        this.p_2.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.nudGrowlPort)).BeginInit();
        this.SuspendLayout();
        // 
        // pSmtp
        // 
        this.pSmtp.Controls.Add(this.button1);
        this.pSmtp.Controls.Add(this.ckSmtpSSL);
        this.pSmtp.Controls.Add(this.label1);
        this.pSmtp.Controls.Add(this.nudSmtpPort);
        this.pSmtp.Controls.Add(this.tbSmtpFrom);
        this.pSmtp.Controls.Add(this.lScore);
        this.pSmtp.Controls.Add(this.cbSmptAuthentcation);
        this.pSmtp.Controls.Add(this.lSmtpServer);
        this.pSmtp.Controls.Add(this.tbSmptPwd);
        this.pSmtp.Controls.Add(this.lSmtpEmail);
        this.pSmtp.Controls.Add(this.lsmtPwd);
        this.pSmtp.Controls.Add(this.tbSmptSmtpUser);
        this.pSmtp.Controls.Add(this.lSmptUser);
        this.pSmtp.Controls.Add(this.tbSmtpServer);
        resources.ApplyResources(this.pSmtp, "pSmtp");
        this.pSmtp.Name = "pSmtp";
        // 
        // ckSmtpSSL
        // 
        resources.ApplyResources(this.ckSmtpSSL, "ckSmtpSSL");
        this.ckSmtpSSL.Name = "ckSmtpSSL";
        this.ckSmtpSSL.UseVisualStyleBackColor = true;
        // 
        // label1
        // 
        this.label1.BackColor = System.Drawing.Color.SteelBlue;
        this.label1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        resources.ApplyResources(this.label1, "label1");
        this.label1.ForeColor = System.Drawing.Color.White;
        this.label1.Name = "label1";
        // 
        // nudSmtpPort
        // 
        resources.ApplyResources(this.nudSmtpPort, "nudSmtpPort");
        this.nudSmtpPort.Maximum = new decimal(new int[] {
        100000,
        0,
        0,
        0});
        this.nudSmtpPort.Minimum = new decimal(new int[] {
        1,
        0,
        0,
        0});
        this.nudSmtpPort.Name = "nudSmtpPort";
        this.nudSmtpPort.Value = new decimal(new int[] {
        25,
        0,
        0,
        0});
        // 
        // tbSmtpFrom
        // 
        resources.ApplyResources(this.tbSmtpFrom, "tbSmtpFrom");
        this.tbSmtpFrom.Name = "tbSmtpFrom";
        // 
        // lScore
        // 
        resources.ApplyResources(this.lScore, "lScore");
        this.lScore.Name = "lScore";
        // 
        // cbSmptAuthentcation
        // 
        resources.ApplyResources(this.cbSmptAuthentcation, "cbSmptAuthentcation");
        this.cbSmptAuthentcation.Name = "cbSmptAuthentcation";
        this.cbSmptAuthentcation.UseVisualStyleBackColor = true;
        this.cbSmptAuthentcation.CheckedChanged += new System.EventHandler(this.CbSmptAuthentcationCheckedChanged);
        // 
        // lSmtpServer
        // 
        resources.ApplyResources(this.lSmtpServer, "lSmtpServer");
        this.lSmtpServer.Name = "lSmtpServer";
        // 
        // tbSmptPwd
        // 
        resources.ApplyResources(this.tbSmptPwd, "tbSmptPwd");
        this.tbSmptPwd.Name = "tbSmptPwd";
        // 
        // lSmtpEmail
        // 
        resources.ApplyResources(this.lSmtpEmail, "lSmtpEmail");
        this.lSmtpEmail.Name = "lSmtpEmail";
        // 
        // lsmtPwd
        // 
        resources.ApplyResources(this.lsmtPwd, "lsmtPwd");
        this.lsmtPwd.Name = "lsmtPwd";
        // 
        // tbSmptSmtpUser
        // 
        resources.ApplyResources(this.tbSmptSmtpUser, "tbSmptSmtpUser");
        this.tbSmptSmtpUser.Name = "tbSmptSmtpUser";
        // 
        // lSmptUser
        // 
        resources.ApplyResources(this.lSmptUser, "lSmptUser");
        this.lSmptUser.Name = "lSmptUser";
        // 
        // tbSmtpServer
        // 
        resources.ApplyResources(this.tbSmtpServer, "tbSmtpServer");
        this.tbSmtpServer.Name = "tbSmtpServer";
        // 
        // p_2
        // 
        this.p_2.Controls.Add(this.ckGrowlUse);
        this.p_2.Controls.Add(this.nudGrowlPort);
        this.p_2.Controls.Add(this.lGrowlPort);
        this.p_2.Controls.Add(this.tbGrowlServer);
        this.p_2.Controls.Add(this.lGrowlServer);
        this.p_2.Controls.Add(this.tbGrowlPassword);
        this.p_2.Controls.Add(this.lGrowlPassword);
        this.p_2.Controls.Add(this.lSMTP);
        resources.ApplyResources(this.p_2, "p_2");
        this.p_2.Name = "p_2";
        // 
        // ckGrowlUse
        // 
        resources.ApplyResources(this.ckGrowlUse, "ckGrowlUse");
        this.ckGrowlUse.Name = "ckGrowlUse";
        this.ckGrowlUse.UseVisualStyleBackColor = true;
        // 
        // nudGrowlPort
        // 
        resources.ApplyResources(this.nudGrowlPort, "nudGrowlPort");
        this.nudGrowlPort.Maximum = new decimal(new int[] {
        100000,
        0,
        0,
        0});
        this.nudGrowlPort.Minimum = new decimal(new int[] {
        1,
        0,
        0,
        0});
        this.nudGrowlPort.Name = "nudGrowlPort";
        this.nudGrowlPort.Value = new decimal(new int[] {
        23053,
        0,
        0,
        0});
        // 
        // lGrowlPort
        // 
        resources.ApplyResources(this.lGrowlPort, "lGrowlPort");
        this.lGrowlPort.Name = "lGrowlPort";
        // 
        // tbGrowlServer
        // 
        resources.ApplyResources(this.tbGrowlServer, "tbGrowlServer");
        this.tbGrowlServer.Name = "tbGrowlServer";
        // 
        // lGrowlServer
        // 
        resources.ApplyResources(this.lGrowlServer, "lGrowlServer");
        this.lGrowlServer.Name = "lGrowlServer";
        // 
        // tbGrowlPassword
        // 
        resources.ApplyResources(this.tbGrowlPassword, "tbGrowlPassword");
        this.tbGrowlPassword.Name = "tbGrowlPassword";
        // 
        // lGrowlPassword
        // 
        resources.ApplyResources(this.lGrowlPassword, "lGrowlPassword");
        this.lGrowlPassword.Name = "lGrowlPassword";
        // 
        // lSMTP
        // 
        this.lSMTP.BackColor = System.Drawing.Color.SteelBlue;
        this.lSMTP.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        resources.ApplyResources(this.lSMTP, "lSMTP");
        this.lSMTP.ForeColor = System.Drawing.Color.White;
        this.lSMTP.Name = "lSMTP";
        // 
        // btnCancel
        // 
        this.btnCancel.BackgroundImage = ImageResources.GetBitmap03();
        resources.ApplyResources(this.btnCancel, "btnCancel");
        this.btnCancel.Name = "btnCancel";
        this.btnCancel.UseVisualStyleBackColor = true;
        this.btnCancel.Click += new System.EventHandler(this.BtnCancelClick);
        // 
        // button1
        // 
        resources.ApplyResources(this.button1, "button1");
        this.button1.Name = "button1";
        this.button1.UseVisualStyleBackColor = true;
        this.button1.Click += new System.EventHandler(this.BtnTestSmtpClick);
        // 
        // GrowlSmtpSettingsForm
        // 
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
        resources.ApplyResources(this, "$this");
        this.Controls.Add(this.p_2);
        this.Controls.Add(this.pSmtp);
        this.Controls.Add(this.btnCancel);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "DialogProgram";
        this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.GrowlSmtpSettingsFormClosing);
        this.Load += new System.EventHandler(this.GrowlSmtpSettingsFormLoad);
        this.Shown += new System.EventHandler(this.GrowlSmtpSettingsFormShown);
        this.pSmtp.ResumeLayout(false);
        this.pSmtp.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.nudSmtpPort)).EndInit();
        this.p_2.ResumeLayout(false);
        this.p_2.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.nudGrowlPort)).EndInit();
        this.ResumeLayout(false);
    }

    #endregion Windows Form Designer generated code
}
