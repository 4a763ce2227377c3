/*
 * Wires the spot grid's filters to RefreshView. A code-built panel of mode, band and worked-state
 * filters is added to the designer's filter tab. Every check box, the band list, the relation
 * list, the note rules and the refresh buttons then end in a rebuild. IsRefreshingView stops
 * handlers raised during a rebuild from starting another rebuild or saving column widths. The host
 * calls LoadBands and LoadRules after reading the profile; Shown corrects the splitters for
 * scaling, loads the rules and builds the first view.
 */
using GalvoTra.BE;
using GalvoTra.Common;
using GalvoTra.Storage;
using System;
using System.Windows.Forms;

namespace ClusterViewControl
{
    /// <summary>
    /// The spot view's controls (the Designer part builds them), the filters that RefreshView
    /// reads (shown on the filter tab), its state and its handlers: every filter change and the
    /// refresh buttons rebuild the view; a click on a spot shows its country in the worked-bands
    /// tab.
    /// </summary>
    public partial class ClusterView
    {
        #region Controls
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.DataGridView dataGridViewCluster;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabPageBasic;
        private System.Windows.Forms.Label labelInfo;
        private System.Windows.Forms.CheckBox checkBoxDisplayModeColors;
        private System.Windows.Forms.CheckBox checkBox18MHz;
        private System.Windows.Forms.CheckBox checkBoxZone20;
        private System.Windows.Forms.CheckBox checkBoxAlert;
        private System.Windows.Forms.CheckBox checkBox10MHz;
        private System.Windows.Forms.CheckBox checkBoxMinus30Days;
        private System.Windows.Forms.Button buttonAddFilter;
        private System.Windows.Forms.CheckBox checkBoxRX;
        private System.Windows.Forms.CheckBox checkBoxQSL;
        private System.Windows.Forms.CheckBox checkBoxWater;
        private System.Windows.Forms.CheckBox checkBoxLoTW;
        private System.Windows.Forms.ComboBox comboBoxRelation;
        private System.Windows.Forms.Label labelHence;
        private System.Windows.Forms.TabPage tabPageAdvanced;
        private System.Windows.Forms.CheckBox checkBoxExcludeHamHeavens;
        private System.Windows.Forms.Label labelYouFilterWant;
        private System.Windows.Forms.GroupBox groupBoxAdminOptions;
        private System.Windows.Forms.RadioButton radioButtonShowBRATAVEXPrezojeme;
        private System.Windows.Forms.RadioButton radioButtonShowOnlyDuplicates;
        private System.Windows.Forms.RadioButton radioButtonShowNoDuplicitesAcrossMode;
        private System.Windows.Forms.RadioButton radioButtonShowAll;
        private System.Windows.Forms.RadioButton radioButtonHideDuplicatesOnBand;
        private System.Windows.Forms.TabPage tabPageFilter;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox textBoxCallsign;
        private RSTControl.RegularExpressionControl regularExpressionControlCallsign;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label labelCallsignCount;
        private System.Windows.Forms.TextBox textBoxCallsignCount;
        private System.Windows.Forms.ComboBox comboBoxCallsignCount;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TabPage tabPageWorkedCountries;
        private StatisticControl.WorkedBands workedBands1;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelStatus;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelTimer;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button buttonFilter;

        /// <summary>
        /// These filter controls are built here rather than by the Designer part, and the
        /// constructor places them in panelFilters.
        /// </summary>
        private CheckBox cbCw = new CheckBox { Text = "CW", Checked = true, AutoSize = true };
        private CheckBox cbPhone = new CheckBox { Text = "Phone", Checked = true, AutoSize = true };
        private CheckBox cbDigital = new CheckBox { Text = "Digital", Checked = true, AutoSize = true };
        private CheckBox cbActualSearch = new CheckBox { Text = "Current mode", AutoSize = true };
        private CheckBox cbActualBand = new CheckBox { Text = "Current band", AutoSize = true };
        private ComboBox cmbBand = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 70 };
        private CheckBox cbFilterSentByMe = new CheckBox { Text = "Hide worked", AutoSize = true };
        private CheckBox cbFilterReceivedByMe = new CheckBox { Text = "Keep new mode", AutoSize = true };
        private CheckBox cbFilterUnworked = new CheckBox { Text = "Keep new band", AutoSize = true };
        private CheckBox cbFilterNoSubscriber = new CheckBox { Text = "Mode on band", AutoSize = true };
        private CheckBox cbFilterContinent = new CheckBox { Text = "LoTW users", AutoSize = true };
        private CheckBox cbShowDetails = new CheckBox { Text = "Details", AutoSize = true };
        private TextBox tbBalise = new TextBox { Width = 80 };
        private TextBox tbComments = new TextBox { Width = 80 };
        private TextBox tbQTE = new TextBox { Width = 40 };
        /// <summary>
        /// Docked at the bottom and auto-sized, so the filter tab grows to fit the wrapped row of
        /// filters.
        /// </summary>
        private FlowLayoutPanel panelFilters = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
        #endregion

