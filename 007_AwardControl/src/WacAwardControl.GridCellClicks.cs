using System;
using System.Linq;
using System.Windows.Forms;
using GalvoTra;
using GalvoTra.BE;
using GalvoTra.Common;
using GalvoTra.Storage;
using Common.Controls;

namespace AwardControl
{
    /// <summary>
    /// A user defined control that contains a data grid view that is employed to show
    /// the Worked All Continent (WAC) tallies.
    /// </summary>
    public partial class WacAwardControl : BaseControl
    {
        /// <summary>
        /// Makes a call back to the main program when a cell holding a QSO is clicked
        /// in this user defined control.
        /// </summary>
        /// <param name="pSender">The control that launched this event.</param>
        /// <param name="pE">Arguments regarding this event.</param>
        private void HandleResultCellClick(object pSender, DataGridViewCellEventArgs pE)
        {
            try
            {
                // Invoke a call backt to the main program only if the cell started holding a
                // Qso object tag
                if (resultsGrid.Rows[pE.RowIndex].Cells[Properties.Resources.QsoTableName()].Tag != null && 
                    resultsGrid.Rows[pE.RowIndex].Cells[Properties.Resources.QsoTableName()].Tag.GetType() == typeof(QSO))
                    contextMenuClick?.Invoke(Properties.Resources.WacMenuItem(), 
                        ((QSO)resultsGrid.Rows[pE.RowIndex].Cells[Properties.Resources.QsoTableName()].Tag).QsoId.ToString());
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Receives a call back after the user select an award from the
        /// combo box drop-down list.
        /// </summary>
        /// <param name="pSender">The control that invoked this call.</param>
        /// <param name="pE">Arguments about this call.</param>
        private void cboAward_SelectedIndexChanged(object pSender, EventArgs pE)
        {
            try
            {
                // Check if the combo box is defined
                if (updFilterDropList.SelectedItem != null)
                {
                    // Get the Award selected
                    award = (Award)updFilterDropList.SelectedItem;

                    // Make a call back to refresh the control based on the one selected by the
                    // user
                    ApplyAwardCodeState();
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// The method is called when the mouse is clicked on a cell in the grid that holds
        /// a Band object.
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pE"></param>
        private void HandleGridCellMouseClick(object pSender, DataGridViewCellMouseEventArgs pE)
        {
            try
            {
                // Cells with no value or an empty value ignore the click, but for band cells: an
                // empty band cell leads to the submission form below.
                if ((resultsGrid.Rows[pE.RowIndex].Cells[pE.ColumnIndex].Value == null ||
                    String.IsNullOrEmpty(resultsGrid.Rows[pE.RowIndex].Cells[pE.ColumnIndex].Value.ToString())) &&
                    !(resultsGrid.Rows[pE.RowIndex].Cells[pE.ColumnIndex].Tag is Band))
                    return;

                // Header clicks give a row index of -1, and indexing Rows with it throws. The
                // catch below logs that instead of letting it reach the grid.
                DataGridViewCell cell = (pSender as DataGridView).Rows[pE.RowIndex].Cells[pE.ColumnIndex];

                // The contact column is checked first. A click there searches on the clicked value
                // alone, with no band or mode filter.
                if ((pSender as DataGridView).Columns[pE.ColumnIndex].Name == Properties.Resources.ContactTableName())
                {
                    QueryParameters parameters = award.AwardSearchParameters.Clone();
                    QueryParameter parameter = new QueryParameter
                    {
                        ParamName = Properties.Resources.AwardTableName(),
                        ParamOperator = Properties.Resources.EqualsOperator(),
                        ParamValue = cell.Value.ToString(),
                        TableColumn = Properties.Resources.ContactTableName()
                    };

                    parameters.Add(parameter);

                    using (FormShowQsl formQsl = new FormShowQsl(parameters))
                    {
                        // The events are passed on to the host rather than handled here. Disposing
                        // the form at the end of the using block releases these subscriptions
                        // together with it.
                        formQsl.ContextMenuClickEvent += RaiseContextMenuClick;
                        formQsl.ExportToAdifEvent += RaiseExportToAdif;
                        formQsl.ExportToCSVEvent += form_ExportToCSVEvent;
                        formQsl.ShowDialog();
                    }
                }
                else if (resultsGrid.Rows[pE.RowIndex].Tag != null && 
                        resultsGrid.Rows[pE.RowIndex].Tag.GetType() == typeof(AwardStatistic))
                {
                    AwardStatistic statistic = (AwardStatistic)resultsGrid.Rows[pE.RowIndex].Tag;

                    if (resultsGrid.Rows[pE.RowIndex].Cells[pE.ColumnIndex].Tag != null &&
                        resultsGrid.Rows[pE.RowIndex].Cells[pE.ColumnIndex].Tag.GetType() == typeof(Band))
                    {
                        Band band = (Band)resultsGrid.Rows[pE.RowIndex].Cells[pE.ColumnIndex].Tag;

                        // Only an empty cell leads to the submission form. A cell holding any
                        // other text opens the contacts for that continent and band.
                        if (resultsGrid.Rows[pE.RowIndex].Cells[pE.ColumnIndex].Value.ToString() == Properties.Resources.EmtpyString())
                        {
                            // Clone the award's base search so that the parameters added here
                            // never build up on the award itself between clicks.
                            QueryParameters parameters = award.AwardSearchParameters.Clone();
                            parameters.Add(new QueryParameter(Properties.Resources.AwardTableName(), 
                                                              Properties.Resources.AwardTableName(),
                                                              Properties.Resources.EqualsOperator(),
                                                              statistic.Key.ToUpper().Trim()));
                            string tabCaption = string.Empty;
                            string tabToolTip = string.Empty;

                            // Each award code adds a mode filter and a caption for the submission
                            // tab. For any other code no mode filter is added and the caption
                            // stays empty.
                            switch (award.AwardCode)
                            {
                                case Constants.InternationalUnionTelecommunication:
                                    parameters.AddPhoneSearch();
                                    tabCaption = Properties.Resources.ModePhoneType();
                                    break;
                                case Constants.PhonePrefix:
                                    parameters.AddCWSearch();
                                    tabCaption = Properties.Resources.ModeCWType();
                                    break;
                                case Constants.DmePrefix:
                                    parameters.AddDigitalSearch(Storage.TheModeList);
                                    tabCaption = Properties.Resources.ModeDigitalType();
                                    break;
                            }

                            // This form is not wrapped in a using block, unlike the contact forms,
                            // so it is not disposed when the dialog closes.
                            SubmissionForm formQuick = new SubmissionForm(parameters, statistic, tabCaption, tabToolTip);
                            formQuick.ContextMenuClickEvent += HandleSubmissionContextMenuClick;
                            // ApplyAwardCodeState runs only after the modal dialog returns, so the
                            // tallies reflect anything submitted in the form.
                            formQuick.ShowDialog();

                            // Refresh the control after the submission form is closed
                            ApplyAwardCodeState();
                        }
                        else
                        {
                            // The contact list is narrowed in two steps: first to the row's
                            // continent key, then to the band tagged on the clicked cell.
                            QueryParameters parameters = award.AwardSearchParameters.Clone();

                            parameters.Add(new QueryParameter(Properties.Resources.AwardTableName(), 
                                                              Properties.Resources.AwardTableName(),
                                                              Properties.Resources.EqualsOperator(),
                                                              statistic.Key.ToUpper().Trim()));
                            parameters.Add(new QueryParameter(Properties.Resources.BandTableName(), 
                                                              Properties.Resources.BandTableName(),
                                                              Properties.Resources.EqualsOperator(),
                                                              band.BandName));

                            // These are the same mode filters as on the empty-cell branch, but
                            // without a tab caption, because the contact form takes none.
                            switch (award.AwardCode)
                            {
                                case Constants.InternationalUnionTelecommunication:
                                    parameters.AddPhoneSearch();
                                    break;
                                case Constants.PhonePrefix:
                                    parameters.AddCWSearch();
                                    break;
                                case Constants.DmePrefix:
                                    parameters.AddDigitalSearch(Storage.TheModeList);
                                    break;
                            }

                            // The handlers are attached before ShowDialog, because the dialog is
                            // modal and events raised while it is open must already reach the
                            // host.
                            using (FormShowQsl formQsl = new FormShowQsl(parameters))
                            {
                                formQsl.ContextMenuClickEvent += RaiseContextMenuClick;
                                formQsl.ExportToAdifEvent += RaiseExportToAdif;
                                formQsl.ExportToCSVEvent += form_ExportToCSVEvent;
                                formQsl.ShowDialog();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure in the click path is logged and swallowed, so a faulty cell never
                // brings down the host.
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Passes a context menu click from the award submission form on to the main program.
        /// </summary>
        /// <param name="pMenuItem">The menu item that was clicked.</param>
        /// <param name="pValue">The value belonging to the clicked item.</param>
        private void HandleSubmissionContextMenuClick(string pMenuItem, string pValue)
        {
            try
            {
                contextMenuClick?.Invoke(pMenuItem, pValue);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }
    }
}
