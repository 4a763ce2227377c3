/*
 * Sets up and tears down the communicator's main window around the shared StorageFile state.
 * Loading subscribes to static events of the logging, storage, TCP and UDP layers. It then
 * resolves the working folder, starts the logger, loads the configuration and a band dictionary,
 * and applies command-line overrides and fallback defaults. After writing a start status record,
 * it starts the communicator when auto-start is set or a valid port argument was given. Closing
 * may ask for confirmation, then stops capture, device and communicator, removes the same
 * handlers, saves settings and writes a stop record unless cancelled.
 */
using Log4Om.Shared;
using Log4OmCommunicator.BL;
using Log4OmCommunicator.Storage;
using System;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Common = Log4OmCommunicator.Common;
using TCPClient = Log4OmCommunicator.TCPClient;

public sealed partial class CommunicatorForm : ScalingSplitForm
{
    private void OnFormLoad(object sender, EventArgs e)
    {
        try
        {
            // These are static events, so the subscriptions outlive the form; ConfirmAndShutdown
            // removes each one, and any handler added here needs a matching removal there.
            Common.LogWriter.DebugLogUpdatedEvent += OnDebugLogUpdated;
            StorageFile.ShutdownEvent += StopCommunicator;
            StorageFile.RigInformationUpdatedEvent += OnRigInformationUpdated;
            StorageFile.QsoInformationUpdatedEvent += OnQsoInformationUpdated;
            StorageFile.PollerStatusUpdatedEvent += OnPollerStatusUpdated;
            StorageFile.ShutdownApplicationEvent += ExitApplication;

            // Portable-Flag wird über die App.Config gesetzt
            if (ConfigurationManager.AppSettings[StringTable.Get(-498979782)] == StringTable.Get(-498979806))
            {
                // Portable mode decides two later steps: the working folder is taken from the
                // application path, and StatusPath is set to a fixed value instead of that folder.
                StorageFile.IsPortable = true;
                Common.LogWriter.Write(StringTable.Get(-498979878), Common.LogWriter.Log4OmLogLevel.Debug);
            }

            // Errors in resolving the folder are shown in a message box, but the finally block
            // still initialises the logger, so the later LogWriter.Write calls run against an
            // initialised logger even when folder setup failed.
            try
            {
                //Check if a specific Portable-Folder is set
                if (ConfigurationManager.AppSettings[StringTable.Get(-498979782)] != null && !string.IsNullOrEmpty(ConfigurationManager.AppSettings[StringTable.Get(-498979782)]) && !StorageFile.IsPortable)
                {
                    // This reads the same app setting as the portable check, but the branch runs
                    // only when portable mode is off, so a non-empty value is used as an explicit
                    // folder.
                    Common.Constants.Log4OMCommunicatorFolder = ConfigurationManager.AppSettings[StringTable.Get(-498979782)];
                    // A fixed suffix is appended when missing, so the folder always ends with it
                    // before the log folder and the band file name are concatenated onto it.
                    if (!Common.Constants.Log4OMCommunicatorFolder.EndsWith(StringTable.Get(-498979846)))
                    {
                        Common.Constants.Log4OMCommunicatorFolder += StringTable.Get(-498979846);
                    }

                    Common.LogWriter.Write(StringTable.Get(-498979854) +
                                                           Common.Constants.Log4OMCommunicatorFolder, Common.LogWriter.Log4OmLogLevel.Debug);
                }

                //Flag is set to use the Application Folder
                if (StorageFile.IsPortable)
                {
                    // In portable mode this replaces any earlier folder value: one substring is
                    // removed from the application path and another is appended.
                    Common.Constants.Log4OMCommunicatorFolder = Common.Constants.Log4OMCommunicatorApplicationPath.Replace(StringTable.Get(-498979959), string.Empty) + StringTable.Get(-498979906);
                    Common.LogWriter.Write(StringTable.Get(-498979924) + Common.Constants.Log4OMCommunicatorFolder, Common.LogWriter.Log4OmLogLevel.Debug);
                }

                // If an exception occurs above, this line is skipped and the log folder keeps its
                // previous value.
                Common.Constants.Log4OMCommunicatorLogFolder = Common.Constants.Log4OMCommunicatorFolder + StringTable.Get(-498980026);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, StringTable.Get(-498979975), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // The returned name is stored and later combined with Log4OMCommunicatorLogFolder
                // by OpenLogFile.
                StorageFile.LogFileName = Common.LogWriter.InitLogger();
                Common.LogWriter.Write(StringTable.Get(-498979987), Common.LogWriter.Log4OmLogLevel.Debug);
            }

            Common.LogWriter.Write(StringTable.Get(-498980069) + Common.Constants.Log4OMCommunicatorFolder, Common.LogWriter.Log4OmLogLevel.Debug);

            // The configuration must be loaded before the command-line overrides and defaults
            // below, because both modify this object.
            StorageFile.TheProgramConfig = new FileManagement().LoadConfig();

            LoadAutoStartSetting();

            //Load QAR Bands configuration for Logbooks
            StorageFile.QarTestBands = Common.Functions.loadTxtDataIntoDict(Common.Constants.Log4OMCommunicatorFolder + StringTable.Get(-498980047), ';');

            Common.LogWriter.Write(StringTable.Get(-498980136) +
                                                   StorageFile.QarTestBands.Count + StringTable.Get(-498980146), Common.LogWriter.Log4OmLogLevel.Debug);

            // The argument array also holds the executable path. Each argument is upper-cased and
            // tested against three prefixes. The value is the text between the first and second
            // colon, trimmed; for example, " 8090 " after the first colon becomes port 8090.
            string[] arrArgs = Environment.GetCommandLineArgs();
            bool start = false;
            foreach (string arg in arrArgs)
            {
                if (arg.ToUpper().StartsWith(StringTable.Get(-498980101)))
                {
                    try
                    {
                        // A missing colon or a non-numeric value throws. The error is logged and
                        // start is reset to false, so when several port arguments are given, the
                        // last one decides whether to auto-start.
                        int iPort = int.Parse(arg.Split(new char[] { ':' })[1].Trim());
                        StorageFile.TheProgramConfig.Log4OmServerTCPPort = iPort;
                        start = true;
                    }
                    catch (Exception ex)
                    {
                        Common.LogWriter.Write(StringTable.Get(-498980119), ex);
                        start = false;
                    }
                }
                if (arg.ToUpper().StartsWith(StringTable.Get(-498980210)))
                {
                    try
                    {
                        // A malformed argument is ignored by the empty catch, and an empty value
                        // leaves the configured user unchanged.
                        string hrdUser = arg.Split(new char[] { ':' })[1].Trim();
                        if (!string.IsNullOrEmpty(hrdUser))
                        {
                            StorageFile.TheProgramConfig.HrdLogUser = hrdUser;
                        }
                    }
                    catch
                    {
                    }
                }
                if (arg.ToUpper().StartsWith(StringTable.Get(-498980161)))
                {
                    try
                    {
                        // Same handling as the user argument: a malformed or empty value keeps the
                        // configured upload code.
                        string hrdCode = arg.Split(new char[] { ':' })[1].Trim();
                        if (!string.IsNullOrEmpty(hrdCode))
                        {
                            StorageFile.TheProgramConfig.HrdLogUploadCode = hrdCode;
                        }
                    }
                    catch
                    {
                    }
                }
            }

            // The address falls back to a fixed string when it is empty or, after trimming and
            // lower-casing, equals a specific value. The Growl server below falls back to the same
            // string.
            if (String.IsNullOrEmpty(StorageFile.TheProgramConfig.Log4OmServerAddress) || StorageFile.TheProgramConfig.Log4OmServerAddress.Trim().ToLower() == StringTable.Get(-498980182))
            {
                StorageFile.TheProgramConfig.Log4OmServerAddress = StringTable.Get(-498980262);
            }
            // Defaults are applied after command-line parsing, so a port argument of 0 also ends
            // up as 8081.
            if (StorageFile.TheProgramConfig.Log4OmServerTCPPort == 0)
            {
                StorageFile.TheProgramConfig.Log4OmServerTCPPort = 8081;
            }
            if (string.IsNullOrEmpty(StorageFile.TheProgramConfig.GrowlServer))
            {
                StorageFile.TheProgramConfig.GrowlServer = StringTable.Get(-498980262);
            }
            // A Growl port of 0 means unset and becomes 23053.
            if (StorageFile.TheProgramConfig.GrowlPort == 0)
            {
                StorageFile.TheProgramConfig.GrowlPort = 23053;
            }

            // The boxes are filled after the overrides, so user and code values from the command
            // line are shown.
            hrdLogUserBox.Text = StorageFile.TheProgramConfig.HrdLogUser;
            hrdLogUploadCodeBox.Text = StorageFile.TheProgramConfig.HrdLogUploadCode;

            try
            {
                if (StorageFile.IsPortable) StorageFile.StatusPath = StringTable.Get(-498980278);
                else StorageFile.StatusPath = Common.Constants.Log4OMCommunicatorFolder;

                Common.LogWriter.Write(StringTable.Get(-498980285) + StorageFile.StatusPath, Common.LogWriter.Log4OmLogLevel.Debug);

                // The start record has three entries under one section key: a state value, the
                // current UTC time, and an empty entry. ConfirmAndShutdown later fills that empty
                // entry with the stop time.
                StorageFile.StatusInfo[StringTable.Get(-498980327)][StringTable.Get(-498980338)] = StringTable.Get(-498980303);
                StorageFile.StatusInfo[StringTable.Get(-498980327)][StringTable.Get(-498980316)] = DateTime.UtcNow.ToString();
                StorageFile.StatusInfo[StringTable.Get(-498980327)][StringTable.Get(-498980407)] = string.Empty;
                Common.Functions.WriteStatusInfo(StorageFile.StatusInfo, StorageFile.StatusPath);
            }
            catch (Exception ex)
            {
                // A failure writing status is only logged and does not stop the rest of loading.
                Common.LogWriter.Write(StringTable.Get(-498980372), ex);
            }

            // Setup Event handlers for Incoming ADIF Message
            TCPManagement.TcpIncomingAddMessageEvent += SendAdifText;
            UDPListener.UDPIncomingAddMessageEvent += RouteIncomingMessage;
            UDPListener.UDPServiceStatusEvent += UpdateServiceRunningFlag;

            TCPClient.TCPClientManager.TcpClientStatusEvent += OnTcpClientStatusChanged;
            // The event handlers are attached before the communicator can be started below, so
            // messages arriving right after start reach the form.
            RefreshDeviceList();
            
            if (StorageFile.TheProgramConfig.AutoStart || start)
            {
                StartCommunicator();
                // After an automatic start the window is minimized.
                this.WindowState = FormWindowState.Minimized;
            }
        }
        catch (Exception ex)
        {
            // Any exception here skips all remaining load steps and is only logged, so the form
            // stays open with partial setup.
            Common.LogWriter.Write(StringTable.Get(-498980479), ex);
        }
    }
    /// <summary>
    /// Maps a service name to one of three running flags; names that match none are ignored.
    /// </summary>
    private void UpdateServiceRunningFlag(string serviceName, bool running)
    {
        try
        {
            if (serviceName == StringTable.Get(-498979419))
            {
                StorageFile.N1MMRunning = running;
            }
            else if (serviceName == StringTable.Get(-498979456))
            {
                StorageFile.QarTestRunning = running;
            }
            else if (serviceName == StringTable.Get(-498979496))
            {
                StorageFile.UdpRunning = running;
            }
        }
        catch (Exception)
        {
            throw;
        }
    }
    private void ConfirmAndShutdown(object sender, FormClosingEventArgs e)
    {
        try
        {
            // Confirmation is needed only while the communicator is running and a process with the
            // given name exists; otherwise closing goes ahead without a prompt.
            if (StorageFile.CommunicatorRunning && Process.GetProcessesByName(StringTable.Get(-498980434)).Length > 0)
            {
                if (MessageBox.Show(StringTable.Get(-498980516), StringTable.Get(-498980498), MessageBoxButtons.OKCancel, MessageBoxIcon.Error) != DialogResult.OK)
                {
                    //Abbruch gewählt..
                    e.Cancel = true;
                    // Returning here skips all cleanup, and the finally block sees e.Cancel and
                    // writes no stop record.
                    return;
                }
            }

            //Ende des Programms durch den Nutzer bestätigt
            try
            {
                // Each of these steps has its own catch, so a capture or device failure does not
                // stop the communicator shutdown that follows.
                StopCapture();
            }
            catch (Exception ex)
            {
                Common.LogWriter.Write(ex);
            }

            // Stop possible Webcam
            try
            {
                if (selectedDevice != null)
                {
                    selectedDevice.Stop();
                }
            }
            catch
            { }

            //Do the shutdown
            StopCommunicator();

            //Remove Event handlers for Incoming ADIF Message
            TCPManagement.TcpIncomingAddMessageEvent -= SendAdifText;
            UDPListener.UDPIncomingAddMessageEvent -= RouteIncomingMessage;
            UDPListener.UDPServiceStatusEvent -= UpdateServiceRunningFlag;

            //Remove Event handlers for TCP-Client
            TCPClient.TCPClientManager.TcpClientStatusEvent -= OnTcpClientStatusChanged;

            //Remove Event handlers
            Common.LogWriter.DebugLogUpdatedEvent -= OnDebugLogUpdated;
            StorageFile.ShutdownEvent -= StopCommunicator;
            StorageFile.RigInformationUpdatedEvent -= OnRigInformationUpdated;
            StorageFile.QsoInformationUpdatedEvent -= OnQsoInformationUpdated;
            StorageFile.PollerStatusUpdatedEvent -= OnPollerStatusUpdated;
            StorageFile.ShutdownApplicationEvent -= ExitApplication;

            // An exception before this point is swallowed by the outer catch, which skips the
            // remaining handler removals and the save, but the finally block still writes the stop
            // record.
            SaveSettings();

            // Hide Notify Icon
            trayIcon.Visible = false;
        }
        catch
        { }
        finally
        {
            if (!e.Cancel)
            {
                // This overwrites the state entry and fills the stop-time entry in the same
                // section used by the start record in OnFormLoad.
                StorageFile.StatusInfo[StringTable.Get(-498980327)][StringTable.Get(-498980338)] = StringTable.Get(-498980592);
                StorageFile.StatusInfo[StringTable.Get(-498980327)][StringTable.Get(-498980407)] = DateTime.UtcNow.ToString();
                Common.Functions.WriteStatusInfo(StorageFile.StatusInfo, StorageFile.StatusPath);
            }
        }
    }

