/*
 * Shows a stored distance in a read-only text box with two decimals and a clickable unit label
 * beside it. The number is kept as given in Value and is only converted when displayed: in miles
 * mode the text shows Value multiplied by m_dMileConversionRate, otherwise Value itself. Clicking
 * the label flips IsMiles and redraws the text from the stored number.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RSTControl
{
    public class DistanceControl : UserControl
    {
        #region Private Members

        /// <summary>
        /// Display mode flag; false (the default) matches the "Nautical" label text set in
        /// InitializeComponent.
        /// </summary>
        private bool m_bMiles = false;
        /// <summary>
        /// Stored distance exactly as passed to Value; never converted in place, so toggling units
        /// repeatedly loses no precision.
        /// </summary>
        private double m_dNautical = 0;

        private System.Drawing.Color m_BoxColor = System.Drawing.SystemColors.Control;
        private IContainer components;
        private System.Windows.Forms.TextBox m_TxtBox;
        private System.Windows.Forms.Label m_lblMetric;
        /// <summary>
        /// Factor applied only when showing miles, e.g. Value 10 displays as "6.21".
        /// </summary>
        private double m_dMileConversionRate = 0.621371192;

        #endregion

        #region Properties

        /// <summary>
        /// Write-only; the colour is pushed to the text box immediately and also kept in
        /// m_BoxColor.
        /// </summary>
        public System.Drawing.Color BoxColor
        {
            set
            {
                m_BoxColor = value;
                this.m_TxtBox.BackColor = m_BoxColor;
            }
        }

        public double Value
        {
            get
            {
                return m_dNautical;
            }
            set
            {
                m_dNautical = value;

                try
                {
                    // Formatting with "0.00" rounds for display only; the getter still returns the
                    // unrounded stored value.
                    if (m_bMiles == true)
                    {
                        m_TxtBox.Text = string.Format("{0:0.00}", value * m_dMileConversionRate);
                    }
                    else
                    {
                        m_TxtBox.Text = string.Format("{0:0.00}", value);
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Only the label text changes here; the text box keeps its old number until Value is set
        /// again or the label is clicked.
        /// </summary>
        public bool IsMiles
        {
            get { return m_bMiles; }
            set
            {
                m_bMiles = value;

                if (m_bMiles == true)
                {
                    m_lblMetric.Text = "Miles";
                }
                else
                {
                    m_lblMetric.Text = "Nautical";
                }

            }
        }

        #endregion
        #region Methods

        public DistanceControl()
        {
            InitializeComponent();
        }


        private void lblMetric_Click(object sender, EventArgs e)
        {
            // Going through the property rather than the field keeps the label text in step with
            // the new mode.
            this.IsMiles = (IsMiles == false);

            try
            {
                // Redraws from the stored value, so 10 shows "6.21" after switching to miles and
                // "10.00" after switching back.
                if (this.IsMiles == true)
                {
                    m_TxtBox.Text = string.Format("{0:0.00}", m_dNautical * m_dMileConversionRate);
                }
                else
                {
                    m_TxtBox.Text = string.Format("{0:0.00}", m_dNautical);

                }
            }
            catch { }

        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is never assigned in InitializeComponent, so this branch runs only if
            // something else fills it.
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
            this.m_TxtBox = new System.Windows.Forms.TextBox();
            this.m_lblMetric = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            //txtValue
            // 
            this.m_TxtBox.Location = new System.Drawing.Point(0, 0);
            this.m_TxtBox.Name = "txtValue";
            this.m_TxtBox.ReadOnly = true;
            this.m_TxtBox.Size = new System.Drawing.Size(56, 20);
            this.m_TxtBox.TabIndex = 100;
            // 
            // lblMetric
            // 
            this.m_lblMetric.AutoSize = true;
            this.m_lblMetric.BackColor = System.Drawing.Color.LightGray;
            this.m_lblMetric.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_lblMetric.Location = new System.Drawing.Point(62, 3);
            this.m_lblMetric.Name = "lblMetric";
            this.m_lblMetric.Size = new System.Drawing.Size(24, 15);
            this.m_lblMetric.TabIndex = 101;
            this.m_lblMetric.Text = "Nautical";
            this.m_lblMetric.Click += new System.EventHandler(this.lblMetric_Click);
            // 
            //DistanceControl
            //
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.m_lblMetric);
            this.Controls.Add(this.m_TxtBox);
            this.Name = "DistanceControl";
            this.Size = new System.Drawing.Size(93, 20);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #endregion
    }
}
