/*
 * Starts a download through LotwManagement. The user ID and password from the form, the download
 * setting as text and the own call from the user configuration are passed to ReceiveLog, with a
 * start date only when the since-last-download box is checked. Messages and completion come back
 * as events and are marshalled to the UI thread with Invoke. Each handler is wrapped in try/catch,
 * so a failing Invoke is logged. The download button is disabled once ReceiveLog returns and is
 * re-enabled on completion or on a start failure, and this form's completion handler writes
 * nothing back to the configuration.
 */
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using GalvoTra.Storage;
using LogOMUI;
using LogOMUI.Properties;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace LogOMUI.QSL
{
    public sealed class FormDownloadLOTW : FormBase
    {
        public FormDownloadLOTW()
        {
            InitializeComponent();
        }

        public FormDownloadLOTW(Log log)
        {
            InitializeComponent();
        }

        private void CmdDownload_Click(object sender, EventArgs e)
        {
            listQso.Items.Clear();
            try
            {
                // A new LotwManagement is built on each click, with handlers attached before
                // ReceiveLog so events raised during that call reach the form.
                LotwManagement lotwManagement = new LotwManagement();
                lotwManagement.QsoDownloadCompleteEvent += LotwManagement_QsoDownloadCompleteEvent;
                // The try/catch around Invoke means a message that cannot be marshalled, for
                // example once the window handle is gone, is logged and not thrown back into
                // LotwManagement.
                lotwManagement.SendMessageEvent += message =>
                {
                    try
                    {
                        Invoke(new Action(() => listQso.Items.Add(DateTime.UtcNow + @"  " + message)));
                    }
                    catch (Exception ex)
                    {
                        LogWriter.Write(ex);
                    }
                };

                // When checked, dateTimePickerFrom is passed as the start date; when unchecked,
                // the overload without a date is called.
                if (cbGetLotwSinceLastDownload.Checked)
                    lotwManagement.ReceiveLog(textBoxCall.Text, textPassword.Text,
                        Settings.Default.LOTWDownload.ToString(),
                        dateTimePickerFrom.Value, Storage.TheUserConfiguration.LotwOwnCall);
                else
                    lotwManagement.ReceiveLog(textBoxCall.Text, textPassword.Text,
                        Settings.Default.LOTWDownload.ToString(),
                        Storage.TheUserConfiguration.LotwOwnCall);
                // This line is reached only if ReceiveLog returned without throwing; the catch
                // re-enables the button after logging the error and listing it.
                cmdDownload.Enabled = false;
            }
            catch (Exception ex)
            {
                LogWriter.Write(@"Error starting QSL download", ex);
                listQso.Items.Add(DateTime.UtcNow + @"  " + ex.Message);
                cmdDownload.Enabled = true;
            }
        }

        private void LotwManagement_QsoDownloadCompleteEvent(bool allOk)
        {
            try
            {
                Invoke(new Action(() =>
                {
                    // allOk is not consulted, so partial and full success show the same message.
                    cmdDownload.Enabled = true;
                    MessageBox.Show(@"Download completed!", @"Result", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }));
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        private void CbGetLotwSinceLastDownload_CheckedChanged(object sender, EventArgs e)
        {
            // The From picker is editable only while its date is actually sent, that is, while the
            // box is checked.
            dateTimePickerFrom.Enabled = cbGetLotwSinceLastDownload.Checked;
        }

        /// <summary>
        /// Stores the window position in the user configuration when the form closes.
        /// </summary>
        private void FormDownloadLotw_FormClosing(object sender, FormClosingEventArgs e) => 
            Storage.TheUserConfiguration.FormPositions.AddLocation(this);

        private void BtnCopyToClipboard_Click(object sender, EventArgs e)
        {
            // This works the same as the eQSL export: an empty list returns at once, an existing
            // file is replaced, and errors are only logged.
            if (listQso.Items.Count == 0)
                return;

            try
            {
                var clip = new SaveFileDialog { Filter = Resources.FileFilterText_All_files + @" (*.*)|*.*" };
                if (clip.ShowDialog() == DialogResult.OK)
                {
                    if (listQso != null && listQso.Items != null && listQso.Items.Count > 0)
                    {
                        using (var textWriter = new StreamWriter(File.Create(clip.FileName)))
                        {
                            foreach (var item in listQso.Items)
                            {
                                textWriter.WriteLine(item);
                            }

                            textWriter.Flush();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(@"Error copy list to clipboard", ex);
            }
        }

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

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(FormDownloadLOTW));

            statusStrip1 = new StatusStrip();

            groupLotw = new GroupBox();
            cbGetLotwSinceLastDownload = new CheckBox();
            textBoxCall = new TextBox();
            labelCallsign = new Label();
            textPassword = new TextBox();
            labelPassword = new Label();
            pictureBoxLotw = new PictureBox();

            listQso = new ListBox();
            cmdDownload = new Button();
            labelLotw = new Label();
            dateTimePickerFrom = new DateTimePicker();
            cmdCopyListToClipboard = new Button();
            groupLotw.SuspendLayout();
            ((ISupportInitialize) pictureBoxLotw).BeginInit();
            SuspendLayout();

            // 
            // statusStrip1
            // 
            resources.ApplyResources(statusStrip1, "statusStrip1");
            statusStrip1.Name = "statusStrip1";

            // 
            // groupLotw
            // 
            resources.ApplyResources(groupLotw, "groupLotw");
            groupLotw.Controls.Add(cbGetLotwSinceLastDownload);
            groupLotw.Controls.Add(textPassword);
            groupLotw.Controls.Add(labelPassword);
            groupLotw.Controls.Add(textBoxCall);
            groupLotw.Controls.Add(labelCallsign);
            groupLotw.Controls.Add(pictureBoxLotw);

            groupLotw.Name = "groupLotw";
            groupLotw.TabStop = false;

            // 
            // cbGetLotwSinceLastDownload
            // 
            resources.ApplyResources(cbGetLotwSinceLastDownload, "cbGetLotwSinceLastDownload");
            cbGetLotwSinceLastDownload.Checked = true;
            cbGetLotwSinceLastDownload.CheckState = CheckState.Checked;
            cbGetLotwSinceLastDownload.Name = "cbGetLotwSinceLastDownload";
            cbGetLotwSinceLastDownload.UseVisualStyleBackColor = true;
            cbGetLotwSinceLastDownload.CheckedChanged += CbGetLotwSinceLastDownload_CheckedChanged;
            // 
            // textBoxCall
            // 
            resources.ApplyResources(textBoxCall, "textBoxCall");
            textBoxCall.Name = "textBoxCall";
            // 
            // labelCallsign
            // 
            resources.ApplyResources(labelCallsign, "labelCallsign");
            labelCallsign.Name = "labelCallsign";
            // 
            // textPassword
            // 
            resources.ApplyResources(textPassword, "textPassword");
            textPassword.Name = "textPassword";
            // 
            // labelPassword
            // 
            resources.ApplyResources(labelPassword, "labelPassword");
            labelPassword.Name = "labelPassword";

            // 
            // pictureBoxLotw
            // 
            resources.ApplyResources(pictureBoxLotw, "pictureBoxLotw");
            pictureBoxLotw.Image = ImageResources.GetImage037();
            pictureBoxLotw.Name = "pictureBoxLotw";
            pictureBoxLotw.TabStop = false;
            // 
            // listQso
            // 
            resources.ApplyResources(listQso, "listQso");
            listQso.FormattingEnabled = true;
            listQso.Name = "listQso";
            // 
            // cmdDownload
            // 
            resources.ApplyResources(cmdDownload, "cmdDownload");
            cmdDownload.Cursor = Cursors.Default;
            cmdDownload.Image = ImageResources.GetImage052();
            cmdDownload.Name = "cmdDownload";
            cmdDownload.UseVisualStyleBackColor = true;
            cmdDownload.Click += CmdDownload_Click;
            // 
            // labelLotw
            // 
            resources.ApplyResources(labelLotw, "labelLotw");
            labelLotw.Name = "labelLotw";
            // 
            // dateTimePickerFrom
            // 
            resources.ApplyResources(dateTimePickerFrom, "dateTimePickerFrom");
            dateTimePickerFrom.Format = DateTimePickerFormat.Short;
            dateTimePickerFrom.Name = "dateTimePickerFrom";
            // 
            // cmdCopyListToClipboard
            // 
            resources.ApplyResources(cmdCopyListToClipboard, "cmdCopyListToClipboard");
            cmdCopyListToClipboard.BackgroundImage = ImageResources.GetImage024();
            cmdCopyListToClipboard.Name = "cmdCopyListToClipboard";
            cmdCopyListToClipboard.UseVisualStyleBackColor = true;
            cmdCopyListToClipboard.Click += BtnCopyToClipboard_Click;
            // 
            // FormDownloadLOTW
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Inherit;
            BackColor = Color.LightSteelBlue;
            Controls.Add(cmdCopyListToClipboard);
            Controls.Add(dateTimePickerFrom);
            Controls.Add(labelLotw);
            Controls.Add(listQso);
            Controls.Add(groupLotw);
            Controls.Add(statusStrip1);
            Controls.Add(cmdDownload);
            DoubleBuffered = true;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Name = "FormDownloadLOTW";
            FormClosing += FormDownloadLotw_FormClosing;
            Load += (sender, e) =>
            {
                Storage.TheUserConfiguration.FormPositions.UpdateFormStatus(this);
                textBoxCall.Text = Storage.TheUserConfiguration.LotwUserId;
                textPassword.Text = Storage.TheUserConfiguration.LotwPassword;
                var date = Storage.TheUserConfiguration.LotwLastDownload;
                if (Storage.TheUserConfiguration.LotwLastDownload > DateTime.MinValue)
                    dateTimePickerFrom.Value = Storage.TheUserConfiguration.LotwLastDownload.AddDays(-1);
                else
                    dateTimePickerFrom.Value = DateTime.UtcNow.AddDays(-10);
            };
            Shown += (sender, e) => { Fix(this); };
            groupLotw.ResumeLayout(false);
            groupLotw.PerformLayout();
            ((ISupportInitialize)pictureBoxLotw).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }



        #endregion

        private IContainer components;
        private Button cmdCopyListToClipboard;
        private StatusStrip statusStrip1;
        private GroupBox groupLotw;
        private TextBox textBoxCall;
        private Label labelCallsign;
        private TextBox textPassword;
        private Label labelPassword;
        private PictureBox pictureBoxLotw;
        private ListBox listQso;
        private Label labelLotw;
        /// <summary>
        /// This start date goes with the since-last-download option. On load it is one day before
        /// the stored last download, or ten days before now when the stored value is
        /// DateTime.MinValue.
        /// </summary>
        private DateTimePicker dateTimePickerFrom;
        private Button cmdDownload;
        /// <summary>
        /// The designer checks this box by default, which matches the From picker's initial enabled
        /// state, because the CheckedChanged handler is attached after Checked is set.
        /// </summary>
        private CheckBox cbGetLotwSinceLastDownload;
    }
}
