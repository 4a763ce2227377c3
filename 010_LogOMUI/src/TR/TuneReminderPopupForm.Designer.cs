namespace LogOMUI.TR
{
    partial class TuneReminderPopupForm
    {
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TuneReminderPopupForm));
            this.lblTune = new System.Windows.Forms.Label();
            this.cbAntennas = new System.Windows.Forms.ComboBox();
            this.cbTunes = new System.Windows.Forms.ComboBox();
            this.lblLoad = new System.Windows.Forms.Label();
            this.btnAction = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnRefresh = new System.Windows.Forms.Button();
            this.lblPlate = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblTune
            // 
            this.lblTune.BackColor = System.Drawing.Color.Gold;
            this.lblTune.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.lblTune, "lblTune");
            this.lblTune.Name = "lblTune";
            // 
            // cbAntennas
            // 
            this.cbAntennas.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbAntennas.FormattingEnabled = true;
            resources.ApplyResources(this.cbAntennas, "cbAntennas");
            this.cbAntennas.Name = "cbAntennas";
            // 
            // cbTunes
            // 
            this.cbTunes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTunes.FormattingEnabled = true;
            resources.ApplyResources(this.cbTunes, "cbTunes");
            this.cbTunes.Name = "cbTunes";
            // 
            // lblLoad
            // 
            this.lblLoad.BackColor = System.Drawing.Color.Gold;
            this.lblLoad.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.lblLoad, "lblLoad");
            this.lblLoad.Name = "lblLoad";
            // 
            // btnAction
            // 
            this.btnAction.BackgroundImage = ImageResources.GetImage039();
            resources.ApplyResources(this.btnAction, "btnAction");
            this.btnAction.Name = "btnAction";
            this.btnAction.UseVisualStyleBackColor = true;
            this.btnAction.Click += new System.EventHandler(this.btnAction_Click);
            // 
            // btnClose
            // 
            this.btnClose.BackgroundImage = ImageResources.GetImage038();
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnRefresh
            // 
            this.btnRefresh.BackgroundImage = ImageResources.GetImage073();
            resources.ApplyResources(this.btnRefresh, "btnRefresh");
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.UseVisualStyleBackColor = true;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // lblPlate
            // 
            this.lblPlate.BackColor = System.Drawing.Color.Gold;
            this.lblPlate.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.lblPlate, "lblPlate");
            this.lblPlate.Name = "lblPlate";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // TuneReminderPopupForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblPlate);
            this.Controls.Add(this.btnRefresh);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnAction);
            this.Controls.Add(this.lblLoad);
            this.Controls.Add(this.cbAntennas);
            this.Controls.Add(this.cbTunes);
            this.Controls.Add(this.lblTune);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "TuneReminderPopupForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_Closing);
            this.Load += new System.EventHandler(this.Form_Load);
            this.Shown += new System.EventHandler(this.TuneReminderPopupForm_Shown);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TuneReminderPopupForm_MouseDown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblTune;
        private System.Windows.Forms.ComboBox cbAntennas;
        private System.Windows.Forms.ComboBox cbTunes;
        private System.Windows.Forms.Label lblLoad;
        private System.Windows.Forms.Button btnAction;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnRefresh;
        private System.Windows.Forms.Label lblPlate;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
    }
}
