using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AwardControl
{
    /// <summary>
    /// Base panel that keeps SplitContainer panes in proportion when the control is scaled.
    /// Subclasses call Fix once scaling is done.
    /// </summary>
    public class BaseControl : UserControl
    {
        private IContainer components;
        /// <summary>
        /// Running product of every scale factor applied so far. Its width and height are tracked
        /// separately.
        /// </summary>
        private SizeF currentScaleDimensions = new SizeF(1, 1);

        public BaseControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Scaling can arrive in several calls, so factors multiply. For example, 1.25 then 1.2
        /// gives 1.5.
        /// </summary>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            // On every call to ScaleControl, we need to add to our cumulative scaling factor.
            currentScaleDimensions = new SizeF(currentScaleDimensions.Width * factor.Width,
            currentScaleDimensions.Height * factor.Height);
            base.ScaleControl(factor, specified);
        }
        /// <summary>
        /// Walks the whole control tree and adjusts each SplitContainer before going into its two
        /// panels. Each call applies the full cumulative factor again to the current distances.
        /// </summary>
        protected void Fix(Control c)
        {
            foreach (Control cn in c.Controls)
            {
                if (cn is SplitContainer)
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
            // The SplitterDistance setter throws when the new value falls outside the allowed
            // range. Such errors are dropped, and the splitter keeps its old position.
            try
            {
                // A vertical splitter moves along the width, so it uses the width factor; a
                // horizontal one uses the height factor.
                float newSize = csc.Orientation == Orientation.Vertical ? currentScaleDimensions.Width : currentScaleDimensions.Height;

                // Always keep one panel fixed size
                if (csc.FixedPanel == FixedPanel.Panel1)
                { // Panel 1 Fixed
                    // A distance of 200 at factor 1.5 becomes 300. With FixedPanel set to None,
                    // nothing is changed.
                    csc.SplitterDistance = (int)Math.Round(csc.SplitterDistance * newSize);
                }
                else if (csc.FixedPanel == FixedPanel.Panel2)
                { // Panel 2 Fixed
                    // Panel2 is measured before the splitter moves. For example, a Panel2 of 200
                    // at factor 1.5 gives 300, so the distance drops by 100.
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
            components = new Container();
            AutoScaleMode = AutoScaleMode.Font;
        }
        #endregion
    }
}
