/*
 * Uploads a log to LoTW and lists progress messages with timestamps. On Load, the LoTW credentials
 * and TQSL password come from the stored user configuration. The station-callsign combo is filled
 * from the TQSL data file named in settings, and the saved station id is selected or typed in. A
 * click on upload takes either the constructor's log or, with the parameterless constructor, the
 * current database's log, and passes it with the credentials and station callsign to
 * LotwManagement. That manager's events feed the message list and report success or failure, and
 * the message list can be saved to a text file.
 */
namespace LogOMUI.QSL
{
    using GalvoTra.BE;
    using GalvoTra.BL;
    using GalvoTra.Common;
    using GalvoTra.Storage;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Text;
    using System.IO;
    using System.Windows.Forms;

    public sealed class FormUploadLOTW : FormBase
    {
        /// <summary>
        /// True when the form is built without a log; each upload click then reloads the log from
        /// the current database.
        /// </summary>
        private bool _qsoOneDemand;
        private IContainer components;
        private GalvoTra.BE.Log currentLog = new GalvoTra.BE.Log();
        private Button _Lotw;
        private StatusStrip _masterStatusBar;
        private GroupBox _GBLotw;
        private TextBox _LotwPassword;
        private Label _lblLotwPassword;
        private TextBox _LotwUser;
        private Label _lblLotwUser;
        private PictureBox _LotwIcon;
        private ListBox lboxLotwResult;
        private Label _lblLotw;
        private GroupBox _GBTLOTW;
        private TextBox _TLOTWPassword;
        private Label label1;
        private Label label2;
        private CheckBox checkboxTqPasssword;
        private Button _savelotwlist;
        private ComboBox comboTqCallsign;
        private Label _lblStationCallsign;
        private TextBox _textboxQsos;
        
        public FormUploadLOTW()
        {
            this.InitializeComponent();
            this._qsoOneDemand = true;
        }

