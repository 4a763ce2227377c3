/*
 * Handlers for this award control that collect QSO records from the rows of awardGrid into a Log
 * and show them in a modal FormShowQsl. While the dialog is open, its context-menu, ADIF export
 * and CSV export events go to the control's own handlers, which pass them on to the matching
 * callback fields when those are set. Every handler catches exceptions and writes them to
 * LogWriter, so a failure does not reach the WinForms event loop.
 */
using System;
using System.Windows.Forms;
using GalvoTra.BE;
using GalvoTra.Common;

namespace AwardControl
{
    public partial class IotaAwardControl : BaseControl
    {
        #region Delegados
        #endregion

        #region Handlers
        private void ShowConfirmedQsls(object sender, EventArgs e)
        {
            try
            {
                // Only rows whose status column (index 3) holds the text "Confirmed" are added,
                // and the QSO itself is read from the Tag of column 1. For example, a grid with
                // five rows, two of them marked "Confirmed", gives a list of two records.
                var registers = new Log();
                foreach (DataGridViewRow row in awardGrid.Rows)
                {
                    if (row.Cells[3].Value != null && row.Cells[3].Value.ToString() == "Confirmed")
                    {
                        registers.Add((QSO)row.Cells[1].Tag);
                    }
                }
                // The events are wired before ShowDialog because ShowDialog blocks until the
                // dialog closes, and the using block disposes the dialog once it returns.
                using (var f = new FormShowQsl(registers))
                {
                    f.ContextMenuClickEvent += OnContextMenuClick;
                    f.ExportToAdifEvent += OnExportToAdifRequested;
                    f.ExportToCSVEvent += OnExportToCsvRequested;

                    f.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Show qls for work qso´s
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void lblTotalWorkQso_Click(object sender, EventArgs e)
        {
            try
            {
                var registers = new Log();
                foreach (DataGridViewRow row in awardGrid.Rows)
                {
                    // Every row whose column 1 Tag is exactly a QSO is included, whatever its
                    // status. The exact type check skips rows with a null Tag or a Tag of any
                    // other type.
                    if (row.Cells[1].Tag != null && row.Cells[1].Tag.GetType() == typeof(QSO))
                    {
                        registers.Add((QSO)row.Cells[1].Tag);
                    }
                }
                using (var f = new FormShowQsl(registers))
                {
                    f.ContextMenuClickEvent += new FormShowQsl.ContextMenuClickHandler(OnContextMenuClick);
                    f.ExportToAdifEvent += OnExportToAdifRequested;
                    f.ExportToCSVEvent += OnExportToCsvRequested;

                    f.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Export to ADIF handler for form
        /// </summary>
        /// <param name="pRegisters"></param>
        private void OnExportToAdifRequested(Log pRegisters)
        {
            try
            {
                // Does nothing if no ADIF export callback has been assigned.
                adifExportCallback?.Invoke(pRegisters);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Export to csv handler for form
        /// </summary>
        /// <param name="pRegisters"></param>
        private void OnExportToCsvRequested(Log pRegisters)
        {
            try
            {
                csvExportCallback?.Invoke(pRegisters);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Context menu click for form
        /// </summary>
        /// <param name="pCallSign"></param>
        /// <param name="pCurrentId"></param>
        private void OnContextMenuClick(string pCallSign, string pCurrentId)
        {
            try
            {
                // The call sign and id come from the dialog and are passed through unchanged.
                contextMenuCallback?.Invoke(pCallSign, pCurrentId);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }
        #endregion

        #region Disposer

        protected override void Dispose(bool disposing)
        {
            // Owned components are released only on an explicit dispose, not during finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
