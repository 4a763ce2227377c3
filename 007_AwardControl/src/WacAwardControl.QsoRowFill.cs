/*
 * Fills one row of the results grid from a contact record, writing its call, short log text, LotW
 * flag and a coloured status cell. It also declares delegate types for a context-menu action and
 * for ADIF and CSV export of a log.
 */
using DataGridViewCustom;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Storage;
using System.Drawing;
using System.Windows.Forms;

namespace AwardControl
{
    public partial class WacAwardControl : BaseControl
    {
        /// <summary>
        /// A null contact, or a row whose Call cell already holds a value, leaves the row
        /// unchanged.
        /// </summary>
        private void PopulateQsoRow(int Int_Rows, QSO tempQso,
            string qslStatus)
        {
            if (tempQso == null)
            {
                return;
            }
            if (resultsGrid.Rows[Int_Rows].Cells["Call"].Value == null)
            {
                resultsGrid.Rows[Int_Rows].Cells["Call"].Value = tempQso.Call;
                resultsGrid.Rows[Int_Rows].Cells["QsoInformation"].Value =
                    tempQso.ShortLogInformation(); ;
                // The Tag keeps the whole contact object so code reading the cell can reach the
                // full record, not just its text.
                resultsGrid.Rows[Int_Rows].Cells["QsoInformation"].Tag =
                    tempQso;
                // The LotW cell is set only for "Y" or "V".
                if (tempQso.LotwQslRcvd == "Y" || tempQso.LotwQslRcvd == "V")
                {
                    resultsGrid.Rows[Int_Rows].Cells["LotW"].Value =
                        true;
                }
                // The status must match exactly: "Unconfirmed" gives cyan, "Confirmed" gives dark
                // orange, and any other text leaves the Status cell blank.
                if (qslStatus == "Unconfirmed")
                {
                    resultsGrid.Rows[Int_Rows].Cells["Status"].Value =
                        "Unconfirmed";
                    resultsGrid.Rows[Int_Rows].Cells["Status"].
                        Style.BackColor = Color.Cyan;
                    return;
                }
                if (qslStatus == "Confirmed")
                {
                    resultsGrid.Rows[Int_Rows].Cells["Status"].Value =
                        "Confirmed";
                    resultsGrid.Rows[Int_Rows].Cells["Status"].
                        Style.BackColor = Color.DarkOrange;
                }

            }
        }

        /// <summary>
        /// A handler of this type receives the chosen action and a contact id, both as strings.
        /// </summary>
        public delegate void ContextMenuClickHandler(string action, string qsoId);

        public delegate void ExportToAdifHandler(GalvoTra.BE.Log tempLog);

        public delegate void ExportToCsvHandler(GalvoTra.BE.Log tempLog);
    }
}
