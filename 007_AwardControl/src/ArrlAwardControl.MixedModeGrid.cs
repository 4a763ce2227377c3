/*
 * Rebuilds the award grid with one row per DXCC-valid country and one column per selected band,
 * then fills the summary labels from counters built along the way. Two logs are fetched first and
 * passed with each worked band to GetBandCellStatus, which supplies the cell text, colours and
 * last QSO. The cell texts then place each country into exactly one counter bucket. The counters
 * are fields, so they are reset at the start and read in the finally block. That means the labels
 * show whatever was counted even if loading stops part way.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using GalvoTra.BE;
using System.ComponentModel;
using GalvoTra.BL;
using GalvoTra.Common;
using DataGridViewCustom;

namespace AwardControl
{
    public partial class ArrlAwardControl : BaseControl
    {
        private void LoadMixedModeGrid()
        {
            try
            {
                // Zero every counter before the rows are walked, because each one is only ever
                // incremented below.
                totalCount = 0;
                bandCount = 0;
                modeCount = 0;
                confirmedCount2 = 0;
                confirmedCount = 0;
                pendingCount2 = 0;
                pendingCount = 0;
                workedCount = 0;

                List<string> selectedBands = new List<string>();
                // Keeps the award's bands, in the award's order, only where the user's statistic
                // band selection contains them. For example, an award of "A|B|C" with a selection
                // holding A and C gives the band columns A and C.
                foreach (string band in award.Band.Split(new char[] { '|' }))
                {
                    if (GalvoTra.Storage.Storage.TheUserConfiguration.SelectedStatisticBand.Contains(band))
                    {
                        selectedBands.Add(band);
                    }
                }

                // Layout stays suspended while columns and rows are rebuilt, and the finally block
                // resumes it even when an exception escapes.
                awardGrid.SuspendLayout();
                awardGrid.Rows.Clear();
                awardGrid.Columns.Clear();

                awardGrid.Columns.Add("chCountry", "chCountry");
                awardGrid.Columns.Add("chDXCC", "chDXCC");
                awardGrid.Columns["chDXCC"].Width = 60;
                // Cells in this column are set to int values only when the DXCC text is numeric,
                // so the column holds integers rather than text.
                awardGrid.Columns["chDXCC"].ValueType = System.Type.GetType("System.Int32");
                awardGrid.Columns.Add("chPFX", "chPFX");
                // Each band column is named by its band string, and that name is how the row loop
                // below addresses the band's cell.
                foreach (string band in selectedBands)
                {
                    awardGrid.Columns.Add(band, band);
                    awardGrid.Columns[band].Width = 35;
                    awardGrid.Columns[band].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                }

                awardGrid.Columns.Add("chQSL", "chQSL");
                awardGrid.Columns.Add("chAward", "chAward");
                awardGrid.Columns.Add("chLabel", StringLookup.Get(2136731295));

                // A two-state editable checkbox column. Nothing below sets its cells.
                System.Windows.Forms.DataGridViewCheckBoxColumn chNonStandardValue = new System.Windows.Forms.DataGridViewCheckBoxColumn();
                chNonStandardValue.HeaderText = "NonST";
                chNonStandardValue.Name = "NonST";
                chNonStandardValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
                chNonStandardValue.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
                chNonStandardValue.ThreeState = false;
                chNonStandardValue.CellTemplate = new System.Windows.Forms.DataGridViewCheckBoxCell();
                chNonStandardValue.TrueValue = true;
                chNonStandardValue.FalseValue = false;
                chNonStandardValue.Tag = null;
                chNonStandardValue.ReadOnly = false;
                awardGrid.Columns.Add(chNonStandardValue);
                awardGrid.AutoResizeRows();

                // If this query throws, the error is logged and an empty Log is passed on, so the
                // grid still loads.
                Log logInLog = new Log();
                try
                {
                    // The conditions added here depend on confirmedOnlyButton, plus one condition
                    // built around award.AwardCode.
                    QueryParameters criterios = award.AwardSearchParameters.Clone();
                    if (confirmedOnlyButton.Checked)
                    {
                        criterios.Add(new QueryParameter(StringLookup.Get(2136729198)));
                    }
                    else
                    {
                        criterios.Add(new QueryParameter(StringLookup.Get(2136729281)));
                    }
                    criterios.Add(new QueryParameter(StringLookup.Get(2136731310) + award.AwardCode +
                        StringLookup.Get(2136731331) + award.AwardCode + StringLookup.Get(2136731385)));
                    logInLog = DatabaseManagement.CurrentDatabase.GetLog(criterios);
                }
                catch (Exception ex)
                {
                    LogWriter.Write(ex);
                }

                // A second log, for the ARRL-submitted query. It is also passed to every
                // GetBandCellStatus call, and a failure here leaves it empty.
                Log submittedLabelLog = new Log();
                try
                {
                    QueryParameters criterios = award.AwardSearchParameters.Clone();
                    criterios.Add(new QueryParameter(StringLookup.Get(2136731379)));
                    criterios.ArrlSubmitted();
                    submittedLabelLog = DatabaseManagement.CurrentDatabase.GetLog(criterios);
                }
                catch (Exception ex)
                {
                    LogWriter.Write("RefreshControlEx2", ex);
                }

                // This single-entry list is handed unchanged to GetBandCellStatus for every band
                // cell.
                List<string> signsToCompare = new List<string>();
                signsToCompare.Add("%");

                foreach (Statistic stat in countryStatistics)
                {
                    // Inactive countries are included only while contextMenuItem1 is checked.
                    if (stat.TheCountry.Active || contextMenuItem1.Checked)
                    {
                        if (stat.TheCountry.ValidForDxcc)
                        {
                            // totalCount counts every eligible country before the worked-only
                            // filter. It therefore becomes the denominator of summaryLabel even
                            // when fewer rows are shown.
                            totalCount++;
                            // When worked-only is off, a country with no worked band still gets a
                            // row, but no counter below other than totalCount changes for it.
                            if (!workedOnlyButton.Checked || stat.Worked)
                            {
                                // inLog reflects only the selected bands, while the filter above
                                // uses stat.Worked. A country worked only on unselected bands gets
                                // a row but does not raise workedCount.
                                bool inLog = false;
                                // Add row for the country
                                int rowIndex = awardGrid.Rows.Add();
                                awardGrid.Rows[rowIndex].Tag = stat;
                                awardGrid.Rows[rowIndex].Cells["chCountry"].Value = stat.TheCountry.CountryName;
                                // A non-numeric DXCC leaves the cell empty instead of failing
                                // int.Parse.
                                if (Functions.IsNumeric(stat.TheCountry.Dxcc))
                                {
                                    awardGrid.Rows[rowIndex].Cells["chDXCC"].Value = int.Parse(stat.TheCountry.Dxcc);
                                }
                                awardGrid.Rows[rowIndex].Cells["chPFX"].Value = stat.TheCountry.ArrlPrefix;

                                QSO lastQSO = null;
                                ReceivedStatusEnum receivedStatus2 = ReceivedStatusEnum.Invalid; // Valor máx
                                bool isAnyQSL = false;
                                bool isNonStandardValue = false;
                                // Only worked bands get text, colours and a Tag. Unworked bands
                                // keep the empty default cell.
                                foreach (string band in selectedBands)
                                {
                                    Color bcBack = Color.White;
                                    Color bcFore = Color.Black;
                                    string strReceivedStatus2;

                                    Band byBand = stat.TheBands.GetBand(band);
                                    if (byBand.Worked)
                                    {
                                        inLog = true;
                                        // GetBandCellStatus supplies the colours, the status text
                                        // and the last QSO through out parameters, using both logs
                                        // and this row's index.
                                        GetBandCellStatus(byBand.WorkedStatus.Mixed.QslAndLotwRcvdStatus, logInLog,
                                            submittedLabelLog, false, stat.TheCountry.Dxcc, band, signsToCompare, rowIndex,
                                            out bcFore, out bcBack, out strReceivedStatus2, out lastQSO);
                                        awardGrid.Rows[rowIndex].Cells[band].Value = strReceivedStatus2;

                                        awardGrid.Rows[rowIndex].Cells[band].Style.BackColor = bcBack;
                                        awardGrid.Rows[rowIndex].Cells[band].Style.ForeColor = bcFore;
                                        awardGrid.Rows[rowIndex].Cells[band].Tag = byBand;

                                        // The row index, the last QSO and the status text go to
                                        // the QSO list helper for each worked band.
                                        _dataGridViewLogQsoList_AutoAddQsoToGridView(rowIndex, lastQSO, strReceivedStatus2);

                                        // "N" and "V" are recorded as flags, and any other text is
                                        // ranked through the enum. A single "N" band later
                                        // outranks everything else for the whole country.
                                        if (strReceivedStatus2 == "N")
                                        {
                                            isNonStandardValue = true;
                                        }
                                        else if (strReceivedStatus2 == "V")
                                        {
                                            isAnyQSL = true;
                                        }
                                        else
                                        {
                                            // Text that matches none of the four lookup strings
                                            // stays Invalid. It then never lowers receivedStatus2.
                                            ReceivedStatusEnum receivedStatus = ReceivedStatusEnum.Invalid;
                                            if (strReceivedStatus2 == StringLookup.Get(2136729416))
                                            {
                                                receivedStatus = ReceivedStatusEnum.Confirmed;
                                            }
                                            else if (strReceivedStatus2 == StringLookup.Get(2136731437))
                                            {
                                                receivedStatus = ReceivedStatusEnum.Requested;
                                            }
                                            else if (strReceivedStatus2 == StringLookup.Get(2136729099))
                                            {
                                                receivedStatus = ReceivedStatusEnum.Worked;
                                            }
                                            else if (strReceivedStatus2 == StringLookup.Get(2136728051))
                                            {
                                                receivedStatus = ReceivedStatusEnum.Unworked;
                                            }
                                            // Keeps the enum member with the lowest underlying
                                            // value across the country's bands. The country's
                                            // bucket is therefore decided by its lowest-valued
                                            // status, not by the last band seen.
                                            if (receivedStatus < receivedStatus2)
                                            {
                                                receivedStatus2 = receivedStatus;
                                            }
                                        }
                                    }
                                }
                                // A country counts as worked once, however many selected bands
                                // were worked.
                                if (inLog)
                                {
                                    workedCount++;
                                }
                                // Each country lands in at most one bucket. "N" on any band goes
                                // to pendingCount, otherwise "V" on any band goes to
                                // pendingCount2, and otherwise the lowest ranked status decides. A
                                // country with one "V" band and one confirmed band counts only in
                                // pendingCount2.
                                if (isNonStandardValue)
                                {
                                    pendingCount++;
                                }
                                else if (isAnyQSL)
                                {
                                    pendingCount2++;
                                }
                                else
                                {
                                    // An Invalid result, for example with no worked selected band
                                    // or only unrecognised texts, matches no case and is counted
                                    // nowhere.
                                    switch (receivedStatus2)
                                    {
                                        case ReceivedStatusEnum.Confirmed:
                                            confirmedCount++;
                                            break;
                                        case ReceivedStatusEnum.Requested:
                                            confirmedCount2++;
                                            break;
                                        case ReceivedStatusEnum.Worked:
                                            bandCount++;
                                            break;
                                        case ReceivedStatusEnum.Unworked:
                                            modeCount++;
                                            break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception here stops the row walk, but the finally block still resumes layout
                // and shows the partial counts.
                LogWriter.Write(ex);
            }
            finally
            {
                awardGrid.ResumeLayout();

                // summaryLabel is worked over total eligible countries, and every other label is
                // its bucket over workedCount. The pairing is as written: confirmedLabel2 shows
                // confirmedCount, confirmedLabel shows confirmedCount2, bandLabel shows the Worked
                // bucket and neededLabel the Unworked bucket.
                summaryLabel.Text = workedCount.ToString() + " / " + totalCount.ToString();
                confirmedLabel2.Text = confirmedCount.ToString() + " / " + workedCount.ToString();
                confirmedLabel.Text = confirmedCount2.ToString() + " / " + workedCount.ToString();
                bandLabel.Text = bandCount.ToString() + " / " + workedCount.ToString();
                pendingLabel.Text = pendingCount2.ToString() + " / " + workedCount.ToString();
                pendingLabel2.Text = pendingCount.ToString() + " / " + workedCount.ToString();
                neededLabel.Text = modeCount.ToString() + " / " + workedCount.ToString();
            }
        }
    }
}
