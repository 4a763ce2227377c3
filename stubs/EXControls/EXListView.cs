// Stand-in for the EXControls list-view library (not served): the types that
// StatisticControl.WorkedBands uses, built on the framework's ListView. With OwnerDraw set, a
// bool sub-item under a bool column is drawn as the column's TrueImage or FalseImage, centred in
// the cell inside ControlPadding; every other cell is drawn as text on its own back colour.
// Written from its callers only.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EXControls
{
    public class EXListView : ListView
    {
        /// <summary>Space in pixels kept free around an image inside its cell.</summary>
        public int ControlPadding { get; set; }

        protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
        {
            e.DrawDefault = true;
            base.OnDrawColumnHeader(e);
        }

        protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
        {
            e.DrawBackground();
            EXBoolColumnHeader column = e.Header as EXBoolColumnHeader;
            EXBoolListViewSubItem boolItem = e.SubItem as EXBoolListViewSubItem;
            Image image = column == null || boolItem == null ? null : boolItem.BoolValue ? column.TrueImage : column.FalseImage;
            if (image != null)
            {
                Rectangle cell = Rectangle.Inflate(e.Bounds, -ControlPadding, -ControlPadding);
                int side = Math.Max(0, Math.Min(Math.Min(cell.Width, cell.Height), Math.Max(image.Width, image.Height)));
                e.Graphics.DrawImage(image, cell.X + (cell.Width - side) / 2, cell.Y + (cell.Height - side) / 2, side, side);
            }
            else if (boolItem == null)
            {
                e.DrawText(e.Header.TextAlign == HorizontalAlignment.Center ? TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter
                    : e.Header.TextAlign == HorizontalAlignment.Right ? TextFormatFlags.Right | TextFormatFlags.VerticalCenter
                    : TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
            }
            base.OnDrawSubItem(e);
        }
    }

    public class EXColumnHeader : ColumnHeader
    {
        public EXColumnHeader(string text)
        {
            Text = text;
        }
    }

    /// <summary>A column whose bool sub-items show an image for true and one for false.</summary>
    public class EXBoolColumnHeader : EXColumnHeader
    {
        public EXBoolColumnHeader(string text) : base(text)
        {
        }

        public Image TrueImage { get; set; }

        public Image FalseImage { get; set; }
    }

    public class EXListViewItem : ListViewItem
    {
        public EXListViewItem(string text) : base(text)
        {
        }
    }

    public class EXListViewSubItem : ListViewItem.ListViewSubItem
    {
    }

    public class EXBoolListViewSubItem : EXListViewSubItem
    {
        public EXBoolListViewSubItem()
        {
        }

        public EXBoolListViewSubItem(bool value)
        {
            BoolValue = value;
        }

        public bool BoolValue { get; set; }
    }
}
