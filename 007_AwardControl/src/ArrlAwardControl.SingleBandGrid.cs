/*
 * Rebuilds the award grid for the single band in award.Band, with one row per DXCC country and the
 * band's confirmation status in one cell. It resets the counters, rebuilds the columns and runs
 * two log queries. The first is a display log, chosen by the log toggle and the mode combo box.
 * The second is a calculation log, limited to submitted records. It then walks countryStatistics,
 * applies the active, ValidForDxcc and worked-only filters, and hands each worked band to
 * GetBandCellStatus for text, colours and a QSO. Labels are refreshed in a finally block, so they
 * update even when loading fails partway.
 */
using System;
using System.Collections.Generic;
using DataGridViewCustom;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using System.Drawing;
using System.Windows.Forms;
using GalvoTra.Storage;

namespace AwardControl
{
    /// <summary>
    /// A UserControl for displaying DXCC award stats.
    /// </summary>
    public partial class ArrlAwardControl : BaseControl
    {

        #region Methods
        
        /// <summary>
        /// A method showing all of the Countries by DXCC entity number
        /// and by band.
        /// </summary>
        private void LoadSingleBandGrid()
        {
            // Any exception from grid setup or the country loop is logged, not rethrown; the
            // finally block still resumes layout and writes the labels, so a half-filled grid and
            // partial counts can be shown.
            try
            {
                // All counters restart at zero so the labels describe only this load; this method
                // itself increments only totalCount and workedCount, while the others are read
                // again in the finally block.
                totalCount = 0;
                workedCount = 0;
                confirmedCount = 0;
                confirmedCount2 = 0;
                bandCount = 0;
                pendingCount2 = 0;
                pendingCount = 0;
                modeCount = 0;

                // Paired with ResumeLayout in the finally block so layout resumes even when an
                // exception is thrown.
                this.awardGrid.SuspendLayout();

                //Set up grid
                this.awardGrid.Rows.Clear();
                // Columns are cleared as well as rows, so no column from an earlier load survives
                // and every name used below refers to a column created here.
                this.awardGrid.Columns.Clear();
                this.awardGrid.Columns.Add(Resources.Country, Resources.Country);
                this.awardGrid.Columns.Add(Resources.Dxcc, Resources.Dxcc);
                this.awardGrid.Columns[Resources.Dxcc].Width = 60;
                // The Dxcc cells receive Int32 values, so sorting is numeric: 9 sorts before 10,
                // unlike text ordering.
                this.awardGrid.Columns[Resources.Dxcc].ValueType = Type.GetType("System.Int32");
                this.awardGrid.Columns.Add(Resources.ArrlBandNo, Resources.ArrlBandNo);
                // The band column is named after the band itself, and every status cell below is
                // addressed with award.Band.
                this.awardGrid.Columns.Add(award.Band, award.Band);
                this.awardGrid.Columns[award.Band].Width = 35;
                this.awardGrid.Columns[award.Band].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                this.awardGrid.Columns.Add(Resources.date, Resources.date);
                this.awardGrid.Columns.Add(Resources.LastContacted, Resources.LastContacted);
                // The column's name is Resources.Starred while its header shows Resources.Awarded,
                // so cell lookups must use Resources.Starred.
                this.awardGrid.Columns.Add(Resources.Starred, Resources.Awarded);
                // A two-state check box column, with true and false as its values; this method
                // adds the column but sets no value in its cells.
                DataGridViewCheckBoxColumn theColumn = new DataGridViewCheckBoxColumn();
                theColumn.HeaderText = Resources.Worked;
                theColumn.Name = Resources.Worked;
                theColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
                theColumn.FlatStyle = FlatStyle.Standard;
                theColumn.ThreeState = false;
                theColumn.CellTemplate = new DataGridViewCheckBoxCell();
                theColumn.TrueValue = true;
                theColumn.FalseValue = false;

                theColumn.Tag = null;
                theColumn.ReadOnly = false;
                this.awardGrid.Columns.Add(theColumn);
                this.awardGrid.AutoResizeRows();

                
                // Starts as an empty Log so that if the query throws, the loop still gets a
                // non-null log to pass on.
                Log activeLog = new Log();
                try
                {
                    QueryParameters searchParams = this.award.AwardSearchParameters.Clone();
                    // The checked state selects the active-log where clause; otherwise the
                    // all-logs clause is used.
                    if (this.confirmedOnlyButton.Checked)
                    {
                        searchParams.Add(new QueryParameter(Resources.SQLActiveLogWhere));
                    }
                    else
                    {
                        searchParams.Add(new QueryParameter(Resources.SQLAllLogsWhere));
                    }

                    // Each mode text adds its own filter. Mixed, or any other text, adds no mode
                    // filter, so every mode is included.
                    if (modeComboBox.Text == Resources.CwCap)
                        searchParams.AddCWSearch();
                    if (modeComboBox.Text == Resources.Phone)
                        searchParams.AddPhoneSearch();
                    if (modeComboBox.Text == Resources.Digital)
                        searchParams.AddDigitalSearch(Storage.TheModeList);
                    // The order-by clause is added after all where parts.
                    searchParams.Add(new QueryParameter(Resources.SQLArrlOrderBy));
                    activeLog = DatabaseManagement.CurrentDatabase.GetLog(searchParams);
                }
                catch (Exception x)
                {
                    LogWriter.Write(x);
                }

                // A second query on a fresh clone of the award parameters, with the calculation
                // clause and ArrlSubmitted. It ignores the mode and log-selection choices above,
                // and stays empty if it fails.
                Log calculationLog = new Log();
                try
                {
                    QueryParameters calcParams = this.award.AwardSearchParameters.Clone();
                    calcParams.Add(new QueryParameter(Resources.SQLArrlCalc));
                    calcParams.ArrlSubmitted();
                    calculationLog = DatabaseManagement.CurrentDatabase.GetLog(calcParams);
                }
                catch (Exception x)
                {
                    LogWriter.Write(Resources.errorSQLQuery, x);
                }

                

                // Property names handed to GetBandCellStatus along with each status.
                List<string> columnList = new List<string> { Resources.PropNrOfCall, Resources.PropFrstQso, Resources.PropNrOfCountries, Resources.PropLastQso, Resources.PropSource };

                foreach (Statistic countryStatistics in this.countryStatistics)
                {
                   
                    // Inactive countries are included only while contextMenuItem1 is checked.
                    if ((countryStatistics.TheCountry.Active == true || this.contextMenuItem1.Checked))
                    {
                        if (countryStatistics.TheCountry.ValidForDxcc == true)
                        {

                            // The Band for the chosen award band; its WorkedStatus supplies the
                            // per-mode worked flags and statuses used below.
                            Band theBand = countryStatistics.TheBands.GetBand(award.Band);
                            
                            // Counted before the worked-only filters, so totalCount includes
                            // countries whose rows are skipped; the summary reads as worked out of
                            // all eligible countries.
                            this.totalCount++;

                            // Each of the four nested tests rejects a row only when that test's
                            // mode is selected, worked-only is checked and the band is not worked
                            // in that mode. For example, with CW selected and worked-only checked,
                            // a country with no CW contact on this band gets no row; with
                            // worked-only unchecked, every eligible country gets a row.
                            if (modeComboBox.Text != Resources.CwCap ||
                                this.workedOnlyButton.Checked == false ||
                               (this.workedOnlyButton.Checked == true && theBand.WorkedStatus.Cw.Worked == true))
                            {
                                if (modeComboBox.Text != Resources.Phone ||
                                     this.workedOnlyButton.Checked == false ||
                                     (this.workedOnlyButton.Checked == true && theBand.WorkedStatus.Phone.Worked == true))
                                {
                                    if (modeComboBox.Text != Resources.Digital ||
                                        this.workedOnlyButton.Checked == false ||
                                        (this.workedOnlyButton.Checked == true && theBand.WorkedStatus.Digital.Worked == true))
                                    {
                                        if (modeComboBox.Text != Resources.Mixed ||
                                            this.workedOnlyButton.Checked == false ||
                                            (this.workedOnlyButton.Checked == true && theBand.Worked == true))
                                        {
                                        
                                            int rowIndex = this.awardGrid.Rows.Add();
                                            
                                            // The row keeps its Statistic in Tag.
                                            this.awardGrid.Rows[rowIndex].Tag = countryStatistics;

                                            this.awardGrid.Rows[rowIndex].Cells[Resources.Country].Value = countryStatistics.TheCountry.CountryName;

                                            // A non-numeric Dxcc leaves the cell empty instead of
                                            // throwing in Int32.Parse, keeping the column's values
                                            // integers.
                                            if (Functions.IsNumeric(countryStatistics.TheCountry.Dxcc))
                                            {
                                                this.awardGrid.Rows[rowIndex].Cells[Resources.Dxcc].Value = Int32.Parse(countryStatistics.TheCountry.Dxcc);
                                            }

                                            this.awardGrid.Rows[rowIndex].Cells[Resources.ArrlBandNo].Value = countryStatistics.TheCountry.ArrlPrefix;

                                            // Defaults for the out parameters; they reach the grid
                                            // only through the blocks below.
                                            Color backColor = System.Drawing.Color.White;
                                            Color foreColor = System.Drawing.Color.Black;
                                            
                                            string columnData = string.Empty;
                                            QSO theLog = null;
                                            
                                            // Each block checks a different mode text and that
                                            // mode's worked flag. A row with no worked contact in
                                            // the selected mode keeps an empty band cell and does
                                            // not add to workedCount.
                                            if (modeComboBox.Text == Resources.Mixed && theBand.Worked)
                                            {
                                                this.workedCount++;
                                                // GetBandCellStatus receives the mode's QSL and LoTW
                                                // status and both logs. It returns, through out
                                                // parameters, the colours, the cell text and a QSO.
                                                this.GetBandCellStatus(theBand.WorkedStatus.Mixed.QslAndLotwRcvdStatus,
                                                    activeLog, calculationLog, true,
                                                    countryStatistics.TheCountry.Dxcc, award.Band, columnList,
                                                    rowIndex, out foreColor, out backColor, out columnData,out theLog);

                                                this.awardGrid.Rows[rowIndex].Cells[award.Band].Value = columnData;
                                                this.awardGrid.Rows[rowIndex].Cells[award.Band].Style.BackColor = backColor;
                                                this.awardGrid.Rows[rowIndex].Cells[award.Band].Style.ForeColor = foreColor;
                                                // The band cell's Tag holds the Band object.
                                                this.awardGrid.Rows[rowIndex].Cells[award.Band].Tag = theBand;

                                                // Passes the row, the returned QSO and the cell text
                                                // on; this is the same sequence as in the other
                                                // three mode blocks.
                                                this._dataGridViewLogQsoList_AutoAddQsoToGridView(rowIndex, theLog, columnData);
                                            }
                                            // Same steps as the Mixed block, using the CW worked
                                            // flag and CW status.
                                            if (modeComboBox.Text == Resources.CwCap && theBand.WorkedStatus.Cw.Worked)
                                            {
                                                this.workedCount++;
                                                this.GetBandCellStatus(theBand.WorkedStatus.Cw.QslAndLotwRcvdStatus,
                                                    activeLog, calculationLog, true,
                                                    countryStatistics.TheCountry.Dxcc, award.Band, columnList,
                                                    rowIndex, out foreColor, out backColor, out columnData, out theLog);
                                                this.awardGrid.Rows[rowIndex].Cells[award.Band].Value = columnData;
                                                this.awardGrid.Rows[rowIndex].Cells[award.Band].Style.BackColor = backColor;
                                                this.awardGrid.Rows[rowIndex].Cells[award.Band].Style.ForeColor = foreColor;
                                                this.awardGrid.Rows[rowIndex].Cells[award.Band].Tag = theBand;
                                                this._dataGridViewLogQsoList_AutoAddQsoToGridView(rowIndex, theLog, columnData);
                                            }

                                            // Same steps, using the Phone worked flag and Phone
                                            // status.
                                            if (modeComboBox.Text == Resources.Phone && theBand.WorkedStatus.Phone.Worked)
                                            {
                                                this.workedCount++;
                                                this.GetBandCellStatus(theBand.WorkedStatus.Phone.QslAndLotwRcvdStatus,
                                                    activeLog, calculationLog, true,
                                                    countryStatistics.TheCountry.Dxcc, award.Band, columnList,
                                                    rowIndex, out foreColor, out backColor, out columnData, out theLog);
                                                this.awardGrid.Rows[rowIndex].Cells[award.Band].Value = columnData;
                                                this.awardGrid.Rows[rowIndex].Cells[award.Band].Style.BackColor = backColor;
                                                this.awardGrid.Rows[rowIndex].Cells[award.Band].Style.ForeColor = foreColor;
                                                this.awardGrid.Rows[rowIndex].Cells[award.Band].Tag = theBand;
                                                this._dataGridViewLogQsoList_AutoAddQsoToGridView(rowIndex, theLog, columnData);
                                            }

                                            // Same steps, using the Digital worked flag and
                                            // Digital status.
                                            if (modeComboBox.Text == Resources.Digital && theBand.WorkedStatus.Digital.Worked)
                                            {
                                                this.workedCount++;
                                                this.GetBandCellStatus(theBand.WorkedStatus.Digital.QslAndLotwRcvdStatus,
                                                    activeLog, calculationLog, true,
                                                    countryStatistics.TheCountry.Dxcc, award.Band, columnList,
                                                    rowIndex, out foreColor, out backColor, out columnData, out theLog);
                                                this.awardGrid.Rows[rowIndex].Cells[award.Band].Value = columnData;
                                                this.awardGrid.Rows[rowIndex].Cells[award.Band].Style.BackColor = backColor;
                                                this.awardGrid.Rows[rowIndex].Cells[award.Band].Style.ForeColor = foreColor;
                                                this.awardGrid.Rows[rowIndex].Cells[award.Band].Tag = theBand;
                                                this._dataGridViewLogQsoList_AutoAddQsoToGridView(rowIndex, theLog, columnData);
                                            
                                            }

                                        }

                                    }

                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Logged only; the finally block still runs and shows whatever counts were
                // reached.
                LogWriter.Write(e);
            }
            finally
            {
                this.awardGrid.ResumeLayout();
                // Each label reads "count" + OutOf + "base". With 120 worked out of 340 eligible,
                // the summary shows 120, then the OutOf text, then 340. The other labels use
                // workedCount as their base.
                this.summaryLabel.Text = this.workedCount.ToString() + Resources.OutOf + this.totalCount.ToString();
                // The pairing is as written: confirmedCount goes to confirmedLabel2 and
                // confirmedCount2 to confirmedLabel.
                this.confirmedLabel2.Text = this.confirmedCount.ToString() + Resources.OutOf + this.workedCount.ToString();
                this.confirmedLabel.Text = this.confirmedCount2.ToString() + Resources.OutOf + this.workedCount.ToString();
                this.infoLabel.Text = this.bandCount.ToString() + Resources.OutOf + this.workedCount.ToString();
                this.pendingLabel.Text = this.pendingCount2.ToString() + Resources.OutOf + this.workedCount.ToString();
                // pendingCount goes to workedLabel and, on the next line, modeCount to
                // neededLabel.
                this.workedLabel.Text = this.pendingCount.ToString() + Resources.OutOf + this.workedCount.ToString();
                this.neededLabel.Text = this.modeCount.ToString() + Resources.OutOf + this.workedCount.ToString();
            }
        }


        #endregion


    }
}
