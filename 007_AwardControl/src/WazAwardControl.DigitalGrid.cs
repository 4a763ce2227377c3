/*
 * Rebuilds the award grid for digital-mode contacts and refreshes the summary labels from it.
 * LoadDigitalGrid resets the shared counters and rebuilds the columns. It then runs two database
 * queries from clones of the award's search parameters: all digital QSOs, and the ARRL-submitted
 * QSOs with mixed CQ zones. The first result feeds a new AwardStatistics, and each statistic
 * becomes a row whose band cells come from ResolveCellStatus and UpdateSubmissionRow. A per-row
 * best status picks which counter to bump, and the finally block resumes layout and writes the
 * labels even after an error.
 */
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using GalvoTra.Storage;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AwardControl
{
    public partial class WazAwardControl : BaseControl
    {
        /// <summary>
        /// The counters are fields that the finally block turns into label text, so they are zeroed
        /// first; without this, repeated loads would keep adding to the previous totals.
        /// </summary>
        private void LoadDigitalGrid()
        {
            try
            {

                KeyCount = 0;
                ReceivedBandCount = 0;
                NotReceivedCount = 0;
                PartialCount = 0;
                confirmedCount = 0;
                AwaitingCount = 0;
                startYear = 0;
                WorkedCount = 0;

                ReceivedStatusEnum bestStatus = ReceivedStatusEnum.Unworked;
                List<string> UserConfiugrationBand = new List<string>();

                // The award's bands are pipe-separated, and a band gets a column only if the
                // user's selected statistic bands also contain it, kept in the award's order.
                // Example: award "20M|40M|80M" with 20M and 80M selected gives two columns, 20M
                // then 80M.
                foreach (string bandeItem in award.Band.Split('|'))
                {
                    if (Storage.TheUserConfiguration.SelectedStatisticBand.Contains(bandeItem))
                    {
                        UserConfiugrationBand.Add(bandeItem);
                    }
                }

                // Send Signal that we are starting
                awardGrid.SuspendLayout();

                // Initialization 
                awardGrid.Rows.Clear();
                // Columns are cleared and rebuilt on every call because cells are later addressed
                // by column name, and those names must match exactly.
                awardGrid.Columns.Clear();
                awardGrid.Columns.Add(TranslateManager.PACKET.NAME, TranslateManager.PACKET.NAME);
                awardGrid.Columns.Add(TranslateManager.ARRLWAS.NAME, TranslateManager.ARRLWAS.NAME);
                foreach (string bandItem in UserConfiugrationBand)
                {
                    awardGrid.Columns.Add(bandItem, bandItem);
                    // Band columns are narrow and centred because each holds only a short status
                    // text.
                    awardGrid.Columns[bandItem].Width = 35;
                    awardGrid.Columns[bandItem].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                }
                awardGrid.Columns.Add(TranslateManager.WORKED.NAME, TranslateManager.WORKED.NAME);
                awardGrid.Columns.Add(TranslateManager.VERIFIED.NAME, TranslateManager.VERIFIED.NAME);
                awardGrid.Columns.Add(TranslateManager.MIXEDCQZONE.NAME, TranslateManager.TODO.NAME);
                // A two-state check box column whose TrueValue and FalseValue are plain bools and
                // which is explicitly left editable.
                DataGridViewCheckBoxColumn toDoColumn = new DataGridViewCheckBoxColumn();
                toDoColumn.HeaderText = TranslateManager.TODO.NAME;
                toDoColumn.Name = TranslateManager.TODO.NAME;
                toDoColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
                toDoColumn.FlatStyle = FlatStyle.Standard;
                toDoColumn.ThreeState = false;
                toDoColumn.CellTemplate = new DataGridViewCheckBoxCell();
                toDoColumn.TrueValue = true;
                toDoColumn.FalseValue = false;
                toDoColumn.Tag = null;
                toDoColumn.ReadOnly = false;
                awardGrid.Columns.Add(toDoColumn);


                awardGrid.AutoResizeRows(); // Adjust heights accordingly

                // Starts as an empty Log so that, if the query throws, ResolveCellStatus still
                // receives a log object instead of null.
                Log logRaw = new Log();
                try
                {
                    // The parameters are cloned so that adding the digital-mode search does not
                    // change the award's own stored search parameters.
                    QueryParameters queryParameters = award.AwardSearchParameters.Clone();
                    queryParameters.AddDigitalSearch(Storage.TheModeList);
                    logRaw = DatabaseManagement.CurrentDatabase.GetLog(queryParameters);
                    statistics = new AwardStatistics(Descriptions);
                    // Each QSO is added under its CQ zone as text, with its band, mode, paper,
                    // eQSL and LoTW received and sent flags, and its ARRL submission status.
                    foreach (QSO qso1 in logRaw)
                    {
                        statistics.AddKeyBand(qso1.Band, qso1.Mode, qso1.QslRcvd, qso1.EqslQslRcvd,
                            qso1.LotwQslRcvd, qso1.QslSent, qso1.EqslQslSent, qso1.LotwQslSent, qso1.Cqz.ToString(), qso1.GetSubmissionStatus(SubmissionTypeEnum.ARRL), Descriptions);
                    }
                }
                catch (Exception ex)
                {
                    // The failure is logged and swallowed so the grid is still built from whatever
                    // statistics exist.
                    LogWriter.Write("Error creating Workd Z statistic", ex);
                }
                Log logArrlSubmitted = new Log();
                try
                {
                    QueryParameters queryParameters = award.AwardSearchParameters.Clone();
                    queryParameters.AddDigitalSearch(Storage.TheModeList);
                    // This second query narrows the same digital search with the ":mixedCqZones"
                    // parameter and the ArrlSubmitted filter. Its result is passed to
                    // ResolveCellStatus beside the raw log.
                    queryParameters.Add(new QueryParameter(":mixedCqZones"));
                    queryParameters.ArrlSubmitted();
                    logArrlSubmitted = DatabaseManagement.CurrentDatabase.GetLog(queryParameters);
                }
                catch (Exception ex)
                {
                    LogWriter.Write("Error creating ArrlSubmitted Z statistic", ex);
                }

                // Add Keys
                foreach (AwardStatistic myKey in statistics)
                {
                    // Statistics with an empty key still get a row when shown, but they count
                    // toward neither KeyCount nor any status counter.
                    if (myKey.Key != string.Empty)
                    {
                        KeyCount++;
                    }

                    // With the worked-only button checked, unworked keys get no row at all.
                    // KeyCount is already incremented above, so the summary denominator still
                    // includes them.
                    if (!workedOnlyButton.Checked || myKey.WorkedStatus.Digital.Worked)
                    {
                        bool isParentAdded = false;
                        int rowindex = awardGrid.Rows.Add();
                        // The row Tag holds the statistic so that code holding only the row can
                        // reach its data.
                        awardGrid.Rows[rowindex].Tag = myKey;
                        awardGrid.Rows[rowindex].Cells[TranslateManager.PACKET.NAME].Value = myKey.Key.ToUpper().Trim();
                        awardGrid.Rows[rowindex].Cells[TranslateManager.ARRLWAS.NAME].Value = myKey.Description;
                        // A description missing from the Descriptions values is shown white on
                        // red.
                        if (!Descriptions.ContainsValue(myKey.Description))
                        {
                            awardGrid.Rows[rowindex].Cells[TranslateManager.ARRLWAS.NAME].Style.BackColor = Color.Red;
                            awardGrid.Rows[rowindex].Cells[TranslateManager.ARRLWAS.NAME].Style.ForeColor = Color.White;
                        }
                        List<string> CQZoneMixed = new List<string>();
                        CQZoneMixed.Add(TranslateManager.MIXEDCQZONE.NAME);
                        QSO curColl = null;
                        // The per-row state is reset here so that one row's best status or flags
                        // never leak into the next.
                        bestStatus = ReceivedStatusEnum.Unworked;
                        bool autoedit = false;
                        bool mixedCqzone = false;
                        foreach (string userConfigurationBand in UserConfiugrationBand)
                        {
                            Color backColor = Color.White;
                            Color foreColor = Color.Black;
                            string returnValue = string.Empty;
                            // Only bands worked in a digital mode fill their cell; the other band
                            // cells of the row stay empty and untagged.
                            Band bandData = myKey.TheBands.GetBand(userConfigurationBand);
                            if (bandData.TheModes.WorkedDigital())
                            {
                                isParentAdded = true;
                                // ResolveCellStatus works from the band's combined QSL/LoTW
                                // received status, both logs, the key, the band and the row. It
                                // returns the cell text, its colours and a QSO, which goes on to
                                // UpdateSubmissionRow.
                                ResolveCellStatus(bandData.WorkedStatus.Digital.QslAndLotwRcvdStatus,
                                    logRaw, logArrlSubmitted, false, myKey.Key, userConfigurationBand,
                                    CQZoneMixed, rowindex, out foreColor, out backColor, out returnValue, out curColl);

                                awardGrid.Rows[rowindex].Cells[userConfigurationBand].Value = returnValue;
                                awardGrid.Rows[rowindex].Cells[userConfigurationBand].Style.BackColor = backColor;
                                awardGrid.Rows[rowindex].Cells[userConfigurationBand].Style.ForeColor = foreColor;


                                awardGrid.Rows[rowindex].Cells[userConfigurationBand].Tag = bandData;

                                UpdateSubmissionRow(rowindex, curColl, returnValue);

                                // A SENTBUTUNMATCHED or SENTVIALOTW cell only sets a row flag and
                                // skips ranking. Those flags later take precedence over bestStatus
                                // when counting.
                                if (returnValue == TranslateManager.SENTBUTUNMATCHED.NAME)
                                {
                                    mixedCqzone = true;
                                    continue;
                                }
                                else if (returnValue == TranslateManager.SENTVIALOTW.NAME)
                                {
                                    autoedit = true;
                                    continue;
                                }

                                ReceivedStatusEnum localStatus = ReceivedStatusEnum.Unworked;

                                // Text outside these four cases leaves localStatus at Unworked, so
                                // that band cannot improve the row.
                                switch (returnValue)
                                {
                                    case var value when value == TranslateManager.ALREADYWORKED.NAME:
                                        localStatus = ReceivedStatusEnum.Confirmed; break;
                                    case var value when value == TranslateManager.MAILEDTOUS.NAME:
                                        localStatus = ReceivedStatusEnum.Verified; break;
                                    case var value when value == TranslateManager.SENTELECTRONIC.NAME:
                                        localStatus = ReceivedStatusEnum.Submitted; break;
                                    case var value when value == TranslateManager.NEEDONLYCALL.NAME:
                                        localStatus = ReceivedStatusEnum.Requested; break;
                                }

                                // The smallest underlying enum value wins, so the enum's
                                // declaration order decides precedence. A status equal to or above
                                // Unworked never replaces the starting value.
                                if (localStatus < bestStatus)
                                {
                                    bestStatus = localStatus;
                                }
                            }
                        }

                        if (myKey.Key != string.Empty)
                        {
                            if (isParentAdded)
                            {
                                WorkedCount++;
                            }

                            // Precedence is mixed CQ zone first, then awaiting, then the best
                            // status. A counted row lands in at most one of these counters, and a
                            // row whose best status stays Unworked lands in none.
                            if (mixedCqzone)
                            {
                                startYear++;
                            }
                            else
                            {
                                if (autoedit)
                                {
                                    AwaitingCount++;
                                }
                                else
                                {
                                    switch (bestStatus)
                                    {
                                        case ReceivedStatusEnum.Confirmed:
                                            confirmedCount++;
                                            break;
                                        case ReceivedStatusEnum.Verified:
                                            PartialCount++;
                                            break;
                                        case ReceivedStatusEnum.Submitted:
                                            ReceivedBandCount++;
                                            break;
                                        case ReceivedStatusEnum.Requested:
                                            NotReceivedCount++;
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
                // Errors from the whole build are only logged; the finally block below still
                // restores layout and writes labels from the counts reached so far.
                LogWriter.Write(ex);
            }
            finally
            {
                // Send signal that we are complete
                awardGrid.ResumeLayout();
                // Example: 35 worked keys out of 40 non-empty keys gives "35", then the OUTOF
                // text, then "40".
                summaryLabel.Text = WorkedCount + TranslateManager.OUTOF.NAME + KeyCount;
                // Turns red when more non-empty keys were found than there are Descriptions
                // entries.
                if (KeyCount > Descriptions.Count)
                {
                    summaryLabel.ForeColor = Color.Red;
                }
                else
                {
                    summaryLabel.ForeColor = SystemColors.ControlText;
                }

                // Each label shows one counter out of WorkedCount; workedLabel carries
                // AwaitingCount and ExemptLabel carries startYear, the mixed CQ zone count.
                confirmedLabel.Text = confirmedCount + TranslateManager.OUTOF.NAME + WorkedCount;
                PartialLabel.Text = PartialCount + TranslateManager.OUTOF.NAME + WorkedCount;
                receivedLabel.Text = ReceivedBandCount + TranslateManager.OUTOF.NAME + WorkedCount;
                workedLabel.Text = AwaitingCount + TranslateManager.OUTOF.NAME + WorkedCount;
                ExemptLabel.Text = startYear + TranslateManager.OUTOF.NAME + WorkedCount;
                NotReceivedLabel.Text = NotReceivedCount + TranslateManager.OUTOF.NAME + WorkedCount;
            }
        }
    }
}
