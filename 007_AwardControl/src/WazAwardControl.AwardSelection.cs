/*
 * Connects the award grid to the award the user picks and to the submission data loaded into it.
 * Loading statistics resets the award combo box to its first entry, and a change of award rebuilds
 * the grid and its search controls for that award's code. UpdateSubmissionRow fills one grid row
 * from a QSO and a status value, and the three events let outside code subscribe to context-menu
 * and export actions.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;

namespace AwardControl
{
    public partial class WazAwardControl : BaseControl
    {
        /// <summary>
        /// Subscriptions go straight into the private delegate field, so raising the event means
        /// invoking that field, which is null while nobody is subscribed.
        /// </summary>
        public event ContextMenuClickHandler ContextMenuClickEvent
        {
            add { contextMenuClickHandler += value; }
            remove { contextMenuClickHandler -= value; }
        }

        public event ExportToAdifHandler ExportToAdifEvent
        {
            add { exportToAdifHandler += value; }
            remove { exportToAdifHandler -= value; }
        }

        public event ExportToCsvHandler ExportToCsvEvent
        {
            add { exportToCsvHandler += value; }
            remove { exportToCsvHandler -= value; }
        }

        private void UpdateSubmissionRow(int rowIndex, QSO qso, string status)
        {
            // A row whose first looked-up cell already has a value is left untouched, so the first
            // QSO written to a row is the one that stays; a null QSO changes nothing.
            if (qso == null || awardGrid.Rows[rowIndex].Cells[StringLookup.Get(2136729432)].Value != null)
            {
                return;
            }

            awardGrid.Rows[rowIndex].Cells[StringLookup.Get(2136729432)].Value = qso.Call;
            awardGrid.Rows[rowIndex].Cells[StringLookup.Get(2136729406)].Value = qso.ShortLogInformation();
            // The QSO object is kept in the cell's Tag so later code can reach the full record and
            // not only the short text shown.
            awardGrid.Rows[rowIndex].Cells[StringLookup.Get(2136729406)].Tag = qso;

            // The checkbox cell is only ever set to true here; a non-matching value leaves
            // whatever the cell held before.
            if (qso.LotwQslRcvd == StringLookup.Get(2136729416) || qso.LotwQslRcvd == StringLookup.Get(2136729408))
            {
                awardGrid.Rows[rowIndex].Cells[StringLookup.Get(2136729429)].Value = true;
            }

            // Any status other than the two compared values leaves the status cell's text and
            // colour as they were.
            if (status == StringLookup.Get(2136731421))
            {
                awardGrid.Rows[rowIndex].Cells[StringLookup.Get(2136729454)].Value = StringLookup.Get(2136731594);
                awardGrid.Rows[rowIndex].Cells[StringLookup.Get(2136729454)].Style.BackColor = Color.Cyan;
            }
            else if (status == StringLookup.Get(2136731413))
            {
                awardGrid.Rows[rowIndex].Cells[StringLookup.Get(2136729454)].Value = StringLookup.Get(2136731601);
                awardGrid.Rows[rowIndex].Cells[StringLookup.Get(2136729454)].Style.BackColor = Color.DarkOrange;
            }
        }

        private void OnAwardSelectionChanged(object sender, EventArgs e)
        {
            try
            {
                award = (Award)awardComboBox.SelectedItem;

                ConfigureAwardView();
            }
            finally
            {
                // Running in finally returns focus to the grid even when ConfigureAwardView logs
                // and rethrows.
                awardGrid.Focus();
            }
        }

        public void LoadSubmissionList(AwardStatistics statistics)
        {
            try
            {
                // The statistics are stored before the index changes, so any handler the index
                // change triggers already sees the new data; setting an index the combo box
                // already has raises no selection change in WinForms.
                this.statistics = statistics;

                awardComboBox.SelectedIndex = 0;
            }
            catch (Exception z)
            {
            }
        }

        private void ConfigureAwardView()
        {
            try
            {
                string sAward;
                sAward = award.AwardCode;

                // Each branch clears the search label text; only DXCC shows the legend and search
                // label, and only unlisted codes enable the search mode box.
                switch (sAward)
                {
                    case "WAS":
                        legendLabel.Visible = false;
                        searchLabel.Visible = false;
                        searchLabel.Text = "";
                        searchModeBox.Enabled = false;
                        LoadMixedModeGrid();
                        break;
                    case "WAZ":
                        legendLabel.Visible = false;
                        searchLabel.Visible = false;
                        searchLabel.Text = "";
                        searchModeBox.Enabled = false;
                        LoadPhoneGrid();
                        break;
                    case "WPX":
                        legendLabel.Visible = false;
                        searchLabel.Visible = false;
                        searchLabel.Text = "";
                        searchModeBox.Enabled = false;
                        LoadCwGrid();
                        break;
                    case "WAC":
                        legendLabel.Visible = false;
                        searchLabel.Visible = false;
                        searchLabel.Text = "";
                        searchModeBox.Enabled = false;
                        LoadDigitalGrid();
                        break;
                    case "DXCC":
                        legendLabel.Visible = true;
                        searchLabel.Visible = true;
                        searchLabel.Text = "";
                        searchModeBox.Enabled = false;
                        LoadBandSlotGrid();
                        break;
                    default:
                        legendLabel.Visible = false;
                        searchLabel.Visible = false;
                        searchLabel.Text = "";
                        searchModeBox.Enabled = true;
                        LoadSingleBandGrid();
                        break;
                }


            }
            catch (Exception z)
            {
                LogWriter.Write(z);
                // A bare throw keeps the original stack trace after logging.
                throw;
            }

        }
    }
}