        public FormUploadLOTW(GalvoTra.BE.Log log)
        {
            this.InitializeComponent();
            // A failure while showing the QSO count is only logged, so the form still opens.
            try
            {
                this._qsoOneDemand = false;
                this.currentLog = log;
                this._textboxQsos.Text = this.currentLog.Count.ToString();
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        private void FormUploadLOTW_Load(object sender, EventArgs e)
        {
            Storage.TheUserConfiguration.FormPositions.UpdateFormStatus(this);
            this._LotwUser.Text = Storage.TheUserConfiguration.LotwUserId;
            this._LotwPassword.Text = Storage.TheUserConfiguration.LotwPassword;

            this.comboTqCallsign.Items.Clear();

            LotwManagement lm = new LotwManagement();
            this.comboTqCallsign.Items.AddRange(lm.ReadLOTWStationData(Properties.Settings.Default.TQSLDataFile).ToArray());
            
            try
            {
                // FindStringExact returns -1 when the saved station id is not in the list, and the
                // next line then writes the stored id as free text. For example, a saved "X"
                // missing from the list leaves the combo showing "X" with no item selected.
                this.comboTqCallsign.SelectedIndex = this.comboTqCallsign.FindStringExact(Storage.TheUserConfiguration.LotwStationId);
                if (this.comboTqCallsign.SelectedIndex == -1 || string.IsNullOrEmpty(this.comboTqCallsign.Text)) this.comboTqCallsign.Text = Storage.TheUserConfiguration.LotwStationId; 
            }
            catch(Exception ex)
            {
                // On any error while selecting, the saved id is still put into the combo text.
                LogWriter.Write(ex);
                this.comboTqCallsign.Text = Storage.TheUserConfiguration.LotwStationId;
            }

            // The TQSL password starts masked; checkboxTqPasssword_CheckedChanged unmasks it while
            // the box is checked.
            this._TLOTWPassword.UseSystemPasswordChar = true;
            this._TLOTWPassword.Text = Storage.TheUserConfiguration.LotwTQSLPassword;
        }

        /// <summary>
        /// Invoke runs the addition on the UI thread, and each message is prefixed with the current
        /// UTC time.
        /// </summary>
        void lm_SendMessageEvent(string message)
        {
            this.Invoke(new Action(() => 
            {
                this.lboxLotwResult.Items.Add(DateTime.UtcNow.ToString() + " " + message);
            }));
        }

        /// <summary>
        /// On failure, the upload button is enabled again so the user can retry. On success it
        /// stays disabled and only an information box is shown.
        /// </summary>
        void lm_QsoUploadedEvent(bool isSuccess)
        {
            this.Invoke(new Action(() =>
            {
                if (isSuccess == false)
                {
                    _Lotw.Enabled = true;
                    MessageBox.Show(Strings.UploadToLotWError, Strings.UploadedToLotW, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                    MessageBox.Show(Strings.UploadToLotWSuccess, Strings._RefreshQsoStatus, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }));            
        }

        private void FormUploadLOTW_FormClosing(object sender, FormClosingEventArgs e)
        {
            Storage.TheUserConfiguration.FormPositions.AddLocation(this);
        }

        private void checkboxTqPasssword_CheckedChanged(object sender, EventArgs e)
        {
            this._TLOTWPassword.UseSystemPasswordChar = !this.checkboxTqPasssword.Checked;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormUploadLOTW));
            this._masterStatusBar = new System.Windows.Forms.StatusStrip();
            this._GBLotw = new System.Windows.Forms.GroupBox();
            this._LotwPassword = new System.Windows.Forms.TextBox();
            this._lblLotwPassword = new System.Windows.Forms.Label();
            this._LotwUser = new System.Windows.Forms.TextBox();
            this._lblLotwUser = new System.Windows.Forms.Label();
            this._LotwIcon = new System.Windows.Forms.PictureBox();
            this.lboxLotwResult = new System.Windows.Forms.ListBox();
            this._lblLotw = new System.Windows.Forms.Label();
            this._Lotw = new System.Windows.Forms.Button();
            this._GBTLOTW = new System.Windows.Forms.GroupBox();
            this.comboTqCallsign = new System.Windows.Forms.ComboBox();
            this.checkboxTqPasssword = new System.Windows.Forms.CheckBox();
            this._lblStationCallsign = new System.Windows.Forms.Label();
            this._TLOTWPassword = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this._savelotwlist = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this._textboxQsos = new System.Windows.Forms.TextBox();
            this._GBLotw.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._LotwIcon)).BeginInit();
            this._GBTLOTW.SuspendLayout();
            this.SuspendLayout();
            // 
            // _masterStatusBar
            // 
            resources.ApplyResources(this._masterStatusBar, "_masterStatusBar");
            this._masterStatusBar.Name = "_masterStatusBar";
            // 
            // _GBLotw
            // 
            resources.ApplyResources(this._GBLotw, "_GBLotw");
            this._GBLotw.Controls.Add(this._LotwPassword);
            this._GBLotw.Controls.Add(this._lblLotwPassword);
            this._GBLotw.Controls.Add(this._LotwUser);
            this._GBLotw.Controls.Add(this._lblLotwUser);
            this._GBLotw.Controls.Add(this._LotwIcon);
            this._GBLotw.Name = "_GBLotw";
            this._GBLotw.TabStop = false;
            // 
            // _LotwPassword
            // 
            resources.ApplyResources(this._LotwPassword, "_LotwPassword");
            this._LotwPassword.Name = "_LotwPassword";
            // 
            // _lblLotwPassword
            // 
            resources.ApplyResources(this._lblLotwPassword, "_lblLotwPassword");
            this._lblLotwPassword.Name = "_lblLotwPassword";
            // 
            // _LotwUser
            // 
            resources.ApplyResources(this._LotwUser, "_LotwUser");
            this._LotwUser.Name = "_LotwUser";
            // 
            // _lblLotwUser
            // 
            resources.ApplyResources(this._lblLotwUser, "_lblLotwUser");
            this._lblLotwUser.Name = "_lblLotwUser";
            // 
            // _LotwIcon
            // 
            this._LotwIcon.Image = ImageResources.GetImage037();
            resources.ApplyResources(this._LotwIcon, "_LotwIcon");
            this._LotwIcon.Name = "_LotwIcon";
            this._LotwIcon.TabStop = false;
            // 
            // lboxLotwResult
            // 
            this.lboxLotwResult.FormattingEnabled = true;
            resources.ApplyResources(this.lboxLotwResult, "lboxLotwResult");
            this.lboxLotwResult.Name = "lboxLotwResult";
            // 
            // _lblLotw
            // 
            resources.ApplyResources(this._lblLotw, "_lblLotw");
            this._lblLotw.Name = "_lblLotw";
            // 
            // _Lotw
            // 
            resources.ApplyResources(this._Lotw, "_Lotw");
            this._Lotw.Cursor = System.Windows.Forms.Cursors.Default;
            this._Lotw.Image = ImageResources.GetImage052();
            this._Lotw.Name = "_Lotw";
            this._Lotw.UseVisualStyleBackColor = true;
            this._Lotw.Click += new System.EventHandler(this._Lotw_Click);
            // 
            // _GBTLOTW
            // 
            this._GBTLOTW.Controls.Add(this.comboTqCallsign);
            this._GBTLOTW.Controls.Add(this.checkboxTqPasssword);
            this._GBTLOTW.Controls.Add(this.label2);
            this._GBTLOTW.Controls.Add(this._TLOTWPassword);
            this._GBTLOTW.Controls.Add(this.label1);
            this._GBTLOTW.Controls.Add(this._lblLotw);
            resources.ApplyResources(this._GBTLOTW, "_GBTLOTW");
            this._GBTLOTW.Name = "_GBTLOTW";
            this._GBTLOTW.TabStop = false;
            // 
            // comboTqCallsign
            // 
            this.comboTqCallsign.FormattingEnabled = true;
            resources.ApplyResources(this.comboTqCallsign, "comboTqCallsign");
            this.comboTqCallsign.Name = "comboTqCallsign";
            // 
            // checkboxTqPasssword
            // 
            resources.ApplyResources(this.checkboxTqPasssword, "checkboxTqPasssword");
            this.checkboxTqPasssword.Name = "checkboxTqPasssword";
            this.checkboxTqPasssword.UseVisualStyleBackColor = true;
            this.checkboxTqPasssword.CheckedChanged += new System.EventHandler(this.checkboxTqPasssword_CheckedChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _TLOTWPassword
            // 
            resources.ApplyResources(this._TLOTWPassword, "_TLOTWPassword");
            this._TLOTWPassword.Name = "_TLOTWPassword";
            this._TLOTWPassword.ReadOnly = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _savelotwlist
            // 
            this._savelotwlist.BackgroundImage = ImageResources.GetImage024();
            resources.ApplyResources(this._savelotwlist, "_savelotwlist");
            this._savelotwlist.Name = "_savelotwlist";
            this._savelotwlist.UseVisualStyleBackColor = true;
            this._savelotwlist.Click += new System.EventHandler(this._savelotwlist_Click);
            // 
            // _lblStationCallsign
            // 
            resources.ApplyResources(this._lblStationCallsign, "_lblStationCallsign");
            this._lblStationCallsign.Name = "_lblStationCallsign";
            // 
            // _textboxQsos
            // 
            resources.ApplyResources(this._textboxQsos, "_textboxQsos");
            this._textboxQsos.Name = "_textboxQsos";
            this._textboxQsos.ReadOnly = true;
            // 
            // FormUploadLOTW
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.LightSteelBlue;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._textboxQsos);
            this.Controls.Add(this._lblStationCallsign);
            this.Controls.Add(this._savelotwlist);
            this.Controls.Add(this._GBTLOTW);
            this.Controls.Add(this.lboxLotwResult);
            this.Controls.Add(this._GBLotw);
            this.Controls.Add(this._masterStatusBar);
            this.Controls.Add(this._Lotw);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "FormUploadLOTW";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormUploadLOTW_FormClosing);
            this.Load += new System.EventHandler(this.FormUploadLOTW_Load);
            this.Shown += new System.EventHandler(this.FormUploadLOTW_Shown);
            this._GBLotw.ResumeLayout(false);
            this._GBLotw.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._LotwIcon)).EndInit();
            this._GBTLOTW.ResumeLayout(false);
            this._GBTLOTW.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void FormUploadLOTW_Shown(object sender, EventArgs e)
        {
            this.Fix(this);
        }

