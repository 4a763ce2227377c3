/*
 * Startup routine for the main window. LoadApplicationState reads program and user settings, loads
 * reference data files into the shared static Storage, subscribes the window to events from the
 * radio, network, database and storage managers, and fills the form's controls from the active
 * user configuration. Most loads are wrapped so that a failure shows or logs a message and leaves
 * an empty object in place, so startup continues. Order matters: localization is loaded before the
 * message boxes that read TheResourceStrings, handlers are attached before the timers are enabled
 * and services started, and startup arguments are applied before the later controls read the user
 * configuration. The two offset handlers keep the VFO offset spinners and Storage in step in both
 * directions, and the heartbeat handler hands a background job to a task.
 */
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using GalvoTra.Storage;
using GalvoTra.TCPServer;
using GalvoTra.WCF;
using GalvoTra.WinKeyer;
using DataGridViewCustom;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using Storage = GalvoTra.Storage;
using TCPServer = GalvoTra.TCPServer;
using Timer = System.Timers.Timer;
using FormBase = GalvoTra.Common.FormBase;

namespace LogOMUI
{
    public sealed partial class Log4OMMainWindow : FormBase
    {
        #region private properties

        /// <summary>
        /// Runs once while the window starts up, and runs synchronously on the caller's thread.
        /// Later steps depend on earlier ones: loading files fills Storage, Storage is then read
        /// back into controls, and the WCF and TCP services are started last, after their handlers
        /// are attached.
        /// </summary>
        private void LoadApplicationState()
        {
            LogWriter.Write("Start loading main window", LogWriter.Log4OmLogLevel.Trace);
            // This instance is used only for localization; a second FileManagement is created
            // further down for the data files.
            var fileManagement = new FileManagement();
            // The check URL comes from application settings rather than the user profile, so every
            // profile tests the same address.
            SharedFunctionsManagement.CheckInternetConnection(Properties.Settings.Default.InternetCheckUrl);

            // A non-blank attachment folder in the program configuration overrides the default QSL
            // folder, and the trimmed value is what gets stored.
            if (Storage.Storage.TheProgramConfig.AttachmentFolder.Trim() != string.Empty)
            {
                Constants.Log4OMQSLFolder = Storage.Storage.TheProgramConfig.AttachmentFolder.Trim();
                LogWriter.Write("Found specific Eqsl folder. Switching to " + Storage.Storage.TheProgramConfig.AttachmentFolder, LogWriter.Log4OmLogLevel.Debug);
            }

            // labels
            try
            {
                // labels
                Storage.Storage.TheResourceStrings = fileManagement.LoadLocalization();
            }
            catch (Exception exception)
            {
                // A localization failure is only reported here; the steps below still run.
                MessageBox.Show(exception.Message, "GalvoTra exception",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // The remaining error messages read their text from TheResourceStrings, so
            // localization has to be loaded before them.
            InitializeLocalization();

            Storage.Storage.LotwMaxAgeInYears = Properties.Settings.Default.LotwMaxAgeInYears;
            LogWriter.Write("Storage.LotwMaxAgeInYears set", LogWriter.Log4OmLogLevel.Info);

            // loading Awards list
            LogWriter.Write("Loading award list", LogWriter.Log4OmLogLevel.Info);
            var fileMan = new FileManagement();
            // The loaded award list replaces whatever Storage held before.
            Storage.Storage.AwardsList = fileMan.LoadAwardList();

            LogWriter.Write("Loading states", LogWriter.Log4OmLogLevel.Info);
            // Each line of states.txt is expected to be "code;name". For example, "ny ;New York"
            // is stored under the key "NY" with the value "New York", because the code is
            // upper-cased and trimmed but the name is kept as it is.
            foreach (var state in fileMan.LoadTextFile(Constants.Log4OMFolder + @"states.txt"))
            {
                // The try wraps each line on its own, so one bad line is logged and skipped
                // without stopping the rest. A line with no ';' fails when States[1] is read.
                try
                {
                    string[] States = state.Split(';');
                    Storage.Storage.WasStates.Add(States[0].ToUpper().Trim(), States[1]);
                }
                catch (Exception e)
                {
                    LogWriter.Write("Error reading states  " + e.Message, e);
                }
            }

            // items connected with the various manager
            // HamlibManagement
            HamlibManagement.CommConnectedEvent += Log4OMMainWindow_CommConnectedEvent;
            // Hamlib and OmniRig share the same connect and CAT-update handlers, so the window
            // reacts the same way whichever rig interface is in use.
            HamlibManagement.CatInformationUpdatedEvent += Log4OMMainWindow_CatInformationUpdatedEvent;

            // OmniRigManagement
            OmniRigManagement.CommConnectedEvent += Log4OMMainWindow_CommConnectedEvent;
            OmniRigManagement.CatInformationUpdatedEvent += Log4OMMainWindow_CatInformationUpdatedEvent;
            // Only OmniRig reports a rig change; the window answers it by updating the band
            // selection.
            OmniRigManagement.CATInformationRigChangedEvent += UpdateBandSelection;

            // CAT updates that arrive over TCP go to the same handler as updates from the rig
            // interfaces.
            TCPEventManager.CatInformationUpdatedEvent += Log4OMMainWindow_CatInformationUpdatedEvent;

            // DatabaseManagement
            DatabaseManagement.DatabaseChangedEvent += Log4OMMainWindow_DatabaseChangedEvent;

            // WCF
            WCFManagement.WCFConnectionEvent += UpdateWcfStatus;
            // Handles a WCF request to edit a stored QSO by its id.
            WCFManagement.WCFOpenQsoForEditEvent += delegate(string qsoId)
            {
                var qsoToEdit = new QSO();
                try
                {
                    // A QsoId of 0 in the result is treated as "no such QSO", and the request is
                    // dropped without a message.
                    qsoToEdit = DatabaseManagement.CurrentDatabase.GetQsoById(qsoId);
                    if (qsoToEdit.QsoId == 0L)
                        return;
                }
                catch (Exception exception)
                {
                    // A lookup failure is shown to the user, and return stops any edit form from
                    // opening.
                    MessageBox.Show(exception.Message, "WCF exception",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                try
                {
                    // Only one UpdateQSOForm may be open at a time. If one is already open, the
                    // request is ignored rather than replacing the edit in progress.
                    foreach (Form openForm in Application.OpenForms)
                    {
                        if (openForm.GetType() == typeof(UpdateQSOForm))
                            return;
                    }

                    // The form is filled with LoadQso before Show, so it opens already holding the
                    // requested QSO.
                    var updateForm = new UpdateQSOForm();
                    updateForm.LoadQso(qsoToEdit);
                    updateForm.Show();
                }
                catch (Exception exception)
                {
                    LogWriter.Write(exception);
                }
            };
            // QSOs added over WCF go straight into the log, the same way TCP additions do below.
            WCFManagement.WCFAddQsoEvent += AddQSOToLog;
            TCPServer.TCPServer.TCPConnectedEvent += UpdateTcpStatus;

            TCPEventManager.TxEvent += UpdateCatState;
            // The lambda adapts the TCP event's one-argument QSO delegate to AddQSOToLog.
            TCPEventManager.AddQsoEvent += delegate(QSO q) { AddQSOToLog(q); };
            TCPEventManager.DelQsoEvent += DeleteQsoIfExists;

            // Storage
            Storage.Storage.ActivationProgramListUpdatedEvent += delegate
            {
                try
                {
                    // Each time Storage announces a new activation program list, the control is
                    // reloaded from TheActivationProgramList; errors are logged only.
                    activationControl.LoadActivation(Storage.Storage.TheActivationProgramList);
                }
                catch (Exception exception)
                {
                    LogWriter.Write(exception);
                }
            };
            // These storage events feed popups, the WinKeyer upload indicator and QSO additions
            // into the window.
            Storage.Storage.RaisePopupEvent += OnStoragePopupEventReceived;
            Storage.Storage.WinKeyerStatusEvent += UpdateUploadIndicator;
            Storage.Storage.AddQsoEvent += OnStorageAddQso;
            // Callsign lookup results can arrive off the UI thread. Invoke runs ApplyQsoUpdate on
            // the thread that owns the form and blocks the raiser until it finishes.
            Storage.Storage.CallsignLookupEvent += delegate(QSO q)
            {
                var theqso = q;
                try
                {
                    Invoke(
                        new EventHandler(
                            delegate { ApplyQsoUpdate(theqso); }));
                }
                catch (Exception exception)
                {
                    LogWriter.Write(exception);
                }
            };
            Storage.Storage.FreqUpdatedEvent += OnStorFreqUpdatedEvent;
            // Applies an offset that Storage pushes out for one VFO. The spinner handlers are
            // detached first, so writing the spinner does not fire OnVfoA/BOffsetChanged and write
            // the same value back into Storage.
            Storage.Storage.OffsetUpdatedEvent += delegate(string VFO)
            {
                try
                {
                    autoUpDownTwo.ValueChanged -= OnVfoAOffsetChanged;
                    autoUpDownOne.ValueChanged -= OnVfoBOffsetChanged;

                    // Only "VFOA" and "VFOB" are recognised; any other string leaves both spinners
                    // unchanged. Note that autoUpDownTwo is paired with VFO A and autoUpDownOne
                    // with VFO B.
                    switch (VFO)
                    {
                        case "VFOA":
                            autoUpDownTwo.Value = Storage.Storage.OffsetVfoA;
                            break;
                        case "VFOB":
                            autoUpDownOne.Value = Storage.Storage.OffsetVfoB;
                            break;
                    }
                }
                catch (Exception exception)
                {
                    LogWriter.Write(exception);
                }
                finally
                {
                    // The finally re-attaches both handlers even if setting Value throws. Because
                    // each -= above is matched by one +=, the spinners stay subscribed exactly
                    // once.
                    autoUpDownTwo.ValueChanged += OnVfoAOffsetChanged;
                    autoUpDownOne.ValueChanged += OnVfoBOffsetChanged;
                }
            };
            // This is the initial subscription that the detach/re-attach in the offset handler
            // above relies on.
            autoUpDownTwo.ValueChanged += OnVfoAOffsetChanged;
            autoUpDownOne.ValueChanged += OnVfoBOffsetChanged;

            // other Items
            RadioFrequencyPanel.FrequencyChangedEvent += frequencyPanelQrg_FrequencyChangedEvent;
            // Keeps the second band selector in step with the second frequency display. A
            // frequency of 0 or below is ignored, and any band-plan lookup error is swallowed
            // without logging.
            frequencyControlTwo.FrequencyChangedEvent += delegate(decimal newFreq)
            {
                if (newFreq > 0)
                {
                    try
                    {
                        var newband = Storage.Storage.TheBandPlan.GetBand(newFreq);
                        bandControlTwo.SetBand(newband);
                    }
                    catch { /* nothing */ }
                }
            };
            // Both log grids send their context-menu actions through the same asynchronous runner.
            logGridPrimary.ContextMenuClickEvent += RunAsyncOperation;
            logGridSecondary.ContextMenuClickEvent += RunAsyncOperation;
            dxccControl.CountryChangedEvent += countryPanel_CountryChangedEvent;

            // A new locator from the list fills the gridsquare field, shown in lime green, only
            // while the grid lock box is unchecked. The alternate locator is always written to
            // latitudeTextBox.
            bratavexList.LocatorChangedEvent += delegate(string bratavexLocator, string alternateLocator)
            {
                try
                {
                    if (!lockGridCheckBox.Checked)
                    {
                        gridSquareControl.Text = bratavexLocator;
                        gridSquareControl.BackColor = Color.LimeGreen;
                    }

                    latitudeTextBox.Text = alternateLocator;
                }
                catch (Exception exception)
                {
                    LogWriter.Write(exception);
                }
            };

            // Timers
            ninetyMinuteTimer.Elapsed += OnClusterCheckerTimerElapsed;
            // The timers are only wired up here; they are enabled further down, after the
            // reference data they may need has been loaded.
            fiveMinuteTimer.Elapsed += OnHeartbeatElapsed;

            // Grindsquare changed
            gridSquareControl.GridsquareChangedEvent += delegate
            {
                // Worked status is refreshed only for a valid locator, and it uses the mode and
                // band currently selected in the entry controls.
                if (gridSquareControl.Valid)
                {
                    UpdateGridWorkedStatus(gridSquareControl.Text, modeControl.GetMode(), bandControl.GetBand());
                }
            };

            // globals API
            HamQthManagement.HamQTHSearchLink = Properties.Settings.Default.HamQTHSearchLink;
            // All three lookup services take their manager URL from the same VALDEVEXManagerUrl
            // setting.
            HamQthManagement.HamQTHSearchNamespace = Properties.Settings.Default.HamQTHSearchNamespace;
            HamQthManagement.IK3QARManagerUrl = Properties.Settings.Default.VALDEVEXManagerUrl;

            QrzComManagement.QRZSearchLink = Properties.Settings.Default.QRZSearchLink;
            QrzComManagement.QRZSearchNamespace = Properties.Settings.Default.QRZSearchNamespace;
            QrzComManagement.VALDEVEXManagerUrl = Properties.Settings.Default.VALDEVEXManagerUrl;

            QrzCQManagement.QRZSearchLink = Properties.Settings.Default.QRZCQSearchLink;
            QrzCQManagement.QRZSearchNamespace = Properties.Settings.Default.QRZCQSearchNamespace;
            QrzCQManagement.IK3QARManagerUrl = Properties.Settings.Default.VALDEVEXManagerUrl;

            LogWriter.Write("Loading Activation list", LogWriter.Log4OmLogLevel.Info);
            // Publishing the list through Storage reaches the activation handler attached above,
            // because that handler is already in place.
            var activations = new ActivationManagement();
            Storage.Storage.ActivationProgramListUpdated(activations.GetActivationList());

            LogWriter.Write("Loading Country list", LogWriter.Log4OmLogLevel.Info);


            //load country tabel

            try
            {
                // The country list is sorted before the DXCC control is given only the entries
                // returned by Valid().
                Storage.Storage.TheCountries = fileMan.LoadCountries(string.Empty);
                Storage.Storage.TheCountries.CountryList.Sort();
                dxccControl.CountriesList = Storage.Storage.TheCountries.Valid();
            }
            catch (Exception exception)
            {
                // If loading fails, an empty Countries object is put in place, so later code
                // reading TheCountries does not meet a null.
                MessageBox.Show(Storage.Storage.TheResourceStrings.GetString("MessageBox103") + exception.Message, "GalvoTra exception",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                Storage.Storage.TheCountries = new Countries();
            }

            // Solar data updates start before the timers are enabled.
            StartSolarDataUpdate();

            // Both timers start only after every handler above is attached.
            ninetyMinuteTimer.Enabled = true;
            fiveMinuteTimer.Enabled = true;

            // load IOTA data
            try
            {
                // On failure, an empty IotaDatabase is put in place; the IOTA control is then left
                // without a database or URL from this call.
                Storage.Storage.TheIotaDatabase = (new IOTAManagement()).LoadIotaDatabase();
                iotaControl.IotaDatabase = Storage.Storage.TheIotaDatabase;
                iotaControl.ExternalUrl = Properties.Settings.Default.IOTAMaps;
            }
            catch (Exception exception)
            {
                MessageBox.Show(Storage.Storage.TheResourceStrings.GetString("MessageBox100") + exception.Message, "GalvoTra exception",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                Storage.Storage.TheIotaDatabase = new IotaDatabase();
            }

            // load BRATAVEX data
            try
            {
                // The list is configured for current entries, with Historic set to false, and gets
                // its map URL from settings.
                Storage.Storage.TheBratavexDatabase = fileMan.LoadBratavexDatabase();

                bratavexList.BratavexDb = Storage.Storage.TheBratavexDatabase;
                // Historic is set to false so the list shows current entries when it first loads.
                bratavexList.Historic = false;
                bratavexList.ExternalUrl = Properties.Settings.Default.BRATAVEXMaps;
            }
            catch (Exception exception)
            {
                MessageBox.Show(Storage.Storage.TheResourceStrings.GetString("General1103") + exception.Message, "GalvoTra exception",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                Storage.Storage.TheBratavexDatabase = new BratavexDatabase();
            }

            // tune

            try
            {
                // Tune reminders fall back to an empty set if loading fails, so the rest of
                // startup can still use them.
                Storage.Storage.TheTuneReminders = fileMan.LoadTuneReminders();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Tune Reminders: " + ex.Message, "GalvoTra exception",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);

                Storage.Storage.TheTuneReminders = new TuneReminders();
            }

            // load Club Log data
            try
            {
                // On failure an empty Clublog object is put in place, following the same pattern
                // as the IOTA and BRATAVEX loads.
                Storage.Storage.TheClubLogDatabase = fileMan.LoadClublogDatabase();
            }
            catch (Exception exception)
            {
                MessageBox.Show(Storage.Storage.TheResourceStrings.GetString("MessageBox100") + exception.Message, "GalvoTra exception",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                Storage.Storage.TheClubLogDatabase = new Clublog();
            }

            // load special callsign list
            try
            {
                // The special callsign list is loaded through its manager; if that fails, only a
                // message is shown and no fallback is assigned.
                var mSpecialCallsignManagement = new SpecialCallsignManagement();
                mSpecialCallsignManagement.LoadFullSCL();
            }
            catch (Exception exception)
            {
                MessageBox.Show(Storage.Storage.TheResourceStrings.GetString("General4101") + exception.Message, "GalvoTra exception",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            // load ClubLog most wanted
            try
            {
                // The most-wanted ranking is read from the generic ClubLog setting; a failure only
                // shows a message.
                fileMan.LoadRanking(Properties.Settings.Default.ClubLogMostWantedGeneric);
            }
            catch (Exception exception)
            {
                MessageBox.Show(Storage.Storage.TheResourceStrings.GetString("MessageBox28") + "\n" + exception.Message,
                    "GalvoTra exception", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            // regexp filter for cluster creation
            try
            {
                // The cluster view reloads its rules right after the filters are stored, because
                // LoadRules runs only if the filters loaded without error.
                Storage.Storage.RegExpFiltersCluster = fileMan.LoadRegExpFilters(FileManagement.RegExpAreaEnum.Cluster);
                clusterViewControl.LoadRules();
            }
            catch (Exception exception)
            {
                MessageBox.Show(Storage.Storage.TheResourceStrings.GetString("MessageBox29") + "\n" + exception.Message,
                    "GalvoTra exception", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            // load LotW data
            try
            {
                // LoTW data and the non-standard callsign list fail silently into the log, with no
                // message box and no fallback object.
                fileMan.LoadLoTWDatabase();
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }

            // set transverter manual setting
            Storage.Storage.SetTransverterVFOA(Storage.Storage.TheUserConfiguration.TransverterAmount);
            // Transverter offsets for both VFOs are taken from the current profile here, before
            // the startup arguments are read.
            Storage.Storage.SetTransverterVFOB(Storage.Storage.TheUserConfiguration.TransverterAmountVfoB);

            try
            {
                fileMan.LoadNonStandardCallsign();
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }

            // The box is set before its handler is attached, so loading the saved value does not
            // trigger a write-back. After that, every toggle updates the program configuration.
            autoUpdateMenuItem.Checked = Storage.Storage.TheProgramConfig.AutoUpdate;
            autoUpdateMenuItem.CheckedChanged += delegate
            {
                Storage.Storage.TheProgramConfig.AutoUpdate = autoUpdateMenuItem.Checked;
            };

            // Both log grids use the same contacted-station column layout.
            logGridSecondary.ConfigType = ConfigurationType.ContactedStationQSO;
            logGridPrimary.ConfigType = ConfigurationType.ContactedStationQSO;

            workedBandsControl.ShowDetach = true;
            // The distance control takes its miles or km choice from the user profile.
            distanceControl.IsMiles = Storage.Storage.TheUserConfiguration.DistanceInMiles;

            // Bands are loaded into the cluster view once its rules have been loaded above.
            clusterViewControl.LoadBands();

            // Startup arguments change the configuration before the rest of the controls read it.
            // Settings read above this loop, such as the transverter offsets and distance units,
            // came from the configuration in place before any reset.
            for (var i = 0; i < startupArguments.Length; i++)
            {
                // The "-R" test upper-cases and trims first and matches any argument that contains
                // "-R". It replaces both the program and user configuration with a fresh
                // ProgramConfiguration and its active user configuration.
                if (startupArguments[i].ToUpper().Trim().Contains("-R"))
                {
                    Storage.Storage.TheProgramConfig = new ProgramConfiguration();
                    Storage.Storage.TheUserConfiguration = Storage.Storage.TheProgramConfig.GetActualUserConfiguration();

                    // A fresh profile with IARU region 0 is set to region 1 so the band plan load
                    // below has a region to use.
                    if (Storage.Storage.TheUserConfiguration.IaruRegion == 0)
                        Storage.Storage.TheUserConfiguration.IaruRegion = 1;
                }
                // This test and the "-START_RADIO" test are case-sensitive substring matches on
                // the raw argument, unlike the "-R" test.
                if (startupArguments[i].Contains("-POSRESET"))
                {
                    // Clearing the saved form positions lets the UpdateFormStatus call below place
                    // the window from a clean position list.
                    Storage.Storage.TheUserConfiguration.FormPositions.Clear();
                }

                if (startupArguments[i].Contains("-START_RADIO"))
                {
                    // This argument turns off both the CAT and cluster autostart flags in the user
                    // profile.
                    Storage.Storage.TheUserConfiguration.RunCATatStartup = false;
                    Storage.Storage.TheUserConfiguration.RunClusterAtStartup = false;
                }
            }

            // position
            Storage.Storage.TheUserConfiguration.FormPositions.UpdateFormStatus(this);

            // configuration for not worked callsign -> need to be here to load config file
            rigPollUpDown.Value = Storage.Storage.TheUserConfiguration.Tx_pwr_decimal;
            // The checkbox is set before its handler is attached, for the same reason as the
            // auto-update item.
            externalBrowserCheckBox.Checked = Storage.Storage.TheProgramConfig.UseExternalBrowser;
            externalBrowserCheckBox.CheckedChanged += UseExternalBrowserProperty;

            // load default statBands
            if (Storage.Storage.TheUserConfiguration.SelectedStatisticBand.Count == 0)
            {
                // The statistics band list is filled with defaults only when the profile has none;
                // a saved list is never overwritten. If reading the file fails partway, the
                // entries added so far remain.
                LogWriter.Write("No Band list configuration, creating default band list", LogWriter.Log4OmLogLevel.Info);
                try
                {
                    foreach (var s in Functions.loadTxtDataIntoArray(Constants.Log4OMFolder + @"bands.txt"))
                    {
                        Storage.Storage.TheUserConfiguration.SelectedStatisticBand.Add(s);
                    }
                }
                catch (Exception exception)
                {
                    LogWriter.Write(exception);
                }
                LogWriter.Write("Loaded default values in Statistic Band list", LogWriter.Log4OmLogLevel.Info);
            }
            // load cluster heart beats
            try
            {
                // The cluster heartbeat is clamped to at least 30 seconds. For example, a setting
                // of 10 becomes 30 and a setting of 60 stays 60; if the setting cannot be read,
                // 240 is used.
                if (Properties.Settings.Default.ClusterHeartbeat < 30)
                {
                    LogWriter.Write("Setting cluster heartbeat to minimum 30 seconds", LogWriter.Log4OmLogLevel.Warn);
                    Constants.ClusterHeartBeatTimeInSeconds = 30;
                }
                else
                {
                    Constants.ClusterHeartBeatTimeInSeconds = Properties.Settings.Default.ClusterHeartbeat;
                }
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
                Constants.ClusterHeartBeatTimeInSeconds = 240;
            }

            // load default clusterBands
            if (Storage.Storage.TheUserConfiguration.SelectedClusterBand.Count == 0)
            {
                // The cluster band defaults follow the same rule as the statistics bands:
                // bands.txt is used only when the saved list is empty.
                LogWriter.Write("No Cluster Band list configuration, creating default band list", LogWriter.Log4OmLogLevel.Info);
                try
                {
                    foreach (var s in Functions.loadTxtDataIntoArray(Constants.Log4OMFolder + @"bands.txt"))
                    {
                        Storage.Storage.TheUserConfiguration.SelectedClusterBand.Add(s);
                    }
                }
                catch (Exception exception)
                {
                    LogWriter.Write(exception);
                }


                LogWriter.Write("Loaded default values in Cluster Band list", LogWriter.Log4OmLogLevel.Info);
            }

            // load band plan
            try
            {
                // The band plan depends on the IARU region and the home DXCC, so it is loaded
                // after any "-R" reset. Any failure leaves an empty BandPlan, and band lookups
                // such as the one in the frequency handler then find nothing.
                Storage.Storage.TheBandPlan = fileMan.LoadBandPlan(Storage.Storage.TheUserConfiguration.IaruRegion, Storage.Storage.TheUserConfiguration.My_dxcc);
            }
            catch
            {
                Storage.Storage.TheBandPlan = new BandPlan();
            }

            // The world map (with grey line and home position) that the QSO map and statistics draw on.
            statsPictureBox.Image = new ImageManagement().LoadBaseImage();

            // The band and mode lists that the entry form's band and mode fields offer.
            Storage.Storage.TheBandList = Functions.loadTxtDataIntoList(Constants.Log4OMFolder + @"bands.txt");
            // The second mode control is given the satellite mode list instead of the regular mode
            // list.
            Storage.Storage.TheModeList = Functions.loadTxtDataIntoList(Constants.Log4OMFolder + @"modes.txt");
            Storage.Storage.TheSatModeList = Functions.loadTxtDataIntoList(Constants.Log4OMFolder + @"satmodes.txt");
            bandControl.LoadBands(Storage.Storage.TheBandList.ToArray());
            bandControlTwo.LoadBands(Storage.Storage.TheBandList.ToArray());
            modeControl.LoadMode(Storage.Storage.TheModeList);
            modeControlTwo.LoadMode(Storage.Storage.TheSatModeList);

            // An empty saved mode or band leaves the control on whatever it loaded first.
            if (Storage.Storage.TheUserConfiguration.Mode != string.Empty)
            {
                modeControl.SetMode(Storage.Storage.TheUserConfiguration.Mode);
            }

            if (Storage.Storage.TheUserConfiguration.Band != string.Empty)
            {
                bandControl.SetBand(Storage.Storage.TheUserConfiguration.Band);
            }

            // QSL panel
            distanceUnitComboBox.Items.Clear();
            var qslstatuslist = new List<ObjectForListBox>();
            List<string> reading = Functions.loadTxtDataIntoList(Constants.Log4OMFolder + @"qsl_status.txt"); ;

            // A blank entry always comes first, so "no status" can be chosen.
            qslstatuslist.Add(new ObjectForListBox(string.Empty, string.Empty));
            foreach (var line in reading)
            {
                // Empty fields are dropped and exactly two fields are required. For example,
                // "Y;Yes" becomes ObjectForListBox("Yes", "Y"), with the second field passed
                // first. A line with one field, or with three, is skipped.
                var readingSplit = line.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                if (readingSplit.Length == 2)
                {
                    qslstatuslist.Add(new ObjectForListBox(readingSplit[1], readingSplit[0]));
                }
            }

            distanceUnitComboBox.Items.AddRange(qslstatuslist.ToArray());


            try
            {
                // FindString returns -1 when nothing matches, which clears the selection rather
                // than throwing. The fallback to index 2 runs only when setting SelectedIndex
                // throws.
                qslSentComboBox.SelectedIndex = qslSentComboBox.FindString(Storage.Storage.TheUserConfiguration.QslSent);
            }
            catch
            {
                qslSentComboBox.SelectedIndex = 2;
            }

            try
            {
                // The same lookup is used for the saved QSL-via value, falling back to the first
                // entry if setting the index throws.
                modeFilterComboBox.SelectedIndex = modeFilterComboBox.FindString(Storage.Storage.TheUserConfiguration.QslSentVia);
            }
            catch
            {
                modeFilterComboBox.SelectedIndex = 0;
            }

            longitudeTextBox.Text = Storage.Storage.TheUserConfiguration.QslMsg;

            // The fixed or primary contest radio button is chosen from the profile.
            if (Storage.Storage.TheUserConfiguration.ContestModeFixed)
            {
                fixedContestRadio.Checked = true;
            }
            else
            {
                primaryRadioButton.Checked = true;
            }

            contestComboBox.Text = Storage.Storage.TheUserConfiguration.ContestId;
            contestFixedTextBox.Text = Storage.Storage.TheUserConfiguration.ContestFixedString;
            contestPrefixBox.Text = Storage.Storage.TheUserConfiguration.ContestFixedPrefix;
            contestSuffixBox.Text = Storage.Storage.TheUserConfiguration.ContestFixedSuffix;
            try
            {
                // The contest number must be positive; 0 or below becomes 1. NumericUpDown throws
                // for values outside its Minimum/Maximum, and the catch also falls back to 1 in
                // that case.
                if (Storage.Storage.TheUserConfiguration.ContestVariableNumber > 0)
                    contestNumberUpDown.Value = Storage.Storage.TheUserConfiguration.ContestVariableNumber;
                else
                    contestNumberUpDown.Value = 1;
            }
            catch
            {
                contestNumberUpDown.Value = 1;
            }
            // Contest status is checked only after all contest fields have been filled from the
            // profile.
            CheckContestStatus(true);

            // With autostart on, the WCF and TCP services are started in separate tries, so a
            // failure in one, which is swallowed without logging, does not stop the other. The TCP
            // server listens on the port set in the WCF configuration.
            if (Storage.Storage.TheUserConfiguration.WcfConfiguration.Autostart)
            {
                try
                {
                    WCFManagement.RunServices();
                }
                catch { }
                try
                {
                    TCPServer.TCPServer.RunServices(
                        Storage.Storage.TheUserConfiguration.WcfConfiguration.TcpPort);
                }
                catch { }

            }
        }
        /// <summary>
        /// Copies the second offset spinner into the VFO B offset and the profile's; it is also
        /// detached while storage pushes a new offset.
        /// </summary>
        void OnVfoBOffsetChanged(object sender, EventArgs e)
        {
            try
            {
                // The chained assignment stores the spinner value in the profile's
                // TransverterAmountVfoB and then in OffsetVfoB. For example, a spinner value of
                // 116 leaves both set to 116.
                Storage.Storage.OffsetVfoB = Storage.Storage.TheUserConfiguration.TransverterAmountVfoB = autoUpDownOne.Value;
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }

        /// <summary>
        /// Copies the first offset spinner into the VFO A offset and the profile's; it is also
        /// detached while storage pushes a new offset.
        /// </summary>
        void OnVfoAOffsetChanged(object sender, EventArgs e)
        {
            try
            {
                // The first spinner's value goes to both the profile's TransverterAmount and the
                // live VFO A offset, in the same order as the VFO B handler.
                Storage.Storage.OffsetVfoA = Storage.Storage.TheUserConfiguration.TransverterAmount = autoUpDownTwo.Value;
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }

        /// <summary>
        /// Each heartbeat tick queues the connection check and web-page build on a task and returns
        /// at once.
        /// </summary>
        private void OnHeartbeatElapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // The try covers only scheduling the task; an exception thrown inside
                // CheckConnectionAndBuildWebpage is not caught or logged here.
                Task.Factory.StartNew(BackgroundActions.Instance.CheckConnectionAndBuildWebpage);
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }

        #endregion
    }
}
