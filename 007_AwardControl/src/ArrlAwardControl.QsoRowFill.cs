/*
 * Writes one QSO into an existing row of the award grid, and declares the handler signatures the
 * control uses for context-menu actions and log exports. The row is filled once only, with call,
 * short log text, the QSO itself and an award marker.
 */
using GMap.NET.WindowsForms;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using GalvoTra.Storage;
using RSTControl;
using System.Drawing;
using System.Windows.Forms;

namespace AwardControl {
    public partial class ArrlAwardControl : BaseControl {

        #region public delegates

        /// <summary>
        /// Receives the chosen action name together with the id of the QSO it applies to.
        /// </summary>
        public delegate void ContextMenuClickHandler(string action, string qsoId);
        public delegate void ExportToAdifHandler(Log tempLog);
        public delegate void ExportToCsvHandler(Log tempLog);

        #endregion

        #region private methods

        private void _dataGridViewLogQsoList_AutoAddQsoToGridView(int rowIndex, QSO qso, string awardName) {
            if(qso != null) {
                // An empty CALLSIGN cell marks an unfilled row; a filled row keeps its first QSO,
                // so repeated calls never overwrite it.
                if(awardGrid.Rows[rowIndex].Cells["CALLSIGN"].Value == null) {
                    awardGrid.Rows[rowIndex].Cells["CALLSIGN"].Value = qso.Call;
                    awardGrid.Rows[rowIndex].Cells["QSOINFORMATION"].Value = qso.ShortLogInformation();
                    // Keeps the whole QSO object on the cell so later handlers can reach it from
                    // the row.
                    awardGrid.Rows[rowIndex].Cells["QSOINFORMATION"].Tag = qso;

                    // Only "Y" or "V" tick the box; any other value leaves the cell as it was.
                    if(qso.LotwQslRcvd == "Y" || qso.LotwQslRcvd == "V") {
                        awardGrid.Rows[rowIndex].Cells["LOTWRECEIVE"].Value = true;
                    }

                    // Any award name other than WPX or DXCC leaves the AWARDWPX cell blank.
                    if(awardName == "WPX") {
                        awardGrid.Rows[rowIndex].Cells["AWARDWPX"].Value = "WPX";
                        awardGrid.Rows[rowIndex].Cells["AWARDWPX"].Style.BackColor = Color.Cyan;
                    }
                    else if(awardName == "DXCC") {
                        // DXCC shares the AWARDWPX column, told apart by the "DXC" text and its
                        // orange background.
                        awardGrid.Rows[rowIndex].Cells["AWARDWPX"].Value = "DXC";
                        awardGrid.Rows[rowIndex].Cells["AWARDWPX"].Style.BackColor = Color.DarkOrange;
                    }
                }
            }
        }

        #endregion

    }
}
