/*
 * Holds the award control's dialog handlers. One path builds a QSL search from the award's base
 * parameters, adds the submitted-log flag, the chosen statistic key and the selected mode, and
 * lets the user pick a QSO to credit. The other paths gather QSOs either from the results grid or
 * from an ARRL-submitted query and show them in a FormShowQsl. Each shown form's export and
 * context-menu events are forwarded to the control's callbacks. Exceptions are written to the log
 * instead of being passed up.
 */
using GridCustom;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Storage;
using System;
using System.Windows.Forms;

namespace AwardControl
{
    public partial class WasAwardControl : BaseControl
    {
        /// <summary>
        /// Asks the user to pick one QSO for the given statistic, credits it, and then redraws the
        /// award display.
        /// </summary>
        private void SelectQsl(AwardStatistic theStatistic)
        {
            try
            {
                // The parameters are cloned so the filters added below stay off the award's own
                // search parameters, and repeated calls do not stack conditions.
                QueryParameters Query = award.AwardSearchParameters.Clone();
                // When CloseButton is checked the search matches submitted logs, otherwise
                // unsubmitted ones.
                if (CloseButton.Checked)
                {
                    Query.Add(new QueryParameter("logsubmitted", "logsubmitted", "=", "True"));
                }
                else
                {
                    Query.Add(new QueryParameter("logsubmitted", "logsubmitted", "=", "False"));
                }
                // The key is normalized before matching, so " ny " becomes "NY".
                Query.Add(new QueryParameter("handleusmstate", "handleusmstate", "=", theStatistic.Key.ToUpper().Trim()));
                // Mode filters apply only while the combo is enabled. The comparison is exact and
                // case-sensitive, so any text other than "Cw", "Phone" or "Digital" adds no mode
                // filter and every mode is searched.
                if (ModeComboBox.Text == @"Cw" && ModeComboBox.Enabled) { Query.AddCWSearch(); }
                if (ModeComboBox.Text == @"Phone" && ModeComboBox.Enabled) { Query.AddPhoneSearch(); }
                if (ModeComboBox.Text == @"Digital" && ModeComboBox.Enabled) { Query.AddDigitalSearch(Storage.TheModeList); }
                FormSelectQSL theForm = new FormSelectQSL(Query);
                try
                {
                    theForm.ShowDialog();
                    // An empty or null QsoId means nothing was picked. The method returns without
                    // crediting, and the finally block still disposes the form.
                    if (String.IsNullOrEmpty(theForm.QsoId)) { return; }
                    // The credit is submitted before the refresh so that the redrawn controls
                    // include the new QSO.
                    SubmitQsoCredit(DatabaseManagement.CurrentDatabase.GetQsoById(theForm.QsoId));
                    UpdateAwardControls();
                }
                finally
                {
                    // A form shown with ShowDialog is not disposed when it closes, so it is
                    // disposed here explicitly.
                    theForm.Dispose();
                }

            }
            catch (Exception theException)
            {
                // An exception from the query, the dialog or the credit is logged and swallowed,
                // and in that case the display is not refreshed.
                GalvoTra.Common.LogWriter.Write(theException);
            }
        }

        /// <summary>
        /// The refresh, mode and search handlers all rebuild the award display from the current
        /// control state.
        /// </summary>
        private void OnRefreshClicked(object sender , EventArgs e)
        {
            UpdateAwardControls();
        }
        private void OnModeChanged(object sender, EventArgs e)
        {
            UpdateAwardControls();
        }

        private void OnSearchChanged(object sender, EventArgs e)
        {
            UpdateAwardControls();

        }

        /// <summary>
        /// Collects the grid rows whose status text is exactly "Not Worked" and shows their QSOs,
        /// which are taken from the RowTag cell's Tag. Rows with a null status are skipped.
        /// </summary>
        private void ShowGridQsos(object sender, EventArgs e)
        {
            try
            {
                Log myLog = new Log();
                foreach (DataGridViewRow row in ResultsGrid.Rows)
                {
                    if (row.Cells[@"StatusField"].Value != null)
                    {
                        if (row.Cells[@"StatusField"].Value.ToString() == @"Not Worked")
                        {
                            myLog.Add((QSO)row.Cells[@"RowTag"].Tag);
                        }
                    }
                }
                FormShowQsl theForm = new FormShowQsl(myLog);
                try
                {
                    // These subscriptions route the form's events through the Raise methods below,
                    // so a failing callback is logged instead of escaping the form.
                    theForm.ContextMenuClickEvent += RaiseContextMenuClick;
                    theForm.ExportToAdifEvent += RaiseExportToAdif;
                    theForm.ExportToCSVEvent += RaiseExportToCsv;
                    theForm.ShowDialog();
                }
                finally
                {
                    theForm.Dispose();
                }
            }
            catch (Exception theException)
            {
                GalvoTra.Common.LogWriter.Write(theException);
            }
        }

