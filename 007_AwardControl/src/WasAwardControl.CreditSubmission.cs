/*
 * Fills a grid of award statistics with the QSO that best supports each row and moves the chosen
 * QSOs' credit codes through the submitted and granted stages. ChangeType queries the current
 * database into AuditLog, then writes into each empty, valid row of ResultsGrid the first QSO
 * whose state field matches the row's key, storing that QSO in the Tag of the worked1 cell.
 * SubmitAllCredits and GrantAwardCredits act only on rows whose worked1 Tag holds a QSO, so
 * ChangeType (or other code setting those Tags) must run first. SubmitQsoCredit and
 * RevokeQsoCredit add or remove the submitted codes one QSO at a time and save it.
 */
namespace AwardControl
{
    using DataGridViewCustom;
    using GalvoTra.BE;
    using GalvoTra.BL;
    using GalvoTra.Common;
    using GalvoTra.Storage;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    public partial class WasAwardControl : BaseControl
    {
        /// <summary>
        /// Rebuilds AuditLog from the database and assigns QSOs to grid rows in six passes of
        /// falling preference, stopping at the first pass that finds a match for the row.
        /// </summary>
        private void ChangeType(object sender, EventArgs e)
        {
            try
            {
                // Paired with ResumeLayout in the finally block, which runs even when the method
                // returns early because no database is open.
                this.ResultsGrid.SuspendLayout();
                if (DatabaseManagement.CurrentDatabase == null)
                {
                    return;
                }
                // Reset before the query so that, if the query throws, the row loop below runs
                // over an empty log and fills nothing.
                this.AuditLog = new Log();
                try
                {
                    // Each call starts again from the award's base parameters and adds the filters
                    // below to the cloned set.
                    QueryParameters awardSearchParameters = this.award.AwardSearchParameters.Clone();
                    // The button's checked state picks which QSOs are listed: those whose
                    // CreditGranted already contains the award code, or those whose CreditGranted
                    // does not.
                    if (this.CloseButton.Checked)
                    {
                        awardSearchParameters.Add(new QueryParameter(AndOr.None, Field.CreditGranted, Operator.Contains, "%" + this.award.AwardCode + "%"));
                    }
                    else
                    {
                        awardSearchParameters.Add(new QueryParameter(AndOr.None, Field.CreditGranted, Operator.DoesNotContain, "%" + this.award.AwardCode + "%"));
                    }
                    // At most one of these three checks can match the combo text, and a disabled
                    // combo adds no mode filter at all.
                    if ((this.ModeComboBox.Text == "By CW") && this.ModeComboBox.Enabled)
                    {
                        awardSearchParameters.AddCWSearch();
                    }
                    if ((this.ModeComboBox.Text == "By Phone") && this.ModeComboBox.Enabled)
                    {
                        awardSearchParameters.AddPhoneSearch();
                    }
                    if ((this.ModeComboBox.Text == "By Digital") && this.ModeComboBox.Enabled)
                    {
                        awardSearchParameters.AddDigitalSearch(Storage.TheModeList);
                    }
                    // An award of one band takes only the QSOs of that band.
                    if (!this.award.Band.Contains("|"))
                    {
                        // A Band holding '|' lists several bands, as split in SubmitQsoCredit, and
                        // then no band filter is added.
                        awardSearchParameters.Add(new QueryParameter("Band", CommonConstants.AdifBand, "=", this.award.Band));
                    }
                    // A failure here is logged under the control's name and leaves AuditLog empty
                    // from the reset above.
                    this.AuditLog = DatabaseManagement.CurrentDatabase.GetLog(awardSearchParameters);
                }
                catch (Exception exception)
                {
                    LogWriter.Write("WasAwardControl", exception);
                }
                foreach (DataGridViewRow row in (IEnumerable) this.ResultsGrid.Rows)
                {
                    // Rows that already hold a QSO in the tag of the QSO column, or whose statistic is not
                    // Valid, keep their current contents; only empty valid rows are filled.
                    if (((row.Cells[(int)_columns.worked1].Tag != null) && (row.Cells[(int)_columns.worked1].Tag.GetType() == typeof(QSO))) || !((AwardStatistic) row.Tag).Valid)
                    {
                        continue;
                    }
                    // Set by whichever pass fills the row; each later pass runs only while it is
                    // still false.
                    bool flag = false;
                    // Pass 1: a QSO of the row's state with LoTW QSL received "Y" or "R" and at
                    // least one WAS code already granted. Keys compare trimmed and upper-cased, so
                    // a state " ny" matches key "NY".
                    foreach (QSO qso in this.AuditLog)
                    {
                        if (qso.State.ToUpper().Trim() == ((AwardStatistic) row.Tag).Key.ToUpper().Trim())
                        {
                            if (((qso.LotwQslRcvd == "Y") || (qso.LotwQslRcvd == "R")) && (qso.GetCreditGranted(AwardSponsorEnum.ARRL_WAS, Storage.AwardsList).Count > 0))
                            {
                                // The same five cells are written by every pass, so a row shows
                                // call, short log text, LoTW tick and a gold "OK" status however
                                // it was matched.
                                row.Cells[(int)_columns.qsoid].Value = qso.Call;
                                row.Cells[(int)_columns.worked1].Value = qso.ShortLogInformation();
                                row.Cells[(int)_columns.worked1].Tag = qso;
                                if ((qso.LotwQslRcvd == "Y") || (qso.LotwQslRcvd == "R"))
                                {
                                    row.Cells[(int)_columns.lotwQsl].Value = true;
                                }
                                row.Cells[(int)_columns.statusCode].Value = "OK";
                                row.Cells[(int)_columns.statusCode].Style.BackColor = Color.Gold;
                                flag = true;
                                break;
                            }
                        }
                    }
                    if (!flag)
                    {
                        // Pass 2: same LoTW test as pass 1, but with a WAS code submitted rather
                        // than granted.
                        foreach (QSO qso2 in this.AuditLog)
                        {
                            if (qso2.State.ToUpper().Trim() == ((AwardStatistic) row.Tag).Key.ToUpper().Trim())
                            {
                                if (((qso2.LotwQslRcvd == "Y") || (qso2.LotwQslRcvd == "R")) && (qso2.GetCreditSubmitted(AwardSponsorEnum.ARRL_WAS, Storage.AwardsList).Count > 0))
                                {
                                    row.Cells[(int)_columns.qsoid].Value = qso2.Call;
                                    row.Cells[(int)_columns.worked1].Value = qso2.ShortLogInformation();
                                    row.Cells[(int)_columns.worked1].Tag = qso2;
                                    if ((qso2.LotwQslRcvd == "Y") || (qso2.LotwQslRcvd == "R"))
                                    {
                                        row.Cells[(int)_columns.lotwQsl].Value = true;
                                    }
                                    row.Cells[(int)_columns.statusCode].Value = "OK";
                                    row.Cells[(int)_columns.statusCode].Style.BackColor = Color.Gold;
                                    flag = true;
                                    break;
                                }
                            }
                        }
                    }
                    if (!flag)
                    {
                        // Pass 3: a submitted WAS code is enough, whatever the LoTW state.
                        foreach (QSO qso3 in this.AuditLog)
                        {
                            if ((qso3.State.ToUpper().Trim() == ((AwardStatistic) row.Tag).Key.ToUpper().Trim()) && (qso3.GetCreditSubmitted(AwardSponsorEnum.ARRL_WAS, Storage.AwardsList).Count > 0))
                            {
                                row.Cells[(int)_columns.qsoid].Value = qso3.Call;
                                row.Cells[(int)_columns.worked1].Value = qso3.ShortLogInformation();
                                row.Cells[(int)_columns.worked1].Tag = qso3;
                                if ((qso3.LotwQslRcvd == "Y") || (qso3.LotwQslRcvd == "R"))
                                {
                                    row.Cells[(int)_columns.lotwQsl].Value = true;
                                }
                                row.Cells[(int)_columns.statusCode].Value = "OK";
                                row.Cells[(int)_columns.statusCode].Style.BackColor = Color.Gold;
                                flag = true;
                                break;
                            }
                        }
                    }
                    if (!flag)
                    {
                        // Pass 4: LoTW QSL received "Y" or "R" with no credit codes needed.
                        // Example: a state with a paper-QSL QSO listed first and a LoTW-confirmed
                        // QSO listed later still gets the LoTW one, because this pass runs before
                        // the paper passes.
                        foreach (QSO qso4 in this.AuditLog)
                        {
                            if ((qso4.State.ToUpper().Trim() == ((AwardStatistic) row.Tag).Key.ToUpper().Trim()) && ((qso4.LotwQslRcvd == "Y") || (qso4.LotwQslRcvd == "R")))
                            {
                                row.Cells[(int)_columns.qsoid].Value = qso4.Call;
                                row.Cells[(int)_columns.worked1].Value = qso4.ShortLogInformation();
                                row.Cells[(int)_columns.worked1].Tag = qso4;
                                if ((qso4.LotwQslRcvd == "Y") || (qso4.LotwQslRcvd == "R"))
                                {
                                    row.Cells[(int)_columns.lotwQsl].Value = true;
                                }
                                row.Cells[(int)_columns.statusCode].Value = "OK";
                                row.Cells[(int)_columns.statusCode].Style.BackColor = Color.Gold;
                                flag = true;
                                break;
                            }
                        }
                    }
                    if (!flag)
                    {
                        // Pass 5: a paper QSL received "Y".
                        foreach (QSO qso5 in this.AuditLog)
                        {
                            if ((qso5.State.ToUpper().Trim() == ((AwardStatistic) row.Tag).Key.ToUpper().Trim()) && (qso5.QslRcvd == "Y"))
                            {
                                row.Cells[(int)_columns.qsoid].Value = qso5.Call;
                                row.Cells[(int)_columns.worked1].Value = qso5.ShortLogInformation();
                                row.Cells[(int)_columns.worked1].Tag = qso5;
                                // Paper matches leave the LoTW cell unticked even if the QSO also
                                // carries a LoTW status.
                                row.Cells[(int)_columns.lotwQsl].Value = false;
                                row.Cells[(int)_columns.statusCode].Value = "OK";
                                row.Cells[(int)_columns.statusCode].Style.BackColor = Color.Gold;
                                flag = true;
                                break;
                            }
                        }
                    }
                    if (!flag)
                    {
                        // Pass 6: a paper QSL marked "R". If no pass matches, the row keeps its
                        // empty cells.
                        foreach (QSO qso6 in this.AuditLog)
                        {
                            if ((qso6.State.ToUpper().Trim() == ((AwardStatistic) row.Tag).Key.ToUpper().Trim()) && (qso6.QslRcvd == "R"))
                            {
                                row.Cells[(int)_columns.qsoid].Value = qso6.Call;
                                row.Cells[(int)_columns.worked1].Value = qso6.ShortLogInformation();
                                row.Cells[(int)_columns.worked1].Tag = qso6;
                                row.Cells[(int)_columns.lotwQsl].Value = false;
                                row.Cells[(int)_columns.statusCode].Value = "OK";
                                row.Cells[(int)_columns.statusCode].Style.BackColor = Color.Gold;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception exception2)
            {
                // An exception while walking the rows is logged and leaves the remaining rows
                // unfilled.
                LogWriter.Write(exception2);
            }
            finally
            {
                // Columns are resized to the new cell text before layout resumes.
                this.ResultsGrid.AutoResizeColumns();
                this.ResultsGrid.ResumeLayout();
            }
        }

        /// <summary>
        /// Marks the WAS codes as submitted for each QSO held in a row's worked1 Tag, then
        /// refreshes the award controls.
        /// </summary>
        private void SubmitAllCredits(object sender, EventArgs e)
        {
            try
            {
                foreach (DataGridViewRow row in (IEnumerable) this.ResultsGrid.Rows)
                {
                    if ((row.Cells[(int)_columns.worked1].Tag != null) && (row.Cells[(int)_columns.worked1].Tag.GetType() == typeof(QSO)))
                    {
                        // SubmitQsoCredit rethrows after logging, so one failing QSO stops the
                        // loop and the rows after it are not submitted.
                        SubmitQsoCredit((QSO) row.Cells[(int)_columns.worked1].Tag);
                    }
                }
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
            // Runs after the loop or after a logged failure, since the catch does not rethrow.
            UpdateAwardControls();
        }

        /// <summary>
        /// Adds the base, mixed and mode-specific submitted codes that the QSO lacks, marks it for
        /// update, and saves it. A code already present is left alone and does not by itself mark
        /// the QSO dirty.
        /// </summary>
        private static void SubmitQsoCredit(QSO question)
        {
            try
            {
                if (!question.GetCreditSubmitted("ARRL-WAS"))
                {
                    question.SetCreditSubmitted("ARRL-WAS");
                    question.Dirty = true;
                    question.Action = QsoAction.Update;
                }
                // The mixed code is added only when the QSO's band is one of the '|'-separated
                // bands of the award with that code. Example: with Band "20M|40M", a QSO on "20M"
                // qualifies, but "20m" does not, because Contains compares exact strings.
                if (!question.GetCreditSubmitted("ARRL-WAS-MIX"))
                {
                    try
                    {
                        if (Enumerable.Contains<string>(Storage.AwardsList.GetByAwardCode("ARRL-WAS-MIX").Band.Split(new char[] { '|' }), question.Band))
                        {
                            question.SetCreditSubmitted("ARRL-WAS-MIX");
                            question.Dirty = true;
                            question.Action = QsoAction.Update;
                        }
                    }
                    catch (Exception exception)
                    {
                        // A failed lookup or split of the mixed award is logged here and does not
                        // stop the mode-specific step below.
                        LogWriter.Write("AssignCredit.Mixed-Mode", exception);
                    }
                }
                // The mode's emission type picks one mode-specific code; any type other than these
                // three adds none.
                switch (new Mode(question.Mode).ModeType)
                {
                    case BandPlanEmissionTypeEnum.CW:
                        if (!question.GetCreditSubmitted("ARRL-WAS-CW"))
                        {
                            question.SetCreditSubmitted("ARRL-WAS-CW");
                            question.Dirty = true;
                            question.Action = QsoAction.Update;
                        }
                        break;

                    case BandPlanEmissionTypeEnum.PHONE:
                        if (!question.GetCreditSubmitted("ARRL-WAS-PH"))
                        {
                            question.SetCreditSubmitted("ARRL-WAS-PH");
                            question.Dirty = true;
                            question.Action = QsoAction.Update;
                        }
                        break;

                    case BandPlanEmissionTypeEnum.DIGITAL:
                        if (!question.GetCreditSubmitted("ARRL-WAS-DIG"))
                        {
                            question.SetCreditSubmitted("ARRL-WAS-DIG");
                            question.Dirty = true;
                            question.Action = QsoAction.Update;
                        }
                        break;
                }
                // Dirty may also have been true before this call, in which case the QSO is saved
                // even when no code was added.
                if (question.Dirty)
                {
                    DatabaseManagement.CurrentDatabase.SaveQso(question);
                }
            }
            catch (Exception exception2)
            {
                LogWriter.Write(exception2);
                // Rethrown so that SubmitAllCredits stops instead of carrying on with the next
                // row.
                throw;
            }
        }

        /// <summary>
        /// Mirror of SubmitQsoCredit: removes the submitted codes and saves the QSO when it is
        /// dirty.
        /// </summary>
        private static void RevokeQsoCredit(QSO query)
        {
            try
            {
                if (query.GetCreditSubmitted("ARRL-WAS"))
                {
                    query.RemoveCreditSubmitted("ARRL-WAS");
                    query.Dirty = true;
                    query.Action = QsoAction.Update;
                }
                // Unlike submission, the mixed code is removed without checking the band.
                if (query.GetCreditSubmitted("ARRL-WAS-MIX"))
                {
                    query.RemoveCreditSubmitted("ARRL-WAS-MIX");
                    query.Dirty = true;
                    query.Action = QsoAction.Update;
                }
                // Only the code for the QSO's current emission type is removed; a submitted code
                // of another mode type stays on the QSO.
                switch (new Mode(query.Mode).ModeType)
                {
                    case BandPlanEmissionTypeEnum.CW:
                        if (query.GetCreditSubmitted("ARRL-WAS-CW"))
                        {
                            query.RemoveCreditSubmitted("ARRL-WAS-CW");
                            query.Dirty = true;
                            query.Action = QsoAction.Update;
                        }
                        break;

                    case BandPlanEmissionTypeEnum.PHONE:
                        if (query.GetCreditSubmitted("ARRL-WAS-PH"))
                        {
                            query.RemoveCreditSubmitted("ARRL-WAS-PH");
                            query.Dirty = true;
                            query.Action = QsoAction.Update;
                        }
                        break;

                    case BandPlanEmissionTypeEnum.DIGITAL:
                        if (query.GetCreditSubmitted("ARRL-WAS-DIG"))
                        {
                            query.RemoveCreditSubmitted("ARRL-WAS-DIG");
                            query.Dirty = true;
                            query.Action = QsoAction.Update;
                        }
                        break;
                }
                if (query.Dirty)
                {
                    DatabaseManagement.CurrentDatabase.SaveQso(query);
                }
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
                // Rethrown after logging, as in SubmitQsoCredit, so the caller sees the failure.
                throw;
            }
        }

        /// <summary>
        /// After a Yes confirmation, turns the submitted WAS codes of every QSO in the grid into
        /// granted codes and saves them in one batch.
        /// </summary>
        private void GrantAwardCredits(object sender, EventArgs e)
        {
            // Any answer other than Yes, including closing the dialog, leaves every QSO unchanged.
            if (MessageBox.Show("Do you really want to assign all QSL cards to " + this.award.AwardName + "?   This action cannot be undone.", "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) != DialogResult.Yes)
            {
                return;
            }
            try
            {
                // Collect the QSOs first so that one SaveLog call writes them all. A QSO with no
                // submitted WAS codes gets no new grants but is still in the batch.
                Log log = new Log();
                foreach (DataGridViewRow row in (IEnumerable) this.ResultsGrid.Rows)
                {
                    if ((row.Cells[(int)_columns.worked1].Tag != null) && (row.Cells[(int)_columns.worked1].Tag.GetType() == typeof(QSO)))
                    {
                        log.Add((QSO) row.Cells[(int)_columns.worked1].Tag);
                    }
                }
                foreach (QSO qso in log)
                {
                    // Every submitted code that a WAS award's code holds is granted.
                    foreach (string str in qso.GetCreditSubmitted(AwardSponsorEnum.ARRL_WAS, Storage.AwardsList))
                    {
                        qso.SetCreditGranted(str);
                        qso.Dirty = true;
                        qso.Action = QsoAction.Update;
                    }
                }
                // One save for the whole batch; a failure is logged and the controls are still
                // refreshed in the finally block.
                DatabaseManagement.CurrentDatabase.SaveLog(log);
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
            finally
            {
                // Refreshes the award controls whether the save succeeded or failed.
                UpdateAwardControls();
            }
        }
    }
}
