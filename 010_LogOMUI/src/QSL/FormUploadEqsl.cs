/*
 * Uploads a log to eQSL and shows a result list with one line per QSO. On Load, the credentials
 * are filled in from the stored user configuration. A click on the upload button takes either the
 * log passed to the constructor or, with the parameterless constructor, the current database's log
 * at click time, and hands it to EqslManagement. Result lines arrive through QsoUploadedEvent and
 * are added on the UI thread, and the owner-drawn list box colours each line by its leading status
 * token. The list can be saved to a text file, and the form position is restored on Load and
 * stored on closing.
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

    public sealed class FormUploadEQSL : FormBase
    {
        /// <summary>
        /// True when the form is built without a log; each upload click then loads the log from the
        /// current database instead of using currentLog as given.
        /// </summary>
        private bool _qsoOneDemand;
        private IContainer components;
        private GalvoTra.BE.Log currentLog = new GalvoTra.BE.Log();
        private Button _Eqsl;
        private StatusStrip _masterStatusBar;
        private GroupBox _GBEqsl;
        private TextBox _EqslPassword;
        private Label _lblEqslPassword;
        private TextBox _EqslUser;
        private Label _lblEqslUser;
        private TextBox _EqslNickname;
        private Label _lblEqslNickname;
        private PictureBox _EqslIcon;
        private ListBox listboxEqslResult;
        private Button _saveuploaded;

        public FormUploadEQSL()
        {
            this.InitializeComponent();
            this._qsoOneDemand = true;
        }

        public FormUploadEQSL(GalvoTra.BE.Log log)
        {
            this.InitializeComponent();
            this._qsoOneDemand = false;
            this.currentLog = log;
        }

        private void FormUploadEQSL_Load(object sender, EventArgs e)
        {
            // Restores the position that FormUploadEQSL_FormClosing saved.
            Storage.TheUserConfiguration.FormPositions.UpdateFormStatus(this);
            this._EqslUser.Text = Storage.TheUserConfiguration.EqslUserId;
            this._EqslPassword.Text = Storage.TheUserConfiguration.EqslPassword;
            this._EqslNickname.Text = Storage.TheUserConfiguration.EqslHome;
        }

        private void _saveuploaded_Click(object sender, EventArgs e)
        {
            // An empty list opens no save dialog.
            if (this.listboxEqslResult.Items.Count == 0) return;

            try
            {
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.Filter = "Text (*.txt)|*.txt";

                if ((sfd.ShowDialog() == DialogResult.OK) && 
                  (listboxEqslResult != null) &&
                  (listboxEqslResult.Items != null) &&
                  (listboxEqslResult.Items.Count > 0))
                {
                    // File.Create overwrites an existing file of the same name. Each item is
                    // written with ToString, so the file holds the raw pipe-separated lines, not
                    // the padded text drawn on screen.
                    using (StreamWriter sw = new StreamWriter(File.Create(sfd.FileName)))
                    {
                        foreach (object i in listboxEqslResult.Items)
                        {
                            sw.WriteLine(i.ToString());
                        }
                        sw.Flush();
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write("Saving Eqsl upload list", ex);
            }
        }

        private void Eqsl_Click(object sender, EventArgs e)
        {
            // Results from the previous upload are cleared before a new one starts.
            this.listboxEqslResult.Items.Clear();
            try
            {
                if (this._qsoOneDemand)
                {
                    this.currentLog = DatabaseManagement.CurrentDatabase.GetLog();
                }

                EqslManagement em = new EqslManagement();
                // Invoke runs the additions on the UI thread whichever thread raises the event.
                // Only lines whose first '|' token is Success, Duplicate, Queued or Fail are
                // added: "Fail|x" is listed, while a line starting with any other token is
                // dropped.
                em.QsoUploadedEvent += delegate (List<string> outputLine)
                {
                    this.Invoke(new Action(() =>
                    {
                        foreach (string line in outputLine)
                        {
                            string[] split = line.Split('|');

                            switch (split[0])
                            {
                                case "Success":
                                    this.listboxEqslResult.Items.Add(line);
                                    break;
                                case "Duplicate":
                                    this.listboxEqslResult.Items.Add(line);
                                    break;
                                case "Queued":
                                    this.listboxEqslResult.Items.Add(line);
                                    break;
                                case "Fail":
                                    this.listboxEqslResult.Items.Add(line);
                                    break;
                            }
                        }

                    }));
                };

                // The upload button disabled below is enabled again only here.
                em.QsoUploadCompletedEvent += delegate ()
                 {
                     this.Invoke(new Action(() => { this._Eqsl.Enabled = true; }));
                 };

                // User, password and nickname are trimmed, and the service address comes from the
                // application settings.
                em.SendLog(this.currentLog, this._EqslUser.Text.Trim(), this._EqslPassword.Text.Trim(), this._EqslNickname.Text.Trim(), Properties.Settings.Default.EqslURL.ToString());
                this._Eqsl.Enabled = false;
            }
            catch (Exception ex)
            {
                // If SendLog throws, the button is never disabled, so the user can retry at once.
                LogWriter.Write(ex);
                MessageBox.Show(ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void FormUploadEQSL_FormClosing(object sender, FormClosingEventArgs e)
        {
            Storage.TheUserConfiguration.FormPositions.AddLocation(this);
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormUploadEQSL));
            this._masterStatusBar = new System.Windows.Forms.StatusStrip();
            this._GBEqsl = new System.Windows.Forms.GroupBox();
            this._EqslNickname = new System.Windows.Forms.TextBox();
            this._lblEqslNickname = new System.Windows.Forms.Label();
            this._EqslPassword = new System.Windows.Forms.TextBox();
            this._lblEqslPassword = new System.Windows.Forms.Label();
            this._EqslUser = new System.Windows.Forms.TextBox();
            this._lblEqslUser = new System.Windows.Forms.Label();
            this._EqslIcon = new System.Windows.Forms.PictureBox();
            this.listboxEqslResult = new System.Windows.Forms.ListBox();
            this._Eqsl = new System.Windows.Forms.Button();
            this._saveuploaded = new System.Windows.Forms.Button();
            this._GBEqsl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._EqslIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // _masterStatusBar
            // 
            resources.ApplyResources(this._masterStatusBar, "_masterStatusBar");
            this._masterStatusBar.Name = "_masterStatusBar";
            // 
            // _GBEqsl
            // 
            resources.ApplyResources(this._GBEqsl, "_GBEqsl");
            this._GBEqsl.Controls.Add(this._EqslNickname);
            this._GBEqsl.Controls.Add(this._lblEqslNickname);
            this._GBEqsl.Controls.Add(this._EqslPassword);
            this._GBEqsl.Controls.Add(this._lblEqslPassword);
            this._GBEqsl.Controls.Add(this._EqslUser);
            this._GBEqsl.Controls.Add(this._lblEqslUser);
            this._GBEqsl.Controls.Add(this._EqslIcon);
            this._GBEqsl.Name = "_GBEqsl";
            this._GBEqsl.TabStop = false;
            // 
            // _EqslNickname
            // 
            resources.ApplyResources(this._EqslNickname, "_EqslNickname");
            this._EqslNickname.Name = "_EqslNickname";
            // 
            // _lblEqslNickname
            // 
            resources.ApplyResources(this._lblEqslNickname, "_lblEqslNickname");
            this._lblEqslNickname.Name = "_lblEqslNickname";
            // 
            // _EqslPassword
            // 
            resources.ApplyResources(this._EqslPassword, "_EqslPassword");
            this._EqslPassword.Name = "_EqslPassword";
            // 
            // _lblEqslPassword
            // 
            resources.ApplyResources(this._lblEqslPassword, "_lblEqslPassword");
            this._lblEqslPassword.Name = "_lblEqslPassword";
            // 
            // _EqslUser
            // 
            resources.ApplyResources(this._EqslUser, "_EqslUser");
            this._EqslUser.Name = "_EqslUser";
            // 
            // _lblEqslUser
            // 
            resources.ApplyResources(this._lblEqslUser, "_lblEqslUser");
            this._lblEqslUser.Name = "_lblEqslUser";
            // 
            // _EqslIcon
            // 
            this._EqslIcon.Image = ImageResources.GetImage037();
            resources.ApplyResources(this._EqslIcon, "_EqslIcon");
            this._EqslIcon.Name = "_EqslIcon";
            this._EqslIcon.TabStop = false;
            // 
            // listboxEqslResult
            // 
            this.listboxEqslResult.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.listboxEqslResult.FormattingEnabled = true;
            resources.ApplyResources(this.listboxEqslResult, "listboxEqslResult");
            this.listboxEqslResult.Name = "listboxEqslResult";
            this.listboxEqslResult.DrawItem += new System.Windows.Forms.DrawItemEventHandler(delegate (Object sender, System.Windows.Forms.DrawItemEventArgs e)
            {
                // Draw the background of the ListBox control for each item.
                e.DrawBackground();
                if (e.Index < 0) return;

                string[] tok = ((ListBox)sender).Items[e.Index].ToString().Split('|');

                try
                {
                    Graphics g = e.Graphics;
                    Rectangle r1 = e.Bounds;
                    r1.Width = 16;

                    switch (tok[0])
                    {
                        case "Success":
                            g.FillRectangle(new SolidBrush(Color.Green), r1);
                            break;
                        case "Duplicate":
                            g.FillRectangle(new SolidBrush(Color.Green), r1);
                            break;
                        case "Queued":
                            g.FillRectangle(new SolidBrush(Color.Yellow), r1);
                            break;
                        case "Fail":
                            g.FillRectangle(new SolidBrush(Color.Red), r1);
                            break;
                    }
                }
                catch { }
                // Draw the text of the ListBox control for each item.
                try
                {
                    e.Graphics.DrawString("  " + tok[0].PadRight(12, ' ') + tok[1], e.Font, new SolidBrush(Color.Black), e.Bounds, StringFormat.GenericDefault);
                }
                catch
                {
                    e.Graphics.DrawString("  " + string.Empty.PadRight(12, ' ') + ((ListBox)sender).Items[e.Index].ToString(), e.Font, new SolidBrush(Color.Black), e.Bounds, StringFormat.GenericDefault);
                }                            
                // If the ListBox has focus, draw a focus rectangle around the selected item.
                e.DrawFocusRectangle();
            });                        
            // 
            // _Eqsl
            // 
            resources.ApplyResources(this._Eqsl, "_Eqsl");
            this._Eqsl.Cursor = System.Windows.Forms.Cursors.Default;
            this._Eqsl.Image = ImageResources.GetImage052();
            this._Eqsl.Name = "_Eqsl";
            this._Eqsl.UseVisualStyleBackColor = true;
            this._Eqsl.Click += new System.EventHandler(this.Eqsl_Click);
            // 
            // _saveuploaded
            // 
            this._saveuploaded.BackgroundImage = ImageResources.GetImage024();
            resources.ApplyResources(this._saveuploaded, "_saveuploaded");
            this._saveuploaded.Name = "_saveuploaded";
            this._saveuploaded.UseVisualStyleBackColor = true;
            this._saveuploaded.Click += new System.EventHandler(this._saveuploaded_Click);
            // 
            // FormUploadEQSL
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.LightSteelBlue;
            this.Controls.Add(this._saveuploaded);
            this.Controls.Add(this.listboxEqslResult);
            this.Controls.Add(this._GBEqsl);
            this.Controls.Add(this._masterStatusBar);
            this.Controls.Add(this._Eqsl);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "FormUploadEQSL";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormUploadEQSL_FormClosing);
            this.Load += new System.EventHandler(this.FormUploadEQSL_Load);
            this.Shown += new System.EventHandler(this.FormUploadEQSL_Shown);
            this._GBEqsl.ResumeLayout(false);
            this._GBEqsl.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._EqslIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void FormUploadEQSL_Shown(object sender, EventArgs e)
        {
            this.Fix(this);
        }
    }
}
