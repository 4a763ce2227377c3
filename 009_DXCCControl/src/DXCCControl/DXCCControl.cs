/*
 * Single-country picker made of a drop-down of Country objects, CQ and ITU zone combos, and labels
 * for continent, prefix, status and DXCC number. Choosing a country, by the user or through
 * SetCountry, fires the SelectedIndexChanged handler built in InitializeComponent. That handler
 * refills both zone combos from the country's comma-separated zone lists, updates the labels,
 * stores selectedCountry and raises CountryChangedEvent. The SetCountry methods then pick the
 * requested zones, adding them to the combos when absent. Read-only properties expose the selected
 * country's fields and the zones currently shown.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace DXCCControl {
    public class DXCCControl : BaseControl {
        public delegate void CountryChangedHandler();
        private IContainer components;
        private ComboBox cbCountries;
        private Label lblCountry;
        private Label lblContinent;
        private Label lblItu;
        private ComboBox cboITU;
        private ComboBox cboCQ;
        private Label lblCq;
        private Label lblPrefix;
        private Label lblStatus;
        private Label lblDXCC;
        private Label lblDxccCaption;
        private GalvoTra.BE.Countries countries = new GalvoTra.BE.Countries();
        /// <summary>
        /// Becomes null when SetCountry finds no item with the given name, which is why the getters
        /// guard against or catch around it.
        /// </summary>
        private GalvoTra.BE.Country selectedCountry = new GalvoTra.BE.Country();

        public DXCCControl() {
            InitializeComponent();
            Fix(this);
        }

        public event CountryChangedHandler CountryChangedEvent;

        public GalvoTra.BE.Countries CountriesList {
            set {
                countries = value;
                SetAllCountries();
            }
        }

        public string CountryName {
            get {
                try {
                    if (selectedCountry == null) {
                        selectedCountry = new GalvoTra.BE.Country();
                    }
                    return selectedCountry.CountryName;
                } catch {
                    return string.Empty;
                }
            }
        }

        public GalvoTra.BE.Country SelectedCountry {
            get {
                if (selectedCountry == null) {
                    selectedCountry = new GalvoTra.BE.Country();
                }
                return selectedCountry;
            }
        }

        public string Dxcc {
            get {
                try {
                    return selectedCountry.Dxcc;
                } catch {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Prefers the zone typed or selected in the combo and otherwise parses the country's
        /// CqZone, which yields 0 for a multi-zone list: text "" with CqZone "3,4" returns 0, while
        /// text "14" returns 14.
        /// </summary>
        public int CQ {
            get {
                try {
                    return int.Parse(cboCQ.Text.Trim());
                } catch {
                    try {
                        return int.Parse(selectedCountry.CqZone);
                    } catch {
                        return 0;
                    }
                }
            }
            set {
                cboCQ.Text = value.ToString();
            }
        }

        public int ITU {
            get {
                try {
                    return int.Parse(cboITU.Text.Trim());
                } catch {
                    try {
                        return int.Parse(selectedCountry.ItuZone);
                    } catch {
                        return 0;
                    }
                }
            }
            set {
                cboITU.Text = value.ToString();
            }
        }

        public string Cont {
            get {
                try {
                    return selectedCountry.Continent;
                } catch {
                    return string.Empty;
                }
            }
        }

        public string Pfx {
            get {
                try {
                    return selectedCountry.ArrlPrefix;
                } catch {
                    return string.Empty;
                }
            }
        }

        private void DXCCControl_Load(object sender, EventArgs e) {
        }

        private void SetAllCountries() {
            // Invoke runs the rebuild on the thread that owns the control, so the countries list
            // may be assigned from another thread; when no invoke is required it runs directly.
            Action rebuild = new Action(() => {
                try {
                    cbCountries.Items.Clear();
                    lblContinent.Text = string.Empty;
                    lblPrefix.Text = "-";
                    lblStatus.Text = "-";
                    lblDXCC.Text = "-";
                    // Index 0 is a blank Country, the entry ClearCountry selects to show no
                    // country.
                    cbCountries.Items.Add(new GalvoTra.BE.Country());
                    GalvoTra.Common.LogWriter.Write("CC " + countries.CountryList.Count.ToString(), GalvoTra.Common.LogWriter.Log4OmLogLevel.Debug);
                    foreach (GalvoTra.BE.Country country in countries.CountryList) {
                        cbCountries.Items.Add(country);
                    }
                } catch (Exception ex) {
                    // After a failure the list holds only an empty string, not a Country.
                    cbCountries.Items.Clear();
                    cbCountries.Items.Add(string.Empty);
                    GalvoTra.Common.LogWriter.Write("DXCCControl/SetAllCountries", ex);
                }
            });
            if (InvokeRequired) {
                Invoke(rebuild);
            } else {
                rebuild();
            }
        }

        /// <summary>
        /// Zone strings that are not a single integer, such as "3,4", become 0 through TryParse
        /// before the name-based overload runs.
        /// </summary>
        public void SetCountry(GalvoTra.BE.Country country) {
            try {
                int itu = 0;
                int.TryParse(country.ItuZone, out itu);
                int cq = 0;
                int.TryParse(country.CqZone, out cq);
                SetCountry(country.CountryName, itu, cq);
            } catch {
                ClearCountry();
            }
        }

        /// <summary>
        /// A lookup whose country has an empty name leaves the current selection untouched; an
        /// exception clears it.
        /// </summary>
        public void SetCountryByDxcc(string dxcc) {
            try {
                GalvoTra.BE.Country country = countries.GetByDxcc(dxcc);
                if (!string.IsNullOrEmpty(country.CountryName)) {
                    SetCountry(country);
                }
            } catch {
                ClearCountry();
            }
        }

        /// <summary>
        /// Unlike the one-argument form, the given zones are applied even when no country is found
        /// for dxcc, so they go into whatever zone lists are current.
        /// </summary>
        public void SetCountryByDxcc(string dxcc, int itu, int cq) {
            try {
                GalvoTra.BE.Country country = countries.GetByDxcc(dxcc);
                if (!string.IsNullOrEmpty(country.CountryName)) {
                    SetCountry(country);
                }
                try {
                    cboCQ.SelectedIndex = cboCQ.FindStringExact(cq.ToString());
                    if (cboCQ.SelectedIndex == -1) {
                        cboCQ.Items.Add(cq.ToString());
                        cboCQ.SelectedIndex = cboCQ.FindStringExact(cq.ToString());
                    }
                } catch {
                    cboCQ.Items.Add(cq.ToString());
                }
                try {
                    cboITU.SelectedIndex = cboITU.FindStringExact(itu.ToString());
                    if (cboITU.SelectedIndex == -1) {
                        cboITU.Items.Add(itu.ToString());
                        cboITU.SelectedIndex = cboITU.FindStringExact(itu.ToString());
                    }
                } catch {
                    cboITU.Items.Add(itu.ToString());
                }
            } catch {
                ClearCountry();
            }
        }

        /// <summary>
        /// An empty name rebuilds the whole list instead of selecting a country. Otherwise the name
        /// is matched against the items' display text, and setting the index fires the change
        /// handler, which refills the zone combos before cq and itu are chosen.
        /// </summary>
        public void SetCountry(string country, int itu, int cq) {
            if (string.IsNullOrEmpty(country)) {
                SetAllCountries();
                return;
            }
            try {
                cbCountries.SelectedIndex = cbCountries.FindStringExact(country);
                selectedCountry = (GalvoTra.BE.Country)cbCountries.SelectedItem;
            } catch (Exception ex) {
                cbCountries.SelectedIndex = 0;
                selectedCountry = new GalvoTra.BE.Country();
                GalvoTra.Common.LogWriter.Write("Error setting Country in DXCCControl: " + country + " ITU:" + itu.ToString() + " ITU:" + cq.ToString(), ex);
                return;
            }
            try {
                // A zone missing from the country's list is appended and selected: with CqZone
                // "3,4" and cq 5, the combo ends up holding 3, 4 and 5 and shows 5.
                cboCQ.SelectedIndex = cboCQ.FindStringExact(cq.ToString());
                if (cboCQ.SelectedIndex == -1) {
                    cboCQ.Items.Add(cq.ToString());
                    cboCQ.SelectedIndex = cboCQ.FindStringExact(cq.ToString());
                }
            } catch {
                cboCQ.Items.Add(cq.ToString());
            }
            try {
                cboITU.SelectedIndex = cboITU.FindStringExact(itu.ToString());
                if (cboITU.SelectedIndex == -1) {
                    cboITU.Items.Add(itu.ToString());
                    cboITU.SelectedIndex = cboITU.FindStringExact(itu.ToString());
                }
            } catch {
                cboITU.Items.Add(itu.ToString());
            }
        }

        /// <summary>
        /// Index 0 is the blank Country added by SetAllCountries; if any assignment throws, the
        /// remaining steps are skipped.
        /// </summary>
        public void ClearCountry() {
            try {
                cbCountries.SelectedIndex = 0;
                cboCQ.SelectedIndex = 0;
                cboITU.SelectedIndex = 0;
                selectedCountry = new GalvoTra.BE.Country();
            } catch {
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The country selection handler resets the labels and zone combos first, so a failure
        /// part-way leaves them blank rather than stale. A zone combo holding exactly one zone
        /// selects it, and an inactive country shows its prefix in red.
        /// </summary>
        private void InitializeComponent() {

            cbCountries = new System.Windows.Forms.ComboBox();
            lblCountry = new System.Windows.Forms.Label();
            lblContinent = new System.Windows.Forms.Label();
            lblItu = new System.Windows.Forms.Label();
            cboITU = new System.Windows.Forms.ComboBox();
            cboCQ = new System.Windows.Forms.ComboBox();
            lblCq = new System.Windows.Forms.Label();
            lblPrefix = new System.Windows.Forms.Label();
            lblStatus = new System.Windows.Forms.Label();
            lblDXCC = new System.Windows.Forms.Label();
            lblDxccCaption = new System.Windows.Forms.Label();
            SuspendLayout();
            cbCountries.DropDownStyle = ComboBoxStyle.DropDownList;
            cbCountries.FormattingEnabled = true;
            cbCountries.Location = new System.Drawing.Point(57, 0);
            cbCountries.Name = "cbCountries";
            cbCountries.Size = new System.Drawing.Size(157, 21);
            cbCountries.TabIndex = 0;
            cbCountries.SelectedIndexChanged += new System.EventHandler((object sender, EventArgs e) => {
                try {
                    cboCQ.Items.Clear();
                    cboITU.Items.Clear();
                    selectedCountry = new GalvoTra.BE.Country();
                    lblContinent.Text = string.Empty;
                    lblPrefix.Text = "-";
                    lblStatus.Text = "-";
                    lblDXCC.Text = "-";
                    try {
                        ComboBox.ObjectCollection cqItems = cboCQ.Items;
                        object[] zones = Regex.Split(((GalvoTra.BE.Country)cbCountries.SelectedItem).CqZone, ",");
                        cqItems.AddRange(zones);
                        ComboBox.ObjectCollection ituItems = cboITU.Items;
                        zones = Regex.Split(((GalvoTra.BE.Country)cbCountries.SelectedItem).ItuZone, ",");
                        ituItems.AddRange(zones);
                    } catch (Exception ex) {
                        GalvoTra.Common.LogWriter.Write("DXCCControl/SelectedIndexChanged", ex);
                    }
                    if (cboCQ.Items.Count == 1) {
                        cboCQ.SelectedIndex = 0;
                    }
                    if (cboITU.Items.Count == 1) {
                        cboITU.SelectedIndex = 0;
                    }
                    lblContinent.Text = ((GalvoTra.BE.Country)cbCountries.SelectedItem).Continent.ToUpper();
                    try {
                        lblStatus.Text = ((GalvoTra.BE.Country)cbCountries.SelectedItem).Status;
                    } catch {
                    }
                    if (!((GalvoTra.BE.Country)cbCountries.SelectedItem).Active) {
                        lblPrefix.ForeColor = Color.Red;
                    } else {
                        lblPrefix.ForeColor = SystemColors.ControlText;
                    }
                    lblPrefix.Text = ((GalvoTra.BE.Country)cbCountries.SelectedItem).ArrlPrefix;
                    lblDXCC.Text = ((GalvoTra.BE.Country)cbCountries.SelectedItem).Dxcc;
                    selectedCountry = (GalvoTra.BE.Country)cbCountries.SelectedItem;
                    if (CountryChangedEvent != null)
                        CountryChangedEvent();
                } catch (Exception ex) {
                    GalvoTra.Common.LogWriter.Write("DXCCControl/SelectedIndexChanged2", ex);
                }
            });
            lblCountry.AutoSize = true;
            lblCountry.Location = new System.Drawing.Point(-2, 3);
            lblCountry.Name = "label6";
            lblCountry.Size = new System.Drawing.Size(43, 13);
            lblCountry.TabIndex = 1;
            lblCountry.Text = "Country";
            lblContinent.AutoSize = true;
            lblContinent.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            lblContinent.Location = new System.Drawing.Point(-2, 26);
            lblContinent.Name = "lblContinent";
            lblContinent.Size = new System.Drawing.Size(15, 13);
            lblContinent.TabIndex = 2;
            lblContinent.Text = "-";
            lblItu.AutoSize = true;
            lblItu.Location = new System.Drawing.Point(26, 26);
            lblItu.Name = "label8";
            lblItu.Size = new System.Drawing.Size(25, 13);
            lblItu.TabIndex = 3;
            lblItu.Text = "ITU:";
            cboITU.FormattingEnabled = true;
            cboITU.Location = new System.Drawing.Point(57, 23);
            cboITU.Name = "cboITU";
            cboITU.Size = new System.Drawing.Size(50, 21);
            cboITU.TabIndex = 4;
            cboCQ.FormattingEnabled = true;
            cboCQ.Location = new System.Drawing.Point(164, 23);
            cboCQ.Name = "cboCQ";
            cboCQ.Size = new System.Drawing.Size(50, 21);
            cboCQ.TabIndex = 6;
            lblCq.AutoSize = true;
            lblCq.Location = new System.Drawing.Point(136, 26);
            lblCq.Name = "label5";
            lblCq.Size = new System.Drawing.Size(22, 13);
            lblCq.TabIndex = 5;
            lblCq.Text = "CQ:";
            lblPrefix.BackColor = System.Drawing.Color.LemonChiffon;
            lblPrefix.Location = new System.Drawing.Point(-2, 44);
            lblPrefix.Name = "lblPrefix";
            lblPrefix.Size = new System.Drawing.Size(102, 15);
            lblPrefix.TabIndex = 7;
            lblPrefix.Text = "-";
            lblPrefix.TextAlign = ContentAlignment.MiddleLeft;
            lblStatus.BackColor = System.Drawing.Color.LemonChiffon;
            lblStatus.Location = new System.Drawing.Point(222, 22);
            lblStatus.Name = "lblStatus";
            lblStatus.Size = new System.Drawing.Size(94, 13);
            lblStatus.TabIndex = 8;
            lblStatus.Text = "-";
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            lblDXCC.BackColor = System.Drawing.Color.LemonChiffon;
            lblDXCC.Location = new System.Drawing.Point(161, 45);
            lblDXCC.Name = "lblDXCC";
            lblDXCC.Size = new System.Drawing.Size(55, 15);
            lblDXCC.TabIndex = 9;
            lblDXCC.Text = "-";
            lblDXCC.TextAlign = ContentAlignment.MiddleLeft;
            lblDxccCaption.BackColor = System.Drawing.Color.Transparent;
            lblDxccCaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            lblDxccCaption.Location = new System.Drawing.Point(124, 45);
            lblDxccCaption.Name = "label7";
            lblDxccCaption.Size = new System.Drawing.Size(39, 15);
            lblDxccCaption.TabIndex = 10;
            lblDxccCaption.Text = "DXCC#:";
            lblDxccCaption.TextAlign = ContentAlignment.MiddleLeft;
            AutoScaleMode = AutoScaleMode.Inherit;
            BackColor = Color.Transparent;
            Controls.Add(lblDXCC);
            Controls.Add(lblDxccCaption);
            Controls.Add(lblStatus);
            Controls.Add(lblPrefix);
            Controls.Add(cboCQ);
            Controls.Add(lblCq);
            Controls.Add(cboITU);
            Controls.Add(lblItu);
            Controls.Add(lblContinent);
            Controls.Add(lblCountry);
            Controls.Add(cbCountries);
            DoubleBuffered = true;
            Name = "DXCCControl";
            Size = new System.Drawing.Size(216, 60);
            Load += new System.EventHandler(DXCCControl_Load);
            ResumeLayout(false);
            PerformLayout();

        }
    }
}
