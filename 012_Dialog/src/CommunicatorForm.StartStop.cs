/*
 * Starts and stops the communicator's background services from the main form, opens its settings
 * dialogs and saves a few form settings. StartCommunicator makes a new shared shutdown token,
 * connects the TCP client, then starts each service the config enables: UDP listeners on
 * thread-pool tasks, the TCP listener and rotator services, an ADIF monitor timer, notification
 * timers and a FlDigi worker. Most services sit in their own try block, so one failure is logged
 * and the rest still start. StopCommunicator cancels that token and stops the same pieces. Both
 * methods end by swapping the start and shutdown buttons and setting
 * StorageFile.CommunicatorRunning, which the reconnect and FlDigi handlers check before they act.
 */
using Log4OmCommunicator.BL;
using Log4OmCommunicator.Common;
using Log4OmCommunicator.Dialog;
using Log4OmCommunicator.Storage;
using Log4OmCommunicator.TCPClient;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

public sealed partial class CommunicatorForm : ScalingSplitForm
{
    /// <summary>
    /// Reuses an open ConfigurationForm if one exists, otherwise creates one, and shows it modally;
    /// any exception is logged, not rethrown. The type test is an exact match, so a subclass of
    /// ConfigurationForm would not be found. The other four dialog handlers follow the same
    /// pattern.
    /// </summary>
    private void OpenFirstDialog(object sender, EventArgs e)
    {
        try
        {
            LogWriter.Write("Configuration opening...", LogWriter.Log4OmLogLevel.Info);

            foreach (Form f in Application.OpenForms)
            {
                if (f.GetType() == typeof(ConfigurationForm))
                {
                    f.ShowDialog();
                    f.Activate();
                    return;
                }

            }

            // This is reached only when no open instance was found, and ShowDialog blocks this
            // handler until the user closes the form.
            ConfigurationForm conf = new ConfigurationForm();
            conf.ShowDialog();

        }
        catch (Exception ex) { LogWriter.Write(ex); }
    }

    /// <summary>
    /// Same reuse-or-create pattern as OpenFirstDialog, for StatisticsForm.
    /// </summary>
    private void OpenSecondDialog(object sender, EventArgs e)
    {
        try
        {
            LogWriter.Write("Statistics opening...", LogWriter.Log4OmLogLevel.Info);

            foreach (Form f in Application.OpenForms)
            {
                if (f.GetType() == typeof(StatisticsForm))
                {
                    f.ShowDialog();
                    f.Activate();
                    return;
                }
            }

            StatisticsForm stat = new StatisticsForm();
            stat.ShowDialog();

        }
        catch (Exception ex) { LogWriter.Write(ex); }
    }

    /// <summary>
    /// Same reuse-or-create pattern, for PstRotatorForm.
    /// </summary>
    private void OpenThirdDialog(object sender, EventArgs e)
    {
        try
        {
            LogWriter.Write("PstRotator opening...", LogWriter.Log4OmLogLevel.Info);

            foreach (Form f in Application.OpenForms)
            {
                if (f.GetType() == typeof(PstRotatorForm))
                {
                    f.ShowDialog();
                    f.Activate();
                    return;
                }
            }

            PstRotatorForm rotator = new PstRotatorForm();
            rotator.ShowDialog();
        }
        catch (Exception ex) { LogWriter.Write(ex); }
    }

    /// <summary>
    /// Same reuse-or-create pattern, for GrowlSmtpSettingsForm.
    /// </summary>
    private void OpenFourthDialog(object sender, EventArgs e)
    {
        try
        {
            LogWriter.Write("Growl and SMTP settings opening...", LogWriter.Log4OmLogLevel.Info);

            foreach (Form f in Application.OpenForms)
            {
                if (f.GetType() == typeof(GrowlSmtpSettingsForm))
                {
                    f.ShowDialog();
                    f.Activate();
                    return;
                }
            }

            GrowlSmtpSettingsForm notification = new GrowlSmtpSettingsForm();
            notification.ShowDialog();
        }
        catch (Exception ex) { LogWriter.Write(ex); }
    }

