/*
 * Lets the user pick one QSO: the constructor fills a read-only grid from the given query
 * parameters, Load hooks the grid's context menu so any menu action stores that row's id in QsoId
 * and closes the form, Shown rescales split containers, and closing saves the window location.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using GalvoTra.BE;
using GalvoTra.Common;
using GalvoTra.Storage;

namespace AwardControl
{
    public class FormSelectQSL : FormBase
    {
        private IContainer components;
        /// <summary>
        /// Stays empty if the form closes without a context-menu click, so callers should check it
        /// after closing.
        /// </summary>
        public string QsoId = string.Empty;
        private DataGridViewCustom.Log4OMDataGrid log4OMDataGrid;

        public FormSelectQSL(QueryParameters qps)
        {
            InitializeComponent();
            log4OMDataGrid.Update(qps);
        }

        private void FormSelectQSL_Load(object sender, EventArgs e)
        {
            log4OMDataGrid.ContextMenuClickEvent += GalvoTra4DataGrid_ContextMenuClickEvent;
            Storage.TheUserConfiguration.FormPositions.UpdateFormStatus(this);
        }

        private void GalvoTra4DataGrid_ContextMenuClickEvent(string action, string qsoId)
        {
            // The action argument is ignored, so every menu entry selects the clicked QSO.
            QsoId = qsoId;
            Close();
        }

        private void FormSelectQSL_Shown(object sender, EventArgs e)
        {
            Fix(this);
        }

        private void FormSelectQSL_FormClosing(object sender, FormClosingEventArgs e)
        {
            Storage.TheUserConfiguration.FormPositions.AddLocation(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSelectQSL));
            this.log4OMDataGrid = new DataGridViewCustom.Log4OMDataGrid();
            this.SuspendLayout();
            // 
            // log4OMDataGrid
            // 
            this.log4OMDataGrid.AllowUserToDeleteRows = false;
            this.log4OMDataGrid.AutonomousSearch = false;
            this.log4OMDataGrid.CheckboxName = "";
            this.log4OMDataGrid.ConfigType = GalvoTra.BE.ConfigurationType.QSO;
            resources.ApplyResources(this.log4OMDataGrid, "log4OMDataGrid");
            this.log4OMDataGrid.GridName = "FormSelectQSLGrid";
            this.log4OMDataGrid.MaxItems = 5000;
            this.log4OMDataGrid.MultiSelect = false;
            this.log4OMDataGrid.Name = "log4OMDataGrid";
            this.log4OMDataGrid.ReadOnlyGrid = true;
            this.log4OMDataGrid.ShowCheckbox = false;
            this.log4OMDataGrid.ShowClublog = false;
            this.log4OMDataGrid.ShowDetachButton = false;
            this.log4OMDataGrid.ShowEdit = false;
            this.log4OMDataGrid.ShowHamQth = false;
            this.log4OMDataGrid.ShowHrdLog = false;
            this.log4OMDataGrid.ShowLookup = false;
            this.log4OMDataGrid.ShowQrzCom = false;
            this.log4OMDataGrid.VisualizationMethod = DataGridViewCustom.DataGridVisualizationMethod.UseQueryParameters;
            // 
            // FormSelectQSL
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.log4OMDataGrid);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "FormSelectQSL";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormSelectQSL_FormClosing);
            this.Load += new System.EventHandler(this.FormSelectQSL_Load);
            this.Shown += new System.EventHandler(this.FormSelectQSL_Shown);
            this.ResumeLayout(false);

        }
    }
}
