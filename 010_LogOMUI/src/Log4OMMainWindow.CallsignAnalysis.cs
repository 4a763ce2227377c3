/*
 * Handles the callsign entry area of the main window. Each change of the typed callsign goes
 * through OnCallsignChanged, which extracts the call and looks up its country. It then fills
 * zones, distance, bearing and the map, sets the worked-status alert labels and, depending on
 * configuration, starts a background log query and the external lookup timer. ResetEntryForm and
 * ClearStatusFields return the entry fields to an idle state. The form fields lastCallsign,
 * isInitialized, pendingTextTwo, isFilterActive and isLoggingEnabled carry the state of the
 * current entry between these methods. EditQsoById, FillDefaultQsoFields and RefreshAfterSave
 * cover editing, default values and the refresh after a QSO is stored.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using GalvoTra.Storage;

namespace LogOMUI
{
    public sealed partial class Log4OMMainWindow : FormBase
    {
        #region Private Methods
        /// <summary>
        /// Loads one stored QSO by id, opens it in UpdateQSOForm and refreshes statistics and grids
        /// only when the dialog returns OK. Load errors and edit errors are caught separately, so a
        /// failed load never opens the dialog.
        /// </summary>
        private void EditQsoById(string sQsoID)
        {
            QSO oQso = new QSO();
            try
            {
                oQso = DatabaseManagement.CurrentDatabase.GetQsoById(sQsoID);
                // A QsoId of 0 means the database returned no matching QSO, so nothing is opened.
                if (oQso.QsoId == 0) return;
            }
            catch (Exception ex)
            {
                LogWriter.Write("Log: cannot repopulate from database", ex);
                if (Storage.DebugMode)
                    MessageBox.Show(ex.Message, "Log", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Returning here matters: without it the second block would open the dialog on the
                // empty QSO created above.
                return;
            }

            try
            {
                LogWriter.Write("Edit: show edit window for " + oQso.LogInformation() + "...", LogWriter.Log4OmLogLevel.Info);
                var oForm = new UpdateQSOForm();
                oForm.LoadQso(oQso);
                if (oForm.ShowDialog() == DialogResult.OK)
                {
                    // Statistics are recalculated before RefreshAfterSave, so the refreshed grids
                    // and counts include the edited QSO.
                    DatabaseManagement.CurrentDatabase.RecalculateStatistics();
                    RefreshAfterSave(); //update data
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write("Log: cannot edit QSO", ex);
                if (Storage.DebugMode)
                    MessageBox.Show(ex.Message, "Log", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Shows in a message box the SCL entries for the trimmed, upper-cased text in
        /// searchTextBox, one per line, with no filtering of its own.
        /// </summary>
        private void ShowCallsignLookup(object sender, EventArgs e)
        {
            try
            {
                var sPasses = string.Empty;
                int iCount = 0;

                foreach (SCLItem refEntry in Storage.TheScl.GetByCallsign(searchTextBox.Text.Trim().ToUpper()))
                {
                    sPasses += refEntry + "\r\n";
                    // Post-increment means the entry is appended before the check, so at most 17
                    // entries are shown: the 17th entry sees iCount 16, which is greater than 15,
                    // and the loop stops.
                    if (iCount++ > 15) break;
                }

                MessageBox.Show(sPasses, "Last QSO made", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch { }
        }

        /// <summary>
        /// Clears the entry form in two depths. With blnResetCountry true it also clears the
        /// callsign text, country, activation, IOTA and spot state and moves focus back to the
        /// callsign box. With false it keeps the typed text, which is how OnCallsignChanged uses it
        /// when the box is blank.
        /// </summary>
        private void ResetEntryForm(bool blnResetCountry)
        {
            if (blnResetCountry)
            {
                lastCallsign = string.Empty;
                isInitialized = false;
                // The handler is detached while the text is cleared, so emptying the box does not
                // fire OnCallsignTextChange and start a new analysis; it is reattached right
                // after.
                searchTextBox.TextChanged -= OnCallsignTextChange;
                searchTextBox.Text = string.Empty;
                searchTextBox.TextChanged += OnCallsignTextChange;
                // Clearing pendingTextTwo lets the next callsign pass the equality guard at the
                // top of OnCallsignChanged even if it matches the call entered before.
                pendingTextTwo = string.Empty;
                dxccControl.ClearCountry();

                activationControl.Clear(true);
                iotaControl.Clear();
                bratavexList.Clear();

                zoomUpDown.Value = 0;
                spotCommentTextBox.Text = string.Empty;
                spotWebBrowser.Navigate("about:blank");

                commentComboBox.Items.Clear();

                // Each of these three fields is kept when its checkbox is checked.
                // longitudeTextBox is reloaded from the configured QslMsg instead of being
                // emptied.
                if (!rigSplitCheckBox.Checked) commentComboBox.Text = string.Empty;
                if (!rigEchoCheckBox.Checked) notesTextBox2.Text = string.Empty;
                if (!liveCheckBox.Checked) longitudeTextBox.Text = Storage.TheUserConfiguration.QslMsg.ToString();
            }

            // The activation control is cleared in both modes, but only with false here; the full
            // reset above also called Clear(true).
            activationControl.Clear(false);

            isFilterActive = false;
            isUpdateRunning = false;

            // The band and mode backgrounds are reset only when the control holds text.
            if (!string.IsNullOrEmpty(bandControl.Text)) bandControl.BackColor = Color.Transparent;
            if (!string.IsNullOrEmpty(modeControl.Text)) modeControl.BackColor = Color.Transparent;

            countryLabel.Visible = false;
            searchTextBox.BackColor = SystemColors.Window;
            countryPictureBox.Visible = false;
            NameTextBox.Text = string.Empty;

            qsoDateLabel.Font = new Font(qsoDateLabel.Font.Name, qsoDateLabel.Font.Size, FontStyle.Regular);
            qsoDateLabel.ForeColor = SystemColors.ControlText;

            rstControlTwo.SetDefaultValue();
            rstControlOne.SetDefaultValue();

            // In a full reset the items were cleared above, so this loop runs only in a partial
            // reset. There the comment text is emptied when it equals, after trimming, one of the
            // list items.
            if (commentComboBox.Items.Count > 0 && !string.IsNullOrEmpty(commentComboBox.Text))
            {
                foreach (string sMode in commentComboBox.Items)
                {
                    if (commentComboBox.Text.Trim() == sMode.Trim())
                    {
                        commentComboBox.Text = string.Empty;
                        break;
                    }
                }
            }

            CountyTextBox.Text = string.Empty;
            CountyTextBox.BackColor = SystemColors.Control;
            statsPictureBox.Image = Storage.TheWorldImageWithPos;
            isLoggingEnabled = false;

            operatorTextBox.Text = string.Empty;
            operatorTextBox.BackColor = SystemColors.Control;

            spotFrequencyUpDown.Value = 0;
            rigTimeoutTextBox.Text = string.Empty;
            fistsTextBox.Text = string.Empty;
            fistsCcNumeric.Value = 0;

            latitudeTextBox.Text = string.Empty;
            latitudeTextBox.BackColor = SystemColors.Control;
            clusterBandComboBox.BackColor = SystemColors.Window;

            latTextBox.Text = string.Empty;
            latTextBox.BackColor = SystemColors.Window;

            commandTextBox.Text = string.Empty;
            commandTextBox.BackColor = SystemColors.Window;

            try
            {
                // FindString returns -1 when the configured value is not in the list, which leaves
                // no item selected. The catch falls back to index 2 only when the lookup or the
                // assignment throws.
                qslSentComboBox.SelectedIndex = qslSentComboBox.FindString(Storage.TheUserConfiguration.QslSent);
            }
            catch
            {
                qslSentComboBox.SelectedIndex = 2;
            }

            try
            {
                // Same pattern for the QSL-via list, with index 0 as the fallback on an exception.
                modeFilterComboBox.SelectedIndex = modeFilterComboBox.FindString(Storage.TheUserConfiguration.QslSentVia);
            }
            catch
            {
                modeFilterComboBox.SelectedIndex = 0;
            }

            // Radio fields are blanked only when CAT is not running, so live rig data is not
            // wiped.
            if (!Storage.CATRunning) ShowEmptyRadioInfo();

            ClearStatusFields();
            logGridPrimary.Clear();

            // Focus returns to the callsign box only in a full reset, so a partial reset while
            // typing does not move the caret.
            if (blnResetCountry)
                searchTextBox.Focus();
        }

        /// <summary>
        /// Blanks the distance, azimuth, location, QSL and note fields, disables the save and
        /// external lookup buttons, hides every alert label and resets the map. OnCallsignChanged,
        /// ResetEntryForm and UpdateDistanceAndMap all use it as the shared clearing step.
        /// </summary>
        private void ClearStatusFields()
        {
            distanceControl.Value = 0;
            distanceControl.BoxColor = SystemColors.Control;

            commentTextBox.Text = string.Empty;
            antennaAzimuthNumeric.Value = 0;
            commentTextBox.BackColor = SystemColors.Control;

            statsTextBox.Text = string.Empty;
            statsTextBox.BackColor = SystemColors.Control;

            IotaIslandTextBox.Text = string.Empty;
            IotaIslandTextBox.BackColor = SystemColors.Control;

            qthTextBox.Text = string.Empty;
            qthTextBox.BackColor = SystemColors.Control;

            antennaElevationNumeric.Value = 0;
            // The path selector goes back to the entry found by FindString("SSB"), or to no
            // selection if none matches.
            antennaPathComboBox.SelectedIndex = antennaPathComboBox.FindString("SSB");
            // The distance unit is reset to its first entry only while clusterShowCheckBox is
            // unchecked.
            if (!clusterShowCheckBox.Checked) distanceUnitComboBox.SelectedIndex = 0;

            SpecialTagLabel.Visible = false;
            StandardTagLabel.Visible = false;
            addressTextBox.Text = string.Empty;
            addressTextBox.BackColor = SystemColors.Control;

            QslViaTextBox.Text = string.Empty;
            QslViaTextBox.BackColor = SystemColors.Control;

            saveButton.Tag = string.Empty;
            saveButton.Enabled = false;

            ExternalLookupButton.Tag = string.Empty;
            ExternalLookupButton.Enabled = false;

            // A checked lockGridCheckBox keeps the grid square between callsigns.
            if (!lockGridCheckBox.Checked)
            {
                gridSquareControl.BackColor = SystemColors.Window;
                gridSquareControl.Text = string.Empty;
            }

            countyTextBox.Text = string.Empty;
            countyTextBox.BackColor = SystemColors.Control;

            notesTextBox.Text = string.Empty;
            notesTextBox.BackColor = SystemColors.Control;

            rigPortTextBox.Text = string.Empty;
            rigAddressTextBox.Text = string.Empty;

            HideAlerts();
            workedBandsControl.Clear();
            // The image and isLoggingEnabled are reset together only when a drawn path image is
            // showing, so the two stay in step.
            if (statsPictureBox.Image != Storage.TheWorldImageWithPos)
            {
                statsPictureBox.Image = Storage.TheWorldImageWithPos;
                isLoggingEnabled = false;
            }
        }

        /// <summary>
        /// Runs the full analysis of the typed callsign. It notifies the TCP event manager,
        /// extracts the call, resolves the country and zones, then updates distance, map and alerts
        /// and optionally starts the background log query and the external lookup timer. An empty
        /// box leads to a partial ResetEntryForm, and a call that cannot be extracted clears the
        /// country and status fields.
        /// </summary>
        private void OnCallsignChanged()
        {
            // pendingTextTwo holds the last text analysed, so a repeated event with unchanged text
            // does nothing.
            if (searchTextBox.Text == pendingTextTwo) return;

            LogWriter.Write("Callsign: start analysing...", LogWriter.Log4OmLogLevel.Debug);
      
            // The timer is stopped first so a lookup queued for the previous callsign does not
            // fire; it is started again below only when an external source is configured.
            clusterTimer.Stop();

            pendingTextTwo = searchTextBox.Text;
            GalvoTra.TCPServer.TCPEventManager.UpdatedQsoInformation(searchTextBox.Text, RadioFrequencyPanel.Value);

            countryLabel.Visible = false;
            if (searchTextBox.Text.Trim().Length >= 1)
            {
                isFilterActive = true;
                lastCallsign = string.Empty;
                Country oCountry;
                // The call is looked up as typed (trimmed), as in ShowCallsignLookup; zeros stay,
                // so "DL0ABC" is not looked up as "DLABC".
                string sCallsign = searchTextBox.Text.Trim();

                // ExtractCallsign fills lastCallsign and isInitialized through out parameters; the
                // branch needs both a true result and a non-empty lastCallsign.
                if (SharedFunctionsManagement.ExtractCallsign(sCallsign, out lastCallsign, out isInitialized) && lastCallsign.Length > 0)
                {
                    LogWriter.Write("Callsign: lookup done! Received information = " + sCallsign + " " + lastCallsign + " " + isInitialized.ToString(), LogWriter.Log4OmLogLevel.Debug);
                    Storage.ActualCallsign = sCallsign;

                    // then callsign lookup
                    oCountry = new Country();
                    // The country lookup gets the time of LookupDatePicker formatted as "HH:mm",
                    // for example "14:05", along with the typed call.
                    oCountry = SharedFunctionsManagement.GetCountryInformation(oCountry, sCallsign, LookupDatePicker.Value.ToString("HH:mm"),
                                                                               true, false, false, false);
                    if (!string.IsNullOrEmpty(oCountry.CountryName)) // did we receive a result
                    {
                        int intITUzone, intCQzone;
                        intITUzone = 0;
                        // TryParse leaves 0 when a zone string is empty or not numeric, so the
                        // DXCC control gets 0 instead of an exception.
                        Int32.TryParse(oCountry.ItuZone, out intITUzone);
                        intCQzone = 0;
                        Int32.TryParse(oCountry.CqZone, out intCQzone);

                        dxccControl.SetCountry(oCountry.CountryName, intITUzone, intCQzone);
                        if (!string.IsNullOrEmpty(oCountry.Dxcc))
                        {
                            // The IOTA control is preset with the DXCC when one is known and reset
                            // otherwise, so a previous country's DXCC is not left behind.
                            iotaControl.PresetDxcc(oCountry.Dxcc);
                        }
                        else
                        {
                            iotaControl.ResetDxcc();
                        }

                        UpdateDistanceFromCountry(oCountry);

                        countryPictureBox.Visible = true;

                        searchTextBox.BackColor = SystemColors.Window;
                    }
                    else
                    {
                        dxccControl.ClearCountry();
                        countryPictureBox.Visible = false;
                    }

                    // The background query of earlier QSOs runs only when real-time QSO lookup is
                    // enabled in configuration.
                    if (Storage.TheUserConfiguration.RealtimeQsoLookup)
                    {
                        //last QSO with this callsign
                        StartBackgroundLogLookup();
                    }

                    // oCountry.Dxcc may be empty when no country was found;
                    // UpdateWorkedStatusAlerts then returns after hiding all alerts.
                    UpdateWorkedStatusAlerts(oCountry.Dxcc, bandControl.Text, lastCallsign);
                    // The activation programs offered are those valid for this country, band, mode and date.
                    activationControl.SetAllSearchParameters(oCountry.Dxcc, LookupDatePicker.Value, bandControl.Text, new Mode(modeControl.Text).ModeType);
                    // Grid alerts are updated only when the grid control reports a valid locator;
                    // this runs after UpdateWorkedStatusAlerts, whose HideAlerts call also hides
                    // the grid labels.
                    if (gridSquareControl.Valid)
                    {
                        UpdateGridWorkedStatus(gridSquareControl.Text, modeControl.GetMode(), bandControl.Text);
                    }

                    if (Storage.TheUserConfiguration.RealTimeCountryChecks)
                    {
                        // For ExternalSource values 1, 2 and 3 the timer starts only when the
                        // matching user name and password are both set. For 0 no credentials are
                        // checked. Any other value starts nothing.
                        if (Storage.TheUserConfiguration.ExternalSource == 1 && Storage.TheUserConfiguration.HamQthPassword != string.Empty && Storage.TheUserConfiguration.HamQthUser != string.Empty)
                        {
                            LookupProgressPicture.Visible = true;
                            clusterTimer.Start();
                        }

                        // QRZ.COM lookup request
                        if (Storage.TheUserConfiguration.ExternalSource == 2 && Storage.TheUserConfiguration.QrzComPassword != string.Empty && Storage.TheUserConfiguration.QrzComUser != string.Empty)
                        {
                            LookupProgressPicture.Visible = true;
                            clusterTimer.Start();
                        }

                        if (Storage.TheUserConfiguration.ExternalSource == 3 && Storage.TheUserConfiguration.QrzCQPassword != string.Empty && Storage.TheUserConfiguration.QrzCQUser != string.Empty)
                        {
                            LookupProgressPicture.Visible = true;
                            clusterTimer.Start();
                        }

                        //look to databases
                        if (Storage.TheUserConfiguration.ExternalSource == 0)
                        {
                            LookupProgressPicture.Visible = true;
                            clusterTimer.Start();
                        }
                    }
                }
                else
                {
                    // Extraction failed or gave an empty call: the grid, country and status fields
                    // are cleared, but the typed text stays.
                    logGridPrimary.Clear();
                    searchTextBox.BackColor = SystemColors.Window;
                    countryPictureBox.Visible = false;
                    dxccControl.ClearCountry();
                    ClearStatusFields();
                }
            }
            else
            {
                ResetEntryForm(false);
            }
        }

        /// <summary>
        /// Runs the log query for lastCallsign on a BackgroundWorker and hands the result to
        /// WorkedStatusHandler on the UI thread. A busy earlier worker is asked to cancel and the
        /// field is replaced by a new worker, so only the latest callsign's query is tracked.
        /// </summary>
        private void StartBackgroundLogLookup()
        {
            //validations                   
            if (string.IsNullOrEmpty(lastCallsign)) return;

            //is there any iteration to cancel?
            if (refreshWorker != null && refreshWorker.IsBusy)
            {
                // CancelAsync only sets a flag; the earlier worker stops at its next
                // CancellationPending check, and its completion handler still runs.
                refreshWorker.CancelAsync();
            }

            refreshWorker = new BackgroundWorker();
            refreshWorker.WorkerSupportsCancellation = true;
            refreshWorker.DoWork += delegate(object sender, DoWorkEventArgs e)
            {   
                //this work method runs into another thread!
                Log oLog = new Log();
                LogWriter.Write("Log: start lookup thread", LogWriter.Log4OmLogLevel.Debug);

                QueryParameters oParameters;
                try
                {
                    oParameters = new QueryParameters();
                    QueryParameter oParameter;

                    //select by call
                    oParameter = new QueryParameter();
                    oParameter.TableColumn = "Callsign";
                    oParameter.ParamName = "Callsign";
                    oParameter.ParamOperator = "LIKE";
                    // The leading wildcard matches every stored call that ends with lastCallsign:
                    // "%DL1ABC" matches "DL1ABC" and "EA8/DL1ABC", but not "DL1ABC/P".
                    oParameter.ParamValue = "%" + lastCallsign;
                    oParameters.Add(oParameter);

                    //contest mode
                    if (Storage.ContestMode && qslSentCheckBox.Checked)
                    {
                        oParameter = new QueryParameter();
                        oParameter.TableColumn = "Frequency";
                        oParameter.ParamName = "frequency_from";
                        oParameter.ParamOperator = ">=";
                        oParameter.ParamValue = lotwDatePicker.Value.ToString("HH:mm");
                        oParameters.Add(oParameter);

                        oParameter = new QueryParameter();
                        oParameter.TableColumn = "Frequency";
                        oParameter.ParamName = "frequency_to";
                        oParameter.ParamOperator = "<=";
                        oParameter.ParamValue = qslDatePicker.Value.ToString("0.000");
                        oParameters.Add(oParameter);

                        oParameter = new QueryParameter();
                        oParameter.TableColumn = "Mode";
                        oParameter.ParamName = "mode_lookup";
                        oParameter.ParamOperator = "=";
                        oParameter.ParamValue = "'CW'";
                        oParameters.Add(oParameter);
                    }

                    //UI is stopped
                    if (refreshWorker.CancellationPending) return;
 
                    //query + populate for detail description
                    oLog = DatabaseManagement.CurrentDatabase.GetLog(oParameters, 0);
                    // The Log is passed out through e.Result. When the work returns early on
                    // cancellation or on an exception, e.Result stays unset.
                    e.Result = oLog;
                    return;
                }
                catch (Exception exc)
                {
                    LogWriter.Write(exc);
                    return;
                }
                finally
                {
                    LogWriter.Write("Log: stop lookup thread", LogWriter.Log4OmLogLevel.Debug);
                }
            };

            // The completion handler packs the event arguments and this window into a
            // WorkedStatusHandler and runs its OnWorkerCompleted through Invoke on the form's
            // thread.
            refreshWorker.RunWorkerCompleted += delegate(object sender, RunWorkerCompletedEventArgs e)
            {
                var oHandler = new WorkedStatusHandler();
                oHandler.CompletedArgs = e;
                oHandler.MainWindow = this;
                try
                {
                    Invoke(new EventHandler(oHandler.OnWorkerCompleted));
                }
                catch
                {
                    //form closed, exit!
                }
            };
        
            //start worker thread
            refreshWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Queries the log for an exact match on lastCallsign. It returns null when the current
        /// worker has a cancellation pending or when any exception occurs, which is logged.
        /// </summary>
        private Log FindPreviousQsos(string callsignOnly)
        {
            try
            {
                var oParameters = new QueryParameters();

                var oParameter = new QueryParameter();
                oParameter.TableColumn = "Callsign";
                oParameter.ParamName = "Callsign";
                oParameter.ParamOperator = "=";
                oParameter.ParamValue = lastCallsign;
                oParameters.Add(oParameter);

                var oSortParameters = new SortParameters();
                var oSortParameter = new SortParameter();
                oSortParameter.OrderBy = "QsoDateTime";
                oSortParameter.OrderType = "DESC";

                if (refreshWorker.CancellationPending) return null;
                return DatabaseManagement.CurrentDatabase.GetLog(oParameters, 0, oSortParameters);
            }
            catch (Exception exc)
            {
                LogWriter.Write(exc);
                return null;
            }
        }

        /// <summary>
        /// Sets the alert labels for the country with DXCC strCountryDxcc. Country-level flags
        /// apply when it was never worked. When it was worked, band-level flags for the band in
        /// bandControl apply when AlertUnworkedBands is on, and country-level flags otherwise. It
        /// also shows the LoTW-user label and fills the worked-bands control.
        /// </summary>
        private void UpdateWorkedStatusAlerts(string strCountryDxcc, string strMode, string strCallsign)
        {
            // All alerts are hidden first, so labels from the previous callsign never stay
            // visible, including on the early return below.
            HideAlerts();

            if (string.IsNullOrEmpty(strCallsign) || string.IsNullOrEmpty(strCountryDxcc) || strCountryDxcc == "Unknown")
            {
                return;
            }

            try
            {
                // Retrieve the actual statistic of this country
                var oStatistic = Storage.TheStatistics.GetCountryByDxcc(strCountryDxcc);

                if (!oStatistic.Worked)
                {
                    // A country never worked shows distanceLabelTwo; the three confirmation labels
                    // then depend only on their alert settings.
                    distanceLabelTwo.Visible = true;

                    // Alert for unworked QSL,eQSL and LotW
                    if (Storage.TheUserConfiguration.AlertQSL)
                        beamLabel.Visible = true;
                    if (Storage.TheUserConfiguration.AlertEQSL)
                        headingLabel.Visible = true;
                    if (Storage.TheUserConfiguration.AlertLOTW)
                        bearingLabel.Visible = true;
                }
                else
                { //Worked, check band

                    Band oBand = oStatistic.TheBands.GetBand(bandControl.Text);
                    // An empty BandName means the statistic has no entry for the current band,
                    // which shows distanceLabelOne.
                    if (oBand.BandName == string.Empty)
                    {
                        distanceLabelOne.Visible = true;
                    }
                    
                    // Alert for unworked bands QSL,eQSL and LotW
                    if (Storage.TheUserConfiguration.AlertUnworkedBands)
                    {
                        // Each label shows when its alert is enabled and the matching confirmation
                        // is false; a disabled alert leaves the label hidden from HideAlerts.
                        if (Storage.TheUserConfiguration.AlertQSL)
                            beamLabel.Visible = (oBand.WorkedStatus.QslConfirmed == false);
                            
                        if (Storage.TheUserConfiguration.AlertEQSL)
                            headingLabel.Visible = (oBand.WorkedStatus.EqslConfirmed == false);

                        if (Storage.TheUserConfiguration.AlertLOTW)
                            bearingLabel.Visible = (oBand.WorkedStatus.LotwConfirmed == false);
                    }
                    else
                    {
                        if (Storage.TheUserConfiguration.AlertQSL)
                            beamLabel.Visible = (oStatistic.WorkedStatus.QslConfirmed == false);
                        if (Storage.TheUserConfiguration.AlertEQSL)
                            headingLabel.Visible = (oStatistic.WorkedStatus.EqslConfirmed == false);

                        if (Storage.TheUserConfiguration.AlertLOTW)
                            bearingLabel.Visible = (oStatistic.WorkedStatus.LotwConfirmed == false);
                    }
                }

                if (Storage.TheUserConfiguration.AlertLOTWuser)
                {
                    var stationDate = DateTime.UtcNow;
                    // The label shows only when the call is in LoTWusers and its date is newer
                    // than now minus LotwMaxAgeInYears. With 2, a date three years old keeps it
                    // hidden. The initial UtcNow value is replaced by TryGetValue.
                    if (Storage.LoTWusers.TryGetValue(strCallsign, out stationDate))
                    {
                        if (stationDate > DateTime.UtcNow.AddYears(Storage.LotwMaxAgeInYears * -1))
                        {
                            pathLabel.Visible = true;
                        }
                    }
                }
                workedBandsControl.ShowInformation(oStatistic, bandControl.Text, false);
            }
            catch
            {
                // On any failure all alerts are hidden and the worked-bands control is cleared, so
                // partial results are not shown.
                HideAlerts();
                workedBandsControl.Clear();            
            }
        }

        /// <summary>
        /// Shows the grid alert labels: never worked in the locator, not worked on strBand, and not
        /// worked in the emission type of strMode. Locators shorter than four characters are
        /// ignored.
        /// </summary>
        private void UpdateGridWorkedStatus(string strLocator, string strMode, string strBand)
        {
            try
            {
                if (string.IsNullOrEmpty(strLocator) || strLocator.Length < 4) return;

                LocatorStatistic oLocStatistic = Storage.TheLocatorStatistics.GetLocator(strLocator);
                bandValueLabel.Visible = (oLocStatistic.Worked == false);
                powerValueLabel.Visible = (oLocStatistic.TheBands.GetBand(strBand).Worked == false);
                var oMode = new Mode(strMode);
                // Only CW, DIGITAL and PHONE set the mode label; any other type leaves it as it
                // was, which is hidden after HideAlerts.
                switch (oMode.ModeType)
                {
                    case BandPlanEmissionTypeEnum.CW:
                        modeValueLabel.Visible = (oLocStatistic.WorkedStatus.Cw.Worked == false);
                        break;
                    case BandPlanEmissionTypeEnum.DIGITAL:
                        modeValueLabel.Visible = (oLocStatistic.WorkedStatus.Digital.Worked == false);
                        break;
                    case BandPlanEmissionTypeEnum.PHONE:
                        modeValueLabel.Visible = (oLocStatistic.WorkedStatus.Phone.Worked == false);
                        break;
                }
            }
            catch (Exception exc)
            {
                LogWriter.Write(exc);
            }
        }

        /// <summary>
        /// Hides the nine alert labels set by UpdateWorkedStatusAlerts and UpdateGridWorkedStatus.
        /// </summary>
        private void HideAlerts()
        {
            distanceLabelOne.Visible = false;
            distanceLabelTwo.Visible = false;
            beamLabel.Visible = false;
            headingLabel.Visible = false;
            bearingLabel.Visible = false;
            pathLabel.Visible = false;
            bandValueLabel.Visible = false;
            powerValueLabel.Visible = false;
            modeValueLabel.Visible = false;
        }

        /// <summary>
        /// Turns the country's coordinates into a Maidenhead locator and draws distance and map for
        /// it, with false passed as the image flag.
        /// </summary>
        private void UpdateDistanceFromCountry(Country refCountry)
        {
            UpdateDistanceAndMap(
                MaidenheadLocator.LatLongToLocator(MaidenheadLocator.ObtainCoordinatesFromCountry(refCountry)),
                false);
        }

        /// <summary>
        /// Fills distance, direct and reverse azimuth, antenna azimuth and locator from the
        /// configured own grid to strLocator, then draws the path on the world map.
        /// isLoggingEnabled is true only when the path image was drawn, and each failure picks a
        /// different fallback image.
        /// </summary>
        private void UpdateDistanceAndMap(string strLocator, bool blnImage)
        {
            // prepare distance and map

            try
            {
                // Without an own grid or a target locator there is nothing to measure, so the
                // status fields are cleared instead.
                if (string.IsNullOrEmpty(Storage.TheUserConfiguration.My_gridsquare))
                {
                    ClearStatusFields();
                }
                else if (string.IsNullOrEmpty(strLocator))
                {
                    ClearStatusFields();
                }
                else
                {
                    // calc distance
                    distanceControl.Value = MaidenheadLocator.Distance(
                        Storage.TheUserConfiguration.My_gridsquare, strLocator);
                    double dblBearing = MaidenheadLocator.Azimuth(Storage.TheUserConfiguration.My_gridsquare, strLocator);

                    //Set Direct & Reverse Azimuth
                    commentTextBox.Text = dblBearing.ToString("0.0");
                    statsTextBox.Text = MaidenheadLocator.ReverseAzimuth(dblBearing).ToString("0.0");

                    // A path selection starting with "LP" turns the antenna to the reverse
                    // azimuth. The cast truncates, so a bearing of 123.7 sets the numeric to 123,
                    // and its reverse is truncated the same way.
                    if (antennaPathComboBox.Text.StartsWith("LP"))
                    {
                        antennaAzimuthNumeric.Value = (decimal)((int)MaidenheadLocator.ReverseAzimuth(dblBearing));
                    }
                    else
                    {
                        antennaAzimuthNumeric.Value = (decimal)((int)dblBearing);
                    }

                    qthTextBox.Text = strLocator;
                }

                // exists my qth?
                if (Storage.TheUserConfiguration.My_gridsquare != string.Empty)
                {
                    var oIm = new ImageManagement();

                    try
                    {
                        // DrawQSO gets the target position first and the own position second, on
                        // top of the world image with positions.
                        statsPictureBox.Image = oIm.DrawQSO(MaidenheadLocator.LocatorToLatLong(strLocator),
                            MaidenheadLocator.LocatorToLatLong(Storage.TheUserConfiguration.My_gridsquare),
                            Storage.TheWorldImageWithPos, blnImage); //Draw path and arrow

                        isLoggingEnabled = true;
                    }
                    catch
                    {
                        // A drawing failure falls back to the sun image and clears
                        // isLoggingEnabled.
                        statsPictureBox.Image = Storage.TheWorldImageWithSun;
                        isLoggingEnabled = false;
                    }
                }
            }
            catch
            {
                // Any other failure in this method shows the plain world image and clears
                // isLoggingEnabled.
                statsPictureBox.Image = Storage.TheWorldImage;
                isLoggingEnabled = false;
            }

        }

        /// <summary>
        /// Fills only the station fields that are still empty or zero, so values already on the QSO
        /// are kept. The BRATAVEX, FISTS, USACA and VUCC fields below are always overwritten with the
        /// configured values.
        /// </summary>
        private void FillDefaultQsoFields(QSO oQso)
        {
            ////Station Profile Populate
            try
            {
                // Each station value has '<' and '>' replaced by spaces before it is stored; the
                // field is written only when its trimmed current value is empty.
                if (string.IsNullOrEmpty(oQso.StationCallsign.Trim())) oQso.StationCallsign = Storage.TheUserConfiguration.Station_callsign.Replace('<', ' ').Replace('>', ' ') ?? string.Empty;
                if (string.IsNullOrEmpty(oQso.TheOperator.Trim())) oQso.TheOperator = Storage.TheUserConfiguration.TheOperator.Replace('<', ' ').Replace('>', ' ') ?? string.Empty;
                if (string.IsNullOrEmpty(oQso.OwnerCallsign.Trim())) oQso.OwnerCallsign = Storage.TheUserConfiguration.Owner_Callsign.Replace('<', ' ').Replace('>', ' ') ?? string.Empty;
                if (string.IsNullOrEmpty(oQso.MyIota.Trim())) oQso.MyIota = Storage.TheUserConfiguration.My_iota.Replace('<', ' ').Replace('>', ' ') ?? string.Empty;
                if (string.IsNullOrEmpty(oQso.MyIotaIslandId.Trim())) oQso.MyIotaIslandId = Storage.TheUserConfiguration.My_iota_island_id.Replace('<', ' ').Replace('>', ' ') ?? string.Empty;
                if (oQso.MyItuZone == 0) oQso.MyItuZone = Storage.TheUserConfiguration.My_itu_zone;
                if (oQso.MyCqZone == 0) oQso.MyCqZone = Storage.TheUserConfiguration.My_cq_zone;
                if (string.IsNullOrEmpty(oQso.MyGridsquare.Trim())) oQso.MyGridsquare = Storage.TheUserConfiguration.My_gridsquare.Replace('<', ' ').Replace('>', ' ') ?? string.Empty;
                if (string.IsNullOrEmpty(oQso.MyName.Trim())) oQso.MyName = Storage.TheUserConfiguration.My_name.Replace('<', ' ').Replace('>', ' ') ?? string.Empty;
                if (string.IsNullOrEmpty(oQso.MyPostalCode.Trim())) oQso.MyPostalCode = Storage.TheUserConfiguration.My_postal_code.Replace('<', ' ').Replace('>', ' ') ?? string.Empty;
                if (string.IsNullOrEmpty(oQso.MyRig.Trim())) oQso.MyRig = Storage.TheUserConfiguration.My_rig.Replace('<', ' ').Replace('>', ' ') ?? string.Empty;
                if (string.IsNullOrEmpty(oQso.MySig.Trim())) oQso.MySig = Storage.TheUserConfiguration.My_sig.Replace('<', ' ').Replace('>', ' ') ?? string.Empty;
                if (string.IsNullOrEmpty(oQso.MySigInfo.Trim())) oQso.MySigInfo = Storage.TheUserConfiguration.My_sig_info.Replace('<', ' ').Replace('>', ' ') ?? string.Empty;
                if (string.IsNullOrEmpty(oQso.MyStreet.Trim())) oQso.MyStreet = Storage.TheUserConfiguration.My_street.Replace('<', ' ').Replace('>', ' ') ?? string.Empty;
                if (string.IsNullOrEmpty(oQso.MyCity.Trim())) oQso.MyCity = Storage.TheUserConfiguration.My_city.Replace('<', ' ').Replace('>', ' ') ?? string.Empty;
                if (string.IsNullOrEmpty(oQso.MyCountry.Trim())) oQso.MyCountry = Storage.TheUserConfiguration.My_country.Replace('<', ' ').Replace('>', ' ') ?? string.Empty;
                if (string.IsNullOrEmpty(oQso.MyState.Trim())) oQso.MyState = Storage.TheUserConfiguration.My_state.Replace('<', ' ').Replace('>', ' ') ?? string.Empty;
                if (string.IsNullOrEmpty(oQso.MyCnty.Trim())) oQso.MyCnty = Storage.TheUserConfiguration.My_cnty.Replace('<', ' ').Replace('>', ' ') ?? string.Empty;
                // Transmit power comes from rigPollUpDown when it is above zero and from the
                // configured default otherwise; a QSO already holding a non-zero power is left
                // unchanged.
                if (oQso.TxPwrDecimal == 0)
                {
                    if (rigPollUpDown.Value > 0)
                        oQso.TxPwrDecimal = rigPollUpDown.Value;
                    else
                        oQso.TxPwrDecimal = Storage.TheUserConfiguration.Tx_pwr_decimal;
                }

                // Receive power is taken from zoomUpDown only when the QSO has none and the
                // control is above zero; there is no configured fallback.
                if (oQso.RxPwrDecimal == 0 && zoomUpDown.Value > 0)
                {
                    oQso.RxPwrDecimal = zoomUpDown.Value;
                }
                if (string.IsNullOrEmpty(oQso.MyAntenna.Trim())) oQso.MyAntenna = Storage.TheUserConfiguration.My_antenna.Replace('<', ' ').Replace('>', ' ') ?? string.Empty;

                oQso.MyBratavexRef = Storage.TheUserConfiguration.MyBratavexRef.Replace('<', ' ').Replace('>', ' ') ?? string.Empty;
                oQso.MyFists = Storage.TheUserConfiguration.MyFists.Replace('<', ' ').Replace('>', ' ') ?? string.Empty;
                oQso.MyUsacaCounties = Storage.TheUserConfiguration.MyUsacaCounties.Replace('<', ' ').Replace('>', ' ') ?? string.Empty;
				oQso.MyVuccGrids = Storage.TheUserConfiguration.MyVuccGrids.Replace('<', ' ').Replace('>', ' ') ?? string.Empty;
			}

			catch (Exception exc)
            {
                // An exception here stops the rest of the station fields at the failing line. The
                // QSO block below still runs, since it has its own try.
                LogWriter.Write(exc);
            }

            ////qso Populate
            try
            {
                // Only the first character of the combo text is stored. An empty combo text makes
                // Substring throw, which the catch below logs, and the remaining fields of this
                // block stay unset.
                if (string.IsNullOrEmpty(oQso.QslSent)) oQso.QslSent = qslSentComboBox.Text.Substring(0, 1) ?? string.Empty;
                // The length check keeps an empty QSL-via combo from throwing and leaves
                // QslSentVia empty.
                if (modeFilterComboBox.Text.Length > 0 && string.IsNullOrEmpty(oQso.QslSentVia)) oQso.QslSentVia = modeFilterComboBox.Text.Substring(0, 1) ?? string.Empty;
                if (string.IsNullOrEmpty(oQso.LotwQslSent)) oQso.LotwQslSent = Storage.TheUserConfiguration.LotwQslSent ?? string.Empty;
                if (string.IsNullOrEmpty(oQso.EqslQslSent)) oQso.EqslQslSent = Storage.TheUserConfiguration.EqslQslSent ?? string.Empty;
                if (string.IsNullOrEmpty(oQso.QslRcvd)) oQso.QslRcvd = Storage.TheUserConfiguration.QslRcvd ?? string.Empty;
                if (string.IsNullOrEmpty(oQso.LotwQslRcvd)) oQso.LotwQslRcvd = Storage.TheUserConfiguration.LotwQslRcvd ?? string.Empty;
                if (string.IsNullOrEmpty(oQso.EqslQslRcvd)) oQso.EqslQslRcvd = Storage.TheUserConfiguration.EqslQslRcvd ?? string.Empty;

                // A missing upload status becomes "N" with an empty date; an existing status and
                // date are kept.
                if (String.IsNullOrEmpty(oQso.HrdlogQsoUploadStatus))
                {
                    oQso.HrdlogQsoUploadStatus = "N";
                    oQso.HrdlogQsoUploadDate = String.Empty;
                }
                
                if (string.IsNullOrEmpty(oQso.QrzcomQsoUploadStatus))
                {
                    oQso.QrzcomQsoUploadStatus = "N";
                    oQso.QrzcomQsoUploadDate = string.Empty;
                }
				
				if (string.IsNullOrEmpty(oQso.ClubLogQsoUploadStatus))
				{
					oQso.ClubLogQsoUploadStatus = "N";
					oQso.ClubLogQsoUploadDate = string.Empty;
				}
			}
			catch (Exception exc)
            {
                LogWriter.Write(exc);
                if (Storage.DebugMode)
                    MessageBox.Show(exc.Message, "Log", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Reapplies the log filter, updates the secondary grid's status and reloads the QSO count
        /// from the database, so the grids and the count reflect the latest save or edit.
        /// </summary>
        private void RefreshAfterSave()
        {
            ApplyLogFilter(false);
            logGridSecondary.UpdateStatus();

            qsoCountLabel.Text = DatabaseManagement.CurrentDatabase.CountQso().ToString();
        }
        #endregion
    }
}
