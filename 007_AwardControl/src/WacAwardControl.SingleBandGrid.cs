/*
 * Builds the WAC results grid for one band. It resets the shared counters, rebuilds the grid
 * columns and queries the log for the award's QSOs, narrowed by the mode chosen in ModeSelector.
 * The QSOs are folded into per-continent AwardStatistics. A second query collects QSOs with LotW
 * sent and ARRL submitted. Each statistic becomes a row, and when the band is worked in the
 * selected mode, FillGrid picks the band cell's symbol and colours and PopulateQsoRow fills the
 * rest of the row. The finally block writes the counters to the summary labels even when a step
 * throws.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using DXCCControl;
using GalvoTra.Storage;
using RSTControl;
using GMap.NET.WindowsForms;
using GMap.NET.WindowsForms.Markers;
using GMap.NET;
using DataGridViewCustom;
using GalvoTra;

namespace AwardControl
{
    public partial class WacAwardControl : BaseControl
    {
        /// <summary>
        /// Rebuilds the grid from scratch on every call, so it can be called again after the band,
        /// mode or filter button changes.
        /// </summary>
        private void LoadSingleBandGrid()
        {
            try
            {
                // These counters are fields that feed the labels in the finally block, so they are
                // zeroed here to keep one load from adding onto the previous one.
                keyCount = 0;
                requestedCount = 0;
                unconfirmedCount = 0;
                status1Count = 0;
                confirmedCount = 0;
                TotalSlots = 0;
                ModeSlots = 0;
                totalCount = 0;


                // ResumeLayout sits in the finally block, so layout is resumed even if loading
                // throws.
                resultsGrid.SuspendLayout();

                resultsGrid.Rows.Clear();

                // Columns are rebuilt on every load because the band column is named after
                // award.Band, which may differ from the previous load.
                resultsGrid.Columns.Clear();


                resultsGrid.Columns.Add("ZoneNumberShort", "ZoneNumberShort");
                resultsGrid.Columns.Add("Zone", "Zone");
                // Later code addresses this column by the same award.Band string, so cell lookups
                // depend on this name.
                resultsGrid.Columns.Add(award.Band, award.Band);
                resultsGrid.Columns[award.Band].Width = 35;
                resultsGrid.Columns[award.Band].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                resultsGrid.Columns.Add("Worked", "Worked");
                resultsGrid.Columns.Add("Lotw", "Lotw");
                resultsGrid.Columns.Add("Cqc", "Country");
                // A two-state, editable check box column named BackColor; this method adds it but
                // never sets its cells.
                DataGridViewCheckBoxColumn column = new DataGridViewCheckBoxColumn();
                column.HeaderText = "BackColor";
                column.Name = "BackColor";
                column.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
                column.FlatStyle = FlatStyle.Standard;
                column.ThreeState = false;
                column.CellTemplate = new DataGridViewCheckBoxCell();
                column.TrueValue = true;
                column.FalseValue = false;
                column.Tag = null;
                column.ReadOnly = false;
                resultsGrid.Columns.Add(column);

                resultsGrid.AutoResizeRows();

                // Starts as an empty log, so FillGrid still receives a non-null log if the query
                // below throws.
                Log qsoLog = new Log();

                try
                {
                    // The mode terms go onto the object Clone returns rather than onto
                    // award.AwardSearchParameters itself.
                    QueryParameters parameters = award.AwardSearchParameters.Clone();

                    // Exact text comparisons: "MIX" or any other text adds no mode term, so every
                    // mode is queried.
                    if (ModeSelector.Text == "Cw")
                        parameters.AddCWSearch();

                    if (ModeSelector.Text == "Phone")
                        parameters.AddPhoneSearch();

                    if (ModeSelector.Text == "Digital")
                        parameters.AddDigitalSearch(Storage.TheModeList);

                    qsoLog = DatabaseManagement.CurrentDatabase.GetLog(parameters);

                    // Statistics are rebuilt from descriptions on each load, and every QSO adds
                    // its band, mode, QSL flags, continent and ARRL submission status.
                    awardStatistics = new AwardStatistics(descriptions);
                    foreach (QSO qso in qsoLog)
                        awardStatistics.AddKeyBand(qso.Band, qso.Mode, qso.QslRcvd, qso.EqslQslRcvd, qso.LotwQslRcvd, qso.QslSent, qso.EqslQslSent, qso.LotwQslSent, qso.Cont.ToString(), qso.GetSubmissionStatus(SubmissionTypeEnum.ARRL), descriptions);
                }
                catch (Exception ex)
                {
                    // The failure is only logged, and the method goes on building rows from
                    // whatever awardStatistics holds.
                    LogWriter.Write(ex);
                }


                Log allConfirmedLotwQSOLogbookLog;

                try
                {
                    // Same award filter plus LotwSent and ARRL-submitted terms. The result is only
                    // used as an input to FillGrid.
                    QueryParameters lotwConfirmParameters = award.AwardSearchParameters.Clone();
                    lotwConfirmParameters.Add(new QueryParameter("LotwSent"));
                    lotwConfirmParameters.ArrlSubmitted();
                    allConfirmedLotwQSOLogbookLog = DatabaseManagement.CurrentDatabase.GetLog(lotwConfirmParameters);
                }
                catch (Exception ex)
                {
                    LogWriter.Write("WAC lotwConfirmQSOLogbookLog ", ex);
                    // Falls back to an empty log so the rows can still be drawn without this data.
                    allConfirmedLotwQSOLogbookLog = new Log();
                }


                // This fixed list of status names is passed unchanged to every FillGrid call.
                List<string> lotwQslStringList = new List<string>();
                lotwQslStringList.Add("ArrlLotw");
                lotwQslStringList.Add("ArrlLotwNotLogged");
                lotwQslStringList.Add("ArrlLotwOutOfPeriod");
                lotwQslStringList.Add("MixedQslLotw");

                Band band;

                foreach (AwardStatistic awardEntity in awardStatistics)
                {
                    band = awardEntity.TheBands.GetBand(award.Band);
                    // A blank key is left out of both keyCount and totalCount. With six continent
                    // keys and five worked, the summary reads "5 / 6".
                    if (awardEntity.Key != string.Empty)
                        keyCount++;

                    // When toolButton1 is checked, a continent that is not worked in
                    // the selected mode is skipped before its row is added. It is still counted in
                    // keyCount above.
                    if (ModeSelector.Text == "Cw" && toolButton1.Checked)
                        if (!band.WorkedStatus.Cw.Worked)
                            continue;

                    if (ModeSelector.Text == "Phone" && toolButton1.Checked)
                        if (!band.WorkedStatus.Phone.Worked)
                            continue;

                    if (ModeSelector.Text == "Digital" && toolButton1.Checked)
                        if (!band.WorkedStatus.Digital.Worked)
                            continue;

                    if (ModeSelector.Text == "MIX" && toolButton1.Checked)
                        if (!band.Worked)
                            continue;

                    // The row's Tag keeps the statistic so later handlers can reach it from the
                    // row.
                    int rowIndex = resultsGrid.Rows.Add();
                    resultsGrid.Rows[rowIndex].Tag = awardEntity;
                    resultsGrid.Rows[rowIndex].Cells["ZoneNumberShort"].Value = awardEntity.Key.ToUpper().Trim();
                    resultsGrid.Rows[rowIndex].Cells["Zone"].Value = awardEntity.Description;
                    // A description missing from the known values is shown in white on red. For
                    // example, a key that matches no continent is counted but flagged.
                    if (!descriptions.ContainsValue(awardEntity.Description))
                    {
                        resultsGrid.Rows[rowIndex].Cells["Zone"].Style.BackColor = Color.Red;
                        resultsGrid.Rows[rowIndex].Cells["Zone"].Style.ForeColor = Color.White;
                    }

                    // Defaults only; every FillGrid call overwrites both through its out
                    // parameters.
                    Color backColor = Color.White;
                    Color fontColor = Color.Black;


                    string QSLsymbol = string.Empty;
                    QSO badge = null;


                    // ModeSelector.Text matches at most one of these four blocks. If the band is
                    // not worked in that mode, the row keeps only its key and description and the
                    // band cell stays empty. Such rows only exist when toolButton1 is unchecked.
                    if (ModeSelector.Text == "MIX" && band.Worked)
                    {
                        if (awardEntity.Key != string.Empty)
                            totalCount++;

                        // FillGrid gets the mixed-mode QSL and LotW status for this band and
                        // returns the symbol, colours and the QSO used for the row.
                        FillGrid(band.WorkedStatus.Mixed.QslAndLotwRcvdStatus, qsoLog, allConfirmedLotwQSOLogbookLog, true, awardEntity.Key, award.Band, lotwQslStringList, rowIndex, out fontColor, out backColor, out QSLsymbol, out badge);

                        resultsGrid.Rows[rowIndex].Cells[award.Band].Value = QSLsymbol;
                        resultsGrid.Rows[rowIndex].Cells[award.Band].Style.BackColor = backColor;
                        resultsGrid.Rows[rowIndex].Cells[award.Band].Style.ForeColor = fontColor;
                        // The band cell's Tag keeps the Band so its status can be read back from
                        // the cell.
                        resultsGrid.Rows[rowIndex].Cells[award.Band].Tag = band;

                        PopulateQsoRow(rowIndex, badge, QSLsymbol);
                    }

                    // Same steps as the MIX block, but using the CW part of the band's worked
                    // status.
                    if (ModeSelector.Text == "Cw" && band.WorkedStatus.Cw.Worked)
                    {
                        if (awardEntity.Key != string.Empty)
                            totalCount++;

                        FillGrid(band.WorkedStatus.Cw.QslAndLotwRcvdStatus, qsoLog, allConfirmedLotwQSOLogbookLog, true, awardEntity.Key, award.Band, lotwQslStringList, rowIndex, out fontColor, out backColor, out QSLsymbol, out badge);

                        resultsGrid.Rows[rowIndex].Cells[award.Band].Value = QSLsymbol;
                        resultsGrid.Rows[rowIndex].Cells[award.Band].Style.BackColor = backColor;
                        resultsGrid.Rows[rowIndex].Cells[award.Band].Style.ForeColor = fontColor;
                        resultsGrid.Rows[rowIndex].Cells[award.Band].Tag = band;

                        PopulateQsoRow(rowIndex, badge, QSLsymbol);
                    }

                    // Same steps, using the Phone part of the worked status.
                    if (ModeSelector.Text == "Phone" && band.WorkedStatus.Phone.Worked)
                    {
                        if (awardEntity.Key != string.Empty)
                            totalCount++;

                        FillGrid(band.WorkedStatus.Phone.QslAndLotwRcvdStatus, qsoLog, allConfirmedLotwQSOLogbookLog, true, awardEntity.Key, award.Band, lotwQslStringList, rowIndex, out fontColor, out backColor, out QSLsymbol, out badge);

                        resultsGrid.Rows[rowIndex].Cells[award.Band].Value = QSLsymbol;
                        resultsGrid.Rows[rowIndex].Cells[award.Band].Style.BackColor = backColor;
                        resultsGrid.Rows[rowIndex].Cells[award.Band].Style.ForeColor = fontColor;
                        resultsGrid.Rows[rowIndex].Cells[award.Band].Tag = band;

                        PopulateQsoRow(rowIndex, badge, QSLsymbol);
                    }

                    // Same steps, using the Digital part of the worked status.
                    if (ModeSelector.Text == "Digital" && band.WorkedStatus.Digital.Worked)
                    {
                        if (awardEntity.Key != string.Empty)
                            totalCount++;

                        FillGrid(band.WorkedStatus.Digital.QslAndLotwRcvdStatus, qsoLog, allConfirmedLotwQSOLogbookLog, true, awardEntity.Key, award.Band, lotwQslStringList, rowIndex, out fontColor, out backColor, out QSLsymbol, out badge);

                        resultsGrid.Rows[rowIndex].Cells[award.Band].Value = QSLsymbol;
                        resultsGrid.Rows[rowIndex].Cells[award.Band].Style.BackColor = backColor;
                        resultsGrid.Rows[rowIndex].Cells[award.Band].Style.ForeColor = fontColor;
                        resultsGrid.Rows[rowIndex].Cells[award.Band].Tag = band;

                        PopulateQsoRow(rowIndex, badge, QSLsymbol);
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged at error level; the finally block still updates the labels from the
                // counts reached so far.
                LogWriter.Write(ex, LogWriter.Log4OmLogLevel.Error);
            }
            finally
            {
                this.resultsGrid.ResumeLayout();

                // Worked keys over all non-blank keys, including keys whose rows the worked-only
                // filter skipped.
                summaryLabel.Text = totalCount.ToString() + " / " + keyCount.ToString();

                // Red signals more keys than known descriptions. For example, seven keys against
                // six descriptions turns the label red.
                if (keyCount > descriptions.Count)
                    summaryLabel.ForeColor = Color.Red;
                else
                    summaryLabel.ForeColor = SystemColors.ControlText;

                // Each of these labels shows a counter over totalCount. The counters were zeroed
                // at the start and are not incremented in this method itself.
                infoLabel11.Text = confirmedCount.ToString() + " / " + totalCount.ToString();
                infoLabel15.Text = status1Count.ToString() + " / " + totalCount.ToString();
                requestedLabel.Text = requestedCount.ToString() + " / " + totalCount.ToString();
                TotalSlotsLabel.Text = TotalSlots.ToString() + " / " + totalCount.ToString();
                ModeSlotsLabel.Text = ModeSlots.ToString() + " / " + totalCount.ToString();
                unconfirmedLabel.Text = unconfirmedCount.ToString() + " / " + totalCount.ToString();
            }
        }
    }
}
