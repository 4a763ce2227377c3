/*
 * Builds a new QSO record from the entry form's fields, saves it, updates statistics and the
 * cluster list, then sends it to the enabled online log services. LogQso first runs guard checks
 * that can stop without saving; a failed check marks the offending control red, focuses it and
 * switches to its tab. It then fills the QSO from the form controls, the radio and the stored
 * solar and geomagnetic data, saves it as an insert, and passes the same object to
 * UploadQsoOnline. UploadQsoOnline posts to each enabled service, stamps the upload fields on
 * success and saves the object again as an update. The entry form is cleared only after a
 * successful save.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using DataGridViewCustom;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using GalvoTra.Storage;
using LogOMUI.Properties;
using ComboBox = System.Windows.Forms.ComboBox;
using Control = System.Windows.Forms.Control;
using Font = System.Drawing.Font;
using TextBox = System.Windows.Forms.TextBox;
using FormBase = GalvoTra.Common.FormBase;

namespace LogOMUI
{
	public sealed partial class Log4OMMainWindow : FormBase
	{
		private void LogQso()
		{
			try
			{
				// The cluster timer and lookup indicator are switched off before any guard, so
				// they stay off even when a check below returns early.
				clusterTimer.Stop();
				LookupProgressPicture.Visible = false;

				// lastCallsign is cleared before the checks, so even an abandoned attempt resets
				// it.
				lastCallsign = string.Empty;

				// A blank or whitespace-only callsign returns silently, with no prompt.
				if (searchTextBox.Text.Trim() == string.Empty)
				{
					return;
				}

				if (!Storage.Connected)
				{
					MessageBox.Show(Storage.TheResourceStrings.GetString(StringTable.ec(1076312573)), StringTable.ec(1076345430),
						MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return;
				}

				// The operator check fires only while the box is not yet red. The first attempt
				// with an empty operator marks it and shows tab 3. A second attempt, with the box
				// still red and empty, passes this check and saves with an empty received
				// exchange.
				if (Storage.ContestMode && operatorTextBox.Text == string.Empty && operatorTextBox.BackColor != Color.Red)
				{
					operatorTextBox.BackColor = Color.Red;
					operatorTextBox.Focus();
					detailTabs.SelectedIndex = 3;
					return;
				}

				if (clusterShowCheckBox.Checked && clusterBandComboBox.Text == string.Empty)
				{
					clusterBandComboBox.BackColor = Color.Red;
					clusterBandComboBox.Focus();
					detailTabs.SelectedIndex = 5;
					return;
				}

				// Band and mode are both required; either one missing sends the user back to tab 0
				// with nothing saved.
				if (string.IsNullOrEmpty(bandControl.Text))
				{
					bandControl.BackColor = Color.Red;
					bandControl.Focus();
					detailTabs.SelectedIndex = 0;
					return;
				}

				if (string.IsNullOrEmpty(modeControl.Text))
				{
					modeControl.BackColor = Color.Red;
					modeControl.Focus();
					detailTabs.SelectedIndex = 0;
					return;
				}

				LogWriter.Write(StringTable.ec(1076327462) + searchTextBox.Text, LogWriter.Log4OmLogLevel.Debug);

				// The id is the current UTC time, formatted and parsed as a long. If the parse
				// fails, the outer catch logs it and the form is left unsaved.
				var qso = new QSO { QsoId = long.Parse(DateTime.UtcNow.ToString(StringTable.ec(1076333305))) };

				// With no flag shown and no country name, the user chooses: Cancel clears the
				// form, No returns to the callsign box, and Yes saves the QSO flagged as not
				// validated.
				if (countryPictureBox.Visible == false && String.IsNullOrEmpty(dxccControl.CountryName))
				{
					var r = MessageBox.Show(Storage.TheResourceStrings.GetString(StringTable.ec(1076327441)), StringTable.ec(1076343667),
						MessageBoxButtons.YesNoCancel, MessageBoxIcon.Hand);
					if (r == DialogResult.Cancel)
					{
						ResetEntryForm(true);
						return;
					}
					if (r == DialogResult.No)
					{
						searchTextBox.Focus();
						return;
					}
					qso.ValidatedCallsign = false;
				}
				else
				{
					qso.ValidatedCallsign = true;
				}

				qso.ManualDateTime = ExtendedLookupCheckBox.Checked;
				// Defaults are filled before the assignments below, so a field set both there and
				// here ends up with the form's value.
				FillDefaultQsoFields(qso);
				qso.Call = searchTextBox.Text.ToUpper().Trim().Replace(StringTable.ec(1076339935), string.Empty);
				qso.Name = NameTextBox.Text;
				qso.RstRcvd = rstControlTwo.GetRSTValue();
				qso.RstSent = rstControlOne.GetRSTValue();
				qso.Band = bandControl.Text.Trim();
				qso.Mode = modeControl.Text.Trim();
				qso.Iota = iotaControl.GetIotaGroup().ToString();
				qso.IotaIslandId = iotaControl.GetIotaIsland().ToString();
				qso.Comment = commentComboBox.Text.Trim();
				qso.Notes = notesTextBox2.Text.Trim();
				qso.Country = dxccControl.CountryName.ToString();
				qso.Cqz = dxccControl.CQ;
				qso.Ituz = dxccControl.ITU;
				qso.Dxcc = dxccControl.Dxcc.ToString();
				qso.Pfx = dxccControl.Pfx;
				qso.Cont = dxccControl.Cont.ToString();
				qso.QslVia = CountyTextBox.Text.Trim();
				qso.Address = addressTextBox.Text.Trim();
				qso.Qth = latitudeTextBox.Text.Trim();
				qso.Qslmsg = longitudeTextBox.Text.Trim();
				qso.AIndex = Storage.TheGeomagneticDataSerie.GetActualPlanetaryA();
				// The K index is truncated toward zero, so 3.7 is stored as 3.
				qso.KIndex = (int)Math.Truncate(Storage.TheGeomagneticDataSerie.GetActualPlanetaryK());
				qso.Sfi = (int)Storage.TheDailySolarDataSerie.ActualSolarData.RadioFlux;
				qso.Lat = latTextBox.Text.Trim();
				qso.Lon = commandTextBox.Text.Trim();
				qso.QsoAwards = Functions.ListToString(activationControl.GetValue(), ';');
				qso.BratavexRef = bratavexList.GetSummit();
				qso.Sig = rigPortTextBox.Text.Trim();
				qso.SigInfo = rigAddressTextBox.Text.Trim();
				qso.Cnty = countyTextBox.Text.Trim();
				qso.State = notesTextBox.Text.Trim();
				qso.TenTen = (int)spotFrequencyUpDown.Value;
				qso.Fists = fistsTextBox.Text.Trim();
				qso.Skcc = rigTimeoutTextBox.Text.Trim();
				// FistsCc is assigned only for a positive value; zero leaves the field as it was.
				if (fistsCcNumeric.Value > 0)
				{
					qso.FistsCc = fistsCcNumeric.Value.ToString();
				}

				if (frequencyControlTwo.Value != 0)
				{
					qso.FreqRx = frequencyControlTwo.Value.ToString().Replace(
						CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, StringTable.ec(1076339683));
				}

				// When this box is checked, the RX band and satellite mode come from the second
				// band and mode controls. The satellite name is the text before the first '|', so
				// "AO-91 | FM" gives "AO-91".
				if (clusterShowCheckBox.Checked)
				{
					try
					{
						qso.BandRx = bandControlTwo.GetBand().Trim();
						qso.SatMode = modeControlTwo.Text.Trim();

						try
						{
							qso.SatName = clusterBandComboBox.Text.Trim().Split('|')[0].Trim();
						}
						catch
						{
							// ignored
						}

						qso.PropMode = StringTable.ec(1076298353);
					}
					catch (Exception exception)
					{
						LogWriter.Write(exception);
					}
				}

				try
				{
					// The radio's TX frequency is used when it is positive and CAT is not
					// suspended; otherwise the panel value is used. If both are zero, Freq keeps
					// whatever it held before. An exception from the radio leaves Freq empty.
					if (Storage.CurrentRadioInformation.GetTxFreq() > 0 && !Storage.CATSuspended)
					{
						qso.Freq = Storage.CurrentRadioInformation.GetTxFreq().ToString()
							.Replace(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, StringTable.ec(1076339683));
					}
					else if (RadioFrequencyPanel.Value != 0)
					{
						qso.Freq = RadioFrequencyPanel.Value.ToString().Replace(
							CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, StringTable.ec(1076339683));
					}
				}
				catch (Exception exception)
				{
					LogWriter.Write(exception);
					qso.Freq = string.Empty;
				}

				try
				{
					// The stored frequency is parsed back and looked up in the band plan. If the
					// result differs from the chosen band, the user must confirm with OK; Cancel
					// aborts without saving. A parse failure is only logged, and the save goes on
					// without the prompt.
					if (!string.IsNullOrEmpty(qso.Freq) && !string.IsNullOrEmpty(qso.Band) && Storage.TheBandPlan
							.GetBand(decimal.Parse(
								qso.Freq.Replace(StringTable.ec(1076339683),
									CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))) !=
						qso.Band &&
						MessageBox.Show(StringTable.ec(1076327416), StringTable.ec(1076343667), MessageBoxButtons.OKCancel,
							MessageBoxIcon.Question) != DialogResult.OK)
					{
						return;
					}
				}
				catch (Exception exception)
				{
					LogWriter.Write(exception);
				}

				// The grid square is stored only when the control reports it valid.
				if (gridSquareControl.Valid)
				{
					qso.Gridsquare = gridSquareControl.Text.Trim();
				}

				try
				{
					qso.AntEl = (int)antennaElevationNumeric.Value;

					if (String.IsNullOrEmpty(antennaPathComboBox.Text))
						qso.AntPath = string.Empty;
					else
					{
						// Only the first space-separated word is kept, so "SP short path" gives
						// "SP".
						string[] items = antennaPathComboBox.Text.Split(new char[] { ' ' });
						qso.AntPath = items[0];
					}

					if (String.IsNullOrEmpty(distanceUnitComboBox.Text))
						qso.PropMode = string.Empty;
					else
						qso.PropMode = ((ObjectForListBox)distanceUnitComboBox.SelectedItem).TheItem.ToString();
				}
				catch (Exception e)
				{
					LogWriter.Write(e);
				}

				if (Storage.ContestMode)
				{
					qso.Contest = true;
					qso.ContestId = contestComboBox.Text;
					qso.SrxString = operatorTextBox.Text.Trim();
					qso.StxString = contestTextBox.Text.Trim();

					// Srx is the whole received text if it is numeric. Otherwise it is the part
					// before the first '-' when that part is numeric, so "15-OK" gives "15". If
					// neither holds, Srx is not set.
					if (Functions.IsNumeric(operatorTextBox.Text.Trim()))
					{
						qso.Srx = operatorTextBox.Text.Trim();
					}
					else
					{
						try
						{
							var items = operatorTextBox.Text.Split('-');
							if (Functions.IsNumeric(items[0].Trim()))
							{
								qso.Srx = items[0].Trim();
							}
						}
						catch
						{
                        // ignored
						}
					}

					// In primary mode, Stx comes from the contest counter. Otherwise
					// contestTextBox is tried in turn: as typed, then with two substrings removed,
					// then only the part before the first '-'.
					if (primaryRadioButton.Checked)
					{
						qso.Stx = contestNumberUpDown.Value.ToString();
					}
					else
					{
						if (Functions.IsNumeric(contestTextBox.Text.Trim()))
						{
							qso.Stx = contestTextBox.Text.Trim();
						}
						else if (Functions.IsNumeric(contestTextBox.Text.Replace(StringTable.ec(1076339935), string.Empty).Replace(StringTable.ec(1076343182), string.Empty)))
						{
							qso.Stx = contestTextBox.Text.Replace(StringTable.ec(1076339935), string.Empty).Replace(StringTable.ec(1076343182), string.Empty);
						}
						else
						{
							try
							{
								var items = contestTextBox.Text.Split('-');
								if (Functions.IsNumeric(items[0].Trim()))
								{
									qso.Stx = items[0].Trim();
								}
							}
							catch
							{
                            // ignored
							}
						}
					}
				}

				qso.Distance = (int)distanceControl.Value;
				qso.AntEl = (int)antennaElevationNumeric.Value;
				qso.AntAz = (int)antennaAzimuthNumeric.Value;

				if (!ExtendedLookupCheckBox.Checked)
				{
					qso.QsoDate = LookupDatePicker.Value.ToString(StringTable.ec(1076333328));
					qso.TimeOn = dateToPicker.Value.ToString(StringTable.ec(1076337848));

					// The off time is the start time plus the duration's hours, minutes and
					// seconds. For example, 23:50:00 plus 00:15:00 gives 00:05:00. QsoDateOff
					// comes from the same value, so the date rolls one day past dateToPicker's
					// date.
					if (autoScrollCheckBox.Checked)
					{
						var timeOfQso = dateToPicker.Value;
						timeOfQso = timeOfQso.AddHours((double)durationPicker.Value.Hour);
						timeOfQso = timeOfQso.AddMinutes((double)durationPicker.Value.Minute);
						timeOfQso = timeOfQso.AddSeconds((double)durationPicker.Value.Second);
						qso.TimeOff = timeOfQso.ToString(StringTable.ec(1076337848));
						qso.QsoDateOff = timeOfQso.ToString(StringTable.ec(1076333328));
					}
					else
					{
						qso.TimeOff = endTimePicker.Value.ToString(StringTable.ec(1076337848));
						// Without a duration, the off time comes from the end picker and the off
						// date is today's UTC date.
						qso.QsoDateOff = DateTime.UtcNow.ToString(StringTable.ec(1076333328));
					}
				}
				else
				{
					qso.QsoDate = LookupDatePicker.Value.ToString(StringTable.ec(1076333328));
					qso.TimeOn = dateToPicker.Value.ToString(StringTable.ec(1076337848));

					if (clusterAutoCheckBox.Checked)
					{
						// With this box checked, the off date and time are both the current UTC
						// moment.
						qso.TimeOff = DateTime.UtcNow.ToString(StringTable.ec(1076337848));
						qso.QsoDateOff = DateTime.UtcNow.ToString(StringTable.ec(1076333328));
					}
					else
					{
						qso.TimeOff = endTimePicker.Value.ToString(StringTable.ec(1076337848));

						// When the end time of day is earlier than the start time, the contact is
						// taken to have crossed midnight, so the end date is the start date plus
						// one day; otherwise the end date is the start date.
						if (endTimePicker.Value.TimeOfDay < dateToPicker.Value.TimeOfDay)
						{
							qso.QsoDateOff = LookupDatePicker.Value.AddDays(1).ToString(StringTable.ec(1076333328));
						}
						else
						{
							qso.QsoDateOff = LookupDatePicker.Value.ToString(StringTable.ec(1076333328));
						}
					}

					if (autoScrollCheckBox.Checked)
					{
						// SyncQsoId runs only in this extended path when autoScroll is checked.
						SyncQsoId();
					}
				}

				qso.Dirty = true;
				// Dirty plus Insert mark the record as new for SaveQso; UploadQsoOnline later
				// switches it to Update.
				qso.Action = QsoAction.Insert;

				try
				{
					// The save runs first, followed by the count, archive, statistics and grid
					// updates. An exception from any of these steps, even after SaveQso has
					// succeeded, goes to the catch below and the form is not cleared.
					DatabaseManagement.CurrentDatabase.SaveQso(qso);
					qsoCountLabel.Text = DatabaseManagement.CurrentDatabase.CountQso().ToString();
					AutoArchiveQso(true);
					Storage.TheStatistics.AddCountryBand(qso.Band, qso.Mode, qso.QslRcvd, qso.EqslQslRcvd, qso.LotwQslRcvd,
						qso.QslSent, qso.EqslQslSent, qso.LotwQslSent, qso.Dxcc, SubmissionStatusEnum.NotSent,
						Storage.TheCountries);
					Storage.TheLocatorStatistics.AddLocatorBand(qso.Band, qso.Mode, qso.QslRcvd, qso.EqslQslRcvd,
						qso.LotwQslRcvd, qso.QslSent, qso.EqslQslSent, qso.LotwQslSent, qso.Gridsquare, qso.Dxcc, qso.Country);
					logGridSecondary.AddRow(qso);

					// A matching cluster spot is marked as a worked country. StationWorked is 2
					// when the spot's band equals the QSO band and 1 otherwise.
					var clusterItem = Storage.TheCluster.GetByCallsign(qso.Call);
					if (clusterItem != null)
					{
						clusterItem.CountryWorked = true;

						if (clusterItem.Band == qso.Band)
						{
							clusterItem.StationWorked = 2;
						}
						else
						{
							clusterItem.StationWorked = 1;
						}
					}

					// Uploading runs inside this try, but UploadQsoOnline catches its own
					// exceptions, so upload errors do not reach the catch below.
					UploadQsoOnline(qso);
				}
				catch (Exception exception)
				{
					// A save failure still refreshes the view and is shown to the user; the form
					// is then left as typed, so the QSO can be saved again.
					RefreshAfterSave();
					MessageBox.Show(exception.Message, StringTable.ec(1076327373), MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return;
				}

				ScrollDown(true);

				// The form is cleared only after a successful save; every early return above,
				// and a failed save, leaves the entered data in place.
				ResetEntryForm(true);
			}
			catch (Exception e)
			{
				// Unexpected errors are always logged; a message box appears only in debug mode.
				LogWriter.Write(e);
				if (Storage.DebugMode)
				{
					MessageBox.Show(e.Message, StringTable.ec(1076338533), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
			finally
			{
				// The finally block writes the exit log line on every path, including each early
				// return above.
				LogWriter.Write(StringTable.ec(1076327348) + searchTextBox.Text, LogWriter.Log4OmLogLevel.Debug);
			}
		}

		/// <summary>
		/// Each service runs in its own try block, so one failed upload does not stop the next.
		/// With no internet connection, the method returns before the second save, and the record
		/// keeps its Insert action.
		/// </summary>
		public static void UploadQsoOnline(QSO pQso)
		{
			try
			{
				if (!Storage.InternetConnected)
				{
					LogWriter.Write(StringTable.ec(1076327326), LogWriter.Log4OmLogLevel.Debug);
					return;
				}

				if (Storage.TheUserConfiguration.EqslAutomaticUpload)
				{
					try
					{
						new EqslManagement().SendSingleQso(pQso, Settings.Default.EqslURL);
					}
					catch (Exception exception)
					{
						LogWriter.Write(exception);
					}
				}

				if (Storage.TheUserConfiguration.HamQthAutomaticUpload)
				{
					try
					{
						HamQthManagement.SendSingleQso(pQso, Settings.Default.HamQTHUploadUrl);
					}
					catch (Exception exception)
					{
						LogWriter.Write(exception);
					}
				}

				if (Storage.TheUserConfiguration.QrzcomAutoUpload)
				{
					try
					{
						new QrzComUpload().UploadQso(
							Settings.Default.QrzComLogbook,
							Storage.TheUserConfiguration.QrzcomApiKey,
							pQso,
							false
						);
						// Only a call that returned without throwing stamps the date and status
						// and marks the record dirty for the save at the end.
						pQso.QrzcomQsoUploadDate = DateTime.UtcNow.ToString(StringTable.ec(1076333328));
						pQso.QrzcomQsoUploadStatus = StringTable.ec(1076309353);
						pQso.Dirty = true;
					}
					catch (Exception exception)
					{
						LogWriter.Write(exception);
					}
				}

				if (Storage.TheUserConfiguration.HrdAutoUpload)
				{
					try
					{
						new HRDLogManagement().UploadQSO(
							pQso,
							Settings.Default.HRDLog,
							Storage.TheUserConfiguration.HrdLogUser,
							Storage.TheUserConfiguration.HrdUploadCode,
							false);
						pQso.HrdlogQsoUploadDate = DateTime.UtcNow.ToString(StringTable.ec(1076333328));
						pQso.HrdlogQsoUploadStatus = StringTable.ec(1076309353);
						pQso.Dirty = true;
					}
					catch (Exception exception)
					{
						LogWriter.Write(exception);
					}
				}

				if (Storage.TheUserConfiguration.ClublogAutomaticUpload)
				{
					try
					{
						new ClubLogManagement().UploadQso(
							pQso,
							Settings.Default.ClubLogUploadLink,
							Storage.TheUserConfiguration.ClublogEmail,
							Storage.TheUserConfiguration.ClublogCallsign,
							Storage.TheUserConfiguration.ClublogPassword,
							Functions.Base64ToString(Settings.Default.ClubLogUploadCode),
							false
						);

						pQso.ClubLogQsoUploadDate = DateTime.UtcNow.ToString(StringTable.ec(1076333328));
						pQso.ClubLogQsoUploadStatus = StringTable.ec(1076309353);
						pQso.Dirty = true;
					}
					catch (Exception exception)
					{
						LogWriter.Write(exception);
					}
				}

				// Switching to Update and saving again persists the upload stamps. This happens
				// even when no service is enabled or every upload failed.
				pQso.Action = QsoAction.Update;
				DatabaseManagement.CurrentDatabase.SaveQso(pQso);
			}
			catch (Exception exception)
			{
				LogWriter.Write(exception);
			}
		}

		private sealed partial class LookupResultApplier
		{
			/// <summary>
			/// This nested partial class holds the window and QSO references as public fields; it
			/// declares no other members.
			/// </summary>
			public Log4OMMainWindow MainWindow;
			public QSO Qso;
		}
	}
}
