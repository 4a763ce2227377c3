/*
 * Shows a read-only list of contacts in a grid. Each constructor sets the grid's visualization
 * method and then feeds it the matching input, either search parameters or a log. Load attaches
 * the context-menu relay and restores the saved window position, and FormClosing stores it again.
 * The two export buttons pass the grid's current log to the opener through events.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using GalvoTra.BE;
using GalvoTra.Storage;

namespace AwardControl
{
    /// <summary>
    /// Lists the contacts behind an award cell or tally, either found by a search or handed in as
    /// a log. The grid's context-menu actions and the two exports are passed on to the award
    /// control that opened the window.
    /// </summary>
    public class FormShowQsl : FormBase
    {
        public delegate void ContextMenuClickHandler(string action, string qsoId);
        public delegate void ExportToAdifHandler(Log tempLog);
        public delegate void ExportToCSVHandler(Log tempLog);

        public event ContextMenuClickHandler ContextMenuClickEvent;
        public event ExportToAdifHandler ExportToAdifEvent;
        public event ExportToCSVHandler ExportToCSVEvent;

        private IContainer components;
        private DataGridViewCustom.Log4OMDataGrid log4OMDataGrid;
        private ToolStrip toolStrip;
        private ToolStripButton exportAdifButton;
        private ToolStripButton exportCsvButton;

        public FormShowQsl(QueryParameters qps)
        {
            // The visualization method given here must match the Update overload called next:
            // query parameters here, a log in the other constructor.
            InitializeComponent(DataGridViewCustom.DataGridVisualizationMethod.UseQueryParameters);
            log4OMDataGrid.Update(qps);
        }

        public FormShowQsl(Log log)
        {
            InitializeComponent(DataGridViewCustom.DataGridVisualizationMethod.UseLog);
            log4OMDataGrid.Update(log);
        }

        private void FormShowQsl_Load(object sender, EventArgs e)
        {
            // Attached on Load, so openers must subscribe to ContextMenuClickEvent before
            // ShowDialog; with no subscriber the click is dropped.
            log4OMDataGrid.ContextMenuClickEvent += (action, qsoId) => ContextMenuClickEvent?.Invoke(action, qsoId);
            Storage.TheUserConfiguration.FormPositions.UpdateFormStatus(this);
        }

        private void FormShowQsl_Shown(object sender, EventArgs e)
        {
            Fix(this);
        }

        private void FormShowQsl_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Pairs with UpdateFormStatus on Load: the position saved here is the one restored the
            // next time the window opens.
            Storage.TheUserConfiguration.FormPositions.AddLocation(this);
        }

        // The exports take the selected rows, or every row when none is selected.
        private void exportAdifButton_Click(object sender, EventArgs e)
        {
            ExportToAdifEvent?.Invoke(log4OMDataGrid.GetCurrentLog());
        }

        private void exportCsvButton_Click(object sender, EventArgs e)
        {
            ExportToCSVEvent?.Invoke(log4OMDataGrid.GetCurrentLog());
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent(DataGridViewCustom.DataGridVisualizationMethod visualizationMethod)
        {
            this.components = new Container();
            this.log4OMDataGrid = new DataGridViewCustom.Log4OMDataGrid();
            this.toolStrip = new ToolStrip();
            this.exportAdifButton = new ToolStripButton();
            this.exportCsvButton = new ToolStripButton();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // log4OMDataGrid
            // 
            this.log4OMDataGrid.AllowUserToDeleteRows = false;
            this.log4OMDataGrid.AutonomousSearch = false;
            this.log4OMDataGrid.ConfigType = ConfigurationType.QSO;
            this.log4OMDataGrid.Dock = DockStyle.Fill;
            this.log4OMDataGrid.GridName = "FormShowQslGrid";
            this.log4OMDataGrid.MaxItems = 5000;
            this.log4OMDataGrid.MultiSelect = true;
            this.log4OMDataGrid.Name = "log4OMDataGrid";
            this.log4OMDataGrid.ReadOnlyGrid = true;
            this.log4OMDataGrid.ShowCheckbox = false;
            this.log4OMDataGrid.ShowDetachButton = false;
            this.log4OMDataGrid.VisualizationMethod = visualizationMethod;
            // 
            // toolStrip
            // 
            this.toolStrip.Items.AddRange(new ToolStripItem[] { this.exportAdifButton, this.exportCsvButton });
            this.toolStrip.Name = "toolStrip";
            // 
            // exportAdifButton
            // 
            this.exportAdifButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.exportAdifButton.Name = "exportAdifButton";
            this.exportAdifButton.Text = "Export ADIF";
            this.exportAdifButton.Click += new EventHandler(this.exportAdifButton_Click);
            // 
            // exportCsvButton
            // 
            this.exportCsvButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.exportCsvButton.Name = "exportCsvButton";
            this.exportCsvButton.Text = "Export CSV";
            this.exportCsvButton.Click += new EventHandler(this.exportCsvButton_Click);
            // 
            // FormShowQsl
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(900, 500);
            this.Controls.Add(this.log4OMDataGrid);
            this.Controls.Add(this.toolStrip);
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.Name = "FormShowQsl";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "QSO";
            this.FormClosing += new FormClosingEventHandler(this.FormShowQsl_FormClosing);
            this.Load += new EventHandler(this.FormShowQsl_Load);
            this.Shown += new EventHandler(this.FormShowQsl_Shown);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
