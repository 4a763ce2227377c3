/*
 * Opens QSO list dialogs from the award grid and forwards their events outward. For statistic
 * selection, the award's search parameters are cloned and extended with a filter condition, the
 * statistic key and an optional search-mode restriction, then shown in a selection form. A chosen
 * QSO is submitted for credit and the award view is rebuilt. The show handlers either gather QSOs
 * from grid rows into a Log or pass cloned query parameters to a display form, whose export and
 * context-menu events reach the handler fields through the relay methods. The dialog and relay
 * methods catch exceptions and write them to LogWriter rather than rethrowing.
 */
using System;
using System.Windows.Forms;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using GalvoTra.Storage;

namespace AwardControl
{
    public partial class WazAwardControl : BaseControl
    {
        /// <summary>
        /// Designer components are released only on the explicit Dispose path (disposing true); the
        /// base class then releases its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Statistic selection

        private void SelectQsoForStatistic(AwardStatistic theStatistic)
        {
            try
            {
                // Cloning leaves the award's stored parameters untouched while conditions for this
                // one query are added.
                QueryParameters theParameters = award.AwardSearchParameters.Clone();

                // Exactly one of the two looked-up conditions is added, chosen by the filter
                // toggle.
                if (filterButton.Checked)
                {
                    theParameters.Add(new QueryParameter(StringLookup.dje_qB8W7BR2AMJPYJBDT2FT4ZHTTCX_ejd(2136729198)));
                }
                else
                {
                    theParameters.Add(new QueryParameter(StringLookup.dje_qB8W7BR2AMJPYJBDT2FT4ZHTTCX_ejd(2136729281)));
                }
                // The key is upper-cased and trimmed before use as the match value, so " abc " is
                // matched as "ABC".
                theParameters.Add(new QueryParameter(StringLookup.dje_qB8W7BR2AMJPYJBDT2FT4ZHTTCX_ejd(2136734828), StringLookup.dje_qB8W7BR2AMJPYJBDT2FT4ZHTTCX_ejd(2136734791), StringLookup.dje_qB8W7BR2AMJPYJBDT2FT4ZHTTCX_ejd(2136728178), theStatistic.Key.ToUpper().Trim()));
                // The three mode checks are separate ifs on the combo box text, and none of them
                // applies while the box is disabled.
                if (this.searchModeBox.Text == StringLookup.dje_qB8W7BR2AMJPYJBDT2FT4ZHTTCX_ejd(2136729373) && this.searchModeBox.Enabled)
                {
                    theParameters.AddCWSearch();
                }
                if (this.searchModeBox.Text == StringLookup.dje_qB8W7BR2AMJPYJBDT2FT4ZHTTCX_ejd(2136729364) && this.searchModeBox.Enabled)
                {
                    theParameters.AddPhoneSearch();
                }
                if (this.searchModeBox.Text == StringLookup.dje_qB8W7BR2AMJPYJBDT2FT4ZHTTCX_ejd(2136729376) && this.searchModeBox.Enabled)
                {
                    theParameters.AddDigitalSearch(GalvoTra.Storage.Storage.TheModeList);
                }

                using (var theForm = new FormSelectQSL(theParameters))
                {
                    theForm.ShowDialog();

                    // A null or empty QsoId means the dialog closed without a selection, so no
                    // credit is submitted and the view is not rebuilt.
                    if (!String.IsNullOrEmpty(theForm.QsoId))
                    {
                        SubmitQsoCredit(DatabaseManagement.CurrentDatabase.GetQsoById(theForm.QsoId));
                        // The view is rebuilt after submitting so the grid shows the new credit.
                        ConfigureAwardView();
                    }
                }
            }
            catch (Exception theException)
            {
                LogWriter.Write(theException);
            }
        }


        #endregion

        #region Check box events

        private void OnAwardChanged(object sender, EventArgs e)
        {
            ConfigureAwardView();
        }

        private void OnConfirmationChanged(object sender, EventArgs e)
        {
            ConfigureAwardView();
        }

        private void OnStatusChanged(object sender, EventArgs e)
        {
            ConfigureAwardView();
        }

        #endregion

        /// <summary>
        /// Has an empty body, so calling it changes nothing.
        /// </summary>
        private void InitializeLayout()
        {
        }

        #region Click events

        private void ShowConfirmedQsos(object sender, EventArgs e)
        {
            try
            {
                // A row is included when its status cell holds the looked-up confirmed value. The
                // null check skips rows whose status cell is empty, and the QSO itself is read
                // from another cell's Tag.
                Log theLog = new Log();
                foreach (DataGridViewRow aRow in this.awardGrid.Rows)
                    if (aRow.Cells[StringLookup.dje_qB8W7BR2AMJPYJBDT2FT4ZHTTCX_ejd(2136729454)].Value != null && aRow.Cells[StringLookup.dje_qB8W7BR2AMJPYJBDT2FT4ZHTTCX_ejd(2136729454)].Value.ToString() == StringLookup.dje_qB8W7BR2AMJPYJBDT2FT4ZHTTCX_ejd(2136731594))
                        theLog.Add((QSO)aRow.Cells[StringLookup.dje_qB8W7BR2AMJPYJBDT2FT4ZHTTCX_ejd(2136729406)].Tag);

                // Handlers are attached before ShowDialog so that events raised while the modal
                // form is open reach the relays. The using block disposes the form once it closes.
                using (var theForm = new FormShowQsl(theLog))
                {
                    theForm.ContextMenuClickEvent += RelayContextMenuClick;
                    theForm.ExportToAdifEvent += RelayExportToAdif;
                    theForm.ExportToCSVEvent += RelayExportToCsv;
                    theForm.ShowDialog();
                }
            }
            catch (Exception theException)
            {
                LogWriter.Write(theException);
            }
        }

