/*
 * Runs the main window's startup sequence: it first decides between portable and installed mode
 * and derives the data subfolders from one base folder, then starts logging and loads the program
 * configuration. A user profile is picked from a command-line GUID or falls back to the current
 * profile. That profile then drives the status file, two passes of external program launches, CAT
 * and cluster startup, and a background worker that refreshes each data set whose scheduler
 * interval has elapsed. State is shared through static Storage and Constants members, so every
 * later step reads folders and configuration that earlier steps set, and the order of the steps
 * matters.
 */
using System;
using System.IO;
using System.ComponentModel;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using GalvoTra.Storage;
using System.Configuration;

namespace LogOMUI
{
    public sealed partial class Log4OMMainWindow : FormBase
    {
        #region Events

        /// <summary>
        /// Startup handler. Each stage has its own try/catch, so a failing stage is logged and the
        /// next one still runs. The outer try only covers the work up to ResumeLayout. Nothing here
        /// is cancelled: the external program delays block this thread, while the update checks run
        /// on a separate worker.
        /// </summary>
        private void InitializeApplication(object sender, EventArgs e)
        {
            try
            {
                // Layout stays suspended while controls are filled, and the outer finally calls
                // ResumeLayout even if a stage throws.
                SuspendLayout();

                // Set the current date and Band selection
                LookupDatePicker.Value = defaultDate;
                // Both date pickers start from the defaultDate field, while the LoTW and QSL
                // pickers use the current UTC time.
                dateToPicker.Value = defaultDate;
                lotwDatePicker.Value = DateTime.UtcNow;
                qslDatePicker.Value = DateTime.UtcNow;
                bandComboBox.SelectedIndex = 0;

                searchTextBox.Focus();

                // Portable mode is forced either by the Log4OMFolder setting being exactly "1" or
                // by a non-empty PortableData folder next to the application. An empty
                // PortableData folder does not count.
                if (ConfigurationManager.AppSettings["Log4OMFolder"] == "1" || (Directory.Exists(Constants.Log4OMApplicationPath + "PortableData") && Directory.GetFiles(Constants.Log4OMApplicationPath + "PortableData").Length > 0))
                    Storage.IsPortable = true;

                try
                {
                    try
                    {
                        // A custom base folder from the settings is only used in installed mode.
                        // In portable mode this block is skipped, including when the setting is
                        // "1" and is what triggered portable mode.
                        if (ConfigurationManager.AppSettings["Log4OMFolder"] != null && !string.IsNullOrEmpty(ConfigurationManager.AppSettings["Log4OMFolder"]) && !Storage.IsPortable)
                        {
                            Constants.Log4OMFolder = ConfigurationManager.AppSettings["Log4OMFolder"].ToString();
                            // A trailing backslash is guaranteed, because every subfolder below is
                            // built by plain concatenation. For example, "D:\Data" becomes
                            // "D:\Data\" and the log folder becomes "D:\Data\Log\".
                            if (!Constants.Log4OMFolder.EndsWith("\\"))
                                Constants.Log4OMFolder = Constants.Log4OMFolder + "\\";
                        }
                        // In portable mode the base folder is rebuilt from the application path:
                        // every "\Portable" occurrence is removed and "\CompatibilityData\" is
                        // appended. This overrides any custom folder.
                        if (Storage.IsPortable)
                            Constants.Log4OMFolder = Constants.Log4OMApplicationPath.Replace("\\Portable", string.Empty) + "\\CompatibilityData\\";
                        // The resolved base folder and the portable flag are recorded in
                        // StatusInfo, which is written to disk later in the status step.
                        Storage.StatusInfo["ProgramFolders"]["Base"] = Constants.Log4OMFolder;
                        Storage.StatusInfo["ProgramInfos"]["IsPortable"] = Storage.IsPortable.ToString();

                        // Each subfolder is derived from the final base folder, so these lines
                        // must stay after the portable and custom-folder decisions above.
                        Constants.Log4OMNetControlFolder = Constants.Log4OMFolder + "GalvoTraNetControl\\";
                        Constants.Log4OMLogFolder = Constants.Log4OMFolder + "Log\\";
                        Constants.Log4OMLabelFolder = Constants.Log4OMFolder + "QSLLabels\\";
                        Constants.Log4OMAudioFolder = Constants.Log4OMFolder + "Audio\\";
                        Constants.Log4OMAwardsFolder = Constants.Log4OMFolder + "Awards\\";
                        Constants.Log4OMQSLFolder = Constants.Log4OMFolder + "QSL\\";
                        Constants.Log4OMTemporaryFolder = Constants.Log4OMFolder + "Temporary\\";

                        // The temporary folder is created if it is missing and then emptied of its
                        // top-level files. Subfolders are not touched, because GetFiles does not
                        // recurse.
                        try
                        {
                            if (!Directory.Exists(Constants.Log4OMTemporaryFolder))
                                Directory.CreateDirectory(Constants.Log4OMTemporaryFolder);
                            var dirInfo = new DirectoryInfo(Constants.Log4OMTemporaryFolder);
                            foreach (var file in dirInfo.GetFiles())
                            {
                                // A file that cannot be deleted, for example because it is locked,
                                // is skipped so the remaining files are still removed.
                                try
                                {
                                    file.Delete();
                                }
                                catch
                                {
                                    // ignored
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            LogWriter.Write(ex);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure while resolving the folders is shown to the user as well as
                        // logged. Startup then continues with whatever folder values were already
                        // set.
                        System.Windows.Forms.MessageBox.Show(ex.Message, "ERROR/FEHLER!", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        LogWriter.Write(ex);
                    }
                }
                finally
                {
                    // The logger is initialised in finally so it starts even when folder
                    // resolution fails, and after the log folder has been assigned.
                    Storage.LogFileName = LogWriter.InitLogger();

                    if (Storage.IsPortable)
                    {
                        LogWriter.Write("All Data will be saved local.", LogWriter.Log4OmLogLevel.Info);
                        LogWriter.Write("Program Data Folder: " + Constants.Log4OMFolder, LogWriter.Log4OmLogLevel.Info);
                    }
                    // This repeats the test from the folder block, so the custom-folder message is
                    // only logged when that branch could have applied.
                    if (ConfigurationManager.AppSettings["Log4OMFolder"] != null && !string.IsNullOrEmpty(ConfigurationManager.AppSettings["Log4OMFolder"]) && !Storage.IsPortable)
                        LogWriter.Write("Custom Program Data Folder: " + Constants.Log4OMFolder, LogWriter.Log4OmLogLevel.Info);

                    try
                    {
                        // Only informational: missing admin rights produce a warning but do not
                        // change how startup proceeds.
                        if (Functions.IsAdministrator())
                            LogWriter.Write("Program has ADMIN rights.", LogWriter.Log4OmLogLevel.Info);
                        else
                            LogWriter.Write("Program has NO ADMIN rights. (only relevant for SDR-Cluster functions)", LogWriter.Log4OmLogLevel.Warn);
                    }
                    catch (Exception ex)
                    {
                        LogWriter.Write(ex);
                    }
                    LogWriter.Write("Finish Logger", LogWriter.Log4OmLogLevel.Info);
                }
                LogWriter.Write("Program files path: " + Constants.Log4OMFolder, LogWriter.Log4OmLogLevel.Info);

                try
                {
                    // The backup folder comes from its own setting when one is given, otherwise it
                    // is "Backup\" under the base folder. The configured value is used exactly as
                    // written, and no trailing backslash is added.
                    if (ConfigurationManager.AppSettings["Log4OMBackupFolder"] != null && !string.IsNullOrEmpty(ConfigurationManager.AppSettings["Log4OMBackupFolder"]))
                        Constants.Log4OMBackupFolder = ConfigurationManager.AppSettings["Log4OMBackupFolder"].ToString();
                    else
                        Constants.Log4OMBackupFolder = Constants.Log4OMFolder + "Backup\\";
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message, "ERROR/FEHLER!", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    LogWriter.Write("Folder for Backups could not be set.", ex);
                }
                LogWriter.Write("Using Backup Folder: " + Constants.Log4OMBackupFolder, LogWriter.Log4OmLogLevel.Info);
                try
                {
                    // The Hamlib folder is resolved the same way as the backup folder: the setting
                    // wins, otherwise "Hamlib\" under the base folder.
                    if (ConfigurationManager.AppSettings["Log4OMHamlibFolder"] != null && !string.IsNullOrEmpty(ConfigurationManager.AppSettings["Log4OMHamlibFolder"]))
                        Constants.Log4OMHamlibFolder = ConfigurationManager.AppSettings["Log4OMHamlibFolder"].ToString();
                    else
                        Constants.Log4OMHamlibFolder = Constants.Log4OMFolder + "Hamlib\\";
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message, "ERROR/FEHLER!", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    LogWriter.Write("Folder for Hamlib could not be set", ex);
                }
                LogWriter.Write("Using Hamlib Folder: " + Constants.Log4OMHamlibFolder, LogWriter.Log4OmLogLevel.Info);

                try
                {
                    LogWriter.Write("Version: " + Constants.ProgramVersion, LogWriter.Log4OmLogLevel.Info);
                }
                catch
                {
                    // ignored
                }

                // Load Configuration Data from XML file
                try
                {
                    // If a setting is missing, ToString on null throws and the catch logs it, so
                    // the delays keep their previous values. A failure on the first parse also
                    // skips the second parse.
                    Storage.DelayBetweenCommands = int.Parse(ConfigurationManager.AppSettings["DelayBetweenCommands"].ToString());
                    Storage.DelayBetweenPolls = int.Parse(ConfigurationManager.AppSettings["DelayBetweenPolls"].ToString());
                }
                catch (Exception ex)
                {
                    LogWriter.Write("Parse application parameters failed.", ex);
                }

                //Load the User Profile
                try
                {
                    Storage.TheProgramConfig = new FileManagement().LoadConfig();
                    // The profile is cleared so that the null check after the loop can detect that
                    // no command-line profile was applied.
                    Storage.TheUserConfiguration = null;
                    foreach (var cliParameter in startupArguments)
                    {
                        // Matches an argument such as "--user-profile-guid=<guid>" regardless of
                        // case or surrounding spaces. The GUID is the text after the last '='.
                        // With no '=' in the argument, LastIndexOf returns -1, so the whole
                        // argument is parsed, TryParse fails, and the loop moves on.
                        if (cliParameter.Trim().ToUpper().StartsWith("--USER-PROFILE-GUID"))
                        {
                            if (Guid.TryParse(cliParameter.Substring(cliParameter.LastIndexOf('=') + 1).Trim(), out var userId))
                            {
                                Storage.TheUserConfiguration =
                                    Storage.TheProgramConfig.GetUserConfiguration(userId);
                                // A well-formed GUID that matches no stored profile falls back to
                                // the current profile. The user is told both in the log and in a
                                // message box.
                                if (Storage.TheUserConfiguration == null)
                                {
                                    LogWriter.Write("Program will run with actual User Profile (User-Profile-GUID (" + userId + ") does not exist!.", LogWriter.Log4OmLogLevel.Warn);
                                    System.Windows.Forms.MessageBox.Show("Program will run with actual User Profile (User-Profile-GUID (" + userId + ") does not exist.");
                                    Storage.TheUserConfiguration = Storage.TheProgramConfig.GetActualUserConfiguration();
                                }
                                else
                                    Storage.TheProgramConfig.RunningUserConfigId = Storage.TheUserConfiguration.UserConfigId;
                                // The loop stops at the first argument with a parseable GUID,
                                // whether or not that GUID was found, so later profile arguments
                                // are ignored.
                                break;
                            }
                        }
                    }
                    // No usable command-line profile was given, so the current profile is used.
                    if (Storage.TheUserConfiguration == null)
                        Storage.TheUserConfiguration = Storage.TheProgramConfig.GetActualUserConfiguration();

                    Storage.MainFormHeaderProfile = "GalvoTra [" + Storage.TheUserConfiguration.UserConfigDescription + "]";
                    UpdateWindowTitle();
                    // This assignment runs for every path, so RunningUserConfigId always reflects
                    // the profile actually chosen, including the fallback profile.
                    Storage.TheProgramConfig.RunningUserConfigId = Storage.TheUserConfiguration.UserConfigId;
                    // An IARU region of 0 is treated as unset and replaced with region 1.
                    if (Storage.TheUserConfiguration.IaruRegion == 0)
                        Storage.TheUserConfiguration.IaruRegion = 1;
                }
                catch (Exception ex)
                {
                    LogWriter.Write("Failed to load user configuration data from config file.", ex);
                }

                // Set Folder where to Store Wise and Status - Information
                try
                {
                    // In portable mode the status path ".\" is relative to the process working
                    // directory, not to the base folder.
                    if (Storage.IsPortable)
                        Storage.StatusPath = ".\\";
                    else
                        Storage.StatusPath = Constants.Log4OMFolder;

                    LogWriter.Write("Status Folder: " + Storage.StatusPath, LogWriter.Log4OmLogLevel.Info);
                    // The transmit flags are reset and the start time is stamped before the status
                    // file is written, so the file reflects a fresh session with no stop time.
                    Storage.StatusInfo["ProgramInfos"]["HasIsInTransmitMode"] = "0";
                    Storage.StatusInfo["ProgramInfos"]["ProgramStarted"] = DateTime.UtcNow.ToString();
                    Storage.StatusInfo["ProgramInfos"]["ProgramStopped"] = string.Empty;
                    Storage.StatusInfo["RadioData"]["HasIsInTransmitMode"] = "False";
                    Functions.WriteStatusInfo(Storage.StatusInfo, Storage.StatusPath);
                }
                catch (Exception ex)
                {
                    LogWriter.Write("Failed to create or write Status File.", ex);
                }

                LogWriter.Write("Starting to run external applications", LogWriter.Log4OmLogLevel.Info);
                // Start all Applications where ExecuteBefore is set to True
                foreach (ExternalStartConfiguration externalStartConfiguration in Storage.TheUserConfiguration.StartConfigurations)
                {
                    // First pass: only enabled entries flagged ExecuteBefore are launched here,
                    // before logging and the rest of the UI state are set up. The second pass
                    // further down handles the entries that are not flagged.
                    if (externalStartConfiguration.ExecuteBefore && externalStartConfiguration.Enabled)
                    {
                        try
                        {
                            // A missing executable is logged as a warning rather than raised, so
                            // the remaining entries still run.
                            if (File.Exists(externalStartConfiguration.FileName))
                            {
                                var processStartInfo = new System.Diagnostics.ProcessStartInfo();
                                processStartInfo.FileName = externalStartConfiguration.FileName;
                                processStartInfo.Arguments = externalStartConfiguration.Parameters;
                                processStartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Minimized;

                                // UseShellExecute lets the file be opened through the shell, so it
                                // can be a document or a script rather than only an executable,
                                // and it makes WindowStyle take effect.
                                processStartInfo.UseShellExecute = true;

                                LogWriter.Write("Starting " + externalStartConfiguration.FileName + " " + externalStartConfiguration.Parameters, LogWriter.Log4OmLogLevel.Info);
                                System.Diagnostics.Process.Start(processStartInfo);
                            }
                            else
                            {
                                LogWriter.Write("Starting " + externalStartConfiguration.FileName + " " + externalStartConfiguration.Parameters + " file does not exist.", LogWriter.Log4OmLogLevel.Warn);
                            }
                        }
                        catch (Exception ex)
                        {
                            LogWriter.Write("Failed to start external program. Id: " + externalStartConfiguration.Id + ".", ex);
                        }
                        finally
                        {
                            // The per-entry delay is in seconds and runs in finally, so it applies
                            // even when the file is missing or the start fails. For example, Delay
                            // 3 blocks this thread for 3000 ms before the next entry.
                            System.Threading.Thread.Sleep(externalStartConfiguration.Delay * 1000);
                        }


                    }
                }

                LogWriter.Write("Finish running external applications", LogWriter.Log4OmLogLevel.Info);

                // These steps run only after the profile, folders and status file are in place,
                // and inside the outer try, so a failure in any of them is logged and ResumeLayout
                // still runs.
                CopyShippedDataFiles();
                LoadApplicationState();
                ConnectLog();
                LoadBrowserOnStart(false);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
            finally
            {
                ResumeLayout();
            }

            #region Tabs
            // The steps from here on run outside the outer try, after layout has resumed.
            if (Storage.TheUserConfiguration.RunCATatStartup)
                RunCAT();

            // The rig selector is shown only for the OmniRig CAT choice, and it is reset to the
            // first entry.
            if (Storage.TheUserConfiguration.SelectedCat == CatSoftwareEnum.OmniRig)
            {
                catLabel.Visible = true;
                BandComboBox.Visible = true;
                BandComboBox.SelectedIndex = 0;
            }
            else
            {
                catLabel.Visible = false;
                BandComboBox.Visible = false;
            }

            if (Storage.TheUserConfiguration.RunClusterAtStartup)
                RunCluster();

            InitializeBrowser(spotWebBrowser);
            #endregion

            #region Update Check
            if (Storage.TheProgramConfig.AutoUpdate)
            {
                // The update checks run on a BackgroundWorker stored in the clusterWorker field,
                // so they do not block the remaining startup code below.
                clusterWorker = new BackgroundWorker();
                clusterWorker.DoWork += (_, doWorkArgs) =>
                {
                    // Without an internet connection the whole round of scheduled updates is
                    // skipped, and the skip is logged only at debug level.
                    if (!Storage.InternetConnected)
                    {
                        LogWriter.Write("No internet connection, scheduled updates skipped.", LogWriter.Log4OmLogLevel.Debug);
                        return;
                    }
                    try
                    {
                        // Each block looks up a scheduler by a fixed id. The update runs when
                        // LastUpdate is older than SchedulerInterval days. For example, with an
                        // interval of 7, a LastUpdate 10 days ago makes now minus 7 days later
                        // than it, so the import runs; a LastUpdate 3 days ago is skipped.
                        var Scheduler = Storage.TheProgramConfig.UpdateSchedulerList.GetById("{6137b54f-0df9-4736-8a2c-90210a2fdc0d}");
                        if (DateTime.UtcNow.AddDays((Scheduler.SchedulerInterval * -1)) > Scheduler.LastUpdate)
                        {
                            ImportIotaDatabase(false);
                        }
                    }
                    catch
                    {
                        // ignored
                    }
                    // Every scheduler has its own try, so a failed lookup or import is swallowed
                    // and the following schedulers are still checked.
                    try
                    {
                        var Scheduler = Storage.TheProgramConfig.UpdateSchedulerList.GetById("{880fda2b-1c3b-4a77-9a8b-1d059616ed22}");
                        if (DateTime.UtcNow.AddDays((Scheduler.SchedulerInterval * -1)) > Scheduler.LastUpdate)
                        {
                            ImportCountries(false);
                        }
                    }
                    catch
                    {
                        // ignored
                    }
                    try
                    {
                        var Scheduler = Storage.TheProgramConfig.UpdateSchedulerList.GetById("{f38dbdac-3a40-468c-bb3b-8eec9f873a82}");
                        if (DateTime.UtcNow.AddDays((Scheduler.SchedulerInterval * -1)) > Scheduler.LastUpdate)
                        {
                            ImportClubLogDatabase(false);
                        }
                    }
                    catch
                    {
                        // ignored
                    }
                    try
                    {
                        var Scheduler = Storage.TheProgramConfig.UpdateSchedulerList.GetById("{6fa2ef86-8399-44fb-aa24-b9835a746223}");
                        if (DateTime.UtcNow.AddDays((Scheduler.SchedulerInterval * -1)) > Scheduler.LastUpdate)
                        {
                            UpdateSpecialCallsigns(false);
                        }
                    }
                    catch
                    {
                        // ignored
                    }
                    try
                    {
                        var Scheduler = Storage.TheProgramConfig.UpdateSchedulerList.GetById("{9f63dd6d-60ea-4b8e-a493-45148c6ddad6}");
                        if (DateTime.UtcNow.AddDays((Scheduler.SchedulerInterval * -1)) > Scheduler.LastUpdate)
                        {
                            StartBackgroundTask(false);
                        }
                    }
                    catch
                    {
                        // ignored
                    }
                    try
                    {
                        var Scheduler = Storage.TheProgramConfig.UpdateSchedulerList.GetById("{238198fa-c649-4dc2-9cd7-ffadd69fc849}");
                        if (DateTime.UtcNow.AddDays((Scheduler.SchedulerInterval * -1)) > Scheduler.LastUpdate)
                        {
                            UpdateAwardList(false);
                        }
                    }
                    catch
                    {
                        // ignored
                    }
                    try
                    {
                        var Scheduler = Storage.TheProgramConfig.UpdateSchedulerList.GetById("{01d57c3a-6531-4553-8f95-7c7575cf5edd}");
                        if (DateTime.UtcNow.AddDays((Scheduler.SchedulerInterval * -1)) > Scheduler.LastUpdate)
                        {
                            UpdateBratavexData(false);
                        }
                    }
                    catch
                    {
                        // ignored
                    }
                };
                // The worker starts here, and the second launch pass below then runs on this
                // thread at the same time as the update checks.
                clusterWorker.RunWorkerAsync();
            }

            #endregion

            LogWriter.Write("Starting to run external applications", LogWriter.Log4OmLogLevel.Info);
            // Start all Applications where ExecuteBefore is set to False
            foreach (ExternalStartConfiguration externalStartConfiguration in Storage.TheUserConfiguration.StartConfigurations)
            {
                // Second pass: enabled entries not flagged ExecuteBefore are launched only after
                // the UI, CAT, cluster and update worker have been started.
                if (!externalStartConfiguration.ExecuteBefore && externalStartConfiguration.Enabled)
                {
                    try
                    {
                        if (File.Exists(externalStartConfiguration.FileName))
                        {
                            var processStartInfo = new System.Diagnostics.ProcessStartInfo();
                            processStartInfo.FileName = externalStartConfiguration.FileName;
                            processStartInfo.Arguments = externalStartConfiguration.Parameters;
                            processStartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Minimized;

                            processStartInfo.UseShellExecute = true;

                            LogWriter.Write("Starting " + externalStartConfiguration.FileName + " " + externalStartConfiguration.Parameters, LogWriter.Log4OmLogLevel.Info);
                            System.Diagnostics.Process.Start(processStartInfo);
                        }
                        else
                        {
                            LogWriter.Write("Starting " + externalStartConfiguration.FileName + " " + externalStartConfiguration.Parameters + " file does not exist.", LogWriter.Log4OmLogLevel.Warn);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogWriter.Write("Failed to start external program. Id: " + externalStartConfiguration.Id + ".", ex);
                    }
                    finally
                    {
                        // The per-entry delay again runs in finally and is in seconds, so each
                        // enabled entry holds this thread for its delay even if its launch fails.
                        System.Threading.Thread.Sleep(externalStartConfiguration.Delay * 1000);
                    }
                }
            }

            LogWriter.Write("Finish running external applications", LogWriter.Log4OmLogLevel.Info);
        }
        #endregion
    }
}
