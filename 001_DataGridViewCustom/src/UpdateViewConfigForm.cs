/*
 * Lets the user choose which view columns are shown and in what order, using one list box of shown
 * columns and one of hidden columns. On load it matches the caller's configuration against a
 * freshly initialised full set by ColumnId to fill both boxes. The move and reorder handlers
 * change only the list boxes. OK then rewrites the configuration from the shown box, saves it
 * through FileManagement and closes with DialogResult.OK. The caller reads the result through
 * GetViewConfigurations, and the form's position is restored on load and recorded on close.
 */
using System;
using System.Windows.Forms;
using GalvoTra.BE;
using GalvoTra.Common;
using GalvoTra.Storage;
using GalvoTra.BL;
using GalvoTra;

namespace DataGridViewCustom
{
    public sealed class UpdateViewConfigForm : FormBase
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The constructor replaces this instance with the caller's collection, so OkClick clears
        /// and refills the very object the caller passed in.
        /// </summary>
        private ViewConfigurations viewconfig = new ViewConfigurations();
        private ListBox viewNotShowDataListBox;
        private Label viewNotShowDataLabel;
        private ListBox viewDataListBox;
        private Label viewDataLabel;
        private Button button1;
        private Button button2;
        private Button button3;
        private Button button4;
        private Button cancelButton;
        private Button okButton;

        public UpdateViewConfigForm(ViewConfigurations viewConfiguration, bool showControl)
        {
            viewconfig = viewConfiguration;

            InitializeComponent();
        }

        /// <summary>
        /// Returns the constructor's collection. After OK it holds the shown columns with Order
        /// renumbered from 0; after Cancel only the Sort applied during load has changed it.
        /// </summary>
        public ViewConfigurations GetViewConfigurations()
        {
            return this.viewconfig;
        }

        private void FormLoad(object sender, EventArgs e)
        {
            // set the posion of the form
            Storage.TheUserConfiguration.FormPositions.UpdateFormStatus(this);

            // make a wall clone and sort it
            ViewConfigurations tempViewConfigurations = new ViewConfigurations().Init();
            viewconfig.Sort();
            ViewConfigurations sortAvalViewCfg = new ViewConfigurations();
            // look what configurations are missing and retieve the last positions
            foreach (ViewConfiguration a in tempViewConfigurations)
            {
                bool found = false;
                foreach (ViewConfiguration b in viewconfig)
                {
                    if (a.ColumnId == b.ColumnId)
                    {
                        found = true;
                        // The caller's own entry is kept rather than the full-set one, so its
                        // stored Order and settings survive.
                        sortAvalViewCfg.Add(b);
                        break;
                    }
                }
                if (!found)
                {
                    // A hidden column carries Order 0 until OkClick numbers it again.
                    a.Order = 0;
                    viewNotShowDataListBox.Items.Add(a);
                }
            }
            // Re-sorting makes the shown box follow the collection's Sort order instead of the
            // full set's iteration order.
            sortAvalViewCfg.Sort();

            // fill in the shown listbox
            foreach (ViewConfiguration a in sortAvalViewCfg)
            {
                viewDataListBox.Items.Add(a);
            }
        }

        private void HideDoubleClick(object sender, EventArgs e)
        {
            Hide2ShowItem();
        }

        private void Hide2ShowClick(object sender, EventArgs e)
        {
            Hide2ShowItem();
        }

        /// <summary>
        /// Moves the selected hidden column to the end of the shown box, then selects the item that
        /// slid into its place, or the new last item. Example: 3 hidden items, index 2 moved, count
        /// becomes 2, so index 1 is selected; an emptied box gets -1.
        /// </summary>
        private void Hide2ShowItem()
        {
            if (viewNotShowDataListBox.SelectedItem == null)
            {
                return;
            }

            // The item is read and added while still selected, because removing it first would
            // clear SelectedItem.
            viewDataListBox.Items.Add(viewNotShowDataListBox.SelectedItem);
            int oldIndex = viewNotShowDataListBox.SelectedIndex;

            viewNotShowDataListBox.Items.Remove(viewNotShowDataListBox.SelectedItem);

            try
            {
                if (viewNotShowDataListBox.Items.Count <= oldIndex)
                {
                    viewNotShowDataListBox.SelectedIndex = viewNotShowDataListBox.Items.Count - 1;
                }
                else
                {
                    viewNotShowDataListBox.SelectedIndex = oldIndex;
                }
            }
            catch
            {
                viewNotShowDataListBox.SelectedIndex = -1;
            }
        }

