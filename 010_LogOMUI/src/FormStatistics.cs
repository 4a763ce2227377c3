/*
 * Builds a statistics window whose Load handler recalculates the current database's statistics and
 * hands the Storage statistics objects to the log, grid and award controls. It then subscribes
 * this form's handlers to those controls' context-menu and export events. An edit request from any
 * control looks up the QSO by id and opens it in an edit dialog; on OK it recalculates and
 * refreshes the log statistics control. ADIF and CSV exports open modal export forms. BRATAVEX
 * exports ask for a file and run on one shared BackgroundWorker field, which is not replaced while
 * busy. Two map tabs redraw a world image on button clicks, with the QSL type taken from the radio
 * buttons.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using GalvoTra.Common;
using GalvoTra.BL;
using GalvoTra.BE;
using System.Drawing;
using BrightIdeasSoftware;
using GalvoTra.Storage;
using System.Resources;

namespace LogOMUI
{
    /// <summary>
    /// Statistics window with per-log statistics, world maps coloured by QSL state, award tabs and
    /// background exports for BRATAVEX activator and chaser files.
    /// </summary>
    public sealed class FormStatistics : FormBase
    {
        #region Variables
        /// <summary>
        /// Holds the worker of the latest BRATAVEX export. It is null until the first export and is
        /// replaced by a new worker for each one, so its IsBusy state decides whether another
        /// export may start.
        /// </summary>
        private BackgroundWorker backgroundWorker1;
        private IContainer components;
        private TabControl tabControl1;
        private TabPage tabPageLog;
        private TabPage tabPageMap;
        private PictureBox pictureBoxArrl;
        private SplitContainer splitContainer3;
        private RadioButton radioButton1;
        private RadioButton radioButton2;
        private RadioButton radioButton3;
        private RadioButton radioButton4;
        private RadioButton radioButton5;
        private TabPage tabPage1;
        private PictureBox pictureBoxWaz;
        private TabPage AllQsoPage;
        private StatisticControl.Log4OMStatisticControlGrid galvoTraStatisticControlGrid;
        private Button buttonShowMapArrl;
        private SplitContainer splitContainer1;
        private Button button1;
        private StatisticControl.Log4OMStatisticControl statisticControl;
        private TabPage tabPageAwards;
        private TabControl tabControl2;
        private TabPage tabPage2;
        private TabPage tabPage3;
        private AwardControl.ArrlAwardControl arrlAwardControl;
        private AwardControl.IotaAwardControl iotaAwardControl;
        private TabPage tabPage4;
        private AwardControl.WasAwardControl wasAwardControl;
        private TabPage tabPage5;
        private AwardControl.WazAwardControl wazAwardControl;
        private TabPage tabPage6;
        private AwardControl.WacAwardControl wacAwardControl;
        private BaseRenderer baseRenderer1;
        private TabPage tabPage7;
        private AwardControl.ActivationsAwardControl activationsAwardControl;
        private TabPage tabPage8;
        private AwardControl.BratavexAwardControl bratavexAwardControl;
        private TabPage tabPage9;
        private AwardControl.LocatorAwardControl locatorAwardControl;
        /// <summary>
        /// One instance draws both maps, the one built from Storage statistics and the one built
        /// from the current log.
        /// </summary>
        readonly ImageManagement imageManagement = new ImageManagement();

        #endregion

        #region Constructor
        public FormStatistics()
        {
            // Only creates and lays out the controls. Statistics loading and event wiring wait for
            // Load.
            InitializeComponent();            
        }
        #endregion

        #region Events
        private void FormStatistics_Load(object sender, EventArgs e)
        {
            // Recalculation comes ahead of every Initialize, LoadSubmissionList and SetStatistics
            // call below, all of which read the Storage statistics objects.
            DatabaseManagement.CurrentDatabase.RecalculateStatistics();

            statisticControl.Initialize(Storage.TheStatistics);
            // The grid also receives the band stored in the user configuration as its starting
            // selection.
            galvoTraStatisticControlGrid.Initialize(Storage.TheStatistics, Storage.TheUserConfiguration.SelectedStatisticBand);

            arrlAwardControl.LoadSubmissionList(Storage.TheStatistics);
            iotaAwardControl.LoadSubmissionList(Storage.TheIotaStatistics);
            
            // Hands this form to the stored form positions; the matching AddLocation call is made
            // from the FormClosing handler set in InitializeComponent.
            Storage.TheUserConfiguration.FormPositions.UpdateFormStatus(this);

            // Every statistic and award control routes context-menu clicks to the same handler.
            // Because the subscriptions are made in Load, they are attached once per form
            // instance.
            statisticControl.ContextMenuClickEvent += StatisticControl_ContextMenuClickEvent;
            galvoTraStatisticControlGrid.ContextMenuClickEvent += StatisticControl_ContextMenuClickEvent;

            arrlAwardControl.ContextMenuClickEvent += StatisticControl_ContextMenuClickEvent;
            arrlAwardControl.ExportToAdifEvent += ExportToAdifEvent;
            arrlAwardControl.ExportToCsvEvent += ExportToCsvEvent;

            iotaAwardControl.ContextMenuClickEvent += StatisticControl_ContextMenuClickEvent;
            iotaAwardControl.ExportToAdifEvent += ExportToAdifEvent;
            iotaAwardControl.ExportToCsvEvent += ExportToCsvEvent;

            bratavexAwardControl.ContextMenuClickEvent += StatisticControl_ContextMenuClickEvent;
            bratavexAwardControl.ExportToAdifEvent += ExportToAdifEvent;
            bratavexAwardControl.ExportToCsvEvent += ExportToCsvEvent;
            // The activator export uses an inline handler and the chaser export a named method.
            // Both follow the same steps and share backgroundWorker1.
            bratavexAwardControl.ExportToBratavexActivatorEvent += log =>
            {
                try
                {
                    var saveDialog1 = new SaveFileDialog {Filter = Constants.TextFilter};
                    // The busy check runs after the file dialog. If an earlier export is still
                    // running when a file is chosen, the method returns without starting an export
                    // and without a message, and the running worker is kept.
                    if (saveDialog1.ShowDialog() == DialogResult.OK)
                    {
                        if (backgroundWorker1 != null && backgroundWorker1.IsBusy)
                            return;

                        // A fresh worker is built for each export because the DoWork handler
                        // differs between activator and chaser runs.
                        backgroundWorker1 = new BackgroundWorker();
                        backgroundWorker1.RunWorkerCompleted += bratavexAwardControl_ExportToBratavexActivator_RunWorkerCompleted;
                        backgroundWorker1.DoWork += bratavexAwardControl_ExportToBratavexActivator_DoWork;

                        // The chosen path travels as Description and the log as TheItem; the
                        // DoWork handlers unpack both from e.Argument.
                        ObjectForListBox objectForListBox = new ObjectForListBox(saveDialog1.FileName, log);
                        backgroundWorker1.RunWorkerAsync(objectForListBox);
                    }
                }
                catch (Exception ex)
                {
                    // Only dialog and start-up failures land here. Failures during the export
                    // itself reach RunWorkerCompleted instead.
                    LogWriter.Write(ex);
                }
            };
            bratavexAwardControl.ExportToBratavexChaserEvent += bratavexAwardControl_ExportToBratavexChaserEvent;
            bratavexAwardControl.BratavexMapsUrl(Properties.Settings.Default.BRATAVEXMaps);

            wasAwardControl.ContextMenuClickEvent += StatisticControl_ContextMenuClickEvent;
            wasAwardControl.ExportToAdifEvent += ExportToAdifEvent;
            wasAwardControl.ExportToCsvEvent += ExportToCsvEvent;

            wazAwardControl.ContextMenuClickEvent += StatisticControl_ContextMenuClickEvent;
            wazAwardControl.ExportToAdifEvent += ExportToAdifEvent;
            wazAwardControl.ExportToCsvEvent += ExportToCsvEvent;

            wacAwardControl.ContextMenuClickEvent += StatisticControl_ContextMenuClickEvent;
            wacAwardControl.ExportToAdifEvent += ExportToAdifEvent;
            wacAwardControl.ExportToCsvEvent += ExportToCsvEvent;

            activationsAwardControl.ContextMenuClickEvent += StatisticControl_ContextMenuClickEvent;
            activationsAwardControl.ExportToAdifEvent += ExportToAdifEvent;
            activationsAwardControl.ExportToCsvEvent += ExportToCsvEvent;

            // Of the award controls, only ARRL, IOTA and locator receive statistics in this
            // method: the first two through LoadSubmissionList, the locator through SetStatistics.
            locatorAwardControl.SetStatistics(Storage.TheLocatorStatistics);
            locatorAwardControl.ContextMenuClickEvent += StatisticControl_ContextMenuClickEvent;
            locatorAwardControl.ExportToAdifEvent += ExportToAdifEvent;
            locatorAwardControl.ExportToCsvEvent += ExportToCsvEvent;
        }

        /// <summary>
        /// Only the edit menu type ("Edit" from the award views, "edit" from the grids) is acted on.
        /// Any other type is ignored.
        /// </summary>
        private void StatisticControl_ContextMenuClickEvent(string type, string qsoId)
        {
            if (string.Equals(type, "Edit", StringComparison.OrdinalIgnoreCase))
            {
                ShowQSOForm(qsoId);
            }
        }

        private void ShowQSOForm(string qsoId)
        {
            // Starts from an empty QSO so the variable is assigned before the try block; it is
            // replaced by the database result.
            var qso = new QSO();

            try
            {
                qso = DatabaseManagement.CurrentDatabase.GetQsoById(qsoId);

                // A QsoId of 0 is taken to mean no QSO was found for the id, so no editor is
                // opened.
                if (qso.QsoId == 0) return;
            }
            catch (Exception ex)
            {
                // A lookup error is logged and ends the method; the message box appears only in
                // debug mode.
                LogWriter.Write("Form Edit QSO - GetQsoById", ex);
                if (Storage.DebugMode)
                    MessageBox.Show(ex.Message, Constants.ERROR_LABEL, MessageBoxButtons.OK, MessageBoxIcon.Error);

                return;
            }
            try
            {
                // Writes the QSO's log information at Info level before the editor opens.
                LogWriter.Write("Show QSO: " + qso.LogInformation() + "\r\n", LogWriter.Log4OmLogLevel.Info);
                
                var formNewQSO = new UpdateQSOForm();
                formNewQSO.Qso = qso;

                // Recalculation and refresh happen only when the editor closes with OK; a
                // cancelled edit leaves the display unchanged.
                if (formNewQSO.ShowDialog() == DialogResult.OK)
                {
                    DatabaseManagement.CurrentDatabase.RecalculateStatistics();
                    statisticControl.RefreshDataGrid(Storage.TheStatistics);
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write("Update QSO", ex);

                if (Storage.DebugMode)
                    MessageBox.Show(ex.Message, Constants.ERROR_LABEL, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Opens the ADIF export form modally for the log the award control passed, blocking until
        /// it closes.
        /// </summary>
        private void ExportToAdifEvent(Log log)
        {
            var formExport = new FormExport(log);
            formExport.ShowDialog();
        }

        /// <summary>
        /// Same as the ADIF path, but opens the CSV export form.
        /// </summary>
        private void ExportToCsvEvent(Log log)
        {
            var formExportCSV = new FormExportCSV(log);
            formExportCSV.ShowDialog();
        }

        /// <summary>
        /// Asks for a target file, returns without starting anything while the shared worker is
        /// busy, and otherwise queues the chaser export with the file name and log packed into
        /// ObjectForListBox.
        /// </summary>
        private void bratavexAwardControl_ExportToBratavexChaserEvent(Log log)
        {
            try
            {
                var saveDialog1 = new SaveFileDialog {Filter = Constants.TextFilter};
                if (saveDialog1.ShowDialog() == DialogResult.OK)
                {
                    if (backgroundWorker1 != null && backgroundWorker1.IsBusy)
                        return;

                    backgroundWorker1 = new BackgroundWorker();
                    backgroundWorker1.RunWorkerCompleted += bratavexAwardControl_ExportToBratavexActivator_RunWorkerCompleted;
                    // Only the DoWork handler differs from the activator path; completion goes to
                    // the same RunWorkerCompleted handler.
                    backgroundWorker1.DoWork += bratavexAwardControl_ExportToBratavexChaser_DoWork;

                    ObjectForListBox objectForListBox = new ObjectForListBox(saveDialog1.FileName, log);
                    backgroundWorker1.RunWorkerAsync(objectForListBox);
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }


        private void bratavexAwardControl_ExportToBratavexChaser_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Exceptions, and the failure that the export reports through
                // OperationCompletedEvent, are logged inside DoWork and passed on, so
                // RunWorkerCompleted sees them in e.Error and the completion message appears only
                // when the export succeeded.
                ObjectForListBox objectForListBox = (ObjectForListBox)e.Argument;
                // A new CsvManagement per run keeps the OperationCompletedEvent subscription local
                // to this export.
                var csvManagement = new CsvManagement();
                Exception failure = null;
                // The handler keeps the exception argument only when it is an Exception; any other
                // value leaves failure null.
                csvManagement.OperationCompletedEvent += (resultOk, exception) => failure = exception as Exception;
                csvManagement.ExportBratavexChaser((Log)objectForListBox.TheItem, objectForListBox.Description, false);
                // The check right after the call sees only a failure that OperationCompletedEvent
                // reported before ExportBratavexChaser returned.
                if (failure != null) throw failure;
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                // A bare throw keeps the original stack trace, and BackgroundWorker hands the
                // exception to RunWorkerCompleted as e.Error.
                throw;
            }
        }

        /// <summary>
        /// Runs on the worker thread with the same pattern as the chaser DoWork. Any exception
        /// thrown by the export, or reported through OperationCompletedEvent, is logged and
        /// rethrown for RunWorkerCompleted.
        /// </summary>
        private void bratavexAwardControl_ExportToBratavexActivator_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                ObjectForListBox objectForListBox = (ObjectForListBox)e.Argument;
                var csvManagement = new CsvManagement();
                Exception failure = null;
                csvManagement.OperationCompletedEvent += (resultOk, exception) => failure = exception as Exception;
                // Unlike the chaser export, the activator export takes only the log and the file
                // path.
                csvManagement.ExportBratavexActivator((Log)objectForListBox.TheItem, objectForListBox.Description);
                if (failure != null) throw failure;
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                throw;
            }
        }

        private void bratavexAwardControl_ExportToBratavexActivator_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Invoke runs the block synchronously on the thread that owns the form's window
            // handle, so both message boxes are shown from that thread.
            Invoke((EventHandler)delegate
            {
                // An error from either DoWork handler shows its message and suppresses the
                // completion text.
                if (e.Error != null)
                {
                    MessageBox.Show(e.Error.Message, Constants.ERROR_LABEL, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                MessageBox.Show("BRATAVEX Activator export completed.");
            });
        }

        /// <summary>
        /// Draws the map on the first map tab from Storage.TheStatistics and assigns the resulting
        /// image to pictureBoxArrl.
        /// </summary>
        public void RefreshStatisticsImage()
        {
            try
            {
                DatabaseManagement.CurrentDatabase.GetLog();

                // The radio buttons are checked in priority order: 5 gives All, 4 gives QSL,
                // 3 gives SentQsl. Buttons 1 and 2 fall through to None. Button 3 is
                // checked at start-up, so the first map drawn shows SentQsl.
                if (radioButton5.Checked)
                {
                    pictureBoxArrl.Image = imageManagement.SetStatisticsImage(Storage.TheStatistics, Storage.TheWorldImage, QSLType.All);
                }
                else if (radioButton4.Checked)
                {
                    pictureBoxArrl.Image = imageManagement.SetStatisticsImage(Storage.TheStatistics, Storage.TheWorldImage, QSLType.QSL);
                }
                else if (radioButton3.Checked)
                {
                    pictureBoxArrl.Image = imageManagement.SetStatisticsImage(Storage.TheStatistics, Storage.TheWorldImage,  QSLType.SentQsl);
                }
                else
                {
                    pictureBoxArrl.Image = imageManagement.SetStatisticsImage(Storage.TheStatistics, Storage.TheWorldImage, QSLType.None);
                }
            }
            catch (Exception ex)
            {
                // The image is assigned only after SetStatisticsImage returns, so a drawing error
                // leaves the previous image in place; debug mode also shows the message.
                LogWriter.Write(ex);

                if (Storage.DebugMode)
                    MessageBox.Show(ex.Message, Constants.ERROR_LABEL, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Draws the map on the second map tab from the log returned by GetLog rather than from
        /// Storage statistics. It reads the radio buttons that sit on the first map tab, so the QSL
        /// type chosen there applies here too.
        /// </summary>
        public void RefreshLogImage()
        {
            try
            {
                Log log = DatabaseManagement.CurrentDatabase.GetLog();

                // For example, with only button 4 checked, the first test fails and the second
                // succeeds, so this map is drawn with QSLType.QSL, just as RefreshStatisticsImage
                // would draw its map.
                if (radioButton5.Checked)
                {
                    pictureBoxWaz.Image = imageManagement.SetStatisticsImage(log, Storage.TheWorldImage, QSLType.All);
                }
                else if (radioButton4.Checked)
                {
                    pictureBoxWaz.Image = imageManagement.SetStatisticsImage(log, Storage.TheWorldImage, QSLType.QSL);
                }
                else if (radioButton3.Checked)
                {
                    pictureBoxWaz.Image = imageManagement.SetStatisticsImage(log, Storage.TheWorldImage, QSLType.SentQsl);
                }
                else
                {
                    pictureBoxWaz.Image = imageManagement.SetStatisticsImage(log, Storage.TheWorldImage, QSLType.None);
                }
            }
            catch (Exception ex)
            {
                // As in RefreshStatisticsImage, a failure is logged and pictureBoxWaz keeps its
                // previous image.
                LogWriter.Write(ex);

                if (Storage.DebugMode)
                    MessageBox.Show(ex.Message, Constants.ERROR_LABEL, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Wired to buttonShowMapArrl on the first map tab. The button on the second map tab calls
        /// RefreshLogImage through a lambda instead.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            RefreshStatisticsImage();
        }

        /// <summary>
        /// Subscribed to the form's Shown event, so Fix(this) runs after the form is first
        /// displayed rather than when the tab control is initialised.
        /// </summary>
        private void tabControl1_Initialized(object sender, EventArgs e)
        {
            Fix(this);
        }

        private void arrlAwardControl_Load(object sender, EventArgs e)
        {
            
        }

        #endregion

        #region Public methods
        
        /// <summary>
        /// The designer's components container is disposed only when disposing is true; with false,
        /// only the base implementation runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormStatistics));
            splitContainer3 = new System.Windows.Forms.SplitContainer();
            pictureBoxArrl = new System.Windows.Forms.PictureBox();
            buttonShowMapArrl = new System.Windows.Forms.Button();
            radioButton1 = new System.Windows.Forms.RadioButton();
            radioButton2 = new System.Windows.Forms.RadioButton();
            radioButton3 = new System.Windows.Forms.RadioButton();
            radioButton4 = new System.Windows.Forms.RadioButton();
            radioButton5 = new System.Windows.Forms.RadioButton();
            splitContainer1 = new System.Windows.Forms.SplitContainer();
            pictureBoxWaz = new System.Windows.Forms.PictureBox();
            button1 = new System.Windows.Forms.Button();
            tabControl1 = new System.Windows.Forms.TabControl();
            tabPageLog = new System.Windows.Forms.TabPage();
            statisticControl = new StatisticControl.Log4OMStatisticControl();
            AllQsoPage = new System.Windows.Forms.TabPage();
            galvoTraStatisticControlGrid = new StatisticControl.Log4OMStatisticControlGrid();
            tabPageMap = new System.Windows.Forms.TabPage();
            tabPage1 = new System.Windows.Forms.TabPage();
            tabPageAwards = new System.Windows.Forms.TabPage();
            tabControl2 = new System.Windows.Forms.TabControl();
            tabPage2 = new System.Windows.Forms.TabPage();
            arrlAwardControl = new AwardControl.ArrlAwardControl();
            tabPage3 = new System.Windows.Forms.TabPage();
            iotaAwardControl = new AwardControl.IotaAwardControl();
            tabPage4 = new System.Windows.Forms.TabPage();
            wasAwardControl = new AwardControl.WasAwardControl();
            tabPage5 = new System.Windows.Forms.TabPage();
            wazAwardControl = new AwardControl.WazAwardControl();
            tabPage6 = new System.Windows.Forms.TabPage();
            wacAwardControl = new AwardControl.WacAwardControl();
            tabPage8 = new System.Windows.Forms.TabPage();
            bratavexAwardControl = new AwardControl.BratavexAwardControl();
            tabPage7 = new System.Windows.Forms.TabPage();
            activationsAwardControl = new AwardControl.ActivationsAwardControl();
            tabPage9 = new System.Windows.Forms.TabPage();
            locatorAwardControl = new AwardControl.LocatorAwardControl();
            baseRenderer1 = new BaseRenderer();
            ((System.ComponentModel.ISupportInitialize)splitContainer3).BeginInit();
            splitContainer3.Panel1.SuspendLayout();
            splitContainer3.Panel2.SuspendLayout();
            splitContainer3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBoxArrl).BeginInit();
            ((System.ComponentModel.ISupportInitialize)splitContainer1).BeginInit();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBoxWaz).BeginInit();
            tabControl1.SuspendLayout();
            tabPageLog.SuspendLayout();
            AllQsoPage.SuspendLayout();
            tabPageMap.SuspendLayout();
            tabPage1.SuspendLayout();
            tabPageAwards.SuspendLayout();
            tabControl2.SuspendLayout();
            tabPage2.SuspendLayout();
            tabPage3.SuspendLayout();
            tabPage4.SuspendLayout();
            tabPage5.SuspendLayout();
            tabPage6.SuspendLayout();
            tabPage8.SuspendLayout();
            tabPage7.SuspendLayout();
            tabPage9.SuspendLayout();
            SuspendLayout();
            // 
            // splitContainer3
            // 
            resources.ApplyResources(splitContainer3, "splitContainer3");
            splitContainer3.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            splitContainer3.Name = "splitContainer3";
            // 
            // splitContainer3.Panel1
            // 
            splitContainer3.Panel1.Controls.Add(pictureBoxArrl);
            // 
            // splitContainer3.Panel2
            // 
            splitContainer3.Panel2.Controls.Add(buttonShowMapArrl);
            splitContainer3.Panel2.Controls.Add(radioButton1);
            splitContainer3.Panel2.Controls.Add(radioButton2);
            splitContainer3.Panel2.Controls.Add(radioButton3);
            splitContainer3.Panel2.Controls.Add(radioButton4);
            splitContainer3.Panel2.Controls.Add(radioButton5);
            // 
            // pictureBoxArrl
            // 
            resources.ApplyResources(pictureBoxArrl, "pictureBoxArrl");
            pictureBoxArrl.Name = "pictureBoxArrl";
            pictureBoxArrl.TabStop = false;
            // 
            // buttonShowMapArrl
            // 
            resources.ApplyResources(buttonShowMapArrl, "buttonShowMapArrl");
            buttonShowMapArrl.Name = "buttonShowMapArrl";
            buttonShowMapArrl.UseVisualStyleBackColor = true;
            buttonShowMapArrl.Click += new System.EventHandler(button1_Click);
            // 
            // radioButton1
            // 
            resources.ApplyResources(radioButton1, "radioButton1");
            radioButton1.Name = "radioButton1";
            radioButton1.UseVisualStyleBackColor = true;
            // 
            // radioButton2
            // 
            resources.ApplyResources(radioButton2, "radioButton2");
            radioButton2.Name = "radioButton2";
            radioButton2.UseVisualStyleBackColor = true;
            // 
            // radioButton3
            // 
            resources.ApplyResources(radioButton3, "radioButton3");
            radioButton3.Checked = true;
            radioButton3.Name = "radioButton3";
            radioButton3.TabStop = true;
            radioButton3.UseVisualStyleBackColor = true;
            // 
            // radioButton4
            // 
            resources.ApplyResources(radioButton4, "radioButton4");
            radioButton4.Name = "radioButton4";
            radioButton4.UseVisualStyleBackColor = true;
            // 
            // radioButton5
            // 
            resources.ApplyResources(radioButton5, "radioButton5");
            radioButton5.Name = "radioButton5";
            radioButton5.UseVisualStyleBackColor = true;
            // 
            // splitContainer1
            // 
            resources.ApplyResources(splitContainer1, "splitContainer1");
            splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            splitContainer1.Panel1.Controls.Add(pictureBoxWaz);
            // 
            // splitContainer1.Panel2
            // 
            splitContainer1.Panel2.Controls.Add(button1);
            // 
            // pictureBoxWaz
            // 
            resources.ApplyResources(pictureBoxWaz, "pictureBoxWaz");
            pictureBoxWaz.Name = "pictureBoxWaz";
            pictureBoxWaz.TabStop = false;
            // 
            // button1
            // 
            resources.ApplyResources(button1, "button1");
            button1.Name = "button1";
            button1.UseVisualStyleBackColor = true;
            button1.Click += new System.EventHandler((sender, e) =>
            {
                RefreshLogImage();
            });
            // 
            // tabControl1
            // 
            tabControl1.Controls.Add(tabPageLog);
            tabControl1.Controls.Add(AllQsoPage);
            tabControl1.Controls.Add(tabPageMap);
            tabControl1.Controls.Add(tabPage1);
            tabControl1.Controls.Add(tabPageAwards);
            tabControl1.Controls.Add(tabPage9);
            resources.ApplyResources(tabControl1, "tabControl1");
            tabControl1.Name = "tabControl1";
            tabControl1.SelectedIndex = 0;
            // 
            // tabPageLog
            // 
            tabPageLog.Controls.Add(statisticControl);
            resources.ApplyResources(tabPageLog, "tabPageLog");
            tabPageLog.Name = "tabPageLog";
            tabPageLog.UseVisualStyleBackColor = true;
            // 
            // statisticControl
            // 
            resources.ApplyResources(statisticControl, "statisticControl");
            statisticControl.Name = "statisticControl";
            // 
            // AllQsoPage
            // 
            AllQsoPage.Controls.Add(galvoTraStatisticControlGrid);
            resources.ApplyResources(AllQsoPage, "AllQsoPage");
            AllQsoPage.Name = "AllQsoPage";
            AllQsoPage.UseVisualStyleBackColor = true;
            // 
            // galvoTraStatisticControlGrid
            // 
            resources.ApplyResources(galvoTraStatisticControlGrid, "galvoTraStatisticControlGrid");
            galvoTraStatisticControlGrid.Name = "galvoTraStatisticControlGrid";
            // 
            // tabPageMap
            // 
            tabPageMap.Controls.Add(splitContainer3);
            resources.ApplyResources(tabPageMap, "tabPageMap");
            tabPageMap.Name = "tabPageMap";
            tabPageMap.UseVisualStyleBackColor = true;
            // 
            // tabPage1
            // 
            tabPage1.Controls.Add(splitContainer1);
            resources.ApplyResources(tabPage1, "tabPage1");
            tabPage1.Name = "tabPage1";
            tabPage1.UseVisualStyleBackColor = true;
            // 
            // tabPageAwards
            // 
            tabPageAwards.Controls.Add(tabControl2);
            resources.ApplyResources(tabPageAwards, "tabPageAwards");
            tabPageAwards.Name = "tabPageAwards";
            tabPageAwards.UseVisualStyleBackColor = true;
            // 
            // tabControl2
            // 
            tabControl2.Controls.Add(tabPage2);
            tabControl2.Controls.Add(tabPage3);
            tabControl2.Controls.Add(tabPage4);
            tabControl2.Controls.Add(tabPage5);
            tabControl2.Controls.Add(tabPage6);
            tabControl2.Controls.Add(tabPage8);
            tabControl2.Controls.Add(tabPage7);
            resources.ApplyResources(tabControl2, "tabControl2");
            tabControl2.Name = "tabControl2";
            tabControl2.SelectedIndex = 0;
            // 
            // tabPage2
            // 
            tabPage2.Controls.Add(arrlAwardControl);
            resources.ApplyResources(tabPage2, "tabPage2");
            tabPage2.Name = "tabPage2";
            tabPage2.UseVisualStyleBackColor = true;
            // 
            // arrlAwardControl
            // 
            resources.ApplyResources(arrlAwardControl, "arrlAwardControl");
            arrlAwardControl.Name = "arrlAwardControl";
            // 
            // tabPage3
            // 
            tabPage3.Controls.Add(iotaAwardControl);
            resources.ApplyResources(tabPage3, "tabPage3");
            tabPage3.Name = "tabPage3";
            tabPage3.UseVisualStyleBackColor = true;
            // 
            // iotaAwardControl
            // 
            resources.ApplyResources(iotaAwardControl, "iotaAwardControl");
            iotaAwardControl.Name = "iotaAwardControl";
            // 
            // tabPage4
            // 
            tabPage4.Controls.Add(wasAwardControl);
            resources.ApplyResources(tabPage4, "tabPage4");
            tabPage4.Name = "tabPage4";
            tabPage4.UseVisualStyleBackColor = true;
            // 
            // wasAwardControl
            // 
            resources.ApplyResources(wasAwardControl, "wasAwardControl");
            wasAwardControl.Name = "wasAwardControl";
            // 
            // tabPage5
            // 
            tabPage5.Controls.Add(wazAwardControl);
            resources.ApplyResources(tabPage5, "tabPage5");
            tabPage5.Name = "tabPage5";
            tabPage5.UseVisualStyleBackColor = true;
            // 
            // wazAwardControl
            // 
            resources.ApplyResources(wazAwardControl, "wazAwardControl");
            wazAwardControl.Name = "wazAwardControl";
            // 
            // tabPage6
            // 
            tabPage6.Controls.Add(wacAwardControl);
            resources.ApplyResources(tabPage6, "tabPage6");
            tabPage6.Name = "tabPage6";
            tabPage6.UseVisualStyleBackColor = true;
            // 
            // wacAwardControl
            // 
            resources.ApplyResources(wacAwardControl, "wacAwardControl");
            wacAwardControl.Name = "wacAwardControl";
            // 
            // tabPage8
            // 
            tabPage8.Controls.Add(bratavexAwardControl);
            resources.ApplyResources(tabPage8, "tabPage8");
            tabPage8.Name = "tabPage8";
            tabPage8.UseVisualStyleBackColor = true;
            // 
            // bratavexAwardControl
            // 
            resources.ApplyResources(bratavexAwardControl, "bratavexAwardControl");
            bratavexAwardControl.Name = "bratavexAwardControl";
            // 
            // tabPage7
            // 
            tabPage7.Controls.Add(activationsAwardControl);
            resources.ApplyResources(tabPage7, "tabPage7");
            tabPage7.Name = "tabPage7";
            tabPage7.UseVisualStyleBackColor = true;
            // 
            // activationsAwardControl
            // 
            resources.ApplyResources(activationsAwardControl, "activationsAwardControl");
            activationsAwardControl.Name = "activationsAwardControl";
            // 
            // tabPage9
            // 
            tabPage9.Controls.Add(locatorAwardControl);
            resources.ApplyResources(tabPage9, "tabPage9");
            tabPage9.Name = "tabPage9";
            tabPage9.UseVisualStyleBackColor = true;
            // 
            // locatorAwardControl
            // 
            resources.ApplyResources(locatorAwardControl, "locatorAwardControl");
            locatorAwardControl.Name = "locatorAwardControl";
            locatorAwardControl.Load += arrlAwardControl_Load;
            // 
            // FormStatistics
            // 
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            Controls.Add(tabControl1);
            Name = "FormStatistics";
            FormClosing += (sender, e) => Storage.TheUserConfiguration.FormPositions.AddLocation(this);
            Load += FormStatistics_Load;
            Shown += tabControl1_Initialized;
            splitContainer3.Panel1.ResumeLayout(false);
            splitContainer3.Panel2.ResumeLayout(false);
            splitContainer3.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)splitContainer3).EndInit();
            splitContainer3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)pictureBoxArrl).EndInit();
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)splitContainer1).EndInit();
            splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)pictureBoxWaz).EndInit();
            tabControl1.ResumeLayout(false);
            tabPageLog.ResumeLayout(false);
            AllQsoPage.ResumeLayout(false);
            AllQsoPage.PerformLayout();
            tabPageMap.ResumeLayout(false);
            tabPage1.ResumeLayout(false);
            tabPageAwards.ResumeLayout(false);
            tabControl2.ResumeLayout(false);
            tabPage2.ResumeLayout(false);
            tabPage3.ResumeLayout(false);
            tabPage4.ResumeLayout(false);
            tabPage5.ResumeLayout(false);
            tabPage6.ResumeLayout(false);
            tabPage8.ResumeLayout(false);
            tabPage7.ResumeLayout(false);
            tabPage9.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion
    }
}
