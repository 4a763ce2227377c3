/*
 * Base user control that multiplies together every auto-scaling factor it receives. When a derived
 * control calls Fix on its root, it walks the control tree and corrects the fixed panel of each
 * SplitContainer by that accumulated factor, using whatever scaling has happened before the call.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DXCCControl {
    public class BaseControl : UserControl {
        private IContainer components;
        /// <summary>
        /// Product of all factors passed to ScaleControl, starting at 1×1; scalings of 1.25 and
        /// then 1.2 leave 1.5 in each direction.
        /// </summary>
        private SizeF scaleFactor = new SizeF(1f, 1f);
        public BaseControl() {
            InitializeComponent();
        }
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified) {
            scaleFactor = new SizeF(scaleFactor.Width * factor.Width, scaleFactor.Height * factor.Height);
            base.ScaleControl(factor, specified);
        }
        protected void Fix(Control control) {
            foreach (Control child in control.Controls) {
                if (child is SplitContainer) {
                    SplitContainer splitContainer = (SplitContainer)child;
                    FixSplitter(splitContainer);
                    Fix(splitContainer.Panel1);
                    Fix(splitContainer.Panel2);
                } else {
                    Fix(child);
                }
            }
        }
        private void FixSplitter(SplitContainer container) {
            try {
                // Vertical orientation places the panels side by side, so the splitter moves along
                // X and the width factor applies.
                float factor = container.Orientation == Orientation.Vertical ? scaleFactor.Width : scaleFactor.Height;
                if (container.FixedPanel == FixedPanel.Panel1) {
                    container.SplitterDistance = (int)Math.Round(container.SplitterDistance * factor);
                } else if (container.FixedPanel == FixedPanel.Panel2) {
                    // With Panel2 fixed, the splitter is pulled back by Panel2's growth: width 100
                    // at factor 1.5 gives 150, so SplitterDistance drops by 50; any exception
                    // leaves the splitter as it was.
                    int panelSize = container.Orientation == Orientation.Vertical ? container.Panel2.ClientSize.Width : container.Panel2.ClientSize.Height;
                    int scaledSize = (int)(panelSize * factor);
                    container.SplitterDistance -= scaledSize - panelSize;
                }
            } catch {
            }
        }
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent() {
            components = new Container();
            AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