    /// <summary>
    /// Same reuse-or-create pattern, for FlDigiSettingsForm.
    /// </summary>
    private void OpenFifthDialog(object sender, EventArgs e)
    {
        try
        {
            LogWriter.Write("FlDigi settings opening...", LogWriter.Log4OmLogLevel.Info);

            foreach (Form f in Application.OpenForms)
            {
                if (f.GetType() == typeof(FlDigiSettingsForm))
                {
                    f.ShowDialog();
                    f.Activate();
                    return;
                }
            }

            FlDigiSettingsForm flDigi = new FlDigiSettingsForm();
            flDigi.ShowDialog();
        }
        catch (Exception ex) { LogWriter.Write(ex); }
    }

    /// <summary>
    /// Reconnects only while the communicator is running and the TCP flag shows the link down, so a
    /// press while stopped does nothing. It uses the same configured address and port as
    /// StartCommunicator.
    /// </summary>
    private void ReconnectTcpIfDown(object sender, EventArgs e)
    {
        try
        {
            if (!StorageFile.TcpRunning && StorageFile.CommunicatorRunning)
            {
                LogWriter.Write("Reconnecting to Log4OMServer...", LogWriter.Log4OmLogLevel.Info);
                TCPClientManager.Connect(StorageFile.TheProgramConfig.Log4OmServerAddress, StorageFile.TheProgramConfig.Log4OmServerTCPPort);
            }
        }
        catch (Exception ex) { LogWriter.Write(ex); }
    }

    /// <summary>
    /// Sets the send flag only when the communicator is running, FlDigi is enabled and the
    /// send-frequency option is on. Because it also checks that the flag is not already set,
    /// repeated events are no-ops.
    /// </summary>
    private void MarkFlDigiSendRunning(object sender, EventArgs e)
    {
        if (StorageFile.CommunicatorRunning && StorageFile.TheProgramConfig.FlDigiSendFreq && StorageFile.TheProgramConfig.FlDigiEnabled && !StorageFile.Log4OM2FlDigiRunning)
        {
            StorageFile.Log4OM2FlDigiRunning = true;
        }
    }

    /// <summary>
    /// Receive-side twin of MarkFlDigiSendRunning, gated on the receive-frequency option and the
    /// FlDigi2Log4OM flag.
    /// </summary>
    private void MarkFlDigiReceiveRunning(object sender, EventArgs e)
    {
        if (StorageFile.CommunicatorRunning && StorageFile.TheProgramConfig.FlDigiReceiveFreq && StorageFile.TheProgramConfig.FlDigiEnabled && !StorageFile.FlDigi2Log4OMRunning)
        {
            StorageFile.FlDigi2Log4OMRunning = true;
        }
    }

    /// <summary>
    /// Cancelling the shared token comes first, so work that observes it sees shutdown before each
    /// service is stopped one by one. StartCommunicator also calls this method from its catch, so
    /// it must cope with services that were only partly started.
    /// </summary>
    private void StopCommunicator()
    {
        try
        {
            Constants.ShutdownTokenSource.Cancel();

            StorageFile.QarTestRunning = false;
            StorageFile.UdpRunning = false;

            TCPManagement.StopListenerService();
            TCPManagement.StopPstRotatorService();

            adifMonitorTimer.Stop();

            NotificationManagement.StopEmailTimer();
            NotificationManagement.StopPushTimer();

            fldigiTimer.Stop();

            // The worker is null if FlDigi receive was never started or failed to start.
            // CancelAsync only requests cancellation, and this method does not wait for the worker
            // to finish.
            if (flDigiWorker != null)
            {
                if (flDigiWorker.IsBusy)
                {
                    flDigiWorker.CancelAsync();
                }
                
            }

            //FLDIGI
            FldigiManagement.Close();

            // Server Client
            //************************************************************
            TCPClientManager.Disconnect();

            StorageFile.WcfRunning = false;

            LogWriter.Write("Communicator Stopped!", LogWriter.Log4OmLogLevel.Info);
        }
        catch (Exception ex) { LogWriter.Write("Error while shutting down services.", ex); }
        finally
        {
            // These run in finally, so the buttons and the running flag are reset even if a stop
            // step throws, and the user can start again.
            startButton.Enabled = true;
            shutdownButton.Enabled = false;

            reconnectTcpButton.Visible = false;
            FlDigiReceiveButton.Visible = false;
            FlDigiSendButton.Visible = false;

            // From here on, the reconnect and FlDigi mark handlers do nothing.
            StorageFile.CommunicatorRunning = false;
        }
    }

