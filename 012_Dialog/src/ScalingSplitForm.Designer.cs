using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

public class ScalingSplitForm : Form
{
    private IContainer components = null;
    private SizeF scaleFactor = new SizeF(1f, 1f);

    public ScalingSplitForm()
    {
        InitializeComponent();
    }

    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
        scaleFactor = new SizeF(scaleFactor.Width * factor.Width, scaleFactor.Height * factor.Height);
        base.ScaleControl(factor, specified);
    }



    /// <summary>
    /// Scales a current form (on first load)
    /// </summary>
    /// <param name="control">Entry point to to control tree</param>
    protected void ScaleSplitContainers(Control control)
    {
        foreach (Control c in control.Controls)
        {
            if (c is SplitContainer)
            {
                SplitContainer sc = (SplitContainer)c;
                ScaleSplitter(sc);

                // recursevly go through all childs
                ScaleSplitContainers(sc.Panel1);
                ScaleSplitContainers(sc.Panel2);
            }
            else
            {
                // recursevly go through all childs
                ScaleSplitContainers(c);
            }
        }
    }

    private void ScaleSplitter(SplitContainer splitter)
    {
        try
        {
            float factor = splitter.Orientation == Orientation.Vertical ? scaleFactor.Width : scaleFactor.Height;

            if (splitter.FixedPanel == FixedPanel.Panel1)
            {
                splitter.SplitterDistance = (int)Math.Round(splitter.SplitterDistance * factor);
            }
            else if (splitter.FixedPanel == FixedPanel.Panel2)
            {
                int size = splitter.Orientation == Orientation.Vertical ? splitter.Panel2.ClientSize.Width : splitter.Panel2.ClientSize.Height;
                int newSize = (int)(size * factor);
                splitter.SplitterDistance -= (newSize - size);
            }
        }
        catch
        {
            // workaround if there is some problem with scaling the splitters
        }
    }


    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        this.AutoScaleMode = AutoScaleMode.Font;
        Text = StringTable.Get(-498979439);
    }
}
