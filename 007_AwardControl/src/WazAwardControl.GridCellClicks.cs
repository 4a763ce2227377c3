/*
 * Handles two mouse actions on the WAZ grid. A double click looks for the first cell in the row
 * that holds a QSO and asks the host, through contextMenuClickHandler, to edit it by id. A left
 * click on a worked band cell opens a modal contact list filtered by the award's own search plus
 * the zone and band, with its events passed to the control's relay methods. Both handlers log
 * exceptions instead of throwing.
 */
using System;
using System.Windows.Forms;
using GalvoTra.BE;
using GalvoTra.Common;

namespace AwardControl
{
    public partial class WazAwardControl : BaseControl
    {
        /// <summary>
        /// A double click on a row that holds a matched contact asks the host to edit it.
        /// </summary>
        private void GridCellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (e.RowIndex < 0) return;
                // Cells are scanned left to right and the first QSO found wins; a row without one
                // does nothing.
                foreach (DataGridViewCell cell in awardGrid.Rows[e.RowIndex].Cells)
                {
                    if (cell.Tag is QSO qso)
                    {
                        contextMenuClickHandler?.Invoke("Edit", qso.QsoId.ToString());
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// A left click on a worked band cell lists the contacts of that zone on that band.
        /// </summary>
        private void ShowCellDetails(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                if (e.Button != MouseButtons.Left || e.RowIndex < 0 || e.ColumnIndex < 0) return;
                AwardStatistic statistic = awardGrid.Rows[e.RowIndex].Tag as AwardStatistic;
                Band band = awardGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Tag as Band;
                if (statistic == null || band == null) return;

                // Cloned so the zone and band conditions added below never accumulate in the
                // award's own parameters across clicks.
                QueryParameters parameters = award.AwardSearchParameters.Clone();
                // The row key is upper-cased and trimmed before comparison: " 14 " becomes "14".
                parameters.Add(new QueryParameter("Cqz", CommonConstants.AdifCqz, "=", statistic.Key.ToUpper().Trim()));
                parameters.Add(new QueryParameter("Band", CommonConstants.AdifBand, "=", band.BandName));
                using (FormShowQsl form = new FormShowQsl(parameters))
                {
                    form.ContextMenuClickEvent += RelayContextMenuClick;
                    form.ExportToAdifEvent += RelayExportToAdif;
                    form.ExportToCSVEvent += RelayExportToCsv;
                    form.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }
    }
}
