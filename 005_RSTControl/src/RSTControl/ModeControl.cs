using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GalvoTra.BE;

namespace RSTControl
{
    /// <summary>
    /// Allows the user to select a communications mode.
    /// </summary>
    public class ModeControl : UserControl
    {
        /// <summary>
        /// Set subscribes to.
        /// </summary>
        /// <param name="value">The selected value.</param>
        public delegate void ValueChangedHandler(string value);

        /// <summary>
        /// Triggered when the user selects a value.
        /// </summary>
        public event ValueChangedHandler ValueChangedEvent;

        /// <summary>
        /// Indicates is this control allows blank values.
        /// </summary>
        private bool allowBlank;

        /// <summary>
        /// Container for the control.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Allows the operator to select a mode.
        /// </summary>
        private ComboBox cboMode;

        /// <summary>
        /// Label for the mode field.
        /// </summary>
        private Label lblMode;

        /// <summary>
        /// Editor lock.
        /// </summary>
        private CheckBox chkLock;

        /// <summary>
        /// Initializes the control.
        /// </summary>
        public ModeControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Enable the control.
        /// </summary>
        public void Enable()
        {
            // Enable and Disable act only on the combo, so the lock check box stays usable in both
            // states.
            cboMode.Enabled = true;
        }

        /// <summary>
        /// Disable the control.
        /// </summary>
        public void Disable()
        {
            cboMode.Enabled = false;
        }

        /// <summary>
        /// Gets the Text from the control.
        /// </summary>
        public override string Text
        {
            // Only the getter is overridden; assigning Text still runs the base setter, which does
            // not change the selected mode. Use SetMode to select one.
            get
            {
                return GetMode();
            }
        }

        /// <summary>
        /// Gets or sets whether we allow a blank mode when loading.
        /// </summary>
        public bool AllowBlank
        {
            get
            {
                return allowBlank;
            }

            set
            {
                allowBlank = value;
            }
        }

        /// <summary>
        /// Handles the UserControl load event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The event arguments.</param>
        private void ModeControl_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Loads the communications mode from a list.
        /// </summary>
        /// <param name="modeList">A list of codes.</param>
        public void LoadMode(List<string> modeList)
        {
            try
            {
                cboMode.Items.Clear();
                
                // The blank entry goes in at index 0, ahead of the list. AllowBlank must therefore
                // be set before LoadMode, because changing it later does not rebuild the items.
                if (allowBlank == true)
                {
                    cboMode.Items.Add(string.Empty);
                }

                // If modeList is null, the exception is caught and the combo keeps only what was
                // added above.
                cboMode.Items.AddRange(modeList.ToArray());
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reset the mode control.
        /// </summary>
        public void Reset()
        {
            // Index -1 clears the selection, so GetMode returns an empty string afterwards.
            cboMode.SelectedIndex = -1;
        }

        /// <summary>
        /// Sets the control mode based on detected mode.
        /// </summary>
        public void SetMode(BandPlanEmissionTypeEnum emission, BandPlanModulationTypeEnum modulation)
        {
            try
            {
                // The lock holds only while a mode is selected; an empty combo always accepts the
                // detected mode. SetMode(string) repeats this check.
                if (chkLock.Checked == false || string.IsNullOrEmpty(cboMode.Text))
                {
                    // A CW emission takes priority over whatever modulation is reported.
                    if (emission == BandPlanEmissionTypeEnum.CW)
                    {
                        SetMode("CW");
                    }
                    else
                    {
                        switch (modulation)
                        {
                            case BandPlanModulationTypeEnum.USB:
                                SetMode("USB");
                                break;
                            case BandPlanModulationTypeEnum.LSB:
                                SetMode("LSB");
                                break;
                            case BandPlanModulationTypeEnum.FM:
                                SetMode("FM");
                                break;
                            case BandPlanModulationTypeEnum.AM:
                                SetMode("AM");
                                break;
                            // Any modulation without a case of its own selects FM.
                            default:
                                SetMode("FM");
                                break;
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sets the mode on the control.
        /// </summary>
        /// <param name="mode">The desired mode.</param>
        public void SetMode(string mode)
        {
            if (chkLock.Checked == false || string.IsNullOrEmpty(cboMode.Text))
            {
                try
                {
                    // FindStringExact ignores case and returns -1 when there is no match, so an
                    // unknown mode clears the selection instead of keeping the old one.
                    cboMode.SelectedIndex = cboMode.FindStringExact(mode);
                }
                catch
                {
                    cboMode.SelectedIndex = -1;
                }
            }
        }

        /// <summary>
        /// Retrieve the current mode.
        /// </summary>
        /// <returns>The current mode.</returns>
        public string GetMode()
        {
            return cboMode.Text; 
        }

        /// <summary>
        /// Retrieve the current emission type.
        /// </summary>
        /// <returns>The current emission type.</returns>
        public BandPlanEmissionTypeEnum GetEmissionType()
        {
            return new Mode(cboMode.Text).ModeType;
        }

        /// <summary>
        /// Handles the lock state CheckBox change.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The event arguments.</param>
        private void ChkLock_CheckedChanged(object sender, EventArgs e)
        {
            if (chkLock.Checked == true)
            {
                // The orange background is the only sign of the locked state apart from the check
                // box itself.
                BackColor = Color.Orange;
            }
            else
            {
                BackColor = Color.Transparent;
            }
        }

        /// <summary>
        /// Handles the combo change.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The event arguments.</param>
        private void CboMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // This fires for programmatic changes too, for example from SetMode, Reset or
            // LoadMode, and not only for user picks.
            ValueChangedEvent?.Invoke(cboMode.Text);
            Focus();
        }

        /// <summary>
        /// Dispose of the control.
        /// </summary>
        /// <param name="disposing">Are we disposing.</param>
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
            System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(ModeControl));
            cboMode = new System.Windows.Forms.ComboBox();
            lblMode = new System.Windows.Forms.Label();
            chkLock = new System.Windows.Forms.CheckBox();
            SuspendLayout();
            cboMode.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(cboMode, "cboMode");
            cboMode.FormattingEnabled = true;
            cboMode.Name = "cboMode";
            cboMode.SelectedIndexChanged += CboMode_SelectedIndexChanged;
            resources.ApplyResources(lblMode, "lblMode");
            lblMode.Name = "lblMode";
            resources.ApplyResources(chkLock, "chkLock");
            chkLock.BackgroundImage = ImageResources.LockedLock;
            chkLock.Name = "chkLock";
            chkLock.UseVisualStyleBackColor = true;
            chkLock.CheckedChanged += ChkLock_CheckedChanged;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Inherit;
            Controls.Add(chkLock);
            Controls.Add(cboMode);
            Controls.Add(lblMode);
            Name = "ModeControl";
            Load += ModeControl_Load;
            ResumeLayout(false);
            PerformLayout();
        }

        // Texts of the award views' mode selectors (WAS view); WEEKLY_FLOATING_PAGE is all modes.
        public const string MODE_CW = "Cw";
        public const string MODE_PHONE = "Phone";
        public const string MODE_DIGITAL = "Digital";
        public const string WEEKLY_FLOATING_PAGE = "Mixed";
    }
}
