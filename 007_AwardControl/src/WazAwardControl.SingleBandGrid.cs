/*
 * Builds the award grid for the single band named by award.Band, one row per AwardStatistic key.
 * It resets the counters, rebuilds the columns, queries the current database's log with a mode
 * filter taken from searchModeBox, and folds every QSO into a new AwardStatistics collection. A
 * second query collects ARRL-submitted QSOs, and both logs go to ResolveCellStatus, which supplies
 * each band cell's text, colors and QSO. The summary labels are written in the finally block, so
 * they show whatever counts were reached even if loading stops partway.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using GalvoTra.Common;
using GalvoTra.BL;
using GalvoTra.BE;
using GalvoTra.Storage;


namespace AwardControl
{
    public partial class WazAwardControl : BaseControl
    {
        /// <summary>
        /// Only KeyCount and WorkedCount are incremented in this method; the other counters are
        /// reset here and the labels read whatever values they hold once the rows are built.
        /// </summary>
        private void LoadSingleBandGrid()
        {
            try
            {
                // stats
                KeyCount = 0;
                // Every counter starts from zero so a reload does not add to the previous totals;
                // startYear is reset too because it feeds ExemptLabel.
                ReceivedBandCount = 0;
                NotReceivedCount = 0;
                PartialCount = 0;
                confirmedCount = 0;
                AwaitingCount = 0;
                startYear = 0;
                WorkedCount = 0;

                // lock the table
                awardGrid.SuspendLayout();

                // reset source
                awardGrid.Rows.Clear();

                // turn off
                awardGrid.Columns.Clear();

                // column names
                awardGrid.Columns.Add(WazTexts.Resources.Constants.Zone, WazTexts.Resources.Constants.Zone);

                // Each column's name and header are the same resource text, and later code finds
                // cells by that name.
                awardGrid.Columns.Add(WazTexts.Resources.Constants.Province, WazTexts.Resources.Constants.Province);
                awardGrid.Columns.Add(award.Band, award.Band);
                awardGrid.Columns[award.Band].Width = 35;
                awardGrid.Columns[award.Band].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                awardGrid.Columns.Add(WazTexts.Resources.Constants.Worked, WazTexts.Resources.Constants.Worked);
                awardGrid.Columns.Add(WazTexts.Resources.Constants.Confirmed, WazTexts.Resources.Constants.Confirmed);
                // This column's name is the CallSign text while its header is the Status text, so
                // code indexing cells must use the CallSign name.
                awardGrid.Columns.Add(WazTexts.Resources.Constants.CallSign, WazTexts.Resources.Constants.Status);

                int rowIndex;

                // The unnamed, editable two-state check box column is added last, so it can only
                // be reached by index or as the final column.
                var viewChecker = new DataGridViewCheckBoxColumn();
                viewChecker.HeaderText = "";
                viewChecker.Name = "";
                viewChecker.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
                viewChecker.FlatStyle = FlatStyle.Standard;
                viewChecker.ThreeState = false;
                viewChecker.CellTemplate = new DataGridViewCheckBoxCell();
                viewChecker.TrueValue = true;
                viewChecker.FalseValue = false;
                viewChecker.Tag = null;
                viewChecker.ReadOnly = false;

                // add it
                awardGrid.Columns.Add(viewChecker);

                // auto size the rows
                awardGrid.AutoResizeRows();

                // kind of sloppy
                var log = new Log();
                // log2 will hold the ARRL-submitted QSOs and is read together with log for every
                // row.
                Log log2;

                // flags
                try
                {
                    // The mode filter goes onto a clone of the award's search parameters rather
                    // than onto award.AwardSearchParameters itself; Mixed matches none of the
                    // three tests and adds no filter.
                    QueryParameters parameters = award.AwardSearchParameters.Clone();

                    // only Cw log
                    if (searchModeBox.Text == WazTexts.Resources.Constants.Cw)
                        parameters.AddCWSearch();

                    // only phone log
                    if (searchModeBox.Text == WazTexts.Resources.Constants.Phone)
                        parameters.AddPhoneSearch();

                    // only digital
                    if (searchModeBox.Text == WazTexts.Resources.Constants.Digital)
                        parameters.AddDigitalSearch(Storage.TheModeList);

                    // execute search parameters
                    log = DatabaseManagement.CurrentDatabase.GetLog(parameters);

                    // get our container ready
                    statistics = new AwardStatistics(Descriptions);

                    // here we massage the log into distinct rows, flags set appropriately
                    foreach (QSO qso in log)
                    {
                        // add the band only
                        statistics.AddKeyBand(qso.Band, qso.Mode,
                            qso.QslRcvd, qso.EqslQslRcvd, qso.LotwQslRcvd,
                            qso.QslSent, qso.EqslQslSent, qso.LotwQslSent,
                            qso.Cqz.ToString(), qso.GetSubmissionStatus(SubmissionTypeEnum.ARRL), Descriptions);
                    }
                }
                catch (Exception ex)
                {
                    // A failed query or aggregation is logged and loading goes on; log stays the
                    // empty Log made above, and statistics keeps whatever it held before if the
                    // failure came first.
                    LogWriter.Write(ex);
                }

                // support for filtering
                Color foreColor;
                Color backColor;

                // These hold one row's results from ResolveCellStatus and are reset at the top of
                // each row.
                var confirmedText = string.Empty;
                QSO gotSixty;

                // arrl status
                log2 = new Log();
                try
                {
                    // some defaults
                    var parameters = award.AwardSearchParameters.Clone();
                    // The second query adds an ARRL_SENT parameter and ArrlSubmitted to a fresh
                    // clone, independent of the mode filter used for log.
                    parameters.Add(new QueryParameter(ADIFConstants.ARRL_SENT));
                    parameters.ArrlSubmitted();

                    log2 = DatabaseManagement.CurrentDatabase.GetLog(parameters);
                }
                catch (Exception ex)
                {
                    // On failure log2 stays the empty Log assigned just above, so
                    // ResolveCellStatus still gets a non-null log.
                    LogWriter.Write(WazTexts.Resources.Constants.LOTWSubmissionException, ex);
                }

                // The same list instance of four ADIF constants is passed to ResolveCellStatus for
                // every row.
                var bandsAdded = new List<string>();

                bandsAdded.Add(ADIFConstants.ACCQSL);
                bandsAdded.Add(ADIFConstants.LOTW);
                bandsAdded.Add(ADIFConstants.EQSL);
                bandsAdded.Add(ADIFConstants.QSLRCVD);

                // now populate the rows from the band containers
                foreach (AwardStatistic awardStatistic in statistics)
                {
                    // Each statistic is looked up only for the award's band; the other bands it
                    // tracks are not shown.
                    var band = awardStatistic.TheBands.GetBand(award.Band);

                    // total calculations
                    if (awardStatistic.Key != string.Empty)
                    {
                        // KeyCount is raised before the worked-only filters, so rows hidden below
                        // still count in the summary denominator.
                        ++KeyCount;
                    }

                    // only add the row if these conditions are met
                    if (searchModeBox.Text == WazTexts.Resources.Constants.Cw && workedOnlyButton.Checked && !band.WorkedStatus.Cw.Worked)
                        continue;

                    // With worked-only checked, a row is skipped when the selected mode was not
                    // worked; for example a zone with only phone contacts is dropped in Cw mode
                    // but already counted in KeyCount.
                    if (searchModeBox.Text == WazTexts.Resources.Constants.Phone && workedOnlyButton.Checked && !band.WorkedStatus.Phone.Worked)
                        continue;

                    if (searchModeBox.Text == WazTexts.Resources.Constants.Digital && workedOnlyButton.Checked && !band.WorkedStatus.Digital.Worked)
                        continue;

                    if (searchModeBox.Text == WazTexts.Resources.Constants.Mixed && workedOnlyButton.Checked && !band.Worked)
                        continue;

                    // create a row
                    rowIndex = awardGrid.Rows.Add();
                    // The row tag keeps the whole statistic so later handlers can reach it from
                    // the row.
                    awardGrid.Rows[rowIndex].Tag = awardStatistic;

                    // The key is upper-cased and trimmed only for display; the counts test the raw
                    // key.
                    awardGrid.Rows[rowIndex].Cells[WazTexts.Resources.Constants.Zone].Value = awardStatistic.Key.ToUpper().Trim();
                    awardGrid.Rows[rowIndex].Cells[WazTexts.Resources.Constants.Province].Value = awardStatistic.Description;

                    // support for Province information - just let people know
                    if (!Descriptions.ContainsValue(awardStatistic.Description))
                    {
                        // A description missing from the Descriptions values is flagged in red on
                        // white.
                        awardGrid.Rows[rowIndex].Cells[WazTexts.Resources.Constants.Province].Style.BackColor = Color.Red;
                        awardGrid.Rows[rowIndex].Cells[WazTexts.Resources.Constants.Province].Style.ForeColor = Color.White;
                    }

                    // default colors
                    backColor = Color.White;
                    // If none of the four mode blocks below runs, the band cell keeps an empty
                    // value and its default style.
                    foreColor = Color.Black;
                    confirmedText = string.Empty;
                    gotSixty = null;

                    // The four blocks differ only in the mode text they test and the WorkedStatus
                    // entry they pass; Mixed uses band.Worked and the Mixed status.
                    if (searchModeBox.Text == WazTexts.Resources.Constants.Mixed && band.Worked)
                    {
                        // totals
                        if (awardStatistic.Key != string.Empty)
                        {
                            // A row with an empty key is shown but not added to WorkedCount,
                            // matching the rule used for KeyCount.
                            ++WorkedCount;
                        }

                        // calculate the details and paint the container
                        ResolveCellStatus(band.WorkedStatus.Mixed.QslAndLotwRcvdStatus, log, log2, true, awardStatistic.Key, award.Band, bandsAdded, rowIndex,
                            out foreColor, out backColor, out confirmedText, out gotSixty);

                        // set the band data
                        awardGrid.Rows[rowIndex].Cells[award.Band].Value = confirmedText;

                        awardGrid.Rows[rowIndex].Cells[award.Band].Style.BackColor = backColor;
                        awardGrid.Rows[rowIndex].Cells[award.Band].Style.ForeColor = foreColor;
                        // The cell tag holds the band object behind the shown status.
                        awardGrid.Rows[rowIndex].Cells[award.Band].Tag = band;

                        // gotSixty may still be null here, as it was reset for this row, if
                        // ResolveCellStatus finds no QSO.
                        UpdateSubmissionRow(rowIndex, gotSixty, confirmedText);
                    }

                    if (searchModeBox.Text == WazTexts.Resources.Constants.Cw && band.WorkedStatus.Cw.Worked)
                    {
                        // totals
                        if (awardStatistic.Key != string.Empty)
                        {
                            // Same counting rule as in the Mixed block: only non-empty keys add to
                            // WorkedCount.
                            ++WorkedCount;
                        }

                        // calculate the details and paint the container
                        ResolveCellStatus(band.WorkedStatus.Cw.QslAndLotwRcvdStatus, log, log2, true, awardStatistic.Key, award.Band, bandsAdded, rowIndex,
                            out foreColor, out backColor, out confirmedText, out gotSixty);

                        // set the band data
                        awardGrid.Rows[rowIndex].Cells[award.Band].Value = confirmedText;

                        awardGrid.Rows[rowIndex].Cells[award.Band].Style.BackColor = backColor;
                        awardGrid.Rows[rowIndex].Cells[award.Band].Style.ForeColor = foreColor;
                        awardGrid.Rows[rowIndex].Cells[award.Band].Tag = band;

                        // As in the Mixed block, the submission column is filled from
                        // ResolveCellStatus's QSO and text.
                        UpdateSubmissionRow(rowIndex, gotSixty, confirmedText);
                    }

                    if (searchModeBox.Text == WazTexts.Resources.Constants.Phone && band.WorkedStatus.Phone.Worked)
                    {
                        // totals
                        if (awardStatistic.Key != string.Empty)
                        {
                            // Same counting rule as in the Mixed block: only non-empty keys add to
                            // WorkedCount.
                            ++WorkedCount;
                        }

                        // calculate the details and paint the container
                        ResolveCellStatus(band.WorkedStatus.Phone.QslAndLotwRcvdStatus, log, log2, true, awardStatistic.Key, award.Band, bandsAdded, rowIndex,
                            out foreColor, out backColor, out confirmedText, out gotSixty);

                        // set the band data
                        awardGrid.Rows[rowIndex].Cells[award.Band].Value = confirmedText;

                        awardGrid.Rows[rowIndex].Cells[award.Band].Style.BackColor = backColor;
                        awardGrid.Rows[rowIndex].Cells[award.Band].Style.ForeColor = foreColor;
                        awardGrid.Rows[rowIndex].Cells[award.Band].Tag = band;

                        // As in the Mixed block, the submission column is filled from
                        // ResolveCellStatus's QSO and text.
                        UpdateSubmissionRow(rowIndex, gotSixty, confirmedText);
                    }

                    if (searchModeBox.Text == WazTexts.Resources.Constants.Digital && band.WorkedStatus.Digital.Worked)
                    {
                        // totals
                        if (awardStatistic.Key != string.Empty)
                        {
                            // Same counting rule as in the Mixed block: only non-empty keys add to
                            // WorkedCount.
                            ++WorkedCount;
                        }

                        // calculate the details and paint the container
                        ResolveCellStatus(band.WorkedStatus.Digital.QslAndLotwRcvdStatus, log, log2, true, awardStatistic.Key, award.Band, bandsAdded, rowIndex,
                            out foreColor, out backColor, out confirmedText, out gotSixty);

                        // set the band data
                        awardGrid.Rows[rowIndex].Cells[award.Band].Value = confirmedText;

                        awardGrid.Rows[rowIndex].Cells[award.Band].Style.BackColor = backColor;
                        awardGrid.Rows[rowIndex].Cells[award.Band].Style.ForeColor = foreColor;
                        awardGrid.Rows[rowIndex].Cells[award.Band].Tag = band;

                        // As in the Mixed block, the submission column is filled from
                        // ResolveCellStatus's QSO and text.
                        UpdateSubmissionRow(rowIndex, gotSixty, confirmedText);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any other failure, such as a null statistics collection, is logged at Debug
                // level and the rows added so far stay in the grid.
                LogWriter.Write(ex, LogWriter.Log4OmLogLevel.Debug);
            }
            finally
            {
                // unlock and redraw it all
                awardGrid.ResumeLayout();

                // totals
                summaryLabel.Text = WorkedCount.ToString() + WazTexts.Resources.Constants.backslash + KeyCount.ToString();

                // callsign zones
                if (KeyCount > Descriptions.Count)
                {
                    // More keys than Descriptions entries turns the summary red; for example 41
                    // keys against 40 descriptions.
                    summaryLabel.ForeColor = Color.Red;
                }
                else
                {
                    // Otherwise the summary returns to the normal text color, undoing red from an
                    // earlier load.
                    summaryLabel.ForeColor = SystemColors.ControlText;
                }

                // specific stats and totals
                confirmedLabel.Text = confirmedCount.ToString() + WazTexts.Resources.Constants.backslash + WorkedCount.ToString();
                // Each label shows its count over WorkedCount; with PartialCount 5 and WorkedCount
                // 30 this reads 5, the backslash constant, then 30.
                PartialLabel.Text = PartialCount.ToString() + WazTexts.Resources.Constants.backslash + WorkedCount.ToString();
                receivedLabel.Text = ReceivedBandCount.ToString() + WazTexts.Resources.Constants.backslash + WorkedCount.ToString();
                // workedLabel shows AwaitingCount, not WorkedCount, as its numerator.
                workedLabel.Text = AwaitingCount.ToString() + WazTexts.Resources.Constants.backslash + WorkedCount.ToString();
                // ExemptLabel's numerator is the startYear field.
                ExemptLabel.Text = startYear.ToString() + WazTexts.Resources.Constants.backslash + WorkedCount.ToString();
                NotReceivedLabel.Text = NotReceivedCount.ToString() + WazTexts.Resources.Constants.backslash + WorkedCount.ToString();
            }
        }
    }
}
