/*
 * Rebuilds ResultsGrid for the digital-mode WAS award view and refreshes the summary labels from
 * the same pass. It first fixes the visible band columns, then loads two logs: the award's digital
 * QSOs, optionally narrowed by the mode selector, and the QSOs already submitted to ARRL. The
 * first log feeds an AwardStatistics built over WasStates, and each of its entries becomes a grid
 * row. ResolveBandStatus turns each worked band into a cell's text and colours, and that text
 * decides which counter the state falls into. The counters are fields shared with the labels,
 * which the finally block writes even when loading fails part way.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DataGridViewCustom;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using GalvoTra.Storage;

namespace AwardControl
{
    public partial class WasAwardControl : BaseControl
    {
        /// <summary>
        /// Run again whenever the band selection, mode filter or worked-only toggle should be
        /// reflected, because it clears all rows and columns and resets every counter before
        /// rebuilding.
        /// </summary>
        private void LoadDigitalGrid()
        {
            try
            {
                // The counters start at zero so each call counts only the rows it builds; the
                // finally block reads them even if an exception stops the build early.
                keyCount = 0;
                DigitalWorkedCount = 0;
                ApprovedAwardCount = 0;
                PhoneWorkedCount = 0;
                CwWorkedCount = 0;
                pendingCount = 0;
                TotalCount = 0;
                WorkedCount = 0;

                // Keeps the award's pipe-separated bands in award order, but only those for which
                // the user's SelectedStatisticBand.Contains returns true. For example,
                // "10M|15M|20M" with 15M and 20M selected gives the columns 15M and 20M.
                List<string> tmpBands = new List<string>();
                foreach (var band in award.Band.Split('|'))
                {
                    if (Storage.TheUserConfiguration.SelectedStatisticBand.Contains(band))
                    {
                        tmpBands.Add(band);
                    }
                }

                // Layout stays suspended while rows and columns are rebuilt, and the matching
                // ResumeLayout sits in the finally block so the grid is resumed on every path.
                this.ResultsGrid.SuspendLayout();
                this.ResultsGrid.Rows.Clear();
                this.ResultsGrid.Columns.Clear();

                //Add the Columns for the grid
                this.ResultsGrid.Columns.Add("TextColumnEntity", "TextColumnEntity");
                this.ResultsGrid.Columns.Add("TextColumnId", "TextColumnId");

                // Each kept band gets its own narrow centred column, named by the band string so
                // later cells can be addressed as Cells[column].
                foreach (var colum in tmpBands)
                {
                    this.ResultsGrid.Columns.Add(colum,colum);
                    this.ResultsGrid.Columns[colum].Width = 35;
                    this.ResultsGrid.Columns[colum].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                }

                this.ResultsGrid.Columns.Add("TextColumnQs", "TextColumnQs");
                this.ResultsGrid.Columns.Add("TextColumnPoints", "TextColumnPoints");
                // The column is named TextColumnDxcc but its header text is TextColumnArrlQueued.
                this.ResultsGrid.Columns.Add("TextColumnDxcc", "TextColumnArrlQueued");
                DataGridViewCheckBoxColumn col = new DataGridViewCheckBoxColumn
                {
                    HeaderText = "TextColumnInEditMode",
                    Name = "TextColumnInEditMode",
                    AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells,
                    FlatStyle = FlatStyle.Standard,
                    ThreeState = false,
                    CellTemplate = new DataGridViewCheckBoxCell(),
                    TrueValue = true,
                    FalseValue = false,
                    Tag = null,
                    ReadOnly = false,
                };

                this.ResultsGrid.Columns.Add(col);

                this.ResultsGrid.AutoResizeRows();

                Log log = new Log();
                try
                {
                    // The award's parameters are cloned, so adding the mode and digital filters
                    // here does not change award.AwardSearchParameters for later calls.
                    var tmpSearchParameters = award.AwardSearchParameters.Clone();
                    if (!string.IsNullOrEmpty(ModeSelector.Text))
                    {
                        tmpSearchParameters.Add(new QueryParameter("Mode", "Mode", "LIKE", ModeSelector.Text));
                    }

                    tmpSearchParameters.AddDigitalSearch(GalvoTra.Storage.Storage.TheModeList);

                    log = DatabaseManagement.CurrentDatabase.GetLog(tmpSearchParameters);

                    // Statistics is replaced only after GetLog returns. If the query throws, the
                    // error is only logged, and the row loop below reads whatever statistics held
                    // before.
                    statistics = new AwardStatistics(GalvoTra.Storage.Storage.WasStates);

                    foreach (var qso in log)
                    {
                        // Every QSO is folded into its state and band entry along with its paper,
                        // eQSL and LoTW sent and received flags and its ARRL submission status.
                        statistics.AddKeyBand(qso.Band, qso.Mode, qso.QslRcvd, qso.EqslQslRcvd,qso.LotwQslRcvd, qso.QslSent, qso.EqslQslSent, qso.LotwQslSent,qso.State, qso.GetSubmissionStatus(SubmissionTypeEnum.ARRL), GalvoTra.Storage.Storage.WasStates);
                    }
                }
                catch (Exception exception)
                {
                    LogWriter.Write("Error getting QSO:", exception);
                }

                // This second log starts empty, so if its query fails ResolveBandStatus still gets
                // a usable, empty submission list.
                var arrlSubmissionLog = new Log();
                
                try
                {
                    var tmpArrlSubmittedSearchParameters = award.AwardSearchParameters.Clone();
                    tmpArrlSubmittedSearchParameters.AddDigitalSearch(GalvoTra.Storage.Storage.TheModeList);

                    // The "Was" parameter and ArrlSubmitted narrow the clone to digital QSOs
                    // already submitted to ARRL for this award.
                    tmpArrlSubmittedSearchParameters.Add(new QueryParameter("Was"));

                    tmpArrlSubmittedSearchParameters.ArrlSubmitted();

                    arrlSubmissionLog = DatabaseManagement.CurrentDatabase.GetLog(tmpArrlSubmittedSearchParameters);
                }

                catch (Exception exception)
                {
                    LogWriter.Write("Error getting Arrl Qsl Submissions:", exception);
                }

                foreach (var band in statistics)
                {
                    // keyCount is raised before the worked-only filter, so states that are hidden
                    // still count toward the total shown in ReferenceLabel.
                    if (band.Key != string.Empty)
                    {
                        keyCount++;
                    }
                
                    //This check the Worked Digital button
                    if (workedOnlyButton.Checked && !band.WorkedStatus.Digital.Worked)
                    {
                        // With the worked-only toggle on, states with no digital contact get no
                        // row and add nothing to the status counters.
                        continue;
                    }

                    bool worked = false;
                    var rowIndex = ResultsGrid.Rows.Add();
                    // The row's Tag keeps the statistics entry, and each band cell's Tag keeps its
                    // band object, so later code can return from a cell to its data.
                    ResultsGrid.Rows[rowIndex].Tag = band;

                    ResultsGrid.Rows[rowIndex].Cells["TextColumnEntity"].Value = band.Key.ToUpper().Trim();
                    ResultsGrid.Rows[rowIndex].Cells["TextColumnId"].Value = band.Description;

                    // A description that is not among the WasStates values is painted white on red
                    // so that unknown states stand out.
                    if (!GalvoTra.Storage.Storage.WasStates.ContainsValue(band.Description))
                    {
                        ResultsGrid.Rows[rowIndex].Cells["TextColumnId"].Style.BackColor = Color.Red;
                        ResultsGrid.Rows[rowIndex].Cells["TextColumnId"].Style.ForeColor = Color.White;
                    }

                    var arrlSubmittedTypes = new List<string>();

                    arrlSubmittedTypes.Add("TextArrlSubmitted");

                    QSO arrlSubmittedObjectForTag = null;

                    // bestStatusValue begins at Invalid and is lowered only when a band's mapped
                    // status has a smaller underlying enum value. The two flags record whether any
                    // band reached TextConfirmed or TextConfirmedEqsl.
                    ReceivedStatusEnum bestStatusValue = ReceivedStatusEnum.Invalid;
                    var bestStatus = false;
                    var worseStatus = false;

                    foreach (var column in tmpBands)
                    {
                        var backgroundColor = Color.White;
                        var foreColor = Color.Black;
                        var text = string.Empty;

                        var tmpBand = band.TheBands.GetBand(column);
                        // Only bands with a digital contact get text and colour; all other band
                        // cells in the row stay empty.
                        if (tmpBand.TheModes.WorkedDigital())
                        {
                            worked = true;
                            
                            // ResolveBandStatus gets both logs, the state key and the band column,
                            // and returns the cell's text, its colours and a QSO for the tag
                            // through out parameters.
                            ResolveBandStatus(tmpBand.WorkedStatus.Digital.QslAndLotwRcvdStatus, log, arrlSubmissionLog, false, band.Key, column, arrlSubmittedTypes,rowIndex,out foreColor,out backgroundColor, out text, out arrlSubmittedObjectForTag);

                            ResultsGrid.Rows[rowIndex].Cells[column].Value = text;
                            ResultsGrid.Rows[rowIndex].Cells[column].Style.BackColor = backgroundColor;
                            ResultsGrid.Rows[rowIndex].Cells[column].Style.ForeColor = foreColor;
                            ResultsGrid.Rows[rowIndex].Cells[column].Tag = tmpBand;

                            DataAdditionHelper(rowIndex, arrlSubmittedObjectForTag, text);

                            // The cell is already filled before these checks, so continue only
                            // skips the enum mapping below; the TextConfirmed check comes first
                            // because it sets bestStatus.
                            if (text == "TextConfirmed") //Confirmed
                            {
                                bestStatus = true; //Qsl confirmed
                                continue;
                            }

                            if (text == "TextConfirmedEqsl") //Confirmed Eqsl
                            {
                                worseStatus = true;
                                continue;

                            }
                                                                                                                 //By default Qsl Status is Not Work
                            ReceivedStatusEnum bandStatus = ReceivedStatusEnum.Invalid;

                            // Each remaining status text maps to an enum value, and only a value
                            // lower than the current best replaces it. A text not listed here
                            // leaves the row's state unchanged.
                            if (text == "TextConfirmedLoTW")
                            {
                                bandStatus = ReceivedStatusEnum.Confirmed;
                                if (bandStatus < bestStatusValue)
                                {
                                    bestStatusValue = bandStatus;
                                }
                            }

                            else if (text == "TextConfirmEEqslAndLoTW")
                            {
                                bandStatus = ReceivedStatusEnum.Requested;
                                if (bandStatus < bestStatusValue)
                                {
                                    bestStatusValue = bandStatus;
                                }
                            }
                            else if (text == "TextReceived")
                            {
                                bandStatus = ReceivedStatusEnum.Worked;
                                if (bandStatus < bestStatusValue)
                                {
                                    bestStatusValue = bandStatus;
                                }
                            }

                            else if (text == "TextNotConfirmed")
                            {
                                bandStatus = ReceivedStatusEnum.Unworked;
                                if (bandStatus < bestStatusValue)
                                {
                                    bestStatusValue = bandStatus;
                                }
                            }
                        }
                    }

                    // Only rows with a non-empty key are counted. Every state falls into exactly
                    // one bucket: TotalCount if any band is TextConfirmed, otherwise pendingCount
                    // if any band is TextConfirmedEqsl, otherwise the counter picked by the lowest
                    // mapped status. For example, one band TextConfirmedEqsl and another
                    // TextConfirmed counts in TotalCount only.
                    if (band.Key != string.Empty)
                    {
                        if (worked) WorkedCount++;
                        if (bestStatus) TotalCount++;
                        else if (worseStatus) pendingCount++;
                        else
                        {
                            // If no band produced a mapped text, bestStatusValue stays Invalid and
                            // none of these counters change.
                            switch (bestStatusValue)
                            {
                                    case ReceivedStatusEnum.Confirmed:
                                    CwWorkedCount++;
                                    break;
                                    case ReceivedStatusEnum.Requested:
                                    PhoneWorkedCount++;
                                    break;
                                    case ReceivedStatusEnum.Worked:
                                    DigitalWorkedCount++;
                                    break;
                                    case ReceivedStatusEnum.Unworked:
                                    ApprovedAwardCount++;
                                    break;
                            }
                        }
                    }
                }
                // The return leaves the try block, but the finally block still runs, so the labels
                // are written on success and on failure alike.
                return;
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
            finally
            {
                this.ResultsGrid.ResumeLayout();

                // Shows the worked states against all keys, for example 48 worked of 50 keys gives
                // "48 In USA 50". The label turns red when there are more keys than WasStates
                // entries.
                ReferenceLabel.Text = WorkedCount + @" In USA " + keyCount;
                if (keyCount > GalvoTra.Storage.Storage.WasStates.Count)
                {
                    this.ReferenceLabel.ForeColor = Color.Red;
                }
                else
                {
                    this.ReferenceLabel.ForeColor = SystemColors.ControlText;
                }

                // Each of these labels shows one bucket counter out of WorkedCount, using the same
                // "In USA" format.
                this.CwCountLabel.Text = CwWorkedCount + @" In USA " + WorkedCount;
                this.DescriptionLabel.Text = PhoneWorkedCount + @" In USA " + WorkedCount;
                this.DigitalCountLabel.Text = DigitalWorkedCount + @" In USA " + WorkedCount;
                this.MinimumLabel.Text = pendingCount + @" In USA " + WorkedCount;
                this.AllWorkedLabel.Text = TotalCount + @" In USA " + WorkedCount;
                this.TotalWorkedLabel.Text = ApprovedAwardCount + @" In USA " + WorkedCount;
               
            }
        }
    }
}