        private void ViewDoubleClick(object sender, EventArgs e)
        {
            Show2HideItem();
        }

        private void Show2HideClick(object sender, EventArgs e)
        {
            Show2HideItem();
        }

        /// <summary>
        /// Mirror of Hide2ShowItem; the column is appended to the end of the hidden box, not at a
        /// sorted position.
        /// </summary>
        private void Show2HideItem()
        {
            if (viewDataListBox.SelectedItem == null)
            {
                return;
            }

            viewNotShowDataListBox.Items.Add(viewDataListBox.SelectedItem);
            int oldIndex = viewDataListBox.SelectedIndex;

            viewDataListBox.Items.Remove(viewDataListBox.SelectedItem);

            try
            {
                if (viewDataListBox.Items.Count <= oldIndex)
                {
                    viewDataListBox.SelectedIndex = viewDataListBox.Items.Count - 1;
                }
                else
                {
                    viewDataListBox.SelectedIndex = oldIndex;
                }

            }
            catch
            {
                viewDataListBox.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Swaps the selected item with the one above and keeps it selected, so repeated clicks
        /// keep moving it. Example: index 3 becomes 2; index 0 does nothing.
        /// </summary>
        private void MoveUpClick(object sender, EventArgs e)
        {
            if (viewDataListBox.SelectedItem == null)
            {
                return;
            }

            int index = viewDataListBox.SelectedIndex;
            object item = viewDataListBox.SelectedItem;
            if (index > 0)
            {
                viewDataListBox.Items.RemoveAt(index);
                viewDataListBox.Items.Insert(index - 1, item);
                viewDataListBox.SelectedIndex = index - 1;
            }
        }

        /// <summary>
        /// Same as MoveUpClick in the other direction; the last item does nothing.
        /// </summary>
        private void MoveDownClick(object sender, EventArgs e)
        {
            if (viewDataListBox.SelectedItem == null)
            {
                return;
            }

            int index = viewDataListBox.SelectedIndex;
            object item = viewDataListBox.SelectedItem;
            if (index < viewDataListBox.Items.Count - 1)
            {
                viewDataListBox.Items.RemoveAt(index);
                viewDataListBox.Items.Insert(index + 1, item);
                viewDataListBox.SelectedIndex = index + 1;
            }
        }

        /// <summary>
        /// Numbers the shown columns in display order, so X,Y,Z get Order 0,1,2. Order is set on
        /// the list item before cloning, so both the item and its stored clone carry the number. On
        /// an exception the error is logged, a message box appears only in debug mode, and the form
        /// stays open.
        /// </summary>
        private void OkClick(object sender, EventArgs e)
        {
            try
            {
                int order = 0;
                viewconfig.Clear();
                foreach (ViewConfiguration item in viewDataListBox.Items)
                {
                    item.Order = order++;
                    viewconfig.Add((ViewConfiguration)item.Clone());
                }
                new FileManagement().SaveViewConfiguration(viewconfig);
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                LogWriter.Write(StringTable.ec(1076280618), ex);
                if (Storage.DebugMode)
                {
                    MessageBox.Show(ex.Message, StringTable.ec(1076338533), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
        }

        /// <summary>
        /// Closes without touching viewconfig.
        /// </summary>
        private void Cancel(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void FormShown(object sender, EventArgs e)
        {
            Fix(this);
        }

        /// <summary>
        /// Runs after OK or Cancel and stores the position that UpdateFormStatus restores on the
        /// next load.
        /// </summary>
        private void CloseForm(object sender, FormClosedEventArgs e)
        {
            Storage.TheUserConfiguration.FormPositions.AddLocation(this);
            Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Double-clicking either list moves its selected item to the other list. button1 moves
        /// hidden to shown, button2 shown to hidden, button3 up and button4 down. OK and Cancel
        /// also set their DialogResult property.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpdateViewConfigForm));
            this.viewNotShowDataListBox = new ListBox();
            this.viewNotShowDataLabel = new Label();
            this.viewDataListBox = new ListBox();
            this.viewDataLabel = new Label();
            this.button1 = new Button();
            this.button2 = new Button();
            this.button3 = new Button();
            this.button4 = new Button();
            this.cancelButton = new Button();
            this.okButton = new Button();
            this.SuspendLayout();
            // 
            // viewNotShowDataListBox
            // 
            this.viewNotShowDataListBox.BackColor = System.Drawing.Color.LemonChiffon;
            this.viewNotShowDataListBox.FormattingEnabled = true;
            resources.ApplyResources(this.viewNotShowDataListBox, StringTable.ec(1076280572));
            this.viewNotShowDataListBox.Name = StringTable.ec(1076280572);
            this.viewNotShowDataListBox.DoubleClick += new EventHandler(this.HideDoubleClick);
            // 
            // viewNotShowDataLabel
            // 
            resources.ApplyResources(this.viewNotShowDataLabel, StringTable.ec(1076340228));
            this.viewNotShowDataLabel.Name = StringTable.ec(1076340228);
            // 
            // viewDataListBox
            // 
            this.viewDataListBox.BackColor = System.Drawing.Color.Honeydew;
            this.viewDataListBox.FormattingEnabled = true;
            resources.ApplyResources(this.viewDataListBox, StringTable.ec(1076280562));
            this.viewDataListBox.Name = StringTable.ec(1076280562);
            this.viewDataListBox.DoubleClick += new EventHandler(this.ViewDoubleClick);
            // 
            // viewDataLabel
            // 
            resources.ApplyResources(this.viewDataLabel, StringTable.ec(1076340202));
            this.viewDataLabel.Name = StringTable.ec(1076340202);
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, StringTable.ec(1076280550));
            this.button1.Name = StringTable.ec(1076280550);
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.Hide2ShowClick);
            // 
            // button2
            // 
            resources.ApplyResources(this.button2, StringTable.ec(1076280528));
            this.button2.Name = StringTable.ec(1076280528);
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new EventHandler(this.Show2HideClick);
            // 
            // button3
            // 
            resources.ApplyResources(this.button3, StringTable.ec(1076280519));
            this.button3.Name = StringTable.ec(1076280519);
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new EventHandler(this.MoveUpClick);
            // 
            // button4
            // 
            resources.ApplyResources(this.button4, StringTable.ec(1076280502));
            this.button4.Name = StringTable.ec(1076280502);
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Click += new EventHandler(this.MoveDownClick);
            // 
            // cancelButton
            // 
            this.cancelButton.BackgroundImage = ImageResources.GetCancelBitmap();
            resources.ApplyResources(this.cancelButton, StringTable.ec(1076281086));
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Name = StringTable.ec(1076281086);
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new EventHandler(this.Cancel);
            // 
            // okButton
            // 
            this.okButton.BackgroundImage = ImageResources.GetBitmap04();
            resources.ApplyResources(this.okButton, StringTable.ec(1076342205));
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Name = StringTable.ec(1076342205);
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new EventHandler(this.OkClick);
            // 
            // UpdateViewConfigForm
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            resources.ApplyResources(this, StringTable.ec(1076339956));
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.button4);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.viewDataLabel);
            this.Controls.Add(this.viewDataListBox);
            this.Controls.Add(this.viewNotShowDataLabel);
            this.Controls.Add(this.viewNotShowDataListBox);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = StringTable.ec(1076280487);
            this.FormClosed += new FormClosedEventHandler(this.CloseForm);
            this.Load += new EventHandler(this.FormLoad);
            this.Shown += new EventHandler(this.FormShown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
