/*
 * Exports a log of QSOs to a CSV file on a background thread, with a progress bar that advances
 * once per record. Two buttons start the export: one uses the layout stored for ExportCSV and the
 * other the layout stored for ContactedStationQSO. Each reloads its layout, and with the
 * parameterless constructor also the log from the current database, then passes the trimmed combo
 * box text to a BackgroundWorker. Worker_DoWork calls CsvManagement.ExportCsv and rethrows any
 * reported failure, and the completed handler re-enables both buttons and shows the error. The
 * edit-view button lets the user change the current layout in a dialog.
 */
using GalvoTra.BE;
using GalvoTra.Storage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;
using GalvoTra.BL;
using GalvoTra.Common;

namespace LogOMUI
{
    public sealed class FormExportCSV : FormBase
    {
        private BackgroundWorker worker;
        /// <summary>
        /// True when each export fetches the log from DatabaseManagement.CurrentDatabase rather
        /// than using the log given to the constructor.
        /// </summary>
        private bool loadFromDatabase;

        public FormExportCSV()
        {
            this.InitializeComponent();
            this.loadFromDatabase = true;
        }
        public FormExportCSV(Log log)
        {
            this.InitializeComponent();
            this.loadFromDatabase = false;
            this.qsoLog = log;
        }
        /// <summary>
        /// Cancelling the dialog clears the file name and disables both export buttons, so an
        /// export can only start after a file has been chosen again. The progress bar is reset
        /// either way.
        /// </summary>
        private void btnBrowse_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            try
            {
                saveFileDialog1.Filter = "(*.csv)|*.csv|(*.*)|*.*";
                saveFileDialog1.DefaultExt = "csv";
                this.progressBar1.Value = 0;
                if (saveFileDialog1.ShowDialog() != DialogResult.OK)
                {
                    this.txtFileName.Text = string.Empty;
                    this.btnExport.Enabled = false;
                    this.btnExportStandard.Enabled = false;
                    return;
                }
                this.txtFileName.Text = saveFileDialog1.FileName;
                this.btnExport.Enabled = true;
                this.btnExportStandard.Enabled = true;
            }
            finally
            {
                ((IDisposable)saveFileDialog1).Dispose();
            }
        }

        /// <summary>
        /// Handler for CsvManagement.WorkedEvent, raised on the worker thread. The index and text
        /// are not used; each call only steps the bar by one through Invoke. A failed Invoke, such
        /// as after the form has gone, is swallowed so the export carries on.
        /// </summary>
        private void OnRecordWorked(int index, string text)
        {
            try
            {
                this.Invoke(new Action(() =>
                {
                    this.progressBar1.Increment(1);
                }));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reloads the ExportCSV layout from FileManagement on every click, replacing whatever
        /// viewConfigurations held, then sizes the progress bar to the QSO count and starts the
        /// worker. An empty file name stops here with the box marked red. If anything before
        /// RunWorkerAsync throws, both buttons are re-enabled and the error is shown and logged.
        /// </summary>
        private void btnExport_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(this.txtFileName.Text))
            {
                this.txtFileName.BackColor = System.Drawing.Color.Red;
                this.btnBrowse.Focus();
                return;
            }
            this.txtFileName.BackColor = System.Drawing.SystemColors.Window;
            try
            {
                if (this.loadFromDatabase)
                {
                    this.qsoLog = DatabaseManagement.CurrentDatabase.GetLog();
                }
                try
                {
                    this.lblRecordCount.Text = this.qsoLog.Count.ToString();
                }
                catch
                {
                    this.lblRecordCount.Text = "UNKNOWN";
                }
                FileManagement management1 = new FileManagement();
                this.viewConfigurations = management1.LoadViewConfiguration(ConfigurationType.ExportCSV);
                this.progressBar1.Value = 0;
                this.progressBar1.Maximum = this.qsoLog.Count<QSO>();
                this.btnExport.Enabled = false;
                this.btnExportStandard.Enabled = false;
                this.worker = new BackgroundWorker();
                this.worker.DoWork += new DoWorkEventHandler(this.Worker_DoWork);
                this.worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.Worker_RunWorkerCompleted);
                this.worker.RunWorkerAsync(this.comboBox1.Text.Trim());
            }
            catch (Exception exception1)
            {
                this.btnExport.Enabled = true;
                this.btnExportStandard.Enabled = true;
                MessageBox.Show(exception1.Message, Storage.TheResourceStrings.GetString("cmdDbInvalid"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                LogWriter.Write("CSV export failure", exception1);
            }
        }

        /// <summary>
        /// Runs on the UI thread once DoWork ends. Both buttons come back whether or not the export
        /// succeeded, and e.Error holds any exception DoWork rethrew.
        /// </summary>
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.btnExport.Enabled = true;
            this.btnExportStandard.Enabled = true;
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message, Storage.TheResourceStrings.GetString("cmdDbInvalid"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Shared by both export buttons, which differ only in the viewConfigurations loaded before
        /// the worker starts. e.Argument is the trimmed combo box text.
        /// </summary>
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                CsvManagement management1 = new CsvManagement();
                management1.WorkedEvent += new CsvManagement.RecordWorkedHandler(this.OnRecordWorked);

                // The file name, column layout and check box are read here on the worker thread at
                // the time of writing. ExportCsv reports its own failure through
                // OperationCompletedEvent, which is thrown on here so the completed handler shows it.
                Exception failure = null;
                management1.OperationCompletedEvent += (resultOk, exception) => failure = exception as Exception;
                management1.ExportCsv(this.qsoLog, this.txtFileName.Text, this.viewConfigurations, e.Argument.ToString(), this.checkBox1.Checked);
                if (failure != null) throw failure;
            }
            catch (Exception exception1)
            {
                LogWriter.Write("CSV export broke:", exception1);
                throw;
            }
        }