    /// <summary>
    /// Perform the Shutdown-Steps
    /// </summary>
    private void ExitApplication()
    {
        try
        {
            // The communicator is stopped before the application is asked to exit.
            StopCommunicator();
            Application.Exit();
        }
        catch (Exception)
        {
            throw;
        }
    }
    private void HandleMinimizeToTray(object sender, EventArgs e)
    {
        // When minimized, the tray icon is shown with a balloon tip given a 500 ms timeout; when
        // restored to normal, the icon is hidden. A maximized state changes nothing.
        switch (WindowState)
        {
            case FormWindowState.Minimized:
                trayIcon.Visible = true;
                trayIcon.ShowBalloonTip(500);
                break;

            case FormWindowState.Normal:
                trayIcon.Visible = false;
                break;
        }
    }
    
    private void ShowSettingsFromMenu(object sender, EventArgs e)
    {
        // The only action on this menu path is rescaling the split containers.
        ScaleSplitContainers(this);
    }
    private void OnDebugModeChanged(object sender, EventArgs e)
    {
        StorageFile.DebugMode = debugModeCheckBox.Checked;
    }
    private void ReloadServices(object sender, EventArgs e)
    {
        try
        {
            // The form values must be read into the settings before saving, so the communicator
            // then starts with what is on screen. Any exception is swallowed with no message.
            ReadSettingsFromForm();

            SaveSettings();

            StartCommunicator();
        }
        catch
        { }
    }
    private void OnShutdownRequested(object sender, EventArgs e)
    {
        StopCommunicator();
    }

