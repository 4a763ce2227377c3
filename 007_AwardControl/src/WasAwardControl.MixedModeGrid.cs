/*
 * Fills the results grid with one row per award key and one column per band, then tallies how each
 * key stands across those bands. Only bands named in the pipe-separated award band list that also
 * appear in the user's selected statistic bands get a column. Matching QSOs, optionally filtered
 * by the ModeSelector text as a callsign pattern, are folded into AwardStatistics, and
 * ARRL-submitted application QSOs are loaded as a second log. For each worked band,
 * ResolveBandStatus chooses the cell text and colours. The finally block always resumes layout and
 * writes the counters to the labels, even after an exception.
 */
namespace AwardControl
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using System.Drawing;

	using GalvoTra.BE;
	using GalvoTra.BL;
	using GalvoTra.Common;
	using GalvoTra.Storage;

	public partial class WasAwardControl : BaseControl
	{
	    private void LoadMixedModeGrid()
	    {
		    try
		    {
			    // These counters are fields that the finally block reads, so every load starts
			    // them from zero rather than adding to the previous run.
			    keyCount = 0;
			    DigitalWorkedCount = 0;
			    ApprovedAwardCount = 0;
			    PhoneWorkedCount = 0;
			    CwWorkedCount = 0;
			    pendingCount = 0;
			    TotalCount = 0;
			    WorkedCount = 0;
                
                // Band columns follow the order of the award's band string, not the order of the
                // user's selection.
                List<string> theBands = new List<string>();
			    foreach (String band in award.Band.Split('|'))
			    {
				    if (Storage.TheUserConfiguration.SelectedStatisticBand.Contains(band))
				    {
					    theBands.Add(band);
				    }
			    }

			    // Paired with ResumeLayout in the finally block, so layout resumes even if loading
			    // throws.
			    ResultsGrid.SuspendLayout();
			    ResultsGrid.Rows.Clear();
			    ResultsGrid.Columns.Clear();

			    ResultsGrid.Columns.Add("code", "code");
			    ResultsGrid.Columns.Add("describe", "describe");

			    foreach (String bandString in theBands)
			    {
				    ResultsGrid.Columns.Add(bandString, bandString);
                    ResultsGrid.Columns[bandString].Width = 35;
					ResultsGrid.Columns[bandString].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
				}

				ResultsGrid.Columns.Add("qsl", "qsl");
				ResultsGrid.Columns.Add("lotw", "lotw");
				ResultsGrid.Columns.Add("Note", "WAS.App");
                
                DataGridViewCheckBoxColumn viewCheckBoxColumn = new DataGridViewCheckBoxColumn();
                viewCheckBoxColumn.HeaderText = "Note";
                viewCheckBoxColumn.Name = "Note";
                viewCheckBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
                viewCheckBoxColumn.FlatStyle = FlatStyle.Standard;
                viewCheckBoxColumn.ThreeState = false;
                viewCheckBoxColumn.CellTemplate = new DataGridViewCheckBoxCell();
                viewCheckBoxColumn.TrueValue = true;
                viewCheckBoxColumn.FalseValue = false;
                viewCheckBoxColumn.Tag = null;
                viewCheckBoxColumn.ReadOnly = false;
                ResultsGrid.Columns.Add(viewCheckBoxColumn);

                ResultsGrid.AutoResizeRows();

				Log fieldlog = new Log();
			    try
			    {
				    // The callsign filter is added to a clone of the award's search parameters.
				    QueryParameters newQueryParameters = this.award.AwardSearchParameters.Clone();
				    if (!string.IsNullOrEmpty(ModeSelector.Text))
				    {
					    newQueryParameters.Add(new QueryParameter("Callsign", "InLike", "'%", ModeSelector.Text));
				    }

					fieldlog = DatabaseManagement.CurrentDatabase.GetLog(newQueryParameters);

					statistics = new AwardStatistics(Storage.WasStates);
				    foreach (QSO thisQSO in fieldlog)
				    {
					    // The state is upper-cased before it is passed as the key, so lower-case
					    // states in the log count toward the same key.
					    statistics.AddKeyBand(thisQSO.Band, thisQSO.Mode, thisQSO.QslRcvd,
						    thisQSO.EqslQslRcvd, thisQSO.LotwQslRcvd, thisQSO.QslSent, thisQSO.EqslQslSent, thisQSO.LotwQslSent,
						    thisQSO.State.ToUpper(), thisQSO.GetSubmissionStatus(SubmissionTypeEnum.ARRL), 
							Storage.WasStates);
				    }
                }
			    catch (Exception ex)
			    {
				    LogWriter.Write(ex);
			    }

				Log logWasApp = new Log();
				try
				{
					QueryParameters was_App_QueryParameters = this.award.AwardSearchParameters.Clone();
					was_App_QueryParameters.Add(new QueryParameter("is_was_app"));
					was_App_QueryParameters.ArrlSubmitted();
					logWasApp = DatabaseManagement.CurrentDatabase.GetLog(was_App_QueryParameters);
				}
				catch (Exception ex)
				{
					LogWriter.Write("WAS SELECT APP 1234", ex);
				}

				List<string> sortParameters = new List<string>();
			    sortParameters.Add("Inorder");

			    foreach (AwardStatistic statistic in statistics)
			    {
					// Every non-empty key is counted before the worked-only filter, so keyCount
					// remains the full denominator for the reference label.
					if (statistic.Key != String.Empty)
						keyCount++;

					if (workedOnlyButton.Checked && !statistic.WorkedStatus.Worked)
						continue;

					Boolean WasWorked = false;
					int thisRowIndex = ResultsGrid.Rows.Add();
				    ResultsGrid.Rows[thisRowIndex].Tag = statistic;
				    ResultsGrid.Rows[thisRowIndex].Cells["code"].Value =  statistic.Key.ToUpper().Trim();
				    ResultsGrid.Rows[thisRowIndex].Cells["describe"].Value = statistic.Description;
			        
			        // A description missing from the WasStates values is shown white on red.
			        if (!Storage.WasStates.ContainsValue(statistic.Description))
			        {
				        ResultsGrid.Rows[thisRowIndex].Cells["describe"].Style.BackColor = Color.Red;
				        ResultsGrid.Rows[thisRowIndex].Cells["describe"].Style.ForeColor = Color.White;
			        }

			        QSO is_was_app = null;
                    ReceivedStatusEnum allReceivedStatus = ReceivedStatusEnum.Unworked;
                    Boolean wasCredit = false;
                    Boolean wasNote = false;
			        
                    foreach (String band in theBands)
				    {
				        Color cellBackColor = Color.White;
				        Color cellForeColor = Color.Black;
				        String Comment = String.Empty;
				        Band bandData = statistic.TheBands.GetBand(band);
				        // Unworked bands leave the cell empty and do not touch the row's flags or
				        // status.
				        if (bandData.Worked)
				        {
					        WasWorked = true;
					        // ResolveBandStatus gets the band's mixed QSL-and-LoTW received
					        // status, both logs, the key and the band. Through out parameters it
					        // returns the cell text, colours and any matching application QSO.
					        this.ResolveBandStatus(bandData.WorkedStatus.Mixed.QslAndLotwRcvdStatus, fieldlog, logWasApp, false, statistic.Key, band, sortParameters, thisRowIndex, out cellForeColor, out cellBackColor, out Comment, out is_was_app);

					        ResultsGrid.Rows[thisRowIndex].Cells[band].Value = Comment;
					        ResultsGrid.Rows[thisRowIndex].Cells[band].Style.BackColor = cellBackColor;
					        ResultsGrid.Rows[thisRowIndex].Cells[band].Style.ForeColor = cellForeColor;
					        ResultsGrid.Rows[thisRowIndex].Cells[band].Tag = bandData;

					        this.DataAdditionHelper(thisRowIndex, is_was_app, Comment);
					        // "~" sets the credit flag and "*" sets the note flag; only the "#1"
					        // to "#4" codes feed the status ranking.
					        if (Comment == "~")
					        {
						        wasCredit = true;
					        }
					        else if (Comment == "*")
					        {
						        wasNote = true;
                            }
					        else
					        {
						        switch (Comment)
						        {
						            case "#1":
						                // Each code replaces the row status only if its enum value
						                // is lower, so the row keeps the lowest value seen,
						                // starting from Unworked. For example, "#3" on one band
						                // and "#4" on another leave whichever of Requested and
						                // Worked has the lower value.
						                if ((ReceivedStatusEnum.Verified < allReceivedStatus))
						                {
						                    allReceivedStatus = ReceivedStatusEnum.Verified;
						                }

						                break;
						            case "#2":
						                if ((ReceivedStatusEnum.Confirmed < allReceivedStatus))
						                {
						                    allReceivedStatus = ReceivedStatusEnum.Confirmed;
						                }

						                break;
						            case "#3":
						                if ((ReceivedStatusEnum.Requested < allReceivedStatus))
						                {
						                    allReceivedStatus = ReceivedStatusEnum.Requested;
						                }

						                break;
						            case "#4":
						                if ((ReceivedStatusEnum.Worked < allReceivedStatus))
						                {
						                    allReceivedStatus = ReceivedStatusEnum.Worked;
						                }

						                break;
					            }
					        }
					    }
				    }

				    // Only keyed rows are tallied. Credit takes precedence over note, and note
				    // over the ranked status, so each row adds to at most one of these category
				    // counters. A row left at Unworked adds to none.
				    if (statistic.Key != String.Empty)
				    {
					    if (WasWorked)
						    WorkedCount++;

					    if (wasCredit)
					    {
						    TotalCount++;
					    }
					    else if (wasNote)
                        {
						    pendingCount++;
					    }
					    else
						    switch (allReceivedStatus)
						    {
							    case ReceivedStatusEnum.Verified:
								    CwWorkedCount++;
								    break;
							    case ReceivedStatusEnum.Confirmed:
								    PhoneWorkedCount++;
								    break;
							    case ReceivedStatusEnum.Requested:
								    DigitalWorkedCount++;
								    break;
							    case ReceivedStatusEnum.Worked:
								    ApprovedAwardCount++;
								    break;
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
				// The reference label turns red when there are more keys than entries in
				// WasStates.
				ReferenceLabel.Text = WorkedCount + " of " + keyCount;
				if (keyCount > Storage.WasStates.Count)
				{
					ReferenceLabel.ForeColor = System.Drawing.Color.Red;
				}
				else
				{
					ReferenceLabel.ForeColor = System.Drawing.SystemColors.ControlText;
				}

				// Each category label shows its count over WorkedCount, the number of keyed rows
				// worked on at least one shown band.
				CwCountLabel.Text = CwWorkedCount + " of " + WorkedCount;
				DescriptionLabel.Text = PhoneWorkedCount + " of " + WorkedCount;
				DigitalCountLabel.Text = DigitalWorkedCount + " of " + WorkedCount;
				MinimumLabel.Text = pendingCount + " of " + WorkedCount;
				AllWorkedLabel.Text = TotalCount + " of " + WorkedCount;
				TotalWorkedLabel.Text = ApprovedAwardCount + " of " + WorkedCount;
			}

		}
	}
}
