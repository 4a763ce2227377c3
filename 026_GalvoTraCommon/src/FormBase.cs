/*
 * Keeps splitter panels at their designed size after Windows Forms rescales the form. ScaleControl
 * multiplies each scale factor it receives into one running total. A derived form then calls Fix
 * on a container, which walks the control tree, adjusts each SplitContainer by that total and
 * descends into both its panels. Fix only has an effect after scaling has run.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GalvoTra.Common
{
    public class FormBase : Form
    {
        private IContainer components;
        /// <summary>
        /// Product of all scale factors applied so far, starting at 1 by 1 so that an unscaled form
        /// leaves splitters unchanged.
        /// </summary>
        private SizeF _initialSize = new SizeF(1, 1);

        public FormBase()
        {
            InitializeComponent();
        }

        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            _initialSize = new SizeF(_initialSize.Width * factor.Width, _initialSize.Height * factor.Height);
            base.ScaleControl(factor, specified);
        }

        protected void Fix(Control c)
        {
            foreach (Control childControl in c.Controls)
            {
                if (childControl is SplitContainer)
                {
                    SplitContainer sc = (SplitContainer)childControl;
                    FixSplitter(sc);
                    Fix(sc.Panel1);
                    Fix(sc.Panel2);
                }
                else
                {
                    Fix(childControl);
                }
            }
        }

        private void FixSplitter(SplitContainer sc)
        {
            try
            {
                // A vertical splitter divides the width, so the width factor applies; otherwise
                // the height factor does.
                float currentScale = sc.Orientation == Orientation.Vertical ? _initialSize.Width : _initialSize.Height;
                if (sc.FixedPanel == FixedPanel.Panel1)
                {
                    // Fix Panel1.
                    sc.SplitterDistance = (int)Math.Round(sc.SplitterDistance * currentScale);
                }
                else if (sc.FixedPanel == FixedPanel.Panel2)
                {
                    // Fix Panel2.
                    int panel2Size = sc.Orientation == Orientation.Vertical ? sc.Panel2.ClientSize.Width : sc.Panel2.ClientSize.Height;
                    int newPanel2Size = (int)(panel2Size * currentScale);
                    // Moving the splitter back by Panel2's growth enlarges Panel2: 100 pixels at a
                    // total of 1.5 becomes 150, so the distance drops by 50.
                    sc.SplitterDistance -= (newPanel2Size - panel2Size);
                }
            }
            catch
            {
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text = "Form1";
        }
    }
}