    private void RestoreFromTray(object sender, EventArgs e)
    {
        this.WindowState = FormWindowState.Normal;
        trayIcon.Visible = false;
    }

    private void CloseFromMenu(object sender, EventArgs e)
    {
        // Closing goes through the normal form-closing path, so any confirmation and cleanup
        // attached to it applies.
        Close();
    }

    private void RestoreWindowState(object sender, EventArgs e)
    {
        this.WindowState = FormWindowState.Normal;
    }

    private void ExitFromTrayMenu(object sender, EventArgs e)
    {
        // Same as CloseFromMenu: the tray menu exit also goes through Close.
        Close();
    }

    private void OpenLogFile(object sender, EventArgs e)
    {
        try
        {
            // The path is the log folder joined with the name returned by InitLogger; if no file
            // exists there, nothing happens.
            if (File.Exists(Common.Constants.Log4OMCommunicatorLogFolder + StorageFile.LogFileName))
            {
                Process.Start(Common.Constants.Log4OMCommunicatorLogFolder + StorageFile.LogFileName);
            }
        }
        catch (Exception ex)
        {
            Common.LogWriter.Write(StringTable.Get(-498980604), ex);
        }
    }

    private void SaveFromMenu(object sender, EventArgs e)
    {
        SaveSettings();
    }

    private void ShowInfoForm(object sender, EventArgs e)
    {
        try
        {
            // Keeps a single info window: an open InfoForm is shown and brought to front,
            // otherwise a new one is created. The exact type is compared, so subclasses are not
            // matched.
            foreach (Form form in Application.OpenForms)
            {
                if (form.GetType() == typeof(InfoForm))
                {
                    form.Show();
                    form.Activate();
                    return;
                }
            }
            var f = new InfoForm();
            f.Show();
        }
        catch (Exception ex)
        {
            Common.LogWriter.Write(ex);
        }
    }
}
