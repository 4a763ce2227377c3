/*
 * Fills the WAZ award grid with one matching QSO per zone row and lets the user mark those QSOs as
 * submitted for credit, or as granted. LoadMatchingQsos queries the current database with the
 * award's search parameters plus row-limit, mode and band filters, and keeps the result in
 * backupLog. It then works through each zone row that has no QSO yet, running a series of passes
 * in priority order and attaching the first suitable QSO to the Tag of the row's log cell. That
 * Tag is the state the other handlers share: the submit and apply handlers act only on rows whose
 * Tag holds a QSO. SubmitQsoCredit and RevokeQsoCredit add or remove the Cq, WAZ and mode-specific
 * WAZ submitted slots, flag the QSO as an update and save it, and the handlers call
 * ConfigureAwardView afterwards to rebuild the view.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using GalvoTra.BE;
using GalvoTra.Storage;
using GalvoTra.Common;
using DataGridViewCustom;
using GalvoTra.BL;

namespace AwardControl
{
    public partial class WazAwardControl : BaseControl
    {
        #region Events

        #region Update data grid view
        /// <summary>
        /// The passes run in this priority: LoTW-confirmed with granted credit, then LoTW-confirmed
        /// with submitted credit, then any submitted credit, then any LoTW confirmation, then a
        /// paper QSL in char form, then in word form. A later pass runs only when the earlier ones
        /// found nothing for that row.
        /// </summary>
        private void LoadMatchingQsos(object sender, EventArgs e)
        {
            try
            {
                // Layout stays suspended during the many cell writes, and the finally block
                // resumes it and resizes the columns. It does so even after the early return or an
                // exception.
                awardGrid.SuspendLayout();

                // The return is inside the try, so with no open database the finally block still
                // runs and the grid is left as it was.
                if (DatabaseManagement.CurrentDatabase == null)
                {
                    return;
                }

                // backupLog is reset before the query, so if the query throws, the row loop runs
                // over an empty log and assigns nothing.
                this.backupLog = new Log();

                try
                {
                    // The filters below are added to the object returned by Clone, not to
                    // award.AwardSearchParameters itself.
                    QueryParameters _tmpQueryParameterss = award.AwardSearchParameters.Clone();
                    // Exactly one of the two row-limit parameters is added: the 100-row limit when
                    // the filter button is checked, and the explicit no-limit parameter otherwise.
                    if (filterButton.Checked)
                    {
                        _tmpQueryParameterss.Add(new QueryParameter(LogConstants.COLUMN_COMMAND__LIMIT_ROWS_100));
                    }
                    else
                    {
                        _tmpQueryParameterss.Add(new QueryParameter(LogConstants.COLUMN_COMMAND__NO_LIMIT));
                    }

                    // Each mode filter is added only when the box is enabled and its text equals
                    // that mode's constant, so a disabled box adds no mode filter at all.
                    if (searchModeBox.Text == LogConstants.COLUMN_COMMAND__CW_SEARCH_PARAMETER && searchModeBox.Enabled)
                    {
                        _tmpQueryParameterss.AddCWSearch();
                    }

                    if (searchModeBox.Text == LogConstants.COLUMN_COMMAND__PHONE_SEARCH_PARAMETER && searchModeBox.Enabled)
                    {
                        _tmpQueryParameterss.AddPhoneSearch();
                    }

                    if (searchModeBox.Text == LogConstants.COLUMN_COMMAND__DIGITAL_SEARCH_PARAMETER && searchModeBox.Enabled)
                    {
                        _tmpQueryParameterss.AddDigitalSearch(GalvoTra.Storage.Storage.TheModeList);
                    }

                    // An award of one band takes only the QSOs of that band.
                    if (!award.Band.Contains("|"))
                    {
                        // Compares the AdifBand column with '='. A multi-band value such as
                        // "20M|15M" skips this branch, so every band in the query result is
                        // considered.
                        _tmpQueryParameterss.Add(new QueryParameter("Band", CommonConstants.AdifBand, "=", award.Band));
                    }

                    // Replaces the empty log created above with the query result.
                    backupLog = DatabaseManagement.CurrentDatabase.GetLog(_tmpQueryParameterss);

                }
                catch (Exception theException)
                {
                    // A query failure is logged and not rethrown, so the row loop still runs over
                    // the empty backupLog.
                    LogWriter.Write(this.GetType() + ".toolStripButtonQsoFilter_Click", theException);
                }

                Boolean _entityFound;

                // A row whose log cell already holds a QSO is skipped, so a reload keeps earlier
                // assignments and fills only the empty rows.
                foreach (DataGridViewRow _dataGridViewRow in awardGrid.Rows)
                {
                    if (_dataGridViewRow.Cells[LogConstants.COLUMN_QSO_LOG].Tag == null ||
                        _dataGridViewRow.Cells[LogConstants.COLUMN_QSO_LOG].Tag.GetType() != typeof(QSO))
                    {
                        // A direct cast, so every row reaching this point must carry an
                        // AwardStatistic Tag. A null Tag throws at Valid, and the outer catch then
                        // stops work on the remaining rows.
                        AwardStatistic _awardStatistic = (AwardStatistic)_dataGridViewRow.Tag;

                        if (_awardStatistic.Valid)
                        {
                            // Reset for each row so that one row's match never suppresses the
                            // passes for the next row.
                            _entityFound = false;

                            foreach (QSO _qso in this.backupLog)
                            {
                                // Zone match is textual: Cqz is turned to a string and trimmed,
                                // and the key is upper-cased and trimmed, so the key " 14 "
                                // matches Cqz 14. The later passes compare the Cqz string without
                                // trimming it.
                                if (_qso.Cqz.ToString().Trim() == _awardStatistic.Key.ToUpper().Trim())
                                {
                                    // LoTW receipt counts in either its single-character or its
                                    // word form.
                                    if (_qso.LotwQslRcvd == LogConstants.COLUMN_LOG_QSL_RCVD_VALUE_Y_CHAR ||
                                        _qso.LotwQslRcvd == LogConstants.COLUMN_LOG_QSL_RCVD_VALUE_Y_WORD)
                                    {
                                        // This first pass also needs at least one granted CQ_WAZ
                                        // slot, meaning GetCreditGranted returned a non-empty
                                        // list.
                                        if (_qso.GetCreditGranted(AwardSponsorEnum.CQ_WAZ, GalvoTra.Storage.Storage.AwardsList).Count > 0)
                                        {
                                            _dataGridViewRow.Cells[LogConstants.COLUMN_QSO_CALL].Value = _qso.Call;
                                            _dataGridViewRow.Cells[LogConstants.COLUMN_QSO_LOG].Value = _qso.ShortLogInformation();
                                            _dataGridViewRow.Cells[LogConstants.COLUMN_QSO_LOG].Tag = _qso;

                                            // The enclosing check has already required this, so
                                            // every match in this pass sets the LoTW column to
                                            // true.
                                            if (_qso.LotwQslRcvd == LogConstants.COLUMN_LOG_QSL_RCVD_VALUE_Y_CHAR ||
                                                _qso.LotwQslRcvd == LogConstants.COLUMN_LOG_QSL_RCVD_VALUE_Y_WORD)
                                            {
                                                _dataGridViewRow.Cells[LogConstants.COLUMN_QSO_INCLUDE_LOTW].Value = true;
                                            }

                                            // Every pass marks a matched row the same way: the
                                            // state shows as confirmed on a gold background.
                                            _dataGridViewRow.Cells[LogConstants.COLUMN_LOG_STATE].Value = LogConstants.QSO_CONFIRMED;
                                            _dataGridViewRow.Cells[LogConstants.COLUMN_LOG_STATE].Style.BackColor = System.Drawing.Color.Gold;

                                            _entityFound = true;

                                            // The pass stops at the first hit, so when several
                                            // QSOs qualify, the earliest one in backupLog order
                                            // wins.
                                            break;
                                        }
                                    }
                                }
                            }

                            // Second pass: a LoTW-confirmed QSO in the zone that has submitted,
                            // but not necessarily granted, CQ_WAZ credit.
                            if (!_entityFound)
                            {
                                foreach (QSO _qso in this.backupLog)
                                {
                                    if (_qso.Cqz.ToString() == _awardStatistic.Key.ToUpper().Trim())
                                    {
                                        if (_qso.LotwQslRcvd == LogConstants.COLUMN_LOG_QSL_RCVD_VALUE_Y_CHAR ||
                                            _qso.LotwQslRcvd == LogConstants.COLUMN_LOG_QSL_RCVD_VALUE_Y_WORD)
                                        {
                                            if (_qso.GetCreditSubmitted(AwardSponsorEnum.CQ_WAZ, GalvoTra.Storage.Storage.AwardsList).Count > 0)
                                            {
                                                _dataGridViewRow.Cells[LogConstants.COLUMN_QSO_CALL].Value = _qso.Call;
                                                _dataGridViewRow.Cells[LogConstants.COLUMN_QSO_LOG].Value = _qso.ShortLogInformation();
                                                _dataGridViewRow.Cells[LogConstants.COLUMN_QSO_LOG].Tag = _qso;

                                                if (_qso.LotwQslRcvd == LogConstants.COLUMN_LOG_QSL_RCVD_VALUE_Y_CHAR ||
                                                    _qso.LotwQslRcvd == LogConstants.COLUMN_LOG_QSL_RCVD_VALUE_Y_WORD)
                                                {
                                                    _dataGridViewRow.Cells[LogConstants.COLUMN_QSO_INCLUDE_LOTW].Value = true;
                                                }

                                                _dataGridViewRow.Cells[LogConstants.COLUMN_LOG_STATE].Value = LogConstants.QSO_CONFIRMED;
                                                _dataGridViewRow.Cells[LogConstants.COLUMN_LOG_STATE].Style.BackColor = System.Drawing.Color.Gold;

                                                _entityFound = true;

                                                break;
                                            }
                                        }
                                    }
                                }
                            }

                            // Third pass drops the LoTW requirement. Any QSO in the zone with
                            // submitted CQ_WAZ credit qualifies, including one confirmed only on
                            // paper.
                            if (!_entityFound)
                            {
                                foreach (QSO _qso in this.backupLog)
                                {
                                    if (_qso.Cqz.ToString() == _awardStatistic.Key.ToUpper().Trim() && _qso.GetCreditSubmitted(AwardSponsorEnum.CQ_WAZ, GalvoTra.Storage.Storage.AwardsList).Count > 0)
                                    {
                                        _dataGridViewRow.Cells[LogConstants.COLUMN_QSO_CALL].Value = _qso.Call;
                                        _dataGridViewRow.Cells[LogConstants.COLUMN_QSO_LOG].Value = _qso.ShortLogInformation();
                                        _dataGridViewRow.Cells[LogConstants.COLUMN_QSO_LOG].Tag = _qso;

                                        // For a match without LoTW receipt, the LoTW cell is not
                                        // written and keeps whatever value it already had.
                                        if (_qso.LotwQslRcvd == LogConstants.COLUMN_LOG_QSL_RCVD_VALUE_Y_CHAR ||
                                            _qso.LotwQslRcvd == LogConstants.COLUMN_LOG_QSL_RCVD_VALUE_Y_WORD)
                                        {
                                            _dataGridViewRow.Cells[LogConstants.COLUMN_QSO_INCLUDE_LOTW].Value = true;
                                        }

                                        _dataGridViewRow.Cells[LogConstants.COLUMN_LOG_STATE].Value = LogConstants.QSO_CONFIRMED;
                                        _dataGridViewRow.Cells[LogConstants.COLUMN_LOG_STATE].Style.BackColor = System.Drawing.Color.Gold;

                                        _entityFound = true;

                                        break;
                                    }
                                }
                            }

                            // Fourth pass: any LoTW-confirmed QSO in the zone, whatever its credit
                            // state.
                            if (!_entityFound)
                            {
                                foreach (QSO _qso in this.backupLog)
                                {
                                    if (_qso.Cqz.ToString() == _awardStatistic.Key.ToUpper().Trim())
                                    {
                                        if (_qso.LotwQslRcvd == LogConstants.COLUMN_LOG_QSL_RCVD_VALUE_Y_CHAR ||
                                            _qso.LotwQslRcvd == LogConstants.COLUMN_LOG_QSL_RCVD_VALUE_Y_WORD)
                                        {
                                            _dataGridViewRow.Cells[LogConstants.COLUMN_QSO_CALL].Value = _qso.Call;
                                            _dataGridViewRow.Cells[LogConstants.COLUMN_QSO_LOG].Value = _qso.ShortLogInformation();
                                            _dataGridViewRow.Cells[LogConstants.COLUMN_QSO_LOG].Tag = _qso;

                                            if (_qso.LotwQslRcvd == LogConstants.COLUMN_LOG_QSL_RCVD_VALUE_Y_CHAR ||
                                                _qso.LotwQslRcvd == LogConstants.COLUMN_LOG_QSL_RCVD_VALUE_Y_WORD)
                                            {
                                                _dataGridViewRow.Cells[LogConstants.COLUMN_QSO_INCLUDE_LOTW].Value = true;
                                            }

                                            _dataGridViewRow.Cells[LogConstants.COLUMN_LOG_STATE].Value = LogConstants.QSO_CONFIRMED;
                                            _dataGridViewRow.Cells[LogConstants.COLUMN_LOG_STATE].Style.BackColor = System.Drawing.Color.Gold;

                                            _entityFound = true;

                                            break;
                                        }
                                    }
                                }
                            }

                            // Fifth pass: a paper QSL recorded in the single-character form. Here
                            // the LoTW column is set to false explicitly.
                            if (!_entityFound)
                            {
                                foreach (QSO _qso in this.backupLog)
                                {
                                    if (_qso.Cqz.ToString() == _awardStatistic.Key.ToUpper().Trim() && _qso.QslRcvd == LogConstants.COLUMN_LOG_QSL_RCVD_VALUE_Y_CHAR)
                                    {
                                        _dataGridViewRow.Cells[LogConstants.COLUMN_QSO_CALL].Value = _qso.Call;
                                        _dataGridViewRow.Cells[LogConstants.COLUMN_QSO_LOG].Value = _qso.ShortLogInformation();
                                        _dataGridViewRow.Cells[LogConstants.COLUMN_QSO_LOG].Tag = _qso;
                                        _dataGridViewRow.Cells[LogConstants.COLUMN_QSO_INCLUDE_LOTW].Value = false;
                                        _dataGridViewRow.Cells[LogConstants.COLUMN_LOG_STATE].Value = LogConstants.QSO_CONFIRMED;
                                        _dataGridViewRow.Cells[LogConstants.COLUMN_LOG_STATE].Style.BackColor = System.Drawing.Color.Gold;

                                        _entityFound = true;
                                        break;
                                    }
                                }
                            }

                            if (!_entityFound)
                            {
                                // Sixth pass: the same check for a paper QSL recorded in the
                                // long-word form. This pass runs only if the fifth one found
                                // nothing.
                                foreach (QSO _qso in this.backupLog)
                                {
                                    if (_qso.Cqz.ToString() == _awardStatistic.Key.ToUpper().Trim() && _qso.QslRcvd == LogConstants.COLUMN_LOG_QSL_RCVD_VALUE_Y_WORD)
                                    {
                                        _dataGridViewRow.Cells[LogConstants.COLUMN_QSO_CALL].Value = _qso.Call;
                                        _dataGridViewRow.Cells[LogConstants.COLUMN_QSO_LOG].Value = _qso.ShortLogInformation();
                                        _dataGridViewRow.Cells[LogConstants.COLUMN_QSO_LOG].Tag = _qso;
                                        _dataGridViewRow.Cells[LogConstants.COLUMN_QSO_INCLUDE_LOTW].Value = false;
                                        _dataGridViewRow.Cells[LogConstants.COLUMN_LOG_STATE].Value = LogConstants.QSO_CONFIRMED;
                                        _dataGridViewRow.Cells[LogConstants.COLUMN_LOG_STATE].Style.BackColor = System.Drawing.Color.Gold;

                                        // Being the last pass, it does not set _entityFound before
                                        // breaking, because nothing checks it after this point.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                
                }
            }
            catch (Exception theException)
            {
                // Exceptions from the row loop, such as a bad row Tag, land here. Rows already
                // processed keep their new values, and later rows are left unprocessed.
                LogWriter.Write(theException);
            }
            finally
            {
                awardGrid.AutoResizeColumns();
                awardGrid.ResumeLayout();
            }
        }

        #endregion

        #region Submit cq button
        /// <summary>
        /// Submits credit for each row whose log cell holds a QSO. SubmitQsoCredit rethrows, so the
        /// first failing QSO ends the loop: QSOs saved before it stay saved and later rows are not
        /// submitted. ConfigureAwardView sits outside the try and runs whether or not an error
        /// occurred.
        /// </summary>
        private void BtnSubmitCq_Click(object sender, EventArgs e)
        {
            try
            {
                foreach (DataGridViewRow _row in awardGrid.Rows)
                {
                    if (_row.Cells[LogConstants.COLUMN_QSO_LOG].Tag != null && _row.Cells[LogConstants.COLUMN_QSO_LOG].Tag.GetType() == typeof(QSO))
                    {
                        SubmitQsoCredit((QSO)_row.Cells[LogConstants.COLUMN_QSO_LOG].Tag);
                    }
                }

            }
            catch (Exception theException)
            {
                LogWriter.Write(theException);
            }

            this.ConfigureAwardView();
        }

        /// <summary>
        /// Each slot is set only when it is missing, so calling this twice on one QSO adds nothing
        /// the second time. The save depends on Dirty, which is also true for a QSO that arrived
        /// already dirty.
        /// </summary>
        private static void SubmitQsoCredit(QSO thisQso)
        {
            try
            {
                if (!thisQso.GetCreditSubmitted(Consts.AwardTypeEnum.Cq.ToString()))
                {
                    thisQso.SetCreditSubmitted(Consts.AwardTypeEnum.Cq.ToString());
                    thisQso.Dirty = true;
                    thisQso.Action = QsoAction.Update;
                }

                if (!thisQso.GetCreditSubmitted(Consts.AwardTypeEnum.WAZ.ToString()))
                {
                    try
                    {
                        // The WAZ award's band string is split on '|', so "20M|15M|10M" gives
                        // three bands, and the QSO band must equal one of them exactly. If the QSO
                        // band is not in the list, no WAZ slot is set. Any exception from the
                        // lookup or the split is logged by the inner catch and does not stop the
                        // mode step.
                        if (GalvoTra.Storage.Storage.AwardsList.GetByAwardCode(Consts.AwardTypeEnum.WAZ.ToString()).Band.Split(new char[] { '|' }).Contains<string>(thisQso.Band))
                        {
                            thisQso.SetCreditSubmitted(Consts.AwardTypeEnum.WAZ.ToString());
                            thisQso.Dirty = true;
                            thisQso.Action = QsoAction.Update;
                        }
                    }
                    catch (Exception _e)
                    {
                        LogWriter.Write(LogConstants.OPERATION_ERROR + ": WAZ credit is supported on " + thisQso + " band", _e);
                    }
                }

                // The mode type comes from the QSO's mode string. A type other than CW, DIGITAL or
                // PHONE gets no mode-specific slot.
                switch (new Mode(thisQso.Mode).ModeType)
                {
                    case BandPlanEmissionTypeEnum.CW:
                        if (!thisQso.GetCreditSubmitted(Consts.AwardTypeEnum.WazCW.ToString()))
                        {
                            thisQso.SetCreditSubmitted(Consts.AwardTypeEnum.WazCW.ToString());
                            thisQso.Dirty = true;
                            thisQso.Action = QsoAction.Update;
                        }
                        break;
                    case BandPlanEmissionTypeEnum.DIGITAL:
                        if (!thisQso.GetCreditSubmitted(Consts.AwardTypeEnum.WazDigital.ToString()))
                        {
                            thisQso.SetCreditSubmitted(Consts.AwardTypeEnum.WazDigital.ToString());
                            thisQso.Dirty = true;
                            thisQso.Action = QsoAction.Update;
                        }
                        break;
                    case BandPlanEmissionTypeEnum.PHONE:
                        if (!thisQso.GetCreditSubmitted(Consts.AwardTypeEnum.WazPhone.ToString()))
                        {
                            thisQso.SetCreditSubmitted(Consts.AwardTypeEnum.WazPhone.ToString());
                            thisQso.Dirty = true;
                            thisQso.Action = QsoAction.Update;
                        }
                        break;
                }

                // A single save after all slot changes, so each QSO is written at most once per
                // call.
                if (thisQso.Dirty)
                {
                    DatabaseManagement.CurrentDatabase.SaveQso(thisQso);
                }
            }
            catch (Exception theException)
            {
                // The exception is logged and then rethrown, so the calling loop sees the failure.
                LogWriter.Write(theException);
                throw;
            }
        }

        #endregion

        #region Cancel sumbit cq button
        /// <summary>
        /// Mirrors SubmitQsoCredit by removing each slot that is present. Removing WAZ has no band
        /// check. The mode-specific removal follows the QSO's current mode type, so a slot under
        /// another type stays in place.
        /// </summary>
        private static void RevokeQsoCredit(QSO thisQso)
        {

            try
            {
                if (thisQso.GetCreditSubmitted(Consts.AwardTypeEnum.Cq.ToString()))
                {
                    thisQso.RemoveCreditSubmitted(Consts.AwardTypeEnum.Cq.ToString());
                    thisQso.Dirty = true;
                    thisQso.Action = QsoAction.Update;
                }

                if (thisQso.GetCreditSubmitted(Consts.AwardTypeEnum.WAZ.ToString()))
                {
                    thisQso.RemoveCreditSubmitted(Consts.AwardTypeEnum.WAZ.ToString());
                    thisQso.Dirty = true;
                    thisQso.Action = QsoAction.Update;
                }

                switch (new Mode(thisQso.Mode).ModeType)
                {
                    case BandPlanEmissionTypeEnum.CW:
                        if (thisQso.GetCreditSubmitted(Consts.AwardTypeEnum.WazCW.ToString()))
                        {
                            thisQso.RemoveCreditSubmitted(Consts.AwardTypeEnum.WazCW.ToString());
                            thisQso.Dirty = true;
                            thisQso.Action = QsoAction.Update;
                        }
                        break;
                    case BandPlanEmissionTypeEnum.DIGITAL:
                        if (thisQso.GetCreditSubmitted(Consts.AwardTypeEnum.WazDigital.ToString()))
                        {
                            thisQso.RemoveCreditSubmitted(Consts.AwardTypeEnum.WazDigital.ToString());
                            thisQso.Dirty = true;
                            thisQso.Action = QsoAction.Update;
                        }
                        break;
                    case BandPlanEmissionTypeEnum.PHONE:
                        if (thisQso.GetCreditSubmitted(Consts.AwardTypeEnum.WazPhone.ToString()))
                        {
                            thisQso.RemoveCreditSubmitted(Consts.AwardTypeEnum.WazPhone.ToString());
                            thisQso.Dirty = true;
                            thisQso.Action = QsoAction.Update;
                        }
                        break;
                }

                if (thisQso.Dirty)
                {
                    DatabaseManagement.CurrentDatabase.SaveQso(thisQso);
                }
            }
            catch (Exception theException)
            {
                LogWriter.Write(theException);
                throw;
            }
        } 

        #endregion

        #region Apllicate changes
        /// <summary>
        /// Any answer other than Yes returns at once, before ConfigureAwardView. Otherwise it
        /// collects the QSOs tagged in the grid, marks every one of their submitted CQ_WAZ slots as
        /// granted, and saves them together in one SaveLog call.
        /// </summary>
        private void ToolStripButtonApplyChangesToCheckedCwZones_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(LogConstants.AREYOU_SURE_UNDO___QUESTION + this.award.AwardName + LogConstants.CONFIRM, LogConstants.CAPTION_CONFIRM__INFORMATION, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
            {
                return;
            }

            try
            {
                Log _logTmp = new Log();

                foreach (DataGridViewRow _dataGridViewRow in awardGrid.Rows)
                {
                    if (_dataGridViewRow.Cells[LogConstants.COLUMN_QSO_LOG].Tag != null && _dataGridViewRow.Cells[LogConstants.COLUMN_QSO_LOG].Tag.GetType() == typeof(QSO))
                    {
                        // A QSO object tagged in two rows is added twice.
                        _logTmp.Add((QSO)_dataGridViewRow.Cells[LogConstants.COLUMN_QSO_LOG].Tag);
                    }
                }

                foreach (var item in _logTmp)
                {
                    // Each submitted slot name is also set as granted, and the submitted marks are
                    // not removed. A QSO with no submitted slots is left unchanged by this loop.
                    foreach (string awardSlot in item.GetCreditSubmitted(AwardSponsorEnum.CQ_WAZ, GalvoTra.Storage.Storage.AwardsList))
                    {
                        item.SetCreditGranted(awardSlot);
                        item.Dirty = true;
                        item.Action = QsoAction.Update;
                    }

                }

                // Every collected QSO is passed to SaveLog, including those this loop did not mark
                // dirty.
                DatabaseManagement.CurrentDatabase.SaveLog(_logTmp);
            }
            catch (Exception theException)
            {
                // Errors are logged and not rethrown, and the finally block still refreshes the
                // view.
                LogWriter.Write(theException);
            }
            finally
            {
                this.ConfigureAwardView();
            }
        } 
        #endregion

        #endregion
    }
}
