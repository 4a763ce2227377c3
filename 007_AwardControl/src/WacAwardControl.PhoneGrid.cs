/*
 * Builds the phone results grid for an award and fills the summary labels from it. The award's
 * bands are kept only if they are selected in the user configuration, and each kept band gets its
 * own column. Two log queries run: every contact matching the award's search parameters, which
 * feeds a fresh AwardStatistics, and a narrower phone query with ARRL submission. Each statistic
 * becomes a row, and FillGrid turns each band worked on phone into a cell text and colours. The
 * row's outcome is then tallied into the counters, and the labels are written in a finally block
 * so they update even after a failure.
 */
using GalvoTra.BE;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GalvoTra.BL;
using GalvoTra.Common;
using GalvoTra.Storage;

namespace AwardControl
{
    public partial class WacAwardControl : BaseControl
    {
        private void LoadPhoneGrid()
        {
            try
            {
                // All tallies are reset here because they are fields; without this a reload would
                // add to the previous run's counts.
                keyCount = 0;
                requestedCount = 0;
                unconfirmedCount = 0;
                status1Count = 0;
                confirmedCount = 0;
                TotalSlots = 0;
                ModeSlots = 0;
                totalCount = 0;

                // Bands keep the order of award.Band split on '|', so the grid's band columns
                // follow the award's order, not the configuration's; an award band that is not
                // selected gets no column.
                List<string> theBands = new List<string>();
                foreach (string aBand in award.Band.Split('|'))
                {
                    if (Storage.TheUserConfiguration.SelectedStatisticBand.Contains(aBand))
                    {
                        theBands.Add(aBand);
                    }
                }
                // Layout is suspended while columns and rows are rebuilt, and the finally block
                // resumes it on every exit path.
                resultsGrid.SuspendLayout();

                resultsGrid.Rows.Clear();
                resultsGrid.Columns.Clear();

                // Cells are addressed later by these column names (_textInfo.Market,
                // _textInfo.Location, each band string), so the names must stay equal to the keys
                // used in the row loop.
                resultsGrid.Columns.Add(_textInfo.Market, _textInfo.MarketHeader);
                resultsGrid.Columns.Add(_textInfo.Location, _textInfo.Location);
                foreach (string aBand in theBands)
                {
                    resultsGrid.Columns.Add(aBand, aBand);
                    resultsGrid.Columns[aBand].Width = 35;
                    resultsGrid.Columns[aBand].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                }

                resultsGrid.Columns.Add(_textInfo.Export, _textInfo.Export);
                resultsGrid.Columns.Add(_textInfo.Remarks, _textInfo.Remarks);
                resultsGrid.Columns.Add(_textInfo.ArrlCell, _textInfo.Arrl);

                // The Edited column is a two-state, editable checkbox whose checked value is true
                // and unchecked value is false.
                DataGridViewCheckBoxColumn checkBoxColumn = new DataGridViewCheckBoxColumn();
                checkBoxColumn.HeaderText = _textInfo.Edited;
                checkBoxColumn.Name = _textInfo.Edited;
                checkBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
                checkBoxColumn.FlatStyle = FlatStyle.Standard;
                checkBoxColumn.ThreeState = false;
                checkBoxColumn.CellTemplate = new DataGridViewCheckBoxCell();
                checkBoxColumn.TrueValue = true;
                checkBoxColumn.FalseValue = false;
                checkBoxColumn.Tag = null;
                checkBoxColumn.ReadOnly = false;

                resultsGrid.Columns.Add(checkBoxColumn);


                resultsGrid.AutoResizeRows();

                Log allQsos = new Log();
                try
                {
                    // Any failure in this query or in building the statistics is only logged,
                    // leaving allQsos empty; awardStatistics is then not reassigned and keeps
                    // whatever it held before.
                    QueryParameters theQueryParameters = award.AwardSearchParameters.Clone();
                    allQsos = GalvoTra.BL.DatabaseManagement.CurrentDatabase.GetLog(theQueryParameters);
                    awardStatistics = new AwardStatistics(descriptions);
                    foreach (QSO aQso in allQsos)
                    {
                        // Each contact adds its band, mode, received and sent QSL flags for paper,
                        // eQSL and LoTW, its continent and its ARRL submission status to the
                        // statistics.
                        awardStatistics.AddKeyBand(aQso.Band, aQso.Mode, aQso.QslRcvd, aQso.EqslQslRcvd, aQso.LotwQslRcvd,
                            aQso.QslSent, aQso.EqslQslSent, aQso.LotwQslSent, aQso.Cont.ToString(), aQso.GetSubmissionStatus(SubmissionTypeEnum.ARRL),
                            descriptions);
                    }
                }
                catch (Exception ex)
                {
                    LogWriter.Write("", ex);
                }
                Log arrlQsos = new Log();
                try
                {
                    // The filters below are added to the object returned by Clone rather than to
                    // award.AwardSearchParameters directly. The result, WORKED_WAC contacts from
                    // the phone search with ARRL submission, is handed to FillGrid as arrlQsos.
                    QueryParameters theQueryParameters = award.AwardSearchParameters.Clone();
                    theQueryParameters.Add(new QueryParameter("WORKED_WAC"));
                    theQueryParameters.AddPhoneSearch();
                    theQueryParameters.ArrlSubmitted();
                    arrlQsos = GalvoTra.BL.DatabaseManagement.CurrentDatabase.GetLog(theQueryParameters);
                }
                catch (Exception ex)
                {
                    LogWriter.Write("", ex);
                }

                // The list starts with one entry, "AK", and is passed to FillGrid unchanged by
                // this method.
                List<string> stateNamesForSort = new List<string>();
                stateNamesForSort.Add("AK");

                foreach (AwardStatistic aColStatistic in awardStatistics)
                {
                    // keyCount is taken before the filter below, so statistics hidden by
                    // toolButton1 still count toward the summary denominator.
                    if (aColStatistic.Key != string.Empty)
                    {
                        keyCount++;
                    }

                    // With toolButton1 checked, statistics not worked on phone get no row.
                    if (toolButton1.Checked && !aColStatistic.WorkedStatus.Phone.Worked)
                    {
                        continue;
                    }

                    bool workedThis = false;
                    int idx = resultsGrid.Rows.Add();
                    // The row keeps its statistic in Tag, and each filled band cell keeps its Band
                    // in Tag, for code that later reads the grid.
                    resultsGrid.Rows[idx].Tag = aColStatistic;

                    resultsGrid.Rows[idx].Cells[_textInfo.Market].Value = aColStatistic.Key.ToUpper().Trim();
                    resultsGrid.Rows[idx].Cells[_textInfo.Location].Value = aColStatistic.Description;
                    // A description that is not among the known descriptions' values is shown
                    // white on red.
                    if (!descriptions.ContainsValue(aColStatistic.Description))
                    {
                        resultsGrid.Rows[idx].Cells[_textInfo.Location].Style.BackColor = Color.Red;
                        resultsGrid.Rows[idx].Cells[_textInfo.Location].Style.ForeColor = Color.White;
                    }
                    QSO lastContact = null;

                    // aggregatedReceived starts at Unworked and each band can only lower it, so it
                    // ends as the smallest ReceivedStatusEnum value seen among the row's
                    // Confirmed, Sent, Requested and NotWorked cells.
                    ReceivedStatusEnum aggregatedReceived = ReceivedStatusEnum.Unworked;
                    bool worked = false;
                    bool arrlSubmitted = false;

                    foreach (string band in theBands)
                    {
                        Color hc = Color.White;
                        Color fc = Color.Black;
                        string theValue = string.Empty;
                        Band aBand = aColStatistic.TheBands.GetBand(band);
                        // Only bands worked on phone are filled; other band cells stay empty and
                        // leave workedThis false.
                        if (aBand.TheModes.WorkedPhone())
                        {
                            workedThis = true;

                            FillGrid(aBand.WorkedStatus.Phone.QslAndLotwRcvdStatus, allQsos, arrlQsos, false, aColStatistic.Key,
                                band, stateNamesForSort, idx, out fc, out hc, out theValue, out lastContact);

                            resultsGrid.Rows[idx].Cells[band].Value = theValue;
                            resultsGrid.Rows[idx].Cells[band].Style.BackColor = hc;
                            resultsGrid.Rows[idx].Cells[band].Style.ForeColor = fc;
                            resultsGrid.Rows[idx].Cells[band].Tag = aBand;
                            // PopulateQsoRow runs once per worked band, so the last worked band in
                            // column order makes the final call for the row.
                            PopulateQsoRow(idx, lastContact, theValue);

                            // Submitted and Worked are recorded as flags that take priority over
                            // the aggregated status when the row is tallied.
                            if (theValue == _textInfo.Submitted)
                            {
                                arrlSubmitted = true;
                            }
                            else if (theValue == _textInfo.Worked)
                            {
                                worked = true;
                            }
                            else if (theValue == _textInfo.Confirmed)
                            {
                                if (ReceivedStatusEnum.Confirmed < aggregatedReceived)
                                {
                                    aggregatedReceived = ReceivedStatusEnum.Confirmed;
                                }
                            }
                            else if (theValue == _textInfo.ArrlSent)
                            {
                                if (ReceivedStatusEnum.Submitted < aggregatedReceived)
                                {
                                    aggregatedReceived = ReceivedStatusEnum.Submitted;
                                }
                            }
                            else if (theValue == _textInfo.Requested)
                            {
                                if (ReceivedStatusEnum.Requested < aggregatedReceived)
                                {
                                    aggregatedReceived = ReceivedStatusEnum.Requested;
                                }
                            }
                            else if (theValue == _textInfo.NotWorked)
                            {
                                if (ReceivedStatusEnum.Worked < aggregatedReceived)
                                {
                                    aggregatedReceived = ReceivedStatusEnum.Worked;
                                }
                            }
                        }
                    }

                    // Rows with an empty key are shown but never tallied.
                    if (aColStatistic.Key != string.Empty)
                    {
                        if (workedThis) { totalCount++; }

                        // Each counted row goes into exactly one bucket: ModeSlots if any band was
                        // Submitted, else TotalSlots if any was Worked, else the aggregated
                        // status. Unworked matches no case and adds to none.
                        if (arrlSubmitted)
                        {
                            ModeSlots++;
                        }
                        else if (worked)
                        {
                            TotalSlots++;
                        }
                        else
                        {
                            switch (aggregatedReceived)
                            {
                                case ReceivedStatusEnum.Confirmed:
                                    confirmedCount++;
                                    break;
                                case ReceivedStatusEnum.Submitted:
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
                // The finally block runs even when an exception left the counters partly filled,
                // so the labels show whatever was tallied.
                resultsGrid.ResumeLayout();
                // Example: five non-empty keys, three of them worked on phone, shows "3/5"; it
                // turns red when keyCount exceeds the number of known descriptions.
                summaryLabel.Text = $"{totalCount.ToString()}/{keyCount.ToString()}";
                if (keyCount > descriptions.Count)
                {
                    summaryLabel.ForeColor = Color.Red;
                }
                else
                {
                    summaryLabel.ForeColor = SystemColors.ControlText;
                }

                // Each status label shows its count over totalCount, so for example two confirmed
                // rows out of three worked reads "2/3".
                infoLabel11.Text = $"{confirmedCount.ToString()}/{totalCount.ToString()}";
                infoLabel15.Text = $"{status1Count.ToString()}/{totalCount.ToString()}";
                requestedLabel.Text = $"{requestedCount.ToString()}/{totalCount.ToString()}";
                TotalSlotsLabel.Text = $"{TotalSlots.ToString()}/{totalCount.ToString()}";
                ModeSlotsLabel.Text = $"{ModeSlots.ToString()}/{totalCount.ToString()}";
                unconfirmedLabel.Text = $"{unconfirmedCount.ToString()}/{totalCount.ToString()}";
            }
        }
    }
}
