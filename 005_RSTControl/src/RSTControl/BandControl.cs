/*
 * Wraps a drop-down list of band names with a lock checkbox that stops SetBand from replacing a
 * chosen value. Callers fill the list with LoadBands, push values with SetBand and read them with
 * GetBand or Text. Any change of the selected index, whether from the user or from SetBand, is
 * passed on through ValueChangedEvent.
 */
using System;
using System.Windows.Forms;

namespace RSTControl
{
    public class BandControl : UserControl
    {
        public delegate void ValueChangedHandler(string value);

        public event ValueChangedHandler ValueChangedEvent;

        public void Enable()
        {
            m_cmbBox.Enabled = true;
        }

        /// <summary>
        /// Read only by LoadBands, so it must be set before loading to get a blank entry at index
        /// 0.
        /// </summary>
        private bool AllowBlankBand_ = false;

        public bool AllowBlankBand
        {
            get { return AllowBlankBand_; }
            set { AllowBlankBand_ = value; }
        }

        public bool IsLocked
        {
            get { return m_ckbLock.Checked; }
        }

        public BandControl()
        {
            InitializeComponent();
        }

        public bool LockVisible
        {
            get { return m_ckbLock.Visible; }
            set { m_ckbLock.Visible = value; }
        }

        public void Disable()
        {
            m_cmbBox.Enabled = false;
        }

        public override string Text
        {
            get
            {
                // Empty when nothing is selected.
                return GetBand();
            }
        }

        private void BandControl_Load(object sender, System.EventArgs e)
        {
        }

        public void LoadBands(string[] bandList)
        {
            try
            {
                // Old entries go first; if adding then fails, the error is swallowed and the list
                // keeps what was added.
                m_cmbBox.Items.Clear();

                if (AllowBlankBand_)
                    m_cmbBox.Items.Add(string.Empty);

                m_cmbBox.Items.AddRange(bandList);
            }
            catch
            { }
        }

        public void SetBand(string band)
        {
            // A locked control ignores new values unless it is still empty, so the first value
            // still gets through.
            if (!m_ckbLock.Checked || string.IsNullOrEmpty(m_cmbBox.Text))
            {
                try
                {
                    // FindStringExact ignores case and gives -1 for an unknown name, which clears
                    // the selection rather than keeping the old one.
                    m_cmbBox.SelectedIndex = m_cmbBox.FindStringExact(band);
                }
                catch
                {
                    m_cmbBox.SelectedIndex = -1;
                }
            }
        }

        public string GetBand()
        {
            return m_cmbBox.Text;
        }

        private void m_ckbLock_CheckedChanged(object sender, System.EventArgs e)
        {
            if (m_ckbLock.Checked)
            {
                BackColor = System.Drawing.Color.Orange;
            }
            else
            {
                BackColor = System.Drawing.Color.Transparent;
            }
        }

        private void m_cmbBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Also fires for selection changes made by SetBand.
            ValueChangedEvent?.Invoke(m_cmbBox.Text);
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BandControl));
            this.m_cmbBox = new System.Windows.Forms.ComboBox();
            this.m_lblBand = new System.Windows.Forms.Label();
            this.m_ckbLock = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // m_cmbBox
            // 
            this.m_cmbBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbBox.FormattingEnabled = true;
            resources.ApplyResources(this.m_cmbBox, "m_cmbBox");
            this.m_cmbBox.Name = "m_cmbBox";
            this.m_cmbBox.SelectedIndexChanged += new System.EventHandler(this.m_cmbBox_SelectedIndexChanged);
            // 
            // m_lblBand
            // 
            resources.ApplyResources(this.m_lblBand, "m_lblBand");
            this.m_lblBand.Name = "m_lblBand";
            // 
            // m_ckbLock
            // 
            resources.ApplyResources(this.m_ckbLock, "m_ckbLock");
            this.m_ckbLock.BackgroundImage = ((System.Drawing.Image)(ImageResources.GetLockImage()));
            this.m_ckbLock.Name = "m_ckbLock";
            this.m_ckbLock.UseVisualStyleBackColor = true;
            this.m_ckbLock.CheckedChanged += new System.EventHandler(this.m_ckbLock_CheckedChanged);
            // 
            // BandControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.m_ckbLock);
            this.Controls.Add(this.m_cmbBox);
            this.Controls.Add(this.m_lblBand);
            this.Name = "BandControl";
            this.Load += new System.EventHandler(this.BandControl_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Enable and Disable act only on m_cmbBox, so the lock stays usable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private ComboBox m_cmbBox;
        private Label m_lblBand;
        private CheckBox m_ckbLock;
    }
}
