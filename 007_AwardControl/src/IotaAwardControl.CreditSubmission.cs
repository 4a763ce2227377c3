/*
 * Handles the IOTA award view's credit bookkeeping and grid events. Two static helpers set or
 * clear a general credit key and one mode-specific key on a single QSO, then save that QSO.
 * GrantAllCredits gathers every QSO held in the grid's cell tags into a Log, marks their submitted
 * credits as granted, saves the whole Log in one call and redraws the view. The other handlers
 * pass a clicked QSO's id or a menu command to contextMenuCallback, or switch selectedAward and
 * redraw through ShowAwardForCode.
 */
using System;
using System.Windows.Forms;
using Log_View.Messages;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using GalvoTra.Storage;

namespace AwardControl
{
    public partial class IotaAwardControl : BaseControl
    {
        /// <summary>
        /// Keys already set are left alone, so calling this twice changes nothing the second time;
        /// Dirty and Action are set only when a key is actually added.
        /// </summary>
        private static void SubmitQsoCredit(QSO qso)
        {
            try
            {
                if (!qso.GetCreditSubmitted("IOTA_CQMAG"))
                {
                    qso.SetCreditSubmitted("IOTA_CQMAG");
                    qso.Dirty = true;
                    qso.Action = QsoAction.Update;
                }

                // The emission type comes from a Mode built from the QSO's mode text; any type
                // other than CW, PHONE or DIGITAL gets only the general key.
                switch (new Mode(qso.Mode).ModeType)
                {
                    case BandPlanEmissionTypeEnum.CW:
                        if (!qso.GetCreditSubmitted("IOTA_CECMAG"))
                        {
                            qso.SetCreditSubmitted("IOTA_CECMAG");
                            qso.Dirty = true;
                            qso.Action = QsoAction.Update;
                        }

                        break;
                    case BandPlanEmissionTypeEnum.PHONE:
                        if (!qso.GetCreditSubmitted("IOTA_PHCMAG"))
                        {
                            qso.SetCreditSubmitted("IOTA_PHCMAG");
                            qso.Dirty = true;
                            qso.Action = QsoAction.Update;
                        }

                        break;
                    case BandPlanEmissionTypeEnum.DIGITAL:
                        if (!qso.GetCreditSubmitted("IOTA_DGCMAG"))
                        {
                            qso.SetCreditSubmitted("IOTA_DGCMAG");
                            qso.Dirty = true;
                            qso.Action = QsoAction.Update;
                        }

                        break;
                }

                // Saving depends on Dirty alone, so a QSO that was already dirty before the call
                // is saved even when no key was added.
                if (qso.Dirty)
                {
                    DatabaseManagement.CurrentDatabase.SaveQso(qso);
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and then rethrown, so the caller still sees the failure.
                LogWriter.Write(ex);
                throw;
            }
        }

        /// <summary>
        /// This mirrors SubmitQsoCredit, removing only keys that are present.
        /// </summary>
        private static void WithdrawQsoCredit(QSO qso)
        {
            try
            {
                if (qso.GetCreditSubmitted("IOTA_CQMAG"))
                {
                    qso.RemoveCreditSubmitted("IOTA_CQMAG");
                    qso.Dirty = true;
                    qso.Action = QsoAction.Update;
                }

                // The mode is read at withdrawal time, so if the QSO's mode changed after
                // submission, the key for the earlier mode is not removed.
                switch (new Mode(qso.Mode).ModeType)
                {
                    case BandPlanEmissionTypeEnum.CW:
                        if (qso.GetCreditSubmitted("IOTA_CECMAG"))
                        {
                            qso.RemoveCreditSubmitted("IOTA_CECMAG");
                            qso.Dirty = true;
                            qso.Action = QsoAction.Update;
                        }

                        break;
                    case BandPlanEmissionTypeEnum.PHONE:
                        if (qso.GetCreditSubmitted("IOTA_PHCMAG"))
                        {
                            qso.RemoveCreditSubmitted("IOTA_PHCMAG");
                            qso.Dirty = true;
                            qso.Action = QsoAction.Update;
                        }

                        break;
                    case BandPlanEmissionTypeEnum.DIGITAL:
                        if (qso.GetCreditSubmitted("IOTA_DGCMAG"))
                        {
                            qso.RemoveCreditSubmitted("IOTA_DGCMAG");
                            qso.Dirty = true;
                            qso.Action = QsoAction.Update;
                        }

                        break;
                }

                if (qso.Dirty)
                {
                    DatabaseManagement.CurrentDatabase.SaveQso(qso);
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                throw;
            }
        }

        private void GrantAllCredits(object sender, EventArgs e)
        {
            // Any answer other than Yes returns before any QSO is touched.
            if (
                MessageBox.Show(
                    "Are you sure want to remove this QSO from the Award " + selectedAward.AwardName + "?",
                    "Remove QSO from Award", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) != DialogResult.Yes)
                return;
            try
            {
                // The QSOs are collected into one Log so they can all be stored with a single
                // SaveLog call.
                Log log = new Log();
                foreach (DataGridViewRow row in awardGrid.Rows)
                {
                    // Only rows whose tag has the exact type QSO are included, since GetType
                    // equality excludes subclasses; rows without a tag are skipped.
                    if (row.Cells["QsoDataGridViewTextBoxColumn"].Tag != null && row.Cells["QsoDataGridViewTextBoxColumn"].Tag.GetType() == typeof(QSO))
                        log.Add((QSO)row.Cells["QsoDataGridViewTextBoxColumn"].Tag);
                }
                foreach (QSO qso in log)
                {
                    // Every credit found as submitted under the RSGB sponsor, looked up through
                    // Storage.AwardsList, is marked granted. A QSO with no such credit stays
                    // unchanged but is still part of the Log passed to SaveLog.
                    foreach (string credit in qso.GetCreditSubmitted(AwardSponsorEnum.RSGB, Storage.AwardsList))
                    {
                        qso.SetCreditGranted(credit);
                        qso.Dirty = true;
                        qso.Action = QsoAction.Update;
                    }
                }
                DatabaseManagement.CurrentDatabase.SaveLog(log);
            }
            catch (Exception ex)
            {
                // Errors are logged but not rethrown, so the event handler returns normally.
                LogWriter.Write(ex);
            }
            finally
            {
                // The view is redrawn whether or not the save succeeded.
                ShowAwardForCode();
            }
        }

        private void OnGridCellClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // Any exception thrown by this lookup, including one caused by an invalid row
                // index, ends in the catch below and is only logged.
                if (awardGrid.Rows[e.RowIndex].Cells["QsoDataGridViewTextBoxColumn"].Tag != null && awardGrid.Rows[e.RowIndex].Cells["QsoDataGridViewTextBoxColumn"].Tag.GetType() == typeof(QSO))
                {
                    // The callback receives the command "QsoOpen" with the QSO id as text; if no
                    // callback is set, nothing happens.
                    contextMenuCallback?.Invoke("QsoOpen",
                        (((QSO)awardGrid.Rows[e.RowIndex].Cells["QsoDataGridViewTextBoxColumn"].Tag).QsoId.ToString()));
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        private void OnFilterWorkedClick(object sender, EventArgs e)
        {
            // The selected item is cast to Award before the redraw, so the grid shows the newly
            // chosen award.
            selectedAward = (Award)awardSelector.SelectedItem;
            ShowAwardForCode();
        }

        private void RaiseContextMenuClick(
            string command, string argument)
        {
            // The command and argument are passed on unchanged; with no callback set, the call
            // does nothing.
            contextMenuCallback?.Invoke(command, argument);
        }
    }

}
