/*
 * A WinForms control that shows progress toward a Maidenhead locator award, both as a grid of
 * squares against the user's statistic bands and as coloured squares on a map tab. SetStatistics
 * stores the sorted statistics, rebuilds the map overlays and calls Count. Count rebuilds the
 * grid, colours each band cell through SetSquareColor, draws each worked square with DrawArea and
 * writes the totals. Checking a different mode radio button re-runs Count. Double-clicking a
 * square or band cell opens FormShowQsl filtered to that square, and that form's events are passed
 * on through this control's own events.
 */
using GMap.NET;
using GMap.NET.WindowsForms;
using GMap.NET.WindowsForms.Markers;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using GalvoTra.Storage;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AwardControl
{
    public class LocatorAwardControl : BaseControl
    {
        // Locator stats
        private LocatorStatistics tempStats = new LocatorStatistics();

        private Log tempLog = new Log();

        /// <summary>
        /// The search parameters of this award are cloned as the base query each time a grid cell
        /// is double-clicked, and the filters for that cell are added to the clone.
        /// </summary>
        private Award awardRequested = new Award();

        private Log selectedLog = new Log();

        // The map routes
        private GMapOverlay indexRoute = new GMapOverlay("index_route");
        /// <summary>
        /// Holds the filled rectangle of each worked square. SetStatistics replaces it with a new
        /// overlay on the map, and Count clears its polygons before it redraws them.
        /// </summary>
        private GMapOverlay polyRoute = new GMapOverlay("poly_route");
        /// <summary>
        /// Holds one orange marker per drawn square, with the locator as a tooltip that always
        /// shows. It is replaced and cleared in the same way as polyRoute.
        /// </summary>
        private GMapOverlay areaRoute = new GMapOverlay("area_route");

        // Counters
        private int totalLocators = 0;
        /// <summary>
        /// Counts squares whose best status is worked but not confirmed, so this counter plus
        /// totalConfirmedLocators always equals totalLocators.
        /// </summary>
        private int totalWorkedLocators = 0;
        private int totalConfirmedLocators = 0;

        // Controls
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TabControl tabControlAward;
        private System.Windows.Forms.TabPage tabPageGrid;
        private System.Windows.Forms.SplitContainer splitContainerGrid;
        private System.Windows.Forms.DataGridView dgvAward;
        private System.Windows.Forms.GroupBox groupLegend;
        private System.Windows.Forms.Label lblLegendWorked;
        private System.Windows.Forms.Label lblLegendConfirmed;
        private System.Windows.Forms.SplitContainer splitContainerMain;
        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.Label lblConfirmedTotal;
        private System.Windows.Forms.Label lblTotal;
        private System.Windows.Forms.Label lblWorked;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ToolStripDropDownButton dropDownStatistics;
        private System.Windows.Forms.ToolStripMenuItem menuDetailPrediction;
        private System.Windows.Forms.ToolStripDropDownButton dropDownOptions;
        private System.Windows.Forms.TabPage tabPageMap;
        private GMap.NET.WindowsForms.GMapControl gmapLocator;
        private System.Windows.Forms.RadioButton radioSsb;
        private System.Windows.Forms.RadioButton radioPhone;
        private System.Windows.Forms.RadioButton radioCw;
        private System.Windows.Forms.RadioButton radioMixed;

        /// <summary>
        /// Passes on FormShowQsl's context menu action and QSO id without changing them.
        /// </summary>
        public delegate void ContextMenuClickHandler(string action, string qsoId);
        public event ContextMenuClickHandler ContextMenuClickEvent;

        /// <summary>
        /// The Log raised by FormShowQsl for export is handed on as it is.
        /// </summary>
        public delegate void ExportToAdifHandler(Log tempLog);
        public event ExportToAdifHandler ExportToAdifEvent;

        public delegate void ExportToCsvHandler(Log tempLog);
        public event ExportToCsvHandler ExportToCsvEvent;

        /// <summary>
        /// The map is centred on the user's configured gridsquare, and a green marker is put there.
        /// indexRoute is not added to the map's overlays here, so the marker first shows after
        /// SetStatistics adds it.
        /// </summary>
        public LocatorAwardControl()
        {
            try
            {
                InitializeComponent();

                Fix(this);

                gmapLocator.MapProvider = GMap.NET.MapProviders.BingMapProvider.Instance; 
                // ServerAndCache loads map tiles from the provider and keeps them in the local
                // cache.
                GMaps.Instance.Mode = GMap.NET.AccessMode.ServerAndCache;

                MaidenheadLocator.LatLong latLong = MaidenheadLocator.LocatorToLatLong(Storage.TheUserConfiguration.My_gridsquare);

                // A null result marks a gridsquare that could not be converted. The map then keeps
                // its designer position and gets no home marker.
                if (latLong != null)
                {
                    PointLatLng point = new PointLatLng(latLong.Lat, latLong.Long);
                    gmapLocator.Position = point;
                
                    GMapMarker marker = new GMarkerGoogle(point, GMarkerGoogleType.green);
                    indexRoute.Markers.Add(marker);

                    gmapLocator.Refresh();
                }
                else
                {
                    // Something is wrong with the user's gridsquare in config
                    LogWriter.Write("[Error] Invalid my gridsquare in config", LogWriter.Log4OmLogLevel.Error);
                }

                // The handlers are attached only after InitializeComponent. Because of that, the
                // designer setting radioMixed.Checked does not start a Count before any statistics
                // are set.
                radioPhone.CheckedChanged += new System.EventHandler(LocatorAwardControl_Changed);
                radioSsb.CheckedChanged += new System.EventHandler(LocatorAwardControl_Changed);
                radioCw.CheckedChanged += new System.EventHandler(LocatorAwardControl_Changed);
                radioMixed.CheckedChanged += new System.EventHandler(LocatorAwardControl_Changed);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// CheckedChanged fires for both the button being unchecked and the button being checked.
        /// The Checked test makes Count run only once for each change of mode.
        /// </summary>
        private void LocatorAwardControl_Changed(object sender, EventArgs e)
        {
            try
            {
                if (((RadioButton)sender).Checked)
                {
                    Count();
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// A null stats argument throws on Sort and is logged, and the previous statistics stay in
        /// use. Sort is called on the caller's object.
        /// </summary>
        public void SetStatistics(LocatorStatistics stats)
        {
            try
            {
                LogWriter.Write("Entered SetStatistics", LogWriter.Log4OmLogLevel.Info);

                // Sort
                stats.Sort();

                // Save the stats
                tempStats = stats;

                // Clearing the overlays also removes any overlays added by DrawLine. indexRoute is
                // put back so that the home marker stays, and fresh area and polygon overlays
                // replace the old ones before Count fills them.
                gmapLocator.Overlays.Clear();
                gmapLocator.Overlays.Add(indexRoute);

                areaRoute = new GMapOverlay("area_route");
                gmapLocator.Overlays.Add(areaRoute);

                polyRoute = new GMapOverlay("poly_route");
                gmapLocator.Overlays.Add(polyRoute);

                Count();
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
            finally
            {
                LogWriter.Write("Exiting SetStatistics", LogWriter.Log4OmLogLevel.Info);
            }
        }

        /// <summary>
        /// Only 4- and 6-character locators get corners. Suffixes are appended so that the
        /// converter returns two opposite corner points, for example "JO22" becomes "JO22ll" and
        /// "JO22ur". For any other length, both points stay default LatLong objects. A null from
        /// the converter throws on .Lat, and the catch logs it, so that square is left undrawn.
        /// </summary>
        private void DrawArea(string locator, Color color)
        {
            try
            {
                MaidenheadLocator.LatLong latLong1 = new MaidenheadLocator.LatLong();
                MaidenheadLocator.LatLong latLong2 = new MaidenheadLocator.LatLong();

                List<PointLatLng> points = new List<PointLatLng>();

                if (locator.Length == 4)
                {
                    latLong1 = MaidenheadLocator.LocatorToLatLong(locator + "ll");
                    latLong2 = MaidenheadLocator.LocatorToLatLong(locator + "ur");
                }
                else if (locator.Length == 6)
                {
                    latLong1 = MaidenheadLocator.LocatorToLatLong(locator + "ul");
                    latLong2 = MaidenheadLocator.LocatorToLatLong(locator + "lr");
                }

                // The four points go around the rectangle in order: corner 1, then corner 1's
                // latitude with corner 2's longitude, then corner 2, then corner 2's latitude with
                // corner 1's longitude.
                points.Add(new PointLatLng(latLong1.Lat, latLong1.Long));
                points.Add(new PointLatLng(latLong1.Lat, latLong2.Long));
                points.Add(new PointLatLng(latLong2.Lat, latLong2.Long));
                points.Add(new PointLatLng(latLong2.Lat, latLong1.Long));

                GMapPolygon gpolygon = new GMapPolygon(points, locator);
                // An alpha of 50 out of 255 lets the map show through the colour. The outline is
                // red whatever colour is passed in.
                gpolygon.Fill = new SolidBrush(Color.FromArgb(50, color));
                gpolygon.Stroke = new Pen(Color.Red, 1);
                polyRoute.Polygons.Add(gpolygon);

                GMarkerGoogle markerGoogle = new GMarkerGoogle
                (
                    new PointLatLng(latLong1.Lat, latLong1.Long),GMarkerGoogleType.orange_dot
                )
                {
                    ToolTipText = locator,
                    IsVisible = true,
                    ToolTipMode = MarkerTooltipMode.Always
                };

                areaRoute.Markers.Add(markerGoogle);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Each call adds a new overlay named "routes" holding a two-point polygon. These overlays
        /// build up until SetStatistics clears all overlays.
        /// </summary>
        private void DrawLine(PointLatLng pg1, PointLatLng pg2, Color color)
        {
            try
            {
                GMapOverlay MapOverlay = new GMapOverlay("routes");
                GMapPolygon gpolygon = new GMapPolygon(new List<PointLatLng> { pg1, pg2 }, "routes");
                gpolygon.Stroke = new Pen(color, 1);
                MapOverlay.Polygons.Add(gpolygon);
                gmapLocator.Overlays.Add(MapOverlay);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// The designer attaches this handler to CellDoubleClick, not CellClick. The two ifs are
        /// separate, but a gridsquare cell never carries a Band tag, so only one dialog opens per
        /// double-click.
        /// </summary>
        private void dgvAward_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // Make sure a cell, and not a header was clicked
                if (e.RowIndex == -1 || e.ColumnIndex == -1)
                {
                    return;
                }

                // Get the cell value
                DataGridViewCell cell = (sender as DataGridView).Rows[e.RowIndex].Cells[e.ColumnIndex];

                // Gridsquare column was clicked
                if ((sender as DataGridView).Columns[e.ColumnIndex].Name == "dgvAwardGridsqureColumn")
                {
                    // The square filter is added to the object returned by Clone, not to
                    // awardRequested's own parameters.
                    QueryParameters tempQueryParameters = awardRequested.AwardSearchParameters.Clone();

                    QueryParameter tempQueryParameter = new QueryParameter();
                    tempQueryParameter.ParamName = "dgvAwardGridsqureColumn";
                    tempQueryParameter.ParamOperator = "LIKE";
                    // A cell with a null value throws here, and the catch below logs it. The
                    // 4-character square matches the log's squares that start with it.
                    tempQueryParameter.ParamValue = cell.Value.ToString() + "%";
                    tempQueryParameter.TableColumn = "GRID_SQUARE";

                    tempQueryParameters.Add(tempQueryParameter);

                    // The dialog is modal. The using block disposes it, with the handlers attached
                    // here, once ShowDialog returns.
                    using (FormShowQsl formShowQsl = new FormShowQsl(tempQueryParameters))
                    {
                        // Events
                        formShowQsl.ContextMenuClickEvent += FormShowQsl_ContextMenuClickEvent;
                        formShowQsl.ExportToAdifEvent += FormShowQsl_ExportToAdifEvent;
                        formShowQsl.ExportToCSVEvent += FormShowQsl_ExportToCSVEvent;

                        formShowQsl.ShowDialog();
                    }
                }

                // A band column was clicked
                if (cell.Tag is Band)
                {
                    QueryParameters tempQueryParameters = awardRequested.AwardSearchParameters.Clone();

                    QueryParameter tempQueryParameter = new QueryParameter();
                    tempQueryParameter.ParamName = "dgvAwardGridsqureColumn";
                    tempQueryParameter.ParamOperator = "LIKE";
                    // The square comes from the row's gridsquare column, not from the clicked
                    // cell. For example, "JO22" gives "JO22%", which is then narrowed by the exact
                    // band match below.
                    tempQueryParameter.ParamValue = (sender as DataGridView).Rows[e.RowIndex].Cells["dgvAwardGridsqureColumn"].Value.ToString() + "%";
                    tempQueryParameter.TableColumn = "GRID_SQUARE";
                    tempQueryParameters.Add(tempQueryParameter);

                    QueryParameter tempQueryParameter2 = new QueryParameter();
                    tempQueryParameter2.ParamName = "cboDdlBand";
                    tempQueryParameter2.ParamOperator = "=";
                    tempQueryParameter2.ParamValue = ((Band)cell.Tag).BandName;
                    tempQueryParameter2.TableColumn = "BAND";
                    tempQueryParameters.Add(tempQueryParameter2);

                    using (FormShowQsl formShowQsl = new FormShowQsl(tempQueryParameters))
                    {
                        // Events
                        formShowQsl.ContextMenuClickEvent += FormShowQsl_ContextMenuClickEvent;
                        formShowQsl.ExportToAdifEvent += FormShowQsl_ExportToAdifEvent;
                        formShowQsl.ExportToCSVEvent += FormShowQsl_ExportToCSVEvent;

                        formShowQsl.ShowDialog();
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Each forwarder does nothing when nobody has subscribed. An exception thrown by a
        /// subscriber is logged here and not passed back to FormShowQsl.
        /// </summary>
        private void FormShowQsl_ExportToAdifEvent(Log tempLog)
        {
            try
            {
                ExportToAdifEvent?.Invoke(tempLog);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        private void FormShowQsl_ExportToCSVEvent(Log tempLog)
        {
            try
            {
                ExportToCsvEvent?.Invoke(tempLog);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        private void FormShowQsl_ContextMenuClickEvent(string action, string qsoId)
        {
            try
            {
                ContextMenuClickEvent?.Invoke(action, qsoId);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Reloads the statistics held in Storage and redraws both the grid and the map from them.
        /// </summary>
        private void menuDetailPrediction_Click(object sender, EventArgs e)
        {
            try
            {
                SetStatistics(Storage.TheLocatorStatistics);
                Count();
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. radioMixed starts checked, so Count uses Mixed statuses until another
        /// mode is chosen. The legend colours are gray for worked and lime for confirmed, the same
        /// colours SetSquareColor uses. The map zoom runs from 2 to 14 and starts at 4.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LocatorAwardControl));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.splitContainerGrid = new System.Windows.Forms.SplitContainer();
            this.radioSsb = new System.Windows.Forms.RadioButton();
            this.radioPhone = new System.Windows.Forms.RadioButton();
            this.radioCw = new System.Windows.Forms.RadioButton();
            this.radioMixed = new System.Windows.Forms.RadioButton();
            this.lblConfirmedTotal = new System.Windows.Forms.Label();
            this.lblTotal = new System.Windows.Forms.Label();
            this.lblWorked = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.groupLegend = new System.Windows.Forms.GroupBox();
            this.lblLegendWorked = new System.Windows.Forms.Label();
            this.lblLegendConfirmed = new System.Windows.Forms.Label();
            this.dgvAward = new System.Windows.Forms.DataGridView();
            this.splitContainerMain = new System.Windows.Forms.SplitContainer();
            this.tabControlAward = new System.Windows.Forms.TabControl();
            this.tabPageGrid = new System.Windows.Forms.TabPage();
            this.tabPageMap = new System.Windows.Forms.TabPage();
            this.gmapLocator = new GMap.NET.WindowsForms.GMapControl();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.dropDownStatistics = new System.Windows.Forms.ToolStripDropDownButton();
            this.menuDetailPrediction = new System.Windows.Forms.ToolStripMenuItem();
            this.dropDownOptions = new System.Windows.Forms.ToolStripDropDownButton();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerGrid)).BeginInit();
            this.splitContainerGrid.Panel1.SuspendLayout();
            this.splitContainerGrid.Panel2.SuspendLayout();
            this.splitContainerGrid.SuspendLayout();
            this.groupLegend.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvAward)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerMain)).BeginInit();
            this.splitContainerMain.Panel1.SuspendLayout();
            this.splitContainerMain.Panel2.SuspendLayout();
            this.splitContainerMain.SuspendLayout();
            this.tabControlAward.SuspendLayout();
            this.tabPageGrid.SuspendLayout();
            this.tabPageMap.SuspendLayout();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainerGrid
            // 
            resources.ApplyResources(this.splitContainerGrid, "splitContainerGrid");
            this.splitContainerGrid.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainerGrid.Name = "splitContainerGrid";
            // 
            // splitContainerGrid.Panel1
            // 
            this.splitContainerGrid.Panel1.Controls.Add(this.radioSsb);
            this.splitContainerGrid.Panel1.Controls.Add(this.radioPhone);
            this.splitContainerGrid.Panel1.Controls.Add(this.radioCw);
            this.splitContainerGrid.Panel1.Controls.Add(this.radioMixed);
            this.splitContainerGrid.Panel1.Controls.Add(this.lblConfirmedTotal);
            this.splitContainerGrid.Panel1.Controls.Add(this.lblTotal);
            this.splitContainerGrid.Panel1.Controls.Add(this.lblWorked);
            this.splitContainerGrid.Panel1.Controls.Add(this.label1);
            this.splitContainerGrid.Panel1.Controls.Add(this.label2);
            this.splitContainerGrid.Panel1.Controls.Add(this.label3);
            this.splitContainerGrid.Panel1.Controls.Add(this.groupLegend);
            // 
            // splitContainerGrid.Panel2
            // 
            this.splitContainerGrid.Panel2.Controls.Add(this.dgvAward);
            // 
            // radioSsb
            // 
            resources.ApplyResources(this.radioSsb, "radioSsb");
            this.radioSsb.Name = "radioSsb";
            this.radioSsb.UseVisualStyleBackColor = true;
            // 
            // radioPhone
            // 
            resources.ApplyResources(this.radioPhone, "radioPhone");
            this.radioPhone.Name = "radioPhone";
            this.radioPhone.UseVisualStyleBackColor = true;
            // 
            // radioCw
            // 
            resources.ApplyResources(this.radioCw, "radioCw");
            this.radioCw.Name = "radioCw";
            this.radioCw.UseVisualStyleBackColor = true;
            // 
            // radioMixed
            // 
            resources.ApplyResources(this.radioMixed, "radioMixed");
            this.radioMixed.Checked = true;
            this.radioMixed.Name = "radioMixed";
            this.radioMixed.TabStop = true;
            this.radioMixed.UseVisualStyleBackColor = true;
            // 
            // lblConfirmedTotal
            // 
            resources.ApplyResources(this.lblConfirmedTotal, "lblConfirmedTotal");
            this.lblConfirmedTotal.Name = "lblConfirmedTotal";
            // 
            // lblTotal
            // 
            resources.ApplyResources(this.lblTotal, "lblTotal");
            this.lblTotal.Name = "lblTotal";
            // 
            // lblWorked
            // 
            resources.ApplyResources(this.lblWorked, "lblWorked");
            this.lblWorked.Name = "lblWorked";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // groupLegend
            // 
            resources.ApplyResources(this.groupLegend, "groupLegend");
            this.groupLegend.Controls.Add(this.lblLegendWorked);
            this.groupLegend.Controls.Add(this.lblLegendConfirmed);
            this.groupLegend.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.groupLegend.Name = "groupLegend";
            this.groupLegend.TabStop = false;
            // 
            // lblLegendWorked
            // 
            this.lblLegendWorked.BackColor = System.Drawing.Color.Gray;
            this.lblLegendWorked.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.lblLegendWorked, "lblLegendWorked");
            this.lblLegendWorked.ForeColor = System.Drawing.Color.White;
            this.lblLegendWorked.Name = "lblLegendWorked";
            // 
            // lblLegendConfirmed
            // 
            this.lblLegendConfirmed.BackColor = System.Drawing.Color.Lime;
            this.lblLegendConfirmed.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.lblLegendConfirmed, "lblLegendConfirmed");
            this.lblLegendConfirmed.ForeColor = System.Drawing.Color.Black;
            this.lblLegendConfirmed.Name = "lblLegendConfirmed";
            // 
            // dgvAward
            // 
            this.dgvAward.AllowUserToAddRows = false;
            this.dgvAward.AllowUserToDeleteRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.dgvAward.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvAward.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dgvAward.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            resources.ApplyResources(this.dgvAward, "dgvAward");
            this.dgvAward.MultiSelect = false;
            this.dgvAward.Name = "dgvAward";
            this.dgvAward.ReadOnly = true;
            this.dgvAward.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.dgvAward.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dgvAward.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvAward_CellClick);
            // 
            // splitContainerMain
            // 
            resources.ApplyResources(this.splitContainerMain, "splitContainerMain");
            this.splitContainerMain.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainerMain.Name = "splitContainerMain";
            // 
            // splitContainerMain.Panel1
            // 
            this.splitContainerMain.Panel1.Controls.Add(this.tabControlAward);
            // 
            // splitContainerMain.Panel2
            // 
            this.splitContainerMain.Panel2.Controls.Add(this.toolStrip);
            // 
            // tabControlAward
            // 
            this.tabControlAward.Controls.Add(this.tabPageGrid);
            this.tabControlAward.Controls.Add(this.tabPageMap);
            resources.ApplyResources(this.tabControlAward, "tabControlAward");
            this.tabControlAward.Name = "tabControlAward";
            this.tabControlAward.SelectedIndex = 0;
            // 
            // tabPageGrid
            // 
            this.tabPageGrid.Controls.Add(this.splitContainerGrid);
            resources.ApplyResources(this.tabPageGrid, "tabPageGrid");
            this.tabPageGrid.Name = "tabPageGrid";
            this.tabPageGrid.UseVisualStyleBackColor = true;
            // 
            // tabPageMap
            // 
            this.tabPageMap.Controls.Add(this.gmapLocator);
            resources.ApplyResources(this.tabPageMap, "tabPageMap");
            this.tabPageMap.Name = "tabPageMap";
            this.tabPageMap.UseVisualStyleBackColor = true;
            // 
            // gmapLocator
            // 
            this.gmapLocator.Bearing = 0F;
            this.gmapLocator.CanDragMap = true;
            resources.ApplyResources(this.gmapLocator, "gmapLocator");
            this.gmapLocator.EmptyTileColor = System.Drawing.Color.Navy;
            this.gmapLocator.GrayScaleMode = false;
            this.gmapLocator.HelperLineOption = GMap.NET.WindowsForms.HelperLineOptions.DontShow;
            this.gmapLocator.LevelsKeepInMemmory = 5;
            this.gmapLocator.MarkersEnabled = true;
            this.gmapLocator.MaxZoom = 14;
            this.gmapLocator.MinZoom = 2;
            this.gmapLocator.MouseWheelZoomEnabled = true;
            this.gmapLocator.MouseWheelZoomType = GMap.NET.MouseWheelZoomType.MousePositionAndCenter;
            this.gmapLocator.Name = "gmapLocator";
            this.gmapLocator.NegativeMode = false;
            this.gmapLocator.PolygonsEnabled = true;
            this.gmapLocator.RetryLoadTile = 0;
            this.gmapLocator.RoutesEnabled = true;
            this.gmapLocator.ScaleMode = GMap.NET.WindowsForms.ScaleModes.Integer;
            this.gmapLocator.SelectedAreaFillColor = System.Drawing.Color.FromArgb(((int)(((byte)(33)))), ((int)(((byte)(65)))), ((int)(((byte)(105)))), ((int)(((byte)(225)))));
            this.gmapLocator.ShowTileGridLines = false;
            this.gmapLocator.Zoom = 4D;
            // 
            // toolStrip
            // 
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.dropDownStatistics,
            this.dropDownOptions});
            resources.ApplyResources(this.toolStrip, "toolStrip");
            this.toolStrip.Name = "toolStrip";
            // 
            // dropDownStatistics
            // 
            this.dropDownStatistics.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.dropDownStatistics.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuDetailPrediction});
            resources.ApplyResources(this.dropDownStatistics, "dropDownStatistics");
            this.dropDownStatistics.Name = "dropDownStatistics";
            // 
            // menuDetailPrediction
            // 
            this.menuDetailPrediction.Name = "menuDetailPrediction";
            resources.ApplyResources(this.menuDetailPrediction, "menuDetailPrediction");
            this.menuDetailPrediction.Click += new System.EventHandler(this.menuDetailPrediction_Click);
            // 
            // dropDownOptions
            // 
            this.dropDownOptions.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.dropDownOptions, "dropDownOptions");
            this.dropDownOptions.Name = "dropDownOptions";
            // 
            // LocatorAwardControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.splitContainerMain);
            this.DoubleBuffered = true;
            this.Name = "LocatorAwardControl";
            resources.ApplyResources(this, "$this");
            this.splitContainerGrid.Panel1.ResumeLayout(false);
            this.splitContainerGrid.Panel1.PerformLayout();
            this.splitContainerGrid.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerGrid)).EndInit();
            this.splitContainerGrid.ResumeLayout(false);
            this.groupLegend.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvAward)).EndInit();
            this.splitContainerMain.Panel1.ResumeLayout(false);
            this.splitContainerMain.Panel2.ResumeLayout(false);
            this.splitContainerMain.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerMain)).EndInit();
            this.splitContainerMain.ResumeLayout(false);
            this.tabControlAward.ResumeLayout(false);
            this.tabPageGrid.ResumeLayout(false);
            this.tabPageMap.ResumeLayout(false);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);
        }

        private void Count()
        {
            try
            {
                // The counters restart at zero and the squares drawn before are removed, because
                // Count rebuilds everything on each call.
                totalLocators = 0;
                totalWorkedLocators = 0;
                totalConfirmedLocators = 0;
                polyRoute.Polygons.Clear();
                areaRoute.Markers.Clear();

                List<string> tempBands = new List<string>();

                // The configured bands are copied first. They name both the grid's band columns
                // and the bands looked up for each square.
                foreach (string tempBand in Storage.TheUserConfiguration.SelectedStatisticBand)
                {
                    tempBands.Add(tempBand);
                }

                dgvAward.SuspendLayout();
                dgvAward.Rows.Clear();
                dgvAward.Columns.Clear();

                // The three fixed columns come first, followed by one column per band. Each band
                // column is named after its band, so later cell lookups use the band string.
                dgvAward.Columns.Add("dgvAwardGridsqureColumn", "dgvAwardGridsqureColumn");
                dgvAward.Columns.Add("dgvAwardCountryCol", "dgvAwardCountryCol");
                dgvAward.Columns.Add("dgvAwardDxccColumn", "dgvAwardDxccColumn");

                foreach (string tempBand in tempBands)
                {
                    dgvAward.Columns.Add(tempBand, tempBand);
                    dgvAward.Columns[tempBand].Width = 35;
                    dgvAward.Columns[tempBand].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                }

                dgvAward.AutoResizeRows();

                // The cast requires tempStats to be a List<LocatorStatistic>, and a failed cast is
                // logged by the catch. Each row's Tag holds its LocatorStatistic.
                foreach (LocatorStatistic item in (List<LocatorStatistic>)tempStats)
                {
                    int index = dgvAward.Rows.Add();
                    dgvAward.Rows[index].Tag = item;

                    dgvAward.Rows[index].Cells["dgvAwardGridsqureColumn"].Value = item.GridSquare;
                    dgvAward.Rows[index].Cells["dgvAwardCountryCol"].Value = item.CountryName;

                    // Only a numeric DXCC value is stored, as an int. Otherwise the cell is left
                    // empty.
                    if (Functions.IsNumeric(item.Dxcc))
                    {
                        dgvAward.Rows[index].Cells["dgvAwardDxccColumn"].Value = int.Parse(item.Dxcc);
                    }

                    // The smallest status across all bands becomes the square's best status. This
                    // code treats lower enum values as better, running from the confirmed values
                    // through Worked up to Unworked.
                    ReceivedStatusEnum bestStatus = ReceivedStatusEnum.Unworked;

                    foreach (string tempBand in tempBands)
                    {
                        Color backColor = Color.White;
                        Color foreColor = Color.Black;
                        string outString = string.Empty;

                        Band gridBand = item.TheBands.GetBand(tempBand);

                        // A band cell that was not worked keeps no value, no Tag and its default
                        // style.
                        if (gridBand.Worked)
                        {
                            // The checked radio button chooses which mode's status is shown.
                            // radioSsb selects the Digital status. If none is checked, the cell is
                            // left blank, with a white background and black text.
                            if (radioMixed.Checked)
                            {
                                SetSquareColor(gridBand.WorkedStatus.Mixed.QslAndLotwRcvdStatus, tempBand, index, out foreColor, out backColor, out outString);
                            }
                            else if (radioCw.Checked)
                            {
                                SetSquareColor(gridBand.WorkedStatus.Cw.QslAndLotwRcvdStatus, tempBand, index, out foreColor, out backColor, out outString);
                            }
                            else if (radioPhone.Checked)
                            {
                                SetSquareColor(gridBand.WorkedStatus.Phone.QslAndLotwRcvdStatus, tempBand, index, out foreColor, out backColor, out outString);
                            }
                            else if (radioSsb.Checked)
                            {
                                SetSquareColor(gridBand.WorkedStatus.Digital.QslAndLotwRcvdStatus, tempBand, index, out foreColor, out backColor, out outString);
                            }

                            dgvAward.Rows[index].Cells[tempBand].Value = outString;
                            dgvAward.Rows[index].Cells[tempBand].Style.BackColor = backColor;
                            dgvAward.Rows[index].Cells[tempBand].Style.ForeColor = foreColor;
                            dgvAward.Rows[index].Cells[tempBand].Tag = gridBand;

                            // The status for the same mode is read again so the square's best
                            // status can be tracked. For example, if 20m is Worked and 40m is
                            // Confirmed, the best status becomes Confirmed.
                            ReceivedStatusEnum workedStatus = ReceivedStatusEnum.Unworked;

                            if (radioMixed.Checked)
                            {
                                workedStatus = gridBand.WorkedStatus.Mixed.QslAndLotwRcvdStatus;
                            }
                            else if (radioCw.Checked)
                            {
                                workedStatus = gridBand.WorkedStatus.Cw.QslAndLotwRcvdStatus;
                            }
                            else if (radioPhone.Checked)
                            {
                                workedStatus = gridBand.WorkedStatus.Phone.QslAndLotwRcvdStatus;
                            }
                            else if (radioSsb.Checked)
                            {
                                workedStatus = gridBand.WorkedStatus.Digital.QslAndLotwRcvdStatus;
                            }

                            if (workedStatus < bestStatus)
                            {
                                bestStatus = workedStatus;
                            }
                        }
                    }

                    // Totals
                    if (bestStatus < ReceivedStatusEnum.Unworked)
                    {
                        totalLocators++;
                    }

                    // Confirmed squares are drawn green and worked-only squares red. The 20m/40m
                    // example above therefore adds one to totalLocators and one to
                    // totalConfirmedLocators, and is drawn in green.
                    if(bestStatus <= ReceivedStatusEnum.Confirmed)
                    {
                        totalConfirmedLocators++;
                        DrawArea(item.GridSquare, Color.Green);
                    }
                    else if (bestStatus < ReceivedStatusEnum.Unworked)
                    {
                        totalWorkedLocators++;
                        DrawArea(item.GridSquare, Color.Red);
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
            finally
            {
                // The finally block runs even after a logged exception, so the labels can show
                // counts for part of the squares. With 10 squares worked and 6 of them confirmed,
                // lblWorked shows "10", lblTotal shows "4/10" and lblConfirmedTotal shows "6/10".
                dgvAward.ResumeLayout();
                gmapLocator.Refresh();
                gmapLocator.ForceDoubleBuffer = true;
                lblWorked.Text = totalLocators.ToString();
                lblTotal.Text = totalWorkedLocators.ToString() + "/" + totalLocators.ToString();
                lblConfirmedTotal.Text = totalConfirmedLocators.ToString() + "/" + totalLocators.ToString();
            }
        }

        /// <summary>
        /// The out values get defaults first so they are always set, even if the switch never
        /// assigns them. i is the grid row index, and odd rows start with a Gainsboro background,
        /// which only survives for Unworked or unmatched statuses. For example, a band worked only
        /// in CW, viewed in Phone mode, reaches the Unworked case and shows two spaces.
        /// </summary>
        private void SetSquareColor(ReceivedStatusEnum status, string tempBand, int i, out Color foreColor, out Color backColor, out string outText)
        {
            foreColor = Color.Black;
            backColor = Color.White;

            if (i % 2 != 0)
            {
                backColor = Color.Gainsboro;
            }

            outText = string.Empty;

            try
            {
                switch (status)
                {
                    // Verified, Submitted and Confirmed all count as confirmed and show lime with
                    // a solid block. Worked and Requested show gray with dashes.
                    case ReceivedStatusEnum.Verified:
                    case ReceivedStatusEnum.Submitted:
                    case ReceivedStatusEnum.Confirmed:

                        backColor = Color.Lime;
                        foreColor = Color.Black;
                        outText = "██";
                        break;

                    case ReceivedStatusEnum.Worked:
                    case ReceivedStatusEnum.Requested:

                        backColor = Color.Gray;
                        foreColor = Color.White;
                        outText = "--";
                        break;

                    case ReceivedStatusEnum.Unworked:

                        outText = "  ";
                        break;

                    default:

                        outText = string.Empty;
                        break;
                }
            }
            catch
            {

            }
        }
    }
}
