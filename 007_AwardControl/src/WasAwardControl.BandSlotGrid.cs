/*
 * Fills the results grid with one row per award statistic key and one column per chosen band,
 * colouring each worked band cell by its credit and QSL status and summing those statuses into the
 * summary labels. LoadBandSlotGrid reads two logs from the current database and builds
 * AwardStatistics from the first. For each worked cell it asks ResolveBandStatus for a cell code,
 * colours and a matching QSO. ResolveBandStatus checks granted credits, then submitted credits,
 * then the received status, and the first that matches wins. Both methods share the counter
 * fields; LoadBandSlotGrid passes processCounters as false and does the counting itself, so each
 * cell is counted once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using GalvoTra.Storage;

namespace AwardControl
{
    public partial class WasAwardControl : BaseControl
    {

        
        /// <summary>
        /// Clears and rebuilds all columns and rows on each call, reading the band selection, the
        /// ModeSelector text and the worked-only toggle as they are at that moment.
        /// </summary>
        private void LoadBandSlotGrid()
        {
            // Declared outside the try so the finally block can still use its count when building
            // fails partway.
            List<string> userBands = new List<string>();
            try
            {
                // These counters are fields shared with ResolveBandStatus and are zeroed here, so
                // the labels show only this run's totals.
                keyCount = 0;
                DigitalWorkedCount = 0;
                ApprovedAwardCount = 0;
                PhoneWorkedCount = 0;
                CwWorkedCount = 0;
                pendingCount = 0;
                TotalCount = 0;
                WorkedCount = 0;
                RowIndex = 0;
                ColumnIndex = 0;
                PageSize = 0;
                SelectedCount = 0;

                // Keeps those of the award's '|'-separated bands that appear in the user's
                // statistic band selection, in the award's order; award bands "A|B|C" with only A
                // and C selected give two band columns.
                foreach (string band in award.Band.Split(new char[] { '|' }))
                {
                    if (Storage.TheUserConfiguration.SelectedStatisticBand.Contains(band))
                    {
                        userBands.Add(band);
                    }
                }

                // Layout stays suspended while columns and rows are added and is resumed in the
                // finally block, including after an error.
                this.ResultsGrid.SuspendLayout();
                this.ResultsGrid.Rows.Clear();
                this.ResultsGrid.Columns.Clear();
                // Column order is KEY, STATE, one 35-pixel centred column per chosen band, then
                // WORKED, PAPERQSL, EQSLQSLSENT, the LOTWQSLSENT check box and QSLID; band cells
                // are later looked up by band name, so each band column is named after its band.
                this.ResultsGrid.Columns.Add("KEY", "KEY");
                this.ResultsGrid.Columns.Add("STATE", "STATE");
                foreach (string band in userBands)
                {
                    this.ResultsGrid.Columns.Add(band, band);
                    this.ResultsGrid.Columns[band].Width = 35;
                    this.ResultsGrid.Columns[band].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                }
                this.ResultsGrid.Columns.Add("WORKED", "WORKED");
                this.ResultsGrid.Columns.Add("PAPERQSL", "PAPERQSL");
                this.ResultsGrid.Columns.Add("EQSLQSLSENT", "EQSLQSLSENT");
                // Two-state, editable check-box column holding true or false.
                DataGridViewCheckBoxColumn columnCheckBoxLotwQslSent = new DataGridViewCheckBoxColumn();
                columnCheckBoxLotwQslSent.HeaderText = "LOTWQSLSENT";
                columnCheckBoxLotwQslSent.Name = "LOTWQSLSENT";
                columnCheckBoxLotwQslSent.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
                columnCheckBoxLotwQslSent.FlatStyle = FlatStyle.Standard;
                columnCheckBoxLotwQslSent.ThreeState = false;
                columnCheckBoxLotwQslSent.CellTemplate = new DataGridViewCheckBoxCell();
                columnCheckBoxLotwQslSent.TrueValue = true;
                columnCheckBoxLotwQslSent.FalseValue = false;
                columnCheckBoxLotwQslSent.Tag = null;
                columnCheckBoxLotwQslSent.ReadOnly = false;
                this.ResultsGrid.Columns.Add(columnCheckBoxLotwQslSent);

                this.ResultsGrid.Columns.Add("QSLID", "QSLID");
                this.ResultsGrid.Columns["QSLID"].Width = 60;
                this.ResultsGrid.AutoResizeRows();

                // Starts as an empty log so that, if the query below fails, the later passes over
                // it find nothing instead of meeting a null.
                Log logReceived = new Log();
                try
                {
                    // The extra condition is added to a clone of the award's search parameters,
                    // and only when ModeSelector has text, as an AND condition that CALL contains
                    // that text.
                    QueryParameters lastQueryParametersReceived = award.AwardSearchParameters.Clone();
                    if (!string.IsNullOrEmpty(ModeSelector.Text)) lastQueryParametersReceived.Add(new QueryParameter("CALL", "contains", "AND", ModeSelector.Text));
                    logReceived = DatabaseManagement.CurrentDatabase.GetLog(lastQueryParametersReceived);

                    // Statistics start from the WAS state list, and each QSO adds its band, mode,
                    // sent and received QSL flags, state and ARRL submission status to its key.
                    statistics = new AwardStatistics(Storage.WasStates);
                    foreach (QSO qso in logReceived)
                    {
                        statistics.AddKeyBand(qso.Band, qso.Mode, qso.QslRcvd, qso.EqslQslRcvd,
                            qso.LotwQslRcvd, qso.QslSent, qso.EqslQslSent, qso.LotwQslSent,
                            qso.State,qso.GetSubmissionStatus( SubmissionTypeEnum.ARRL), Storage.WasStates);
                    }
                }
                catch (Exception ex1)
                {
                    // A failure is logged and building goes on, so the rows come from whatever the
                    // statistics field holds at that point.
                    LogWriter.Write("Error while getting Stats", ex1);
                }

                // Second log: the award's QSOs that also match a QSL_SENT condition and the
                // ArrlSubmitted filter; ResolveBandStatus reads it only to attach a QSO to WQ
                // cells.
                Log logQslSent = new Log();
                try
                {
                    QueryParameters lastQueryParameters = award.AwardSearchParameters.Clone();
                    lastQueryParameters.Add(new QueryParameter("QSL_SENT"));
                    lastQueryParameters.ArrlSubmitted();
            
                    logQslSent = DatabaseManagement.CurrentDatabase.GetLog(lastQueryParameters);
                }
                catch (Exception ex2)
                {
                    LogWriter.Write("Error while getting getting qsl sent", ex2);
                }

                // Credit codes that ResolveBandStatus checks for granted or submitted credit; here
                // it holds the single code "QSLID".
                List<string> StatesTemp = new List<string>();
                StatesTemp.Add("QSLID");

                foreach (AwardStatistic key in statistics)
                {
                    // With the worked-only toggle checked, keys whose WorkedStatus is not Worked
                    // get no row and add nothing to keyCount or any counter.
                    if (!this.workedOnlyButton.Checked || key.WorkedStatus.Worked)
                    {
                        int r = this.ResultsGrid.Rows.Add();
                        // The row's Tag keeps its AwardStatistic, and each worked band cell's Tag
                        // keeps its Band.
                        this.ResultsGrid.Rows[r].Tag = key;
                        this.ResultsGrid.Rows[r].Cells["KEY"].Value = key.Key.ToUpper().Trim();
                        this.ResultsGrid.Rows[r].Cells["STATE"].Value = key.Description;
                        // A description not found among the WAS state names is shown white on red.
                        if (!Storage.WasStates.ContainsValue(key.Description))
                        {
                            this.ResultsGrid.Rows[r].Cells["STATE"].Style.BackColor = Color.Red;
                            this.ResultsGrid.Rows[r].Cells["STATE"].Style.ForeColor = Color.White;
                        }
                        QSO qsoSelected = null;
                        // RowIndex and PageSize are reset for every row and count that row's RC
                        // cells and its other coded cells, for the QSLID text.
                        RowIndex = 0;
                        PageSize = 0;
                        foreach (string band in userBands)
                        {
                            // keyCount grows once per chosen band for every shown row with a
                            // non-empty key, worked or not, so it counts band cells; 50 shown rows
                            // and 3 bands give 150.
                            if (key.Key != string.Empty) keyCount++;
                            Color colorBk = Color.White;
                            Color colorFk = Color.Black;
                            string keyCell = string.Empty;
                            // An unworked band leaves its cell empty and adds only to keyCount.
                            Band band1 = key.TheBands.GetBand(band);
                            if (band1.Worked)
                            {
                                WorkedCount++;
                                // With processCounters false, ResolveBandStatus only returns the
                                // code, colours and QSO, and the counting is done by the branch
                                // chain below.
                                ResolveBandStatus(band1.WorkedStatus.Mixed.QslAndLotwRcvdStatus, logReceived, logQslSent, false, key.Key, band, StatesTemp, r, out colorFk, out colorBk, out keyCell, out qsoSelected);
                                this.ResultsGrid.Rows[r].Cells[band].Value = keyCell;
                                this.ResultsGrid.Rows[r].Cells[band].Style.BackColor = colorBk;
                                this.ResultsGrid.Rows[r].Cells[band].Style.ForeColor = colorFk;
                                this.ResultsGrid.Rows[r].Cells[band].Tag = band1;
                                // Receives the row, the QSO picked by ResolveBandStatus (null when
                                // none matched) and the cell code.
                                DataAdditionHelper(r, qsoSelected, keyCell);

                                // Each cell code adds to exactly one status counter. ColumnIndex
                                // and SelectedCount add up across all rows for the summary
                                // label.
                                if (keyCell == "RC")
                                {
                                    RowIndex++;
                                    ColumnIndex++;
                                    TotalCount++;
                                }
                                else if (keyCell == "WC")
                                {
                                    PageSize++;
                                    SelectedCount++;
                                    pendingCount++;
                                }
                                else if (keyCell == "R")
                                {
                                    PageSize++;
                                    SelectedCount++;
                                    CwWorkedCount++;
                                }
                                else if (keyCell == "WQ")
                                {
                                    PageSize++;
                                    SelectedCount++;
                                    PhoneWorkedCount++;
                                }
                                else if (keyCell == "ER")
                                {
                                    PageSize++;
                                    SelectedCount++;
                                    DigitalWorkedCount++;
                                }
                                else if (keyCell == "__")
                                {
                                    // A code left empty by ResolveBandStatus's default case
                                    // matches no branch here and adds only to WorkedCount and
                                    // keyCount.
                                    PageSize++;
                                    SelectedCount++;
                                    ApprovedAwardCount++;
                                }
                            }
                        }
                        // Shows the row's RC cells against all its coded cells; 2 RC cells and 3
                        // other coded cells give "2 / 5".
                        this.ResultsGrid.Rows[r].Cells["QSLID"].Value = RowIndex.ToString() + " / " + (RowIndex + PageSize).ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any other error is logged and control falls through to finally, which still
                // shows the counters reached so far.
                LogWriter.Write(ex);
            }
            finally
            {
                this.ResultsGrid.ResumeLayout();
                // Worked band cells against all band cells counted in keyCount.
                this.ReferenceLabel.Text = WorkedCount.ToString() + " / " + keyCount.ToString();
                // Turns red when there are more band cells than state-list entries times chosen
                // bands; with 50 entries and 3 bands the limit is 150, so 153 cells show red.
                if (keyCount > (Storage.WasStates.Count * userBands.Count)) this.ReferenceLabel.ForeColor = Color.Red;
                else this.ReferenceLabel.ForeColor = SystemColors.ControlText;
                // Each of these six labels shows one status counter over WorkedCount, whatever its
                // name: R, WQ, ER, WC, RC and "__" in that order.
                this.CwCountLabel.Text = CwWorkedCount.ToString() + " / " + WorkedCount.ToString();
                this.DescriptionLabel.Text = PhoneWorkedCount.ToString() + " / " + WorkedCount.ToString();
                this.DigitalCountLabel.Text = DigitalWorkedCount.ToString() + " / " + WorkedCount.ToString();
                this.MinimumLabel.Text = pendingCount.ToString() + " / " + WorkedCount.ToString();
                this.AllWorkedLabel.Text = TotalCount.ToString() + " / " + WorkedCount.ToString();
                this.TotalWorkedLabel.Text = ApprovedAwardCount.ToString() + " / " + WorkedCount.ToString();

                // ColumnIndex counts RC cells and SelectedCount all other coded cells over the
                // whole grid, so this reads RC cells / coded cells / all band cells, e.g. "20 / 90
                // / 150".
                PhoneCountLabel.Text = ColumnIndex.ToString() + " / " + (ColumnIndex + SelectedCount).ToString() + " / " + keyCount.ToString();
            }
        }

        /// <summary>
        /// Decides one band cell of one key: first a QSO with granted credit, then one with
        /// submitted credit, and only then qslStatus; the outputs are set up front so every return
        /// path leaves them assigned.
        /// </summary>
        private void  ResolveBandStatus(ReceivedStatusEnum qslStatus, Log logReceived, Log logQslSent, bool processCounters, string keyName, string bandName, List<string> usedToPushByte, Int32 rowNumer, out Color colorFont, out Color colorBackGround, out string message, out QSO selectedQso)
        {
            selectedQso = null;
            colorFont = Color.Black;
            colorBackGround = Color.White;
            // Odd rows get a Gainsboro background as a stripe, and any case below that sets no
            // background keeps it.
            if ((rowNumer % 2) != 0) colorBackGround = Color.Gainsboro;
            message = string.Empty;

            // The first pass searches the whole log for a matching QSO with any granted credit, so
            // a grant outranks every submission found in the second pass; the first hit returns
            // code RC and a clone of that QSO.
            foreach (QSO qso in logReceived)
            {
                // The state match ignores case and surrounding spaces; the band must be one of
                // bandName's '|'-separated bands.
                if (qso.State.ToUpper().Trim() == keyName.ToUpper().Trim() && bandName.Split('|').Contains(qso.Band))
                {
                    // Each entry in usedToPushByte is a credit code to check, such as LoadSingleBandGrid's
                    // "ARRL-WAS" and the award's own code.
                    foreach (string ub in usedToPushByte)
                    {
                        if (qso.GetCreditGranted(ub))
                        {
                            colorBackGround = Color.Cyan;
                            message = "RC";
                            if (processCounters)
                            {
                                TotalCount++;
                            }
                            selectedQso = (QSO)qso.Clone();
                            return;
                        }
                    }
                }
            }
            // Runs only when no grant was found, and returns the first matching QSO with any
            // submitted credit as WC on dark orange.
            foreach (QSO qso in logReceived)
            {
                if (qso.State.ToUpper().Trim() == keyName.ToUpper().Trim() && bandName.Split('|').Contains(qso.Band))
                {
                    foreach (string ub in usedToPushByte)
                    {
                        if (qso.GetCreditSubmitted(ub))
                        {
                            colorBackGround = Color.DarkOrange;
                            message = "WC";
                            if (processCounters)
                            {
                                pendingCount++;
                            }

                            selectedQso = (QSO)qso.Clone();
                            return;
                        }
                    }
                }
            }
            // With no credit recorded, the code comes from the received status, which
            // LoadBandSlotGrid reads from the band's mixed-mode status.
            try
            {
                switch (qslStatus)
                {
                    // Verified gives R on lime, with no QSO attached.
                    case ReceivedStatusEnum.Verified:
                        colorBackGround = Color.Lime;
                        message = "R";
                        if (processCounters)
                        {
                            CwWorkedCount++;
                        }
                        break;
                    case ReceivedStatusEnum.Confirmed:
                        colorBackGround = Color.Gold;
                        message = "WQ";
                        if (processCounters)
                        {
                            PhoneWorkedCount++;
                        }
                        // Attaches the last matching QSO in the sent log, because later matches
                        // overwrite earlier ones; with no match it stays null.
                        foreach (QSO qso in logQslSent)
                        {
                            if (qso.State.ToUpper().Trim() == keyName.ToUpper().Trim() && bandName.Split('|').Contains(qso.Band))
                            {
                                selectedQso = (QSO)qso.Clone();
                            }
                        }
                        break;
                    case ReceivedStatusEnum.Invalid:
                        colorBackGround = Color.Violet;
                        colorFont = Color.Black;
                        message = "ER";
                        if (processCounters)
                        {
                            DigitalWorkedCount++;
                        }
                        break;
                    // Requested and Worked share the grey "__" cell with white text.
                    case ReceivedStatusEnum.Requested:
                    case ReceivedStatusEnum.Worked:
                        colorBackGround = Color.Gray;
                        colorFont = Color.White;
                        message = "__";
                        if (processCounters)
                        {
                            ApprovedAwardCount++;
                        }
                        break;

                    // Any other status gives an empty code and keeps the default or striped
                    // colours, so the caller counts the cell only as worked.
                    default:
                        message = string.Empty;
                        break;
                }
            }
            catch
            {
            }

        }

    }
}
