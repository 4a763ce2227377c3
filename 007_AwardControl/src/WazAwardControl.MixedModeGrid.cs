/*
 * Rebuilds the award grid as one row per award key, with a column for each selected band, after
 * resetting all counters. It reads the award's log and feeds every QSO into a fresh
 * AwardStatistics, passing the CQ zone as text, then reads a second log narrowed by a LoTW field
 * and the ARRL-submitted filter. ResolveCellStatus sets each worked band cell's text and colours
 * from the band's mixed QSL/LoTW status and both logs, and UpdateSubmissionRow is called with the
 * QSO it returns. Each keyed row then adds to one status counter, and the labels are written in
 * finally so they show even after an exception.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Storage;
using GalvoTra.Common;

namespace AwardControl
{
    public partial class WazAwardControl : BaseControl
    {
        private void LoadMixedModeGrid()
        {
            try
            {
                // Counters are zeroed here because the loop below only increments them and the
                // labels in finally read them, so a reload must not carry totals over.
                KeyCount = 0;
                ReceivedBandCount = 0;
                NotReceivedCount = 0;
                PartialCount = 0;
                confirmedCount = 0;
                AwaitingCount = 0;
                startYear = 0;
                WorkedCount = 0;

                // fill list with the selected bands
                List<string> selectedBands = new List<string>();
                // Keeps only the award's bands (separated by '|') that the user also selected for
                // statistics, in the award's order; these names become column names and band
                // lookups later.
                foreach (string band in award.Band.Split(new char[] { '|' }))
                {
                    if (Storage.TheUserConfiguration.SelectedStatisticBand.Contains(band))
                    {
                        selectedBands.Add(band);
                    }
                }

                // Paired with ResumeLayout in finally, so layout resumes even if building the grid
                // throws.
                awardGrid.SuspendLayout();

                awardGrid.Rows.Clear();
                awardGrid.Columns.Clear();

                // column headers
                awardGrid.Columns.Add(Resources.EntityKey, Resources.EntityKey);
                awardGrid.Columns.Add(Resources.Description, Resources.Description);

                // create column for every selected bands
                foreach (string band in selectedBands)
                {
                    // column headers
                    awardGrid.Columns.Add(band, band);
                    // Band columns are looked up by band name here and below, so cells are
                    // addressed as Cells[band].
                    awardGrid.Columns[band].Width = 35;
                    awardGrid.Columns[band].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                }

                // add columns with counters
                awardGrid.Columns.Add(Resources.TotalWorked, Resources.TotalWorked);
                awardGrid.Columns.Add(Resources.TotalLotwWorked, Resources.TotalLotwWorked);
                // This column is named by Resources.Mode but headed with Resources.ModeHeader.
                awardGrid.Columns.Add(Resources.Mode, Resources.ModeHeader);

                // Editable two-state checkbox column whose cells hold true or false.
                DataGridViewCheckBoxColumn theCol = new DataGridViewCheckBoxColumn();
                theCol.HeaderText = Resources.Verified;
                theCol.Name = Resources.Verified;
                theCol.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
                theCol.FlatStyle = FlatStyle.Standard;
                theCol.ThreeState = false;
                theCol.CellTemplate = new DataGridViewCheckBoxCell();
                theCol.TrueValue = true;
                theCol.FalseValue = false;
                theCol.Tag = null;
                theCol.ReadOnly = false;
                awardGrid.Columns.Add(theCol);

                // make sure no row is too high
                awardGrid.AutoResizeRows();

                // get the log
                Log theLog = new Log();

                try
                {
                    // Each query starts from its own Clone of the award's search parameters, and
                    // extra parameters are added only to that clone.
                    QueryParameters theParameters = award.AwardSearchParameters.Clone();
                    theLog = DatabaseManagement.CurrentDatabase.GetLog(theParameters);
                    // statistics is replaced only when GetLog succeeds; if the read throws, the
                    // exception is logged and the method goes on.
                    statistics = new AwardStatistics(Descriptions);

                    foreach (QSO currentQso in theLog)
                    {
                        string band = currentQso.Band;
                        string mode = currentQso.Mode;
                        string qslRcvd = currentQso.QslRcvd;
                        string eqslQslRcvd = currentQso.EqslQslRcvd;
                        string lotwQslRcvd = currentQso.LotwQslRcvd;
                        string qslSent = currentQso.QslSent;
                        string eqslQslSent = currentQso.EqslQslSent;
                        string lotwQslSent = currentQso.LotwQslSent;
                        int cqz = currentQso.Cqz;
                        string cqzString = cqz.ToString();
                        // The ARRL submission status is taken per QSO and handed to the statistics
                        // with the QSL fields.
                        SubmissionStatusEnum submissionStatus = currentQso.GetSubmissionStatus(SubmissionTypeEnum.ARRL);

                        // Each QSO is added under its zone key and band, so all QSOs for one key
                        // and band are combined into one statistic.
                        statistics.AddKeyBand(band, mode, qslRcvd, eqslQslRcvd, lotwQslRcvd, qslSent, eqslQslSent, lotwQslSent, cqzString, submissionStatus, Descriptions);
                    }
                }
                catch (Exception exception)
                {
                    LogWriter.Write(exception);
                }

                // Stays an empty log if the ARRL query fails, so ResolveCellStatus still gets a
                // list to search.
                Log theArrlSubmittedLog = new Log();

                try
                {
                    QueryParameters theParameters = award.AwardSearchParameters.Clone();
                    // Narrows the cloned parameters by a LoTW field and the ARRL-submitted filter,
                    // giving the QSOs already sent for ARRL credit.
                    QueryParameter theExtraParameter = new QueryParameter(Resources.LotwField);
                    theParameters.Add(theExtraParameter);
                    theParameters.ArrlSubmitted();

                    theArrlSubmittedLog = DatabaseManagement.CurrentDatabase.GetLog(theParameters);
                }
                catch (Exception exception)
                {
                    LogWriter.Write(Resources.CouldNotReadARRLList, exception);
                }

                // One error list, seeded with NoError, is passed to every ResolveCellStatus call
                // for the whole grid.
                List<string> theErrorList = new List<string>();
                theErrorList.Add(Resources.NoError);

                // feed rows
                foreach (AwardStatistic currentStatistic in statistics)
                {
                    // KeyCount counts every non-empty key, including rows hidden by the
                    // worked-only filter.
                    if (currentStatistic.Key != String.Empty)
                    {
                        KeyCount++;
                    }

                    // With the worked-only button checked, statistics that are not worked get no
                    // row and add to no counter except KeyCount.
                    if (!workedOnlyButton.Checked || currentStatistic.WorkedStatus.Worked)
                    {
                        bool rowWorked = false;
                        int rowNumber = awardGrid.Rows.Add();
                        awardGrid.Rows[rowNumber].Tag = currentStatistic;
                        // The row keeps its statistic in Tag; the key is shown upper-cased and
                        // trimmed.
                        awardGrid.Rows[rowNumber].Cells[Resources.EntityKey].Value = currentStatistic.Key.ToUpper().Trim();
                        awardGrid.Rows[rowNumber].Cells[Resources.Description].Value = currentStatistic.Description;

                        // A description that is not one of the known Descriptions values is shown
                        // white on red.
                        if (!Descriptions.ContainsValue(currentStatistic.Description))
                        {
                            awardGrid.Rows[rowNumber].Cells[Resources.Description].Style.BackColor = Color.Red;
                            awardGrid.Rows[rowNumber].Cells[Resources.Description].Style.ForeColor = Color.White;
                        }

                        QSO theQso = null;
                        // rowStatus starts at Unworked and only moves to a smaller enum value, so
                        // it ends as the smallest status among the band cells; which status that
                        // is depends on the declaration order of ReceivedStatusEnum.
                        ReceivedStatusEnum rowStatus = ReceivedStatusEnum.Unworked;
                        bool workedNotVerified = false;
                        bool workedInvalid = false;

                        foreach (string band in selectedBands)
                        {
                            Color theBackColor = Color.White;
                            Color theForeColor = Color.Black;
                            string text = String.Empty;

                            Band theSelectedBand = currentStatistic.TheBands.GetBand(band);

                            // Unworked bands leave their cell empty with the default colours.
                            if (theSelectedBand.Worked)
                            {
                                rowWorked = true;

                                // select on the selected band
                                ResolveCellStatus(theSelectedBand.WorkedStatus.Mixed.QslAndLotwRcvdStatus, theLog, theArrlSubmittedLog, false, currentStatistic.Key, band, theErrorList, rowNumber, out theForeColor, out theBackColor, out text, out theQso);

                                // ResolveCellStatus returned the cell text, both colours and the
                                // matching QSO; the cell Tag keeps the Band object for later use.
                                awardGrid.Rows[rowNumber].Cells[band].Value = text;

                                awardGrid.Rows[rowNumber].Cells[band].Style.BackColor = theBackColor;
                                awardGrid.Rows[rowNumber].Cells[band].Style.ForeColor = theForeColor;
                                awardGrid.Rows[rowNumber].Cells[band].Tag = theSelectedBand;
                                // Runs once per worked band, so a row with several worked bands is
                                // passed to UpdateSubmissionRow several times.
                                UpdateSubmissionRow(rowNumber, theQso, text);

                                // NotVerified and Invalid only set flags and do not change
                                // rowStatus, because they take precedence when the row is counted.
                                if (text == Resources.NotVerified)
                                {
                                    workedNotVerified = true;
                                }
                                else if (text == Resources.Invalid)
                                {
                                    workedInvalid = true;
                                }
                                else
                                {
                                    ReceivedStatusEnum mixedStatus = ReceivedStatusEnum.Unworked;

                                    // Text maps to status: Confirmed to Confirmed, Call to Worked,
                                    // Lotw to Verified, Eqsl to Submitted; any other text leaves
                                    // rowStatus unchanged.
                                    if (text == Resources.Confirmed)
                                    {
                                        mixedStatus = ReceivedStatusEnum.Confirmed;
                                        if (mixedStatus < rowStatus)
                                        {
                                            rowStatus = mixedStatus;
                                        }
                                    }
                                    else if (text == Resources.Call)
                                    {
                                        mixedStatus = ReceivedStatusEnum.Worked;
                                        if (mixedStatus < rowStatus)
                                        {
                                            rowStatus = mixedStatus;
                                        }
                                    }
                                    else if (text == Resources.Lotw)
                                    {
                                        mixedStatus = ReceivedStatusEnum.Verified;
                                        if (mixedStatus < rowStatus)
                                        {
                                            rowStatus = mixedStatus;
                                        }
                                    }
                                    else if (text == Resources.Eqsl)
                                    {
                                        mixedStatus = ReceivedStatusEnum.Submitted;
                                        if (mixedStatus < rowStatus)
                                        {
                                            rowStatus = mixedStatus;
                                        }
                                    }
                                }
                            }
                        }

                        // Only rows with a non-empty key add to the worked and status counters.
                        if (currentStatistic.Key != String.Empty)
                        {
                            if (rowWorked)
                            {
                                WorkedCount++;
                            }

                            // Each keyed row adds to exactly one status counter, in this order of
                            // precedence. For example, a row with one NotVerified band and one
                            // Confirmed band adds only to startYear; a row with one Invalid band
                            // and one Call band adds only to AwaitingCount.
                            if (workedNotVerified)
                            {
                                startYear++;
                            }
                            else if (workedInvalid)
                            {
                                AwaitingCount++;
                            }
                            else
                            {
                                // When neither flag is set, the smallest status found picks the
                                // counter; a row whose bands gave none of the four texts stays
                                // Unworked and adds to no status counter.
                                switch (rowStatus)
                                {
                                    case ReceivedStatusEnum.Confirmed:
                                        confirmedCount++;
                                        break;
                                    case ReceivedStatusEnum.Worked:
                                        PartialCount++;
                                        break;
                                    case ReceivedStatusEnum.Verified:
                                        ReceivedBandCount++;
                                        break;
                                    case ReceivedStatusEnum.Submitted:
                                        NotReceivedCount++;
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Any failure while building is logged, and finally still shows the counts reached
                // up to that point.
                LogWriter.Write(exception);
            }
            finally
            {
                awardGrid.ResumeLayout();

                // Shows worked keys out of all non-empty keys.
                summaryLabel.Text = WorkedCount.ToString() + Resources.Of + KeyCount.ToString();

                // Red when the log yields more non-empty keys than there are known descriptions.
                if (KeyCount > Descriptions.Count)
                {
                    summaryLabel.ForeColor = Color.Red;
                }
                else
                {
                    summaryLabel.ForeColor = SystemColors.ControlText;
                }

                // Each status label shows its counter out of WorkedCount; note that workedLabel
                // shows AwaitingCount and ExemptLabel shows startYear.
                confirmedLabel.Text = confirmedCount.ToString() + Resources.Of + WorkedCount.ToString();
                PartialLabel.Text = PartialCount.ToString() + Resources.Of + WorkedCount.ToString();
                receivedLabel.Text = ReceivedBandCount.ToString() + Resources.Of + WorkedCount.ToString();
                workedLabel.Text = AwaitingCount.ToString() + Resources.Of + WorkedCount.ToString();
                ExemptLabel.Text = startYear.ToString() + Resources.Of + WorkedCount.ToString();
                NotReceivedLabel.Text = NotReceivedCount.ToString() + Resources.Of + WorkedCount.ToString();
            }
        }
    }
}
