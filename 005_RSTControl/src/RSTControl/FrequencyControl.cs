/*
 * Lets the user enter a frequency as a whole part in a NumericUpDown and up to three fractional
 * digits in a text box, and reports the combined decimal through FrequencyChangedEvent. Both
 * inputs raise the event on every change, each time rebuilding the number by joining the two texts
 * with the culture's decimal separator. Setting Value splits a decimal back into the two boxes
 * unless the lock check box is checked, in which case the set is ignored. Enabling or disabling
 * the control is passed on to its three inputs.
 */
namespace RSTControl
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.Threading;
    using System.Windows.Forms;

    public class FrequencyControl : UserControl
    {
        /// <summary>
        /// Backing delegate for FrequencyChangedEvent; null while no handler is attached.
        /// </summary>
        private FrequencyChangedHandler m_FrequencyChanged;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.NumericUpDown m_NudFreq;
        private System.Windows.Forms.Label m_LblPoint;
        private System.Windows.Forms.Label m_LblKhz;
        private System.Windows.Forms.Label m_LblMhz;
        private System.Windows.Forms.TextBox m_TxtHz;
        private System.Windows.Forms.CheckBox m_CkSearchLock;

        public event FrequencyChangedHandler FrequencyChangedEvent
        {
            add
            {
                // Lock-free subscribe: build the combined delegate from a snapshot and swap it in
                // only if the field still holds that snapshot, retrying otherwise so a concurrent
                // add or remove is never lost.
                FrequencyChangedHandler orgEvent = this.m_FrequencyChanged;
                FrequencyChangedHandler evt2;
                do
                {
                    evt2 = orgEvent;
                    FrequencyChangedHandler value2 = (FrequencyChangedHandler)Delegate.Combine(evt2, value);
                    orgEvent = Interlocked.CompareExchange<FrequencyChangedHandler>(ref this.m_FrequencyChanged, value2, evt2);
                }
                while (orgEvent != evt2);
            }
            remove
            {
                FrequencyChangedHandler orgEvent = this.m_FrequencyChanged;
                FrequencyChangedHandler evt2;
                do
                {
                    evt2 = orgEvent;
                    // Same compare-and-swap retry as add, but removing the handler; removing one
                    // that is not attached leaves the list unchanged.
                    FrequencyChangedHandler value2 = (FrequencyChangedHandler)Delegate.Remove(evt2, value);
                    orgEvent = Interlocked.CompareExchange<FrequencyChangedHandler>(ref this.m_FrequencyChanged, value2, evt2);
                }
                while (orgEvent != evt2);
            }
        }

        public FrequencyControl()
        {
            this.InitializeComponent();
        }

        private void CnfgNudFreq_ValueChanged(object sender, EventArgs e)
        {
            // Fires for every step or keystroke in the whole part, not only for completed entries.
            this.m_FrequencyChanged?.Invoke(this.GetSearchFreq());
        }

        private void cnfgTxtHz_TextChanged(object sender, EventArgs e)
        {
            this.m_FrequencyChanged?.Invoke(this.GetSearchFreq());
        }

        private decimal GetSearchFreq()
        {
            decimal num;
            try
            {
                num = this.m_NudFreq.Value;
                // Whole part 14250 and text "5" give "14250.5", parsed as 14250.5; "05" would give
                // 14250.05, so leading zeros in the text box matter. Parsing uses the current
                // culture, matching the separator inserted here.
                num = decimal.Parse(num.ToString() + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + this.m_TxtHz.Text.ToString());
            }
            catch
            {
                // Any parse failure, such as the result of a separator-joined string the parser
                // rejects, yields 0 rather than an exception, so handlers can receive 0.
                num = decimal.Zero;
            }
            return num;
        }

        private void FrequencyControl_EnabledChanged(object sender, EventArgs e)
        {
            this.m_TxtHz.Enabled = base.Enabled;
            this.m_NudFreq.Enabled = base.Enabled;
            this.m_CkSearchLock.Enabled = base.Enabled;
        }

        private void nudCnfgFreq_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Backspace is always let through so editing still works.
            if (e.KeyChar != '\b')
            {
                // Typing the decimal separator in the whole-part box is swallowed and moves focus
                // to the fraction box instead, so the user can type "14250.5" naturally.
                if (e.KeyChar.ToString() == NumberFormatInfo.CurrentInfo.NumberDecimalSeparator)
                {
                    e.Handled = true;
                    this.m_TxtHz.Focus();
                }
                else if ("0123456789".IndexOf(e.KeyChar) == -1)
                {
                    e.Handled = true;
                }
            }
        }

        private void numFreq_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Fraction box accepts only digits and backspace; with MaxLength 3 this limits it to
            // three digits, though pasted text is not filtered here.
            if (e.KeyChar != '\b')
            {
                if ("0123456789".IndexOf(e.KeyChar) == -1)
                {
                    e.Handled = true;
                }
            }
        }

        private void nudCnfgFreq_Enter(object sender, EventArgs e)
        {
            // Selecting all text on entry and on click lets a new number replace the old one in
            // one go.
            this.m_NudFreq.Select(0, this.m_NudFreq.Text.Length);
        }

        private void cnfgTxtHz_Enter(object sender, EventArgs e)
        {
            this.m_TxtHz.Select(0, this.m_TxtHz.Text.Length);
        }

        private void nudCnfgFreq_Click(object sender, EventArgs e)
        {
            this.m_NudFreq.Select(0, this.m_NudFreq.Text.Length);
        }

        private void cnfgTxtHz_Click(object sender, EventArgs e)
        {
            this.m_TxtHz.Select(0, this.m_TxtHz.Text.Length);
        }

        private void ckSearchLock_CheckedChanged(object sender, EventArgs e)
        {
            // Orange marks the whole-part box as locked; while checked, the Value setter makes no
            // changes.
            if (this.m_CkSearchLock.Checked)
            {
                this.m_NudFreq.BackColor = System.Drawing.Color.Orange;
            }
            else
            {
                this.m_NudFreq.BackColor = SystemColors.Window;
            }
        }

        /// <summary>
        /// Shows or hides the lock button without changing its checked state, so a hidden but
        /// checked lock still blocks Value.
        /// </summary>
        public bool VisibleLock
        {
            get
            {
                return this.m_CkSearchLock.Visible;
            }
            set
            {
                this.m_CkSearchLock.Visible = value;
            }
        }

        public decimal Value
        {
            get
            {
                return this.GetSearchFreq();
            }
            set
            {
                if (!this.m_CkSearchLock.Checked)
                {
                    try
                    {
                        // Truncate drops the fraction, e.g. 14250.5 gives 14250; a value beyond
                        // the box's range throws and lands in the catch below.
                        this.m_NudFreq.Value = Math.Truncate(value);
                        // Takes the text from the separator onward and strips the separator, then
                        // pads to three digits: 14250.5 becomes ".5", then "5", then "500". A
                        // whole number such as 7000 has no separator, so Substring(-1) throws and
                        // the catch applies.
                        this.m_TxtHz.Text = value.ToString().Substring(value.ToString().IndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator)).Replace(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, string.Empty).PadRight(3, '0');
                    }
                    catch
                    {
                        // The whole part set just above stays in place; only the fraction is reset
                        // to "000".
                        this.m_TxtHz.Text = "000";
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.m_NudFreq = new System.Windows.Forms.NumericUpDown();
            this.m_LblPoint = new System.Windows.Forms.Label();
            this.m_LblKhz = new System.Windows.Forms.Label();
            this.m_LblMhz = new System.Windows.Forms.Label();
            this.m_TxtHz = new System.Windows.Forms.TextBox();
            this.m_CkSearchLock = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_NudFreq)).BeginInit();
            this.SuspendLayout();
            //
            // cnfgNudFreq
            //
            this.m_NudFreq.BackColor = System.Drawing.SystemColors.Window;
            this.m_NudFreq.Location = new System.Drawing.Point(0, 9);
            this.m_NudFreq.Maximum = new decimal(new int[] {
            100000000,
            0,
            0,
            0});
            this.m_NudFreq.Name = "cnfgNudFreq";
            this.m_NudFreq.Size = new System.Drawing.Size(84, 20);
            this.m_NudFreq.TabIndex = 1;
            this.m_NudFreq.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_NudFreq.ThousandsSeparator = true;
            this.m_NudFreq.UpDownAlign = System.Windows.Forms.LeftRightAlignment.Left;
            this.m_NudFreq.ValueChanged += new System.EventHandler(this.CnfgNudFreq_ValueChanged);
            this.m_NudFreq.Click += new System.EventHandler(this.nudCnfgFreq_Click);
            this.m_NudFreq.Enter += new System.EventHandler(this.nudCnfgFreq_Enter);
            this.m_NudFreq.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.nudCnfgFreq_KeyPress);
            //
            // lblPoint
            //
            this.m_LblPoint.AutoSize = true;
            this.m_LblPoint.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_LblPoint.Location = new System.Drawing.Point(62, -2);
            this.m_LblPoint.Name = "lblPoint";
            this.m_LblPoint.Size = new System.Drawing.Size(22, 12);
            this.m_LblPoint.TabIndex = 4;
            this.m_LblPoint.Text = ".000";
            //
            // lblKhz
            //
            this.m_LblKhz.AutoSize = true;
            this.m_LblKhz.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_LblKhz.Location = new System.Drawing.Point(85, -2);
            this.m_LblKhz.Name = "lblKhz";
            this.m_LblKhz.Size = new System.Drawing.Size(17, 12);
            this.m_LblKhz.TabIndex = 5;
            this.m_LblKhz.Text = "kHz";
            //
            // lblMhz
            //
            this.m_LblMhz.AutoSize = true;
            this.m_LblMhz.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_LblMhz.Location = new System.Drawing.Point(20, -2);
            this.m_LblMhz.Name = "lblMhz";
            this.m_LblMhz.Size = new System.Drawing.Size(47, 12);
            this.m_LblMhz.TabIndex = 3;
            this.m_LblMhz.Text = "MHzHz";
            //
            // cnfgTxtHz
            //
            this.m_TxtHz.BackColor = System.Drawing.Color.PaleTurquoise;
            this.m_TxtHz.Location = new System.Drawing.Point(87, 9);
            this.m_TxtHz.MaxLength = 3;
            this.m_TxtHz.Name = "cnfgTxtHz";
            this.m_TxtHz.Size = new System.Drawing.Size(25, 20);
            this.m_TxtHz.TabIndex = 6;
            this.m_TxtHz.TextChanged += new System.EventHandler(this.cnfgTxtHz_TextChanged);
            this.m_TxtHz.Enter += new System.EventHandler(this.cnfgTxtHz_Enter);
            this.m_TxtHz.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.numFreq_KeyPress);
            //
            // ckSearchLock
            //
            this.m_CkSearchLock.Appearance = System.Windows.Forms.Appearance.Button;
            this.m_CkSearchLock.BackgroundImage = (System.Drawing.Image)ImageResources.GetUnlockImage();
            this.m_CkSearchLock.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.m_CkSearchLock.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_CkSearchLock.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_CkSearchLock.Location = new System.Drawing.Point(113, 9);
            this.m_CkSearchLock.Name = "ckSearchLock";
            this.m_CkSearchLock.Size = new System.Drawing.Size(21, 20);
            this.m_CkSearchLock.TabIndex = 103;
            this.m_CkSearchLock.UseVisualStyleBackColor = true;
            this.m_CkSearchLock.CheckedChanged += new System.EventHandler(this.ckSearchLock_CheckedChanged);
            //
            // FrequencyControl
            //
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.m_CkSearchLock);
            this.Controls.Add(this.m_TxtHz);
            this.Controls.Add(this.m_LblKhz);
            this.Controls.Add(this.m_NudFreq);
            this.Controls.Add(this.m_LblPoint);
            this.Controls.Add(this.m_LblMhz);
            this.DoubleBuffered = true;
            this.Name = "FrequencyControl";
            this.Size = new System.Drawing.Size(136, 31);
            this.EnabledChanged += new System.EventHandler(this.FrequencyControl_EnabledChanged);
            ((System.ComponentModel.ISupportInitialize)(this.m_NudFreq)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Receives the combined frequency from GetSearchFreq, which is 0 when the two boxes cannot
        /// be parsed.
        /// </summary>
        public delegate void FrequencyChangedHandler(decimal frequency);
    }
}
