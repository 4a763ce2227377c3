namespace GalvoTra.Memory
{
  partial class MemoryReminder
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;


    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      Storage.Storage.FreqUpdatedEvent -= Storage_FreqUpdatedEvent;
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }


    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MemoryReminder));
      this.splitContainer1 = new System.Windows.Forms.SplitContainer();
      this.lblValueUnit = new System.Windows.Forms.Label();
      this.btnResetTree = new System.Windows.Forms.Button();
      this.lblConfirmationValue = new System.Windows.Forms.Label();
      this.btnRemoveNode = new System.Windows.Forms.Button();
      this.btnSaveTree = new System.Windows.Forms.Button();
      this.freqControl = new RSTControl.FrequencyControl();
      this.txtDescription = new System.Windows.Forms.TextBox();
      this.label4 = new System.Windows.Forms.Label();
      this.txtNewNode = new System.Windows.Forms.TextBox();
      this.lblNewIL = new System.Windows.Forms.Label();
      this.Clear = new System.Windows.Forms.Button();
      this.btnAddNode = new System.Windows.Forms.Button();
      this.tvMemory = new System.Windows.Forms.TreeView();
      this.imageList2 = new System.Windows.Forms.ImageList(this.components);
      ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
      this.splitContainer1.Panel1.SuspendLayout();
      this.splitContainer1.Panel2.SuspendLayout();
      this.splitContainer1.SuspendLayout();
      this.SuspendLayout();
      // 
      // splitContainer1
      // 
      this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
      this.splitContainer1.IsSplitterFixed = true;
      this.splitContainer1.Location = new System.Drawing.Point(0, 0);
      this.splitContainer1.Name = "splitContainer1";
      // 
      // splitContainer1.Panel1
      // 
      this.splitContainer1.Panel1.Controls.Add(this.lblValueUnit);
      this.splitContainer1.Panel1.Controls.Add(this.btnResetTree);
      this.splitContainer1.Panel1.Controls.Add(this.lblConfirmationValue);
      this.splitContainer1.Panel1.Controls.Add(this.btnRemoveNode);
      this.splitContainer1.Panel1.Controls.Add(this.btnSaveTree);
      this.splitContainer1.Panel1.Controls.Add(this.freqControl);
      this.splitContainer1.Panel1.Controls.Add(this.txtDescription);
      this.splitContainer1.Panel1.Controls.Add(this.label4);
      this.splitContainer1.Panel1.Controls.Add(this.txtNewNode);
      this.splitContainer1.Panel1.Controls.Add(this.lblNewIL);
      this.splitContainer1.Panel1.Controls.Add(this.Clear);
      this.splitContainer1.Panel1.Controls.Add(this.btnAddNode);
      // 
      // splitContainer1.Panel2
      // 
      this.splitContainer1.Panel2.Controls.Add(this.tvMemory);
      this.splitContainer1.Size = new System.Drawing.Size(410, 290);
      this.splitContainer1.SplitterDistance = 168;
      this.splitContainer1.TabIndex = 0;
      // 
      // lblValueUnit
      // 
      this.lblValueUnit.AutoSize = true;
      this.lblValueUnit.Location = new System.Drawing.Point(66, 147);
      this.lblValueUnit.Name = "lblValueUnit";
      this.lblValueUnit.Size = new System.Drawing.Size(58, 13);
      this.lblValueUnit.TabIndex = 11;
      this.lblValueUnit.Text = "Frequency";
      // 
      // btnResetTree
      // 
      this.btnResetTree.BackgroundImage = global::ImageResources.Reset;
      this.btnResetTree.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
      this.btnResetTree.Location = new System.Drawing.Point(7, 255);
      this.btnResetTree.Name = "btnResetTree";
      this.btnResetTree.Size = new System.Drawing.Size(32, 32);
      this.btnResetTree.TabIndex = 12;
      this.btnResetTree.UseVisualStyleBackColor = true;
      this.btnResetTree.Click += new System.EventHandler(this.btnResetTree_Click);
      // 
      // lblConfirmationValue
      // 
      this.lblConfirmationValue.AutoSize = true;
      this.lblConfirmationValue.Location = new System.Drawing.Point(55, 265);
      this.lblConfirmationValue.Name = "lblConfirmationValue";
      this.lblConfirmationValue.Size = new System.Drawing.Size(107, 13);
      this.lblConfirmationValue.TabIndex = 13;
      this.lblConfirmationValue.Text = "";
      // 
      // btnRemoveNode
      // 
      this.btnRemoveNode.BackgroundImage = global::ImageResources.Remove;
      this.btnRemoveNode.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
      this.btnRemoveNode.Location = new System.Drawing.Point(130, 137);
      this.btnRemoveNode.Name = "btnRemoveNode";
      this.btnRemoveNode.Size = new System.Drawing.Size(32, 32);
      this.btnRemoveNode.TabIndex = 10;
      this.btnRemoveNode.UseVisualStyleBackColor = true;
      this.btnRemoveNode.Click += new System.EventHandler(this.btnRemoveNode_Click);
      // 
      // btnSaveTree
      // 
      this.btnSaveTree.BackgroundImage = global::ImageResources.Save;
      this.btnSaveTree.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
      this.btnSaveTree.Location = new System.Drawing.Point(130, 175);
      this.btnSaveTree.Name = "btnSaveTree";
      this.btnSaveTree.Size = new System.Drawing.Size(32, 32);
      this.btnSaveTree.TabIndex = 9;
      this.btnSaveTree.UseVisualStyleBackColor = true;
      this.btnSaveTree.Click += new System.EventHandler(this.btnSaveTree_Click);
      // 
      // freqControl
      // 
      this.freqControl.BackColor = System.Drawing.Color.Transparent;
      this.freqControl.Location = new System.Drawing.Point(7, 100);
      this.freqControl.Name = "freqControl";
      this.freqControl.Size = new System.Drawing.Size(136, 31);
      this.freqControl.TabIndex = 8;
      this.freqControl.Value = new decimal(new int[] {
            0,
            0,
            0,
            196608});
      this.freqControl.VisibleLock = false;
      // 
      // txtDescription
      // 
      this.txtDescription.Location = new System.Drawing.Point(7, 74);
      this.txtDescription.Name = "txtDescription";
      this.txtDescription.Size = new System.Drawing.Size(117, 20);
      this.txtDescription.TabIndex = 7;
      // 
      // label4
      // 
      this.label4.AutoSize = true;
      this.label4.Location = new System.Drawing.Point(4, 58);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(73, 13);
      this.label4.TabIndex = 6;
      this.label4.Text = "New frequency";
      // 
      // txtNewNode
      // 
      this.txtNewNode.Location = new System.Drawing.Point(7, 21);
      this.txtNewNode.Name = "txtNewNode";
      this.txtNewNode.Size = new System.Drawing.Size(117, 20);
      this.txtNewNode.TabIndex = 5;
      // 
      // lblNewIL
      // 
      this.lblNewIL.AutoSize = true;
      this.lblNewIL.Location = new System.Drawing.Point(4, 4);
      this.lblNewIL.Name = "lblNewIL";
      this.lblNewIL.Size = new System.Drawing.Size(78, 13);
      this.lblNewIL.TabIndex = 4;
      this.lblNewIL.Text = "Create New root";
      // 
      // Clear
      // 
      this.Clear.BackgroundImage = global::ImageResources.ClearRadio;
      this.Clear.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
      this.Clear.Location = new System.Drawing.Point(130, 67);
      this.Clear.Name = "Clear";
      this.Clear.Size = new System.Drawing.Size(32, 32);
      this.Clear.TabIndex = 3;
      this.Clear.UseVisualStyleBackColor = true;
      this.Clear.Click += new System.EventHandler(this.btnAddFreq_Click);
      // 
      // btnAddNode
      // 
      this.btnAddNode.BackgroundImage = global::ImageResources.ClearRadio;
      this.btnAddNode.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
      this.btnAddNode.Location = new System.Drawing.Point(130, 14);
      this.btnAddNode.Name = "btnAddNode";
      this.btnAddNode.Size = new System.Drawing.Size(32, 32);
      this.btnAddNode.TabIndex = 1;
      this.btnAddNode.UseVisualStyleBackColor = true;
      this.btnAddNode.Click += new System.EventHandler(this.txtNewNode_TextChanged);
      // 
      // tvMemory
      // 
      this.tvMemory.AllowDrop = true;
      this.tvMemory.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tvMemory.ImageIndex = 0;
      this.tvMemory.ImageList = this.imageList2;
      this.tvMemory.Location = new System.Drawing.Point(0, 0);
      this.tvMemory.Name = "tvMemory";
      this.tvMemory.SelectedImageIndex = 0;
      this.tvMemory.Size = new System.Drawing.Size(238, 290);
      this.tvMemory.TabIndex = 0;
      this.tvMemory.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.tvMemory_AfterLabelEdit);
      this.tvMemory.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.tvMemory_ItemDrag);
      this.tvMemory.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tvMemory_NodeMouseDoubleClick);
      this.tvMemory.DragDrop += new System.Windows.Forms.DragEventHandler(this.tvMemory_DragDrop);
      this.tvMemory.DragEnter += new System.Windows.Forms.DragEventHandler(this.tvMemory_DragEnter);
      this.tvMemory.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tvMemory_MouseDown);
      this.tvMemory.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tvMemory_MouseUp);
      // 
      // imageList2
      // 
      // The tree images (Memory, Folder, Radio) are missing art: blank placeholders.
      this.imageList2.Images.AddRange(new System.Drawing.Image[] { new System.Drawing.Bitmap(16, 16), new System.Drawing.Bitmap(16, 16), new System.Drawing.Bitmap(16, 16) });
      this.imageList2.TransparentColor = System.Drawing.Color.Transparent;
      this.imageList2.Images.SetKeyName(0, "Memory.bmp");
      this.imageList2.Images.SetKeyName(1, "Folder.bmp");
      this.imageList2.Images.SetKeyName(2, "Radio.bmp");
      // 
      // MemoryReminder
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.splitContainer1);
      this.MinimumSize = new System.Drawing.Size(410, 290);
      this.Name = "MemoryReminder";
      this.Size = new System.Drawing.Size(410, 290);
      this.Load += new System.EventHandler(this.MemoryReminder_Load);
      this.splitContainer1.Panel1.ResumeLayout(false);
      this.splitContainer1.Panel1.PerformLayout();
      this.splitContainer1.Panel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
      this.splitContainer1.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.SplitContainer splitContainer1;
    private System.Windows.Forms.TreeView tvMemory;
    private System.Windows.Forms.Label lblNewIL;
    private System.Windows.Forms.Button Clear;
    private System.Windows.Forms.Button btnAddNode;
    private System.Windows.Forms.TextBox txtNewNode;
    private System.Windows.Forms.TextBox txtDescription;
    private System.Windows.Forms.Label label4;
    private RSTControl.FrequencyControl freqControl;
    private System.Windows.Forms.ImageList imageList2;
    private System.Windows.Forms.Button btnResetTree;
    private System.Windows.Forms.Label lblConfirmationValue;
    private System.Windows.Forms.Button btnRemoveNode;
    private System.Windows.Forms.Button btnSaveTree;
    private System.Windows.Forms.Label lblValueUnit;
  }
}
