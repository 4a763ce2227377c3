/*
 * Hosts one Log4OMDataGrid in a window and passes configuration, rows and updates straight through
 * to it, so callers never touch the grid directly. On Load the form hands itself and its form id
 * to FormPositions.UpdateFormStatus, then subscribes to the grid's context-menu and
 * refresh-completed events and re-raises them as its own. On closing, and after window message
 * 0x0232, it passes itself and the same id to AddLocation. After the first display, the inherited
 * Fix pass corrects split containers for the scaling already applied to the form.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using GalvoTra.BE;
using GalvoTra.Storage;

namespace DataGridViewCustom
{
    public class ExternalLookup : FormBase
    {
        private IContainer components;
        private Log4OMDataGrid dataGridView1;
        public delegate void ContextMenuClickHandler(string action, string qsoId);
        public delegate void RefreshCompletedHandler();

        public event ContextMenuClickHandler ContextMenuClickEvent;
        public event RefreshCompletedHandler RefreshCompletedEvent;

        /// <summary>
        /// Key sent with every FormPositions call. It is set in the constructor, so it is in place
        /// before Load, closing or WndProc use it.
        /// </summary>
        private string _formId = string.Empty;

        public ExternalLookup(string formId)
        {
            InitializeComponent();
            _formId = formId;
        }

        private void dataGridView1_RefreshCompletedEvent()
        {
            // With no subscribers the grid's notification is dropped; a caller sees it only if it
            // subscribed to this form's event.
            RefreshCompletedEvent?.Invoke();
        }

        private void DataGridView1_ContextMenuClickEvent(string action, string qsoId)
        {
            ContextMenuClickEvent?.Invoke(action, qsoId);
        }
        #region init
        public void SetGridName(string gridName)
        {
            Text = gridName;
        }

        /// <summary>
        /// This is the only setting that can be read back; every other pass-through property below
        /// is write-only.
        /// </summary>
        public DataGridVisualizationMethod VisualizationMethod
        {
            get { return dataGridView1.VisualizationMethod; }
            set { dataGridView1.VisualizationMethod = value; }
        }

        public bool MultiSelect
        {
            set { dataGridView1.MultiSelect = value; }
        }

        public bool AllowUserToDeleteRows
        {
            set { dataGridView1.AllowUserToDeleteRows = value; }
        }

        public bool ReadOnly
        {
            set { dataGridView1.ReadOnlyGrid = value; }
        }

        public int MaxItems
        {
            set { dataGridView1.MaxItems = value; }
        }

        public GalvoTra.BE.ConfigurationType ConfigType
        {
            set
            {
                // Any exception the grid throws while applying the configuration type is
                // discarded, so the caller's assignment never fails.
                try { dataGridView1.ConfigType = value; }
                catch { }
            }
        }

        public bool ShowEdit
        {
            set { dataGridView1.ShowEdit = value; }
        }
        public bool ShowClublog
        {
            set { dataGridView1.ShowClublog = value; }
        }
        public bool ShowHrdLog
        {
            set { dataGridView1.ShowHrdLog = value; }
        }

        public bool ShowHamQth
        {
            set { dataGridView1.ShowHamQth = value; }
        }

        public bool ShowQrzCom
        {
            set { dataGridView1.ShowQrzCom = value; }
        }

        public bool ShowDetachButton
        {
            set { dataGridView1.ShowDetachButton = value; }
        }

        public void AddRow(QSO qso)
        {
            dataGridView1.AddRow(qso);
        }

        public void Update(Log log)
        {
            dataGridView1.Update(log);
        }

        public void Update(GalvoTra.BE.QueryParameters externalParameters)
        {
            dataGridView1.Update(externalParameters);
        }
        #endregion

        #region event handler
        private void ExternalLookup_Load(object sender, EventArgs e)
        {
            // This uses the same _formId as the AddLocation calls in FormClosing and WndProc.
            Storage.TheUserConfiguration.FormPositions.UpdateFormStatus(this, _formId);

            // The forwarding hooks are attached here, not in the constructor, so grid events
            // raised before the form loads are not re-raised.
            dataGridView1.ContextMenuClickEvent += new Log4OMDataGrid.ContextMenuClickHandler(DataGridView1_ContextMenuClickEvent);
            dataGridView1.RefreshCompletedEvent += new Log4OMDataGrid.RefreshCompletedHandler(dataGridView1_RefreshCompletedEvent);
        }

        private void ExternalLookup_FormClosing(object sender, FormClosingEventArgs e)
        {
            Storage.TheUserConfiguration.FormPositions.AddLocation(this, _formId);
        }

        protected override void WndProc(ref Message m)
        {
            // For message 0x0232 the base handling runs first, so the form's bounds are already
            // updated when AddLocation receives the form. All other messages go only to the base.
            if (m.Msg == 0x0232)
            {
                base.WndProc(ref m);
                Storage.TheUserConfiguration.FormPositions.AddLocation(this, _formId);
                return;
            }
            base.WndProc(ref m);
        }

        private void ExternalLookup_Shown(object sender, EventArgs e)
        {
            // By the first Shown event ScaleControl has recorded the form's scaling, so Fix can
            // use the accumulated factor.
            Fix(this);
        }
        #endregion

        #region Vom Designer erzeugt
        //Das Formular überschreibt den Löschvorgang, um die Komponentenliste zu bereinigen.
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        //Der Designer benötigt diese Methode - Sie darf nicht mit dem Code-Editor bearbeitet werden.
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExternalLookup));
            this.dataGridView1 = new DataGridViewCustom.Log4OMDataGrid();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AutonomousSearch = true;
            this.dataGridView1.CheckboxName = "";
            this.dataGridView1.ConfigType = GalvoTra.BE.ConfigurationType.QSO;
            this.dataGridView1.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.dataGridView1, "dataGridView1");
            this.dataGridView1.GridName = "";
            this.dataGridView1.MaxItems = 5000;
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnlyGrid = true;
            this.dataGridView1.ShowCheckbox = false;
            this.dataGridView1.ShowClublog = false;
            this.dataGridView1.ShowDetachButton = false;
            this.dataGridView1.ShowEdit = false;
            this.dataGridView1.ShowHamQth = true;
            this.dataGridView1.ShowHrdLog = true;
            this.dataGridView1.ShowLookup = true;
            this.dataGridView1.ShowQrzCom = true;
            this.dataGridView1.TabStop = false;
            this.dataGridView1.VisualizationMethod = DataGridVisualizationMethod.UseLog;
            // 
            // ExternalLookup
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.dataGridView1);
            this.Name = "ExternalLookup";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ExternalLookup_FormClosing);
            this.Load += new System.EventHandler(this.ExternalLookup_Load);
            this.Shown += new System.EventHandler(this.ExternalLookup_Shown);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
