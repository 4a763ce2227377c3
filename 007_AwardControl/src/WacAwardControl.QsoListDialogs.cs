/*
 * Opens QSO list dialogs for the award grid. One dialog searches all QSOs for the entity in a
 * chosen cell and submits credit for the QSO the user picks. Others show QSOs taken from the
 * results grid, or from a cloned search narrowed to ARRL-submitted QSOs. Each dialog's
 * context-menu, ADIF and CSV export events are passed on to this control's own contextMenuClick,
 * exportAdif and exportCsv delegates when they are set. The filter, search-type and
 * award-selection events all call ApplyAwardCodeState, and each handler writes its exceptions to
 * LogWriter instead of letting them propagate.
 */
using System;
using System.Windows.Forms;

using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;

namespace AwardControl
{
    public partial class WacAwardControl : BaseControl
    {
        #region Private methods
        /// <summary>
        /// Works on a clone so that adding conditions leaves the award's own AwardSearchParameters
        /// unchanged for later searches.
        /// </summary>
        private void SearchAllQsos(AwardStatistic selectedCell)
        {
            try
            {
                var search = award.AwardSearchParameters.Clone();

                // The toggle button picks one of two fixed query parameters, and exactly one of
                // them is always added.
                if (toolButton2.Checked)
                {
                    search.Add(new QueryParameter(Labels._1240));
                }
                else
                {
                    search.Add(new QueryParameter(Labels._1241));
                }

                // The cell key is uppercased and trimmed before it is compared with ENTITY_CODE,
                // so a key of " k " is matched as "K".
                search.Add(new QueryParameter("DxCc", Labels._1242, "DXCC_ENTITY.ENTITY_CODE", selectedCell.Key.ToUpper().Trim()));

                // Mode filters apply only while the selector is enabled. All three checks test the
                // same text, so at most one mode condition is added, and none if the text matches
                // no label.
                if (ModeSelector.Text == Labels._1245 && ModeSelector.Enabled)
                    search.AddCWSearch();

                if (ModeSelector.Text == Labels._1246 && ModeSelector.Enabled)
                    search.AddPhoneSearch();

                if (ModeSelector.Text == Labels._1248 && ModeSelector.Enabled)
                    search.AddDigitalSearch(GalvoTra.Storage.Storage.TheModeList);

                using (var theSel = new FormSelectQSL(search))
                {
                    theSel.ShowDialog();

                    // A null or empty QsoId means the dialog closed without a selection, so
                    // nothing is submitted.
                    if (!string.IsNullOrEmpty(theSel.QsoId))
                    {
                        SubmitCredit(DatabaseManagement.CurrentDatabase.GetQsoById(theSel.QsoId));
                        // Runs after the credit is submitted so the view shows the new state.
                        ApplyAwardCodeState();
                    }
                }
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }
        #endregion Private methods

        #region Control events
        private void OnFilterButtonClick(object sender, EventArgs e)
        {
            ApplyAwardCodeState();
        }

        private void OnSearchTypeChanged(object sender, EventArgs e)
        {
            ApplyAwardCodeState();
        }

        private void OnAwardSelectionChanged(object sender, EventArgs e)
        {
            ApplyAwardCodeState();
        }

        private void OnInitialize()
        {
        }

        private void dgvStatistic_CellContentDoubleClick(object sender, EventArgs e)
        {
            try
            {
                // Collects QSOs from rows whose INDICATOR text equals one label; each QSO is read
                // from the STATISTIC cell's Tag. If a matching row's Tag is not a QSO, the cast
                // throws and the error is logged.
                var theLog = new Log();

                foreach (DataGridViewRow row in resultsGrid.Rows)
                {
                    // The null check keeps empty INDICATOR cells from throwing on ToString.
                    if (row.Cells["INDICATOR"].Value != null && row.Cells["INDICATOR"].Value.ToString() == Labels._1750)
                    {
                        theLog.Add((QSO)row.Cells["STATISTIC"].Tag);
                    }
                }

                // Events are subscribed before ShowDialog, which blocks until the form closes; the
                // using block then disposes the form.
                using (var form = new FormShowQsl(theLog))
                {
                    form.ContextMenuClickEvent += RaiseContextMenuClick;
                    form.ExportToAdifEvent += RaiseExportToAdif;
                    form.ExportToCSVEvent += form_ExportToCSVEvent;
                    form.ShowDialog();
                }
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }
        #endregion Control events

        /// <summary>
        /// Works like the double-click handler but matches a different INDICATOR label.
        /// </summary>
        private void ShowConfirmedQsos(object sender, EventArgs e)
        {
            try
            {
                var theLog = new Log();

                foreach (DataGridViewRow row in resultsGrid.Rows)
                {
                    if (row.Cells["INDICATOR"].Value != null && row.Cells["INDICATOR"].Value.ToString() == Labels._1755)
                    {
                        theLog.Add((QSO)row.Cells["STATISTIC"].Tag);
                    }
                }

                using (var form = new FormShowQsl(theLog))
                {
                    form.ContextMenuClickEvent += RaiseContextMenuClick;
                    form.ExportToAdifEvent += RaiseExportToAdif;
                    form.ExportToCSVEvent += form_ExportToCSVEvent;
                    form.ShowDialog();
                }
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }

        private void ShowGridQsos(object sender, EventArgs e)
        {
            try
            {
                var theLog = new Log();

                foreach (DataGridViewRow row in resultsGrid.Rows)
                {
                    // The exact GetType check skips null tags, other types and subclasses of QSO,
                    // so the cast below cannot fail.
                    if (row.Cells["STATISTIC"].Tag != null && row.Cells["STATISTIC"].Tag.GetType() == typeof(QSO))
                    {
                        theLog.Add((QSO)row.Cells["STATISTIC"].Tag);
                    }
                }

                using (var form = new FormShowQsl(theLog))
                {
                    form.ContextMenuClickEvent += RaiseContextMenuClick;
                    form.ExportToAdifEvent += RaiseExportToAdif;
                    form.ExportToCSVEvent += form_ExportToCSVEvent;
                    form.ShowDialog();
                }
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }

        private void ShowArrlSubmittedQsos(object sender, EventArgs e)
        {
            try
            {
                // Unlike the grid-based openers, this passes a search to the dialog rather than a
                // prebuilt Log.
                var search = award.AwardSearchParameters.Clone();
                search.ArrlSubmitted();

                using (var form = new FormShowQsl(search))
                {
                    form.ContextMenuClickEvent += RaiseContextMenuClick;
                    form.ExportToAdifEvent += RaiseExportToAdif;
                    form.ExportToCSVEvent += form_ExportToCSVEvent;
                    form.ShowDialog();
                }
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }

        private void RaiseExportToAdif(Log theLog)
        {
            try
            {
                // Forwards only when a subscriber is attached; an exception thrown by the
                // subscriber is logged, not rethrown to the dialog.
                if (exportAdif != null) exportAdif(theLog);
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }

        private void form_ExportToCSVEvent(Log theLog)
        {
            try
            {
                // Same forwarding rule as the ADIF export: nothing happens when exportCsv is
                // unset.
                if (exportCsv != null) exportCsv(theLog);
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }

        private void RaiseContextMenuClick(string value, string tag)
        {
            try
            {
                // The value and tag pair from the dialog's menu is passed on unchanged.
                if (contextMenuClick != null) contextMenuClick(value, tag);
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit dispose, before the base
            // class releases its own resources.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
