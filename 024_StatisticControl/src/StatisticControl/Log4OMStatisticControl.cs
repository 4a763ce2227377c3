using System.Drawing;
using System.Windows.Forms;
using GalvoTra.BE;

namespace StatisticControl
{
    /// <summary>
    /// The worked and confirmed state of every country of the statistics: one row a country, its
    /// QSL received (top) and sent (bottom) state for phone, CW and digital drawn by
    /// WorkedStatusControl. A double click lists the country's contacts in FormShowContacts, whose
    /// grid menu clicks are passed on.
    /// </summary>
    public class Log4OMStatisticControl : UserControl
    {
        public delegate void ContextMenuClickHandler(string action, string qsoId);
        public event ContextMenuClickHandler ContextMenuClickEvent;

        protected DataGridView grid = new DataGridView();

        public Log4OMStatisticControl()
        {
            grid.Dock = DockStyle.Fill;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.ReadOnly = true;
            grid.RowHeadersVisible = false;
            grid.SelectionMode = DataGridViewSelectionMode.CellSelect;
            grid.CellDoubleClick += Grid_CellDoubleClick;
            Controls.Add(grid);
        }

        public void Initialize(CountryStatistics statistics)
        {
            RefreshDataGrid(statistics);
        }

        public void RefreshDataGrid(CountryStatistics statistics)
        {
            grid.Rows.Clear();
            grid.Columns.Clear();
            grid.Columns.Add("Country", "Country");
            grid.Columns.Add("Dxcc", "DXCC");
            grid.Columns.Add(new DataGridViewImageColumn { Name = "Status", HeaderText = "Ph CW Dig" });
            foreach (Statistic statistic in statistics)
            {
                int row = grid.Rows.Add(statistic.TheCountry.CountryName, statistic.TheCountry.Dxcc, StatusImage(statistic.WorkedStatus));
                grid.Rows[row].Tag = statistic;
            }
        }

        protected static Image StatusImage(StatusFields status)
        {
            using (WorkedStatusControl control = new WorkedStatusControl())
            {
                control.Init(status.Phone.QslAndLotwRcvdStatus, status.Cw.QslAndLotwRcvdStatus, status.Digital.QslAndLotwRcvdStatus,
                             status.Phone.QslSentStatus, status.Cw.QslSentStatus, status.Digital.QslSentStatus);
                return control.SentAndReceivedToBitmap();
            }
        }

        /// <summary>
        /// The contacts of the row's country; a band column (its Tag is the band) narrows them to
        /// that band.
        /// </summary>
        internal static QueryParameters ContactsQuery(Statistic statistic, string band)
        {
            QueryParameters parameters = new QueryParameters();
            parameters.Add(new QueryParameter("@DXCC", "DXCC", "=", statistic.TheCountry.Dxcc));
            if (!string.IsNullOrEmpty(band))
            {
                parameters.Add(new QueryParameter("@BAND", "Band", "=", band));
            }
            return parameters;
        }

        private void Grid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
            {
                return;
            }
            Statistic statistic = (Statistic)grid.Rows[e.RowIndex].Tag;
            string band = grid.Columns[e.ColumnIndex].Tag as string;
            FormShowContacts contacts = new FormShowContacts();
            contacts.Text = statistic.TheCountry.CountryName + " " + band;
            contacts.ContextMenuClickEvent += (action, qsoId) => ContextMenuClickEvent?.Invoke(action, qsoId);
            contacts.Show();
            contacts.UpdateGrid(ContactsQuery(statistic, band), statistic);
        }
    }
}
