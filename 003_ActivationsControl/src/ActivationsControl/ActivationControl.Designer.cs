namespace ActivationsControl
{
    partial class ActivationControl
    {
        /// <summary> 
        /// Variabile di progettazione necessaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Liberare tutte le risorse in uso.
        /// </summary>
        /// <param name="disposing">ha valore true se le risorse gestite devono essere eliminate, false in caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Codice generato da Progettazione componenti

        /// <summary> 
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare 
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ActivationControl));
            this.checkedListActivationInQso = new System.Windows.Forms.CheckedListBox();
            this.cmbActivationProgram = new System.Windows.Forms.ComboBox();
            this.cmbActivation = new System.Windows.Forms.ComboBox();
            this.lblDescription = new System.Windows.Forms.Label();
            this.lblGroup = new System.Windows.Forms.Label();
            this.lblSubGroup = new System.Windows.Forms.Label();
            this.txtActivationCode = new System.Windows.Forms.TextBox();
            this.lblProgramCode = new System.Windows.Forms.Label();
            this.lblActivation = new System.Windows.Forms.Label();
            this.lblDb = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // checkedListActivationInQso
            // 
            resources.ApplyResources(this.checkedListActivationInQso, "checkedListActivationInQso");
            this.checkedListActivationInQso.FormattingEnabled = true;
            this.checkedListActivationInQso.Name = "checkedListActivationInQso";
            // 
            // cmbActivationProgram
            // 
            resources.ApplyResources(this.cmbActivationProgram, "cmbActivationProgram");
            this.cmbActivationProgram.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbActivationProgram.FormattingEnabled = true;
            this.cmbActivationProgram.Name = "cmbActivationProgram";
            this.cmbActivationProgram.SelectedIndexChanged += new System.EventHandler(this.CmbActivationProgram_SelectedIndexChanged);
            this.cmbActivationProgram.MouseDown += new System.Windows.Forms.MouseEventHandler(this.CmbActivationProgram_MouseDown);
            // 
            // cmbActivation
            // 
            resources.ApplyResources(this.cmbActivation, "cmbActivation");
            this.cmbActivation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbActivation.FormattingEnabled = true;
            this.cmbActivation.Name = "cmbActivation";
            this.cmbActivation.TextChanged += new System.EventHandler(this.CmbActivation_TextChanged);
            this.cmbActivation.MouseDown += new System.Windows.Forms.MouseEventHandler(this.CmbActivation_MouseDown);
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.BackColor = System.Drawing.Color.Beige;
            this.lblDescription.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Click += new System.EventHandler(this.LblDescription_Click);
            // 
            // lblGroup
            // 
            resources.ApplyResources(this.lblGroup, "lblGroup");
            this.lblGroup.BackColor = System.Drawing.Color.Beige;
            this.lblGroup.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblGroup.Name = "lblGroup";
            this.lblGroup.Click += new System.EventHandler(this.LblGroup_Click);
            // 
            // lblSubGroup
            // 
            resources.ApplyResources(this.lblSubGroup, "lblSubGroup");
            this.lblSubGroup.BackColor = System.Drawing.Color.Beige;
            this.lblSubGroup.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblSubGroup.Name = "lblSubGroup";
            this.lblSubGroup.Click += new System.EventHandler(this.LblSubGenere_Click);
            // 
            // txtActivationCode
            // 
            resources.ApplyResources(this.txtActivationCode, "txtActivationCode");
            this.txtActivationCode.BackColor = System.Drawing.Color.Gainsboro;
            this.txtActivationCode.ForeColor = System.Drawing.Color.Black;
            this.txtActivationCode.Name = "txtActivationCode";
            this.txtActivationCode.TextChanged += new System.EventHandler(this.TxtActivationCode_TextChanged);
            // 
            // lblProgramCode
            // 
            resources.ApplyResources(this.lblProgramCode, "lblProgramCode");
            this.lblProgramCode.Name = "lblProgramCode";
            // 
            // lblActivation
            // 
            resources.ApplyResources(this.lblActivation, "lblActivation");
            this.lblActivation.Name = "lblActivation";
            // 
            // lblDb
            // 
            resources.ApplyResources(this.lblDb, "lblDb");
            this.lblDb.BackColor = System.Drawing.Color.Red;
            this.lblDb.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblDb.ForeColor = System.Drawing.Color.Gold;
            this.lblDb.Name = "lblDb";
            this.lblDb.Click += new System.EventHandler(this.LblDb_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.BackgroundImage = global::ImageResources.Eraser;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.BtnCancel_Click);
            // 
            // btnAdd
            // 
            resources.ApplyResources(this.btnAdd, "btnAdd");
            this.btnAdd.BackgroundImage = global::ImageResources.PlusBar;
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.BtnAdd_Click);
            // 
            // ActivationControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.lblDb);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.lblProgramCode);
            this.Controls.Add(this.txtActivationCode);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.lblSubGroup);
            this.Controls.Add(this.lblGroup);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.cmbActivation);
            this.Controls.Add(this.cmbActivationProgram);
            this.Controls.Add(this.lblActivation);
            this.Controls.Add(this.checkedListActivationInQso);
            this.DoubleBuffered = true;
            this.MaximumSize = new System.Drawing.Size(346, 100);
            this.MinimumSize = new System.Drawing.Size(346, 100);
            this.Name = "ActivationControl";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckedListBox checkedListActivationInQso;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.ComboBox cmbActivationProgram;
        private System.Windows.Forms.ComboBox cmbActivation;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.Label lblGroup;
        private System.Windows.Forms.Label lblSubGroup;
        private System.Windows.Forms.Label lblProgramCode;
        private System.Windows.Forms.TextBox txtActivationCode;
        private System.Windows.Forms.Label lblActivation;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Label lblDb;
    }
}
