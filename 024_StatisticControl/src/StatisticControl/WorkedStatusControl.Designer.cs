namespace StatisticControl
{
    partial class WorkedStatusControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label PhoneF;
        private System.Windows.Forms.Label CWF;
        private System.Windows.Forms.Label DigitalF;
        private System.Windows.Forms.Label DigitalM;
        private System.Windows.Forms.Label CWM;
        private System.Windows.Forms.Label PhoneM;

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

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.PhoneF = new System.Windows.Forms.Label();
            this.CWF = new System.Windows.Forms.Label();
            this.DigitalF = new System.Windows.Forms.Label();
            this.DigitalM = new System.Windows.Forms.Label();
            this.CWM = new System.Windows.Forms.Label();
            this.PhoneM = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // PhoneF
            // 
            this.PhoneF.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.PhoneF.Location = new System.Drawing.Point(0, 0);
            this.PhoneF.Name = "PhoneF";
            this.PhoneF.Size = new System.Drawing.Size(16, 16);
            this.PhoneF.TabIndex = 0;
            this.PhoneF.Text = "-";
            this.PhoneF.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // CWF
            // 
            this.CWF.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.CWF.Location = new System.Drawing.Point(16, 0);
            this.CWF.Name = "CWF";
            this.CWF.Size = new System.Drawing.Size(16, 16);
            this.CWF.TabIndex = 1;
            this.CWF.Text = "-";
            this.CWF.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // DigitalF
            // 
            this.DigitalF.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.DigitalF.Location = new System.Drawing.Point(32, 0);
            this.DigitalF.Name = "DigitalF";
            this.DigitalF.Size = new System.Drawing.Size(16, 16);
            this.DigitalF.TabIndex = 2;
            this.DigitalF.Text = "-";
            this.DigitalF.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // DigitalM
            // 
            this.DigitalM.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.DigitalM.Location = new System.Drawing.Point(32, 16);
            this.DigitalM.Name = "DigitalM";
            this.DigitalM.Size = new System.Drawing.Size(16, 16);
            this.DigitalM.TabIndex = 5;
            this.DigitalM.Text = "-";
            this.DigitalM.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // CWM
            // 
            this.CWM.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.CWM.Location = new System.Drawing.Point(16, 16);
            this.CWM.Name = "CWM";
            this.CWM.Size = new System.Drawing.Size(16, 16);
            this.CWM.TabIndex = 4;
            this.CWM.Text = "-";
            this.CWM.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // PhoneM
            // 
            this.PhoneM.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.PhoneM.Location = new System.Drawing.Point(0, 16);
            this.PhoneM.Name = "PhoneM";
            this.PhoneM.Size = new System.Drawing.Size(16, 16);
            this.PhoneM.TabIndex = 3;
            this.PhoneM.Text = "-";
            this.PhoneM.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // StatisticsControl
            // 
            this.Controls.Add(this.DigitalM);
            this.Controls.Add(this.CWM);
            this.Controls.Add(this.PhoneM);
            this.Controls.Add(this.DigitalF);
            this.Controls.Add(this.CWF);
            this.Controls.Add(this.PhoneF);
            this.Name = "StatisticsControl";
            this.Size = new System.Drawing.Size(48, 32);
            this.ResumeLayout(false);

        }
        #endregion

    }
}
