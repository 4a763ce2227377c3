/*
 * Hosts a keyer control window. It loads stored keyer settings into controls, writes every control
 * change back into Storage.TheUserConfiguration.WkConfiguration and, when Storage.WinKeyerOpen is
 * true, forwards the new value to WinKeyerHardware at once. Outgoing text from the typing box, the
 * ten macro boxes, the function keys and the history list all passes through SendBuffer and
 * PopulateBuffer, which expand placeholders and append to WinKeyerHardware.CWBuffer. Hardware
 * callbacks for status, echoed characters and speed-pot moves update the form through Invoke.
 * LoadInitValues detaches the change handlers before loading and reattaches them afterwards, so
 * loading writes nothing back and sends nothing to the keyer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO.Ports;
using System.Linq;
using GalvoTra.BE;
using GalvoTra.Common;
using GalvoTra.Storage;
using RSTUserControl;

namespace GalvoTra.WinKeyer
{
    using Storage = GalvoTra.Storage.Storage;

    /// <summary>
    /// An instance outlives the closing of its window. WinKeyerUI_FormClosing cancels the close and
    /// hides the form, so the fields, timers and event subscriptions made in Form1_Load persist
    /// between showings.
    /// </summary>
    public class WinKeyerUI : System.Windows.Forms.Form
    {
        /// <summary>
        /// Created in InitializeComponent, where toolTipKeyUpFldigi is constructed with it.
        /// Dispose(bool) disposes it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Outer split container with Panel2 fixed. Panel2 holds the open/close buttons, status
        /// strip and speed controls, and Panel1 holds splitContainer1.
        /// </summary>
        private System.Windows.Forms.SplitContainer MinimumWinkeyerRev;
        private System.Windows.Forms.TabControl TabControl1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.Button btnCloseWinkey;
        private System.Windows.Forms.Button btnOpenWinkey;
        private System.Windows.Forms.ComboBox cbPorts;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.NumericUpDown numWkDitDahRatio;
        private System.Windows.Forms.NumericUpDown numTail;
        /// <summary>
        /// A NumericUpDown (0 to 255) holding WK_LeadIn. Its value is always sent together with
        /// WK_Tail through wk_ptt_leadtail.
        /// </summary>
        private System.Windows.Forms.NumericUpDown TextBoxLeadIn;
        private System.Windows.Forms.NumericUpDown numWkWeight;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton rbWinKeyerAuto;
        private System.Windows.Forms.RadioButton rbWinKeyerAutoDTR;
        private System.Windows.Forms.RadioButton rbWinKeyerTK;
        private System.Windows.Forms.RadioButton rbWinKeyerStraightKey;
        private System.Windows.Forms.Label label1337;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.NumericUpDown numWkFarns;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.CheckBox cbPaddleSwap;
        private System.Windows.Forms.CheckBox cbNoDotDash;
        private System.Windows.Forms.RadioButton rbBugKeyer;
        private System.Windows.Forms.RadioButton rbPaddleKeyer;
        private System.Windows.Forms.Button btnWkReset;
        /// <summary>
        /// checkBoxWinKey1, 2, 3, 4 and 6 map to mode-register bits 0, 1, 2, 3 and 6 in SetBits and
        /// LoadInitValues. checkBoxWinKey7 maps to bit 7 inverted, so checked means the bit is
        /// clear.
        /// </summary>
        private System.Windows.Forms.CheckBox checkBoxWinKey1;
        private System.Windows.Forms.CheckBox checkBoxWinKey2;
        private System.Windows.Forms.CheckBox checkBoxWinKey4;
        private System.Windows.Forms.CheckBox checkBoxWinKey3;
        private System.Windows.Forms.CheckBox checkBoxWinKey6;
        private System.Windows.Forms.CheckBox checkBoxWinKey7;
        private System.Windows.Forms.RadioButton rbWinKeyerPTT;
        private System.Windows.Forms.RadioButton rbWinKeyerTKDTR;
        private System.Windows.Forms.Button btnSend;
        /// <summary>
        /// Typing box. In live mode (checkBox1 checked) each keypress is queued immediately;
        /// otherwise SendBuffer sends the trimmed text as one message.
        /// </summary>
        private System.Windows.Forms.TextBox TextBoxCwSendBuffer;
        private System.Windows.Forms.Button btnEditClear;
        /// <summary>
        /// Selects live keying. When checked, textBoxTextToSend_KeyPress queues every key as it is
        /// typed, and SendBuffer() only files the box text into the history.
        /// </summary>
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.Label lblCqSpeedLabel;
        private System.Windows.Forms.NumericUpDown numPotMax;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.NumericUpDown numPotMin;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.NumericUpDown numPotWPM;
        /// <summary>
        /// Collects characters echoed back by the keyer through WinKeyerHardware_EchoBufferEvent.
        /// It is visible only while checkBoxWinKey6 or checkBoxWinKey3 is checked.
        /// </summary>
        private System.Windows.Forms.TextBox txtWpmRealTime;
        private System.Windows.Forms.Label lblWpm;
        private System.Windows.Forms.Label lblFullBuff;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.TabPage tabPage1;
        /// <summary>
        /// Newest-first history of sent messages, holding ObjectForListBox items. PopulateList caps
        /// it at 31 entries, and a double-click resends an entry.
        /// </summary>
        private System.Windows.Forms.ListBox listBoxHistory;
        private System.Windows.Forms.TextBox TextBoxCallsign;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Its control Name is "txtModeRSTSentD", the same name Widget1_Leave looks for on
        /// VFO-tagged forms. uiRstTo is likewise named "txtModeRSTRcvdD".
        /// </summary>
        private RSTUserControl.RSTUserControl uiRstFrom;
        private RSTUserControl.RSTUserControl uiRstTo;
        private System.Windows.Forms.Label lblRxTu;
        private System.Windows.Forms.Label lblTxTu;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.ComboBox cbWpmCalc;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.NumericUpDown numWkKcomp;
        /// <summary>
        /// Each macro button's Tag holds the number of the textBoxMacro it sends. bSmacroF1 carries
        /// "10" and bSmacroF10 carries "1", so the Tag, not the button name, decides which box
        /// bSmacros_Click reads.
        /// </summary>
        private System.Windows.Forms.Button bSmacroF1;
        private System.Windows.Forms.Button bSmacroF2;
        private System.Windows.Forms.Button bSmacroF3;
        private System.Windows.Forms.Button bSmacroF4;
        private System.Windows.Forms.Button bSmacroF5;
        private System.Windows.Forms.Button bSmacroF6;
        private System.Windows.Forms.Button bSmacroF7;
        private System.Windows.Forms.Button bSmacroF8;
        private System.Windows.Forms.Button bSmacroF9;
        private System.Windows.Forms.Button bSmacroF10;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.TextBox textBoxMacro10;
        private System.Windows.Forms.Label Label2;
        private System.Windows.Forms.TextBox textBoxMacro9;
        private System.Windows.Forms.Label Label3;
        private System.Windows.Forms.TextBox textBoxMacro8;
        private System.Windows.Forms.Label Label4;
        private System.Windows.Forms.TextBox textBoxMacro7;
        private System.Windows.Forms.Label Label5;
        private System.Windows.Forms.TextBox textBoxMacro6;
        private System.Windows.Forms.Label Label6;
        private System.Windows.Forms.TextBox textBoxMacro5;
        private System.Windows.Forms.Label Label7;
        private System.Windows.Forms.TextBox textBoxMacro4;
        private System.Windows.Forms.Label Label8;
        private System.Windows.Forms.TextBox textBoxMacro3;
        private System.Windows.Forms.Label Label9;
        private System.Windows.Forms.TextBox textBoxMacro2;
        private System.Windows.Forms.Label Label10;
        private System.Windows.Forms.TextBox textBoxMacro1;
        private System.Windows.Forms.Label Label11;
        private System.Windows.Forms.Label lblPotWpmSpeed;
        private System.Windows.Forms.Button btnRescanComPorts;
        private System.Windows.Forms.StatusStrip statusStrip1;
        /// <summary>
        /// Shows the string returned by WinKeyerHardware.OpenWinkey. Its colors switch between
        /// green and red in the WinKeyerStatusEvent handler.
        /// </summary>
        private System.Windows.Forms.ToolStripStatusLabel WinKeyerVersion;
        private System.Windows.Forms.ToolStripStatusLabel statusLabel;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel2;
        private System.Windows.Forms.TabPage tabPageAdvanced;
        private System.Windows.Forms.TextBox textBoxAdvanced;
        private System.Windows.Forms.TextBox tbPota;
        private System.Windows.Forms.Label lblPota;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button btnSendQSO;
        /// <summary>
        /// When checked, WinKeyerHardware_SpeedPotUpdatedEvent ignores pot readings, so numPotWPM
        /// keeps the value set on the form.
        /// </summary>
        private System.Windows.Forms.CheckBox cbPotWpmLock;
        private System.Windows.Forms.CheckBox checkBoxTopMost;
        private System.Windows.Forms.CheckBox cbKeyDown;
        private System.Windows.Forms.ComboBox cbSideTone;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.NumericUpDown numWkSampAdj;
        private System.Windows.Forms.Button bS10;
        private System.Windows.Forms.ToolTip toolTipKeyUpFldigi;

        private System.Windows.Forms.KeysConverter _kc = new System.Windows.Forms.KeysConverter();

        /// <summary>
        /// Fires five seconds after the last echoed character, because each echo restarts it. It
        /// moves txtWpmRealTime into the history, and ClearDoubleClick stops it so it fires once
        /// per burst.
        /// </summary>
        private System.Windows.Forms.Timer _doubleClickTimer = new System.Windows.Forms.Timer();

        /// <summary>
        /// Twenty-second limit for manual key-down. It is started when cbKeyDown is checked, and
        /// its tick unchecks the box, which keys up through cbKeyDown_CheckedChanged.
        /// </summary>
        private System.Windows.Forms.Timer _text2CollectTimer = new System.Windows.Forms.Timer();

        /// <summary>
        /// Running product of every factor passed to ScaleControl, starting at 1 by 1.
        /// ResizeSplitContainer applies it after the form is shown.
        /// </summary>
        private System.Drawing.SizeF _scale = new System.Drawing.SizeF(1f, 1f);

        /// <summary>
        /// Only builds the controls; settings are loaded later, in Form1_Load.
        /// </summary>
        public WinKeyerUI()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Load handler. It restores the saved window placement, sets up both timers, subscribes to
        /// Storage events, fills the RST controls and the port list, then calls LoadInitValues. The
        /// port list must be filled first because LoadInitValues selects the stored port from it.
        /// The sidetone default is set first too, so a stored byte that matches no case still
        /// leaves a selection.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            try
            {
                Storage.TheUserConfiguration.FormPositions.UpdateFormStatus(this);

                _doubleClickTimer.Interval = 5000;
                _doubleClickTimer.Tick += ClearDoubleClick;

                _text2CollectTimer.Interval = 20000;
                _text2CollectTimer.Tick += CollectTextInput;

                // Keyer open/close notification. True enables the controls that need an open port
                // (close, reset, key-down) and locks port selection and rescanning; false does the
                // reverse and resets both status texts.
                Storage.WinKeyerStatusEvent += delegate (bool statusCode)
                {
                    if (!statusCode)
                    {
                        statusLabel.Text = @"WinKey closed";
                        WinKeyerVersion.Text = @"N0CALL WinKey USB";
                    }

                    btnOpenWinkey.Visible = !statusCode;
                    btnCloseWinkey.Visible = statusCode;
                    cbPorts.Enabled = !statusCode;
                    btnRescanComPorts.Enabled = !statusCode;
                    btnWkReset.Enabled = statusCode;
                    cbKeyDown.Enabled = statusCode;
                    // Green on black marks an open keyer and white on red a closed one; the closed
                    // colors match the initial ones set in InitializeComponent.
                    if (statusCode)
                    {
                        WinKeyerVersion.BackColor = Color.LightGreen;
                        WinKeyerVersion.ForeColor = Color.Black;
                    }
                    else
                    {
                        WinKeyerVersion.BackColor = Color.Red;
                        WinKeyerVersion.ForeColor = Color.White;
                    }
                };

                // A mode change reloads the choices in both RST controls for the new mode.
                Storage.ModeUpdatedEvent += delegate (string newMode)
                {
                    uiRstTo.LoadValues(newMode);
                    uiRstFrom.LoadValues(newMode);
                };

                // Callsigns pushed from the log arrive in TextBoxCallsign through
                // UpdateCallsignFromLog.
                Storage.CallsignUpdatedEvent += UpdateCallsignFromLog;

                uiRstTo.LoadValues(Storage.ActualMode);
                uiRstFrom.LoadValues(Storage.ActualMode);

                uiRstFrom.SetDefaultValue();
                uiRstTo.SetDefaultValue();

                // Default selection. LoadInitValues overwrites it only when the stored sidetone
                // byte matches one of its ten cases.
                cbSideTone.SelectedIndex = 5; //800hz

                cbPorts.Items.Clear();
                // If listing ports fails, the box stays empty, and LoadInitValues then selects
                // nothing because the list has no items.
                try
                {
                    cbPorts.Items.Clear();
                    cbPorts.Items.AddRange(SerialPort.GetPortNames());
                }
                catch { }

                LoadInitValues();
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
            finally
            {
                // Runs whether or not loading failed, so typing can start at once.
                TextBoxCwSendBuffer.Focus();
            }
        }

        /// <summary>
        /// Reachable only while the keyer is closed, since the status handler disables this button
        /// when it opens. An error while enumerating ports is ignored and leaves the list empty.
        /// </summary>
        private void btnRescanComPorts_Click(object sender, EventArgs e)
        {
            try
            {
                cbPorts.Items.Clear();
                cbPorts.Items.AddRange(SerialPort.GetPortNames());
            }
            catch { }
        }

        /// <summary>
        /// Copies stored settings into the controls. CheckBoxesToBe runs first and
        /// CheckBoxesFromVisible last, so nothing is written back or sent to the keyer while
        /// loading. Each numeric setting has its own try: a stored value outside the control's
        /// Minimum..Maximum makes the Value setter throw, and the catch puts in a default and
        /// writes that default back to the configuration.
        /// </summary>
        private void LoadInitValues()
        {
            try
            {
                CheckBoxesToBe();
                cbPorts.SelectedIndex = cbPorts.FindStringExact(Storage.TheUserConfiguration.WkConfiguration.ComPort);
                // No exact match for the stored port (or nothing stored) falls back to the first
                // listed port. For example, a stored COM7 with ports COM3 and COM4 listed selects
                // COM3.
                if (cbPorts.SelectedIndex == -1 && cbPorts.Items.Count > 0)
                {
                    cbPorts.SelectedIndex = 0;
                }

                try
                {
                    TextBoxLeadIn.Value = Convert.ToInt32(Storage.TheUserConfiguration.WkConfiguration.WK_LeadIn);
                }
                catch
                {
                    TextBoxLeadIn.Value = 0;
                    Storage.TheUserConfiguration.WkConfiguration.WK_LeadIn = Convert.ToByte(TextBoxLeadIn.Value);
                }

                try
                {
                    // numWkSampAdj accepts 0..99; a stored value above 99 is replaced by 0.
                    numWkSampAdj.Value = Convert.ToInt32(Storage.TheUserConfiguration.WkConfiguration.WK_SampAdj);
                }
                catch
                {
                    numWkSampAdj.Value = 0;
                    Storage.TheUserConfiguration.WkConfiguration.WK_SampAdj = Convert.ToByte(numWkSampAdj.Value);
                }

                try
                {
                    // numWkDitDahRatio accepts 33..66. A stored 0 throws here, is replaced by 50,
                    // and 50 is saved.
                    numWkDitDahRatio.Value = Convert.ToInt32(Storage.TheUserConfiguration.WkConfiguration.WK_DitDahRatio);
                }
                catch (Exception)
                {
                    numWkDitDahRatio.Value = 50;
                    Storage.TheUserConfiguration.WkConfiguration.WK_DitDahRatio = Convert.ToByte(numWkDitDahRatio.Value);
                }

                try
                {
                    numTail.Value = Convert.ToInt32(Storage.TheUserConfiguration.WkConfiguration.WK_Tail);
                }
                catch (Exception)
                {
                    numTail.Value = 0;
                    Storage.TheUserConfiguration.WkConfiguration.WK_Tail = Convert.ToByte(numTail.Value);
                }

                try
                {
                    // The fallbacks differ by setting: 50 for weight, 18 for Farnsworth, 0 for the
                    // others in this group.
                    numWkWeight.Value = Convert.ToInt32(Storage.TheUserConfiguration.WkConfiguration.WK_Weight);
                }
                catch (Exception)
                {
                    numWkWeight.Value = 50;
                    Storage.TheUserConfiguration.WkConfiguration.WK_Weight = Convert.ToByte(numWkWeight.Value);
                }

                try
                {
                    numWkFarns.Value = Convert.ToInt32(Storage.TheUserConfiguration.WkConfiguration.WK_Farns);
                }
                catch (Exception)
                {
                    numWkFarns.Value = 18;
                    Storage.TheUserConfiguration.WkConfiguration.WK_Farns = Convert.ToByte(numWkFarns.Value);
                }

                try
                {
                    // numWkKcomp accepts 0..255, so any stored byte fits.
                    numWkKcomp.Value = Convert.ToInt32(Storage.TheUserConfiguration.WkConfiguration.WK_Kcomp);
                }
                catch (Exception)
                {
                    numWkKcomp.Value = 0;
                    Storage.TheUserConfiguration.WkConfiguration.WK_Kcomp = Convert.ToByte(numWkKcomp.Value);
                }

                // checkBoxTopMost's handler is wired in InitializeComponent and is not detached,
                // so this assignment already applies TopMost during loading.
                checkBoxTopMost.Checked = Storage.TheUserConfiguration.WkConfiguration.KeepOnTop;

                // Pin-config bits 0 to 3 drive the paddle options: bit 0 cbNoDotDash, bit 1
                // cbPaddleSwap, bit 2 rbPaddleKeyer, bit 3 rbBugKeyer. SetPincfgBits writes the
                // same bits back.
                cbNoDotDash.Checked = Functions.IsBitSet(Storage.TheUserConfiguration.WkConfiguration.WK_PinCfg, 0);
                cbPaddleSwap.Checked = Functions.IsBitSet(Storage.TheUserConfiguration.WkConfiguration.WK_PinCfg, 1);
                rbPaddleKeyer.Checked = Functions.IsBitSet(Storage.TheUserConfiguration.WkConfiguration.WK_PinCfg, 2);
                rbBugKeyer.Checked = Functions.IsBitSet(Storage.TheUserConfiguration.WkConfiguration.WK_PinCfg, 3);

                // Mode bits 4 and 5 select the keying radio button. Bit 4 alone is
                // rbWinKeyerStraightKey; both bits give rbWinKeyerAuto, which is assigned last and
                // so ends up checked; bit 5 alone is one of the three buttons chosen below. With
                // neither bit set, no button is checked here and rbWinKeyerTK keeps its
                // InitializeComponent default. For example, mode 0x30 selects Auto and 0x10
                // selects StraightKey.
                rbWinKeyerStraightKey.Checked = Functions.IsBitSet(Storage.TheUserConfiguration.WkConfiguration.WK_ModeReg, 4);
                rbWinKeyerAuto.Checked = Functions.IsBitSet(Storage.TheUserConfiguration.WkConfiguration.WK_ModeReg, 4) && Functions.IsBitSet(Storage.TheUserConfiguration.WkConfiguration.WK_ModeReg, 5);

                if (Functions.IsBitSet(Storage.TheUserConfiguration.WkConfiguration.WK_ModeReg, 5) && !Functions.IsBitSet(Storage.TheUserConfiguration.WkConfiguration.WK_ModeReg, 4))
                {
                    // Within bit-5 modes, pin bit 6 picks rbWinKeyerPTT and takes precedence over
                    // pin bit 7 (rbWinKeyerTKDTR). With neither bit set, rbWinKeyerAutoDTR is
                    // checked.
                    if (Functions.IsBitSet(Storage.TheUserConfiguration.WkConfiguration.WK_PinCfg, 6))
                    {
                        rbWinKeyerPTT.Checked = true;
                    }
                    else if (Functions.IsBitSet(Storage.TheUserConfiguration.WkConfiguration.WK_PinCfg, 7))
                    {
                        rbWinKeyerTKDTR.Checked = true;
                    }
                    else
                    {
                        rbWinKeyerAutoDTR.Checked = true;
                    }
                }

                try
                {
                    // Pin bits 4 and 5 form the cbWpmCalc index: bit 4 adds 1 and bit 5 adds 2, so
                    // both set gives index 3. SetPincfgBits reverses this mapping.
                    var pin4High = Functions.IsBitSet(Storage.TheUserConfiguration.WkConfiguration.WK_PinCfg, 4);
                    var pin5High = Functions.IsBitSet(Storage.TheUserConfiguration.WkConfiguration.WK_PinCfg, 5);
                    int set = 0;
                    if (pin4High)
                    {
                        set += 1;
                    }
                    if (pin5High)
                    {
                        set += 2;
                    }

                    cbWpmCalc.SelectedIndex = set;
                }
                catch (Exception)
                {
                    cbWpmCalc.SelectedIndex = 0;
                }
                // Maps the stored sidetone byte to its list entry by text, from 0x0a for "500hz"
                // down to 0x01 for "1250hz". SaveConfiguration and cbSideTone_SelectedIndexChanged
                // use the inverse table, so all three tables must change together. A byte outside
                // the cases keeps the current selection; a matched text missing from the list
                // clears the selection, because FindStringExact returns -1.
                switch (Storage.TheUserConfiguration.WkConfiguration.WK_Sidetone)
                {
                    case 0x0a:
                        cbSideTone.SelectedIndex = cbSideTone.FindStringExact("500hz");
                        break;
                    case 0x09:
                        cbSideTone.SelectedIndex = cbSideTone.FindStringExact("562hz");
                        break;
                    case 0x08:
                        cbSideTone.SelectedIndex = cbSideTone.FindStringExact("625hz");
                        break;
                    case 0x07:
                        cbSideTone.SelectedIndex = cbSideTone.FindStringExact("694hz");
                        break;
                    case 0x06:
                        cbSideTone.SelectedIndex = cbSideTone.FindStringExact("750hz");
                        break;
                    case 0x05:
                        cbSideTone.SelectedIndex = cbSideTone.FindStringExact("800hz");
                        break;
                    case 0x04:
                        cbSideTone.SelectedIndex = cbSideTone.FindStringExact("893hz");
                        break;
                    case 0x03:
                        cbSideTone.SelectedIndex = cbSideTone.FindStringExact("1000hz");
                        break;
                    case 0x02:
                        cbSideTone.SelectedIndex = cbSideTone.FindStringExact("1125hz");
                        break;
                    case 0x01:
                        cbSideTone.SelectedIndex = cbSideTone.FindStringExact("1250hz");
                        break;
                }
                checkBoxWinKey1.Checked = Functions.IsBitSet(Storage.TheUserConfiguration.WkConfiguration.WK_ModeReg, 0);
                checkBoxWinKey2.Checked = Functions.IsBitSet(Storage.TheUserConfiguration.WkConfiguration.WK_ModeReg, 1);
                checkBoxWinKey3.Checked = Functions.IsBitSet(Storage.TheUserConfiguration.WkConfiguration.WK_ModeReg, 2);
                checkBoxWinKey4.Checked = Functions.IsBitSet(Storage.TheUserConfiguration.WkConfiguration.WK_ModeReg, 3);
                checkBoxWinKey6.Checked = Functions.IsBitSet(Storage.TheUserConfiguration.WkConfiguration.WK_ModeReg, 6);
                // Inverted: the checkbox is checked when mode bit 7 is clear, mirroring SetBits.
                checkBoxWinKey7.Checked = !Functions.IsBitSet(Storage.TheUserConfiguration.WkConfiguration.WK_ModeReg, 7);

                try
                {
                    // numPotWPM accepts 5..120. A stored speed below 5 falls back to 25, which is
                    // saved.
                    numPotWPM.Value = Convert.ToInt32(Storage.TheUserConfiguration.WkConfiguration.WK_Speed);
                }
                catch
                {
                    numPotWPM.Value = 25;
                    Storage.TheUserConfiguration.WkConfiguration.WK_Speed = Convert.ToByte(numPotWPM.Value);
                }

                try
                {
                    // Min and max are loaded with their handlers detached, so the min/max
                    // correction in their ValueChanged handlers does not run during loading. The
                    // fallbacks are 25 and 30.
                    numPotMin.Value = Convert.ToInt32(Storage.TheUserConfiguration.WkConfiguration.WK_WpmMin);
                }
                catch
                {
                    numPotMin.Value = 25;
                    Storage.TheUserConfiguration.WkConfiguration.WK_WpmMin = Convert.ToByte(numPotMin.Value);
                }

                try
                {
                    numPotMax.Value = Convert.ToInt32(Storage.TheUserConfiguration.WkConfiguration.WK_WpmMax);
                }
                catch
                {
                    numPotMax.Value = 30;
                    Storage.TheUserConfiguration.WkConfiguration.WK_WpmMax = Convert.ToByte(numPotMax.Value);
                }

                // Shows the echo box or the pot speed label. WinKeyerModeEvent applies the same
                // visibility rule again after every mode change.
                txtWpmRealTime.Visible = checkBoxWinKey6.Checked || checkBoxWinKey3.Checked;
                lblWpm.Visible = checkBoxWinKey6.Checked || checkBoxWinKey3.Checked;
                lblPotWpmSpeed.Visible = !checkBoxWinKey6.Checked && !checkBoxWinKey3.Checked;

                try
                {
                    // Fills textBoxMacro1..10 from WkMacros by index. A list shorter than ten
                    // throws at the first missing index; the exception is logged, and the later
                    // boxes keep their previous text.
                    for (int i = 1; i <= 10; i++)
                    {
                        ((System.Windows.Forms.TextBox)Controls.Find("textBoxMacro" + i.ToString(), true)[0]).Text = Storage.TheUserConfiguration.WkConfiguration.WkMacros[i - 1];
                    }
                }
                catch (Exception ex)
                {
                    LogWriter.Write(ex);
                }

                // Reattaches the handlers only after every value is in place, so this must stay
                // the last step.
                CheckBoxesFromVisible();
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Writes every control back into WkConfiguration; called when the form closes. SetBits and
        /// SetPincfgBits run last and rebuild the mode and pin bytes from the checkboxes, radio
        /// buttons and cbWpmCalc.
        /// </summary>
        private void SaveConfiguration()
        {
            try
            {
                Storage.TheUserConfiguration.WkConfiguration.ComPort = cbPorts.Text;
                Storage.TheUserConfiguration.WkConfiguration.WK_LeadIn = Convert.ToByte(TextBoxLeadIn.Value);
                Storage.TheUserConfiguration.WkConfiguration.WK_DitDahRatio = Convert.ToByte(numWkDitDahRatio.Value);
                Storage.TheUserConfiguration.WkConfiguration.WK_Tail = Convert.ToByte(numTail.Value);
                Storage.TheUserConfiguration.WkConfiguration.WK_Weight = Convert.ToByte(numWkWeight.Value);
                Storage.TheUserConfiguration.WkConfiguration.WK_Farns = Convert.ToByte(numWkFarns.Value);
                Storage.TheUserConfiguration.WkConfiguration.WK_Kcomp = Convert.ToByte(numWkKcomp.Value);
                Storage.TheUserConfiguration.WkConfiguration.WK_SampAdj = Convert.ToByte(numWkSampAdj.Value);
                // Text not in the table, such as the empty text of no selection, leaves
                // WK_Sidetone unchanged.
                string desiredSidetone = cbSideTone.Text;
                switch (desiredSidetone)
                {
                    case "500hz":
                        Storage.TheUserConfiguration.WkConfiguration.WK_Sidetone = 0x0a;
                        break;
                    case "562hz":
                        Storage.TheUserConfiguration.WkConfiguration.WK_Sidetone = 0x09;
                        break;
                    case "625hz":
                        Storage.TheUserConfiguration.WkConfiguration.WK_Sidetone = 0x08;
                        break;
                    case "694hz":
                        Storage.TheUserConfiguration.WkConfiguration.WK_Sidetone = 0x07;
                        break;
                    case "750hz":
                        Storage.TheUserConfiguration.WkConfiguration.WK_Sidetone = 0x06;
                        break;
                    case "800hz":
                        Storage.TheUserConfiguration.WkConfiguration.WK_Sidetone = 0x05;
                        break;
                    case "893hz":
                        Storage.TheUserConfiguration.WkConfiguration.WK_Sidetone = 0x04;
                        break;
                    case "1000hz":
                        Storage.TheUserConfiguration.WkConfiguration.WK_Sidetone = 0x03;
                        break;
                    case "1125hz":
                        Storage.TheUserConfiguration.WkConfiguration.WK_Sidetone = 0x02;
                        break;
                    case "1250hz":
                        Storage.TheUserConfiguration.WkConfiguration.WK_Sidetone = 0x01;
                        break;
                }

                Storage.TheUserConfiguration.WkConfiguration.WK_Speed = Convert.ToByte(numPotWPM.Value);
                Storage.TheUserConfiguration.WkConfiguration.WK_WpmMin = Convert.ToByte(numPotMin.Value);
                Storage.TheUserConfiguration.WkConfiguration.WK_WpmMax = Convert.ToByte(numPotMax.Value);

                Storage.TheUserConfiguration.WkConfiguration.KeepOnTop = checkBoxTopMost.Checked;
                SetBits();
                SetPincfgBits();
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Subscribes every settings handler and pairs with CheckBoxesToBe; calling it twice
        /// without an unsubscribe in between would run each handler twice per change. The four
        /// paddle controls are also subscribed in InitializeComponent. CheckBoxesToBe removes that
        /// subscription, so after loading each has exactly one.
        /// </summary>
        private void CheckBoxesFromVisible()
        {
            cbPorts.SelectedIndexChanged += CbPorts_SelectedIndexChanged;
            cbWpmCalc.SelectedIndexChanged += PinConfigEvent;
            TextBoxLeadIn.ValueChanged += TextBoxLeadIn_ValueChanged;
            numWkDitDahRatio.ValueChanged += numWkDitDahRatio_ValueChanged;
            numTail.ValueChanged += numTail_ValueChanged;
            numWkWeight.ValueChanged += numWkWeight_ValueChanged;
            numWkFarns.ValueChanged += numWkFarns_ValueChanged;
            numWkKcomp.ValueChanged += numWkKcomp_ValueChanged;
            numWkSampAdj.ValueChanged += numWkSampAdj_ValueChanged;
            cbSideTone.SelectedIndexChanged += cbSideTone_SelectedIndexChanged;
            cbNoDotDash.CheckedChanged += PinConfigEvent;
            cbPaddleSwap.CheckedChanged += PinConfigEvent;
            rbPaddleKeyer.CheckedChanged += PinConfigEvent;
            rbBugKeyer.CheckedChanged += PinConfigEvent;
            rbWinKeyerAuto.CheckedChanged += WinKeyerModeEvent;
            rbWinKeyerStraightKey.CheckedChanged += WinKeyerModeEvent;
            rbWinKeyerTK.CheckedChanged += WinKeyerModeEvent;
            rbWinKeyerAutoDTR.CheckedChanged += WinKeyerModeEvent;
            rbWinKeyerPTT.CheckedChanged += WinKeyerModeEvent;
            rbWinKeyerTKDTR.CheckedChanged += WinKeyerModeEvent;
            checkBoxWinKey4.CheckedChanged += WinKeyerModeEvent;
            checkBoxWinKey2.CheckedChanged += WinKeyerModeEvent;
            checkBoxWinKey1.CheckedChanged += WinKeyerModeEvent;
            checkBoxWinKey7.CheckedChanged += WinKeyerModeEvent;
            checkBoxWinKey6.CheckedChanged += WinKeyerModeEvent;
            checkBoxWinKey3.CheckedChanged += WinKeyerModeEvent;
            numPotWPM.ValueChanged += NumPotWPM_ValueChanged;
            numPotMin.ValueChanged += numPotMin_ValueChanged;
            numPotMax.ValueChanged += numPotMax_ValueChanged;
        }

        /// <summary>
        /// Unsubscribes the same handlers that CheckBoxesFromVisible subscribes. Removing a handler
        /// that was never added does nothing, so this also works on the first load, when the mode
        /// handlers are not yet attached.
        /// </summary>
        private void CheckBoxesToBe()
        {
            try
            {
                //stop the events firing when the values are loaded in...
                cbPorts.SelectedIndexChanged -= CbPorts_SelectedIndexChanged;
                cbWpmCalc.SelectedIndexChanged -= PinConfigEvent;
                TextBoxLeadIn.ValueChanged -= TextBoxLeadIn_ValueChanged;
                numWkDitDahRatio.ValueChanged -= numWkDitDahRatio_ValueChanged;
                numTail.ValueChanged -= numTail_ValueChanged;
                numWkWeight.ValueChanged -= numWkWeight_ValueChanged;
                numWkFarns.ValueChanged -= numWkFarns_ValueChanged;
                numWkKcomp.ValueChanged -= numWkKcomp_ValueChanged;
                numWkSampAdj.ValueChanged -= numWkSampAdj_ValueChanged;
                cbSideTone.SelectedIndexChanged -= cbSideTone_SelectedIndexChanged;
                cbNoDotDash.CheckedChanged -= PinConfigEvent;
                cbPaddleSwap.CheckedChanged -= PinConfigEvent;
                rbPaddleKeyer.CheckedChanged -= PinConfigEvent;
                rbBugKeyer.CheckedChanged -= PinConfigEvent;
                rbWinKeyerAuto.CheckedChanged -= WinKeyerModeEvent;
                rbWinKeyerStraightKey.CheckedChanged -= WinKeyerModeEvent;
                rbWinKeyerTK.CheckedChanged -= WinKeyerModeEvent;
                rbWinKeyerAutoDTR.CheckedChanged -= WinKeyerModeEvent;
                rbWinKeyerPTT.CheckedChanged -= WinKeyerModeEvent;
                rbWinKeyerTKDTR.CheckedChanged -= WinKeyerModeEvent;
                checkBoxWinKey4.CheckedChanged -= WinKeyerModeEvent;
                checkBoxWinKey2.CheckedChanged -= WinKeyerModeEvent;
                checkBoxWinKey1.CheckedChanged -= WinKeyerModeEvent;
                checkBoxWinKey7.CheckedChanged -= WinKeyerModeEvent;
                checkBoxWinKey6.CheckedChanged -= WinKeyerModeEvent;
                checkBoxWinKey3.CheckedChanged -= WinKeyerModeEvent;
                numPotWPM.ValueChanged -= NumPotWPM_ValueChanged;
                numPotMin.ValueChanged -= numPotMin_ValueChanged;
                numPotMax.ValueChanged -= numPotMax_ValueChanged;
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            SendBuffer();
        }

        /// <summary>
        /// Path for the Send button, Enter (btnSend is the AcceptButton) and Alt+S. In live mode
        /// the text has already been keyed character by character, so only the history receives the
        /// box text; otherwise the trimmed text is sent as one message.
        /// </summary>
        private void SendBuffer()
        {
            try
            {
                if (checkBox1.Checked)
                {
                    PopulateList(TextBoxCwSendBuffer.Text);
                    TextBoxCwSendBuffer.Text = string.Empty;
                }
                else
                {
                    SendBuffer(TextBoxCwSendBuffer.Text.Trim());
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// KeyPress fires before the character enters the box, and only live mode acts here. Each
        /// character is expanded and appended to CWBuffer with no history entry. On the 17th
        /// keypress the 16 characters already in the box exceed 15, so they are filed in the
        /// history and the box is cleared; the 17th character then starts the new text.
        /// </summary>
        private void textBoxTextToSend_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            try
            {
                if (checkBox1.Checked)
                {
                    PopulateBuffer(e.KeyChar.ToString(), false);
                    if (TextBoxCwSendBuffer.Text.Length > 15)
                    { //maximum length of message, taking into account macro substitutions
                        PopulateList(TextBoxCwSendBuffer.Text.Trim());
                        TextBoxCwSendBuffer.Text = string.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Sends a complete message. Empty text is ignored, and two spaces are prefixed while the
        /// keyer buffer still holds queued characters. PopulateBuffer is called with pushToList
        /// true, so the message goes into the history. The finally block always clears the typing
        /// box, so macro and history resends also wipe it.
        /// </summary>
        private void SendBuffer(string send)
        {
            try
            {
                if (string.IsNullOrEmpty(send)) { return; }

                if (WinKeyerHardware.CWBuffer.Length > 0)
                {
                    send = "  " + send;
                }

                PopulateBuffer(send, true);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
            finally
            {
                TextBoxCwSendBuffer.Text = string.Empty;
                TextBoxCwSendBuffer.Focus();
            }
        }

        /// <summary>
        /// Expands placeholders and queues the result. The text is uppercased first so lowercase
        /// placeholders match, and again at the end so substituted values are uppercase too.
        /// Nothing is queued or listed while Storage.WinKeyerOpen is false.
        /// </summary>
        private void PopulateBuffer(string toSend, bool pushToList)
        {
            try
            {
                toSend = toSend.ToUpper();
                // {##CALL##} and {#MYCALL#} take Station_callsign from the configuration, while
                // {##MYCALL##} and {#CALL#} take the text in TextBoxCallsign.
                toSend = toSend.Replace("{##CALL##}", Storage.TheUserConfiguration.Station_callsign);
                toSend = toSend.Replace("{#MYCALL#}", Storage.TheUserConfiguration.Station_callsign);

                toSend = toSend.Replace("{##MYCALL##}", TextBoxCallsign.Text.Trim()).Replace("{#CALL#}", TextBoxCallsign.Text.Trim());

                // The CALLSIGNRST forms replace every 9 with N, so an RST of 599 becomes 5NN. The
                // ##..## forms read uiRstTo and the @@..@@ forms read uiRstFrom.
                toSend = toSend.Replace("{##CALLSIGNRST##}", uiRstTo.GetRSTValue().Replace('9', 'N'));
                toSend = toSend.Replace("{@@CALLSIGNRST@@}", uiRstFrom.GetRSTValue().Replace('9', 'N'));

                toSend = toSend.Replace("{##RST##}", uiRstTo.GetRSTValue());
                toSend = toSend.Replace("{@@RST@@}", uiRstFrom.GetRSTValue());

                toSend = toSend.Replace("{##NAME##}", Storage.TheUserConfiguration.My_name);

                toSend = toSend.Replace("{##COUNTRY##}", Storage.TheUserConfiguration.My_country);

                toSend = toSend.Replace("{##GRIDSQUARE##}", Storage.TheUserConfiguration.My_gridsquare);

                toSend = toSend.Replace("{##IOTA##}", Storage.TheUserConfiguration.My_iota);

                toSend = toSend.Replace("{##THEOPERATOR##}", Storage.TheUserConfiguration.TheOperator);

                toSend = toSend.Replace("{##RIG##}", Storage.TheUserConfiguration.My_rig);

                toSend = toSend.Replace("{##BRATAVEX##}", Storage.TheUserConfiguration.MyBratavexRef);

                toSend = toSend.Replace("{##CITY##}", Storage.TheUserConfiguration.My_city);

                toSend = toSend.Replace("{##ANTENNA##}", Storage.TheUserConfiguration.My_antenna);

                toSend = toSend.Replace("{#POTA#}", tbPota.Text);

                // The frequency comes from a TextBox named "uiFrequency" on an open form tagged
                // "VFO"; a hidden or missing control gives an empty string. The first VFO-tagged
                // form in OpenForms decides, since afterwards no placeholder is left to replace.
                // With no such form open, the placeholder stays in the text.
                if (toSend.Contains("{##FREQ##}"))   //frequency
                {
                    try
                    {
                        foreach (System.Windows.Forms.Form fm in System.Windows.Forms.Application.OpenForms)
                        {
                            if (fm.Tag != null && fm.Tag.ToString() == "VFO")
                            {
                                var tb = fm.Controls.Find("uiFrequency", true);
                                if (tb != null && tb.Count() > 0 && tb[0].Visible && tb[0].GetType() == typeof(System.Windows.Forms.TextBox))
                                {
                                    toSend = toSend.Replace("{##FREQ##}", ((System.Windows.Forms.TextBox)tb[0]).Text);
                                }
                                else
                                {
                                    toSend = toSend.Replace("{##FREQ##}", string.Empty);
                                }
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        LogWriter.Write(ex);
                    }
                }

                // Same lookup for the mode, reading "txtCurrentMode" without the visibility check.
                if (toSend.Contains("{@@MODE@@}"))   //mode
                {
                    try
                    {
                        foreach (System.Windows.Forms.Form fm in System.Windows.Forms.Application.OpenForms)
                        {
                            if (fm.Tag != null && fm.Tag.ToString() == "VFO")
                            {
                                var tb = fm.Controls.Find("txtCurrentMode", true);
                                if (tb != null && tb.Count() > 0 && tb[0].GetType() == typeof(System.Windows.Forms.TextBox))
                                {
                                    toSend = toSend.Replace("{@@MODE@@}", ((System.Windows.Forms.TextBox)tb[0]).Text);
                                }
                                else
                                {
                                    toSend = toSend.Replace("{@@MODE@@}", string.Empty);
                                }
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        LogWriter.Write(ex);
                    }
                }

                toSend = toSend.ToUpper();

                if (Storage.WinKeyerOpen)
                {
                    // A message of only "{#DOT#}", ignoring padding, does not get sent. It removes the last queued
                    // character instead. With an empty buffer it falls through and is appended as
                    // literal text.
                    if (WinKeyerHardware.CWBuffer.Length > 0 && toSend.Trim() == "{#DOT#}")
                    { //dot won't count
                        WinKeyerHardware.CWBuffer = WinKeyerHardware.CWBuffer.Substring(0, WinKeyerHardware.CWBuffer.Length - 1);
                    }
                    else
                    {
                        // The history gets the trimmed text, while the queued text gets two more
                        // leading spaces on top of any that SendBuffer added. For example, "CQ"
                        // sent while the buffer is non-empty is queued as four spaces followed by
                        // CQ.
                        if (pushToList)
                        {
                            PopulateList(toSend.Trim());
                            toSend = "  " + toSend.ToUpper();
                        }

                        WinKeyerHardware.CWBuffer += toSend;
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Adds a history entry at the top. The description is a UTC timestamp, formatted by the
        /// current culture, plus the text; it is "!NO WINKEY! " plus the text when the keyer is
        /// closed. TheItem holds the raw text that a double-click resends. Empty text is skipped.
        /// While 31 or more entries exist, each insert also removes the bottom one, so the list
        /// settles at 31.
        /// </summary>
        private void PopulateList(string item)
        {
            try
            {
                if (string.IsNullOrEmpty(item)) { return; }
                string desc = string.Empty;
                ObjectForListBox objList = new ObjectForListBox();
                objList.TheItem = item;
                desc = DateTime.UtcNow.ToString() + "   " + item;
                if (!Storage.WinKeyerOpen)
                {
                    desc = "!NO WINKEY! " + item;
                }
                objList.Description = desc;

                if (listBoxHistory.Items.Count <= 30)
                {
                    listBoxHistory.Items.Insert(0, objList);
                }
                else
                {
                    listBoxHistory.Items.Insert(0, objList);
                    try
                    {
                        listBoxHistory.Items.RemoveAt(listBoxHistory.Items.Count - 1);
                    }
                    catch { }
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Parses the clicked button's Tag as the macro number and sends that textBoxMacro. A
        /// non-numeric Tag or a number with no matching box throws and is logged, and an empty
        /// macro sends nothing.
        /// </summary>
        private void bSmacros_Click(object sender, EventArgs e)
        {
            try
            {
                var control = (System.Windows.Forms.Button)sender;
                int number = int.Parse(control.Tag.ToString());

                var tb = (System.Windows.Forms.TextBox)Controls.Find("textBoxMacro" + number.ToString(), true)[0];

                if (!string.IsNullOrEmpty(tb.Text))
                {
                    SendBuffer(tb.Text);
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            SaveMacros();
        }

        /// <summary>
        /// Replaces WkMacros with the ten boxes' text, trimmed and uppercased, before asking for a
        /// file, so the configuration list is updated even if the dialog is cancelled.
        /// FileManagement.WriteTextFileFromList writes the chosen file.
        /// </summary>
        private void SaveMacros()
        {
            try
            {
                Storage.TheUserConfiguration.WkConfiguration.WkMacros = new List<string>();
                for (int i = 1; i <= 10; i++)
                {
                    var tb = (System.Windows.Forms.TextBox)Controls.Find("textBoxMacro" + i.ToString(), true)[0];
                    Storage.TheUserConfiguration.WkConfiguration.WkMacros.Add(tb.Text.Trim().ToUpper());
                }

                try
                {
                    System.Windows.Forms.SaveFileDialog sfd = new System.Windows.Forms.SaveFileDialog();
                    // The dialog starts in a WinKeyer subfolder of the folder from
                    // GalvoTra.Common.Constants and lists only .tmac files; btnImportMacros_Click
                    // uses the same folder and filter.
                    sfd.InitialDirectory = GalvoTra.Common.Constants.Log4OMFolder + @"\WinKeyer";
                    sfd.Filter = "WinKeyer Macro (*.tmac)|*.tmac";
                    if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        new GalvoTra.BL.FileManagement().WriteTextFileFromList(sfd.FileName, Storage.TheUserConfiguration.WkConfiguration.WkMacros);
                    }
                }
                catch (System.Exception ex)
                {
                    LogWriter.Write(ex);
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Leaving uiRstFrom copies its value into the RSTUserControl named "txtModeRSTSentD" on
        /// every open form tagged "VFO". The type check is exact, and an empty value is not
        /// propagated.
        /// </summary>
        private void Widget1_Leave(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(uiRstFrom.GetRSTValue())) { return; }
            try
            {
                foreach (System.Windows.Forms.Form fm in System.Windows.Forms.Application.OpenForms)
                {
                    if (fm.Tag != null && fm.Tag.ToString() == "VFO")
                    {
                        var tb = fm.Controls.Find("txtModeRSTSentD", true);
                        if (tb != null && tb.Count() > 0 && tb[0].GetType() == typeof(RSTUserControl.RSTUserControl))
                        {
                            ((RSTUserControl.RSTUserControl)tb[0]).SetValue(uiRstFrom.GetRSTValue());
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Same propagation for uiRstTo, into the control named "txtModeRSTRcvdD".
        /// </summary>
        private void Widget2_Leave(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(uiRstTo.GetRSTValue())) { return; }
            try
            {
                foreach (System.Windows.Forms.Form fm in System.Windows.Forms.Application.OpenForms)
                {
                    if (fm.Tag != null && fm.Tag.ToString() == "VFO")
                    {
                        var tb = fm.Controls.Find("txtModeRSTRcvdD", true);
                        if (tb != null && tb.Count() > 0 && tb[0].GetType() == typeof(RSTUserControl.RSTUserControl))
                        {
                            ((RSTUserControl.RSTUserControl)tb[0]).SetValue(uiRstTo.GetRSTValue());
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Copies tbPota's text into a visible TextBox named "tbPota" on VFO-tagged forms. Empty
        /// text is not pushed, so clearing this box leaves the other form's value unchanged.
        /// </summary>
        private void tbPOTA_Leave(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(tbPota.Text)) { return; }
            try
            {
                foreach (System.Windows.Forms.Form fm in System.Windows.Forms.Application.OpenForms)
                {
                    if (fm.Tag != null && fm.Tag.ToString() == "VFO")
                    {
                        var tb = fm.Controls.Find("tbPota", true);
                        if (tb != null && tb.Count() > 0 && tb[0].Visible && tb[0].GetType() == typeof(System.Windows.Forms.TextBox))
                        {
                            ((System.Windows.Forms.TextBox)tb[0]).Text = tbPota.Text;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Same propagation for the worked callsign into "TextBoxCallsign" on VFO forms, without
        /// the visibility check.
        /// </summary>
        private void textBoxMyCall_Leave(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(TextBoxCallsign.Text)) { return; }
            try
            {
                foreach (System.Windows.Forms.Form fm in System.Windows.Forms.Application.OpenForms)
                {
                    if (fm.Tag != null && fm.Tag.ToString() == "VFO")
                    {
                        var tb = fm.Controls.Find("TextBoxCallsign", true);
                        if (tb != null && tb.Count() > 0 && tb[0].GetType() == typeof(System.Windows.Forms.TextBox))
                        {
                            ((System.Windows.Forms.TextBox)tb[0]).Text = TextBoxCallsign.Text;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Clears the worked callsign, resets both RST controls and empties the history, then moves
        /// focus to the callsign box. Both button1 (through button2_Click) and Alt+W call it.
        /// </summary>
        private void ResetCallAndExchange()
        {
            try
            {
                TextBoxCallsign.Text = string.Empty;

                uiRstFrom.SetDefaultValue();

                uiRstTo.SetDefaultValue();

                listBoxHistory.Items.Clear();

                TextBoxCallsign.Focus();
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        private void button2_Click(object sender, EventArgs e)
        {
            ResetCallAndExchange();
        }

        /// <summary>
        /// Logs the contact through Storage.AddQso and then clears the history; Alt+Enter does the
        /// same. If AddQso throws, the history is kept.
        /// </summary>
        private void btnSendQSO_Click(object sender, EventArgs e)
        {
            try
            {
                Storage.AddQso();

                listBoxHistory.Items.Clear();
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Resends the selected entry's raw TheItem text as a new message, which adds a fresh entry
        /// at the top of the history.
        /// </summary>
        private void listBoxMacroHistory_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                if (listBoxHistory.SelectedItem != null)
                {
                    SendBuffer(((GalvoTra.BE.ObjectForListBox)listBoxHistory.SelectedItem).TheItem.ToString());
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Returns focus to the typing box after live mode is toggled.
        /// </summary>
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            TextBoxCwSendBuffer.Focus();
        }

        /// <summary>
        /// Also the form's CancelButton, so Escape triggers it. It calls wk_clearbuf, empties the
        /// typing box and always leaves focus on Send.
        /// </summary>
        private void btnEditClear_Click(object sender, EventArgs e)
        {
            try
            {
                WinKeyerHardware.wk_clearbuf();
                TextBoxCwSendBuffer.Text = string.Empty;
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
            finally
            {
                btnSend.Focus();
            }
        }

        /// <summary>
        /// Loads up to ten lines from a .tmac file into textBoxMacro1..10 in order, trimmed and
        /// uppercased. Extra lines are ignored, and with fewer lines the remaining boxes keep their
        /// text. WkMacros stays unchanged until SaveMacros runs.
        /// </summary>
        private void btnImportMacros_Click(object sender, EventArgs e)
        {
            try
            {
                System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
                ofd.InitialDirectory = GalvoTra.Common.Constants.Log4OMFolder + @"\WinKeyer";
                ofd.Filter = "WinKeyer Macro (*.tmac)|*.tmac";
                if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    List<string> ret = new GalvoTra.BL.FileManagement().LoadTextFile(ofd.FileName);
                    for (int i = 1; i <= ret.Count; i++)
                    {
                        if (i > 10) { break; }
                        var tb = (System.Windows.Forms.TextBox)Controls.Find("textBoxMacro" + i.ToString(), true)[0];
                        tb.Text = ret[i - 1].ToString().Trim().ToUpper();
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Called during WinForms auto-scaling. Each factor is multiplied into _scale before the
        /// base scaling runs; for example, factors 1.25 then 1.2 give 1.5.
        /// </summary>
        protected override void ScaleControl(System.Drawing.SizeF factor, System.Windows.Forms.BoundsSpecified specified)
        {
            _scale = new System.Drawing.SizeF(_scale.Width * factor.Width, _scale.Height * factor.Height);
            base.ScaleControl(factor, specified);
        }

        /// <summary>
        /// Walks the control tree depth-first and rescales every SplitContainer's splitter before
        /// descending into its two panels, so nested splitters use the already-rescaled parent.
        /// </summary>
        protected void Fix(System.Windows.Forms.Control c)
        {
            foreach (System.Windows.Forms.Control child in c.Controls)
            {
                if (child is System.Windows.Forms.SplitContainer)
                {
                    var split = (System.Windows.Forms.SplitContainer)child;
                    ResizeSplitContainer(split);

                    Fix(split.Panel1);
                    Fix(split.Panel2);
                }
                else
                {
                    Fix(child);
                }
            }
        }

        /// <summary>
        /// Applies _scale along the split direction: width for vertical splits, height for
        /// horizontal ones. With Panel1 fixed, the splitter distance is scaled, so 200 at 1.5
        /// becomes 300. With Panel2 fixed, the splitter moves back by Panel2's growth: a 100-pixel
        /// Panel2 at 1.5 becomes 150, so the distance drops by 50. Other FixedPanel values are left
        /// alone.
        /// </summary>
        private void ResizeSplitContainer(System.Windows.Forms.SplitContainer split)
        {
            try
            {
                float scale = split.Orientation == System.Windows.Forms.Orientation.Vertical ? _scale.Width : _scale.Height;
                if (split.FixedPanel == System.Windows.Forms.FixedPanel.Panel1)
                {
                    split.SplitterDistance = (int)Math.Round(split.SplitterDistance * scale);
                }
                else if (split.FixedPanel == System.Windows.Forms.FixedPanel.Panel2)
                {
                    int fixedSize = split.Orientation == System.Windows.Forms.Orientation.Vertical ? split.Panel2.ClientSize.Width : split.Panel2.ClientSize.Height;
                    int fixedSizeScaled = (int)(fixedSize * scale);
                    split.SplitterDistance -= fixedSizeScaled - fixedSize;
                }
            }
            catch
            {
                //the sizing of this split control out of range of the parent
            }
        }

        /// <summary>
        /// Shown is raised only the first time the form is displayed, after ScaleControl has
        /// collected the factors, so the splitters are rescaled once even though the form is later
        /// hidden and reshown.
        /// </summary>
        private void WinKeyerUI_Shown(object sender, EventArgs e)
        {
            Fix(this);
        }

        /// <summary>
        /// Disposes the component container, which holds the tooltip, before the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Closing becomes hiding. Settings and the window position are saved, the form is hidden,
        /// and e.Cancel keeps the instance with its handlers and timers alive. An exception is
        /// logged and rethrown.
        /// </summary>
        private void WinKeyerUI_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            try
            {
                SaveConfiguration();
                Storage.TheUserConfiguration.FormPositions.AddLocation(this);
                this.Hide();
                e.Cancel = true;
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                throw;
            }
        }

        /// <summary>
        /// Status callback, subscribed in btnOpenWinkey_Click. Invoke runs the update on the form's
        /// UI thread and blocks the caller until it finishes. Each listed status sets the status
        /// label except BREAKIN, which empties the typing box and moves focus to Send; any other
        /// value changes nothing.
        /// </summary>
        private void WinKeyerHardware_StatusChange(WinKeyerHardware.WinKeyStatusEnum statusCode)
        {
            this.Invoke(new EventHandler(delegate
            {
                try
                {
                    switch (statusCode)
                    {
                        case WinKeyerHardware.WinKeyStatusEnum.Idle:
                            statusLabel.Text = @"Idle";
                            break;

                        case WinKeyerHardware.WinKeyStatusEnum.WAIT:
                            statusLabel.Text = @"Wait";
                            break;

                        case WinKeyerHardware.WinKeyStatusEnum.KEYDOWN:
                            statusLabel.Text = @"Key Down";
                            break;

                        case WinKeyerHardware.WinKeyStatusEnum.BUSY:
                            statusLabel.Text = @"Busy";
                            break;

                        case WinKeyerHardware.WinKeyStatusEnum.BufferAlmostFull:
                            statusLabel.Text = @"Buff Full";
                            break;

                        case WinKeyerHardware.WinKeyStatusEnum.BREAKIN:
                            TextBoxCwSendBuffer.Text = string.Empty;
                            btnSend.Focus();
                            break;
                    }
                }
                catch (System.Exception ex)
                {
                    LogWriter.Write(ex);
                }
            }));
        }

        /// <summary>
        /// Opens the port chosen in cbPorts with the stored configuration, shows the returned text,
        /// then subscribes the three hardware callbacks. If opening throws, no callbacks are
        /// subscribed. Focus moves to the callsign box either way.
        /// </summary>
        private void btnOpenWinkey_Click(object sender, EventArgs e)
        {
            try
            {
                WinKeyerVersion.Text = WinKeyerHardware.OpenWinkey(cbPorts.Text, Storage.TheUserConfiguration.WkConfiguration);
                WinKeyerHardware.SpeedPotUpdatedEvent += WinKeyerHardware_SpeedPotUpdatedEvent;
                WinKeyerHardware.EchoBufferEvent += WinKeyerHardware_EchoBufferEvent;
                WinKeyerHardware.StatusChangeEvent += WinKeyerHardware_StatusChange;
            }
            catch (System.Exception ex)
            {
                LogWriter.Write(ex);
            }
            finally
            {
                TextBoxCallsign.Focus();
            }
        }

        /// <summary>
        /// Closes the keyer and unsubscribes the same three callbacks, so the next open subscribes
        /// each of them once.
        /// </summary>
        private void btnCloseWinkey_Click(object sender, EventArgs e)
        {
            try
            {
                WinKeyerHardware.CloseWinkey();
                WinKeyerHardware.SpeedPotUpdatedEvent -= WinKeyerHardware_SpeedPotUpdatedEvent;
                WinKeyerHardware.EchoBufferEvent -= WinKeyerHardware_EchoBufferEvent;
                WinKeyerHardware.StatusChangeEvent -= WinKeyerHardware_StatusChange;
            }
            catch (System.Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// _doubleClickTimer tick. It files the echoed text in the history (PopulateList skips it
        /// when empty), clears the box, and stops the timer in finally so the timer fires once per
        /// burst of echoes.
        /// </summary>
        private void ClearDoubleClick(object sender, EventArgs e)
        {
            this.Invoke(new EventHandler(delegate
            {
                try
                {
                    PopulateList(txtWpmRealTime.Text);
                    txtWpmRealTime.Text = string.Empty;
                }
                finally
                {
                    _doubleClickTimer.Stop();
                }
            }));
        }

        /// <summary>
        /// _text2CollectTimer tick. Unchecking cbKeyDown raises cbKeyDown_CheckedChanged, which
        /// keys up and stops this timer; if that assignment throws, the key is released directly.
        /// </summary>
        private void CollectTextInput(object sender, EventArgs e)
        {
            this.Invoke(new EventHandler(delegate
            {
                try
                {
                    cbKeyDown.Checked = false;
                }
                catch
                {
                    WinKeyerHardware.wk_keydown(false);
                }
            }));
        }

        /// <summary>
        /// Echo callback. It reads one byte from the keyer, appends it as the character with that
        /// code, then restarts _doubleClickTimer, so the collected text is filed five seconds after
        /// the last echo.
        /// </summary>
        private void WinKeyerHardware_EchoBufferEvent()
        {
            this.Invoke(new EventHandler(delegate
            {
                try
                {
                    byte decodedByte = WinKeyerHardware.wk_getEcho();
                    txtWpmRealTime.Text += Convert.ToChar(decodedByte).ToString();
                }
                catch (Exception ex)
                {
                    LogWriter.Write(ex);
                }
                finally
                {
                    _doubleClickTimer.Stop();
                    _doubleClickTimer.Start();
                }
            }));
        }

        /// <summary>
        /// Speed-pot callback. Unless cbPotWpmLock is checked, the reading becomes numPotWPM.Value,
        /// which raises NumPotWPM_ValueChanged and so stores WK_Speed and sends it back through
        /// wk_setwpm. A reading outside 5..120 makes the setter throw, and the catch then sets 99.
        /// </summary>
        private void WinKeyerHardware_SpeedPotUpdatedEvent(int wpm)
        {
            this.Invoke(new EventHandler(delegate
            {
                try
                {
                    if (!cbPotWpmLock.Checked)
                    {
                        numPotWPM.Value = wpm;
                    }
                }
                catch (System.Exception ex)
                {
                    LogWriter.Write(ex);
                    numPotWPM.Value = 99;
                }
            }));
        }

        /// <summary>
        /// Log-side callsign update. It is uppercased and trimmed, and a null callsign throws and
        /// is only logged.
        /// </summary>
        private void UpdateCallsignFromLog(string callsign)
        {
            try
            {
                TextBoxCallsign.Text = callsign.ToUpper().Trim();
            }
            catch (System.Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Stores the chosen port right away; SaveConfiguration stores cbPorts.Text again on close.
        /// </summary>
        private void CbPorts_SelectedIndexChanged(object sender, EventArgs e)
        {
            Storage.TheUserConfiguration.WkConfiguration.ComPort = cbPorts.Text;
        }

        /// <summary>
        /// Shared handler for the keying radio buttons and mode checkboxes. A radio switch raises
        /// CheckedChanged on both the old and the new button, and returning on the unchecked one
        /// sends the mode only once. For the three DTR/PTT choices the pin byte is also sent, since
        /// SetBits changed its bits 6 and 7. The finally block refreshes the speed displays even if
        /// sending fails.
        /// </summary>
        private void WinKeyerModeEvent(object sender, EventArgs e)
        {
            try
            {
                if (sender.GetType() == typeof(System.Windows.Forms.RadioButton))
                {
                    if (!((System.Windows.Forms.RadioButton)sender).Checked) { return; }
                }

                int mode = SetBits();

                if (Storage.WinKeyerOpen)
                {
                    WinKeyerHardware.wk_setmode(Convert.ToByte(mode));
                    if (rbWinKeyerPTT.Checked || rbWinKeyerTKDTR.Checked || rbWinKeyerAutoDTR.Checked)
                    {
                        WinKeyerHardware.wk_pincfg(Storage.TheUserConfiguration.WkConfiguration.WK_PinCfg);
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
            finally
            {
                txtWpmRealTime.Visible = checkBoxWinKey6.Checked || checkBoxWinKey3.Checked;
                lblWpm.Visible = checkBoxWinKey6.Checked || checkBoxWinKey3.Checked;
                lblPotWpmSpeed.Visible = !checkBoxWinKey6.Checked && !checkBoxWinKey3.Checked;
            }
        }

        /// <summary>
        /// Rebuilds WK_ModeReg from the controls. Bits 0 to 3, 6 and 7 follow the checkboxes, with
        /// bit 7 inverted. Bits 4 and 5 are cleared and then set from the keying radio buttons:
        /// Auto sets both (0x30), StraightKey sets bit 4 (0x10), the DTR/PTT choices set bit 5
        /// (0x20), and rbWinKeyerTK sets neither. Example: TK with checkBoxWinKey2, 3, 6 and 7
        /// checked gives 2 + 4 + 64 = 70.
        /// </summary>
        private int SetBits()
        {
            int mode = Convert.ToInt32(Storage.TheUserConfiguration.WkConfiguration.WK_ModeReg);
            mode = Functions.ToggleBit(mode, 7, !checkBoxWinKey7.Checked);  //idle pot
            mode = Functions.ToggleBit(mode, 3, checkBoxWinKey4.Checked);   //paddle null
            mode = Functions.ToggleBit(mode, 1, checkBoxWinKey2.Checked);   //autospace
            mode = Functions.ToggleBit(mode, 0, checkBoxWinKey1.Checked);   //contest mode
            mode = Functions.ToggleBit(mode, 6, checkBoxWinKey6.Checked);   //pot wpm
            mode = Functions.ToggleBit(mode, 2, checkBoxWinKey3.Checked);   //disable wordspace

            mode = Functions.UnsetBit(mode, 4);
            mode = Functions.UnsetBit(mode, 5);

            if (rbWinKeyerAuto.Checked)
            {
                mode = Functions.SetBit(mode, 4);
                mode = Functions.SetBit(mode, 5);
            }

            if (rbWinKeyerStraightKey.Checked)
            {
                mode = Functions.SetBit(mode, 4);
            }

            // These choices also rewrite pin bits 7 and 6 in WK_PinCfg, so the stored pin byte
            // agrees with the selected radio button.
            if (rbWinKeyerPTT.Checked || rbWinKeyerTKDTR.Checked || rbWinKeyerAutoDTR.Checked)
            {
                mode = Functions.SetBit(mode, 5);
                int pinCfg = Convert.ToInt32(Storage.TheUserConfiguration.WkConfiguration.WK_PinCfg);
                pinCfg = Functions.ToggleBit(pinCfg, 7, rbWinKeyerTKDTR.Checked);
                pinCfg = Functions.ToggleBit(pinCfg, 6, rbWinKeyerPTT.Checked);
                Storage.TheUserConfiguration.WkConfiguration.WK_PinCfg = Convert.ToByte(pinCfg);
            }

            Storage.TheUserConfiguration.WkConfiguration.WK_ModeReg = Convert.ToByte(mode);
            return Storage.TheUserConfiguration.WkConfiguration.WK_ModeReg;
        }

        /// <summary>
        /// Shared handler for the paddle options and cbWpmCalc. Like WinKeyerModeEvent it ignores
        /// the radio button being unchecked, then sends the rebuilt pin byte when the keyer is
        /// open.
        /// </summary>
        private void PinConfigEvent(object sender, EventArgs e)
        {
            try
            {
                if (sender.GetType() == typeof(System.Windows.Forms.RadioButton))
                {
                    if (!((System.Windows.Forms.RadioButton)sender).Checked) { return; }
                }
                int pincfg = SetPincfgBits();
                if (Storage.WinKeyerOpen)
                {
                    WinKeyerHardware.wk_pincfg(Convert.ToByte(pincfg));
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Rebuilds WK_PinCfg: bits 0 to 3 from the paddle controls, bits 6 and 7 from
        /// rbWinKeyerPTT and rbWinKeyerTKDTR, and bits 4 and 5 from cbWpmCalc's index (0 neither, 1
        /// bit 4, 2 bit 5, 3 both). Index -1 leaves bits 4 and 5 as stored. On an exception the
        /// stored byte is returned unchanged.
        /// </summary>
        private int SetPincfgBits()
        {
            try
            {
                int set = Convert.ToInt32(Storage.TheUserConfiguration.WkConfiguration.WK_PinCfg);
                set = Functions.ToggleBit(set, 0, cbNoDotDash.Checked); //dits and dahs
                set = Functions.ToggleBit(set, 1, cbPaddleSwap.Checked);    //paddle swap
                set = Functions.ToggleBit(set, 2, rbPaddleKeyer.Checked);   //use paddle
                set = Functions.ToggleBit(set, 3, rbBugKeyer.Checked);  //use bug key
                set = Functions.ToggleBit(set, 6, rbWinKeyerPTT.Checked);  //ptt
                set = Functions.ToggleBit(set, 7, rbWinKeyerTKDTR.Checked);  //key on dtr
                switch (cbWpmCalc.SelectedIndex)
                {
                    case 0:
                        set = Functions.ToggleBit(set, 4, false);  //No calcultion sent to WinKey
                        set = Functions.ToggleBit(set, 5, false);
                        break;
                    case 1:
                        set = Functions.ToggleBit(set, 4, true);  //5 Character word with straight key after release
                        set = Functions.ToggleBit(set, 5, false);
                        break;
                    case 2:
                        set = Functions.ToggleBit(set, 4, false);
                        set = Functions.ToggleBit(set, 5, true);
                        break;
                    case 3:
                        set = Functions.ToggleBit(set, 4, true);
                        set = Functions.ToggleBit(set, 5, true);
                        break;
                }

                Storage.TheUserConfiguration.WkConfiguration.WK_PinCfg = Convert.ToByte(set);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
            return Storage.TheUserConfiguration.WkConfiguration.WK_PinCfg;
        }

        /// <summary>
        /// This and the following settings handlers store the value first, so the configuration
        /// stays current while the keyer is closed, and send it only when Storage.WinKeyerOpen is
        /// true.
        /// </summary>
        private void numWkFarns_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                Storage.TheUserConfiguration.WkConfiguration.WK_Farns = Convert.ToByte(numWkFarns.Value);
                if (Storage.WinKeyerOpen)
                {
                    WinKeyerHardware.wk_setfarns(Storage.TheUserConfiguration.WkConfiguration.WK_Farns);
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        private void numWkWeight_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                Storage.TheUserConfiguration.WkConfiguration.WK_Weight = Convert.ToByte(numWkWeight.Value);
                if (Storage.WinKeyerOpen)
                {
                    WinKeyerHardware.wk_weight(Storage.TheUserConfiguration.WkConfiguration.WK_Weight);
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        private void numWkSampAdj_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                Storage.TheUserConfiguration.WkConfiguration.WK_SampAdj = Convert.ToByte(numWkSampAdj.Value);
                if (Storage.WinKeyerOpen)
                {
                    WinKeyerHardware.wk_sampadj(Storage.TheUserConfiguration.WkConfiguration.WK_SampAdj);
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Uses the same text-to-byte table as SaveConfiguration. Unknown text keeps the previous
        /// byte, which is then sent again if the keyer is open.
        /// </summary>
        private void cbSideTone_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                string desiredSidetone = cbSideTone.Text;
                switch (desiredSidetone)
                {
                    case "500hz":
                        Storage.TheUserConfiguration.WkConfiguration.WK_Sidetone = 0x0a;
                        break;
                    case "562hz":
                        Storage.TheUserConfiguration.WkConfiguration.WK_Sidetone = 0x09;
                        break;
                    case "625hz":
                        Storage.TheUserConfiguration.WkConfiguration.WK_Sidetone = 0x08;
                        break;
                    case "694hz":
                        Storage.TheUserConfiguration.WkConfiguration.WK_Sidetone = 0x07;
                        break;
                    case "750hz":
                        Storage.TheUserConfiguration.WkConfiguration.WK_Sidetone = 0x06;
                        break;
                    case "800hz":
                        Storage.TheUserConfiguration.WkConfiguration.WK_Sidetone = 0x05;
                        break;
                    case "893hz":
                        Storage.TheUserConfiguration.WkConfiguration.WK_Sidetone = 0x04;
                        break;
                    case "1000hz":
                        Storage.TheUserConfiguration.WkConfiguration.WK_Sidetone = 0x03;
                        break;
                    case "1125hz":
                        Storage.TheUserConfiguration.WkConfiguration.WK_Sidetone = 0x02;
                        break;
                    case "1250hz":
                        Storage.TheUserConfiguration.WkConfiguration.WK_Sidetone = 0x01;
                        break;
                }
                if (Storage.WinKeyerOpen)
                {
                    WinKeyerHardware.wk_sidetone(Storage.TheUserConfiguration.WkConfiguration.WK_Sidetone);
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Tail and lead-in go out together through wk_ptt_leadtail, so changing either one resends
        /// both stored values.
        /// </summary>
        private void numTail_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                Storage.TheUserConfiguration.WkConfiguration.WK_Tail = Convert.ToByte(numTail.Value);
                if (Storage.WinKeyerOpen)
                {
                    WinKeyerHardware.wk_ptt_leadtail(Storage.TheUserConfiguration.WkConfiguration.WK_LeadIn, Storage.TheUserConfiguration.WkConfiguration.WK_Tail);
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        private void numWkDitDahRatio_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                Storage.TheUserConfiguration.WkConfiguration.WK_DitDahRatio = Convert.ToByte(numWkDitDahRatio.Value);
                if (Storage.WinKeyerOpen)
                {
                    WinKeyerHardware.wk_ditdah_ratio(Storage.TheUserConfiguration.WkConfiguration.WK_DitDahRatio);
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        private void TextBoxLeadIn_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                Storage.TheUserConfiguration.WkConfiguration.WK_LeadIn = Convert.ToByte(TextBoxLeadIn.Value);
                if (Storage.WinKeyerOpen)
                {
                    WinKeyerHardware.wk_ptt_leadtail(Storage.TheUserConfiguration.WkConfiguration.WK_LeadIn, Storage.TheUserConfiguration.WkConfiguration.WK_Tail);
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        private void numWkKcomp_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                Storage.TheUserConfiguration.WkConfiguration.WK_Kcomp = Convert.ToByte(numWkKcomp.Value);
                if (Storage.WinKeyerOpen)
                {
                    WinKeyerHardware.wk_kcomp(Storage.TheUserConfiguration.WkConfiguration.WK_Kcomp);
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Keeps min at or below max; equal values pass. If the new max is below the min, the min
        /// is set to max - 1 and this handler returns without storing the max. That assignment
        /// raises numPotMin_ValueChanged, which stores the new min and sends it with the stored
        /// WK_WpmMax. For example, min 25 and max lowered to 20 gives min 19. The control ranges
        /// keep max - 1 legal: numPotMax starts at 6 and numPotMin at 5.
        /// </summary>
        private void numPotMax_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                //max must be greater than the min
                if (numPotMin.Value > numPotMax.Value)
                {
                    //move the other end of the slider to make sure it's smaller than max
                    numPotMin.Value = numPotMax.Value - 1;
                    return;
                }

                Storage.TheUserConfiguration.WkConfiguration.WK_WpmMax = Convert.ToByte(numPotMax.Value);
                if (Storage.WinKeyerOpen)
                {
                    WinKeyerHardware.wk_wpm_range(Storage.TheUserConfiguration.WkConfiguration.WK_WpmMin, Storage.TheUserConfiguration.WkConfiguration.WK_WpmMax);
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Mirror of numPotMax_ValueChanged: a min above the max pushes the max to min + 1, and
        /// that handler stores and sends. numPotMin stops at 98 and numPotMax at 99, so min + 1 is
        /// always allowed.
        /// </summary>
        private void numPotMin_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                //min must be smaller than the max
                if (numPotMax.Value < numPotMin.Value)
                {
                    //move the other end of the slider to make sure it's greater than min
                    numPotMax.Value = numPotMin.Value + 1;
                    return;
                }

                Storage.TheUserConfiguration.WkConfiguration.WK_WpmMin = Convert.ToByte(numPotMin.Value);
                if (Storage.WinKeyerOpen)
                {
                    WinKeyerHardware.wk_wpm_range(Storage.TheUserConfiguration.WkConfiguration.WK_WpmMin, Storage.TheUserConfiguration.WkConfiguration.WK_WpmMax);
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Also reached from the speed-pot callback and from PageUp/PageDown, so each of those
        /// speed changes is stored and sent as well.
        /// </summary>
        private void NumPotWPM_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                Storage.TheUserConfiguration.WkConfiguration.WK_Speed = Convert.ToByte(numPotWPM.Value);
                if (Storage.WinKeyerOpen)
                {
                    WinKeyerHardware.wk_setwpm(Storage.TheUserConfiguration.WkConfiguration.WK_Speed);
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Holds the key down while checked and starts the 20-second _text2CollectTimer; unchecking
        /// keys up and stops the timer. If anything throws, the key is released. The status handler
        /// enables this box only while the keyer is open.
        /// </summary>
        private void cbKeyDown_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                WinKeyerHardware.wk_keydown(cbKeyDown.Checked);
                if (cbKeyDown.Checked)
                {
                    _text2CollectTimer.Start();
                }
                else
                {
                    _text2CollectTimer.Stop();
                }
            }
            catch
            {
                WinKeyerHardware.wk_keydown(false);
            }
        }

        /// <summary>
        /// Applied immediately; SaveConfiguration stores the checkbox as KeepOnTop.
        /// </summary>
        private void checkBoxTopMost_CheckedChanged(object sender, EventArgs e)
        {
            TopMost = checkBoxTopMost.Checked;
        }

        /// <summary>
        /// Form-wide shortcuts; KeyPreview is set, so they run before the focused control sees the
        /// key. PageUp/PageDown step numPotWPM within its range, F1..F10 send textBoxMacro1..10 by
        /// field, Alt+1..3 select tabs, Alt+W resets the contact, Alt+Enter logs it and Alt+S acts
        /// like Send. The modifiers must be exactly Alt, and exceptions are swallowed.
        /// </summary>
        private void WinKeyerUI_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            try
            {
                switch (e.KeyCode)
                {
                    case System.Windows.Forms.Keys.PageUp:
                        if (numPotWPM.Value < numPotWPM.Maximum)
                        {
                            numPotWPM.Value++;
                        }

                        break;

                    case System.Windows.Forms.Keys.PageDown:
                        if (numPotWPM.Value > numPotWPM.Minimum)
                        {
                            numPotWPM.Value--;
                        }

                        break;

                    //send preset
                    case System.Windows.Forms.Keys.F1:
                        SendBuffer(textBoxMacro1.Text);
                        e.SuppressKeyPress = true;
                        break;

                    //send preset
                    case System.Windows.Forms.Keys.F2:
                        SendBuffer(textBoxMacro2.Text);
                        e.SuppressKeyPress = true;
                        break;

                    //send preset
                    case System.Windows.Forms.Keys.F3:
                        SendBuffer(textBoxMacro3.Text);
                        e.SuppressKeyPress = true;
                        break;

                    //send preset
                    case System.Windows.Forms.Keys.F4:
                        SendBuffer(textBoxMacro4.Text);
                        e.SuppressKeyPress = true;
                        break;

                    //send preset
                    case System.Windows.Forms.Keys.F5:
                        SendBuffer(textBoxMacro5.Text);
                        e.SuppressKeyPress = true;
                        break;

                    //send preset
                    case System.Windows.Forms.Keys.F6:
                        SendBuffer(textBoxMacro6.Text);
                        e.SuppressKeyPress = true;
                        break;

                    //send preset
                    case System.Windows.Forms.Keys.F7:
                        SendBuffer(textBoxMacro7.Text);
                        e.SuppressKeyPress = true;
                        break;

                    //send preset
                    case System.Windows.Forms.Keys.F8:
                        SendBuffer(textBoxMacro8.Text);
                        e.SuppressKeyPress = true;
                        break;

                    //send preset
                    case System.Windows.Forms.Keys.F9:
                        SendBuffer(textBoxMacro9.Text);
                        e.SuppressKeyPress = true;

                        break;

                    //send preset
                    case System.Windows.Forms.Keys.F10:
                        SendBuffer(textBoxMacro10.Text);
                        e.SuppressKeyPress = true;
                        break;

                    //select tab 1
                    case System.Windows.Forms.Keys.D1:
                        if (e.Modifiers == System.Windows.Forms.Keys.Alt)
                        {
                            TabControl1.SelectedIndex = 0;
                            e.SuppressKeyPress = true;
                        }

                        break;

                    //select tab 2
                    case System.Windows.Forms.Keys.D2:
                        if (e.Modifiers == System.Windows.Forms.Keys.Alt)
                        {
                            TabControl1.SelectedIndex = 1;
                            e.SuppressKeyPress = true;
                        }

                        break;

                    //select tab 3
                    case System.Windows.Forms.Keys.D3:
                        if (e.Modifiers == System.Windows.Forms.Keys.Alt)
                        {
                            TabControl1.SelectedIndex = 2;
                            e.SuppressKeyPress = true;
                        }

                        break;

                    //reset call and exchange
                    case System.Windows.Forms.Keys.W:
                        // Unlike the function keys and tab shortcuts, Alt+W, Alt+Enter and Alt+S
                        // do not set SuppressKeyPress.
                        if (e.Modifiers == System.Windows.Forms.Keys.Alt)
                        {
                            ResetCallAndExchange();
                        }

                        break;

                    //save qso
                    case System.Windows.Forms.Keys.Return:
                        if (e.Modifiers == System.Windows.Forms.Keys.Alt)
                        {
                            Storage.AddQso();
                            listBoxHistory.Items.Clear();
                        }

                        break;

                    //send buffer
                    case System.Windows.Forms.Keys.S:
                        if (e.Modifiers == System.Windows.Forms.Keys.Alt)
                        {
                            SendBuffer();
                        }

                        break;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Enabled only while the keyer is open, through the status handler in Form1_Load.
        /// </summary>
        private void BtnWkReset_Click(object sender, EventArgs e)
        {
            WinKeyerHardware.wk_reset();
        }

        /// <summary>
        /// Builds and lays out all controls, applies resource texts and sizes, and sets the
        /// starting state: rbWinKeyerTK, rbPaddleKeyer, cbPaddleSwap and checkBoxWinKey2, 3, 6 and
        /// 7 are checked, and the speed is 20 within 5..120. It wires the fixed event handlers,
        /// while most settings handlers are attached later by CheckBoxesFromVisible. It names
        /// uiRstFrom and uiRstTo after the VFO controls and sets btnSend as AcceptButton and
        /// btnEditClear as CancelButton.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WinKeyerUI));
            this.MinimumWinkeyerRev = new System.Windows.Forms.SplitContainer();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.lblPotWpmSpeed = new System.Windows.Forms.Label();
            this.lblFullBuff = new System.Windows.Forms.Label();
            this.lblWpm = new System.Windows.Forms.Label();
            this.TextBoxCwSendBuffer = new System.Windows.Forms.TextBox();
            this.txtWpmRealTime = new System.Windows.Forms.TextBox();
            this.btnSend = new System.Windows.Forms.Button();
            this.btnEditClear = new System.Windows.Forms.Button();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.TabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.btnSendQSO = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.tbPota = new System.Windows.Forms.TextBox();
            this.lblPota = new System.Windows.Forms.Label();
            this.uiRstFrom = new RSTUserControl.RSTUserControl();
            this.uiRstTo = new RSTUserControl.RSTUserControl();
            this.lblRxTu = new System.Windows.Forms.Label();
            this.lblTxTu = new System.Windows.Forms.Label();
            this.listBoxHistory = new System.Windows.Forms.ListBox();
            this.TextBoxCallsign = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.bS10 = new System.Windows.Forms.Button();
            this.bSmacroF1 = new System.Windows.Forms.Button();
            this.bSmacroF2 = new System.Windows.Forms.Button();
            this.bSmacroF3 = new System.Windows.Forms.Button();
            this.bSmacroF4 = new System.Windows.Forms.Button();
            this.bSmacroF5 = new System.Windows.Forms.Button();
            this.bSmacroF6 = new System.Windows.Forms.Button();
            this.bSmacroF7 = new System.Windows.Forms.Button();
            this.bSmacroF8 = new System.Windows.Forms.Button();
            this.bSmacroF9 = new System.Windows.Forms.Button();
            this.bSmacroF10 = new System.Windows.Forms.Button();
            this.textBoxMacro10 = new System.Windows.Forms.TextBox();
            this.Label2 = new System.Windows.Forms.Label();
            this.textBoxMacro9 = new System.Windows.Forms.TextBox();
            this.Label3 = new System.Windows.Forms.Label();
            this.textBoxMacro8 = new System.Windows.Forms.TextBox();
            this.Label4 = new System.Windows.Forms.Label();
            this.textBoxMacro7 = new System.Windows.Forms.TextBox();
            this.Label5 = new System.Windows.Forms.Label();
            this.textBoxMacro6 = new System.Windows.Forms.TextBox();
            this.Label6 = new System.Windows.Forms.Label();
            this.textBoxMacro5 = new System.Windows.Forms.TextBox();
            this.Label7 = new System.Windows.Forms.Label();
            this.textBoxMacro4 = new System.Windows.Forms.TextBox();
            this.Label8 = new System.Windows.Forms.Label();
            this.textBoxMacro3 = new System.Windows.Forms.TextBox();
            this.Label9 = new System.Windows.Forms.Label();
            this.textBoxMacro2 = new System.Windows.Forms.TextBox();
            this.Label10 = new System.Windows.Forms.Label();
            this.textBoxMacro1 = new System.Windows.Forms.TextBox();
            this.Label11 = new System.Windows.Forms.Label();
            this.button3 = new System.Windows.Forms.Button();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.label24 = new System.Windows.Forms.Label();
            this.numWkSampAdj = new System.Windows.Forms.NumericUpDown();
            this.cbSideTone = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label25 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.btnWkReset = new System.Windows.Forms.Button();
            this.numWkKcomp = new System.Windows.Forms.NumericUpDown();
            this.label10 = new System.Windows.Forms.Label();
            this.cbWpmCalc = new System.Windows.Forms.ComboBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.cbPaddleSwap = new System.Windows.Forms.CheckBox();
            this.cbNoDotDash = new System.Windows.Forms.CheckBox();
            this.rbBugKeyer = new System.Windows.Forms.RadioButton();
            this.rbPaddleKeyer = new System.Windows.Forms.RadioButton();
            this.label4 = new System.Windows.Forms.Label();
            this.numWkFarns = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1337 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.checkBoxWinKey3 = new System.Windows.Forms.CheckBox();
            this.rbWinKeyerPTT = new System.Windows.Forms.RadioButton();
            this.checkBoxWinKey6 = new System.Windows.Forms.CheckBox();
            this.rbWinKeyerTKDTR = new System.Windows.Forms.RadioButton();
            this.checkBoxWinKey7 = new System.Windows.Forms.CheckBox();
            this.rbWinKeyerAuto = new System.Windows.Forms.RadioButton();
            this.checkBoxWinKey1 = new System.Windows.Forms.CheckBox();
            this.rbWinKeyerAutoDTR = new System.Windows.Forms.RadioButton();
            this.checkBoxWinKey2 = new System.Windows.Forms.CheckBox();
            this.rbWinKeyerTK = new System.Windows.Forms.RadioButton();
            this.checkBoxWinKey4 = new System.Windows.Forms.CheckBox();
            this.rbWinKeyerStraightKey = new System.Windows.Forms.RadioButton();
            this.label12 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.numWkWeight = new System.Windows.Forms.NumericUpDown();
            this.cbPorts = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.numWkDitDahRatio = new System.Windows.Forms.NumericUpDown();
            this.TextBoxLeadIn = new System.Windows.Forms.NumericUpDown();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.numTail = new System.Windows.Forms.NumericUpDown();
            this.btnRescanComPorts = new System.Windows.Forms.Button();
            this.tabPageAdvanced = new System.Windows.Forms.TabPage();
            this.textBoxAdvanced = new System.Windows.Forms.TextBox();
            this.cbKeyDown = new System.Windows.Forms.CheckBox();
            this.checkBoxTopMost = new System.Windows.Forms.CheckBox();
            this.cbPotWpmLock = new System.Windows.Forms.CheckBox();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.WinKeyerVersion = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel2 = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.btnCloseWinkey = new System.Windows.Forms.Button();
            this.btnOpenWinkey = new System.Windows.Forms.Button();
            this.label26 = new System.Windows.Forms.Label();
            this.numPotWPM = new System.Windows.Forms.NumericUpDown();
            this.numPotMin = new System.Windows.Forms.NumericUpDown();
            this.lblCqSpeedLabel = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.numPotMax = new System.Windows.Forms.NumericUpDown();
            this.toolTipKeyUpFldigi = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.MinimumWinkeyerRev)).BeginInit();
            this.MinimumWinkeyerRev.Panel1.SuspendLayout();
            this.MinimumWinkeyerRev.Panel2.SuspendLayout();
            this.MinimumWinkeyerRev.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.TabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tabPage3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numWkSampAdj)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numWkKcomp)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numWkFarns)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numWkWeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numWkDitDahRatio)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextBoxLeadIn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numTail)).BeginInit();
            this.tabPageAdvanced.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numPotWPM)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numPotMin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numPotMax)).BeginInit();
            this.SuspendLayout();
            // 
            // MinimumWinkeyerRev
            // 
            resources.ApplyResources(this.MinimumWinkeyerRev, "MinimumWinkeyerRev");
            this.MinimumWinkeyerRev.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.MinimumWinkeyerRev.Name = "MinimumWinkeyerRev";
            // 
            // MinimumWinkeyerRev.Panel1
            // 
            this.MinimumWinkeyerRev.Panel1.Controls.Add(this.splitContainer1);
            // 
            // MinimumWinkeyerRev.Panel2
            // 
            this.MinimumWinkeyerRev.Panel2.BackColor = System.Drawing.Color.WhiteSmoke;
            this.MinimumWinkeyerRev.Panel2.Controls.Add(this.cbKeyDown);
            this.MinimumWinkeyerRev.Panel2.Controls.Add(this.checkBoxTopMost);
            this.MinimumWinkeyerRev.Panel2.Controls.Add(this.cbPotWpmLock);
            this.MinimumWinkeyerRev.Panel2.Controls.Add(this.statusStrip1);
            this.MinimumWinkeyerRev.Panel2.Controls.Add(this.btnCloseWinkey);
            this.MinimumWinkeyerRev.Panel2.Controls.Add(this.btnOpenWinkey);
            this.MinimumWinkeyerRev.Panel2.Controls.Add(this.label26);
            this.MinimumWinkeyerRev.Panel2.Controls.Add(this.numPotWPM);
            this.MinimumWinkeyerRev.Panel2.Controls.Add(this.numPotMin);
            this.MinimumWinkeyerRev.Panel2.Controls.Add(this.lblCqSpeedLabel);
            this.MinimumWinkeyerRev.Panel2.Controls.Add(this.label14);
            this.MinimumWinkeyerRev.Panel2.Controls.Add(this.numPotMax);
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.splitContainer1.Panel1.Controls.Add(this.lblPotWpmSpeed);
            this.splitContainer1.Panel1.Controls.Add(this.lblFullBuff);
            this.splitContainer1.Panel1.Controls.Add(this.lblWpm);
            this.splitContainer1.Panel1.Controls.Add(this.TextBoxCwSendBuffer);
            this.splitContainer1.Panel1.Controls.Add(this.txtWpmRealTime);
            this.splitContainer1.Panel1.Controls.Add(this.btnSend);
            this.splitContainer1.Panel1.Controls.Add(this.btnEditClear);
            this.splitContainer1.Panel1.Controls.Add(this.checkBox1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.TabControl1);
            // 
            // lblPotWpmSpeed
            // 
            resources.ApplyResources(this.lblPotWpmSpeed, "lblPotWpmSpeed");
            this.lblPotWpmSpeed.BackColor = System.Drawing.Color.Gainsboro;
            this.lblPotWpmSpeed.ForeColor = System.Drawing.Color.Red;
            this.lblPotWpmSpeed.Name = "lblPotWpmSpeed";
            // 
            // lblFullBuff
            // 
            resources.ApplyResources(this.lblFullBuff, "lblFullBuff");
            this.lblFullBuff.Name = "lblFullBuff";
            // 
            // lblWpm
            // 
            resources.ApplyResources(this.lblWpm, "lblWpm");
            this.lblWpm.Name = "lblWpm";
            // 
            // TextBoxCwSendBuffer
            // 
            this.TextBoxCwSendBuffer.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            resources.ApplyResources(this.TextBoxCwSendBuffer, "textBoxMacro");
            this.TextBoxCwSendBuffer.Name = "textBoxMacro";
            this.TextBoxCwSendBuffer.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxTextToSend_KeyPress);
            // 
            // txtWpmRealTime
            // 
            this.txtWpmRealTime.BackColor = System.Drawing.SystemColors.InactiveBorder;
            resources.ApplyResources(this.txtWpmRealTime, "txtWpmRealTime");
            this.txtWpmRealTime.Name = "txtWpmRealTime";
            // 
            // btnSend
            // 
            this.btnSend.BackgroundImage = (System.Drawing.Image)global::ResourceImages.ButtonKeyboard();
            resources.ApplyResources(this.btnSend, "btnSend");
            this.btnSend.Name = "btnSend";
            this.toolTipKeyUpFldigi.SetToolTip(this.btnSend, resources.GetString("btnSend.ToolTip"));
            this.btnSend.UseVisualStyleBackColor = true;
            this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
            // 
            // btnEditClear
            // 
            this.btnEditClear.BackgroundImage = (System.Drawing.Image)global::ResourceImages.EraserIcon();
            resources.ApplyResources(this.btnEditClear, "btnEditClear");
            this.btnEditClear.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnEditClear.Name = "btnEditClear";
            this.btnEditClear.UseVisualStyleBackColor = true;
            this.btnEditClear.Click += new System.EventHandler(this.btnEditClear_Click);
            // 
            // checkBox1
            // 
            resources.ApplyResources(this.checkBox1, "checkBox1");
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.TabStop = false;
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // TabControl1
            // 
            this.TabControl1.Controls.Add(this.tabPage1);
            this.TabControl1.Controls.Add(this.tabPage2);
            this.TabControl1.Controls.Add(this.tabPage3);
            this.TabControl1.Controls.Add(this.tabPageAdvanced);
            resources.ApplyResources(this.TabControl1, "TabControl1");
            this.TabControl1.Name = "TabControl1";
            this.TabControl1.SelectedIndex = 0;
            // 
            // tabPage1
            // 
            this.tabPage1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.tabPage1.Controls.Add(this.btnSendQSO);
            this.tabPage1.Controls.Add(this.button1);
            this.tabPage1.Controls.Add(this.tbPota);
            this.tabPage1.Controls.Add(this.lblPota);
            this.tabPage1.Controls.Add(this.uiRstFrom);
            this.tabPage1.Controls.Add(this.uiRstTo);
            this.tabPage1.Controls.Add(this.lblRxTu);
            this.tabPage1.Controls.Add(this.lblTxTu);
            this.tabPage1.Controls.Add(this.listBoxHistory);
            this.tabPage1.Controls.Add(this.TextBoxCallsign);
            this.tabPage1.Controls.Add(this.label1);
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Name = "tabPage1";
            // 
            // btnSendQSO
            // 
            resources.ApplyResources(this.btnSendQSO, "btnSendQSO");
            this.btnSendQSO.Name = "btnSendQSO";
            this.toolTipKeyUpFldigi.SetToolTip(this.btnSendQSO, resources.GetString("btnSendQSO.ToolTip"));
            this.btnSendQSO.UseVisualStyleBackColor = true;
            this.btnSendQSO.Click += new System.EventHandler(this.btnSendQSO_Click);
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button2_Click);
            // 
            // tbPota
            // 
            this.tbPota.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            resources.ApplyResources(this.tbPota, "tbPota");
            this.tbPota.Name = "tbPota";
            this.tbPota.Leave += new System.EventHandler(this.tbPOTA_Leave);
            // 
            // lblPota
            // 
            resources.ApplyResources(this.lblPota, "lblPota");
            this.lblPota.Name = "lblPota";
            // 
            // uiRstFrom
            // 
            this.uiRstFrom.DefaultValue = "";
            resources.ApplyResources(this.uiRstFrom, "txtModeRSTSentD");
            this.uiRstFrom.Name = "txtModeRSTSentD";
            this.uiRstFrom.Leave += new System.EventHandler(this.Widget1_Leave);
            // 
            // uiRstTo
            // 
            this.uiRstTo.DefaultValue = "";
            resources.ApplyResources(this.uiRstTo, "txtModeRSTRcvdD");
            this.uiRstTo.Name = "txtModeRSTRcvdD";
            this.uiRstTo.Leave += new System.EventHandler(this.Widget2_Leave);
            // 
            // lblRxTu
            // 
            resources.ApplyResources(this.lblRxTu, "lblRxTu");
            this.lblRxTu.Name = "lblRxTu";
            // 
            // lblTxTu
            // 
            resources.ApplyResources(this.lblTxTu, "lblTxTu");
            this.lblTxTu.Name = "lblTxTu";
            // 
            // listBoxHistory
            // 
            this.listBoxHistory.BackColor = System.Drawing.Color.Gainsboro;
            this.listBoxHistory.FormattingEnabled = true;
            resources.ApplyResources(this.listBoxHistory, "listBoxHistory");
            this.listBoxHistory.Name = "listBoxHistory";
            this.listBoxHistory.TabStop = false;
            this.listBoxHistory.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listBoxMacroHistory_MouseDoubleClick);
            // 
            // TextBoxCallsign
            // 
            this.TextBoxCallsign.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            resources.ApplyResources(this.TextBoxCallsign, "TextBoxCallsign");
            this.TextBoxCallsign.Name = "TextBoxCallsign";
            this.TextBoxCallsign.Leave += new System.EventHandler(this.textBoxMyCall_Leave);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.bS10);
            this.tabPage2.Controls.Add(this.bSmacroF1);
            this.tabPage2.Controls.Add(this.bSmacroF2);
            this.tabPage2.Controls.Add(this.bSmacroF3);
            this.tabPage2.Controls.Add(this.bSmacroF4);
            this.tabPage2.Controls.Add(this.bSmacroF5);
            this.tabPage2.Controls.Add(this.bSmacroF6);
            this.tabPage2.Controls.Add(this.bSmacroF7);
            this.tabPage2.Controls.Add(this.bSmacroF8);
            this.tabPage2.Controls.Add(this.bSmacroF9);
            this.tabPage2.Controls.Add(this.bSmacroF10);
            this.tabPage2.Controls.Add(this.textBoxMacro10);
            this.tabPage2.Controls.Add(this.Label2);
            this.tabPage2.Controls.Add(this.textBoxMacro9);
            this.tabPage2.Controls.Add(this.Label3);
            this.tabPage2.Controls.Add(this.textBoxMacro8);
            this.tabPage2.Controls.Add(this.Label4);
            this.tabPage2.Controls.Add(this.textBoxMacro7);
            this.tabPage2.Controls.Add(this.Label5);
            this.tabPage2.Controls.Add(this.textBoxMacro6);
            this.tabPage2.Controls.Add(this.Label6);
            this.tabPage2.Controls.Add(this.textBoxMacro5);
            this.tabPage2.Controls.Add(this.Label7);
            this.tabPage2.Controls.Add(this.textBoxMacro4);
            this.tabPage2.Controls.Add(this.Label8);
            this.tabPage2.Controls.Add(this.textBoxMacro3);
            this.tabPage2.Controls.Add(this.Label9);
            this.tabPage2.Controls.Add(this.textBoxMacro2);
            this.tabPage2.Controls.Add(this.Label10);
            this.tabPage2.Controls.Add(this.textBoxMacro1);
            this.tabPage2.Controls.Add(this.Label11);
            this.tabPage2.Controls.Add(this.button3);
            resources.ApplyResources(this.tabPage2, "tabPage2");
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // bS10
            // 
            resources.ApplyResources(this.bS10, "bS10");
            this.bS10.BackgroundImage = (System.Drawing.Image)global::ResourceImages.OpenFolder();
            this.bS10.Name = "bS10";
            this.bS10.UseVisualStyleBackColor = true;
            this.bS10.Click += new System.EventHandler(this.btnImportMacros_Click);
            // 
            // bSmacroF1
            // 
            this.bSmacroF1.Tag = "10";
            resources.ApplyResources(this.bSmacroF1, "bSmacroF1");
            this.bSmacroF1.Name = "bSmacroF1";
            this.bSmacroF1.UseVisualStyleBackColor = true;
            this.bSmacroF1.Click += new System.EventHandler(this.bSmacros_Click);
            // 
            // bSmacroF2
            // 
            this.bSmacroF2.Tag = "9";
            resources.ApplyResources(this.bSmacroF2, "bSmacroF2");
            this.bSmacroF2.Name = "bSmacroF2";
            this.bSmacroF2.UseVisualStyleBackColor = true;
            this.bSmacroF2.Click += new System.EventHandler(this.bSmacros_Click);
            // 
            // bSmacroF3
            // 
            this.bSmacroF3.Tag = "8";
            resources.ApplyResources(this.bSmacroF3, "bSmacroF3");
            this.bSmacroF3.Name = "bSmacroF3";
            this.bSmacroF3.UseVisualStyleBackColor = true;
            this.bSmacroF3.Click += new System.EventHandler(this.bSmacros_Click);
            // 
            // bSmacroF4
            // 
            this.bSmacroF4.Tag = "7";
            resources.ApplyResources(this.bSmacroF4, "bSmacroF4");
            this.bSmacroF4.Name = "bSmacroF4";
            this.bSmacroF4.UseVisualStyleBackColor = true;
            this.bSmacroF4.Click += new System.EventHandler(this.bSmacros_Click);
            // 
            // bSmacroF5
            // 
            this.bSmacroF5.Tag = "6";
            resources.ApplyResources(this.bSmacroF5, "bSmacroF5");
            this.bSmacroF5.Name = "bSmacroF5";
            this.bSmacroF5.UseVisualStyleBackColor = true;
            this.bSmacroF5.Click += new System.EventHandler(this.bSmacros_Click);
            // 
            // bSmacroF6
            // 
            this.bSmacroF6.Tag = "5";
            resources.ApplyResources(this.bSmacroF6, "bSmacroF6");
            this.bSmacroF6.Name = "bSmacroF6";
            this.bSmacroF6.UseVisualStyleBackColor = true;
            this.bSmacroF6.Click += new System.EventHandler(this.bSmacros_Click);
            // 
            // bSmacroF7
            // 
            this.bSmacroF7.Tag = "4";
            resources.ApplyResources(this.bSmacroF7, "bSmacroF7");
            this.bSmacroF7.Name = "bSmacroF7";
            this.bSmacroF7.UseVisualStyleBackColor = true;
            this.bSmacroF7.Click += new System.EventHandler(this.bSmacros_Click);
            // 
            // bSmacroF8
            // 
            this.bSmacroF8.Tag = "3";
            resources.ApplyResources(this.bSmacroF8, "bSmacroF8");
            this.bSmacroF8.Name = "bSmacroF8";
            this.bSmacroF8.UseVisualStyleBackColor = true;
            this.bSmacroF8.Click += new System.EventHandler(this.bSmacros_Click);
            // 
            // bSmacroF9
            // 
            this.bSmacroF9.Tag = "2";
            resources.ApplyResources(this.bSmacroF9, "bSmacroF9");
            this.bSmacroF9.Name = "bSmacroF9";
            this.bSmacroF9.UseVisualStyleBackColor = true;
            this.bSmacroF9.Click += new System.EventHandler(this.bSmacros_Click);
            // 
            // bSmacroF10
            // 
            this.bSmacroF10.Tag = "1";
            resources.ApplyResources(this.bSmacroF10, "bSmacroF10");
            this.bSmacroF10.Name = "bSmacroF10";
            this.bSmacroF10.UseVisualStyleBackColor = true;
            this.bSmacroF10.Click += new System.EventHandler(this.bSmacros_Click);
            // 
            // textBoxMacro10
            // 
            this.textBoxMacro10.BackColor = System.Drawing.Color.NavajoWhite;
            this.textBoxMacro10.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            resources.ApplyResources(this.textBoxMacro10, "textBoxMacro10");
            this.textBoxMacro10.Name = "textBoxMacro10";
            // 
            // Label2
            // 
            resources.ApplyResources(this.Label2, "Label2");
            this.Label2.Name = "Label2";
            // 
            // textBoxMacro9
            // 
            this.textBoxMacro9.BackColor = System.Drawing.Color.NavajoWhite;
            this.textBoxMacro9.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            resources.ApplyResources(this.textBoxMacro9, "textBoxMacro9");
            this.textBoxMacro9.Name = "textBoxMacro9";
            // 
            // Label3
            // 
            resources.ApplyResources(this.Label3, "Label3");
            this.Label3.Name = "Label3";
            // 
            // textBoxMacro8
            // 
            this.textBoxMacro8.BackColor = System.Drawing.Color.NavajoWhite;
            this.textBoxMacro8.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            resources.ApplyResources(this.textBoxMacro8, "textBoxMacro8");
            this.textBoxMacro8.Name = "textBoxMacro8";
            // 
            // Label4
            // 
            resources.ApplyResources(this.Label4, "Label4");
            this.Label4.Name = "Label4";
            // 
            // textBoxMacro7
            // 
            this.textBoxMacro7.BackColor = System.Drawing.Color.NavajoWhite;
            this.textBoxMacro7.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            resources.ApplyResources(this.textBoxMacro7, "textBoxMacro7");
            this.textBoxMacro7.Name = "textBoxMacro7";
            // 
            // Label5
            // 
            resources.ApplyResources(this.Label5, "Label5");
            this.Label5.Name = "Label5";
            // 
            // textBoxMacro6
            // 
            this.textBoxMacro6.BackColor = System.Drawing.Color.NavajoWhite;
            this.textBoxMacro6.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            resources.ApplyResources(this.textBoxMacro6, "textBoxMacro6");
            this.textBoxMacro6.Name = "textBoxMacro6";
            // 
            // Label6
            // 
            resources.ApplyResources(this.Label6, "Label6");
            this.Label6.Name = "Label6";
            // 
            // textBoxMacro5
            // 
            this.textBoxMacro5.BackColor = System.Drawing.Color.NavajoWhite;
            this.textBoxMacro5.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            resources.ApplyResources(this.textBoxMacro5, "textBoxMacro5");
            this.textBoxMacro5.Name = "textBoxMacro5";
            // 
            // Label7
            // 
            resources.ApplyResources(this.Label7, "Label7");
            this.Label7.Name = "Label7";
            // 
            // textBoxMacro4
            // 
            this.textBoxMacro4.BackColor = System.Drawing.Color.NavajoWhite;
            this.textBoxMacro4.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            resources.ApplyResources(this.textBoxMacro4, "textBoxMacro4");
            this.textBoxMacro4.Name = "textBoxMacro4";
            // 
            // Label8
            // 
            resources.ApplyResources(this.Label8, "Label8");
            this.Label8.Name = "Label8";
            // 
            // textBoxMacro3
            // 
            this.textBoxMacro3.BackColor = System.Drawing.Color.NavajoWhite;
            this.textBoxMacro3.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            resources.ApplyResources(this.textBoxMacro3, "textBoxMacro3");
            this.textBoxMacro3.Name = "textBoxMacro3";
            // 
            // Label9
            // 
            resources.ApplyResources(this.Label9, "Label9");
            this.Label9.Name = "Label9";
            // 
            // textBoxMacro2
            // 
            this.textBoxMacro2.BackColor = System.Drawing.Color.NavajoWhite;
            this.textBoxMacro2.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            resources.ApplyResources(this.textBoxMacro2, "textBoxMacro2");
            this.textBoxMacro2.Name = "textBoxMacro2";
            // 
            // Label10
            // 
            resources.ApplyResources(this.Label10, "Label10");
            this.Label10.Name = "Label10";
            // 
            // textBoxMacro1
            // 
            this.textBoxMacro1.BackColor = System.Drawing.Color.NavajoWhite;
            this.textBoxMacro1.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            resources.ApplyResources(this.textBoxMacro1, "textBoxMacro1");
            this.textBoxMacro1.Name = "textBoxMacro1";
            // 
            // Label11
            // 
            resources.ApplyResources(this.Label11, "Label11");
            this.Label11.Name = "Label11";
            // 
            // button3
            // 
            resources.ApplyResources(this.button3, "button3");
            this.button3.BackgroundImage = (System.Drawing.Image)global::ResourceImages.Save();
            this.button3.Name = "button3";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.button1_Click);
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.label24);
            this.tabPage3.Controls.Add(this.numWkSampAdj);
            this.tabPage3.Controls.Add(this.cbSideTone);
            this.tabPage3.Controls.Add(this.label5);
            this.tabPage3.Controls.Add(this.label25);
            this.tabPage3.Controls.Add(this.label17);
            this.tabPage3.Controls.Add(this.label18);
            this.tabPage3.Controls.Add(this.btnWkReset);
            this.tabPage3.Controls.Add(this.numWkKcomp);
            this.tabPage3.Controls.Add(this.label10);
            this.tabPage3.Controls.Add(this.cbWpmCalc);
            this.tabPage3.Controls.Add(this.groupBox2);
            this.tabPage3.Controls.Add(this.label4);
            this.tabPage3.Controls.Add(this.numWkFarns);
            this.tabPage3.Controls.Add(this.label3);
            this.tabPage3.Controls.Add(this.label2);
            this.tabPage3.Controls.Add(this.label1337);
            this.tabPage3.Controls.Add(this.label6);
            this.tabPage3.Controls.Add(this.groupBox1);
            this.tabPage3.Controls.Add(this.label12);
            this.tabPage3.Controls.Add(this.label13);
            this.tabPage3.Controls.Add(this.numWkWeight);
            this.tabPage3.Controls.Add(this.cbPorts);
            this.tabPage3.Controls.Add(this.label7);
            this.tabPage3.Controls.Add(this.numWkDitDahRatio);
            this.tabPage3.Controls.Add(this.TextBoxLeadIn);
            this.tabPage3.Controls.Add(this.label8);
            this.tabPage3.Controls.Add(this.label9);
            this.tabPage3.Controls.Add(this.numTail);
            this.tabPage3.Controls.Add(this.btnRescanComPorts);
            resources.ApplyResources(this.tabPage3, "tabPage3");
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // label24
            // 
            resources.ApplyResources(this.label24, "label24");
            this.label24.Name = "label24";
            // 
            // numWkSampAdj
            // 
            resources.ApplyResources(this.numWkSampAdj, "numWkSampAdj");
            this.numWkSampAdj.Maximum = new decimal(new int[] {
            99,
            0,
            0,
            0});
            this.numWkSampAdj.Name = "numWkSampAdj";
            // 
            // cbSideTone
            // 
            this.cbSideTone.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSideTone.FormattingEnabled = true;
            this.cbSideTone.Items.AddRange(new object[] {
            resources.GetString("cbSideTone.Items"),
            resources.GetString("cbSideTone.Items1"),
            resources.GetString("cbSideTone.Items2"),
            resources.GetString("cbSideTone.Items3"),
            resources.GetString("cbSideTone.Items4"),
            resources.GetString("cbSideTone.Items5"),
            resources.GetString("cbSideTone.Items6"),
            resources.GetString("cbSideTone.Items7"),
            resources.GetString("cbSideTone.Items8"),
            resources.GetString("cbSideTone.Items9")});
            resources.ApplyResources(this.cbSideTone, "cbSideTone");
            this.cbSideTone.Name = "cbSideTone";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label25
            // 
            resources.ApplyResources(this.label25, "label25");
            this.label25.Name = "label25";
            // 
            // label17
            // 
            resources.ApplyResources(this.label17, "label17");
            this.label17.Name = "label17";
            // 
            // label18
            // 
            resources.ApplyResources(this.label18, "label18");
            this.label18.Name = "label18";
            // 
            // btnWkReset
            // 
            resources.ApplyResources(this.btnWkReset, "btnWkReset");
            this.btnWkReset.Name = "btnWkReset";
            this.btnWkReset.TabStop = false;
            this.btnWkReset.UseVisualStyleBackColor = true;
            this.btnWkReset.Click += new System.EventHandler(this.BtnWkReset_Click);
            // 
            // numWkKcomp
            // 
            resources.ApplyResources(this.numWkKcomp, "numWkKcomp");
            this.numWkKcomp.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.numWkKcomp.Name = "numWkKcomp";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // cbWpmCalc
            // 
            this.cbWpmCalc.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbWpmCalc.FormattingEnabled = true;
            this.cbWpmCalc.Items.AddRange(new object[] {
            resources.GetString("cbWpmCalc.Items"),
            resources.GetString("cbWpmCalc.Items1"),
            resources.GetString("cbWpmCalc.Items2"),
            resources.GetString("cbWpmCalc.Items3")});
            resources.ApplyResources(this.cbWpmCalc, "cbWpmCalc");
            this.cbWpmCalc.Name = "cbWpmCalc";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.cbPaddleSwap);
            this.groupBox2.Controls.Add(this.cbNoDotDash);
            this.groupBox2.Controls.Add(this.rbBugKeyer);
            this.groupBox2.Controls.Add(this.rbPaddleKeyer);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // cbPaddleSwap
            // 
            resources.ApplyResources(this.cbPaddleSwap, "cbPaddleSwap");
            this.cbPaddleSwap.Checked = true;
            this.cbPaddleSwap.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbPaddleSwap.Name = "cbPaddleSwap";
            this.cbPaddleSwap.UseVisualStyleBackColor = true;
            this.cbPaddleSwap.CheckedChanged += new System.EventHandler(this.PinConfigEvent);
            // 
            // cbNoDotDash
            // 
            resources.ApplyResources(this.cbNoDotDash, "cbNoDotDash");
            this.cbNoDotDash.Name = "cbNoDotDash";
            this.cbNoDotDash.UseVisualStyleBackColor = true;
            this.cbNoDotDash.CheckedChanged += new System.EventHandler(this.PinConfigEvent);
            // 
            // rbBugKeyer
            // 
            resources.ApplyResources(this.rbBugKeyer, "rbBugKeyer");
            this.rbBugKeyer.Name = "rbBugKeyer";
            this.rbBugKeyer.UseVisualStyleBackColor = true;
            this.rbBugKeyer.CheckedChanged += new System.EventHandler(this.PinConfigEvent);
            // 
            // rbPaddleKeyer
            // 
            resources.ApplyResources(this.rbPaddleKeyer, "rbPaddleKeyer");
            this.rbPaddleKeyer.Checked = true;
            this.rbPaddleKeyer.Name = "rbPaddleKeyer";
            this.rbPaddleKeyer.TabStop = true;
            this.rbPaddleKeyer.UseVisualStyleBackColor = true;
            this.rbPaddleKeyer.CheckedChanged += new System.EventHandler(this.PinConfigEvent);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // numWkFarns
            // 
            resources.ApplyResources(this.numWkFarns, "numWkFarns");
            this.numWkFarns.Name = "numWkFarns";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1337
            // 
            resources.ApplyResources(this.label1337, "label1337");
            this.label1337.Name = "label1337";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.checkBoxWinKey3);
            this.groupBox1.Controls.Add(this.rbWinKeyerPTT);
            this.groupBox1.Controls.Add(this.checkBoxWinKey6);
            this.groupBox1.Controls.Add(this.rbWinKeyerTKDTR);
            this.groupBox1.Controls.Add(this.checkBoxWinKey7);
            this.groupBox1.Controls.Add(this.rbWinKeyerAuto);
            this.groupBox1.Controls.Add(this.checkBoxWinKey1);
            this.groupBox1.Controls.Add(this.rbWinKeyerAutoDTR);
            this.groupBox1.Controls.Add(this.checkBoxWinKey2);
            this.groupBox1.Controls.Add(this.rbWinKeyerTK);
            this.groupBox1.Controls.Add(this.checkBoxWinKey4);
            this.groupBox1.Controls.Add(this.rbWinKeyerStraightKey);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // checkBoxWinKey3
            // 
            resources.ApplyResources(this.checkBoxWinKey3, "checkBoxWinKey3");
            this.checkBoxWinKey3.Checked = true;
            this.checkBoxWinKey3.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxWinKey3.Name = "checkBoxWinKey3";
            this.checkBoxWinKey3.UseVisualStyleBackColor = true;
            // 
            // rbWinKeyerPTT
            // 
            resources.ApplyResources(this.rbWinKeyerPTT, "rbWinKeyerPTT");
            this.rbWinKeyerPTT.Name = "rbWinKeyerPTT";
            this.rbWinKeyerPTT.UseVisualStyleBackColor = true;
            // 
            // checkBoxWinKey6
            // 
            resources.ApplyResources(this.checkBoxWinKey6, "checkBoxWinKey6");
            this.checkBoxWinKey6.Checked = true;
            this.checkBoxWinKey6.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxWinKey6.Name = "checkBoxWinKey6";
            this.checkBoxWinKey6.UseVisualStyleBackColor = true;
            // 
            // rbWinKeyerTKDTR
            // 
            resources.ApplyResources(this.rbWinKeyerTKDTR, "rbWinKeyerTKDTR");
            this.rbWinKeyerTKDTR.Name = "rbWinKeyerTKDTR";
            this.rbWinKeyerTKDTR.UseVisualStyleBackColor = true;
            // 
            // checkBoxWinKey7
            // 
            resources.ApplyResources(this.checkBoxWinKey7, "checkBoxWinKey7");
            this.checkBoxWinKey7.Checked = true;
            this.checkBoxWinKey7.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxWinKey7.Name = "checkBoxWinKey7";
            this.checkBoxWinKey7.UseVisualStyleBackColor = true;
            // 
            // rbWinKeyerAuto
            // 
            resources.ApplyResources(this.rbWinKeyerAuto, "rbWinKeyerAuto");
            this.rbWinKeyerAuto.Name = "rbWinKeyerAuto";
            this.rbWinKeyerAuto.UseVisualStyleBackColor = true;
            // 
            // checkBoxWinKey1
            // 
            resources.ApplyResources(this.checkBoxWinKey1, "checkBoxWinKey1");
            this.checkBoxWinKey1.Name = "checkBoxWinKey1";
            this.checkBoxWinKey1.UseVisualStyleBackColor = true;
            // 
            // rbWinKeyerAutoDTR
            // 
            resources.ApplyResources(this.rbWinKeyerAutoDTR, "rbWinKeyerAutoDTR");
            this.rbWinKeyerAutoDTR.Name = "rbWinKeyerAutoDTR";
            this.rbWinKeyerAutoDTR.UseVisualStyleBackColor = true;
            // 
            // checkBoxWinKey2
            // 
            resources.ApplyResources(this.checkBoxWinKey2, "checkBoxWinKey2");
            this.checkBoxWinKey2.Checked = true;
            this.checkBoxWinKey2.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxWinKey2.Name = "checkBoxWinKey2";
            this.checkBoxWinKey2.UseVisualStyleBackColor = true;
            // 
            // rbWinKeyerTK
            // 
            resources.ApplyResources(this.rbWinKeyerTK, "rbWinKeyerTK");
            this.rbWinKeyerTK.Checked = true;
            this.rbWinKeyerTK.Name = "rbWinKeyerTK";
            this.rbWinKeyerTK.TabStop = true;
            this.rbWinKeyerTK.UseVisualStyleBackColor = true;
            // 
            // checkBoxWinKey4
            // 
            resources.ApplyResources(this.checkBoxWinKey4, "checkBoxWinKey4");
            this.checkBoxWinKey4.Name = "checkBoxWinKey4";
            this.checkBoxWinKey4.UseVisualStyleBackColor = true;
            // 
            // rbWinKeyerStraightKey
            // 
            resources.ApplyResources(this.rbWinKeyerStraightKey, "rbWinKeyerStraightKey");
            this.rbWinKeyerStraightKey.Name = "rbWinKeyerStraightKey";
            this.rbWinKeyerStraightKey.UseVisualStyleBackColor = true;
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // numWkWeight
            // 
            resources.ApplyResources(this.numWkWeight, "numWkWeight");
            this.numWkWeight.Name = "numWkWeight";
            this.numWkWeight.Value = new decimal(new int[] {
            50,
            0,
            0,
            0});
            // 
            // cbPorts
            // 
            this.cbPorts.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbPorts.FormattingEnabled = true;
            resources.ApplyResources(this.cbPorts, "cbPorts");
            this.cbPorts.Name = "cbPorts";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // numWkDitDahRatio
            // 
            resources.ApplyResources(this.numWkDitDahRatio, "numWkDitDahRatio");
            this.numWkDitDahRatio.Maximum = new decimal(new int[] {
            66,
            0,
            0,
            0});
            this.numWkDitDahRatio.Minimum = new decimal(new int[] {
            33,
            0,
            0,
            0});
            this.numWkDitDahRatio.Name = "numWkDitDahRatio";
            this.numWkDitDahRatio.Value = new decimal(new int[] {
            50,
            0,
            0,
            0});
            // 
            // TextBoxLeadIn
            // 
            resources.ApplyResources(this.TextBoxLeadIn, "TextBoxLeadIn");
            this.TextBoxLeadIn.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.TextBoxLeadIn.Name = "TextBoxLeadIn";
            this.TextBoxLeadIn.ReadOnly = true;
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // numTail
            // 
            resources.ApplyResources(this.numTail, "numTail");
            this.numTail.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.numTail.Name = "numTail";
            this.numTail.ReadOnly = true;
            // 
            // btnRescanComPorts
            // 
            this.btnRescanComPorts.BackgroundImage = (System.Drawing.Image)global::ResourceImages.UpdateCom();
            resources.ApplyResources(this.btnRescanComPorts, "btnRescanComPorts");
            this.btnRescanComPorts.Name = "btnRescanComPorts";
            this.btnRescanComPorts.UseVisualStyleBackColor = true;
            this.btnRescanComPorts.Click += new System.EventHandler(this.btnRescanComPorts_Click);
            // 
            // tabPageAdvanced
            // 
            this.tabPageAdvanced.Controls.Add(this.textBoxAdvanced);
            resources.ApplyResources(this.tabPageAdvanced, "tabPageAdvanced");
            this.tabPageAdvanced.Name = "tabPageAdvanced";
            this.tabPageAdvanced.UseVisualStyleBackColor = true;
            // 
            // textBoxAdvanced
            // 
            this.textBoxAdvanced.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.textBoxAdvanced, "textBoxAdvanced");
            this.textBoxAdvanced.Name = "textBoxAdvanced";
            this.textBoxAdvanced.ReadOnly = true;
            // 
            // cbKeyDown
            // 
            resources.ApplyResources(this.cbKeyDown, "cbKeyDown");
            this.cbKeyDown.Name = "cbKeyDown";
            this.cbKeyDown.UseVisualStyleBackColor = true;
            this.cbKeyDown.CheckedChanged += new System.EventHandler(this.cbKeyDown_CheckedChanged);
            // 
            // checkBoxTopMost
            // 
            resources.ApplyResources(this.checkBoxTopMost, "checkBoxTopMost");
            this.checkBoxTopMost.Name = "checkBoxTopMost";
            this.checkBoxTopMost.UseVisualStyleBackColor = true;
            this.checkBoxTopMost.CheckedChanged += new System.EventHandler(this.checkBoxTopMost_CheckedChanged);
            // 
            // cbPotWpmLock
            // 
            resources.ApplyResources(this.cbPotWpmLock, "cbPotWpmLock");
            this.cbPotWpmLock.Name = "cbPotWpmLock";
            this.cbPotWpmLock.UseVisualStyleBackColor = true;
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.WinKeyerVersion,
            this.toolStripStatusLabel2,
            this.statusLabel});
            resources.ApplyResources(this.statusStrip1, "statusStrip1");
            this.statusStrip1.Name = "statusStrip1";
            // 
            // WinKeyerVersion
            // 
            this.WinKeyerVersion.BackColor = System.Drawing.Color.Red;
            this.WinKeyerVersion.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.WinKeyerVersion.BorderStyle = System.Windows.Forms.Border3DStyle.Etched;
            this.WinKeyerVersion.ForeColor = System.Drawing.Color.White;
            this.WinKeyerVersion.Name = "WinKeyerVersion";
            resources.ApplyResources(this.WinKeyerVersion, "WinKeyerVersion");
            // 
            // toolStripStatusLabel2
            // 
            this.toolStripStatusLabel2.Name = "toolStripStatusLabel2";
            resources.ApplyResources(this.toolStripStatusLabel2, "toolStripStatusLabel2");
            // 
            // statusLabel
            // 
            this.statusLabel.Name = "statusLabel";
            resources.ApplyResources(this.statusLabel, "statusLabel");
            // 
            // btnCloseWinkey
            // 
            resources.ApplyResources(this.btnCloseWinkey, "btnCloseWinkey");
            this.btnCloseWinkey.BackgroundImage = (System.Drawing.Image)global::ResourceImages.WinkeyIcon3();
            this.btnCloseWinkey.Name = "btnCloseWinkey";
            this.btnCloseWinkey.UseVisualStyleBackColor = true;
            this.btnCloseWinkey.Click += new System.EventHandler(this.btnCloseWinkey_Click);
            // 
            // btnOpenWinkey
            // 
            resources.ApplyResources(this.btnOpenWinkey, "btnOpenWinkey");
            this.btnOpenWinkey.BackgroundImage = (System.Drawing.Image)global::ResourceImages.WinkeyIcon2();
            this.btnOpenWinkey.Name = "btnOpenWinkey";
            this.btnOpenWinkey.UseVisualStyleBackColor = true;
            this.btnOpenWinkey.Click += new System.EventHandler(this.btnOpenWinkey_Click);
            // 
            // label26
            // 
            resources.ApplyResources(this.label26, "label26");
            this.label26.Name = "label26";
            // 
            // numPotWPM
            // 
            resources.ApplyResources(this.numPotWPM, "numPotWPM");
            this.numPotWPM.Maximum = new decimal(new int[] {
            120,
            0,
            0,
            0});
            this.numPotWPM.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.numPotWPM.Name = "numPotWPM";
            this.numPotWPM.Value = new decimal(new int[] {
            20,
            0,
            0,
            0});
            // 
            // numPotMin
            // 
            resources.ApplyResources(this.numPotMin, "numPotMin");
            this.numPotMin.Maximum = new decimal(new int[] {
            98,
            0,
            0,
            0});
            this.numPotMin.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.numPotMin.Name = "numPotMin";
            this.numPotMin.TabStop = false;
            this.numPotMin.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            // 
            // lblCqSpeedLabel
            // 
            resources.ApplyResources(this.lblCqSpeedLabel, "lblCqSpeedLabel");
            this.lblCqSpeedLabel.Name = "lblCqSpeedLabel";
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // numPotMax
            // 
            resources.ApplyResources(this.numPotMax, "numPotMax");
            this.numPotMax.Maximum = new decimal(new int[] {
            99,
            0,
            0,
            0});
            this.numPotMax.Minimum = new decimal(new int[] {
            6,
            0,
            0,
            0});
            this.numPotMax.Name = "numPotMax";
            this.numPotMax.TabStop = false;
            this.numPotMax.Value = new decimal(new int[] {
            30,
            0,
            0,
            0});
            // 
            // WinKeyerUI
            // 
            this.AcceptButton = this.btnSend;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnEditClear;
            this.Controls.Add(this.MinimumWinkeyerRev);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.Name = "WinKeyerUI";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.WinKeyerUI_FormClosing);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.Shown += new System.EventHandler(this.WinKeyerUI_Shown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.WinKeyerUI_KeyDown);
            this.MinimumWinkeyerRev.Panel1.ResumeLayout(false);
            this.MinimumWinkeyerRev.Panel2.ResumeLayout(false);
            this.MinimumWinkeyerRev.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.MinimumWinkeyerRev)).EndInit();
            this.MinimumWinkeyerRev.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.TabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.tabPage3.ResumeLayout(false);
            this.tabPage3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numWkSampAdj)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numWkKcomp)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numWkFarns)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numWkWeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numWkDitDahRatio)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextBoxLeadIn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numTail)).EndInit();
            this.tabPageAdvanced.ResumeLayout(false);
            this.tabPageAdvanced.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numPotWPM)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numPotMin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numPotMax)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