        private void ShowUnconfirmedQsos(object sender, EventArgs e)
        {
            try
            {
                // Works like the confirmed list, but matches a different looked-up status value.
                Log theLog = new Log();
                foreach (DataGridViewRow aRow in this.awardGrid.Rows)
                    if (aRow.Cells[StringLookup.dje_qB8W7BR2AMJPYJBDT2FT4ZHTTCX_ejd(2136729454)].Value != null && aRow.Cells[StringLookup.dje_qB8W7BR2AMJPYJBDT2FT4ZHTTCX_ejd(2136729454)].Value.ToString() == StringLookup.dje_qB8W7BR2AMJPYJBDT2FT4ZHTTCX_ejd(2136731601))
                        theLog.Add((QSO)aRow.Cells[StringLookup.dje_qB8W7BR2AMJPYJBDT2FT4ZHTTCX_ejd(2136729406)].Tag);

                using (var theForm = new FormShowQsl(theLog))
                {
                    theForm.ContextMenuClickEvent += RelayContextMenuClick;
                    theForm.ExportToAdifEvent += RelayExportToAdif;
                    theForm.ExportToCSVEvent += RelayExportToCsv;
                    theForm.ShowDialog();
                }
            }
            catch (Exception theException)
            {
                LogWriter.Write(theException);
            }
        }

        private void ShowAllQsos(object sender, EventArgs e)
        {
            try
            {
                Log theLog = new Log();
                // Status is ignored here. Any row whose cell Tag is exactly a QSO is included, and
                // because GetType is compared, subclasses of QSO are excluded.
                foreach (DataGridViewRow aRow in this.awardGrid.Rows)
                    if (aRow.Cells[StringLookup.dje_qB8W7BR2AMJPYJBDT2FT4ZHTTCX_ejd(2136729406)].Tag != null && aRow.Cells[StringLookup.dje_qB8W7BR2AMJPYJBDT2FT4ZHTTCX_ejd(2136729406)].Tag.GetType() == typeof(QSO))
                        theLog.Add((QSO)aRow.Cells[StringLookup.dje_qB8W7BR2AMJPYJBDT2FT4ZHTTCX_ejd(2136729406)].Tag);

                using (var theForm = new FormShowQsl(theLog))
                {
                    theForm.ContextMenuClickEvent += RelayContextMenuClick;
                    theForm.ExportToAdifEvent += RelayExportToAdif;
                    theForm.ExportToCSVEvent += RelayExportToCsv;
                    theForm.ShowDialog();
                }
            }
            catch (Exception theException)
            {
                LogWriter.Write(theException);
            }
        }

        private void ShowSubmittedQsos(object sender, EventArgs e)
        {
            try
            {
                // Unlike the other show handlers, this one hands the form query parameters rather
                // than a Log built from grid rows. ArrlSubmitted narrows only the clone, not the
                // award's own parameters.
                QueryParameters theParameters = award.AwardSearchParameters.Clone();
                theParameters.ArrlSubmitted();

                using (var theForm = new FormShowQsl(theParameters))
                {
                    theForm.ContextMenuClickEvent += RelayContextMenuClick;
                    theForm.ExportToAdifEvent += RelayExportToAdif;
                    theForm.ExportToCSVEvent += RelayExportToCsv;
                    theForm.ShowDialog();
                }
            }
            catch (Exception theException)
            {
                LogWriter.Write(theException);
            }
        }

        #endregion

        #region Raise event methods
        /// <summary>
        /// The null-conditional invoke makes this a no-op when no export handler is registered.
        /// Exceptions from the handler are logged instead of propagating back into the form.
        /// </summary>
        private void RelayExportToAdif(GalvoTra.BE.Log theLog)
        {
            try
            {
                this.exportToAdifHandler?.Invoke(theLog);
            }
            catch (Exception theException)
            {
                LogWriter.Write(theException);
            }
        }

        /// <summary>
        /// Behaves like the ADIF relay, but forwards the Log to the CSV export handler.
        /// </summary>
        private void RelayExportToCsv(GalvoTra.BE.Log theLog)
        {
            try
            {
                this.exportToCsvHandler?.Invoke(theLog);
            }
            catch (Exception theException)
            {
                LogWriter.Write(theException);
            }
        }

        /// <summary>
        /// Passes the QSO id and command through unchanged. When no handler is registered nothing
        /// happens, and handler exceptions are logged.
        /// </summary>
        private void RelayContextMenuClick(string theQsoId, string theCommand)
        {
            try
            {
                this.contextMenuClickHandler?.Invoke(theQsoId, theCommand);
            }
            catch (Exception theException)
            {
                LogWriter.Write(theException);
            }
        }
        #endregion
    }
}
