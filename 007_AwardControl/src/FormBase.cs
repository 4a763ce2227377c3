using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AwardControl
{
    /// <summary>
    /// Form version of BaseControl with the same cumulative scale tracking and splitter adjustment.
    /// Subclasses call Fix after the form has been scaled.
    /// </summary>
    public class FormBase : Form
    {
        private System.ComponentModel.IContainer components;
        private SizeF currentScaleDimensions = new SizeF(1, 1);

        public FormBase()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Factors multiply across calls: 1.25 then 1.2 leaves 1.5 in each axis.
        /// </summary>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            // On every call to ScaleControl, we need to add to our cumulative scaling factor.
            currentScaleDimensions = new SizeF(currentScaleDimensions.Width * factor.Width,
            currentScaleDimensions.Height * factor.Height);
            base.ScaleControl(factor, specified);
        }
        /// <summary>
        /// Recurses through every child. Only SplitContainers are adjusted, each one before its
        /// panels are visited.
        /// </summary>
        protected void Fix(Control c)
        {
            foreach (Control cn in c.Controls)
            {
                if ( cn is SplitContainer)
                {
                    SplitContainer sc = (SplitContainer)cn;
                    ScaleSplitContainer(sc);
                    Fix(sc.Panel1);
                    Fix(sc.Panel2);
                }
                else
                {
                    Fix(cn);
                }
            }
        }
        void ScaleSplitContainer(SplitContainer csc)
        {
            // An out-of-range SplitterDistance throws, and the throw is ignored, so that splitter
            // stays where it was.
            try
            {
                // Vertical orientation moves the splitter horizontally, so the width factor
                // applies.
                float newSize = csc.Orientation == Orientation.Vertical ? currentScaleDimensions.Width : currentScaleDimensions.Height;

                // Always keep one panel fixed size
                if (csc.FixedPanel == FixedPanel.Panel1)
                { // Panel 1 Fixed
                    // The fixed Panel1 grows with the scale: 200 at 1.5 gives 300. Containers with
                    // no fixed panel are left alone.
                    csc.SplitterDistance = (int)Math.Round(csc.SplitterDistance * newSize);
                }
                else if (csc.FixedPanel == FixedPanel.Panel2)
                { // Panel 2 Fixed
                    // Panel2 growth is taken out of the distance: 200 at 1.5 grows by 100, so the
                    // distance shrinks by 100.
                    int size = csc.Orientation == Orientation.Vertical ? csc.Panel2.ClientSize.Width : csc.Panel2.ClientSize.Height;
                    int newDistance = (int)(size * newSize);
                    // Set the Distance from the other side the resulting difference between the old and new Panel2 size
                    csc.SplitterDistance -= (newDistance - size);
                }
            }
            catch
            {
                // Do nothing. Problems are likely to be minimal, and trying to prevent them is less than useful in case they result
                // in an exception loop
            }
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
          
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Text = "FormBase";
        }
        #endregion
    }
}
