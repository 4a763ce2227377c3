/*
 * Keeps an editable tree of frequency memories and saves it as XML at path. On Load the tree is
 * rebuilt from the file, or set to a single default root when the file is missing, empty or
 * unreadable. The control then subscribes to Storage's frequency event, which keeps freqControl
 * showing the current frequency until Dispose unsubscribes. Nodes come in three kinds, told apart
 * by Tag: the string "rootnode" for the root, "treenode" for folders, and a decimal for frequency
 * leaves; only the first two accept children. Double-clicking a leaf raises FreqUpdatedEvent, and
 * within this class the tree is written back only by the save button, Save or a reset.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using GalvoTra.Common;
using GalvoTra.Storage;

namespace GalvoTra.Memory
{
    public partial class MemoryReminder : UserControl
    {
        /// <summary>
        /// Carries the frequency parsed from a double-clicked leaf's Tag.
        /// </summary>
        public delegate void FreqUpdatedHandler(decimal freq);

        public event FreqUpdatedHandler FreqUpdatedEvent;

        /// <summary>
        /// Replaced on every load and save; Create_XML_RootNode creates its elements through this
        /// field, so it must be set before that call.
        /// </summary>
        private XmlDocument _xmlDoc;
        /// <summary>
        /// The same file is used for loading at start-up and for every save and reset.
        /// </summary>
        string path = Constants.Log4OMFolder + "\\mymemory.xml";
        /// <summary>
        /// Node under the cursor at the last mouse-down, read by MouseUp to pick the label to edit;
        /// null when the press hit empty space.
        /// </summary>
        private TreeNode _tvwNodeMap;

        public MemoryReminder()
        {
            InitializeComponent();
        }

        private void MemoryReminder_Load(object sender, EventArgs e)
        {
            try
            {
                XmlToTreeView(path, tvMemory);
                // Dispose, in the designer part, removes this subscription.
                Storage.Storage.FreqUpdatedEvent += Storage_FreqUpdatedEvent;
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Mirrors the shared frequency into freqControl, so adding a frequency captures the one
        /// currently in use.
        /// </summary>
        private void Storage_FreqUpdatedEvent(decimal frequency)
        {
            freqControl.Value = frequency;
        }

        public void Save()
        {
            try
            {
                TreeViewToXml(tvMemory, path);

            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Writes a "TreeView" root element with one nested "TreeNode" element per tree node,
        /// keeping Text, Tag, ImgIndex and SelectImgIndex as attributes; the file is overwritten,
        /// and errors are logged instead of thrown.
        /// </summary>
        public void TreeViewToXml(TreeView treeView, string path)
        {
            try
            {
                _xmlDoc = new XmlDocument();
                _xmlDoc.AppendChild(_xmlDoc.CreateElement("TreeView"));
                Create_XML_RootNode(_xmlDoc.DocumentElement, treeView.Nodes);
                _xmlDoc.Save(path);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }
        public void XmlToTreeView(string path, TreeView treeView)
        {
            try
            {
                if (!File.Exists(path))
                {
                    SetDefaultTree();
                    return;
                }
             
                _xmlDoc = new XmlDocument();
                // With no resolver, no external resources such as DTDs or entities are fetched
                // while loading.
                _xmlDoc.XmlResolver = null;
                _xmlDoc.Load(path);
                // Clearing happens only after the file has parsed; on any exception the catch
                // below replaces the tree with the default root anyway.
                treeView.Nodes.Clear();
                LoadTreeRoot(treeView.Nodes, _xmlDoc.DocumentElement.ChildNodes);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                SetDefaultTree();

            }
            finally
            {
                // Runs in every case, including the missing-file return, and expands tvMemory, the
                // control's own tree.
                tvMemory.ExpandAll();
            }
        }

        /// <summary>
        /// Recursive; returns the last element created at this level, or null when the collection
        /// is empty.
        /// </summary>
        private XmlNode Create_XML_RootNode(XmlNode oXmlNode, TreeNodeCollection oTreeNodes)
        {
            XmlNode oXmlRootNode = null;

            foreach (TreeNode oTreeNode in oTreeNodes)
            {
                oXmlRootNode = _xmlDoc.CreateElement("TreeNode");
                oXmlRootNode.Attributes.Append(_xmlDoc.CreateAttribute("Text"));
                oXmlRootNode.Attributes["Text"].Value = oTreeNode.Text;
                oXmlRootNode.Attributes.Append(_xmlDoc.CreateAttribute("Tag"));
                // A leaf's decimal Tag is stored as text, so 14.074 becomes "14.074", and it reads
                // back as a string.
                oXmlRootNode.Attributes["Tag"].Value = oTreeNode.Tag.ToString();
                oXmlRootNode.Attributes.Append(_xmlDoc.CreateAttribute("ImgIndex"));
                oXmlRootNode.Attributes["ImgIndex"].Value = oTreeNode.ImageIndex.ToString();
                oXmlRootNode.Attributes.Append(_xmlDoc.CreateAttribute("SelectImgIndex"));
                oXmlRootNode.Attributes["SelectImgIndex"].Value = oTreeNode.SelectedImageIndex.ToString();

                if (oXmlNode != null)
                {
                    oXmlNode.AppendChild(oXmlRootNode);
                }

                if (oTreeNode.Nodes.Count > 0)
                {
                    Create_XML_RootNode(oXmlRootNode, oTreeNode.Nodes);
                }
            }
            return oXmlRootNode;
        }

        private void LoadTreeRoot(TreeNodeCollection treeNodeCollection, XmlNodeList xmlNodeList)
        {
            try
            {
                if (xmlNodeList.Count == 0)
                {
                    SetDefaultTree();
                    return;
                }
                foreach (XmlNode oXmlRootNode in xmlNodeList)
                {
                    try
                    {
                        // Each node has its own try, so a node with a missing attribute or a
                        // non-integer image index is logged and skipped together with its subtree,
                        // while its siblings still load.
                        TreeNode oTreeNode = new TreeNode(oXmlRootNode.Attributes["Text"].Value);
                        oTreeNode.Tag = oXmlRootNode.Attributes["Tag"].Value.ToString();
                        oTreeNode.ImageIndex = int.Parse(oXmlRootNode.Attributes["ImgIndex"].Value.ToString());
                        oTreeNode.SelectedImageIndex = int.Parse(oXmlRootNode.Attributes["SelectImgIndex"]
                            .Value.ToString());

                        // Children are built into the new node's own collection first; only then
                        // is the finished node added.
                        if (oXmlRootNode.ChildNodes.Count > 0) LoadTreeRoot(oTreeNode.Nodes, oXmlRootNode.ChildNodes);
                        treeNodeCollection.Add(oTreeNode);
                    }
                    catch (Exception ex)
                    {
                        LogWriter.Write("Not found: " + oXmlRootNode.Attributes["Tag"].Value.ToString(), ex);
                    }
                }

                // If every top-level entry was skipped, the default root takes their place, so the
                // tree never ends up empty.
                if (treeNodeCollection.Count == 0)
                {
                    SetDefaultTree();
                }
            }
            catch (Exception ex)
            {
                SetDefaultTree();
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Clears tvMemory itself, not any collection a caller was filling, and leaves one root
        /// "Radio 1" tagged "rootnode" with image 0.
        /// </summary>
        private void SetDefaultTree()
        {
            try
            {
                tvMemory.Nodes.Clear();
                TreeNode oTreeNode = new TreeNode();
                oTreeNode.Text = "Radio 1";
                oTreeNode.ImageIndex = 0;
                oTreeNode.SelectedImageIndex = 0;
                oTreeNode.Tag = "rootnode";
                tvMemory.Nodes.Add(oTreeNode);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        private void tvMemory_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            try
            {
                // Example: a reloaded leaf tagged "14.074" parses to 14.074 and is raised; folder
                // and root tags fail to parse, and nothing is raised when no one listens.
                if (e.Node != null && e.Node.Tag != null && FreqUpdatedEvent != null)
                {
                    decimal frequency;
                    if (decimal.TryParse(e.Node.Tag.ToString(), out frequency) && frequency > 0)
                    {
                        FreqUpdatedEvent(frequency);
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }
        /// <summary>
        /// Wired to btnAddNode's Click in the designer, not to text changes. It adds a folder named
        /// after txtNewNode under the selected root or folder, with image 1 and tag "treenode"; the
        /// text box keeps its text.
        /// </summary>
        private void txtNewNode_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(txtNewNode.Text)) return;

                if (tvMemory.SelectedNode == null)
                {
                    MessageBox.Show("Select a root to add the new node!", "Log4OM",
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                // Leaves, whose Tag is a frequency, are refused as parents.
                if (tvMemory.SelectedNode != null && tvMemory.SelectedNode.Tag.ToString() != "rootnode"
                && tvMemory.SelectedNode.Tag.ToString() != "treenode")
                {
                    MessageBox.Show("This node is readonly", "Log4OM", MessageBoxButtons.OK,
                        MessageBoxIcon.Exclamation);
                    return;
                }

                if (tvMemory.SelectedNode != null)
                {
                    if (tvMemory.SelectedNode.Tag.ToString() == "rootnode" || tvMemory.SelectedNode.Tag.ToString() == "treenode")
                    {
                        TreeNode oNode = new TreeNode();
                        oNode.Text = txtNewNode.Text;
                        oNode.ImageIndex = 1;
                        oNode.SelectedImageIndex = 1;
                        oNode.Tag = "treenode";
                        tvMemory.SelectedNode.Nodes.Add(oNode);
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
            finally
            {
                tvMemory.ExpandAll();
            }
        }

        /// <summary>
        /// Does the same as Save without its own try; TreeViewToXml already logs errors.
        /// </summary>
        private void btnSaveTree_Click(object sender, EventArgs e)
        {
            TreeViewToXml(tvMemory, path);
        }

        /// <summary>
        /// Wired to the button named Clear in the designer. It adds a frequency leaf under the
        /// selected root or folder.
        /// </summary>
        private void btnAddFreq_Click(object sender, EventArgs e)
        {
            try
            {
                if (tvMemory.SelectedNode == null)
                {
                    MessageBox.Show("You need to choose a memory category first!", "Log4OM",
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                if (tvMemory.SelectedNode != null && tvMemory.SelectedNode.Tag.ToString() != "rootnode"
                && tvMemory.SelectedNode.Tag.ToString() != "treenode")
                {
                    MessageBox.Show("This node is readonly", "Log4OM", MessageBoxButtons.OK,
                        MessageBoxIcon.Exclamation);
                    return;
                }
                // Checks run in order (selection, node kind, non-zero frequency, description); the
                // first missing input gets focus, and nothing is added.
                if (freqControl.Value == 0)
                {
                    freqControl.Focus();
                    return;
                }
                if (string.IsNullOrEmpty(txtDescription.Text))
                {
                    txtDescription.Focus();
                    return;
                }
                if (tvMemory.SelectedNode != null)
                {
                    if (tvMemory.SelectedNode.Tag.ToString() == "rootnode" || tvMemory.SelectedNode.Tag.ToString() == "treenode")
                    {
                        TreeNode oNode = new TreeNode();
                        // A value of 14.074 with description "FT8" gives "14.074 -> FT8".
                        oNode.Text = freqControl.Value.ToString() + " -> " + txtDescription.Text;
                        oNode.ImageIndex = 2;
                        oNode.SelectedImageIndex = 2;
                        // The Tag is a decimal here and a string after reload; double-click
                        // handles both through ToString.
                        oNode.Tag = freqControl.Value;
                        tvMemory.SelectedNode.Nodes.Add(oNode);
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
            finally
            {
                tvMemory.ExpandAll();
            }
        }

        private void btnRemoveNode_Click(object sender, EventArgs e)
        {
            try
            {
                if (tvMemory.SelectedNode != null)
                {
                    // The test passes for any selected node whose Tag is not "rootnode", so leaves
                    // and folders, with their children, can be deleted but the root cannot.
                    if (tvMemory.SelectedNode.Tag.ToString() == "treenode" || tvMemory.SelectedNode.Tag.ToString() != "rootnode")
                    {
                        if (MessageBox.Show("Are you sure you want to delete this node?", "Log4OM", MessageBoxButtons.YesNo) == DialogResult.Yes)
                        {
                            tvMemory.SelectedNode.Remove();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
            finally
            {
                tvMemory.ExpandAll();
            }
        }

        private void btnResetTree_Click(object sender, EventArgs e)
        {
            try
            {
                // On Yes the default root is restored and saved at once, so the old file content
                // is overwritten.
                if (MessageBox.Show("Are you sure you want to reset the tree?", "Log4OM", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    SetDefaultTree();
                    Save();
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        private void tvMemory_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // The dragged TreeNode itself is the drag data, read back in DragDrop with
            // GetData(typeof(TreeNode)).
            DoDragDrop(e.Item, DragDropEffects.Move);
        }

        private void tvMemory_DragEnter(object sender, DragEventArgs e)
        {
            // Every drag is accepted as a move; the target checks happen on drop.
            e.Effect = DragDropEffects.Move;
        }

        private void tvMemory_DragDrop(object sender, DragEventArgs e)
        {
            try
            {
                // e.X and e.Y are screen coordinates, so they are converted before hit-testing the
                // tree.
                Point targetPoint = tvMemory.PointToClient(new Point(e.X, e.Y));
                TreeNode targetNode = tvMemory.GetNodeAt(targetPoint);
                TreeNode draggedNode = (TreeNode)e.Data.GetData(typeof(TreeNode));

                // Dropping onto empty space or onto the dragged node itself does nothing.
                if (!draggedNode.Equals(targetNode) && targetNode != null)
                {

                    if (targetNode.Tag.ToString() != "rootnode" && targetNode.Tag.ToString() != "treenode")
                    {
                        MessageBox.Show("This node is readonly", "Log4OM", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                    // Walks up from the target; if the dragged node is one of its ancestors, the
                    // move would put a node inside its own subtree, so it is abandoned.
                    for (TreeNode parentNode = targetNode.Parent; parentNode != null; parentNode = parentNode.Parent)
                    {
                        if (parentNode == draggedNode)
                        {
                            return;
                        }
                    }
                    // Removed first because a TreeNode can belong to only one collection at a
                    // time.
                    draggedNode.Remove();

                    targetNode.Nodes.Add(draggedNode);
                    targetNode.Expand();
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// e.Label is null when the edit ends with no change or is cancelled, and then nothing
        /// happens; an empty label is rejected and editing reopens.
        /// </summary>
        private void tvMemory_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            if (e.Label != null)
            {
                if (e.Label.Length > 0)
                {
                    e.Node.EndEdit(false);
                }
                else
                {
                    e.CancelEdit = true;
                    MessageBox.Show("Invalid tree node label.\n", "Log4OM");
                    e.Node.BeginEdit();
                }
            }
        }

        private void tvMemory_MouseDown(object sender, MouseEventArgs e)
        {
            // Recorded on every press; MouseUp checks the button.
            _tvwNodeMap = tvMemory.GetNodeAt(e.X, e.Y);
        }

        private void tvMemory_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button != MouseButtons.Right)
                {
                    return;
                }
                // Only nodes with a parent can be renamed; pressing on the root or on empty space
                // shows the message instead.
                if (_tvwNodeMap != null && _tvwNodeMap.Parent != null)
                {
                    tvMemory.SelectedNode = _tvwNodeMap;
                    // Turns label editing on for the whole tree, and it stays on after this edit.
                    tvMemory.LabelEdit = true;
                    if (!_tvwNodeMap.IsEditing)
                    {
                        _tvwNodeMap.BeginEdit();
                    }
                }
                else
                {
                    MessageBox.Show("This root cannot be modified!", "Log4OM");
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }
    }
}
