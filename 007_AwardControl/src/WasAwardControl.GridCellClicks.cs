/*
 * Handles clicks on the award results grid and changes to the sponsor filter for this control. The
 * shared `award` field links them: the sponsor filter sets it, and the grid handlers clone its
 * search parameters. A double-click forwards a QSO id to the owner through
 * `ContextMenuClickCallback`. A single click either opens a QSO list or a submission form,
 * depending on the column, the row and cell tags and the cell text. Each handler catches and logs
 * every exception, so nothing propagates into the WinForms event loop.
 */
using System;
using System.Windows.Forms;
using GalvoTra.BE;
using GalvoTra.Common;
using GalvoTra.Storage;


namespace AwardControl
{
    public partial class WasAwardControl : BaseControl
    {
        #region Private Functions

        /// <summary>
        /// Reads the tag of one fixed named cell, not the clicked cell, so a double-click anywhere
        /// on a row gives the same result. A header double-click (row index -1) makes the Rows
        /// indexer throw, and that exception is only logged.
        /// </summary>
        private void AwardGridCellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // The exact GetType comparison means a tag of a type derived from QSO does not
                // match.
                if (ResultsGrid.Rows[e.RowIndex].Cells[StringLookup.Get(2136729406)].Tag != null && ResultsGrid.Rows[e.RowIndex].Cells[StringLookup.Get(2136729406)].Tag.GetType() == typeof(QSO))
                {
                    // Sends a fixed command string plus the QsoId as text to whatever callback the
                    // owner has set.
                    ContextMenuClickCallback?.Invoke(StringLookup.Get(2136728584), ((QSO)ResultsGrid.Rows[e.RowIndex].Cells[StringLookup.Get(2136729406)].Tag).QsoId.ToString());
                }
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }

