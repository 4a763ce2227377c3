/*
 * Builds and handles the right-click menu of the award grid. _GridAward_CellMouseDown selects the
 * clicked cell and rebuilds gridContextMenu from the row's contact and Statistic. Each item it
 * offers carries in its Tag the data its action needs: the Statistic, a cloned QSO, or a QSO id.
 * OnContextMenuItemClicked then acts according to the item's Name, so every Name set in the first
 * method must match a string tested in the second. Both handlers log and swallow exceptions, so a
 * bad Tag or a missing row object only produces a log entry.
 */
using DataGridViewCustom;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using GalvoTra.Storage;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AwardControl
{
    public partial class ArrlAwardControl : BaseControl
    {

        /// <summary>
        /// Runs on every mouse-down in the grid but only reacts to a right click on a real cell;
        /// header clicks report -1 for the row or column index and are ignored. The menu is rebuilt
        /// from scratch each time and is shown only if every step before the final Show call
        /// succeeds.
        /// </summary>
        private void _GridAward_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                // Left and middle clicks, and right clicks on row or column headers, fall through
                // without touching the menu.
                if (e.RowIndex != -1 && e.ColumnIndex != -1 && e.Button == MouseButtons.Right)
                {
                    var grid = sender as DataGridView;
                    var currentRow = grid.Rows[e.RowIndex];
                    var currentCell = currentRow.Cells[e.ColumnIndex];

                    // Moving the current cell makes the right-clicked row the selected one, so the
                    // menu visibly applies to that row.
                    awardGrid.CurrentCell = currentCell;

                    // The cursor position is converted to grid coordinates before the menu is
                    // built, because Show places the menu relative to awardGrid.
                    var point = awardGrid.PointToClient(Cursor.Position);
                    // Clearing the menu first stops items from the previous right click from
                    // piling up with the new ones.
                    gridContextMenu.Items.Clear();

                    // This first entry is a disabled title line; its ForeColor is set to black so
                    // it stands out from the greyed text a disabled item would otherwise show.
                    ToolStripMenuItem item0 = new ToolStripMenuItem();
                    item0.Enabled = false;
                    item0.ForeColor = System.Drawing.Color.Black;
                    item0.Text = "Activated band";
                    gridContextMenu.Items.Add(item0);

                    if (e.RowIndex >= 0)
                    {
                        // The contact for a row is kept in the Tag of the "QSOINFORMATION" cell,
                        // and the row's Statistic in the row Tag. A null contact or an empty call
                        // means the row has no matching contact, so only the statistic can be
                        // offered.
                        QSO qso = (QSO)awardGrid.Rows[e.RowIndex].Cells[Resources.LastContacted].Tag;
                        Statistic stat = (Statistic)awardGrid.Rows[e.RowIndex].Tag;

                        if (qso == null || string.IsNullOrEmpty(qso.Call))
                        {
                            // Each award code reads a different part of the Statistic: WAS uses
                            // the Cw status, WAS-DIGI the Digital status and WAS-PHONE the Phone
                            // status. WAS-SAT and WAS-EME use the overall status, and any other
                            // code uses the status of the award's band.
                            if (award.AwardCode == "WAS")
                            {
                                // "Show details" is offered when the mode is Worked, or Confirmed
                                // while confirmedOnlyButton is checked. For example, for WAS-PHONE
                                // with Phone Confirmed and the button unchecked, no item is added
                                // and the menu holds only the title line.
                                if (stat.WorkedStatus.Cw.QslAndLotwRcvdStatus == ReceivedStatusEnum.Worked || (stat.WorkedStatus.Cw.QslAndLotwRcvdStatus == ReceivedStatusEnum.Confirmed && this.confirmedOnlyButton.Checked))
                                {
                                    ToolStripMenuItem item = new ToolStripMenuItem();
                                    item.Text = "Show details";
                                    item.Name = "showStatToolStripMenuItem";
                                    item.Tag = (Statistic)stat;
                                    gridContextMenu.Items.Add(item);
                                }
                            }
                            else if (award.AwardCode == "WAS-DIGI")
                            {
                                if (stat.WorkedStatus.Digital.QslAndLotwRcvdStatus == ReceivedStatusEnum.Worked || (stat.WorkedStatus.Digital.QslAndLotwRcvdStatus == ReceivedStatusEnum.Confirmed && this.confirmedOnlyButton.Checked))
                                {
                                    ToolStripMenuItem item = new ToolStripMenuItem();
                                    item.Text = "Show details";
                                    item.Name = "showStatToolStripMenuItem";
                                    item.Tag = (Statistic)stat;
                                    gridContextMenu.Items.Add(item);
                                }
                            }
                            else if (award.AwardCode == "WAS-PHONE")
                            {
                                if (stat.WorkedStatus.Phone.QslAndLotwRcvdStatus == ReceivedStatusEnum.Worked || (stat.WorkedStatus.Phone.QslAndLotwRcvdStatus == ReceivedStatusEnum.Confirmed && this.confirmedOnlyButton.Checked))
                                {
                                    ToolStripMenuItem item = new ToolStripMenuItem();
                                    item.Text = "Show details";
                                    item.Name = "showStatToolStripMenuItem";
                                    item.Tag = (Statistic)stat;
                                    gridContextMenu.Items.Add(item);
                                }
                            }
                            else if (award.AwardCode == "WAS-SAT")
                            {
                                // This test reads stat.WorkedStatus directly rather than a mode or
                                // band; WAS-EME below does the same.
                                if (stat.WorkedStatus.QslAndLotwRcvdStatus == ReceivedStatusEnum.Worked || (stat.WorkedStatus.QslAndLotwRcvdStatus == ReceivedStatusEnum.Confirmed && this.confirmedOnlyButton.Checked))
                                {
                                    ToolStripMenuItem item = new ToolStripMenuItem();
                                    item.Text = "Show details";
                                    item.Name = "showStatToolStripMenuItem";
                                    item.Tag = (Statistic)stat;
                                    gridContextMenu.Items.Add(item);
                                }
                            }
                            else if (award.AwardCode == "WAS-EME")
                            {
                                if (stat.WorkedStatus.QslAndLotwRcvdStatus == ReceivedStatusEnum.Worked || (stat.WorkedStatus.QslAndLotwRcvdStatus == ReceivedStatusEnum.Confirmed && this.confirmedOnlyButton.Checked))
                                {
                                    ToolStripMenuItem item = new ToolStripMenuItem();
                                    item.Text = "Show details";
                                    item.Name = "showStatToolStripMenuItem";
                                    item.Tag = (Statistic)stat;
                                    gridContextMenu.Items.Add(item);
                                }
                            }
                            else
                            {
                                // For every other award, the band is taken from the award's own
                                // Band setting. The worked or confirmed test then runs on that
                                // band's status, not the station-wide one.
                                Band band = stat.GetBand(award.Band);
                                if (band.WorkedStatus.QslAndLotwRcvdStatus == ReceivedStatusEnum.Worked || (band.WorkedStatus.QslAndLotwRcvdStatus == ReceivedStatusEnum.Confirmed && this.confirmedOnlyButton.Checked))
                                {
                                    ToolStripMenuItem item = new ToolStripMenuItem();
                                    item.Text = "Show details";
                                    item.Name = "showStatToolStripMenuItem";
                                    item.Tag = (Statistic)stat;
                                    gridContextMenu.Items.Add(item);
                                }
                            }
                        }
                        else
                        {
                            // The sponsor item is offered only while the contact has an ARRL
                            // credit submitted but none granted yet.
                            if (qso.GetCreditSubmitted(AwardSponsorEnum.ARRL, Storage.AwardsList).Count > 0 && qso.GetCreditGranted(AwardSponsorEnum.ARRL, Storage.AwardsList).Count == 0)
                            {
                                ToolStripMenuItem item = new ToolStripMenuItem();
                                item.Text = "Inform the sponsor";
                                // The item holds the result of Clone rather than the object stored
                                // in the grid cell, so the click handler works on that returned
                                // QSO.
                                item.Tag = (QSO)qso.Clone();
                                item.Name = "informToolStripMenuItem";
                                gridContextMenu.Items.Add(item);
                            }

                            // "Show QSO" is always offered for a row with a contact; its Tag is
                            // only the QsoId, which the click handler passes on as a string.
                            var menuItem = new ToolStripMenuItem();
                            menuItem.Text = "Show QSO";
                            menuItem.Tag = qso.QsoId;
                            menuItem.Name = "showQsoToolStripMenuItem";
                            gridContextMenu.Items.Add(menuItem);

                            // Both branches of this test apply the same submitted, granted and QSL
                            // checks to decide the "Mark..." items. Only the award's
                            // AutonomousAward setting separates them.
                            if (award.AutonomousAward)
                            {
                                // "Mark this QSO as not verified" requires that no ARRL credit is
                                // submitted or granted yet; a contact can therefore get at most
                                // one of the two "Mark..." items.
                                if (qso.GetCreditSubmitted(AwardSponsorEnum.ARRL, Storage.AwardsList).Count == 0 && qso.GetCreditGranted(AwardSponsorEnum.ARRL, Storage.AwardsList).Count == 0)
                                {
                                    // With confirmedOnlyButton checked, a QslRcvd of "R" also
                                    // counts. Unchecked, only QslRcvd "Y" or a LotwQslRcvd of "Y"
                                    // or "R" does. For example, QslRcvd "R" with LotwQslRcvd set
                                    // to anything other than "Y" or "R" gets the item only when
                                    // the button is checked.
                                    if (this.confirmedOnlyButton.Checked)
                                    {
                                        if (qso.QslRcvd == "Y" || qso.QslRcvd == "R" || qso.LotwQslRcvd == "Y" || qso.LotwQslRcvd == "R")
                                        {
                                            ToolStripMenuItem item = new ToolStripMenuItem();
                                            item.Text = "Mark this QSO as not verified";
                                            item.Tag = (QSO)qso.Clone();
                                            item.Name = "markAsUnconfirmedToolStripMenuItem";
                                            gridContextMenu.Items.Add(item);
                                        }
                                    }
                                    else if (qso.QslRcvd == "Y" || qso.LotwQslRcvd == "Y" || qso.LotwQslRcvd == "R")
                                    {
                                        ToolStripMenuItem item = new ToolStripMenuItem();
                                        item.Text = "Mark this QSO as not verified";
                                        item.Tag = (QSO)qso.Clone();
                                        item.Name = "markAsUnconfirmedToolStripMenuItem";
                                        gridContextMenu.Items.Add(item);
                                    }
                                }

                                // "Mark this QSO as verified" needs the reverse credit state: at
                                // least one ARRL credit submitted and none granted. The same QSL
                                // tests as above then decide whether the item is added.
                                if (qso.GetCreditSubmitted(AwardSponsorEnum.ARRL, Storage.AwardsList).Count > 0 && qso.GetCreditGranted(AwardSponsorEnum.ARRL, Storage.AwardsList).Count == 0)
                                {
                                    if (this.confirmedOnlyButton.Checked)
                                    {
                                        if (qso.QslRcvd == "Y" || qso.QslRcvd == "R" || qso.LotwQslRcvd == "Y" || qso.LotwQslRcvd == "R")
                                        {
                                            ToolStripMenuItem item = new ToolStripMenuItem();
                                            item.Text = "Mark this QSO as verified";
                                            item.Tag = (QSO)qso.Clone();
                                            item.Name = "markAsVerifiedToolStripMenuItem";
                                            gridContextMenu.Items.Add(item);
                                        }
                                    }
                                    else if (qso.QslRcvd == "Y" || qso.LotwQslRcvd == "Y" || qso.LotwQslRcvd == "R")
                                    {
                                        ToolStripMenuItem item = new ToolStripMenuItem();
                                        item.Text = "Mark this QSO as verified";
                                        item.Tag = (QSO)qso.Clone();
                                        item.Name = "markAsVerifiedToolStripMenuItem";
                                        gridContextMenu.Items.Add(item);
                                    }
                                }
                            }
                            else
                            {
                                // Non-autonomous awards: no ARRL credit submitted or granted, plus
                                // the QSL test that depends on confirmedOnlyButton, adds the "not
                                // verified" item.
                                if (qso.GetCreditSubmitted(AwardSponsorEnum.ARRL, Storage.AwardsList).Count == 0 && qso.GetCreditGranted(AwardSponsorEnum.ARRL, Storage.AwardsList).Count == 0)
                                {
                                    if (this.confirmedOnlyButton.Checked)
                                    {
                                        if (qso.QslRcvd == "Y" || qso.QslRcvd == "R" || qso.LotwQslRcvd == "Y" || qso.LotwQslRcvd == "R")
                                        {
                                            ToolStripMenuItem item = new ToolStripMenuItem();
                                            item.Text = "Mark this QSO as not verified";
                                            item.Tag = (QSO)qso.Clone();
                                            item.Name = "markAsUnconfirmedToolStripMenuItem";
                                            gridContextMenu.Items.Add(item);
                                        }
                                    }
                                    else if (qso.QslRcvd == "Y" || qso.LotwQslRcvd == "Y" || qso.LotwQslRcvd == "R")
                                    {
                                        ToolStripMenuItem item = new ToolStripMenuItem();
                                        item.Text = "Mark this QSO as not verified";
                                        item.Tag = (QSO)qso.Clone();
                                        item.Name = "markAsUnconfirmedToolStripMenuItem";
                                        gridContextMenu.Items.Add(item);
                                    }
                                }
                                // Non-autonomous awards: submitted but not granted ARRL credit,
                                // plus the same QSL test, adds the "verified" item.
                                if (qso.GetCreditSubmitted(AwardSponsorEnum.ARRL, Storage.AwardsList).Count > 0 && qso.GetCreditGranted(AwardSponsorEnum.ARRL, Storage.AwardsList).Count == 0)
                                {
                                    if (this.confirmedOnlyButton.Checked)
                                    {
                                        if (qso.QslRcvd == "Y" || qso.QslRcvd == "R" || qso.LotwQslRcvd == "Y" || qso.LotwQslRcvd == "R")
                                        {
                                            ToolStripMenuItem item = new ToolStripMenuItem();
                                            item.Text = "Mark this QSO as verified";
                                            item.Tag = (QSO)qso.Clone();
                                            item.Name = "markAsVerifiedToolStripMenuItem";
                                            gridContextMenu.Items.Add(item);
                                        }
                                    }
                                    else if (qso.QslRcvd == "Y" || qso.LotwQslRcvd == "Y" || qso.LotwQslRcvd == "R")
                                    {
                                        ToolStripMenuItem item = new ToolStripMenuItem();
                                        item.Text = "Mark this QSO as verified";
                                        item.Tag = (QSO)qso.Clone();
                                        item.Name = "markAsVerifiedToolStripMenuItem";
                                        gridContextMenu.Items.Add(item);
                                    }
                                }
                            }
                        }

                        // The menu opens at the point computed before it was built, even if the
                        // row has no contact and no qualifying statistic, in which case only the
                        // title line appears.
                        gridContextMenu.Show(awardGrid, point);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so a failed right click leaves the menu
                // unshown rather than stopping the control.
                LogWriter.Write(ex);
            }
        }
        /// <summary>
        /// Chooses an action by the clicked item's Name and reads its input from the item's Tag.
        /// The checks are separate ifs, but each tests a different Name, so at most one branch runs
        /// per click. The disabled title line has no Name and matches none.
        /// </summary>
        private void OnContextMenuItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            try
            {
                // The Tag set when the menu was built is the row's Statistic, which
                // PickQsoForStatistic receives unchanged.
                if (e.ClickedItem.Tag != null && e.ClickedItem.Name == "showStatToolStripMenuItem")
                {
                    PickQsoForStatistic((Statistic)e.ClickedItem.Tag);
                }
                // The type check on the Tag guards the cast; the QSO handed to RevokeQsoCredit is
                // the clone made when the menu was built.
                if (e.ClickedItem.Name == "informToolStripMenuItem" && e.ClickedItem.Tag != null && e.ClickedItem.Tag.GetType() == typeof(QSO))
                {
                    RevokeQsoCredit((QSO)e.ClickedItem.Tag);
                    // ApplyAwardCodeState runs after each credit change in this method so the
                    // control's state is reapplied from the changed data.
                    ApplyAwardCodeState();
                }
                // Despite the item text, this Name leads to SubmitQsoCredit on the cloned QSO.
                if (e.ClickedItem.Name == "markAsUnconfirmedToolStripMenuItem" && e.ClickedItem.Tag != null && e.ClickedItem.Tag.GetType() == typeof(QSO))
                {
                    SubmitQsoCredit((QSO)e.ClickedItem.Tag);
                    ApplyAwardCodeState();
                }
                // Marks as verified by copying each submitted ARRL award code into granted credit
                // on the cloned QSO, then saving it.
                if (e.ClickedItem.Name == "markAsVerifiedToolStripMenuItem" && e.ClickedItem.Tag != null && e.ClickedItem.Tag.GetType() == typeof(QSO))
                {
                    QSO qso = (QSO)e.ClickedItem.Tag;
                    // The menu offered this item only when at least one ARRL code was submitted,
                    // so the loop normally runs at least once and flags the QSO for an update.
                    foreach (string awardCode in qso.GetCreditSubmitted(AwardSponsorEnum.ARRL, Storage.AwardsList))
                    {
                        qso.SetCreditGranted(awardCode);
                        qso.Dirty = true;
                        qso.Action = QsoAction.Update;
                    }
                    // Saving happens once after the loop, not once per award code, so all granted
                    // codes reach the database in a single SaveQso call.
                    DatabaseManagement.CurrentDatabase.SaveQso(qso);
                    ApplyAwardCodeState();
                }
                // Opening a QSO is left to the host through contextMenuClickCallback. The call is
                // skipped when no callback is set or the stored id turns into an empty string.
                if (e.ClickedItem.Tag != null && e.ClickedItem.Name == "showQsoToolStripMenuItem" && contextMenuClickCallback != null && !string.IsNullOrEmpty(e.ClickedItem.Tag.ToString()))
                {
                    // The first argument identifies this control as the caller; the second is the
                    // QsoId stored in the Tag when the menu was built.
                    contextMenuClickCallback("arrlAwards", e.ClickedItem.Tag.ToString());
                }
            }
            catch (Exception ex)
            {
                // As in the mouse-down handler, any failure in a menu action is only logged, so a
                // save or credit error leaves the grid as it was without telling the user.
                LogWriter.Write(ex);
            }
        }
    }
}
