/*
 * Shows a set of regular expression filters as a checked list with Edit and Refresh toolbar
 * buttons. It keeps a private copy of the filters, and each filter's Enabled flag follows its
 * check box. Init and the edit dialog load filters through RefreshUI(filters), which clones them,
 * marks the copy initialized and rebuilds the list. Each check change writes the states back
 * through GetValues and raises CheckedUpdatedEvent. GetValues hands out a clone rather than the
 * held object, and returns an empty set before Init or after ClearCombo.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GalvoTra.BE;
using GalvoTra.Common;

namespace RSTControl
{
    public class RegularExpressionControl : UserControl
    {
        /// <summary>
        /// Held copy that the list displays; RefreshUI(filters) and ClearCombo replace it with a
        /// new instance.
        /// </summary>
        private RegularExpressionFilters _RegExpFilters = new RegularExpressionFilters();
        public event CheckedUpdatedHandler CheckedUpdatedEvent;
        public event FiltersUpdatedHandler FiltersUpdatedEvent;
        public event RefreshRequiredHandler RefreshRequiredEvent;

        #region Fields

        private IContainer components;
        private ToolStrip _toolStrip;
        private Panel panel;
        private CheckedListBox _clbFilters;
        private ToolStripButton _tsbEdit;
        private ToolStripButton _tsbRefresh;

        #endregion Fields

        public RegularExpressionControl()
        {
            InitializeComponent();
            // The handler is attached after the designer code runs, so building the controls does
            // not trigger it.
            _clbFilters.ItemCheck += _clbFilters_ItemCheck;
        }
        public void Init(RegularExpressionFilters regExpFilters)
        {
            try
            {
                _RegExpFilters.Initialized = true;
                RefreshUI(regExpFilters);
            }
            catch { }
        }
        private void RefreshUI()
        {
            try
            {
                // Detached so that repopulating the list does not run the check handler, which
                // would write states back and raise events partway through the rebuild.
                _clbFilters.ItemCheck -= _clbFilters_ItemCheck;
                _clbFilters.Items.Clear();
                foreach (RegularExpressionFilter filter in _RegExpFilters)
                {
                    _clbFilters.Items.Add(filter, filter.Enabled);
                }
            }
            finally
            {
                // Runs in finally, so the handler is reattached and listeners are notified even if
                // filling the list throws.
                _clbFilters.ItemCheck += _clbFilters_ItemCheck;
                // inform display control
                if (CheckedUpdatedEvent != null) CheckedUpdatedEvent();
            }
        }
        public void ClearCombo()
        {
            try
            {
                this._RegExpFilters = new RegularExpressionFilters();
                // Clearing the flag makes GetValues return a fresh empty set instead of this copy.
                this._RegExpFilters.Initialized = false;
                RefreshUI();
            }
            catch
            { }
        }
        public RegularExpressionFilters GetValues()
        {
            try
            {
                // Filters that were never loaded report nothing, whatever the list shows.
                if (!_RegExpFilters.Initialized)
                {
                    return new RegularExpressionFilters();
                }
                for (int i = 0; i < _clbFilters.Items.Count; i++)
                {
                    // Only Checked enables a filter, so an Indeterminate box counts as disabled.
                    if (_clbFilters.GetItemCheckState(i) == CheckState.Checked)
                    {
                        _RegExpFilters.SetEnabled(((RegularExpressionFilter)_clbFilters.Items[i]).RuleId, true);
                    }
                    else
                    {
                        _RegExpFilters.SetEnabled(((RegularExpressionFilter)_clbFilters.Items[i]).RuleId, false);
                    }
                }
                // Returned as a clone, so the caller's object is separate from the held one.
                return (RegularExpressionFilters)this._RegExpFilters.Clone();
            }
            catch (InvalidOperationException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                throw;
            }
        }
        #region Private Methods

        private void RefreshUI(RegularExpressionFilters regExpFilters)
        {
            try
            {
                // Clones the input, so later edits to the caller's object do not reach the list.
                this._RegExpFilters = (RegularExpressionFilters)regExpFilters.Clone();
                this._RegExpFilters.Initialized = true;
                RefreshUI();
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        #endregion Private Methods

        #region Event Handlers
        /// <summary>
        /// ItemCheck fires before the box changes state. The handler therefore applies e.NewValue
        /// itself, with the handler detached so it does not run again, and GetValues then sees the
        /// new state.
        /// </summary>
        private void _clbFilters_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            try
            {
                CheckedListBox chkedLstBx = (CheckedListBox)sender;
                _clbFilters.ItemCheck -= _clbFilters_ItemCheck;
                chkedLstBx.SetItemCheckState(e.Index, e.NewValue);
                _clbFilters.ItemCheck += _clbFilters_ItemCheck;
                this.GetValues();
                // inform display control
                if (CheckedUpdatedEvent != null) CheckedUpdatedEvent();
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex, LogWriter.Log4OmLogLevel.Error);
            }
        }

        private void _tsbEdit_Click(object sender, EventArgs e)
        {
            try
            {
                // The editor receives the held instance, not a clone.
                var editor = new RegularExpressionEditor(this._RegExpFilters);
                if (editor.ShowDialog() == DialogResult.OK)
                {
                    // Listeners get the held instance before the list is rebuilt. RefreshUI then
                    // swaps in a clone of it, so the object passed here is no longer the one the
                    // control holds.
                    if (FiltersUpdatedEvent != null) FiltersUpdatedEvent(this._RegExpFilters);
                    RefreshUI(this._RegExpFilters);
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        private void _tsbRefresh_Click(object sender, EventArgs e)
        {
            try
            {
                // Only notifies the host; the control does not reload anything itself.
                if (RefreshRequiredEvent != null) RefreshRequiredEvent();
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }
        #endregion Event Handlers
        #region Cleanup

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
            this._toolStrip = new ToolStrip();
            this._tsbEdit = new ToolStripButton();
            this._tsbRefresh = new ToolStripButton();
            this.panel = new Panel();
            this._clbFilters = new CheckedListBox();
            this._toolStrip.SuspendLayout();
            this.panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _toolStrip
            // 
            this._toolStrip.Items.AddRange(new ToolStripItem[] {
            this._tsbEdit,
            this._tsbRefresh});
            this._toolStrip.Location = new Point(0, 0);
            this._toolStrip.Name = "_toolStrip";
            this._toolStrip.Size = new Size(150, 25);
            this._toolStrip.TabIndex = 1;
            this._toolStrip.Text = "Filters";
            // 
            // _tsbEdit
            // 
            this._tsbEdit.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this._tsbEdit.ImageTransparentColor = Color.Magenta;
            this._tsbEdit.Name = "_tsbEdit";
            this._tsbEdit.Size = new Size(31, 22);
            this._tsbEdit.Text = "Edit";
            this._tsbEdit.Click += new EventHandler(this._tsbEdit_Click);
            // 
            // _tsbRefresh
            // 
            this._tsbRefresh.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this._tsbRefresh.Image = ((Image)(ImageResources.Refresh()));
            this._tsbRefresh.ImageTransparentColor = Color.Magenta;
            this._tsbRefresh.Name = "_tsbRefresh";
            this._tsbRefresh.Size = new Size(23, 22);
            this._tsbRefresh.Text = "Refresh";
            this._tsbRefresh.Click += new EventHandler(this._tsbRefresh_Click);
            // 
            // panel
            // 
            this.panel.Controls.Add(this._clbFilters);
            this.panel.Dock = DockStyle.Fill;
            this.panel.Location = new Point(0, 25);
            this.panel.Margin = new Padding(0);
            this.panel.Name = "panel";
            this.panel.Size = new Size(150, 125);
            this.panel.TabIndex = 2;
            // 
            // _clbFilters
            // 
            this._clbFilters.Dock = DockStyle.Fill;
            this._clbFilters.FormattingEnabled = true;
            this._clbFilters.Location = new Point(0, 0);
            this._clbFilters.Name = "_clbFilters";
            this._clbFilters.Size = new Size(150, 125);
            this._clbFilters.TabIndex = 0;
            // 
            // RegularExpressionControl
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(this.panel);
            this.Controls.Add(this._toolStrip);
            this.Name = "RegularExpressionControl";
            this._toolStrip.ResumeLayout(false);
            this._toolStrip.PerformLayout();
            this.panel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Component Designer generated code

        #endregion Cleanup

        /// <summary>
        /// Signatures for the three events above; only FiltersUpdatedHandler carries data.
        /// </summary>
        public delegate void CheckedUpdatedHandler();
        public delegate void FiltersUpdatedHandler(RegularExpressionFilters filters);
        public delegate void RefreshRequiredHandler();

    }
}
