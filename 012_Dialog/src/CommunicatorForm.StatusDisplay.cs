using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using BL = Log4OmCommunicator.BL;
using Common = Log4OmCommunicator.Common;
using LogLevel =
        Log4OmCommunicator.Common.LogWriter.Log4OmLogLevel;
using Storage = Log4OmCommunicator.Storage;
using TCPClient = Log4OmCommunicator.TCPClient;
using Shared = GalvoTra.Shared;

// ReSharper disable RedundantNameQualifier

public sealed partial class CommunicatorForm : ScalingSplitForm
{
    /// <summary>
    /// Display CAT state, band, mode and frequency from Log4OM.
    /// </summary>
    private void UpdateStatusLabels(object sender, EventArgs e)
    {
        if (Storage.StorageFile.CatConnected)
            CatStatusLabel.Text = "CAT on";
        else
            CatStatusLabel.Text = "CAT off";

        // The labels show the stored values as they are. Null or empty values leave the labels
        // blank.
        BandLabel.Text = Storage.StorageFile.Band;
        ModeLabel.Text = Storage.StorageFile.Mode;
        LogModeLabel.Text = Storage.StorageFile.ModeForLog;
        FrequencyLabel.Text = Storage.StorageFile.Frequency.ToString();

        // Check if we should send the frequency and mode to Fldigi (only if we are connected to it, and it is configured to be sent from Log4OM, and
        // the internal log4om is running).
        if (Storage.StorageFile.TheProgramConfig.FlDigiEnabled
            && Storage.StorageFile.TheProgramConfig.FlDigiSendFreq
            && Storage.StorageFile.Log4OM2FlDigiRunning)
        {
            // Fldigi takes the frequency as a double, and it gets the mode in its log form rather
            // than the rig mode.
            BL.FldigiManagement.SetFrequency(
                    (double)Storage.StorageFile.Frequency);
            BL.FldigiManagement.SetMode(
                    Storage.StorageFile.ModeForLog);
        }

        // Put freq ...
        if (Storage.StorageFile.TcpRunning
            && Storage.StorageFile.Frequency > 0)
            BL.TCPManagement.SendFrequency(
                Storage.StorageFile.Frequency);
    }

    /// <summary>
    /// Check all threads, and display the image accordingly.
    /// </summary>
    private void UpdateIndicators(object sender, EventArgs e)
    {
        // Any failure while swapping images is logged and swallowed, so one bad image update does
        // not escape the event handler.
        try
        {
            if (Storage.StorageFile.TcpRunning)
            {
                // TCP is active, show it.
                TcpIcon.Image = ImageResources.dje_qEMLD7333V6Q9FUT2LM6E5P7MTS_ejd();
                reconnectTcpButton.Visible = false;
            }
            else
            {
                // TCP is NOT active, show the inactive image.
                TcpIcon.Image = ImageResources.GetBitmap31();
                // The button is only shown while the communicator runs. When it is not running,
                // the button keeps whatever visibility it already had.
                if (Storage.StorageFile.CommunicatorRunning)
                    reconnectTcpButton.Visible = true;
            }

            if (Storage.StorageFile.Log4OM2FlDigiRunning)
            {
                // Log4OM to FLDigi is running ok.
                Log4OmFlDigiIcon.Image =
                        ImageResources.dje_qEMLD7333V6Q9FUT2LM6E5P7MTS_ejd();
                FlDigiSendButton.Visible = false;
            }
            else
            {
                // Log4OM to FLDigi is NOT runninng, show the inactive image.
                Log4OmFlDigiIcon.Image =
                        ImageResources.GetBitmap31();
                // Show the manual send button only when sending is configured, Fldigi is enabled
                // and the communicator runs. Otherwise its visibility is left unchanged.
                if (Storage.StorageFile.TheProgramConfig.
                    FlDigiSendFreq
                    && Storage.StorageFile.
                            CommunicatorRunning
                    && Storage.StorageFile.TheProgramConfig.
                            FlDigiEnabled)
                    FlDigiSendButton.Visible = true;
            }

            if (Storage.StorageFile.FlDigi2Log4OMRunning)
            {
                // FL Digi to Log4OM has communicated.
                FlDigi2LogIcon.Image =
                        ImageResources.dje_qEMLD7333V6Q9FUT2LM6E5P7MTS_ejd();
                FlDigiReceiveButton.Visible = false;
            }
            else
            {
                // FL Digi to Log4OM has NOT communicated - show the inactive image ...
                FlDigi2LogIcon.Image =
                        ImageResources.GetBitmap31();
                // Same rule as the send button, but gated on the receive setting.
                if (Storage.StorageFile.TheProgramConfig.
                    FlDigiReceiveFreq
                    && Storage.StorageFile.
                            CommunicatorRunning
                    && Storage.StorageFile.TheProgramConfig.
                            FlDigiEnabled)
                    FlDigiReceiveButton.Visible = true;
            }

            if (Storage.StorageFile.QarTestRunning)
                QarTestIcon.Image = ImageResources.dje_qEMLD7333V6Q9FUT2LM6E5P7MTS_ejd();
            else
                QarTestIcon.Image = ImageResources.GetBitmap31();

            if (Storage.StorageFile.N1MMRunning)
                N1MMIcon.Image = ImageResources.dje_qEMLD7333V6Q9FUT2LM6E5P7MTS_ejd();
            else
                N1MMIcon.Image = ImageResources.GetBitmap31();

            if (Storage.StorageFile.UdpRunning)
                UdpIcon.Image = ImageResources.dje_qEMLD7333V6Q9FUT2LM6E5P7MTS_ejd();
            else
                UdpIcon.Image = ImageResources.GetBitmap31();
        }
        catch (Exception ex)
        {
            Common.LogWriter.Write(ex);
        }
    }