        /// <summary>
        /// Forces the layout's type to ExportCSV before editing it; the edited layout is kept only
        /// when the dialog returns OK.
        /// </summary>
        private void btnEditView_Click(object sender, EventArgs e)
        {
            this.viewConfigurations.ConfigType = ConfigurationType.ExportCSV;
            DataGridViewCustom.UpdateViewConfigForm form1 = new DataGridViewCustom.UpdateViewConfigForm(this.viewConfigurations, true);
            if (form1.ShowDialog() == DialogResult.OK)
            {
                this.viewConfigurations = form1.GetViewConfigurations();
            }
        }

        private void FormExportCSV_FormClosing(object sender, FormClosingEventArgs e)
        {
            Storage.TheUserConfiguration.FormPositions.AddLocation(this);
        }

        /// <summary>
        /// Same sequence as btnExport_Click, except that the layout comes from the
        /// ContactedStationQSO configuration.
        /// </summary>
        private void btnExportStandard_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(this.txtFileName.Text))
            {
                this.txtFileName.BackColor = System.Drawing.Color.Red;
                this.btnBrowse.Focus();
                return;
            }
            this.txtFileName.BackColor = System.Drawing.SystemColors.Window;
            try
            {
                if (this.loadFromDatabase)
                {
                    this.qsoLog = DatabaseManagement.CurrentDatabase.GetLog();
                }
                try
                {
                    this.lblRecordCount.Text = this.qsoLog.Count.ToString();
                }
                catch
                {
                    this.lblRecordCount.Text = "UNKNOWN";
                }
                FileManagement management1 = new FileManagement();
                this.viewConfigurations = management1.LoadViewConfiguration(ConfigurationType.ContactedStationQSO);
                this.progressBar1.Value = 0;
                this.progressBar1.Maximum = this.qsoLog.Count<QSO>();
                // Both export buttons are disabled here so neither can start another worker while
                // this one runs.
                this.btnExport.Enabled = false;
                this.btnExportStandard.Enabled = false;
                this.worker = new BackgroundWorker();
                this.worker.DoWork += new DoWorkEventHandler(this.Worker_DoWork);
                this.worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.Worker_RunWorkerCompleted);
                this.worker.RunWorkerAsync(this.comboBox1.Text.Trim());
            }
            catch (Exception exception1)
            {
                this.btnExport.Enabled = true;
                this.btnExportStandard.Enabled = true;
                MessageBox.Show(exception1.Message, Storage.TheResourceStrings.GetString("cmdDbInvalid"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                LogWriter.Write("CSV export failure", exception1);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls; checkBox1 starts checked and the combo box gets four entries from
        /// the resources. The Load handler selects the first entry and loads the ExportCSV layout.
        /// If loading fails it falls back to Init on the current object and shows a message box
        /// only in debug mode.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormExportCSV));
            this.label1 = new Label();
            this.txtFileName = new TextBox();
            this.btnBrowse = new Button();
            this.progressBar1 = new ProgressBar();
            this.btnExport = new Button();
            this.label2 = new Label();
            this.btnEditView = new Button();
            this.statusStrip1 = new StatusStrip();
            this.toolStripStatusLabel1 = new ToolStripStatusLabel();
            this.lblRecordCount = new ToolStripStatusLabel();
            this.btnExportStandard = new Button();
            this.checkBox1 = new CheckBox();
            this.comboBox1 = new ComboBox();
            this.label3 = new Label();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            resources.ApplyResources(this.label1, StringTable.ec(1076340228));
            this.label1.Name = StringTable.ec(1076340228);
            resources.ApplyResources(this.txtFileName, StringTable.ec(1076334964));
            this.txtFileName.Name = StringTable.ec(1076334964);
            resources.ApplyResources(this.btnBrowse, StringTable.ec(1076331805));
            this.btnBrowse.Name = StringTable.ec(1076331805);
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new EventHandler(this.btnBrowse_Click);
            resources.ApplyResources(this.progressBar1, StringTable.ec(1076334945));
            this.progressBar1.Name = StringTable.ec(1076334945);
            this.progressBar1.Step = 1;
            this.progressBar1.Style = ProgressBarStyle.Continuous;
            resources.ApplyResources(this.btnExport, StringTable.ec(1076334921));
            this.btnExport.Name = StringTable.ec(1076334921);
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new EventHandler(this.btnExport_Click);
            resources.ApplyResources(this.label2, StringTable.ec(1076341756));
            this.label2.Name = StringTable.ec(1076341756);
            resources.ApplyResources(this.btnEditView, StringTable.ec(1076334665));
            this.btnEditView.Name = StringTable.ec(1076334665);
            this.btnEditView.UseVisualStyleBackColor = true;
            this.btnEditView.Click += new EventHandler(this.btnEditView_Click);
            this.statusStrip1.Items.AddRange(new ToolStripItem[] { this.toolStripStatusLabel1, this.lblRecordCount });
            resources.ApplyResources(this.statusStrip1, StringTable.ec(1076331999));
            this.statusStrip1.Name = StringTable.ec(1076331999);
            this.toolStripStatusLabel1.Name = StringTable.ec(1076331922);
            resources.ApplyResources(this.toolStripStatusLabel1, StringTable.ec(1076331922));
            this.lblRecordCount.Name = StringTable.ec(1076334885);
            resources.ApplyResources(this.lblRecordCount, StringTable.ec(1076334885));
            resources.ApplyResources(this.btnExportStandard, StringTable.ec(1076334641));
            this.btnExportStandard.Name = StringTable.ec(1076334641);
            this.btnExportStandard.UseVisualStyleBackColor = true;
            this.btnExportStandard.Click += new EventHandler(this.btnExportStandard_Click);
            resources.ApplyResources(this.checkBox1, StringTable.ec(1076334622));
            this.checkBox1.Checked = true;
            this.checkBox1.CheckState = CheckState.Checked;
            this.checkBox1.Name = StringTable.ec(1076334622);
            this.checkBox1.UseVisualStyleBackColor = true;
            this.comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Items.AddRange(new object[] {
                resources.GetString(StringTable.ec(1076344084)),
                resources.GetString(StringTable.ec(1076344061)),
                resources.GetString(StringTable.ec(1076344039)),
                resources.GetString(StringTable.ec(1076344009)) });
            resources.ApplyResources(this.comboBox1, StringTable.ec(1076343987));
            this.comboBox1.Name = StringTable.ec(1076343987);
            resources.ApplyResources(this.label3, StringTable.ec(1076340202));
            this.label3.Name = StringTable.ec(1076340202);
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.LightSteelBlue;
            resources.ApplyResources(this, StringTable.ec(1076339956));
            this.Controls.Add(this.label3);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.checkBox1);
            this.Controls.Add(this.btnExportStandard);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.btnEditView);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btnExport);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.txtFileName);
            this.Controls.Add(this.label1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = StringTable.ec(1076334596);
            this.FormClosing += new FormClosingEventHandler(this.FormExportCSV_FormClosing);
            this.Load += new EventHandler((object sender, EventArgs e) =>
            {
                Storage.TheUserConfiguration.FormPositions.UpdateFormStatus(this);
                this.comboBox1.SelectedIndex = 0;
                try
                {
                    FileManagement management1 = new FileManagement();
                    this.viewConfigurations = management1.LoadViewConfiguration(ConfigurationType.ExportCSV);
                }
                catch (Exception exception1)
                {
                    LogWriter.Write(StringTable.ec(1076334691), exception1);
                    if (Storage.DebugMode)
                    {
                        MessageBox.Show(exception1.Message, StringTable.ec(1076345430), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    this.viewConfigurations = this.viewConfigurations.Init();
                }
            });
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        // fields
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtFileName;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Button btnExport;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnEditView;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripStatusLabel lblRecordCount;
        private System.Windows.Forms.Button btnExportStandard;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.Label label3;
        private Log qsoLog = new Log();
        /// <summary>
        /// Column layout passed to ExportCsv. It starts as a new object so the Init fallback in the
        /// Load handler and the edit-view dialog have one to work on.
        /// </summary>
        private ViewConfigurations viewConfigurations = new ViewConfigurations();
    }
}
