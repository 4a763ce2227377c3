/*
 * Shows a dialog that collects an output file, a title, a station callsign, a work mode and a
 * From/To range, then passes a QSO log to PrintManagement.PrintLogbook. The log comes from one of
 * three sources, depending on the constructor: a log passed in, the current database's log loaded
 * at construction, or a fresh query run when OK is pressed that sorts by QSODate and then TimeOn.
 * On load, the title is filled from the filter string and the callsign from the user
 * configuration. On closing, the form position is saved. Exceptions go to LogWriter and are shown
 * in a message box only in debug mode, except print failures, which are always reported.
 */
using System;
using System.Windows.Forms;
using GalvoTra.Common;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Storage;

namespace LogOMUI
{
    /// <summary>
    /// PrintLogbookForm
    /// </summary>
    public sealed class PrintLogbookForm : FormBase
    {
        /// <summary>
        /// When true, OKButton_Click replaces qsoList with a sorted database query before printing.
        /// The parameterless constructor sets it, and so does a failed load in the filter-only
        /// constructor; a successful load there leaves it false.
        /// </summary>
        private bool newQudFlag;

        private System.ComponentModel.IContainer components;
        private Button SelectFileButton;
        private TextBox FileNameTextBox;
        private Label FileNameLabel;
        private CheckBox TranslateCheckBox;
        private Button OKButton;
        private TextBox TitleTextBox;
        private Label TitleLabel;
        private StatusStrip StatusStrip;
        private ToolStripStatusLabel CountTextLabel;
        private ToolStripStatusLabel CountLabel;
        private GroupBox WorkModeGroupBox;
        private RadioButton workModeDX;
        private RadioButton workModeMVP;
        private RadioButton workModeSummary;
        private TextBox StationCallTextBox;
        private Label StationCallLabel;
        private NumericUpDown FromBox;
        private Label FromLabel;
        private Label ToLabel;
        private NumericUpDown ToBox;

        /// <summary>
        /// Starts as an empty Log, so a failed database load in the filter-only constructor still
        /// leaves an object whose Count can be read.
        /// </summary>
        private Log qsoList = new Log();
        /// <summary>
        /// Copied into TitleTextBox on load, so the filter text becomes the default title.
        /// </summary>
        private string filter = string.Empty;

