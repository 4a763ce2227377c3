/*
 * Shows a tree of saved frequencies grouped in folders, stored in an XML file, and lets the user
 * add, rename, move, delete and recall them. On Load the file is read into the TreeView through
 * XmlToTreeView and XmlNodeToTreeNode, and the control subscribes to Storage's frequency event so
 * outside changes update the frequency input. Save and the save button write the tree back through
 * TreeViewToXml and TreeNodeToXmlNode. Node Tag values drive most rules: "root" and "Memories"
 * mark containers that accept children, while memory nodes carry their frequency, which a
 * double-click raises through FreqUpdatedEvent. When loading fails or yields no nodes, RootNode
 * puts a single default node in the tree.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

using GalvoTra.Common;
using GalvoTra.Storage;
using RSTControl;

namespace GalvoTra.Memory
{
	public class MemoryReminder : UserControl
	{
		// Xml
		private XmlDocument xmlDoc;
		private string xmlPath = Constants.Log4OMFolder + @"\Memory.xml";

		// FreqUpdatedEventHandler
		public delegate void FreqUpdatedHandler(decimal freq);
		/// <summary>
		/// Raised only from a double-click on a node whose Tag parses as a positive decimal; there
		/// is no raise when nobody is subscribed.
		/// </summary>
		public event FreqUpdatedHandler FreqUpdatedEvent;

		// Designer
		private IContainer components;
		private SplitContainer splitContainer;
		private TreeView treeView;
		private ImageList imageList;
		private FrequencyControl freqCtrl;
		private TextBox commentTxtBox;
		private Label commentLbl;
		private TextBox nodeTxtBox;
		private Label nodeLbl;
		private Button addMemBtn;
		private Button addFoldBtn;
		private Button saveBtn;
		private Button delBtn;
		private Label delLbl;
		private Button resetBtn;
		private Label resetLbl;

		// MemoryReminder
		public MemoryReminder()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Loading happens here rather than in the constructor because InitializeComponent wires
		/// this handler to Load. Load errors are handled inside XmlToTreeView, so this catch mainly
		/// covers the subscription.
		/// </summary>
		private void MemoryReminder_Load(object sender, EventArgs e)
		{
			try
			{
				XmlToTreeView(xmlPath, this.treeView);

				// Inbound direction: a frequency change published by Storage is copied into the
				// input, so a following Add uses it.
				Storage.Storage.FreqUpdatedEvent += new Storage.Storage.FreqUpdatedHandler((decimal freq) =>
				{
					this.freqCtrl.Value = freq;
				});
			}
			catch (Exception ex)
			{
				LogWriter.Write(ex);
			}
		}

		public void Save()
		{
			try
			{
				TreeViewToXml(this.treeView, xmlPath);
			}
			catch (Exception ex)
			{
				LogWriter.Write(ex);
			}
		}

		/// <summary>
		/// Each save builds a fresh document with a single "TreeView" root element and overwrites
		/// the file at path. The whole node hierarchy is written recursively beneath that root.
		/// </summary>
		public void TreeViewToXml(TreeView treeView, string path)
		{
			try
			{
				xmlDoc = new XmlDocument();
				xmlDoc.AppendChild(xmlDoc.CreateElement("TreeView"));
				TreeNodeToXmlNode(xmlDoc.DocumentElement, treeView.Nodes);
				xmlDoc.Save(path);
			}
			catch (Exception ex)
			{
				LogWriter.Write(ex);

				// After a failed save the in-memory tree is kept as it is, so unsaved entries
				// stay in the view.
			}
		}

		/// <summary>
		/// The default node is used in two cases: a missing file and any load or parse error.
		/// RootNode and ExpandAll act on this control's tree rather than on the treeView argument.
		/// </summary>
		public void XmlToTreeView(string path, TreeView treeView)
		{
			try
			{
				if (!File.Exists(path))
				{
					RootNode();

					return;
				}

				xmlDoc = new XmlDocument();
				xmlDoc.Load(path);
				
				// The tree is cleared only after the file has loaded, so a parse failure leaves
				// the old nodes until the catch replaces them.
				treeView.Nodes.Clear();

				XmlNodeToTreeNode(treeView.Nodes, xmlDoc.DocumentElement.ChildNodes);
			}
			catch(Exception ex)
			{
				LogWriter.Write(ex);

				RootNode();
			}
			finally
			{
				this.treeView.ExpandAll();
			}
		}

		/// <summary>
		/// Writes one "Node" element per tree node, with text, tag and both image indexes as
		/// attributes, and recurses into children so the XML nesting mirrors the tree. The returned
		/// value is the last element created at this level, or null when treeNodes is empty.
		/// </summary>
		private XmlNode TreeNodeToXmlNode(XmlNode xmlNode, TreeNodeCollection treeNodes)
		{
			XmlNode tempXmlNode = null;

			foreach (TreeNode treeNode in treeNodes)
			{
				tempXmlNode = xmlDoc.CreateElement("Node");
				tempXmlNode.Attributes.Append(xmlDoc.CreateAttribute("NodeText"));
				tempXmlNode.Attributes["NodeText"].Value = treeNode.Text;
				tempXmlNode.Attributes.Append(xmlDoc.CreateAttribute("TagRelease"));
				// A memory's decimal Tag becomes text here, for example 14.074 becomes "14.074",
				// which is what the double-click later parses.
				tempXmlNode.Attributes["TagRelease"].Value = treeNode.Tag.ToString();
				tempXmlNode.Attributes.Append(xmlDoc.CreateAttribute("ImageRelease"));
				tempXmlNode.Attributes["ImageRelease"].Value = treeNode.ImageIndex.ToString();
				tempXmlNode.Attributes.Append(xmlDoc.CreateAttribute("SelectedImageReleaseIndex"));
				tempXmlNode.Attributes["SelectedImageReleaseIndex"].Value = treeNode.SelectedImageIndex.ToString();

				if (xmlNode != null)
				{
					xmlNode.AppendChild(tempXmlNode);
				}

				if (treeNode.Nodes.Count > 0)
				{
					TreeNodeToXmlNode(tempXmlNode, treeNode.Nodes);
				}
			}

			return tempXmlNode;
		}

		/// <summary>
		/// Rebuilds tree nodes from "Node" elements, reading back the same four attributes that
		/// TreeNodeToXmlNode writes. The children are built before each node is added to its parent
		/// collection.
		/// </summary>
		private void XmlNodeToTreeNode(TreeNodeCollection treeNodes, XmlNodeList XmlNodes)
		{
			try
			{
				if (XmlNodes.Count == 0)
				{
					RootNode();

					return;
				}

				TreeNode tempTreeNode;
				foreach (XmlNode xmlNode in XmlNodes)
				{
					// A node whose attributes are missing or whose indexes fail to parse is logged
					// and skipped together with its whole subtree, and the loop moves on to its
					// siblings.
					try
					{
						tempTreeNode = new TreeNode(xmlNode.Attributes["NodeText"].Value);
						tempTreeNode.Tag = (xmlNode.Attributes["TagRelease"].Value.ToString());
						tempTreeNode.ImageIndex = int.Parse(xmlNode.Attributes["ImageRelease"].Value.ToString());
						tempTreeNode.SelectedImageIndex = int.Parse(xmlNode.Attributes["SelectedImageReleaseIndex"].Value.ToString());

						if (xmlNode.ChildNodes.Count > 0)
						{
							XmlNodeToTreeNode(tempTreeNode.Nodes, xmlNode.ChildNodes);
						}

						treeNodes.Add(tempTreeNode);
					}
					catch (Exception ex)
					{
						LogWriter.Write("Памяти тэг " + xmlNode.Attributes["TagRelease"].Value.ToString(), ex);
					}
				}

				// RootNode acts on the whole control, not on treeNodes, so a nested level with no
				// readable nodes also clears the visible tree and puts the default node there
				// while the outer levels keep adding.
				if (treeNodes.Count == 0)
				{
					RootNode();
				}
			}
			catch(Exception ex)
			{
				RootNode();

				LogWriter.Write(ex);
			}
		}

		// Default Add TreeView
		private void RootNode()
		{
			try
			{
				// Clearing first means a reset or failed load always ends with exactly this one
				// top-level node.
				this.treeView.Nodes.Clear();

				TreeNode treeNode = new TreeNode();
				treeNode.Text = "Памяти 40м, 80м, 20м";
				treeNode.ImageIndex = 0;
				treeNode.SelectedImageIndex = 0;
				// "root" lets this node accept folders and memories, and its lack of a parent
				// blocks renaming it.
				treeNode.Tag = "root";

				this.treeView.Nodes.Add(treeNode);
			}
			catch (Exception ex)
			{
				LogWriter.Write(ex);
			}
		}

		// Save Button
		private void SaveBtn_Click(object sender, EventArgs e)
		{
			TreeViewToXml(this.treeView, xmlPath);
		}

		// Add Mem
		private void AddMemBtn_Click(object sender, EventArgs e)
		{
			try
			{
				// Checks run in order: a selection, a container tag, a non-zero frequency, then a
				// non-empty comment; the last two only move focus to the missing input without a
				// message.
				if (this.treeView.SelectedNode == null)
				{
					MessageBox.Show("Выберите узел", "Сообщение", MessageBoxButtons.OK, MessageBoxIcon.Warning);

					return;
				}
				else if (this.treeView.SelectedNode != null && this.treeView.SelectedNode.Tag.ToString() != "Memories" && this.treeView.SelectedNode.Tag.ToString() != "root")
				{
					MessageBox.Show("В этот узел нельзя добавить память", "Сообщение", MessageBoxButtons.OK, MessageBoxIcon.Warning);

					return;
				}
				else if (this.freqCtrl.Value == 0)
				{
					this.freqCtrl.Focus();

					return;
				}
				else if (string.IsNullOrEmpty(this.commentTxtBox.Text))
				{
					this.commentTxtBox.Focus();

					return;
				}

				if (this.treeView.SelectedNode != null)
				{
					if (this.treeView.SelectedNode.Tag.ToString() == "Memories" || this.treeView.SelectedNode.Tag.ToString() == "root")
					{
						TreeNode treeNode = new TreeNode();
						// With a value of 7.05 and comment "net" the label reads "    7.05   |
						// net"; the Tag keeps the decimal itself for recall.
						treeNode.Text = "    " + this.freqCtrl.Value.ToString() + "   |   " + this.commentTxtBox.Text;
						treeNode.ImageIndex = 2;
						treeNode.SelectedImageIndex = 2;
						treeNode.Tag = this.freqCtrl.Value;

						this.treeView.SelectedNode.Nodes.Add(treeNode);
					}
				}
			}
			catch (Exception ex)
			{
				LogWriter.Write(ex);
			}
			finally
			{
				this.treeView.ExpandAll();
			}
		}

		// Add Fold
		private void AddFoldBtn_Click(object sender, EventArgs e)
		{
			try
			{
				// An empty folder name returns silently, before the selection is checked.
				if (string.IsNullOrEmpty(this.nodeTxtBox.Text))
				{
					return;
				}

				if (this.treeView.SelectedNode == null)
				{
					MessageBox.Show("Выберите узел", "Сообщение", MessageBoxButtons.OK, MessageBoxIcon.Warning);

					return;
				}
				else if (this.treeView.SelectedNode != null && this.treeView.SelectedNode.Tag.ToString() != "Memories" && this.treeView.SelectedNode.Tag.ToString() != "root")
				{
					MessageBox.Show("В этот узел нельзя добавить память", "Сообщение", MessageBoxButtons.OK, MessageBoxIcon.Warning);

					return;
				}

				if (this.treeView.SelectedNode != null)
				{
					if (this.treeView.SelectedNode.Tag.ToString() == "Memories" || this.treeView.SelectedNode.Tag.ToString() == "root")
					{
						TreeNode treeNode = new TreeNode();
						treeNode.Text = this.nodeTxtBox.Text;
						treeNode.ImageIndex = 1;
						treeNode.SelectedImageIndex = 1;
						treeNode.Tag = "Memories";

						this.treeView.SelectedNode.Nodes.Add(treeNode);
					}
				}
			}
			catch (Exception ex)
			{
				LogWriter.Write(ex);
			}
			finally
			{
				this.treeView.ExpandAll();
			}
		}
		
		// Del
		private void DelBtn_Click(object sender, EventArgs e)
		{
			try
			{
				if (this.treeView.SelectedNode != null)
				{
					// Every selected node except one tagged "root" is removed, after confirmation,
					// together with its descendants.
					if (this.treeView.SelectedNode.Tag.ToString() == "Memories" || this.treeView.SelectedNode.Tag.ToString() != "root")
					{
						if (MessageBox.Show("Удалить выбранный узел с зависимыми узлами? ", "Удалить", MessageBoxButtons.YesNo) == DialogResult.Yes)
						{
							this.treeView.SelectedNode.Remove();
						}
						else
						{
							return;
						}
					}
				}
			}
			catch(Exception ex)
			{
				LogWriter.Write(ex);
			}
			finally
			{
				this.treeView.ExpandAll();
			}
		}
		
		// Reset
		private void ResetBtn_Click(object sender, EventArgs e)
		{
			try
			{
				if (MessageBox.Show("Сбросить к значениям по умолчанию?", "Сообщение", MessageBoxButtons.YesNo) != DialogResult.Yes)
				{
					return;
				}

				// Reset also overwrites the file at once, so the previous tree cannot be reloaded
				// afterwards.
				RootNode();

				Save();
			}
			catch (Exception ex)
			{
				LogWriter.Write(ex);
			}
		}

		// TreeView
		private void TreeView_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			// Label is null when the edit ended without a change; an empty label is rejected and
			// editing starts again on the same node.
			if (e.Label != null)
			{
				if (e.Label.Length > 0)
				{
					e.Node.EndEdit(false);
				}
				else
				{
					e.CancelEdit = true;
					MessageBox.Show("Пустых ярлыков нет!", "Центр памяти");
					e.Node.BeginEdit();
				}
			}
		}

		/// <summary>
		/// Node under the cursor at MouseDown, read by MouseUp to decide which node to rename.
		/// </summary>
		private TreeNode currentMovingNode;

		private void TreeView_ItemDrag(object sender, ItemDragEventArgs e)
		{
			// The dragged TreeNode itself is the drag payload that DragDrop takes back out.
			DoDragDrop(e.Item, DragDropEffects.Move);
		}

		private void TreeView_DragDrop(object sender, DragEventArgs e)
		{
			try
			{
				// Drop coordinates come in screen space and must be converted before hit-testing
				// the tree.
				Point targetPoint = this.treeView.PointToClient(new Point(e.X, e.Y));
				TreeNode targetNode = this.treeView.GetNodeAt(targetPoint);
				
				TreeNode oldNode = (TreeNode)e.Data.GetData(typeof(TreeNode));
				
				if (!oldNode.Equals(targetNode))
				{
					if (targetNode != null)
					{
						if (targetNode.Tag.ToString() != "Memories" && targetNode.Tag.ToString() != "root")
						{
							MessageBox.Show("В этот узел нельзя добавить память", "Сообщение", MessageBoxButtons.OK, MessageBoxIcon.Warning);

							return;
						}

						// Walking up from the target stops a folder from being dropped into its
						// own descendant, which would detach the subtree from the tree.
						for (TreeNode parentNode = targetNode.Parent; parentNode != null; parentNode = parentNode.Parent)
						{
							if (parentNode == oldNode)
							{
								return;
							}
						}

						// The node is taken out of its current collection before being added to
						// the target, since a TreeNode belongs to only one collection at a time.
						oldNode.Remove();

						targetNode.Nodes.Add(oldNode);

						targetNode.Expand();
					}
				}
			}
			catch(Exception ex)
			{
				LogWriter.Write(ex);
			}
		}

		private void TreeView_DragEnter(object sender, DragEventArgs e)
		{
			// Every drag is accepted as a move; the container and ancestor checks run at the drop.
			e.Effect = DragDropEffects.Move;
		}

		private void TreeView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			try
			{
				if (e.Node != null && e.Node.Tag != null && FreqUpdatedEvent != null)
				{
					decimal curFreq = 0;
					// Folder tags such as "Memories" and "root" do not parse, so only memory nodes
					// raise the event, for example a Tag of 14.2 raises 14.2.
					if (decimal.TryParse(e.Node.Tag.ToString(), out curFreq) && curFreq > 0)
					{
						FreqUpdatedEvent(curFreq);
					}
				}
			}
			catch(Exception ex)
			{
				LogWriter.Write(ex);
			}
		}

		private void TreeView_MouseDown(object sender, MouseEventArgs e)
		{
			currentMovingNode = this.treeView.GetNodeAt(e.X, e.Y);
		}

		private void TreeView_MouseUp(object sender, MouseEventArgs e)
		{
			try
			{
				// Only a right-click release acts; it turns on label editing for the node recorded
				// at MouseDown.
				if (e.Button != MouseButtons.Right)
				{
					return;
				}

				// rename
				if (currentMovingNode != null && currentMovingNode.Parent != null)
				{
					this.treeView.SelectedNode = currentMovingNode;
					this.treeView.LabelEdit = true;

					if (!currentMovingNode.IsEditing)
					{
						currentMovingNode.BeginEdit();
					}
				}
				else
				{
					MessageBox.Show("Пользователь должен хранить как минимум определенную сумму!", "Центр памяти");
				}
			}
			catch(Exception ex)
			{
				LogWriter.Write(ex);
			}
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
		/// Lays out the input panel and the tree, and wires every handler above. AllowDrop enables
		/// dragging. The image list keys set here give indexes 0, 1 and 2 to the root, folder and
		/// memory icons.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(MemoryReminder));
			this.splitContainer = new SplitContainer();
			this.resetBtn = new Button();
			this.delLbl = new Label();
			this.delBtn = new Button();
			this.saveBtn = new Button();
			this.freqCtrl = new FrequencyControl();
			this.commentTxtBox = new TextBox();
			this.commentLbl = new Label();
			this.nodeTxtBox = new TextBox();
			this.nodeLbl = new Label();
			this.addMemBtn = new Button();
			this.addFoldBtn = new Button();
			this.treeView = new TreeView();
			this.imageList = new ImageList(this.components);
			this.resetLbl = new Label();
			((ISupportInitialize)this.splitContainer).BeginInit();
			this.splitContainer.Panel1.SuspendLayout();
			this.splitContainer.Panel2.SuspendLayout();
			this.splitContainer.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitContainer
			// 
			this.splitContainer.Dock = DockStyle.Fill;
			this.splitContainer.FixedPanel = FixedPanel.Panel1;
			this.splitContainer.IsSplitterFixed = true;
			this.splitContainer.Location = new Point(0, 0);
			this.splitContainer.Name = "splitContainer";
			this.splitContainer.Panel1.Controls.Add(this.resetLbl);
			this.splitContainer.Panel1.Controls.Add(this.resetBtn);
			this.splitContainer.Panel1.Controls.Add(this.delLbl);
			this.splitContainer.Panel1.Controls.Add(this.delBtn);
			this.splitContainer.Panel1.Controls.Add(this.saveBtn);
			this.splitContainer.Panel1.Controls.Add(this.freqCtrl);
			this.splitContainer.Panel1.Controls.Add(this.commentTxtBox);
			this.splitContainer.Panel1.Controls.Add(this.commentLbl);
			this.splitContainer.Panel1.Controls.Add(this.nodeTxtBox);
			this.splitContainer.Panel1.Controls.Add(this.nodeLbl);
			this.splitContainer.Panel1.Controls.Add(this.addMemBtn);
			this.splitContainer.Panel1.Controls.Add(this.addFoldBtn);
			this.splitContainer.Panel2.Controls.Add(this.treeView);
			this.splitContainer.Size = new Size(410, 290);
			this.splitContainer.SplitterDistance = 168;
			this.splitContainer.TabIndex = 0;
			// 
			// resetBtn
			// 
			this.resetBtn.BackgroundImage = Properties.Resources.Reset;
			this.resetBtn.BackgroundImageLayout = ImageLayout.Zoom;
			this.resetBtn.Location = new Point(7, 255);
			this.resetBtn.Name = "resetBtn";
			this.resetBtn.Size = new Size(32, 32);
			this.resetBtn.TabIndex = 12;
			this.resetBtn.UseVisualStyleBackColor = true;
			this.resetBtn.Click += new EventHandler(this.ResetBtn_Click);
			// 
			// delLbl
			// 
			this.delLbl.AutoSize = true;
			this.delLbl.Location = new Point(66, 147);
			this.delLbl.Name = "delLbl";
			this.delLbl.Size = new Size(58, 13);
			this.delLbl.TabIndex = 11;
			this.delLbl.Text = "Удалить";
			// 
			// delBtn
			// 
			this.delBtn.BackgroundImage = Properties.Resources.Delete;
			this.delBtn.BackgroundImageLayout = ImageLayout.Zoom;
			this.delBtn.Location = new Point(130, 137);
			this.delBtn.Name = "delBtn";
			this.delBtn.Size = new Size(32, 32);
			this.delBtn.TabIndex = 10;
			this.delBtn.UseVisualStyleBackColor = true;
			this.delBtn.Click += new EventHandler(this.DelBtn_Click);
			// 
			// saveBtn
			// 
			this.saveBtn.BackgroundImage = Properties.Resources.Save;
			this.saveBtn.BackgroundImageLayout = ImageLayout.Zoom;
			this.saveBtn.Location = new Point(130, 175);
			this.saveBtn.Name = "saveBtn";
			this.saveBtn.Size = new Size(32, 32);
			this.saveBtn.TabIndex = 9;
			this.saveBtn.UseVisualStyleBackColor = true;
			this.saveBtn.Click += new EventHandler(this.SaveBtn_Click);
			// 
			// freqCtrl
			// 
			this.freqCtrl.BackColor = Color.Transparent;
			this.freqCtrl.Location = new Point(7, 100);
			this.freqCtrl.Name = "freqCtrl";
			this.freqCtrl.Size = new Size(136, 31);
			this.freqCtrl.TabIndex = 8;
			this.freqCtrl.Value = new decimal(new int[] { 0, 0, 0, 196608 });
			this.freqCtrl.VisibleLock = false;
			// 
			// commentTxtBox
			// 
			this.commentTxtBox.Location = new Point(7, 74);
			this.commentTxtBox.Name = "commentTxtBox";
			this.commentTxtBox.Size = new Size(117, 20);
			this.commentTxtBox.TabIndex = 7;
			// 
			// commentLbl
			// 
			this.commentLbl.AutoSize = true;
			this.commentLbl.Location = new Point(4, 58);
			this.commentLbl.Name = "commentLbl";
			this.commentLbl.Size = new Size(73, 13);
			this.commentLbl.TabIndex = 6;
			this.commentLbl.Text = "Комментарий";
			// 
			// nodeTxtBox
			// 
			this.nodeTxtBox.Location = new Point(7, 21);
			this.nodeTxtBox.Name = "nodeTxtBox";
			this.nodeTxtBox.Size = new Size(117, 20);
			this.nodeTxtBox.TabIndex = 5;
			// 
			// nodeLbl
			// 
			this.nodeLbl.AutoSize = true;
			this.nodeLbl.Location = new Point(4, 4);
			this.nodeLbl.Name = "nodeLbl";
			this.nodeLbl.Size = new Size(78, 13);
			this.nodeLbl.TabIndex = 4;
			this.nodeLbl.Text = "Имя папки";
			// 
			// addMemBtn
			// 
			this.addMemBtn.BackgroundImage = Properties.Resources.Add;
			this.addMemBtn.BackgroundImageLayout = ImageLayout.Zoom;
			this.addMemBtn.Location = new Point(130, 67);
			this.addMemBtn.Name = "addMemBtn";
			this.addMemBtn.Size = new Size(32, 32);
			this.addMemBtn.TabIndex = 3;
			this.addMemBtn.UseVisualStyleBackColor = true;
			this.addMemBtn.Click += new EventHandler(this.AddMemBtn_Click);
			// 
			// addFoldBtn
			// 
			this.addFoldBtn.BackgroundImage = Properties.Resources.Add;
			this.addFoldBtn.BackgroundImageLayout = ImageLayout.Zoom;
			this.addFoldBtn.Location = new Point(130, 14);
			this.addFoldBtn.Name = "addFoldBtn";
			this.addFoldBtn.Size = new Size(32, 32);
			this.addFoldBtn.TabIndex = 1;
			this.addFoldBtn.UseVisualStyleBackColor = true;
			this.addFoldBtn.Click += new EventHandler(this.AddFoldBtn_Click);
			// 
			// treeView
			// 
			this.treeView.AllowDrop = true;
			this.treeView.Dock = DockStyle.Fill;
			this.treeView.ImageIndex = 0;
			this.treeView.ImageList = this.imageList;
			this.treeView.Location = new Point(0, 0);
			this.treeView.Name = "treeView";
			this.treeView.SelectedImageIndex = 0;
			this.treeView.Size = new Size(238, 290);
			this.treeView.TabIndex = 0;
			this.treeView.AfterLabelEdit += new NodeLabelEditEventHandler(this.TreeView_AfterLabelEdit);
			this.treeView.ItemDrag += new ItemDragEventHandler(this.TreeView_ItemDrag);
			this.treeView.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(this.TreeView_NodeMouseDoubleClick);
			this.treeView.DragDrop += new DragEventHandler(this.TreeView_DragDrop);
			this.treeView.DragEnter += new DragEventHandler(this.TreeView_DragEnter);
			this.treeView.MouseDown += new MouseEventHandler(this.TreeView_MouseDown);
			this.treeView.MouseUp += new MouseEventHandler(this.TreeView_MouseUp);
			// 
			// imageList
			// 
			this.imageList.ImageStream = (ImageListStreamer)resources.GetObject("imageList.ImageStream");
			this.imageList.TransparentColor = Color.Transparent;
			this.imageList.Images.SetKeyName(0, "root.png");
			this.imageList.Images.SetKeyName(1, "folder.png");
			this.imageList.Images.SetKeyName(2, "memory.png");
			// 
			// resetLbl
			// 
			this.resetLbl.AutoSize = true;
			this.resetLbl.Location = new Point(55, 265);
			this.resetLbl.Name = "resetLbl";
			this.resetLbl.Size = new Size(107, 13);
			this.resetLbl.TabIndex = 13;
			this.resetLbl.Text = "Сброс по умолчанию";
			// 
			// MemoryReminder
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.splitContainer);
			this.MinimumSize = new Size(410, 290);
			this.Name = "MemoryReminder";
			this.Size = new Size(410, 290);
			this.Load += new EventHandler(this.MemoryReminder_Load);
			this.splitContainer.Panel1.ResumeLayout(false);
			this.splitContainer.Panel1.PerformLayout();
			this.splitContainer.Panel2.ResumeLayout(false);
			((ISupportInitialize)this.splitContainer).EndInit();
			this.splitContainer.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
