using System.Drawing;
using System.Windows.Forms;
using GalvoTra.BE;

namespace StatisticControl
{
    /// <summary>
    /// The detached window of WorkedBands: the same band table in a window of its own.
    /// </summary>
    public class FormWorkedBands : FormBase
    {
        private WorkedBands workedBands = new WorkedBands();

        public FormWorkedBands()
        {
            workedBands.Dock = DockStyle.Fill;
            workedBands.ShowDetach = false;
            Controls.Add(workedBands);
            ClientSize = new Size(220, 320);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            Text = "Worked bands";
        }

        public void ShowInformation(Statistic stat, string actualBand, bool isRepeater)
        {
            workedBands.ShowInformation(stat, actualBand, isRepeater);
        }

        public void Clear()
        {
            workedBands.Clear();
        }
    }
}
