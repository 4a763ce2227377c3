/*
 * Builds and handles the award grid's right-click menu. AwardGrid_CellMouseClick rebuilds
 * gridContextMenu on every right-click on a data cell. It picks entries from four inputs: the
 * row's QSO (stored in the contact cell's Tag), the row's AwardStatistic (the row Tag),
 * award.AwardCode and filterButton.Checked. Each entry carries a Name that identifies its action
 * and a Tag that holds its payload: a statistic, a QSO clone or a QSO id. ContextMenu_ItemClicked
 * dispatches on that Name and Tag and refreshes the view with ConfigureAwardView after credit
 * changes. Both handlers log exceptions through LogWriter and do not rethrow them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using GalvoTra.Storage;

namespace AwardControl {
    public partial class WazAwardControl : BaseControl {

        /// <summary>
        /// Runs on every mouse click in the grid but acts only on right-clicks. The menu is built
        /// from scratch each time, so its content always reflects the clicked row's current QSO,
        /// statistic and filter state.
        /// </summary>
        private void AwardGrid_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e) {
            try {
                // A row or column index of -1 means the click landed on a header, so header clicks
                // and all non-right buttons leave the menu untouched.
                if (e.RowIndex != -1 && e.ColumnIndex != -1 && e.Button == MouseButtons.Right) {
                    DataGridViewCell cell = (sender as DataGridView).Rows[e.RowIndex].Cells[e.ColumnIndex];
                    // Making the clicked cell current moves the grid's selection to the row the
                    // menu will act on.
                    awardGrid.CurrentCell = cell;
                    // Show(awardGrid, p1) takes coordinates relative to the grid, so the screen
                    // cursor position is converted to the grid's client coordinates first.
                    Point p1 = awardGrid.PointToClient(Cursor.Position);
                    // Without clearing, entries from earlier right-clicks would accumulate,
                    // because the same ToolStrip instance is reused.
                    gridContextMenu.Items.Clear();

                    // Heading entry: it is disabled so it cannot trigger an action, and its
                    // forecolor is set to black so it reads as a caption rather than a greyed-out
                    // item.
                    var mi0 = new ToolStripMenuItem();
                    mi0.Enabled = false;
                    mi0.ForeColor = Color.Black;
                    mi0.Text = "Callsigns of QSOs which are already marked as 'Worked', 'Confirmed' or 'Granted'";
                    gridContextMenu.Items.Add(mi0);

                    if (e.RowIndex >= 0) {
                        // The contact cell's Tag holds the QSO counted for this row; a null QSO or
                        // empty call means the zone has no contact yet, so only the "confirm
                        // without QSO" entry can apply.
                        var qso = (QSO)awardGrid.Rows[e.RowIndex].Cells[LogConstants.COLUMN_QSO_LOG].Tag;
                        // The direct casts throw if a Tag holds another type. The exception is
                        // then caught and logged, and no menu is shown.
                        var awardStat = (AwardStatistic)awardGrid.Rows[e.RowIndex].Tag;
                        if (qso == null || string.IsNullOrEmpty(qso.Call)) {
                            // The award code selects which worked status is tested. WAZ uses CW,
                            // WAZ-DIG uses Digital and WAZ-PHO uses Phone. WAZ-MIXED and WAZ-SAT
                            // use the overall status, and any other code uses the band statistic
                            // for award.Band. The confirm entry appears when that status is
                            // Worked, or Confirmed while filterButton is checked. Example: for WAZ
                            // with CW status Confirmed and the filter unchecked, only the heading
                            // is shown.
                            if (award.AwardCode == "WAZ") {
                                if (awardStat.WorkedStatus.Cw.QslAndLotwRcvdStatus == ReceivedStatusEnum.Worked
                                    || (awardStat.WorkedStatus.Cw.QslAndLotwRcvdStatus == ReceivedStatusEnum.Confirmed
                                        && filterButton.Checked)) {
                                    var toolStripMenuItem1 = new ToolStripMenuItem();
                                    toolStripMenuItem1.Text = "Confirm this callsign without adding QSO for this award";
                                    toolStripMenuItem1.Name = "set_confirm_status";
                                    // The statistic itself travels in the Tag, and
                                    // ContextMenu_ItemClicked hands it to SelectQsoForStatistic.
                                    toolStripMenuItem1.Tag = awardStat;
                                    gridContextMenu.Items.Add(toolStripMenuItem1);
                                }
                            } else if (award.AwardCode == "WAZ-DIG") {
                                if (awardStat.WorkedStatus.Digital.QslAndLotwRcvdStatus == ReceivedStatusEnum.Worked
                                    || (awardStat.WorkedStatus.Digital.QslAndLotwRcvdStatus == ReceivedStatusEnum.Confirmed
                                        && filterButton.Checked)) {
                                    var toolStripMenuItem1 = new ToolStripMenuItem();
                                    toolStripMenuItem1.Text = "Confirm this callsign without adding QSO for this award";
                                    toolStripMenuItem1.Name = "set_confirm_status";
                                    toolStripMenuItem1.Tag = awardStat;
                                    gridContextMenu.Items.Add(toolStripMenuItem1);
                                }
                            } else if (award.AwardCode == "WAZ-PHO") {
                                if (awardStat.WorkedStatus.Phone.QslAndLotwRcvdStatus == ReceivedStatusEnum.Worked
                                    || (awardStat.WorkedStatus.Phone.QslAndLotwRcvdStatus == ReceivedStatusEnum.Confirmed
                                        && filterButton.Checked)) {
                                    var toolStripMenuItem1 = new ToolStripMenuItem();
                                    toolStripMenuItem1.Text = "Confirm this callsign without adding QSO for this award";
                                    toolStripMenuItem1.Name = "set_confirm_status";
                                    toolStripMenuItem1.Tag = awardStat;
                                    gridContextMenu.Items.Add(toolStripMenuItem1);
                                }
                            } else if (award.AwardCode == "WAZ-MIXED") {
                                if (awardStat.WorkedStatus.QslAndLotwRcvdStatus == ReceivedStatusEnum.Worked
                                    || (awardStat.WorkedStatus.QslAndLotwRcvdStatus == ReceivedStatusEnum.Confirmed
                                        && filterButton.Checked)) {
                                    var toolStripMenuItem1 = new ToolStripMenuItem();
                                    toolStripMenuItem1.Text = "Confirm this callsign without adding QSO for this award";
                                    toolStripMenuItem1.Name = "set_confirm_status";
                                    toolStripMenuItem1.Tag = awardStat;
                                    gridContextMenu.Items.Add(toolStripMenuItem1);
                                }
                            } else if (award.AwardCode == "WAZ-SAT") {
                                if (awardStat.WorkedStatus.QslAndLotwRcvdStatus == ReceivedStatusEnum.Worked
                                    || (awardStat.WorkedStatus.QslAndLotwRcvdStatus == ReceivedStatusEnum.Confirmed
                                        && filterButton.Checked)) {
                                    var toolStripMenuItem1 = new ToolStripMenuItem();
                                    toolStripMenuItem1.Text = "Confirm this callsign without adding QSO for this award";
                                    toolStripMenuItem1.Name = "set_confirm_status";
                                    toolStripMenuItem1.Tag = awardStat;
                                    gridContextMenu.Items.Add(toolStripMenuItem1);
                                }
                            } else {
                                // The fallback branch for band-specific award codes reads the
                                // status of the band returned by GetBand(award.Band) rather than a
                                // mode status.
                                var band = awardStat.GetBand(award.Band);
                                if (band.WorkedStatus.QslAndLotwRcvdStatus == ReceivedStatusEnum.Worked
                                    || (band.WorkedStatus.QslAndLotwRcvdStatus == ReceivedStatusEnum.Confirmed
                                        && filterButton.Checked)) {
                                    var toolStripMenuItem1 = new ToolStripMenuItem();
                                    toolStripMenuItem1.Text = "Confirm this callsign without adding QSO for this award";
                                    toolStripMenuItem1.Name = "set_confirm_status";
                                    toolStripMenuItem1.Tag = awardStat;
                                    gridContextMenu.Items.Add(toolStripMenuItem1);
                                }
                            }
                        } else {
                            // Revert is offered only while at least one CQ_WAZ credit is submitted
                            // and none is granted yet. Once a grant exists, the QSO no longer
                            // offers the revert entry.
                            if (qso.GetCreditSubmitted(AwardSponsorEnum.CQ_WAZ, Storage.AwardsList).Count > 0
                                && qso.GetCreditGranted(AwardSponsorEnum.CQ_WAZ, Storage.AwardsList).Count == 0) {
                                    var toolStripMenuItem0 = new ToolStripMenuItem();
                                    toolStripMenuItem0.Text = "Revert credit submitted - remove SUBMITTED statuses for WAZ/RSGB";
                                    // The Tag holds qso.Clone() cast to QSO. The click handler
                                    // accepts it only if the Tag's runtime type is exactly QSO.
                                    toolStripMenuItem0.Tag = (QSO)qso.Clone();
                                    toolStripMenuItem0.Name = "revert_credit";
                                    gridContextMenu.Items.Add(toolStripMenuItem0);
                                }

                                var mi1 = new ToolStripMenuItem();
                                mi1.Text = "Show QSO - make it visible in the main data grid";
                                // Only the QSO id is kept, and its string form is later forwarded
                                // to contextMenuClickHandler.
                                mi1.Tag = qso.QsoId;
                                mi1.Name = "show_qso";
                                gridContextMenu.Items.Add(mi1);
                                if (award.AutonomousAward) {
                                    // Submit is offered only when the QSO has neither submitted
                                    // nor granted CQ_WAZ credit. With filterButton checked,
                                    // QslRcvd or LotwQslRcvd equal to "Y" or "I" qualifies.
                                    // Unchecked, QslRcvd "I" no longer counts, but LotwQslRcvd "I"
                                    // still does. Example: QslRcvd "I" with LotwQslRcvd "N" offers
                                    // submit only while the filter is checked.
                                    if (qso.GetCreditSubmitted(AwardSponsorEnum.CQ_WAZ, Storage.AwardsList).Count == 0
                                        && qso.GetCreditGranted(AwardSponsorEnum.CQ_WAZ, Storage.AwardsList).Count == 0) {
                                        if (filterButton.Checked) {
                                            if (qso.QslRcvd == "Y" || qso.QslRcvd == "I" || qso.LotwQslRcvd == "Y" || qso.LotwQslRcvd == "I"  ) {
                                                var toolStripMenuItem0 = new ToolStripMenuItem();
                                                toolStripMenuItem0.Text = "Submit credit for RSGB and Level 2 Hunter - increase number of awards";
                                                toolStripMenuItem0.Tag = (QSO)qso.Clone();
                                                toolStripMenuItem0.Name = "submit_credit_rus_l2";
                                                gridContextMenu.Items.Add(toolStripMenuItem0);
                                            }
                                        } else if (qso.QslRcvd == "Y" || qso.LotwQslRcvd == "Y" || qso.LotwQslRcvd == "I") {
                                            var toolStripMenuItem0 = new ToolStripMenuItem();
                                            toolStripMenuItem0.Text = "Submit credit for RSGB and Level 2 Hunter - increase number of awards";
                                            toolStripMenuItem0.Tag = (QSO)qso.Clone();
                                            toolStripMenuItem0.Name = "submit_credit_rus_l2";
                                            gridContextMenu.Items.Add(toolStripMenuItem0);
                                        }
                                    }

                                    // Uses the same submitted-but-not-granted condition as the
                                    // revert entry, so revert and mark-granted can appear
                                    // together. Mark-granted additionally needs a received QSL by
                                    // the same filter-dependent rules as submit.
                                    if (qso.GetCreditSubmitted(AwardSponsorEnum.CQ_WAZ, Storage.AwardsList).Count > 0
                                        && qso.GetCreditGranted(AwardSponsorEnum.CQ_WAZ, Storage.AwardsList).Count == 0) {
                                        if (filterButton.Checked) {
                                            if (qso.QslRcvd == "Y" || qso.QslRcvd == "I" || qso.LotwQslRcvd == "Y" || qso.LotwQslRcvd == "I") {
                                                var toolStripMenuItem0 = new ToolStripMenuItem();
                                                toolStripMenuItem0.Text = "Mark as granted - increase total number of credits received";
                                                toolStripMenuItem0.Tag = (QSO)qso.Clone();
                                                toolStripMenuItem0.Name = "set_granted_rus_l2";
                                                gridContextMenu.Items.Add(toolStripMenuItem0);
                                            }
                                        } else if (qso.QslRcvd == "Y" || qso.LotwQslRcvd == "Y" || qso.LotwQslRcvd == "I") {
                                            var toolStripMenuItem0 = new ToolStripMenuItem();
                                            toolStripMenuItem0.Text = "Mark as granted - increase total number of credits received";
                                            toolStripMenuItem0.Tag = (QSO)qso.Clone();
                                            toolStripMenuItem0.Name = "set_granted_rus_l2";
                                            gridContextMenu.Items.Add(toolStripMenuItem0);
                                        }
                                    }
                                } else {
                                    // Submit for this branch, offered only when there is no CQ_WAZ
                                    // credit at all. It uses the same QSL tests as above: "I" in
                                    // QslRcvd counts only with filterButton checked.
                                    if (qso.GetCreditSubmitted(AwardSponsorEnum.CQ_WAZ, Storage.AwardsList).Count == 0
                                        && qso.GetCreditGranted(AwardSponsorEnum.CQ_WAZ, Storage.AwardsList).Count == 0) {
                                        if (filterButton.Checked) {
                                            if (qso.QslRcvd == "Y" || qso.QslRcvd == "I" || qso.LotwQslRcvd == "Y" || qso.LotwQslRcvd == "I") {
                                                var toolStripMenuItem0 = new ToolStripMenuItem();
                                                toolStripMenuItem0.Text = "Submit credit for RSGB and Level 2 Hunter - increase number of awards";
                                                toolStripMenuItem0.Tag = (QSO)qso.Clone();
                                                toolStripMenuItem0.Name = "submit_credit_rus_l2";
                                                gridContextMenu.Items.Add(toolStripMenuItem0);
                                            }
                                        } else if (qso.QslRcvd == "Y"
                                            || qso.LotwQslRcvd == "Y" || qso.LotwQslRcvd == "I") {
                                                var toolStripMenuItem0 = new ToolStripMenuItem();
                                                toolStripMenuItem0.Text = "Submit credit for RSGB and Level 2 Hunter - increase number of awards";
                                                toolStripMenuItem0.Tag = (QSO)qso.Clone();
                                                toolStripMenuItem0.Name = "submit_credit_rus_l2";
                                                gridContextMenu.Items.Add(toolStripMenuItem0);
                                        }
                                    }

                                    // Mark-granted for this branch, offered only when credit is
                                    // submitted but not granted, gated by the same QSL tests.
                                    if (qso.GetCreditSubmitted(AwardSponsorEnum.CQ_WAZ, Storage.AwardsList).Count > 0
                                        && qso.GetCreditGranted(AwardSponsorEnum.CQ_WAZ, Storage.AwardsList).Count == 0) {
                                        if (filterButton.Checked) {
                                            if (qso.QslRcvd == "Y" || qso.QslRcvd == "I" || qso.LotwQslRcvd == "Y" || qso.LotwQslRcvd == "I") {
                                                var toolStripMenuItem0 = new ToolStripMenuItem();
                                                toolStripMenuItem0.Text = "Mark as granted - increase total number of credits received";
                                                toolStripMenuItem0.Tag = (QSO)qso.Clone();
                                                toolStripMenuItem0.Name = "set_granted_rus_l2";
                                                gridContextMenu.Items.Add(toolStripMenuItem0);
                                            }
                                        } else if (qso.QslRcvd == "Y" || qso.LotwQslRcvd == "Y" || qso.LotwQslRcvd == "I") {
                                                var toolStripMenuItem0 = new ToolStripMenuItem();
                                                toolStripMenuItem0.Text = "Mark as granted - increase total number of credits received";
                                                toolStripMenuItem0.Tag = (QSO)qso.Clone();
                                                toolStripMenuItem0.Name = "set_granted_rus_l2";
                                                gridContextMenu.Items.Add(toolStripMenuItem0);
                                        }
                                    }
                                }
                        }

                        // The menu opens at the cursor even when only the disabled heading was
                        // added, so the user always sees some response to a right-click on a data
                        // cell.
                        gridContextMenu.Show(awardGrid, p1);
                    }
                }
            } catch (Exception ex) {
                // Failures are only logged. A failure part-way leaves gridContextMenu holding
                // whatever entries were added, and the menu is not shown.
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Process the items of a context menu which has already been displayed (see 'AwardGrid_CellMouseClick()').
        /// </summary>
        private void ContextMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e) {
            try {
                // The checks below are separate ifs rather than else-ifs. Each entry has a single
                // Name, so at most one branch runs per click. Items without a matching Name, such
                // as the heading, do nothing.
                if (e.ClickedItem.Tag != null && e.ClickedItem.Name == "set_confirm_status") {
                    // Unlike the credit actions, this path does not call ConfigureAwardView here.
                    SelectQsoForStatistic((AwardStatistic)e.ClickedItem.Tag);
                }

                if (e.ClickedItem.Name == "revert_credit"
                    && e.ClickedItem.Tag != null
                    && e.ClickedItem.Tag.GetType() == typeof(QSO)) {
                    RevokeQsoCredit((QSO)e.ClickedItem.Tag);
                    // The view is rebuilt after the credit change so the grid and any later menus
                    // read the updated statuses.
                    ConfigureAwardView();
                }

                if (e.ClickedItem.Name == "submit_credit_rus_l2"
                    && e.ClickedItem.Tag != null
                    && e.ClickedItem.Tag.GetType() == typeof(QSO)) {
                    SubmitQsoCredit((QSO)e.ClickedItem.Tag);
                    // The refresh after submitting makes the row offer mark-granted or revert on
                    // its next right-click instead of submit.
                    ConfigureAwardView();
                }

                if (e.ClickedItem.Name == "set_granted_rus_l2"
                    && e.ClickedItem.Tag != null
                    && e.ClickedItem.Tag.GetType() == typeof(QSO)) {
                    var qso = (QSO)e.ClickedItem.Tag;
                    // Every CQ_WAZ award that currently shows submitted credit on this QSO is
                    // marked granted. Dirty and Action are set inside the loop, so they stay
                    // unchanged if the list is empty, but SaveQso still runs.
                    foreach (var award in qso.GetCreditSubmitted(AwardSponsorEnum.CQ_WAZ, Storage.AwardsList)) {
                        qso.SetCreditGranted(award);
                        qso.Dirty = true;
                        qso.Action = QsoAction.Update;
                    }
                    // The QSO taken from the item's Tag, which was set to the result of
                    // qso.Clone() when the menu was built, is saved through the current database.
                    // ConfigureAwardView then reloads the grid from the stored data.
                    DatabaseManagement.CurrentDatabase.SaveQso(qso);
                    ConfigureAwardView();
                }

                // The show entry forwards the QSO id string with the command
                // "ZoomToContextMenuItem". Nothing happens if no handler has been set or the id
                // converts to an empty string.
                if (e.ClickedItem.Tag != null
                    && e.ClickedItem.Name == "show_qso"
                    && contextMenuClickHandler != null
                    && !string.IsNullOrEmpty(e.ClickedItem.Tag.ToString()))
                    contextMenuClickHandler.Invoke("ZoomToContextMenuItem", e.ClickedItem.Tag.ToString());
            } catch (Exception ex) {
                // Errors from saving or from the called methods are logged and swallowed, so a
                // failed action leaves the grid as it was unless ConfigureAwardView already ran.
                LogWriter.Write(ex);
            }
        }
    }
}
