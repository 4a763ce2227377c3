/*
 * Handles award selection in a Windows Forms award control. Choosing a SponsorFilter item stores
 * it as the current award, and UpdateAwardControls then sets the label visibility and ModeComboBox
 * state and loads a grid layout chosen by the award code. LoadSubmissionList stores the statistics
 * and resets the selector to its first item. DataAdditionHelper fills one results row from a QSO.
 * The public events pass subscriptions through to the callback fields.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using GalvoTra.Storage;
using DataGridViewCustom;

namespace AwardControl
{
    public partial class WasAwardControl : BaseControl
    {
        #region Events

        /// <summary>
        /// Each accessor adds or removes the handler on a backing delegate field, so subscribers
        /// run wherever that field is invoked.
        /// </summary>
        public event ContextMenuClickHandler ContextMenuClickEvent
        {
            add { ContextMenuClickCallback += value; }
            remove { ContextMenuClickCallback -= value; }
        }

        public event ExportToAdifHandler ExportToAdifEvent
        {
            add { ExportAdifCallback += value; }
            remove { ExportAdifCallback -= value; }
        }

        public event ExportToCsvHandler ExportToCsvEvent
        {
            add { ExportCsvCallback += value; }
            remove { ExportCsvCallback -= value; }
        }

        #endregion

        /// <summary>
        /// Writes only when a QSO is given and the row's qsoid cell is still empty, so a filled row
        /// is never overwritten; count is a row index and must exist in ResultsGrid.Rows.
        /// </summary>
        private void DataAdditionHelper(int count, QSO qso, string status)
        {
            if (qso != null && ResultsGrid.Rows[count].Cells[(int)_columns.qsoid].Value == null)
            {
                ResultsGrid.Rows[count].Cells[(int)_columns.qsoid].Value = qso.Call;
                ResultsGrid.Rows[count].Cells[(int)_columns.worked1].Value = qso.ShortLogInformation();
                ResultsGrid.Rows[count].Cells[(int)_columns.worked1].Tag = qso;

                // LOTW.
                if (qso.LotwQslRcvd == "Y" || qso.LotwQslRcvd == "S")
                {
                    ResultsGrid.Rows[count].Cells[(int)_columns.lotwQsl].Value = true;
                }

                // Status.
                if (status == "WORKED")
                {
                    ResultsGrid.Rows[count].Cells[(int)_columns.statusCode].Value = "W";
                    ResultsGrid.Rows[count].Cells[(int)_columns.statusCode].Style.BackColor = System.Drawing.Color.Cyan;

                    return;
                }

                if (status == "CONFIRMED")
                {
                    ResultsGrid.Rows[count].Cells[(int)_columns.statusCode].Value = "C";
                    ResultsGrid.Rows[count].Cells[(int)_columns.statusCode].Style.BackColor = System.Drawing.Color.DarkOrange;
                }
            }
        }


        /// <summary>
        /// The parameter is ignored; each tick just rebuilds the controls for the current award.
        /// </summary>
        private void gp_clickTimer_Tick(string param)
        {
            UpdateAwardControls();
        }

        private void OnAwardSelected(object sender, EventArgs e)
        {
            // A selected item that is not an Award throws on the cast; the finally block still
            // moves focus back to the grid.
            try {
                award = (Award)SponsorFilter.SelectedItem;
                UpdateAwardControls();
            }
            finally {
                ResultsGrid.Focus();
            }
        }

        public void LoadSubmissionList(AwardStatistics statistics)
        { 
            // Statistics are assigned first, so they are kept even if selecting index 0 throws,
            // for example on an empty selector, which the empty catch swallows.
            try
            {
                this.statistics = statistics;
                SponsorFilter.SelectedIndex = 0;
            }
            catch { }
        }

        private void UpdateAwardControls()
        {
            try {
                // A null award throws here and goes to the catch below. Every branch sets
                // PhoneCountLabel to "Not Available". Only WWFF shows the count labels, and only
                // the default branch enables ModeComboBox.
                switch (award.AwardCode) {
                    case "DXCC":
                        TotalCountLabel.Visible = false;
                        PhoneCountLabel.Visible = false;
                        PhoneCountLabel.Text = "Not Available";
                        ModeComboBox.Enabled = false;
                        LoadMixedModeGrid();
                        break;
                    case "WAZ":
                        TotalCountLabel.Visible = false;
                        PhoneCountLabel.Visible = false;
                        PhoneCountLabel.Text = "Not Available";
                        ModeComboBox.Enabled = false;
                        LoadPhoneGrid();
                        break;
                    case "WAS":
                        TotalCountLabel.Visible = false;
                        PhoneCountLabel.Visible = false;
                        PhoneCountLabel.Text = "Not Available";
                        ModeComboBox.Enabled = false;
                        LoadCwGrid();
                        break;
                    case "UNKNOWN_AWARD_CODE":
                        TotalCountLabel.Visible = false;
                        PhoneCountLabel.Visible = false;
                        PhoneCountLabel.Text = "Not Available";
                        ModeComboBox.Enabled = false;
                        LoadDigitalGrid();
                        break;
                    case "WWFF":
                        TotalCountLabel.Visible = true;
                        PhoneCountLabel.Visible = true;
                        PhoneCountLabel.Text = "Not Available";
                        ModeComboBox.Enabled = false;
                        LoadBandSlotGrid();
                        break;
                    default:
                        TotalCountLabel.Visible = false;
                        PhoneCountLabel.Visible = false;
                        PhoneCountLabel.Text = "Not Available";
                        ModeComboBox.Enabled = true;
                        LoadSingleBandGrid();
                        break;
                }
            }
            catch (Exception ex) {
                // The exception is logged, then rethrown with "throw;", which keeps its original
                // stack trace for the caller.
                LogWriter.Write(ex);
                throw;
            }
        }
    }
}
