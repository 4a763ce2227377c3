using System;
using System.Windows.Forms;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;

namespace BRATAVEXControl
{
    /// <summary>
    /// The summit picker of the QSO entry: the associations of the BRATAVEX database and the summits
    /// of the chosen one. Picking a summit reports its locator and name, and GetSummit gives the
    /// reference to log.
    /// </summary>
    public class BratavexList : UserControl
    {
        public delegate void LocatorChangedHandler(string bratavexLocator, string alternateLocator);
        public event LocatorChangedHandler LocatorChangedEvent;

        private readonly ComboBox associationComboBox = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ComboBox summitComboBox = new ComboBox { Dock = DockStyle.Top };
        private readonly LinkLabel mapLinkLabel = new LinkLabel { Dock = DockStyle.Top, Text = "Map" };
        private BratavexDatabase bratavexDb = new BratavexDatabase();

        public BratavexList()
        {
            Controls.Add(mapLinkLabel);
            Controls.Add(summitComboBox);
            Controls.Add(associationComboBox);
            Height = 70;
            associationComboBox.SelectedIndexChanged += delegate
            {
                summitComboBox.Items.Clear();
                summitComboBox.DisplayMember = "SummitCode";
                foreach (Summit summit in bratavexDb.GetSummit(associationComboBox.Text, string.Empty, Historic))
                    summitComboBox.Items.Add(summit);
            };
            summitComboBox.SelectedIndexChanged += delegate
            {
                var summit = summitComboBox.SelectedItem as Summit;
                if (summit != null)
                    LocatorChangedEvent?.Invoke(MaidenheadLocator.LatLongToLocator((double)summit.Latitude, (double)summit.Longitude), summit.SummitName);
            };
            mapLinkLabel.LinkClicked += delegate
            {
                // A failure to open the page is logged, so a click never ends the program.
                try
                {
                    if (GetSummit() != string.Empty)
                        System.Diagnostics.Process.Start(ExternalUrl + GetSummit());
                }
                catch (Exception ex)
                {
                    LogWriter.Write(ex);
                }
            };
        }

        /// <summary>
        /// Summits valid no longer are listed too when set.
        /// </summary>
        public bool Historic { get; set; }

        /// <summary>
        /// The map page; the summit reference is appended to it.
        /// </summary>
        public string ExternalUrl { get; set; } = string.Empty;

        public BratavexDatabase BratavexDb
        {
            get { return bratavexDb; }
            set
            {
                bratavexDb = value ?? new BratavexDatabase();
                associationComboBox.Items.Clear();
                associationComboBox.Items.AddRange(bratavexDb.GetAssociations().ToArray());
            }
        }

        public void Clear()
        {
            associationComboBox.SelectedIndex = -1;
            summitComboBox.Items.Clear();
            summitComboBox.Text = string.Empty;
        }

        /// <summary>
        /// The chosen summit's reference, or the reference typed in.
        /// </summary>
        public string GetSummit()
        {
            var summit = summitComboBox.SelectedItem as Summit;
            return summit != null ? summit.SummitCode : summitComboBox.Text.Trim();
        }
    }
}