    private void StartCommunicator()
    {
        try
        {
            LogWriter.Write("Communicator Starting...", LogWriter.Log4OmLogLevel.Info);

            // A cancelled CancellationTokenSource cannot be reset, and StopCommunicator cancels
            // this one, so each start needs a fresh source.
            Constants.ShutdownTokenSource = new CancellationTokenSource();

            LogWriter.Write("Attempting TCP/IP connection to Log4OMServer...", LogWriter.Log4OmLogLevel.Info);
            // This call is outside the inner try. If it throws, no service is started: the outer
            // catch logs the error and calls StopCommunicator.
            TCPClientManager.Connect(StorageFile.TheProgramConfig.Log4OmServerAddress, StorageFile.TheProgramConfig.Log4OmServerTCPPort);

            try
            {
                try
                {
                    // QAR Test Input
                    //************************************************************
                    if (StorageFile.TheProgramConfig.UdpIncomingQarTestEnabled)
                    {
                        // The try covers only scheduling the task. An exception thrown later
                        // inside the listener does not reach this catch.
                        Task.Run(() => UDPManagement.QarTestListenerService());
                    }

                }
                catch (Exception e) { LogWriter.Write("Unable to start QAR UDP service.", e); }

                try
                {
                    // N1MM.ADIF Input
                    //************************************************************
                    if (StorageFile.TheProgramConfig.UdpIncomingN1MMEnabled)
                    {
                        // The cast to Action selects the Task.Run overload for the method group.
                        Task.Run((Action)UDPManagement.N1MMListenerService);
                    }

                }
                catch (Exception e) { LogWriter.Write("Unable to start N1MM.ADIF UDP service.", e); }

                try
                {
                    // ADIF Input
                    //************************************************************
                    if (StorageFile.TheProgramConfig.UdpAdifIncomingEnabled)
                    {
                        Task.Run((Action)UDPManagement.AdifListenerService);
                    }

                }
                catch (Exception e) { LogWriter.Write("Unable to start N1MM.ADIF UDP service.", e); }

                // Add Message from Log4OM2 via TCP Port "Listener Service"
                // ************************************************************
                try
                {
                    if (StorageFile.TheProgramConfig.TcpIncomingAddMessageEnabled)
                    {
                        TCPManagement.StartListenerService();
                    }
                } catch (Exception te) { LogWriter.Write("Unable to start TCP listener service.", te); }

                // PstRotatorService
                // ************************************************************
                try
                {
                    if (StorageFile.TheProgramConfig.PstConfiguration.RunPstRotator)
                    {
                        TCPManagement.StartPstRotatorService();
                    }
                } catch (Exception pste) { LogWriter.Write("Unable to start PST rotator service.", pste); }


                // AdifMonitor for Import
                // ************************************************************
                try
                {
                    if (StorageFile.TheProgramConfig.AdifMonitorForImportEnabled)
                    {
                        LogWriter.Write("Checking for adi file...", LogWriter.Log4OmLogLevel.Info);

                        // The monitor is created lazily and shared with the FlDigi path below. The
                        // null check lets a restart reuse the existing instance.
                        if (adifMonitorManager == null)
                            adifMonitorManager = new AdifMonitorManagement();

                        adifMonitorTimer.Start();
                    }
                }
                catch (Exception ae) { LogWriter.Write("Unable to start for ADI import service.", ae); }

                // These two calls and FldigiManagement.Initialize have no try of their own. If one
                // throws, the later setup is skipped, the finally still marks the communicator
                // running, and then the outer catch calls StopCommunicator, which clears that flag
                // again.
                NotificationManagement.StartEmailTimer();
                NotificationManagement.StartPushTimer();

                /* *********************************************
                 * Fldigi Communication Method
                 * *****************************************/
                if (StorageFile.TheProgramConfig.FlDigiEnabled)
                {
                    FldigiManagement.Initialize();

                    // AdifMonitor for Fldigi Log4OM2
                    // ************************************************************
                    try
                    {
                        LogWriter.Write("Reading for FlDigi running...", LogWriter.Log4OmLogLevel.Info);

                        if (adifMonitorManager == null)
                            adifMonitorManager = new AdifMonitorManagement();

                        fldigiTimer.Start();

                        // FLDIGI Log4OM
                        // ************************************************************
                        if (StorageFile.TheProgramConfig.FlDigiReceiveFreq)
                        {
                            LogWriter.Write("Reading for FlDigi Log4OM2 running...", LogWriter.Log4OmLogLevel.Info);

                            try
                            {
                                // A worker from an earlier run is asked to cancel, and the UI
                                // thread sleeps one second to give it time to stop before its
                                // replacement is created.
                                if (flDigiWorker != null)
                                {
                                    flDigiWorker.CancelAsync();

                                    Thread.Sleep(1000);
                                }

                                // DoWork runs on a thread-pool thread. ProgressChanged and
                                // RunWorkerCompleted are raised through the synchronization
                                // context captured by RunWorkerAsync, which is the form's thread
                                // when started from here.
                                flDigiWorker = new BackgroundWorker();
                                flDigiWorker.WorkerSupportsCancellation = true;
                                flDigiWorker.DoWork += BackgroundWorkerFldigiLog4OM_DoWork;
                                flDigiWorker.WorkerReportsProgress = true;
                                flDigiWorker.ProgressChanged += fldigiTx_TxOrRx;
                                flDigiWorker.RunWorkerCompleted += BackgroundWorkerFldigiLog4OM_RunWorkerCompleted;
                                flDigiWorker.RunWorkerAsync();

                                LogWriter.Write("Running FlDigi Log4OM2 Successfully Running", LogWriter.Log4OmLogLevel.Info);
                            }
                            catch (Exception f2x)
                            {
                                // Clearing the field and the receive flag means StopCommunicator
                                // skips the worker, and MarkFlDigiReceiveRunning can set the flag
                                // again later.
                                flDigiWorker = null;
                                StorageFile.FlDigi2Log4OMRunning = false;
                                LogWriter.Write(f2x);
                            }

                        }
                    }
                    catch (Exception af) {
                        // A failure here undoes the FlDigi setup: the timer is stopped, and the
                        // worker is asked to cancel if it was started.
                        LogWriter.Write("Unable to start for ADI import service.", af);
                        fldigiTimer.Stop();

                        if (flDigiWorker != null)
                        {
                            if (flDigiWorker.IsBusy)
                            {
                                flDigiWorker.CancelAsync();
                            }

                        }
             
                    }

                }  // ******* end of FLDIGI Methods ***************************************
            }
            finally
            {
                // This runs even when a service failed inside the try, since those failures are
                // only logged. Only an exception that reaches the outer catch leads to
                // StopCommunicator undoing this.
                startButton.Enabled = false;
                shutdownButton.Enabled = true;

                StorageFile.CommunicatorRunning = true;
            }

            LogWriter.Write("Communicator Running!", LogWriter.Log4OmLogLevel.Info);
        }
        catch (Exception ex) 
        {
            LogWriter.Write(ex);
            StopCommunicator();
        }
    }

