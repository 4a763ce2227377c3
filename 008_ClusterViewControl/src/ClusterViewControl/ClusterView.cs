/*
 * Rebuilds the cluster spot grid, dataGridViewCluster, from Storage.TheCluster. It records the
 * scroll position and the selected spot's ReceivedDateTime, clears the rows and copies worked and
 * confirmation flags from Storage.TheStatistics onto every stored ClusterItem. It then gets the
 * spots that pass the checkbox, band and callsign filters from Storage.TheCluster.GetFiltered and
 * sorts them. Columns are built only while RowTemplateInitialized is false; rows are refilled on
 * every call, each Tag holding its ClusterItem. Later passes reselect the remembered spot, mark
 * highlighted items, colour cells by WorkedDisplayMode and restore scrolling, with
 * IsRefreshingView true until the finally block.
 */
using GalvoTra.BE;
using GalvoTra.Common;
using GalvoTra.Storage;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ClusterViewControl
{
    public partial class ClusterView : BaseControl
    {
        /// <summary>
        /// Clears and refills the grid in one pass. The order of the steps matters. Flags are
        /// copied onto the items before filtering. Rows must exist before reselection, highlighting
        /// and colouring. The colouring pass reads its flags back from the cells just filled, not
        /// from the items. The method returns nothing; its results are the grid contents, the
        /// clusterItems field, the Highlighted flags on items and the count shown in tbQTE.
        /// </summary>
        private void RefreshView()
        {
            // The outer try covers the whole rebuild. Exceptions that the inner handlers do not
            // absorb end the refresh early. They are logged, and shown in a message box only when
            // Storage.DebugMode is set. The finally block runs in every case, including the normal
            // return inside the block below.
            try
            {
                // Set before any grid work and cleared only in the finally block, so the flag
                // reads true for the whole refresh, including while the rows are being cleared and
                // added.
                IsRefreshingView = true;
                // LoadBands runs before anything else touches the grid or the filters in this
                // method.
                LoadBands();
                // The filters are read once per refresh and reused for every row in the highlight
                // pass, so a rule edited during a refresh takes effect only on the next one.
                GalvoTra.BE.RegularExpressionFilters theRegularExpressionFilters;
                // Both catch branches fall back to a new, empty RegularExpressionFilters. A
                // failure to read the rules therefore removes regex highlighting for this refresh
                // but does not stop it. The variable is always assigned before the highlight pass
                // uses it.
                try
                {
                    theRegularExpressionFilters = regularExpressionControlCallsign.GetValues();
                }
                catch (InvalidOperationException)
                {
                    // An InvalidOperationException from GetValues is absorbed without logging.
                    theRegularExpressionFilters = new RegularExpressionFilters();
                }
                catch (Exception ex)
                {
                    // Any other exception from GetValues is logged before the same empty fallback
                    // is used.
                    LogWriter.Write(ex);
                    theRegularExpressionFilters = new RegularExpressionFilters();
                }

                //get selected row.
                long receivedDateTime = 0L;

                // Chosen from the actual-band checkbox or the band combo further down, and passed
                // to GetFiltered.
                string filteredBand;
                // This and backColorRow receive the colours that MatchRule returns through its out
                // parameters. They are overwritten on each call and used only when that call
                // reports a match.
                Color foreColorRow;
                Color backColorRow;
                // Assigned only when cbActualSearch is checked; it is the Mode built from
                // Storage.ActualMode.
                Mode theSearchMode;

                // Holds the text of the hidden TXTSTATIONWORKED cell for the row being coloured.
                // It is compared against the Constants values to pick the callsign colours.
                string userWorkedLevel;
                // Both default to 0. If FirstDisplayedCell is null, for example when the grid has
                // no rows yet, reading RowIndex throws and the empty catch keeps these zeros, so
                // the restore step later targets the top-left cell.
                int oldFirstDisplayedRow = 0;
                int oldFirstDisplayedColumn = 0;

                // Captures the view state before Rows.Clear destroys it. Any failure here is
                // absorbed so that a missing first cell or selection never blocks the refresh.
                try
                {
                    oldFirstDisplayedRow = dataGridViewCluster.FirstDisplayedCell.RowIndex;
                    oldFirstDisplayedColumn = dataGridViewCluster.FirstDisplayedCell.ColumnIndex;

                    // Only the first selected row is remembered, and only by its ReceivedDateTime.
                    // After the rebuild, the new row whose item has the same ReceivedDateTime is
                    // selected again. If the spot no longer passes the filters, no row is
                    // reselected.
                    if (dataGridViewCluster.SelectedRows.Count > 0)
                    {
                        try
                        {
                            // The cast assumes the row's Tag is a ClusterItem, as the row-filling
                            // loop below sets it. If the cast or the read fails, the inner catch
                            // resets the key to 0.
                            receivedDateTime = ((ClusterItem)dataGridViewCluster.SelectedRows[0].Tag).ReceivedDateTime;
                        }
                        catch
                        {
                            receivedDateTime = 0L;
                        }
                    }
                }
                catch
                {
                }

                // Layout is suspended while every row is removed and re-added. The matching
                // ResumeLayout is in the finally block, so layout resumes even when the rebuild
                // throws.
                dataGridViewCluster.SuspendLayout();
                dataGridViewCluster.Rows.Clear();

                //filters :
                List<BandPlanEmissionTypeEnum> modeFilters = new List<BandPlanEmissionTypeEnum>();
                // With cbActualSearch checked, the manual mode checkboxes are ignored. One
                // emission type is derived from Storage.ActualMode, testing IsCW first, then
                // IsPhone, then IsDigital. A mode for which IsCW is true yields [CW]. A mode for
                // which none of the three is true adds nothing and falls through to the empty-list
                // case below.
                if (cbActualSearch.Checked)
                {
                    theSearchMode = new Mode(Storage.ActualMode);
                    if (theSearchMode.IsCW)
                    {
                        modeFilters.Add(BandPlanEmissionTypeEnum.CW);
                    }
                    else if (theSearchMode.IsPhone)
                    {
                        modeFilters.Add(BandPlanEmissionTypeEnum.PHONE);
                    }
                    else if (theSearchMode.IsDigital)
                    {
                        modeFilters.Add(BandPlanEmissionTypeEnum.DIGITAL);
                    }
                }
                else
                {
                    // Without the actual-mode option, each checked box adds its own type in the
                    // order CW, PHONE, DIGITAL. For example, cbCw and cbDigital checked with
                    // cbPhone unchecked gives [CW, DIGITAL].
                    if (cbCw.Checked)
                    {
                        modeFilters.Add(BandPlanEmissionTypeEnum.CW);
                    }
                    if (cbPhone.Checked)
                    {
                        modeFilters.Add(BandPlanEmissionTypeEnum.PHONE);
                    }
                    if (cbDigital.Checked)
                    {
                        modeFilters.Add(BandPlanEmissionTypeEnum.DIGITAL);
                    }
                }
                // GetFiltered is never passed an empty list. When no type was collected, for
                // example when all three boxes are unchecked, the list becomes [UNDEFINED].
                if (modeFilters.Count == 0)
                {
                    modeFilters.Add(BandPlanEmissionTypeEnum.UNDEFINED);   //nothing is displayed
                }

                // Walks every stored spot, not only the ones that will be shown, and writes the
                // flags directly onto those ClusterItem objects. It runs before GetFiltered, so
                // the items returned below already carry fresh flags for the rows and colouring.
                foreach (ClusterItem clusterItem in Storage.TheCluster)
                {
                    // The statistics entry is looked up by the spot's country text. CountryWorked
                    // is overwritten for every spot, worked or not.
                    var statisticThe = Storage.TheStatistics.GetCountry(clusterItem.Country);
                    clusterItem.CountryWorked = statisticThe.Worked;

                    // The band, mode and confirmation flags are refreshed only for countries
                    // marked worked. For an unworked country they are not assigned here and keep
                    // whatever values the item already holds.
                    if (statisticThe.Worked)
                    {
                        // The empty catch means a failing band lookup or status read stops
                        // updating this spot only. Flags already assigned stay, the remaining ones
                        // keep their earlier values, and the loop continues with the next spot.
                        try
                        {
                            // Gets the country's statistics for the spot's own band. The
                            // band-level flags below come from this object.
                            var band = statisticThe.GetBand(clusterItem.Band);
                            clusterItem.CountryBandWorked = band.Worked;

                            // Country-wide confirmation flags, independent of band and mode. In
                            // the QSL, EQSL, LOTW and LOTW_QSL display modes they drive the
                            // country cell colour.
                            clusterItem.QslConfirmed = statisticThe.WorkedStatus.QslConfirmed;
                            clusterItem.EqslConfirmed = statisticThe.WorkedStatus.EqslConfirmed;
                            clusterItem.LotwConfirmed = statisticThe.WorkedStatus.LotwConfirmed;

                            // Confirmation flags for this country on the spot's band. In the
                            // confirmation display modes they drive the band cell colour.
                            clusterItem.QslConfirmedOnBand = band.WorkedStatus.QslConfirmed;
                            clusterItem.EqslConfirmedOnBand = band.WorkedStatus.EqslConfirmed;
                            clusterItem.LotwConfirmedOnBand = band.WorkedStatus.LotwConfirmed;

                            // The spot's emission type selects one per-mode status. From it, eight
                            // flags are set: worked and three confirmations for the mode across
                            // the country, and the same four for the mode on this band.
                            switch (clusterItem.EmissionType)
                            {
                                // CW spots take their mode flags from the Cw status of both the
                                // country and the band.
                                case BandPlanEmissionTypeEnum.CW:
                                    {
                                        clusterItem.CountryModeWorked = statisticThe.WorkedStatus.Cw.Worked;
                                        clusterItem.QslConfirmedOnMode = statisticThe.WorkedStatus.Cw.QslConfirmed;
                                        clusterItem.EqslConfirmedOnMode = statisticThe.WorkedStatus.Cw.EqslConfirmed;
                                        clusterItem.LotwConfirmedOnMode = statisticThe.WorkedStatus.Cw.LotwConfirmed;

                                        clusterItem.CountryModeOnBandWorked = band.WorkedStatus.Cw.Worked;
                                        clusterItem.QslConfirmedModeOnBand = band.WorkedStatus.Cw.QslConfirmed;
                                        clusterItem.EqslConfirmedModeOnBand = band.WorkedStatus.Cw.EqslConfirmed;
                                        clusterItem.LotwConfirmedModeOnBand = band.WorkedStatus.Cw.LotwConfirmed;
                                    }
                                    break;
                                // DIGITAL spots take their mode flags from the Digital status.
                                case BandPlanEmissionTypeEnum.DIGITAL:
                                    {
                                        clusterItem.CountryModeWorked = statisticThe.WorkedStatus.Digital.Worked;
                                        clusterItem.QslConfirmedOnMode = statisticThe.WorkedStatus.Digital.QslConfirmed;
                                        clusterItem.EqslConfirmedOnMode = statisticThe.WorkedStatus.Digital.EqslConfirmed;
                                        clusterItem.LotwConfirmedOnMode = statisticThe.WorkedStatus.Digital.LotwConfirmed;

                                        clusterItem.CountryModeOnBandWorked = band.WorkedStatus.Digital.Worked;
                                        clusterItem.QslConfirmedModeOnBand = band.WorkedStatus.Digital.QslConfirmed;
                                        clusterItem.EqslConfirmedModeOnBand = band.WorkedStatus.Digital.EqslConfirmed;
                                        clusterItem.LotwConfirmedModeOnBand = band.WorkedStatus.Digital.LotwConfirmed;
                                    }
                                    break;
                                // PHONE spots take their mode flags from the Phone status.
                                case BandPlanEmissionTypeEnum.PHONE:
                                    {
                                        clusterItem.CountryModeWorked = statisticThe.WorkedStatus.Phone.Worked;
                                        clusterItem.QslConfirmedOnMode = statisticThe.WorkedStatus.Phone.QslConfirmed;
                                        clusterItem.EqslConfirmedOnMode = statisticThe.WorkedStatus.Phone.EqslConfirmed;
                                        clusterItem.LotwConfirmedOnMode = statisticThe.WorkedStatus.Phone.LotwConfirmed;

                                        clusterItem.CountryModeOnBandWorked = band.WorkedStatus.Phone.Worked;
                                        clusterItem.QslConfirmedModeOnBand = band.WorkedStatus.Phone.QslConfirmed;
                                        clusterItem.EqslConfirmedModeOnBand = band.WorkedStatus.Phone.EqslConfirmed;
                                        clusterItem.LotwConfirmedModeOnBand = band.WorkedStatus.Phone.LotwConfirmed;
                                    }
                                    break;
                                // Any other emission type, UNDEFINED included, clears all eight
                                // mode flags. Its emission cell is then coloured with the
                                // band-not-worked colours in every display mode.
                                default:
                                    {
                                        clusterItem.CountryModeWorked = false;
                                        clusterItem.QslConfirmedOnMode = false;
                                        clusterItem.EqslConfirmedOnMode = false;
                                        clusterItem.LotwConfirmedOnMode = false;

                                        clusterItem.CountryModeOnBandWorked = false;
                                        clusterItem.QslConfirmedModeOnBand = false;
                                        clusterItem.EqslConfirmedModeOnBand = false;
                                        clusterItem.LotwConfirmedModeOnBand = false;
                                    }
                                    break;
                            }
                        }
                        catch
                        {
                        }
                    }
                }

                {
                    // This bare block only scopes the filtering and display steps. With
                    // cbActualBand checked the radio's band from Storage.ActualBand is used;
                    // otherwise the band is whatever text cmbBand shows.
                    filteredBand = string.Empty;
                    if (cbActualBand.Checked)
                    {
                        filteredBand = Storage.ActualBand;
                    }
                    else
                    {
                        filteredBand = cmbBand.Text;
                    }

                    clusterItems = new ClusterItems();

                    // clusterItems is a field, so the filtered set outlives this call; the
                    // highlight pass looks items up in it by callsign. The arguments are, in
                    // order: mode list, sent-by-me, received-by-me, unworked and no-subscriber
                    // checkboxes, band, callsign text, continent checkbox, configured cluster band
                    // and WorkedDisplayMode.
                    clusterItems = Storage.TheCluster.GetFiltered(
                        modeFilters,
                        cbFilterSentByMe.Checked,
                        cbFilterReceivedByMe.Checked,
                        cbFilterUnworked.Checked,
                        cbFilterNoSubscriber.Checked,
                        filteredBand,
                        textBoxCallsign.Text,
                        cbFilterContinent.Checked,
                        Storage.TheUserConfiguration.SelectedClusterBand,
                        WorkedDisplayMode);

                    // Rows are added in the order Sort leaves the items, so the grid starts out in
                    // that order.
                    clusterItems.Sort();

                    // Columns are built only while RowTemplateInitialized is false. Later
                    // refreshes reuse them, so each column's visibility and width stay as they
                    // were at build time. The flag is set before the first column is added.
                    if (!RowTemplateInitialized)
                    {
                        // i gives each column a DisplayIndex in the order it is added. Import is
                        // 0, Callsign 1, country 2, frequency 3 and so on, up to 36 for the last
                        // of the 37 columns.
                        int i = 0;
                        RowTemplateInitialized = true;

                        // Rows are cleared again because a column cannot be removed while rows
                        // exist. Dropping the columns gives a clean build.
                        dataGridViewCluster.Rows.Clear();
                        dataGridViewCluster.Columns.Clear();

                        // Each column's Name is its resource string, and every cell lookup below
                        // uses that same string as the key. Width comes from
                        // ClusterConfig.GetWidth, which is passed the column name and the column's
                        // current width.
                        dataGridViewCluster.Columns.Add(Resources.TXTImport, Resources.TXTImport);
                        dataGridViewCluster.Columns[Resources.TXTImport].Visible = true;
                        dataGridViewCluster.Columns[Resources.TXTImport].HeaderText = Resources.TXTImport;
                        dataGridViewCluster.Columns[Resources.TXTImport].DisplayIndex = i++;
                        dataGridViewCluster.Columns[Resources.TXTImport].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTImport, dataGridViewCluster.Columns[Resources.TXTImport].Width);

                        // One style object, bold 8.25 pt Arial, is shared as DefaultCellStyle by
                        // the Callsign and QTE columns, so those two columns' cells are drawn in
                        // bold.
                        DataGridViewCellStyle headerStyle = new DataGridViewCellStyle();
                        headerStyle.Font = new Font("Arial", 8.25F, FontStyle.Bold);

                        dataGridViewCluster.Columns.Add(Resources.TXTCallsign, Resources.TXTCallsign);
                        dataGridViewCluster.Columns[Resources.TXTCallsign].Visible = true;
                        dataGridViewCluster.Columns[Resources.TXTCallsign].HeaderText = Resources.TXTCallsign;
                        dataGridViewCluster.Columns[Resources.TXTCallsign].DefaultCellStyle = headerStyle;
                        dataGridViewCluster.Columns[Resources.TXTCallsign].DisplayIndex = i++;
                        dataGridViewCluster.Columns[Resources.TXTCallsign].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTCallsign, dataGridViewCluster.Columns[Resources.TXTCallsign].Width);

                        // The country column is recoloured in each refresh's colouring pass from
                        // the worked or confirmed flags chosen by WorkedDisplayMode.
                        dataGridViewCluster.Columns.Add(Resources.TXTCL_COUNTRY, Resources.TXTCL_COUNTRY);
                        dataGridViewCluster.Columns[Resources.TXTCL_COUNTRY].Visible = true;
                        dataGridViewCluster.Columns[Resources.TXTCL_COUNTRY].HeaderText = Resources.TXTCL_COUNTRY;
                        dataGridViewCluster.Columns[Resources.TXTCL_COUNTRY].DisplayIndex = i++;
                        dataGridViewCluster.Columns[Resources.TXTCL_COUNTRY].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTCL_COUNTRY, dataGridViewCluster.Columns[Resources.TXTCL_COUNTRY].Width);

                        dataGridViewCluster.Columns.Add(Resources.TXTFrequency, Resources.TXTFrequency);
                        dataGridViewCluster.Columns[Resources.TXTFrequency].Visible = true;
                        dataGridViewCluster.Columns[Resources.TXTFrequency].HeaderText = Resources.TXTFrequency;
                        dataGridViewCluster.Columns[Resources.TXTFrequency].DisplayIndex = i++;
                        dataGridViewCluster.Columns[Resources.TXTFrequency].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTFrequency, dataGridViewCluster.Columns[Resources.TXTFrequency].Width);

                        dataGridViewCluster.Columns.Add(Resources.TXTCL_NOTE, Resources.TXTCL_NOTE);
                        dataGridViewCluster.Columns[Resources.TXTCL_NOTE].Visible = true;
                        dataGridViewCluster.Columns[Resources.TXTCL_NOTE].HeaderText = Resources.TXTCL_NOTE;
                        dataGridViewCluster.Columns[Resources.TXTCL_NOTE].DisplayIndex = i++;
                        dataGridViewCluster.Columns[Resources.TXTCL_NOTE].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTCL_NOTE, dataGridViewCluster.Columns[Resources.TXTCL_NOTE].Width);

                        // The band column is recoloured in the same pass from the band-level
                        // flags.
                        dataGridViewCluster.Columns.Add(Resources.TXTCL_BAND, Resources.TXTCL_BAND);
                        dataGridViewCluster.Columns[Resources.TXTCL_BAND].Visible = true;
                        dataGridViewCluster.Columns[Resources.TXTCL_BAND].HeaderText = Resources.TXTCL_BAND;
                        dataGridViewCluster.Columns[Resources.TXTCL_BAND].DisplayIndex = i++;
                        dataGridViewCluster.Columns[Resources.TXTCL_BAND].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTCL_BAND, dataGridViewCluster.Columns[Resources.TXTCL_BAND].Width);

                        // For this column the Name and header differ: cells are addressed by
                        // TXTcmbEmission, while TXTcmbEmissionHeader is only the visible caption.
                        // The same split applies to QTE, TxtNoteExt, STATIONWORKED, DXCCBAND and
                        // the confirmation columns.
                        dataGridViewCluster.Columns.Add(Resources.TXTcmbEmission, Resources.TXTcmbEmissionHeader);
                        dataGridViewCluster.Columns[Resources.TXTcmbEmission].Visible = true;
                        dataGridViewCluster.Columns[Resources.TXTcmbEmission].HeaderText = Resources.TXTcmbEmissionHeader;
                        dataGridViewCluster.Columns[Resources.TXTcmbEmission].DisplayIndex = i++;
                        dataGridViewCluster.Columns[Resources.TXTcmbEmission].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTcmbEmission, dataGridViewCluster.Columns[Resources.TXTcmbEmission].Width);

                        dataGridViewCluster.Columns.Add(Resources.TXTUser, Resources.TXTUser);
                        dataGridViewCluster.Columns[Resources.TXTUser].Visible = true;
                        dataGridViewCluster.Columns[Resources.TXTUser].HeaderText = Resources.TXTUser;
                        dataGridViewCluster.Columns[Resources.TXTUser].DisplayIndex = i++;
                        dataGridViewCluster.Columns[Resources.TXTUser].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTUser, dataGridViewCluster.Columns[Resources.TXTUser].Width);

                        // The cell template is typed int to match the Ranking values written into
                        // this column. Its cells stay null for spots whose Ranking is -1 or lower.
                        dataGridViewCluster.Columns.Add(Resources.TXTQTE, Resources.TXTQTEHeader);
                        dataGridViewCluster.Columns[Resources.TXTQTE].Visible = true;
                        dataGridViewCluster.Columns[Resources.TXTQTE].HeaderText = Resources.TXTQTEHeader;
                        dataGridViewCluster.Columns[Resources.TXTQTE].DefaultCellStyle = headerStyle;
                        dataGridViewCluster.Columns[Resources.TXTQTE].CellTemplate.ValueType = typeof(int);
                        dataGridViewCluster.Columns[Resources.TXTQTE].DisplayIndex = i++;
                        dataGridViewCluster.Columns[Resources.TXTQTE].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTQTE, dataGridViewCluster.Columns[Resources.TXTQTE].Width);

                        // WrapMode True lets long extended notes wrap inside the cell. Whether the
                        // wrapped lines show depends on the row height.
                        dataGridViewCluster.Columns.Add(Resources.TxtNoteExt, Resources.TxtNoteExt);
                        dataGridViewCluster.Columns[Resources.TxtNoteExt].Visible = true;
                        dataGridViewCluster.Columns[Resources.TxtNoteExt].HeaderText = Resources.TxtNoteExtHeader;
                        dataGridViewCluster.Columns[Resources.TxtNoteExt].DisplayIndex = i++;
                        dataGridViewCluster.Columns[Resources.TxtNoteExt].DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                        dataGridViewCluster.Columns[Resources.TxtNoteExt].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TxtNoteExt, dataGridViewCluster.Columns[Resources.TxtNoteExt].Width);

                        // Holds the short-path and long-path bearings as text, built when the rows
                        // are filled.
                        dataGridViewCluster.Columns.Add(Resources.TxtDirection, Resources.TxtDirection);
                        dataGridViewCluster.Columns[Resources.TxtDirection].Visible = true;
                        dataGridViewCluster.Columns[Resources.TxtDirection].HeaderText = Resources.TxtDirection;
                        dataGridViewCluster.Columns[Resources.TxtDirection].DisplayIndex = i++;
                        dataGridViewCluster.Columns[Resources.TxtDirection].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TxtDirection, dataGridViewCluster.Columns[Resources.TxtDirection].Width);

                        // This checkbox column, like the other detail columns that follow, is
                        // visible only if cbShowDetails was checked when the columns were built.
                        // Because columns are built once, later refreshes do not re-read the
                        // checkbox here.
                        dataGridViewCluster.Columns.Add(new DataGridViewCheckBoxColumn { Name = Resources.TXTDXCCISWORKED });
                        dataGridViewCluster.Columns[Resources.TXTDXCCISWORKED].Visible = cbShowDetails.Checked;
                        dataGridViewCluster.Columns[Resources.TXTDXCCISWORKED].HeaderText = Resources.TXTDXCCISWORKED;
                        dataGridViewCluster.Columns[Resources.TXTDXCCISWORKED].DisplayIndex = i++;
                        dataGridViewCluster.Columns[Resources.TXTDXCCISWORKED].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTDXCCISWORKED, dataGridViewCluster.Columns[Resources.TXTDXCCISWORKED].Width);

                        // Shows the spot's Dxcc value. It follows the same cbShowDetails
                        // visibility rule.
                        dataGridViewCluster.Columns.Add(Resources.TXTCL_DXCC, Resources.TXTCL_DXCC);
                        dataGridViewCluster.Columns[Resources.TXTCL_DXCC].Visible = cbShowDetails.Checked;
                        dataGridViewCluster.Columns[Resources.TXTCL_DXCC].HeaderText = Resources.TXTCL_DXCC;
                        dataGridViewCluster.Columns[Resources.TXTCL_DXCC].DisplayIndex = i++;
                        dataGridViewCluster.Columns[Resources.TXTCL_DXCC].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTCL_DXCC, dataGridViewCluster.Columns[Resources.TXTCL_DXCC].Width);

                        // Always hidden. Its cell receives StationWorked, and the colouring pass
                        // reads that value back as text to choose the callsign colours.
                        dataGridViewCluster.Columns.Add(new DataGridViewCheckBoxColumn { Name = Resources.TXTSTATIONWORKED });
                        dataGridViewCluster.Columns[Resources.TXTSTATIONWORKED].Visible = false;
                        dataGridViewCluster.Columns[Resources.TXTSTATIONWORKED].HeaderText = Resources.TXTSTATIONWORKEDHeader;
                        dataGridViewCluster.Columns[Resources.TXTSTATIONWORKED].DisplayIndex = i++;
                        dataGridViewCluster.Columns[Resources.TXTSTATIONWORKED].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTSTATIONWORKED, dataGridViewCluster.Columns[Resources.TXTSTATIONWORKED].Width);

                        // This and the following data columns up to TXTREPORTERLOCATOR are always
                        // hidden. They carry item values per row: callsign location, continent,
                        // Highlighted flag, locator, received time and the reporter's continent
                        // and locator.
                        dataGridViewCluster.Columns.Add(Resources.TXTCALLSIGNLOCATION, Resources.TXTCALLSIGNLOCATION);
                        dataGridViewCluster.Columns[Resources.TXTCALLSIGNLOCATION].Visible = false;
                        dataGridViewCluster.Columns[Resources.TXTCALLSIGNLOCATION].HeaderText = Resources.TXTCALLSIGNLOCATION;
                        dataGridViewCluster.Columns[Resources.TXTCALLSIGNLOCATION].DisplayIndex = i++;
                        dataGridViewCluster.Columns[Resources.TXTCALLSIGNLOCATION].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTCALLSIGNLOCATION, dataGridViewCluster.Columns[Resources.TXTCALLSIGNLOCATION].Width);

                        dataGridViewCluster.Columns.Add(Resources.TXTCONTINENT, Resources.TXTCONTINENT);
                        dataGridViewCluster.Columns[Resources.TXTCONTINENT].Visible = false;
                        dataGridViewCluster.Columns[Resources.TXTCONTINENT].HeaderText = Resources.TXTCONTINENT;
                        dataGridViewCluster.Columns[Resources.TXTCONTINENT].DisplayIndex = i++;
                        dataGridViewCluster.Columns[Resources.TXTCONTINENT].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTCONTINENT, dataGridViewCluster.Columns[Resources.TXTCONTINENT].Width);

                        dataGridViewCluster.Columns.Add(new DataGridViewCheckBoxColumn { Name = Resources.TXTHighlighted });
                        dataGridViewCluster.Columns[Resources.TXTHighlighted].Visible = false;
                        dataGridViewCluster.Columns[Resources.TXTHighlighted].HeaderText = Resources.TXTHighlighted;
                        dataGridViewCluster.Columns[Resources.TXTHighlighted].DisplayIndex = i++;
                        dataGridViewCluster.Columns[Resources.TXTHighlighted].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTHighlighted, dataGridViewCluster.Columns[Resources.TXTHighlighted].Width);

                        dataGridViewCluster.Columns.Add(Resources.TXTLOCATOR, Resources.TXTLOCATOR);
                        dataGridViewCluster.Columns[Resources.TXTLOCATOR].Visible = false;
                        dataGridViewCluster.Columns[Resources.TXTLOCATOR].HeaderText = Resources.TXTLOCATOR;
                        dataGridViewCluster.Columns[Resources.TXTLOCATOR].DisplayIndex = i++;
                        dataGridViewCluster.Columns[Resources.TXTLOCATOR].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTLOCATOR, dataGridViewCluster.Columns[Resources.TXTLOCATOR].Width);

                        dataGridViewCluster.Columns.Add(Resources.TXTRECEIVEDDATETIME, Resources.TXTRECEIVEDDATETIME);
                        dataGridViewCluster.Columns[Resources.TXTRECEIVEDDATETIME].Visible = false;
                        dataGridViewCluster.Columns[Resources.TXTRECEIVEDDATETIME].HeaderText = Resources.TXTRECEIVEDDATETIME;
                        dataGridViewCluster.Columns[Resources.TXTRECEIVEDDATETIME].DisplayIndex = i++;
                        dataGridViewCluster.Columns[Resources.TXTRECEIVEDDATETIME].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTRECEIVEDDATETIME, dataGridViewCluster.Columns[Resources.TXTRECEIVEDDATETIME].Width);

                        dataGridViewCluster.Columns.Add(Resources.TXTREPORTERCONTINENT, Resources.TXTREPORTERCONTINENT);
                        dataGridViewCluster.Columns[Resources.TXTREPORTERCONTINENT].Visible = false;
                        dataGridViewCluster.Columns[Resources.TXTREPORTERCONTINENT].HeaderText = Resources.TXTREPORTERCONTINENT;
                        dataGridViewCluster.Columns[Resources.TXTREPORTERCONTINENT].DisplayIndex = i++;
                        dataGridViewCluster.Columns[Resources.TXTREPORTERCONTINENT].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTREPORTERCONTINENT, dataGridViewCluster.Columns[Resources.TXTREPORTERCONTINENT].Width);

                        dataGridViewCluster.Columns.Add(Resources.TXTREPORTERLOCATOR, Resources.TXTREPORTERLOCATOR);
                        dataGridViewCluster.Columns[Resources.TXTREPORTERLOCATOR].Visible = false;
                        dataGridViewCluster.Columns[Resources.TXTREPORTERLOCATOR].HeaderText = Resources.TXTREPORTERLOCATOR;
                        dataGridViewCluster.Columns[Resources.TXTREPORTERLOCATOR].DisplayIndex = i++;
                        dataGridViewCluster.Columns[Resources.TXTREPORTERLOCATOR].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTREPORTERLOCATOR, dataGridViewCluster.Columns[Resources.TXTREPORTERLOCATOR].Width);

                        // Addressed as TXTDXCCBAND but captioned with TXTNEWOLD. It holds
                        // CountryBandWorked, which Country display mode uses to colour the band
                        // cell.
                        dataGridViewCluster.Columns.Add(new DataGridViewCheckBoxColumn { Name = Resources.TXTDXCCBAND });
                        dataGridViewCluster.Columns[Resources.TXTDXCCBAND].Visible = cbShowDetails.Checked;
                        dataGridViewCluster.Columns[Resources.TXTDXCCBAND].HeaderText = Resources.TXTNEWOLD;
                        dataGridViewCluster.Columns[Resources.TXTDXCCBAND].DisplayIndex = i++;
                        dataGridViewCluster.Columns[Resources.TXTDXCCBAND].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTDXCCBAND, dataGridViewCluster.Columns[Resources.TXTDXCCBAND].Width);

                        // Holds CountryModeWorked. In Country mode it drives the emission colour
                        // when cbFilterNoSubscriber is unchecked.
                        dataGridViewCluster.Columns.Add(new DataGridViewCheckBoxColumn { Name = Resources.TXTNEWDXCCMODE });
                        dataGridViewCluster.Columns[Resources.TXTNEWDXCCMODE].Visible = cbShowDetails.Checked;
                        dataGridViewCluster.Columns[Resources.TXTNEWDXCCMODE].HeaderText = Resources.TXTNEWDXCCMODEHeader;
                        dataGridViewCluster.Columns[Resources.TXTNEWDXCCMODE].DisplayIndex = i++;
                        dataGridViewCluster.Columns[Resources.TXTNEWDXCCMODE].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTNEWDXCCMODE, dataGridViewCluster.Columns[Resources.TXTNEWDXCCMODE].Width);

                        // Holds CountryModeOnBandWorked. In Country mode it drives the emission
                        // colour when cbFilterNoSubscriber is checked.
                        dataGridViewCluster.Columns.Add(new DataGridViewCheckBoxColumn { Name = Resources.TXTNEWDXCCMODEONBAND });
                        dataGridViewCluster.Columns[Resources.TXTNEWDXCCMODEONBAND].Visible = cbShowDetails.Checked;
                        dataGridViewCluster.Columns[Resources.TXTNEWDXCCMODEONBAND].HeaderText = Resources.TXTNEWDXCCMODEONBANDHeader;
                        dataGridViewCluster.Columns[Resources.TXTNEWDXCCMODEONBAND].DisplayIndex = i++;
                        dataGridViewCluster.Columns[Resources.TXTNEWDXCCMODEONBAND].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTNEWDXCCMODEONBAND, dataGridViewCluster.Columns[Resources.TXTNEWDXCCMODEONBAND].Width);

                        // Always hidden. It receives LotwUser, whose text is compared with
                        // Constants.DXPEDITION to style the time cell.
                        dataGridViewCluster.Columns.Add(new DataGridViewCheckBoxColumn { Name = Resources.TXTcmbLOTW });
                        dataGridViewCluster.Columns[Resources.TXTcmbLOTW].Visible = false;
                        dataGridViewCluster.Columns[Resources.TXTcmbLOTW].HeaderText = Resources.TXTcmbLOTWHeader;
                        dataGridViewCluster.Columns[Resources.TXTcmbLOTW].DisplayIndex = i++;
                        dataGridViewCluster.Columns[Resources.TXTcmbLOTW].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTcmbLOTW, dataGridViewCluster.Columns[Resources.TXTcmbLOTW].Width);

                        // The country-wide QSL, eQSL and LoTW columns added here and next feed the
                        // country cell colour in the confirmation display modes.
                        dataGridViewCluster.Columns.Add(new DataGridViewCheckBoxColumn { Name = Resources.TXTQSLCONFIRMED });
                        dataGridViewCluster.Columns[Resources.TXTQSLCONFIRMED].Visible = cbShowDetails.Checked;
                        dataGridViewCluster.Columns[Resources.TXTQSLCONFIRMED].HeaderText = Resources.TXTQSLCONFIRMEDHeader;
                        dataGridViewCluster.Columns[Resources.TXTQSLCONFIRMED].DisplayIndex = i++;
                        dataGridViewCluster.Columns[Resources.TXTQSLCONFIRMED].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTQSLCONFIRMED, dataGridViewCluster.Columns[Resources.TXTQSLCONFIRMED].Width);

                        dataGridViewCluster.Columns.Add(new DataGridViewCheckBoxColumn { Name = Resources.TXTEQSLCONFIRMED });
                        dataGridViewCluster.Columns[Resources.TXTEQSLCONFIRMED].Visible = cbShowDetails.Checked;
                        dataGridViewCluster.Columns[Resources.TXTEQSLCONFIRMED].HeaderText = Resources.TXTEQSLCONFIRMEDHeader;
                        dataGridViewCluster.Columns[Resources.TXTEQSLCONFIRMED].DisplayIndex = i++;
                        dataGridViewCluster.Columns[Resources.TXTEQSLCONFIRMED].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTEQSLCONFIRMED, dataGridViewCluster.Columns[Resources.TXTEQSLCONFIRMED].Width);

                        dataGridViewCluster.Columns.Add(new DataGridViewCheckBoxColumn { Name = Resources.TXTLOTWCONFIRMED });
                        dataGridViewCluster.Columns[Resources.TXTLOTWCONFIRMED].Visible = cbShowDetails.Checked;
                        dataGridViewCluster.Columns[Resources.TXTLOTWCONFIRMED].HeaderText = Resources.TXTLOTWCONFIRMEDHeader;
                        dataGridViewCluster.Columns[Resources.TXTLOTWCONFIRMED].DisplayIndex = i++;
                        dataGridViewCluster.Columns[Resources.TXTLOTWCONFIRMED].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTLOTWCONFIRMED, dataGridViewCluster.Columns[Resources.TXTLOTWCONFIRMED].Width);

                        // These three on-band confirmation columns feed the band cell colour in
                        // the confirmation display modes.
                        dataGridViewCluster.Columns.Add(new DataGridViewCheckBoxColumn { Name = Resources.TXTQSLONBAND });
                        dataGridViewCluster.Columns[Resources.TXTQSLONBAND].Visible = cbShowDetails.Checked;
                        dataGridViewCluster.Columns[Resources.TXTQSLONBAND].HeaderText = Resources.TXTQSLONBANDHeader;
                        dataGridViewCluster.Columns[Resources.TXTQSLONBAND].DisplayIndex = i++;
                        dataGridViewCluster.Columns[Resources.TXTQSLONBAND].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTQSLONBAND, dataGridViewCluster.Columns[Resources.TXTQSLONBAND].Width);

                        dataGridViewCluster.Columns.Add(new DataGridViewCheckBoxColumn { Name = Resources.TXTEQSLONBAND });
                        dataGridViewCluster.Columns[Resources.TXTEQSLONBAND].Visible = cbShowDetails.Checked;
                        dataGridViewCluster.Columns[Resources.TXTEQSLONBAND].HeaderText = Resources.TXTEQSLONBANDHeader;
                        dataGridViewCluster.Columns[Resources.TXTEQSLONBAND].DisplayIndex = i++;
                        dataGridViewCluster.Columns[Resources.TXTEQSLONBAND].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTEQSLONBAND, dataGridViewCluster.Columns[Resources.TXTEQSLONBAND].Width);

                        dataGridViewCluster.Columns.Add(new DataGridViewCheckBoxColumn { Name = Resources.TXTLOTWONBAND });
                        dataGridViewCluster.Columns[Resources.TXTLOTWONBAND].Visible = cbShowDetails.Checked;
                        dataGridViewCluster.Columns[Resources.TXTLOTWONBAND].HeaderText = Resources.TXTLOTWONBANDHeader;
                        dataGridViewCluster.Columns[Resources.TXTLOTWONBAND].DisplayIndex = i++;
                        dataGridViewCluster.Columns[Resources.TXTLOTWONBAND].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTLOTWONBAND, dataGridViewCluster.Columns[Resources.TXTLOTWONBAND].Width);

                        // Mode-wide confirmation columns. They colour the emission cell when
                        // cbFilterNoSubscriber is unchecked.
                        dataGridViewCluster.Columns.Add(new DataGridViewCheckBoxColumn { Name = Resources.TXTQSLCONFIRMEDONMODE });
                        dataGridViewCluster.Columns[Resources.TXTQSLCONFIRMEDONMODE].Visible = cbShowDetails.Checked;
                        dataGridViewCluster.Columns[Resources.TXTQSLCONFIRMEDONMODE].HeaderText = Resources.TXTQSLCONFIRMEDONMODEHeader;
                        dataGridViewCluster.Columns[Resources.TXTQSLCONFIRMEDONMODE].DisplayIndex = i++;
                        dataGridViewCluster.Columns[Resources.TXTQSLCONFIRMEDONMODE].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTQSLCONFIRMEDONMODE, dataGridViewCluster.Columns[Resources.TXTQSLCONFIRMEDONMODE].Width);

                        dataGridViewCluster.Columns.Add(new DataGridViewCheckBoxColumn { Name = Resources.TXTEQSLCONFIRMEDONMODE });
                        dataGridViewCluster.Columns[Resources.TXTEQSLCONFIRMEDONMODE].Visible = cbShowDetails.Checked;
                        dataGridViewCluster.Columns[Resources.TXTEQSLCONFIRMEDONMODE].HeaderText = Resources.TXTEQSLCONFIRMEDONMODEHeader;
                        dataGridViewCluster.Columns[Resources.TXTEQSLCONFIRMEDONMODE].DisplayIndex = i++;
                        dataGridViewCluster.Columns[Resources.TXTEQSLCONFIRMEDONMODE].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTEQSLCONFIRMEDONMODE, dataGridViewCluster.Columns[Resources.TXTEQSLCONFIRMEDONMODE].Width);

                        dataGridViewCluster.Columns.Add(new DataGridViewCheckBoxColumn { Name = Resources.TXTLOTWCONFIRMEDONMODE });
                        dataGridViewCluster.Columns[Resources.TXTLOTWCONFIRMEDONMODE].Visible = cbShowDetails.Checked;
                        dataGridViewCluster.Columns[Resources.TXTLOTWCONFIRMEDONMODE].HeaderText = Resources.TXTLOTWCONFIRMEDONMODEHeader;
                        dataGridViewCluster.Columns[Resources.TXTLOTWCONFIRMEDONMODE].DisplayIndex = i++;
                        dataGridViewCluster.Columns[Resources.TXTLOTWCONFIRMEDONMODE].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTLOTWCONFIRMEDONMODE, dataGridViewCluster.Columns[Resources.TXTLOTWCONFIRMEDONMODE].Width);

                        // Mode-on-band confirmation columns. They colour the emission cell when
                        // cbFilterNoSubscriber is checked.
                        dataGridViewCluster.Columns.Add(new DataGridViewCheckBoxColumn { Name = Resources.TXTQSLCONFIRMEDONMODEONBAND });
                        dataGridViewCluster.Columns[Resources.TXTQSLCONFIRMEDONMODEONBAND].Visible = cbShowDetails.Checked;
                        dataGridViewCluster.Columns[Resources.TXTQSLCONFIRMEDONMODEONBAND].HeaderText = Resources.TXTQSLCONFIRMEDONMODEONBANDHeader;
                        dataGridViewCluster.Columns[Resources.TXTQSLCONFIRMEDONMODEONBAND].DisplayIndex = i++;
                        dataGridViewCluster.Columns[Resources.TXTQSLCONFIRMEDONMODEONBAND].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTQSLCONFIRMEDONMODEONBAND, dataGridViewCluster.Columns[Resources.TXTQSLCONFIRMEDONMODEONBAND].Width);

                        dataGridViewCluster.Columns.Add(new DataGridViewCheckBoxColumn { Name = Resources.TXTEQSLCONFIRMEDONMODEONBAND });
                        dataGridViewCluster.Columns[Resources.TXTEQSLCONFIRMEDONMODEONBAND].Visible = cbShowDetails.Checked;
                        dataGridViewCluster.Columns[Resources.TXTEQSLCONFIRMEDONMODEONBAND].HeaderText = Resources.TXTEQSLCONFIRMEDONMODEONBANDHeader;
                        dataGridViewCluster.Columns[Resources.TXTEQSLCONFIRMEDONMODEONBAND].DisplayIndex = i++;
                        dataGridViewCluster.Columns[Resources.TXTEQSLCONFIRMEDONMODEONBAND].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTEQSLCONFIRMEDONMODEONBAND, dataGridViewCluster.Columns[Resources.TXTEQSLCONFIRMEDONMODEONBAND].Width);

                        dataGridViewCluster.Columns.Add(new DataGridViewCheckBoxColumn { Name = Resources.TXTLOTWCONFIRMEDONMODEONBAND });
                        dataGridViewCluster.Columns[Resources.TXTLOTWCONFIRMEDONMODEONBAND].Visible = cbShowDetails.Checked;
                        dataGridViewCluster.Columns[Resources.TXTLOTWCONFIRMEDONMODEONBAND].HeaderText = Resources.TXTLOTWCONFIRMEDONMODEONBANDHeader;
                        dataGridViewCluster.Columns[Resources.TXTLOTWCONFIRMEDONMODEONBAND].DisplayIndex = i++;
                        dataGridViewCluster.Columns[Resources.TXTLOTWCONFIRMEDONMODEONBAND].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTLOTWCONFIRMEDONMODEONBAND, dataGridViewCluster.Columns[Resources.TXTLOTWCONFIRMEDONMODEONBAND].Width);
                    }

                    // One row per filtered item, in sorted order. Rows.Add returns the new row's
                    // index, which addresses every cell below.
                    foreach (ClusterItem clusterItem in clusterItems)
                    {
                        int index = dataGridViewCluster.Rows.Add();
                        // The row keeps a reference to its ClusterItem. Reselection below, and the
                        // selection capture at the start of the next refresh, read
                        // ReceivedDateTime through this Tag.
                        dataGridViewCluster.Rows[index].Tag = clusterItem;

                        // The first column, TXTImport, shows the spot's Time. Beacon matches and
                        // DXPEDITION spots restyle this same cell later.
                        dataGridViewCluster.Rows[index].Cells[Resources.TXTImport].Value = clusterItem.Time;
                        // A Ranking of -1 or lower leaves the QTE cell null rather than writing a
                        // number. The QTE colouring pass checks for null first, so those rows are
                        // never highlighted there.
                        if (clusterItem.Ranking > -1)
                        {
                            dataGridViewCluster.Rows[index].Cells[Resources.TXTQTE].Value = clusterItem.Ranking;
                        }
                        dataGridViewCluster.Rows[index].Cells[Resources.TXTCallsign].Value = clusterItem.Callsign;
                        dataGridViewCluster.Rows[index].Cells[Resources.TXTCL_COUNTRY].Value = clusterItem.Country;
                        dataGridViewCluster.Rows[index].Cells[Resources.TXTCL_DXCC].Value = clusterItem.Dxcc;
                        dataGridViewCluster.Rows[index].Cells[Resources.TXTFrequency].Value = clusterItem.Frequency;

                        dataGridViewCluster.Rows[index].Cells[Resources.TXTCL_NOTE].Value = clusterItem.Note;
                        dataGridViewCluster.Rows[index].Cells[Resources.TXTUser].Value = clusterItem.Reporter;
                        dataGridViewCluster.Rows[index].Cells[Resources.TXTCL_BAND].Value = clusterItem.Band;
                        // The enum's name, for example CW, is shown as text.
                        dataGridViewCluster.Rows[index].Cells[Resources.TXTcmbEmission].Value = clusterItem.EmissionType.ToString();

                        // Every flag column receives a bool. The colouring pass relies on
                        // bool.ToString giving True or False, which bool.Parse reads back.
                        dataGridViewCluster.Rows[index].Cells[Resources.TXTDXCCISWORKED].Value = clusterItem.CountryWorked;
                        dataGridViewCluster.Rows[index].Cells[Resources.TXTSTATIONWORKED].Value = clusterItem.StationWorked;
                        dataGridViewCluster.Rows[index].Cells[Resources.TXTCALLSIGNLOCATION].Value = clusterItem.CallsignLocator;
                        dataGridViewCluster.Rows[index].Cells[Resources.TXTCONTINENT].Value = clusterItem.Continent;
                        dataGridViewCluster.Rows[index].Cells[Resources.TXTHighlighted].Value = clusterItem.Highlighted;
                        dataGridViewCluster.Rows[index].Cells[Resources.TXTLOCATOR].Value = clusterItem.Locator;
                        dataGridViewCluster.Rows[index].Cells[Resources.TXTRECEIVEDDATETIME].Value = clusterItem.ReceivedDateTime;
                        dataGridViewCluster.Rows[index].Cells[Resources.TXTREPORTERCONTINENT].Value = clusterItem.ReporterContinent;
                        dataGridViewCluster.Rows[index].Cells[Resources.TXTREPORTERLOCATOR].Value = clusterItem.Reporterlocator;
                        dataGridViewCluster.Rows[index].Cells[Resources.TXTDXCCBAND].Value = clusterItem.CountryBandWorked;
                        dataGridViewCluster.Rows[index].Cells[Resources.TxtNoteExt].Value = clusterItem.ExtendedNote;
                        // Besides showing ExtendedNote, the cell's Tag keeps the item's NoteList
                        // alongside the row.
                        dataGridViewCluster.Rows[index].Cells[Resources.TxtNoteExt].Tag = clusterItem.NoteList;
                        dataGridViewCluster.Rows[index].Cells[Resources.TXTcmbLOTW].Value = clusterItem.LotwUser;
                        dataGridViewCluster.Rows[index].Cells[Resources.TXTQSLCONFIRMED].Value = clusterItem.QslConfirmed;
                        dataGridViewCluster.Rows[index].Cells[Resources.TXTEQSLCONFIRMED].Value = clusterItem.EqslConfirmed;
                        dataGridViewCluster.Rows[index].Cells[Resources.TXTLOTWCONFIRMED].Value = clusterItem.LotwConfirmed;
                        dataGridViewCluster.Rows[index].Cells[Resources.TXTQSLONBAND].Value = clusterItem.QslConfirmedOnBand;
                        dataGridViewCluster.Rows[index].Cells[Resources.TXTEQSLONBAND].Value = clusterItem.EqslConfirmedOnBand;
                        dataGridViewCluster.Rows[index].Cells[Resources.TXTLOTWONBAND].Value = clusterItem.LotwConfirmedOnBand;
                        dataGridViewCluster.Rows[index].Cells[Resources.TXTNEWDXCCMODEONBAND].Value = clusterItem.CountryModeOnBandWorked;
                        dataGridViewCluster.Rows[index].Cells[Resources.TXTNEWDXCCMODE].Value = clusterItem.CountryModeWorked;
                        dataGridViewCluster.Rows[index].Cells[Resources.TXTQSLCONFIRMEDONMODEONBAND].Value = clusterItem.QslConfirmedModeOnBand;
                        dataGridViewCluster.Rows[index].Cells[Resources.TXTEQSLCONFIRMEDONMODEONBAND].Value = clusterItem.EqslConfirmedModeOnBand;
                        dataGridViewCluster.Rows[index].Cells[Resources.TXTLOTWCONFIRMEDONMODEONBAND].Value = clusterItem.LotwConfirmedModeOnBand;

                        dataGridViewCluster.Rows[index].Cells[Resources.TXTQSLCONFIRMEDONMODE].Value = clusterItem.QslConfirmedOnMode;
                        dataGridViewCluster.Rows[index].Cells[Resources.TXTEQSLCONFIRMEDONMODE].Value = clusterItem.EqslConfirmedOnMode;
                        dataGridViewCluster.Rows[index].Cells[Resources.TXTLOTWCONFIRMEDONMODE].Value = clusterItem.LotwConfirmedOnMode;

                        // Combines both bearings into one string. A short path of 45 and a long
                        // path of 225 display as 45°/225°.
                        dataGridViewCluster.Rows[index].Cells[Resources.TxtDirection].Value = clusterItem.BearingShortPath.ToString() + "°/" + clusterItem.BearingLongPath.ToString() + "°";

                    }

                    // Drops any selection the grid holds after the rows are added, so at most one
                    // row, the one matched below, ends up selected.
                    dataGridViewCluster.ClearSelection();

                    // The first row whose item has the remembered ReceivedDateTime is selected and
                    // the search stops. Only rows whose Tag is exactly a ClusterItem are compared.
                    foreach (DataGridViewRow row in dataGridViewCluster.Rows)
                    {
                        if (row.Tag.GetType() == typeof(ClusterItem))
                        {
                            if (((ClusterItem)row.Tag).ReceivedDateTime == receivedDateTime)
                            {
                                row.Selected = true;
                                break;
                            }
                        }
                    }

                    // The map callback runs only if one is attached. It runs after the rows and
                    // selection are rebuilt, but before the highlight pass below sets Highlighted
                    // on items.
                    RefreshMap?.Invoke();

                    // Counts rows highlighted by a regex rule or by the comment search. A tbBalise
                    // callsign match does not increase it.
                    int stationsHighlighted = 0;

                    // Each row is handled in its own try. A row that throws, for example on a null
                    // cell value, is logged, its remaining highlight steps are skipped, and the
                    // loop continues.
                    foreach (DataGridViewRow row in dataGridViewCluster.Rows)
                    {
                        try
                        {
                            // The tbBalise check is independent of the chain below, so a row can
                            // be marked by it and by a regex rule. Matching is a substring test on
                            // uppercased text after trimming the search text: a search of " ab "
                            // matches any callsign containing ab in any case. Only the time cell
                            // is coloured.
                            if (!string.IsNullOrEmpty(tbBalise.Text))
                            {
                                if (row.Cells[Resources.TXTCallsign].Value.ToString().ToUpper().Contains(tbBalise.Text.Trim().ToUpper()))
                                {
                                    row.Cells[Resources.TXTImport].Style.BackColor = Storage.TheUserConfiguration.ColorHighlighted;
                                    // The item is found in clusterItems by trimmed callsign. A
                                    // null result leaves only the cell colour. When several spots
                                    // share a callsign, which item gets marked is up to
                                    // GetByCallsign.
                                    ClusterItem item = clusterItems.GetByCallsign(row.Cells[Resources.TXTCallsign].Value.ToString().Trim());
                                    if (item != null)
                                    {
                                        item.Highlighted = true;
                                    }
                                }
                            }
                            // The regex rules are tried in a fixed order: the note first, then the
                            // extended note, then the callsign. Only the first match applies.
                            // Every branch paints the note cell, not the matched cell, with the
                            // colours MatchRule returns.
                            if (theRegularExpressionFilters.MatchRule(row.Cells[Resources.TXTCL_NOTE].Value.ToString(), out foreColorRow, out backColorRow))
                            {
                                row.Cells[Resources.TXTCL_NOTE].Style.BackColor = backColorRow;
                                row.Cells[Resources.TXTCL_NOTE].Style.ForeColor = foreColorRow;
                                ClusterItem item = clusterItems.GetByCallsign(row.Cells[Resources.TXTCallsign].Value.ToString().Trim());
                                if (item != null)
                                {
                                    item.Highlighted = true;
                                }

                                stationsHighlighted++;
                            }
                            else if (theRegularExpressionFilters.MatchRule(row.Cells[Resources.TxtNoteExt].Value.ToString(), out foreColorRow, out backColorRow))
                            {
                                // A rule matched the extended note, but the colours still go to
                                // the visible note cell.
                                row.Cells[Resources.TXTCL_NOTE].Style.BackColor = backColorRow;
                                row.Cells[Resources.TXTCL_NOTE].Style.ForeColor = foreColorRow;
                                ClusterItem item = clusterItems.GetByCallsign(row.Cells[Resources.TXTCallsign].Value.ToString().Trim());
                                if (item != null)
                                {
                                    item.Highlighted = true;
                                }
                                stationsHighlighted++;
                            }
                            else if (theRegularExpressionFilters.MatchRule(row.Cells[Resources.TXTCallsign].Value.ToString(), out foreColorRow, out backColorRow))
                            {
                                // A rule matched the callsign, and again the note cell takes the
                                // colours.
                                row.Cells[Resources.TXTCL_NOTE].Style.BackColor = backColorRow;
                                row.Cells[Resources.TXTCL_NOTE].Style.ForeColor = foreColorRow;
                                ClusterItem item = clusterItems.GetByCallsign(row.Cells[Resources.TXTCallsign].Value.ToString().Trim());
                                if (item != null)
                                {
                                    item.Highlighted = true;
                                }
                                stationsHighlighted++;
                            }
                            else if (!string.IsNullOrEmpty(tbComments.Text))
                            {
                                // The comment search runs only when no regex rule matched. It is a
                                // case-insensitive substring test of the trimmed tbComments text
                                // against both note columns, and a hit paints the note cell with
                                // ColorHighlighted.
                                if (row.Cells[Resources.TXTCL_NOTE].Value.ToString().ToUpper().Contains(tbComments.Text.Trim().ToUpper()) ||
                                    row.Cells[Resources.TxtNoteExt].Value.ToString().ToUpper().Contains(tbComments.Text.Trim().ToUpper()))
                                {
                                    row.Cells[Resources.TXTCL_NOTE].Style.BackColor = Storage.TheUserConfiguration.ColorHighlighted;
                                    ClusterItem item = clusterItems.GetByCallsign(row.Cells[Resources.TXTCallsign].Value.ToString().Trim());
                                    if (item != null)
                                    {
                                        item.Highlighted = true;
                                    }
                                    stationsHighlighted++;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Logged per row, so one bad row does not stop the others from being
                            // highlighted.
                            LogWriter.Write(ex);
                        }
                    }

                    // Reset to -1 for each row, so a failed parse never carries the previous row's
                    // value into the range test.
                    int spotCountHighlight = -1;

                    foreach (DataGridViewRow row in dataGridViewCluster.Rows)
                    {
                        try
                        {
                            try
                            {
                                spotCountHighlight = -1;
                                // The QTE cell is highlighted only if it holds a number from 1 to
                                // 100 inclusive. For example 1 and 100 qualify, while 0, 101 and
                                // an empty cell do not. The inner try keeps a conversion failure
                                // from skipping the colouring below.
                                if (row.Cells[Resources.TXTQTE].Value != null && int.TryParse(row.Cells[Resources.TXTQTE].Value.ToString(), out spotCountHighlight) && spotCountHighlight > 0 && spotCountHighlight <= 100)
                                {
                                    row.Cells[Resources.TXTQTE].Style.BackColor = Storage.TheUserConfiguration.ColorHighlighted;
                                    row.Cells[Resources.TXTQTE].Style.ForeColor = Storage.TheUserConfiguration.ForeColorHighlighted;
                                }
                            }
                            catch
                            {
                            }

                            // WorkedDisplayMode selects the flags that colour the country, band
                            // and emission cells. Country mode uses the worked flags. The mode
                            // values are tested one after another, but the row matches at most
                            // one. A cell holding null makes bool.Parse throw, which skips the
                            // rest of this row's colouring.
                            if (WorkedDisplayMode == ClusterVisualization.Country)
                            {
                                if (bool.Parse(row.Cells[Resources.TXTDXCCISWORKED].Value.ToString()))
                                {
                                    row.Cells[Resources.TXTCL_COUNTRY].Style.BackColor = Storage.TheUserConfiguration.ColorWorked;
                                    row.Cells[Resources.TXTCL_COUNTRY].Style.ForeColor = Storage.TheUserConfiguration.ForeColorWorked;
                                }
                                else
                                {
                                    row.Cells[Resources.TXTCL_COUNTRY].Style.BackColor = Storage.TheUserConfiguration.ColorUnworked;
                                    row.Cells[Resources.TXTCL_COUNTRY].Style.ForeColor = Storage.TheUserConfiguration.ForeColorUnworked;
                                }

                                // The band cell uses the band-not-worked colours rather than the
                                // unworked ones that the country cell uses.
                                if (bool.Parse(row.Cells[Resources.TXTDXCCBAND].Value.ToString()))
                                {
                                    row.Cells[Resources.TXTCL_BAND].Style.BackColor = Storage.TheUserConfiguration.ColorWorked;
                                    row.Cells[Resources.TXTCL_BAND].Style.ForeColor = Storage.TheUserConfiguration.ForeColorWorked;
                                }
                                else
                                {
                                    row.Cells[Resources.TXTCL_BAND].Style.BackColor = Storage.TheUserConfiguration.ColorBandNotWorked;
                                    row.Cells[Resources.TXTCL_BAND].Style.ForeColor = Storage.TheUserConfiguration.ForeColorBandNotWorked;
                                }
                                // With cbFilterNoSubscriber checked, the emission cell reflects
                                // the mode on this band. Otherwise it reflects the mode across all
                                // bands.
                                if (cbFilterNoSubscriber.Checked)
                                {
                                    if (bool.Parse(row.Cells[Resources.TXTNEWDXCCMODEONBAND].Value.ToString()))
                                    {
                                        row.Cells[Resources.TXTcmbEmission].Style.BackColor = Storage.TheUserConfiguration.ColorWorked;
                                        row.Cells[Resources.TXTcmbEmission].Style.ForeColor = Storage.TheUserConfiguration.ForeColorWorked;
                                    }
                                    else
                                    {
                                        row.Cells[Resources.TXTcmbEmission].Style.BackColor = Storage.TheUserConfiguration.ColorBandNotWorked;
                                        row.Cells[Resources.TXTcmbEmission].Style.ForeColor = Storage.TheUserConfiguration.ForeColorBandNotWorked;
                                    }
                                }
                                else
                                {
                                    if (bool.Parse(row.Cells[Resources.TXTNEWDXCCMODE].Value.ToString()))
                                    {
                                        row.Cells[Resources.TXTcmbEmission].Style.BackColor = Storage.TheUserConfiguration.ColorWorked;
                                        row.Cells[Resources.TXTcmbEmission].Style.ForeColor = Storage.TheUserConfiguration.ForeColorWorked;
                                    }
                                    else
                                    {
                                        row.Cells[Resources.TXTcmbEmission].Style.BackColor = Storage.TheUserConfiguration.ColorBandNotWorked;
                                        row.Cells[Resources.TXTcmbEmission].Style.ForeColor = Storage.TheUserConfiguration.ForeColorBandNotWorked;
                                    }
                                }
                            }

                            // QSL mode colours the cells from the paper QSL confirmation flags
                            // instead of the worked flags, with the same colour choices.
                            if (WorkedDisplayMode == ClusterVisualization.QSL)
                            {
                                if (bool.Parse(row.Cells[Resources.TXTQSLCONFIRMED].Value.ToString()))
                                {
                                    row.Cells[Resources.TXTCL_COUNTRY].Style.BackColor = Storage.TheUserConfiguration.ColorWorked;
                                    row.Cells[Resources.TXTCL_COUNTRY].Style.ForeColor = Storage.TheUserConfiguration.ForeColorWorked;
                                }
                                else
                                {
                                    row.Cells[Resources.TXTCL_COUNTRY].Style.BackColor = Storage.TheUserConfiguration.ColorUnworked;
                                    row.Cells[Resources.TXTCL_COUNTRY].Style.ForeColor = Storage.TheUserConfiguration.ForeColorUnworked;
                                }

                                if (bool.Parse(row.Cells[Resources.TXTQSLONBAND].Value.ToString()))
                                {
                                    row.Cells[Resources.TXTCL_BAND].Style.BackColor = Storage.TheUserConfiguration.ColorWorked;
                                    row.Cells[Resources.TXTCL_BAND].Style.ForeColor = Storage.TheUserConfiguration.ForeColorWorked;
                                }
                                else
                                {
                                    row.Cells[Resources.TXTCL_BAND].Style.BackColor = Storage.TheUserConfiguration.ColorBandNotWorked;
                                    row.Cells[Resources.TXTCL_BAND].Style.ForeColor = Storage.TheUserConfiguration.ForeColorBandNotWorked;
                                }
                                if (cbFilterNoSubscriber.Checked)
                                {
                                    if (bool.Parse(row.Cells[Resources.TXTQSLCONFIRMEDONMODEONBAND].Value.ToString()))
                                    {
                                        row.Cells[Resources.TXTcmbEmission].Style.BackColor = Storage.TheUserConfiguration.ColorWorked;
                                        row.Cells[Resources.TXTcmbEmission].Style.ForeColor = Storage.TheUserConfiguration.ForeColorWorked;
                                    }
                                    else
                                    {
                                        row.Cells[Resources.TXTcmbEmission].Style.BackColor = Storage.TheUserConfiguration.ColorBandNotWorked;
                                        row.Cells[Resources.TXTcmbEmission].Style.ForeColor = Storage.TheUserConfiguration.ForeColorBandNotWorked;
                                    }
                                }
                                else
                                {
                                    if (bool.Parse(row.Cells[Resources.TXTQSLCONFIRMEDONMODE].Value.ToString()))
                                    {
                                        row.Cells[Resources.TXTcmbEmission].Style.BackColor = Storage.TheUserConfiguration.ColorWorked;
                                        row.Cells[Resources.TXTcmbEmission].Style.ForeColor = Storage.TheUserConfiguration.ForeColorWorked;
                                    }
                                    else
                                    {
                                        row.Cells[Resources.TXTcmbEmission].Style.BackColor = Storage.TheUserConfiguration.ColorBandNotWorked;
                                        row.Cells[Resources.TXTcmbEmission].Style.ForeColor = Storage.TheUserConfiguration.ForeColorBandNotWorked;
                                    }
                                }
                            }

                            // EQSL mode uses the eQSL confirmation flags in the same way.
                            if (WorkedDisplayMode == ClusterVisualization.EQSL)
                            {
                                if (bool.Parse(row.Cells[Resources.TXTEQSLCONFIRMED].Value.ToString()))
                                {
                                    row.Cells[Resources.TXTCL_COUNTRY].Style.BackColor = Storage.TheUserConfiguration.ColorWorked;
                                    row.Cells[Resources.TXTCL_COUNTRY].Style.ForeColor = Storage.TheUserConfiguration.ForeColorWorked;
                                }
                                else
                                {
                                    row.Cells[Resources.TXTCL_COUNTRY].Style.BackColor = Storage.TheUserConfiguration.ColorUnworked;
                                    row.Cells[Resources.TXTCL_COUNTRY].Style.ForeColor = Storage.TheUserConfiguration.ForeColorUnworked;
                                }

                                if (bool.Parse(row.Cells[Resources.TXTEQSLONBAND].Value.ToString()))
                                {
                                    row.Cells[Resources.TXTCL_BAND].Style.BackColor = Storage.TheUserConfiguration.ColorWorked;
                                    row.Cells[Resources.TXTCL_BAND].Style.ForeColor = Storage.TheUserConfiguration.ForeColorWorked;
                                }
                                else
                                {
                                    row.Cells[Resources.TXTCL_BAND].Style.BackColor = Storage.TheUserConfiguration.ColorBandNotWorked;
                                    row.Cells[Resources.TXTCL_BAND].Style.ForeColor = Storage.TheUserConfiguration.ForeColorBandNotWorked;
                                }
                                if (cbFilterNoSubscriber.Checked)
                                {
                                    if (bool.Parse(row.Cells[Resources.TXTEQSLCONFIRMEDONMODEONBAND].Value.ToString()))
                                    {
                                        row.Cells[Resources.TXTcmbEmission].Style.BackColor = Storage.TheUserConfiguration.ColorWorked;
                                        row.Cells[Resources.TXTcmbEmission].Style.ForeColor = Storage.TheUserConfiguration.ForeColorWorked;
                                    }
                                    else
                                    {
                                        row.Cells[Resources.TXTcmbEmission].Style.BackColor = Storage.TheUserConfiguration.ColorBandNotWorked;
                                        row.Cells[Resources.TXTcmbEmission].Style.ForeColor = Storage.TheUserConfiguration.ForeColorBandNotWorked;
                                    }
                                }
                                else
                                {
                                    if (bool.Parse(row.Cells[Resources.TXTEQSLCONFIRMEDONMODE].Value.ToString()))
                                    {
                                        row.Cells[Resources.TXTcmbEmission].Style.BackColor = Storage.TheUserConfiguration.ColorWorked;
                                        row.Cells[Resources.TXTcmbEmission].Style.ForeColor = Storage.TheUserConfiguration.ForeColorWorked;
                                    }
                                    else
                                    {
                                        row.Cells[Resources.TXTcmbEmission].Style.BackColor = Storage.TheUserConfiguration.ColorBandNotWorked;
                                        row.Cells[Resources.TXTcmbEmission].Style.ForeColor = Storage.TheUserConfiguration.ForeColorBandNotWorked;
                                    }
                                }
                            }

                            // LOTW mode uses the LoTW confirmation flags in the same way.
                            if (WorkedDisplayMode == ClusterVisualization.LOTW)
                            {
                                if (bool.Parse(row.Cells[Resources.TXTLOTWCONFIRMED].Value.ToString()))
                                {
                                    row.Cells[Resources.TXTCL_COUNTRY].Style.BackColor = Storage.TheUserConfiguration.ColorWorked;
                                    row.Cells[Resources.TXTCL_COUNTRY].Style.ForeColor = Storage.TheUserConfiguration.ForeColorWorked;
                                }
                                else
                                {
                                    row.Cells[Resources.TXTCL_COUNTRY].Style.BackColor = Storage.TheUserConfiguration.ColorUnworked;
                                    row.Cells[Resources.TXTCL_COUNTRY].Style.ForeColor = Storage.TheUserConfiguration.ForeColorUnworked;
                                }

                                if (bool.Parse(row.Cells[Resources.TXTLOTWONBAND].Value.ToString()))
                                {
                                    row.Cells[Resources.TXTCL_BAND].Style.BackColor = Storage.TheUserConfiguration.ColorWorked;
                                    row.Cells[Resources.TXTCL_BAND].Style.ForeColor = Storage.TheUserConfiguration.ForeColorWorked;
                                }
                                else
                                {
                                    row.Cells[Resources.TXTCL_BAND].Style.BackColor = Storage.TheUserConfiguration.ColorBandNotWorked;
                                    row.Cells[Resources.TXTCL_BAND].Style.ForeColor = Storage.TheUserConfiguration.ForeColorBandNotWorked;
                                }
                                if (cbFilterNoSubscriber.Checked)
                                {
                                    if (bool.Parse(row.Cells[Resources.TXTLOTWCONFIRMEDONMODEONBAND].Value.ToString()))
                                    {
                                        row.Cells[Resources.TXTcmbEmission].Style.BackColor = Storage.TheUserConfiguration.ColorWorked;
                                        row.Cells[Resources.TXTcmbEmission].Style.ForeColor = Storage.TheUserConfiguration.ForeColorWorked;
                                    }
                                    else
                                    {
                                        row.Cells[Resources.TXTcmbEmission].Style.BackColor = Storage.TheUserConfiguration.ColorBandNotWorked;
                                        row.Cells[Resources.TXTcmbEmission].Style.ForeColor = Storage.TheUserConfiguration.ForeColorBandNotWorked;
                                    }
                                }
                                else
                                {
                                    if (bool.Parse(row.Cells[Resources.TXTLOTWCONFIRMEDONMODE].Value.ToString()))
                                    {
                                        row.Cells[Resources.TXTcmbEmission].Style.BackColor = Storage.TheUserConfiguration.ColorWorked;
                                        row.Cells[Resources.TXTcmbEmission].Style.ForeColor = Storage.TheUserConfiguration.ForeColorWorked;
                                    }
                                    else
                                    {
                                        row.Cells[Resources.TXTcmbEmission].Style.BackColor = Storage.TheUserConfiguration.ColorBandNotWorked;
                                        row.Cells[Resources.TXTcmbEmission].Style.ForeColor = Storage.TheUserConfiguration.ForeColorBandNotWorked;
                                    }
                                }
                            }

                            if (WorkedDisplayMode == ClusterVisualization.LOTW_QSL)
                            {
                                // LOTW_QSL mode counts a cell as confirmed when either flag is
                                // true. For example, LoTW false with QSL true gives the worked
                                // colours; both false gives the unworked colours.
                                if (bool.Parse(row.Cells[Resources.TXTLOTWCONFIRMED].Value.ToString()) ||
                                    bool.Parse(row.Cells[Resources.TXTQSLCONFIRMED].Value.ToString()))
                                {
                                    row.Cells[Resources.TXTCL_COUNTRY].Style.BackColor = Storage.TheUserConfiguration.ColorWorked;
                                    row.Cells[Resources.TXTCL_COUNTRY].Style.ForeColor = Storage.TheUserConfiguration.ForeColorWorked;
                                }
                                else
                                {
                                    row.Cells[Resources.TXTCL_COUNTRY].Style.BackColor = Storage.TheUserConfiguration.ColorUnworked;
                                    row.Cells[Resources.TXTCL_COUNTRY].Style.ForeColor = Storage.TheUserConfiguration.ForeColorUnworked;
                                }

                                if (bool.Parse(row.Cells[Resources.TXTLOTWONBAND].Value.ToString()) ||
                                    bool.Parse(row.Cells[Resources.TXTQSLONBAND].Value.ToString()))
                                {
                                    row.Cells[Resources.TXTCL_BAND].Style.BackColor = Storage.TheUserConfiguration.ColorWorked;
                                    row.Cells[Resources.TXTCL_BAND].Style.ForeColor = Storage.TheUserConfiguration.ForeColorWorked;
                                }
                                else
                                {
                                    row.Cells[Resources.TXTCL_BAND].Style.BackColor = Storage.TheUserConfiguration.ColorBandNotWorked;
                                    row.Cells[Resources.TXTCL_BAND].Style.ForeColor = Storage.TheUserConfiguration.ForeColorBandNotWorked;
                                }
                                if (cbFilterNoSubscriber.Checked)
                                {
                                    if (bool.Parse(row.Cells[Resources.TXTLOTWCONFIRMEDONMODEONBAND].Value.ToString()) ||
                                    bool.Parse(row.Cells[Resources.TXTQSLCONFIRMEDONMODEONBAND].Value.ToString()))
                                    {
                                        row.Cells[Resources.TXTcmbEmission].Style.BackColor = Storage.TheUserConfiguration.ColorWorked;
                                        row.Cells[Resources.TXTcmbEmission].Style.ForeColor = Storage.TheUserConfiguration.ForeColorWorked;
                                    }
                                    else
                                    {
                                        row.Cells[Resources.TXTcmbEmission].Style.BackColor = Storage.TheUserConfiguration.ColorBandNotWorked;
                                        row.Cells[Resources.TXTcmbEmission].Style.ForeColor = Storage.TheUserConfiguration.ForeColorBandNotWorked;
                                    }
                                }
                                else
                                {
                                    if (bool.Parse(row.Cells[Resources.TXTLOTWCONFIRMEDONMODE].Value.ToString()) ||
                                    bool.Parse(row.Cells[Resources.TXTQSLCONFIRMEDONMODE].Value.ToString()))
                                    {
                                        row.Cells[Resources.TXTcmbEmission].Style.BackColor = Storage.TheUserConfiguration.ColorWorked;
                                        row.Cells[Resources.TXTcmbEmission].Style.ForeColor = Storage.TheUserConfiguration.ForeColorWorked;
                                    }
                                    else
                                    {
                                        row.Cells[Resources.TXTcmbEmission].Style.BackColor = Storage.TheUserConfiguration.ColorBandNotWorked;
                                        row.Cells[Resources.TXTcmbEmission].Style.ForeColor = Storage.TheUserConfiguration.ForeColorBandNotWorked;
                                    }
                                }
                            }

                            // The hidden STATIONWORKED value is compared as text with three
                            // Constants. A value matching none of them leaves the callsign cell
                            // with its default colours.
                            userWorkedLevel = row.Cells[Resources.TXTSTATIONWORKED].Value.ToString();
                            switch (userWorkedLevel)
                            {
                                case Constants.InRange:
                                    {
                                        row.Cells[Resources.TXTCallsign].Style.BackColor = Storage.TheUserConfiguration.ColorUserWorked;
                                        row.Cells[Resources.TXTCallsign].Style.ForeColor = Storage.TheUserConfiguration.ForeColorUserWorked;
                                    }
                                    break;
                                case Constants.OutRange:
                                    {
                                        row.Cells[Resources.TXTCallsign].Style.BackColor = Storage.TheUserConfiguration.ColorUserNotWorked;
                                        row.Cells[Resources.TXTCallsign].Style.ForeColor = Storage.TheUserConfiguration.ForeColorUserNotWorked;
                                    }
                                    break;
                                case Constants.InRangeOnBand:
                                    {
                                        row.Cells[Resources.TXTCallsign].Style.BackColor = Storage.TheUserConfiguration.ColorUserWorkedOnBand;
                                        row.Cells[Resources.TXTCallsign].Style.ForeColor = Storage.TheUserConfiguration.ForeColorUserWorkedOnBand;
                                    }
                                    break;
                            }

                            // When the hidden LotwUser text, uppercased, equals
                            // Constants.DXPEDITION, the time cell is drawn red in bold 10-pixel
                            // Arial. A new Font is created for each such row.
                            if (row.Cells[Resources.TXTcmbLOTW].Value.ToString().ToUpper() == Constants.DXPEDITION)
                            {
                                row.Cells[Resources.TXTImport].Style.ForeColor = Color.Red;
                                row.Cells[Resources.TXTImport].Style.Font = new Font("Arial", 10, FontStyle.Bold, GraphicsUnit.Pixel);
                            }
                        }
                        catch (Exception ex)
                        {
                            LogWriter.Write(ex);
                        }
                    }

                    // Shows the number of rows highlighted by regex rules or the comment search.
                    tbQTE.Text = stationsHighlighted.ToString();

                    try
                    {
                        // Scrolls back to the cell that was first displayed before the rebuild. If
                        // fewer rows or columns now exist, the assignment throws and the empty
                        // catch leaves the grid where it is.
                        dataGridViewCluster.FirstDisplayedCell = dataGridViewCluster.Rows[oldFirstDisplayedRow].Cells[oldFirstDisplayedColumn];
                    }
                    catch
                    {
                    }

                    // The return inside the try still runs the finally block, so layout resumes
                    // and the refresh flag is cleared.
                    return;
                }
            }
            catch (Exception ex)
            {
                // Any exception that reaches this handler ends the refresh at that point. Rows
                // already added stay in the grid.
                LogWriter.Write(ex);
                if (Storage.DebugMode)
                {
                    MessageBox.Show(ex.Message, "ClusterView - RefreshView", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            finally
            {
                // Pairs with the SuspendLayout call above and repaints the grid. Clearing
                // IsRefreshingView here means it returns to false on both success and failure.
                dataGridViewCluster.ResumeLayout();
                IsRefreshingView = false;
            }
        }
    }
}
