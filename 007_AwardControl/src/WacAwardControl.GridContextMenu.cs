/*
 * Builds and handles the right-click menu of the award results grid. BuildCellContextMenu reads
 * the QSO held in the Tag of a fixed column's cell and the AwardStatistic held in the row Tag. It
 * then adds menu items whose Name identifies an action and whose Tag carries the data for it.
 * cellContextMenu_ItemClicked dispatches on that Name: it passes the QSO to SubmitCredit or
 * RevokeCredit, or grants its submitted credits and saves it, and then calls ApplyAwardCodeState;
 * viewing a QSO goes through the contextMenuClick delegate instead. The Name strings set by the
 * builder must match those tested by the handler, and toolButton2 widens which statuses qualify
 * for several items.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using GalvoTra.Storage;

namespace AwardControl
{
    public partial class WacAwardControl : BaseControl
    {
        #region Context Menu

        /// <summary>
        /// Runs on a cell mouse event, and only a right-click on a data cell builds and shows the
        /// menu, because a row or column index of -1 denotes a header. The menu is rebuilt from
        /// scratch on each click, so its items depend only on the clicked row's current tags and on
        /// toolButton2.
        /// </summary>
        private void BuildCellContextMenu(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                if (e.RowIndex != -1 && e.ColumnIndex != -1 && e.Button == MouseButtons.Right)
                {
                    DataGridViewCell currentCell = (sender as DataGridView).Rows[e.RowIndex].Cells[e.ColumnIndex];
                    // Moving CurrentCell to the clicked cell makes a right-click select that cell,
                    // as a left-click would.
                    resultsGrid.CurrentCell = currentCell;
                    // Cursor.Position is in screen coordinates. Converting it to resultsGrid
                    // client coordinates lets Show place the menu at the pointer relative to the
                    // grid.
                    Point clickMousePosition = resultsGrid.PointToClient(Cursor.Position);
                    // Clearing removes the items built on the previous right-click so they don't
                    // pile up.
                    cellContextMenu.Items.Clear();

                    // Título Menu
                    ToolStripMenuItem ctMenulabel = new ToolStripMenuItem();
                    // Disabled, so it serves as a non-clickable heading; it has no Name, so no
                    // branch of the click handler matches it.
                    ctMenulabel.Enabled = false;
                    ctMenulabel.ForeColor = Color.Black;
                    ctMenulabel.Text = "QSL Menu";
                    cellContextMenu.Items.Add(ctMenulabel);

                    if (e.RowIndex >= 0)
                    {
                        // The QSO comes from the Tag of the cell in the column named by
                        // QsoTableName, and the statistic comes from the row Tag. A Tag of another
                        // type throws InvalidCastException, which the catch logs, and no menu is
                        // shown.
                        QSO qso = (QSO)resultsGrid.Rows[e.RowIndex].Cells[Properties.Resources.QsoTableName()].Tag;
                        AwardStatistic info = (AwardStatistic)resultsGrid.Rows[e.RowIndex].Tag;

                        // A row with no QSO, or with an empty Call, gets only the statistic
                        // refresh item. A row with a QSO gets the credit and view items instead.
                        if (qso == null || string.IsNullOrEmpty(qso.Call))
                        {
                            // Each award code reads a different status: WACCQRTTY reads Cw, WACQSL
                            // reads Digital, WACSSB reads Phone, WACRTTY and WACCQSSB read the
                            // overall WorkedStatus, and any other code reads the band named by
                            // award.Band. In each case the item is offered when the status is
                            // Worked, or Confirmed while toolButton2 is checked. For example,
                            // Confirmed with toolButton2 unchecked adds nothing.
                            if (award.AwardCode == "WACCQRTTY")
                            {
                                if (info.WorkedStatus.Cw.QslAndLotwRcvdStatus == ReceivedStatusEnum.Worked || (info.WorkedStatus.Cw.QslAndLotwRcvdStatus == ReceivedStatusEnum.Confirmed && toolButton2.Checked))
                                {
                                    ToolStripMenuItem mnUpdateStatistic = new ToolStripMenuItem();
                                    mnUpdateStatistic.Text = "QSLM006";
                                    mnUpdateStatistic.Name = "mnUpdateStatistic";
                                    // The click handler passes this statistic to SearchAllQsos.
                                    mnUpdateStatistic.Tag = info;
                                    cellContextMenu.Items.Add(mnUpdateStatistic);
                                }
                            }
                            else if (award.AwardCode == "WACQSL")
                            {
                                if (info.WorkedStatus.Digital.QslAndLotwRcvdStatus == ReceivedStatusEnum.Worked || (info.WorkedStatus.Digital.QslAndLotwRcvdStatus == ReceivedStatusEnum.Confirmed && toolButton2.Checked))
                                {
                                    ToolStripMenuItem mnUpdateStatistic = new ToolStripMenuItem();
                                    mnUpdateStatistic.Text = "QSLM006";
                                    mnUpdateStatistic.Name = "mnUpdateStatistic";
                                    mnUpdateStatistic.Tag = info;
                                    cellContextMenu.Items.Add(mnUpdateStatistic);
                                }
                            }
                            else if (award.AwardCode == "WACSSB")
                            {
                                if (info.WorkedStatus.Phone.QslAndLotwRcvdStatus == ReceivedStatusEnum.Worked || (info.WorkedStatus.Phone.QslAndLotwRcvdStatus == ReceivedStatusEnum.Confirmed && toolButton2.Checked))
                                {
                                    ToolStripMenuItem mnUpdateStatistic = new ToolStripMenuItem();
                                    mnUpdateStatistic.Text = "QSLM006";
                                    mnUpdateStatistic.Name = "mnUpdateStatistic";
                                    mnUpdateStatistic.Tag = info;
                                    cellContextMenu.Items.Add(mnUpdateStatistic);
                                }
                            }
                            else if (award.AwardCode == "WACRTTY")
                            {
                                if (info.WorkedStatus.QslAndLotwRcvdStatus == ReceivedStatusEnum.Worked || (info.WorkedStatus.QslAndLotwRcvdStatus == ReceivedStatusEnum.Confirmed && toolButton2.Checked))
                                {
                                    ToolStripMenuItem mnUpdateStatistic = new ToolStripMenuItem();
                                    mnUpdateStatistic.Text = "QSLM006";
                                    mnUpdateStatistic.Name = "mnUpdateStatistic";
                                    mnUpdateStatistic.Tag = info;
                                    cellContextMenu.Items.Add(mnUpdateStatistic);
                                }
                            }
                            else if (award.AwardCode == "WACCQSSB")
                            {
                                if (info.WorkedStatus.QslAndLotwRcvdStatus == ReceivedStatusEnum.Worked || (info.WorkedStatus.QslAndLotwRcvdStatus == ReceivedStatusEnum.Confirmed && toolButton2.Checked))
                                {
                                    ToolStripMenuItem mnUpdateStatistic = new ToolStripMenuItem();
                                    mnUpdateStatistic.Text = "QSLM006";
                                    mnUpdateStatistic.Name = "mnUpdateStatistic";
                                    mnUpdateStatistic.Tag = info;
                                    cellContextMenu.Items.Add(mnUpdateStatistic);
                                }
                            }
                            else
                            {
                                // For award codes not listed above, the status is taken per band,
                                // using the band that award.Band selects.
                                Band bandInfo = info.GetBand(award.Band);
                                if (bandInfo.WorkedStatus.QslAndLotwRcvdStatus == ReceivedStatusEnum.Worked || (bandInfo.WorkedStatus.QslAndLotwRcvdStatus == ReceivedStatusEnum.Confirmed && toolButton2.Checked))
                                {
                                    ToolStripMenuItem mnUpdateStatistic = new ToolStripMenuItem();
                                    mnUpdateStatistic.Text = "QSLM006";
                                    mnUpdateStatistic.Name = "mnUpdateStatistic";
                                    mnUpdateStatistic.Tag = info;
                                    cellContextMenu.Items.Add(mnUpdateStatistic);
                                }
                            }
                        }
                        else
                        {
                            // The QSO has credit submitted for ARRL_WAC but none granted. The
                            // handler passes this item's QSO to RevokeCredit.
                            if (qso.GetCreditSubmitted(AwardSponsorEnum.ARRL_WAC, Storage.AwardsList).Count > 0 && qso.GetCreditGranted(AwardSponsorEnum.ARRL_WAC, Storage.AwardsList).Count == 0)
                            {
                                ToolStripMenuItem mnAddConfirmed = new ToolStripMenuItem();
                                mnAddConfirmed.Text = "QSLM014";
                                // The Tag holds the result of Clone rather than the grid's own QSO
                                // object, and the handler acts on that object.
                                mnAddConfirmed.Tag = (QSO)qso.Clone();
                                mnAddConfirmed.Name = "mnAddConfirmed";
                                cellContextMenu.Items.Add(mnAddConfirmed);
                            }

                            //Ver QSO
                            ToolStripMenuItem mnViewQso = new ToolStripMenuItem();
                            mnViewQso.Text = "QSLM015";
                            // Offered for every row that has a QSO. The click handler turns QsoId
                            // into a string and hands it on.
                            mnViewQso.Tag = qso.QsoId;
                            mnViewQso.Name = "mnViewQso";
                            cellContextMenu.Items.Add(mnViewQso);

                            // The autonomous and non-autonomous branches apply the same tests, so
                            // both kinds of award get identical items.
                            if (award.AutonomousAward)
                            {
                                // No credit submitted and none granted yet, which yields the Step1
                                // item that the handler routes to SubmitCredit. This test and the
                                // next one exclude each other (Count == 0 versus > 0), so at most
                                // one of Step1 and Confirmed appears.
                                if (qso.GetCreditSubmitted(AwardSponsorEnum.ARRL_WAC, Storage.AwardsList).Count == 0 && qso.GetCreditGranted(AwardSponsorEnum.ARRL_WAC, Storage.AwardsList).Count == 0)
                                {
                                    if (toolButton2.Checked)
                                    {
                                        // With toolButton2 checked, a paper QSL of "Y" also
                                        // qualifies. Unchecked, paper counts only at "R", while
                                        // LoTW counts at "R" or "Y". For example, QslRcvd "Y" with
                                        // LotwQslRcvd "N" offers the item only when toolButton2 is
                                        // checked.
                                        if (qso.QslRcvd == "R" || qso.QslRcvd == "Y" || qso.LotwQslRcvd == "R" || qso.LotwQslRcvd == "Y")
                                        {
                                            ToolStripMenuItem mnMarkStep1 = new ToolStripMenuItem();
                                            mnMarkStep1.Text = "QSLM009";
                                            mnMarkStep1.Tag = (QSO)qso.Clone();
                                            mnMarkStep1.Name = "mnMarkStep1";
                                            cellContextMenu.Items.Add(mnMarkStep1);
                                        }
                                    }
                                    else
                                    {
                                        if (qso.QslRcvd == "R" || qso.LotwQslRcvd == "R" || qso.LotwQslRcvd == "Y")
                                        {
                                            ToolStripMenuItem mnMarkStep1 = new ToolStripMenuItem();
                                            mnMarkStep1.Text = "QSLM009";
                                            mnMarkStep1.Tag = (QSO)qso.Clone();
                                            mnMarkStep1.Name = "mnMarkStep1";
                                            cellContextMenu.Items.Add(mnMarkStep1);
                                        }
                                    }
                                }

                                // Credit submitted but not granted yields the Confirmed item,
                                // which grants every submitted credit. It can appear alongside the
                                // revoke item added earlier for the same QSO.
                                if (qso.GetCreditSubmitted(AwardSponsorEnum.ARRL_WAC, Storage.AwardsList).Count > 0 && qso.GetCreditGranted(AwardSponsorEnum.ARRL_WAC, Storage.AwardsList).Count == 0)
                                {
                                    if (toolButton2.Checked)
                                    {
                                        // Same received-flag rule as for the Step1 item: checked
                                        // accepts paper "R" or "Y", unchecked accepts paper only
                                        // at "R".
                                        if (qso.QslRcvd == "R" || qso.QslRcvd == "Y" || qso.LotwQslRcvd == "R" || qso.LotwQslRcvd == "Y")
                                        {
                                            ToolStripMenuItem mnMarkConfirmed = new ToolStripMenuItem();
                                            mnMarkConfirmed.Text = "QSLM012";
                                            mnMarkConfirmed.Tag = (QSO)qso.Clone();
                                            mnMarkConfirmed.Name = "mnMarkConfirmed";
                                            cellContextMenu.Items.Add(mnMarkConfirmed);
                                        }
                                    }
                                    else
                                    {
                                        if (qso.QslRcvd == "R" || qso.LotwQslRcvd == "R" || qso.LotwQslRcvd == "Y")
                                        {
                                            ToolStripMenuItem mnMarkConfirmed = new ToolStripMenuItem();
                                            mnMarkConfirmed.Text = "QSLM012";
                                            mnMarkConfirmed.Tag = (QSO)qso.Clone();
                                            mnMarkConfirmed.Name = "mnMarkConfirmed";
                                            cellContextMenu.Items.Add(mnMarkConfirmed);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Same Step1 rule as in the autonomous branch.
                                if (qso.GetCreditSubmitted(AwardSponsorEnum.ARRL_WAC, Storage.AwardsList).Count == 0 && qso.GetCreditGranted(AwardSponsorEnum.ARRL_WAC, Storage.AwardsList).Count == 0)
                                {
                                    if (toolButton2.Checked)
                                    {
                                        if (qso.QslRcvd == "R" || qso.QslRcvd == "Y" || qso.LotwQslRcvd == "R" || qso.LotwQslRcvd == "Y")
                                        {
                                            ToolStripMenuItem mnMarkStep1 = new ToolStripMenuItem();
                                            mnMarkStep1.Text = "QSLM009";
                                            mnMarkStep1.Tag = (QSO)qso.Clone();
                                            mnMarkStep1.Name = "mnMarkStep1";
                                            cellContextMenu.Items.Add(mnMarkStep1);
                                        }
                                    }
                                    else
                                    {
                                        if (qso.QslRcvd == "R" || qso.LotwQslRcvd == "R" || qso.LotwQslRcvd == "Y")
                                        {
                                            ToolStripMenuItem mnMarkStep1 = new ToolStripMenuItem();
                                            mnMarkStep1.Text = "QSLM009";
                                            mnMarkStep1.Tag = (QSO)qso.Clone();
                                            mnMarkStep1.Name = "mnMarkStep1";
                                            cellContextMenu.Items.Add(mnMarkStep1);
                                        }
                                    }
                                }

                                // Same Confirmed rule as in the autonomous branch.
                                if (qso.GetCreditSubmitted(AwardSponsorEnum.ARRL_WAC, Storage.AwardsList).Count > 0 && qso.GetCreditGranted(AwardSponsorEnum.ARRL_WAC, Storage.AwardsList).Count == 0)
                                {
                                    if (toolButton2.Checked)
                                    {
                                        if (qso.QslRcvd == "R" || qso.QslRcvd == "Y" || qso.LotwQslRcvd == "R" || qso.LotwQslRcvd == "Y")
                                        {
                                            ToolStripMenuItem mnMarkConfirmed = new ToolStripMenuItem();
                                            mnMarkConfirmed.Text = "QSLM012";
                                            mnMarkConfirmed.Tag = (QSO)qso.Clone();
                                            mnMarkConfirmed.Name = "mnMarkConfirmed";
                                            cellContextMenu.Items.Add(mnMarkConfirmed);
                                        }
                                    }
                                    else
                                    {
                                        if (qso.QslRcvd == "R" || qso.LotwQslRcvd == "R" || qso.LotwQslRcvd == "Y")
                                        {
                                            ToolStripMenuItem mnMarkConfirmed = new ToolStripMenuItem();
                                            mnMarkConfirmed.Text = "QSLM012";
                                            mnMarkConfirmed.Tag = (QSO)qso.Clone();
                                            mnMarkConfirmed.Name = "mnMarkConfirmed";
                                            cellContextMenu.Items.Add(mnMarkConfirmed);
                                        }
                                    }
                                }
                            }
                        }
                        // Shown only after all items are added, at the pointer position captured
                        // before building.
                        cellContextMenu.Show(resultsGrid, clickMousePosition);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and swallowed, so a failed build leaves the menu unshown
                // rather than propagating out of the grid event.
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Dispatches on the item Name set by BuildCellContextMenu. The tests are separate ifs, but
        /// the names all differ, so at most one branch runs per click. The credit branches require
        /// Tag to be exactly a QSO (a GetType equality, not a type test), so an instance of a
        /// derived type is ignored.
        /// </summary>
        private void cellContextMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            try
            {
                if (e.ClickedItem.Tag != null && e.ClickedItem.Name == "mnUpdateStatistic")
                {
                    SearchAllQsos((AwardStatistic)e.ClickedItem.Tag);
                }

                // Despite its Name, this item revokes credit. ApplyAwardCodeState follows each
                // credit change.
                if (e.ClickedItem.Name == "mnAddConfirmed" && e.ClickedItem.Tag != null && e.ClickedItem.Tag.GetType() == typeof(QSO))
                {
                    RevokeCredit((QSO)e.ClickedItem.Tag);
                    ApplyAwardCodeState();
                }

                if (e.ClickedItem.Name == "mnMarkStep1" && e.ClickedItem.Tag != null && e.ClickedItem.Tag.GetType() == typeof(QSO))
                {
                    // Marks the QSO as submitted for credit, then reapplies the award state.
                    SubmitCredit((QSO)e.ClickedItem.Tag);
                    ApplyAwardCodeState();
                }

                if (e.ClickedItem.Name == "mnMarkConfirmed" && e.ClickedItem.Tag != null && e.ClickedItem.Tag.GetType() == typeof(QSO))
                {
                    QSO qso = (QSO)e.ClickedItem.Tag;
                    // Each award code returned as submitted is set to granted; for example, two
                    // submitted codes both become granted. Dirty and Action are set inside the
                    // loop, so when nothing is submitted they keep their earlier values, yet
                    // SaveQso is still called.
                    foreach (string award in qso.GetCreditSubmitted(AwardSponsorEnum.ARRL_WAC, Storage.AwardsList))
                    {
                        qso.SetCreditGranted(award);
                        qso.Dirty = true;
                        qso.Action = QsoAction.Update;
                    }
                    // Saving happens once, after all grants, rather than per award code.
                    DatabaseManagement.CurrentDatabase.SaveQso(qso);
                    ApplyAwardCodeState();

                }

                if (e.ClickedItem.Tag != null && e.ClickedItem.Name == "mnViewQso")
                {
                    // Skipped when no delegate is assigned or the Tag's string is empty. Otherwise
                    // the receiver gets the key "SelectedQsoInfo" and the QsoId as a string.
                    if (contextMenuClick != null && !string.IsNullOrEmpty(e.ClickedItem.Tag.ToString()))
                    {
                        contextMenuClick.Invoke("SelectedQsoInfo", e.ClickedItem.Tag.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged and swallowed, as in BuildCellContextMenu, so a failed action does not
                // propagate out of the menu event.
                LogWriter.Write(ex);
            }
        }

        #endregion
    }
}
