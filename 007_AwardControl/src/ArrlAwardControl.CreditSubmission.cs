/*
 * Fills an award grid of countries with one chosen QSO per row, then marks ARRL award credits on
 * those QSOs as submitted, removes those marks, or turns submitted marks into granted ones.
 * RefreshGrid loads the log using the award's search parameters plus the toolbar's confirmed-only
 * and mode choices, and picks a QSO for each row that has none yet, trying criteria in a fixed
 * order of priority. The QSO stored in the call cell's Tag is the state shared by the handlers:
 * SubmitVisibleCredits and GrantLogCredits act only on rows that carry one. Changes are persisted
 * through SaveQso or SaveLog, and both action handlers finish by calling ApplyAwardCodeState.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using GalvoTra.Storage;

namespace AwardControl
{
    public partial class ArrlAwardControl : BaseControl
    {
        private void RefreshGrid(object sender, EventArgs e)
        {
            try
            {
                // Layout is suspended while many cells change, and the finally block resumes it so
                // the grid is not left suspended if anything below throws.
                awardGrid.SuspendLayout();
                // With no open database no rows are touched, but the finally block still resizes
                // the columns.
                if (DatabaseManagement.CurrentDatabase != null)
                {
                    log = new Log();

                    try
                    {
                        // The filters below are added to the clone, not to
                        // award.AwardSearchParameters itself.
                        QueryParameters queryParameters = award.AwardSearchParameters.Clone();

                        if (confirmedOnlyButton.Checked)
                        {
                            queryParameters.Add(new QueryParameter(UiLabelKeys.Verified));
                        }
                        else
                        {
                            queryParameters.Add(new QueryParameter(UiLabelKeys.All));
                        }

                        // A mode filter is added only while the combo box is enabled, so a
                        // disabled box that still shows one of these texts adds none. At most one
                        // of the three texts can match, so at most one mode filter is added.
                        if ((modeComboBox.Text == UiLabelKeys.OnlyCW) && (modeComboBox.Enabled))
                        {
                            queryParameters.AddCWSearch();
                        }

                        if ((modeComboBox.Text == UiLabelKeys.OnlyPhone) && (modeComboBox.Enabled))
                        {
                            queryParameters.AddPhoneSearch();
                        }

                        if ((modeComboBox.Text == UiLabelKeys.OnlyDigital) && (modeComboBox.Enabled))
                        {
                            queryParameters.AddDigitalSearch(Storage.TheModeList);
                        }

                        // If building the query or loading the log throws, log keeps the empty
                        // log created above. The rows loop then finds nothing instead of failing.
                        log = DatabaseManagement.CurrentDatabase.GetLog(queryParameters);
                    }
                    catch (Exception ex)
                    {
                        LogWriter.Write("Error on XmllStatisticCountryControl.connectAwardTextBox_KeyPress 2", ex);
                    }

                    // A row for which no pass below finds a QSO keeps an empty Tag, so
                    // SubmitVisibleCredits and GrantLogCredits skip it.
                    foreach (DataGridViewRow row in awardGrid.Rows)
                    {
                        // Only rows whose call cell has no QSO in its Tag are filled. A row that
                        // was already filled keeps its QSO when the grid is refreshed. row.Tag
                        // must hold a Statistic, or the cast throws and the outer catch ends the
                        // refresh.
                        if ((row.Cells[dataGridViewTextBoxColumnCallUs.Index].Tag == null) || (row.Cells[dataGridViewTextBoxColumnCallUs.Index].Tag.GetType() != typeof (QSO)))
                        {
                            var statistic = (Statistic) row.Tag;

                            bool found = false;

                            // The first pass takes a QSO for the row's DXCC that has LoTW
                            // confirmation marked Yes or Requested and at least one ARRL credit
                            // already granted. Such a row is painted gold and labelled as already
                            // granted. Each later pass runs only if every earlier one found
                            // nothing, and the first match in log order wins.
                            foreach (QSO qso in log)
                            {
                                if (qso.Dxcc == statistic.TheCountry.Dxcc)
                                {
                                    if ((qso.LotwQslRcvd == UiLabelKeys.Yes) || (qso.LotwQslRcvd == UiLabelKeys.Requested))
                                    {
                                        if (qso.GetCreditGranted(AwardSponsorEnum.ARRL, Storage.AwardsList).Count > 0)
                                        {
                                            row.Cells["ColumnCall"].Value = qso.Call;
                                            row.Cells[dataGridViewTextBoxColumnCallUs.Index].Value = qso.ShortLogInformation();
                                            row.Cells[dataGridViewTextBoxColumnCallUs.Index].Tag   = qso;
                                            // The enclosing test already required Yes or
                                            // Requested, so the LoTW box is ticked for every QSO
                                            // chosen in this pass.
                                            if ((qso.LotwQslRcvd == UiLabelKeys.Yes) || (qso.LotwQslRcvd == UiLabelKeys.Requested))
                                            {
                                                row.Cells[dataGridViewCheckBoxColumnLotw.Index].Value = true;
                                            }

                                            row.Cells[dataGridViewTextBoxColumnCreditsGranted.Index].Value = UiLabelKeys.ErrorCreditIsAlreadyGranted;
                                            row.Cells[dataGridViewTextBoxColumnCreditsGranted.Index].Style.BackColor = Color.Gold;
                                            found = true;
                                            break;
                                        }
                                    }
                                }
                            }

                            if (!found)
                            {
                                // The second pass takes a LoTW-confirmed QSO that has at least one
                                // submitted ARRL credit. The granted cell and its colour are
                                // cleared so the row does not keep the gold marking.
                                foreach (QSO qso in log)
                                {
                                    if (qso.Dxcc == statistic.TheCountry.Dxcc)
                                    {
                                        if ((qso.LotwQslRcvd == UiLabelKeys.Yes) || (qso.LotwQslRcvd == UiLabelKeys.Requested))
                                        {
                                            if (qso.GetCreditSubmitted(AwardSponsorEnum.ARRL, Storage.AwardsList).Count > 0)
                                            {
                                                row.Cells["ColumnCall"].Value      = qso.Call;
                                                row.Cells[dataGridViewTextBoxColumnCallUs.Index].Value = qso.ShortLogInformation();
                                                row.Cells[dataGridViewTextBoxColumnCallUs.Index].Tag   = qso;
                                                if ((qso.LotwQslRcvd == UiLabelKeys.Yes) || (qso.LotwQslRcvd == UiLabelKeys.Requested))
                                                {
                                                    row.Cells[dataGridViewCheckBoxColumnLotw.Index].Value = true;
                                                }

                                                row.Cells[dataGridViewTextBoxColumnCreditsGranted.Index].Value = string.Empty;
                                                row.Cells[dataGridViewTextBoxColumnCreditsGranted.Index].Style.BackColor = Color.Empty;
                                                found = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }

                            if (!found)
                            {
                                // The third pass takes any QSO for the country that has a
                                // submitted ARRL credit, whatever its LoTW status. Example: if the
                                // log holds A, a LoTW Yes QSO with no credits, and B, a
                                // paper-confirmed QSO with a submitted credit, this pass picks B
                                // before the fourth pass can reach A.
                                foreach (QSO qso in log)
                                {
                                    if (qso.Dxcc == statistic.TheCountry.Dxcc)
                                    {
                                        if (qso.GetCreditSubmitted(AwardSponsorEnum.ARRL, Storage.AwardsList).Count > 0)
                                        {
                                            row.Cells["ColumnCall"].Value      = qso.Call;
                                            row.Cells[dataGridViewTextBoxColumnCallUs.Index].Value = qso.ShortLogInformation();
                                            row.Cells[dataGridViewTextBoxColumnCallUs.Index].Tag   = qso;
                                            // The LoTW box is set only when the QSO qualifies.
                                            // Otherwise the cell keeps whatever value it already
                                            // had.
                                            if ((qso.LotwQslRcvd == UiLabelKeys.Yes) || (qso.LotwQslRcvd == UiLabelKeys.Requested))
                                            {
                                                row.Cells[dataGridViewCheckBoxColumnLotw.Index].Value = true;
                                            }

                                            row.Cells[dataGridViewTextBoxColumnCreditsGranted.Index].Value = string.Empty;
                                            row.Cells[dataGridViewTextBoxColumnCreditsGranted.Index].Style.BackColor = Color.Empty;
                                            found = true;
                                            break;
                                        }
                                    }
                                }
                            }

                            if (!found)
                            {
                                // The fourth pass takes any LoTW Yes or Requested QSO for the
                                // country, even one with no credits.
                                foreach (QSO qso in log)
                                {
                                    if (qso.Dxcc == statistic.TheCountry.Dxcc)
                                    {
                                        if ((qso.LotwQslRcvd == UiLabelKeys.Yes) || (qso.LotwQslRcvd == UiLabelKeys.Requested))
                                        {
                                            row.Cells["ColumnCall"].Value = qso.Call;
                                            row.Cells[dataGridViewTextBoxColumnCallUs.Index].Value = qso.ShortLogInformation();
                                            row.Cells[dataGridViewTextBoxColumnCallUs.Index].Tag   = qso;
                                            if ((qso.LotwQslRcvd == UiLabelKeys.Yes) || (qso.LotwQslRcvd == UiLabelKeys.Requested))
                                            {
                                                row.Cells[dataGridViewCheckBoxColumnLotw.Index].Value = true;
                                            }

                                            row.Cells[dataGridViewTextBoxColumnCreditsGranted.Index].Value = string.Empty;
                                            row.Cells[dataGridViewTextBoxColumnCreditsGranted.Index].Style.BackColor = Color.Empty;
                                            found = true;
                                            break;
                                        }
                                    }
                                }
                            }

                            if (!found)
                            {
                                // The fifth pass falls back to a paper QSL marked Yes and clears
                                // the LoTW box explicitly.
                                foreach (QSO qso in log)
                                {
                                    if (qso.Dxcc == statistic.TheCountry.Dxcc)
                                    {
                                        if (qso.QslRcvd == UiLabelKeys.Yes)
                                        {
                                            row.Cells["ColumnCall"].Value = qso.Call;
                                            row.Cells[dataGridViewTextBoxColumnCallUs.Index].Value = qso.ShortLogInformation();
                                            row.Cells[dataGridViewTextBoxColumnCallUs.Index].Tag   = qso;
                                            row.Cells[dataGridViewCheckBoxColumnLotw.Index].Value = false;
                                            row.Cells[dataGridViewTextBoxColumnCreditsGranted.Index].Value = string.Empty;
                                            row.Cells[dataGridViewTextBoxColumnCreditsGranted.Index].Style.BackColor = Color.Empty;
                                            found = true;
                                            break;
                                        }
                                    }
                                }
                            }

                            if (!found)
                            {
                                // The last pass accepts a paper QSL marked Requested. It does not
                                // set found, and no later step reads that flag.
                                foreach (QSO qso in log)
                                {
                                    if (qso.Dxcc == statistic.TheCountry.Dxcc)
                                    {
                                        if (qso.QslRcvd == UiLabelKeys.Requested)
                                        {
                                            row.Cells["ColumnCall"].Value = qso.Call;
                                            row.Cells[dataGridViewTextBoxColumnCallUs.Index].Value = qso.ShortLogInformation();
                                            row.Cells[dataGridViewTextBoxColumnCallUs.Index].Tag   = qso;
                                            row.Cells[dataGridViewCheckBoxColumnLotw.Index].Value = false;
                                            row.Cells[dataGridViewTextBoxColumnCreditsGranted.Index].Value = string.Empty;
                                            row.Cells[dataGridViewTextBoxColumnCreditsGranted.Index].Style.BackColor = Color.Empty;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
            finally
            {
                // Columns are resized after all cells are filled, so widths fit the new call and
                // log text.
                awardGrid.AutoResizeColumns();
                awardGrid.ResumeLayout();
            }
        }

        private void SubmitVisibleCredits(object sender, EventArgs e)
        {
            try
            {
                // Each row carrying a QSO is submitted and saved one at a time. Because
                // SubmitQsoCredit rethrows, the first failure ends the loop: QSOs saved before it
                // stay saved and later rows are not processed.
                foreach (DataGridViewRow row in awardGrid.Rows)
                {
                    if ((row.Cells[dataGridViewTextBoxColumnCallUs.Index].Tag != null) && (row.Cells[dataGridViewTextBoxColumnCallUs.Index].Tag.GetType() == typeof (QSO)))
                    {
                        SubmitQsoCredit((QSO) row.Cells[dataGridViewTextBoxColumnCallUs.Index].Tag);
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }

            // This runs outside the try, so the award state is reapplied even after a failed
            // submission, but only when an award is set.
            if (award != null)
                ApplyAwardCodeState();
        }

        /// <summary>
        /// Adds a submitted mark for the all-bands award, for the tri-band award when the QSO's
        /// band qualifies, and for the one mode award that matches the QSO's mode type. Each mark
        /// is added only if it is missing, and each addition sets Dirty and an Update action.
        /// </summary>
        private static void SubmitQsoCredit(QSO qso)
        {
            try
            {
                if (!qso.GetCreditSubmitted(UiLabelKeys.LabelArrlAllBands))
                {
                    qso.SetCreditSubmitted(UiLabelKeys.LabelArrlAllBands);
                    qso.Dirty  = true;
                    qso.Action = QsoAction.Update;
                }

                if (!qso.GetCreditSubmitted(UiLabelKeys.LabelArrlTriBand))
                {
                    try
                    {
                        // The tri-band award's Band value is a pipe-separated list, and the QSO's
                        // band must match one entry exactly. Example: with "40m|20m|15m", a Band
                        // of "20m" qualifies and "10m" does not. A failed lookup or missing band
                        // list is logged with the band-plan message, and processing goes on to the
                        // mode credits.
                        if (Storage.AwardsList.GetByAwardCode(UiLabelKeys.LabelArrlTriBand).Band.Split('|').ToList().Contains(qso.Band))
                        {
                            qso.SetCreditSubmitted(UiLabelKeys.LabelArrlTriBand);
                            qso.Dirty  = true;
                            qso.Action = QsoAction.Update;
                        }
                    }
                    catch (Exception ex)
                    {
                        LogWriter.Write(UiLabelKeys.ErrorBandPlanNotDefined, ex);
                    }
                }

                // Only PHONE, CW and DIGITAL mode types earn a mode credit. Any other type adds
                // nothing here.
                switch (new Mode(qso.Mode).ModeType)
                {
                    case BandPlanEmissionTypeEnum.PHONE:
                        if (!qso.GetCreditSubmitted(UiLabelKeys.LabelArrlMixedMode))
                        {
                            qso.SetCreditSubmitted(UiLabelKeys.LabelArrlMixedMode);
                            qso.Dirty  = true;
                            qso.Action = QsoAction.Update;
                        }

                        break;
                    case BandPlanEmissionTypeEnum.CW:
                        if (!qso.GetCreditSubmitted(UiLabelKeys.LabelArrlCw))
                        {
                            qso.SetCreditSubmitted(UiLabelKeys.LabelArrlCw);
                            qso.Dirty  = true;
                            qso.Action = QsoAction.Update;
                        }

                        break;
                    case BandPlanEmissionTypeEnum.DIGITAL:
                        if (!qso.GetCreditSubmitted(UiLabelKeys.LabelArrlDigital))
                        {
                            qso.SetCreditSubmitted(UiLabelKeys.LabelArrlDigital);
                            qso.Dirty  = true;
                            qso.Action = QsoAction.Update;
                        }

                        break;
                }

                // The QSO is saved whenever Dirty is true, including when it was already dirty
                // before this call and no mark was added.
                if (qso.Dirty)
                {
                    DatabaseManagement.CurrentDatabase.SaveQso(qso);
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                // The exception is logged and then rethrown, so the caller also sees the failure.
                throw;
            }
        }

        /// <summary>
        /// Undoes SubmitQsoCredit by removing submitted marks that are present. The tri-band mark
        /// is removed without checking the band. Only the mode award for the QSO's current mode
        /// type is removed, so a mode mark of another type stays.
        /// </summary>
        private static void RevokeQsoCredit(QSO qso)
        {
            try
            {
                if (qso.GetCreditSubmitted(UiLabelKeys.LabelArrlAllBands))
                {
                    qso.RemoveCreditSubmitted(UiLabelKeys.LabelArrlAllBands);
                    qso.Dirty  = true;
                    qso.Action = QsoAction.Update;
                }

                if (qso.GetCreditSubmitted(UiLabelKeys.LabelArrlTriBand))
                {
                    qso.RemoveCreditSubmitted(UiLabelKeys.LabelArrlTriBand);
                    qso.Dirty  = true;
                    qso.Action = QsoAction.Update;
                }

                switch (new Mode(qso.Mode).ModeType)
                {
                    case BandPlanEmissionTypeEnum.PHONE:
                        if (qso.GetCreditSubmitted(UiLabelKeys.LabelArrlMixedMode))
                        {
                            qso.RemoveCreditSubmitted(UiLabelKeys.LabelArrlMixedMode);
                            qso.Dirty  = true;
                            qso.Action = QsoAction.Update;
                        }

                        break;
                    case BandPlanEmissionTypeEnum.CW:
                        if (qso.GetCreditSubmitted(UiLabelKeys.LabelArrlCw))
                        {
                            qso.RemoveCreditSubmitted(UiLabelKeys.LabelArrlCw);
                            qso.Dirty  = true;
                            qso.Action = QsoAction.Update;
                        }

                        break;
                    case BandPlanEmissionTypeEnum.DIGITAL:
                        if (qso.GetCreditSubmitted(UiLabelKeys.LabelArrlDigital))
                        {
                            qso.RemoveCreditSubmitted(UiLabelKeys.LabelArrlDigital);
                            qso.Dirty  = true;
                            qso.Action = QsoAction.Update;
                        }

                        break;
                }

                // The QSO is saved only if it is dirty, which includes a QSO that was already
                // dirty before this call.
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

        private void GrantLogCredits(object sender, EventArgs e)
        {
            // Answering anything but Yes returns before the try, so nothing is saved and
            // ApplyAwardCodeState does not run.
            if (MessageBox.Show(UiLabelKeys.Award + "  " + award.AwardName + UiLabelKeys.WarningConfirmGrantsReceived, UiLabelKeys.Question, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) != DialogResult.Yes)
            {
                return;
            }

            try
            {
                // This local log holds only the QSOs chosen in the grid. It hides the log field
                // that RefreshGrid fills.
                var log = new Log();

                foreach (DataGridViewRow row in awardGrid.Rows)
                {
                    if ((row.Cells[dataGridViewTextBoxColumnCallUs.Index].Tag != null) && (row.Cells[dataGridViewTextBoxColumnCallUs.Index].Tag.GetType() == typeof (QSO)))
                    {
                        log.Add((QSO) row.Cells[dataGridViewTextBoxColumnCallUs.Index].Tag);
                    }
                }

                // Every ARRL award code submitted for a QSO is marked as granted, which
                // RefreshGrid's first pass later shows in gold. Example: a QSO submitted for
                // all-bands and CW gains both codes as granted. A QSO with no submitted codes is
                // left unchanged and not marked dirty.
                foreach (QSO qso in log)
                {
                    foreach (string awardCode in qso.GetCreditSubmitted(AwardSponsorEnum.ARRL, Storage.AwardsList))
                    {
                        qso.SetCreditGranted(awardCode);
                        qso.Dirty  = true;
                        qso.Action = QsoAction.Update;
                    }
                }

                // The whole collected log is passed to SaveLog in one call, including QSOs that
                // did not change.
                DatabaseManagement.CurrentDatabase.SaveLog(log);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
            finally
            {
                // Runs after a successful save and also after a logged failure, so the award state
                // is reapplied in both cases.
                ApplyAwardCodeState();
            }
        }
    }
}
