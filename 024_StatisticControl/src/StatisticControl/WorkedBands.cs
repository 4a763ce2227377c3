/*
 * A WinForms user control that shows, for one country's statistic, a grid of the user's selected
 * bands with a phone, a CW and a digital column. ShowInformation clones the statistic it is given,
 * rebuilds every row from Storage.TheUserConfiguration.SelectedStatisticBand, highlights the
 * current band, and then refreshes the detached window if it is open. The detach button creates
 * that window on first use and reuses it after that. Clear resets the cached statistic and band,
 * so the next ShowInformation call is not skipped as a repeat.
 */
using EXControls;
using GalvoTra.BE;
using GalvoTra.Common;
using GalvoTra.Storage;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace StatisticControl
{
  
  public class WorkedBands : UserControl
  {
    /// <summary>
    /// Band last shown. ShowInformation compares it with the incoming band to skip a redraw, and it
    /// decides which row is painted LightGreen.
    /// </summary>
    private string actualBand = string.Empty;
    /// <summary>
    /// Holds the Clone of the last statistic passed in. This is also what the detached form
    /// receives.
    /// </summary>
    private Statistic myStat = new Statistic();
    /// <summary>
    /// Null until the detach button is first clicked, then kept and reused.
    /// </summary>
    private FormWorkedBands formWorkedBands;
    private System.ComponentModel.IContainer components;
    private EXListView ex_lst_bandStatus;
    private SplitContainer splitContainer1;
    private ToolStrip ex_tool_detach;
    private ToolStripButton ex_tool_btn_detach;
    private SplitContainer splitContainer2;
    private Label ex_lib_switchland;
    private ToolStripButton ex_tool_btn_change;
    private ToolStripButton ex_tool_Btn_search;

    /// <summary>
    /// InitializeComponent must run first so that ex_lst_bandStatus exists. The four columns are
    /// added in the same order (band, phone, CW, digital) in which ShowInformation appends
    /// sub-items, so changing one order means changing the other.
    /// </summary>
    public WorkedBands()
    {
      this.InitializeComponent();
      EXColumnHeader exColumnHeader = new EXColumnHeader("Band");
      EXBoolColumnHeader exBoolColumnHeader1 = new EXBoolColumnHeader("Phone");
      exBoolColumnHeader1.TrueImage = (Image) ImageResources.GetTrueImage();
      exBoolColumnHeader1.FalseImage = (Image) ImageResources.GetFalseImage();
      exBoolColumnHeader1.Width = 45;
      exBoolColumnHeader1.TextAlign = HorizontalAlignment.Center;
      EXBoolColumnHeader exBoolColumnHeader2 = new EXBoolColumnHeader("CW");
      exBoolColumnHeader2.TrueImage = (Image) ImageResources.GetTrueImage();
      exBoolColumnHeader2.FalseImage = (Image) ImageResources.GetFalseImage();
      exBoolColumnHeader2.Width = 45;
      exBoolColumnHeader2.TextAlign = HorizontalAlignment.Center;
      EXBoolColumnHeader exBoolColumnHeader3 = new EXBoolColumnHeader("Digital");
      exBoolColumnHeader3.TrueImage = (Image) ImageResources.GetTrueImage();
      exBoolColumnHeader3.FalseImage = (Image) ImageResources.GetFalseImage();
      exBoolColumnHeader3.Width = 45;
      exBoolColumnHeader3.TextAlign = HorizontalAlignment.Center;
      this.ex_lst_bandStatus.Columns.Add((ColumnHeader) exColumnHeader);
      this.ex_lst_bandStatus.Columns.Add((ColumnHeader) exBoolColumnHeader1);
      this.ex_lst_bandStatus.Columns.Add((ColumnHeader) exBoolColumnHeader2);
      this.ex_lst_bandStatus.Columns.Add((ColumnHeader) exBoolColumnHeader3);
    }

    /// <summary>
    /// Lets a host hide the detach button, for example when the control already sits inside the
    /// detached form.
    /// </summary>
    public bool ShowDetach
    {
      get => this.ex_tool_btn_detach.Visible;
      set => this.ex_tool_btn_detach.Visible = value;
    }

    /// <summary>
    /// Rebuilds the list from scratch on each call that is not a repeat. The isRepeater argument is
    /// not read here.
    /// </summary>
    public void ShowInformation(GalvoTra.BE.Statistic stat, string actualBand, bool isRepeater)
    {
      try
      {
        // A repeat is the same band and the same Dxcc as last time. If the comparison throws, for
        // example on a null country, the exception is swallowed and the full redraw runs.
        if (actualBand == this.actualBand && stat.TheCountry.Dxcc == this.myStat.TheCountry.Dxcc)
          return;
      }
      catch
      {
      }
      try
      {
        this.myStat = (Statistic) stat.Clone();
        this.ex_lib_switchland.Text = this.myStat.TheCountry.CountryName;
        this.actualBand = actualBand;
        // The finally block pairs ResumeLayout with this call, so layout resumes even if building
        // a row throws.
        this.ex_lst_bandStatus.SuspendLayout();
        this.ex_lst_bandStatus.Items.Clear();
        int num = 0;
        foreach (string selectedStatisticBand in Storage.TheUserConfiguration.SelectedStatisticBand)
        {
          Color color2 = Color.White;
          // Stripes the rows: num 0 gives White, num 1 gives Azure, num 2 gives White, and so on.
          if (num++ % 2 != 0)
            color2 = Color.Azure;
          else
            color2 = Color.White;
          EXListViewItem exListViewItem = new EXListViewItem(selectedStatisticBand);
          // Each sub-item keeps its own style, which is why every cell below sets BackColor
          // separately.
          exListViewItem.UseItemStyleForSubItems = false;
          exListViewItem.Text = selectedStatisticBand;
          Band band = this.myStat.GetBand(selectedStatisticBand);
          // The current band's row is LightGreen and overrides the stripe color.
          if (this.actualBand == selectedStatisticBand)
            exListViewItem.BackColor = Color.LightGreen;
          else
            exListViewItem.BackColor = color2;
          // A worked mode gets a bool cell, showing the true image when LotwAndQslConfirmed and
          // the false image otherwise. An unworked mode gets a plain empty sub-item instead. In
          // that case the bool cell built here is discarded.
          EXBoolListViewSubItem exBoolListViewSubItem1 = new EXBoolListViewSubItem();
          if (band.WorkedStatus.Phone.Worked)
          {
            if (band.WorkedStatus.Phone.LotwAndQslConfirmed)
              exBoolListViewSubItem1 = new EXBoolListViewSubItem(true);
            else
              exBoolListViewSubItem1 = new EXBoolListViewSubItem(false);
          }
          if (this.actualBand == selectedStatisticBand)
            exBoolListViewSubItem1.BackColor = Color.LightGreen;
          else
            exBoolListViewSubItem1.BackColor = color2;
          if (band.WorkedStatus.Phone.Worked)
          {
            exListViewItem.SubItems.Add((ListViewItem.ListViewSubItem) exBoolListViewSubItem1);
          }
          else
          {
            EXListViewSubItem exListViewSubItem = new EXListViewSubItem();
            if (this.actualBand == selectedStatisticBand)
              exListViewSubItem.BackColor = Color.LightGreen;
            else
              exListViewSubItem.BackColor = color2;
            exListViewItem.SubItems.Add((ListViewItem.ListViewSubItem) exListViewSubItem);
          }
          EXBoolListViewSubItem exBoolListViewSubItem2 = new EXBoolListViewSubItem();
          if (band.WorkedStatus.Cw.Worked)
          {
            if (band.WorkedStatus.Cw.LotwAndQslConfirmed)
              exBoolListViewSubItem2 = new EXBoolListViewSubItem(true);
            else
              exBoolListViewSubItem2 = new EXBoolListViewSubItem(false);
          }
          if (this.actualBand == selectedStatisticBand)
            exBoolListViewSubItem2.BackColor = Color.LightGreen;
          else
            exBoolListViewSubItem2.BackColor = color2;
          if (band.WorkedStatus.Cw.Worked)
          {
            exListViewItem.SubItems.Add((ListViewItem.ListViewSubItem) exBoolListViewSubItem2);
          }
          else
          {
            EXListViewSubItem exListViewSubItem = new EXListViewSubItem();
            if (this.actualBand == selectedStatisticBand)
              exListViewSubItem.BackColor = Color.LightGreen;
            else
              exListViewSubItem.BackColor = color2;
            exListViewItem.SubItems.Add((ListViewItem.ListViewSubItem) exListViewSubItem);
          }
          EXBoolListViewSubItem exBoolListViewSubItem3 = new EXBoolListViewSubItem();
          if (band.WorkedStatus.Digital.Worked)
          {
            if (band.WorkedStatus.Digital.LotwAndQslConfirmed)
              exBoolListViewSubItem3 = new EXBoolListViewSubItem(true);
            else
              exBoolListViewSubItem3 = new EXBoolListViewSubItem(false);
          }
          if (this.actualBand == selectedStatisticBand)
            exBoolListViewSubItem3.BackColor = Color.LightGreen;
          else
            exBoolListViewSubItem3.BackColor = color2;
          if (band.WorkedStatus.Digital.Worked)
          {
            exListViewItem.SubItems.Add((ListViewItem.ListViewSubItem) exBoolListViewSubItem3);
          }
          else
          {
            EXListViewSubItem exListViewSubItem = new EXListViewSubItem();
            if (this.actualBand == selectedStatisticBand)
              exListViewSubItem.BackColor = Color.LightGreen;
            else
              exListViewSubItem.BackColor = color2;
            exListViewItem.SubItems.Add((ListViewItem.ListViewSubItem) exListViewSubItem);
          }
          this.ex_lst_bandStatus.Items.Add((ListViewItem) exListViewItem);
        }
      }
      finally
      {
        this.ex_lst_bandStatus.ResumeLayout();
        // The detached form is refreshed only while visible. Its failures are swallowed so they
        // cannot escape the finally block.
        try
        {
          if (this.formWorkedBands != null && this.formWorkedBands.Visible)
            this.formWorkedBands.ShowInformation(this.myStat, this.actualBand, true);
        }
        catch
        {
        }
      }
    }

    /// <summary>
    /// After this, actualBand is empty and myStat is fresh, so the next ShowInformation redraws.
    /// Errors are logged through LogWriter rather than silently dropped.
    /// </summary>
    public void Clear()
    {
      try
      {
        this.ex_lib_switchland.Text = string.Empty;
        this.ex_lst_bandStatus.Items.Clear();
        this.myStat = new GalvoTra.BE.Statistic();
        this.actualBand = string.Empty;
        if (this.formWorkedBands == null)
          return;
        this.formWorkedBands.Clear();
      }
      catch (Exception ex)
      {
        LogWriter.Write(ex);
      }
    }

    /// <summary>
    /// Maps a received status to a text color, a background color and a message string. It starts
    /// from black on white with an empty message. Requested and Submitted share red with white
    /// text, Confirmed is green with white text, Verified is gold, and Unworked is light blue.
    /// </summary>
    private void GetStatusColor(
      ReceivedStatusEnum qsl,
      out Color colorStatus,
      out Color colorBackground,
      out string QslMessage)
    {
      colorStatus = Color.Black;
      colorBackground = Color.White;
      QslMessage = string.Empty;
      try
      {
        switch (qsl)
        {
          case ReceivedStatusEnum.Unworked:
            colorBackground = Color.LightBlue;
            QslMessage = "Home_Qsl_Uninformed";
            break;
          case ReceivedStatusEnum.Verified:
            colorBackground = Color.Gold;
            QslMessage = "Qsl_Lotw";
            break;
          case ReceivedStatusEnum.Confirmed:
            colorBackground = Color.Green;
            colorStatus = Color.White;
            QslMessage = "Qsl_Confirmed";
            break;
          case ReceivedStatusEnum.Requested:
          case ReceivedStatusEnum.Submitted:
            colorBackground = Color.Red;
            colorStatus = Color.White;
            QslMessage = "Qsl_Requested";
            break;
          default:
            colorBackground = Color.White;
            QslMessage = string.Empty;
            break;
        }
      }
      catch
      {
      }
    }

    /// <summary>
    /// If the form exists, it is refilled, made visible and brought to front, and the method
    /// returns. If there is no form, or that path throws, a new form replaces the reference, is
    /// shown, and is filled with the cached statistic and band.
    /// </summary>
    private void ex_tool_btn_detach_Click(object sender, EventArgs e)
    {
      try
      {
        if (this.formWorkedBands != null)
        {
          this.formWorkedBands.ShowInformation(this.myStat, this.actualBand, true);
          if (!this.formWorkedBands.Visible)
            this.formWorkedBands.Visible = true;
          this.formWorkedBands.BringToFront();
          return;
        }
      }
      catch
      {
      }
      this.formWorkedBands = new FormWorkedBands();
      this.formWorkedBands.Show();
      this.formWorkedBands.ShowInformation(this.myStat, this.actualBand, true);
    }

    /// <summary>
    /// Disposes designer components only on an explicit dispose, then defers to the base class.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the layout. splitContainer1 keeps the toolbar in its fixed Panel2 and nests
    /// splitContainer2 in Panel1. splitContainer2 keeps the country label in its fixed Panel1 and
    /// the list in Panel2. Only the detach button gets a Click handler here. The list is
    /// owner-drawn in Details view, and its header is not clickable.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof (WorkedBands));
      this.splitContainer1 = new SplitContainer();
      this.splitContainer2 = new SplitContainer();
      this.ex_lib_switchland = new Label();
      this.ex_lst_bandStatus = new EXListView();
      this.ex_tool_detach = new ToolStrip();
      this.ex_tool_btn_detach = new ToolStripButton();
      this.ex_tool_btn_change = new ToolStripButton();
      this.ex_tool_Btn_search = new ToolStripButton();
      this.splitContainer1.BeginInit();
      this.splitContainer1.Panel1.SuspendLayout();
      this.splitContainer1.Panel2.SuspendLayout();
      this.splitContainer1.SuspendLayout();
      this.splitContainer2.BeginInit();
      this.splitContainer2.Panel1.SuspendLayout();
      this.splitContainer2.Panel2.SuspendLayout();
      this.splitContainer2.SuspendLayout();
      this.ex_tool_detach.SuspendLayout();
      this.SuspendLayout();
      componentResourceManager.ApplyResources(this.splitContainer1, "splitContainer1");
      this.splitContainer1.FixedPanel = FixedPanel.Panel2;
      this.splitContainer1.Name = "splitContainer1";
      this.splitContainer1.Panel1.Controls.Add(this.splitContainer2);
      this.splitContainer1.Panel2.Controls.Add(this.ex_tool_detach);
      componentResourceManager.ApplyResources(this.splitContainer2, "splitContainer2");
      this.splitContainer2.FixedPanel = FixedPanel.Panel1;
      this.splitContainer2.Name = "splitContainer2";
      this.splitContainer2.Panel1.Controls.Add(this.ex_lib_switchland);
      this.splitContainer2.Panel2.Controls.Add(this.ex_lst_bandStatus);
      componentResourceManager.ApplyResources(this.ex_lib_switchland, "ex_lib_switchland");
      this.ex_lib_switchland.Name = "ex_lib_switchland";
      this.ex_lst_bandStatus.ControlPadding = 4;
      componentResourceManager.ApplyResources(this.ex_lst_bandStatus, "ex_lst_bandStatus");
      this.ex_lst_bandStatus.FullRowSelect = true;
      this.ex_lst_bandStatus.GridLines = true;
      this.ex_lst_bandStatus.HeaderStyle = ColumnHeaderStyle.Nonclickable;
      this.ex_lst_bandStatus.MultiSelect = false;
      this.ex_lst_bandStatus.Name = "ex_lst_bandStatus";
      this.ex_lst_bandStatus.OwnerDraw = true;
      this.ex_lst_bandStatus.UseCompatibleStateImageBehavior = false;
      this.ex_lst_bandStatus.View = View.Details;
      componentResourceManager.ApplyResources(this.ex_tool_detach, "ex_tool_detach");
      this.ex_tool_detach.Items.AddRange(new ToolStripItem[3]
      {
        (ToolStripItem) this.ex_tool_btn_detach,
        (ToolStripItem) this.ex_tool_btn_change,
        (ToolStripItem) this.ex_tool_Btn_search
      });
      this.ex_tool_detach.Name = "ex_tool_detach";
      this.ex_tool_btn_detach.Image = (Image) ImageResources.GetDetachImage();
      componentResourceManager.ApplyResources(this.ex_tool_btn_detach, "ex_tool_btn_detach");
      this.ex_tool_btn_detach.Name = "ex_tool_btn_detach";
      this.ex_tool_btn_detach.Click += new EventHandler(this.ex_tool_btn_detach_Click);
      this.ex_tool_btn_change.Image = (Image) ImageResources.GetFalseImage();
      componentResourceManager.ApplyResources(this.ex_tool_btn_change, "ex_tool_btn_change");
      this.ex_tool_btn_change.Name = "ex_tool_btn_change";
      this.ex_tool_Btn_search.Image = (Image) ImageResources.GetTrueImage();
      componentResourceManager.ApplyResources(this.ex_tool_Btn_search, "ex_tool_Btn_search");
      this.ex_tool_Btn_search.Name = "ex_tool_Btn_search";
      componentResourceManager.ApplyResources((object) this, "$this");
      this.AutoScaleMode = AutoScaleMode.Inherit;
      this.Controls.Add(this.splitContainer1);
      this.DoubleBuffered = true;
      this.Name = "WorkedBands";
      this.splitContainer1.Panel1.ResumeLayout(false);
      this.splitContainer1.Panel2.ResumeLayout(false);
      this.splitContainer1.Panel2.PerformLayout();
      this.splitContainer1.EndInit();
      this.splitContainer1.ResumeLayout(false);
      this.splitContainer2.Panel1.ResumeLayout(false);
      this.splitContainer2.Panel1.PerformLayout();
      this.splitContainer2.Panel2.ResumeLayout(false);
      this.splitContainer2.EndInit();
      this.splitContainer2.ResumeLayout(false);
      this.ex_tool_detach.ResumeLayout(false);
      this.ex_tool_detach.PerformLayout();
      this.ResumeLayout(false);
    }
  }
}
