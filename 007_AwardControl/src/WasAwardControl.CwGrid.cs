/*
 * Builds the CW view of a state-award grid: it creates one column per band that is both in the
 * award's band list and in the user's selected statistic bands, loads the award's QSOs into
 * per-state statistics, and fills one row per state. Each worked CW band cell gets its text and
 * colours from ResolveBandStatus, which also receives a second query of ARRL-submitted CW QSOs.
 * The cell texts decide the counters, and the finally block turns the counters into "x/y" label
 * texts even when loading fails partway.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DXCCControl;
using GMap.NET;
using GMap.NET.WindowsForms;
using GMap.NET.WindowsForms.Markers;
using GMap.NET.WindowsForms.ToolTips;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using GalvoTra.Resources;
using GalvoTra.Storage;
using RSTControl;

namespace AwardControl
{
	public partial class WasAwardControl : BaseControl
	{
		// Initialize the statistics structures
		private void LoadCwGrid()
		{
			try
			{
				// Every counter is reset here because the finally block prints them, so a failed
				// load shows zeros rather than figures from the previous run.
				keyCount = 0;
				DigitalWorkedCount = 0;
				ApprovedAwardCount = 0;
				PhoneWorkedCount = 0;
				CwWorkedCount = 0;
				pendingCount = 0;
				TotalCount = 0;
				WorkedCount = 0;

				// Get bands to query
				List<string> bands = new List<string>();
				// For example, with award bands "20M|40M" and only 20M among the selected
				// statistic bands, the grid gets a single band column, 20M.
				foreach (string theBand in award.Band.Split(new char[] { '|' }))
				{
					if (Storage.TheUserConfiguration.SelectedStatisticBand.Contains(theBand))
						bands.Add(theBand);
				}

				// Layout stays suspended while columns and rows are rebuilt, and the finally block
				// resumes it even if an exception escapes.
				ResultsGrid.SuspendLayout();
				ResultsGrid.Rows.Clear();
				ResultsGrid.Columns.Clear();

				ResultsGrid.Columns.Add("abbrev", "abbrev");
				ResultsGrid.Columns.Add("name", "name");
				foreach (string theBand in bands)
				{
					ResultsGrid.Columns.Add(theBand, theBand);
					ResultsGrid.Columns[theBand].Width = 35;
					ResultsGrid.Columns[theBand].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
				}
				ResultsGrid.Columns.Add("confirmed", "confirmed");
				ResultsGrid.Columns.Add("confirmedQSL", "confirmedQSL");
				ResultsGrid.Columns.Add("confirmedLoTW", "confirmedLoTW");
				DataGridViewCheckBoxColumn checkBoxColumn = new DataGridViewCheckBoxColumn();
				{
					checkBoxColumn.HeaderText = "pending";
					checkBoxColumn.Name = "pending";
					checkBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
					checkBoxColumn.FlatStyle = FlatStyle.Standard;
					checkBoxColumn.ThreeState = false;
					checkBoxColumn.CellTemplate = new DataGridViewCheckBoxCell();
					checkBoxColumn.TrueValue = true;
					checkBoxColumn.FalseValue = false;
					checkBoxColumn.Tag = null;
					checkBoxColumn.ReadOnly = false;
					ResultsGrid.Columns.Add(checkBoxColumn);
				}
				ResultsGrid.AutoResizeRows();

				// Get the QSOs
				Log tempLog = new Log();
				try
				{
					// The award's search parameters are cloned so the extra filter below goes only
					// into this query.
					QueryParameters qps = award.AwardSearchParameters.Clone();
					// When the selector has text, only QSOs whose CALL field contains that text
					// are loaded.
					if (!string.IsNullOrEmpty(ModeSelector.Text))
						qps.Add(new QueryParameter("CALL", "Contains", StringLookup.dje_qB8W7BR2AMJPYJBDT2FT4ZHTTCX_ejd(2136728178), ModeSelector.Text));
					tempLog = DatabaseManagement.CurrentDatabase.GetLog(qps);

					// The statistics object is seeded with the WAS state table, and each QSO is
					// then added by band, mode, its QSL, eQSL and LoTW sent and received flags,
					// its state and its ARRL submission status.
					statistics = new AwardStatistics(Storage.WasStates);

					foreach (QSO aQso in tempLog)
					{
						statistics.AddKeyBand(aQso.Band, aQso.Mode,
								aQso.QslRcvd, aQso.EqslQslRcvd, aQso.LotwQslRcvd,
								aQso.QslSent, aQso.EqslQslSent, aQso.LotwQslSent, aQso.State,
								aQso.GetSubmissionStatus(SubmissionTypeEnum.ARRL), Storage.WasStates);
					}
				}
				catch (Exception ex)
				{
					LogWriter.Write(Messages.EM_DB_ERROR, ex);
				}

				// Pending QSOs
				Log pendingLog = new Log();
				try
				{
					// A fresh clone keeps the first query's filter out of the pending query.
					QueryParameters qps = award.AwardSearchParameters.Clone();

					qps.Add(new QueryParameter("TEXT_1_CHAR"));
					qps.AddCWSearch(); // CW only
					qps.ArrlSubmitted();
					pendingLog = DatabaseManagement.CurrentDatabase.GetLog(qps);
				}
				catch (Exception ex)
				{
					LogWriter.Write(Messages.EM_DB_ERROR, ex);
				}

				List<string> states = new List<string>();
				states.Add("");

				// Analyze each request state
				foreach (AwardStatistic by_state in statistics)
				{
					// A statistic with an empty key still gets a row, but it is left out of every
					// counter.
					if (by_state.Key != string.Empty)
						keyCount++;

					// With the worked-only button checked, states with no CW contact get no row.
					if (!workedOnlyButton.Checked || by_state.WorkedStatus.Cw.Worked)
					{
						int rowNumber = ResultsGrid.Rows.Add();
						bool oneBandWorked = false;
						// The row and each band cell keep their statistic objects in Tag for later
						// lookups.
						ResultsGrid.Rows[rowNumber].Tag = by_state;

						ResultsGrid.Rows[rowNumber].Cells["abbrev"].Value = by_state.Key.ToUpper().Trim();
						ResultsGrid.Rows[rowNumber].Cells["name"].Value = by_state.Description;

						// A name that is not among the WAS state values is shown white on red.
						if (!Storage.WasStates.ContainsValue(by_state.Description))
						{
							ResultsGrid.Rows[rowNumber].Cells["name"].Style.BackColor = Color.Red;
							ResultsGrid.Rows[rowNumber].Cells["name"].Style.ForeColor = Color.White;
						}

						QSO SatQSO = null;
						ReceivedStatusEnum bestMatch = ReceivedStatusEnum.Invalid;

						bool unconfirmed = false;
						bool pending = false;
						foreach (string aBand in bands)
						{
							Color cellBackColor = Color.White;
							Color cellForeColor = Color.Black;
							string toolTipString = string.Empty;
							Band b = by_state.TheBands.GetBand(aBand);
							// Bands without a CW contact get no value, no colour and no Tag.
							if (b.TheModes.WorkedCW())
							{
								oneBandWorked = true;
								ResolveBandStatus(b.WorkedStatus.Cw.QslAndLotwRcvdStatus,
									tempLog, pendingLog, false,
									by_state.Key, aBand, states, rowNumber,
									out cellForeColor, out cellBackColor,
									out toolTipString, out SatQSO);
								ResultsGrid.Rows[rowNumber].Cells[aBand].Value = toolTipString;
								ResultsGrid.Rows[rowNumber].Cells[aBand].Style.BackColor = cellBackColor;
								ResultsGrid.Rows[rowNumber].Cells[aBand].Style.ForeColor = cellForeColor;
								ResultsGrid.Rows[rowNumber].Cells[aBand].Tag = b;
								DataAdditionHelper(rowNumber, SatQSO, toolTipString);

								// One pending band marks the whole state pending, and pending wins
								// over unconfirmed in the counters below.
								if (toolTipString == Messages.PENDING)
									pending = true;
								else if (toolTipString == Messages.UNCONFIRMED)
									unconfirmed = true;
								else
								{
									ReceivedStatusEnum match = ReceivedStatusEnum.Invalid;

									// The other results are told apart by exact matches on the
									// "&"-joined messages, and bestMatch keeps the lowest enum
									// value among them, compared first against Invalid.
									if (toolTipString == Messages.QSO_RCVD + "&" + Messages.QSL_RCVD + "&" + Messages.LotW_RCVD)
									{
										match = ReceivedStatusEnum.Confirmed;
										if (match < bestMatch)
											bestMatch = match;
									}
									else
									{
										if (toolTipString == Messages.QSL_RCVD + "&" + Messages.LotW_RCVD)
										{
											match = ReceivedStatusEnum.Requested;
											if (match < bestMatch)
												bestMatch = match;
										}
										else
										{
											if (toolTipString == Messages.LotW_RCVD)
											{
												match = ReceivedStatusEnum.Worked;
												if (match < bestMatch)
													bestMatch = match;
											}
											else
											{
												if (toolTipString == Messages.QSL_RCVD)
												{
													match = ReceivedStatusEnum.Unworked;
													if (match < bestMatch)
														bestMatch = match;
												}
											}
										}
									}
								}
							}
						}

						// Each keyed state is counted once: worked if any band has CW, then in
						// exactly one bucket, chosen by pending, then unconfirmed, then bestMatch.
						if (by_state.Key != string.Empty)
						{
							if (oneBandWorked)
								WorkedCount++;
							// A pending state increments TotalCount and an unconfirmed one
							// increments pendingCount.
							if (pending)
								TotalCount++;
							else if (unconfirmed)
								pendingCount++;
							else
							{
								// If no band matched any of the four texts, bestMatch fits no case
								// and the state is counted only as worked.
								switch (bestMatch)
								{
									case ReceivedStatusEnum.Confirmed:
										CwWorkedCount++;
										break;
									case ReceivedStatusEnum.Requested:
										PhoneWorkedCount++;
										break;
									case ReceivedStatusEnum.Worked:
										DigitalWorkedCount++;
										break;
									case ReceivedStatusEnum.Unworked:
										ApprovedAwardCount++;
										break;
								}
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
				ResultsGrid.ResumeLayout();
				// Manage the statistics controls.
				ReferenceLabel.Text = WorkedCount.ToString() + "/" + keyCount.ToString();
				// The reference label turns red when there are more keyed rows than WAS states,
				// for example "48/52" with 52 keys.
				if (keyCount > Storage.WasStates.Count)
					ReferenceLabel.ForeColor = Color.Red;
				else
					ReferenceLabel.ForeColor = SystemColors.ControlText;

				// Every other label shows its bucket count over the worked count, for example
				// "12/48".
				CwCountLabel.Text = CwWorkedCount.ToString() + "/" + WorkedCount.ToString();
				DescriptionLabel.Text = PhoneWorkedCount.ToString() + "/" + WorkedCount.ToString();
				DigitalCountLabel.Text = DigitalWorkedCount.ToString() + "/" + WorkedCount.ToString();
				MinimumLabel.Text = pendingCount.ToString() + "/" + WorkedCount.ToString();
				AllWorkedLabel.Text = TotalCount.ToString() + "/" + WorkedCount.ToString();
				TotalWorkedLabel.Text = ApprovedAwardCount.ToString() + "/" + WorkedCount.ToString();
			}
		}

	}
}
