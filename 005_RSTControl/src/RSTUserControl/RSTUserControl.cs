/*
 * A small WinForms control that pairs a text box with a drop-down list of report values for the
 * current operating mode. LoadValues sorts a mode string into one of four categories, using the
 * prefix table in the shared Storage.RSTModes, and fetches that category's value list once into
 * Storage. It then passes the list to ResetList, which fills both the private RSTValues list and
 * the combo box. SetValue and SetDefaultValue rebuild the combo from RSTValues and pick an entry,
 * and typing in the text box narrows the combo by prefix. Most methods that refill the combo
 * detach its selection handler first, so their changes do not raise RSTUpdatedEvent.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GalvoTra.Storage;
using GalvoTra.Common;

namespace RSTUserControl
{
    public class RSTUserControl : UserControl
    {
        #region Events

        /// <summary>
        /// Carries the combo's text when the user changes the selection, or when typed text exactly
        /// matches a value. ResetList keeps the handler attached, so the selection it makes also
        /// raises this event.
        /// </summary>
        public event RSTUpdatedHandler RSTUpdatedEvent;
        public delegate void RSTUpdatedHandler(string RST);
        private System.ComponentModel.IContainer components = null;
        private TextBox tb_RST;
        private ComboBox cb_RST;
        /// <summary>
        /// Holds the current mode's full value list with "**" markers removed; the combo is rebuilt
        /// from it after KeyUp filtering.
        /// </summary>
        private List<string> RSTValues = new List<string>();
        /// <summary>
        /// Set through DefaultValue or by ResetList from the entry marked "**"; a new list with no
        /// marker keeps the old default.
        /// </summary>
        private string defaultValue = string.Empty;
        /// <summary>
        /// Category name last passed to ResetList; LoadValues compares against it to skip reloading
        /// when the category has not changed.
        /// </summary>
        private string ActualModeCache = string.Empty;

        public string DefaultValue
        {
            get { return defaultValue; }
            set { defaultValue = value; }
        }

        public string ActualMode
        {
            get { return ActualModeCache; }
        }

        public RSTUserControl()
        {
            InitializeComponent();
        }

        #endregion Events

        #region Public Methods

        /// <summary>
        /// May hold typed text that is not in the list, since the text box accepts free input.
        /// </summary>
        public string GetRSTValue()
        {
            return tb_RST.Text.Trim();
        }

        public void SetValue(string value)
        {
            try
            {
                // Detached so the refill and selection below do not raise RSTUpdatedEvent; finally
                // reattaches it even after an exception.
                cb_RST.SelectedIndexChanged -= Cb_RST_SelectedIndexChanged;
                cb_RST.SuspendLayout();

                // Refilled because an earlier KeyUp may have left only a filtered subset in the
                // combo.
                cb_RST.Items.Clear();
                foreach (string rst in RSTValues)
                {
                    cb_RST.Items.Add(rst);
                }

                // On an exact match the value is shown; otherwise the first item replaces it; only
                // with no items is the value shown as given. Example: with 52..59, "53" selects
                // index 1, while "99" shows "52".
                var findIndex = cb_RST.FindStringExact(value);
                if (findIndex >= 0)
                {
                    cb_RST.SelectedIndex = findIndex;
                    tb_RST.Text = value;
                }
                else if (cb_RST.Items.Count > 0)
                {
                    cb_RST.SelectedIndex = 0;
                    tb_RST.Text = cb_RST.Text;
                }
                else
                {
                    tb_RST.Text = value;
                }
            }
            catch (Exception)
            {
                cb_RST.SelectedIndex = 0;
                tb_RST.Text = value;
            }
            finally
            {
                cb_RST.SelectedIndexChanged += Cb_RST_SelectedIndexChanged;
                cb_RST.ResumeLayout();
            }
        }

        /// <summary>
        /// Mirrors SetValue using defaultValue, except that an empty list leaves the text box
        /// empty.
        /// </summary>
        public void SetDefaultValue()
        {
            try
            {
                cb_RST.SelectedIndexChanged -= Cb_RST_SelectedIndexChanged;

                cb_RST.Items.Clear();
                foreach (string rst in RSTValues)
                {
                    cb_RST.Items.Add(rst);
                }

                var findIndex = cb_RST.FindStringExact(defaultValue);
                if (findIndex >= 0)
                {
                    cb_RST.SelectedIndex = findIndex;
                    tb_RST.Text = defaultValue;
                }
                else if (cb_RST.Items.Count > 0)
                {
                    cb_RST.SelectedIndex = 0;
                    tb_RST.Text = cb_RST.Text;
                }
                else
                {
                    tb_RST.Text = string.Empty;
                }
            }
            catch (Exception)
            {
                tb_RST.Text = string.Empty;
            }
            finally
            {
                cb_RST.SelectedIndexChanged += Cb_RST_SelectedIndexChanged;
            }
        }

        /// <summary>
        /// Entries starting with "//" are skipped, and "**" marks the default. Example:
        /// ["//x","52","53**"] gives 52 and 53, with 53 selected and shown.
        /// </summary>
        public void ResetList(List<string> newValues, string newMode)
        {
            try
            {
                this.SuspendLayout();
                ActualModeCache = newMode;
                RSTValues.Clear();
                cb_RST.Items.Clear();

                foreach (string rst in newValues)
                {
                    if (!rst.StartsWith("//"))
                    {
                        if (rst.Contains("**"))
                        {
                            // When several entries carry "**", the last one becomes the default.
                            defaultValue = rst.Replace("**", string.Empty);
                        }
                        cb_RST.Items.Add(rst.Replace("**", string.Empty));
                        RSTValues.Add(rst.Replace("**", string.Empty));
                    }
                }
                // FindStringExact gives -1 when the default is absent, which falls back to index
                // 0. With no items, setting 0 throws and the empty catch leaves the text box as it
                // was, while ActualModeCache is already updated.
                cb_RST.SelectedIndex = cb_RST.FindStringExact(defaultValue);
                if (cb_RST.SelectedIndex == -1)
                {
                    cb_RST.SelectedIndex = 0;
                }
                tb_RST.Text = cb_RST.Text;
            }
            catch
            {

            }
            finally
            {
                this.ResumeLayout();
            }
        }

        public void LoadValues(string mode)
        {
            try
            {
                GetRSTValue();
                // The mode table loads once per process into shared Storage; each line has the
                // form "CATEGORY>prefix|prefix|...".
                if (Storage.RSTModes.Count == 0)
                {
                    LogWriter.Write("[RSTControl] - load RSTs from File", LogWriter.Log4OmLogLevel.Info);
                    List<string> lines = Functions.loadTxtDataIntoList(Constants.Log4OMFolder + Constants.RST_MODES_FILENAME);
                    if (lines.Count() == 0)
                    {
                        LogWriter.Write("[RSTControl] - RST File is empty", LogWriter.Log4OmLogLevel.Warn);
                        // Built-in lines in the same format, used when the file has no lines.
                        lines.Add(Storage.PHONE + ">52|53**|54|55|56|57|58|59");
                        lines.Add(Storage.CW + ">CW");
                        lines.Add(Storage.DIGITAL + ">57|58|59");
                        lines.Add(Storage.JT + ">57|58|59");
                    }

                    foreach (string line in lines)
                    {
                        // A line with no '>', or a repeated category key, throws here, and the
                        // outer catch logs it.
                        string[] splited = line.Split('>');
                        Storage.RSTModes.Add(splited[0], new List<string>(splited[1].Split('|')));
                    }
                }
                // Categories are tried in the order PHONE, CW, JT using upper-cased prefix
                // matches; anything else is DIGITAL. Example: "cw" becomes "CW" and matches the
                // default CW prefix "CW".
                mode = mode.Trim();
                foreach (string dic in Storage.RSTModes[Storage.PHONE])
                {
                    if (mode.ToUpper().StartsWith(dic))
                    {
                        // The category is unchanged, so the list and the user's current entry are
                        // left untouched.
                        if (ActualMode == Storage.PHONE)
                        {
                            return;
                        }
                        // The value list is read from its file only while the cached list is
                        // empty, and that cache is shared by every instance of the control.
                        if (Storage.PhoneReportValues.Count == 0)
                        {
                            Storage.PhoneReportValues = Functions.loadTxtDataIntoList(Constants.Log4OMFolder + Constants.RST_PHONE_FILENAME);
                        }
                        ResetList(Storage.PhoneReportValues, Storage.PHONE);
                        return;
                    }
                }
                foreach (string dic in Storage.RSTModes[Storage.CW])
                {
                    if (mode.ToUpper().StartsWith(dic))
                    {
                        if (ActualMode == Storage.CW)
                        {
                            return;
                        }
                        if (Storage.CWReportValues.Count == 0)
                        {
                            Storage.CWReportValues = Functions.loadTxtDataIntoList(Constants.Log4OMFolder + Constants.RST_CW_FILENAME);
                        }
                        ResetList(Storage.CWReportValues, Storage.CW);
                        return;
                    }
                }
                foreach (string dic in Storage.RSTModes[Storage.JT])
                {
                    if (mode.ToUpper().StartsWith(dic))
                    {
                        if (ActualMode == Storage.JT)
                        {
                            return;
                        }
                        if (Storage.JTReportValues.Count == 0)
                        {
                            Storage.JTReportValues = Functions.loadTxtDataIntoList(Constants.Log4OMFolder + Constants.RST_JT_FILENAME);
                        }
                        ResetList(Storage.JTReportValues, Storage.JT);
                        return;
                    }
                }
                // DIGITAL is the fallback; its prefix list in RSTModes is not consulted here.
                if (ActualMode == Storage.DIGITAL)
                {
                    return;
                }
                if (Storage.DigitalReportValues.Count == 0)
                {
                    Storage.DigitalReportValues = Functions.loadTxtDataIntoList(Constants.Log4OMFolder + Constants.RST_DIGITAL_FILENAME);
                }
                ResetList(Storage.DigitalReportValues, Storage.DIGITAL);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        #endregion Public Methods

        #region private Methods

        /// <summary>
        /// Copies the user's choice into the text box and returns focus there before notifying
        /// listeners.
        /// </summary>
        private void Cb_RST_SelectedIndexChanged(object sender, EventArgs e)
        {
            tb_RST.Text = cb_RST.Text;
            tb_RST.Focus();
            RSTUpdatedEvent?.Invoke(cb_RST.Text);
        }

        /// <summary>
        /// Keeps only the values that start with the typed text. Example: with 52..59, "5" keeps
        /// all of them; "57" keeps 57, selects it and raises the event; "6" empties the combo and
        /// leaves the typed text.
        /// </summary>
        private void Tb_RST_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                cb_RST.SelectedIndexChanged -= Cb_RST_SelectedIndexChanged;
                cb_RST.Items.Clear();
                foreach (string rst in RSTValues)
                {
                    if (rst.StartsWith(tb_RST.Text))
                    {
                        cb_RST.Items.Add(rst);
                    }
                }
                var index = cb_RST.FindStringExact(tb_RST.Text);
                if (index >= 0)
                {
                    cb_RST.SelectedIndex = index;
                    RSTUpdatedEvent?.Invoke(cb_RST.Text);
                }
                else if (cb_RST.Items.Count > 0)
                {
                    // A partial match selects the first candidate without touching the text or
                    // raising the event.
                    cb_RST.SelectedIndex = 0;
                }
            }
            catch (Exception)
            {
                // With the combo empty, index -1 clears the selection instead of pointing at a
                // missing item.
                if (cb_RST.Items.Count > 0)
                {
                    cb_RST.SelectedIndex = 0;
                }
                else
                {
                    cb_RST.SelectedIndex = -1;
                }
            }
            finally
            {
                cb_RST.SelectedIndexChanged += Cb_RST_SelectedIndexChanged;
            }
        }

        /// <summary>
        /// When filtering leaves one candidate, clicking copies it to the text box; this matters
        /// because the combo is DropDownList style and cannot be typed into.
        /// </summary>
        private void Cb_RST_MouseClick(object sender, MouseEventArgs e)
        {
            if (cb_RST.Items.Count == 1)
            {
                tb_RST.Text = cb_RST.Text;
                tb_RST.Focus();
            }
        }

        #endregion private Methods

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            // Components are released only on an explicit Dispose, not during finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Places the text box at the top and the list-only combo 20 pixels below it, with the
        /// combo excluded from the tab order.
        /// </summary>
        private void InitializeComponent()
        {
            this.tb_RST = new TextBox();
            this.cb_RST = new ComboBox();
            this.SuspendLayout();
            // 
            // tb_RST
            // 
            this.tb_RST.BackColor = SystemColors.Window;
            this.tb_RST.Location = new Point(0, 0);
            this.tb_RST.Name = "tb_RST";
            this.tb_RST.Size = new Size(78, 20);
            this.tb_RST.TabIndex = 0;
            this.tb_RST.KeyUp += new KeyEventHandler(this.Tb_RST_KeyUp);
            // 
            // cb_RST
            // 
            this.cb_RST.BackColor = Color.LightGray;
            this.cb_RST.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cb_RST.ForeColor = Color.RoyalBlue;
            this.cb_RST.FormattingEnabled = true;
            this.cb_RST.Location = new Point(0, 20);
            this.cb_RST.Name = "cb_RST";
            this.cb_RST.Size = new Size(62, 21);
            this.cb_RST.TabIndex = 1;
            this.cb_RST.TabStop = false;
            this.cb_RST.SelectedIndexChanged += new EventHandler(this.Cb_RST_SelectedIndexChanged);
            this.cb_RST.MouseClick += new MouseEventHandler(this.Cb_RST_MouseClick);
            // 
            // RSTUserControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(this.cb_RST);
            this.Controls.Add(this.tb_RST);
            this.Name = "RSTUserControl";
            this.Size = new Size(80, 42);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
