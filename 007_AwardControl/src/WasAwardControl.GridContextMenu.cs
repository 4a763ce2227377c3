/*
 * Builds and handles the right-click action menu of the award results grid. On a right click on a
 * data cell, HandleGridCellMouseClick reads the row's QSO from the worked1 cell Tag and its
 * AwardStatistic from the row Tag. It picks actions from the award code, the QSO's ARRL WAS
 * submission and grant counts, its QSL received flags and the state of CloseButton, and stores
 * each action's payload in the menu item's Tag. HandleContextMenuClick then dispatches on the item
 * Name and uses that Tag to request a card, revert or submit credit, grant credit, or ask the host
 * to show the QSO. Either handler logs any exception and swallows it, so a failure shows nothing
 * to the user.
 */
using System;
using System.Windows.Forms;
using GalvoTra.BE;
using System.Drawing;
using GalvoTra.BL;

namespace AwardControl
{
    public partial class WasAwardControl : BaseControl
    {
        private void HandleGridCellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			try
            {
				// Row or column index -1 means a header was clicked, so headers never open the
				// menu.
				if (e.RowIndex != -1 && e.ColumnIndex != -1)
				{
					if (e.Button == MouseButtons.Right)
					{
						DataGridViewCell cell = (sender as DataGridView).Rows[e.RowIndex].Cells[e.ColumnIndex];
						// Moving the current cell to the clicked cell makes the right click select
						// its row, as a left click would.
						ResultsGrid.CurrentCell = cell;
						// The cursor position is converted to grid client coordinates now, and the
						// menu is shown at that point at the end.
						Point clickPoint = ResultsGrid.PointToClient(Cursor.Position);
						// Items are cleared so the menu is rebuilt from scratch for the row under
						// each right click.
						GridContextMenu.Items.Clear();

						// This disabled caption is always the first entry and has no Tag, so
						// clicking it does nothing in HandleContextMenuClick.
						ToolStripMenuItem headerItem = new ToolStripMenuItem();
						headerItem.Enabled = false;
						headerItem.ForeColor = Color.Black;
						headerItem.Text = "Actions";
						GridContextMenu.Items.Add(headerItem);

						if (e.RowIndex >= 0)
						{
							// The QSO column's Tag carries the row's QSO and the row's own Tag
							// carries its AwardStatistic. A missing QSO, or one with an empty
							// call, leaves only the confirmation-request choice.
							QSO qso = (QSO)ResultsGrid.Rows[e.RowIndex].Cells[(int)_columns.worked1].Tag;
							AwardStatistic statistic = (AwardStatistic)ResultsGrid.Rows[e.RowIndex].Tag;
							if (qso == null || string.IsNullOrEmpty(qso.Call))
							{
								// The award code chooses which received status is tested: the CW,
								// Digital or Phone sub-status, the overall status for WAS and
								// WAS_Mixed, or otherwise the status of the band named by
								// award.Band.
								if (award.AwardCode == "WAS_CW")
								{
									// A status of Worked always offers the LoTW request, while
									// Confirmed offers it only when CloseButton is checked. Any
									// other status adds no item, which leaves only the caption.
									if (statistic.WorkedStatus.Cw.QslAndLotwRcvdStatus == ReceivedStatusEnum.Worked || (statistic.WorkedStatus.Cw.QslAndLotwRcvdStatus == ReceivedStatusEnum.Confirmed && CloseButton.Checked))
									{
										ToolStripMenuItem menuItem;
										menuItem = new ToolStripMenuItem();
										menuItem.Text = "Request QSL card (LoTW)";
										menuItem.Name = "request_lotw";
										// The statistic itself is the payload, and SelectQsl
										// receives it when this item is clicked.
										menuItem.Tag = statistic;
										GridContextMenu.Items.Add(menuItem);
									}
								}
								else if (award.AwardCode == "WAS_Digital")
								{
									if (statistic.WorkedStatus.Digital.QslAndLotwRcvdStatus == ReceivedStatusEnum.Worked || (statistic.WorkedStatus.Digital.QslAndLotwRcvdStatus == ReceivedStatusEnum.Confirmed && CloseButton.Checked))
									{
										ToolStripMenuItem menuItem;
										menuItem = new ToolStripMenuItem();
										menuItem.Text = "Request QSL card (LoTW)";
										menuItem.Name = "request_lotw";
										menuItem.Tag = statistic;
										GridContextMenu.Items.Add(menuItem);
									}
								}
								else if (award.AwardCode == "WAS_Phone")
								{
									if (statistic.WorkedStatus.Phone.QslAndLotwRcvdStatus == ReceivedStatusEnum.Worked || (statistic.WorkedStatus.Phone.QslAndLotwRcvdStatus == ReceivedStatusEnum.Confirmed && CloseButton.Checked))
									{
										ToolStripMenuItem menuItem;
										menuItem = new ToolStripMenuItem();
										menuItem.Text = "Request QSL card (LoTW)";
										menuItem.Name = "request_lotw";
										menuItem.Tag = statistic;
										GridContextMenu.Items.Add(menuItem);
									}
								}
								else if (award.AwardCode == "WAS")
								{
									if (statistic.WorkedStatus.QslAndLotwRcvdStatus == ReceivedStatusEnum.Worked || (statistic.WorkedStatus.QslAndLotwRcvdStatus == ReceivedStatusEnum.Confirmed && CloseButton.Checked))
									{
										ToolStripMenuItem menuItem;
										menuItem = new ToolStripMenuItem();
										menuItem.Text = "Request QSL card (LoTW)";
										menuItem.Name = "request_lotw";
										menuItem.Tag = statistic;
										GridContextMenu.Items.Add(menuItem);
									}
								}
								else if (award.AwardCode == "WAS_Mixed")
								{
									if (statistic.WorkedStatus.QslAndLotwRcvdStatus == ReceivedStatusEnum.Worked || (statistic.WorkedStatus.QslAndLotwRcvdStatus == ReceivedStatusEnum.Confirmed && CloseButton.Checked))
									{
										ToolStripMenuItem menuItem;
										menuItem = new ToolStripMenuItem();
										menuItem.Text = "Request QSL card (LoTW)";
										menuItem.Name = "request_lotw";
										menuItem.Tag = statistic;
										GridContextMenu.Items.Add(menuItem);
									}
								}
								else
								{
									// For any other award code, the band statistic is looked up by
									// the award's band and tested the same way.
									Band band = statistic.GetBand(award.Band);
									if (band.WorkedStatus.QslAndLotwRcvdStatus == ReceivedStatusEnum.Worked || (band.WorkedStatus.QslAndLotwRcvdStatus == ReceivedStatusEnum.Confirmed && CloseButton.Checked))
									{
										ToolStripMenuItem menuItem;
										menuItem = new ToolStripMenuItem();
										menuItem.Text = "Request QSL card (LoTW)";
										menuItem.Name = "request_lotw";
										menuItem.Tag = statistic;
										GridContextMenu.Items.Add(menuItem);
									}
								}
							}
							else
							{
								// Reverting the submission is offered only for a contact that has
								// been submitted to at least one WAS award and granted for none.
								if (qso.GetCreditSubmitted(AwardSponsorEnum.ARRL_WAS, GalvoTra.Storage.Storage.AwardsList).Count > 0 && qso.GetCreditGranted(AwardSponsorEnum.ARRL_WAS, GalvoTra.Storage.Storage.AwardsList).Count == 0)
								{
									ToolStripMenuItem menuItem;
									menuItem = new ToolStripMenuItem();
									menuItem.Text = "Revert credit submitted";
									// The revert, submit and grant items carry the result of
									// qso.Clone(). The show item carries only the QSO id.
									menuItem.Tag = qso.Clone();
									menuItem.Name = "grant_credit";
									GridContextMenu.Items.Add(menuItem);
								}
								ToolStripMenuItem showItem;
								showItem = new ToolStripMenuItem();
								showItem.Text = "Show QSO";
								showItem.Tag = qso.QsoId;
								showItem.Name = "show_qso";
								GridContextMenu.Items.Add(showItem);

								if (award.AutonomousAward)
								{
									// The submission and grant items exclude each other: one
									// needs zero submissions, the other at least one, and both
									// need zero grants.
									if (qso.GetCreditSubmitted(AwardSponsorEnum.ARRL_WAS, GalvoTra.Storage.Storage.AwardsList).Count == 0 && qso.GetCreditGranted(AwardSponsorEnum.ARRL_WAS, GalvoTra.Storage.Storage.AwardsList).Count == 0)
									{
										// When CloseButton is checked, a paper QSL of "R" or "Y"
										// or a LoTW flag of "R" or "Y" qualifies. When it is
										// unchecked, a paper QSL needs "R", while LoTW still
										// accepts "R" or "Y".
										if (CloseButton.Checked)
										{
											// For example, QslRcvd "Y" with LotwQslRcvd "N" passes
											// here, but it fails the unchecked test below, so the
											// submit item is offered only while CloseButton is
											// checked.
											if (qso.QslRcvd == "R" || qso.QslRcvd == "Y" || qso.LotwQslRcvd == "R" || qso.LotwQslRcvd == "Y")
											{
												ToolStripMenuItem menuItem;
												menuItem = new ToolStripMenuItem();
												menuItem.Text = "Submit QSO to award";
												menuItem.Tag = qso.Clone();
												menuItem.Name = "submit_to_award";
												GridContextMenu.Items.Add(menuItem);
											}
										}
										else
										{
											if (qso.QslRcvd == "R" || qso.LotwQslRcvd == "R" || qso.LotwQslRcvd == "Y")
											{
												ToolStripMenuItem menuItem;
												menuItem = new ToolStripMenuItem();
												menuItem.Text = "Submit QSO to award";
												menuItem.Tag = qso.Clone();
												menuItem.Name = "submit_to_award";
												GridContextMenu.Items.Add(menuItem);
											}
										}
									}
									// When this test passes, the revert item added above is also
									// present, so the menu offers both revert and grant for the
									// same QSO.
									if (qso.GetCreditSubmitted(AwardSponsorEnum.ARRL_WAS, GalvoTra.Storage.Storage.AwardsList).Count > 0 && qso.GetCreditGranted(AwardSponsorEnum.ARRL_WAS, GalvoTra.Storage.Storage.AwardsList).Count == 0)
									{
										if (CloseButton.Checked)
										{
											if (qso.QslRcvd == "R" || qso.QslRcvd == "Y" || qso.LotwQslRcvd == "R" || qso.LotwQslRcvd == "Y")
											{
												ToolStripMenuItem menuItem;
												menuItem = new ToolStripMenuItem();
												menuItem.Text = "Grant credit";
												menuItem.Tag = qso.Clone();
												// The click handler keys on this Name and not on the
												// "Grant credit" label.
												menuItem.Name = "submit_to_award_again";
												GridContextMenu.Items.Add(menuItem);
											}
										}
										else
										{
											if (qso.QslRcvd == "R" || qso.LotwQslRcvd == "R" || qso.LotwQslRcvd == "Y")
											{
												ToolStripMenuItem menuItem;
												menuItem = new ToolStripMenuItem();
												menuItem.Text = "Grant credit";
												menuItem.Tag = qso.Clone();
												menuItem.Name = "submit_to_award_again";
												GridContextMenu.Items.Add(menuItem);
											}
										}
									}
								}
								else
								{
									if (qso.GetCreditSubmitted(AwardSponsorEnum.ARRL_WAS, GalvoTra.Storage.Storage.AwardsList).Count == 0 && qso.GetCreditGranted(AwardSponsorEnum.ARRL_WAS, GalvoTra.Storage.Storage.AwardsList).Count == 0)
									{
										if (CloseButton.Checked)
										{
											if (qso.QslRcvd == "R" || qso.QslRcvd == "Y" || qso.LotwQslRcvd == "R" || qso.LotwQslRcvd == "Y")
											{
												ToolStripMenuItem menuItem;
												menuItem = new ToolStripMenuItem();
												menuItem.Text = "Submit QSO to award";
												menuItem.Tag = qso.Clone();
												menuItem.Name = "submit_to_award";
												GridContextMenu.Items.Add(menuItem);
											}
										}
										else
										{
											if (qso.QslRcvd == "R" || qso.LotwQslRcvd == "R" || qso.LotwQslRcvd == "Y")
											{
												ToolStripMenuItem menuItem;
												menuItem = new ToolStripMenuItem();
												menuItem.Text = "Submit QSO to award";
												menuItem.Tag = qso.Clone();
												menuItem.Name = "submit_to_award";
												GridContextMenu.Items.Add(menuItem);
											}
										}
									}
									if (qso.GetCreditSubmitted(AwardSponsorEnum.ARRL_WAS, GalvoTra.Storage.Storage.AwardsList).Count > 0 && qso.GetCreditGranted(AwardSponsorEnum.ARRL_WAS, GalvoTra.Storage.Storage.AwardsList).Count == 0)
									{
										if (CloseButton.Checked)
										{
											if (qso.QslRcvd == "R" || qso.QslRcvd == "Y" || qso.LotwQslRcvd == "R" || qso.LotwQslRcvd == "Y")
											{
												ToolStripMenuItem menuItem;
												menuItem = new ToolStripMenuItem();
												menuItem.Text = "Grant credit";
												menuItem.Tag = qso.Clone();
												menuItem.Name = "submit_to_award_again";
												GridContextMenu.Items.Add(menuItem);
											}
										}
										else
										{
											if (qso.QslRcvd == "R" || qso.LotwQslRcvd == "R" || qso.LotwQslRcvd == "Y")
											{
												ToolStripMenuItem menuItem;
												menuItem = new ToolStripMenuItem();
												menuItem.Text = "Grant credit";
												menuItem.Tag = qso.Clone();
												menuItem.Name = "submit_to_award_again";
												GridContextMenu.Items.Add(menuItem);
											}
										}
									}
								}
							}

							// The menu is shown in every row case, even when the caption is its
							// only entry.
							GridContextMenu.Show(ResultsGrid, clickPoint);
						}
                    }
				}
			}
			catch (Exception ex)
            {
                // An exception here, such as a Tag that is not of the expected type, prevents the
                // menu from being shown.
                GalvoTra.Common.LogWriter.Write(ex);
            }
		}
		/// <summary>
		/// Handles clicks on items built by HandleGridCellMouseClick and dispatches on the item
		/// Name. Each branch is a separate test, and every branch needs a non-null Tag.
		/// </summary>
		private void HandleContextMenuClick(object sender, ToolStripItemClickedEventArgs e)
		{
			try
			{
				if (e.ClickedItem.Tag != null)
				{
					// The cast assumes the request_lotw item always carries an AwardStatistic, as
					// HandleGridCellMouseClick sets it.
					if (e.ClickedItem.Name == "request_lotw")
                    {
                        SelectQsl((AwardStatistic)e.ClickedItem.Tag);
                    }

					// The item named grant_credit is the one labelled "Revert credit submitted",
					// and it calls RevokeQsoCredit.
					if (e.ClickedItem.Name == "grant_credit" && e.ClickedItem.Tag != null)
					{
						// GetType() == typeof(QSO) is an exact type match, so an object of a type
						// derived from QSO would be skipped silently.
						if (e.ClickedItem.Tag.GetType() == typeof(QSO))
						{
							RevokeQsoCredit((QSO)e.ClickedItem.Tag);
							// After a credit change, UpdateAwardControls is called so the grid and
							// counters reflect the new state.
							UpdateAwardControls();
						}
					}

					if (e.ClickedItem.Name == "submit_to_award" && e.ClickedItem.Tag != null)
					{
						if (e.ClickedItem.Tag.GetType() == typeof(QSO))
						{
							SubmitQsoCredit((QSO)e.ClickedItem.Tag);
							UpdateAwardControls();
						}
					}

					if (e.ClickedItem.Name == "submit_to_award_again" && e.ClickedItem.Tag != null)
                    {
                        if (e.ClickedItem.Tag.GetType() == typeof(QSO))
                        {
                            QSO qso = (QSO)e.ClickedItem.Tag;
                            // Every WAS award the QSO was submitted to is marked granted, so a QSO
                            // submitted to two WAS awards gains two grants. Dirty and Action are
                            // set inside the loop, so they change only when at least one
                            // submission exists.
                            foreach (string awardId in qso.GetCreditSubmitted(AwardSponsorEnum.ARRL_WAS, GalvoTra.Storage.Storage.AwardsList))
                            {
                                qso.SetCreditGranted(awardId);
                                qso.Dirty = true;
                                qso.Action = QsoAction.Update;
                            }
                            // SaveQso is called even when the loop did not run, and it receives
                            // the object carried in the menu item's Tag.
                            DatabaseManagement.CurrentDatabase.SaveQso(qso);
                            UpdateAwardControls();
                        }
                    }

					// The show item's Tag is the QSO id, passed as text. A host that has not set
					// ContextMenuClickCallback gets nothing, and an empty id is ignored.
					if (e.ClickedItem.Tag != null && e.ClickedItem.Name == "show_qso" && ContextMenuClickCallback != null && !string.IsNullOrEmpty(e.ClickedItem.Tag.ToString()))
					{
						// The host receives the action name "ShowQSOHistory" and the id string,
						// and decides how to show the QSO.
						ContextMenuClickCallback.Invoke("ShowQSOHistory", e.ClickedItem.Tag.ToString());
					}
				}
			}
			catch (Exception ex)
            {
                // Errors from the credit calls or from saving are logged here, and no message is
                // shown to the user.
                GalvoTra.Common.LogWriter.Write(ex);
            }
		}
	}
}
