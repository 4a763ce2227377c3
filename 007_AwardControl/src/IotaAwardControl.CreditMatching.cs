/*
 * Colours and fills the rows of an award grid by matching logged contacts to each row's reference,
 * and exposes three events whose handler lists are updated without locks. FindCreditMatch chooses
 * a status, colours and a cloned contact, checking granted credit first, then submitted credit,
 * then the contact's received status. FillGridRow writes that contact into an empty row. Changing
 * the award selection or refreshing the results goes through ShowAwardForCode, which picks the
 * grid loader from the award code. PopulateResultsGrid queries the current database and puts the
 * best QSL-received contact into each grid row that does not yet hold one.
 */
using DataGridViewCustom;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using GalvoTra.Storage;
using RSTControl;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace AwardControl
{
    public partial class IotaAwardControl : BaseControl
    {
        /// <summary>
        /// Scans the log for contacts whose Iota and Band both equal the arguments and decides the
        /// cell colours and status text. It also bumps one of the shared counters when countTotals
        /// is true. matchedQso is a clone of the winning contact, or null when the choice comes
        /// from receivedStatus alone.
        /// </summary>
        private void FindCreditMatch(ReceivedStatusEnum receivedStatus, Log qsoLog, bool countTotals, string iota, string band, List<string> awards, int rowIndex, out Color foreColor, out Color backColor, out string status, out QSO matchedQso)
        {
            matchedQso = null;
            foreColor = Color.Black;
            backColor = Color.White;
            // Odd rows get a striped background; for example rowIndex 3 gives 3 % 2 = 1, so
            // Gainsboro, while row 4 stays White.
            if (rowIndex % 2 != 0)
                backColor = Color.Gainsboro;
            status = string.Empty;
            // The first full pass looks only for granted credit. A granted contact anywhere in the
            // log therefore beats a submitted one that appears earlier.
            foreach (QSO qso in qsoLog)
            {
                if (qso.Iota == iota && qso.Band == band)
                {
                    foreach (string award in awards)
                        if (qso.GetCreditGranted(award))
                        {
                            backColor = Color.Cyan;
                            status = Credit.GetName(CreditSubmitted.Granted);
                            if (countTotals)
                                DxccCount++;
                            // The clone is handed back so the caller can keep it without holding
                            // the log's own instance.
                            matchedQso = (QSO)qso.Clone();
                            return;
                        }
                }
            }
            // This pass is reached only when no matching contact has granted credit for any of the
            // listed awards.
            foreach (QSO qso in qsoLog)
            {
                if (qso.Iota == iota && qso.Band == band)
                {
                    foreach (string award in awards)
                        if (qso.GetCreditSubmitted(award))
                        {
                            backColor = Color.DarkOrange;
                            status = Credit.GetName(CreditSubmitted.Submitted);
                            if (countTotals)
                                ModeQueuedCount++;
                            matchedQso = (QSO)qso.Clone();
                            return;
                        }
                }
            }
#pragma warning disable CS0168 // The variable 'ex' is declared but never used
            try
            {
                // This fallback is used only when neither pass matched, so matchedQso is still
                // null here.
                switch (receivedStatus)
                {
                    case ReceivedStatusEnum.Submitted:
                    case ReceivedStatusEnum.Verified:
                    case ReceivedStatusEnum.Confirmed:
                        {
                            backColor = Color.Lime;
                            foreColor = Color.Black;
                            status = Credit.GetName(CreditSubmitted.Confirmed);
                            if (countTotals)
                                ConfirmedCount++;
                            break;
                        }
                    case ReceivedStatusEnum.Requested:
                    case ReceivedStatusEnum.Worked:
                        {
                            backColor = Color.Gray;
                            foreColor = Color.White;
                            status = Credit.GetName(CreditSubmitted.Eligible);
                            if (countTotals)
                                OtherStatusCount++;
                            break;
                        }
                    // Any other received status leaves status empty and keeps the default black
                    // text on the striped background.
                    default:
                        status = string.Empty;
                        break;
                }
            }
            catch (Exception ex)
            {
            }
#pragma warning restore CS0168 // The variable 'ex' is declared but never used
        }

        /// <summary>
        /// Fills the row only when a contact is given and the Call cell is still empty, so the
        /// first contact written to a row stays there. The contact is kept in the
        /// DetailsInformation Tag, which PopulateResultsGrid and OnRefreshResults read back.
        /// </summary>
        private void FillGridRow(int rowIndex, QSO qso, string status)
        {
            if (qso != null && awardGrid.Rows[rowIndex].Cells["Call"].Value == null)
            {
                awardGrid.Rows[rowIndex].Cells["Call"].Value = qso.Call;
                awardGrid.Rows[rowIndex].Cells["DetailsInformation"].Value = qso.ShortLogInformation();
                awardGrid.Rows[rowIndex].Cells["DetailsInformation"].Tag = qso;
                // Status is compared by display name. Only the granted and submitted names change
                // the Status cell; the confirmed and eligible names leave it untouched.
                if (status == Credit.GetName(CreditSubmitted.Granted))
                {
                    awardGrid.Rows[rowIndex].Cells["Status"].Value = Credit.GetButtonTextTrue(true);
                    awardGrid.Rows[rowIndex].Cells["Status"].Style.BackColor = Color.Cyan;
                }
                else if (status == Credit.GetName(CreditSubmitted.Submitted))
                {
                    awardGrid.Rows[rowIndex].Cells["Status"].Value = Credit.GetButtonTextFalse(true);
                    awardGrid.Rows[rowIndex].Cells["Status"].Style.BackColor = Color.DarkOrange;
                }
            }
        }

        /// <summary>
        /// Add and remove use a compare-and-swap loop instead of a lock so that concurrent
        /// subscriptions do not lose handlers.
        /// </summary>
        public event ContextMenuClickHandler ContextMenuClickEvent
        {
            add
            {
                ContextMenuClickHandler current;
                ContextMenuClickHandler previous;
                current = this.contextMenuCallback;
                do
                {
                    previous = current;
                    ContextMenuClickHandler combined = (ContextMenuClickHandler)Delegate.Combine(previous, value);
                    // The swap succeeds only if the field still holds previous. Otherwise current
                    // receives the newer list and the loop combines again from it.
                    current = Interlocked.CompareExchange(ref this.contextMenuCallback, combined, previous);
                }
                while ((object)current != previous);
            }
            remove
            {
                ContextMenuClickHandler current;
                ContextMenuClickHandler previous;
                current = this.contextMenuCallback;
                do
                {
                    previous = current;
                    // If value is not in the list, Delegate.Remove returns it unchanged and the
                    // swap stores the same list.
                    ContextMenuClickHandler combined = (ContextMenuClickHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref this.contextMenuCallback, combined, previous);
                }
                while ((object)current != previous);
            }
        }
        /// <summary>
        /// Uses the same lock-free loop as ContextMenuClickEvent, applied to the ADIF export
        /// handler field.
        /// </summary>
        public event ExportToAdifHandler ExportToAdifEvent
        {
            add
            {
                ExportToAdifHandler current;
                ExportToAdifHandler previous;
                current = this.adifExportCallback;
                do
                {
                    previous = current;
                    ExportToAdifHandler combined = (ExportToAdifHandler)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref this.adifExportCallback, combined, previous);
                }
                while ((object)current != previous);
            }
            remove
            {
                ExportToAdifHandler current;
                ExportToAdifHandler previous;
                current = this.adifExportCallback;
                do
                {
                    previous = current;
                    ExportToAdifHandler combined = (ExportToAdifHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref this.adifExportCallback, combined, previous);
                }
                while ((object)current != previous);
            }
        }
        /// <summary>
        /// Uses the same lock-free loop, applied to the CSV export handler field.
        /// </summary>
        public event ExportToCsvHandler ExportToCsvEvent
        {
            add
            {
                ExportToCsvHandler current;
                ExportToCsvHandler previous;
                current = this.csvExportCallback;
                do
                {
                    previous = current;
                    ExportToCsvHandler combined = (ExportToCsvHandler)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref this.csvExportCallback, combined, previous);
                }
                while ((object)current != previous);
            }
            remove
            {
                ExportToCsvHandler current;
                ExportToCsvHandler previous;
                current = this.csvExportCallback;
                do
                {
                    previous = current;
                    ExportToCsvHandler combined = (ExportToCsvHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref this.csvExportCallback, combined, previous);
                }
                while ((object)current != previous);
            }
        }

        private void OnAwardSelectionChanged(object sender, EventArgs e)
        {
            try
            {
                // The selected item must be an Award or the cast throws. ShowAwardForCode then
                // needs selectedAward to be non-null.
                selectedAward = (Award)awardSelector.SelectedItem;
                ShowAwardForCode();
                awardGrid.Focus();
            }
            finally
            {
                // Focus is returned to the grid even when loading the award throws.
                awardGrid.Focus();
            }
        }

        /// <summary>
        /// Statistics is assigned before the selection changes, so anything that reacts to the new
        /// index sees the new statistics. Any exception is swallowed.
        /// </summary>
        public void LoadSubmissionList(IotaStatistics statistics)
        {
#pragma warning disable CS0168 // The variable 'ex' is declared but never used
            try
            {
                Statistics = statistics;
                awardSelector.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
            }
#pragma warning restore CS0168 // The variable 'ex' is declared but never used
        }

        private void ShowAwardForCode()
        {
            // The award code chooses which grid loader runs; matching is exact and case-sensitive.
            switch (selectedAward.AwardCode)
            {
                case "IOTA-MOSTQSOS":
                    {
                        LoadMixedModeGrid();
                        break;
                    }
                case "IOTA-OPERATIONS":
                    {
                        LoadPhoneGrid();
                        break;
                    }
                case "IOTA-OTHERQSOS":
                    {
                        LoadCwGrid();
                        break;
                    }
                case "IOTA-THERCCHALLENGE":
                    {
                        FillDigitalBandsGrid();
                        break;
                    }
                // Every code not listed above, including an empty one, falls back to the
                // single-band grid.
                default:
                    {
                        FillSingleBandGrid();
                        break;
                    }
            }
        }

        /// <summary>
        /// For each grid row, places the best QSL-received contact for the row's reference, in
        /// three passes of falling priority: ARRL credit granted, then ARRL credit submitted, then
        /// any contact with QslRcvd of Y or V. All three passes write the same cells and colour the
        /// Status cell Gold.
        /// </summary>
        private void PopulateResultsGrid(object sender, EventArgs e)
        {
            try
            {
                awardGrid.SuspendLayout();

                // Returning here still runs the finally block, so layout is resumed and columns
                // are resized.
                if (DatabaseManagement.CurrentDatabase == null)
                    return;
                
                log = new Log();
                try
                {
                    // The two extra parameters are added to the clone returned by Clone, not to
                    // the object held by selectedAward.
                    QueryParameters parameters = (QueryParameters)selectedAward.AwardSearchParameters.Clone();
                    parameters.Add(new QueryParameter(ApplicationEnum.programVersion));
                    parameters.Add(new QueryParameter(HearListHunter.Value));
                    log = DatabaseManagement.CurrentDatabase.GetLog(parameters);
                }
                catch (Exception ex)
                {
                    // If the query fails, log stays the empty Log created above, and every row is
                    // left as it was.
                    LogWriter.Write(string.Format("Error @ GetRigControlConfiguration: {0}", new object[] { ex.Message }), ex);
                }
                foreach (DataGridViewRow row in awardGrid.Rows)
                {
                    // A row is skipped when its DetailsInformation Tag is already exactly a QSO,
                    // so rows filled earlier are not overwritten.
                    if (!(row.Cells["DetailsInformation"].Tag == null || !(row.Cells["DetailsInformation"].Tag.GetType() == typeof(QSO))))
                        continue;
                    // Every row reaching this point must carry an IotaStatistic in its Tag, or the
                    // cast throws.
                    IotaStatistic statistic = (IotaStatistic)row.Tag;
                    bool found = false;
                    // The Iota value must equal the group's Refno and QslRcvd must be Y or V
                    // before ARRL credit is checked.
                    foreach (QSO qso in log)
                    {
                        if (qso.Iota == statistic.Group.Refno)
                            if (qso.QslRcvd == "Y" || qso.QslRcvd == "V")
                                if (qso.GetCreditGranted(AwardSponsorEnum.ARRL, Storage.AwardsList).Count > 0)
                                {
                                    row.Cells["Call"].Value = qso.Call;
                                    row.Cells["DetailsInformation"].Value = qso.ShortLogInformation();
                                    row.Cells["DetailsInformation"].Tag = qso;
                                    row.Cells["Status"].Value = Credit.GetApplied(true);
                                    row.Cells["Status"].Style.BackColor = Color.Gold;
                                    found = true;
                                    break;
                                }
                    }
                    if (found)
                        continue;
                    // This pass is reached only when no contact for this reference has granted
                    // ARRL credit.
                    foreach (QSO qso in log)
                    {
                        if (qso.Iota == statistic.Group.Refno)
                            if (qso.QslRcvd == "Y" || qso.QslRcvd == "V")
                                if (qso.GetCreditSubmitted(AwardSponsorEnum.ARRL, Storage.AwardsList).Count > 0)
                                {
                                    row.Cells["Call"].Value = qso.Call;
                                    row.Cells["DetailsInformation"].Value = qso.ShortLogInformation();
                                    row.Cells["DetailsInformation"].Tag = qso;
                                    row.Cells["Status"].Value = Credit.GetApplied(true);
                                    row.Cells["Status"].Style.BackColor = Color.Gold;
                                    found = true;
                                    break;
                                }
                    }
                    if (found)
                        continue;
                    // The last pass takes the first QSL-received contact whatever its credit.
                    // Because it is the final pass, found is not needed afterwards.
                    foreach (QSO qso in log)
                    {
                        if (qso.Iota == statistic.Group.Refno)
                        {
                            if (qso.QslRcvd == "Y" || qso.QslRcvd == "V")
                            {
                                row.Cells["Call"].Value = qso.Call;
                                row.Cells["DetailsInformation"].Value = qso.ShortLogInformation();
                                row.Cells["DetailsInformation"].Tag = qso;
                                row.Cells["Status"].Value = Credit.GetApplied(true);
                                row.Cells["Status"].Style.BackColor = Color.Gold;
                                break;
                            }
                        }
                    }
                }
            }
            finally
            {
                // Columns are resized and layout resumed on every exit path, including the early
                // return and any exception.
                awardGrid.AutoResizeColumns();
                awardGrid.ResumeLayout();
            }
        }

        private void OnRefreshResults(object sender, EventArgs e)
        {
            // Submits credit for every row whose DetailsInformation Tag holds a contact. A failure
            // is logged and stops the remaining rows.
            try
            {
                foreach (DataGridViewRow row in awardGrid.Rows)
                    if (row.Cells["DetailsInformation"].Tag != null && row.Cells["DetailsInformation"].Tag.GetType() == typeof(QSO))
                        SubmitQsoCredit((QSO)row.Cells["DetailsInformation"].Tag);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
            // The grid is reloaded for the current award whether or not submission threw.
            ShowAwardForCode();
        }
    }
}
