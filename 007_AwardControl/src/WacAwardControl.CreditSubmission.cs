/*
 * Fills the WAC award grid and writes award credit flags back to the log database. RefreshResults
 * queries the current database for QSOs with the award's search parameters plus eQSL and mode
 * filters, then gives each valid AwardStatistic row the first QSO found in an ordered series of
 * confirmation passes. It stores that QSO in the row's QsoInformation cell Tag. In this file only
 * RefreshResults sets those Tags, so SubmitGridCredits and GrantAwardCredits act on nothing until
 * it has run. SubmitCredit and RevokeCredit set or clear WAC, WASckUbunga and mode-specific DXCC
 * submitted flags and save a QSO when it is dirty.
 */
using GalvoTra.BE;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace AwardControl
{
    public partial class WacAwardControl : BaseControl
    {
        #region Private Methods

        /// <summary>
        /// Matches grid rows to QSOs from a fresh query; rows already holding a QSO are left as
        /// they are.
        /// </summary>
        private void RefreshResults(object sender, EventArgs e)
        {
            try
            {
                // Layout stays suspended for the whole method; the finally block resizes columns
                // and resumes layout even on the early return below.
                resultsGrid.SuspendLayout();

                // With no open database the method returns at once; the finally block still
                // autosizes the grid.
                if (GalvoTra.BL.DatabaseManagement.CurrentDatabase == null)
                {
                    return;
                }
                // matchLog is reset before the query, so if GetLog fails, the passes below see an
                // empty log instead of the previous results and match nothing.
                matchLog = new Log();
                try
                {
                    // The eQSL and mode filters are added to the result of Clone, not to
                    // award.AwardSearchParameters itself.
                    QueryParameters gparams = award.AwardSearchParameters.Clone();
                    // Exactly one of the two eQSL switches is added, chosen by toolButton2.
                    if (toolButton2.Checked)
                    {
                        gparams.Add(new QueryParameter(GalvoTra.Storage.Storage.SwitchForEQSLReceived));
                    }
                    else
                    {
                        gparams.Add(new QueryParameter(GalvoTra.Storage.Storage.SwitchForEQSLNotReceivedQSO));
                    }

                    // Mode filters apply only while ModeSelector is enabled, and only for the
                    // exact texts "CW", "Phone" and "Digitale"; any other text adds no mode
                    // filter.
                    if (ModeSelector.Text == "CW" && ModeSelector.Enabled)
                    {
                        gparams.AddCWSearch();
                    }

                    if (ModeSelector.Text == "Phone" && ModeSelector.Enabled)
                    {
                        gparams.AddPhoneSearch();
                    }

                    if (ModeSelector.Text == "Digitale" && ModeSelector.Enabled)
                    {
                        gparams.AddDigitalSearch(GalvoTra.Storage.Storage.TheModeList);
                    }

                    matchLog = GalvoTra.BL.DatabaseManagement.CurrentDatabase.GetLog(gparams);
                }

                catch (Exception op)

                {
                    // The error is only logged; the row loop still runs, against the empty log.
                    GalvoTra.Common.LogWriter.Write("ERROR in Query on GetLog in WAC", op);
                }

                // A row whose QsoInformation Tag already holds a QSO is skipped, so matches from
                // earlier refreshes survive and only unmatched rows are filled.
                foreach (DataGridViewRow dvr in resultsGrid.Rows)
                {
                    if (dvr.Cells["QsoInformation"].Tag != null)
                    {
                        if (dvr.Cells["QsoInformation"].Tag.GetType() == typeof(QSO))
                        {
                            continue;
                        }
                    }

                    // Every row reaching this cast must carry an AwardStatistic in its Tag;
                    // otherwise the exception ends the loop in the outer catch and later rows stay
                    // unfilled.
                    AwardStatistic aws = (AwardStatistic)dvr.Tag;
                    if (aws.Valid)
                    {
                        // Up to six passes follow, in falling priority; each takes the first QSO
                        // in log order that fits and stops. A QSO on the row's continent with LoTW
                        // "Y" or "E" and WAC credit granted beats one with credit only submitted.
                        // That beats credit submitted without LoTW, then any LoTW confirmation,
                        // then a paper QSL "Y", then "E".
                        bool found = false;

                        foreach (GalvoTra.BE.QSO q in matchLog)
                        {
                            // Only this pass trims the continent text; the key is upper-cased and
                            // trimmed in every pass, so a key of " af" compares as "AF".
                            if (q.Cont.ToString().Trim() == aws.Key.ToUpper().Trim() && (q.LotwQslRcvd == "Y" ||
                                q.LotwQslRcvd == "E"))
                            {
                                // A non-empty list of granted ARRL WAC credits marks the QSO as
                                // already granted.
                                if (q.GetCreditGranted(AwardSponsorEnum.ARRL_WAC, GalvoTra.Storage.Storage.AwardsList).Count > 0)
                                {
                                    dvr.Cells["Call"].Value = q.Call;
                                    dvr.Cells["QsoInformation"].Value = q.ShortLogInformation();
                                    dvr.Cells["QsoInformation"].Tag = q;
                                    if (q.LotwQslRcvd == "Y" ||
                                        q.LotwQslRcvd == "E")
                                    {
                                        dvr.Cells["LotW"].Value = true;
                                    }

                                    dvr.Cells["Status"].Value = "Confirmed";
                                    dvr.Cells["Status"].Style.BackColor = Color.Gold;
                                    found = true;
                                    break;
                                }
                            }
                        }

                        // Second pass: the same LoTW condition, but submitted rather than granted
                        // credit is enough.
                        if (!found)
                        {
                            foreach (GalvoTra.BE.QSO q in matchLog)
                            {
                                if (q.Cont.ToString() == aws.Key.ToUpper().Trim() && (q.LotwQslRcvd == "Y" ||
                                    q.LotwQslRcvd == "E"))
                                {
                                    if (q.GetCreditSubmitted(AwardSponsorEnum.ARRL_WAC, GalvoTra.Storage.Storage.AwardsList).Count > 0)
                                    {
                                        dvr.Cells["Call"].Value = q.Call;
                                        dvr.Cells["QsoInformation"].Value = q.ShortLogInformation();
                                        dvr.Cells["QsoInformation"].Tag = q;
                                        if (q.LotwQslRcvd == "Y" ||
                                            q.LotwQslRcvd == "E")
                                        {
                                            dvr.Cells["LotW"].Value = true;
                                        }

                                        dvr.Cells["Status"].Value = "Confirmed";
                                        dvr.Cells["Status"].Style.BackColor = Color.Gold;
                                        found = true;
                                        break;
                                    }
                                }
                            }
                        }


                        // Third pass: submitted credit without any QSL condition. The LotW cell is
                        // written only when LoTW is "Y" or "E"; otherwise it keeps its previous
                        // value.
                        if (!found)
                        {
                            foreach (GalvoTra.BE.QSO q in matchLog)
                            {
                                if (q.Cont.ToString() == aws.Key.ToUpper().Trim() &&
                                    q.GetCreditSubmitted(AwardSponsorEnum.ARRL_WAC, GalvoTra.Storage.Storage.AwardsList).Count > 0)
                                {
                                    dvr.Cells["Call"].Value = q.Call;
                                    dvr.Cells["QsoInformation"].Value = q.ShortLogInformation();
                                    dvr.Cells["QsoInformation"].Tag = q;
                                    if (q.LotwQslRcvd == "Y" ||
                                        q.LotwQslRcvd == "E")
                                    {
                                        dvr.Cells["LotW"].Value = true;
                                    }

                                    dvr.Cells["Status"].Value = "Confirmed";
                                    dvr.Cells["Status"].Style.BackColor = Color.Gold;
                                    found = true;
                                    break;
                                }
                            }
                        }

                        // Fourth pass: any LoTW-confirmed QSO on the continent, whatever its
                        // credit state.
                        if (!found)
                        {
                            foreach (GalvoTra.BE.QSO q in matchLog)
                            {

                                if (q.Cont.ToString() == aws.Key.ToUpper().Trim())
                                {

                                    if (q.LotwQslRcvd == "Y" ||
                                        q.LotwQslRcvd == "E")
                                    {
                                        dvr.Cells["Call"].Value = q.Call;
                                        dvr.Cells["QsoInformation"].Value = q.ShortLogInformation();
                                        dvr.Cells["QsoInformation"].Tag = q;
                                        if (q.LotwQslRcvd == "Y" ||
                                            q.LotwQslRcvd == "E")
                                        {
                                            dvr.Cells["LotW"].Value = true;
                                        }

                                        dvr.Cells["Status"].Value = "Confirmed";
                                        dvr.Cells["Status"].Style.BackColor = Color.Gold;
                                        found = true;
                                        break;
                                    }
                                }
                            }

                        }

                        // "LotW" is false here because the contact is not LoTW-confirmed.
                        if (!found)
                        {
                            // Paper QSL "Y" is tried in a pass of its own before "E", so a "Y" QSO
                            // wins even when an "E" QSO comes earlier in the log.
                            foreach (GalvoTra.BE.QSO q in matchLog)
                            {
                                if (q.Cont.ToString() == aws.Key.ToUpper().Trim() && q.QslRcvd == "Y")
                                {
                                    dvr.Cells["Call"].Value = q.Call;
                                    dvr.Cells["QsoInformation"].Value = q.ShortLogInformation();
                                    dvr.Cells["QsoInformation"].Tag = q;
                                    dvr.Cells["LotW"].Value = false;
                                    dvr.Cells["Status"].Value = "Confirmed";
                                    dvr.Cells["Status"].Style.BackColor = Color.Gold;
                                    found = true;
                                    break;
                                }
                            }
                        }

                        // Last pass, for QslRcvd "E"; found is not set here because no later pass
                        // reads it.
                        if (!found)
                        {
                            foreach (GalvoTra.BE.QSO q in matchLog)
                            {
                                if (q.Cont.ToString() == aws.Key.ToUpper().Trim() && q.QslRcvd == "E")
                                {
                                    dvr.Cells["Call"].Value = q.Call;
                                    dvr.Cells["QsoInformation"].Value = q.ShortLogInformation();
                                    dvr.Cells["QsoInformation"].Tag = q;
                                    dvr.Cells["LotW"].Value = false;
                                    dvr.Cells["Status"].Value = "Confirmed";
                                    dvr.Cells["Status"].Style.BackColor = Color.Gold;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                // An exception in any row stops the whole refresh; rows after it keep their old
                // contents.
                GalvoTra.Common.LogWriter.Write(ex);
            }

            finally
            {
                // Runs after success, failure or the early return, so layout is always resumed.
                resultsGrid.AutoResizeColumns();
                resultsGrid.ResumeLayout();
            }
        }

        /// <summary>
        /// Submits credits for every QSO that RefreshResults attached to the grid, then refreshes
        /// the award code state.
        /// </summary>
        private void SubmitGridCredits(object sender, EventArgs e)
        {
            try
            {
                foreach (DataGridViewRow dvr in resultsGrid.Rows)
                {
                    if (dvr.Cells["QsoInformation"].Tag != null)
                    {
                        // Rows with a null Tag or a Tag that is not a QSO are passed over.
                        if (dvr.Cells["QsoInformation"].Tag.GetType() != typeof(QSO))
                        {
                            continue;
                        }

                        // SubmitCredit logs and rethrows, so the first failing QSO stops the loop.
                        // The error is logged twice, and QSOs on later rows are not submitted.
                        SubmitCredit((QSO)dvr.Cells["QsoInformation"].Tag);
                    }
                }
            }

            catch (Exception ex)
            {
                GalvoTra.Common.LogWriter.Write(ex);
            }


            // Outside the try, so the award code state is refreshed after both success and
            // failure.
            ApplyAwardCodeState();

        }

        /// <summary>
        /// Each flag is set only when missing, and Dirty and Action are changed only then. A second
        /// call on the same QSO therefore changes nothing.
        /// </summary>
        private static void SubmitCredit(QSO q)
        {
            try
            {
                if (!q.GetCreditSubmitted("WAC"))
                {
                    q.SetCreditSubmitted("WAC");
                    q.Dirty = true;
                    q.Action = QsoAction.Update;
                }

                if (!q.GetCreditSubmitted("WASckUbunga"))
                {
                    try
                    {
                        // The award's Band text is split on '|' and must contain the QSO band
                        // exactly, so a Band of "a|b" credits a QSO on band "b" but not "B".
                        if (GalvoTra.Storage.Storage.AwardsList.GetByAwardCode("WASckUbunga").Band.Split('|').Contains(q.Band))
                        {
                            q.SetCreditSubmitted("WASckUbunga");
                            q.Dirty = true;
                            q.Action = QsoAction.Update;
                        }
                    }

                    catch (Exception ex)
                    {
                        // A failed WASckUbunga lookup is logged and swallowed, so the WAC flag set
                        // above and the DXCC flags below still go through.
                        GalvoTra.Common.LogWriter.Write("Unexpected error (Mark QSO to WASckUbunga)", ex);
                    }
                }

                // Only DIGITAL, PHONE and CW mode types get a DXCC flag; any other type gets none.
                switch (new GalvoTra.BE.Mode(q.Mode).ModeType)
                {
                    case BandPlanEmissionTypeEnum.DIGITAL:
                        if (!q.GetCreditSubmitted("DXCC-Digital"))
                        {
                            q.SetCreditSubmitted("DXCC-Digital");
                            q.Dirty = true;
                            q.Action = QsoAction.Update;
                        }
                        break;
                    case BandPlanEmissionTypeEnum.PHONE:
                        if (!q.GetCreditSubmitted("DXCC-Phone"))
                        {
                            q.SetCreditSubmitted("DXCC-Phone");
                            q.Dirty = true;
                            q.Action = QsoAction.Update;
                        }
                        break;
                    case BandPlanEmissionTypeEnum.CW:
                        if (!q.GetCreditSubmitted("DXCC-CW"))
                        {
                            q.SetCreditSubmitted("DXCC-CW");
                            q.Dirty = true;
                            q.Action = QsoAction.Update;
                        }
                        break;
                }

                // Dirty is not cleared here, so a QSO already marked dirty before the call is
                // saved even when no flag was added.
                if (q.Dirty)
                {
                    GalvoTra.BL.DatabaseManagement.CurrentDatabase.SaveQso(q);
                }
            }

            catch (Exception ex)
            {
                GalvoTra.Common.LogWriter.Write(ex);
                // Rethrown after logging so the caller's loop stops at this QSO.
                throw;
            }
        }

        /// <summary>
        /// Clears the same submitted flags SubmitCredit sets. WASckUbunga is removed without the
        /// band check, and the QSO is saved only when dirty.
        /// </summary>
        private static void RevokeCredit(QSO q)
        {
            try
            {
                if (q.GetCreditSubmitted("WAC"))
                {
                    q.RemoveCreditSubmitted("WAC");
                    q.Dirty = true;
                    q.Action = QsoAction.Update;
                }
                if (q.GetCreditSubmitted("WASckUbunga"))
                {
                    q.RemoveCreditSubmitted("WASckUbunga");
                    q.Dirty = true;
                    q.Action = QsoAction.Update;
                }

                // The mode type comes from the QSO's current mode, so only the DXCC flag matching
                // it is removed.
                switch (new GalvoTra.BE.Mode(q.Mode).ModeType)
                {
                    case BandPlanEmissionTypeEnum.DIGITAL:
                        if (q.GetCreditSubmitted("DXCC-Digital"))
                        {
                            q.RemoveCreditSubmitted("DXCC-Digital");
                            q.Dirty = true;
                            q.Action = QsoAction.Update;
                        }
                        break;
                    case BandPlanEmissionTypeEnum.PHONE:
                        if (q.GetCreditSubmitted("DXCC-Phone"))
                        {
                            q.RemoveCreditSubmitted("DXCC-Phone");
                            q.Dirty = true;
                            q.Action = QsoAction.Update;
                        }
                        break;
                    case BandPlanEmissionTypeEnum.CW:
                        if (q.GetCreditSubmitted("DXCC-CW"))
                        {
                            q.RemoveCreditSubmitted("DXCC-CW");
                            q.Dirty = true;
                            q.Action = QsoAction.Update;
                        }
                        break;
                }

                if (q.Dirty)
                {
                    GalvoTra.BL.DatabaseManagement.CurrentDatabase.SaveQso(q);
                }
            }

            catch (Exception ex)
            {
                GalvoTra.Common.LogWriter.Write(ex);
                throw;
            }
        }

        /// <summary>
        /// After confirmation, turns every submitted ARRL WAC credit of the grid's QSOs into a
        /// granted credit and saves them in one batch.
        /// </summary>
        private void GrantAwardCredits(object sender, EventArgs e)
        {
            // Any answer but Yes returns before the try, so ApplyAwardCodeState is not called in
            // that case.
            if (MessageBox.Show("Do you want THROW away all QSLs on this chart? " + award.AwardName + " ?", "Question", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) != DialogResult.Yes)
            {
                return;
            }

            try
            {
                // Gathers the QSOs attached to grid rows so they can be saved together with one
                // SaveLog call.
                Log tempLog = new Log();

                foreach (DataGridViewRow dvr in resultsGrid.Rows)
                {
                    if (dvr.Cells["QsoInformation"].Tag != null)
                    {
                        if (dvr.Cells["QsoInformation"].Tag.GetType() == typeof(QSO))
                        {
                            tempLog.Add((QSO)dvr.Cells["QsoInformation"].Tag);
                        }
                    }
                }

                foreach (GalvoTra.BE.QSO q in tempLog)
                {
                    // Each string returned for the submitted ARRL WAC credits is set as granted; a
                    // QSO with an empty list is left unchanged.
                    foreach (string sponsor in q.GetCreditSubmitted(AwardSponsorEnum.ARRL_WAC, GalvoTra.Storage.Storage.AwardsList))
                    {
                        q.SetCreditGranted(sponsor);
                        q.Dirty = true;
                        q.Action = QsoAction.Update;
                    }
                }

                // Every collected QSO is passed to SaveLog, whether or not a credit was granted to
                // it here.
                GalvoTra.BL.DatabaseManagement.CurrentDatabase.SaveLog(tempLog);
            }

            catch (Exception ex)
            {
                GalvoTra.Common.LogWriter.Write(ex);
            }


            finally
            {
                // Runs whether granting succeeded or failed.
                ApplyAwardCodeState();
            }
        }

        #endregion Private Methods
    }
}
