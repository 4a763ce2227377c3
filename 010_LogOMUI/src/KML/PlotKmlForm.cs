/*
 * Lets the user pick log entries and build a locator map from them on a background worker. When
 * the form is shown, the grid displays a log passed in by SetLog, or loads rows by its own query
 * if none was given. Generate packs the grid's current log, the Extended flag, the locator digit
 * count and the grid-square choice into a tuple for the worker. The button stays disabled and a
 * red label stays visible until the worker completes.
 */
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using GalvoTra.Storage;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace LogOMUI.KML
{
    public sealed class PlotKmlForm : FormBase
    {
        /// <summary>
        /// Read only in the Shown handler, so SetLog must be called before the form is shown.
        /// </summary>
        private Log log = new Log();
        /// <summary>
        /// A new worker is created on each Generate click. While it is busy, further clicks do
        /// nothing, and closing the form asks whether to cancel.
        /// </summary>
        private BackgroundWorker worker;
        private IContainer components;
        private CheckBox cbExtended;
        private DataGridViewCustom.Log4OMDataGrid log4OMDataGrid1;
        private Button btnGenerate;
        private SplitContainer splitContainer1;
        private RadioButton rbLocator2digits;
        private RadioButton rbLocator4digits;
        private RadioButton rbLocator6digits;
        private RadioButton rbLocator8digits;
        private RadioButton rbLocator10digits;
        private Label lbCalcul;
        private ComboBox cbGridSquare;

        public PlotKmlForm()
        {
            this.InitializeComponent();
        }

        public void SetLog(Log log) =>
            this.log = log;

        private void PlotKmlForm_Shown(object sender, EventArgs e)
        {
            base.Fix(this);
            // An empty log falls back to the grid's query parameters.
            if (this.log.Count > 0)
            {
                this.log4OMDataGrid1.VisualizationMethod = DataGridViewCustom.DataGridVisualizationMethod.UseLog;
                this.log4OMDataGrid1.ExternalLog = this.log;
                this.log4OMDataGrid1.RefreshLog();
            }
            else
            {
                this.log4OMDataGrid1.VisualizationMethod = DataGridViewCustom.DataGridVisualizationMethod.UseQueryParameters;
                this.log4OMDataGrid1.RefreshLog();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components is not null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager manager = new ComponentResourceManager(typeof(PlotKmlForm));
            this.splitContainer1 = new SplitContainer();
            this.log4OMDataGrid1 = new DataGridViewCustom.Log4OMDataGrid();
            this.cbGridSquare = new ComboBox();
            this.lbCalcul = new Label();
            this.rbLocator2digits = new RadioButton();
            this.rbLocator4digits = new RadioButton();
            this.rbLocator6digits = new RadioButton();
            this.rbLocator8digits = new RadioButton();
            this.rbLocator10digits = new RadioButton();
            this.btnGenerate = new Button();
            this.cbExtended = new CheckBox();
            ((ISupportInitialize)this.splitContainer1).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            base.SuspendLayout();
            manager.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.FixedPanel = FixedPanel.Panel2;
            this.splitContainer1.Name = "splitContainer1";
            manager.ApplyResources(this.splitContainer1.Panel1, "splitContainer1.Panel1");
            this.splitContainer1.Panel1.Controls.Add(this.log4OMDataGrid1);
            manager.ApplyResources(this.splitContainer1.Panel2, "splitContainer1.Panel2");
            this.splitContainer1.Panel2.Controls.Add(this.cbGridSquare);
            this.splitContainer1.Panel2.Controls.Add(this.lbCalcul);
            this.splitContainer1.Panel2.Controls.Add(this.rbLocator2digits);
            this.splitContainer1.Panel2.Controls.Add(this.rbLocator4digits);
            this.splitContainer1.Panel2.Controls.Add(this.rbLocator6digits);
            this.splitContainer1.Panel2.Controls.Add(this.rbLocator8digits);
            this.splitContainer1.Panel2.Controls.Add(this.rbLocator10digits);
            this.splitContainer1.Panel2.Controls.Add(this.btnGenerate);
            this.splitContainer1.Panel2.Controls.Add(this.cbExtended);
            manager.ApplyResources(this.log4OMDataGrid1, "log4OMDataGrid1");
            this.log4OMDataGrid1.AllowUserToDeleteRows = false;
            this.log4OMDataGrid1.AutonomousSearch = true;
            this.log4OMDataGrid1.CheckboxName = string.Empty;
            this.log4OMDataGrid1.ConfigType = ConfigurationType.Full;
            this.log4OMDataGrid1.Cursor = Cursors.Default;
            this.log4OMDataGrid1.GridName = "datasource";
            this.log4OMDataGrid1.MaxItems = 0x1388;
            this.log4OMDataGrid1.MultiSelect = true;
            this.log4OMDataGrid1.Name = "log4OMDataGrid1";
            this.log4OMDataGrid1.ReadOnlyGrid = true;
            this.log4OMDataGrid1.ShowCheckbox = false;
            this.log4OMDataGrid1.ShowClublog = false;
            this.log4OMDataGrid1.ShowDetachButton = false;
            this.log4OMDataGrid1.ShowEdit = false;
            this.log4OMDataGrid1.ShowHamQth = false;
            this.log4OMDataGrid1.ShowHrdLog = false;
            this.log4OMDataGrid1.ShowLookup = false;
            this.log4OMDataGrid1.ShowQrzCom = false;
            this.log4OMDataGrid1.VisualizationMethod = DataGridViewCustom.DataGridVisualizationMethod.UseQueryParameters;
            manager.ApplyResources(this.cbGridSquare, "cbGridSquare");
            this.cbGridSquare.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbGridSquare.FormattingEnabled = true;
            this.cbGridSquare.Items.AddRange(new object[] { manager.GetString("cbGridSquare.Items"), manager.GetString("cbGridSquare.Items1"), manager.GetString("cbGridSquare.Items2"), manager.GetString("cbGridSquare.Items3"), manager.GetString("cbGridSquare.Items4") });
            this.cbGridSquare.Name = "cbGridSquare";
            manager.ApplyResources(this.lbCalcul, "lbCalcul");
            this.lbCalcul.BackColor = Color.Red;
            this.lbCalcul.BorderStyle = BorderStyle.FixedSingle;
            this.lbCalcul.ForeColor = Color.White;
            this.lbCalcul.Name = "lbCalcul";
            manager.ApplyResources(this.rbLocator2digits, "rbLocator2digits");
            this.rbLocator2digits.Name = "rbLocator2digits";
            this.rbLocator2digits.UseVisualStyleBackColor = true;
            manager.ApplyResources(this.rbLocator4digits, "rbLocator4digits");
            this.rbLocator4digits.Name = "rbLocator4digits";
            this.rbLocator4digits.UseVisualStyleBackColor = true;
            manager.ApplyResources(this.rbLocator6digits, "rbLocator6digits");
            this.rbLocator6digits.Checked = true;
            this.rbLocator6digits.Name = "rbLocator6digits";
            this.rbLocator6digits.TabStop = true;
            this.rbLocator6digits.UseVisualStyleBackColor = true;
            manager.ApplyResources(this.rbLocator8digits, "rbLocator8digits");
            this.rbLocator8digits.Name = "rbLocator8digits";
            this.rbLocator8digits.UseVisualStyleBackColor = true;
            manager.ApplyResources(this.rbLocator10digits, "rbLocator10digits");
            this.rbLocator10digits.Name = "rbLocator10digits";
            this.rbLocator10digits.UseVisualStyleBackColor = true;
            manager.ApplyResources(this.btnGenerate, "btnGenerate");
            this.btnGenerate.Name = "btnGenerate";
            this.btnGenerate.UseVisualStyleBackColor = true;
            this.btnGenerate.Click += (sender, e) =>
            {
                try
                {
                    if ((this.worker is not null) && this.worker.IsBusy)
                    {
                    }
                    else
                    {
                        this.worker = new BackgroundWorker();
                        this.worker.WorkerSupportsCancellation = true;
                        this.worker.DoWork += (workSender, workArgs) =>
                        {
                            try
                            {
                                (Log item, bool isExtended, int locatorDigits, int maptype) = (Tuple<Log, bool, int, int>)workArgs.Argument;
                                new GoogleEarthManagement().GenerateQsoLocatorMap(item, isExtended, locatorDigits, maptype);
                            }
                            catch (Exception ex)
                            {
                                LogWriter.Write(ex);
                            }
                        };
                        this.worker.RunWorkerCompleted += (completedSender, completedArgs) =>
                        {
                            try
                            {
                                this.lbCalcul.Visible = false;
                                this.btnGenerate.Enabled = true;
                            }
                            catch (Exception ex)
                            {
                                LogWriter.Write(ex);
                            }
                        };
                        int extent = 6;
                        if (this.rbLocator10digits.Checked)
                        {
                            extent = 10;
                        }
                        else if (this.rbLocator8digits.Checked)
                        {
                            extent = 8;
                        }
                        else if (this.rbLocator6digits.Checked)
                        {
                            extent = 6;
                        }
                        else if (this.rbLocator4digits.Checked)
                        {
                            extent = 4;
                        }
                        else if (this.rbLocator2digits.Checked)
                        {
                            extent = 2;
                        }

                        Tuple<Log, bool, int, int> argument = new Tuple<Log, bool, int, int>(this.log4OMDataGrid1.GetCurrentLog(), this.cbExtended.Checked, extent, this.cbGridSquare.SelectedIndex);
                        this.worker.RunWorkerAsync(argument);
                        this.btnGenerate.Enabled = false;
                        this.lbCalcul.Visible = true;
                    }
                }
                catch (Exception ex)
                {
                    LogWriter.Write(ex);
                }
            };
            manager.ApplyResources(this.cbExtended, "cbExtended");
            this.cbExtended.Name = "cbExtended";
            this.cbExtended.UseVisualStyleBackColor = true;
            manager.ApplyResources(this, "$this");
            base.AutoScaleMode = AutoScaleMode.Inherit;
            base.Controls.Add(this.splitContainer1);
            base.Name = "PlotKmlForm";
            this.FormClosing += (sender, e) =>
            {
                try
                {
                    if (this.worker is not null && this.worker.IsBusy)
                    {
                        if (MessageBox.Show("CancelPlot.text", "CancelPlotTitle.Text", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) == DialogResult.OK)
                        {
                            this.worker.CancelAsync();
                        }
                        else
                        {
                            e.Cancel = true;
                        }
                    }

                    Storage.TheUserConfiguration.FormPositions.AddLocation(this);
                }
                catch (Exception ex)
                {
                    LogWriter.Write(ex);
                }
            };
            this.Load += (sender, e) =>
            {
                this.cbGridSquare.SelectedIndex = 0;
                Storage.TheUserConfiguration.FormPositions.UpdateFormStatus(this);
            };
            this.Shown += this.PlotKmlForm_Shown;
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((ISupportInitialize)this.splitContainer1).EndInit();
            this.splitContainer1.ResumeLayout(false);
            base.ResumeLayout(false);
        }
    }
}
