/*
 * Rebuilds the WAS award control's single-band results grid from the current log database. One
 * query feeds an AwardStatistics tally keyed by state. It is filtered either by a callsign pattern
 * or by the selected mode. A second query fetches QSOs already marked as submitted to ARRL. Each
 * tallied key becomes a grid row, which can be hidden when it was not worked in the selected mode;
 * ResolveBandStatus turns the band's confirmation status and both logs into the status cell's
 * text, colours and QSO, which DataAdditionHelper then applies. Counters are reset at the start
 * and written to the summary labels in finally, so the labels update even when loading fails.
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
using RSTControl;

namespace AwardControl
{
    public partial class WasAwardControl : BaseControl
    {
        /// <summary>
        /// An exception after the grid is cleared leaves the rows added so far in place; the outer
        /// catch logs it, and finally still resumes layout and publishes the counters.
        /// </summary>
        private void LoadSingleBandGrid()
        {
            try
            {
                // Every counter is zeroed so that values from a previous load do not reach the
                // labels; this method itself increments only keyCount and WorkedCount.
                keyCount = 0;
                DigitalWorkedCount = 0;
                ApprovedAwardCount = 0;
                PhoneWorkedCount = 0;
                CwWorkedCount = 0;
                pendingCount = 0;
                TotalCount = 0;
                WorkedCount = 0;
                // Layout stays suspended while the columns and rows are rebuilt, and it is resumed
                // in finally on every exit path.
                ResultsGrid.SuspendLayout();

                ResultsGrid.Rows.Clear();
                ResultsGrid.Columns.Clear();

                ResultsGrid.Columns.Add("TheKey", "TheKey");
                ResultsGrid.Columns.Add("Description", "Description");
                // The status column is named after the full award.Band string, which may hold
                // several '|'-separated bands; every later lookup of the status cell uses that
                // same string.
                ResultsGrid.Columns.Add(award.Band, award.Band);
                ResultsGrid.Columns[award.Band].Width = 35;
                ResultsGrid.Columns[award.Band].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                ResultsGrid.Columns.Add("QSOId", "QSOId");
                ResultsGrid.Columns.Add("WorkedInCountry", "WorkedInCountry");
                ResultsGrid.Columns.Add("Band", "Band");

                // A two-state checkbox with explicit true and false values, so a cell reads as a
                // bool and never as indeterminate; it is editable so the user can tick rows.
                DataGridViewCheckBoxColumn column = new DataGridViewCheckBoxColumn();
                column.HeaderText = "Submit";
                column.Name = "Submit";
                column.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
                column.FlatStyle = FlatStyle.Standard;
                column.ThreeState = false;
                column.CellTemplate = new DataGridViewCheckBoxCell();
                column.TrueValue = true;
                column.FalseValue = false;
                column.Tag = null;
                column.ReadOnly = false;
                ResultsGrid.Columns.Add(column);
                ResultsGrid.AutoResizeRows();

                Log log = new Log();

                try
                {
                    // The parameters are cloned so that the filters added below do not pile up on
                    // the award's own parameter set across reloads.
                    QueryParameters parms = award.AwardSearchParameters.Clone();

                    // A non-empty ModeSelector text wins: the query is filtered by station
                    // callsign with LIKE and the mode combo is ignored here, though the combo
                    // still drives row filtering and the status blocks below.
                    if (String.IsNullOrEmpty(ModeSelector.Text) == false)
                    {
                        parms.Add(new QueryParameter(Field.Station_Callsign, Command.LIKE, Operator.And, ModeSelector.Text));
                    }
                    else
                    {
                        // Only the three named modes add a filter; any other combo text, including
                        // the weekly floating page, queries every mode.
                        if (ModeComboBox.Text == ModeControl.MODE_CW)
                        {
                            parms.AddCWSearch();
                        }
                        if (ModeComboBox.Text == ModeControl.MODE_PHONE)
                        {
                            parms.AddPhoneSearch();
                        }
                        if (ModeComboBox.Text == ModeControl.MODE_DIGITAL)
                        {
                            parms.AddDigitalSearch(Storage.TheModeList);
                        }
                    }

                    log = DatabaseManagement.CurrentDatabase.GetLog(parms);

                    statistics = new AwardStatistics(Storage.WasStates);

                    // A QSO of one of the award's '|'-separated bands is keyed under award.Band,
                    // the name that the status column and GetBand below read.
                    foreach (QSO thisQSO in log)
                    {
                        // For example, with award.Band "20M|17M" a 17M QSO is tallied under
                        // "20M|17M", while a 40M QSO stays under "40M" and never reaches the
                        // status column.
                        statistics.AddKeyBand(award.Band.Split('|').Contains(thisQSO.Band) ? award.Band : thisQSO.Band, thisQSO.Mode, thisQSO.QslRcvd, thisQSO.EqslQslRcvd, thisQSO.LotwQslRcvd, thisQSO.QslSent, thisQSO.EqslQslSent, thisQSO.LotwQslSent, thisQSO.State, thisQSO.GetSubmissionStatus(SubmissionTypeEnum.ARRL), Storage.WasStates);
                    }
                }
                catch (Exception ex)
                {
                    // A failed query is logged and loading continues; log then stays the empty Log
                    // created above, and that is what ResolveBandStatus receives.
                    LogWriter.Write(ex);
                }

                Log allLog = new Log();

                try
                {
                    // A fresh clone is used here, restricted to QSOs flagged with the
                    // submitted-awards field and ARRL submission, so that ResolveBandStatus sees
                    // the already-submitted QSOs alongside the filtered log.
                    QueryParameters parms = award.AwardSearchParameters.Clone();

                    parms.Add(new QueryParameter(Field.Valid_DXCC_ARRL_Miscellaneous_AwardsList_Submitted));
                    parms.ArrlSubmitted();

                    allLog = DatabaseManagement.CurrentDatabase.GetLog(parms);
                }
                catch (Exception ex)
                {
                    // On failure allLog stays empty and the rows are still built.
                    LogWriter.Write("Get all worked wacs", ex);
                }

                // The credit codes that WAS Submit writes and WAS Grant grants, handed to
                // ResolveBandStatus for each row; the list is built once per load rather than once
                // per row.
                List<string> theWacCountryList = new List<string>();
                theWacCountryList.Add("ARRL-WAS");
                theWacCountryList.Add(award.AwardCode);

                foreach (AwardStatistic thisVal in statistics)
                {
                    // The band is looked up with the full award.Band string, matching the key used
                    // when tallying above.
                    Band thebandValue = thisVal.TheBands.GetBand(award.Band);

                    // keyCount counts every non-empty key before the worked-only filters, so
                    // hiding rows does not change the reference label's denominator.
                    if (thisVal.Key != String.Empty)
                    {
                        keyCount++;
                    }

                    // With worked-only checked, a row is skipped when its band is not worked in
                    // the selected mode; the weekly floating page tests the band's overall worked
                    // flag instead. Any other combo text skips nothing.
                    if (ModeComboBox.Text == ModeControl.MODE_CW && workedOnlyButton.Checked == true && thebandValue.WorkedStatus.Cw.Worked == false)
                    {
                        continue;
                    }
                    if (ModeComboBox.Text == ModeControl.MODE_PHONE && workedOnlyButton.Checked == true && thebandValue.WorkedStatus.Phone.Worked == false)
                    {
                        continue;
                    }
                    if (ModeComboBox.Text == ModeControl.MODE_DIGITAL && workedOnlyButton.Checked == true && thebandValue.WorkedStatus.Digital.Worked == false)
                    {
                        continue;
                    }
                    if (ModeComboBox.Text == ModeControl.WEEKLY_FLOATING_PAGE && workedOnlyButton.Checked == true && thebandValue.Worked == false)
                    {
                        continue;
                    }

                    int rowId = ResultsGrid.Rows.Add();
                    ResultsGrid.Rows[rowId].Tag = thisVal;
                    ResultsGrid.Rows[rowId].Cells["TheKey"].Value = thisVal.Key.ToUpper().Trim();
                    ResultsGrid.Rows[rowId].Cells["Description"].Value = thisVal.Description;

                    // Descriptions that are not among the WAS state names are shown red on white.
                    if (Storage.WasStates.ContainsValue(thisVal.Description) == false)
                    {
                        ResultsGrid.Rows[rowId].Cells["Description"].Style.BackColor = Color.Red;
                        ResultsGrid.Rows[rowId].Cells["Description"].Style.ForeColor = Color.White;
                    }

                    // When none of the blocks below runs, these defaults are never written and the
                    // status cell stays empty, so rows not worked in the selected mode still
                    // appear when worked-only is off.
                    Color theBackGroundColor = Color.White;
                    Color theForeGroundColor = Color.Black;
                    string theStatusText = string.Empty;
                    QSO theQso = null;

                    // At most one of these four blocks runs per row, because each tests a
                    // different combo text. Each block passes the matching mode's confirmation
                    // status to ResolveBandStatus, writes its outputs to the status cell, and
                    // keeps the Band in the cell's Tag.
                    if (ModeComboBox.Text == ModeControl.WEEKLY_FLOATING_PAGE && thebandValue.Worked == true)
                    {
                        // WorkedCount counts only non-empty keys, so it stays comparable with
                        // keyCount.
                        if (thisVal.Key != String.Empty)
                        {
                            WorkedCount++;
                        }

                        ResolveBandStatus(thebandValue.WorkedStatus.Mixed.QslAndLotwRcvdStatus, log, allLog, thebandValue.Worked, thisVal.Key, award.Band, theWacCountryList, rowId, out theForeGroundColor, out theBackGroundColor, out theStatusText, out theQso);
                        ResultsGrid.Rows[rowId].Cells[award.Band].Value = theStatusText;
                        ResultsGrid.Rows[rowId].Cells[award.Band].Style.BackColor = theBackGroundColor;
                        ResultsGrid.Rows[rowId].Cells[award.Band].Style.ForeColor = theForeGroundColor;
                        ResultsGrid.Rows[rowId].Cells[award.Band].Tag = thebandValue;
                        // Runs only after the status cell is filled, with the same status text and
                        // the QSO chosen by ResolveBandStatus.
                        DataAdditionHelper(rowId, theQso, theStatusText);
                    }

                    if (ModeComboBox.Text == ModeControl.MODE_CW && thebandValue.WorkedStatus.Cw.Worked == true)
                    {
                        if (thisVal.Key != String.Empty)
                        {
                            WorkedCount++;
                        }
                        ResolveBandStatus(thebandValue.WorkedStatus.Cw.QslAndLotwRcvdStatus, log, allLog, thebandValue.WorkedStatus.Cw.Worked, thisVal.Key, award.Band, theWacCountryList, rowId, out theForeGroundColor, out theBackGroundColor, out theStatusText, out theQso);
                        ResultsGrid.Rows[rowId].Cells[award.Band].Value = theStatusText;
                        ResultsGrid.Rows[rowId].Cells[award.Band].Style.BackColor = theBackGroundColor;
                        ResultsGrid.Rows[rowId].Cells[award.Band].Style.ForeColor = theForeGroundColor;
                        ResultsGrid.Rows[rowId].Cells[award.Band].Tag = thebandValue;
                        DataAdditionHelper(rowId, theQso, theStatusText);
                    }

                    if (ModeComboBox.Text == ModeControl.MODE_PHONE && thebandValue.WorkedStatus.Phone.Worked == true)
                    {
                        if (thisVal.Key != String.Empty)
                        {
                            WorkedCount++;
                        }
                        ResolveBandStatus(thebandValue.WorkedStatus.Phone.QslAndLotwRcvdStatus, log, allLog, thebandValue.WorkedStatus.Phone.Worked, thisVal.Key, award.Band, theWacCountryList, rowId, out theForeGroundColor, out theBackGroundColor, out theStatusText, out theQso);
                        ResultsGrid.Rows[rowId].Cells[award.Band].Value = theStatusText;
                        ResultsGrid.Rows[rowId].Cells[award.Band].Style.BackColor = theBackGroundColor;
                        ResultsGrid.Rows[rowId].Cells[award.Band].Style.ForeColor = theForeGroundColor;
                        ResultsGrid.Rows[rowId].Cells[award.Band].Tag = thebandValue;
                        DataAdditionHelper(rowId, theQso, theStatusText);
                    }

                    if (ModeComboBox.Text == ModeControl.MODE_DIGITAL && thebandValue.WorkedStatus.Digital.Worked == true)
                    {
                        if (thisVal.Key != String.Empty)
                        {
                            WorkedCount++;
                        }

                        ResolveBandStatus(thebandValue.WorkedStatus.Digital.QslAndLotwRcvdStatus, log, allLog, thebandValue.WorkedStatus.Digital.Worked, thisVal.Key, award.Band, theWacCountryList, rowId, out theForeGroundColor, out theBackGroundColor, out theStatusText, out theQso);
                        ResultsGrid.Rows[rowId].Cells[award.Band].Value = theStatusText;
                        ResultsGrid.Rows[rowId].Cells[award.Band].Style.BackColor = theBackGroundColor;
                        ResultsGrid.Rows[rowId].Cells[award.Band].Style.ForeColor = theForeGroundColor;
                        ResultsGrid.Rows[rowId].Cells[award.Band].Tag = thebandValue;
                        DataAdditionHelper(rowId, theQso, theStatusText);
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

                // The label compares worked non-empty keys with all non-empty keys; for example,
                // 52 keys against 50 WAS states gives "48 worked out of 52" in red, because there
                // are more keys than states.
                ReferenceLabel.Text = WorkedCount.ToString() + " worked out of " + keyCount.ToString();

                if (keyCount > Storage.WasStates.Count)
                {
                    ReferenceLabel.ForeColor = Color.Red;
                }
                else
                {
                    // The colour is reset explicitly because the label keeps its red from an
                    // earlier load otherwise.
                    ReferenceLabel.ForeColor = SystemColors.ControlText;
                }

                // Each remaining label uses WorkedCount as its denominator; their numerators are
                // the counters zeroed at the start of this method.
                CwCountLabel.Text = CwWorkedCount.ToString() + " worked out of " + WorkedCount.ToString();
                DescriptionLabel.Text = PhoneWorkedCount.ToString() + " worked out of " + WorkedCount.ToString();
                DigitalCountLabel.Text = DigitalWorkedCount.ToString() + " worked out of " + WorkedCount.ToString();
                MinimumLabel.Text = pendingCount.ToString() + " worked out of " + WorkedCount.ToString();
                AllWorkedLabel.Text = TotalCount.ToString() + " worked out of " + WorkedCount.ToString();
                TotalWorkedLabel.Text = ApprovedAwardCount.ToString() + " worked out of " + WorkedCount.ToString();
            }
        }
    }
}