    private void SaveSettingsClick(object sender, EventArgs e)
    {
        SaveSettings();
    }

    /// <summary>
    /// Any exception is swallowed without logging, and the checkbox keeps its previous state.
    /// </summary>
    private void LoadAutoStartSetting()
    {
        try
        {
            autoStartCheckBox.Checked = StorageFile.TheProgramConfig.AutoStart;
        }
        catch
        {
        }
    }

    /// <summary>
    /// Copies only the auto-start choice and the HRDLog user and upload code into the shared
    /// config, trimming whitespace from the text boxes. If a step fails, values copied before it
    /// stay in the config, and SaveSettings still writes them.
    /// </summary>
    private void ReadSettingsFromForm()
    {
        try
        {
            StorageFile.TheProgramConfig.AutoStart = autoStartCheckBox.Checked;
            
            StorageFile.TheProgramConfig.HrdLogUser = hrdLogUserBox.Text.Trim();
            StorageFile.TheProgramConfig.HrdLogUploadCode = hrdLogUploadCodeBox.Text.Trim();
            

        }
        catch (Exception ex)
        {
            LogWriter.Write(ex);
        }
    }

    private void SaveSettings()
    {
        try
        {
            ReadSettingsFromForm();

            // Reading the form first ensures the saved file reflects what is currently on screen.
            // A new FileManagement is created for each save.
            new FileManagement().SaveConfig(StorageFile.TheProgramConfig);
        }
        catch (Exception ex)
        {
            LogWriter.Write(ex);
        }
    }

    /// <summary>
    ///  Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        // Standard designer pattern: the component container is disposed only on an explicit
        // Dispose call, not during finalization.
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
}
