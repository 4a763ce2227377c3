/*
 * Builds a CW-only award grid. It reads the log through the award's search parameters, groups the
 * QSOs into award statistics by key and band, and writes one row per key with a status symbol for
 * each selected band. A second query fetches QSOs that are ARRL-submitted but have no paper QSL or
 * eQSL confirmation. Both logs go to FillGrid, which picks each cell's symbol, colours and QSO,
 * and then PopulateQsoRow fills the rest of the row. The symbols are tallied into shared counter
 * fields, which the finally block turns into the summary labels.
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
    public partial class WacAwardControl : BaseControl
    {
        /// <summary>
        /// Rebuilds the grid from scratch on every call. Layout is suspended while rows are added
        /// and resumed in the finally block, which also refreshes the labels when loading stops
        /// part way with an exception.
        /// </summary>
        private void LoadCwGrid()
        {
            try
            {
                // These fields build up across the row loop below, so they are reset here to keep
                // a reload from adding to the previous totals.
                keyCount = 0;
                requestedCount = 0;
                unconfirmedCount = 0;
                status1Count = 0;
                confirmedCount = 0;
                TotalSlots = 0;
                ModeSlots = 0;
                totalCount = 0;

                DataGridViewCheckBoxColumn check;

                int i;
                ReceivedStatusEnum rec;
                string possible;
                List<string> valid = new List<string>();
                // A band gets a column only if it is in the award's pipe-separated band list and
                // also in the user's statistics bands. For example, an award list of "80M|40M|20M"
                // with 40M and 20M selected gives two band columns, 40M then 20M.
                foreach (string band in award.Band.Split('|'))
                {
                    if (Storage.TheUserConfiguration.SelectedStatisticBand.Contains(band))
                    {
                        valid.Add(band);
                    }
                }

                resultsGrid.SuspendLayout();
                // Columns are cleared as well as rows, because the set of band columns can change
                // between calls.
                resultsGrid.Rows.Clear();
                resultsGrid.Columns.Clear();

                resultsGrid.Columns.Add("key", "Key");
                resultsGrid.Columns.Add("name", "name");
                foreach (string band in valid)
                {
                    // Each band column is named after its band string, so cells are later
                    // addressed by the same strings from the valid list.
                    resultsGrid.Columns.Add(band, band);
                    resultsGrid.Columns[band].Width = 35;
                    resultsGrid.Columns[band].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                }
                resultsGrid.Columns.Add("state_rcvd", "state_rcvd");
                resultsGrid.Columns.Add("state_sent", "state_sent");
                resultsGrid.Columns.Add("district_sent", "district");
                // Unlike the text columns, Rare is an editable two-state checkbox column.
                check = new DataGridViewCheckBoxColumn();
                check.HeaderText = "Rare";
                check.Name = "Rare";
                check.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
                check.FlatStyle = FlatStyle.Standard;
                check.ThreeState = false;
                check.CellTemplate = new DataGridViewCheckBoxCell();
                check.TrueValue = true;
                check.FalseValue = false;
                check.Tag = null;
                check.ReadOnly = false;
                resultsGrid.Columns.Add(check);

                resultsGrid.AutoResizeRows();
                Log localLogFile = new Log();
                try
                {
                    // Each of the two queries starts from its own Clone of the award's search
                    // parameters.
                    QueryParameters parameters = award.AwardSearchParameters.Clone();
                    localLogFile = DatabaseManagement.CurrentDatabase.GetLog(parameters);

                    // A new statistics object is made on each call and fed every QSO's band, mode,
                    // paper, eQSL and LoTW received and sent flags, continent and ARRL submission
                    // status.
                    awardStatistics = new AwardStatistics(descriptions);
                    foreach (QSO qso in localLogFile)
                    {
                        awardStatistics.AddKeyBand(
                            qso.Band,
                            qso.Mode,
                            qso.QslRcvd,
                            qso.EqslQslRcvd,
                            qso.LotwQslRcvd,
                            qso.QslSent,
                            qso.EqslQslSent,
                            qso.LotwQslSent,
                            qso.Cont.ToString(),
                            qso.GetSubmissionStatus(SubmissionTypeEnum.ARRL),
                            descriptions);
                    }
                }
                catch (Exception exception)
                {
                    // If the main query fails, the error is logged and the method carries on,
                    // building rows from whatever awardStatistics holds.
                    LogWriter.Write("WAC.RefreshView", exception);
                }
                Log notConfirmed = new Log();
                try
                {
                    QueryParameters parameter = award.AwardSearchParameters.Clone();
                    // This SQL fragment keeps QSOs with no paper QSL received and no eQSL
                    // confirmation. The CW and ARRL-submitted filters narrow it further, and the
                    // result is passed to FillGrid together with the full log.
                    parameter.Add(new QueryParameter("AND QSL_RCVD = 'N' AND EQSL_QSL_RCVD <> 'Y'"));
                    parameter.AddCWSearch();
                    parameter.ArrlSubmitted();
                    notConfirmed = DatabaseManagement.CurrentDatabase.GetLog(parameter);
                }
                catch (Exception exception)
                {
                    LogWriter.Write("WAC.RefreshView", exception);
                }
                List<string> alsoValid = new List<string>();
                // alsoValid limits the mode list that FillGrid works with to CW.
                alsoValid.Add("CW");
                for (i = 0; i < awardStatistics.Count; i++)
                {
                    // keyCount counts every non-empty key, including keys hidden by the toolbar
                    // filter. totalCount counts only displayed keys worked on CW in a selected
                    // band. For example, 7 keys of which 5 are worked gives a summary of "5/7".
                    if (awardStatistics[i].Key != string.Empty)
                    {
                        keyCount++;
                    }
                    // When toolButton1 is checked, only keys worked on CW get a row. Otherwise
                    // every statistics entry is shown.
                    if ((!toolButton1.Checked) || (awardStatistics[i].WorkedStatus.Cw.Worked))
                    {
                        int row = resultsGrid.Rows.Add();
                        bool worked = false;
                        // The row Tag holds the statistics entry, and each band cell's Tag holds
                        // its Band. This lets other code reach the data behind a row or cell.
                        resultsGrid.Rows[row].Tag = awardStatistics[i];
                        resultsGrid.Rows[row].Cells["key"].Value = awardStatistics[i].Key.ToUpper().Trim();
                        resultsGrid.Rows[row].Cells["name"].Value = awardStatistics[i].Description;
                        // A description that is not among the known description values is shown
                        // white on red.
                        if (!descriptions.ContainsValue(awardStatistics[i].Description))
                        {
                            resultsGrid.Rows[row].Cells["name"].Style.BackColor = Color.Red;
                            resultsGrid.Rows[row].Cells["name"].Style.ForeColor = Color.White;
                        }

                        QSO qso = null;
                        // rec starts at Invalid and is replaced only by a status with a lower enum
                        // value. After the band loop it therefore holds the lowest-valued status
                        // among the worked bands. It stays Invalid when no band gave one of the
                        // four mapped symbols.
                        rec = ReceivedStatusEnum.Invalid;
                        bool atLeastOneArrlPending = false;
                        bool atLeastOneArrlRejected = false;
                        foreach (string band in valid)
                        {
                            Color backColor = Color.White;
                            Color foreColor = Color.Black;
                            possible = string.Empty;
                            Band wacBand = awardStatistics[i].TheBands.GetBand(band);
                            // A band with no CW contact keeps an empty cell and has no effect on
                            // this row's flags or status.
                            if (wacBand.TheModes.WorkedCW())
                            {
                                worked = true;
                                // FillGrid returns the cell symbol in possible, the cell colours,
                                // and the QSO that PopulateQsoRow uses for the row's other cells.
                                FillGrid(
                                    wacBand.WorkedStatus.Cw.QslAndLotwRcvdStatus,
                                    localLogFile,
                                    notConfirmed,
                                    false,
                                    awardStatistics[i].Key,
                                    band,
                                    alsoValid,
                                    row,
                                    out foreColor,
                                    out backColor,
                                    out possible,
                                    out qso);
                                resultsGrid.Rows[row].Cells[band].Value = possible;
                                resultsGrid.Rows[row].Cells[band].Style.BackColor = backColor;
                                resultsGrid.Rows[row].Cells[band].Style.ForeColor = foreColor;
                                resultsGrid.Rows[row].Cells[band].Tag = wacBand;
                                PopulateQsoRow(row, qso, possible);
                                // "P" and "R" only set flags. Other symbols map to a status: "*"
                                // to Confirmed, "x" to Requested, "~" to Worked and "-" to
                                // Unworked. Any other symbol is ignored.
                                switch (possible)
                                {
                                    case "P":
                                        {
                                            atLeastOneArrlPending = true;
                                            break;
                                        }
                                    case "R":
                                        {
                                            atLeastOneArrlRejected = true;
                                            break;
                                        }
                                    default:
                                        {
                                            ReceivedStatusEnum tryStatus = ReceivedStatusEnum.Invalid;
                                            switch (possible)
                                            {
                                                case "*":
                                                    {
                                                        tryStatus = ReceivedStatusEnum.Confirmed;
                                                        if (tryStatus < rec)
                                                        {
                                                            //Found a better status match, use that instead
                                                            rec = tryStatus;
                                                        }
                                                        break;
                                                    }
                                                case "x":
                                                    {
                                                        tryStatus = ReceivedStatusEnum.Requested;
                                                        if (tryStatus < rec)
                                                        {
                                                            //Found a better status match, use that instead
                                                            rec = tryStatus;
                                                        }
                                                        break;
                                                    }
                                                case "~":
                                                    {
                                                        tryStatus = ReceivedStatusEnum.Worked;
                                                        if (tryStatus < rec)
                                                        {
                                                            //Found a better status match, use that instead
                                                            rec = tryStatus;
                                                        }
                                                        break;
                                                    }
                                                case "-":
                                                    {
                                                        tryStatus = ReceivedStatusEnum.Unworked;
                                                        if (tryStatus < rec)
                                                        {
                                                            //Found a better status match, use that instead
                                                            rec = tryStatus;
                                                        }
                                                        break;
                                                    }
                                                default:
                                                    break;
                                            }
                                            break;
                                        }
                                }
                            }
                        }
                        // Rows with an empty key are displayed but left out of every count.
                        if (awardStatistics[i].Key != string.Empty)
                        {
                            if (worked)
                            {
                                totalCount++;
                            }

                            // A key falls into at most one bucket, in priority order: any "R" band
                            // goes to ModeSlots, else any "P" band goes to TotalSlots, else the
                            // bucket follows rec. A key whose bands show "*" and "P" is therefore
                            // counted in TotalSlots, not as confirmed.
                            if (atLeastOneArrlRejected)
                            {
                                ModeSlots++;
                            }
                            else
                            {
                                if (atLeastOneArrlPending)
                                {
                                    TotalSlots++;
                                }
                                else
                                {
                                    // As written, Requested increments status1Count and Worked
                                    // increments requestedCount. A key whose rec stayed Invalid
                                    // adds to none of these counters.
                                    switch (rec)
                                    {
                                        case ReceivedStatusEnum.Confirmed:
                                            confirmedCount++;
                                            break;
                                        case ReceivedStatusEnum.Requested:
                                            status1Count++;
                                            break;
                                        case ReceivedStatusEnum.Worked:
                                            requestedCount++;
                                            break;
                                        case ReceivedStatusEnum.Unworked:
                                            unconfirmedCount++;
                                            break;
                                        default:
                                            break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
            finally
            {
                resultsGrid.ResumeLayout();
                // The summary shows worked, displayed keys over all non-empty keys.
                summaryLabel.Text = totalCount.ToString() + "/" + keyCount.ToString();

                // The summary turns red when more non-empty keys were found than there are known
                // descriptions.
                if (keyCount > descriptions.Count)
                {
                    summaryLabel.ForeColor = Color.Red;
                }
                else
                {
                    summaryLabel.ForeColor = SystemColors.ControlText;
                }

                // Each label shows its bucket count over totalCount, written as count/total.
                infoLabel11.Text = confirmedCount.ToString() + "/" + totalCount.ToString();
                infoLabel15.Text = status1Count.ToString() + "/" + totalCount.ToString();
                requestedLabel.Text = requestedCount.ToString() + "/" + totalCount.ToString();
                TotalSlotsLabel.Text = TotalSlots.ToString() + "/" + totalCount.ToString();
                ModeSlotsLabel.Text = ModeSlots.ToString() + "/" + totalCount.ToString();
                unconfirmedLabel.Text = unconfirmedCount.ToString() + "/" + totalCount.ToString();
            }
        }
    }
}
