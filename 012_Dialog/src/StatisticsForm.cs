/*
 * Lists the communicator's status values, read from StorageFile, in a two-column view that a timer
 * rebuilds once a second while the form is open. Each refresh clears every row and adds them all
 * again between BeginUpdate and EndUpdate, turning each value into text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Log4OmCommunicator.Storage;

/// <summary>
/// Shows what the communicator is doing: the notification queues, the services that run and the
/// rig state last received from the logbook. Refreshes every second while open.
/// </summary>
public sealed class StatisticsForm : ScalingSplitForm
{
    private readonly ListView statisticsList = new ListView();
    /// <summary>
    /// This is the Windows Forms timer, so Tick runs on the UI thread and ShowStatistics can touch
    /// the ListView directly; 1000 ms gives the one-second refresh.
    /// </summary>
    private readonly Timer refreshTimer = new Timer { Interval = 1000 };

    public StatisticsForm()
    {
        Text = "Statistics";
        ClientSize = new Size(360, 300);
        MinimizeBox = false;
        statisticsList.View = View.Details;
        statisticsList.Dock = DockStyle.Fill;
        statisticsList.Columns.Add("Item", 200);
        statisticsList.Columns.Add("Value", 140);
        Controls.Add(statisticsList);

        // Filling once at Load, before the timer starts, keeps the list from staying empty during
        // the first second.
        Load += (sender, e) => { ShowStatistics(); refreshTimer.Start(); };
        refreshTimer.Tick += (sender, e) => ShowStatistics();
        FormClosed += (sender, e) => refreshTimer.Dispose();
    }

    private void ShowStatistics()
    {
        statisticsList.BeginUpdate();
        // Rows are rebuilt, not updated, so their order is exactly the order of the Add calls
        // below.
        statisticsList.Items.Clear();
        Add("Communicator running", StorageFile.CommunicatorRunning);
        Add("Connected to the logbook", StorageFile.TcpRunning);
        Add("E-mails queued", StorageFile.EmailList.Count);
        Add("Push notifications queued", StorageFile.PushList.Count);
        Add("QAR-Test listener", StorageFile.QarTestRunning);
        Add("N1MM listener", StorageFile.N1MMRunning);
        Add("ADIF listener", StorageFile.UdpRunning);
        Add("Log to fldigi", StorageFile.Log4OM2FlDigiRunning);
        Add("fldigi to log", StorageFile.FlDigi2Log4OMRunning);
        Add("fldigi transmitting", StorageFile.FldigiTx);
        Add("CAT connected", StorageFile.CatConnected);
        Add("Frequency", StorageFile.Frequency);
        Add("Band", StorageFile.Band);
        Add("Mode", StorageFile.Mode);
        Add("Selected callsign", StorageFile.SelectedCallsign);
        Add("ADIF file read position", StorageFile.TheProgramConfig.AdifMonitorForImportActualPosition);
        Add("fldigi log read position", StorageFile.TheProgramConfig.FlDigiMonitorForImportActualPosition);
        statisticsList.EndUpdate();
    }

    private void Add(string item, object value)
    {
        // Convert.ToString gives an empty string for null and formats with the current culture, so
        // a decimal frequency shows the user's decimal separator.
        statisticsList.Items.Add(new ListViewItem(new[] { item, Convert.ToString(value) }));
    }
}
