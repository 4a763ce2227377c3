using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using GalvoTra.Storage;
using GalvoTra.TCPServer;
using GalvoTra.WCF;

namespace LogOMUI
{
    /// <summary>
    /// The main window's handlers that its other parts subscribe or call: CAT and cluster start,
    /// the log connection at start, storage, CAT, database and timer events, the entry form's
    /// helpers and the menu jobs.
    /// </summary>
    public sealed partial class Log4OMMainWindow
    {
        #region Start and close

        /// <summary>
        /// Copies the reference files shipped beside the program (folder Data, and the log schema
        /// scripts) into the data folder where they are missing, so a first start with an empty
        /// data folder finds them. Files already there are kept.
        /// </summary>
        private void CopyShippedDataFiles()
        {
            try
            {
                Directory.CreateDirectory(Constants.Log4OMFolder);
                string data = Constants.Log4OMApplicationPath + "Data";
                var shipped = new List<string> { Constants.Log4OMApplicationPath + "Log4OM2.sql", Constants.Log4OMApplicationPath + "dbDeploy.sql" };
                if (Directory.Exists(data))
                    shipped.AddRange(Directory.GetFiles(data, "*", SearchOption.AllDirectories));
                foreach (string file in shipped)
                {
                    // Files of Data keep their sub-folder (Files/ContinentsPrefixes.txt).
                    string target = Constants.Log4OMFolder + (file.StartsWith(data) ? file.Substring(data.Length + 1) : Path.GetFileName(file));
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    if (File.Exists(file) && !File.Exists(target))
                        File.Copy(file, target);
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write("Shipped data files could not be copied to the data folder.", ex);
            }
        }

        /// <summary>
        /// Connects the log of the running profile. On a first start (no log saved in the profile)
        /// an SQLite log is created in the data folder from the schema script, and the profile is
        /// saved with it, so later starts connect the same log.
        /// </summary>
        private void ConnectLog()
        {
            try
            {
                DatabaseConfiguration dbConfiguration = Storage.TheUserConfiguration.DbConfiguration;
                if (dbConfiguration.DatabaseType == DatabaseTypes.SqlLite && string.IsNullOrEmpty(dbConfiguration.Path))
                {
                    dbConfiguration.Path = Constants.Log4OMFolder + "Log4OM2.SQLite";
                    if (!File.Exists(dbConfiguration.Path))
                        DatabaseManagement.DeployDatabase(dbConfiguration.Path);
                    new FileManagement().SaveConfig(Storage.TheProgramConfig);
                }
                if (!DatabaseManagement.Connect())
                    LogWriter.Write("The log could not be connected.", LogWriter.Log4OmLogLevel.Error);
            }
            catch (Exception ex)
            {
                LogWriter.Write("The log could not be created or connected.", ex);
            }
        }

        /// <summary>
        /// Keeps the window position and the profile, stops the CAT and the services and records
        /// the stop time in the status file.
        /// </summary>
        private void OnMainWindowClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                Storage.TheUserConfiguration.FormPositions.AddLocation(this);
                Storage.TheUserConfiguration.Band = bandControl.Text;
                Storage.TheUserConfiguration.Mode = modeControl.Text;
                Storage.TheUserConfiguration.ContestId = contestComboBox.Text.Trim();
                Storage.TheUserConfiguration.ContestModeFixed = fixedContestRadio.Checked;
                Storage.TheUserConfiguration.ContestFixedString = contestFixedTextBox.Text;
                Storage.TheUserConfiguration.ContestFixedPrefix = contestPrefixBox.Text;
                Storage.TheUserConfiguration.ContestFixedSuffix = contestSuffixBox.Text;
                new FileManagement().SaveConfig(Storage.TheProgramConfig);
                new FileManagement().SaveTuneReminders(Storage.TheTuneReminders);
            }
            catch (Exception ex)
            {
                LogWriter.Write("Failed to save the configuration.", ex);
            }
            try
            {
                ninetyMinuteTimer.Enabled = false;
                fiveMinuteTimer.Enabled = false;
                HamlibManagement.PollingStop();
                if (Storage.CATRunning && Storage.TheUserConfiguration.SelectedCat == CatSoftwareEnum.OmniRig)
                    OmniRigManagement.StopOmniRig(false);
                WCFManagement.StopServices();
                TCPServer.StopServices();
                Storage.StatusInfo["ProgramInfos"]["ProgramStopped"] = DateTime.UtcNow.ToString();
                Functions.WriteStatusInfo(Storage.StatusInfo, Storage.StatusPath);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        #endregion

        #region CAT and cluster

        /// <summary>
        /// Starts the CAT link of the profile: Hamlib polls the rigctld of this machine (port 4532),
        /// OmniRig starts its server. Other CAT programs send their data through the TCP server.
        /// </summary>
        private void RunCAT()
        {
            try
            {
                switch (Storage.TheUserConfiguration.SelectedCat)
                {
                    case CatSoftwareEnum.Hamlib:
                        HamlibManagement.PollingStart(4532, "127.0.0.1", Storage.DelayBetweenPolls);
                        break;
                    case CatSoftwareEnum.OmniRig:
                        OmniRigManagement.StartOmniRig();
                        break;
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write("CAT could not be started.", ex);
            }
        }

        private void StopCAT()
        {
            HamlibManagement.PollingStop();
            if (Storage.TheUserConfiguration.SelectedCat == CatSoftwareEnum.OmniRig)
                OmniRigManagement.StopOmniRig(false);
            Log4OMMainWindow_CommConnectedEvent(false, false);
        }

        /// <summary>
        /// Opens the cluster window (one at a time) with its spots, connection state and alerts
        /// handed to this window.
        /// </summary>
        private void RunCluster()
        {
            foreach (Form openForm in Application.OpenForms)
            {
                if (openForm is SuperClusterForm)
                {
                    openForm.Show();
                    openForm.Activate();
                    return;
                }
            }
            var superClusterForm = new SuperClusterForm();
            superClusterForm.AddSpotRequested(SelectSpot);
            superClusterForm.AddConnStateChanged(UpdateConnectionStatus);
            superClusterForm.AddClusterItemNotified(ShowClusterSpot);
            superClusterForm.Show();
        }

        /// <summary>
        /// A spot chosen in the cluster window, the small spot list or an alert: its call goes to
        /// the entry form, its frequency to the frequency field, and the rig is tuned when asked.
        /// </summary>
        internal void SelectSpot(string callsign, decimal frequency, string band, List<string> notes, bool tuneRig)
        {
            try
            {
                searchTextBox.Text = callsign;
                if (frequency > 0m)
                {
                    RadioFrequencyPanel.Value = frequency;
                    if (tuneRig && Storage.CATRunning)
                        CatManagementHub.SetFrequency(frequency);
                }
                if (!string.IsNullOrEmpty(band))
                    bandControl.SetBand(band);
                Activate();
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        private void Log4OMMainWindow_CommConnectedEvent(bool connected, bool timeout)
        {
            if (timeout)
                LogWriter.Write("CAT connection timed out.", LogWriter.Log4OmLogLevel.Warn);
            var handler = new CatConnectionHandler { IsConnected = connected, MainWindow = this };
            try
            {
                Invoke(new EventHandler(handler.OnCatConnectionChanged));
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        private void Log4OMMainWindow_CatInformationUpdatedEvent(RadioInformation radioInformation)
        {
            Storage.CurrentRadioInformation = radioInformation;
            // The notifier program shows the rig status that the TCP server passes on.
            TCPEventManager.UpdatedRigInformation(radioInformation);
            try
            {
                BeginInvoke(new Action(delegate
                {
                    UpdateRadioDisplay(radioInformation);
                    if (radioInformation.GetRxFreq() > 0m && !Storage.CATSuspended)
                        Storage.ActualFreq = radioInformation.GetRxFreq();
                    // The entry form takes the rig's mode in its log form, as the band follows
                    // the rig's frequency; a mode the form does not list leaves its mode as it is.
                    if (Storage.TheModeList.Contains(radioInformation.ModeForLog))
                        modeControl.SetMode(radioInformation.ModeForLog);
                }));
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// The OmniRig rig chosen in the selector becomes the one CAT talks to.
        /// </summary>
        private void OnOmniRigSelected(object sender, EventArgs e)
        {
            int rig;
            if (int.TryParse(BandComboBox.Text, out rig))
                OmniRigManagement.ChangeRig(rig);
        }

        /// <summary>
        /// Renews the HRDLog on-air status with the rig's frequency; with askFrequency the rig
        /// menu opens when no frequency is known.
        /// </summary>
        private void RenewOnAirStatus(bool askFrequency)
        {
            if (askFrequency || Storage.CurrentRadioInformation.GetRxFreq() > 0m)
                SendCurrentFrequency();
        }

        private void OnStorFreqUpdatedEvent(decimal freq)
        {
            try
            {
                // The tune reminder of the current tuner and antenna nearest to the frequency, for
                // the reminder window and the title.
                TuneAntenna antenna = Storage.TheTuneReminders.GetCurrent()?.GetCurrentAntenna();
                Storage.CurrentTuneSetting = antenna == null ? new TuneSetting() : antenna.GetNearest(freq, Storage.TheBandPlan?.GetBand(freq));
                Storage.MainFormHeaderTuner = Storage.CurrentTuneSetting.Valid ? Storage.CurrentTuneSetting.ToString() : string.Empty;
                BeginInvoke(new Action(delegate { RadioFrequencyPanel.Value = freq; UpdateWindowTitle(); }));
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        private void frequencyPanelQrg_FrequencyChangedEvent(decimal frequency)
        {
            // The band follows the frequency; a frequency outside the plan leaves it as it is.
            if (frequency > 0)
            {
                try
                {
                    bandControl.SetBand(Storage.TheBandPlan.GetBand(frequency));
                }
                catch { /* nothing */ }
            }
        }

        #endregion

        #region Log

        private void Log4OMMainWindow_DatabaseChangedEvent(bool connected, bool upgradeRequired, DatabaseTypes databaseType)
        {
            try
            {
                Invoke(new Action(delegate
                {
                    statusLabelThree.Text = connected ? databaseType + ": " + DatabaseManagement.CurrentDatabase.GetDatabaseName() : "No log";
                    if (upgradeRequired)
                        LogWriter.Write("The log needs an upgrade.", LogWriter.Log4OmLogLevel.Warn);
                    if (connected)
                    {
                        DatabaseManagement.CurrentDatabase.RecalculateStatistics();
                        RefreshAfterSave();
                    }
                    else
                    {
                        logGridSecondary.Clear();
                        qsoCountLabel.Text = "0";
                    }
                }));
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Reloads the log grid; with filterByCallsign it shows only the QSOs of the typed call.
        /// </summary>
        private void ApplyLogFilter(bool filterByCallsign)
        {
            var parameters = new QueryParameters();
            if (filterByCallsign && searchTextBox.Text.Trim() != string.Empty)
            {
                parameters.Add(new QueryParameter { TableColumn = "Callsign", ParamName = "Callsign", ParamOperator = "LIKE", ParamValue = "%" + searchTextBox.Text.Trim().ToUpper() + "%" });
            }
            logGridSecondary.Update(parameters);
        }

        /// <summary>
        /// A QSO sent by the notifier program (ADD_ADIF) is completed with its country data, saved
        /// and uploaded like one entered here.
        /// </summary>
        private void AddQSOToLog(QSO qso)
        {
            try
            {
                SharedFunctionsManagement.CheckQSOCountry(qso);
                FillDefaultQsoFields(qso);
                qso.Dirty = true;
                qso.Action = QsoAction.Insert;
                DatabaseManagement.CurrentDatabase.SaveQso(qso);
                UploadQsoOnline(qso);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
            finally
            {
                ShowExternalQso(qso);
            }
        }

        /// <summary>
        /// A call entered in net control is logged at the current UTC time on the entry form's
        /// band, mode and frequency; an empty call is not logged.
        /// </summary>
        private void LogNetCall(QSO qso)
        {
            if (string.IsNullOrEmpty(qso.Call))
                return;
            DateTime now = DateTime.UtcNow;
            qso.QsoDate = now.ToString("yyyyMMdd");
            qso.TimeOn = now.ToString("HHmmss");
            qso.Band = bandControl.Text.Trim();
            qso.Mode = modeControl.Text.Trim();
            if (RadioFrequencyPanel.Value != 0)
                qso.Freq = RadioFrequencyPanel.Value.ToString(CultureInfo.InvariantCulture);
            AddQSOToLog(qso);
        }

        /// <summary>
        /// Shows a QSO added from outside (WCF, TCP) in the log grid and the counter.
        /// </summary>
        private void ShowExternalQso(QSO qso)
        {
            try
            {
                BeginInvoke(new Action(RefreshAfterSave));
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// The keyer window's "log QSO" logs what the entry form holds.
        /// </summary>
        private void OnStorageAddQso()
        {
            try
            {
                Invoke(new Action(LogQso));
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        private void RunAsyncOperation(string action, string qsoId)
        {
            ProcessQsoCommand(action, qsoId);
        }

        /// <summary>
        /// After a QSO is saved: the contest serial goes on by one, and band and mode are kept in
        /// the profile for the next start.
        /// </summary>
        private void AutoArchiveQso(bool saved)
        {
            if (!saved)
                return;
            if (Storage.ContestMode && primaryRadioButton.Checked && contestNumberUpDown.Value < contestNumberUpDown.Maximum)
            {
                contestNumberUpDown.Value++;
                Storage.TheUserConfiguration.ContestVariableNumber = contestNumberUpDown.Value;
                CheckContestStatus(true);
            }
            Storage.TheUserConfiguration.Band = bandControl.Text;
            Storage.TheUserConfiguration.Mode = modeControl.Text;
        }

        /// <summary>
        /// Contest mode is on while a contest is named; with updateExchange the sent exchange is
        /// built from prefix, serial (or fixed text) and suffix.
        /// </summary>
        private void CheckContestStatus(bool updateExchange)
        {
            Storage.ContestMode = contestComboBox.Text.Trim() != string.Empty;
            contestNumberUpDown.Enabled = primaryRadioButton.Checked;
            contestFixedTextBox.Enabled = fixedContestRadio.Checked;
            if (updateExchange && Storage.ContestMode)
            {
                contestTextBox.Text = contestPrefixBox.Text + (primaryRadioButton.Checked ? contestNumberUpDown.Value.ToString("000") : contestFixedTextBox.Text) + contestSuffixBox.Text;
            }
        }

        /// <summary>
        /// With a duration entered by hand, the next QSO starts where this one ended.
        /// </summary>
        private void SyncQsoId()
        {
            dateToPicker.Value = dateToPicker.Value.Add(durationPicker.Value.TimeOfDay);
        }

        /// <summary>
        /// Shows the newest rows of the log grid.
        /// </summary>
        private void ScrollDown(bool toNewest)
        {
            foreach (DataGridView grid in logGridSecondary.Controls.OfType<DataGridView>())
            {
                if (toNewest && grid.RowCount > 0)
                    grid.FirstDisplayedScrollingRowIndex = 0;
            }
        }

        #endregion

        #region Entry form

        private void OnCallsignTextChange(object sender, EventArgs e)
        {
            OnCallsignChanged();
        }

        /// <summary>
        /// The deferred callbook lookup of the typed call (started by OnCallsignChanged): HamQTH,
        /// QRZ.com or QRZCQ, or the local databases; the answer comes back through
        /// Storage.CallsignLookupEvent.
        /// </summary>
        private void OnLookupTimerTick(object sender, EventArgs e)
        {
            clusterTimer.Stop();
            if (string.IsNullOrEmpty(lastCallsign))
                return;
            switch (Storage.TheUserConfiguration.ExternalSource)
            {
                case 1:
                    HamQthManagement.SearchHamQTHCallsign(lastCallsign);
                    break;
                case 2:
                    QrzComManagement.SearchQrzComCallsign(lastCallsign);
                    break;
                case 3:
                    QrzCQManagement.SearchQrzCQCallsign(lastCallsign);
                    break;
                default:
                    StartCountryLookup(searchTextBox.Text.Trim().ToUpper());
                    break;
            }
        }

        /// <summary>
        /// A country picked by hand: flag, alerts and distance follow it.
        /// </summary>
        private void countryPanel_CountryChangedEvent()
        {
            try
            {
                countryPictureBox.Visible = true;
                string dxcc = dxccControl.Dxcc.ToString();
                UpdateWorkedStatusAlerts(dxcc, bandControl.Text, lastCallsign);
                UpdateDistanceFromCountry(Storage.TheCountries.GetByDxcc(dxcc));
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Opens the link kept in the button's Tag (station home page or callbook page), in the
        /// external browser or the browser tab.
        /// </summary>
        private void OpenButtonLink(object sender, EventArgs e)
        {
            string url = ((Control)sender).Tag as string;
            if (string.IsNullOrEmpty(url))
                return;
            try
            {
                if (externalBrowserCheckBox.Checked)
                {
                    Process.Start(url);
                }
                else
                {
                    mainTabs.SelectedTab = spotTab;
                    spotCommentTextBox.Text = url;
                    spotWebBrowser.Navigate(url);
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        private void UseExternalBrowserProperty(object sender, EventArgs e)
        {
            Storage.TheProgramConfig.UseExternalBrowser = externalBrowserCheckBox.Checked;
        }

        private void InitializeBrowser(WebBrowser browser)
        {
            try
            {
                browser.ScriptErrorsSuppressed = true;
                spotSendButton.Click += delegate { browser.Navigate(spotCommentTextBox.Text); };
                spotUpButton.Click += delegate { browser.GoBack(); };
                spotDownButton.Click += delegate { browser.GoForward(); };
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// The browser tab starts blank; with showPage the address in its box is opened.
        /// </summary>
        private void LoadBrowserOnStart(bool showPage)
        {
            try
            {
                spotWebBrowser.Navigate(showPage && spotCommentTextBox.Text != string.Empty ? spotCommentTextBox.Text : "about:blank");
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// The language menu lists the cultures of the localization file; choosing one switches
        /// the texts taken from it and keeps the choice for the next start.
        /// </summary>
        private void InitializeLocalization()
        {
            languageMenuItem.DropDownItems.Clear();
            foreach (string culture in Storage.TheResourceStrings.Select(r => r.Culture).Distinct())
            {
                var item = new ToolStripMenuItem(culture) { Checked = culture == Thread.CurrentThread.CurrentUICulture.Name };
                item.Click += delegate
                {
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
                    Properties.Settings.Default.Culture = culture;
                    Properties.Settings.Default.Save();
                    InitializeLocalization();
                };
                languageMenuItem.DropDownItems.Add(item);
            }
        }

        #endregion

        #region Timers and popups

        private void OnClusterCheckerTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // The solar figures in the title are renewed on each run of the 90-minute timer.
            try
            {
                BeginInvoke(new Action(StartSolarDataUpdate));
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        private void OnStoragePopupEventReceived(string message, string title)
        {
            try
            {
                BeginInvoke(new Action(delegate { MessageBox.Show(this, message, title, MessageBoxButtons.OK, MessageBoxIcon.Information); }));
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        #endregion

        #region Menu jobs

        /// <summary>
        /// Shows a window of type T, bringing forward one already open.
        /// </summary>
        private static void ShowForm<T>(Func<T> create) where T : Form
        {
            try
            {
                foreach (Form openForm in Application.OpenForms)
                {
                    if (openForm is T)
                    {
                        openForm.Show();
                        openForm.Activate();
                        return;
                    }
                }
                create().Show();
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        private void OpenDialog(Form form)
        {
            try
            {
                form.ShowDialog(this);
                RefreshAfterSave();
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        private void DefineLogSearch(object sender, EventArgs e)
        {
            var filter = new DataGridViewCustom.DefineSearchParameters((logGridSecondary.Parameters ?? new QueryParameters()).Clone());
            if (filter.ShowDialog(this) == DialogResult.OK)
                logGridSecondary.Update(filter.Parameters);
        }

        private void ConfigureLogColumns(object sender, EventArgs e)
        {
            var configForm = new DataGridViewCustom.UpdateViewConfigForm(logGridSecondary.ActualViewConfigurations, true);
            if (configForm.ShowDialog(this) == DialogResult.OK)
                logGridSecondary.RefreshConfig();
        }

        private void RunBackup(object sender, EventArgs e)
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                new BackupManagement().ExecuteBackup();
                messageStatusLabel.Text = "Backup done";
            }
            catch (Exception ex)
            {
                LogWriter.Write("Backup failed", ex);
                MessageBox.Show(ex.Message, "Backup", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void RestartServices(object sender, EventArgs e)
        {
            try
            {
                WCFManagement.RunServices();
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
            try
            {
                TCPServer.RunServices(Storage.TheUserConfiguration.WcfConfiguration.TcpPort);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        private void SelectCat(CatSoftwareEnum cat)
        {
            Storage.TheUserConfiguration.SelectedCat = cat;
            hamlibMenuItem.Checked = cat == CatSoftwareEnum.Hamlib;
            flrigMenuItem.Checked = cat == CatSoftwareEnum.FLRig;
            omniRigMenuItem.Checked = catLabel.Visible = BandComboBox.Visible = cat == CatSoftwareEnum.OmniRig;
        }

        #endregion
    }
}
