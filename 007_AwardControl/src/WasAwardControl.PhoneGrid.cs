/*
 * Fills ResultsGrid with one row per state statistic, showing per-band phone confirmation status,
 * and updates the summary labels with counts. It reads the award's QSOs into an AwardStatistics,
 * queries a second phone and ARRL-submitted log, and then walks the statistics row by row.
 * ResolveBandStatus chooses each band cell's text and colours, and DataAdditionHelper fills in the
 * rest of the row. Counter fields are reset at the start, updated per row, and shown in the
 * finally block, so the labels change even if loading fails partway.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GalvoTra;
using GalvoTra.Common;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Storage;
using RSTControl;

namespace AwardControl
{
    public partial class WasAwardControl : BaseControl
    {
        /// <summary>
        /// Rebuilds the grid and every counter from scratch, so it can be called again after the
        /// mode, the band selection or the worked-only filter changes.
        /// </summary>
        private void LoadPhoneGrid()
        {
            try
            {
                // All eight counters are fields read by the finally block, so they are cleared
                // before anything that can throw.
                keyCount = 0;
                pendingCount = 0;
                WorkedCount = 0;
                TotalCount = 0;
                CwWorkedCount = 0;
                PhoneWorkedCount = 0;
                DigitalWorkedCount = 0;
                ApprovedAwardCount = 0;

                ReceivedStatusEnum rs;
                DataGridViewCheckBoxColumn dgvcbc;
                int i;
                ReceivedStatusEnum bestQsl = ReceivedStatusEnum.Unworked;
                string upperBands;
                List<string> bands = new List<string>();
                // Keeps the award's pipe-separated bands, in the award's order, that
                // SelectedStatisticBand.Contains reports. For example, with "20M|40M|6M" where
                // only 20M and 40M are selected, the grid gets columns 20M and 40M.
                foreach (string band in award.Band.Split('|'))
                {
                    if (Storage.TheUserConfiguration.SelectedStatisticBand.Contains(band))
                    {
                        bands.Add(band);
                    }
                }

                // Layout stays suspended until the finally block, so a failure partway still
                // resumes it.
                ResultsGrid.SuspendLayout();
                ResultsGrid.Rows.Clear();
                ResultsGrid.Columns.Clear();
                // Column names here are used as cell keys below, such as Cells["State"] and
                // Cells[bnd], so a band named like a fixed column would clash.
                ResultsGrid.Columns.Add("State", "State");


                ResultsGrid.Columns.Add("DXCCName", "DXCCName");

                foreach (string bnd in bands)
                {
                    ResultsGrid.Columns.Add(bnd, bnd);
                    ResultsGrid.Columns[bnd].Width = 35;
                    ResultsGrid.Columns[bnd].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                }

                ResultsGrid.Columns.Add("Total", "Total");
                ResultsGrid.Columns.Add("Spotted", "Spotted");
                ResultsGrid.Columns.Add("Progress", "%");
                dgvcbc = new DataGridViewCheckBoxColumn();
                dgvcbc.HeaderText = "Band Plan";
                dgvcbc.Name = "Band Plan";
                dgvcbc.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
                dgvcbc.FlatStyle = FlatStyle.Standard;
                dgvcbc.ThreeState = false;
                dgvcbc.CellTemplate = new DataGridViewCheckBoxCell();
                dgvcbc.TrueValue = true;
                dgvcbc.FalseValue = false;
                dgvcbc.Tag = null;
                dgvcbc.ReadOnly = false;
                ResultsGrid.Columns.Add(dgvcbc);
                ResultsGrid.AutoResizeRows();

                #region GetWorkedEntires
                Log log = new Log();
                try
                {
                    // The shared search parameters are cloned so adding the mode filter does not
                    // change the award's own parameters.
                    QueryParameters qps = award.AwardSearchParameters.Clone();
                    // An empty mode selector adds no filter, so every mode is counted.
                    if (!string.IsNullOrEmpty(ModeSelector.Text))
                    {
                        qps.Add(new QueryParameter("Mode", "Mode", "=", ModeSelector.Text));
                    }
                    log = DatabaseManagement.CurrentDatabase.GetLog(qps);
                    #region Workedentries
                    // Statistics are rebuilt from the state list, and each QSO is then added with
                    // its band, mode, QSL, eQSL and LoTW flags, state and ARRL submission status.
                    statistics = new AwardStatistics(Storage.WasStates);
                    foreach (QSO qso in log)
                    {
                        statistics.AddKeyBand(
                                              qso.Band,
                                              qso.Mode,
                                              qso.QslRcvd,
                                              qso.EqslQslRcvd,
                                              qso.LotwQslRcvd,
                                              qso.QslSent,
                                              qso.EqslQslSent,
                                              qso.LotwQslSent,
                                              qso.State,
                                              qso.GetSubmissionStatus(SubmissionTypeEnum.ARRL),
                                              Storage.WasStates
                                              );
                    }
                    #endregion
                }
                catch (System.Exception exc)
                {
                    LogWriter.Write("WasAward Getworked", exc);
                }
                #endregion
                #region QSLs
                Log qslLog = new Log();
                try
                {
                    // A second query on a fresh clone selects phone QSOs that are ARRL-submitted;
                    // its result goes to ResolveBandStatus alongside the full log.
                    QueryParameters qps2 = award.AwardSearchParameters.Clone();
                    qps2.Add(new QueryParameter("Phone"));
                    qps2.AddPhoneSearch();
                    qps2.ArrlSubmitted();
                    // If this query throws, qslLog stays the empty Log created above and the grid
                    // is still built.
                    qslLog = DatabaseManagement.CurrentDatabase.GetLog(qps2);
                }
                catch (System.Exception exc)
                {
                    LogWriter.Write("WasAward GetQSLs", exc);
                }
                #endregion

                #region Country Loop
                Color rowBackColor;
                Color rowForeColor;
                QSO bestQso = null;
                bool rowHasQso;
                bool callInBandPlan;
                bool qsled;
                // One list is shared by every ResolveBandStatus call in all rows, so whatever it
                // collects carries over between rows and bands.
                List<string> spottedCallsigns = new List<string>();
                spottedCallsigns.Add("");
                foreach (AwardStatistic awardStat in statistics)
                {
                    // keyCount counts every non-empty key, whether or not the worked-only filter
                    // hides the row; it is the denominator of ReferenceLabel.
                    if (awardStat.Key != string.Empty)
                    {
                        keyCount++;
                    }
                    // With the worked-only button checked, only statistics with a worked phone
                    // status get a row.
                    if (!workedOnlyButton.Checked || awardStat.WorkedStatus.Phone.Worked)
                    {
                        rowHasQso = false;
                        i = ResultsGrid.Rows.Add();
                        // The row tag keeps the statistic itself, and each band cell's tag keeps
                        // its Band below.
                        ResultsGrid.Rows[i].Tag = awardStat;
                        ResultsGrid.Rows[i].Cells["State"].Value = awardStat.Key.ToUpper().Trim();
                        ResultsGrid.Rows[i].Cells["DXCCName"].Value = awardStat.Description;

                        // A description not found among the WAS state values is shown white on
                        // red.
                        if (!Storage.WasStates.ContainsValue(awardStat.Description))
                        {
                            ResultsGrid.Rows[i].Cells["DXCCName"].Style.BackColor = Color.Red;
                            ResultsGrid.Rows[i].Cells["DXCCName"].Style.ForeColor = Color.White;
                        }
                        // Per-row state is reset here because these variables are declared outside
                        // the loop.
                        bestQso = null;
                        bestQsl = ReceivedStatusEnum.Unworked;
                        qsled = false;
                        callInBandPlan = false;

                        #region Countries with Neccessary data
                        foreach (string bnd in bands)
                        {
                            rowBackColor = Color.White;
                            rowForeColor = Color.Black;
                            upperBands = string.Empty;

                            Band band = awardStat.TheBands.GetBand(bnd);
                            // Bands without a phone QSO get no cell value and leave all row flags
                            // untouched.
                            if (band.TheModes.WorkedPhone())
                            {
                                rowHasQso = true;
                                this.ResolveBandStatus(band.WorkedStatus.Phone.QslAndLotwRcvdStatus, log, qslLog, false, awardStat.Key,
                                                    bnd, spottedCallsigns, i, out rowForeColor, out rowBackColor,
                                                    out upperBands, out bestQso);

                                ResultsGrid.Rows[i].Cells[bnd].Value = upperBands;
                                ResultsGrid.Rows[i].Cells[bnd].Style.BackColor = rowBackColor;
                                ResultsGrid.Rows[i].Cells[bnd].Style.ForeColor = rowForeColor;
                                ResultsGrid.Rows[i].Cells[bnd].Tag = band;

                                DataAdditionHelper(i, bestQso, upperBands);

                                // "xxx" and "Qsled" set their row flags and skip the ranking for
                                // this band only, so the remaining bands are still examined.
                                if (upperBands == "xxx")
                                {
                                    callInBandPlan = true;
                                    continue;
                                }
                                if (upperBands == "Qsled")
                                {
                                    qsled = true;
                                    continue;
                                }
                                // The cell text maps to a status value: "Band" to Verified, "LoTW"
                                // to Submitted, "EQSL" to Confirmed, "QSL" to Requested. Any other
                                // text leaves Unworked, the same value bestQsl starts from.
                                rs = ReceivedStatusEnum.Unworked;
                                if (upperBands == "Band")
                                    rs = ReceivedStatusEnum.Verified;
                                if (upperBands == "LoTW")
                                    rs = ReceivedStatusEnum.Submitted;
                                if (upperBands == "EQSL")
                                    rs = ReceivedStatusEnum.Confirmed;
                                if (upperBands == "QSL")
                                    rs = ReceivedStatusEnum.Requested;
                                // The row keeps the smallest status value seen across its bands.
                                if (rs < bestQsl)
                                {
                                    bestQsl = rs;
                                }
                                #endregion bands.Key != string.empty
                            }
                        }
                        #region country row
                        // Rows with an empty key are displayed but never counted.
                        if (awardStat.Key != string.Empty)
                        {
                            if (rowHasQso)
                            {
                                WorkedCount++;
                            }
                            // Precedence is fixed: an "xxx" band counts the row only in
                            // TotalCount, otherwise a "Qsled" band counts it only in pendingCount,
                            // and only otherwise does bestQsl choose a counter. Each row is
                            // counted at most once among these.
                            if (callInBandPlan)
                            {
                                TotalCount++;
                            }
                            else if (qsled)
                            {
                                pendingCount++;
                            }
                            else
                            #region rowtag
                            {
                                // The status counters are read directly by the labels: Requested
                                // goes to ApprovedAwardCount, Verified to CwWorkedCount, Confirmed
                                // to DigitalWorkedCount and Submitted to PhoneWorkedCount.
                                // Unworked matches no case and is not counted.
                                switch (bestQsl)
                                {
                                    case ReceivedStatusEnum.Requested:
                                        ApprovedAwardCount++;
                                        break;

                                    case ReceivedStatusEnum.Verified:
                                        CwWorkedCount++;
                                        break;

                                    case ReceivedStatusEnum.Confirmed:
                                        DigitalWorkedCount++;
                                        break;

                                    case ReceivedStatusEnum.Submitted:
                                        PhoneWorkedCount++;
                                        break;
                                }
                            }
                            #endregion
                        }
                        #endregion bands.Key != string.empty
                    }
                }
                #endregion
            }
            catch (Exception exc)
            {
                // Any failure is logged and swallowed, and the finally block shows whatever counts
                // were reached.
                LogWriter.Write(exc);
            }
            finally
            {
                ResultsGrid.ResumeLayout();
                // For example, 12 worked of 50 keys gives "12" + Resource.StatesOf + "50".
                ReferenceLabel.Text = WorkedCount.ToString() + Resource.StatesOf + keyCount.ToString();
                // More keys than known WAS states turns the reference label red.
                if (keyCount > Storage.WasStates.Count)
                {
                    ReferenceLabel.ForeColor = Color.Red;
                }
                else
                {
                    ReferenceLabel.ForeColor = SystemColors.ControlText;
                }
                // Each remaining label shows its counter against WorkedCount, the rows with at
                // least one phone-worked band.
                CwCountLabel.Text = CwWorkedCount.ToString() + Resource.StatesOf + WorkedCount.ToString();
                DescriptionLabel.Text = PhoneWorkedCount.ToString() + Resource.StatesOf + WorkedCount.ToString();
                DigitalCountLabel.Text = DigitalWorkedCount.ToString() + Resource.StatesOf + WorkedCount.ToString();
                MinimumLabel.Text = pendingCount.ToString() + Resource.StatesOf + WorkedCount.ToString();
                AllWorkedLabel.Text = TotalCount.ToString() + Resource.StatesOf + WorkedCount.ToString();
                TotalWorkedLabel.Text = ApprovedAwardCount.ToString() + Resource.StatesOf + WorkedCount.ToString();
            }
        }
    }
}
