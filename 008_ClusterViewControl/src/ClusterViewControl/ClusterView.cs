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
        /// Rebuilds the spot grid from Storage.TheCluster: it refreshes the worked and confirmed
        /// flags on every spot, applies the filters, fills the rows, colours the cells, and then
        /// restores the selection and scroll position. Any exception is logged. The message box
        /// appears only in debug mode.
        /// </summary>
        private void RefreshView()
        {
            try
            {
                // Raised for the whole rebuild and cleared in the finally block, so it is reset on
                // every exit path, including the early return and any exception.
                IsRefreshingView = true;
                LoadBands();
                GalvoTra.BE.RegularExpressionFilters theRegularExpressionFilters;
                try
                {
                    // InvalidOperationException falls back to an empty filter set without logging.
                    // Any other exception is logged first. Either way the refresh continues with
                    // no note-colouring rules.
                    theRegularExpressionFilters = TheRegularExpressionFiltersProvider.GetValues();
                }
                catch (InvalidOperationException)
                {
                    theRegularExpressionFilters = new RegularExpressionFilters();
                }
                catch (Exception ex)
                {
                    LogWriter.Write(ex);
                    theRegularExpressionFilters = new RegularExpressionFilters();
                }

                //get selected row.
                long receivedDateTime = 0L;

                string filteredBand;
                Color foreColorRow;
                Color backColorRow;
                Mode theSearchMode;

                string userWorkedLevel;
                int oldFirstDisplayedRow = 0;
                int oldFirstDisplayedColumn = 0;

                try
                {
                    // When the grid has no displayed cell, FirstDisplayedCell is null. The empty
                    // catch then leaves both positions at 0 and skips capturing the selection.
                    oldFirstDisplayedRow = dgvCluster.FirstDisplayedCell.RowIndex;
                    oldFirstDisplayedColumn = dgvCluster.FirstDisplayedCell.ColumnIndex;

                    if (dgvCluster.SelectedRows.Count > 0)
                    {
                        try
                        {
                            // The spot's ReceivedDateTime is used as the row identity for
                            // restoring the selection after the rows are rebuilt. A value of 0
                            // means there is nothing to restore.
                            receivedDateTime = ((ClusterItem)dgvCluster.SelectedRows[0].Tag).ReceivedDateTime;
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

                // Paired with ResumeLayout in the finally block, so layout is resumed even if the
                // rebuild throws.
                dgvCluster.SuspendLayout();
                dgvCluster.Rows.Clear();

                //filters :
                List<BandPlanEmissionTypeEnum> modeFilters = new List<BandPlanEmissionTypeEnum>();
                // The current-mode option overrides the three mode check boxes. It contributes at
                // most one emission type.
                if (cbActualSearch.Checked)
                {
                    theSearchMode = new Mode(Storage.ActualMode);
                    if (theSearchMode.IsCW)
                    {
                        modeFilters.Add(BandPlanEmissionTypeEnum.CW);
                    }
                    else if (theSearchMode.IsPhone)
                    {
                        modeFilters.Add(BandPlanEmissionTypeEnum.Phone);
                    }
                    else if (theSearchMode.IsDigital)
                    {
                        modeFilters.Add(BandPlanEmissionTypeEnum.Digital);
                    }
                }
                else
                {
                    if (cbCw.Checked)
                    {
                        modeFilters.Add(BandPlanEmissionTypeEnum.CW);
                    }
                    if (cbPhone.Checked)
                    {
                        modeFilters.Add(BandPlanEmissionTypeEnum.Phone);
                    }
                    if (cbDigital.Checked)
                    {
                        modeFilters.Add(BandPlanEmissionTypeEnum.Digital);
                    }
                }
                // This is reached when no check box is ticked, or when the current mode is not CW,
                // phone or digital. Undefined keeps the list non-empty while matching no displayed
                // spot.
                if (modeFilters.Count == 0)
                {
                    modeFilters.Add(BandPlanEmissionTypeEnum.Undefined);   //nothing is displayed
                }

                // Flags are set on every spot in the cluster before filtering, because GetFiltered
                // receives the unworked option and WorkedDisplayMode.
                foreach (ClusterItem clusterItem in Storage.TheCluster)
                {
                    var statisticThe = Storage.TheStatistics.GetCountry(clusterItem.Country);
                    clusterItem.CountryWorked = statisticThe.Worked;

                    if (statisticThe.Worked)
                    {
                        try
                        {
                            // If the band lookup throws, the empty catch skips the rest of this
                            // spot's flags, and the refresh carries on with the next spot.
                            var band = statisticThe.GetBand(clusterItem.Band);
                            clusterItem.CountryBandWorked = band.Worked;

                            clusterItem.QslConfirmed = statisticThe.WorkedStatus.QslConfirmed;
                            clusterItem.EqslConfirmed = statisticThe.WorkedStatus.EqslConfirmed;
                            clusterItem.LotwConfirmed = statisticThe.WorkedStatus.LotwConfirmed;

                            clusterItem.QslConfirmedOnBand = band.WorkedStatus.QslConfirmed;
                            clusterItem.EqslConfirmedOnBand = band.WorkedStatus.EqslConfirmed;
                            clusterItem.LotwConfirmedOnBand = band.WorkedStatus.LotwConfirmed;

                            switch (clusterItem.EmissionType)
                            {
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
                                case BandPlanEmissionTypeEnum.Digital:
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
                                case BandPlanEmissionTypeEnum.Phone:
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
                                // Any emission type other than CW, digital or phone clears all the
                                // per-mode flags, so those spots never show as worked on a mode.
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
                    filteredBand = string.Empty;
                    // The band comes either from the current radio band or from the combo text,
                    // never from both.
                    if (cbActualBand.Checked)
                    {
                        filteredBand = Storage.ActualBand;
                    }
                    else
                    {
                        filteredBand = cmbBand.Text;
                    }

                    clusterItems = new ClusterItems();

                    clusterItems = Storage.TheCluster.GetFiltered(
                        modeFilters,
                        cbFilterSentByMe.Checked,
                        cbFilterReceivedByMe.Checked,
                        cbFilterUnworked.Checked,
                        cbFilterNoSubscriber.Checked,
                        filteredBand,
                        tbCallsign.Text,
                        cbFilterContinent.Checked,
                        Storage.TheUserConfiguration.SelectedClusterBand,
                        WorkedDisplayMode);

                    // Sorting happens before the rows are added, so the grid order follows the
                    // ClusterItems ordering.
                    clusterItems.Sort();

                    // Columns are built only once per control. Every later cell lookup uses these
                    // Resources names as keys, so a rename here must also be made everywhere they
                    // are read.
                    if (!RowTemplateInitialized)
                    {
                        int i = 0;
                        RowTemplateInitialized = true;

                        dgvCluster.Rows.Clear();
                        dgvCluster.Columns.Clear();

                        // The column's Name and key both come from the resource string. The width
                        // comes from the saved configuration, with the current width used as the
                        // default.
                        dgvCluster.Columns.Add(Resources.TXTImport, Resources.TXTImport);
                        dgvCluster.Columns[Resources.TXTImport].Visible = true;
                        dgvCluster.Columns[Resources.TXTImport].HeaderText = Resources.TXTImport;
                        // DisplayIndex follows creation order through i, so the column order here
                        // is the on-screen order.
                        dgvCluster.Columns[Resources.TXTImport].DisplayIndex = i++;
                        dgvCluster.Columns[Resources.TXTImport].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTImport, dgvCluster.Columns[Resources.TXTImport].Width);

                        DataGridViewCellStyle headerStyle = new DataGridViewCellStyle();
                        // One style object is shared by the callsign and QTE columns, so changing
                        // it affects both.
                        headerStyle.Font = new Font("Arial", 8.25F, FontStyle.Bold);

                        dgvCluster.Columns.Add(Resources.TXTCallsign, Resources.TXTCallsign);
                        dgvCluster.Columns[Resources.TXTCallsign].Visible = true;
                        dgvCluster.Columns[Resources.TXTCallsign].HeaderText = Resources.TXTCallsign;
                        dgvCluster.Columns[Resources.TXTCallsign].DefaultCellStyle = headerStyle;
                        dgvCluster.Columns[Resources.TXTCallsign].DisplayIndex = i++;
                        dgvCluster.Columns[Resources.TXTCallsign].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTCallsign, dgvCluster.Columns[Resources.TXTCallsign].Width);

                        dgvCluster.Columns.Add(Resources.TXTCL_COUNTRY, Resources.TXTCL_COUNTRY);
                        dgvCluster.Columns[Resources.TXTCL_COUNTRY].Visible = true;
                        dgvCluster.Columns[Resources.TXTCL_COUNTRY].HeaderText = Resources.TXTCL_COUNTRY;
                        dgvCluster.Columns[Resources.TXTCL_COUNTRY].DisplayIndex = i++;
                        dgvCluster.Columns[Resources.TXTCL_COUNTRY].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTCL_COUNTRY, dgvCluster.Columns[Resources.TXTCL_COUNTRY].Width);

                        dgvCluster.Columns.Add(Resources.TXTFrequency, Resources.TXTFrequency);
                        dgvCluster.Columns[Resources.TXTFrequency].Visible = true;
                        dgvCluster.Columns[Resources.TXTFrequency].HeaderText = Resources.TXTFrequency;
                        dgvCluster.Columns[Resources.TXTFrequency].DisplayIndex = i++;
                        dgvCluster.Columns[Resources.TXTFrequency].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTFrequency, dgvCluster.Columns[Resources.TXTFrequency].Width);

                        dgvCluster.Columns.Add(Resources.TXTCL_NOTE, Resources.TXTCL_NOTE);
                        dgvCluster.Columns[Resources.TXTCL_NOTE].Visible = true;
                        dgvCluster.Columns[Resources.TXTCL_NOTE].HeaderText = Resources.TXTCL_NOTE;
                        dgvCluster.Columns[Resources.TXTCL_NOTE].DisplayIndex = i++;
                        dgvCluster.Columns[Resources.TXTCL_NOTE].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTCL_NOTE, dgvCluster.Columns[Resources.TXTCL_NOTE].Width);

                        dgvCluster.Columns.Add(Resources.TXTCL_BAND, Resources.TXTCL_BAND);
                        dgvCluster.Columns[Resources.TXTCL_BAND].Visible = true;
                        dgvCluster.Columns[Resources.TXTCL_BAND].HeaderText = Resources.TXTCL_BAND;
                        dgvCluster.Columns[Resources.TXTCL_BAND].DisplayIndex = i++;
                        dgvCluster.Columns[Resources.TXTCL_BAND].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTCL_BAND, dgvCluster.Columns[Resources.TXTCL_BAND].Width);

                        dgvCluster.Columns.Add(Resources.TXTcmbEmission, Resources.TXTcmbEmissionHeader);
                        dgvCluster.Columns[Resources.TXTcmbEmission].Visible = true;
                        dgvCluster.Columns[Resources.TXTcmbEmission].HeaderText = Resources.TXTcmbEmissionHeader;
                        dgvCluster.Columns[Resources.TXTcmbEmission].DisplayIndex = i++;
                        dgvCluster.Columns[Resources.TXTcmbEmission].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTcmbEmission, dgvCluster.Columns[Resources.TXTcmbEmission].Width);

                        dgvCluster.Columns.Add(Resources.TXTUser, Resources.TXTUser);
                        dgvCluster.Columns[Resources.TXTUser].Visible = true;
                        dgvCluster.Columns[Resources.TXTUser].HeaderText = Resources.TXTUser;
                        dgvCluster.Columns[Resources.TXTUser].DisplayIndex = i++;
                        dgvCluster.Columns[Resources.TXTUser].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTUser, dgvCluster.Columns[Resources.TXTUser].Width);

                        dgvCluster.Columns.Add(Resources.TXTQTE, Resources.TXTQTEHeader);
                        dgvCluster.Columns[Resources.TXTQTE].Visible = true;
                        dgvCluster.Columns[Resources.TXTQTE].HeaderText = Resources.TXTQTEHeader;
                        dgvCluster.Columns[Resources.TXTQTE].DefaultCellStyle = headerStyle;
                        // The int value type lets the QTE column hold ranking numbers rather than
                        // text.
                        dgvCluster.Columns[Resources.TXTQTE].CellTemplate.ValueType = typeof(int);
                        dgvCluster.Columns[Resources.TXTQTE].DisplayIndex = i++;
                        dgvCluster.Columns[Resources.TXTQTE].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTQTE, dgvCluster.Columns[Resources.TXTQTE].Width);

                        dgvCluster.Columns.Add(Resources.TxtNoteExt, Resources.TxtNoteExt);
                        dgvCluster.Columns[Resources.TxtNoteExt].Visible = true;
                        dgvCluster.Columns[Resources.TxtNoteExt].HeaderText = Resources.TxtNoteExtHeader;
                        dgvCluster.Columns[Resources.TxtNoteExt].DisplayIndex = i++;
                        // Wrapping lets long extended notes use several lines.
                        dgvCluster.Columns[Resources.TxtNoteExt].DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                        dgvCluster.Columns[Resources.TxtNoteExt].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TxtNoteExt, dgvCluster.Columns[Resources.TxtNoteExt].Width);

                        dgvCluster.Columns.Add(Resources.TxtDirection, Resources.TxtDirection);
                        dgvCluster.Columns[Resources.TxtDirection].Visible = true;
                        dgvCluster.Columns[Resources.TxtDirection].HeaderText = Resources.TxtDirection;
                        dgvCluster.Columns[Resources.TxtDirection].DisplayIndex = i++;
                        dgvCluster.Columns[Resources.TxtDirection].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TxtDirection, dgvCluster.Columns[Resources.TxtDirection].Width);

                        // Check-box columns hold bool values. The colouring code reads them back
                        // with bool.Parse on ToString, which relies on the text "True" or "False".
                        dgvCluster.Columns.Add(new DataGridViewCheckBoxColumn { Name = Resources.TXTDXCCISWORKED });
                        dgvCluster.Columns[Resources.TXTDXCCISWORKED].Visible = cbShowDetails.Checked;
                        dgvCluster.Columns[Resources.TXTDXCCISWORKED].HeaderText = Resources.TXTDXCCISWORKED;
                        dgvCluster.Columns[Resources.TXTDXCCISWORKED].DisplayIndex = i++;
                        dgvCluster.Columns[Resources.TXTDXCCISWORKED].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTDXCCISWORKED, dgvCluster.Columns[Resources.TXTDXCCISWORKED].Width);

                        dgvCluster.Columns.Add(Resources.TXTCL_DXCC, Resources.TXTCL_DXCC);
                        dgvCluster.Columns[Resources.TXTCL_DXCC].Visible = cbShowDetails.Checked;
                        dgvCluster.Columns[Resources.TXTCL_DXCC].HeaderText = Resources.TXTCL_DXCC;
                        dgvCluster.Columns[Resources.TXTCL_DXCC].DisplayIndex = i++;
                        dgvCluster.Columns[Resources.TXTCL_DXCC].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTCL_DXCC, dgvCluster.Columns[Resources.TXTCL_DXCC].Width);

                        dgvCluster.Columns.Add(new DataGridViewCheckBoxColumn { Name = Resources.TXTSTATIONWORKED });
                        // This column is hidden but still filled. The callsign colouring reads it,
                        // as it does the hidden LoTW column.
                        dgvCluster.Columns[Resources.TXTSTATIONWORKED].Visible = false;
                        dgvCluster.Columns[Resources.TXTSTATIONWORKED].HeaderText = Resources.TXTSTATIONWORKEDHeader;
                        dgvCluster.Columns[Resources.TXTSTATIONWORKED].DisplayIndex = i++;
                        dgvCluster.Columns[Resources.TXTSTATIONWORKED].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTSTATIONWORKED, dgvCluster.Columns[Resources.TXTSTATIONWORKED].Width);

                        dgvCluster.Columns.Add(Resources.TXTCALLSIGNLOCATION, Resources.TXTCALLSIGNLOCATION);
                        dgvCluster.Columns[Resources.TXTCALLSIGNLOCATION].Visible = false;
                        dgvCluster.Columns[Resources.TXTCALLSIGNLOCATION].HeaderText = Resources.TXTCALLSIGNLOCATION;
                        dgvCluster.Columns[Resources.TXTCALLSIGNLOCATION].DisplayIndex = i++;
                        dgvCluster.Columns[Resources.TXTCALLSIGNLOCATION].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTCALLSIGNLOCATION, dgvCluster.Columns[Resources.TXTCALLSIGNLOCATION].Width);

                        dgvCluster.Columns.Add(Resources.TXTCONTINENT, Resources.TXTCONTINENT);
                        dgvCluster.Columns[Resources.TXTCONTINENT].Visible = false;
                        dgvCluster.Columns[Resources.TXTCONTINENT].HeaderText = Resources.TXTCONTINENT;
                        dgvCluster.Columns[Resources.TXTCONTINENT].DisplayIndex = i++;
                        dgvCluster.Columns[Resources.TXTCONTINENT].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTCONTINENT, dgvCluster.Columns[Resources.TXTCONTINENT].Width);

                        dgvCluster.Columns.Add(new DataGridViewCheckBoxColumn { Name = Resources.TXTHighlighted });
                        dgvCluster.Columns[Resources.TXTHighlighted].Visible = false;
                        dgvCluster.Columns[Resources.TXTHighlighted].HeaderText = Resources.TXTHighlighted;
                        dgvCluster.Columns[Resources.TXTHighlighted].DisplayIndex = i++;
                        dgvCluster.Columns[Resources.TXTHighlighted].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTHighlighted, dgvCluster.Columns[Resources.TXTHighlighted].Width);

                        dgvCluster.Columns.Add(Resources.TXTLOCATOR, Resources.TXTLOCATOR);
                        dgvCluster.Columns[Resources.TXTLOCATOR].Visible = false;
                        dgvCluster.Columns[Resources.TXTLOCATOR].HeaderText = Resources.TXTLOCATOR;
                        dgvCluster.Columns[Resources.TXTLOCATOR].DisplayIndex = i++;
                        dgvCluster.Columns[Resources.TXTLOCATOR].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTLOCATOR, dgvCluster.Columns[Resources.TXTLOCATOR].Width);

                        dgvCluster.Columns.Add(Resources.TXTRECEIVEDDATETIME, Resources.TXTRECEIVEDDATETIME);
                        dgvCluster.Columns[Resources.TXTRECEIVEDDATETIME].Visible = false;
                        dgvCluster.Columns[Resources.TXTRECEIVEDDATETIME].HeaderText = Resources.TXTRECEIVEDDATETIME;
                        dgvCluster.Columns[Resources.TXTRECEIVEDDATETIME].DisplayIndex = i++;
                        dgvCluster.Columns[Resources.TXTRECEIVEDDATETIME].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTRECEIVEDDATETIME, dgvCluster.Columns[Resources.TXTRECEIVEDDATETIME].Width);

                        dgvCluster.Columns.Add(Resources.TXTREPORTERCONTINENT, Resources.TXTREPORTERCONTINENT);
                        dgvCluster.Columns[Resources.TXTREPORTERCONTINENT].Visible = false;
                        dgvCluster.Columns[Resources.TXTREPORTERCONTINENT].HeaderText = Resources.TXTREPORTERCONTINENT;
                        dgvCluster.Columns[Resources.TXTREPORTERCONTINENT].DisplayIndex = i++;
                        dgvCluster.Columns[Resources.TXTREPORTERCONTINENT].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTREPORTERCONTINENT, dgvCluster.Columns[Resources.TXTREPORTERCONTINENT].Width);

                        dgvCluster.Columns.Add(Resources.TXTREPORTERLOCATOR, Resources.TXTREPORTERLOCATOR);
                        dgvCluster.Columns[Resources.TXTREPORTERLOCATOR].Visible = false;
                        dgvCluster.Columns[Resources.TXTREPORTERLOCATOR].HeaderText = Resources.TXTREPORTERLOCATOR;
                        dgvCluster.Columns[Resources.TXTREPORTERLOCATOR].DisplayIndex = i++;
                        dgvCluster.Columns[Resources.TXTREPORTERLOCATOR].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTREPORTERLOCATOR, dgvCluster.Columns[Resources.TXTREPORTERLOCATOR].Width);

                        dgvCluster.Columns.Add(new DataGridViewCheckBoxColumn { Name = Resources.TXTDXCCBAND });
                        dgvCluster.Columns[Resources.TXTDXCCBAND].Visible = cbShowDetails.Checked;
                        dgvCluster.Columns[Resources.TXTDXCCBAND].HeaderText = Resources.TXTNEWOLD;
                        dgvCluster.Columns[Resources.TXTDXCCBAND].DisplayIndex = i++;
                        dgvCluster.Columns[Resources.TXTDXCCBAND].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTDXCCBAND, dgvCluster.Columns[Resources.TXTDXCCBAND].Width);

                        dgvCluster.Columns.Add(new DataGridViewCheckBoxColumn { Name = Resources.TXTNEWDXCCMODE });
                        dgvCluster.Columns[Resources.TXTNEWDXCCMODE].Visible = cbShowDetails.Checked;
                        dgvCluster.Columns[Resources.TXTNEWDXCCMODE].HeaderText = Resources.TXTNEWDXCCMODEHeader;
                        dgvCluster.Columns[Resources.TXTNEWDXCCMODE].DisplayIndex = i++;
                        dgvCluster.Columns[Resources.TXTNEWDXCCMODE].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTNEWDXCCMODE, dgvCluster.Columns[Resources.TXTNEWDXCCMODE].Width);

                        dgvCluster.Columns.Add(new DataGridViewCheckBoxColumn { Name = Resources.TXTNEWDXCCMODEONBAND });
                        dgvCluster.Columns[Resources.TXTNEWDXCCMODEONBAND].Visible = cbShowDetails.Checked;
                        dgvCluster.Columns[Resources.TXTNEWDXCCMODEONBAND].HeaderText = Resources.TXTNEWDXCCMODEONBANDHeader;
                        dgvCluster.Columns[Resources.TXTNEWDXCCMODEONBAND].DisplayIndex = i++;
                        dgvCluster.Columns[Resources.TXTNEWDXCCMODEONBAND].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTNEWDXCCMODEONBAND, dgvCluster.Columns[Resources.TXTNEWDXCCMODEONBAND].Width);

                        dgvCluster.Columns.Add(new DataGridViewCheckBoxColumn { Name = Resources.TXTcmbLOTW });
                        dgvCluster.Columns[Resources.TXTcmbLOTW].Visible = false;
                        dgvCluster.Columns[Resources.TXTcmbLOTW].HeaderText = Resources.TXTcmbLOTWHeader;
                        dgvCluster.Columns[Resources.TXTcmbLOTW].DisplayIndex = i++;
                        dgvCluster.Columns[Resources.TXTcmbLOTW].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTcmbLOTW, dgvCluster.Columns[Resources.TXTcmbLOTW].Width);

                        dgvCluster.Columns.Add(new DataGridViewCheckBoxColumn { Name = Resources.TXTQSLCONFIRMED });
                        dgvCluster.Columns[Resources.TXTQSLCONFIRMED].Visible = cbShowDetails.Checked;
                        dgvCluster.Columns[Resources.TXTQSLCONFIRMED].HeaderText = Resources.TXTQSLCONFIRMEDHeader;
                        dgvCluster.Columns[Resources.TXTQSLCONFIRMED].DisplayIndex = i++;
                        dgvCluster.Columns[Resources.TXTQSLCONFIRMED].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTQSLCONFIRMED, dgvCluster.Columns[Resources.TXTQSLCONFIRMED].Width);

                        dgvCluster.Columns.Add(new DataGridViewCheckBoxColumn { Name = Resources.TXTEQSLCONFIRMED });
                        dgvCluster.Columns[Resources.TXTEQSLCONFIRMED].Visible = cbShowDetails.Checked;
                        dgvCluster.Columns[Resources.TXTEQSLCONFIRMED].HeaderText = Resources.TXTEQSLCONFIRMEDHeader;
                        dgvCluster.Columns[Resources.TXTEQSLCONFIRMED].DisplayIndex = i++;
                        dgvCluster.Columns[Resources.TXTEQSLCONFIRMED].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTEQSLCONFIRMED, dgvCluster.Columns[Resources.TXTEQSLCONFIRMED].Width);

                        dgvCluster.Columns.Add(new DataGridViewCheckBoxColumn { Name = Resources.TXTLOTWCONFIRMED });
                        dgvCluster.Columns[Resources.TXTLOTWCONFIRMED].Visible = cbShowDetails.Checked;
                        dgvCluster.Columns[Resources.TXTLOTWCONFIRMED].HeaderText = Resources.TXTLOTWCONFIRMEDHeader;
                        dgvCluster.Columns[Resources.TXTLOTWCONFIRMED].DisplayIndex = i++;
                        dgvCluster.Columns[Resources.TXTLOTWCONFIRMED].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTLOTWCONFIRMED, dgvCluster.Columns[Resources.TXTLOTWCONFIRMED].Width);

                        dgvCluster.Columns.Add(new DataGridViewCheckBoxColumn { Name = Resources.TXTQSLONBAND });
                        dgvCluster.Columns[Resources.TXTQSLONBAND].Visible = cbShowDetails.Checked;
                        dgvCluster.Columns[Resources.TXTQSLONBAND].HeaderText = Resources.TXTQSLONBANDHeader;
                        dgvCluster.Columns[Resources.TXTQSLONBAND].DisplayIndex = i++;
                        dgvCluster.Columns[Resources.TXTQSLONBAND].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTQSLONBAND, dgvCluster.Columns[Resources.TXTQSLONBAND].Width);

                        dgvCluster.Columns.Add(new DataGridViewCheckBoxColumn { Name = Resources.TXTEQSLONBAND });
                        dgvCluster.Columns[Resources.TXTEQSLONBAND].Visible = cbShowDetails.Checked;
                        dgvCluster.Columns[Resources.TXTEQSLONBAND].HeaderText = Resources.TXTEQSLONBANDHeader;
                        dgvCluster.Columns[Resources.TXTEQSLONBAND].DisplayIndex = i++;
                        dgvCluster.Columns[Resources.TXTEQSLONBAND].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTEQSLONBAND, dgvCluster.Columns[Resources.TXTEQSLONBAND].Width);

                        dgvCluster.Columns.Add(new DataGridViewCheckBoxColumn { Name = Resources.TXTLOTWONBAND });
                        dgvCluster.Columns[Resources.TXTLOTWONBAND].Visible = cbShowDetails.Checked;
                        dgvCluster.Columns[Resources.TXTLOTWONBAND].HeaderText = Resources.TXTLOTWONBANDHeader;
                        dgvCluster.Columns[Resources.TXTLOTWONBAND].DisplayIndex = i++;
                        dgvCluster.Columns[Resources.TXTLOTWONBAND].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTLOTWONBAND, dgvCluster.Columns[Resources.TXTLOTWONBAND].Width);

                        dgvCluster.Columns.Add(new DataGridViewCheckBoxColumn { Name = Resources.TXTQSLCONFIRMEDONMODE });
                        dgvCluster.Columns[Resources.TXTQSLCONFIRMEDONMODE].Visible = cbShowDetails.Checked;
                        dgvCluster.Columns[Resources.TXTQSLCONFIRMEDONMODE].HeaderText = Resources.TXTQSLCONFIRMEDONMODEHeader;
                        dgvCluster.Columns[Resources.TXTQSLCONFIRMEDONMODE].DisplayIndex = i++;
                        dgvCluster.Columns[Resources.TXTQSLCONFIRMEDONMODE].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTQSLCONFIRMEDONMODE, dgvCluster.Columns[Resources.TXTQSLCONFIRMEDONMODE].Width);

                        dgvCluster.Columns.Add(new DataGridViewCheckBoxColumn { Name = Resources.TXTEQSLCONFIRMEDONMODE });
                        dgvCluster.Columns[Resources.TXTEQSLCONFIRMEDONMODE].Visible = cbShowDetails.Checked;
                        dgvCluster.Columns[Resources.TXTEQSLCONFIRMEDONMODE].HeaderText = Resources.TXTEQSLCONFIRMEDONMODEHeader;
                        dgvCluster.Columns[Resources.TXTEQSLCONFIRMEDONMODE].DisplayIndex = i++;
                        dgvCluster.Columns[Resources.TXTEQSLCONFIRMEDONMODE].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTEQSLCONFIRMEDONMODE, dgvCluster.Columns[Resources.TXTEQSLCONFIRMEDONMODE].Width);

                        dgvCluster.Columns.Add(new DataGridViewCheckBoxColumn { Name = Resources.TXTLOTWCONFIRMEDONMODE });
                        dgvCluster.Columns[Resources.TXTLOTWCONFIRMEDONMODE].Visible = cbShowDetails.Checked;
                        dgvCluster.Columns[Resources.TXTLOTWCONFIRMEDONMODE].HeaderText = Resources.TXTLOTWCONFIRMEDONMODEHeader;
                        dgvCluster.Columns[Resources.TXTLOTWCONFIRMEDONMODE].DisplayIndex = i++;
                        dgvCluster.Columns[Resources.TXTLOTWCONFIRMEDONMODE].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTLOTWCONFIRMEDONMODE, dgvCluster.Columns[Resources.TXTLOTWCONFIRMEDONMODE].Width);

                        dgvCluster.Columns.Add(new DataGridViewCheckBoxColumn { Name = Resources.TXTQSLCONFIRMEDONMODEONBAND });
                        dgvCluster.Columns[Resources.TXTQSLCONFIRMEDONMODEONBAND].Visible = cbShowDetails.Checked;
                        dgvCluster.Columns[Resources.TXTQSLCONFIRMEDONMODEONBAND].HeaderText = Resources.TXTQSLCONFIRMEDONMODEONBANDHeader;
                        dgvCluster.Columns[Resources.TXTQSLCONFIRMEDONMODEONBAND].DisplayIndex = i++;
                        dgvCluster.Columns[Resources.TXTQSLCONFIRMEDONMODEONBAND].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTQSLCONFIRMEDONMODEONBAND, dgvCluster.Columns[Resources.TXTQSLCONFIRMEDONMODEONBAND].Width);

                        dgvCluster.Columns.Add(new DataGridViewCheckBoxColumn { Name = Resources.TXTEQSLCONFIRMEDONMODEONBAND });
                        dgvCluster.Columns[Resources.TXTEQSLCONFIRMEDONMODEONBAND].Visible = cbShowDetails.Checked;
                        dgvCluster.Columns[Resources.TXTEQSLCONFIRMEDONMODEONBAND].HeaderText = Resources.TXTEQSLCONFIRMEDONMODEONBANDHeader;
                        dgvCluster.Columns[Resources.TXTEQSLCONFIRMEDONMODEONBAND].DisplayIndex = i++;
                        dgvCluster.Columns[Resources.TXTEQSLCONFIRMEDONMODEONBAND].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTEQSLCONFIRMEDONMODEONBAND, dgvCluster.Columns[Resources.TXTEQSLCONFIRMEDONMODEONBAND].Width);

                        dgvCluster.Columns.Add(new DataGridViewCheckBoxColumn { Name = Resources.TXTLOTWCONFIRMEDONMODEONBAND });
                        dgvCluster.Columns[Resources.TXTLOTWCONFIRMEDONMODEONBAND].Visible = cbShowDetails.Checked;
                        dgvCluster.Columns[Resources.TXTLOTWCONFIRMEDONMODEONBAND].HeaderText = Resources.TXTLOTWCONFIRMEDONMODEONBANDHeader;
                        dgvCluster.Columns[Resources.TXTLOTWCONFIRMEDONMODEONBAND].DisplayIndex = i++;
                        dgvCluster.Columns[Resources.TXTLOTWCONFIRMEDONMODEONBAND].Width = Storage.TheUserConfiguration.ClusterConfig.GetWidth(Resources.TXTLOTWCONFIRMEDONMODEONBAND, dgvCluster.Columns[Resources.TXTLOTWCONFIRMEDONMODEONBAND].Width);
                    }

                    foreach (ClusterItem clusterItem in clusterItems)
                    {
                        // The row Tag holds the ClusterItem. The selection restore below reads it
                        // and expects every row to have one.
                        int index = dgvCluster.Rows.Add();
                        dgvCluster.Rows[index].Tag = clusterItem;

                        dgvCluster.Rows[index].Cells[Resources.TXTImport].Value = clusterItem.Time;
                        // A Ranking of -1 or less leaves the QTE cell null. The QTE highlight loop
                        // checks for null before parsing.
                        if (clusterItem.Ranking > -1)
                        {
                            dgvCluster.Rows[index].Cells[Resources.TXTQTE].Value = clusterItem.Ranking;
                        }
                        dgvCluster.Rows[index].Cells[Resources.TXTCallsign].Value = clusterItem.Callsign;
                        dgvCluster.Rows[index].Cells[Resources.TXTCL_COUNTRY].Value = clusterItem.Country;
                        dgvCluster.Rows[index].Cells[Resources.TXTCL_DXCC].Value = clusterItem.Dxcc;
                        dgvCluster.Rows[index].Cells[Resources.TXTFrequency].Value = clusterItem.Frequency;

                        dgvCluster.Rows[index].Cells[Resources.TXTCL_NOTE].Value = clusterItem.Note;
                        dgvCluster.Rows[index].Cells[Resources.TXTUser].Value = clusterItem.Reporter;
                        dgvCluster.Rows[index].Cells[Resources.TXTCL_BAND].Value = clusterItem.Band;
                        dgvCluster.Rows[index].Cells[Resources.TXTcmbEmission].Value = clusterItem.EmissionType.ToString();

                        dgvCluster.Rows[index].Cells[Resources.TXTDXCCISWORKED].Value = clusterItem.CountryWorked;
                        dgvCluster.Rows[index].Cells[Resources.TXTSTATIONWORKED].Value = clusterItem.StationWorked;
                        dgvCluster.Rows[index].Cells[Resources.TXTCALLSIGNLOCATION].Value = clusterItem.CallsignLocator;
                        dgvCluster.Rows[index].Cells[Resources.TXTCONTINENT].Value = clusterItem.Continent;
                        dgvCluster.Rows[index].Cells[Resources.TXTHighlighted].Value = clusterItem.Highlighted;
                        dgvCluster.Rows[index].Cells[Resources.TXTLOCATOR].Value = clusterItem.Locator;
                        dgvCluster.Rows[index].Cells[Resources.TXTRECEIVEDDATETIME].Value = clusterItem.ReceivedDateTime;
                        dgvCluster.Rows[index].Cells[Resources.TXTREPORTERCONTINENT].Value = clusterItem.ReporterContinent;
                        dgvCluster.Rows[index].Cells[Resources.TXTREPORTERLOCATOR].Value = clusterItem.Reporterlocator;
                        dgvCluster.Rows[index].Cells[Resources.TXTDXCCBAND].Value = clusterItem.CountryBandWorked;
                        dgvCluster.Rows[index].Cells[Resources.TxtNoteExt].Value = clusterItem.ExtendedNote;
                        // The cell Tag carries the note list alongside the joined text.
                        dgvCluster.Rows[index].Cells[Resources.TxtNoteExt].Tag = clusterItem.NoteList;
                        dgvCluster.Rows[index].Cells[Resources.TXTcmbLOTW].Value = clusterItem.LotwUser;
                        dgvCluster.Rows[index].Cells[Resources.TXTQSLCONFIRMED].Value = clusterItem.QslConfirmed;
                        dgvCluster.Rows[index].Cells[Resources.TXTEQSLCONFIRMED].Value = clusterItem.EqslConfirmed;
                        dgvCluster.Rows[index].Cells[Resources.TXTLOTWCONFIRMED].Value = clusterItem.LotwConfirmed;
                        dgvCluster.Rows[index].Cells[Resources.TXTQSLONBAND].Value = clusterItem.QslConfirmedOnBand;
                        dgvCluster.Rows[index].Cells[Resources.TXTEQSLONBAND].Value = clusterItem.EqslConfirmedOnBand;
                        dgvCluster.Rows[index].Cells[Resources.TXTLOTWONBAND].Value = clusterItem.LotwConfirmedOnBand;
                        dgvCluster.Rows[index].Cells[Resources.TXTNEWDXCCMODEONBAND].Value = clusterItem.CountryModeOnBandWorked;
                        dgvCluster.Rows[index].Cells[Resources.TXTNEWDXCCMODE].Value = clusterItem.CountryModeWorked;
                        dgvCluster.Rows[index].Cells[Resources.TXTQSLCONFIRMEDONMODEONBAND].Value = clusterItem.QslConfirmedModeOnBand;
                        dgvCluster.Rows[index].Cells[Resources.TXTEQSLCONFIRMEDONMODEONBAND].Value = clusterItem.EqslConfirmedModeOnBand;
                        dgvCluster.Rows[index].Cells[Resources.TXTLOTWCONFIRMEDONMODEONBAND].Value = clusterItem.LotwConfirmedModeOnBand;

                        dgvCluster.Rows[index].Cells[Resources.TXTQSLCONFIRMEDONMODE].Value = clusterItem.QslConfirmedOnMode;
                        dgvCluster.Rows[index].Cells[Resources.TXTEQSLCONFIRMEDONMODE].Value = clusterItem.EqslConfirmedOnMode;
                        dgvCluster.Rows[index].Cells[Resources.TXTLOTWCONFIRMEDONMODE].Value = clusterItem.LotwConfirmedOnMode;

                        // Short and long path bearings in one cell. For example, 45 and 225 give
                        // "45°/225°".
                        dgvCluster.Rows[index].Cells[Resources.TxtDirection].Value = clusterItem.BearingShortPath.ToString() + "°/" + clusterItem.BearingLongPath.ToString() + "°";

                    }

                    // The selection is cleared first so that at most the spot with the saved
                    // ReceivedDateTime ends up selected. The loop stops at the first match.
                    dgvCluster.ClearSelection();

                    foreach (DataGridViewRow row in dgvCluster.Rows)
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

                    // Invoked after the rows are rebuilt. Highlighted flags set by the loops below
                    // are not yet applied at this point.
                    RefreshMap?.Invoke();

                    int stationsHighlighted = 0;

                    foreach (DataGridViewRow row in dgvCluster.Rows)
                    {
                        try
                        {
                            // A beacon text match colours only the time cell. It does not count
                            // toward stationsHighlighted.
                            if (!string.IsNullOrEmpty(tbBalise.Text))
                            {
                                // A null cell value throws here. The catch logs it and skips the
                                // rest of this row's highlighting.
                                if (row.Cells[Resources.TXTCallsign].Value.ToString().ToUpper().Contains(tbBalise.Text.Trim().ToUpper()))
                                {
                                    row.Cells[Resources.TXTImport].Style.BackColor = Storage.TheUserConfiguration.ColorHighlighted;
                                    ClusterItem item = clusterItems.GetByCallsign(row.Cells[Resources.TXTCallsign].Value.ToString().Trim());
                                    if (item != null)
                                    {
                                        item.Highlighted = true;
                                    }
                                }
                            }
                            // Rules are tried on the note first, then the extended note, then the
                            // callsign, and only the first match applies. Whichever text matches,
                            // the colours go on the note cell. The comment-text search runs only
                            // when no rule matched.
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
                            LogWriter.Write(ex);
                        }
                    }

                    // Rankings from 1 to 100 are highlighted. For example, 0 or 150 leave the cell
                    // uncoloured.
                    int spotCountHighlight = -1;

                    foreach (DataGridViewRow row in dgvCluster.Rows)
                    {
                        try
                        {
                            try
                            {
                                spotCountHighlight = -1;
                                if (row.Cells[Resources.TXTQTE].Value != null && int.TryParse(row.Cells[Resources.TXTQTE].Value.ToString(), out spotCountHighlight) && spotCountHighlight > 0 && spotCountHighlight <= 100)
                                {
                                    row.Cells[Resources.TXTQTE].Style.BackColor = Storage.TheUserConfiguration.ColorHighlighted;
                                    row.Cells[Resources.TXTQTE].Style.ForeColor = Storage.TheUserConfiguration.ForeColorHighlighted;
                                }
                            }
                            catch
                            {
                            }

                            // Each display mode chooses which flag set drives the colours.
                            // Standard uses worked, StandardExtended uses QSL, Band uses eQSL,
                            // BandExtended uses LoTW, and Qsls uses LoTW or QSL. Within each mode,
                            // the subscriber option switches the emission colour between the
                            // mode-on-band flag and the mode flag.
                            if (WorkedDisplayMode == ClusterVisualization.Standard)
                            {
                                // bool.Parse throws on a null or non-boolean value. The per-row
                                // catch logs it and leaves the rest of this row uncoloured.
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

                            if (WorkedDisplayMode == ClusterVisualization.StandardExtended)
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

                            if (WorkedDisplayMode == ClusterVisualization.Band)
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

                            if (WorkedDisplayMode == ClusterVisualization.BandExtended)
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

                            if (WorkedDisplayMode == ClusterVisualization.Qsls)
                            {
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

                            // Only the three range constants set a callsign colour. Any other
                            // value leaves the default style.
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

                            // The value is compared after ToUpper, so the match is
                            // case-insensitive only if the constant itself is upper case.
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

                    // Shows the number of rows matched by a rule or by the comment text. Beacon
                    // matches are not included.
                    tbQTE.Text = stationsHighlighted.ToString();

                    try
                    {
                        // Restores the previous scroll position. If there are now fewer rows or
                        // columns, the exception is swallowed and the grid stays where it is.
                        dgvCluster.FirstDisplayedCell = dgvCluster.Rows[oldFirstDisplayedRow].Cells[oldFirstDisplayedColumn];
                    }
                    catch
                    {
                    }

                    // The finally block still runs after this return, resuming layout and clearing
                    // the refresh flag.
                    return;
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                if (Storage.DebugMode)
                {
                    MessageBox.Show(ex.Message, "ClusterView - RefreshView", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            finally
            {
                dgvCluster.ResumeLayout();
                IsRefreshingView = false;
            }
        }
    }
}
