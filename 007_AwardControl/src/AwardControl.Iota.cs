/*
 * Fills the IOTA award grid in one of two layouts: one column per selected band that counts
 * digital contacts, or a single column for the award's one band. Both methods reset the shared
 * counters, rebuild the columns, and load a log of contacts filtered for the award. They then add
 * a row for each statistic that passes the worked filter. For each worked band cell,
 * FindCreditMatch picks the cell text, colours and contact from that log, and FillGridRow then
 * receives the contact and text for the row. The counters feed the summary labels, which are
 * written in a finally block so they update even when filling stops early.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using GalvoTra.Storage;

namespace AwardControl
{
    public partial class IotaAwardControl : BaseControl
    {
        /// <summary>
        /// Builds the per-band digital grid. Each band cell comes from FindCreditMatch using the
        /// digital received status. The row's band texts are then ranked to decide which single
        /// summary counter, if any, the row adds to.
        /// </summary>
        private void FillDigitalBandsGrid()
        {
            try
            {
                // The counters are shared fields that the summary labels read at the end, so each
                // refill zeroes them and counts from scratch.
                TotalCount = 0;
                ConfirmedCount = 0;
                OtherStatusCount = 0;
                ModeQueuedCount = 0;
                DxccCount = 0;
                WorkedCount = 0;

                int rowIndex;
                ReceivedStatusEnum bestStatus;
                string cellText;
                ReceivedStatusEnum candidateStatus;

                List<string> selectedBands = new List<string>();
                // Keeps only the award's '|'-separated bands that the user configuration also
                // selects, in the award's order. For example, award bands "20m|40m|80m" with only
                // 20m and 80m selected give two band columns.
                foreach (string bandName in selectedAward.Band.Split('|'))
                {
                    if ((GalvoTra.Storage.Storage.TheUserConfiguration.SelectedStatisticBand).Contains(bandName))
                    {
                        selectedBands.Add(bandName);
                    }
                }

                // Layout is suspended while rows and columns are rebuilt. The matching
                // ResumeLayout is in the finally block, so the grid is resumed even if filling
                // throws.
                awardGrid.SuspendLayout();
                awardGrid.Rows.Clear();
                awardGrid.Columns.Clear();

                awardGrid.Columns.Add("DXCC", "DXCC");
                awardGrid.Columns.Add("DXCCID", "DXCCID");
                awardGrid.Columns["DXCCID"].Width = 60;
                awardGrid.Columns["DXCCID"].ValueType = typeof(int);
                awardGrid.Columns.Add("Refno", "Refno");
                awardGrid.Columns.Add("Name", "Island Name");

                foreach (String bandName in selectedBands)
                {
                    awardGrid.Columns.Add(bandName, bandName);
                    awardGrid.Columns[bandName].Width = 35;
                    awardGrid.Columns[bandName].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                }

                awardGrid.Columns.Add("New DXCC", "New DXCC");
                awardGrid.Columns.Add("New One", "New One");
                awardGrid.Columns.Add("Missing Qsl Info", "Missing Qsl Info");

                awardGrid.AutoResizeRows();

                // Starts as an empty Log so that, if the query below fails, rows are still built
                // and FindCreditMatch searches an empty log.
                Log log = new Log();
                try
                {
                    QueryParameters parameters = selectedAward.AwardSearchParameters.Clone();
                    parameters.Add(new QueryParameter("[DigitalWorked] | Not [IsWrong] | Not [IsBad]"));
                    // This query ties the award code to the statistic number, a condition the
                    // single-band query leaves out.
                    parameters.Add(new QueryParameter("AwardCode=" + selectedAward.AwardCode + " and " + selectedAward.AwardCode + "StatisticNo=[StatisticNo]"));
                    log = GalvoTra.BL.DatabaseManagement.CurrentDatabase.GetLog(parameters);
                }
                catch (Exception ex)
                {
                    LogWriter.Write(ex);
                }

                // TotalCount counts every statistic, including those hidden by the worked filter,
                // so it is the base of the worked label.
                foreach (IotaStatistic statistic in this.Statistics)
                {
                    this.TotalCount++;

                    if (!FilterWorkedButton.Checked || statistic.WorkedStatus.Digital.Worked)
                    {
                        bool worked = false;

                        // The row's Tag holds its statistic and each band cell's Tag holds its
                        // Band, so the data behind a row or cell can be read back from the grid.
                        rowIndex = awardGrid.Rows.Add();
                        awardGrid.Rows[rowIndex].Tag = statistic;

                        awardGrid.Rows[rowIndex].Cells["DXCC"].Value = statistic.Group.Dxcc;
                        awardGrid.Rows[rowIndex].Cells["DXCCID"].Value = Functions.ListToString(statistic.Group.DxccId, ';');
                        awardGrid.Rows[rowIndex].Cells["Refno"].Value = statistic.Group.Refno;
                        awardGrid.Rows[rowIndex].Cells["Name"].Value = statistic.Group.Name;

                        // Created anew for each row and holds only the Missing Qsl Info column
                        // name. It is passed to FindCreditMatch along with the row index.
                        List<string> creditColumns = new List<string>();
                        creditColumns.Add("Missing Qsl Info");
                        QSO qso = null;
                        // Worked is the starting rank. A band replaces it only when its text maps
                        // to a status with a lower enum value, so the row ends with the
                        // lowest-valued status among its bands.
                        bestStatus = ReceivedStatusEnum.Worked;
                        bool isNewOne = false;
                        bool isNewDxcc = false;
                        foreach (string bandName in selectedBands)
                        {
                            Color backColor = Color.White;
                            Color foreColor = Color.Black;
                            cellText = string.Empty;
                            Band band = statistic.TheBands.GetBand(bandName);
                            // Bands without a digital contact keep an empty cell and do not affect
                            // the row's flags or status.
                            if (band.TheModes.WorkedDigital())
                            {
                                worked = true;

                                FindCreditMatch(band.WorkedStatus.Digital.QslAndLotwRcvdStatus, log, false, statistic.Group.Refno, bandName, creditColumns, rowIndex, out foreColor, out backColor, out cellText, out qso);

                                awardGrid.Rows[rowIndex].Cells[bandName].Value = cellText;
                                awardGrid.Rows[rowIndex].Cells[bandName].Style.BackColor = backColor;
                                awardGrid.Rows[rowIndex].Cells[bandName].Style.ForeColor = foreColor;
                                awardGrid.Rows[rowIndex].Cells[bandName].Tag = band;

                                // Called once for every digitally worked band, in band-column
                                // order, each time with that band's contact and text.
                                FillGridRow(rowIndex, qso, cellText);

                                // Cell texts are matched as exact strings. "new" and "new one" set
                                // flags, QSLSent and QSLRequested rank as Confirmed and Verified,
                                // and any other text leaves the rank untouched.
                                if (cellText == "new")
                                {
                                    isNewDxcc = true;
                                }
                                else if (cellText == "new one")
                                {
                                    isNewOne = true;
                                }
                                else
                                {
                                    candidateStatus = ReceivedStatusEnum.Worked;
                                    if (cellText == "QSLSent")
                                    {
                                        candidateStatus = ReceivedStatusEnum.Confirmed;
                                    }
                                    else if (cellText == "QSLRequested")
                                    {
                                        candidateStatus = ReceivedStatusEnum.Verified;
                                    }
                                    else
                                    {
                                        // Unrecognised text skips the rank comparison below.
                                        continue;
                                    }

                                    if (candidateStatus < bestStatus)
                                    {
                                        bestStatus = candidateStatus;
                                    }
                                }
                            }
                        }

                        // A row counts as worked only when at least one selected band was worked
                        // digitally. Rows added only because the filter is off do not count.
                        if (worked)
                        {
                            WorkedCount++;
                        }

                        // Each row adds to at most one status counter: new DXCC first, then new
                        // one, then the best status. For example, a row with one "new one" band
                        // and one QSLSent band counts only under ModeQueuedCount. A row whose rank
                        // stays Worked adds to none.
                        if (isNewDxcc)
                        {
                            DxccCount++;
                        }
                        else if (isNewOne)
                        {
                            ModeQueuedCount++;
                        }
                        else
                        {
                            switch (bestStatus)
                            {
                                case ReceivedStatusEnum.Confirmed:
                                    ConfirmedCount++;
                                    break;
                                case ReceivedStatusEnum.Verified:
                                    OtherStatusCount++;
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
                awardGrid.ResumeLayout();

                // Labels show count over base: worked over all statistics, and the rest over
                // worked. For example, 12 worked out of 40 with 5 confirmed shows "12/40" and
                // "5/12".
                workedLabel.Text = WorkedCount.ToString() + "/" + TotalCount.ToString();
                confirmedLabel.Text = ConfirmedCount.ToString() + "/" + WorkedCount.ToString();
                modeQueuedLabel.Text = ModeQueuedCount.ToString() + "/" + WorkedCount.ToString();
                queuedLabel.Text = DxccCount.ToString() + "/" + WorkedCount.ToString();
                OtherStatusLabel.Text = OtherStatusCount.ToString() + "/" + WorkedCount.ToString();
            }
        }

        /// <summary>
        /// Builds the grid for a single band. It uses the mixed received status and a worked check
        /// on the whole band instead of digital ones, and adds the contact columns that FillGridRow
        /// fills.
        /// </summary>
        private void FillSingleBandGrid()
        {
            try
            {
                // Only TotalCount and WorkedCount are raised in this method, so the confirmed,
                // mode-queued, DXCC and other labels show zero over the worked count.
                TotalCount = 0;
                ConfirmedCount = 0;
                OtherStatusCount = 0;
                ModeQueuedCount = 0;
                DxccCount = 0;
                WorkedCount = 0;

                awardGrid.SuspendLayout();
                awardGrid.Rows.Clear();
                awardGrid.Columns.Clear();

                awardGrid.Columns.Add("DXCC", "DXCC");
                awardGrid.Columns.Add("DXCCID", "DXCCID");
                awardGrid.Columns["DXCCID"].Width = 60;
                awardGrid.Columns["DXCCID"].ValueType = typeof(int);
                awardGrid.Columns.Add("Refno", "Refno");
                awardGrid.Columns.Add("Name", "Island Name");

                // The award's Band string is used whole as the column name, without splitting on
                // '|'. The same string is used later to look up the band and the cell.
                awardGrid.Columns.Add(selectedAward.Band, selectedAward.Band);
                awardGrid.Columns[selectedAward.Band].Width = 35;
                awardGrid.Columns[selectedAward.Band].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;

                awardGrid.Columns.Add("New DXCC", "New DXCC");
                awardGrid.Columns.Add("New One", "New One");
                awardGrid.Columns.Add("Missing Qsl Info", "Missing Qsl Info");
                // The contact columns that FillGridRow fills and the grid menu reads.
                awardGrid.Columns.Add(Resources.Status, Resources.Status);
                awardGrid.Columns.Add(Resources.Detail, Resources.Detail);
                // The column keyed by Resources.Count is shown under the Resources.WorkedColumn
                // header.
                awardGrid.Columns.Add(Resources.Count, Resources.WorkedColumn);

                awardGrid.AutoResizeRows();

                // As in the digital grid, an empty Log keeps row building going if the query
                // fails.
                Log log = new Log();
                try
                {
                    QueryParameters parameters = selectedAward.AwardSearchParameters.Clone();
                    parameters.Add(new QueryParameter("[DigitalWorked] | Not [IsWrong] | Not [IsBad]"));
                    parameters.Add(new QueryParameter("StatisticNo=[StatisticNo]"));
                    log = GalvoTra.BL.DatabaseManagement.CurrentDatabase.GetLog(parameters);
                }
                catch (Exception ex)
                {
                    LogWriter.Write(ex);
                }

                // One list is shared by every row and names four columns, including Refno, where
                // the digital grid names only Missing Qsl Info.
                List<string> creditColumns = new List<string>();
                creditColumns.Add("Refno");
                creditColumns.Add("New DXCC");
                creditColumns.Add("New One");
                creditColumns.Add("Missing Qsl Info");

                foreach (IotaStatistic statistic in this.Statistics)
                {
                    Band band = statistic.TheBands.GetBand(selectedAward.Band);
                    this.TotalCount++;

                    // With the filter on, only statistics whose band is worked get a row;
                    // TotalCount above still counts them all.
                    if (!FilterWorkedButton.Checked || band.Worked)
                    {
                        int rowIndex = awardGrid.Rows.Add();
                        awardGrid.Rows[rowIndex].Tag = statistic;

                        awardGrid.Rows[rowIndex].Cells["DXCC"].Value = statistic.Group.Dxcc;
                        awardGrid.Rows[rowIndex].Cells["DXCCID"].Value = Functions.ListToString(statistic.Group.DxccId, ';');
                        awardGrid.Rows[rowIndex].Cells["Refno"].Value = statistic.Group.Refno;
                        awardGrid.Rows[rowIndex].Cells["Name"].Value = statistic.Group.Name;
                        Color backColor = Color.White;
                        Color foreColor = Color.Black;
                        string cellText = string.Empty;
                        QSO qso = null;

                        // Unworked rows shown with the filter off keep an empty band cell, and
                        // FillGridRow is not called for them.
                        if (band.Worked)
                        {
                            this.WorkedCount++;

                            // Passes true where the digital grid passes false, and uses the mixed
                            // status instead of the digital one.
                            FindCreditMatch(band.WorkedStatus.Mixed.QslAndLotwRcvdStatus, log, true, statistic.Group.Refno, selectedAward.Band, creditColumns, rowIndex, out foreColor, out backColor, out cellText, out qso);

                            awardGrid.Rows[rowIndex].Cells[selectedAward.Band].Value = cellText;
                            awardGrid.Rows[rowIndex].Cells[selectedAward.Band].Style.BackColor = backColor;
                            awardGrid.Rows[rowIndex].Cells[selectedAward.Band].Style.ForeColor = foreColor;
                            awardGrid.Rows[rowIndex].Cells[selectedAward.Band].Tag = band;

                            FillGridRow(rowIndex, qso, cellText);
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
                // Labels are written as in the digital grid, even if filling stopped early.
                awardGrid.ResumeLayout();

                workedLabel.Text = WorkedCount.ToString() + "/" + TotalCount.ToString();
                confirmedLabel.Text = ConfirmedCount.ToString() + "/" + WorkedCount.ToString();
                modeQueuedLabel.Text = ModeQueuedCount.ToString() + "/" + WorkedCount.ToString();
                queuedLabel.Text = DxccCount.ToString() + "/" + WorkedCount.ToString();
                OtherStatusLabel.Text = OtherStatusCount.ToString() + "/" + WorkedCount.ToString();
            }
        }
    }
}
