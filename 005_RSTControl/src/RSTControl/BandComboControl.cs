/*
 * Shows band names as tickable items, with toolbar buttons to tick or untick them all and a label
 * holding the ticked count. Callers fill the list through BandList, then set or read ticks with
 * SetValues, ClearBandCombo and GetValues, which do not raise CheckedChangedEvent themselves. User
 * actions do: a single tick raises it through the ItemCheck handler, and each toolbar button
 * raises it once after its loop. The shared m_bSetting flag keeps the per-item handler silent
 * while any of these methods ticks items in a loop.
 */
using GalvoTra.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace RSTControl
{
    public class BandComboControl : UserControl
    {
        public delegate void CheckedChangedHandler(List<string> output);

        public event CheckedChangedHandler CheckedChangedEvent;

        private List<string> BandList_ = new List<string>();

        /// <summary>
        /// While true, the ItemCheck handler returns at once, so loops do not queue one deferred
        /// event per item; every method that sets it resets it to false in a finally block.
        /// </summary>
        private bool m_bSetting;

        public BandComboControl()
        {
            InitializeComponent();
        }

        public List<string> BandList
        {
            set
            {
                // The list is kept by reference and the items are rebuilt from it at once, so
                // earlier ticks are lost and the count falls back to 0.
                BandList_ = value;
                LoadBands();
            }
        }

        private void LoadBands()
        {
            try
            {
                m_clbBox.Items.Clear();

                foreach (string sType in BandList_)
                    m_clbBox.Items.Add(sType);
            }
            catch
            { }
            finally
            {
                SetText();
            }
        }

        public void ClearBandCombo()
        {
            try
            {
                m_bSetting = true;
                for (int i = 0; i < m_clbBox.Items.Count; i++)
                    m_clbBox.SetItemChecked(i, false);
            }
            catch
            { }
            finally
            {
                m_bSetting = false;
                SetText();
            }
        }

        public void SetValues(List<string> bands)
        {
            try
            {
                m_bSetting = true;
                for (int i = 0; i < m_clbBox.Items.Count; i++)
                {
                    // Matching uses string equality against the displayed items, so case must
                    // match and names not in the list are ignored; with items A, B, C and bands
                    // {B, X}, only B is ticked and the count shows 1.
                    if (((IEnumerable<object>)bands).Contains(m_clbBox.Items[i]))
                    {
                        m_clbBox.SetItemChecked(i, true);
                    }
                    else
                    {
                        m_clbBox.SetItemChecked(i, false);
                    }
                }
            }
            catch
            {
                // A failure, such as a null list, falls back to unticking every item.
                ClearBandCombo();
            }
            finally
            {
                m_bSetting = false;
                SetText();
            }
        }

        public List<string> GetValues()
        {
            try
            {
                // Each call builds a new list; an error yields an empty list rather than an
                // exception.
                List<string> m_sValues = new List<string>();

                foreach (var item in m_clbBox.CheckedItems)
                    m_sValues.Add(item.ToString());

                return m_sValues;
            }
            catch
            {
                return new List<string>();
            }
        }

        private void m_tsbCheck_Click(object sender, EventArgs e)
        {
            try
            {
                m_bSetting = true;
                for (int i = 0; i < m_clbBox.Items.Count; i++)
                    m_clbBox.SetItemChecked(i, true);
            }
            catch
            { }
            finally
            {
                m_bSetting = false;
                // Raised once with the full ticked list, after the flag is cleared.
                CheckedChangedEvent?.Invoke(GetValues());
                SetText();
            }
        }

        private void m_tsbClear_Click(object sender, EventArgs e)
        {
            try
            {
                m_bSetting = true;
                for (int i = 0; i < m_clbBox.Items.Count; i++)
                    m_clbBox.SetItemChecked(i, false);
            }
            catch
            { }
            finally
            {
                m_bSetting = false;
                CheckedChangedEvent?.Invoke(GetValues());
                SetText();
            }
        }

        /// <summary>
        /// Both the event and the count are taken from the checked items once the tick change has been applied.
        /// </summary>
        private void m_clb_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Loops that set m_bSetting end their per-item ItemCheck calls here.
            if (m_bSetting)
                return;
            BeginInvoke(new MethodInvoker(() => { CheckedChangedEvent?.Invoke(GetValues()); SetText(); }));
        }

        private void SetText()
        {
            try
            {
                // Invoke runs the update on the thread that owns the control; if it throws, the
                // label keeps its old text.
                Invoke(new EventHandler((sender, e) => { m_tslCount.Text = m_clbBox.CheckedItems.Count.ToString(); }));
            }
            catch
            { }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_clbBox = new System.Windows.Forms.CheckedListBox();
            this.m_tssBands = new System.Windows.Forms.ToolStrip();
            this.m_tsbCheck = new System.Windows.Forms.ToolStripButton();
            this.m_tsbClear = new System.Windows.Forms.ToolStripButton();
            this.m_tslCount = new System.Windows.Forms.ToolStripLabel();
            this.m_clbPnl = new System.Windows.Forms.Panel();
            this.m_tssBands.SuspendLayout();
            this.m_clbPnl.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_clbBox
            // 
            this.m_clbBox.CheckOnClick = true;
            this.m_clbBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_clbBox.Location = new System.Drawing.Point(0, 0);
            this.m_clbBox.Name = "m_clbBox";
            this.m_clbBox.Size = new System.Drawing.Size(88, 125);
            this.m_clbBox.TabIndex = 0;
            this.m_clbBox.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.m_clb_SelectedIndexChanged);
            // 
            // m_tssBands
            // 
            this.m_tssBands.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_tsbCheck,
            this.m_tsbClear,
            this.m_tslCount});
            this.m_tssBands.Location = new System.Drawing.Point(0, 0);
            this.m_tssBands.Name = "m_tssBands";
            this.m_tssBands.Size = new System.Drawing.Size(88, 25);
            this.m_tssBands.TabIndex = 1;
            this.m_tssBands.Text = "toolStrip1";
            // 
            // m_tsbCheck
            // 
            this.m_tsbCheck.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_tsbCheck.Image = ((System.Drawing.Image)(ImageResources.GetCheckAllImage()));
            this.m_tsbCheck.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_tsbCheck.Name = "m_tsbCheck";
            this.m_tsbCheck.Size = new System.Drawing.Size(23, 22);
            this.m_tsbCheck.Text = "toolStripButton1";
            this.m_tsbCheck.Click += new System.EventHandler(this.m_tsbCheck_Click);
            // 
            // m_tsbClear
            // 
            this.m_tsbClear.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_tsbClear.Image = ((System.Drawing.Image)(ImageResources.GetClearAllImage()));
            this.m_tsbClear.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_tsbClear.Name = "m_tsbClear";
            this.m_tsbClear.Size = new System.Drawing.Size(23, 22);
            this.m_tsbClear.Text = "toolStripButton1";
            this.m_tsbClear.Click += new System.EventHandler(this.m_tsbClear_Click);
            // 
            // m_tslCount
            // 
            this.m_tslCount.Name = "m_tslCount";
            this.m_tslCount.Size = new System.Drawing.Size(13, 22);
            this.m_tslCount.Text = "0";
            // 
            // m_clbPnl
            // 
            this.m_clbPnl.Controls.Add(this.m_clbBox);
            this.m_clbPnl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_clbPnl.Location = new System.Drawing.Point(0, 25);
            this.m_clbPnl.Margin = new System.Windows.Forms.Padding(0);
            this.m_clbPnl.Name = "m_clbPnl";
            this.m_clbPnl.Size = new System.Drawing.Size(88, 125);
            this.m_clbPnl.TabIndex = 2;
            // 
            // BandComboControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.m_clbPnl);
            this.Controls.Add(this.m_tssBands);
            this.Name = "BandComboControl";
            this.Size = new System.Drawing.Size(88, 150);
            this.m_tssBands.ResumeLayout(false);
            this.m_tssBands.PerformLayout();
            this.m_clbPnl.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        private CheckedListBox m_clbBox;
        private ToolStrip m_tssBands;
        private ToolStripButton m_tsbCheck;
        private ToolStripButton m_tsbClear;
        private ToolStripLabel m_tslCount;
        private Panel m_clbPnl;
    }
}
