using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RSTControl
{
    /// <summary>
    /// The header panel is used to display the header wit each section.
    /// </summary>
    public class Log4OmPanel : UserControl
    {       
        /// <summary>
        /// Container for this control.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Our border panel.
        /// </summary>
        private Panel borderPanel;

        /// <summary>
        /// Header label.
        /// </summary>
        private Label lblHeader;

        /// <summary>
        /// Initializes the header panel.
        /// </summary>
        public Log4OmPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets whether the control is enabled.
        /// </summary>
        public new bool Enabled
        {
            // This hides Control.Enabled instead of overriding it, so only the border panel and
            // its caption are toggled; code that uses a Control reference reaches the base
            // property.
            get
            {
                return borderPanel.Enabled;
            }

            set
            {
                borderPanel.Enabled = value;
            }
        }

        /// <summary>
        /// Initializes the header panel with the header caption.
        /// </summary>
        /// <param name="header">The header caption.</param>
        public Log4OmPanel(string header)
            : this()
        {
            // The caption is set after this() has run, so lblHeader already exists.
            try
            {
                lblHeader.Text = header;
            }
            catch
            {
                lblHeader.Text = string.Empty;
            }
        }
 
        /// <summary>
        /// Gets or sets the header background color.
        /// </summary>
        public Color HeaderBackColor
        {
            get
            {
                return lblHeader.BackColor;
            }

            set
            {
                try
                {
                    lblHeader.BackColor = value;
                }
                catch
                {
                    // Falls back to SteelBlue, the same colour InitializeComponent gives the
                    // caption.
                    lblHeader.BackColor = Color.SteelBlue;
                }
            }
        }

        /// <summary>
        /// Gets or sets the caption.
        /// </summary>
        public string HeaderText
        {
            get
            {
                return lblHeader.Text;
            }

            set
            {
                try
                {
                    lblHeader.Text = value;
                }
                catch
                {
                    // If the caption cannot be set, it is left empty rather than keeping the old
                    // text.
                    lblHeader.Text = string.Empty;
                }
            }
        }

        /// <summary>
        /// Dispose of the control.
        /// </summary>
        /// <param name="disposing">Are we disposing?</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Initialize the control.
        /// </summary>
        private void InitializeComponent()
        {
            borderPanel = new Panel();
            lblHeader = new Label();
            borderPanel.SuspendLayout();
            SuspendLayout();
            borderPanel.BackColor = Color.Transparent;
            borderPanel.BorderStyle = BorderStyle.FixedSingle;
            borderPanel.Controls.Add(lblHeader);
            borderPanel.Dock = DockStyle.Fill;
            borderPanel.Location = new Point(0, 0);
            borderPanel.Name = "borderPanel";
            borderPanel.Size = new Size(150, 150);
            borderPanel.TabIndex = 129;
            lblHeader.BackColor = Color.SteelBlue;
            lblHeader.BorderStyle = BorderStyle.FixedSingle;
            lblHeader.Dock = DockStyle.Top;
            lblHeader.ForeColor = Color.White;
            lblHeader.Location = new Point(0, 0);
            lblHeader.Name = "lblHeader";
            lblHeader.Size = new Size(148, 16);
            lblHeader.TabIndex = 0;
            lblHeader.Text = "Header";
            lblHeader.TextAlign = ContentAlignment.MiddleLeft;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Inherit;
            Controls.Add(borderPanel);
            Name = "Log4OmPanel";
            borderPanel.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