        private void _Lotw_Click(object sender, EventArgs e)
        {
            this.lboxLotwResult.Items.Clear();

            try
            {
                if (this._qsoOneDemand)
                {
                    this.currentLog = DatabaseManagement.CurrentDatabase.GetLog();
                }

                // Disabled before the upload so it cannot be started twice. It is re-enabled by
                // lm_QsoUploadedEvent on failure or by the catch below.
                this._Lotw.Enabled = false;
                // A new manager is created on each click, and the form's handlers are attached to
                // that instance before the upload starts.
                LotwManagement lm = new LotwManagement();
                lm.SendMessageEvent += new LotwManagement.SendMessageHandler(lm_SendMessageEvent);
                lm.QsoUploadedEvent += new LotwManagement.QsoUploadedHandler(lm_QsoUploadedEvent);
                // The station callsign is the combo's trimmed text, so a typed value that is not
                // in the list is passed as it is.
                lm.UploadLotw(this.currentLog, Properties.Settings.Default.LOTWUpload, this._LotwUser.Text.Trim(), this._LotwPassword.Text.Trim(), this.comboTqCallsign.Text.Trim());
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                this._Lotw.Enabled = true;
                MessageBox.Show(Strings.UploadToLotWError, Strings.UploadedToLotW, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void _savelotwlist_Click(object sender, EventArgs e)
        {
            // An empty list opens no save dialog.
            if (this.lboxLotwResult.Items.Count == 0) return;

            try
            {
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.Filter = "Text (*.txt)|*.txt";

                if ((sfd.ShowDialog() == DialogResult.OK) &&
                  (lboxLotwResult != null) &&
                  (lboxLotwResult.Items != null) &&
                  (lboxLotwResult.Items.Count > 0))
                {
                    // File.Create overwrites an existing file, and each message is written on its
                    // own line.
                    using (StreamWriter sw = new StreamWriter(File.Create(sfd.FileName)))
                    {
                        foreach (object i in lboxLotwResult.Items)
                        {
                            sw.WriteLine(i.ToString());
                        }
                        sw.Flush();
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write("Saving Lotw upload list", ex);
            }
        }
    }
}
