/*
 * Checked list of countries filtered by ActiveOnly, with toolbar buttons to check or uncheck all
 * and a label showing the checked count. Items are wrapped as ObjectForListBox and compared
 * through the string form of TheItem, which is what SetValues matches and GetValues returns. Each
 * bulk change detaches the ItemCheck handler, changes the checks, reattaches the handler and calls
 * UpdateCount(0) once. As a result, DxccChangedEvent fires at most once per bulk change, and only
 * when the count differs from the last one reported.
 */
using GalvoTra.BE;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DXCCControl {
    public class DXCCComboControl : BaseControl {
        public delegate void DxccChangedHandler();
        /// <summary>
        /// Checked count as last reported by UpdateCount; the change event fires only when a newly
        /// computed count differs from it.
        /// </summary>
        private int lastCheckedCount;
        private Countries countries = new Countries();
        private bool activeOnly = true;
        private System.ComponentModel.IContainer components;
        private CheckedListBox countryListBox;
        private ToolStrip toolStrip;
        private ToolStripButton btnCheckAll;
        private ToolStripButton btnUncheckAll;
        private ToolStripLabel lblCount;
        private Panel panel;
        public DXCCComboControl() {
            InitializeComponent();
            Fix(this);
        }
        public event DxccChangedHandler DxccChangedEvent;

        public Countries CountriesList {
            set {
                countries = value;
                FillList();
            }
        }

        public bool ActiveOnly {
            get {
                return activeOnly;
            }
            set {
                activeOnly = value;
                FillList();
            }
        }

        /// <summary>
        /// Rebuilds the items from countries, keeping only active ones while activeOnly is set; all
        /// existing checks are lost and the count resets to 0, so setting CountriesList or
        /// ActiveOnly can raise DxccChangedEvent.
        /// </summary>
        private void FillList() {
            try {
                countryListBox.ItemCheck -= CountryListBox_ItemCheck;
                countryListBox.Items.Clear();
                foreach (Country country in countries.CountryList) {
                    if (!activeOnly || country.Active) {
                        ObjectForListBox item = new ObjectForListBox(country.CountryName, country.Dxcc);
                        countryListBox.Items.Add(item);
                    }
                }
            } catch {
            } finally {
                countryListBox.ItemCheck += CountryListBox_ItemCheck;
                UpdateCount(0);
            }
        }

        public void ClearDxccCombo() {
            try {
                countryListBox.ItemCheck -= CountryListBox_ItemCheck;
                for (int i = 0; i < countryListBox.Items.Count; i++) {
                    countryListBox.SetItemChecked(i, false);
                }
            } catch {
            } finally {
                countryListBox.ItemCheck += CountryListBox_ItemCheck;
                UpdateCount(0);
            }
        }

        public void SetValues(List<string> dxcc) {
            SetValues(dxcc, false);
        }
        /// <summary>
        /// With preserve set, items absent from dxcc keep their current check, so the call only
        /// adds checks; if anything throws, all checks are cleared instead.
        /// </summary>
        public void SetValues(List<string> dxcc, bool preserve) {
            try {
                countryListBox.ItemCheck -= CountryListBox_ItemCheck;
                for (int i = 0; i < countryListBox.Items.Count; i++) {
                    if (dxcc.Contains(((ObjectForListBox)countryListBox.Items[i]).TheItem.ToString())) {
                        countryListBox.SetItemChecked(i, true);
                    } else {
                        if (!preserve) {
                            countryListBox.SetItemChecked(i, false);
                        }
                    }
                }
            } catch {
                ClearDxccCombo();
            } finally {
                countryListBox.ItemCheck += CountryListBox_ItemCheck;
                UpdateCount(0);
            }
        }

        public List<string> GetValues() {
            List<string> values;
            try {
                values = new List<string>();
                foreach (object item in countryListBox.CheckedItems) {
                    values.Add(((ObjectForListBox)item).TheItem.ToString());
                }
                return values;
            } catch {
                return new List<string>();
            }
        }
        /// <summary>
        /// ItemCheck fires before the new state is applied, so CheckedItems.Count still holds the
        /// old value and delta adds the pending change: with 3 checked and the user checking one
        /// more, 3 + 1 shows 4. If Invoke throws, for instance before the window handle exists,
        /// nothing is updated.
        /// </summary>
        private void UpdateCount(int delta) {
            try {
                Invoke(new EventHandler(delegate (object sender, EventArgs e) {
                    lblCount.Text = (countryListBox.CheckedItems.Count + delta).ToString();
                    if (DxccChangedEvent != null && lastCheckedCount != (countryListBox.CheckedItems.Count + delta)) {
                        DxccChangedEvent();
                    }
                    lastCheckedCount = (countryListBox.CheckedItems.Count + delta);
                }));
            } catch { }
        }

        /// <summary>
        /// Transitions involving the indeterminate state pass 0 and report the count unchanged.
        /// </summary>
        private void CountryListBox_ItemCheck(object sender, ItemCheckEventArgs e) {
            try {
                if (e.CurrentValue == CheckState.Unchecked && e.NewValue == CheckState.Checked)
                    UpdateCount(1);
                else if (e.CurrentValue == CheckState.Checked && e.NewValue == CheckState.Unchecked)
                    UpdateCount(-1);
                else
                    UpdateCount(0);
            } catch (Exception) {
            }

        }

        private void DXCCComboControl_Load(object sender, EventArgs e) {
            // Load attaches the handler, removing it first in case FillList or the bulk methods
            // already attached it, so each check is counted once.
            countryListBox.ItemCheck -= CountryListBox_ItemCheck;
            countryListBox.ItemCheck += CountryListBox_ItemCheck;
        }
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            countryListBox = new System.Windows.Forms.CheckedListBox();
            toolStrip = new System.Windows.Forms.ToolStrip();
            btnCheckAll = new System.Windows.Forms.ToolStripButton();
            btnUncheckAll = new System.Windows.Forms.ToolStripButton();
            lblCount = new System.Windows.Forms.ToolStripLabel();
            panel = new System.Windows.Forms.Panel();
            toolStrip.SuspendLayout();
            panel.SuspendLayout();
            SuspendLayout();
            // 
            // cOutstandingCountryControl
            // 
            countryListBox.CheckOnClick = true;
            countryListBox.Dock = DockStyle.Fill;
            countryListBox.FormattingEnabled = true;
            countryListBox.Location = new Point(0, 0);
            countryListBox.Margin = new Padding(0);
            countryListBox.Name = "cOutstandingCountryControl";
            countryListBox.Size = new System.Drawing.Size(150, 125);
            countryListBox.TabIndex = 0;
            // 
            // toolStrip1
            // 
            toolStrip.Items.AddRange(new ToolStripItem[] {
            btnCheckAll,
            btnUncheckAll,
            lblCount});
            toolStrip.Location = new Point(0, 0);
            toolStrip.Name = "toolStrip1";
            toolStrip.Size = new System.Drawing.Size(150, 25);
            toolStrip.TabIndex = 1;
            toolStrip.Text = "toolStrip1";
            // 
            // toolStripButton2
            // 
            btnCheckAll.DisplayStyle = ToolStripItemDisplayStyle.Image;
            btnCheckAll.Image = ImageResources.GetCheckAllIcon();
            btnCheckAll.ImageTransparentColor = Color.Magenta;
            btnCheckAll.Name = "toolStripButton2";
            btnCheckAll.Size = new System.Drawing.Size(23, 22);
            btnCheckAll.Text = "CheckAll";
            btnCheckAll.Click += new EventHandler((object sender, EventArgs e) => {
                try {
                    countryListBox.ItemCheck -= CountryListBox_ItemCheck;
                    for (int i = 0; i < countryListBox.Items.Count; i++)
                        countryListBox.SetItemChecked(i, true);
                } catch {
                } finally {
                    countryListBox.ItemCheck += CountryListBox_ItemCheck;
                    UpdateCount(0);
                }
            });

            btnUncheckAll.DisplayStyle = ToolStripItemDisplayStyle.Image;
            btnUncheckAll.Image = ImageResources.GetUncheckAllIcon();
            btnUncheckAll.ImageTransparentColor = Color.Magenta;
            btnUncheckAll.Name = "toolStripButton1";
            btnUncheckAll.Size = new System.Drawing.Size(23, 22);
            btnUncheckAll.Text = "UncheckAll";
            btnUncheckAll.Click += new EventHandler((object sender, EventArgs e) => {
                try {
                    countryListBox.ItemCheck -= CountryListBox_ItemCheck;
                    for (int i = 0; i < countryListBox.Items.Count; i++)
                        countryListBox.SetItemChecked(i, false);
                } catch {
                } finally {
                    countryListBox.ItemCheck += CountryListBox_ItemCheck;
                    UpdateCount(0);
                }
            });
            // 
            // toolStripLabel1
            // 
            lblCount.Name = "toolStripLabel1";
            lblCount.Size = new System.Drawing.Size(13, 22);
            lblCount.Text = "0";
            // 
            // panel1
            // 
            panel.Controls.Add(countryListBox);
            panel.Dock = DockStyle.Fill;
            panel.Location = new Point(0, 25);
            panel.Margin = new Padding(0);
            panel.Name = "panel1";
            panel.Size = new Size(150, 125);
            panel.TabIndex = 2;
            // 
            // DXCCComboControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Inherit;
            Controls.Add(panel);
            Controls.Add(toolStrip);
            DoubleBuffered = true;
            Name = "DXCCComboControl";
            Load += new EventHandler(DXCCComboControl_Load);
            toolStrip.ResumeLayout(false);
            toolStrip.PerformLayout();
            panel.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
