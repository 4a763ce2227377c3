/*
 * Builds the CW award grid: it resets the tally fields, adds one column per band that appears both
 * in the award's pipe-separated band list and in the user's selected statistic bands, and loads
 * the award's QSOs into an AwardStatistics collection. For each statistic row it fills the CW band
 * cells through ResolveCellStatus and UpdateSubmissionRow, then folds the per-band results into a
 * single bucket for that key. A second query collects ARRL-submitted CW contacts, and
 * ResolveCellStatus receives it together with the user log. The finally block always writes the
 * tallies to the summary labels, even after a failure.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using GalvoTra.Storage;

namespace AwardControl
{
    public partial class WazAwardControl : BaseControl
    {
        private void LoadCwGrid()
        {
            try
            {
                // The counters are reset on every load, so the labels always show the tallies from
                // this pass only. If an exception cuts the pass short, the labels show whatever
                // was counted before it.
                KeyCount = 0;
                ReceivedBandCount = 0;
                NotReceivedCount = 0;
                PartialCount = 0;
                confirmedCount = 0;
                AwaitingCount = 0;
                startYear = 0;
                WorkedCount = 0;

                var selectedBands = new List<string>();
                // Band columns follow the order of award.Band. A band in that list is dropped when
                // the user's selected statistic bands don't contain it.
                foreach (string b in award.Band.Split('|'))
                {
                    if (Storage.TheUserConfiguration.SelectedStatisticBand.Contains(b))
                        selectedBands.Add(b);
                }

                // Layout is suspended while the columns and rows are rebuilt. The finally block
                // resumes it even when an exception is thrown.
                awardGrid.SuspendLayout();
                awardGrid.Rows.Clear();
                awardGrid.Columns.Clear();
                awardGrid.Columns.Add("Key", "Key");
                awardGrid.Columns.Add("Description", "Description");

                foreach (string mc in selectedBands)
                {
                    awardGrid.Columns.Add(mc, mc);
                    awardGrid.Columns[mc].Width = 35;
                    awardGrid.Columns[mc].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                }

                awardGrid.Columns.Add("Total CW", "Total CW");
                awardGrid.Columns.Add("Total Confirmed CW", "Total Confirmed CW");
                awardGrid.Columns.Add("Total Worked CW", "Total Worked CW");
                var zoneColumn = new DataGridViewCheckBoxColumn()
                {
                    HeaderText = "In Zone",
                    Name = "In Zone",
                    AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells,
                    FlatStyle = FlatStyle.Standard,
                    ThreeState = false,
                    CellTemplate = new DataGridViewCheckBoxCell(),
                    TrueValue = true,
                    FalseValue = false,
                    Tag = null,
                    ReadOnly = false,
                };
                awardGrid.Columns.Add(zoneColumn);
                awardGrid.AutoResizeRows();

                #region Do the Work

                //Get the award's contacts from the user's log
                Log userLog = new Log();

                try
                {
                    // The search parameters are cloned so that running this query leaves the
                    // award's own parameters unchanged.
                    QueryParameters qp = award.AwardSearchParameters.Clone();
                    userLog = DatabaseManagement.CurrentDatabase.GetLog(qp);

                    // statistics is only replaced after GetLog succeeds. If the query throws, the
                    // loop below walks whatever statistics already held, and userLog stays the
                    // empty Log created above.
                    statistics = new AwardStatistics(Descriptions);
                    foreach (QSO r in userLog)
                        statistics.AddKeyBand(r.Band, r.Mode, r.QslRcvd, r.EqslQslRcvd, r.LotwQslRcvd, r.QslSent, r.EqslQslSent, r.LotwQslSent, r.Cqz.ToString(), r.GetSubmissionStatus(SubmissionTypeEnum.ARRL), Descriptions);
                }
                catch (Exception ex)
                {
                    LogWriter.Write("awards_001", ex);
                }

                //Determine which of the CW contacts got submitted to Arrl.
                Log arrlLog = new Log();
                try
                {
                    // A separate clone is narrowed to CW contacts submitted to ARRL. The award's
                    // parameters and the first query are left as they were.
                    QueryParameters arrlParms = award.AwardSearchParameters.Clone();
                    arrlParms.Add(new QueryParameter("include-arrl-submitted"));
                    arrlParms.AddCWSearch();
                    arrlParms.ArrlSubmitted();
                    arrlLog = DatabaseManagement.CurrentDatabase.GetLog(arrlParms);
                }
                catch (Exception ex)
                {
                    LogWriter.Write("awards_002", ex);
                }

                //Now that we have all the data, move it to the grid.
                List<string> csc = new List<string> { "need" };

                foreach (AwardStatistic stat in statistics)
                {
                    // Every statistic with a non-empty key counts toward the total, including rows
                    // the worked-only filter skips below. So with 40 keys and 12 worked, the
                    // summary reads "12 of 40".
                    if (stat.Key != string.Empty)
                        KeyCount++;

                    // With worked-only on, keys without a CW contact get no row and reach none of
                    // the status counters.
                    if (workedOnlyButton.Checked && !stat.WorkedStatus.Cw.Worked)
                        continue;

                    int r = awardGrid.Rows.Add();

                    bool workedInBandCW = false;

                    awardGrid.Rows[r].Tag = stat;
                    awardGrid.Rows[r].Cells["Key"].Value = stat.Key.ToUpper().Trim();
                    awardGrid.Rows[r].Cells["Description"].Value = stat.Description;

                    // A description that isn't among the known Descriptions values is shown white
                    // on red to flag it.
                    if (!Descriptions.ContainsValue(stat.Description))
                    {
                        awardGrid.Rows[r].Cells["Description"].Style.BackColor = Color.Red;
                        awardGrid.Rows[r].Cells["Description"].Style.ForeColor = Color.White;
                    }

                    QSO qsoMostInformationalOrSpecial = null;
                    ReceivedStatusEnum statusBestInBand = ReceivedStatusEnum.Unworked;

                    bool containsUnconfirmedInBand = false;
                    bool containsInformationalInBand = false;

                    foreach (string b in selectedBands)
                    {
                        Color backColor = Color.White;
                        Color foreColor = Color.Black;
                        string contentToAdd = string.Empty;

                        #region CW

                        Band band = stat.TheBands.GetBand(b);

                        // Bands without a CW contact leave their cell empty. They don't count as
                        // worked for this key and don't affect the status ranking.
                        if (!band.TheModes.WorkedCW()) continue;

                        workedInBandCW = true;

                        // ResolveCellStatus supplies the cell text, its colours and the QSO that
                        // UpdateSubmissionRow then uses for this band.
                        ResolveCellStatus(band.WorkedStatus.Cw.QslAndLotwRcvdStatus,
                            userLog, arrlLog, false,
                            stat.Key, b,
                            csc, r, out foreColor, out backColor, out contentToAdd,
                            out qsoMostInformationalOrSpecial);

                        awardGrid.Rows[r].Cells[b].Value = contentToAdd;
                        awardGrid.Rows[r].Cells[b].Style.BackColor = backColor;
                        awardGrid.Rows[r].Cells[b].Style.ForeColor = foreColor;
                        awardGrid.Rows[r].Cells[b].Tag = band;

                        //set the statistics in the grid for this band.
                        UpdateSubmissionRow(r, qsoMostInformationalOrSpecial, contentToAdd);

                        // "no-qsl" and "unconfirmed" cells set flags and skip the ranking. These
                        // flags take precedence over the best status when the key is tallied.
                        if (contentToAdd == "no-qsl")
                        {
                            containsInformationalInBand = true;
                            continue;
                        }

                        if (contentToAdd == "unconfirmed")
                        {
                            containsUnconfirmedInBand = true;
                            continue;
                        }

                        // Text that matches none of the known values leaves tempStatus as
                        // Unworked. The comparison below then never lets it replace the current
                        // best.
                        ReceivedStatusEnum tempStatus = ReceivedStatusEnum.Unworked;

                        if (contentToAdd == "worked")
                            tempStatus = ReceivedStatusEnum.Worked;
                        else if (contentToAdd == "confirmed")
                            tempStatus = ReceivedStatusEnum.Confirmed;
                        else if (contentToAdd == "validated")
                            tempStatus = ReceivedStatusEnum.Verified;
                        else if (contentToAdd == "conflict")
                            tempStatus = ReceivedStatusEnum.Requested;

                        // The lowest-valued status seen so far is kept. A band replaces it only
                        // when its enum value is strictly smaller than both Unworked and any
                        // status kept from an earlier band.
                        if (tempStatus >= statusBestInBand)
                            continue;

                        statusBestInBand = tempStatus;

                        #endregion CW
                    }

                    if (stat.Key != string.Empty)
                    {
                        // A key counts as worked when at least one selected band had a CW contact,
                        // whatever its confirmation state.
                        if (workedInBandCW)
                            WorkedCount++;

                        // Each key lands in only one bucket. The informational flag wins first,
                        // then the unconfirmed flag, and otherwise the best band status picks the
                        // counter. For example, a key with one "no-qsl" band and one "validated"
                        // band adds to startYear only.
                        if (containsInformationalInBand)
                            startYear++;
                        else if (containsUnconfirmedInBand)
                            AwaitingCount++;
                        else
                        {
                            // A best status still at Unworked matches no case, so the key adds to
                            // none of these four counters.
                            switch (statusBestInBand)
                            {
                                case ReceivedStatusEnum.Worked:
                                    confirmedCount++;
                                    break;

                                case ReceivedStatusEnum.Confirmed:
                                    PartialCount++;
                                    break;

                                case ReceivedStatusEnum.Verified:
                                    ReceivedBandCount++;
                                    break;

                                case ReceivedStatusEnum.Requested:
                                    NotReceivedCount++;
                                    break;
                            }
                        }
                    }
                }

                #endregion Do the Work
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
            finally
            {
                awardGrid.ResumeLayout();
                // The summary turns red when more keys were found than there are known
                // descriptions.
                summaryLabel.Text = WorkedCount.ToString() + " of " + KeyCount.ToString();

                if (KeyCount > Descriptions.Count)
                    summaryLabel.ForeColor = Color.Red;
                else
                    summaryLabel.ForeColor = SystemColors.ControlText;

                // Each status label is shown as a count out of the keys worked in CW.
                confirmedLabel.Text = confirmedCount.ToString() + " of " + WorkedCount.ToString();
                PartialLabel.Text = PartialCount.ToString() + " of " + WorkedCount.ToString();
                receivedLabel.Text = ReceivedBandCount.ToString() + " of " + WorkedCount.ToString();
                workedLabel.Text = AwaitingCount.ToString() + " of " + WorkedCount.ToString();
                ExemptLabel.Text = startYear.ToString() + " of " + WorkedCount.ToString();
                NotReceivedLabel.Text = NotReceivedCount.ToString() + " of " + WorkedCount.ToString();
            }
        }
    }
}
