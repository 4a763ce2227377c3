/*
 * Builds the mixed-mode award results grid. It resets the summary counters and makes one column
 * for each award band that is also among the user's selected statistic bands. It then reads the
 * log twice: once to build per-key award statistics, and once with extra query parameters for
 * FillGrid. Each statistic becomes a row whose band cells come from FillGrid, and the text
 * returned for each band is ranked into one status per key that drives the counters. The finally
 * block re-enables layout and writes the summary labels, even after an error part-way through.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DataGridViewCustom;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using GalvoTra.Storage;
using PluginTemplate;

namespace AwardControl
{
	public partial class WacAwardControl : BaseControl
	{
		private void LoadMixedModeGrid()
		{
			try
			{
				// These counters are fields read by the finally block, so they are reset first; a
				// failure during loading then shows only what this run counted.
				keyCount = 0;
				requestedCount = 0;
				unconfirmedCount = 0;
				status1Count = 0;
				confirmedCount = 0;
				TotalSlots = 0;
				ModeSlots = 0;
				totalCount = 0;

				var bands = new List<string>();
				// A band gets a column only if it is in both the award's pipe-separated band list
				// and the selected statistic bands. For example, award bands "20M|40M" with only
				// 40M selected yield a single band column.
				foreach (var band in award.Band.Split('|'))
				{
					if (Storage.TheUserConfiguration.SelectedStatisticBand.Contains(band))
					{
						bands.Add(band);
					}
				}
				// Layout stays suspended while columns and rows are rebuilt; the finally block
				// resumes it whatever happens.
				resultsGrid.SuspendLayout();
				resultsGrid.Rows.Clear();
				resultsGrid.Columns.Clear();
				resultsGrid.Columns.Add(Resource.LANG_AwardControl_Key, Resource.LANG_AwardControl_KeyHeader);
				resultsGrid.Columns.Add(Resource.LANG_AwardControl_Country, Resource.LANG_AwardControl_Country);
				foreach (var band in bands)
				{
					// Band columns are named by the band string itself, which is how band cells
					// are addressed later.
					resultsGrid.Columns.Add(band, band);
					resultsGrid.Columns[band].Width = 35;
					resultsGrid.Columns[band].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
				}
				resultsGrid.Columns.Add(Resource.LANG_AwardControl_QslRcvd, Resource.LANG_AwardControl_QslRcvd);
				resultsGrid.Columns.Add(Resource.LANG_AwardControl_Eqsl, Resource.LANG_AwardControl_Eqsl);
				resultsGrid.Columns.Add(Resource.LANG_AwardControl_Lotw, Resource.LANG_AwardControl_LotwHeader);
				// An editable two-state checkbox column whose checked and unchecked values are
				// true and false.
				var celltemplate = new DataGridViewCheckBoxColumn();
				celltemplate.HeaderText = Resource.LANG_AwardControl_eQsl;
				celltemplate.Name = Resource.LANG_AwardControl_eQsl;
				celltemplate.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
				celltemplate.FlatStyle = FlatStyle.Standard;
				celltemplate.ThreeState = false;
				celltemplate.CellTemplate = new DataGridViewCheckBoxCell();
				celltemplate.TrueValue = true;
				celltemplate.FalseValue = false;
				celltemplate.Tag = null;
				celltemplate.ReadOnly = false;
				resultsGrid.Columns.Add(celltemplate);
				resultsGrid.AutoResizeRows();

				// The log starts empty, so FillGrid still receives a log object if GetLog throws;
				// the error is only written to LogWriter and loading continues.
				var log = new Log();
				try
				{
					var queryParameters =
						award.AwardSearchParameters.Clone();
					log = DatabaseManagement.CurrentDatabase.GetLog(queryParameters);
					awardStatistics = new AwardStatistics(descriptions);
					foreach (var qso in log)
					{
						awardStatistics.AddKeyBand(qso.Band, qso.Mode, qso.QslRcvd, qso.EqslQslRcvd, qso.LotwQslRcvd,
													qso.QslSent, qso.EqslQslSent, qso.LotwQslSent, qso.Cont.ToString(), qso.GetSubmissionStatus(SubmissionTypeEnum.ARRL),
													descriptions);
					}
				}
				catch (Exception ex)
				{
					LogWriter.Write(ex);
				}
				var logQuery = new Log();
				try
				{
					var queryParameters =
						award.AwardSearchParameters.Clone();
					// The second query adds a parameter built from a resource string plus the
					// ARRL-submitted filter; its result goes to FillGrid beside the full log.
					queryParameters.Add(new QueryParameter(Resource.LANG_AwardControl_Eqsl_QslRDate));
					queryParameters.ArrlSubmitted();
					logQuery = DatabaseManagement.CurrentDatabase.GetLog(queryParameters);
				}
				catch (Exception ex)
				{
					LogWriter.Write(Resource.LANG_AwardControl_Error_Database, ex);
				}
				var qsosIcons = new List<string> {Resource.LANG_AwardControl_Eqsl_QslCardNone};
				foreach (AwardStatistic stat in awardStatistics)
				{
					// Every non-empty key is counted before the worked-only filter, so the summary
					// reads as worked keys out of all keys.
					if (stat.Key!=string.Empty)
					{
						keyCount++;
					}
					// With toolButton1 checked, unworked statistics get no row and add to no
					// counter other than keyCount.
					if (toolButton1.Checked && !stat.WorkedStatus.Worked) continue;
					var workedBand = false;
					var rowNbr = resultsGrid.Rows.Add();
					resultsGrid.Rows[rowNbr].Tag = stat;
					resultsGrid.Rows[rowNbr].Cells[Resource.LANG_AwardControl_Key].Value = stat.Key.ToUpper().Trim();
					resultsGrid.Rows[rowNbr].Cells[Resource.LANG_AwardControl_Country].Value = stat.Description;
					// A description that is not among the known descriptions is shown as white
					// text on red.
					if (!descriptions.ContainsValue(stat.Description))
					{
						resultsGrid.Rows[rowNbr].Cells[Resource.LANG_AwardControl_Country].Style.BackColor = Color.Red;
						resultsGrid.Rows[rowNbr].Cells[Resource.LANG_AwardControl_Country].Style.ForeColor = Color.White;
					}
					QSO qso = null;
					// The status starts at Unworked and only ever moves to a smaller enum value,
					// so the row keeps the smallest status value found across its bands.
					var status = ReceivedStatusEnum.Unworked;
					var worked = false;
					var tempor = false;

					foreach (var band in bands)
					{
						string logfieldfromqslfield = string.Empty;
						Color backcolor = Color.White;
						Color forecolor = Color.Black;
						var band1 = stat.TheBands.GetBand(band);
						if (band1.Worked)
						{
							workedBand = true;
							FillGrid(band1.WorkedStatus.Mixed.QslAndLotwRcvdStatus, log, logQuery, false,
													stat.Key, band, qsosIcons, rowNbr,
													out forecolor,
													out backcolor, out logfieldfromqslfield, out qso);

							resultsGrid.Rows[rowNbr].Cells[band].Value = logfieldfromqslfield;
							resultsGrid.Rows[rowNbr].Cells[band].Style.BackColor = backcolor;
							resultsGrid.Rows[rowNbr].Cells[band].Style.ForeColor = forecolor;
							resultsGrid.Rows[rowNbr].Cells[band].Tag = band1;

							PopulateQsoRow(rowNbr, qso, logfieldfromqslfield);

							// A not-needed band sets tempor and skips ranking. Any such band puts
							// the key in ModeSlots, ahead of worked and the ranked status.
							if (logfieldfromqslfield == Resource.LANG_AwardControl_Eqsl_QslNotNeeded)
							{
								tempor = true;
								continue;
							}
							// This text sets worked, which counts the key in TotalSlots unless
							// tempor is also set.
							if (logfieldfromqslfield == Resource.LANG_AwardControl_Eqsl_QslNotNeededNotWorked)
							{
								worked = true;
								continue;
							}
							ReceivedStatusEnum tempstatus;
							if (logfieldfromqslfield == Resource.LANG_AwardControl_Eqsl_QslCardVerified)
							{
								tempstatus = ReceivedStatusEnum.Verified;
								if (tempstatus < status) status = tempstatus;
							}
							else if (logfieldfromqslfield == Resource.LANG_AwardControl_Eqsl_QslEmailed)
							{
								tempstatus = ReceivedStatusEnum.Confirmed;
								if (tempstatus < status) status = tempstatus;
							}
							else if (logfieldfromqslfield == Resource.LANG_AwardControl_Eqsl_QsRequested)
							{
								tempstatus = ReceivedStatusEnum.Requested;
								if (tempstatus < status) status = tempstatus;
							}
							else if (logfieldfromqslfield == Resource.LANG_AwardControl_Eqsl_QslReceived)
							{
								tempstatus = ReceivedStatusEnum.Worked;
								if (tempstatus < status) status = tempstatus;
							}

						}
					}
					// Only non-empty keys are counted. A key whose status stays Unworked matches
					// no case and adds only to totalCount, and only if some band was worked.
					if (stat.Key != string.Empty)
					{
						if (workedBand)
						{
							totalCount++;
						}
						if (tempor)
						{
							ModeSlots++;
						}
						else if (worked)
						{
							TotalSlots++;
						}
						else
						{
							switch (status)
							{
								case ReceivedStatusEnum.Verified:
									confirmedCount++;
									break;
								case ReceivedStatusEnum.Confirmed:
									status1Count++;
									break;
								case ReceivedStatusEnum.Requested:
									requestedCount++;
									break;
								case ReceivedStatusEnum.Worked:
									unconfirmedCount++;
									break;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				LogWriter.Write(ex);
			}
			finally
			{
				resultsGrid.ResumeLayout();
				summaryLabel.Text = totalCount + Resource.LANG_AwardControl_From + keyCount;
				// A red summary means there are more keys than known descriptions.
				if (keyCount > descriptions.Count)
				{
					summaryLabel.ForeColor = Color.Red;
				}
				else
				{
					summaryLabel.ForeColor = SystemColors.ControlText;
				}
				// Each label shows its count followed by the From text and totalCount, the number
				// of keys worked on at least one selected band.
				infoLabel11.Text = confirmedCount + Resource.LANG_AwardControl_From + totalCount;
				infoLabel15.Text = status1Count + Resource.LANG_AwardControl_From + totalCount;
				requestedLabel.Text = requestedCount + Resource.LANG_AwardControl_From + totalCount;
				TotalSlotsLabel.Text = TotalSlots + Resource.LANG_AwardControl_From + totalCount;
				ModeSlotsLabel.Text = ModeSlots + Resource.LANG_AwardControl_From + totalCount;
				unconfirmedLabel.Text = unconfirmedCount + Resource.LANG_AwardControl_From + totalCount;
			}
		}
	}
}
