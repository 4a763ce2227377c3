/*
 * Rebuilds the phone view of the award grid and its summary counts. It keeps only the award's
 * bands that the user also selected for statistics and recreates the columns for them. It then
 * loads the matching log records from the database and adds one row per statistic entry, filling
 * each phone-worked band cell through FindCreditMatch and FillGridRow. The loaded log and the
 * IotaGroupRefNos list are shared by every FindCreditMatch call across all rows. The summary
 * labels are set in the finally block, so they show whatever was counted even if an exception
 * stops the loop.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using GalvoTra.Storage;

namespace AwardControl
{
    public partial class IotaAwardControl : BaseControl
    {
        private void LoadPhoneGrid()
        {
            try
            {
                TotalCount = 0;
                ConfirmedCount = 0;
                OtherStatusCount = 0;
                ModeQueuedCount = 0;
                DxccCount = 0;
                WorkedCount = 0;

                var SelectedBands = new List<string>();
                // Bands are taken in the award's own pipe-separated order, so the band columns
                // follow that order. A band the user has not selected gets no column.
                foreach (var Band in selectedAward.Band.Split('|'))
                {
                    if (Storage.TheUserConfiguration.SelectedStatisticBand.Contains(Band))
                    {
                        SelectedBands.Add(Band);
                    }
                }


                // Paired with ResumeLayout in the finally block, so layout resumes even when
                // filling fails.
                awardGrid.SuspendLayout();
                awardGrid.Rows.Clear();
                awardGrid.Columns.Clear();

                awardGrid.Columns.Add("Group.Dxcc", "Group.Dxcc");
                awardGrid.Columns.Add("Group.DxccId", "Group.DxccId");
                awardGrid.Columns["Group.DxccId"].Width = 60;
                awardGrid.Columns["Group.DxccId"].ValueType = Type.GetType("System.Int32");
                awardGrid.Columns.Add("Group.Refno", "Group.Refno");
                awardGrid.Columns.Add("Group.Name", "Group.Name");
                foreach (var Band in SelectedBands)
                {
                    awardGrid.Columns.Add(Band, Band);
                    awardGrid.Columns[Band].Width = 35;
                    awardGrid.Columns[Band].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                }

                awardGrid.Columns.Add("WorkedCount", "WorkedCount");
                awardGrid.Columns.Add("Tag", "Tag");
                awardGrid.Columns.Add("IotaGroupRef", "IotaGroupRef");
                awardGrid.AutoResizeRows();


                // Starts as an empty Log so FindCreditMatch still receives an object if the query
                // below throws. The failure is only written to the log, and the grid is still
                // built.
                var DatabaseLog = new Log();
                try
                {
                    // Each single quote is doubled so the code can sit inside the quoted SQL
                    // literals below, e.g. a code containing O'X becomes O''X.
                    var AwardCode = (selectedAward.AwardCode ?? string.Empty).Replace("'", "''");
                    // Works on a clone so the extra join and filter do not accumulate in the
                    // award's stored search parameters on each reload.
                    var TempQueryParameters = selectedAward.AwardSearchParameters.Clone();
                    TempQueryParameters.Add(new QueryParameter("LEFT OUTER JOIN [IOTAGROUP_REFNO] [IGR] ON [dbo].[PSTRXLOG_VIEW].MULTI2_REFNO = [IGR].IOTAGROUP_REF  "));
                    // Selects records whose reference starts with the award code, or whose group
                    // reference maps to that code through the joined table.
                    TempQueryParameters.Add(new QueryParameter("(MULTI2_REFNO LIKE '" + AwardCode + "%' OR [IGR].IOTAREF = '" + AwardCode + "')"));
                    DatabaseLog = DatabaseManagement.CurrentDatabase.GetLog(TempQueryParameters);
                }
                catch (Exception ex)
                {
                    LogWriter.Write("IotaAwardControl.FillGridView 1:", ex);
                }

                // Begins with a single marker entry and is passed to every FindCreditMatch call,
                // so it carries across rows and bands.
                var IotaGroupRefNos = new List<string> { "*****CrossRefCheck****" };
                foreach (var TempIotaStatistic in Statistics)
                {
                    // Counted before the filter, so filtered-out entries still count toward the
                    // total shown in the worked label.
                    TotalCount++;

                    // With the filter on, entries not worked on phone get no row and add nothing
                    // to the other counters.
                    if (FilterWorkedButton.Checked && !TempIotaStatistic.WorkedStatus.Phone.Worked)
                    {
                        continue;
                    }
                    var FilledCell = false;
                    var RowIndex = awardGrid.Rows.Add();
                    awardGrid.Rows[RowIndex].Tag = TempIotaStatistic;
                    awardGrid.Rows[RowIndex].Cells["Group.Dxcc"].Value = TempIotaStatistic.Group.Dxcc;
                    awardGrid.Rows[RowIndex].Cells["Group.DxccId"].Value = Functions.ListToString(TempIotaStatistic.Group.DxccId, ';');
                    awardGrid.Rows[RowIndex].Cells["Group.Refno"].Value = TempIotaStatistic.Group.Refno;
                    awardGrid.Rows[RowIndex].Cells["Group.Name"].Value = TempIotaStatistic.Group.Name;
                    QSO TempQso = null;
                    // Starts at Invalid and is only ever replaced by a smaller enum value, so
                    // after the band loop it holds the lowest status from the Worked and Rejected
                    // cells.
                    var TotalReceivedStatus = ReceivedStatusEnum.Invalid;
                    var IsPcirEnabled = false;
                    var ThisIsPclog = false;
                    foreach (var TempBand in SelectedBands)
                    {
                        var TotalWorkedStatus = string.Empty;
                        var ForeColor = Color.Black;
                        var BackColor = Color.White;
                        var TheBand = TempIotaStatistic.TheBands.GetBand(TempBand);
                        // Only bands worked on phone get a cell value, colours and tag; other band
                        // cells stay empty.
                        if (TheBand.TheModes.WorkedPhone())
                        {
                            FilledCell = true;
                            FindCreditMatch(TheBand.WorkedStatus.Phone.QslAndLotwRcvdStatus, DatabaseLog, false, TempIotaStatistic.Group.Refno, TempBand, IotaGroupRefNos, RowIndex, out ForeColor, out BackColor, out TotalWorkedStatus, out TempQso);
                            awardGrid.Rows[RowIndex].Cells[TempBand].Value = TotalWorkedStatus;
                            awardGrid.Rows[RowIndex].Cells[TempBand].Style.BackColor = BackColor;
                            awardGrid.Rows[RowIndex].Cells[TempBand].Style.ForeColor = ForeColor;
                            awardGrid.Rows[RowIndex].Cells[TempBand].Tag = TheBand;
                            // Runs once for each phone-worked band, with that band's QSO and
                            // status.
                            FillGridRow(RowIndex, TempQso, TotalWorkedStatus);

                            // PCIR and PCLOG cells only set their row flags and do not take part
                            // in the received-status fold below.
                            if (TotalWorkedStatus == "PCIR")
                            {
                                IsPcirEnabled = true;
                                continue;
                            }

                            if (TotalWorkedStatus == "PCLOG")
                            {
                                ThisIsPclog = true;
                                continue;
                            }
                            var NewReceivedStatus = ReceivedStatusEnum.Invalid;
                            // Any status other than Worked or Rejected leaves TotalReceivedStatus
                            // unchanged.
                            switch (TotalWorkedStatus)
                            {
                                case "Worked":
                                    NewReceivedStatus = ReceivedStatusEnum.Worked;
                                    if (NewReceivedStatus < TotalReceivedStatus)
                                    {
                                        TotalReceivedStatus = NewReceivedStatus;
                                    }

                                    continue;
                                case "Rejected":
                                    NewReceivedStatus = ReceivedStatusEnum.Unworked;
                                    if (NewReceivedStatus < TotalReceivedStatus)
                                    {
                                        TotalReceivedStatus = NewReceivedStatus;
                                    }

                                    continue;
                            }
                        }
                    }

                    // A row counts as worked if at least one band cell was filled; this count is
                    // the denominator of the four status labels.
                    if (FilledCell)
                    {
                        WorkedCount++;
                    }

                    // Flags take precedence, so each row adds to at most one of these counters.
                    // For example, a row with PCIR on one band and Worked on another counts only
                    // in DxccCount.
                    if (IsPcirEnabled)
                    {
                        DxccCount++;
                    }
                    else if (ThisIsPclog)
                    {
                        ModeQueuedCount++;
                    }
                    else
                    {
                        // If the row has no Worked or Rejected cell, the status is still Invalid
                        // and none of these counters changes.
                        switch (TotalReceivedStatus)
                        {
                            case ReceivedStatusEnum.Worked:
                                ConfirmedCount++;
                                break;
                            case ReceivedStatusEnum.Unworked:
                                OtherStatusCount++;
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception here ends the whole loop, but the rows and counts made so far are
                // kept and shown.
                LogWriter.Write(ex);
            }
            finally
            {
                awardGrid.ResumeLayout();
                // Labels read as count/base, e.g. 12 worked of 340 entries shows "12/340"; the
                // other labels use the worked count as their base.
                workedLabel.Text = WorkedCount + "/" + TotalCount;
                confirmedLabel.Text = ConfirmedCount + "/" + WorkedCount;
                modeQueuedLabel.Text = ModeQueuedCount + "/" + WorkedCount;
                queuedLabel.Text = DxccCount + "/" + WorkedCount;
                OtherStatusLabel.Text = OtherStatusCount + "/" + WorkedCount;
            }
        }


    }
}
