/*
 * Holds the communicator window's controls and worker state, and the handlers that carry storage,
 * log and client events back onto the form thread. Events raised on other threads go through
 * RunOnFormThread, which posts them to the form with BeginInvoke and drops them while there is no
 * handle or once the form is disposed. The fldigi worker polls the TX state once a second while
 * StorageFile.FlDigi2Log4OMRunning is set. It shares that flag with other code: the worker raises
 * it at start and clears it after a failed poll and on completion.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using Log4OmCommunicator.BL;
using Log4OmCommunicator.Common;
using Log4OmCommunicator.Storage;
using WebCamLib;

public sealed partial class CommunicatorForm : ScalingSplitForm
{
    #region Fields

    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.SplitContainer splitContainer1;
    private System.Windows.Forms.PictureBox pictureBox2;
    private System.Windows.Forms.Label label9;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.TextBox hrdLogUploadCodeBox;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.TextBox hrdLogUserBox;
    private System.Windows.Forms.Button settingsButton;
    private System.Windows.Forms.Button stopButton;
    private System.Windows.Forms.Button startButton2;
    private System.Windows.Forms.Label deviceLabel;
    private System.Windows.Forms.ComboBox deviceComboBox;
    private System.Windows.Forms.TabControl mainTabControl;
    private System.Windows.Forms.TabPage mainTabPage;
    private System.Windows.Forms.GroupBox mainGroupBox;
    private System.Windows.Forms.GroupBox servicesGroupBox;
    private System.Windows.Forms.Label n1mmLabel;
    private System.Windows.Forms.PictureBox N1MMIcon;
    private System.Windows.Forms.Label qarTestLabel;
    private System.Windows.Forms.PictureBox QarTestIcon;
    private System.Windows.Forms.Button FlDigiReceiveButton;
    private System.Windows.Forms.Button FlDigiSendButton;
    private System.Windows.Forms.Button reconnectTcpButton;
    private System.Windows.Forms.Label flDigi2LogLabel;
    private System.Windows.Forms.PictureBox FlDigi2LogIcon;
    private System.Windows.Forms.Label log4OmFlDigiLabel;
    private System.Windows.Forms.PictureBox Log4OmFlDigiIcon;
    private System.Windows.Forms.Label tcpLabel;
    private System.Windows.Forms.PictureBox TcpIcon;
    private System.Windows.Forms.CheckBox debugModeCheckBox;
    private System.Windows.Forms.GroupBox radioStatusGroupBox;
    private System.Windows.Forms.Label logModeCaptionLabel;
    private System.Windows.Forms.Label LogModeLabel;
    private System.Windows.Forms.Label frequencyCaptionLabel;
    private System.Windows.Forms.Label catStatusCaptionLabel;
    private System.Windows.Forms.Label FrequencyLabel;
    private System.Windows.Forms.Label CatStatusLabel;
    private System.Windows.Forms.Label bandCaptionLabel;
    private System.Windows.Forms.Label BandLabel;
    private System.Windows.Forms.Label modeCaptionLabel;
    private System.Windows.Forms.Label ModeLabel;
    private System.Windows.Forms.CheckBox autoStartCheckBox;
    private System.Windows.Forms.Button shutdownButton;
    private System.Windows.Forms.Button startButton;
    private System.Windows.Forms.TabPage controlTabPage;
    private System.Windows.Forms.TabPage logTabPage;
    private System.Windows.Forms.ListBox logListBox;
    private System.Windows.Forms.Timer adifMonitorTimer;
    private System.Windows.Forms.StatusStrip statusStrip;
    private System.Windows.Forms.ToolStripStatusLabel statusLabel;
    private System.Windows.Forms.NotifyIcon trayIcon;
    private System.Windows.Forms.ContextMenuStrip trayMenu;
    private System.Windows.Forms.ToolStripMenuItem trayShowMenuItem;
    private System.Windows.Forms.ToolStripMenuItem trayExitMenuItem;
    private System.Windows.Forms.MenuStrip mainMenu;
    private System.Windows.Forms.ToolStripMenuItem optionsMenuItem;
    private System.Windows.Forms.ToolStripMenuItem settingsMenuItem;
    private System.Windows.Forms.ToolStripSeparator optionsSeparator;
    private System.Windows.Forms.ToolStripMenuItem exitMenuItem;
    private System.Windows.Forms.ToolStripMenuItem connectionMenuItem;
    private System.Windows.Forms.ToolStripMenuItem firstDialogMenuItem;
    private System.Windows.Forms.ToolStripSeparator connectionSeparator;
    private System.Windows.Forms.ToolStripMenuItem autoSendMenuItem;
    private System.Windows.Forms.ToolStripMenuItem secondDialogMenuItem;
    private System.Windows.Forms.ToolStripMenuItem fifthDialogMenuItem;
    private System.Windows.Forms.ToolStripMenuItem environmentMenuItem;
    private System.Windows.Forms.ToolStripMenuItem thirdDialogMenuItem;
    private System.Windows.Forms.ToolStripMenuItem fourthDialogMenuItem;
    private System.Windows.Forms.ToolStripMenuItem logItemMenuItem;
    private System.Windows.Forms.ToolStripMenuItem queueMenuItem;
    private System.Windows.Forms.ToolStripSeparator logItemSeparator;
    private System.Windows.Forms.ToolStripMenuItem mappingMenuItem;
    private System.Windows.Forms.Timer fldigiTimer;
    private System.Windows.Forms.Label udpLabel;
    private System.Windows.Forms.PictureBox UdpIcon;

    private BackgroundWorker adifImportWorker;
    private AdifMonitorManagement adifMonitorManager;
    private BackgroundWorker flDigiImportWorker;
    private BackgroundWorker flDigiWorker;

    private Device[] devices;
    private Device selectedDevice;
    /// <summary>
    /// This is a WinForms timer, so its Tick handler runs on the form thread, unlike the events
    /// handled below.
    /// </summary>
    private readonly System.Windows.Forms.Timer uploadTimer = new System.Windows.Forms.Timer();
    private readonly Stopwatch uploadStopwatch = new Stopwatch();
    private double uploadDurationSeconds = 1d;

    #endregion

    public CommunicatorForm()
    {
        InitializeComponent();
    }

    #region Handlers of the storage, log and client events

    // These events come from socket, timer and listener threads; the form updates itself on its
    // own thread.
    private void RunOnFormThread(Action action)
    {
        // BeginInvoke throws without a window handle, so events that arrive before the handle
        // exists or after disposal are dropped, not queued.
        if (IsHandleCreated && !IsDisposed)
        {
            // BeginInvoke only posts the action, so the socket or timer thread does not wait for
            // the form. The action runs later, with whatever state the form has by then.
            BeginInvoke(action);
        }
    }

    private void OnDebugLogUpdated(string logLine)
    {
        // The lambda captures the line, so each event adds its own line even when several are
        // queued.
        RunOnFormThread(() => AddItemToListBox(logListBox, logLine));
    }

    private void OnRigInformationUpdated()
    {
        RunOnFormThread(() => UpdateStatusLabels(this, EventArgs.Empty));
    }

    private void OnQsoInformationUpdated()
    {
        // Rig updates and QSO updates both refresh the same status labels.
        RunOnFormThread(() => UpdateStatusLabels(this, EventArgs.Empty));
    }

    private void OnPollerStatusUpdated()
    {
        RunOnFormThread(() => UpdateIndicators(this, EventArgs.Empty));
    }

    private void OnTcpClientStatusChanged(string clientSocketState)
    {
        RunOnFormThread(() => statusLabel.Text = clientSocketState);
    }

    #endregion

    /// <summary>
    /// The logbook imports ADIF text only with a header; a single record gets an empty one.
    /// </summary>
    private static string WithAdifHeader(string adif)
    {
        // ToUpper makes the search case-insensitive and finds <EOH> anywhere in the text, but the
        // input itself is returned unchanged. For example, "<CALL:4>K1AB<EOR>" becomes
        // "<EOH><CALL:4>K1AB<EOR>", while text that holds "<eoh>" passes as it is. A null argument
        // throws.
        return adif.ToUpper().Contains("<EOH>") ? adif : "<EOH>" + adif;
    }

    #region fldigi TX state worker

    /// <summary>
    /// Polls fldigi's TX state every second and reports it as progress (a bool). A failed poll
    /// clears the fldigi-to-log flag and polling pauses until the receive button sets it again.
    /// </summary>
    private void BackgroundWorkerFldigiLog4OM_DoWork(object sender, DoWorkEventArgs e)
    {
        var worker = (BackgroundWorker)sender;
        // The flag is raised here, so polling starts on the first pass without any other code
        // setting it.
        StorageFile.FlDigi2Log4OMRunning = true;
        while (!worker.CancellationPending)
        {
            // While the flag is cleared, the loop keeps sleeping and checking for cancellation. It
            // can still be stopped, and it resumes polling as soon as the flag is set again.
            if (StorageFile.FlDigi2Log4OMRunning)
            {
                try
                {
                    // The bool goes to the ProgressChanged handler, which BackgroundWorker raises
                    // on the synchronization context captured when the worker was started.
                    worker.ReportProgress(0, FldigiManagement.IsTransmitting());
                }
                catch (Exception ex)
                {
                    // Any exception from the poll or from the report stops polling until the flag
                    // is set again, but the loop itself keeps running.
                    StorageFile.FlDigi2Log4OMRunning = false;
                    LogWriter.Write("Fldigi TX state", ex);
                }
            }
            // The one-second sleep paces the polls and also sets the delay, so a cancel request is
            // seen up to about a second after it is made.
            Thread.Sleep(1000);
        }
        // Marks the run as cancelled, so RunWorkerCompleted sees Cancelled set, and reading Result
        // there would throw.
        e.Cancel = true;
    }

    private void BackgroundWorkerFldigiLog4OM_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
        // Clears the flag however the loop ended, so other code does not see fldigi-to-log as
        // active after the worker stops.
        StorageFile.FlDigi2Log4OMRunning = false;
    }

    #endregion
}
