/*
 * Builds the CW award grid: it chooses the band columns, rebuilds the grid's columns, then adds
 * one row per qualifying country with a coloured status cell for each band worked in CW. Two logs
 * are queried first and passed to GetBandCellStatus for every band cell. The returned cell text is
 * used again to sort each country into one of the counters, which the finally block writes to the
 * summary labels. The counters are fields, so they are reset at the start of each call.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using GalvoTra.Storage;
namespace AwardControl
{
    public partial class ArrlAwardControl: BaseControl
    {
        /// <summary>
        /// Call this again whenever the filter buttons, context menu or band selection change,
        /// because it rebuilds the columns and rows from scratch each time.
        /// </summary>
        private void LoadCwGrid()
        {
            try
            {
                // Zero every counter first, so a reload never adds onto the totals of the previous
                // run.
                totalCount = 0;
                bandCount           = 0;
                modeCount           = 0;
                confirmedCount2     = 0;
                confirmedCount      = 0;
                pendingCount2       = 0;
                pendingCount        = 0;
                workedCount         = 0;

                ReceivedStatusEnum ReceivedStatus;
                DataGridViewCheckBoxColumn column;
                int                 RowIndex;
                QueryParameters CountryQueryParameters;
                QueryParameters CountryNotReceivedQueryParameters3;
                List<String> TheBands = new List<String>();

                // Keep only the award's '|' separated bands that the user has also selected for
                // statistics; if none match, no band columns are made and no country counts as
                // worked.
                foreach (String TheBand in award.Band.Split('|'))
                {
                    if (Storage.TheUserConfiguration.SelectedStatisticBand.Contains(TheBand))
                    {
                        TheBands.Add(TheBand);
                    }
                }

                // Layout is suspended while the grid is rebuilt, and the finally block resumes it
                // even when an exception is thrown.
                awardGrid .SuspendLayout();
                awardGrid .Rows.Clear();
                awardGrid .Columns.Clear();
                awardGrid .Columns.Add(Local.GalvoTra_BL_ArrlAwardControl_Col2, Local.GalvoTra_BL_ArrlAwardControl_Col2);
                awardGrid .Columns.Add(Local.GalvoTra_BL_ArrlAwardControl_Col1, Local.GalvoTra_BL_ArrlAwardControl_Col1);
                // Cells are found by column name later on, so each column name must equal the
                // localized string used to look it up.
                awardGrid .Columns[Local.GalvoTra_BL_ArrlAwardControl_Col1].Width = 60;
                // The DXCC column gets a value type taken from a localized type name, so that it
                // can hold the int set further down.
                awardGrid .Columns[Local.GalvoTra_BL_ArrlAwardControl_Col1].ValueType = Type.GetType(Local.GalvoTra_BL_ArrlAwardControl_Col15);
                awardGrid .Columns.Add(Local.GalvoTra_BL_ArrlAwardControl_Col28, Local.GalvoTra_BL_ArrlAwardControl_Col28);
                // Band columns go between the prefix column and the trailing columns; each is
                // named after its band so that rows can index cells with the band string.
                foreach(String TheBand in TheBands)
                {
                    awardGrid .Columns.Add(TheBand, TheBand);
                    awardGrid .Columns[TheBand].Width=35;
                    awardGrid .Columns[TheBand].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                }
                awardGrid .Columns.Add(Local.GalvoTra_BL_ArrlAwardControl_Col3, Local.GalvoTra_BL_ArrlAwardControl_Col3);
                awardGrid .Columns.Add(Local.GalvoTra_BL_ArrlAwardControl_Col4, Local.GalvoTra_BL_ArrlAwardControl_Col4);
                // This column's name (Col6) and its header (Col14) are two different localized
                // strings.
                awardGrid .Columns.Add(Local.GalvoTra_BL_ArrlAwardControl_Col6, Local.GalvoTra_BL_ArrlAwardControl_Col14);
                // An editable two-state checkbox column is added last, with plain true/false
                // values.
                column = new DataGridViewCheckBoxColumn();
                column.HeaderText = Local.GalvoTra_BL_ArrlAwardControl_Col13;
                column.Name       = Local.GalvoTra_BL_ArrlAwardControl_Col13;
                column.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
                column.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
                column.ThreeState = false;
                column.CellTemplate = new DataGridViewCheckBoxCell();
                column.TrueValue    = true;
                column.FalseValue   = false;
                column.Tag          = null;
                column.ReadOnly     =  false;

                awardGrid .Columns.Add(column);

                awardGrid .AutoResizeRows();
                Boolean anySubmittedError;
                Boolean anySubmittedPending;

                QSO TheEmptyQSO = null;
                System.Drawing.Color Color;
                System.Drawing.Color FonColor;
                String Text;

                // If the query below fails, the error is logged and MyLog stays an empty Log, so
                // the band cells are still built with no matching QSOs.
                Log MyLog = new Log();
                try
                {
                    // The confirmed-only button picks which of two localized clauses is added,
                    // before the CW filter and the award-code filter.
                    CountryQueryParameters          = award.AwardSearchParameters.Clone();
                    if (confirmedOnlyButton.Checked)
                    {
                        CountryQueryParameters.Add(new QueryParameter(Local.GalvoTra_BL_ArrlAwardControl_GalvoTra_BL_ArrlAwardControl_QueryTexts_CW));
                    }
                    else
                    {
                        CountryQueryParameters.Add(new QueryParameter (Local.GalvoTra_BL_ArrlAwardControl_GalvoTra_BL_ArrlAwardControl_QueryTexts_QSL));
                    }
                    CountryQueryParameters.AddCWSearch();
                    // Single quotes in the award code are doubled to escape them inside the SQL
                    // string literal; the code is matched by LIKE in two places, the second being
                    // tLog.EntityAwards.
                    CountryQueryParameters.Add(new QueryParameter(Local.GalvoTra_BL_ArrlAwardControl_Col11 + award.AwardCode.Replace("'", "''") + "%' or tLog.EntityAwards LIKE '%" + award.AwardCode.Replace("'", "''") + Local.GalvoTra_BL_ArrlAwardControl_Col16));

                    MyLog = DatabaseManagement.CurrentDatabase.GetLog(CountryQueryParameters);
                }
                catch (Exception ex)
                {
                    LogWriter.Write(Local.GalvoTra_BL_ArrlAwardControl_ErrorCountryList, ex);
                }

                // The second log holds CW QSOs from the not-received query that have been
                // submitted to ARRL; on failure it also stays empty.
                Log QslRcvdLog = new Log();
                try
                {
                    CountryNotReceivedQueryParameters3 = award.AwardSearchParameters.Clone();
                    CountryNotReceivedQueryParameters3.Add(new QueryParameter(Local.GalvoTra_BL_ArrlAwardControl_GalvoTra_BL_ArrlAwardControl_QueryTexts_WithNotReceived));
                    CountryNotReceivedQueryParameters3.AddCWSearch();
                    CountryNotReceivedQueryParameters3.ArrlSubmitted();

                    QslRcvdLog = DatabaseManagement.CurrentDatabase.GetLog(CountryNotReceivedQueryParameters3);
                }
                catch (Exception ex)
                {
                    LogWriter.Write(Local.GalvoTra_BL_ArrlAwardControl_ErrorCountryWithNotRcvdList, ex);
                }
                // One list, started with a single localized entry, is shared by every band cell of
                // every row through GetBandCellStatus.
                List<string> CountryNumbers = new List<string>();
                CountryNumbers.Add(Local.GalvoTra_BL_ArrlAwardControl_Col29);
                foreach (Statistic TheStatistic in countryStatistics)
                {
                    // Inactive countries are included only when the context menu item is checked,
                    // and only DXCC-valid countries are considered at all.
                    if ((TheStatistic.TheCountry.Active) || (contextMenuItem1.Checked))
                    {
                        if (TheStatistic.TheCountry.ValidForDxcc)
                        {
                            // totalCount counts each qualifying country even when the worked-only
                            // filter then hides its row, so it is the denominator of the summary
                            // label.
                            totalCount = totalCount + 1;
                            // A row is added when worked-only is off, or when the country's
                            // overall CW status is worked, even if that was on a band that is not
                            // shown.
                            if ((! workedOnlyButton.Checked) || (TheStatistic.WorkedStatus.Cw.Worked))
                            {
                                RowIndex=awardGrid .Rows.Add();
                                Boolean anyCountryWorked = false;
                                awardGrid .Rows[RowIndex].Tag = TheStatistic ;
                                awardGrid .Rows[RowIndex].Cells[Local.GalvoTra_BL_ArrlAwardControl_Col2].Value = TheStatistic.TheCountry.CountryName;
                                // The DXCC cell is filled only for numeric values; otherwise it
                                // stays empty.
                                if (GalvoTra.Common.Functions.IsNumeric(TheStatistic.TheCountry.Dxcc))
                                {
                                    awardGrid .Rows[RowIndex].Cells[Local.GalvoTra_BL_ArrlAwardControl_Col1].Value = int.Parse(TheStatistic.TheCountry.Dxcc);
                                }
                                awardGrid .Rows[RowIndex].Cells[Local.GalvoTra_BL_ArrlAwardControl_Col28].Value = TheStatistic.TheCountry.ArrlPrefix;

                                // These per-row values are declared outside the loop, so they must
                                // be reset here or one country's flags would carry into the next.
                                TheEmptyQSO                         = null;
                                ReceivedStatus                      = ReceivedStatusEnum.Invalid;
                                anySubmittedPending                    = false;
                                anySubmittedError                       = false;
                                foreach (String TheBand in TheBands)
                                {
                                    Color = System.Drawing.Color.White ;
                                    FonColor	= System.Drawing.Color.Black;

                                    Text        = String.Empty;

                                    Band TheCurrentBand = TheStatistic.TheBands.GetBand(TheBand);

                                    // Only bands worked in CW get text, colours and a tag; other
                                    // band cells keep their default empty value.
                                    if (TheCurrentBand.TheModes.WorkedCW())
                                    {
                                        anyCountryWorked = true;
                                        // GetBandCellStatus works out the cell's text and colours,
                                        // and possibly a QSO, from the band's QSL/LoTW status and
                                        // the two logs.
                                        GetBandCellStatus(TheCurrentBand.WorkedStatus.Cw.QslAndLotwRcvdStatus, MyLog, QslRcvdLog, false, TheStatistic.TheCountry.Dxcc, TheBand, CountryNumbers, RowIndex, out FonColor, out Color, out Text, out TheEmptyQSO);

                                        awardGrid .Rows[RowIndex].Cells[TheBand].Value = Text;
                                        awardGrid .Rows[RowIndex].Cells[TheBand].Style.BackColor = Color;
                                        awardGrid .Rows[RowIndex].Cells[TheBand].Style.ForeColor = FonColor;
                                        awardGrid .Rows[RowIndex].Cells[TheBand].Tag = TheCurrentBand;

                                        // The returned QSO and text are passed on with the row
                                        // index to add a QSO to the grid's QSO list.
                                        _dataGridViewLogQsoList_AutoAddQsoToGridView(RowIndex, TheEmptyQSO, Text);

                                        // The cell text is compared with localized strings; the
                                        // first two matches only set flags, and any other match
                                        // becomes a received status.
                                        if (Text == Local.GalvoTra_BL_ArrlAwardControl_NotRequired)
                                        {
                                            anySubmittedError         = true;
                                        }
                                        else if (Text == Local.GalvoTra_BL_ArrlAwardControl_Submitted)
                                        {
                                            anySubmittedPending      = true;
                                        }
                                        else
                                        {
                                            // A state replaces ReceivedStatus only when it
                                            // compares lower under the enum's ordering, so the row
                                            // keeps the lowest-ordered status among its bands;
                                            // text that matches none of the four strings leaves it
                                            // unchanged.
                                            ReceivedStatusEnum State = ReceivedStatusEnum.Invalid;
                                            if (Text == Local.GalvoTra_BL_ArrlAwardControl_GalvoTra_BL_ArrlAwardControl_QueryTexts_NotRequired)
                                            {
                                                State = ReceivedStatusEnum.Verified;
                                                if (State < ReceivedStatus)
                                                {
                                                    ReceivedStatus = State;
                                                }
                                            }
                                            else if (Text == Local.GalvoTra_BL_ArrlAwardControl_GalvoTra_BL_ArrlAwardControl_QueryTexts_NotRequired1)
                                            {
                                                State = ReceivedStatusEnum.Confirmed;
                                                if (State < ReceivedStatus)
                                                {
                                                    ReceivedStatus = State;
                                                }
                                            }
                                            else if (Text == Local.GalvoTra_BL_ArrlAwardControl_Col30)
                                            {
                                                State = ReceivedStatusEnum.Requested;
                                                if (State < ReceivedStatus)
                                                {
                                                    ReceivedStatus = State;
                                                }
                                            }
                                            else if (Text == Local.GalvoTra_BL_ArrlAwardControl_Col31)
                                            {
                                                State = ReceivedStatusEnum.Unworked;
                                                if (State < ReceivedStatus)
                                                {
                                                    ReceivedStatus = State;
                                                }
                                            }
                                        }
                                    }
                                }
                                // A country counts as worked only if at least one of the shown
                                // bands was worked in CW.
                                if (anyCountryWorked)
                                {
                                    workedCount     = workedCount + 1;
                                }

                                // Each row adds to at most one of these counters: the NotRequired
                                // flag goes first, then the Submitted flag, then the combined
                                // status.
                                if (anySubmittedError)
                                {
                                    pendingCount	= pendingCount + 1;
                                } else if (anySubmittedPending)
                                {
                                    pendingCount2 = pendingCount2 + 1;
                                }
                                else
                                {
                                    // A row still at Invalid, for example one with no worked band
                                    // shown, adds to none of the status counters.
                                    switch (ReceivedStatus)
                                    {
                                        case ReceivedStatusEnum.Verified:
                                            confirmedCount  = confirmedCount  + 1;
                                            break;
                                        case  ReceivedStatusEnum.Confirmed:
                                            confirmedCount2 = confirmedCount2+ 1;
                                            break;
                                        case ReceivedStatusEnum.Requested:
                                            bandCount    = bandCount    + 1;
                                            break;
                                        case ReceivedStatusEnum.Unworked:
                                            modeCount = modeCount + 1;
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
                // An unexpected error is logged and the grid is left as built so far; the finally
                // block still shows the counts reached up to that point.
                LogWriter.Write(ex);
            }
            finally
            {
                awardGrid .ResumeLayout();
                // Each label shows one counter "of" a total: summaryLabel divides worked by
                // totalCount, and the rest divide by workedCount. For example, 150 worked out of
                // 300 qualifying countries gives 150 + Of + 300.
                summaryLabel.Text  = workedCount.ToString()     + Local.GalvoTra_BL_ArrlAwardControl_Of + totalCount.ToString();
                confirmedLabel2.Text   = confirmedCount.ToString()              + Local.GalvoTra_BL_ArrlAwardControl_Of + workedCount.ToString();
                confirmedLabel.Text  = confirmedCount2.ToString()  + Local.GalvoTra_BL_ArrlAwardControl_Of + workedCount.ToString();
                infoLabel.Text = bandCount.ToString()        + Local.GalvoTra_BL_ArrlAwardControl_Of + workedCount.ToString();
                pendingLabel.Text = pendingCount2.ToString()       + Local.GalvoTra_BL_ArrlAwardControl_Of + workedCount.ToString();
                workedLabel.Text  = pendingCount.ToString()       + Local.GalvoTra_BL_ArrlAwardControl_Of + workedCount.ToString();
                neededLabel.Text  = modeCount.ToString()  + Local.GalvoTra_BL_ArrlAwardControl_Of + workedCount.ToString();
            }
        }
    }
}
