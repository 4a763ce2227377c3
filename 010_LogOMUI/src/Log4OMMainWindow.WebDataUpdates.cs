/*
 * Keeps the main window in step with background work: connection and upload indicators, radio VFO
 * readouts, cluster spots, callsign lookups, scheduled web data downloads, solar data and on-air
 * status announcements. Most methods are called from other threads and use Invoke to run their UI
 * changes on the window's thread; Invoke waits until that work has finished. Storage holds the
 * shared state: the WCFRunning and TCPRunning flags that together drive the connection warning
 * button, the window title pieces, and the loaded reference data. Each download method stamps its
 * own Scheduler entry's LastUpdate in UTC, found by a fixed id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using GalvoTra.Storage;
using static GalvoTra.Storage.Notifications;
using LogOMUI.Properties;

namespace LogOMUI
{
	public sealed partial class Log4OMMainWindow : FormBase
	{
		/// <summary>
		/// Moves the band combo box to the entry whose text exactly matches the band number. The
		/// item is selected only when the shown text differs, so repeating the same band does
		/// nothing.
		/// </summary>
		private void UpdateBandSelection(int band)
		{
			try
			{
				LogWriter.Write("Changing band, Frequency:" + band, LogWriter.Log4OmLogLevel.Debug);
				if (band.ToString() != BandComboBox.Text)
				{
					// The OnOmniRigSelected handler is detached while the index is set in code, so
					// this change does not fire it; it is attached again straight after.
					BandComboBox.SelectedIndexChanged -= OnOmniRigSelected;
					ToolStripComboBox obj = BandComboBox;
					// FindStringExact returns -1 when no entry matches, and setting that index
					// clears the selection.
					int selectedIndex = BandComboBox.FindStringExact(band.ToString());
					obj.SelectedIndex = selectedIndex;
					BandComboBox.SelectedIndexChanged += OnOmniRigSelected;
				}
			}
			catch (Exception ex)
			{
				LogWriter.Write(ex);
			}
		}

		/// <summary>
		/// Completion handler for an asynchronous operation. An error with an empty message is
		/// ignored silently, an error with a message is shown as is, and success shows a fixed
		/// message from the resources.
		/// </summary>
		private void ShowAsyncResult(object sender, AsyncCompletedEventArgs e)
		{
			if (e.Error != null)
			{
				if (!string.IsNullOrEmpty(e.Error.Message))
				{
					MessageBox.Show(e.Error.Message, Resources._GetString("line16"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
			}
			else
			{
				MessageBox.Show(Resources._GetString("line282"), Resources._GetString("line35"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}

		/// <summary>
		/// Records whether the TCP service runs and swaps its status image. The menu item that can
		/// start it is shown only while it is stopped.
		/// </summary>
		private void UpdateTcpStatus(bool running)
		{
			Invoke(new EventHandler(delegate(object sender, EventArgs e)
			{
				if (running)
				{
					TcpStatusLabel.Image = ImageResources.GetImage078();
					TcpMenuItem.Visible = false;
					Storage.TCPRunning = true;
				}
				else
				{
					TcpStatusLabel.Image = ImageResources.GetImage190();
					TcpMenuItem.Visible = true;
					Storage.TCPRunning = false;
				}
				// The same check ends UpdateWcfStatus, so the warning button stays visible until
				// both the WCF and the TCP flags are true, whichever update arrives last.
				if (!Storage.WCFRunning || !Storage.TCPRunning)
				{
					ConnectionWarningButton.Visible = true;
				}
				else
				{
					ConnectionWarningButton.Visible = false;
				}
			}));
		}

		/// <summary>
		/// Packs the new PTT state into a PttController and runs its OnPttChanged handler on the UI
		/// thread.
		/// </summary>
		private void UpdateCatState(bool state)
		{
			PttController pttController = new PttController();
			pttController.PttOn = state;
			base.Invoke(new EventHandler(pttController.OnPttChanged));
		}

		/// <summary>
		/// Finds a logged QSO with the same call, date and start time and deletes it by its id.
		/// </summary>
		private void DeleteQsoIfExists(QSO qso)
		{
			try
			{
				QSO qSO = DatabaseManagement.CurrentDatabase.GetQso(qso.Call, qso.QsoDate, qso.TimeOn);
				// Nothing is deleted when the lookup reports an error or returns a record with an
				// empty call.
				if (!qSO.IsError && !string.IsNullOrEmpty(qSO.Call))
				{
					DatabaseManagement.CurrentDatabase.DeleteQso(qSO.QsoId);
				}
			}
			catch (Exception ex)
			{
				LogWriter.Write(ex);
			}
			finally
			{
				// Sits in finally, so the log views are refreshed even when the lookup or the
				// delete throws.
				RefreshAfterSave();
			}
		}

		/// <summary>
		/// WCF counterpart of UpdateTcpStatus. One status string marks the service as running;
		/// every other value marks it stopped and shows the menu item.
		/// </summary>
		private void UpdateWcfStatus(string status, string detail)
		{
			base.Invoke(new EventHandler(delegate(object sender, EventArgs e)
			{
				if (status == StringTable.ec(1076308681))
				{
					WcfStatusLabel.Image = ImageResources.GetImage078();
					WcfMenuItem.Visible = false;
					Storage.WCFRunning = true;
				}
				else
				{
					Storage.WCFRunning = false;
					WcfMenuItem.Visible = true;
					// "Starting..." gets the same image as a stopped TCP service; any other status
					// gets a third image.
					if (status == "Starting...")
					{
						WcfStatusLabel.Image = ImageResources.GetImage190();
					}
					else
					{
						WcfStatusLabel.Image = ImageResources.GetImage213();
					}
				}
				if (!Storage.WCFRunning || !Storage.TCPRunning)
				{
					ConnectionWarningButton.Visible = true;
				}
				else
				{
					ConnectionWarningButton.Visible = false;
				}
			}));
		}

		/// <summary>
		/// Passes the QSO on to ShowExternalQso without further work.
		/// </summary>
		private void RefreshQsoView(QSO qso)
		{
			ShowExternalQso(qso);
		}

		/// <summary>
		/// Chooses one of two images for the upload status label, on the UI thread.
		/// </summary>
		private void UpdateUploadIndicator(bool active)
		{
			base.Invoke(new EventHandler(delegate(object sender, EventArgs e)
			{
				if (active)
				{
					UploadStatusLabel.Image = ImageResources.GetImage078();
				}
				else
				{
					UploadStatusLabel.Image = ImageResources.GetImage190();
				}
			}));
		}

		/// <summary>
		/// Sets the connection status image from the state and the warning flag, on the UI thread.
		/// </summary>
		private void UpdateConnectionStatus(ConnState state, bool warning)
		{
			base.Invoke(new EventHandler(delegate(object sender, EventArgs e)
			{
				switch (state)
				{
				// The cluster window reports Connected while its auto-refresh is on (warning set
				// while a load runs) and Disconnected when it is turned off; other states leave the
				// current image in place.
				case ConnState.Disconnected:
				case ConnState.Closed:
					ConnectionStatusLabel.Image = ImageResources.GetImage190();
					break;
				case ConnState.Connected:
				case ConnState.Error:
					if (warning)
					{
						ConnectionStatusLabel.Image = ImageResources.GetImage213();
					}
					else
					{
						ConnectionStatusLabel.Image = ImageResources.GetImage078();
					}
					break;
				}
			}));
		}

		/// <summary>
		/// Clears the radio panel by drawing a freshly constructed RadioInformation.
		/// </summary>
		public void ShowEmptyRadioInfo()
		{
			UpdateRadioDisplay(new RadioInformation());
		}

		/// <summary>
		/// Shows VFO A and VFO B either in the digit displays or, with the alternative CAT layout,
		/// in plain text labels; the other set is hidden.
		/// </summary>
		public void UpdateRadioDisplay(RadioInformation radioInformation)
		{
			try
			{
				if (!Storage.TheUserConfiguration.UseAlternativeCATLayout)
				{
					// VFO A counts as present when either VfoA or VfoUndefined is above zero; VFO
					// B needs VfoB above zero. The select boxes are enabled only for a VFO that is
					// shown.
					VfoADisplay.Visible = (VfoAFrequencyLabel.Visible = radioInformation.VfoA > 0m || radioInformation.VfoUndefined > 0m);
					VfoASelectBox.Enabled = VfoAFrequencyLabel.Visible;
					VfoBDisplay.Visible = (VfoBFrequencyLabel.Visible = radioInformation.VfoB > 0m);
					VfoBSelectBox.Enabled = VfoBFrequencyLabel.Visible;
					VfoATextLabel.Visible = false;
					VfoBTextLabel.Visible = false;
				}
				else
				{
					VfoATextLabel.Visible = (VfoAFrequencyLabel.Visible = (radioInformation.VfoA > 0m || radioInformation.VfoUndefined > 0m));
					VfoBTextLabel.Visible = (VfoBFrequencyLabel.Visible = (radioInformation.VfoB > 0m));
					VfoASelectBox.Enabled = VfoAFrequencyLabel.Visible;
					VfoBSelectBox.Enabled = VfoBFrequencyLabel.Visible;
					VfoADisplay.Visible = false;
					VfoBDisplay.Visible = false;
				}
				// VfoA wins over VfoUndefined when both are set.
				if (radioInformation.VfoA > 0m || radioInformation.VfoUndefined > 0m)
				{
					if (radioInformation.VfoA > 0m)
					{
						// The value is multiplied by 1000 and formatted with "#.0#", then the
						// culture's decimal separator is swapped for a point. For example 7.0305
						// becomes 7030.5, shown as "7030.5" even where the culture writes
						// "7030,5".
						VfoADisplay.DigitText = (VfoATextLabel.Text = string.Format("{0:#.0#}", radioInformation.VfoA * 1000m).Replace(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, "."));
					}
					else
					{
						VfoADisplay.DigitText = (VfoATextLabel.Text = string.Format("{0:#.0#}", radioInformation.VfoUndefined * 1000m).Replace(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, "."));
					}
				}
				else
				{
					VfoADisplay.DigitText = (VfoATextLabel.Text = string.Empty);
				}
				if (radioInformation.VfoB > 0m)
				{
					VfoBDisplay.DigitText = (VfoBTextLabel.Text = string.Format("{0:#.0#}", radioInformation.VfoB * 1000m).Replace(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, "."));
				}
				else
				{
					VfoBDisplay.DigitText = (VfoBTextLabel.Text = string.Empty);
				}
				switch (radioInformation.TxVfo)
				{
				// VfoUndefined counts as A, so split or dual operation highlights only the A label;
				// unknown values hide both labels.
				case RadioInformation.VFO.VfoA:
				case RadioInformation.VFO.VfoUndefined:
					TxVfoALabel.Visible = true;
					TxVfoBLabel.Visible = false;
					break;
				case RadioInformation.VFO.VfoB:
					TxVfoALabel.Visible = false;
					TxVfoBLabel.Visible = true;
					break;
				default:
					TxVfoALabel.Visible = false;
					TxVfoBLabel.Visible = false;
					break;
				}
				switch (radioInformation.RxVfo)
				{
				case RadioInformation.VFO.VfoA:
				case RadioInformation.VFO.VfoUndefined:
					RxVfoALabel.Visible = true;
					RxVfoBLabel.Visible = false;
					break;
				case RadioInformation.VFO.VfoB:
					RxVfoALabel.Visible = false;
					RxVfoBLabel.Visible = true;
					break;
				default:
					RxVfoALabel.Visible = false;
					RxVfoBLabel.Visible = false;
					break;
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Wraps the spot, its source and this window in a ClusterSpotContext and runs its
		/// OnSpotNotification on the UI thread. Exceptions are logged, not rethrown.
		/// </summary>
		private void ShowClusterSpot(GalvoTra.BE.ClusterItem clusterItem, NotificationSource source)
		{
			ClusterSpotContext clusterSpotContext = new ClusterSpotContext();
			clusterSpotContext.ClusterItem = clusterItem;
			clusterSpotContext.NotificationOrigin = source;
			clusterSpotContext.MainWindow = this;
			try
			{
				Invoke(new EventHandler(clusterSpotContext.OnSpotNotification));
			}
			catch (Exception ex)
			{
				LogWriter.Write(ex);
			}
		}

		/// <summary>
		/// Applies a QSO to the entry fields through LookupResultApplier on the UI thread.
		/// </summary>
		private void ApplyQsoUpdate(QSO qso)
		{
			LookupResultApplier lookupResultApplier = new LookupResultApplier();
			lookupResultApplier.MainWindow = this;
			lookupResultApplier.Qso = qso;
			LogWriter.Write("New log event", LogWriter.Log4OmLogLevel.Info);
			try
			{
				Invoke(new Action(lookupResultApplier.ApplyLookupResult));
			}
			catch (Exception value)
			{
				LogWriter.Write("Exception - cannot update datagrid", value);
				try
				{
					// When applying fails the fields are cleared, and a failure while clearing is
					// ignored.
					Invoke(new Action(lookupResultApplier.ClearFields));
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Looks up country data for a callsign and fills the entry form with it.
		/// </summary>
		private void StartCountryLookup(string callsign)
		{
			// A call made while a lookup is still running returns at once, and its callsign is not
			// looked up.
			if (CountryLookupWorker != null && CountryLookupWorker.IsBusy)
			{
				return;
			}
			// A new worker is created for each lookup, with the callsign passed as its argument.
			CountryLookupWorker = new BackgroundWorker();
			CountryLookupWorker.DoWork += delegate(object sender, DoWorkEventArgs e)
			{
				DoWorkEventArgs local = e;
				try
				{
					// The worker thread only hands the whole lookup back to the UI thread through
					// Invoke and waits for it, so every step below runs on the UI thread.
					Invoke(new Action(delegate
					{
						Country country = new Country();
						// The two calls differ only in their last argument, which follows the
						// extended lookup check box. The date comes from the lookup date picker as
						// yyyy-MM-dd.
						country = ((!ExtendedLookupCheckBox.Checked) ? SharedFunctionsManagement.GetCountryInformation(country, local.Argument.ToString(), LookupDatePicker.Value.ToString("yyyy-MM-dd"), true, true, true, false) : SharedFunctionsManagement.GetCountryInformation(country, local.Argument.ToString(), LookupDatePicker.Value.ToString("yyyy-MM-dd"), true, true, true, true));
						if (!Storage.TheUserConfiguration.RealtimeQsoLookup)
						{
							StartBackgroundLogLookup();
						}
						if (!string.IsNullOrEmpty(country.Dxcc))
						{
							iotaControl.PresetDxcc(country.Dxcc);
						}
						// The LIGHTHOUSE or LOTW_CARD branch is checked first and takes precedence
						// over SATELLITE or EQSL_CARD. The ISLAND: and IOTA: tags are read only in
						// this first branch.
						if (country.CountryTag.Contains("LIGHTHOUSE") || country.CountryTag.Contains("LOTW_CARD"))
						{
							SpecialTagLabel.Visible = true;
							StandardTagLabel.Visible = false;
							if (country.CountryTag.Contains("LOTW_CARD"))
							{
								SpecialTagLabel.BackColor = Color.GreenYellow;
							}
							else
							{
								SpecialTagLabel.BackColor = Color.LightGray;
							}
							// For a tag such as "IOTA:xyz" the prefix is stripped and "xyz" is
							// passed to the IOTA control and the island box; an ISLAND: value
							// fills both the QSL via and the county boxes.
							foreach (string item in country.CountryTag)
							{
								if (item.StartsWith("ISLAND:"))
								{
									QslViaTextBox.Text = item.Replace("ISLAND:", string.Empty);
									QslViaTextBox.BackColor = Color.PaleGreen;
									CountyTextBox.Text = QslViaTextBox.Text;
									CountyTextBox.BackColor = Color.PaleGreen;
								}
								if (item.StartsWith("IOTA:"))
								{
									iotaControl.SetIotaGroupIsland(item.Replace("IOTA:", string.Empty), string.Empty);
									IotaIslandTextBox.Text = item.Replace("IOTA:", string.Empty);
									IotaIslandTextBox.BackColor = Color.PaleGreen;
								}
							}
						}
						else if (country.CountryTag.Contains("SATELLITE") || country.CountryTag.Contains("EQSL_CARD"))
						{
							SpecialTagLabel.Visible = false;
							StandardTagLabel.Visible = true;
							if (country.CountryTag.Contains("EQSL_CARD"))
							{
								StandardTagLabel.BackColor = Color.GreenYellow;
							}
							else
							{
								StandardTagLabel.BackColor = Color.LightGray;
							}
						}
						else
						{
							SpecialTagLabel.Visible = false;
							StandardTagLabel.Visible = false;
						}
						if (country.Valid)
						{
							// The ITU and CQ zones are parsed with int.Parse, so a zone string
							// that is not a number throws. The exception leaves Invoke and is
							// logged by the outer catch, and the later steps, such as hiding the
							// progress picture, do not run.
							dxccControl.SetCountry(country.CountryName, int.Parse(country.ItuZone), int.Parse(country.CqZone));
							UpdateDistanceFromCountry(country);
						}
						Log log;
						if (Storage.TheUserConfiguration.UsePreviousQsoInformations)
						{
							try
							{
								// Uses the lastCallsign field, not the callsign passed in. The
								// first previous QSO's name and QSL via replace what is in the
								// boxes, including any ISLAND: value written above.
								log = FindPreviousQsos(lastCallsign);
								if (log != null)
								{
									if (log.Count > 0)
									{
										NameTextBox.Text = log[0].Name;
										QslViaTextBox.Text = log[0].QslVia;
									}
								}
							}
							catch (Exception ex3)
							{
								LogWriter.Write(ex3);
							}
						}
						string Callsign = string.Empty;
						string Prefix = string.Empty;
						Functions.SimplifiedExtractCallsign(local.Argument.ToString(), out Callsign, out Prefix);
						// Values 1, 2 and 3 choose which link setting is prefixed to the extracted
						// callsign; any other value leaves the button's Tag and Enabled state
						// unchanged.
						if (Storage.TheUserConfiguration.ExternalSourceWeb == 1)
						{
							ExternalLookupButton.Tag = Settings.Default.HAMQthComLink + Callsign;
							ExternalLookupButton.Enabled = true;
						}
						else if (Storage.TheUserConfiguration.ExternalSourceWeb == 2)
						{
							ExternalLookupButton.Tag = Settings.Default.QRZComLink + Callsign;
							ExternalLookupButton.Enabled = true;
						}
						else if (Storage.TheUserConfiguration.ExternalSourceWeb == 3)
						{
							ExternalLookupButton.Tag = Settings.Default.QRZCQLink + Callsign;
							ExternalLookupButton.Enabled = true;
						}
						LookupProgressPicture.Visible = false;
					}));
				}
				catch (Exception ex2)
				{
					LogWriter.Write(ex2);
				}
			};
			// RunWorkerAsync returns at once; the form is filled when the worker's Invoke runs.
			CountryLookupWorker.RunWorkerAsync(callsign);
		}

		/// <summary>
		/// Downloads the activation list on the calling thread, then stamps the AwardsAutoDownload
		/// scheduler entry.
		/// </summary>
		private void UpdateAwardList(bool notify)
		{
			try
			{
				LogWriter.Write("Update awards files Download", LogWriter.Log4OmLogLevel.Info);
				FileManagement fileManagement = new FileManagement();
				fileManagement.UpdateActivationList(Settings.Default.AwardList, Settings.Default.AwardDownload, notify);
				// If the download throws, this step is skipped, so LastUpdate keeps its old value.
				Scheduler byId = Storage.TheProgramConfig.UpdateSchedulerList.GetById("AwardsAutoDownload");
				if (byId != null)
				{
					byId.LastUpdate = DateTime.UtcNow;
				}
			}
			catch (Exception ex)
			{
				LogWriter.Write("Exception in update awards files:", ex);
			}
		}

		/// <summary>
		/// Runs the download on a task and returns at once.
		/// </summary>
		private void UpdateBratavexData(bool notify)
		{
			try
			{
				LogWriter.Write("Update BRATAVEX files from web", LogWriter.Log4OmLogLevel.Info);
				// This catch only covers starting the task. Exceptions thrown inside the task do
				// not reach it.
				Task.Factory.StartNew(new Action(delegate
				{
					FileManagement newValue = new FileManagement();
					newValue.UpdateBratavex(Settings.Default.BRATAVEXAssociationsDownload, Settings.Default.SummitListDownload, notify);
					Scheduler byId = Storage.TheProgramConfig.UpdateSchedulerList.GetById("BratavexAutoDownload");
					if (byId != null)
					{
						byId.LastUpdate = DateTime.UtcNow;
					}
				}));
			}
			catch (Exception ex)
			{
				LogWriter.Write("Exception in update SOTAs files:", ex);
			}
		}

		/// <summary>
		/// Runs BackgroundActions.Instance.ImportLoTWUsers on a task. The delegate is created once
		/// and cached in BackgroundActions.WebpageCallback.
		/// </summary>
		private void StartBackgroundTask(bool notify)
		{
			try
			{
				LogWriter.Write("Update counties files from Web", LogWriter.Log4OmLogLevel.Info);
				Task.Factory.StartNew(BackgroundActions.WebpageCallback ?? (BackgroundActions.WebpageCallback = new Action(BackgroundActions.Instance.ImportLoTWUsers)));
				// The scheduler stamp, the log line and the popup all come as soon as the task is
				// queued, not when it finishes.
				Scheduler byId = Storage.TheProgramConfig.UpdateSchedulerList.GetById("CountiesAutoDownload");
				if (byId != null)
				{
					byId.LastUpdate = DateTime.UtcNow;
				}
				LogWriter.Write("Counties file created", LogWriter.Log4OmLogLevel.Info);
				if (notify)
				{
					Storage.RaisePopupMessage(Resources._GetString("line425"), StringTable.ec(1076342511));
				}
			}
			catch (Exception ex)
			{
				LogWriter.Write("Exception : can't create counties file: ", ex);
			}
		}

		/// <summary>
		/// Imports the database on the calling thread, using a URL built from one setting and the
		/// Base64-decoded value of another, then reloads the ranking.
		/// </summary>
		private void ImportClubLogDatabase(bool notify)
		{
			try
			{
				LogWriter.Write("Update ClubLog most wanted files Download", LogWriter.Log4OmLogLevel.Info);
				FileManagement fileManagement = new FileManagement();
				fileManagement.ImportClublogDatabaseFromWeb(Settings.Default.ClubLogException + Functions.Base64ToString(Settings.Default.ClubLogUploadCode), Settings.Default.ClublogNameSpace);
				// LoadClubLogRanking catches its own exceptions, so a failed ranking load still
				// lets the stamp and the popup follow.
				LoadClubLogRanking();
				Scheduler byId = Storage.TheProgramConfig.UpdateSchedulerList.GetById("ClubLogMostAutoWanted");
				if (byId != null)
				{
					byId.LastUpdate = DateTime.UtcNow;
				}
				LogWriter.Write("ClubLog most wanted files Download updated", LogWriter.Log4OmLogLevel.Info);
				if (notify)
				{
					Storage.RaisePopupMessage(Resources._GetString("line495"), StringTable.ec(1076342511));
				}
			}
			catch (Exception ex)
			{
				LogWriter.Write("Exception in update ClubLog most wanted files:", ex);
			}
		}

		/// <summary>
		/// Loads the ranking from the configured address and logs any failure instead of rethrowing
		/// it.
		/// </summary>
		private void LoadClubLogRanking()
		{
			try
			{
				LogWriter.Write("Update ClubLog most wanted ranking", LogWriter.Log4OmLogLevel.Info);
				FileManagement fileManagement = new FileManagement();
				fileManagement.LoadRankingFromWeb(Settings.Default.ClubLogMostWantedGeneric);
			}
			catch (Exception ex)
			{
				LogWriter.Write("Exception - can't update ClubLog most wanted ranking", ex);
			}
		}

		/// <summary>
		/// Runs the whole import on a task. The stamp and the popup come only after the download
		/// and the save have worked.
		/// </summary>
		private void ImportIotaDatabase(bool notify)
		{
			try
			{
				LogWriter.Write("Update lOTA file from web", LogWriter.Log4OmLogLevel.Info);
				Task.Factory.StartNew(new Action(delegate
				{
					IOTAManagement iOTAManagement = new IOTAManagement();
					// The imported database replaces Storage.TheIotaDatabase before it is saved,
					// and the IOTA control is then given that same object.
					Storage.TheIotaDatabase = iOTAManagement.ImportIotaDatabase(new Uri(Settings.Default.DownloadIOTA));
					iOTAManagement.SaveIotaDatabase();
					iotaControl.IotaDatabase = Storage.TheIotaDatabase;
					Scheduler byId = Storage.TheProgramConfig.UpdateSchedulerList.GetById("IOTAAutoUpdate");
					if (byId != null)
					{
						byId.LastUpdate = DateTime.UtcNow;
					}
					LogWriter.Write("lOTA file updated", LogWriter.Log4OmLogLevel.Info);
					if (notify)
					{
						Storage.RaisePopupMessage(Resources._GetString("IOTAUpdated"), StringTable.ec(1076342511));
					}
				}));
			}
			catch (Exception ex)
			{
				LogWriter.Write("Exception : can't update lOTA file", ex);
			}
		}

		/// <summary>
		/// Task-based like the IOTA import: it downloads the countries file, reloads
		/// Storage.TheCountries, hands the list to the DXCC control, then stamps and notifies.
		/// </summary>
		private void ImportCountries(bool notify)
		{
			try
			{
				LogWriter.Write("Update DXCC Countries file from web", LogWriter.Log4OmLogLevel.Info);
				Task.Factory.StartNew(new Action(delegate
				{
					FileManagement fileManagement = new FileManagement();
					fileManagement.ImportCountries(Settings.Default.DownloadCountries);
					Storage.TheCountries = fileManagement.LoadCountries(string.Empty);
					dxccControl.CountriesList = Storage.TheCountries;
					Scheduler byId = Storage.TheProgramConfig.UpdateSchedulerList.GetById("CountriesAutoDownload");
					if (byId != null)
					{
						byId.LastUpdate = DateTime.UtcNow;
					}
					LogWriter.Write("Countries file c updated", LogWriter.Log4OmLogLevel.Info);
					if (notify)
					{
						Storage.RaisePopupMessage(Resources._GetString("CountriesUpdated"), StringTable.ec(1076342511));
					}
				}));
			}
			catch (Exception ex)
			{
				LogWriter.Write("Exception in update countries files:", ex);
			}
		}

		/// <summary>
		/// Updates the special callsign lists on a task.
		/// </summary>
		private void UpdateSpecialCallsigns(bool notify)
		{
			try
			{
				LogWriter.Write("Update Special Callsign Lists from web", LogWriter.Log4OmLogLevel.Info);
				Task.Factory.StartNew(new Action(delegate
				{
					// Each key is paired with the setting that holds its download address, and
					// UpdateSCL receives both pairs in a single call.
					Dictionary<string, string> dictionary = new Dictionary<string, string>();
					dictionary.Add("dx-world", Settings.Default.DownloadSCL);
					dictionary.Add("wwff", Settings.Default.DownloadSCC);
					new SpecialCallsignManagement().UpdateSCL(dictionary);
					Scheduler byId = Storage.TheProgramConfig.UpdateSchedulerList.GetById("SCLAutoUpdate");
					if (byId != null)
					{
						byId.LastUpdate = DateTime.UtcNow;
					}
					LogWriter.Write("SCL NormalizedNames created", LogWriter.Log4OmLogLevel.Info);
					if (notify)
					{
						Storage.RaisePopupMessage(Resources._GetString("line508"), StringTable.ec(1076342511));
					}
				}));
			}
			catch (Exception ex)
			{
				LogWriter.Write("Exception - can't update Special Callsign Lists ", ex);
			}
		}

		/// <summary>
		/// Refreshes the solar figures shown in the window title.
		/// </summary>
		private void StartSolarDataUpdate()
		{
			try
			{
				// Nothing is done while offline or while an earlier refresh is still running.
				if (!Storage.InternetConnected)
				{
					return;
				}
				if (SolarDataWorker != null && SolarDataWorker.IsBusy)
				{
					return;
				}
				// The old figures are removed from the title first, so stale values are not shown
				// while loading.
				Storage.MainFormHeaderSolarData = string.Empty;
				UpdateWindowTitle();
				SolarDataWorker = new BackgroundWorker();
				// The completion handler is attached before RunWorkerAsync and turns the loaded
				// series into title text on the UI thread.
				SolarDataWorker.RunWorkerCompleted += delegate(object sender, RunWorkerCompletedEventArgs e)
				{
					RunWorkerCompletedEventArgs local = e;
					try
					{
						Invoke(new EventHandler(delegate(object invokeSender, EventArgs invokeArgs)
						{
							try
							{
								// When the worker reports an error the solar text stays empty, so
								// the title shows no figures.
								if (local.Error == null)
								{
									string[] obj = new string[9]
									{
										"K ", null, null, null, null, null, null, null, null
									};
									// K and SFI are truncated to whole numbers. For example K 2.7,
									// A 7, SFI 148.6 and SSN 95 give "K 2, A 7, SFI 148, SSN 95 ".
									int num = (int)Storage.TheGeomagneticDataSerie.GetActualPlanetaryK();
									obj[1] = num.ToString();
									obj[2] = ", A ";
									num = Storage.TheGeomagneticDataSerie.GetActualPlanetaryA();
									obj[3] = num.ToString();
									obj[4] = ", SFI ";
									int num2 = (int)Storage.TheDailySolarDataSerie.ActualSolarData.RadioFlux;
									obj[5] = num2.ToString();
									obj[6] = ", SSN ";
									int sescSunspotNumber = Storage.TheDailySolarDataSerie.ActualSolarData.SescSunspotNumber;
									obj[7] = sescSunspotNumber.ToString();
									obj[8] = " ";
									Storage.MainFormHeaderSolarData = string.Concat(obj);
								}
							}
							catch (Exception ex3)
							{
								// A failure while reading the series shows "KA Err" in its place.
								Storage.MainFormHeaderSolarData = "KA Err";
								LogWriter.Write(ex3);
							}
							finally
							{
								// Sits in finally, so the title is rebuilt in every case.
								UpdateWindowTitle();
							}
						}));
					}
					catch (Exception ex2)
					{
						LogWriter.Write(ex2);
					}
				};
				// LoadSolarData catches its own exceptions, so a failure inside it does not reach
				// e.Error.
				SolarDataWorker.DoWork += LoadSolarData;
				SolarDataWorker.RunWorkerAsync();
			}
			catch (Exception ex)
			{
				LogWriter.Write(ex);
			}
		}

		/// <summary>
		/// Loads three data sets in a fixed order; if one throws, the later ones are skipped and
		/// the exception is logged.
		/// </summary>
		private void LoadSolarData(object sender, DoWorkEventArgs e)
		{
			try
			{
				SolarDataManagement solarDataManagement = new SolarDataManagement();
				solarDataManagement.LoadDGDSolarData(Settings.Default.NOAAGeoMagneticDataDGD);
				solarDataManagement.LoadDSDSolarData(Settings.Default.NOAAGeoMagneticDataDSD);
				solarDataManagement.LoadPredictedSolarData(Settings.Default.NOAAGeoMagneticDataPredict);
			}
			catch (Exception ex)
			{
				LogWriter.Write(ex);
			}
		}

		/// <summary>
		/// Joins the non-empty title parts with " - ": the profile always comes first, then the
		/// solar figures, then the tuner text.
		/// </summary>
		private void UpdateWindowTitle()
		{
			try
			{
				Text = Storage.MainFormHeaderProfile;
				if (!string.IsNullOrEmpty(Storage.MainFormHeaderSolarData))
				{
					Text = Text + " - " + Storage.MainFormHeaderSolarData;
				}
				if (!string.IsNullOrEmpty(Storage.MainFormHeaderTuner))
				{
					Text = Text + " - " + Storage.MainFormHeaderTuner;
				}
			}
			catch (Exception ex)
			{
				LogWriter.Write(ex);
			}
		}

		private void SendCurrentFrequency()
		{
			// Runs only when both the upload code and the user name differ from string.Empty.
			if (!(Storage.TheUserConfiguration.HrdUploadCode == string.Empty) && !(Storage.TheUserConfiguration.HrdLogUser == string.Empty))
			{
				try
				{
					// A receive frequency above zero is sent after multiplying by 1000; otherwise
					// the rig context menu opens at the mouse position.
					decimal rxFreq = Storage.CurrentRadioInformation.GetRxFreq();
					if (rxFreq > 0m)
					{
						UpdateHrdStatus(rxFreq * 1000m, modeControl.Text);
					}
					else
					{
						RigContextMenu.Show(Cursor.Position);
					}
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Sends the frequency, the mode and the station settings through HRDLogManagement. Any
		/// exception is ignored.
		/// </summary>
		private void UpdateHrdStatus(decimal frequency, string mode)
		{
			try
			{
				HRDLogManagement hRDLogManagement = new HRDLogManagement();
				hRDLogManagement.UpdateStatus(frequency, mode, Storage.TheUserConfiguration.Station_callsign, Storage.TheUserConfiguration.My_rig, Storage.TheUserConfiguration.HrdLogUser, Storage.TheUserConfiguration.HrdUploadCode, Settings.Default.HRDLogOnAir.ToString());
			}
			catch
			{
			}
		}

		/// <summary>
		/// Decides whether automatic announcing is possible and shows the result on the status
		/// label.
		/// </summary>
		private bool CheckAutoAnnounce()
		{
			// The test uses the counter's old value. From zero, the first five calls see 0 to 4;
			// the sixth sees 5 and resets the counter, so each cycle is six calls long.
			try
			{
				// activeWorkerCount counts calls; after every fifth call RenewOnAirStatus(false) runs and the
				// counter resets to zero even if RenewOnAirStatus throws.
				if (activeWorkerCount++ >= 5)
				{
					try
					{
						RenewOnAirStatus(false);
					}
					finally
					{
						activeWorkerCount = 0;
					}
				}
				// A running CAT link takes priority. Without it, a non-zero frequency panel value
				// is still enough, with a different image. Both cases also need auto-announce
				// turned on and non-empty credentials.
				if (Storage.CATRunning && Storage.TheUserConfiguration.HrdAutoAnnounce && !string.IsNullOrEmpty(Storage.TheUserConfiguration.HrdUploadCode) && !string.IsNullOrEmpty(Storage.TheUserConfiguration.HrdLogUser))
				{
					HrdStatusLabel.Image = ImageResources.GetImage078();
					HrdStatusLabel.ToolTipText = Resources._GetString("line719");
					return true;
				}
				if (RadioFrequencyPanel.Value > 0m && Storage.TheUserConfiguration.HrdAutoAnnounce && !string.IsNullOrEmpty(Storage.TheUserConfiguration.HrdUploadCode) && !string.IsNullOrEmpty(Storage.TheUserConfiguration.HrdLogUser))
				{
					HrdStatusLabel.Image = ImageResources.GetImage188();
					HrdStatusLabel.ToolTipText = Resources._GetString("line720");
					return true;
				}
				HrdStatusLabel.Image = ImageResources.GetImage190();
				HrdStatusLabel.ToolTipText = Resources._GetString("line721");
				return false;
			}
			catch (Exception ex)
			{
				LogWriter.Write(Resources._GetString("line722"), ex);
				return false;
			}
		}

		/// <summary>
		/// Announces the current frequency when CheckAutoAnnounce allows it.
		/// </summary>
		private void AnnounceRxFrequency(object sender, EventArgs e)
		{
			if (!CheckAutoAnnounce())
			{
				return;
			}
			try
			{
				decimal rxFreq = Storage.CurrentRadioInformation.GetRxFreq();
				if (rxFreq > 0m)
				{
					// The rig's kHz are sent as Hz, as SendCurrentFrequency does.
					UpdateHrdStatus(rxFreq * 1000m, modeControl.Text);
				}
				else if (RadioFrequencyPanel.Value > 0m && !string.IsNullOrEmpty(modeControl.Text))
				{
					// Fallback when the rig reports no receive frequency: the panel value is sent,
					// but only when a mode is set.
					UpdateHrdStatus(RadioFrequencyPanel.Value * 1000m, modeControl.Text);
				}
			}
			catch (Exception ex)
			{
				LogWriter.Write(Resources._GetString("line723"), ex);
			}
		}

		/// <summary>
		/// Colours the callsign box's background from the result of matching its text against the
		/// pattern.
		/// </summary>
		private void ValidateCallsignInput(object sender, EventArgs e)
		{
			// With MaxLength zero the normal background is restored and the pattern is not
			// checked.
			if (CallsignInputBox.MaxLength == 0)
			{
				CallsignInputBox.BackColor = SystemColors.Window;
				return;
			}
			try
			{
				Regex regex = new Regex("[a-z,0-9,;,\\.,,\\/]*", RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.Singleline);
				if (!regex.Match(CallsignInputBox.Text).Success)
				{
					CallsignInputBox.BackColor = Color.Red;
				}
				else
				{
					CallsignInputBox.BackColor = SystemColors.Window;
				}
			}
			catch
			{
			}
		}
	}
}
