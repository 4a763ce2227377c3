using System.Collections.Generic;
using System.Windows.Forms;
using GalvoTra.BE;

namespace StatisticControl
{
    /// <summary>
    /// The statistics by band: one column a selected band with the country's state on that band;
    /// a double click on a band cell lists the country's contacts on that band.
    /// </summary>
    public class Log4OMStatisticControlGrid : Log4OMStatisticControl
    {
        public void Initialize(CountryStatistics statistics, List<string> bands)
        {
            RefreshDataGrid(statistics);
            foreach (string band in bands)
            {
                grid.Columns.Add(new DataGridViewImageColumn { Name = band, HeaderText = band, Tag = band });
            }
            foreach (DataGridViewRow row in grid.Rows)
            {
                Statistic statistic = (Statistic)row.Tag;
                foreach (string band in bands)
                {
                    row.Cells[band].Value = StatusImage(statistic.GetBand(band).WorkedStatus);
                }
            }
        }
    }
}