    /// <summary>
    /// Write the value to the LogWindow
    /// </summary>
    private void AddItemToListBox(ListBox ListBox, string Item)
    {
        try
        {
            // Layout stays suspended while items are removed, added and selected, and the finally
            // block resumes it even if one of these steps throws.
            ListBox.SuspendLayout();

            // See if we should make sure the items in the listbox are not too many.
            if (ListBox.Items.Count > 200) ListBox.Items.RemoveAt(0);

            ListBox.Items.Add(Item);

            // Select the last item, will also scroll the ListBox to the bottom.
            if (ListBox.Items.Count > 0)
                ListBox.SetSelected(ListBox.Items.Count - 1, true);
        }
        finally
        {
            ListBox.ResumeLayout();
        }
    }

    public async void StartRunLog4OMUdpThreads()
    {
        // UDPService runs on a pool thread so the listener does not block the UI thread.
        await Task.Run(async () =>
            {
                // Each listener gets its own configured port and label string. All three share the
                // same second string.
                Log4OmCommunicator.BL.UDPListener.UDPService(
                    Storage.StorageFile.TheProgramConfig
                        .UdpQarIncomingPort,
                    StringTable.dje_qQG5LW5CHN5CW8G882J2ZHZ895S_ejd(-498979456),
                    StringTable.dje_qQG5LW5CHN5CW8G882J2ZHZ895S_ejd(-498979402)); //QAR
            });
    }

    public void StartRunN1mmThreads()
    {
        // The task is not awaited, so the method returns right away and failures inside the
        // listener do not reach the caller.
        Task.Run(() =>
            {
                Log4OmCommunicator.BL.UDPListener.UDPService(
                    Storage.StorageFile.TheProgramConfig
                        .UdpN1MMIncomingPort,
                    StringTable.dje_qQG5LW5CHN5CW8G882J2ZHZ895S_ejd(-498979419),
                    StringTable.dje_qQG5LW5CHN5CW8G882J2ZHZ895S_ejd(-498979402));
            });
    }

    // ReSharper disable once InconsistentNaming
    public void StartRunADIFThreads()
    {
        Task.Run(() =>
            {
                Log4OmCommunicator.BL.UDPListener.UDPService(
                    Storage.StorageFile.TheProgramConfig
                        .UdpAdifIncomingPort,
                    StringTable.dje_qQG5LW5CHN5CW8G882J2ZHZ895S_ejd(-498979496),
                    StringTable.dje_qQG5LW5CHN5CW8G882J2ZHZ895S_ejd(-498979402));
            });
    }

    // Fldigi tx or not.
    private void fldigiTx_TxOrRx(System.Object sender, System.ComponentModel.ProgressChangedEventArgs e)
    {
        // parse to bool
        var squelchFlag = bool.Parse(e.UserState.ToString());
        // Act only when the reported state differs from the stored one, so repeated reports of the
        // same state send no message and write no log line.
        if (squelchFlag != Storage.StorageFile.FldigiTx)
        {
            // Store the new state before sending, so later reports are compared against it.
            Storage.StorageFile.FldigiTx = squelchFlag;

            if (Storage.StorageFile.DebugMode)
                Common.LogWriter.Write("FLDigi Tx State is: " + squelchFlag, default(LogLevel));

            // Send message to all connected to Log4OM
            var theMessage = new Shared.TCPMessage
            {
                MessageType = Shared.MessageTypeEnum.RigStatusMessage,
                MessageAction = "CAT_INFO_UPDATE"
            };

            // Clients receive the new squelch flag together with the name of the sending program.
            theMessage.Items.Add(new Shared.TCPMessageItem("TX_ENABLED", squelchFlag));
            theMessage.Items.Add(new Shared.TCPMessageItem("Program", "Communicator"));

            // This is sent to every client connected through the TCP client manager, and only on a
            // state change.
            TCPClient.TCPClientManager.SendMessage(theMessage);
        }
    }
}
