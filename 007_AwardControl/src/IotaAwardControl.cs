/*
 * Lists RSGB-sponsored awards in a selector and, for the selected award, fills a grid with one row
 * per IOTA statistic entry and one column per award band that the user has also chosen to show.
 * The constructor fills the selector from the stored award list. LoadMixedModeGrid rebuilds the
 * columns and queries the current database for QSOs that match the selected award. For each worked
 * band it calls FindCreditMatch to get the status text, colours and best-distance QSO. It tallies
 * the results into the counter fields, and its finally block writes those tallies into the summary
 * labels.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DXCCControl;
using GalvoTra.BE;
using GalvoTra.BL;
using System.Drawing;
using System.ComponentModel;
using GalvoTra.Common;
using GalvoTra.Storage;
using GMap.NET.WindowsForms;
using GMap.NET.WindowsForms.ToolTips;
using GMap.NET.WindowsForms.Markers;
using System.Linq;
using GalvoTra.Control;

namespace AwardControl
{
    public partial class IotaAwardControl : BaseControl
    {
        #region Member Variables

        /// <summary>
        /// TotalCount includes entries hidden by the worked-only filter, while the other counters
        /// only count rows actually shown; LoadMixedModeGrid resets and fills all of them.
        /// </summary>
        private int TotalCount;
        private int ConfirmedCount;
        private int OtherStatusCount;
        private int WorkedCount;
        private int ModeQueuedCount;
        /// <summary>
        /// Counts entries with at least one band whose status is Queued, and is displayed in
        /// queuedLabel.
        /// </summary>
        private int DxccCount;
        private ContextMenuClickHandler contextMenuCallback;
        private ExportToAdifHandler adifExportCallback;
        private ExportToCsvHandler csvExportCallback;
        private IContainer components;
        private TabControl mainTabs;
        private TabPage statisticsTab;
        private SplitContainer mainSplit;
        private DataGridView awardGrid;
        private GroupBox summaryGroup;
        private Label titleLabel;
        private Label sponsorLabel;
        private Label bandLabel;
        private Label statusLabel;
        private ComboBox awardSelector;
        private Label awardLabel;
        private SplitContainer gridSplit;
        private ToolStrip toolStrip;
        private Label queuedLabel;
        private Label infoLabel;
        private Label modeQueuedLabel;
        private Label countLabel;
        private Label OtherStatusLabel;
        private Label confirmedLabel;
        private Label workedLabel;
        private Label hintLabel;
        private Label noteLabel;
        private Label footerLabel;
        private ToolStripDropDownButton optionsDropDown;
        private ToolStripMenuItem fileMenuItem;
        private ToolStripMenuItem exportMenuItem;
        private ToolStripMenuItem exportAdifMenuItem;
        private ToolStripMenuItem exportCsvMenuItem;
        private ToolStripMenuItem refreshMenuItem;
        private ToolStripButton FilterWorkedButton;
        private ContextMenuStrip contextMenu;
        private ToolStripMenuItem contextCopyItem;
        private ToolStripMenuItem contextShowItem;
        private ToolStripDropDownButton bandsDropDown;
        private ToolStripMenuItem bandSelectionItem;
        private ToolStripMenuItem bandWorkedItem;
        private ToolStripMenuItem bandOptionItem;
        /// <summary>
        /// Built once at field initialisation from the IOTA database in Storage; LoadMixedModeGrid
        /// enumerates it to produce grid rows.
        /// </summary>
        private IotaStatistics Statistics = new IotaStatistics(Storage.TheIotaDatabase);
        private Log fallbackLog = new Log();
        private Award selectedAward = new Award();
        private Log log = new Log();

        #endregion

        #region Construction

        public IotaAwardControl()
        {
            InitializeComponent();
            Fix(this);
            // Any failure while loading the award list is swallowed, leaving the selector empty or
            // only partly filled.
            try
            {
                awardSelector.Items.Clear();

                foreach (Award award in new FileManagement().LoadAwardList())
                {
                    // Only awards sponsored by RSGB are offered in the selector.
                    if (award.AwardSponsor == AwardSponsorEnum.RSGB)
                        awardSelector.Items.Add(award);
                }
                // The handler is attached after the items are added, so filling the list does not
                // raise it.
                awardSelector.SelectedIndexChanged += OnAwardSelectionChanged;
            }
            catch { }
        }

        #endregion

        #region Private Functions

        private void LoadMixedModeGrid()
        {
            try
            {
                // Counters are reset so repeated calls do not accumulate onto earlier totals.
                TotalCount = 0;
                WorkedCount = 0;
                ConfirmedCount = 0;
                OtherStatusCount = 0;
                DxccCount = 0;
                ModeQueuedCount = 0;
                List<string> SelectedBand = new List<string>();

                // Keeps award bands, in the award's order, that also appear in the user's selected
                // statistic bands; for example "20m|40m|80m" with only 20m and 80m selected gives
                // columns 20m and 80m.
                var band = selectedAward.Band.Split('|');
                for (int i = 0; i < band.Length; i++)
                {
                    if (Storage.TheUserConfiguration.SelectedStatisticBand.Contains(band[i]))
                    {
                        SelectedBand.Add(band[i]);
                    }
                }


                // All columns are cleared and re-added on each call because the set of band
                // columns depends on the current award and configuration.
                awardGrid.SuspendLayout();
                awardGrid.Rows.Clear();
                awardGrid.Columns.Clear();
                awardGrid.Columns.Add(Strings.Dxcc, Strings.Dxcc);
                awardGrid.Columns.Add(Strings.DxccId, Strings.DxccId);
                awardGrid.Columns[Strings.DxccId].Width = 60;
                // DxccId is typed as string because its cells receive a ';'-joined list rather
                // than a single number.
                awardGrid.Columns[Strings.DxccId].ValueType = System.Type.GetType(Strings.String);
                awardGrid.Columns.Add(Strings.IotaReference, Strings.IotaReference);
                awardGrid.Columns.Add(Strings.IotaName, Strings.Name);

                // Band columns sit between the name column and the QSO count column, each narrow
                // and centred to hold a short status.
                foreach (string f in SelectedBand)
                {
                    awardGrid.Columns.Add(f, f);
                    awardGrid.Columns[f].Width = 35;
                    awardGrid.Columns[f].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                }
                awardGrid.Columns.Add(Strings.NbrQSO, Strings.NbrQSO);
                awardGrid.Columns.Add(Strings.DistanceWithUnit, Strings.DistanceWithUnit);
                awardGrid.Columns.Add(Strings.AwardAccount, Strings.QSLRcvd);

                awardGrid.AutoResizeRows();

                // If the query throws, this empty log is used and the grid is still built.
                Log currentLog = new Log();
                try
                {
                    // The parameters are cloned so that adding the award filter does not change
                    // the award's own search parameters between calls.
                    QueryParameters parameters = selectedAward.AwardSearchParameters.Clone();
                    parameters.Add(new QueryParameter(Strings.AwardQueryFilter));
                    // Single quotes in the award code are doubled so it can sit inside a quoted
                    // literal in the query text.
                    parameters.Add(new QueryParameter(Strings.AwardQueryStart + selectedAward.AwardCode.Replace("'", "''") + Strings.AwardQueryMiddle + selectedAward.AwardCode.Replace("'", "''") + Strings.AwardQueryEnd));
                    currentLog = DatabaseManagement.CurrentDatabase.GetLog(parameters);
                }
                catch (System.Exception ex)
                {
                    LogWriter.Write(ex);
                }

                // Holds only the IOTA reference column name and is passed to FindCreditMatch for
                // every band.
                List<string> ways = new List<string>();
                ways.Add(Strings.IotaReference);

                foreach (IotaStatistic iota in Statistics)
                {
                    // Counted before the filter check, so the worked label shows worked entries
                    // against all entries.
                    TotalCount++;
                    if (FilterWorkedButton.Checked && !iota.WorkedStatus.Worked)
                        continue;

                    // Needed becomes true once any selected band is worked, and drives
                    // WorkedCount.
                    bool Needed = false;
                    int RowIndex = awardGrid.Rows.Add();

                    awardGrid.Rows[RowIndex].Tag = iota;
                    awardGrid.Rows[RowIndex].Cells[Strings.Dxcc].Value = iota.Group.Dxcc;
                    awardGrid.Rows[RowIndex].Cells[Strings.DxccId].Value = Functions.ListToString(iota.Group.DxccId, ';');
                    awardGrid.Rows[RowIndex].Cells[Strings.IotaReference].Value = iota.Group.Refno;
                    awardGrid.Rows[RowIndex].Cells[Strings.IotaName].Value = iota.Group.Name;

                    QSO QSO_bestDistance = null;
                    ReceivedStatusEnum test;
                    ReceivedStatusEnum BestQSLReceivedStatus = ReceivedStatusEnum.Worked;
                    bool oneInQueue = false;
                    bool oneIsQueued = false;
                    foreach (var item in SelectedBand)
                    {
                        Color ForeColor = Color.White;
                        Color BackColor = Color.Black;

                        string Status = string.Empty;

                        var BandStat = iota.TheBands.GetBand(item);

                        if (BandStat.Worked)
                        {
                            Needed = true;

                            // Only worked bands get a status; cells for unworked bands stay empty
                            // and untagged.
                            FindCreditMatch(BandStat.WorkedStatus.Mixed.QslAndLotwRcvdStatus, currentLog, false, iota.Group.Refno, item, ways, RowIndex, out BackColor, out ForeColor, out Status, out QSO_bestDistance);

                            awardGrid.Rows[RowIndex].Cells[item].Value = Status;
                            awardGrid.Rows[RowIndex].Cells[item].Style.BackColor = ForeColor;
                            awardGrid.Rows[RowIndex].Cells[item].Style.ForeColor = BackColor;
                            awardGrid.Rows[RowIndex].Cells[item].Tag = BandStat;


                            // FillGridRow is called once for each worked band, each time with that
                            // band's best-distance QSO.
                            FillGridRow(RowIndex, QSO_bestDistance, Status);

                            // Queued and ModeQueued statuses only set flags and are kept out of
                            // the best-status ranking.
                            if (Status == SharedColorMethodComponentControl.Queued)
                                oneInQueue = true;
                            else if (Status == SharedColorMethodComponentControl.ModeQueued)
                                oneIsQueued = true;
                            else
                            {
                                // Received maps to Confirmed, Confirmed maps to Verified, and any
                                // other status stays Worked.
                                test = ReceivedStatusEnum.Worked;

                                if (Status == SharedColorMethodComponentControl.Received)
                                    test = ReceivedStatusEnum.Confirmed;
                                else if (Status == SharedColorMethodComponentControl.Confirmed)
                                    test = ReceivedStatusEnum.Verified;

                                // Keeps the lowest enum value seen across the row's bands,
                                // starting from Worked.
                                if (test < BestQSLReceivedStatus)
                                    BestQSLReceivedStatus = test;
                            }
                        }
                    }

                    if (Needed)
                        WorkedCount++;

                    // Precedence is Queued, then ModeQueued, then best status, so each entry adds
                    // to at most one of these counters.
                    if (oneInQueue)
                        DxccCount++;
                    else if (oneIsQueued)
                    {
                        ModeQueuedCount++;
                    }
                    else
                    {
                        // A best status of Worked, which includes rows where no band was worked,
                        // adds to no counter.
                        switch (BestQSLReceivedStatus)
                        {
                            case ReceivedStatusEnum.Confirmed:
                                ConfirmedCount++;
                                break;
                            case ReceivedStatusEnum.Verified:
                                OtherStatusCount++;
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                LogWriter.Write(ex);
            }
            finally
            {
                // This runs in finally so the layout resumes and the labels show whatever counts
                // were reached, even if filling the grid throws.
                awardGrid.ResumeLayout();
                // Each label joins a count and its denominator with Strings.Truncation; for
                // example, 12 worked of 30 entries gives "12", the separator, then "30".
                workedLabel.Text = WorkedCount.ToString() + Strings.Truncation + TotalCount.ToString();
                confirmedLabel.Text = ConfirmedCount.ToString() + Strings.Truncation + WorkedCount.ToString();
                modeQueuedLabel.Text = ModeQueuedCount.ToString() + Strings.Truncation + WorkedCount.ToString();
                queuedLabel.Text = DxccCount.ToString() + Strings.Truncation + WorkedCount.ToString();
                OtherStatusLabel.Text = OtherStatusCount.ToString() + Strings.Truncation + WorkedCount.ToString();
            }
        }

        #endregion
    }
}
