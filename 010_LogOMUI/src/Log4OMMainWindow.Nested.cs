/*
 * Nested helper objects for the main logging window. LookupResultApplier copies a looked-up QSO
 * record into the entry form and shows worked, grid, IOTA and QSL-via details; when the record
 * does not match the current callsign, it clears those fields and falls back to country data. The
 * smaller classes each hold a QSO or window reference plus a value, and one method later uses them
 * to run an upload, a status-label update, a CAT connection or PTT change, or a worked-before
 * check. Their public fields must be set before the method is called, because the methods read
 * them without checks. Pale green marks a field filled from a lookup, and the system control
 * colour marks one that has been reset.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GalvoTra.BE;

namespace LogOMUI
{
    public sealed partial class Log4OMMainWindow : GalvoTra.Common.FormBase
    {
        private sealed partial class LookupResultApplier
        {
            /// <summary>
            /// Hides the progress picture first, so it is gone even when nothing is applied, then
            /// chooses a path. A record counts as failed when it carries an error, has an empty
            /// call, or its call differs from lastCallsign ignoring case. For example, a record for
            /// K1ABC while lastCallsign holds K1ABD goes down the failed path.
            /// </summary>
            internal void ApplyLookupResult()
            {
                MainWindow.LookupProgressPicture.Visible = false;
                // With no current callsign there is nothing to match the record against, so the
                // form is left as it is.
                if (string.IsNullOrEmpty(MainWindow.lastCallsign))
                {
                    return;
                }

                bool lookupFailed = Qso.IsError
                    || Qso.Call.ToUpper() != MainWindow.lastCallsign.ToUpper()
                    || Qso.Call == string.Empty;

                if (lookupFailed)
                {
                    ApplyFailedLookup();
                }
                else
                {
                    ApplySuccessfulLookup();
                }
            }

            /// <summary>
            /// Blanks the distance, comment, azimuth, stats, island and QTH fields and resets
            /// contact details. Unlike the failed-lookup path, it leaves the name, the IOTA control
            /// and the grid text alone. It also resets the grid square colour whether or not the
            /// grid lock box is checked.
            /// </summary>
            internal void ClearFields()
            {
                MainWindow.LookupProgressPicture.Visible = false;
                MainWindow.distanceControl.Value = 0d;
                MainWindow.commentTextBox.Text = string.Empty;
                MainWindow.antennaAzimuthNumeric.Value = decimal.Zero;
                MainWindow.statsTextBox.Text = string.Empty;
                MainWindow.IotaIslandTextBox.Text = string.Empty;
                MainWindow.qthTextBox.Text = string.Empty;
                SetLocationColors(SystemColors.Control);
                MainWindow.IotaIslandTextBox.BackColor = SystemColors.Control;
                ResetContactDetails();
                MainWindow.gridSquareControl.BackColor = SystemColors.Window;
            }

            /// <summary>
            /// Clears lookup-filled fields, then still runs the external lookup, the tag display
            /// and the country display. The station is placed from the record's grid square, or
            /// from its country name when there is none. The same grid, IOTA and QSL-via steps as
            /// the success path follow.
            /// </summary>
            private void ApplyFailedLookup()
            {
                // When the upper-cased error message contains the table entry, ResetSessionId
                // clears the stored session id for the current source.
                if (Qso.ErrorMessage.ToUpper().Contains(StringTable.Get(1076308088)))
                {
                    ResetSessionId();
                }

                MainWindow.IotaIslandTextBox.Text = string.Empty;
                MainWindow.NameTextBox.Text = string.Empty;
                MainWindow.iotaControl.Clear();
                SetLocationColors(SystemColors.Control);
                MainWindow.IotaIslandTextBox.BackColor = SystemColors.Control;
                // A checked lock box keeps the grid square's colour as it is.
                if (!MainWindow.lockGridCheckBox.Checked)
                {
                    MainWindow.gridSquareControl.BackColor = SystemColors.Window;
                }
                ResetContactDetails();

                // Passes true here, while the success path passes isInitialized.
                LookupExternalInformation(true);
                ApplyQsoTags();
                ShowCountryInformation();

                // The record's own grid square is preferred for distance and map; otherwise the
                // country found by name supplies the position.
                if (!string.IsNullOrEmpty(Qso.Gridsquare))
                {
                    MainWindow.UpdateDistanceAndMap(Qso.Gridsquare, true);
                }
                else
                {
                    MainWindow.UpdateDistanceFromCountry(GalvoTra.Storage.Storage.TheCountries.GetByCountryName(Qso.Country));
                }

                // Previous-QSO data is applied before ApplyQslVia, so a non-empty QslVia from the
                // record replaces the previous QSO's value unless the special tag label is
                // visible.
                ApplyPreviousQsoInformation();
                ApplyGridsquare();
                ApplyIota();
                ApplyQslVia();
            }

            /// <summary>
            /// Fills fields from the record and marks each filled one pale green. County, state,
            /// grid and IOTA are only filled while isInitialized is false. The latitude and
            /// commandTextBox boxes are filled only while they are still empty, so typed values
            /// stay.
            /// </summary>
            private void ApplySuccessfulLookup()
            {
                LookupExternalInformation(MainWindow.isInitialized);
                ApplyQsoTags();
                ShowCountryInformation();

                // Coordinates are trimmed and copied only into empty boxes; a value already
                // present is left untouched.
                if (string.IsNullOrEmpty(MainWindow.latTextBox.Text) && !string.IsNullOrEmpty(Qso.Lat))
                {
                    MainWindow.latTextBox.Text = Qso.Lat.Trim();
                    MainWindow.latTextBox.BackColor = Color.PaleGreen;
                }
                if (string.IsNullOrEmpty(MainWindow.commandTextBox.Text) && !string.IsNullOrEmpty(Qso.Lon))
                {
                    MainWindow.commandTextBox.Text = Qso.Lon.Trim();
                    MainWindow.commandTextBox.BackColor = Color.PaleGreen;
                }

                ApplyGridsquare();
                ApplyIota();

                // Name is set whatever its value, even empty, and may be replaced later by
                // ApplyPreviousQsoInformation.
                MainWindow.NameTextBox.Text = Qso.Name;
                if (!string.IsNullOrEmpty(Qso.Cnty) && !MainWindow.isInitialized)
                {
                    MainWindow.countyTextBox.Text = Qso.Cnty;
                    MainWindow.countyTextBox.BackColor = Color.PaleGreen;
                }
                if (!string.IsNullOrEmpty(Qso.Qth))
                {
                    MainWindow.latitudeTextBox.Text = Qso.Qth;
                    MainWindow.latitudeTextBox.BackColor = Color.PaleGreen;
                }
                if (!string.IsNullOrEmpty(Qso.State) && !MainWindow.isInitialized)
                {
                    // FixState gets the DXCC and the state list along with the raw state, and its
                    // result is what the box shows.
                    MainWindow.notesTextBox.Text = GalvoTra.Common.Functions.FixState(Qso.Dxcc, Qso.State, GalvoTra.Storage.Storage.WasStates);
                    MainWindow.notesTextBox.BackColor = Color.PaleGreen;
                }
                if (!string.IsNullOrEmpty(Qso.Address))
                {
                    MainWindow.addressTextBox.Text = Qso.Address;
                    MainWindow.addressTextBox.BackColor = Color.PaleGreen;
                }

                // The save button's Tag holds the record's homepage URL; ResetContactDetails
                // clears the Tag and disables the button again.
                MainWindow.saveButton.Tag = Qso.HomepageUrl;
                MainWindow.saveButton.Enabled = true;
                SetExternalLink();

                // Previous-QSO information runs last here, so when that option is on it overrides
                // the name and QSL via just taken from the record.
                ApplyQslVia();
                ApplyPreviousQsoInformation();
            }

            /// <summary>
            /// Clears the session id that matches ExternalSource: 1 clears HamQthSessionId, 2
            /// clears QrzComSessionId and 3 clears QrzCQSessionId; any other value changes nothing.
            /// </summary>
            private void ResetSessionId()
            {
                var configuration = GalvoTra.Storage.Storage.TheUserConfiguration;
                if (configuration.ExternalSource == 1)
                {
                    configuration.HamQthSessionId = string.Empty;
                }
                else if (configuration.ExternalSource == 2)
                {
                    configuration.QrzComSessionId = string.Empty;
                }
                else if (configuration.ExternalSource == 3)
                {
                    configuration.QrzCQSessionId = string.Empty;
                }
            }

            /// <summary>
            /// Empties QSL via, both county boxes, notes and address, and returns their colours to
            /// neutral. It also disables the save and external lookup buttons and clears their
            /// Tags.
            /// </summary>
            private void ResetContactDetails()
            {
                MainWindow.QslViaTextBox.BackColor = SystemColors.Control;
                MainWindow.CountyTextBox.BackColor = SystemColors.Window;
                MainWindow.saveButton.Tag = string.Empty;
                MainWindow.saveButton.Enabled = false;
                MainWindow.ExternalLookupButton.Tag = string.Empty;
                MainWindow.ExternalLookupButton.Enabled = false;
                MainWindow.QslViaTextBox.Text = string.Empty;
                MainWindow.CountyTextBox.Text = string.Empty;
                MainWindow.countyTextBox.Text = string.Empty;
                MainWindow.countyTextBox.BackColor = SystemColors.Control;
                MainWindow.notesTextBox.Text = string.Empty;
                MainWindow.notesTextBox.BackColor = SystemColors.Control;
                MainWindow.addressTextBox.Text = string.Empty;
                MainWindow.addressTextBox.BackColor = SystemColors.Control;
            }

            /// <summary>
            /// Gives the four location displays one background colour so they always change
            /// together; the distance control takes it as BoxColor.
            /// </summary>
            private void SetLocationColors(Color color)
            {
                MainWindow.distanceControl.BoxColor = color;
                MainWindow.commentTextBox.BackColor = color;
                MainWindow.statsTextBox.BackColor = color;
                MainWindow.qthTextBox.BackColor = color;
            }

            /// <summary>
            /// Takes the callsign from the search box, trimmed and with the table string removed.
            /// The date comes from the picker only when extended lookup is checked, otherwise from
            /// the current UTC time, formatted with the table format string. Qso is passed to
            /// GetExternalInformation along with these values.
            /// </summary>
            private void LookupExternalInformation(bool initialized)
            {
                bool extended = MainWindow.ExtendedLookupCheckBox.Checked;
                string callsign = MainWindow.searchTextBox.Text.Trim().Replace(StringTable.Get(1076339935), string.Empty);
                DateTime lookupDate = extended ? MainWindow.LookupDatePicker.Value : DateTime.UtcNow;
                GalvoTra.BL.SharedFunctionsManagement.GetExternalInformation(Qso, callsign, lookupDate.ToString(StringTable.Get(1076333328)), initialized, true, true, extended);
            }

            /// <summary>
            /// If either special tag is present, the special label shows: green-yellow for the
            /// second of its two tags, light grey otherwise. Prefixed tags then supply the QSL-via
            /// and island text with the prefix removed. Otherwise the standard label is handled the
            /// same way, and with none of the four tags both labels hide.
            /// </summary>
            private void ApplyQsoTags()
            {
                if (Qso.QsoTag.Contains(StringTable.Get(1076308078)) || Qso.QsoTag.Contains(StringTable.Get(1076308061)))
                {
                    MainWindow.SpecialTagLabel.Visible = true;
                    MainWindow.StandardTagLabel.Visible = false;
                    MainWindow.SpecialTagLabel.BackColor = Qso.QsoTag.Contains(StringTable.Get(1076308061))
                        ? Color.GreenYellow
                        : Color.LightGray;

                    // Every tag is checked against both prefixes; if several tags share a prefix,
                    // the last one wins.
                    foreach (string tag in Qso.QsoTag)
                    {
                        if (tag.StartsWith(StringTable.Get(1076308051)))
                        {
                            MainWindow.QslViaTextBox.Text = tag.Replace(StringTable.Get(1076308051), string.Empty);
                            MainWindow.QslViaTextBox.BackColor = Color.PaleGreen;
                            // The QSL-via value is mirrored into CountyTextBox as well.
                            MainWindow.CountyTextBox.Text = MainWindow.QslViaTextBox.Text;
                            MainWindow.CountyTextBox.BackColor = Color.PaleGreen;
                        }
                        if (tag.StartsWith(StringTable.Get(1076308033)))
                        {
                            MainWindow.IotaIslandTextBox.Text = tag.Replace(StringTable.Get(1076308033), string.Empty);
                            MainWindow.IotaIslandTextBox.BackColor = Color.PaleGreen;
                        }
                    }
                }
                else if (Qso.QsoTag.Contains(StringTable.Get(1076308021)) || Qso.QsoTag.Contains(StringTable.Get(1076308000)))
                {
                    MainWindow.SpecialTagLabel.Visible = false;
                    MainWindow.StandardTagLabel.Visible = true;
                    MainWindow.StandardTagLabel.BackColor = Qso.QsoTag.Contains(StringTable.Get(1076308000))
                        ? Color.GreenYellow
                        : Color.LightGray;
                }
                else
                {
                    MainWindow.SpecialTagLabel.Visible = false;
                    MainWindow.StandardTagLabel.Visible = false;
                }
            }

            /// <summary>
            /// Refreshes worked-status alerts and the grid worked status for the current band and
            /// mode, then sets the DXCC and IOTA controls. An IOTA reference is set only when a
            /// DXCC exists; with no DXCC, the IOTA control's DXCC is reset.
            /// </summary>
            private void ShowCountryInformation()
            {
                MainWindow.UpdateWorkedStatusAlerts(Qso.Dxcc, MainWindow.bandControl.Text, MainWindow.lastCallsign);
                MainWindow.UpdateGridWorkedStatus(Qso.Gridsquare, MainWindow.modeControl.GetMode(), MainWindow.bandControl.Text);
                // The background log search is started here only when realtime QSO lookup is off.
                if (!GalvoTra.Storage.Storage.TheUserConfiguration.RealtimeQsoLookup)
                {
                    MainWindow.StartBackgroundLogLookup();
                }

                MainWindow.dxccControl.SetCountry(Qso.Country, Qso.Ituz, Qso.Cqz);
                if (!string.IsNullOrEmpty(Qso.Dxcc))
                {
                    MainWindow.iotaControl.PresetDxcc(Qso.Dxcc);
                    if (!string.IsNullOrEmpty(Qso.Iota))
                    {
                        MainWindow.iotaControl.SetIotaGroupIsland(Qso.Iota, string.Empty);
                    }
                }
                else
                {
                    MainWindow.iotaControl.ResetDxcc();
                }
            }

            /// <summary>
            /// With a grid square and isInitialized false, the map and distance use that square
            /// with true and the location fields turn pale green. Otherwise a locator derived from
            /// the DXCC country is passed with false and the location fields return to the control
            /// colour. Any exception is logged and does not stop the caller's later steps.
            /// </summary>
            private void ApplyGridsquare()
            {
                try
                {
                    if (Qso.Gridsquare != string.Empty && !MainWindow.isInitialized)
                    {
                        MainWindow.UpdateDistanceAndMap(Qso.Gridsquare, true);
                        SetLocationColors(Color.PaleGreen);
                        MainWindow.qthTextBox.Text = Qso.Gridsquare;
                        if (!MainWindow.lockGridCheckBox.Checked)
                        {
                            MainWindow.gridSquareControl.BackColor = Color.PaleGreen;
                            MainWindow.gridSquareControl.Text = Qso.Gridsquare;
                        }
                    }
                    else
                    {
                        string countryLocator = GalvoTra.BL.MaidenheadLocator.ObtainLocatorFromCountry(GalvoTra.Storage.Storage.TheCountries.GetByDxcc(Qso.Dxcc));
                        MainWindow.UpdateDistanceAndMap(countryLocator, false);
                        // A locked grid keeps its text and colour; an unlocked one is emptied.
                        if (!MainWindow.lockGridCheckBox.Checked)
                        {
                            MainWindow.gridSquareControl.BackColor = SystemColors.Control;
                            MainWindow.gridSquareControl.Text = string.Empty;
                        }
                        SetLocationColors(SystemColors.Control);
                    }
                }
                catch (Exception ex)
                {
                    GalvoTra.Common.LogWriter.Write(ex);
                }
            }

            /// <summary>
            /// The record's IOTA fills the island box only before initialization and when no
            /// special tag label is visible, since ApplyQsoTags, which runs earlier on both paths,
            /// may already have filled it from a tag.
            /// </summary>
            private void ApplyIota()
            {
                if (!string.IsNullOrEmpty(Qso.Iota) && !MainWindow.isInitialized && !MainWindow.SpecialTagLabel.Visible)
                {
                    MainWindow.IotaIslandTextBox.BackColor = Color.PaleGreen;
                    MainWindow.IotaIslandTextBox.Text = Qso.Iota;
                }
            }

            /// <summary>
            /// Skipped while the special tag label is visible, so a QSL via taken from a tag is not
            /// replaced by the record's value.
            /// </summary>
            private void ApplyQslVia()
            {
                if (!string.IsNullOrEmpty(Qso.QslVia) && !MainWindow.SpecialTagLabel.Visible)
                {
                    MainWindow.QslViaTextBox.Text = Qso.QslVia;
                    MainWindow.QslViaTextBox.BackColor = Color.PaleGreen;
                    MainWindow.CountyTextBox.Text = Qso.QslVia;
                    MainWindow.CountyTextBox.BackColor = Color.PaleGreen;
                }
            }

            /// <summary>
            /// When the option is on, takes the name and QSL via from the first entry
            /// FindPreviousQsos returns for lastCallsign. It sets them without a pale green mark,
            /// even when they are empty. A null or empty result leaves both fields as they are, and
            /// exceptions are logged.
            /// </summary>
            private void ApplyPreviousQsoInformation()
            {
                if (!GalvoTra.Storage.Storage.TheUserConfiguration.UsePreviousQsoInformations)
                {
                    return;
                }

                try
                {
                    Log previousQsos = MainWindow.FindPreviousQsos(MainWindow.lastCallsign);
                    if (previousQsos != null && previousQsos.Count > 0)
                    {
                        MainWindow.NameTextBox.Text = previousQsos[0].Name;
                        MainWindow.QslViaTextBox.Text = previousQsos[0].QslVia;
                    }
                }
                catch (Exception ex)
                {
                    GalvoTra.Common.LogWriter.Write(ex);
                }
            }

            /// <summary>
            /// For ExternalSourceWeb 1, 2 or 3, stores the matching base link from settings with
            /// the call appended in the button's Tag and enables the button. Any other value leaves
            /// the Tag and state unchanged.
            /// </summary>
            private void SetExternalLink()
            {
                var configuration = GalvoTra.Storage.Storage.TheUserConfiguration;
                if (configuration.ExternalSourceWeb == 1)
                {
                    MainWindow.ExternalLookupButton.Tag = string.Concat(Properties.Settings.Default.HAMQthComLink, Qso.Call);
                    MainWindow.ExternalLookupButton.Enabled = true;
                }
                else if (configuration.ExternalSourceWeb == 2)
                {
                    MainWindow.ExternalLookupButton.Tag = string.Concat(Properties.Settings.Default.QRZComLink, Qso.Call);
                    MainWindow.ExternalLookupButton.Enabled = true;
                }
                else if (configuration.ExternalSourceWeb == 3)
                {
                    MainWindow.ExternalLookupButton.Tag = string.Concat(Properties.Settings.Default.QRZCQLink, Qso.Call);
                    MainWindow.ExternalLookupButton.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Both fields must be set before Upload, which sends Qso to the HRDLog setting with the
        /// configured user and upload code.
        /// </summary>
        private sealed class HrdLogUploader
        {
            public GalvoTra.BL.HRDLogManagement HrdLogService;
            public QSO Qso;

            internal void Upload()
            {
                var configuration = GalvoTra.Storage.Storage.TheUserConfiguration;
                HrdLogService.UploadQSO(Qso, Properties.Settings.Default.HRDLog, configuration.HrdLogUser, configuration.HrdUploadCode, true);
            }
        }

        /// <summary>
        /// Works from the IsConnected value stored beforehand, not from the event args. It notifies
        /// the TCP event manager first, then updates the status icon and the shared CATRunning
        /// flag. The band control is disabled while connected; on disconnect the radio info and all
        /// seven list boxes are cleared. CheckAutoAnnounce runs in both cases.
        /// </summary>
        private sealed class CatConnectionHandler
        {
            public bool IsConnected;
            public Log4OMMainWindow MainWindow;

            internal void OnCatConnectionChanged(object sender, EventArgs e)
            {
                GalvoTra.TCPServer.TCPEventManager.CatConnected(IsConnected);
                if (IsConnected)
                {
                    MainWindow.statusLabelFour.Image = ImageResources.GetImage078();
                    GalvoTra.Storage.Storage.CATRunning = true;
                    MainWindow.clusterPortLabel.Visible = false;
                    MainWindow.bandControl.Enabled = false;
                }
                else
                {
                    MainWindow.statusLabelFour.Image = ImageResources.GetImage190();
                    MainWindow.ShowEmptyRadioInfo();
                    GalvoTra.Storage.Storage.CATRunning = false;
                    MainWindow.listBoxFour.Items.Clear();
                    MainWindow.listBoxFive.Items.Clear();
                    MainWindow.listBoxSix.Items.Clear();
                    MainWindow.listBoxSeven.Items.Clear();
                    MainWindow.listBoxThree.Items.Clear();
                    MainWindow.listBoxTwo.Items.Clear();
                    MainWindow.listBoxOne.Items.Clear();
                    MainWindow.clusterPortLabel.Visible = false;
                    MainWindow.bandControl.Enabled = true;
                }
                MainWindow.CheckAutoAnnounce();
            }
        }

        /// <summary>
        /// Shows Message in the grid tool label and puts back SavedCursor, then calls Refresh so
        /// the window repaints at once; WaitStatusUpdater is the counterpart that sets the wait
        /// cursor.
        /// </summary>
        private sealed class StatusUpdater
        {
            public Log4OMMainWindow MainWindow;
            public string Message;
            public Cursor SavedCursor;

            internal void ShowStatus()
            {
                MainWindow.gridToolLabel.Text = Message;
                MainWindow.gridToolLabel.Visible = true;
                MainWindow.Cursor = SavedCursor;
                MainWindow.Refresh();
            }
        }

        /// <summary>
        /// Uploads Qso to Club Log with the configured email, callsign and password; the upload
        /// code setting is Base64 text and is decoded with Base64ToString before use.
        /// </summary>
        private sealed class ClubLogUploader
        {
            public QSO Qso;

            internal void Upload()
            {
                var configuration = GalvoTra.Storage.Storage.TheUserConfiguration;
                string uploadCode = GalvoTra.Common.Functions.Base64ToString(Properties.Settings.Default.ClubLogUploadCode);
                new GalvoTra.BL.ClubLogManagement().UploadQso(Qso, Properties.Settings.Default.ClubLogUploadLink, configuration.ClublogEmail, configuration.ClublogCallsign, configuration.ClublogPassword, uploadCode, true);
            }
        }

        /// <summary>
        /// Uses CompletedArgs from a finished BackgroundWorker and acts only on a result whose
        /// exact type is Log. Log.Worked on the search text and band decides the country label: 0
        /// hides it, 1 and 2 show one of two texts, and any other value leaves it as it was. Any
        /// exception from updating the log grid is ignored.
        /// </summary>
        private sealed class WorkedStatusHandler
        {
            public RunWorkerCompletedEventArgs CompletedArgs;
            public Log4OMMainWindow MainWindow;

            internal void OnWorkerCompleted(object sender, EventArgs e)
            {
                if (CompletedArgs.Result == null || CompletedArgs.Result.GetType() != typeof(Log))
                {
                    return;
                }

                Log log = (Log)CompletedArgs.Result;
                switch (log.Worked(MainWindow.searchTextBox.Text.Trim(), MainWindow.bandControl.Text))
                {
                    case 0:
                        MainWindow.countryLabel.Visible = false;
                        break;
                    case 1:
                        MainWindow.countryLabel.Text = StringTable.Get(1076311786);
                        MainWindow.countryLabel.Visible = true;
                        break;
                    case 2:
                        MainWindow.countryLabel.Text = StringTable.Get(1076311775);
                        MainWindow.countryLabel.Visible = true;
                        break;
                }

                try
                {
                    MainWindow.logGridPrimary.Update(log);
                }
                catch
                {
                }
            }
        }

        private sealed class BackgroundActions
        {
            public static Action ConnectionCheckCallback;
            public static Action LotwImportCallback;
            public static Action WebpageCallback;
            /// <summary>
            /// Single shared instance on which the background methods below are called.
            /// </summary>
            public static readonly BackgroundActions Instance = new BackgroundActions();

            /// <summary>
            /// Checks the internet connection against the InternetCheckUrl setting, then generates
            /// the web page, in that order.
            /// </summary>
            internal void CheckConnectionAndBuildWebpage()
            {
                GalvoTra.BL.SharedFunctionsManagement.CheckInternetConnection(Properties.Settings.Default.InternetCheckUrl);
                new GalvoTra.BL.WebpageManagement().GeneratePage();
            }

            /// <summary>
            /// Imports the LoTW user list from the address in the LoTWUsersList setting.
            /// </summary>
            internal void ImportLoTWUsers()
            {
                new GalvoTra.BL.FileManagement().ImportLoTWDatabaseFromWeb(Properties.Settings.Default.LoTWUsersList);
            }
        }

        private sealed class QrzComUploader
        {
            public QSO Qso;

            /// <summary>
            /// Uploads Qso to the QrzComLogbook setting with the configured QRZ.com API key.
            /// </summary>
            internal void Upload()
            {
                new GalvoTra.BL.QrzComUpload().UploadQso(Properties.Settings.Default.QrzComLogbook, GalvoTra.Storage.Storage.TheUserConfiguration.QrzcomApiKey, Qso, true);
            }
        }

        private sealed class WaitStatusUpdater
        {
            public Log4OMMainWindow MainWindow;
            public string Message;

            /// <summary>
            /// Shows Message and switches to the wait cursor, repainting at once so both appear
            /// before the work continues.
            /// </summary>
            internal void ShowWaitStatus()
            {
                MainWindow.gridToolLabel.Text = Message;
                MainWindow.gridToolLabel.Visible = true;
                MainWindow.Cursor = Cursors.WaitCursor;
                MainWindow.Refresh();
            }
        }

        private sealed class PttController
        {
            public bool PttOn;

            /// <summary>
            /// Sends the stored PttOn value to the radio only while CATRunning is set, which
            /// CatConnectionHandler keeps up to date; otherwise the change is dropped.
            /// </summary>
            internal void OnPttChanged(object sender, EventArgs e)
            {
                if (GalvoTra.Storage.Storage.CATRunning)
                {
                    GalvoTra.BL.CatManagementHub.SetPTT(PttOn);
                }
            }
        }

        private sealed partial class ClusterSpotContext
        {
            /// <summary>
            /// Keeps a cluster spot together with its notification source and the main window.
            /// </summary>
            public ClusterItem ClusterItem;
            public GalvoTra.Storage.Notifications.NotificationSource NotificationOrigin;
            public Log4OMMainWindow MainWindow;
        }
    }
}