        private ClusterItems clusterItems = new ClusterItems();
        /// <summary>
        /// UpdateFilter and the column-width handler skip their work while this is true.
        /// </summary>
        private bool IsRefreshingView;
        /// <summary>
        /// Cleared when Details is toggled, so the next build sets up the columns again.
        /// </summary>
        private bool RowTemplateInitialized;

        public delegate void RefreshMapHandler();
        public event RefreshMapHandler RefreshMap;

        /// <summary>
        /// Which worked or confirmed state colours the country, band and mode cells.
        /// </summary>
        public ClusterVisualization WorkedDisplayMode { get; set; } = ClusterVisualization.Country;

        public ClusterView()
        {
            // Must run first: the steps below use the tab page, the relation combo and the rule
            // control it creates.
            InitializeComponent();
            // The order of this array is the order in which the filters flow across the panel.
            panelFilters.Controls.AddRange(new Control[] { cbCw, cbPhone, cbDigital, cbActualSearch, cbActualBand, cmbBand, cbFilterSentByMe, cbFilterReceivedByMe,
                cbFilterUnworked, cbFilterNoSubscriber, cbFilterContinent, cbShowDetails, new Label { Text = "Highlight", AutoSize = true }, tbBalise,
                new Label { Text = "Note", AutoSize = true }, tbComments });
            // Only the check boxes get UpdateFilter here; the labels and text boxes in the panel
            // get no handler.
            foreach (Control control in panelFilters.Controls)
            {
                if (control is CheckBox)
                {
                    ((CheckBox)control).CheckedChanged += UpdateFilter;
                }
            }
            // The band list is not a CheckBox, so it is hooked on its own; LoadBands unhooks it
            // while refilling.
            cmbBand.SelectedIndexChanged += UpdateFilter;
            tabPageFilter.Controls.Add(panelFilters);
            // The items are the enum values themselves, so SelectedItem can be compared with
            // WorkedDisplayMode and cast back.
            comboBoxRelation.Items.AddRange(new object[] { ClusterVisualization.Country, ClusterVisualization.QSL, ClusterVisualization.EQSL, ClusterVisualization.LOTW, ClusterVisualization.LOTW_QSL });
            // Set before the handler below is attached, so choosing the default Country does not
            // start a refresh during construction.
            comboBoxRelation.SelectedItem = WorkedDisplayMode;
            comboBoxRelation.SelectedIndexChanged += (sender, e) =>
            {
                WorkedDisplayMode = (ClusterVisualization)comboBoxRelation.SelectedItem;
                RefreshView();
            };
            // The note colouring rules: edited and ticked ones are kept in the profile's cluster
            // rules, and checking a rule or the rule refresh rebuilds the view.
            regularExpressionControlCallsign.FiltersUpdatedEvent += filters => Storage.RegExpFiltersCluster = filters;
            // A checked change saves the current rules, then goes through UpdateFilter so no
            // refresh starts while one is running.
            regularExpressionControlCallsign.CheckedUpdatedEvent += () =>
            {
                Storage.RegExpFiltersCluster = regularExpressionControlCallsign.GetValues();
                UpdateFilter(regularExpressionControlCallsign, EventArgs.Empty);
            };
            // A rule refresh calls RefreshView directly, without the IsRefreshingView check.
            regularExpressionControlCallsign.RefreshRequiredEvent += RefreshView;
        }

