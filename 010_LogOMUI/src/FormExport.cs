/*
 * Exports a log of QSOs to an ADIF file on a background thread while a progress bar advances one
 * step per record. The log is either the one passed to the constructor or, with the parameterless
 * constructor, reloaded from the current database each time export is pressed. Pressing export
 * checks for a file name, sizes the progress bar to the QSO count, and hands the chosen ADIF
 * version name to a BackgroundWorker. The worker writes the file through AdifManagement and
 * rethrows any failure, so the completed handler, back on the UI thread, re-enables the button and
 * shows it.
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
using static GalvoTra.BL.AdifManagement;

namespace LogOMUI
{
    public sealed class FormExport : FormBase
    {
        private BackgroundWorker worker;
        /// <summary>
        /// True when each export should fetch the log from DatabaseManagement.CurrentDatabase
        /// instead of using the one given to the constructor.
        /// </summary>
        private bool loadFromDatabase;

        public FormExport()
        {
            this.InitializeComponent();
            this.loadFromDatabase = true;
        }
        public FormExport(Log log)
        {
            this.InitializeComponent();
            this.loadFromDatabase = false;
            this.qsoLog = log;
        }

        /// <summary>
        /// A missing file name turns the box red and moves focus to the browse button, and nothing
        /// starts. Otherwise the button stays disabled until the worker's completed handler runs.
        /// If setup throws before the worker starts, the button is re-enabled here and the error is
        /// shown and logged.
        /// </summary>
        private void btnExport_Click(object sender, EventArgs e)
        {
            LogWriter.Write("btnOkTop_Clicked", LogWriter.Log4OmLogLevel.Debug);
            if (string.IsNullOrEmpty(this.txtFileName.Text))
            {
                this.txtFileName.BackColor = System.Drawing.Color.Red;
                this.btnBrowse.Focus();
            }
            else
            {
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
                    this.btnExport.Enabled = false;
                    this.progressBar1.Value = 0;
                    // One step per QSO, matching the single IncrementProgress call made for each
                    // WorkedEvent.
                    this.progressBar1.Maximum = this.qsoLog.Count<QSO>();
                    this.worker = new BackgroundWorker();
                    this.worker.DoWork += new DoWorkEventHandler(this.Worker_DoWork);
                    this.worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.Worker_RunWorkerCompleted);
                    this.worker.RunWorkerAsync(this.cboAdifVersion.Text);
                }
                catch (Exception exception1)
                {
                    this.btnExport.Enabled = true;
                    MessageBox.Show(exception1.Message, Storage.TheResourceStrings.GetString("cmdDbInvalid"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    LogWriter.Write("Adif export failure", exception1);
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread after DoWork ends; e.Error carries the exception DoWork rethrew.
        /// </summary>
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.btnExport.Enabled = true;
            LogWriter.Write("Export Completed", LogWriter.Log4OmLogLevel.Debug);
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message, Storage.TheResourceStrings.GetString("cmdDbInvalid"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The combo box holds enum names, so parsing the text back gives the chosen
                // version; any failure lands in the catch, is logged and passed on to the
                // completed handler, which shows it.
                AdifVersion argument1 = (AdifVersion)Enum.Parse(typeof(AdifVersion), e.Argument.ToString());
                AdifManagement management1 = new AdifManagement();
                management1.WorkedEvent += (i, s) =>
                {
                    try
                    {
                        // The Invoke is wrapped so that a failure to reach the form, such as after
                        // it has been closed, does not stop the export.
                        this.Invoke(new Action(this.IncrementProgress));
                    }
                    catch
                    {
                    }
                };

                // The file name and check boxes are read from the worker thread at this point, not
                // captured when export was pressed. WriteToADIF reports its own failure through
                // OperationCompletedEvent.
                Exception failure = null;
                management1.OperationCompletedEvent += (resultOk, exception) => failure = exception as Exception;
                management1.WriteToADIF(this.qsoLog, this.txtFileName.Text, this.checkBox1.Checked, argument1, this.checkBox2.Checked);
                if (failure != null) throw failure;
            }
            catch (Exception exception1)
            {
                LogWriter.Write("Adif export broke:", exception1);
                throw;
            }
        }

        /// <summary>
        /// Restores the saved window position and fills the version list with the two enum names,
        /// so Worker_DoWork can parse whichever one is picked; index 0 makes Version2x the default.
        /// For a form built with the parameterless constructor, the count shown is that of the
        /// field's initial Log until an export reloads it.
        /// </summary>
        private void FormExport_Load(object sender, EventArgs e)
        {
            Storage.TheUserConfiguration.FormPositions.UpdateFormStatus(this);
            try
            {
                this.lblRecordCount.Text = this.qsoLog.Count.ToString();
            }
            catch
            {
                this.lblRecordCount.Text = "UNKNOWN";
            }
            this.cboAdifVersion.Items.Add(AdifVersion.Version2x.ToString());
            this.cboAdifVersion.Items.Add(AdifVersion.Version3x.ToString());
            this.cboAdifVersion.SelectedIndex = 0;
        }

        private void IncrementProgress()
        {
            this.progressBar1.Increment(1);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormExport));
            this.label1 = new Label();
            this.txtFileName = new TextBox();
            this.btnBrowse = new Button();
            this.progressBar1 = new ProgressBar();
            this.btnExport = new Button();
            this.label2 = new Label();
            this.checkBox1 = new CheckBox();
            this.statusStrip1 = new StatusStrip();
            this.toolStripStatusLabel1 = new ToolStripStatusLabel();
            this.lblRecordCount = new ToolStripStatusLabel();
            this.cboAdifVersion = new ComboBox();
            this.label3 = new Label();
            this.checkBox2 = new CheckBox();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            resources.ApplyResources(this.label1, StringTable.ec(1076340228));
            this.label1.Name = StringTable.ec(1076340228);
            resources.ApplyResources(this.txtFileName, StringTable.ec(1076334964));
            this.txtFileName.Name = StringTable.ec(1076334964);
            resources.ApplyResources(this.btnBrowse, StringTable.ec(1076331805));
            this.btnBrowse.Name = StringTable.ec(1076331805);
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new EventHandler((object sender, EventArgs e) =>
            {
                SaveFileDialog saveFileDialog1 = new SaveFileDialog();
                try
                {
                    saveFileDialog1.Filter = StringTable.ec(1076335173);
                    saveFileDialog1.DefaultExt = StringTable.ec(1076335138);
                    this.progressBar1.Value = 0;
                    if (saveFileDialog1.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }
                    this.txtFileName.Text = saveFileDialog1.FileName;
                    this.btnExport.Enabled = true;
                }
                finally
                {
                    ((IDisposable)saveFileDialog1).Dispose();
                }
            });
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
            resources.ApplyResources(this.checkBox1, StringTable.ec(1076334904));
            this.checkBox1.Name = StringTable.ec(1076334904);
            this.checkBox1.UseVisualStyleBackColor = true;
            this.statusStrip1.Items.AddRange(new ToolStripItem[] { this.toolStripStatusLabel1, this.lblRecordCount });
            resources.ApplyResources(this.statusStrip1, StringTable.ec(1076331999));
            this.statusStrip1.Name = StringTable.ec(1076331999);
            this.toolStripStatusLabel1.Name = StringTable.ec(1076331922);
            resources.ApplyResources(this.toolStripStatusLabel1, StringTable.ec(1076331922));
            this.lblRecordCount.Name = StringTable.ec(1076334885);
            resources.ApplyResources(this.lblRecordCount, StringTable.ec(1076334885));
            this.cboAdifVersion.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboAdifVersion.FormattingEnabled = true;
            resources.ApplyResources(this.cboAdifVersion, StringTable.ec(1076334853));
            this.cboAdifVersion.Name = StringTable.ec(1076334853);
            resources.ApplyResources(this.label3, StringTable.ec(1076340202));
            this.label3.Name = StringTable.ec(1076340202);
            resources.ApplyResources(this.checkBox2, StringTable.ec(1076334834));
            this.checkBox2.Name = StringTable.ec(1076334834);
            this.checkBox2.UseVisualStyleBackColor = true;
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.LightSteelBlue;
            resources.ApplyResources(this, StringTable.ec(1076339956));
            this.Controls.Add(this.checkBox2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cboAdifVersion);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.checkBox1);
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
            this.Name = StringTable.ec(1076334813);
            this.FormClosing += new FormClosingEventHandler((object sender, FormClosingEventArgs e) =>
            {
                Storage.TheUserConfiguration.FormPositions.AddLocation(this);
            });
            this.Load += new EventHandler(this.FormExport_Load);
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
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripStatusLabel lblRecordCount;
        private System.Windows.Forms.ComboBox cboAdifVersion;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox checkBox2;
        /// <summary>
        /// Starts as a new Log so the load-time count has an object to read. It is replaced by the
        /// constructor argument, or by the database log on export.
        /// </summary>
        private Log qsoLog = new Log();
    }
}
