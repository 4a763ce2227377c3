/*
 * Runs an eQSL download from a small window. The callsign, password and current callsign, with
 * either a single since date or a From/To range, are passed to EqslManagement.ReceiveLog, and
 * after that the form only reacts to its events. The message, progress and completion handlers
 * each go through Invoke, so control updates run on the UI thread. The download button is disabled
 * once ReceiveLog returns and is re-enabled by the completion event or by a start failure. The
 * Load handler fills the fields from Storage.TheUserConfiguration, and a fully successful run
 * writes the new last-download time back there.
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
    public sealed class FormDownloadEQSL : FormBase
    {
        public FormDownloadEQSL()
        {
            InitializeComponent();
        }

        public FormDownloadEQSL(Log log)
        {
            InitializeComponent();
        }

        private void CmdDownload_Click(object sender, EventArgs e)
        {
            // Clears the previous run's messages so the list, and any file saved from it, holds
            // only this download's output.
            listQso.Items.Clear();

            try
            {
                var eqslManagement = new EqslManagement();
                // A new EqslManagement is built on each click, and its handlers are attached
                // before ReceiveLog so events raised during that call reach the form.
                eqslManagement.QsoDownloadCompleteEvent += EqslManagement_QsoDownloadCompleteEvent;
                eqslManagement.SendMessageEvent += EqslManagement_SendMessageEvent;
                // Progress arrives as (current, max). Maximum is set only when max is positive,
                // and Value only when current does not exceed max: (5, 20) sets Maximum 20 and
                // Value 5, while (25, 20) leaves Value unchanged. Any exception from the progress
                // bar, such as a value outside its range when max is 0, is swallowed inside the
                // invoked action.
                eqslManagement.SendScrollbarInfo += (current, max) =>
                {
                    var maximum = max;
                    var cur = current;
                    Invoke(new Action(() =>
                    {
                        try
                        {
                            if (maximum > 0) 
                                progFileDownload.Maximum = maximum;
                            if (maximum >= cur) 
                                progFileDownload.Value = cur;
                        }
                        catch
                        {
                            // ignored
                        }
                    }));
                };

                // When checked, one since date comes from dateTimePickerEqsl; when unchecked, the
                // From/To range is used. Both calls pass the same settings URLs, delay, base URL
                // and cbDownloadNormal flag.
                if (cbAllFromEqsl.Checked)
                {
                    eqslManagement.ReceiveLog(textBoxCall.Text, textPassword.Text, textCurrentCallsing.Text,
                        Settings.Default.EqslURLDownload, Settings.Default.EqslImageURL, Settings.Default.EqslURLDownloadAdif, Settings.Default.EqslURLInternalDownload, dateTimePickerEqsl.Value, cbDownloadNormal.Checked, Settings.Default.EqslDelay, Settings.Default.EqslBaseUrl);
                }
                else
                {
                    eqslManagement.ReceiveLog(textBoxCall.Text, textPassword.Text, textCurrentCallsing.Text,
                        Settings.Default.EqslURLDownload, Settings.Default.EqslImageURL, Settings.Default.EqslURLDownloadAdif, Settings.Default.EqslURLInternalDownload, dateTimePickerFrom.Value, dateTimePickerTo.Value, cbDownloadNormal.Checked, Settings.Default.EqslDelay, Settings.Default.EqslBaseUrl);
                }

                // This line is reached only if ReceiveLog returned without throwing; the catch
                // below re-enables the button so the user can try again.
                cmdDownload.Enabled = false;
            }
            catch (Exception ex)
            {
                LogWriter.Write(@"Error starting QSL download", ex);
                // The start error is logged and also shown in the list with the same UTC prefix as
                // progress messages.
                listQso.Items.Add(DateTime.UtcNow + @"  " + ex.Message);
                cmdDownload.Enabled = true;
            }
        }

        private void EqslManagement_SendMessageEvent(string message)
        {
            // Each message is prefixed with the current UTC time and two spaces.
            Invoke(new Action(() => listQso.Items.Add(DateTime.UtcNow + @"  " + message)));
        }

        /// <summary>
        /// Only a completed download makes the To date the next "since" date and records the
        /// last-download time; the same message is shown whether or not every item succeeded.
        /// </summary>
        private void EqslManagement_QsoDownloadCompleteEvent(bool allOk)
        {
            Invoke(new Action(() =>
            {
                cmdDownload.Enabled = true;
                if (allOk)
                {
                    // The since picker takes the To picker's value, whichever mode was used for
                    // this run.
                    dateTimePickerEqsl.Value = dateTimePickerTo.Value;
                    Storage.TheUserConfiguration.EqslLastDownload = DateTime.UtcNow;
                }
                MessageBox.Show(@"Download completed!", @"Result", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }));
        }

        /// <summary>
        /// Saves the content of the list to a file
        /// </summary>
        private void CmdCopyListToClipboard_Click(object sender, EventArgs e)
        {
            // An empty list returns before any dialog is shown.
            if (listQso.Items.Count == 0)
                return;

            try
            {
                var clip = new SaveFileDialog {Filter = Resources.FileFilterText_All_files + @" (*.*)|*.*"};
                if (clip.ShowDialog() == DialogResult.OK)
                    if (listQso != null && listQso.Items != null && listQso.Items.Count > 0)
                    {
                        // File.Create replaces an existing file of that name, and each list item
                        // is written on its own line as its ToString text.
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
            catch (Exception ex)
            {
                // Failures such as an unwritable path are only logged, and the user sees no
                // message.
                LogWriter.Write(@"Error copy list to clipboard", ex);
            }
        }

        private void FormBase_Shown(object sender, EventArgs e)
        {
            Fix(this);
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
            var resources = new ComponentResourceManager(typeof(FormDownloadEQSL));
            statusStrip1 = new StatusStrip();
            groupEQSL = new GroupBox();
            textBoxCall = new TextBox();
            labelCallsign = new Label();
            textPassword = new TextBox();
            labelPassword = new Label();
            textCurrentCallsing = new TextBox();
            labelCurrentCallsing = new Label();
            pictureBoxEqsl = new PictureBox();
            listQso = new ListBox();
            cmdDownload = new Button();
            label1 = new Label();
            label2 = new Label();
            dateTimePickerTo = new DateTimePicker();
            dateTimePickerFrom = new DateTimePicker();
            cmdCopyListToClipboard = new Button();
            cbAllFromEqsl = new CheckBox();
            dateTimePickerEqsl = new DateTimePicker();
            labelFromEQSL = new Label();
            cbDownloadNormal = new CheckBox();
            progFileDownload = new ProgressBar();
            groupEQSL.SuspendLayout();
            ((ISupportInitialize) pictureBoxEqsl).BeginInit();
            SuspendLayout();
            // 
            // statusStrip1
            // 
            resources.ApplyResources(statusStrip1, "statusStrip1");
            statusStrip1.Name = "statusStrip1";
            // 
            // groupEQSL
            // 
            resources.ApplyResources(groupEQSL, "groupEQSL");
            groupEQSL.Controls.Add(textCurrentCallsing);
            groupEQSL.Controls.Add(labelCurrentCallsing);
            groupEQSL.Controls.Add(textPassword);
            groupEQSL.Controls.Add(labelPassword);
            groupEQSL.Controls.Add(textBoxCall);
            groupEQSL.Controls.Add(labelCallsign);
            groupEQSL.Controls.Add(pictureBoxEqsl);
            groupEQSL.Name = "groupEQSL";
            groupEQSL.TabStop = false;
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
            // textCurrentCallsing
            // 
            resources.ApplyResources(textCurrentCallsing, "textCurrentCallsing");
            textCurrentCallsing.Name = "textCurrentCallsing";
            // 
            // labelCurrentCallsing
            // 
            resources.ApplyResources(labelCurrentCallsing, "labelCurrentCallsing");
            labelCurrentCallsing.Name = "labelCurrentCallsing";
            // 
            // pictureBoxEqsl
            // 
            resources.ApplyResources(pictureBoxEqsl, "pictureBoxEqsl");
            pictureBoxEqsl.Image = ImageResources.GetImage037();
            pictureBoxEqsl.Name = "pictureBoxEqsl";
            pictureBoxEqsl.TabStop = false;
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
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // dateTimePickerTo
            // 
            resources.ApplyResources(dateTimePickerTo, "dateTimePickerTo");
            dateTimePickerTo.Format = DateTimePickerFormat.Short;
            dateTimePickerTo.Name = "dateTimePickerTo";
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
            cmdCopyListToClipboard.Click += CmdCopyListToClipboard_Click;
            // 
            // cbAllFromEqsl
            // 
            resources.ApplyResources(cbAllFromEqsl, "cbAllFromEqsl");
            cbAllFromEqsl.Name = "cbAllFromEqsl";
            cbAllFromEqsl.UseVisualStyleBackColor = true;
            cbAllFromEqsl.CheckedChanged += (s, e) =>
            {
                dateTimePickerEqsl.Enabled = cbAllFromEqsl.Checked;
                dateTimePickerFrom.Enabled = !cbAllFromEqsl.Checked;
                dateTimePickerTo.Enabled = !cbAllFromEqsl.Checked;
            };
            // 
            // dateTimePickerEqsl
            // 
            resources.ApplyResources(dateTimePickerEqsl, "dateTimePickerEqsl");
            dateTimePickerEqsl.Format = DateTimePickerFormat.Short;
            dateTimePickerEqsl.Name = "dateTimePickerEqsl";
            // 
            // labelFromEQSL
            // 
            resources.ApplyResources(labelFromEQSL, "labelFromEQSL");
            labelFromEQSL.Name = "labelFromEQSL";
            // 
            // cbDownloadNormal
            // 
            resources.ApplyResources(cbDownloadNormal, "cbDownloadNormal");
            cbDownloadNormal.Name = "cbDownloadNormal";
            cbDownloadNormal.UseVisualStyleBackColor = true;
            // 
            // progFileDownload
            // 
            resources.ApplyResources(progFileDownload, "progFileDownload");
            progFileDownload.Name = "progFileDownload";
            // 
            // FormDownloadEQSL
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Inherit;
            BackColor = Color.LightSteelBlue;
            Controls.Add(progFileDownload);
            Controls.Add(cbDownloadNormal);
            Controls.Add(labelFromEQSL);
            Controls.Add(dateTimePickerEqsl);
            Controls.Add(cbAllFromEqsl);
            Controls.Add(cmdCopyListToClipboard);
            Controls.Add(dateTimePickerTo);
            Controls.Add(dateTimePickerFrom);
            Controls.Add(label2);
            Controls.Add(label1);
            Controls.Add(listQso);
            Controls.Add(groupEQSL);
            Controls.Add(statusStrip1);
            Controls.Add(cmdDownload);
            DoubleBuffered = true;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Name = "FormDownloadEQSL";
            FormClosing += (s, e) => { Storage.TheUserConfiguration.FormPositions.AddLocation(this); };
            Load += (s, e) =>
            {
                Storage.TheUserConfiguration.FormPositions.UpdateFormStatus(this);

                textBoxCall.Text = Storage.TheUserConfiguration.EqslUserId;
                textPassword.Text = Storage.TheUserConfiguration.EqslPassword;
                textCurrentCallsing.Text = Storage.TheUserConfiguration.EqslHome;

                dateTimePickerTo.Value = DateTime.UtcNow;
                dateTimePickerFrom.Value = DateTime.UtcNow.AddMonths(-6);
                if (Storage.TheUserConfiguration.EqslLastDownload == DateTime.MinValue)
                    dateTimePickerEqsl.Value = DateTime.ParseExact(@"01.01.1980", @"dd.MM.yyyy", System.Globalization.CultureInfo.InvariantCulture);
                else
                    dateTimePickerEqsl.Value = Storage.TheUserConfiguration.EqslLastDownload;

                cbAllFromEqsl.Checked = Storage.TheUserConfiguration.EqslGetFromLastDownload;
            };
            Shown += FormBase_Shown;
            groupEQSL.ResumeLayout(false);
            groupEQSL.PerformLayout();
            ((ISupportInitialize) pictureBoxEqsl).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private IContainer components;
        private Button cmdCopyListToClipboard;
        private StatusStrip statusStrip1;
        private GroupBox groupEQSL;
        private TextBox textBoxCall;
        private Label labelCallsign;
        private TextBox textPassword;
        private Label labelPassword;
        private TextBox textCurrentCallsing;
        private Label labelCurrentCallsing;
        private PictureBox pictureBoxEqsl;
        private ListBox listQso;
        private Label label1;
        private Label label2;
        private DateTimePicker dateTimePickerTo;
        private DateTimePicker dateTimePickerFrom;
        private Button cmdDownload;
        private CheckBox cbAllFromEqsl;
        /// <summary>
        /// This is the since date used when cbAllFromEqsl is checked. On load it is set from the
        /// stored last download, or to 01.01.1980 when none is stored.
        /// </summary>
        private DateTimePicker dateTimePickerEqsl;
        private Label labelFromEQSL;
        private CheckBox cbDownloadNormal;
        private ProgressBar progFileDownload;
    }
}
