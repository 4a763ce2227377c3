/*
 * Builds and fills a Windows Forms grid that shows an award's progress, with one row per award key
 * and one column per selected band, and sets the summary labels under it. LoadBandSlotGrid resets
 * the counter fields that the partial class shares, rebuilds the columns, and loads two logs from
 * the current database. It groups the first log through AwardStatistics, then asks FillGrid for
 * each worked band cell's colours, text and QSO to show. FillGrid gives a cell its state in
 * priority order: credit granted, then credit submitted, then the band's received status. The
 * caller passes showDxMessage as false and tallies the counters itself from the returned display
 * text, so each counter is bumped only once.
 */
using System;
using DataGridViewCustom;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using GalvoTra.Storage;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using RSTControl;

namespace AwardControl
{
    /// <summary>
    /// Configurable control to display WAC progress
    /// </summary>
    public partial class WacAwardControl : BaseControl
    {

        #region [ Painters ]

        /// <summary>
        /// Operative: Completes the grid and count values
        /// </summary>
        private void LoadBandSlotGrid()
        {
            // Declared outside the try so that the finally block can still use its count for the
            // summary colour check, even when building the grid throws early.
            List<string> bandsWanted = new List<string>();
            try
            {
                // Every tally is reset here because the fields outlive the call; without this, a
                // reload would add onto the previous totals. counter9 and counter11 are per-row
                // and are reset again for each row, while counter10 and counter12 run across all
                // rows.
                keyCount = 0;
                requestedCount = 0;
                unconfirmedCount = 0;
                status1Count = 0;
                confirmedCount = 0;
                TotalSlots = 0;
                ModeSlots = 0;
                totalCount = 0;
                counter9 = 0;
                counter10 = 0;
                counter11 = 0;
                counter12 = 0;

                #region [Create Table Format]
                // Keeps only the award's pipe-separated bands that also appear in the user's
                // selected statistic bands, in the award's order. For example, an award band
                // string "A|B|C" with only A and C selected gives two band columns, A then C.
                foreach (string b in award.Band.Split('|'))
                {
                    if (Storage.TheUserConfiguration.SelectedStatisticBand.Contains(b))
                    {
                        bandsWanted.Add(b);
                    }
                }

                // Layout is suspended while rows and columns are rebuilt; the matching
                // ResumeLayout sits in the finally block so the grid is resumed even if something
                // below throws.
                resultsGrid.SuspendLayout();
                resultsGrid.Rows.Clear();
                resultsGrid.Columns.Clear();

                // Columns are added with the Spanish message as the column name, and cells are
                // later looked up by that same Spanish name. The second argument is the header
                // text.
                resultsGrid.Columns.Add(Language.ReturnMessage((ControlLanguageMessagesEnum)ReflectionName.Entity, Language.enumLanguages.Spanish), Language.ReturnMessage((ControlLanguageMessagesEnum)ReflectionName.Entity, Language.enumLanguages.English));
                resultsGrid.Columns.Add(Language.ReturnMessage((ControlLanguageMessagesEnum)ReflectionName.Description, Language.enumLanguages.Spanish), Language.ReturnMessage((ControlLanguageMessagesEnum)ReflectionName.Description, Language.enumLanguages.Spanish));

                // Each band column is named by the band string itself, which is why FillGrid's
                // bandKey and the cell lookups below can both use b directly.
                foreach (string n in bandsWanted)
                {
                    resultsGrid.Columns.Add(n, n);
                    resultsGrid.Columns[n].Width = 35;
                    resultsGrid.Columns[n].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                }

                resultsGrid.Columns.Add(Language.ReturnMessage((ControlLanguageMessagesEnum)ReflectionName.Total, Language.enumLanguages.Spanish), Language.ReturnMessage((ControlLanguageMessagesEnum)ReflectionName.Total, Language.enumLanguages.Spanish));
                resultsGrid.Columns.Add(Language.ReturnMessage((ControlLanguageMessagesEnum)ReflectionName.Qsls, Language.enumLanguages.Spanish), Language.ReturnMessage((ControlLanguageMessagesEnum)ReflectionName.Qsls, Language.enumLanguages.Spanish));
                resultsGrid.Columns.Add(Language.ReturnMessage((ControlLanguageMessagesEnum)ReflectionName.Cards, Language.enumLanguages.Spanish), Language.ReturnMessage((ControlLanguageMessagesEnum)ReflectionName.SCards, Language.enumLanguages.English));

                // An editable two-state check box column, with true and false as its checked and
                // unchecked values; nothing in this method reads or writes it.
                DataGridViewCheckBoxColumn col = new DataGridViewCheckBoxColumn();
                col.HeaderText = Language.ReturnMessage((ControlLanguageMessagesEnum)ReflectionName.Please, Language.enumLanguages.Spanish);
                col.Name = Language.ReturnMessage((ControlLanguageMessagesEnum)ReflectionName.Please, Language.enumLanguages.Spanish);
                col.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
                col.FlatStyle = FlatStyle.Standard;
                col.ThreeState = false;
                col.CellTemplate = new DataGridViewCheckBoxCell();
                col.TrueValue = true;
                col.FalseValue = false;
                col.Tag = null;
                col.ReadOnly = false;
                resultsGrid.Columns.Add(col);
                // The Worked column receives the per-row "received / worked" summary built after
                // each row's band loop.
                resultsGrid.Columns.Add(Language.ReturnMessage((ControlLanguageMessagesEnum)ReflectionName.Worked, Language.enumLanguages.Spanish), Language.ReturnMessage((ControlLanguageMessagesEnum)ReflectionName.Worked, Language.enumLanguages.Spanish));
                resultsGrid.Columns[Language.ReturnMessage((ControlLanguageMessagesEnum)ReflectionName.Worked, Language.enumLanguages.Spanish)].Width = 60;
                resultsGrid.AutoResizeRows();
                #endregion [Create Table Format]

                Log theLog = new Log();
                try
                {
                    // The award's search parameters are cloned so that the query, and the extra
                    // filters added in the second query below, do not change the award's own
                    // parameter set.
                    QueryParameters parameters = award.AwardSearchParameters.Clone();
                    theLog = DatabaseManagement.CurrentDatabase.GetLog(parameters);
                    // AwardStatistics groups every QSO by key and band; it is built before the
                    // loop and fed one QSO at a time with its band, mode, sent and received QSL
                    // flags, continent and ARRL submission status.
                    awardStatistics = new AwardStatistics(descriptions);
                    foreach (QSO q in theLog)
                    {
                        awardStatistics.AddKeyBand(q.Band, q.Mode, q.QslRcvd, q.EqslQslRcvd, q.LotwQslRcvd, q.QslSent, q.EqslQslSent, q.LotwQslSent, q.Cont.ToString(), q.GetSubmissionStatus(SubmissionTypeEnum.ARRL), descriptions);
                    }
                }
                catch (Exception ex)
                {
                    // A failed query is logged, not rethrown, so the grid is still built; theLog
                    // then stays the empty Log created above.
                    LogWriter.Write(Language.ReturnMessage((ControlLanguageMessagesEnum)ReflectionName.Erro, Language.enumLanguages.English), ex);
                }

                Log allDxccSubmitted = new Log();
                try
                {
                    // The second query uses a fresh clone with an extra parameter and the
                    // ARRL-submitted filter. Its result is used only by FillGrid's Verified case
                    // to choose a QSO to show.
                    QueryParameters parameters = award.AwardSearchParameters.Clone();
                    parameters.Add(new QueryParameter(Language.ReturnMessage((ControlLanguageMessagesEnum)ReflectionName.DxccSub, Language.enumLanguages.English)));
                    parameters.ArrlSubmitted();
                    allDxccSubmitted = DatabaseManagement.CurrentDatabase.GetLog(parameters);
                }
                catch (Exception ex)
                {
                    LogWriter.Write(Language.ReturnMessage((ControlLanguageMessagesEnum)ReflectionName.HitErro, Language.enumLanguages.English), ex);
                }

                // The credit list holds a single entry, so FillGrid's credit-granted and
                // credit-submitted checks test just that one credit name on each QSO.
                List<string> credits = new List<string>();
                credits.Add(Language.ReturnMessage((ControlLanguageMessagesEnum)ReflectionName.Credit, Language.enumLanguages.Spanish));
                //Fill the grid
                foreach (AwardStatistic statistic in awardStatistics)
                {
                    // When toolButton1 is checked, only statistics with a worked status get a row;
                    // otherwise every statistic is listed.
                    if (!toolButton1.Checked || statistic.WorkedStatus.Worked)
                    {
                        int rowIndex = resultsGrid.Rows.Add();
                        // The row's Tag keeps the whole statistic, and each band cell's Tag below
                        // keeps its Band object, so later handlers can recover the data behind a
                        // cell.
                        resultsGrid.Rows[rowIndex].Tag = statistic;
                        resultsGrid.Rows[rowIndex].Cells[Language.ReturnMessage((ControlLanguageMessagesEnum)ReflectionName.Entity, Language.enumLanguages.Spanish)].Value = statistic.Key.ToUpper().Trim();
                        resultsGrid.Rows[rowIndex].Cells[Language.ReturnMessage((ControlLanguageMessagesEnum)ReflectionName.Description, Language.enumLanguages.Spanish)].Value = statistic.Description;

                        // A description that is not among the known description values is
                        // highlighted in white on red.
                        if (!descriptions.ContainsValue(statistic.Description))
                        {
                            resultsGrid.Rows[rowIndex].Cells[Language.ReturnMessage((ControlLanguageMessagesEnum)ReflectionName.Description, Language.enumLanguages.Spanish)].Style.BackColor = Color.Red;
                            resultsGrid.Rows[rowIndex].Cells[Language.ReturnMessage((ControlLanguageMessagesEnum)ReflectionName.Description, Language.enumLanguages.Spanish)].Style.ForeColor = Color.White;
                        }

                        QSO QsoToShow = null;
                        // Reset per row so the Worked cell shows only this row's figures; the
                        // running totals in counter10 and counter12 are not reset.
                        counter9 = 0;
                        counter11 = 0;
                        foreach (string b in bandsWanted)
                        {
                            // keyCount grows once per wanted band for every row with a non-empty
                            // key, whether or not that band was worked. For example, 10 rows and 4
                            // bands give 40, which the finally block compares against
                            // descriptions.Count × bandsWanted.Count.
                            if (statistic.Key != String.Empty)
                            {
                                keyCount++;
                            }

                            Color colour = Color.White;
                            Color colourFG = Color.Black;

                            string display = string.Empty;
                            Band band = statistic.TheBands.GetBand(b);

                            // Bands that were not worked leave the cell blank and add to no
                            // counter; only worked bands count toward totalCount.
                            if (band.Worked)
                            {
                                totalCount++;
                                // showDxMessage is false, so FillGrid changes no counters; the
                                // if/else chain below does the counting from the display text it
                                // returns.
                                FillGrid(band.WorkedStatus.Mixed.QslAndLotwRcvdStatus, theLog, allDxccSubmitted, false, statistic.Key, b, credits, rowIndex, out colourFG, out colour, out display, out QsoToShow);

                                resultsGrid.Rows[rowIndex].Cells[b].Value = display;
                                resultsGrid.Rows[rowIndex].Cells[b].Style.BackColor = colour;
                                resultsGrid.Rows[rowIndex].Cells[b].Style.ForeColor = colourFG;
                                resultsGrid.Rows[rowIndex].Cells[b].Tag = band;

                                // QsoToShow can be null here, for example when no matching QSO
                                // carried a credit or the status switch picked no QSO.
                                PopulateQsoRow(rowIndex, QsoToShow, display);

                                // The display text tells which tally to bump. Received goes into
                                // counter9 and counter10, and every other known state goes into
                                // counter11 and counter12, plus one per-state counter. An empty
                                // display, from FillGrid's default case, matches no branch, so
                                // that band counts in totalCount only.
                                if (display == Language.ReturnMessage((ControlLanguageMessagesEnum)ReflectionName.Received, Language.enumLanguages.Spanish))
                                {
                                    counter9++;
                                    counter10++;
                                    ModeSlots++;
                                }
                                else if (display == Language.ReturnMessage((ControlLanguageMessagesEnum)ReflectionName.Requested, Language.enumLanguages.Spanish))
                                {
                                    counter11++;
                                    counter12++;
                                    TotalSlots++;
                                }
                                else if (display == Language.ReturnMessage((ControlLanguageMessagesEnum)ReflectionName.qslSent, Language.enumLanguages.Spanish))
                                {
                                    counter11++;
                                    counter12++;
                                    confirmedCount++;
                                }
                                else if (display == Language.ReturnMessage((ControlLanguageMessagesEnum)ReflectionName.lotwSent, Language.enumLanguages.Spanish))
                                {
                                    counter11++;
                                    counter12++;
                                    status1Count++;
                                }
                                else if (display == Language.ReturnMessage((ControlLanguageMessagesEnum)ReflectionName.Worked, Language.enumLanguages.Spanish))
                                {
                                    counter11++;
                                    counter12++;
                                    requestedCount++;
                                }
                                else if (display == Language.ReturnMessage((ControlLanguageMessagesEnum)ReflectionName.NotWorked, Language.enumLanguages.Spanish))
                                {
                                    counter11++;
                                    counter12++;
                                    unconfirmedCount++;
                                }
                            }
                        }

                        // Writes received over all classified worked bands for this row. For
                        // example, counter9 = 2 and counter11 = 3 give "2", the Slash message,
                        // then "5".
                        resultsGrid.Rows[rowIndex].Cells[Language.ReturnMessage((ControlLanguageMessagesEnum)ReflectionName.Worked, Language.enumLanguages.Spanish)].Value = counter9.ToString() + Language.ReturnMessage((ControlLanguageMessagesEnum)ReflectionName.Slash, Language.enumLanguages.English) + (counter9 + counter11).ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
            finally
            {
                // Runs even after an exception, so the labels show whatever had been counted up to
                // that point.
                resultsGrid.ResumeLayout();
                summaryLabel.Text = totalCount.ToString() + Language.ReturnMessage((ControlLanguageMessagesEnum)ReflectionName.Slash, Language.enumLanguages.English) + keyCount.ToString();
                // The summary turns red when keyCount is more than one slot per description per
                // band.
                if (keyCount > (descriptions.Count * bandsWanted.Count))
                {
                    summaryLabel.ForeColor = Color.Red;
                }
                else
                {
                    summaryLabel.ForeColor = SystemColors.ControlText;
                }

                // Each of these labels shows one state's tally over totalCount, the number of
                // worked band cells.
                ModeSlotsLabel.Text = ModeSlots.ToString() + Language.ReturnMessage((ControlLanguageMessagesEnum)ReflectionName.Slash, Language.enumLanguages.English) + totalCount.ToString();
                TotalSlotsLabel.Text = TotalSlots.ToString() + Language.ReturnMessage((ControlLanguageMessagesEnum)ReflectionName.Slash, Language.enumLanguages.English) + totalCount.ToString();
                unconfirmedLabel.Text = unconfirmedCount.ToString() + Language.ReturnMessage((ControlLanguageMessagesEnum)ReflectionName.Slash, Language.enumLanguages.English) + totalCount.ToString();
                requestedLabel.Text = requestedCount.ToString() + Language.ReturnMessage((ControlLanguageMessagesEnum)ReflectionName.Slash, Language.enumLanguages.English) + totalCount.ToString();
                infoLabel15.Text = status1Count.ToString() + Language.ReturnMessage((ControlLanguageMessagesEnum)ReflectionName.Slash, Language.enumLanguages.English) + totalCount.ToString();
                infoLabel11.Text = confirmedCount.ToString() + Language.ReturnMessage((ControlLanguageMessagesEnum)ReflectionName.Slash, Language.enumLanguages.English) + totalCount.ToString();
                // Shows the received total, then received plus the other classified states across
                // all rows, then keyCount, each joined by the Slash message.
                statusLabel.Text = counter10.ToString() + Language.ReturnMessage((ControlLanguageMessagesEnum)ReflectionName.Slash, Language.enumLanguages.English) + (counter10 + counter12).ToString() + Language.ReturnMessage((ControlLanguageMessagesEnum)ReflectionName.Slash, Language.enumLanguages.English) + keyCount.ToString();
            }
        }

        /// <summary>
        /// Color: Located the QSO 
        /// </summary>
        /// <param name="receivedStatus">Qso Received Status</param>
        /// <param name="contactLog">Log</param>
        /// <param name="alldxcclog">Log of the submitted QSOs</param>
        /// <param name="showDxMessage">If true, the counters are updated</param>
        /// <param name="continentKey">Continent Key</param>
        /// <param name="bandKey">Band key</param>
        /// <param name="credits">Award credits list</param>
        /// <param name="rowIndex">Index number showned</param>
        /// <param name="colourFG">Out: colour foreground</param>
        /// <param name="colour">Out: colour background</param>
        /// <param name="display">Out: Display text</param>
        /// <param name="qsoToShow">Out: Qso found into the log</param>
        private void FillGrid(ReceivedStatusEnum receivedStatus, Log contactLog, Log alldxcclog, bool showDxMessage, string continentKey, string bandKey, List<string> credits, int rowIndex, out Color colourFG, out Color colour, out string display, out QSO qsoToShow)
        {
            // The out values start as a black-on-white cell with no text and no QSO; every path
            // below only overwrites them.
            qsoToShow = null;
            colourFG = Color.Black;
            colour = Color.White;

            // Odd rows get a Gainsboro background, but only the default status case keeps it;
            // every other outcome sets its own colour. For example, row 3 gets Gainsboro and row 4
            // stays white.
            if (rowIndex % 2 != 0)
            {
                colour = Color.Gainsboro;
            }

            display = string.Empty;

            // A QSO matches when its continent text equals the trimmed, upper-cased key and its
            // band equals bandKey. The first match with a granted credit wins and ends the method.
            // This scan covers the whole log before the submitted scan starts, so granted always
            // takes priority over submitted.
            foreach (QSO q in contactLog)
            {
                if (q.Cont.ToString() == continentKey.ToUpper().Trim() && q.Band == bandKey)
                {
                    foreach (string c in credits)
                    {
                        if (q.GetCreditGranted(c))
                        {
                            colour = Color.Cyan;
                            display = Language.ReturnMessage((ControlLanguageMessagesEnum)ReflectionName.Received, Language.enumLanguages.Spanish);
                            if (showDxMessage)
                            {
                                ModeSlots++;
                            }

                            // A clone is returned, so the caller's row does not hold the QSO
                            // object that belongs to the log.
                            qsoToShow = (QSO)q.Clone();
                            return;
                        }
                    }
                }
            }

            // Reached only when no matching QSO has a granted credit. The first match with a
            // submitted credit marks the cell as requested.
            foreach (QSO q in contactLog)
            {
                if (q.Cont.ToString() == continentKey.ToUpper().Trim() && q.Band == bandKey)
                {
                    foreach (string c in credits)
                    {
                        if (q.GetCreditSubmitted(c))
                        {
                            colour = Color.DarkOrange;
                            display = Language.ReturnMessage((ControlLanguageMessagesEnum)ReflectionName.Requested, Language.enumLanguages.Spanish);
                            if (showDxMessage)
                            {
                                TotalSlots++;
                            }

                            qsoToShow = (QSO)q.Clone();
                            return;
                        }
                    }
                }
            }

            try
            {
                // With no credit found, the cell falls back to the band's mixed QSL and LoTW
                // received status passed in by the caller.
                switch (receivedStatus)
                {
                    case ReceivedStatusEnum.Confirmed:
                        colour = Color.Lime;
                        display = Language.ReturnMessage((ControlLanguageMessagesEnum)ReflectionName.qslSent, Language.enumLanguages.Spanish);
                        if (showDxMessage)
                        {
                            confirmedCount++;
                        }

                        break;
                    case ReceivedStatusEnum.Verified:
                        colour = Color.Gold;
                        display = Language.ReturnMessage((ControlLanguageMessagesEnum)ReflectionName.lotwSent, Language.enumLanguages.Spanish);
                        if (showDxMessage)
                        {
                            status1Count++;
                        }

                        // The loop does not stop at the first match, so qsoToShow ends up as a
                        // clone of the last matching QSO in the submitted log, or stays null if
                        // none match.
                        foreach (QSO q in alldxcclog)
                        {
                            if (q.Cont.ToString() == continentKey.ToUpper().Trim() && q.Band == bandKey)
                            {
                                qsoToShow = (QSO)q.Clone();
                            }
                        }

                        break;
                    case ReceivedStatusEnum.Worked:
                        colour = Color.Violet;
                        colourFG = Color.Black;
                        display = Language.ReturnMessage((ControlLanguageMessagesEnum)ReflectionName.Worked, Language.enumLanguages.Spanish);
                        if (showDxMessage)
                        {
                            requestedCount++;
                        }

                        break;
                    case ReceivedStatusEnum.Unworked:
                    // Unworked and Invalid share the grey cell with white text and the NotWorked
                    // label.
                    case ReceivedStatusEnum.Invalid:
                        colour = Color.Gray;
                        colourFG = Color.White;
                        display = Language.ReturnMessage((ControlLanguageMessagesEnum)ReflectionName.NotWorked, Language.enumLanguages.Spanish);
                        if (showDxMessage)
                        {
                            unconfirmedCount++;
                        }

                        break;
                    // Any other status leaves the display empty and keeps the row's striped
                    // background, so the caller counts the cell in no state tally.
                    default:
                        display = string.Empty;
                        break;
                }
            }
            catch
            {
                // No-Op
            }
        }
        #endregion [ Painters ]
    }
}
