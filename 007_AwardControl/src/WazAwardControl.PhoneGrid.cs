/*
 * Builds the phone view of the award grid. It adds one column for each of the award's bands that
 * the user has also selected, then runs the award's search to fill AwardStatistics. A second
 * search finds phone QSOs submitted to ARRL. Each statistic becomes a row: ResolveCellStatus
 * supplies each band cell's text and colours, and UpdateSubmissionRow fills the row's submission
 * cells. The band results are folded into one status per row, which drives the counters. The
 * finally block writes those counters into the summary labels, even after a failure part way.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;

namespace AwardControl
{
	/// <summary>
	/// The CQ WAZ Award Contorl
	/// </summary>
	public partial class WazAwardControl : BaseControl
	{
        private void LoadPhoneGrid()
		{
			try
			{
				// These counter fields are reset so each reload counts from zero. The finally
				// block reads them for the labels.
				KeyCount = 0;
				confirmedCount = 0;
				PartialCount = 0;
				NotReceivedCount = 0;
				ReceivedBandCount = 0;
				AwaitingCount = 0;
				startYear = 0;
				WorkedCount = 0;

				List<string> cfgBands = new List<string>();

				// award.Band is a '|'-separated list, and a band gets a column only if
				// SelectedStatisticBand contains it, kept in award order. For example, "160|80|40"
				// with only 80 and 40 selected gives two band columns.
				foreach (string band in award.Band.Split('|'))
				{
					if (GalvoTra.Storage.Storage.TheUserConfiguration.SelectedStatisticBand.Contains(band))
						cfgBands.Add(band);
				}

				// Layout stays suspended while columns and rows are rebuilt. The finally block
				// resumes it on every path.
				awardGrid.SuspendLayout();
				awardGrid.Rows.Clear();
				awardGrid.Columns.Clear();
				awardGrid.Columns.Add(Strings.S("StatisticKeyColumn"), Strings.S("StatisticKeyColumn"));
				awardGrid.Columns.Add(Strings.S("StatisticNameColumn"), Strings.S("StatisticNameColumn"));
				foreach (string band in cfgBands)
				{
					awardGrid.Columns.Add(band, band);
					// Band columns are narrow and centred because they only hold short status
					// text.
					awardGrid.Columns[band].Width = 35;
					awardGrid.Columns[band].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
				}
				awardGrid.Columns.Add(LogConstants.COLUMN_QSO_CALL, Strings.S("StatisticWorkedColumn"));
				awardGrid.Columns.Add(LogConstants.COLUMN_QSO_LOG, Strings.S("StatisticConfirmedColumn"));
				awardGrid.Columns.Add(LogConstants.COLUMN_LOG_STATE, Strings.S("StatisticNeededColumn"));

				// This editable two-state check box column is named by COLUMN_QSO_INCLUDE_LOTW.
				DataGridViewCheckBoxColumn hiddenCol = new DataGridViewCheckBoxColumn()
				{
					HeaderText = Strings.S("StatisticWebcontrolColumn"),
					Name = LogConstants.COLUMN_QSO_INCLUDE_LOTW,
					AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells,
					FlatStyle = FlatStyle.Standard,
					ThreeState = false,
					CellTemplate = new DataGridViewCheckBoxCell(),
					TrueValue = true,
					FalseValue = false,
					Tag = null,
					ReadOnly = false,
				};
				awardGrid.Columns.Add(hiddenCol);

				awardGrid.AutoResizeRows();

				// Get the log search
				Log searchLog = new Log();
				// A failure here is only logged. If GetLog throws, statistics keeps its previous
				// value, and if that is null the row loop below throws into the outer catch.
				try
				{
					QueryParameters wazLogSearchParameters = award.AwardSearchParameters.Clone();
					searchLog = DatabaseManagement.CurrentDatabase.GetLog(wazLogSearchParameters);
					statistics = new AwardStatistics(Descriptions);

					// Each QSO feeds its band, mode, sent and received QSL flags, CQ zone as the
					// key, and ARRL submission status.
					foreach (QSO q in searchLog)
						statistics.AddKeyBand(q.Band, q.Mode, q.QslRcvd, q.EqslQslRcvd,
												q.LotwQslRcvd, q.QslSent, q.EqslQslSent, q.LotwQslSent,
												q.Cqz.ToString(), q.GetSubmissionStatus(SubmissionTypeEnum.ARRL), Descriptions);
				}
				catch (Exception x)
				{
					LogWriter.Write("AwardControl_Waz.WazAwardControl", x);
				}

				// arrlLog starts as an empty Log, so a failed query still hands ResolveCellStatus
				// a log to search.
				Log arrlLog = new Log();
				try
				{
					// The ARRL, phone and submitted filters are added to a clone of the award's
					// parameters.
					QueryParameters arrParameters = award.AwardSearchParameters.Clone();
					arrParameters.Add(new QueryParameter("Any_ARRL"));
					arrParameters.AddPhoneSearch();
					arrParameters.ArrlSubmitted();
					arrlLog = DatabaseManagement.CurrentDatabase.GetLog(arrParameters);
				}
				catch (Exception x)
				{
					LogWriter.Write("AwardControl_Waz.WazAwardControl", x);
				}

				// The hidden-column text is passed to ResolveCellStatus with each band.
				List<string> hideBand = new List<string>();
				hideBand.Add(Strings.S("StatisticHiddenColumn"));

				foreach (AwardStatistic awardStat in statistics)
				{
					// KeyCount counts every statistic with a key, including those the worked-only
					// filter skips below.
					if (awardStat.Key != String.Empty)
						KeyCount++;

					// With worked-only checked, a statistic that has no phone contact gets no row.
					if (workedOnlyButton.Checked && !awardStat.WorkedStatus.Phone.Worked)
					{
						continue;
					}

					bool showStat = false;
					int rowIndex = awardGrid.Rows.Add();
					awardGrid.Rows[rowIndex].Tag = awardStat;
					awardGrid.Rows[rowIndex].Cells[Strings.S("StatisticKeyColumn")].Value = awardStat.Key.ToUpper().Trim();
					awardGrid.Rows[rowIndex].Cells[Strings.S("StatisticNameColumn")].Value = awardStat.Description;

					// A description that is not among the Descriptions values is painted white on
					// red.
					if (!Descriptions.ContainsValue(awardStat.Description))
					{
						awardGrid.Rows[rowIndex].Cells[Strings.S("StatisticNameColumn")].Style.BackColor = Color.Red;
						awardGrid.Rows[rowIndex].Cells[Strings.S("StatisticNameColumn")].Style.ForeColor = Color.White;
					}

					QSO statQso = null;
					// The status starts at Invalid and is only replaced by a lower enum value. It
					// ends as the lowest status among this row's confirmed, not-worked, in-process
					// and worked bands.
					ReceivedStatusEnum lowestMultiBandQslStatus = ReceivedStatusEnum.Invalid;
					bool verifyNeedLater = false;
					bool verifyNeedNow = false;

					foreach (string band in cfgBands)
					{
						Color fore = Color.White;
						Color back = Color.Black;
						string sqlReceivedStatus = String.Empty;
						Band bandStatus = awardStat.TheBands.GetBand(band);

						// Bands without a phone contact stay blank and do not affect the row's
						// status.
						if (bandStatus.TheModes.WorkedPhone())
						{
							showStat = true;

							ResolveCellStatus(bandStatus.WorkedStatus.Phone.QslAndLotwRcvdStatus, searchLog, arrlLog, false, awardStat.Key, band, hideBand,
								rowIndex, out fore, out back, out sqlReceivedStatus, out statQso);

							awardGrid.Rows[rowIndex].Cells[band].Value = sqlReceivedStatus;
							awardGrid.Rows[rowIndex].Cells[band].Style.BackColor = back;
							awardGrid.Rows[rowIndex].Cells[band].Style.ForeColor = fore;
							awardGrid.Rows[rowIndex].Cells[band].Tag = bandStatus;

							// This is called once for each phone-worked band, with that band's QSO
							// and cell text.
							UpdateSubmissionRow(rowIndex, statQso, sqlReceivedStatus);

							// Collect for the Worked, Not Needed stat
							if (sqlReceivedStatus == Strings.S("DataGridColumnTextNotNeeded"))
								verifyNeedLater = true;
							else if (sqlReceivedStatus == Strings.S("DataGridColumnTextArrlSubmitted"))
								verifyNeedNow = true;
							else
							{
								// Update the banded worked stats totals
								if (sqlReceivedStatus == Strings.S("DataGridColumnTextConfirmed"))
								{
									if (ReceivedStatusEnum.Confirmed < lowestMultiBandQslStatus)
										lowestMultiBandQslStatus = ReceivedStatusEnum.Confirmed;
								}
								else if (sqlReceivedStatus == Strings.S("DataGridColumnTextNotWorked"))
								{
									if (ReceivedStatusEnum.Unworked < lowestMultiBandQslStatus)
										lowestMultiBandQslStatus = ReceivedStatusEnum.Unworked;
								}
								else if (sqlReceivedStatus == Strings.S("DataGridColumnTextInProcess"))
								{
									if (ReceivedStatusEnum.Requested < lowestMultiBandQslStatus)
										lowestMultiBandQslStatus = ReceivedStatusEnum.Requested;
								}
								else if (sqlReceivedStatus == Strings.S("DataGridColumnTextWorked"))
								{
									if (ReceivedStatusEnum.Worked < lowestMultiBandQslStatus)
										lowestMultiBandQslStatus = ReceivedStatusEnum.Worked;
								}
							}
						}
						else
							continue;
					}

					// Only keyed rows are counted. A not-needed band puts the row in startYear,
					// otherwise an ARRL-submitted band puts it in AwaitingCount, otherwise the
					// lowest status picks the counter. A row still at Invalid counts in none of
					// these.
					if (awardStat.Key != String.Empty)
					{
						// WorkedCount counts keyed rows with at least one phone-worked band among
						// the shown columns.
						if (showStat)
							WorkedCount++;

						if (verifyNeedLater)
							startYear++;
						else if (verifyNeedNow)
							AwaitingCount++;
						else
						{
							// Update the status numbers
							switch (lowestMultiBandQslStatus)
							{
								case ReceivedStatusEnum.Confirmed:
									confirmedCount++;
									break;

								case ReceivedStatusEnum.Unworked:
									PartialCount++;
									break;

								case ReceivedStatusEnum.Requested:
									ReceivedBandCount++;
									break;

								case ReceivedStatusEnum.Worked:
									NotReceivedCount++;
									break;
							}
						}
					}
				}

			}
			catch (Exception x)
			{
				LogWriter.Write(x);
			}
			finally
			{
				awardGrid.ResumeLayout();
                // The summary reads worked keys, then the WaxBandAllBands text, then all keys. It
                // turns red when there are more keys than descriptions.
                summaryLabel.Text = WorkedCount.ToString() + Strings.S("WaxBandAllBands") + KeyCount.ToString();
                if (KeyCount > Descriptions.Count)
                    summaryLabel.ForeColor = Color.Red;
                else
                    summaryLabel.ForeColor = SystemColors.ControlText;
                // Each status label shows its counter over WorkedCount in the same format.
                confirmedLabel.Text = confirmedCount.ToString() + Strings.S("WaxBandAllBands") + WorkedCount.ToString();
                PartialLabel.Text = PartialCount.ToString() + Strings.S("WaxBandAllBands") + WorkedCount.ToString();
                receivedLabel.Text = ReceivedBandCount.ToString() + Strings.S("WaxBandAllBands") + WorkedCount.ToString();
                workedLabel.Text = AwaitingCount.ToString() + Strings.S("WaxBandAllBands") + WorkedCount.ToString();
                ExemptLabel.Text = startYear.ToString() + Strings.S("WaxBandAllBands") + WorkedCount.ToString();
                NotReceivedLabel.Text = NotReceivedCount.ToString() + Strings.S("WaxBandAllBands") + WorkedCount.ToString();
            }
		}
	}
}