        /// <summary>
        /// Same flow as ShowGridQsos, but it keeps the rows whose status is exactly "Need QSL".
        /// </summary>
        private void ShowGridQsosByStatus(object sender, EventArgs e)
        {
            try
            {
                Log myLog = new Log();
                foreach (DataGridViewRow row in ResultsGrid.Rows)
                {
                    if (row.Cells[@"StatusField"].Value != null)
                    {
                        if (row.Cells[@"StatusField"].Value.ToString() == @"Need QSL")
                        {
                            myLog.Add((QSO)row.Cells[@"RowTag"].Tag);
                        }
                    }
                }
                FormShowQsl theForm = new FormShowQsl(myLog);
                try
                {
                    theForm.ContextMenuClickEvent += RaiseContextMenuClick;
                    theForm.ExportToAdifEvent += RaiseExportToAdif;
                    theForm.ExportToCSVEvent += RaiseExportToCsv;
                    theForm.ShowDialog();
                }
                finally
                {
                    theForm.Dispose();
                }
            }
            catch (Exception theException)
            {
                GalvoTra.Common.LogWriter.Write(theException);
            }
        }

        /// <summary>
        /// Takes every row whose RowTag Tag is of type QSO, regardless of status. The GetType
        /// equality check matches only that exact type, so subclasses are left out.
        /// </summary>
        private void ShowGridQsosByTag(object sender, EventArgs e)
        {
            try
            {
                Log myLog = new Log();
                foreach (DataGridViewRow row in ResultsGrid.Rows)
                {
                    if (row.Cells[@"RowTag"].Tag != null)
                    {
                        if (row.Cells[@"RowTag"].Tag.GetType() == typeof(QSO))
                        {
                            myLog.Add((QSO)row.Cells[@"RowTag"].Tag);
                        }
                    }
                }
                FormShowQsl theForm = new FormShowQsl(myLog);
                try
                {
                    theForm.ContextMenuClickEvent += RaiseContextMenuClick;
                    theForm.ExportToAdifEvent += RaiseExportToAdif;
                    theForm.ExportToCSVEvent += RaiseExportToCsv;
                    theForm.ShowDialog();
                }
                finally
                {
                    theForm.Dispose();
                }
            }
            catch (Exception theException)
            {
                GalvoTra.Common.LogWriter.Write(theException);
            }
        }

        /// <summary>
        /// Unlike the grid-based handlers, this one runs a query: the cloned award parameters are
        /// narrowed by ArrlSubmitted and passed to the form.
        /// </summary>
        private void ShowArrlSubmittedQsl(object sender, EventArgs e)
        {
            try
            {
                QueryParameters Query = award.AwardSearchParameters.Clone();
                Query.ArrlSubmitted();
                FormShowQsl theForm = new FormShowQsl(Query);
                try
                {
                    theForm.ContextMenuClickEvent += RaiseContextMenuClick;
                    theForm.ExportToAdifEvent += RaiseExportToAdif;
                    theForm.ExportToCSVEvent += RaiseExportToCsv;
                    theForm.ShowDialog();
                }
                finally
                {
                    theForm.Dispose();
                }

            }
            catch (Exception theException)
            {
                GalvoTra.Common.LogWriter.Write(theException);
            }
        }

        /// <summary>
        /// A null callback makes this a no-op. An exception thrown by the handler is logged, so the
        /// calling form stays open.
        /// </summary>
        private void RaiseExportToAdif(Log theLog)
        {
            try
            {
                ExportAdifCallback?.Invoke(theLog);
            }
            catch (Exception theException)
            {
                GalvoTra.Common.LogWriter.Write(theException);
            }
        }
        private void RaiseExportToCsv(Log theLog)
        {
            try
            {
                ExportCsvCallback?.Invoke(theLog);
            }
            catch (Exception theException)
            {
                GalvoTra.Common.LogWriter.Write(theException);
            }
        }

        /// <summary>
        /// Forwards the menu name and element id unchanged to ContextMenuClickCallback.
        /// </summary>
        private void RaiseContextMenuClick(string contextMenu , string elementId )
        {
            try
            {
                ContextMenuClickCallback?.Invoke(contextMenu, elementId);
            }
            catch (Exception theException)
            {
                GalvoTra.Common.LogWriter.Write(theException);
            }
        }
        #region Dispose

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The owned Components container is disposed only on an explicit dispose, and
            // base.Dispose runs in both cases.
            if (disposing && (Components != null))
            {
                Components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
