using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RSTControl
{
    /// <summary>
    /// The grid square control.
    /// </summary>
    public class GridSquareControl : UserControl
    {
        /// <summary>
        /// Events subscribes to.
        /// </summary>
        /// <param name="gridSquare">Called when the grid square has changed.</param>
        public delegate void GridsquareChangedHandler(string gridSquare);

        /// <summary>
        /// Triggered when the grid square changes.
        /// </summary>
        public event GridsquareChangedHandler GridsquareChangedEvent;

        /// <summary>
        /// The control is valid.
        /// </summary>
        public bool Valid;

        /// <summary>
        /// Container for this control.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Border panel.
        /// </summary>
        private Panel borderPanel;

        /// <summary>
        /// The grid square entry field.
        /// </summary>
        private TextBox txtGridSquare;

        /// <summary>
        /// Initiates the control.
        /// </summary>
        public GridSquareControl()
        {
            // All child controls are created here, so the BackColor, ForeColor and Text overrides
            // can be used only after this call.
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the back color for this control.
        /// </summary>
        public override Color BackColor
        {
            get
            {
                return txtGridSquare.BackColor;
            }

            set
            {
                // InitializeComponent assigns BackColor after creating txtGridSquare, so that
                // assignment lands on the text box, not on the border panel.
                txtGridSquare.BackColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the fore (Text) color for this control.
        /// </summary>
        public override Color ForeColor
        {
            get
            {
                return txtGridSquare.ForeColor;
            }

            set
            {
                txtGridSquare.ForeColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the text in the control.
        /// </summary>
        public override string Text
        {
            get
            {
                return txtGridSquare.Text;
            }

            set
            {
                // TextChanged fires only when the value actually differs, so validation is also
                // run here; a changed value therefore raises GridsquareChangedEvent twice.
                txtGridSquare.Text = value;
                ValidateGridSquare();
            }
        }

        /// <summary>
        /// On a text changed, validate the grid square.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event args.</param>
        private void TxtGridSquare_TextChanged(object sender, EventArgs e)
        {
            ValidateGridSquare();
        }

        /// <summary>
        /// Validate the grid square.
        /// </summary>
        private void ValidateGridSquare()
        {
            try
            {
                // Empty input is not valid, but it is not marked red either; subscribers receive
                // an empty string.
                if (txtGridSquare.Text.Length > 0)
                {
                    // The value is trimmed before it is checked and before it is reported, so
                    // surrounding spaces never reach subscribers.
                    if (GalvoTra.Common.Functions.ValidateMaidenHead(txtGridSquare.Text.Trim()))
                    {
                        Valid = true;
                        borderPanel.BackColor = SystemColors.Window;
                        GridsquareChangedEvent?.Invoke(txtGridSquare.Text.Trim());
                    }
                    else
                    {
                        // The red border panel is the only visual sign of bad input;
                        // SystemColors.Window restores the normal look.
                        borderPanel.BackColor = Color.Red;
                        Valid = false;
                        // Invalid input is reported as an empty string, so subscribers only ever
                        // receive a grid square that passed the check.
                        GridsquareChangedEvent?.Invoke(string.Empty);
                    }
                }
                else
                {
                    borderPanel.BackColor = SystemColors.Window;
                    Valid = false;
                    GridsquareChangedEvent?.Invoke(string.Empty);
                }
            }
            catch
            {
                // If validation throws, subscribers receive an empty value, while Valid and the
                // border colour keep their previous state.
                GridsquareChangedEvent?.Invoke(string.Empty);
            }
        }

        /// <summary>
        /// Dispose of the control.
        /// </summary>
        /// <param name="disposing">Indicates that w're disposing.</param>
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
            txtGridSquare = new TextBox();
            borderPanel.SuspendLayout();
            SuspendLayout();
            borderPanel.AutoSize = true;
            borderPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            borderPanel.Controls.Add(txtGridSquare);
            borderPanel.Dock = DockStyle.Fill;
            borderPanel.Location = new Point(0, 0);
            borderPanel.Margin = new Padding(0);
            borderPanel.Padding = new Padding(1);
            borderPanel.Name = "borderPanel";
            borderPanel.Size = new Size(81, 21);
            borderPanel.TabIndex = 1;
            txtGridSquare.CharacterCasing = CharacterCasing.Upper;
            txtGridSquare.Dock = DockStyle.Fill;
            txtGridSquare.Location = new System.Drawing.Point(0, 0);
            txtGridSquare.Margin = new Padding(1);
            txtGridSquare.Name = "txtGridSquare";
            txtGridSquare.Size = new Size(81, 20);
            txtGridSquare.TabIndex = 1;
            txtGridSquare.TextChanged += TxtGridSquare_TextChanged;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            BackColor = SystemColors.Window;
            Controls.Add(borderPanel);
            Margin = new Padding(1);
            Name = "GridSquareControl";
            Size = new Size(81, 21);
            borderPanel.ResumeLayout(false);
            borderPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
