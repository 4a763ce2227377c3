/*
 * Fills the award grid with one row per statistic key and one column per selected band, then
 * totals the confirmation states into the summary labels. LoadBandSlotGrid reads the award's log
 * once to build the statistics and once more for submitted QSOs. For each worked band cell it asks
 * ResolveCellStatus for a status text and colours, then counts that status in the control's
 * counter fields. The counters are zeroed at the start of each load and read in the finally block,
 * so the labels show whatever was counted even if loading stops partway.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using GalvoTra.Storage;
using System.Drawing;
using System;
using System.ComponentModel;

namespace AwardControl
{

	public partial class WazAwardControl : BaseControl
	{
		
        private void LoadBandSlotGrid()
		{
			// Declared outside the try so the finally block can still use bands.Count after a
			// failure.
			System.Collections.Generic.List< string > bands = new List< string >();
			
			try
			{
                // Each load starts these counters at zero so that repeated loads do not add to
                // earlier totals.
                KeyCount = 0;
				ReceivedBandCount = 0;
				NotReceivedCount = 0;
				PartialCount = 0;
				confirmedCount = 0;
				AwaitingCount = 0;
				startYear = 0;
				WorkedCount = 0;
				endYear = 0;
				statusCode = 0;
				zoneCount = 0;
				totalCount = 0;
				
				// Keeps the award's bands in their listed order, but only those also in the user's
				// selected statistic bands.
				foreach (string band in award.Band.Split(new char[]
			{
				'|'
			}))
				{
					if (GalvoTra.Storage.Storage.TheUserConfiguration.SelectedStatisticBand.Contains(band))
						bands.Add(band);
				}
				
			
				// Paired with ResumeLayout in the finally block, so layout resumes even when an
				// exception escapes.
				awardGrid.SuspendLayout();
				
				
				System.Windows.Forms.DataGridViewCheckBoxColumn hideColumn;
				
				
				awardGrid.Rows.Clear();
				awardGrid.Columns.Clear();
				awardGrid.Columns.Add(StringLookup.GetString(2136735671), StringLookup.GetString(2136735671));
				awardGrid.Columns.Add(StringLookup.GetString(2136735408), StringLookup.GetString(2136735408));
				foreach (string band in bands)
				{
	            	// Each band column is named after the band itself, which lets later code
	            	// address cells by the band string.
	            	awardGrid.Columns.Add(band,band);
	            	awardGrid.Columns[band].Width = 35;
					awardGrid.Columns[band].DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
				}
                awardGrid.Columns.Add("CREDIT", "CREDIT");
                awardGrid.Columns.Add("QSL", "QSL");
                awardGrid.Columns.Add("QSLMSG", "QSL DISPOSITION");

                // A two-state editable check box column whose cells hold true or false.
                hideColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
				hideColumn.HeaderText = "HIDE";
				hideColumn.Name = "HIDE";
				hideColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
				hideColumn.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
				hideColumn.ThreeState = false;
				hideColumn.CellTemplate = new System.Windows.Forms.DataGridViewCheckBoxCell();
				hideColumn.TrueValue = true;
				hideColumn.FalseValue = false;
				hideColumn.Tag = null;
				hideColumn.ReadOnly = false;
                awardGrid.Columns.Add(hideColumn);

                

                awardGrid.Columns.Add("MODE", "MODE");
				awardGrid.Columns["MODE"].Width = 60;
				
				awardGrid.AutoResizeRows();
				
				
				
    			{
    				var log= new GalvoTra.BE.Log();
        			try
    				{
    					// If reading the log fails, the error is logged and the grid is still
    					// built from whatever state remains.
    					log = GalvoTra.BL.DatabaseManagement.CurrentDatabase.GetLog(award.AwardSearchParameters.Clone());
    					statistics = new GalvoTra.BE.AwardStatistics(Descriptions);
    					foreach (GalvoTra.BE.QSO qso in log)
    					{
    						// The key is the QSO's Cqz as text, which is what ResolveCellStatus
    						// later matches against statistic.Key.
    						statistics.AddKeyBand(qso.Band, qso.Mode, qso.QslRcvd, qso.EqslQslRcvd, qso.LotwQslRcvd, qso.QslSent, qso.EqslQslSent, qso.LotwQslSent, qso.Cqz.ToString(), qso.GetSubmissionStatus(GalvoTra.BE.SubmissionTypeEnum.ARRL), Descriptions);
    					}
    				}
    				catch (Exception ex)
    				{
    					GalvoTra.Common.LogWriter.Write("Statistics:", ex);
    				}
    				
    				GalvoTra.BE.Log submittedLog = new GalvoTra.BE.Log();
    				try
    				{
    					// The submitted-log query starts from a separate Clone() of the award's
    					// search parameters, not the one used for the first log.
    					var parameters = award.AwardSearchParameters.Clone();
    					
						parameters.Add(new GalvoTra.BE.QueryParameter("arrl_submitted"));
						
						parameters.ArrlSubmitted();
						
    					submittedLog = GalvoTra.BL.DatabaseManagement.CurrentDatabase.GetLog(parameters);
    					               
    				}
    				catch (Exception ex)
    				{
                        GalvoTra.Common.LogWriter.Write("QSLs",ex);
    				}
    				

    				var creditNames = new System.Collections.Generic.List<string>();
    				
    				// CONDX is the only credit name that ResolveCellStatus checks for granted or
    				// submitted credit.
    				creditNames.Add("CONDX");

                    foreach (GalvoTra.BE.AwardStatistic statistic in statistics)
    				{
    					// With the worked-only button checked, statistics without any worked band
    					// get no row.
    					if (!workedOnlyButton.Checked || statistic.WorkedStatus.Worked)
    					{
    						int rowIndex = awardGrid.Rows.Add();
    						
    						awardGrid.Rows[rowIndex].Tag = statistic;
    						
    						awardGrid.Rows[rowIndex].Cells[StringLookup.GetString(2136735671)].Value = statistic.Key.ToUpper().Trim();
    						awardGrid.Rows[rowIndex].Cells[StringLookup.GetString(2136735408)].Value = statistic.Description;
    						// A description that is missing from Descriptions is shown white on
    						// red.
    						if (!Descriptions.ContainsValue(statistic.Description))
    						{
    							awardGrid.Rows[rowIndex].Cells[StringLookup.GetString(2136735408)].Style.BackColor = Color.Red;
    							awardGrid.Rows[rowIndex].Cells[StringLookup.GetString(2136735408)].Style.ForeColor = Color.White;
    						}
    						
    						
    						GalvoTra.BE.QSO matchedQso  = null;
    						// endYear and zoneCount are reset for each row and feed that row's
    						// MODE cell, while statusCode and totalCount keep growing across rows.
    						endYear = 0;
    						zoneCount = 0;
							foreach (string band in bands)
							{
								// KeyCount grows once per band for each row with a non-empty key.
								// For example, 3 rows and 4 bands give 12.
								if (statistic.Key != string.Empty)
									KeyCount++;
								
								Color backColor = Color.White;
								Color foreColor = Color.Black;
								string status = string.Empty;
								
								Band bandStatus = statistic.TheBands.GetBand(band);
								// Cells for bands that were not worked are left empty and
								// uncoloured.
								if (bandStatus.Worked)
								{
									WorkedCount++;
									
									// countTotals is false, so ResolveCellStatus changes no
									// counters here, and all counting is done by the status chain
									// below.
									ResolveCellStatus(bandStatus.WorkedStatus.Mixed.QslAndLotwRcvdStatus, log, submittedLog, false,
									                         statistic.Key, band, creditNames, rowIndex, out foreColor, out backColor,
									out status, out matchedQso);
									
									awardGrid.Rows[rowIndex].Cells[band].Value = status;
									awardGrid.Rows[rowIndex].Cells[band].Style.BackColor = backColor;
									awardGrid.Rows[rowIndex].Cells[band].Style.ForeColor = foreColor;
									awardGrid.Rows[rowIndex].Cells[band].Tag = bandStatus;
									
									UpdateSubmissionRow(rowIndex, matchedQso, status);
									
									if (status == "CREDIT")
									{
										endYear++;
										statusCode++;
										startYear++;
									}
									else if (status == "E+CREDIT")
									{
										zoneCount++;
										totalCount++;
										AwaitingCount++;
									}
									else if (status == "LOTW")
									{
										zoneCount++;
										totalCount++;
										confirmedCount++;
									}
									else if (status == "E+LOTW")
									{
										zoneCount++;
										totalCount++;
										PartialCount++;
									}
									else if (status == "PAPER")
									{
										zoneCount++;
										totalCount++;
										ReceivedBandCount++;
									}
									else if (status == "UNKNOWN")
									{
										zoneCount++;
										totalCount++;
										NotReceivedCount++;
									}
								}
							} // end foreach band
							
							System.Windows.Forms.DataGridViewCell totalCell = awardGrid.Rows[rowIndex].Cells["MODE"];
							// Shows the CREDIT count over all counted statuses for the row. For
							// example, 2 CREDIT cells plus 3 LOTW, PAPER or other cells give
							// "2/5". An empty status adds to neither number.
							totalCell.Value = endYear.ToString() + @"/" + (endYear + zoneCount);
    					
						}
					}
    			}
				
				

				
			}
			catch (Exception ex)
			{
				GalvoTra.Common.LogWriter.Write(ex, GalvoTra.Common.LogWriter.Log4OmLogLevel.Fatal);
			}
			finally
			{
				awardGrid.ResumeLayout();
				
				// Worked band cells over keyed band cells.
				summaryLabel.Text = WorkedCount.ToString() + @"/" + KeyCount.ToString();
				
				// Red when there are more keyed cells than descriptions times bands. For example,
				// 40 descriptions and 5 bands allow up to 200.
				if (KeyCount > Descriptions.Count * bands.Count)
				{
					summaryLabel.ForeColor = Color.Red;
				}
				else
				{
					summaryLabel.ForeColor = SystemColors.ControlText;
				}
				
				confirmedLabel.Text = confirmedCount.ToString() + @"/" + WorkedCount.ToString();
				PartialLabel.Text = PartialCount.ToString() + @"/" + WorkedCount.ToString();
				receivedLabel.Text = ReceivedBandCount.ToString() + @"/" + WorkedCount.ToString();
				workedLabel.Text = AwaitingCount.ToString() + @"/" + WorkedCount.ToString();
				ExemptLabel.Text = startYear.ToString() + @"/" + WorkedCount.ToString();
				NotReceivedLabel.Text = NotReceivedCount.ToString() + @"/" + WorkedCount.ToString();
				// CREDIT cells, then CREDIT plus every other counted status, then KeyCount.
				statusLabel.Text = statusCode.ToString() + @"/" + (statusCode + totalCount).ToString() + @"/" + KeyCount.ToString();
			}
		}
		
		
		/// <summary>
		/// Chooses one status for a single key and band cell, checking three sources in order:
		/// granted credit in the log, then submitted credit in the log, then the received status
		/// passed in. The first match wins. When countTotals is true it also adds to the matching
		/// counter field.
		/// </summary>
		private void ResolveCellStatus(GalvoTra.BE.ReceivedStatusEnum receivedStatus, GalvoTra.BE.Log log, GalvoTra.BE.Log submittedLog, bool countTotals, string key, 
		                                         string band, System.Collections.Generic.List<string> creditNames, int rowIndex, out System.Drawing.Color foreColor, out System.Drawing.Color backColor, out string status, out GalvoTra.BE.QSO matchedQso)
		{
			matchedQso = null;
			foreColor = Color.Black;
			backColor = Color.White;
			// Odd rows start on a Gainsboro background, so a cell with no status keeps the row's
			// striping.
			if (rowIndex % 2 != 0)
				backColor = Color.Gainsboro;
			status = string.Empty;
			
			// First pass: a log QSO with this zone and band that has credit granted for any credit
			// name returns CREDIT at once, so granted credit takes priority over everything else.
			foreach (GalvoTra.BE.QSO qso in log)
			{
				// Only the key is upper-cased and trimmed before it is compared with the zone
				// text.
				if (qso.Cqz.ToString() == key.ToUpper().Trim() && qso.Band == band)
				{
					foreach (string creditName in creditNames)
					{
						if (qso.GetCreditGranted(creditName))
						{
							backColor = Color.Cyan;
							status = "CREDIT";
							
							if (countTotals)
								startYear++;
							
							matchedQso = (GalvoTra.BE.QSO)qso.Clone();
							return;
						}
					}
				}
			}
			
			// Second pass, reached only if nothing was granted: credit submitted gives E+CREDIT.
			foreach (GalvoTra.BE.QSO qso in log)
			{
				if (qso.Cqz.ToString() == key.ToUpper().Trim() && qso.Band == band)
				{
			
					foreach (string creditName in creditNames)
					{
						if (qso.GetCreditSubmitted(creditName))
						{
							backColor = Color.DarkOrange;
							status = "E+CREDIT";
							
							if (countTotals)
								AwaitingCount++;
							
							matchedQso = (GalvoTra.BE.QSO)qso.Clone();
							return;
						}						
					}
				}
			
			}
			
			
			
			try
			{
				// Reached only when neither pass matched, so only received status decides from
				// here.
				switch (receivedStatus)
				{
					case GalvoTra.BE.ReceivedStatusEnum.Verified:
    					backColor = Color.Lime;
    					status = "LOTW";
    					if (countTotals)
    						confirmedCount++;
    					break;
					case GalvoTra.BE.ReceivedStatusEnum.Confirmed:
						backColor = Color.Gold;
						status = "E+LOTW";
						if (countTotals)
							PartialCount++;
						// Every matching submitted QSO overwrites matchedQso, so the last match in
						// submittedLog is kept.
						foreach (GalvoTra.BE.QSO qso in submittedLog)
						{
							if (qso.Cqz.ToString() == key.ToUpper().Trim() && qso.Band == band)
							{
								matchedQso = (GalvoTra.BE.QSO)qso.Clone();
							}
						}
						break;
					case GalvoTra.BE.ReceivedStatusEnum.Submitted:
						backColor = Color.Violet;
						foreColor = Color.Black;
						status = "PAPER";
						if (countTotals)
							ReceivedBandCount++;
						break;
					// Requested and Worked both show as UNKNOWN, in white on gray.
					case GalvoTra.BE.ReceivedStatusEnum.Requested:
					case GalvoTra.BE.ReceivedStatusEnum.Worked:
						backColor = Color.Gray;
						foreColor = Color.White;
						status = "UNKNOWN";
						if (countTotals)
							NotReceivedCount++;
						break;
				    // Any other status leaves the status empty, which the caller counts under no
				    // status.
				    default:
				        status = string.Empty;
				        break;
				}
			}
			catch
			{
				
			}
				
		}
	}
}
