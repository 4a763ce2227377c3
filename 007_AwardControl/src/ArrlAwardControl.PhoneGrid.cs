/*
 * Builds the phone-mode award grid. It has one row per country statistic that passes the filters
 * and one column per award band that is also in the user's statistic band selection, plus fixed
 * columns and an editable checkbox column. Two logs are queried first: QSOs matching the award
 * filter and QSOs marked as ARRL-submitted. Both are passed with each worked band to
 * GetBandCellStatus, which returns the cell's text, colours and last QSO. Each returned text is
 * compared with lookup strings to sort the country into at most one status counter. The finally
 * block writes all counters, which are instance fields reset at the start of each call, into the
 * summary labels.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using GalvoTra.BE;
using GalvoTra.Storage;
using GalvoTra.BL;
using GalvoTra.Common;

namespace AwardControl
{
    public partial class ArrlAwardControl : BaseControl
    {
        /// <summary>
        /// Rebuilds all columns and rows from scratch on each call. Columns must exist before rows
        /// are added, because cells are addressed by column name, and the band strings themselves
        /// serve as column names.
        /// </summary>
        private void LoadPhoneGrid()
        {
            try
            {
                // Counters are reset so repeated loads do not accumulate. The finally block reads
                // them even when loading fails partway, so the labels then show partial counts.
                this.totalCount = 0;
                this.bandCount = 0;
                this.pendingCount = 0;
                this.confirmedCount = 0;
                this.confirmedCount2 = 0;
                this.modeCount = 0;
                this.workedCount = 0;
                this.pendingCount2 = 0;

                List<string> _modelBands = new List<string>();

                // Bands keep the award's order, and a band that fails the SelectedStatisticBand
                // check gets no column. For example, award bands "A|B|C" with only A and C
                // selected give columns A then C.
                foreach (string band in this.award.Band.Split('|'))
                {
                    if (Storage.TheUserConfiguration.SelectedStatisticBand.Contains(band))
                    {
                        _modelBands.Add(band);
                    }
                }

                // Layout is resumed only in the finally block, so it is resumed on failure as
                // well.
                this.awardGrid.SuspendLayout();
                this.awardGrid.Rows.Clear();
                this.awardGrid.Columns.Clear();
                this.awardGrid.Columns.Add(StringLookup.GetString(2136731233), StringLookup.GetString(2136731233));
                this.awardGrid.Columns.Add(StringLookup.GetString(2136728582), StringLookup.GetString(2136728582));

                this.awardGrid.Columns[StringLookup.GetString(2136728582)].Width = 60;
                // The number column's ValueType is set from a looked-up type name, and its cells
                // later receive int values only.
                this.awardGrid.Columns[StringLookup.GetString(2136728582)].ValueType = Type.GetType(StringLookup.GetString(2136731263));

                this.awardGrid.Columns.Add(StringLookup.GetString(2136731264), StringLookup.GetString(2136731264));

                // Band columns sit between the three leading columns and the three trailing text
                // columns. Each is named by its band string, which the row loop uses to find its
                // cell.
                foreach (string band in _modelBands)
                {
                    this.awardGrid.Columns.Add(band, band);
                    this.awardGrid.Columns[band].Width = 35;
                    this.awardGrid.Columns[band].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                }

                this.awardGrid.Columns.Add(StringLookup.GetString(2136729432), StringLookup.GetString(2136729432));
                this.awardGrid.Columns.Add(StringLookup.GetString(2136729406), StringLookup.GetString(2136729406));
                this.awardGrid.Columns.Add(StringLookup.GetString(2136729454), StringLookup.GetString(2136731295));

                // Unlike the text columns, this column is editable (ReadOnly false) and two-state,
                // holding true or false.
                DataGridViewCheckBoxColumn _Checked = new DataGridViewCheckBoxColumn();
                _Checked.HeaderText = StringLookup.GetString(2136729429);
                _Checked.Name = StringLookup.GetString(2136729429);
                _Checked.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
                _Checked.FlatStyle = FlatStyle.Standard;
                _Checked.ThreeState = false;
                _Checked.CellTemplate = new DataGridViewCheckBoxCell();
                _Checked.TrueValue = true;
                _Checked.FalseValue = false;
                _Checked.Tag = null;
                _Checked.ReadOnly = false;

                this.awardGrid.Columns.Add(_Checked);

                this.awardGrid.AutoResizeRows();

                int rowIndex;
                bool full;
                ReceivedStatusEnum status;
                bool sw;
                bool swRejected;
                QSO lastQsoCountry=null;

                QueryParameters awardParameters;
                QueryParameters awardParameters2;
                Log countryLog;
                Log submittedLog;

                // Starts as an empty Log, so a failed query leaves an empty log rather than null
                // for GetBandCellStatus.
                countryLog = new Log();
                try
                {
                    // The award's parameters are cloned so that the added filters do not change
                    // AwardSearchParameters, which the second query clones again.
                    awardParameters = this.award.AwardSearchParameters.Clone();

                    // The toggle chooses one of two extra filters. The phone search and the
                    // award-code parameter are added in both cases.
                    if (this.confirmedOnlyButton.Checked)
                    {
                        awardParameters.Add(new QueryParameter(StringLookup.GetString(2136729198)));
                    }
                    else
                    {
                        awardParameters.Add(new QueryParameter(StringLookup.GetString(2136729281)));
                    }

                    awardParameters.AddPhoneSearch();

                    // The parameter text is built by joining lookup strings with AwardCode, which
                    // appears twice.
                    awardParameters.Add(new QueryParameter(StringLookup.GetString(2136731310) + this.award.AwardCode +
                        StringLookup.GetString(2136731331) + this.award.AwardCode +
                        StringLookup.GetString(2136731385)));

                    countryLog = DatabaseManagement.CurrentDatabase.GetLog(awardParameters);
                }
                catch (Exception ex)
                {
                    // The error is logged and loading continues with the empty log.
                    LogWriter.Write(StringLookup.GetString(2136728474), ex);
                }


                submittedLog = new Log();
                try
                {
                    // This query uses its own filter and adds ArrlSubmitted, independent of the
                    // confirmed-only toggle.
                    awardParameters2 = this.award.AwardSearchParameters.Clone();
                    awardParameters2.Add(new QueryParameter(StringLookup.GetString(2136731379)));

                    awardParameters2.AddPhoneSearch();
                    awardParameters2.ArrlSubmitted();

                    submittedLog = DatabaseManagement.CurrentDatabase.GetLog(awardParameters2);
                }
                catch (Exception ex)
                {
                    LogWriter.Write(StringLookup.GetString(2136731453), ex);
                }

                // The list holds one looked-up entry and is passed unchanged to GetBandCellStatus
                // for each worked band.
                List<string> countriesWithState = new List<string>();

                countriesWithState.Add(StringLookup.GetString(2136729106));


                foreach (Statistic theCountryStatistic in this.countryStatistics)
                {
                    // Inactive countries are kept only while contextMenuItem1 is checked.
                    // Countries not valid for DXCC are skipped before any counting.
                    if ((theCountryStatistic.TheCountry.Active || this.contextMenuItem1.Checked) == false)
                        continue;

                    if (theCountryStatistic.TheCountry.ValidForDxcc == false)
                        continue;

                    // totalCount grows before the worked-only filter, so the summary denominator
                    // includes countries hidden by workedOnlyButton.
                    this.totalCount++;
                    if (this.workedOnlyButton.Checked && theCountryStatistic.WorkedStatus.Phone.Worked == false )
                        continue;

                    {
                        full = false;
                        // A row is added for every remaining country, including one with no worked
                        // band.
                        rowIndex = this.awardGrid.Rows.Add();

                        // The row carries its Statistic in Tag, and each written band cell carries
                        // its Band, so later handlers can reach the source objects.
                        this.awardGrid.Rows[rowIndex].Tag = theCountryStatistic;
                        this.awardGrid.Rows[rowIndex].Cells[StringLookup.GetString(2136731233)].Value = theCountryStatistic.TheCountry.CountryName;
                        // When Dxcc is not numeric, the number cell is left empty, so int.Parse
                        // only sees text that passed the numeric check.
                        if (Functions.IsNumeric(theCountryStatistic.TheCountry.Dxcc))
                        {
                            this.awardGrid.Rows[rowIndex].Cells[StringLookup.GetString(2136728582)].Value = int.Parse(theCountryStatistic.TheCountry.Dxcc);
                        }
                        this.awardGrid.Rows[rowIndex].Cells[StringLookup.GetString(2136731264)].Value = theCountryStatistic.TheCountry.ArrlPrefix;

                        // Per-row state is reset here because these locals are declared once
                        // outside the country loop.
                        lastQsoCountry = null;

                        // status starts at Unworked and is replaced only by a band status that
                        // compares lower. sw and swRejected flag the two texts that bypass status.
                        status = ReceivedStatusEnum.Unworked;
                        swRejected = false;
                        sw = false;

                        foreach (string band in _modelBands)
                        {
                            Color backColor = Color.White;
                            Color foreColor = Color.Black;
                            string text = String.Empty;

                            Band _TheBand = theCountryStatistic.TheBands.GetBand(band);

                            // Bands not worked on phone leave their cell empty, and the colour and
                            // text defaults above go unused.
                            if (_TheBand.TheModes.WorkedPhone())
                            {
                                full = true;
                                // GetBandCellStatus derives the text and colours from the band's
                                // phone QSL/LoTW received status and the two logs. It also returns
                                // the last QSO it used.
                                GetBandCellStatus(_TheBand.WorkedStatus.Phone.QslAndLotwRcvdStatus,
                                    countryLog,
                                    submittedLog,
                                    false,
                                    theCountryStatistic.TheCountry.Dxcc,
                                    band,
                                    countriesWithState,
                                    rowIndex,
                                    out foreColor,
                                    out backColor,
                                    out text,
                                    out lastQsoCountry);

                                this.awardGrid.Rows[rowIndex].Cells[band].Value = text;
                                this.awardGrid.Rows[rowIndex].Cells[band].Style.BackColor = backColor;
                                this.awardGrid.Rows[rowIndex].Cells[band].Style.ForeColor = foreColor;
                                this.awardGrid.Rows[rowIndex].Cells[band].Tag = _TheBand;

                                // Called for each worked band before the text is classified, so it
                                // also runs for the two texts that end the band early.
                                this._dataGridViewLogQsoList_AutoAddQsoToGridView(rowIndex, lastQsoCountry, text);

                                // These two texts skip the status comparison for this band, but
                                // the cell has already been filled and the QSO passed on.
                                if (text == StringLookup.GetString(2136731421))
                                {
                                    swRejected = true;
                                    continue;
                                }

                                if (text == StringLookup.GetString(2136731413))
                                {
                                    sw = true;
                                    continue;
                                }

                                // Each known text maps to one enum value, and any other text
                                // leaves status unchanged. For example, one band giving Verified
                                // and another giving Requested leaves status at whichever of the
                                // two compares lower.
                                ReceivedStatusEnum thisStatus = ReceivedStatusEnum.Unworked;

                                if (text == StringLookup.GetString(2136729416))
                                {
                                    thisStatus = ReceivedStatusEnum.Verified;
                                    if (thisStatus < status)
                                    {
                                        status = thisStatus;
                                    }
                                }
                                else if (text == StringLookup.GetString(2136731437))
                                {
                                    thisStatus = ReceivedStatusEnum.Submitted;
                                    if (thisStatus < status)
                                    {
                                        status = thisStatus;
                                    }
                                }
                                else if (text == StringLookup.GetString(2136729099))
                                {
                                    thisStatus = ReceivedStatusEnum.Confirmed;
                                    if (thisStatus < status)
                                    {
                                        status = thisStatus;
                                    }
                                }
                                else if (text == StringLookup.GetString(2136728051))
                                {
                                    thisStatus = ReceivedStatusEnum.Requested;
                                    if (thisStatus < status)
                                    {
                                        status = thisStatus;
                                    }
                                }
                            }
                        }

                        // workedCount counts rows with at least one phone-worked selected band. It
                        // is the denominator of every label except the summary.
                        if (full)
                        {
                            this.workedCount++;
                        }

                        // swRejected takes precedence over sw, and both take precedence over
                        // status, so each row adds to at most one of these counters.
                        if (swRejected)
                        {
                            this.pendingCount++;
                            continue;
                        }

                        if (sw)
                        {
                            this.pendingCount2++;
                            continue;
                        }

                        // Unworked, the starting value, matches no case and is not counted.
                        switch (status)
                        {
                            case ReceivedStatusEnum.Submitted:
                                this.confirmedCount2++;
                                break;
                            case ReceivedStatusEnum.Verified:
                                this.confirmedCount++;
                                break;
                            case ReceivedStatusEnum.Confirmed:
                                this.bandCount++;
                                break;
                            case ReceivedStatusEnum.Requested:
                                this.modeCount++;
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the whole loop, and the rows and counts gathered so far
                // remain.
                LogWriter.Write(ex);
            }
            finally
            {
                this.awardGrid.ResumeLayout();
                // Each label shows a count, a looked-up separator and a denominator. Labels and
                // counters pair exactly as written here; for example, confirmedLabel2 shows
                // confirmedCount and pendingLabel shows pendingCount2.
                this.summaryLabel.Text = this.workedCount.ToString() + StringLookup.GetString(2136731429) +
                    this.totalCount.ToString();
                this.confirmedLabel2.Text = this.confirmedCount.ToString() + StringLookup.GetString(2136731429) +
                    this.workedCount.ToString();
                this.confirmedLabel.Text = this.confirmedCount2.ToString() + StringLookup.GetString(2136731429) +
                    this.workedCount.ToString();
                this.bandLabel.Text = this.bandCount.ToString() + StringLookup.GetString(2136731429) +
                    this.workedCount.ToString();
                this.pendingLabel.Text = this.pendingCount2.ToString() + StringLookup.GetString(2136731429) +
                    this.workedCount.ToString();
                this.pendingLabel2.Text = this.pendingCount.ToString() + StringLookup.GetString(2136731429) +
                    this.workedCount.ToString();
                this.neededLabel.Text = this.modeCount.ToString() + StringLookup.GetString(2136731429) +
                    this.workedCount.ToString();
            }
        }

    }
}
