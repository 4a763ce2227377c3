/*
 * Rebuilds awardGrid as one row per DXCC-valid country from countryStatistics, with a column for
 * each award band that is also among the user's selected statistic bands. Two logs are fetched
 * first, a filtered one and one of submitted digital contacts, and GetBandCellStatus uses both to
 * colour and label each worked band cell. Each row's band results are then folded into one status,
 * and that status drives the counter fields. The counters are reset at the start and written to
 * the summary labels in the finally block, so the labels update even when loading fails partway.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using GalvoTra.Storage;
using static GalvoTra.Common.Functions;

namespace AwardControl
{
    public partial class ArrlAwardControl : BaseControl
    {
        private void LoadDigitalGrid()
        {
            try
            {
                // Resets the shared counter fields so a reload does not add to the previous
                // totals.
                totalCount = 0;
                bandCount = 0;
                modeCount = 0;
                confirmedCount2 = 0;
                confirmedCount = 0;
                pendingCount2 = 0;
                pendingCount = 0;
                workedCount = 0;
                // Keeps the award's own band order but drops bands the user has not selected, so
                // "20M|40M" with only 20M selected yields a single band column.
                var bandsList = new List<string>();
                foreach (var s in award.Band.Split('|'))
                {
                    if (Storage.TheUserConfiguration.SelectedStatisticBand.Contains(s))
                    {
                        bandsList.Add(s);
                    }
                }

                // Layout stays suspended while columns and rows are rebuilt; ResumeLayout sits in
                // finally so the grid is not left suspended after an exception.
                awardGrid.SuspendLayout();
                awardGrid.Rows.Clear();
                awardGrid.Columns.Clear();

                awardGrid.Columns.Add(Constants.DXCC, Constants.DXCC);

                awardGrid.Columns.Add(Constants.DXCCCode, Constants.DXCCCode);
                awardGrid.Columns[Constants.DXCCCode].Width = 60;
                // Int32 values make the column sort numerically, so 291 sorts after 50 instead of
                // before it as text would.
                awardGrid.Columns[Constants.DXCCCode].ValueType = Type.GetType(@"System.Int32");

                awardGrid.Columns.Add(Constants.ARRLPrefix, Constants.ARRLPrefix);

                // Band columns sit between the prefix column and the trailing summary columns, in
                // bandsList order.
                foreach (var s in bandsList)
                {
                    awardGrid.Columns.Add(s, s);
                    awardGrid.Columns[s].Width = 35;
                    awardGrid.Columns[s].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                }

                awardGrid.Columns.Add(Constants.WAS, Constants.WAS);
                awardGrid.Columns.Add(Constants.Points, Constants.Points);
                awardGrid.Columns.Add(Constants.WasArrlAwarded, Constants.ArrlAwsd);

                var cellBwas = new DataGridViewCheckBoxColumn
                {
                    HeaderText = Constants.WAS,
                    Name = Constants.WAS,
                    AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells,
                    FlatStyle = FlatStyle.Standard,
                    ThreeState = false,
                    CellTemplate = new DataGridViewCheckBoxCell(),
                    TrueValue = true,
                    FalseValue = false,
                    Tag = null,
                    ReadOnly = false
                };

                awardGrid.Columns.Add(cellBwas);


                awardGrid.AutoResizeRows();
                var theLog = new Log();
                try
                {
                    // Starts from a clone of the award's search parameters; confirmedOnlyButton
                    // picks which single digital search condition is added. On failure the error
                    // is logged and theLog stays an empty Log.
                    var parameters = award.AwardSearchParameters.Clone();
                    if (confirmedOnlyButton.Checked)
                    {
                        parameters.Add(new QueryParameter(Constants.SingleDigitalMediumSearch));
                    }
                    else
                    {
                        parameters.Add(new QueryParameter(Constants.SingleDigitalSearch));
                    }
                    parameters.AddDigitalSearch(Storage.TheModeList);
                    parameters.AddRange(DatabaseManagement.CurrentDatabase.DifferentArrlCodeCondition(award.AwardCode, award.AwardCode));
                    theLog = DatabaseManagement.CurrentDatabase.GetLog(parameters);
                }
                catch (Exception pException)
                {
                    LogWriter.Write(@"GalvoTra.AwardsControlMainForm.LoadAnalisys.001", pException);
                }

                // A second query adds the ARRL-submitted conditions, giving GetBandCellStatus a
                // wider log to check alongside theLog.
                var fullLog = new Log();
                try
                {
                    var parameters = award.AwardSearchParameters.Clone();
                    parameters.AddDigitalSearch(Storage.TheModeList);
                    parameters.Add(new QueryParameter(Constants.ContainArrlSub));
                    parameters.ArrlSubmitted();
                    fullLog = DatabaseManagement.CurrentDatabase.GetLog(parameters);
                }
                catch (Exception pException)
                {
                    LogWriter.Write(@"GalvoTra.AwardsControlMainForm.LoadAnalisys.002", pException);
                }

                foreach (var var in countryStatistics)
                {
                    // Inactive countries appear only when contextMenuItem1 is checked; countries
                    // not valid for DXCC are always skipped.
                    if (var.TheCountry.Active || contextMenuItem1.Checked)
                    {
                        if (!var.TheCountry.ValidForDxcc) continue;
                        // totalCount is incremented before the worked-only filter, so it still
                        // counts countries that filter hides from the grid.
                        totalCount += 1;

                        if (workedOnlyButton.Checked && var.WorkedStatus.Digital.Worked == false) continue;

                        var contaBold = false;
                        
                        // The row keeps the country statistic and each band cell keeps its band
                        // object as Tag, so later handlers can reach them from the grid.
                        var rownum = awardGrid.Rows.Add();
                        awardGrid.Rows[rownum].Tag = var;

                        awardGrid.Rows[rownum].Cells[Constants.DXCC].Value = var.TheCountry.CountryName;

                        // A non-numeric DXCC code leaves the code cell empty instead of throwing
                        // from int.Parse.
                        if (IsNumeric(var.TheCountry.Dxcc))
                        {
                            awardGrid.Rows[rownum].Cells[Constants.DXCCCode].Value = int.Parse(var.TheCountry.Dxcc);
                        }
                        awardGrid.Rows[rownum].Cells[Constants.ARRLPrefix].Value = var.TheCountry.ArrlPrefix;

                        // One list per row, seeded with a single entry, is handed to
                        // GetBandCellStatus for every band of that country.
                        var qsoList = new List<string> {@"Emptys"};

                        QSO underlineQso = null;
                        // echeck starts at Unworked and keeps the smallest enum value seen among
                        // this row's mapped bands.
                        var echeck = ReceivedStatusEnum.Unworked;
                        var wereCqwKnown = false;
                        var wereCqwUnknown = false;
                        foreach (var s in bandsList)
                        {
                            var backColorS = Color.White;
                            var foreColorS = Color.Black;

                            var bandResult = string.Empty;
                            var band = var.TheBands.GetBand(s);

                            // Only bands with a digital contact get a result; unworked band cells
                            // stay empty with default colours.
                            if (band.TheModes.WorkedDigital())
                            {
                                contaBold = true;

                                GetBandCellStatus(
                                        band.WorkedStatus.Digital.QslAndLotwRcvdStatus,
                                        theLog, fullLog,
                                        false,
                                        var.TheCountry.Dxcc,
                                        s, qsoList,
                                        rownum,
                                        out foreColorS,
                                        out backColorS,
                                        out bandResult,
                                        out underlineQso
                                        );
                                awardGrid.Rows[rownum].Cells[s].Value = bandResult;
                                awardGrid.Rows[rownum].Cells[s].Style.BackColor = backColorS;
                                awardGrid.Rows[rownum].Cells[s].Style.ForeColor = foreColorS;
                                awardGrid.Rows[rownum].Cells[s].Tag = band;
                                
                                _dataGridViewLogQsoList_AutoAddQsoToGridView(rownum, underlineQso, bandResult);

                                // A CQW result marks the row as pending and skips the status
                                // mapping, so that band never affects echeck.
                                if (bandResult == Constants.WKCQW)
                                {
                                    wereCqwKnown = true;
                                    continue;
                                }

                                if (bandResult == Constants.pWKCQW)
                                {
                                    wereCqwUnknown = true;
                                    continue;
                                }

                                ReceivedStatusEnum bandStatus;
                                switch (bandResult)
                                {
                                    case Constants.WKD:
                                        bandStatus = ReceivedStatusEnum.Worked;
                                        break;
                                    case Constants.WKCFM:
                                        bandStatus = ReceivedStatusEnum.Confirmed;
                                        break;
                                    case Constants.WKEQSL:
                                        bandStatus = ReceivedStatusEnum.Verified;
                                        break;
                                    case Constants.eWK:
                                        bandStatus = ReceivedStatusEnum.Requested;
                                        break;
                                    // Any other result leaves echeck unchanged for this band.
                                    default:
                                        continue;
                                }
                                if (bandStatus < echeck) echeck = bandStatus;
                            }
                        }
                        // A country counts as worked when at least one of its selected bands has a
                        // digital contact.
                        if (contaBold) workedCount += 1;

                        // A known CQW band outranks an unknown one, and either one keeps the
                        // country out of the status counters below.
                        if (wereCqwKnown)
                        {
                            pendingCount += 1;
                        }
                        else if (wereCqwUnknown)
                        {
                            pendingCount2 += 1;
                        }
                        else
                        {
                            // If no band mapped to a status, echeck is still Unworked; no case
                            // matches it, so the country adds to none of these counters.
                            switch (echeck)
                            {
                                case ReceivedStatusEnum.Worked:
                                    confirmedCount += 1;
                                    break;
                                case ReceivedStatusEnum.Confirmed:
                                    confirmedCount2 += 1;
                                    break;
                                case ReceivedStatusEnum.Verified:
                                    bandCount += 1;
                                    break;
                                case ReceivedStatusEnum.Requested:
                                    modeCount += 1;
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception pException)
            {
                LogWriter.Write(pException);
            }
            finally
            {
                awardGrid.ResumeLayout();

                // Every ratio except the first uses workedCount as its denominator. For example,
                // 120 worked out of 340 counted gives "120 / 340".
                summaryLabel.Text = $@"{workedCount} / {totalCount}";
                confirmedLabel2.Text = $@"{confirmedCount} / {workedCount}";
                confirmedLabel.Text = $@"{confirmedCount2} / {workedCount}";
                infoLabel.Text = $@"{bandCount} / {workedCount}";
                pendingLabel.Text = $@"{pendingCount2} / {workedCount}";
                workedLabel.Text = $@"{pendingCount} / {workedCount}";
                neededLabel.Text = $@"{modeCount} / {workedCount}";
            }
        }
    }
}
