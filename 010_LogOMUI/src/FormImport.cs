/*
 * Imports an ADIF file into the current logbook database in two background stages, showing
 * progress on two bars and collecting messages in a list. Start reads the whole file on the UI
 * thread and counts its records to size the first bar. A first worker then passes the text to
 * AdifManagement.ImportAdif, whose WorkedEvent advances that bar. When that worker yields a Log, a
 * second worker saves it to the current database, whose events drive the second bar and report the
 * final result. The file button stays disabled from Start until an error or the database's
 * completion event re-enables it.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using GalvoTra.Storage;

// ReSharper disable PossibleNullReferenceException

namespace LogOMUI
{
    /// <summary>
    /// Each Start replaces both worker fields with new instances, so nothing from an earlier run is
    /// reused.
    /// </summary>
    public sealed class FormImport : FormBase
    {
        #region FormImport control definitions

#pragma warning disable 169, 414

        #endregion

        #region FormImport member variables

        /// <summary>
        /// the importer
        /// </summary>
        private BackgroundWorker _importWorker;
        /// <summary>
        /// Created only inside the import worker's completion handler, and only when the import
        /// produced a Log.
        /// </summary>
        private BackgroundWorker _saveWorker;
        private System.ComponentModel.IContainer components;
        private Label LPath;
        private TextBox TxtFileLocation;
        /// <summary>
        /// File selection button; it is disabled while an import runs and re-enabled on each error
        /// path or when saving completes.
        /// </summary>
        private Button button1;
        private Label LFileLocation;
        private Label label3;
        private ProgressBar Progress1;
        /// <summary>
        /// Enabled only after a file is chosen in the dialog, and disabled again by ReadFile; it
        /// stays disabled until another file is selected.
        /// </summary>
        private Button btnStart;
        private Label lblProgress1;
        private Label lblProgress2;
        private ProgressBar Progress2;
        /// <summary>
        /// Receives non-empty messages from both the import and the save stage; OnSave writes its
        /// contents to a text file.
        /// </summary>
        private ListBox lstMessages;
        private CheckBox CbCheckDoubles;
        private Button button2;

        #endregion

        #region FormImport methods

        /// <summary>
        /// Constructor
        /// </summary>
        public FormImport()
        {
            // Besides building the controls, InitializeComponent wires the three button clicks to
            // SelectADIFDataLocation, OnStart and OnSave, and closes the form on load when
            // Storage.Connected is false.
            InitializeComponent();
        }

        private delegate Log ParseLogDelegate(string text);

        /// <summary>
        /// Substring count
        /// </summary>
        /// <param name="text"></param>
        /// <param name="pattern"></param>
        /// <returns></returns>
        public static int CountOccurrences(string text, string pattern)
        {
            // Counts non-overlapping, case-sensitive matches: after each hit the search resumes
            // just past it, so "aaaa" with pattern "aa" finds index 0, then index 2, and returns
            // 2.
            int count = 0;
            int i = 0;
            while ((i = text.IndexOf(pattern, i)) != -1)
            {
                i += pattern.Length;
                count++;
            }
            return count;
        }

        /// <summary>
        /// Select an ADIF file
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectADIFDataLocation(object sender, EventArgs e)
        {
            try
            {
                using (var fileDialog = new OpenFileDialog { Filter = Resources.FormImport_SelectADIFDataLocation_ADIF_Files__adi__ })
                {
                    // The status label and both bars are reset before the dialog opens, so
                    // progress from an earlier import is cleared even if the user cancels.
                    label3.Text = Resources.FormImport_SelectADIFDataLocation_Select_an_ADIF_file_;

                    Progress1.Value = 0;
                    Progress2.Value = 0;

                    // ReSharper disable once AssignNullToNotNullAttribute
                    if (fileDialog.ShowDialog() != DialogResult.OK) return;

                    // A cancelled dialog returns above, leaving the previous path and the Start
                    // button's state unchanged.
                    TxtFileLocation.Text = fileDialog.FileName;
                    btnStart.Enabled = true;
                }
            }
            catch { }
        }

        /// <summary>
        /// Click on start (start the import in a background worker)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnStart(object sender, EventArgs e)
        {
            // An empty path marks the box red and moves focus to the file button instead of
            // starting.
            if (string.IsNullOrEmpty(TxtFileLocation.Text))
            {
                TxtFileLocation.BackColor = Color.Red;
                button1.Focus();
                return;
            }
            // Restores the normal colour in case an earlier attempt had marked the box red.
            TxtFileLocation.BackColor = SystemColors.Window;

            LogWriter.Write(Resources.FormImport_OnStart_Importing_ADIF_file, LogWriter.Log4OmLogLevel.Info);

            ReadFile();
        }

        /// <summary>
        /// Read the ADIF file to import
        /// </summary>
        /// <returns></returns>
        private void ReadFile()
        {
            LogWriter.Write(Resources.FormImport_ReadFile_Reading_ADIF_file, LogWriter.Log4OmLogLevel.Info);

            Cursor = Cursors.WaitCursor;

            // Both buttons are disabled for the whole run, which prevents a second import from
            // starting while the workers are busy.
            btnStart.Enabled = false;
            button1.Enabled = false;

            try
            {
                string text = string.Empty;

                try
                {
                    // The whole file is read into memory with encoding detection by StreamReader;
                    // a read failure restores the cursor and the file button and returns.
                    using (var reader = new StreamReader(TxtFileLocation.Text))
                    {
                        text = reader.ReadToEnd();
                        reader.Close();
                    }
                }
                catch (Exception ex)
                {
                    LogWriter.Write(Storage.TheResourceStrings.GetString(Resources.FormImport_ReadFile_Progress_Error), ex);
                    MessageBox.Show(ex.Message, Storage.TheResourceStrings.GetString(Resources.FormImport_ReadFile_Progress_Error), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Cursor = Cursors.Default;
                    button1.Enabled = true;
                    return;
                }

                try
                {
                    var pat = @"<eor>";
                    // The record count is the number of pieces left after splitting on "<eor>" in
                    // any case, minus one, so text after the last end-of-record marker is not
                    // counted.
                    var list1 = Regex.Split(text.Replace("<EOH>", string.Empty), pat, RegexOptions.IgnoreCase | RegexOptions.Compiled);
                    // For example, "h<EOH>a<eor>b<EOR>\n" becomes "ha<eor>b<EOR>\n" and splits
                    // into "ha", "b" and "\n", giving 3 - 1 = 2. Header text only joins the first
                    // piece, so it never adds to the count. Only the upper-case "<EOH>" is
                    // removed, but a lower-case one would likewise stay in the first piece.
                    var recordCount = list1.Count() - 1;

                    Invoke(new Action(() =>
                        {
                            label3.Text = recordCount.ToString();
                            Refresh();
                        }));
                    // The bar's maximum is the estimated record count, and each import WorkedEvent
                    // adds one step toward it.
                    Progress1.Maximum = recordCount;

                    _importWorker = new BackgroundWorker();
                    _importWorker.DoWork += (sender, e) =>
                        {
                            try
                            {
                                var log = new Log();
                                var am = new AdifManagement();
                                am.WorkedEvent += WorkedEvent;
                                // The worker argument is the full file text passed at
                                // RunWorkerAsync, not the path. The checkbox state is read here on
                                // the worker thread and passed as the second argument.
                                log = am.ImportAdif((string)e.Argument, CbCheckDoubles.Checked, true, true);
                                // The handler is attached only around this call, so later imports
                                // do not stack duplicate subscriptions on Progress1.
                                am.WorkedEvent -= WorkedEvent;
                                e.Result = log;
                            }
                            catch(Exception ex)
                            {
                                LogWriter.Write("Error in Import", ex);
                                // A null result makes the completion handler return early, so the
                                // save stage never starts after a failed import. The UI is
                                // restored through Invoke because DoWork runs off the UI thread.
                                e.Result = null;
                                Invoke(new Action(() =>
                                    {
                                        MessageBox.Show(ex.Message, Storage.TheResourceStrings.GetString(Resources.FormImport_ReadFile_Error_importing_file), MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        Cursor = Cursors.Default;
                                        button1.Enabled = true;
                                    }));
                            }
                        };

                    // The worker is started from the UI thread, so BackgroundWorker raises this
                    // handler on that thread.
                    _importWorker.RunWorkerCompleted += (sender, e) =>
                    {
                        try
                        {
                            // Only a Log result continues to the save stage; any other result ends
                            // the run here.
                            if (e.Result == null || e.Result.GetType() != typeof(Log)) return;
                            LogWriter.Write("Saving logbook", LogWriter.Log4OmLogLevel.Info);

                            var log = (Log)e.Result;
                            Invoke(new Action(()=>
                                {
                                    // The save bar's maximum is the number of entries in the
                                    // imported log. On success, the completion handler later
                                    // copies this value into Storage.QsoNotInBackup.
                                    Progress2.Maximum = log.Count();
                                    Refresh();
                                }));
                            _saveWorker = new BackgroundWorker();
                            _saveWorker.DoWork += Save;
                            // The Log becomes the save worker's argument, and Save casts
                            // e.Argument back to Log.
                            _saveWorker.RunWorkerAsync(log);
                        }
                        catch(Exception ex)
                        {
                            LogWriter.Write("Error RunWorkerCompleted Import", ex);
                        }

                    };
                    // Starting the worker here returns at once, so ReadFile ends while the import
                    // is still running. The cursor and file button are restored later by the
                    // workers.
                    _importWorker.RunWorkerAsync(text);
                }
                catch (Exception ex)
                {
                    // Catches failures while splitting the text or setting up the worker, and
                    // restores the UI the same way as a read failure.
                    LogWriter.Write(Storage.TheResourceStrings.GetString(Resources.FormImport_ReadFile_Error_importing_file), ex);
                    MessageBox.Show(ex.Message, Storage.TheResourceStrings.GetString(Resources.FormImport_ReadFile_Error_importing_file), MessageBoxButtons.OK, MessageBoxIcon.Error);

                    Cursor = Cursors.Default;
                    button1.Enabled = true;
                }
            }
            catch
            {
                // Last-resort handler: it only restores the cursor and the file button, without
                // logging or showing a message.
                Cursor = Cursors.Default;
                button1.Enabled = true;
            }
        }

        delegate int SaveLogDelegate(Log log, AbstractDatabase db);
        private delegate void CompletionDelegate(bool result, object e);
        /// <summary>
        /// Save log
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Save(object sender, DoWorkEventArgs e)
        {
            // use current database, there is no need to import in an empty database
            // this allows to import in current log
            try
            {
                // Runs on the save worker's thread, so every UI change below goes through Invoke.
                LogWriter.Write(Resources.FormImport_Save_Saving_starts, LogWriter.Log4OmLogLevel.Info);

                // The database object is disposed after both SaveLog and RecalculateStatistics
                // have returned.
                using (var db = DatabaseManagement.GetCurrentDatabase())
                {
                    // update progress bar
                    db.WorkedEvent += (count, text) =>
                    {
                        // Each database WorkedEvent advances Progress2 by one step. Empty text
                        // still counts toward progress but adds no line to the message list.
                        var s = text;
                        try
                        {
                            Invoke(new Action(() =>
                                {
                                    Progress2.Increment(1);
                                    if (s.Length <= 0) return;
                                    lstMessages.SuspendLayout();
                                    lstMessages.Items.Add(s);
                                    lstMessages.ResumeLayout();
                                }));
                        }
                        catch { }
                    };

                    #region Done
                    db.OperationCompletedEvent += (result, o) =>
                        {
                            // This handler sets the cursor and file button back and shows the
                            // result; a false result shows the import error message instead of the
                            // done message.
                            var save_result = result;
                            Invoke(new Action(() =>
                                {
                                    // The cursor and the file button are restored here when the
                                    // database reports completion; if SaveLog throws before
                                    // raising the event, the outer handler restores them.
                                    Cursor = Cursors.Default;

                                    button1.Enabled = true;
                                    if (save_result)
                                    {
                                        LogWriter.Write(Resources.FormImport_ImportAdif_Saving_and_Recalculating+ @" DONE.", LogWriter.Log4OmLogLevel.Info);
                                        LogWriter.Write(@"--------------------------------", LogWriter.Log4OmLogLevel.Info);
                                        MessageBox.Show(Storage.TheResourceStrings.GetString(Resources.FormImport_Done_importing), Resources.FormImport_Done_title, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                        // Records how many log entries were just saved, taken from
                                        // the save bar's maximum set before the save started.
                                        Storage.QsoNotInBackup = Progress2.Maximum;
                                    }
                                    else
                                    {
                                        LogWriter.Write(Resources.FormImport_ImportAdif_Error_saving_and_calculating+" Exit.", LogWriter.Log4OmLogLevel.Info);
                                        LogWriter.Write(@"--------------------------------", LogWriter.Log4OmLogLevel.Info);
                                        MessageBox.Show(Storage.TheResourceStrings.GetString(Resources.FormImport_ReadFile_Imoort_Error), Resources.FormImport_ReadFile_Imoort_Error_title, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    }
                                }));
                        };
                    #endregion

                    // SaveLog runs synchronously on this worker thread; statistics are
                    // recalculated only after it returns.
                    db.SaveLog((Log)e.Argument);

                    try
                    {
                        LogWriter.Write(Resources.FormImport_Recalculatestatistics, LogWriter.Log4OmLogLevel.Info);
                        db.RecalculateStatistics();
                    }  
                    catch (Exception ex)
                    {
                         // A statistics failure is only logged and shows no dialog, so the import
                         // itself still counts as done.
                         LogWriter.Write(Resources.FormImport_Error_during_recalculate_statistics, ex);
                    }

                }
            }
            catch (Exception ex)
            {
                // Covers failures to open the current database or in SaveLog; the UI is restored
                // through Invoke because this runs on the worker thread.
                LogWriter.Write("error_ ", ex);
                Invoke(new Action(() =>
                    {
                        Cursor = Cursors.Default;
                        button1.Enabled = true;
                        MessageBox.Show(Storage.TheResourceStrings.GetString(Resources.FormImport_ReadFile_Imoort_Error), Resources.FormImport_ReadFile_Imoort_Error_title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }));
            }
        }

        /// <summary>
        /// Raised when an ADIF record is worked on
        /// </summary>
        /// <param name="count"></param>
        /// <param name="text"></param>
        private void WorkedEvent(int count, string text)
        {
            // Called from within ImportAdif on the import worker's thread, so the bar and list are
            // updated through Invoke. Each call advances Progress1 by one; empty text adds no
            // message.
            var s = text;

            try
            {
                Invoke(new Action(() =>
                    {
                        Progress1.Increment(1);
                        if (s.Length <= 0) return;
                        lstMessages.SuspendLayout();
                        lstMessages.Items.Add(s);
                        lstMessages.ResumeLayout();
                    }));
            }
            catch { }
        }

        /// <summary>
        /// When user click on button save
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSave(object sender, EventArgs e)
        {
            // With no messages there is nothing to export, so no save dialog is shown.
            if (lstMessages.Items.Count == 0) return;

            // Save the message widow to a txt file
            try
            {
                var fileDialog = new SaveFileDialog { Filter = Resources.FormImport_Txt_Files__txt__ };

                if (fileDialog.ShowDialog() == DialogResult.OK && lstMessages != null && lstMessages.Items != null && lstMessages.Items.Count > 0)
                {
                    // File.Create replaces any existing file of that name; each list item is
                    // written as one line using its ToString value.
                    using (var file = new StreamWriter(File.Create(fileDialog.FileName)))
                    {
                        foreach (var o in lstMessages.Items)
                        {
                            file.WriteLine(o.ToString());
                        }
                        file.Flush();
                    }
                }
            }
            catch (Exception ex)
            {
                // A failed export is only logged; the user sees no message.
                LogWriter.Write(Resources.FormImport_OnSave_Error_saving_ADT_file, ex);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Releases the designer component container before the base form disposes its
            // controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // ReSharper disable once RedundantNameQualifier
        // ReSharper disable once System.Diagnostics.CodeAnalysis.SuppressMessage
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability","CA1502", Justification = "Expected")]
        // ReSharper disable once RedundantNameQualifier
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability","CA1506", Justification = "Expected")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1505", Justification = "Expected")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502", Justification = "Expected")]
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormImport));
            LPath = new Label();
            TxtFileLocation = new TextBox();
            button1 = new Button();
            LFileLocation = new Label();
            label3 = new Label();
            Progress1 = new ProgressBar();
            btnStart = new Button();
            lblProgress1 = new Label();
            lblProgress2 = new Label();
            Progress2 = new ProgressBar();
            lstMessages = new ListBox();
            CbCheckDoubles = new CheckBox();
            button2 = new Button();
            this.SuspendLayout();
            // 
            // LPath
            // 
            resources.ApplyResources(LPath, "LPath");
            LPath.Name = "LPath";
            // 
            // TxtFileLocation
            // 
            resources.ApplyResources(TxtFileLocation, "TxtFileLocation");
            TxtFileLocation.Name = "TxtFileLocation";
            // 
            // button1
            // 
            resources.ApplyResources(button1, "button1");
            button1.Name = "button1";
            button1.UseVisualStyleBackColor = true;
            // 
            // LFileLocation
            // 
            resources.ApplyResources(LFileLocation, "LFileLocation");
            LFileLocation.Name = "LFileLocation";
            // 
            // label3
            // 
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
            // 
            // Progress1
            // 
            resources.ApplyResources(Progress1, "Progress1");
            Progress1.Name = "Progress1";
            Progress1.Step = 1;
            Progress1.Style = ProgressBarStyle.Continuous;
            // 
            // btnStart
            // 
            btnStart.BackgroundImage = ImageResources.GetImage077();
            resources.ApplyResources(btnStart, "btnStart");
            btnStart.Name = "btnStart";
            btnStart.UseVisualStyleBackColor = true;
            // 
            // lblProgress1
            // 
            resources.ApplyResources(lblProgress1, "lblProgress1");
            lblProgress1.Name = "lblProgress1";
            // 
            // lblProgress2
            // 
            resources.ApplyResources(lblProgress2, "lblProgress2");
            lblProgress2.Name = "lblProgress2";
            // 
            // Progress2
            // 
            resources.ApplyResources(Progress2, "Progress2");
            Progress2.Name = "Progress2";
            Progress2.Step = 1;
            Progress2.Style = ProgressBarStyle.Continuous;
            // 
            // lstMessages
            // 
            this.lstMessages.FormattingEnabled = true;
            resources.ApplyResources(lstMessages, "lstMessages");
            this.lstMessages.Name = "lstMessages";
            // 
            // CbCheckDoubles
            // 
            resources.ApplyResources(CbCheckDoubles, "CbCheckDoubles");
            this.CbCheckDoubles.ForeColor = Color.Red;
            this.CbCheckDoubles.Name = "CbCheckDoubles";
            this.CbCheckDoubles.UseVisualStyleBackColor = true;
            // 
            // button2
            // 
            button2.BackgroundImage = ImageResources.GetImage024();
            resources.ApplyResources(button2, "button2");
            button2.Name = "button2";
            button2.UseVisualStyleBackColor = true;
            // 
            // FormImport
            // 
            AutoScaleMode = AutoScaleMode.Inherit;
            BackColor = Color.LightSteelBlue;
            resources.ApplyResources(this, "$this");
            Controls.Add(button2);
            Controls.Add(CbCheckDoubles);
            Controls.Add(lstMessages);
            Controls.Add(lblProgress2);
            Controls.Add(Progress2);
            Controls.Add(lblProgress1);
            Controls.Add(btnStart);
            Controls.Add(Progress1);
            Controls.Add(label3);
            Controls.Add(LFileLocation);
            Controls.Add(button1);
            Controls.Add(TxtFileLocation);
            Controls.Add(LPath);
            this.DoubleBuffered = true;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormImport";
            FormClosing += (sender, args) => Storage.TheUserConfiguration.FormPositions.AddLocation(this);

            Load += (sender, args) =>
                {
                    Storage.TheUserConfiguration.FormPositions.UpdateFormStatus(this);
                    if (Storage.Connected) return;
                    MessageBox.Show("Connection to database lost", "Message", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    Close();
                };
            Shown += (sender, args) => Fix(this);
            button1.Click += SelectADIFDataLocation;
            btnStart.Click += OnStart;
            button2.Click += OnSave;
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
