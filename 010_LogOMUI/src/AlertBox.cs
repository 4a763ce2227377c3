using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GalvoTra.BE;

namespace LogOMUI
{
    /// <summary>
    /// The on-screen alert of a cluster spot: shows the alert text, and "Go" hands the spot's call,
    /// frequency and band to the callback set with SetSpotCallback (the main window's entry fields).
    /// </summary>
    public sealed class AlertBox : Form
    {
        public delegate void SpotCallback(string callsign, decimal frequency, string band, List<string> notes, bool tuneRig);

        private readonly TextBox alertTextBox = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
        private readonly Button goButton = new Button { Dock = DockStyle.Bottom, Text = "Go" };
        private SpotCallback spotCallback;
        private ClusterItem clusterItem;

        public AlertBox()
        {
            Text = "Alert";
            ClientSize = new Size(360, 200);
            TopMost = true;
            Controls.Add(alertTextBox);
            Controls.Add(goButton);
            goButton.Click += delegate
            {
                if (spotCallback != null && clusterItem != null)
                    spotCallback(clusterItem.Callsign, clusterItem.Frequency, clusterItem.Band, clusterItem.NoteList, true);
            };
        }

        /// <summary>
        /// Sets what "Go" calls.
        /// </summary>
        public void SetSpotCallback(SpotCallback callback)
        {
            spotCallback = callback;
        }

        /// <summary>
        /// Shows the alert text of a spot; a later spot replaces the one shown.
        /// </summary>
        public void ShowAlert(string text, ClusterItem item)
        {
            clusterItem = item;
            alertTextBox.Text = text;
        }
    }
}
