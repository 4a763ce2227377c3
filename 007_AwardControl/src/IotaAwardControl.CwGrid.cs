/*
 * Rebuilds the award grid for IOTA groups in CW, with one column for each band that is both in the
 * award's band list and among the user's selected statistic bands. It first builds the columns,
 * then loads the award's log entries through a cloned query and walks Statistics, adding one row
 * per group. Each CW-worked band cell is filled through FindCreditMatch and FillGridRow, and its
 * status text decides which counter the group adds to. The shared count properties are reset at
 * the start and written to the summary labels in the finally block, so partial results still show
 * after a failure.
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

        #region Private methods

        /// <summary>
        /// Must run after selectedAward and Statistics are set, since both are read without null
        /// checks inside the outer try.
        /// </summary>
        private void LoadCwGrid()
        {
            try
            {
                TotalCount = 0;
                ConfirmedCount = 0;
                OtherStatusCount = 0;
                ModeQueuedCount = 0;
                DxccCount = 0;
                WorkedCount = 0;

                List<string> tmpList = new List<string>();
                // The award's band string is split on '|', and the kept bands follow the award's
                // order, not the user's selection order.
                foreach(string backband in selectedAward.Band.Split('|'))
                {
                    if (Storage.TheUserConfiguration.SelectedStatisticBand.Contains(backband))
                        tmpList.Add(backband);
                }


                // Paired with ResumeLayout in the finally block, so the many column and row
                // changes below are not laid out one by one.
                awardGrid.SuspendLayout();
                awardGrid.Rows.Clear();
                awardGrid.Columns.Clear();

                awardGrid.Columns.Add("DXCC", "DXCC");
                awardGrid.Columns.Add(Resources.ReferenceIota, Resources.ReferenceIota);
                awardGrid.Columns[Resources.ReferenceIota].Width = 60;
                // Forces the reference column to hold strings, which matches the joined text
                // written into it for each row.
                awardGrid.Columns[Resources.ReferenceIota].ValueType = Type.GetType("System.String");
                awardGrid.Columns.Add(Resources.Group, Resources.Group);
                awardGrid.Columns.Add(Resources.GroupName, Resources.GroupNameHeader);

                foreach (string band in tmpList)
                {
                    awardGrid.Columns.Add(band, band);
                    awardGrid.Columns[band].Width = 35;
                    awardGrid.Columns[band].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                }
                
                awardGrid.Columns.Add(Resources.Status, Resources.Status);
                awardGrid.Columns.Add(Resources.Detail, Resources.Detail);
                awardGrid.Columns.Add(Resources.Count, Resources.WorkedColumn);

                awardGrid.AutoResizeRows();

                int rowIndex;
                bool isWorkedBand;
                bool isDirectCwTransmited;
                bool isIndirectCwTransmited;

                QueryParameters parameters;
                Band band1;

                // Starts as a new Log rather than null, so FindCreditMatch still gets an object if
                // GetLog throws and the error is only logged.
                Log log = new Log();
                try
                {
                    parameters = selectedAward.AwardSearchParameters.Clone();
                    parameters.Add(new QueryParameter(Resources.IotaQueryFilter));
                    // Doubling each single quote escapes it inside the quoted literal of the
                    // filter text, so an award code containing a quote does not end the literal
                    // early.
                    parameters.Add(new QueryParameter(Resources.AwardCodeFilterStart + selectedAward.AwardCode.Replace("'", "''") + Resources.AwardCodeFilterMiddle + selectedAward.AwardCode.Replace("'", "''") + Resources.AwardCodeFilterEnd));
                    log = DatabaseManagement.CurrentDatabase.GetLog(parameters);
                }
                catch (Exception logEx)
                {
                    LogWriter.Write(Resources.LogLoadError, logEx);
                }

                List<string> modeList = new List<string>();
                modeList.Add(Resources.ModeFilter);

                foreach (IotaStatistic result in Statistics)
                {
                    TotalCount++;
                    // TotalCount is raised before this filter, so hidden groups still count toward
                    // the denominator of workedLabel.
                    if (FilterWorkedButton.Checked && !result.WorkedStatus.Cw.Worked)
                        continue;

                    rowIndex = awardGrid.Rows.Add();
                    isWorkedBand = false;
                    // The row's Tag holds the whole statistic, and each band cell's Tag holds that
                    // band's object, for later use by other handlers.
                    awardGrid.Rows[rowIndex].Tag = result;
                    awardGrid.Rows[rowIndex].Cells[Resources.Dxcc].Value = result.Group.Dxcc;
                    awardGrid.Rows[rowIndex].Cells[Resources.ReferenceIota].Value = Functions.ListToString(result.Group.DxccId, ';');
                    awardGrid.Rows[rowIndex].Cells[Resources.Group].Value = result.Group.Refno;
                    awardGrid.Rows[rowIndex].Cells[Resources.GroupName].Value = result.Group.Name;

                    QSO QsoToModify = null;
                    ReceivedStatusEnum status = ReceivedStatusEnum.Confirmed;
                    
                    isDirectCwTransmited = false;
                    isIndirectCwTransmited = false;

                    foreach (string band in tmpList)
                    {
                        Color bckColor = Color.White;
                        Color foreColor = Color.Black;
                        string lotwQSLStatus = string.Empty;
                        band1 = result.TheBands.GetBand(band);

                        // Bands not worked in CW get no value or style, so their cells stay blank.
                        if (band1.TheModes.WorkedCW())
                        {
                            isWorkedBand = true;

                            // Results come back only through the out parameters: the colours and
                            // status text for this cell, and the QSO that FillGridRow receives.
                            FindCreditMatch(band1.WorkedStatus.Cw.QslAndLotwRcvdStatus, log, false, result.Group.Refno, band, modeList, rowIndex, out foreColor, out bckColor, out lotwQSLStatus, out QsoToModify);

                            awardGrid.Rows[rowIndex].Cells[band].Value = lotwQSLStatus;
                            awardGrid.Rows[rowIndex].Cells[band].Style.BackColor = bckColor;
                            awardGrid.Rows[rowIndex].Cells[band].Style.ForeColor = foreColor;
                            awardGrid.Rows[rowIndex].Cells[band].Tag = band1;

                            FillGridRow(rowIndex, QsoToModify, lotwQSLStatus);

                            if(lotwQSLStatus == Resources.ConfirmedDirectly)
                                isDirectCwTransmited = true;
                            else if (lotwQSLStatus == Resources.ConfirmedIndirectly)
                                isIndirectCwTransmited = true;
                            else
                            {
                                // Each band's text maps to a status: NotWorkedOrNotConfirmed gives
                                // Verified, QueuedOrNotSent gives Submitted, and any other text
                                // gives Confirmed.
                                ReceivedStatusEnum tmpReceivedStatus = ReceivedStatusEnum.Confirmed;
                                if (lotwQSLStatus == Resources.NotWorkedOrNotConfirmed)
                                    tmpReceivedStatus = ReceivedStatusEnum.Verified;
                                else if (lotwQSLStatus == Resources.QueuedOrNotSent)
                                    tmpReceivedStatus = ReceivedStatusEnum.Submitted;

                                // status starts at Confirmed and can only decrease, so a Confirmed
                                // band never replaces it. The group keeps the band status that
                                // comes first in the enum's declaration order.
                                if (tmpReceivedStatus < status)
                                    status = tmpReceivedStatus;
                            }
                        }
                    }

                    // A group counts as worked when at least one selected band was worked in CW,
                    // whatever its confirmation.
                    if (isWorkedBand)
                        WorkedCount++;
                    // Direct confirmation takes precedence over indirect, so each group adds to at
                    // most one of DxccCount and ModeQueuedCount.
                    if (isDirectCwTransmited)
                        DxccCount++;
                    else if (isIndirectCwTransmited)
                        ModeQueuedCount++;
                    else
                    {
                        // This only runs when no band was confirmed directly or indirectly. A
                        // Rejected status increments ConfirmedCount, which is shown in
                        // confirmedLabel. NotReceieved goes to OtherStatusCount. Confirmed, the
                        // starting value, adds to no counter.
                        switch (status)
                        {
                            // Reached when the lowest band status came from
                            // NotWorkedOrNotConfirmed text.
                            case ReceivedStatusEnum.Verified:
                                ConfirmedCount++;
                                break;
                            // Reached when the lowest band status came from QueuedOrNotSent text.
                            case ReceivedStatusEnum.Submitted:
                                OtherStatusCount++;
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Rows added before the exception stay in the grid, and the counters keep their
                // partial values for the labels.
                LogWriter.Write(ex);
            }
            finally
            {
                // This runs even after an exception, so layout always resumes and the labels show
                // whatever counts were reached. For example, 3 worked groups of 10 gives "3/10" in
                // workedLabel.
                awardGrid.ResumeLayout();
                workedLabel.Text = WorkedCount.ToString() + "/" + TotalCount.ToString();

                // All four ratios below divide by WorkedCount, so a grid with no worked groups
                // shows "0/0".
                confirmedLabel.Text = ConfirmedCount.ToString() + "/" + WorkedCount.ToString();
                modeQueuedLabel.Text = ModeQueuedCount.ToString() + "/" + WorkedCount.ToString();
                // queuedLabel shows the directly confirmed count, and modeQueuedLabel above shows
                // the indirectly confirmed count.
                queuedLabel.Text = DxccCount.ToString() + "/" + WorkedCount.ToString();
                OtherStatusLabel.Text = OtherStatusCount.ToString() + "/" + WorkedCount.ToString();
            }
        }
        #endregion //Private  methods
    }
}
