/*
 * Handles clicks on the award grid and drills down from a cell to the QSOs behind it.
 * Double-clicking a result row passes that row's QSO id to the host through the context-menu
 * callback. Clicking a filled cell builds a query from the award's search parameters and opens a
 * QSL list or a submission form. After a submission, statistics are recalculated and the award
 * view is re-applied. Every handler logs exceptions rather than letting them escape to WinForms.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using GalvoTra.Storage;

namespace AwardControl
{
	public partial class ArrlAwardControl : BaseControl
	{
		private void OnResultCellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			try
			{
				// Acts only when the looked-up cell's Tag is exactly a QSO; an exact type check
				// rejects subclasses, and rows tagged otherwise are ignored.
				if (awardGrid.Rows[e.RowIndex].Cells[StringLookup.Get(2136729406)].Tag != null
					&& awardGrid.Rows[e.RowIndex].Cells[StringLookup.Get(2136729406)].Tag.GetType() == typeof(QSO))
				{
					contextMenuClickCallback?.Invoke(StringLookup.Get(2136728584), ((QSO)awardGrid.Rows[e.RowIndex].Cells[StringLookup.Get(2136729406)].Tag).QsoId.ToString());
				}
			}
			catch (Exception ex)
			{
				LogWriter.Write(ex);
			}
		}

		private void OnWorkedOnlyClick(object sender, EventArgs e)
		{
			try
			{
				// With nothing selected, the current award and grid state are left unchanged.
				if (awardComboBox.SelectedItem != null)
				{
					award = (Award)awardComboBox.SelectedItem;
					ApplyAwardCodeState();
				}
			}
			catch (Exception ex)
			{
				LogWriter.Write(ex);
			}
		}

		private void ShowCellDetails(object sender, DataGridViewCellMouseEventArgs e)
		{
			try
			{
				Statistic statistic;
				QueryParameter qpStatistic;
				string band;
				QueryParameters qpNew;
				DataGridViewCell theCell;
				string awardCode;
				string mode = string.Empty;
				string extra = string.Empty;

				// A header cell reports an index of -1, so header clicks and clicks on empty cells
				// do nothing.
				if (e.RowIndex == -1 || e.ColumnIndex == -1)
				{
					return;
				}

				if (awardGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value == null || string.IsNullOrEmpty(awardGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString()))
				{
					return;
				}

				theCell = (sender as DataGridView).Rows[e.RowIndex].Cells[e.ColumnIndex];
				if (theCell == null)
				{
					return;
				}

				// Open QSO List
				if ((sender as DataGridView).Columns[e.ColumnIndex].Name == StringLookup.Get(2136728582))
				{
					// Cloning keeps the extra filter out of the award's own parameter set, which
					// every later click reuses.
					QueryParameters qpAwardData = award.AwardSearchParameters.Clone();
					qpStatistic = new QueryParameter { ParamName = StringLookup.Get(2136728595), ParamOperator = StringLookup.Get(2136728178), ParamValue = theCell.Value.ToString(), TableColumn = StringLookup.Get(2136728615) };

					((List<QueryParameter>)qpAwardData).Add(qpStatistic);

					using (FormShowQsl frmNewQsl = new FormShowQsl(qpAwardData))
					{
						frmNewQsl.ContextMenuClickEvent += OnContextMenuClick;
						frmNewQsl.ExportToAdifEvent += OnExportToAdif;
						frmNewQsl.ExportToCSVEvent += OnExportToCsv;
						frmNewQsl.ShowDialog();
					}
					return;
				}

				// Only rows tagged with a Statistic and cells tagged with a Band can be drilled
				// into; any other cell returns without opening a form.
				if (awardGrid.Rows[e.RowIndex].Tag != null && awardGrid.Rows[e.RowIndex].Tag.GetType() == typeof(Statistic))
				{
					statistic = (Statistic)awardGrid.Rows[e.RowIndex].Tag;
				}
				else
				{
					return;
				}

				if (awardGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Tag != null && awardGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Tag.GetType() == typeof(Band))
				{
					band = ((Band)awardGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Tag).BandName;
				}
				else
				{
					return;
				}

				// A cell holding this looked-up value opens the submission form filtered by
				// country alone; any other value opens the QSL list filtered by both country and
				// band.
				if (awardGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString() == StringLookup.Get(2136729099))
				{
					qpNew = award.AwardSearchParameters.Clone();
					((List<QueryParameter>)qpNew).Add(new QueryParameter(StringLookup.Get(2136728624), StringLookup.Get(2136728615), StringLookup.Get(2136728178), statistic.TheCountry.Dxcc));

					awardCode = award.AwardCode;
					// The mode filter depends on the award code; an unmatched code adds no mode
					// filter and leaves mode empty. extra is never set, so it is always empty.
					if (awardCode == StringLookup.Get(2136729106))
					{
						qpNew.AddPhoneSearch();
						mode = StringLookup.Get(2136728645);
					}
					else if (awardCode == StringLookup.Get(2136729125))
					{
						qpNew.AddCWSearch();
						mode = StringLookup.Get(2136728685);
					}
					else if (awardCode == StringLookup.Get(2136729139))
					{
						qpNew.AddDigitalSearch(Storage.TheModeList);
						mode = StringLookup.Get(2136728688);
					}

					SubmissionForm frmClear = new SubmissionForm(qpNew, statistic, mode, extra);
					// Selections made in the submission form are forwarded to the host through
					// RaiseContextMenuClick.
					frmClear.ContextMenuClickEvent += RaiseContextMenuClick;
					frmClear.ShowDialog();

					// Recalculate after change
					DatabaseManagement.CurrentDatabase.RecalculateStatistics();
					// This runs only after the modal dialog closes and after recalculation, so
					// ApplyAwardCodeState redraws from the updated statistics.
					countryStatistics = Storage.TheStatistics;

					ApplyAwardCodeState();
				}
				else
				{
					// This is the same query as the submission path, plus a band filter taken from
					// the cell's Band tag.
					qpNew = award.AwardSearchParameters.Clone();
					((List<QueryParameter>)qpNew).Add(new QueryParameter(StringLookup.Get(2136728624), StringLookup.Get(2136728615), StringLookup.Get(2136728178), statistic.TheCountry.Dxcc));
					((List<QueryParameter>)qpNew).Add(new QueryParameter(StringLookup.Get(2136728730), StringLookup.Get(2136728746), StringLookup.Get(2136728178), band));

					awardCode = award.AwardCode;
					if (awardCode == StringLookup.Get(2136729106))
					{
						qpNew.AddPhoneSearch();
						mode = StringLookup.Get(2136728645);
					}
					else if (awardCode == StringLookup.Get(2136729125))
					{
						qpNew.AddCWSearch();
						mode = StringLookup.Get(2136728685);
					}
					else if (awardCode == StringLookup.Get(2136729139))
					{
						qpNew.AddDigitalSearch(Storage.TheModeList);
						mode = StringLookup.Get(2136728688);
					}

					using (FormShowQsl frmAward = new FormShowQsl(qpNew))
					{
						frmAward.ContextMenuClickEvent += OnContextMenuClick;
						frmAward.ExportToAdifEvent += OnExportToAdif;
						frmAward.ExportToCSVEvent += OnExportToCsv;
						frmAward.ShowDialog();
					}
				}
			}
			catch (Exception ex)
			{
				LogWriter.Write(ex);
			}
		}

		/// <summary>
		/// Relays a menu choice and its data to the host callback; if no callback is set, it does
		/// nothing.
		/// </summary>
		private void RaiseContextMenuClick(string menuSelection, string assData)
		{
			try
			{
				contextMenuClickCallback?.Invoke(menuSelection, assData);
			}
			catch (Exception ex)
			{
				LogWriter.Write(ex);
			}
		}
	}
}