        /// <summary>
        /// Offers the bands of the cluster band selection; the chosen band stays chosen.
        /// </summary>
        public void LoadBands()
        {
            // Read before Clear, which drops the selection, so the same band can be chosen again
            // after the refill.
            string band = cmbBand.Text;
            // Unhooked so that clearing and refilling start no refreshes; it is hooked again once
            // the selection is restored.
            cmbBand.SelectedIndexChanged -= UpdateFilter;
            cmbBand.Items.Clear();
            // The empty first entry is the fallback selection.
            cmbBand.Items.Add(string.Empty);
            foreach (string selectedBand in Storage.TheUserConfiguration.SelectedClusterBand)
            {
                cmbBand.Items.Add(selectedBand);
            }
            // FindStringExact returns -1 when the old band is no longer offered, and Math.Max
            // turns that into 0. For example, a saved "6m" missing from the new list selects the
            // empty entry.
            cmbBand.SelectedIndex = Math.Max(0, cmbBand.FindStringExact(band));
            cmbBand.SelectedIndexChanged += UpdateFilter;
        }

        /// <summary>
        /// Gives the note rules the profile's cluster rules; the host calls it once it has read
        /// them (under Mono this control's Load runs before its form's Load reads them).
        /// </summary>
        public void LoadRules()
        {
            regularExpressionControlCallsign.Init(Storage.RegExpFiltersCluster);
        }

        #region Handlers
        private void ClusterForm_Shown(object sender, EventArgs e)
        {
            // Runs after the form's scaling is done, so Fix applies the full accumulated factor to
            // the splitters.
            Fix(this);
            regularExpressionControlCallsign.Init(Storage.RegExpFiltersCluster);
            // Builds the first view once the rules and splitters are in place.
            RefreshView();
        }

        private void UpdateFilter(object sender, EventArgs e)
        {
            // Compares by reference: only the Details box forces the columns to be built again.
            if (sender == cbShowDetails)
            {
                // The detail columns take their visibility when the columns are built.
                RowTemplateInitialized = false;
            }
            // A filter change raised during a refresh does not start a second one.
            if (!IsRefreshingView)
            {
                RefreshView();
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            RefreshView();
        }

        private void buttonFilter_Click(object sender, EventArgs e)
        {
            RefreshView();
        }

        private void buttonAddFilter_Click(object sender, EventArgs e)
        {
            tabControl.SelectedTab = tabPageFilter;
        }

        /// <summary>
        /// Goes through UpdateFilter so the IsRefreshingView check applies, unlike the buttons
        /// above, which refresh directly.
        /// </summary>
        private void radioButton_CheckedChanged(object sender, EventArgs e)
        {
            UpdateFilter(sender, e);
        }

        private void checkBoxAlert_CheckedChanged(object sender, EventArgs e)
        {
            UpdateFilter(sender, e);
        }

        private void textBoxCallsignCount_TextChanged(object sender, EventArgs e)
        {
            UpdateFilter(sender, e);
        }

        private void toolStripStatusLabelTimer_Click(object sender, EventArgs e)
        {
            RefreshView();
        }

        private void dataGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header clicks give RowIndex −1, which ShowWorkedBands ignores.
            ShowWorkedBands(e.RowIndex);
        }

        private void dataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            ShowWorkedBands(e.RowIndex);
            // Fills the worked-bands tab first, then switches to it.
            tabControl.SelectedTab = tabPageWorkedCountries;
        }

        private void dataGridView_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            // A right click selects the spot under the mouse.
            if (e.Button == MouseButtons.Right && e.RowIndex >= 0)
            {
                // Clears the other selected rows, so only the clicked spot stays selected.
                dataGridViewCluster.ClearSelection();
                dataGridViewCluster.Rows[e.RowIndex].Selected = true;
            }
        }

        /// <summary>
        /// A width the user sets is kept in the user configuration; the widths set while the
        /// columns are built are not.
        /// </summary>
        private void dataGridView_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            if (!IsRefreshingView)
            {
                // Keyed by the column's Name, so a width is stored per column name.
                Storage.TheUserConfiguration.ClusterConfig.SetWidth(e.Column.Name, e.Column.Width);
            }
        }

        private void ShowWorkedBands(int rowIndex)
        {
            try
            {
                if (rowIndex < 0)
                {
                    return;
                }
                // Each row's Tag carries its ClusterItem; a row without one fails on the next
                // line, and that failure is logged.
                ClusterItem clusterItem = (ClusterItem)dataGridViewCluster.Rows[rowIndex].Tag;
                workedBands1.ShowInformation(Storage.TheStatistics.GetCountry(clusterItem.Country), clusterItem.Band, false);
            }
            catch (Exception ex)
            {
                // Logs the error, so a click on the grid never ends the program.
                LogWriter.Write(ex);
            }
        }
        #endregion
    }
}