        /// <summary>
        /// konstruktor
        /// </summary>
        public PrintLogbookForm()
        {
            this.InitializeComponent();
            this.newQudFlag = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PrintLogbookForm"/> class.
        /// </summary>
        /// <param name="qsoList">PN der QSOs</param>
        public PrintLogbookForm(Log qsoList, string filter)
        {
            this.InitializeComponent();
            this.newQudFlag = false;
            this.qsoList = qsoList;
            this.filter = filter;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PrintLogbookForm"/> class.
        /// </summary>
        public PrintLogbookForm(string filter)
        {
            this.InitializeComponent();
            this.filter = filter;

            try
            {
                // If this throws, qsoList keeps its empty default, and the flag set in the catch
                // makes OK reload the log with sorting.
                this.qsoList = DatabaseManagement.CurrentDatabase.GetLog();
            }
            catch
            {
                this.newQudFlag = true;
            }
        }

        /// <summary>
        /// //SelectFileButton_Click
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Eventargs</param>
        private void SelectFileButton_Click(object sender, EventArgs e)
        {
            try
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog();

                try
                {
                    // HTML is listed first, so it is the preselected file type.
                    saveFileDialog.Filter = "Html |*.html;*.htm|Text |*.txt| All files|*.*";
                    saveFileDialog.DefaultExt = ".html";

                    // Cancelling leaves the current file name untouched; the finally below still
                    // disposes the dialog.
                    if (saveFileDialog.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }

                    this.FileNameTextBox.Text = saveFileDialog.FileName;
                }
                finally
                {
                    ((IDisposable)saveFileDialog).Dispose();
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                if (Storage.DebugMode)
                {
                    MessageBox.Show(ex.Message, "GalvoTra --> Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// OKButton_Click
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Eventargs</param>
        private void OKButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Both checks return before anything is printed and leave the empty box red; the
                // red colour is cleared only once both fields are filled in.
                if (FileNameTextBox.Text == string.Empty)
                {
                    FileNameTextBox.BackColor = System.Drawing.Color.Red;
                    SelectFileButton.Focus();
                    return;
                }

                if (StationCallTextBox.Text == string.Empty)
                {
                    StationCallTextBox.Focus();
                    StationCallTextBox.BackColor = System.Drawing.Color.Red;
                    return;
                }

                FileNameTextBox.BackColor = System.Drawing.SystemColors.Window;
                StationCallTextBox.BackColor = System.Drawing.SystemColors.Window;

                if (this.newQudFlag)
                {
                    // The two sort keys apply in order: QSODate ascending, then TimeOn ascending.
                    // For example, two QSOs on the same date are listed by their start time.
                    SortParameters sortParameters = new SortParameters();
                    SortParameter sortParameter = new SortParameter();

                    sortParameter.OrderBy = "QSODate";
                    sortParameter.OrderType = "ASC";
                    sortParameters.Add(sortParameter);
                    sortParameter = new SortParameter();

                    sortParameter.OrderBy = "TimeOn";
                    sortParameter.OrderType = "ASC";
                    sortParameters.Add(sortParameter);

                    this.qsoList = DatabaseManagement.CurrentDatabase.GetLog(sortParameters);
                }

                try
                {
                    // The count is read inside a try, so a log that cannot be counted shows 0 in
                    // the status strip instead of aborting the print.
                    this.CountLabel.Text = this.qsoList.Count.ToString();
                }
                catch
                {
                    this.CountLabel.Text = "0";
                }

                // Maps the radio buttons to the mode number: Summary is 1, MVP is 2 and DX is 3.
                // It stays 1 if none is checked, and Summary is the button checked at startup.
                int workMode = 1;
                if (this.workModeSummary.Checked)
                {
                    workMode = 1;
                }
                else if (this.workModeMVP.Checked)
                {
                    workMode = 2;
                }
                else if (this.workModeDX.Checked)
                {
                    workMode = 3;
                }

                // The finally below resets the cursor, whether printing succeeds or throws.
                this.Cursor = Cursors.WaitCursor;

                // From and To are decimals cast to int. FromBox allows 1 to 10000 and ToBox 1 to
                // 1000000, and both start at 1. The order of the two values is not compared here.
                new PrintManagement().PrintLogbook(this.qsoList, this.FileNameTextBox.Text, this.TranslateCheckBox.Checked, this.TitleTextBox.Text, this.StationCallTextBox.Text, workMode, (int)this.FromBox.Value, (int)this.ToBox.Value);

                MessageBox.Show(Storage.TheResourceStrings.GetString("LID_PrintOK"), "LID_PrintText", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                if (Storage.DebugMode)
                {
                    // In debug mode the exception text is appended after a blank line; otherwise
                    // only the resource message is shown.
                    MessageBox.Show(Storage.TheResourceStrings.GetString("LID_PrintFail") + "\r\n\r\n" + ex.Message, "GalvoTra --> Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    MessageBox.Show(Storage.TheResourceStrings.GetString("LID_PrintFail"), "GalvoTra --> Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Form wird geladen
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Eventargs</param>
        private void PrintLogbookForm_Load(object sender, EventArgs e)
        {
            // Applies the saved form status; PrintLogbookForm_FormClosing stores the location
            // again with AddLocation. This call sits outside the try, so an exception from it is
            // not caught here.
            Storage.TheUserConfiguration.FormPositions.UpdateFormStatus(this);

            try
            {
                this.TitleTextBox.Text = this.filter;
                // The callsign is prefilled from the user configuration and must stay non-empty
                // for OKButton_Click to print.
                this.StationCallTextBox.Text = Storage.TheUserConfiguration.Station_callsign;
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                if (Storage.DebugMode)
                {
                    MessageBox.Show(ex.Message, "GalvoTra --> Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Form wird geschlossen
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">FormClosingEventArgs</param>
        private void PrintLogbookForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            Storage.TheUserConfiguration.FormPositions.AddLocation(this);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing">true, if managed resources are released</param>
        protected override void Dispose(bool disposing)
        {
            // components holds designer-created components that need disposing; only managed
            // disposal releases them, and the base class handles the rest.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// InitializeComponent
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrintLogbookForm));
            this.SelectFileButton = new Button();
            this.FileNameTextBox = new TextBox();
            this.FileNameLabel = new Label();
            this.TranslateCheckBox = new CheckBox();
            this.OKButton = new Button();
            this.TitleTextBox = new TextBox();
            this.TitleLabel = new Label();
            this.StatusStrip = new StatusStrip();
            this.CountTextLabel = new ToolStripStatusLabel();
            this.CountLabel = new ToolStripStatusLabel();
            this.WorkModeGroupBox = new GroupBox();
            this.workModeDX = new RadioButton();
            this.workModeMVP = new RadioButton();
            this.workModeSummary = new RadioButton();
            this.StationCallTextBox = new TextBox();
            this.StationCallLabel = new Label();
            this.FromBox = new NumericUpDown();
            this.FromLabel = new Label();
            this.ToLabel = new Label();
            this.ToBox = new NumericUpDown();
            this.StatusStrip.SuspendLayout();
            this.WorkModeGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.FromBox).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.ToBox).BeginInit();
            this.SuspendLayout();

            // SelectFileButton
            resources.ApplyResources(this.SelectFileButton, "SelectFileButton");
            this.SelectFileButton.Name = "SelectFileButton";
            this.SelectFileButton.UseVisualStyleBackColor = true;
            this.SelectFileButton.Click += new EventHandler(this.SelectFileButton_Click);

            // FileNameTextBox
            resources.ApplyResources(this.FileNameTextBox, "FileNameTextBox");
            this.FileNameTextBox.Name = "FileNameTextBox";

            // FileNameLabel
            resources.ApplyResources(this.FileNameLabel, "FileNameLabel");
            this.FileNameLabel.Name = "FileNameLabel";

            // TranslateCheckBox
            resources.ApplyResources(this.TranslateCheckBox, "TranslateCheckBox");
            this.TranslateCheckBox.Checked = true;
            this.TranslateCheckBox.CheckState = CheckState.Checked;
            this.TranslateCheckBox.Name = "TranslateCheckBox";
            this.TranslateCheckBox.UseVisualStyleBackColor = true;

            // OKButton
            this.OKButton.BackgroundImage = ImageResources.GetImage189();
            resources.ApplyResources(this.OKButton, "OKButton");
            this.OKButton.Name = "OKButton";
            this.OKButton.UseVisualStyleBackColor = true;
            this.OKButton.Click += new EventHandler(this.OKButton_Click);

            // TitleTextBox
            resources.ApplyResources(this.TitleTextBox, "TitleTextBox");
            this.TitleTextBox.Name = "TitleTextBox";

            // TitleLabel
            resources.ApplyResources(this.TitleLabel, "TitleLabel");
            this.TitleLabel.Name = "TitleLabel";

            // StatusStrip
            this.StatusStrip.Items.AddRange(new ToolStripItem[] { this.CountTextLabel, this.CountLabel });
            resources.ApplyResources(this.StatusStrip, "StatusStrip");
            this.StatusStrip.Name = "StatusStrip";

            // CountTextLabel
            this.CountTextLabel.Name = "CountTextLabel";
            resources.ApplyResources(this.CountTextLabel, "CountTextLabel");

            // CountLabel
            this.CountLabel.Name = "CountLabel";
            resources.ApplyResources(this.CountLabel, "CountLabel");

            // WorkModeGroupBox
            this.WorkModeGroupBox.Controls.Add(this.workModeDX);
            this.WorkModeGroupBox.Controls.Add(this.workModeMVP);
            this.WorkModeGroupBox.Controls.Add(this.workModeSummary);
            this.WorkModeGroupBox.Controls.Add(this.StationCallTextBox);
            this.WorkModeGroupBox.Controls.Add(this.StationCallLabel);
            resources.ApplyResources(this.WorkModeGroupBox, "WorkModeGroupBox");
            this.WorkModeGroupBox.Name = "WorkModeGroupBox";
            this.WorkModeGroupBox.TabStop = false;

            // workModeDX
            resources.ApplyResources(this.workModeDX, "workModeDX");
            this.workModeDX.Name = "workModeDX";
            this.workModeDX.UseVisualStyleBackColor = true;

            // workModeMVP
            resources.ApplyResources(this.workModeMVP, "workModeMVP");
            this.workModeMVP.Name = "workModeMVP";
            this.workModeMVP.UseVisualStyleBackColor = true;

            // workModeSummary
            resources.ApplyResources(this.workModeSummary, "workModeSummary");
            this.workModeSummary.Checked = true;
            this.workModeSummary.Name = "workModeSummary";
            this.workModeSummary.TabStop = true;
            this.workModeSummary.UseVisualStyleBackColor = true;

            // StationCallTextBox
            resources.ApplyResources(this.StationCallTextBox, "StationCallTextBox");
            this.StationCallTextBox.Name = "StationCallTextBox";

            // StationCallLabel
            resources.ApplyResources(this.StationCallLabel, "StationCallLabel");
            this.StationCallLabel.Name = "StationCallLabel";

            // FromBox
            resources.ApplyResources(this.FromBox, "FromBox");
            this.FromBox.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.FromBox.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.FromBox.Name = "FromBox";
            this.FromBox.Value = new decimal(new int[] { 1, 0, 0, 0 });

            // FromLabel
            resources.ApplyResources(this.FromLabel, "FromLabel");
            this.FromLabel.Name = "FromLabel";

            // ToLabel
            resources.ApplyResources(this.ToLabel, "ToLabel");
            this.ToLabel.Name = "ToLabel";

            // ToBox
            resources.ApplyResources(this.ToBox, "ToBox");
            this.ToBox.Maximum = new decimal(new int[] { 1000000, 0, 0, 0 });
            this.ToBox.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.ToBox.Name = "ToBox";
            this.ToBox.Value = new decimal(new int[] { 1, 0, 0, 0 });

            // PrintLogbookForm
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.LightSteelBlue;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.ToLabel);
            this.Controls.Add(this.ToBox);
            this.Controls.Add(this.FromLabel);
            this.Controls.Add(this.FromBox);
            this.Controls.Add(this.WorkModeGroupBox);
            this.Controls.Add(this.StatusStrip);
            this.Controls.Add(this.TitleLabel);
            this.Controls.Add(this.TitleTextBox);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.TranslateCheckBox);
            this.Controls.Add(this.SelectFileButton);
            this.Controls.Add(this.FileNameTextBox);
            this.Controls.Add(this.FileNameLabel);
            this.DoubleBuffered = true;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MinimizeBox = false;
            this.Name = "PrintLogbookForm";
            this.FormClosing += new FormClosingEventHandler(this.PrintLogbookForm_FormClosing);
            this.Load += new EventHandler(this.PrintLogbookForm_Load);
            this.Shown += (sender, e) => this.Fix(this);
            this.StatusStrip.ResumeLayout(false);
            this.StatusStrip.PerformLayout();
            this.WorkModeGroupBox.ResumeLayout(false);
            this.WorkModeGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this.FromBox).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.ToBox).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
