/*
 * A WinForms user control lets the user pick an IOTA group and then an island from two drop-down
 * lists filled from an IotaDatabase. Loading or filtering groups rebuilds the group list and then
 * calls SetIotaGroupIsland to restore the previous group and island by their text. Picking a group
 * rebuilds the island list from all of its subgroups and points a link label at ExternalUrl plus
 * the group text. Picking an island shows its comment, green when Excluded is "No" and red
 * otherwise. Both lists keep a placeholder entry at index 0, so SelectedIndex 0 means nothing
 * chosen.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GalvoTra.BE;
using GalvoTra.Common;

namespace IOTAControl
{
    public class IOTAControl : UserControl
    {
        private IContainer components;
        private Label Gui_groupLabel;
        private Label Gui_islandLabel;
        private ComboBox Gui_iotaGrp;
        private ComboBox Gui_iotaIsn;
        private Label Gui_IslandInfo;
        private Button DXCCReset;
        private LinkLabel Gui_Group_Url;

        /// <summary>
        /// Starts as an empty database so the lists can be built before a caller supplies one
        /// through the IotaDatabase setter.
        /// </summary>
        private IotaDatabase _iotaDatabase = new IotaDatabase();
        /// <summary>
        /// Used as a prefix: RefreshIota appends the group text to it to build the link target
        /// stored in Gui_Group_Url.Tag.
        /// </summary>
        public string ExternalUrl = string.Empty;

        public IOTAControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Write-only; assigning a database reloads the groups and tries to keep the current group
        /// and island if the new data still lists them.
        /// </summary>
        public IotaDatabase IotaDatabase
        {
            set
            {
                _iotaDatabase = value;
                LoadGroups();
            }
        }

        private void LoadGroups()
        {
            // The texts are read before Items.Clear, because clearing drops the selection they are
            // restored from.
            var iotaGroup = Gui_iotaGrp.Text;
            var iotaIsland = Gui_iotaIsn.Text;
            // Undoes the gold background that DXCCReset_Click sets.
            Gui_iotaGrp.BackColor = SystemColors.Window;

            Gui_iotaGrp.Items.Clear();
            Gui_iotaGrp.Items.Add(new IotaGroup());
            try
            {
                foreach (var iotaGroup2 in _iotaDatabase.Groups)
                    Gui_iotaGrp.Items.Add(iotaGroup2);
            }
            catch
            {
                // If enumeration fails partway, the list is replaced by a single empty entry so
                // index 0 still exists.
                Gui_iotaGrp.Items.Clear();
                Gui_iotaGrp.Items.Add(string.Empty);
            }

            SetIotaGroupIsland(iotaGroup, iotaIsland);
        }

        /// <summary>
        /// Keeps groups with no DxccId entries and groups whose entries contain pDxccId; for
        /// example, entries {"A","B"} with pDxccId "B" are added, {"A"} is skipped. A null pDxccId
        /// throws on the first group that has entries, and the catch leaves one empty entry.
        /// </summary>
        private void LoadGroupsForDxcc(string pDxccId)
        {
            var iotaGroup = Gui_iotaGrp.Text;
            var iotaIsland = Gui_iotaIsn.Text;
            Gui_iotaGrp.Items.Clear();
            Gui_iotaGrp.Items.Add(new IotaGroup());

            Gui_iotaGrp.BackColor = SystemColors.Window;

            try
            {
                foreach (var iotaGroup2 in _iotaDatabase.Groups)
                    if (iotaGroup2.DxccId.Count() > 0)
                    {
                        foreach (var dxccIdCode in iotaGroup2.DxccId)
                            if (dxccIdCode == pDxccId.ToString())
                                Gui_iotaGrp.Items.Add(iotaGroup2);
                    }
                    else
                    {
                        Gui_iotaGrp.Items.Add(iotaGroup2);
                    }
            }
            catch
            {
                Gui_iotaGrp.Items.Clear();
                Gui_iotaGrp.Items.Add(string.Empty);
            }

            SetIotaGroupIsland(iotaGroup, iotaIsland);
        }

        private void IOTAControl_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// SelectedItem is null when nothing is selected; the resulting exception is caught and
        /// turned into an empty string.
        /// </summary>
        public string GetIotaIsland()
        {
            try
            {
                return Gui_iotaIsn.SelectedItem.ToString();
            }
            catch
            {
                return string.Empty;
            }
        }

        public string GetIotaGroup()
        {
            try
            {
                return Gui_iotaGrp.SelectedItem.ToString();
            }
            catch
            {
                return string.Empty;
            }
        }

        private void Gui_iotaGrp_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshIota();
        }

        /// <summary>
        /// Only an item whose type is exactly IotaGroup yields islands; the empty-string
        /// placeholder left by a failed load gets "n.a." instead.
        /// </summary>
        private void RefreshIota()
        {
            Gui_iotaIsn.Items.Clear();
            Gui_iotaIsn.Items.Add(string.Empty);

            try
            {
                if (Gui_iotaGrp.SelectedItem.GetType() == typeof(IotaGroup))
                {
                    Gui_Group_Url.Text = ((IotaGroup) Gui_iotaGrp.SelectedItem).Name;
                    // Tag holds the address that LinkLabel1_LinkClicked opens.
                    Gui_Group_Url.Tag = ExternalUrl + Gui_iotaGrp.Text;
                    foreach (var subgroup in ((IotaGroup) Gui_iotaGrp.SelectedItem).SubGroups)
                    foreach (var island in subgroup.Islands)
                        Gui_iotaIsn.Items.Add(island);
                }
                else
                {
                    Gui_Group_Url.Text = @"n.a.";
                    Gui_Group_Url.Tag = @"n.a.";
                }
            }
            catch
            {
                // Drops any islands added before the failure and restores the single empty entry.
                Gui_iotaIsn.Items.Clear();
                Gui_iotaIsn.Items.Add(string.Empty);
            }

            // Index 0 exists on every path, and selecting it fires
            // Gui_iotaIsn_SelectedIndexChanged so the info label matches the new list.
            Gui_iotaIsn.SelectedIndex = 0;
        }

        private void Gui_iotaIsn_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (Gui_iotaIsn.SelectedItem.GetType() == typeof(IotaIsland))
                {
                    // Any value other than the exact text "No", null included, takes the red
                    // warning branch.
                    if (((IotaIsland) Gui_iotaIsn.SelectedItem).Excluded == @"No")
                    {
                        Gui_IslandInfo.Text = @"Info: " + ((IotaIsland) Gui_iotaIsn.SelectedItem).Comment;
                        Gui_IslandInfo.ForeColor = Color.OliveDrab;
                    }
                    else
                    {
                        Gui_IslandInfo.Text = @"Warning: " + ((IotaIsland) Gui_iotaIsn.SelectedItem).Comment;
                        Gui_IslandInfo.ForeColor = Color.Red;
                    }
                }
                else
                {
                    Gui_IslandInfo.Text = @"n.a.";
                    Gui_IslandInfo.ForeColor = Color.OliveDrab;
                    }
            }
            catch
            {
                Gui_IslandInfo.Text = @"n.a.";
                Gui_IslandInfo.ForeColor = Color.OliveDrab;
            }
        }

        public void SetIotaGroupIsland(string group, string island)
        {
            try
            {
                // FindStringExact returns -1 for an unknown group, which clears the selection
                // instead of throwing.
                Gui_iotaGrp.SelectedIndex = Gui_iotaGrp.FindStringExact(group);
            }
            catch
            {
                Gui_iotaGrp.SelectedIndex = 0;
            }

            try
            {
                // Called directly because setting the same index again does not raise
                // SelectedIndexChanged, which would leave the island list stale. With no group
                // selected, RefreshIota's own catch leaves only the empty island.
                RefreshIota();
                Gui_iotaIsn.SelectedIndex = Gui_iotaIsn.FindStringExact(island);
            }
            catch
            {
                Gui_iotaIsn.SelectedIndex = 0;
            }
        }

        private void Gui_Info_Click(object sender, EventArgs e)
        {
            // Texts shorter than two characters, such as an empty label, show no message box.
            if (Gui_IslandInfo.Text.Length > 1)
                MessageBox.Show(Gui_IslandInfo.Text);
        }

        private void Gui_iotaGrp_Enter(object sender, EventArgs e)
        {
            Gui_groupLabel.ForeColor = Color.Red;
        }

        private void Gui_iotaGrp_Leave(object sender, EventArgs e)
        {
            Gui_groupLabel.ForeColor = SystemColors.ControlText;
        }

        private void Gui_iotaIsn_Enter(object sender, EventArgs e)
        {
            Gui_islandLabel.ForeColor = Color.Red;
        }

        private void Gui_iotaIsn_Leave(object sender, EventArgs e)
        {
            Gui_islandLabel.ForeColor = SystemColors.ControlText;
        }

        public void Clear()
        {
            LoadGroups();
            // Goes back to the placeholder after the reload restores the old selection.
            Gui_iotaGrp.SelectedIndex = 0;
        }


        public void PresetDxcc(string dxccId)
        {
            // Narrows the groups to the given DxccId and then drops any restored selection.
            LoadGroupsForDxcc(dxccId);
            Gui_iotaGrp.SelectedIndex = 0;
        }

        public void ResetDxcc()
        {
            LoadGroups();
        }

        private void DXCCReset_Click(object sender, EventArgs e)
        {
            ResetDxcc();
            // Set after ResetDxcc, because LoadGroups resets the colour to Window; it stays gold
            // until the next load.
            Gui_iotaGrp.BackColor = Color.Gold;
        }

        private void LinkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Only a non-empty string Tag is opened; Process.Start errors are logged, not
                // shown.
                if (Gui_Group_Url.Tag != null)
                    if (Gui_Group_Url.Tag.GetType() == typeof(string) && !string.IsNullOrEmpty(Gui_Group_Url.Tag.ToString()))
                        Process.Start(Gui_Group_Url.Tag.ToString());
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(IOTAControl));
            Gui_groupLabel = new Label();
            Gui_islandLabel = new Label();
            Gui_iotaGrp = new ComboBox();
            Gui_iotaIsn = new ComboBox();
            Gui_IslandInfo = new Label();
            DXCCReset = new Button();
            Gui_Group_Url = new LinkLabel();
            SuspendLayout();
            // 
            // Gui_groupLabel
            // 
            resources.ApplyResources(Gui_groupLabel, "Gui_groupLabel");
            Gui_groupLabel.Name = "Gui_groupLabel";
            // 
            // Gui_islandLabel
            // 
            resources.ApplyResources(Gui_islandLabel, "Gui_islandLabel");
            Gui_islandLabel.Name = "Gui_islandLabel";
            // 
            // Gui_iotaGrp
            // 
            Gui_iotaGrp.DropDownStyle = ComboBoxStyle.DropDownList;
            Gui_iotaGrp.FormattingEnabled = true;
            resources.ApplyResources(Gui_iotaGrp, "Gui_iotaGrp");
            Gui_iotaGrp.Name = "Gui_iotaGrp";
            Gui_iotaGrp.SelectedIndexChanged += Gui_iotaGrp_SelectedIndexChanged;
            Gui_iotaGrp.Enter += Gui_iotaGrp_Enter;
            Gui_iotaGrp.Leave += Gui_iotaGrp_Leave;
            // 
            // Gui_iotaIsn
            // 
            Gui_iotaIsn.DropDownStyle = ComboBoxStyle.DropDownList;
            Gui_iotaIsn.FormattingEnabled = true;
            resources.ApplyResources(Gui_iotaIsn, "Gui_iotaIsn");
            Gui_iotaIsn.Name = "Gui_iotaIsn";
            Gui_iotaIsn.SelectedIndexChanged += Gui_iotaIsn_SelectedIndexChanged;
            Gui_iotaIsn.Enter += Gui_iotaIsn_Enter;
            Gui_iotaIsn.Leave += Gui_iotaIsn_Leave;
            // 
            // Gui_IslandInfo
            // 
            Gui_IslandInfo.BackColor = Color.FromArgb(243, 243, 243);
            Gui_IslandInfo.ForeColor = Color.OliveDrab;
            resources.ApplyResources(Gui_IslandInfo, "Gui_IslandInfo");
            Gui_IslandInfo.Name = "Gui_IslandInfo";
            Gui_IslandInfo.Click += Gui_Info_Click;
            // 
            // DXCCReset
            // 
            DXCCReset.BackgroundImage = (Image) ResourceAccessor.GetResetImage();
            resources.ApplyResources(DXCCReset, "DXCCReset");
            DXCCReset.Name = "DXCCReset";
            DXCCReset.UseVisualStyleBackColor = true;
            DXCCReset.Click += DXCCReset_Click;
            // 
            // Gui_Group_Url
            // 
            Gui_Group_Url.BackColor = Color.FromArgb(243, 243, 243);
            resources.ApplyResources(Gui_Group_Url, "Gui_Group_Url");
            Gui_Group_Url.Name = "Gui_Group_Url";
            Gui_Group_Url.TabStop = true;
            Gui_Group_Url.LinkClicked += LinkLabel1_LinkClicked;
            // 
            // IOTAControl
            // 
            AutoScaleMode = AutoScaleMode.Inherit;
            BackColor = Color.Transparent;
            Controls.Add(Gui_Group_Url);
            Controls.Add(DXCCReset);
            Controls.Add(Gui_IslandInfo);
            Controls.Add(Gui_iotaIsn);
            Controls.Add(Gui_iotaGrp);
            Controls.Add(Gui_islandLabel);
            Controls.Add(Gui_groupLabel);
            DoubleBuffered = true;
            Name = "IOTAControl";
            resources.ApplyResources(this, "$this");
            Load += IOTAControl_Load;
            ResumeLayout(false);
            PerformLayout();
        }
    }

    /// <summary>
    /// Pairs a display text with any object: list controls show the text through ToString, while
    /// Container returns the object.
    /// </summary>
    public class IotaMember
    {
        private object _myData;
        private string _myDefinition = string.Empty;

        public IotaMember(string Definition, object Data)
        {
            _myDefinition = Definition;
            _myData = Data;
        }

        public object Container => _myData;

        public override string ToString()
        {
            return _myDefinition;
        }
    }
}