        private void SponsorFilterSelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // A null selection leaves the current award and the controls unchanged.
                if (SponsorFilter.SelectedItem != null)
                {
                    // The award is assigned before UpdateAwardControls so that the refresh and
                    // later grid clicks use the newly chosen sponsor's award.
                    award = (Award)SponsorFilter.SelectedItem;
                    UpdateAwardControls();
                }    
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }

        private void AwardGridCellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                // This value stays empty here and is passed unchanged to SubmissionForm.
                string submissionFormString = string.Empty;
                string awardMode;
                string awardCode;

                // A null or empty cell ends the click before any tag checks or dialogs.
                if (ResultsGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value == null ||
                    string.IsNullOrEmpty(ResultsGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString()))
                {
                    return;
                }

                DataGridViewCell theCell = (((DataGridView)sender).Rows[e.RowIndex].Cells[e.ColumnIndex]);

                // One named column is handled from the cell value alone and needs no
                // AwardStatistic or Band tag.
                if ((((DataGridView)sender).Columns[e.ColumnIndex].Name == StringLookup.Get(2136735437)) )
                {
                    // The parameters are cloned so the added filter does not build up on the
                    // award's own search parameters across clicks.
                    QueryParameters qp = award.AwardSearchParameters.Clone();

                    QueryParameter param = new QueryParameter
                    {
                        ParamName = StringLookup.Get(2136735559),
                        ParamOperator = StringLookup.Get(2136728156),
                        ParamValue = theCell.Value.ToString(),
                        TableColumn = StringLookup.Get(2136735593)
                    };
                    qp.Add(param);

                    // The handlers are attached before ShowDialog so the modal form's events reach
                    // this control, and the using block disposes the form once it closes.
                    using (FormShowQsl frm = new FormShowQsl(qp))
                    {
                        frm.ContextMenuClickEvent += RaiseContextMenuClick;
                        frm.ExportToAdifEvent += RaiseExportToAdif;
                        frm.ExportToCSVEvent += RaiseExportToCsv;
                        frm.ShowDialog();
                    }

                    return;
                }

                // The remaining paths need an AwardStatistic row tag and a Band cell tag; any
                // other cell returns silently.
                if (ResultsGrid.Rows[e.RowIndex].Tag == null ||
                    ResultsGrid.Rows[e.RowIndex].Tag.GetType() != typeof(AwardStatistic))
                {
                    return;
                }

                AwardStatistic awardStatistic = (AwardStatistic)ResultsGrid.Rows[e.RowIndex].Tag;

                if (ResultsGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Tag == null ||
                    ResultsGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Tag.GetType() != typeof(Band))
                {
                    return;
                }

                Band theBand = (Band)ResultsGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Tag;

                // A cell whose text equals one specific lookup string opens the submission form;
                // any other text shows the matching QSO list.
                if (ResultsGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString() == StringLookup.Get(2136729099))
                {
                    QueryParameters qp = award.AwardSearchParameters.Clone();

                    // The statistic key is upper-cased and trimmed before it is matched.
                    qp.Add(new QueryParameter(StringLookup.Get(2136728624), StringLookup.Get(2136735593), StringLookup.Get(2136728178), awardStatistic.Key.ToUpper().Trim()));

                    // The award code chooses one of three mode searches and a matching mode label;
                    // any other code adds no mode filter and leaves the mode empty.
                    awardCode = award.AwardCode;
                    if (awardCode == StringLookup.Get(2136735475))
                    {
                        qp.AddPhoneSearch();
                        awardMode = StringLookup.Get(2136728645);
                    }
                    else if (awardCode == StringLookup.Get(2136735491))
                    {
                        qp.AddCWSearch();
                        awardMode = StringLookup.Get(2136728685);
                    }
                    else if (awardCode == StringLookup.Get(2136735518))
                    {
                        qp.AddDigitalSearch(Storage.TheModeList);
                        awardMode = StringLookup.Get(2136728688);
                    }
                    else
                    {
                        awardMode = string.Empty;
                    }

                    SubmissionForm frm = new SubmissionForm(qp, awardStatistic, awardMode, submissionFormString);
                    frm.ContextMenuClickEvent += RelaySubmissionContextMenuClick;
                    frm.ShowDialog();
                    // Runs only after the modal submission form closes, so the grid is rebuilt
                    // with whatever that form changed.
                    UpdateAwardControls();
                }
                else
                {
                    QueryParameters qp = award.AwardSearchParameters.Clone();

                    // An empty key is matched with a different operator and an empty value instead
                    // of the trimmed key.
                    if (string.IsNullOrEmpty(awardStatistic.Key.ToUpper()))
                    {
                        qp.Add(new QueryParameter(StringLookup.Get(2136735589), StringLookup.Get(2136735593), StringLookup.Get(2136728178), string.Empty));
                    }
                    else
                    {
                        qp.Add(new QueryParameter(StringLookup.Get(2136735589), StringLookup.Get(2136735593), StringLookup.Get(2136728156), awardStatistic.Key.ToUpper().Trim()));
                    }

                    // Narrows the query to the clicked cell's band, using the Band tag's name.
                    qp.Add(new QueryParameter(StringLookup.Get(2136728730), StringLookup.Get(2136728746), StringLookup.Get(2136728178), theBand.BandName));

                    awardCode = award.AwardCode;
                    if (awardCode == StringLookup.Get(2136735475))
                    {
                        qp.AddPhoneSearch();
                        awardMode = StringLookup.Get(2136728645);
                    }
                    else if (awardCode == StringLookup.Get(2136735491))
                    {
                        qp.AddCWSearch();
                        awardMode = StringLookup.Get(2136728685);
                    }
                    else if (awardCode == StringLookup.Get(2136735518))
                    {
                        qp.AddDigitalSearch(Storage.TheModeList);
                        awardMode = StringLookup.Get(2136728688);
                    }
                    else
                    {
                        awardMode = string.Empty;
                    }

                    using (FormShowQsl frm = new FormShowQsl(qp))
                    {
                        frm.ContextMenuClickEvent += RaiseContextMenuClick;
                        frm.ExportToAdifEvent += RaiseExportToAdif;
                        frm.ExportToCSVEvent += RaiseExportToCsv;
                        frm.ShowDialog();
                    }
                }
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }
        
        /// <summary>
        /// Passes commands from SubmissionForm unchanged to the owner's callback; when no callback
        /// is set, the command is dropped.
        /// </summary>
        private void RelaySubmissionContextMenuClick(string command
            , string param)
        {
            try
            {
                ContextMenuClickCallback?.Invoke(command,param);
            }
            catch (Exception exception)
            {
                LogWriter.Write(exception);
            }
        }
        #endregion

    }
}
