/*
 * Shows a short, newest-first list of cluster spots read from the shared Storage.TheCluster
 * collection, filtered by emission type through three checkboxes and by the bands in the user
 * configuration's SelectedClusterBand. UpdateList rebuilds the whole list from storage, and each
 * checkbox change clears the list and calls it again. Rows are owner-drawn, and their colors come
 * from the configured visualization mode and each spot's worked or confirmed flags. A single click
 * raises SpotSelectedEvent with tuneRig false, and a double-click raises it with tuneRig true.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BE = GalvoTra.BE;
using Storage = GalvoTra.Storage;

#pragma warning disable CS1591 // Brak komentarza XML dla widocznego publicznie typu lub składowej
namespace ClusterViewControl
{
    public class SmallListView : BaseControl
    {
        /// <summary>
        /// Designer component container, disposed in Dispose only when it is not null.
        /// </summary>
        private IContainer components;

        private SplitContainer splitContainer1;

        /// <summary>
        /// Owner-drawn list whose rows are BE.ObjectForListBox objects. Each row holds a
        /// ClusterItem clone and a display string.
        /// </summary>
        private ListBox listBoxCluster;

        /// <summary>
        /// Controls whether DIGITAL spots are shown, as tested in UpdateList. It starts checked.
        /// </summary>
        private CheckBox cbCFM;

        /// <summary>
        /// Controls whether CW spots are shown, as tested in UpdateList. It starts checked.
        /// </summary>
        private CheckBox cbLOTW;

        /// <summary>
        /// Controls whether PHONE spots are shown, as tested in UpdateList. It starts checked.
        /// </summary>
        private CheckBox cbEQSL;

        private Label label10;

        /// <summary>
        /// Receives the callsign, frequency, band and note list of the chosen spot. tuneRig is
        /// false for a single click and true for a double-click.
        /// </summary>
        public delegate void SpotSelectedHandler(string call, decimal frequency, string band, List<string> note, bool tuneRig);

        /// <summary>
        /// Raised only from the click and double-click handlers. They check it for null first, so
        /// nothing happens when no handler is attached.
        /// </summary>
        public event SpotSelectedHandler SpotSelectedEvent;

        /// <summary>
        /// InitializeComponent runs first so that the child controls already exist when this
        /// instance is passed to the base class's Fix.
        /// </summary>
        public SmallListView()
        {
            InitializeComponent();
            base.Fix(this);
        }

        /// <summary>
        /// Clears the rows, then walks TheCluster in storage order and inserts each passing spot at
        /// index 0, so the last matching spot in storage ends up on top. Layout is suspended for
        /// the rebuild and resumed in finally even if reading storage throws.
        /// </summary>
        public void UpdateList()
        {
            try
            {
                listBoxCluster.SuspendLayout();
                listBoxCluster.Items.Clear();
                foreach (BE.ClusterItem theItem in Storage.Storage.TheCluster)
                {
                    // A DIGITAL spot needs cbCFM checked, a PHONE spot needs cbEQSL, and a CW spot
                    // needs cbLOTW. Any other emission type passes this test unconditionally. In
                    // every case the spot's band must be in SelectedClusterBand.
                    if ((theItem.EmissionType != BE.BandPlanEmissionTypeEnum.DIGITAL || cbCFM.Checked) && (theItem.EmissionType != BE.BandPlanEmissionTypeEnum.PHONE || cbEQSL.Checked) && (theItem.EmissionType != BE.BandPlanEmissionTypeEnum.CW || cbLOTW.Checked) && Storage.Storage.TheUserConfiguration.SelectedClusterBand.Contains(theItem.Band))
                    {
                        // Caps the list at 31 rows. With 30 rows the count is still <= 30, so a
                        // plain insert makes 31. From then on each insert makes 32 and the bottom
                        // row is removed, which keeps 31 rows and drops the oldest ones.
                        if (listBoxCluster.Items.Count <= 30)
                        {
                            // The row text starts with a star for spots flagged LotwUser and a
                            // space otherwise. The callsign is then padded to 12 characters, so a
                            // 5-character callsign gets 7 trailing spaces and the frequency column
                            // lines up.
                            string text = " ";
                            if (theItem.LotwUser)
                            {
                                text = "★";
                            }
                            BE.ObjectForListBox item = new BE.ObjectForListBox
                            {
                                Description = text + theItem.Callsign.PadRight(12, ' ') + theItem.Frequency + " " + theItem.Country,
                                TheItem = (BE.ClusterItem)theItem.Clone()
                            };
                            listBoxCluster.Items.Insert(0, item);
                            continue;
                        }
                        string text2 = " ";
                        if (theItem.LotwUser)
                        {
                            text2 = "★";
                        }
                        BE.ObjectForListBox item2 = new BE.ObjectForListBox
                        {
                            Description = text2 + theItem.Callsign.PadRight(12, ' ') + theItem.Frequency + " " + theItem.Country,
                            TheItem = (BE.ClusterItem)theItem.Clone()
                        };
                        listBoxCluster.Items.Insert(0, item2);
                        try
                        {
                            // Removes the bottom row, which is the earliest inserted matching
                            // spot. Any exception from the removal is ignored and the loop goes
                            // on.
                            listBoxCluster.Items.RemoveAt(listBoxCluster.Items.Count - 1);
                        }
                        catch
                        {
                        }
                    }
                }
            }
            finally
            {
                listBoxCluster.ResumeLayout();
            }
        }

        /// <summary>
        /// Runs for every row because the list uses OwnerDrawFixed. It picks a back color and a
        /// text brush, fills the row bounds and draws the row's ToString text. Any exception in the
        /// whole handler is swallowed, so a drawing error never escapes to WinForms.
        /// </summary>
        private void listBoxCluster_DrawItem(object sender, DrawItemEventArgs e)
        {
            try
            {
                e.DrawBackground();
                // When the row is selected, the back color is always the system Highlight color
                // and the text uses the white brush, whatever the visualization mode says.
                bool flag = (e.State & DrawItemState.Selected) == DrawItemState.Selected;
                SolidBrush brush = new SolidBrush(Color.White);
                SolidBrush brush2 = new SolidBrush(Color.Black);
                int index = e.Index;
                if (index >= 0 && index < listBoxCluster.Items.Count)
                {
                    string s = listBoxCluster.Items[index].ToString();
                    Color white = Color.Black;
                    Color color = Color.White;
                    // Even rows are LightGray and odd rows White. This zebra color is the back
                    // color for rows whose spot is already worked or confirmed on its band.
                    if (index % 2 == 0)
                    {
                        color = Color.LightGray;
                    }
                    try
                    {
                        // An exact type comparison, so only rows holding exactly a ClusterItem get
                        // status colors.
                        if (((BE.ObjectForListBox)listBoxCluster.Items[index]).TheItem.GetType() == typeof(BE.ClusterItem))
                        {
                            BE.ClusterItem clusterItem = (BE.ClusterItem)((BE.ObjectForListBox)listBoxCluster.Items[index]).TheItem;
                            // Country mode uses three tiers. A spot whose country is worked on
                            // this band keeps the zebra color and black text. A country worked
                            // only on other bands gets ColorWorked and ForeColorWorked. Any other
                            // spot gets ColorUnworked and ForeColorUnworked.
                            if (Storage.Storage.TheUserConfiguration.ClusterVisualizationBy == BE.ClusterVisualization.Country)
                            {
                                if (clusterItem.CountryBandWorked)
                                {
                                    white = (flag ? Color.FromKnownColor(KnownColor.Highlight) : color);
                                    brush2 = new SolidBrush(Color.Black);
                                }
                                else if (clusterItem.CountryWorked)
                                {
                                    white = (flag ? Color.FromKnownColor(KnownColor.Highlight) : Storage.Storage.TheUserConfiguration.ColorWorked);
                                    brush2 = new SolidBrush(Storage.Storage.TheUserConfiguration.ForeColorWorked);
                                }
                                else
                                {
                                    white = (flag ? Color.FromKnownColor(KnownColor.Highlight) : Storage.Storage.TheUserConfiguration.ColorUnworked);
                                    brush2 = new SolidBrush(Storage.Storage.TheUserConfiguration.ForeColorUnworked);
                                }
                            }
                            // QSL mode uses the same three tiers as country mode. The tiers are
                            // based on QSL confirmation on this band, confirmation on any band, or
                            // neither.
                            if (Storage.Storage.TheUserConfiguration.ClusterVisualizationBy == BE.ClusterVisualization.QSL)
                            {
                                if (clusterItem.QslConfirmedOnBand)
                                {
                                    white = (flag ? Color.FromKnownColor(KnownColor.Highlight) : color);
                                    brush2 = new SolidBrush(Color.Black);
                                }
                                else if (clusterItem.QslConfirmed)
                                {
                                    white = (flag ? Color.FromKnownColor(KnownColor.Highlight) : Storage.Storage.TheUserConfiguration.ColorWorked);
                                    brush2 = new SolidBrush(Storage.Storage.TheUserConfiguration.ForeColorWorked);
                                }
                                else
                                {
                                    white = (flag ? Color.FromKnownColor(KnownColor.Highlight) : Storage.Storage.TheUserConfiguration.ColorUnworked);
                                    brush2 = new SolidBrush(Storage.Storage.TheUserConfiguration.ForeColorUnworked);
                                }
                            }
                            // EQSL mode uses the same three tiers, based on the eQSL confirmation
                            // flags.
                            if (Storage.Storage.TheUserConfiguration.ClusterVisualizationBy == BE.ClusterVisualization.EQSL)
                            {
                                if (clusterItem.EqslConfirmedOnBand)
                                {
                                    white = (flag ? Color.FromKnownColor(KnownColor.Highlight) : color);
                                    brush2 = new SolidBrush(Color.Black);
                                }
                                else if (clusterItem.EqslConfirmed)
                                {
                                    white = (flag ? Color.FromKnownColor(KnownColor.Highlight) : Storage.Storage.TheUserConfiguration.ColorWorked);
                                    brush2 = new SolidBrush(Storage.Storage.TheUserConfiguration.ForeColorWorked);
                                }
                                else
                                {
                                    white = (flag ? Color.FromKnownColor(KnownColor.Highlight) : Storage.Storage.TheUserConfiguration.ColorUnworked);
                                    brush2 = new SolidBrush(Storage.Storage.TheUserConfiguration.ForeColorUnworked);
                                }
                            }
                            // LOTW mode uses the same three tiers, based on the LoTW confirmation
                            // flags.
                            if (Storage.Storage.TheUserConfiguration.ClusterVisualizationBy == BE.ClusterVisualization.LOTW)
                            {
                                if (clusterItem.LotwConfirmedOnBand)
                                {
                                    white = (flag ? Color.FromKnownColor(KnownColor.Highlight) : color);
                                    brush2 = new SolidBrush(Color.Black);
                                }
                                else if (clusterItem.LotwConfirmed)
                                {
                                    white = (flag ? Color.FromKnownColor(KnownColor.Highlight) : Storage.Storage.TheUserConfiguration.ColorWorked);
                                    brush2 = new SolidBrush(Storage.Storage.TheUserConfiguration.ForeColorWorked);
                                }
                                else
                                {
                                    white = (flag ? Color.FromKnownColor(KnownColor.Highlight) : Storage.Storage.TheUserConfiguration.ColorUnworked);
                                    brush2 = new SolidBrush(Storage.Storage.TheUserConfiguration.ForeColorUnworked);
                                }
                            }
                            // LOTW_QSL mode treats confirmation by either LoTW or QSL as enough
                            // for each tier. A spot confirmed on this band by either one keeps the
                            // zebra color.
                            if (Storage.Storage.TheUserConfiguration.ClusterVisualizationBy == BE.ClusterVisualization.LOTW_QSL)
                            {
                                if (clusterItem.LotwConfirmedOnBand || clusterItem.QslConfirmedOnBand)
                                {
                                    white = (flag ? Color.FromKnownColor(KnownColor.Highlight) : color);
                                    brush2 = new SolidBrush(Color.Black);
                                }
                                else if (clusterItem.LotwConfirmed || clusterItem.QslConfirmed)
                                {
                                    white = (flag ? Color.FromKnownColor(KnownColor.Highlight) : Storage.Storage.TheUserConfiguration.ColorWorked);
                                    brush2 = new SolidBrush(Storage.Storage.TheUserConfiguration.ForeColorWorked);
                                }
                                else
                                {
                                    white = (flag ? Color.FromKnownColor(KnownColor.Highlight) : Storage.Storage.TheUserConfiguration.ColorUnworked);
                                    brush2 = new SolidBrush(Storage.Storage.TheUserConfiguration.ForeColorUnworked);
                                }
                            }
                        }
                    }
                    catch
                    {
                        // If reading the spot or the configuration throws, the row falls back to
                        // Highlight or the zebra color. The text brush stays as last set.
                        white = (flag ? Color.FromKnownColor(KnownColor.Highlight) : color);
                    }
                    Graphics graphics = e.Graphics;
                    graphics.FillRectangle(new SolidBrush(white), e.Bounds);
                    // Text is drawn at the top-left of the item rectangle. The selected-row test
                    // chooses between the white brush and the status brush.
                    graphics.DrawString(s, e.Font, flag ? brush : brush2, listBoxCluster.GetItemRectangle(index).Location);
                }
                // Called even when the index is outside the item range, for example when the list
                // is empty.
                e.DrawFocusRectangle();
            }
            catch
            {
            }
        }

        /// <summary>
        /// A double-click reports the selected spot with tuneRig true. WinForms raises Click before
        /// DoubleClick, so subscribers first get the same spot with tuneRig false.
        /// </summary>
        private void listBoxCluster_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                // The null check covers a click on empty space below the rows. The exact type
                // check skips rows that do not hold a ClusterItem.
                if (listBoxCluster.SelectedItem != null && ((BE.ObjectForListBox)listBoxCluster.SelectedItem).TheItem.GetType() == typeof(BE.ClusterItem))
                {
                    BE.ClusterItem clusterItem = (BE.ClusterItem)((BE.ObjectForListBox)listBoxCluster.SelectedItem).TheItem;
                    if (this.SpotSelectedEvent != null)
                    {
                        this.SpotSelectedEvent(clusterItem.Callsign, clusterItem.Frequency, clusterItem.Band, clusterItem.NoteList, tuneRig: true);
                    }
                }
            }
            catch (Exception ex)
            {
                GalvoTra.Common.LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Rebuilds the list with the new DIGITAL filter. Errors are logged instead of being thrown
        /// into the UI event loop.
        /// </summary>
        private void cbCFM_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                listBoxCluster.Items.Clear();
                UpdateList();
            }
            catch (Exception ex)
            {
                GalvoTra.Common.LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Rebuilds the list with the new PHONE filter. Errors are logged.
        /// </summary>
        private void cbEQSL_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                listBoxCluster.Items.Clear();
                UpdateList();
            }
            catch (Exception ex)
            {
                GalvoTra.Common.LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Rebuilds the list with the new CW filter. Errors are logged.
        /// </summary>
        private void cbLOTW_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                listBoxCluster.Items.Clear();
                UpdateList();
            }
            catch (Exception ex)
            {
                GalvoTra.Common.LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// A single click reports the selected spot with tuneRig false. Errors from the cast or
        /// from subscribers are logged.
        /// </summary>
        private void listBoxCluster_Click(object sender, EventArgs e)
        {
            try
            {
                if (listBoxCluster.SelectedItem != null && ((BE.ObjectForListBox)listBoxCluster.SelectedItem).TheItem.GetType() == typeof(BE.ClusterItem))
                {
                    BE.ClusterItem clusterItem = (BE.ClusterItem)((BE.ObjectForListBox)listBoxCluster.SelectedItem).TheItem;
                    if (this.SpotSelectedEvent != null)
                    {
                        this.SpotSelectedEvent(clusterItem.Callsign, clusterItem.Frequency, clusterItem.Band, clusterItem.NoteList, tuneRig: false);
                    }
                }
            }
            catch (Exception ex)
            {
                GalvoTra.Common.LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Disposes the designer components only on explicit disposal, then lets the base class
        /// release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Puts the three checkboxes and the label in the fixed-size first panel of a split
        /// container and the list in the second panel. It starts all checkboxes checked, so every
        /// emission type is shown at first. It wires the click, double-click and DrawItem handlers
        /// to the owner-drawn list.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ClusterViewControl.SmallListView));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.cbCFM = new System.Windows.Forms.CheckBox();
            this.cbEQSL = new System.Windows.Forms.CheckBox();
            this.cbLOTW = new System.Windows.Forms.CheckBox();
            this.label10 = new System.Windows.Forms.Label();
            this.listBoxCluster = new System.Windows.Forms.ListBox();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            resources.ApplyResources(this.splitContainer1.Panel1, "splitContainer1.Panel1");
            this.splitContainer1.Panel1.Controls.Add(this.cbCFM);
            this.splitContainer1.Panel1.Controls.Add(this.cbEQSL);
            this.splitContainer1.Panel1.Controls.Add(this.cbLOTW);
            this.splitContainer1.Panel1.Controls.Add(this.label10);
            // 
            // splitContainer1.Panel2
            // 
            resources.ApplyResources(this.splitContainer1.Panel2, "splitContainer1.Panel2");
            this.splitContainer1.Panel2.Controls.Add(this.listBoxCluster);
            // 
            // cbCFM
            // 
            resources.ApplyResources(this.cbCFM, "cbCFM");
            this.cbCFM.Checked = true;
            this.cbCFM.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbCFM.Cursor = System.Windows.Forms.Cursors.Hand;
            this.cbCFM.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
            this.cbCFM.Name = "cbCFM";
            this.cbCFM.UseVisualStyleBackColor = true;
            this.cbCFM.CheckedChanged += new System.EventHandler(this.cbCFM_CheckedChanged);
            // 
            // cbEQSL
            // 
            resources.ApplyResources(this.cbEQSL, "cbEQSL");
            this.cbEQSL.Checked = true;
            this.cbEQSL.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbEQSL.Cursor = System.Windows.Forms.Cursors.Hand;
            this.cbEQSL.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
            this.cbEQSL.Name = "cbEQSL";
            this.cbEQSL.UseVisualStyleBackColor = true;
            this.cbEQSL.CheckedChanged += new System.EventHandler(this.cbEQSL_CheckedChanged);
            // 
            // cbLOTW
            // 
            resources.ApplyResources(this.cbLOTW, "cbLOTW");
            this.cbLOTW.Checked = true;
            this.cbLOTW.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbLOTW.Cursor = System.Windows.Forms.Cursors.Hand;
            this.cbLOTW.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
            this.cbLOTW.Name = "cbLOTW";
            this.cbLOTW.UseVisualStyleBackColor = true;
            this.cbLOTW.CheckedChanged += new System.EventHandler(this.cbLOTW_CheckedChanged);
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // listBoxCluster
            // 
            resources.ApplyResources(this.listBoxCluster, "listBoxCluster");
            this.listBoxCluster.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.listBoxCluster.FormattingEnabled = true;
            this.listBoxCluster.Name = "listBoxCluster";
            this.listBoxCluster.TabStop = false;
            this.listBoxCluster.Click += new System.EventHandler(this.listBoxCluster_Click);
            this.listBoxCluster.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.listBoxCluster_DrawItem);
            this.listBoxCluster.DoubleClick += new System.EventHandler(this.listBoxCluster_DoubleClick);
            // 
            // SmallListView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.splitContainer1);
            this.Name = "SmallListView";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
