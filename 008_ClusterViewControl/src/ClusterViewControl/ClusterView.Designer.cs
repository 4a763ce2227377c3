using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace ClusterViewControl
{
    public partial class ClusterView : BaseControl
    {
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ClusterView));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.dataGridViewCluster = new System.Windows.Forms.DataGridView();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPageBasic = new System.Windows.Forms.TabPage();
            this.labelInfo = new System.Windows.Forms.Label();
            this.checkBoxDisplayModeColors = new System.Windows.Forms.CheckBox();
            this.checkBox18MHz = new System.Windows.Forms.CheckBox();
            this.checkBoxZone20 = new System.Windows.Forms.CheckBox();
            this.checkBoxAlert = new System.Windows.Forms.CheckBox();
            this.checkBox10MHz = new System.Windows.Forms.CheckBox();
            this.checkBoxMinus30Days = new System.Windows.Forms.CheckBox();
            this.buttonAddFilter = new System.Windows.Forms.Button();
            this.checkBoxRX = new System.Windows.Forms.CheckBox();
            this.checkBoxQSL = new System.Windows.Forms.CheckBox();
            this.checkBoxWater = new System.Windows.Forms.CheckBox();
            this.checkBoxLoTW = new System.Windows.Forms.CheckBox();
            this.comboBoxRelation = new System.Windows.Forms.ComboBox();
            this.labelHence = new System.Windows.Forms.Label();
            this.tabPageAdvanced = new System.Windows.Forms.TabPage();
            this.checkBoxExcludeHamHeavens = new System.Windows.Forms.CheckBox();
            this.labelYouFilterWant = new System.Windows.Forms.Label();
            this.groupBoxAdminOptions = new System.Windows.Forms.GroupBox();
            this.radioButtonShowBRATAVEXPrezojeme = new System.Windows.Forms.RadioButton();
            this.radioButtonShowOnlyDuplicates = new System.Windows.Forms.RadioButton();
            this.radioButtonShowNoDuplicitesAcrossMode = new System.Windows.Forms.RadioButton();
            this.radioButtonShowAll = new System.Windows.Forms.RadioButton();
            this.radioButtonHideDuplicatesOnBand = new System.Windows.Forms.RadioButton();
            this.tabPageFilter = new System.Windows.Forms.TabPage();
            this.label6 = new System.Windows.Forms.Label();
            this.textBoxCallsign = new System.Windows.Forms.TextBox();
            this.regularExpressionControlCallsign = new RSTControl.RegularExpressionControl();
            this.label5 = new System.Windows.Forms.Label();
            this.labelCallsignCount = new System.Windows.Forms.Label();
            this.textBoxCallsignCount = new System.Windows.Forms.TextBox();
            this.comboBoxCallsignCount = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.tabPageWorkedCountries = new System.Windows.Forms.TabPage();
            this.workedBands1 = new StatisticControl.WorkedBands();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabelStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelTimer = new System.Windows.Forms.ToolStripStatusLabel();
            this.button1 = new System.Windows.Forms.Button();
            this.buttonFilter = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewCluster)).BeginInit();
            this.tabControl.SuspendLayout();
            this.tabPageBasic.SuspendLayout();
            this.tabPageAdvanced.SuspendLayout();
            this.groupBoxAdminOptions.SuspendLayout();
            this.tabPageFilter.SuspendLayout();
            this.tabPageWorkedCountries.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.splitContainer2);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.statusStrip);
            // 
            // splitContainer2
            // 
            resources.ApplyResources(this.splitContainer2, "splitContainer2");
            this.splitContainer2.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.dataGridViewCluster);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.tabControl);
            // 
            // dataGridViewCluster
            // 
            this.dataGridViewCluster.AllowUserToAddRows = false;
            this.dataGridViewCluster.AllowUserToDeleteRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.White;
            this.dataGridViewCluster.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            resources.ApplyResources(this.dataGridViewCluster, "dataGridViewCluster");
            this.dataGridViewCluster.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.dataGridViewCluster.Name = "dataGridViewCluster";
            this.dataGridViewCluster.ReadOnly = true;
            this.dataGridViewCluster.RowHeadersVisible = false;
            this.dataGridViewCluster.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewCluster.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_CellClick);
            this.dataGridViewCluster.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_CellDoubleClick);
            this.dataGridViewCluster.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView_CellMouseDown);
            this.dataGridViewCluster.ColumnWidthChanged += new System.Windows.Forms.DataGridViewColumnEventHandler(this.dataGridView_ColumnWidthChanged);
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPageBasic);
            this.tabControl.Controls.Add(this.tabPageAdvanced);
            this.tabControl.Controls.Add(this.tabPageFilter);
            this.tabControl.Controls.Add(this.tabPageWorkedCountries);
            resources.ApplyResources(this.tabControl, "tabControl");
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            // 
            // tabPageBasic
            // 
            this.tabPageBasic.Controls.Add(this.button1);
            this.tabPageBasic.Controls.Add(this.labelInfo);
            this.tabPageBasic.Controls.Add(this.checkBoxDisplayModeColors);
            this.tabPageBasic.Controls.Add(this.checkBox18MHz);
            this.tabPageBasic.Controls.Add(this.checkBoxZone20);
            this.tabPageBasic.Controls.Add(this.checkBoxAlert);
            this.tabPageBasic.Controls.Add(this.checkBox10MHz);
            this.tabPageBasic.Controls.Add(this.checkBoxMinus30Days);
            this.tabPageBasic.Controls.Add(this.buttonAddFilter);
            this.tabPageBasic.Controls.Add(this.checkBoxRX);
            this.tabPageBasic.Controls.Add(this.checkBoxQSL);
            this.tabPageBasic.Controls.Add(this.checkBoxWater);
            this.tabPageBasic.Controls.Add(this.checkBoxLoTW);
            this.tabPageBasic.Controls.Add(this.comboBoxRelation);
            this.tabPageBasic.Controls.Add(this.labelHence);
            resources.ApplyResources(this.tabPageBasic, "tabPageBasic");
            this.tabPageBasic.Name = "tabPageBasic";
            this.tabPageBasic.UseVisualStyleBackColor = true;
            // 
            // labelInfo
            // 
            resources.ApplyResources(this.labelInfo, "labelInfo");
            this.labelInfo.Name = "labelInfo";
            // 
            // checkBoxDisplayModeColors
            // 
            resources.ApplyResources(this.checkBoxDisplayModeColors, "checkBoxDisplayModeColors");
            this.checkBoxDisplayModeColors.Name = "checkBoxDisplayModeColors";
            this.checkBoxDisplayModeColors.UseVisualStyleBackColor = true;
            this.checkBoxDisplayModeColors.CheckedChanged += new System.EventHandler(this.UpdateFilter);
            // 
            // checkBox18MHz
            // 
            resources.ApplyResources(this.checkBox18MHz, "checkBox18MHz");
            this.checkBox18MHz.Name = "checkBox18MHz";
            this.checkBox18MHz.UseVisualStyleBackColor = true;
            this.checkBox18MHz.CheckedChanged += new System.EventHandler(this.UpdateFilter);
            // 
            // checkBoxZone20
            // 
            resources.ApplyResources(this.checkBoxZone20, "checkBoxZone20");
            this.checkBoxZone20.Name = "checkBoxZone20";
            this.checkBoxZone20.UseVisualStyleBackColor = true;
            this.checkBoxZone20.CheckedChanged += new System.EventHandler(this.UpdateFilter);
            // 
            // checkBoxAlert
            // 
            resources.ApplyResources(this.checkBoxAlert, "checkBoxAlert");
            this.checkBoxAlert.Name = "checkBoxAlert";
            this.checkBoxAlert.UseVisualStyleBackColor = true;
            this.checkBoxAlert.CheckedChanged += new System.EventHandler(this.checkBoxAlert_CheckedChanged);
            // 
            // checkBox10MHz
            // 
            resources.ApplyResources(this.checkBox10MHz, "checkBox10MHz");
            this.checkBox10MHz.Name = "checkBox10MHz";
            this.checkBox10MHz.UseVisualStyleBackColor = true;
            // 
            // checkBoxMinus30Days
            // 
            resources.ApplyResources(this.checkBoxMinus30Days, "checkBoxMinus30Days");
            this.checkBoxMinus30Days.Name = "checkBoxMinus30Days";
            this.checkBoxMinus30Days.UseVisualStyleBackColor = true;
            // 
            // buttonAddFilter
            // 
            this.buttonAddFilter.BackColor = System.Drawing.Color.LightSalmon;
            resources.ApplyResources(this.buttonAddFilter, "buttonAddFilter");
            this.buttonAddFilter.ForeColor = System.Drawing.Color.Black;
            this.buttonAddFilter.Name = "buttonAddFilter";
            this.buttonAddFilter.UseVisualStyleBackColor = false;
            this.buttonAddFilter.Click += new System.EventHandler(this.buttonAddFilter_Click);
            // 
            // checkBoxRX
            // 
            resources.ApplyResources(this.checkBoxRX, "checkBoxRX");
            this.checkBoxRX.Name = "checkBoxRX";
            this.checkBoxRX.UseVisualStyleBackColor = true;
            // 
            // checkBoxQSL
            // 
            resources.ApplyResources(this.checkBoxQSL, "checkBoxQSL");
            this.checkBoxQSL.Name = "checkBoxQSL";
            this.checkBoxQSL.UseVisualStyleBackColor = true;
            // 
            // checkBoxWater
            // 
            resources.ApplyResources(this.checkBoxWater, "checkBoxWater");
            this.checkBoxWater.Name = "checkBoxWater";
            this.checkBoxWater.UseVisualStyleBackColor = true;
            // 
            // checkBoxLoTW
            // 
            resources.ApplyResources(this.checkBoxLoTW, "checkBoxLoTW");
            this.checkBoxLoTW.Name = "checkBoxLoTW";
            this.checkBoxLoTW.UseVisualStyleBackColor = true;
            // 
            // comboBoxRelation
            // 
            this.comboBoxRelation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxRelation.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxRelation, "comboBoxRelation");
            this.comboBoxRelation.Name = "comboBoxRelation";
            this.comboBoxRelation.TabStop = false;
            // 
            // labelHence
            // 
            resources.ApplyResources(this.labelHence, "labelHence");
            this.labelHence.Name = "labelHence";
            // 
            // tabPageAdvanced
            // 
            this.tabPageAdvanced.Controls.Add(this.checkBoxExcludeHamHeavens);
            this.tabPageAdvanced.Controls.Add(this.labelYouFilterWant);
            this.tabPageAdvanced.Controls.Add(this.groupBoxAdminOptions);
            this.tabPageAdvanced.Controls.Add(this.buttonFilter);
            resources.ApplyResources(this.tabPageAdvanced, "tabPageAdvanced");
            this.tabPageAdvanced.Name = "tabPageAdvanced";
            this.tabPageAdvanced.UseVisualStyleBackColor = true;
            // 
            // checkBoxExcludeHamHeavens
            // 
            resources.ApplyResources(this.checkBoxExcludeHamHeavens, "checkBoxExcludeHamHeavens");
            this.checkBoxExcludeHamHeavens.Name = "checkBoxExcludeHamHeavens";
            this.checkBoxExcludeHamHeavens.UseVisualStyleBackColor = true;
            // 
            // labelYouFilterWant
            // 
            resources.ApplyResources(this.labelYouFilterWant, "labelYouFilterWant");
            this.labelYouFilterWant.Name = "labelYouFilterWant";
            // 
            // groupBoxAdminOptions
            // 
            this.groupBoxAdminOptions.Controls.Add(this.radioButtonShowBRATAVEXPrezojeme);
            this.groupBoxAdminOptions.Controls.Add(this.radioButtonShowOnlyDuplicates);
            this.groupBoxAdminOptions.Controls.Add(this.radioButtonShowNoDuplicitesAcrossMode);
            this.groupBoxAdminOptions.Controls.Add(this.radioButtonShowAll);
            this.groupBoxAdminOptions.Controls.Add(this.radioButtonHideDuplicatesOnBand);
            resources.ApplyResources(this.groupBoxAdminOptions, "groupBoxAdminOptions");
            this.groupBoxAdminOptions.Name = "groupBoxAdminOptions";
            this.groupBoxAdminOptions.TabStop = false;
            // 
            // radioButtonShowBRATAVEXPrezojeme
            // 
            resources.ApplyResources(this.radioButtonShowBRATAVEXPrezojeme, "radioButtonShowBRATAVEXPrezojeme");
            this.radioButtonShowBRATAVEXPrezojeme.Name = "radioButtonShowBRATAVEXPrezojeme";
            this.radioButtonShowBRATAVEXPrezojeme.UseVisualStyleBackColor = true;
            this.radioButtonShowBRATAVEXPrezojeme.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // radioButtonShowOnlyDuplicates
            // 
            resources.ApplyResources(this.radioButtonShowOnlyDuplicates, "radioButtonShowOnlyDuplicates");
            this.radioButtonShowOnlyDuplicates.Name = "radioButtonShowOnlyDuplicates";
            this.radioButtonShowOnlyDuplicates.UseVisualStyleBackColor = true;
            this.radioButtonShowOnlyDuplicates.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // radioButtonShowNoDuplicitesAcrossMode
            // 
            resources.ApplyResources(this.radioButtonShowNoDuplicitesAcrossMode, "radioButtonShowNoDuplicitesAcrossMode");
            this.radioButtonShowNoDuplicitesAcrossMode.Name = "radioButtonShowNoDuplicitesAcrossMode";
            this.radioButtonShowNoDuplicitesAcrossMode.UseVisualStyleBackColor = true;
            this.radioButtonShowNoDuplicitesAcrossMode.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // radioButtonShowAll
            // 
            resources.ApplyResources(this.radioButtonShowAll, "radioButtonShowAll");
            this.radioButtonShowAll.Name = "radioButtonShowAll";
            this.radioButtonShowAll.UseVisualStyleBackColor = true;
            this.radioButtonShowAll.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // radioButtonHideDuplicatesOnBand
            // 
            resources.ApplyResources(this.radioButtonHideDuplicatesOnBand, "radioButtonHideDuplicatesOnBand");
            this.radioButtonHideDuplicatesOnBand.Checked = true;
            this.radioButtonHideDuplicatesOnBand.Name = "radioButtonHideDuplicatesOnBand";
            this.radioButtonHideDuplicatesOnBand.TabStop = true;
            this.radioButtonHideDuplicatesOnBand.UseVisualStyleBackColor = true;
            this.radioButtonHideDuplicatesOnBand.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // tabPageFilter
            // 
            this.tabPageFilter.Controls.Add(this.label6);
            this.tabPageFilter.Controls.Add(this.textBoxCallsign);
            this.tabPageFilter.Controls.Add(this.regularExpressionControlCallsign);
            this.tabPageFilter.Controls.Add(this.label5);
            this.tabPageFilter.Controls.Add(this.labelCallsignCount);
            this.tabPageFilter.Controls.Add(this.textBoxCallsignCount);
            this.tabPageFilter.Controls.Add(this.comboBoxCallsignCount);
            this.tabPageFilter.Controls.Add(this.label4);
            resources.ApplyResources(this.tabPageFilter, "tabPageFilter");
            this.tabPageFilter.Name = "tabPageFilter";
            this.tabPageFilter.UseVisualStyleBackColor = true;
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // textBoxCallsign
            // 
            resources.ApplyResources(this.textBoxCallsign, "textBoxCallsign");
            this.textBoxCallsign.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.textBoxCallsign.Name = "textBoxCallsign";
            // 
            // regularExpressionControlCallsign
            // 
            resources.ApplyResources(this.regularExpressionControlCallsign, "regularExpressionControlCallsign");
            this.regularExpressionControlCallsign.Name = "regularExpressionControlCallsign";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // labelCallsignCount
            // 
            resources.ApplyResources(this.labelCallsignCount, "labelCallsignCount");
            this.labelCallsignCount.Name = "labelCallsignCount";
            // 
            // textBoxCallsignCount
            // 
            resources.ApplyResources(this.textBoxCallsignCount, "textBoxCallsignCount");
            this.textBoxCallsignCount.Name = "textBoxCallsignCount";
            this.textBoxCallsignCount.TextChanged += new System.EventHandler(this.textBoxCallsignCount_TextChanged);
            // 
            // comboBoxCallsignCount
            // 
            this.comboBoxCallsignCount.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCallsignCount.FormattingEnabled = true;
            this.comboBoxCallsignCount.Items.AddRange(new object[] {
            resources.GetString("comboBoxCallsignCount.Items"),
            resources.GetString("comboBoxCallsignCount.Items1"),
            resources.GetString("comboBoxCallsignCount.Items2"),
            resources.GetString("comboBoxCallsignCount.Items3"),
            resources.GetString("comboBoxCallsignCount.Items4"),
            resources.GetString("comboBoxCallsignCount.Items5"),
            resources.GetString("comboBoxCallsignCount.Items6"),
            resources.GetString("comboBoxCallsignCount.Items7")});
            resources.ApplyResources(this.comboBoxCallsignCount, "comboBoxCallsignCount");
            this.comboBoxCallsignCount.Name = "comboBoxCallsignCount";
            this.comboBoxCallsignCount.TabStop = false;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // tabPageWorkedCountries
            // 
            this.tabPageWorkedCountries.Controls.Add(this.workedBands1);
            resources.ApplyResources(this.tabPageWorkedCountries, "tabPageWorkedCountries");
            this.tabPageWorkedCountries.Name = "tabPageWorkedCountries";
            this.tabPageWorkedCountries.UseVisualStyleBackColor = true;
            // 
            // workedBands1
            // 
            resources.ApplyResources(this.workedBands1, "workedBands1");
            this.workedBands1.Name = "workedBands1";
            this.workedBands1.ShowDetach = false;
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabelStatus,
            this.toolStripStatusLabelTimer});
            resources.ApplyResources(this.statusStrip, "statusStrip");
            this.statusStrip.Name = "statusStrip";
            // 
            // toolStripStatusLabelStatus
            // 
            this.toolStripStatusLabelStatus.Name = "toolStripStatusLabelStatus";
            resources.ApplyResources(this.toolStripStatusLabelStatus, "toolStripStatusLabelStatus");
            this.toolStripStatusLabelStatus.Spring = true;
            // 
            // toolStripStatusLabelTimer
            // 
            this.toolStripStatusLabelTimer.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.toolStripStatusLabelTimer.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left;
            this.toolStripStatusLabelTimer.BorderStyle = System.Windows.Forms.Border3DStyle.RaisedOuter;
            this.toolStripStatusLabelTimer.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripStatusLabelTimer.Name = "toolStripStatusLabelTimer";
            resources.ApplyResources(this.toolStripStatusLabelTimer, "toolStripStatusLabelTimer");
            this.toolStripStatusLabelTimer.Click += new System.EventHandler(this.toolStripStatusLabelTimer_Click);
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.BackgroundImage = (System.Drawing.Image)ImageResources.RefresFile();
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // buttonFilter
            // 
            resources.ApplyResources(this.buttonFilter, "buttonFilter");
            this.buttonFilter.BackgroundImage = (System.Drawing.Image)ImageResources.RefresFile();
            this.buttonFilter.Name = "buttonFilter";
            this.buttonFilter.UseVisualStyleBackColor = true;
            this.buttonFilter.Click += new System.EventHandler(this.buttonFilter_Click);
            // 
            // ClusterView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.splitContainer1);
            this.MinimumSize = new System.Drawing.Size(430, 285);
            this.Name = "ClusterView";
            resources.ApplyResources(this, "$this");
            this.Load += new System.EventHandler(this.ClusterForm_Shown);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewCluster)).EndInit();
            this.tabControl.ResumeLayout(false);
            this.tabPageBasic.ResumeLayout(false);
            this.tabPageBasic.PerformLayout();
            this.tabPageAdvanced.ResumeLayout(false);
            this.tabPageAdvanced.PerformLayout();
            this.groupBoxAdminOptions.ResumeLayout(false);
            this.groupBoxAdminOptions.PerformLayout();
            this.tabPageFilter.ResumeLayout(false);
            this.tabPageFilter.PerformLayout();
            this.tabPageWorkedCountries.ResumeLayout(false);
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
