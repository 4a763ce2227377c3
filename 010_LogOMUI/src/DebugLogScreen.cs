/*
 * Shows a live, capped list of log messages and lets the user write a line of their own into the
 * log. The form subscribes to LogWriterEventRaiser.DebugLogUpdatedEvent when it loads and
 * unsubscribes when it closes. Each event is marshalled to the UI thread, stamped with the UTC
 * time and level, and appended to the list. Text typed below the list is written at Debug level
 * between two identical marker lines.
 */
using System;
using System.Windows.Forms;
using GalvoTra.Common;
using GalvoTra.Storage;

namespace LogOMUI
{
    public sealed class DebugLogScreen : FormBase
    {
        // Methods
        public DebugLogScreen()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// Called from whatever thread is logging, so the work goes through Invoke, which blocks
        /// the caller until the UI thread has applied it. Once the list passes 1000 items the
        /// oldest is dropped before the new one is added, so it holds 1001 at most. The level name
        /// is padded to 10 characters so messages line up, e.g. Debug (5 letters) gets 5 spaces.
        /// </summary>
        private void OnDebugLogUpdated(string message, LogWriter.Log4OmLogLevel level) {
            this.Invoke(new EventHandler((object sender, EventArgs e) => {
                try {
                    this.lboDataLog.SuspendLayout();
                    if (this.lboDataLog.Items.Count > 1000) {
                        this.lboDataLog.Items.RemoveAt(0);
                    }
                    this.lboDataLog.Items.Add(DateTime.UtcNow.ToString() + ": " + level.ToString() + string.Empty.PadRight(10 - level.ToString().Length, ' ') + message);
                    if (this.lboDataLog.Items.Count > 0) {
                        this.lboDataLog.SetSelected(this.lboDataLog.Items.Count - 1, true);
                    }
                } finally {
                    this.lboDataLog.ResumeLayout();
                }
            } ));
        }

        /// <summary>
        /// Saves the window position and detaches the handler, so no further Invoke calls target
        /// this form once it is closing.
        /// </summary>
        private void DebugLogScreen_FormClosing(object sender, FormClosingEventArgs e)
        {
            Storage.TheUserConfiguration.FormPositions.AddLocation(this);
            LogWriterEventRaiser.DebugLogUpdatedEvent -= new LogWriterEventRaiser.DebugLogUpdatedHandler(OnDebugLogUpdated);
        }

        /// <summary>
        /// An empty box writes nothing. Otherwise the trimmed text is logged between two marker
        /// lines, and the box is cleared in the finally even if logging threw.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(this.txtDebugLine.Text))
                {
                    return;
                }
                LogWriter.Write(StringTable.ec(1076335277), LogWriter.Log4OmLogLevel.Debug);
                LogWriter.Write(this.txtDebugLine.Text.Trim(), LogWriter.Log4OmLogLevel.Debug);
                LogWriter.Write(StringTable.ec(1076335277), LogWriter.Log4OmLogLevel.Debug);
            }
            catch (Exception exception1)
            {
               LogWriter.Write(exception1);
            }
            finally
            {
                this.txtDebugLine.Text = string.Empty;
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DebugLogScreen));
            this.lboDataLog = new ListBox();
            this.splitContainer1 = new SplitContainer();
            this.label1 = new Label();
            this.txtDebugLine = new TextBox();
            this.button1 = new Button();
            ((System.ComponentModel.ISupportInitialize)this.splitContainer1).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            resources.ApplyResources(this.lboDataLog, StringTable.ec(1076335260));
            this.lboDataLog.FormattingEnabled = true;
            this.lboDataLog.Name = StringTable.ec(1076335260);
            resources.ApplyResources(this.splitContainer1, StringTable.ec(1076342409));
            this.splitContainer1.FixedPanel = FixedPanel.Panel2;
            this.splitContainer1.Name = StringTable.ec(1076342409);
            this.splitContainer1.Panel1.Controls.Add(this.lboDataLog);
            this.splitContainer1.Panel2.Controls.Add(this.button1);
            this.splitContainer1.Panel2.Controls.Add(this.txtDebugLine);
            this.splitContainer1.Panel2.Controls.Add(this.label1);
            resources.ApplyResources(this.label1, StringTable.ec(1076340228));
            this.label1.Name = StringTable.ec(1076340228);
            resources.ApplyResources(this.txtDebugLine, StringTable.ec(1076335245));
            this.txtDebugLine.Name = StringTable.ec(1076335245);
            this.button1.BackgroundImage = ImageResources.GetImage039();
            resources.ApplyResources(this.button1, StringTable.ec(1076335229));
            this.button1.DialogResult = DialogResult.OK;
            this.button1.Name = StringTable.ec(1076335229);
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            this.AutoScaleMode = AutoScaleMode.Inherit;
            resources.ApplyResources(this, StringTable.ec(1076339956));
            this.Controls.Add(this.splitContainer1);
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.Name = StringTable.ec(1076335219);
            this.FormClosing += new FormClosingEventHandler(this.DebugLogScreen_FormClosing);
            this.Load += new EventHandler((object sender, EventArgs e) => {
                Storage.TheUserConfiguration.FormPositions.UpdateFormStatus(this);
                LogWriterEventRaiser.DebugLogUpdatedEvent += new LogWriterEventRaiser.DebugLogUpdatedHandler(OnDebugLogUpdated);
            } );
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this.splitContainer1).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        // Fields
        private System.ComponentModel.IContainer components = null;
        private ListBox lboDataLog;
        private SplitContainer splitContainer1;
        private TextBox txtDebugLine;
        private Label label1;
        private Button button1;
    }
}
