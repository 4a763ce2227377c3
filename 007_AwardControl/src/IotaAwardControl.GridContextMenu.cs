/*
 * Handles mouse interaction with the IOTA award grid. A left click opens a FormShowQsl dialog
 * filtered to the row's IOTA reference, and also to a band when the cell holds one. A right click
 * rebuilds the shared context menu, whose items carry the row's IotaStatistic, a cloned QSO or a
 * QSO id in their Tag. OnContextMenuItemClicked reads each item's Name to select, submit, withdraw
 * or grant award credit, or to pass a properties request to contextMenuCallback, and each credit
 * change ends with ShowAwardForCode to redraw the grid. Most handlers catch exceptions and write
 * them to LogWriter.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using GalvoTra.Storage;
using DataGridViewCustom;
using DXCCControl;

namespace AwardControl
{
    public partial class IotaAwardControl : BaseControl
    {
        /// <summary>
        /// Left click on the Dxcc column lists every contact of that row's IOTA reference; left click
        /// on a cell whose Tag is a Band lists contacts of that reference and band. Right click
        /// builds a context menu whose items depend on whether the row carries a contact. Header
        /// clicks (index -1) are ignored, and any exception is logged rather than raised to the
        /// grid.
        /// </summary>
        private void OnAwardGridCellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                if (e.RowIndex != -1 && e.ColumnIndex != -1)
                {
                    if (e.Button == MouseButtons.Left)
                    {
                        // The clicked cell is read here because the band check further down needs
                        // its Tag, whichever column was clicked.
                        DataGridViewCell cell = ((DataGridView)sender).Rows[e.RowIndex].Cells[e.ColumnIndex];

                        if (((DataGridView)sender).Columns[e.ColumnIndex].Name == "DXCC")
                        {
                            // The award's search parameters are cloned so that adding the IOTA
                            // filter does not alter the award's stored parameters for later
                            // clicks.
                            QueryParameters parameters = selectedAward.AwardSearchParameters.Clone();
                            // Builds a filter on the iota table column that must equal the Refno
                            // of the row's IotaStatistic group, taken from the row Tag. It is
                            // added to the cloned set alongside the award's own criteria.
                            QueryParameter param = new QueryParameter();
                            param.ParamName = "IotaRefNo";
                            param.ParamOperator = "=";
                            param.ParamValue = ((IotaStatistic)((DataGridView)sender).Rows[e.RowIndex].Tag).Group.Refno;
                            param.TableColumn = "iota";
                            parameters.Add(param);

                            // The three handlers route the dialog's context-menu actions and
                            // ADIF/CSV exports back to this control. The using block disposes the
                            // form once the modal dialog returns.
                            using (FormShowQsl newForm = new FormShowQsl(parameters))
                            {
                                newForm.ContextMenuClickEvent += new FormShowQsl.ContextMenuClickHandler(OnContextMenuClick);
                                newForm.ExportToAdifEvent += new FormShowQsl.ExportToAdifHandler(OnExportToAdifRequested);
                                newForm.ExportToCSVEvent += new FormShowQsl.ExportToCSVHandler(OnExportToCsvRequested);

                                // ShowDialog blocks until the user closes the dialog, so the grid
                                // is not touched while it is open.
                                newForm.ShowDialog();
                            }
                        }

                        // This check is separate from the DXCC check, not an else of it, so it
                        // runs on every left click in a data cell. A cell whose Tag is null makes
                        // GetType throw, and the outer catch logs that, so no dialog opens.
                        if (cell.Tag.GetType() == typeof(Band))
                        {
                            QueryParameters parameters = selectedAward.AwardSearchParameters.Clone();
                            QueryParameter param = new QueryParameter();
                            param.ParamName = "IotaRefNo";
                            param.ParamOperator = "=";
                            // The reference comes from the row's statistic, not the clicked cell,
                            // which holds a band.
                            param.ParamValue = ((IotaStatistic)((DataGridView)sender).Rows[e.RowIndex].Tag).Group.Refno;
                            param.TableColumn = "iota";
                            parameters.Add(param);

                            // A second filter on the band table column is added to the same cloned
                            // set as the reference filter. The dialog then receives both the
                            // reference and the band of the clicked cell.
                            QueryParameter param2 = new QueryParameter();
                            param2.ParamName = "Band";
                            param2.ParamOperator = "=";
                            // The band filter compares against BandName, not the Band object
                            // itself.
                            param2.ParamValue = ((Band) (cell.Tag)).BandName;
                            param2.TableColumn = "band";
                            parameters.Add(param2);

                            using (FormShowQsl newForm = new FormShowQsl(parameters))
                            {
                                newForm.ContextMenuClickEvent += new FormShowQsl.ContextMenuClickHandler(OnContextMenuClick);
                                newForm.ExportToAdifEvent += new FormShowQsl.ExportToAdifHandler(OnExportToAdifRequested);
                                newForm.ExportToCSVEvent += new FormShowQsl.ExportToCSVHandler(OnExportToCsvRequested);

                                newForm.ShowDialog();
                            }
                        }
                    }
                    else if (e.Button == MouseButtons.Right)
                    {
                        DataGridViewCell cell = ((DataGridView)sender).Rows[e.RowIndex].Cells[e.ColumnIndex];

                        // Makes the right-clicked cell the grid's current cell before the menu
                        // appears, so the selection matches the row the menu acts on.
                        awardGrid.CurrentCell = cell;

                        // The cursor position is turned into grid client coordinates now, because
                        // contextMenu.Show further down places the menu relative to awardGrid.
                        Point position = awardGrid.PointToClient(Cursor.Position);
                        // One ContextMenuStrip is reused for every right click, so the items left
                        // from the previous row are removed before new ones are added.
                        contextMenu.Items.Clear();

                        // The first item is a disabled title drawn in black. It has no Tag, so
                        // OnContextMenuItemClicked ignores it even if it is clicked.
                        ToolStripMenuItem mi = new ToolStripMenuItem();
                        mi.Enabled = false;
                        mi.ForeColor = Color.Black;
                        mi.Text = "ContextMenuStrip1032";
                        contextMenu.Items.Add(mi);

                        if (e.RowIndex >= 0)
                        {
                            // The row's contact sits in the Tag of the DetailsInformation cell
                            // and the row's statistic sits in the row Tag; either may be missing.
                            QSO qso = (QSO)awardGrid.Rows[e.RowIndex].Cells[Resources.Detail].Tag;
                            IotaStatistic iotaStatistic = (IotaStatistic)awardGrid.Rows[e.RowIndex].Tag;

                            // A row whose Detail cell holds no contact, or one with an empty Call,
                            // can only get a menuSentReq item. Otherwise the contact-based items
                            // below are offered.
                            if (qso == null || string.IsNullOrEmpty(qso.Call))
                            {
                                // The award code picks which worked status is tested: the CW,
                                // Digital or Phone slice, the overall status, or for any other
                                // code the status of the selected award's band.
                                if (selectedAward.AwardCode == "WDXC_CW")
                                {
                                    // The comparison uses the enum's ordering, so every received
                                    // status ordered at or below Requested lets the item appear.
                                    if (iotaStatistic.WorkedStatus.Cw.QslRcvdStatus <= ReceivedStatusEnum.Requested)
                                    {
                                        ToolStripMenuItem mi1 =
                                            new ToolStripMenuItem();
                                        mi1.Text = "ContextMenuStrip1033";
                                        mi1.Name = "menuSentReq";
                                        // The statistic is kept on the item so the click handler
                                        // can open ShowSelectQslDialog for this same IOTA
                                        // reference.
                                        mi1.Tag = iotaStatistic;
                                        contextMenu.Items.Add(mi1);
                                    }
                                }
                                else if (selectedAward.AwardCode == "WDXC_Digital")
                                {
                                    if (iotaStatistic.WorkedStatus.Digital.QslRcvdStatus <= ReceivedStatusEnum.Requested)
                                    {
                                        ToolStripMenuItem mi1 =
                                            new ToolStripMenuItem();
                                        mi1.Text = "ContextMenuStrip1034";
                                        mi1.Name = "menuSentReq";
                                        mi1.Tag = iotaStatistic;
                                        contextMenu.Items.Add(mi1);
                                    }
                                }
                                else if (selectedAward.AwardCode == "WDXC_Phone")
                                {
                                    if (iotaStatistic.WorkedStatus.Phone.QslRcvdStatus <= ReceivedStatusEnum.Requested)
                                    {
                                        ToolStripMenuItem mi1 =
                                            new ToolStripMenuItem();
                                        mi1.Text = "ContextMenuStrip1035";
                                        mi1.Name = "menuSentReq";
                                        mi1.Tag = iotaStatistic;
                                        contextMenu.Items.Add(mi1);
                                    }
                                }
                                else if (selectedAward.AwardCode == "WDXC_Overall")
                                {
                                    if (iotaStatistic.WorkedStatus.QslRcvdStatus <= ReceivedStatusEnum.Requested)
                                    {
                                        ToolStripMenuItem mi1 =
                                            new ToolStripMenuItem();
                                        mi1.Text = "ContextMenuStrip1036";
                                        mi1.Name = "menuSentReq";
                                        mi1.Tag = iotaStatistic;
                                        contextMenu.Items.Add(mi1);
                                    }
                                }
                                else
                                    if (iotaStatistic.GetBand(selectedAward.Band).WorkedStatus.QslRcvdStatus <= ReceivedStatusEnum.Requested)
                                {
                                    ToolStripMenuItem mi1 =
                                        new ToolStripMenuItem();
                                    mi1.Text = "ContextMenuStrip1037";
                                    mi1.Name = "menuSentReq";
                                    mi1.Tag = iotaStatistic;
                                    contextMenu.Items.Add(mi1);
                                }
                            }
                            else
                            {
                                // Offered only when the contact has submitted ARRL credit that has
                                // not yet been granted. Clicking menuGranted calls
                                // WithdrawQsoCredit.
                                if (qso.GetCreditSubmitted(AwardSponsorEnum.ARRL, Storage.AwardsList).Count > 0
                                    && qso.GetCreditGranted(AwardSponsorEnum.ARRL, Storage.AwardsList).Count == 0)
                                {
                                    ToolStripMenuItem mi3 =
                                        new ToolStripMenuItem();
                                    mi3.Text = "ContextMenuStrip1038";
                                    mi3.Tag = (QSO)qso.Clone();
                                    mi3.Name = "menuGranted";
                                    contextMenu.Items.Add(mi3);
                                }

                                ToolStripMenuItem mi4 =
                                    new ToolStripMenuItem();
                                mi4.Text = "ContextMenuStrip1039";
                                // The properties item carries only the contact id, which the click
                                // handler passes on as a string.
                                mi4.Tag = qso.QsoId;
                                mi4.Name = "menuProperties";
                                contextMenu.Items.Add(mi4);

                                // Both branches end with the same conditions. menuMark needs no
                                // ARRL credit submitted or granted, and menuMarkGranted needs
                                // credit submitted but not granted, and each also needs QslRcvd
                                // "Y" or "G". For example, one submitted credit, none granted and
                                // QslRcvd "Y" gives the title, the 1038 item, properties and the
                                // 1041 item.
                                if (selectedAward.AutonomousAward)
                                {
                                    if (qso.GetCreditSubmitted(AwardSponsorEnum.ARRL, Storage.AwardsList).Count == 0
                                        && qso.GetCreditGranted(AwardSponsorEnum.ARRL, Storage.AwardsList).Count == 0)
                                    {
                                        if (qso.QslRcvd == "Y" || qso.QslRcvd == "G")
                                        {
                                            ToolStripMenuItem mi5 =
                                                new ToolStripMenuItem();
                                            mi5.Text = "ContextMenuStrip1040";
                                            mi5.Tag = (QSO)qso.Clone();
                                            mi5.Name = "menuMark";
                                            contextMenu.Items.Add(mi5);
                                        }
                                    }

                                    if (qso.GetCreditSubmitted(AwardSponsorEnum.ARRL, Storage.AwardsList).Count > 0
                                        && qso.GetCreditGranted(AwardSponsorEnum.ARRL, Storage.AwardsList).Count == 0
                                        && (qso.QslRcvd == "Y" || qso.QslRcvd == "G"))
                                    {
                                        ToolStripMenuItem mi6 =
                                            new ToolStripMenuItem();
                                        mi6.Text = "ContextMenuStrip1041";
                                        mi6.Tag = (QSO)qso.Clone();
                                        mi6.Name = "menuMarkGranted";
                                        contextMenu.Items.Add(mi6);
                                    }
                                }
                                else
                                {
                                    if (qso.GetCreditSubmitted(AwardSponsorEnum.ARRL, Storage.AwardsList).Count ==
                                        0
                                        && qso.GetCreditGranted(AwardSponsorEnum.ARRL, Storage.AwardsList).Count == 0)
                                    {
                                        if (qso.QslRcvd == "Y" || qso.QslRcvd == "G")
                                        {
                                            ToolStripMenuItem mi5 =
                                                new ToolStripMenuItem();
                                            mi5.Text = "ContextMenuStrip1040";
                                            mi5.Tag = (QSO)qso.Clone();
                                            mi5.Name = "menuMark";
                                            contextMenu.Items.Add(mi5);
                                        }
                                    }

                                    if (qso.GetCreditSubmitted(AwardSponsorEnum.ARRL, Storage.AwardsList).Count > 0
                                        && qso.GetCreditGranted(AwardSponsorEnum.ARRL, Storage.AwardsList).Count == 0)
                                    {
                                        if (qso.QslRcvd == "Y" || qso.QslRcvd == "G")
                                        {
                                            ToolStripMenuItem mi6 =
                                                new ToolStripMenuItem();
                                            mi6.Text = "ContextMenuStrip1041";
                                            mi6.Tag = (QSO)qso.Clone();
                                            mi6.Name = "menuMarkGranted";
                                            contextMenu.Items.Add(mi6);
                                        }
                                    }
                                }
                            }

                            // The menu is shown at the client position captured before the items
                            // were rebuilt.
                            contextMenu.Show(awardGrid, position);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while reading Tags or building the menu is logged, and no menu or
                // dialog is shown.
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Dispatches a clicked menu item by its Name. Every action item carries a Tag, so items
        /// without one, such as the title, do nothing. The type checks guard the casts before a QSO
        /// is used.
        /// </summary>
        private void OnContextMenuItemClicked(Object sender, ToolStripItemClickedEventArgs e)
        {
            try
            {
                if (e.ClickedItem.Tag != null)
                {
                    // The name checks are independent ifs, but each item has a single Name, so at
                    // most one branch runs per click.
                    if (e.ClickedItem.Name == "menuSentReq")
                    {
                        ShowSelectQslDialog((IotaStatistic)e.ClickedItem.Tag);
                    }

                    if (e.ClickedItem.Name == "menuGranted")
                    {
                        if (e.ClickedItem.Tag != null && e.ClickedItem.Tag.GetType() == typeof(QSO))
                        {
                            // Credit is withdrawn first and then the award is redrawn, so the grid
                            // shows the new credit state.
                            WithdrawQsoCredit((QSO)e.ClickedItem.Tag);
                            ShowAwardForCode();
                        }
                    }

                    if (e.ClickedItem.Name == "menuMark")
                    {
                        if (e.ClickedItem.Tag != null && e.ClickedItem.Tag.GetType() == typeof(QSO))
                        {
                            SubmitQsoCredit((QSO)e.ClickedItem.Tag);
                            ShowAwardForCode();
                        }
                    }

                    if (e.ClickedItem.Name == "menuMarkGranted")
                    {
                        if (e.ClickedItem.Tag != null && e.ClickedItem.Tag.GetType() == typeof(QSO))
                        {
                            QSO qso = (QSO)e.ClickedItem.Tag;
                            // Every ARRL award with submitted credit is marked granted. Dirty and
                            // Action = Update flag the contact for SaveQso. If the list is empty
                            // the loop does nothing, but SaveQso is still called.
                            foreach (var award in qso.GetCreditSubmitted(AwardSponsorEnum.ARRL, Storage.AwardsList))
                            {
                                qso.SetCreditGranted(award);
                                qso.Dirty = true;
                                qso.Action = QsoAction.Update;
                            }

                            DatabaseManagement.CurrentDatabase.SaveQso(qso);
                            ShowAwardForCode();
                        }
                    }

                    if (e.ClickedItem.Name == "menuProperties")
                    {
                        // The callback is optional. When it is set, the command text "qso
                        // properties" and the contact id are sent to the host.
                        if (contextMenuCallback != null
                            && e.ClickedItem.Tag != null
                            && !string.IsNullOrEmpty(e.ClickedItem.Tag.ToString()))
                        {
                            contextMenuCallback("qso properties", e.ClickedItem.Tag.ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Opens a dialog listing the contacts that match the award's criteria plus this IOTA
        /// reference. If the user picks one, that contact's credit is submitted and the award
        /// redrawn.
        /// </summary>
        private void ShowSelectQslDialog(IotaStatistic iotaStatistic)
        {
            try
            {
                // The award's parameters are cloned here as well, so the added filters stay local
                // to this dialog.
                QueryParameters parameters = selectedAward.AwardSearchParameters.Clone();
                parameters.Add(new QueryParameter("Dxcc"));
                parameters.Add(new QueryParameter("IotaRefNo", "iota", "=", iotaStatistic.Group.Refno));
                using (FormSelectQSL newForm = new FormSelectQSL(parameters))
                {
                    newForm.ShowDialog();

                    // A null or empty QsoId after the dialog closes means no contact was chosen,
                    // and nothing is submitted.
                    if (!string.IsNullOrEmpty(newForm.QsoId))
                    {
                        // The chosen contact is loaded again from the current database by its id
                        // before its credit is submitted.
                        SubmitQsoCredit(DatabaseManagement.CurrentDatabase.GetQsoById(newForm.QsoId));
                        ShowAwardForCode();
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Redraws the award grid on request, without recalculating statistics.
        /// </summary>
        private void OnRefreshRequested(object sender, EventArgs e)
        {
            ShowAwardForCode();
        }

        /// <summary>
        /// Any data change reported to this control simply redraws the award grid.
        /// </summary>
        private void OnDataChanged(object sender, EventArgs e)
        {
            ShowAwardForCode();
        }

        private void OnRecalculateStatistics(object sender, EventArgs e)
        {
            // Statistics must be recalculated before they are read back, so that Statistics takes
            // the refreshed Storage.TheIotaStatistics before ShowAwardForCode draws them.
            DatabaseManagement.CurrentDatabase.RecalculateStatistics();
            
            Statistics = Storage.TheIotaStatistics;

            ShowAwardForCode();
        }

        private void OnShowSelectedQsos(object sender, EventArgs e)
        {
            try
            {
                // Collects the contacts of rows whose gridSelected cell text is "Y". A row with a
                // null value in that cell is skipped, and the contact is taken from the
                // gridCallsign cell's Tag.
                Log theSelectedQSOs = new Log();
                foreach (DataGridViewRow row in awardGrid.Rows)
                {
                    if (row.Cells["gridSelected"].Value != null && row.Cells["gridSelected"].Value.ToString() == "Y")
                    {
                        theSelectedQSOs.Add((QSO)row.Cells["gridCallsign"].Tag);
                    }
                }

                // This dialog is built from the collected Log of contacts rather than from query
                // parameters, but it is wired to the same menu and export handlers as the
                // grid-click dialogs.
                using (FormShowQsl newForm = new FormShowQsl(theSelectedQSOs))
                {
                    newForm.ContextMenuClickEvent += new FormShowQsl.ContextMenuClickHandler(OnContextMenuClick);
                    newForm.ExportToAdifEvent += new FormShowQsl.ExportToAdifHandler(OnExportToAdifRequested);
                    newForm.ExportToCSVEvent += new FormShowQsl.ExportToCSVHandler(OnExportToCsvRequested);
                    newForm.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                // Errors while collecting rows or showing the dialog are logged instead of
                // reaching the grid.
                LogWriter.Write(ex);
            }
        }
    }
}
