/*
 * Menu and dialog handlers for the award control. The dialog handlers clone the award's search
 * parameters, narrow the copy by mode, country or award state, and open a QSL dialog modally. QSL
 * list dialogs send their context-menu and export events back through the On… relays to the
 * control's callbacks. Picking a QSO credits it and then refreshes the display through
 * ApplyAwardCodeState, and recalculation reloads the shared statistics before refreshing.
 */
using System;
using System.Windows.Forms;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using GalvoTra.Storage;

namespace AwardControl
{
    public partial class ArrlAwardControl : BaseControl
    {
        #region Menu

        private void toolStripSwitch_Click(object sender, EventArgs e)
        {
            ApplyAwardCodeState();
        }

        #endregion

        /// <summary>
        /// Lets the user choose a QSO for one country statistic and credits it. The filters are
        /// added to a clone, not to the award's own parameter list, so the award's base query is
        /// left as it was.
        /// </summary>
        private void PickQsoForStatistic(Statistic Stat)
        {
            try
            {
                var searchParameters = this.award.AwardSearchParameters.Clone();

                // The confirmed-only toggle picks which award query is added: AwardDigital when
                // checked, AwardMixed otherwise.
                if (confirmedOnlyButton.Checked)
                    searchParameters.Add(new QueryParameter(@"AwardDigital"));
                else
                    searchParameters.Add(new QueryParameter(@"AwardMixed"));

                // Limits results to the DXCC entity of the statistic's country.
                searchParameters.Add(new QueryParameter(@"AwardType", @"=", @"DXCC", Stat.TheCountry.Dxcc));

                // Mode filters apply only while the combo box is enabled. Its text can match at
                // most one of the three values, so at most one filter is added.
                if (modeComboBox.Text == @"CW" && modeComboBox.Enabled)
                    searchParameters.AddCWSearch();

                if (modeComboBox.Text == @"PHONE" && modeComboBox.Enabled)
                    searchParameters.AddPhoneSearch();

                if (modeComboBox.Text == @"DIGITAL" && modeComboBox.Enabled)
                    searchParameters.AddDigitalSearch(Storage.TheModeList);

                using (var openQsl = new FormSelectQSL(searchParameters))
                {
                    openQsl.ShowDialog();

                    // A null or empty QsoId means the dialog closed without a choice, so nothing
                    // is credited or refreshed.
                    if (!string.IsNullOrEmpty(openQsl.QsoId))
                    {
                        SubmitQsoCredit(DatabaseManagement.CurrentDatabase.GetQsoById(openQsl.QsoId));
                        // Refresh runs after the credit is submitted so the display includes the
                        // new QSO.
                        ApplyAwardCodeState();
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        private void MenuItemAuszeichnungZuruecksetzen_Click(object sender, EventArgs e)
        {
            ApplyAwardCodeState();
        }

        private void MenuItemNachberechnen_Click(object sender, EventArgs e)
        {
            DatabaseManagement.CurrentDatabase.RecalculateStatistics();
            // Recalculation runs first, then countryStatistics is pointed at the storage
            // statistics, so the refresh below draws the recalculated values.
            countryStatistics = Storage.TheStatistics;
            this.ApplyAwardCodeState();
        }

        private void ShowGrantedQsls(object sender, EventArgs e)
        {
            try
            {
                var searchParameters = this.award.AwardSearchParameters.Clone();
                // The award key is "DXCC" joined with the mode text. For example, mode "CW" gives
                // "DXCCCW", and an empty mode text gives plain "DXCC".
                searchParameters.AwardGranted(@"DXCC" + modeComboBox.Text);

                using (FormShowQsl showQsl = new FormShowQsl(searchParameters))
                {
                    // These subscriptions route the dialog's events to the relay methods below
                    // while the modal dialog is open.
                    showQsl.ContextMenuClickEvent += OnContextMenuClick;
                    showQsl.ExportToAdifEvent += OnExportToAdif;
                    showQsl.ExportToCSVEvent += OnExportToCsv;
                    showQsl.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        private void MenuItemBearbeitet_Click(object sender, EventArgs e)
        {
            try
            {
                var searchParameters = this.award.AwardSearchParameters.Clone();
                // Same as the granted view, but filters on submitted rather than granted state for
                // the mode-specific award key.
                searchParameters.AwardSubmitted(@"DXCC" + modeComboBox.Text);

                using (FormShowQsl showQsl = new FormShowQsl(searchParameters))
                {
                    showQsl.ContextMenuClickEvent += OnContextMenuClick;
                    showQsl.ExportToAdifEvent += OnExportToAdif;
                    showQsl.ExportToCSVEvent += OnExportToCsv;
                    showQsl.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        private void ShowAllQsls(object sender, EventArgs e)
        {
            try
            {
                // No extra filter is added here, so the dialog lists every QSO matched by the
                // award's base parameters.
                using (FormShowQsl showQsl = new FormShowQsl(this.award.AwardSearchParameters.Clone()))
                {
                    showQsl.ContextMenuClickEvent += OnContextMenuClick;
                    showQsl.ExportToAdifEvent += OnExportToAdif;
                    showQsl.ExportToCSVEvent += OnExportToCsv;
                    showQsl.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        private void ShowArrlSubmittedQsls(object sender, EventArgs e)
        {
            try
            {
                var searchParameters = this.award.AwardSearchParameters.Clone();
                // Adds a filter on ARRL submission state, with no mode-specific key.
                searchParameters.ArrlSubmitted();

                using (FormShowQsl showQsl = new FormShowQsl(searchParameters))
                {
                    showQsl.ContextMenuClickEvent += OnContextMenuClick;
                    showQsl.ExportToAdifEvent += OnExportToAdif;
                    showQsl.ExportToCSVEvent += OnExportToCsv;

                    showQsl.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// If no callback is set, the null-conditional call does nothing. Exceptions from the
        /// callback are logged here and do not reach the dialog.
        /// </summary>
        private void OnExportToAdif(Log theLog)
        {
            try
            {
                adifExportCallback?.Invoke(theLog);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        private void OnExportToCsv(Log theLog)
        {
            try
            {
                // The CSV relay follows the same pattern as the ADIF relay, using
                // csvExportListener.
                csvExportListener?.Invoke(theLog);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        private void OnContextMenuClick(string Name, string ConfigurationField)
        {
            try
            {
                // Passes the name and configuration field through unchanged.
                contextMenuClickCallback?.Invoke(Name, ConfigurationField);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        #region Disposed

        /// <summary>
        /// Managed components are released only when disposing is true, and the base dispose runs
        /// in both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion
    }
}
