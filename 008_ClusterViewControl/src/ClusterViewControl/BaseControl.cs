/*
 * Compounds every scaling step the form applies into one factor. Fix, called once the layout is
 * final, walks the control tree and moves each splitter so its fixed panel grows by that factor
 * too.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ClusterViewControl
{
    /// <summary>
    /// The assembly's control base: it keeps the total scale applied to the control, and Fix
    /// corrects the fixed panel of every splitter under a control by that scale.
    /// </summary>
    public class BaseControl : UserControl
    {
        /// <summary>
        /// Starts at 1 by 1, so a control that is never scaled leaves Fix with nothing to change.
        /// </summary>
        private SizeF scaleFactor = new SizeF(1f, 1f);

        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            // Multiplies instead of replacing, so repeated scaling compounds: 1.25 followed by 1.2
            // gives a total of 1.5.
            scaleFactor = new SizeF(scaleFactor.Width * factor.Width, scaleFactor.Height * factor.Height);
            base.ScaleControl(factor, specified);
        }

        protected void Fix(Control control)
        {
            // Recurses into every child, so splitters nested inside other splitter panels are
            // reached too.
            foreach (Control child in control.Controls)
            {
                SplitContainer splitContainer = child as SplitContainer;
                if (splitContainer != null)
                {
                    FixSplitter(splitContainer);
                }
                Fix(child);
            }
        }

        private void FixSplitter(SplitContainer container)
        {
            // A splitter distance the container rejects throws; the catch leaves that splitter as
            // it was and lets Fix go on.
            try
            {
                // A vertical splitter divides left from right, so its panels scale with the width
                // factor.
                float factor = container.Orientation == Orientation.Vertical ? scaleFactor.Width : scaleFactor.Height;
                if (container.FixedPanel == FixedPanel.Panel1)
                {
                    // With Panel1 fixed, the splitter distance is Panel1's size. For example, 200
                    // at a factor of 1.5 becomes 300.
                    container.SplitterDistance = (int)Math.Round(container.SplitterDistance * factor);
                }
                else if (container.FixedPanel == FixedPanel.Panel2)
                {
                    int panelSize = container.Orientation == Orientation.Vertical ? container.Panel2.ClientSize.Width : container.Panel2.ClientSize.Height;
                    // With Panel2 fixed, the splitter moves back by Panel2's growth. For example,
                    // a 100-pixel panel at 1.5 gives (int)150 − 100 = 50, so the distance drops by
                    // 50.
                    container.SplitterDistance -= (int)(panelSize * factor) - panelSize;
                }
            }
            catch
            {
            }
        }
    }
}
