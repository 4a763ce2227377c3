/*
 * Shows the received and sent status of three modes as a grid of six small labels, and exports
 * that grid as bitmaps. Init takes one received and one sent status each for Phone, CW and
 * Digital. It maps each status to a colour and a letter on the matching label: the top row holds
 * received statuses and the bottom row sent ones, with Phone, CW and Digital columns at x 0, 16
 * and 32. Init also records optional DXCC and band conditions in qParameters. The export methods
 * read those label colours and texts back and paint them into new bitmaps, so each bitmap shows
 * whatever Init last set, or the designer's "-" placeholders before any call.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using GalvoTra.BE;

namespace StatisticControl
{
    /// <summary>
    /// User control that displays the worked status of a country.
    /// It shows band-independent information, and can be optionally displayed individually for each band.
    /// Sent and Received status are displayed separately, with 3 possible modes: Phone, CW, Digital. 
    /// </summary>
    public partial class WorkedStatusControl : UserControl
    {
        /// <summary>
        /// Conditions collected by Init. Each entry holds a parameter name, the column it applies
        /// to, an operator and a value held as text. Within this class, Init only adds entries and
        /// never reads or removes them.
        /// </summary>
        private QueryParameters qParameters = new QueryParameters();

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public WorkedStatusControl()
        {
            // Builds the six 16×16 labels with "-" text and default colours. Init has to run
            // afterwards before the labels or any exported bitmap show real statuses.
            InitializeComponent();
        }

        #endregion
        #region Accessing fields

        /// <summary>
        /// Initialisation routine, to set the worked status of all the modes, in one go
        /// </summary>
        public void Init(ReceivedStatusEnum phoneRcvd, ReceivedStatusEnum cwRcvd, ReceivedStatusEnum digitalRcvd,
                         SentStatusEnum phoneSent, SentStatusEnum cwSent, SentStatusEnum digitalSent, int dxcc = 0, string bandName = "")
        {
            // A DXCC of zero or below, including the default, adds no condition. Callers that only
            // want the colours can leave it out. Example: dxcc 100 adds @DXCC on column DXCC with
            // operator "=" and value "100".
            if (dxcc > 0)
            {
                // Add DXCC condition
                QueryParameter p = new QueryParameter() { ParamName = "@DXCC", TableColumn = "DXCC", ParamOperator = "=", ParamValue = dxcc.ToString() };
                qParameters.Add(p);
            }

            // A null or empty band name, including the default "", adds no band condition. Any
            // other text is stored as given as the value for the Band column.
            if (!String.IsNullOrEmpty(bandName))
            {
                // Add Band condition
                QueryParameter p = new QueryParameter() { ParamName = "@BAND", TableColumn = "Band", ParamOperator = "=", ParamValue = bandName };
                qParameters.Add(p);
            }

            try
            {
                // Received statuses go to the top-row F labels in column order Phone, CW, Digital.
                // The bitmap exports read them back from that same row.
                SetReceivedStatus(this.PhoneF, phoneRcvd);
                SetReceivedStatus(this.CWF, cwRcvd);
                SetReceivedStatus(this.DigitalF, digitalRcvd);

                // Sent statuses go to the bottom-row M labels in the same Phone, CW, Digital
                // order.
                SetSentStatus(this.PhoneM, phoneSent);
                SetSentStatus(this.CWM, cwSent);
                SetSentStatus(this.DigitalM, digitalSent);

                // Requests a repaint so the new colours and letters show straight away.
                Invalidate();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Set the received status image
        /// </summary>
        private void SetReceivedStatus(Label l, ReceivedStatusEnum e)
        {
            try
            {
                // Each status sets a background colour and a short text, or blank text. The dark
                // backgrounds (green, red, slate grey) also set a white ForeColor so the letter
                // stays readable.
                switch (e)
                {
                    // Unworked gives an empty light blue cell.
                    case ReceivedStatusEnum.Unworked:
                        {
                            l.BackColor = Color.LightBlue;
                            l.Text = "";
                        }
                        break;
                    // Verified gives "L" on gold, the same look SetSentStatus gives Queued.
                    case ReceivedStatusEnum.Verified:
                        {
                            l.BackColor = Color.Gold;
                            l.Text = "L";
                        }
                        break;
                    // Confirmed gives "Q" on orange.
                    case ReceivedStatusEnum.Confirmed:
                        {
                            l.BackColor = Color.Orange;
                            l.Text = "Q";
                        }
                        break;
                    // A QSL submitted has the look of Requested.
                    case ReceivedStatusEnum.Worked:
                        {
                            // Worked gives a white "X" on green, the same look SetSentStatus gives
                            // Sent.
                            l.BackColor = Color.Green;
                            l.ForeColor = Color.White;
                            l.Text = "X";
                        }
                        break;
                    // Submitted has no body and falls through to Requested, so both render as a
                    // white "O" on red.
                    case ReceivedStatusEnum.Submitted:
                    case ReceivedStatusEnum.Requested:
                        {
                            l.BackColor = Color.Red;
                            l.ForeColor = Color.White;
                            l.Text = "O";
                        }
                        break;
                    // Needed gives "N" on light green, which is also what the default branch below
                    // produces.
                    case ReceivedStatusEnum.Needed:
                        {
                            l.BackColor = Color.LightGreen;
                            l.Text = "N";
                        }
                        break;
                    case ReceivedStatusEnum.Invalid:
                        {
                            // Invalid is the only status that removes the label's border. With a
                            // white background and no text, the cell shows as blank space rather
                            // than an outlined empty box.
                            l.BackColor = Color.White;
                            l.BorderStyle = BorderStyle.None;
                            l.Text = "";
                        }
                        break;
                    case ReceivedStatusEnum.BackToNeeded:
                        {
                            // BackToNeeded is the only received status with more than one letter
                            // of text, white on slate grey.
                            l.BackColor = Color.SlateGray;
                            l.ForeColor = Color.White;
                            l.Text = "BACK";
                        }
                        break;
                    default:
                        {
                            // Any received value not listed above looks like Needed, so unknown
                            // values still show a coloured "N".
                            l.BackColor = Color.LightGreen;
                            l.Text = "N";
                        }
                        break;
                }
            }
            catch
            {
            }

        }
        /// <summary>
        /// Set the sent status image
        /// </summary>
        private void SetSentStatus(Label l, SentStatusEnum e)
        {
            try
            {
                // Unlike SetReceivedStatus, this switch has no default branch. A value outside the
                // listed cases leaves the label unchanged, which on first use means the designer's
                // "-" on the default background.
                switch (e)
                {
                    case SentStatusEnum.Sent:
                        {
                            // Sent gives a white "X" on green, the same look as a received Worked
                            // cell.
                            l.BackColor = Color.Green;
                            l.ForeColor = Color.White;
                            l.Text = "X";
                        }
                        break;
                    case SentStatusEnum.Queued:
                        {
                            // Queued gives "L" on gold.
                            l.BackColor = Color.Gold;
                            l.Text = "L";
                        }
                        break;
                    case SentStatusEnum.Bypassed:
                        {
                            // Bypassed gives a white "B" on red.
                            l.BackColor = Color.Red;
                            l.ForeColor = Color.White;
                            l.Text = "B";
                        }
                        break;
                    case SentStatusEnum.Deleted:
                        {
                            // Deleted gives "D" on light grey.
                            l.BackColor = Color.LightGray;
                            l.Text = "D";
                        }
                        break;
                    // Undefined and NotSent look identical, as a blank white cell.
                    case SentStatusEnum.Undefined:
                        {
                            l.BackColor = Color.White;
                            l.Text = "";
                        }
                        break;
                    case SentStatusEnum.NotSent:
                        {
                            l.BackColor = Color.White;
                            l.Text = "";
                        }
                        break;
                }
            }
            catch
            {
            }
        }

        #endregion
        #region Export as bitmap

        /// <summary>
        /// Exports the received status fields to a bitmap
        /// </summary>
        public Bitmap RcvdToBitmap()
        {
            // A 48×16 bitmap holds three 16-pixel cells side by side: Phone at x 0, CW at 16 and
            // Digital at 32. The bitmap is returned to the caller and is not disposed here.
            Bitmap b = new Bitmap(48, 16, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            Graphics g = null;

            try
            {
                g = Graphics.FromImage(b);
                // Every export method sets this same smoothing mode before drawing.
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                Pen pCorners = new Pen(Color.Black);

                // DrawRectangle on a 15×15 rectangle outlines pixels 0 through 15 inclusive. Each
                // border therefore fills its 16-pixel slot exactly, and neighbouring cells touch
                // without overlapping. The fill is drawn first so the outline lands on top of it.
                Rectangle r = new Rectangle(0, 0, 15, 15);
                g.FillRectangle((new SolidBrush(PhoneF.BackColor)), r);
                // Text starts 2 pixels right of and below each cell's top-left corner. For CW at x
                // 16 that is x 18, and for Digital at x 32 it is x 34.
                g.DrawString(PhoneF.Text, new Font("MS Sans Serif", 8, FontStyle.Regular), (new SolidBrush(PhoneF.ForeColor)), new Point(2, 2));
                g.DrawRectangle(pCorners, r);

                r = new Rectangle(16, 0, 15, 15);
                g.FillRectangle((new SolidBrush(CWF.BackColor)), r);
                g.DrawString(CWF.Text, new Font("MS Sans Serif", 8, FontStyle.Regular), (new SolidBrush(CWF.ForeColor)), new Point(18, 2));
                g.DrawRectangle(pCorners, r);

                r = new Rectangle(32, 0, 15, 15);
                g.FillRectangle((new SolidBrush(DigitalF.BackColor)), r);
                g.DrawString(DigitalF.Text, new Font("MS Sans Serif", 8, FontStyle.Regular), (new SolidBrush(DigitalF.ForeColor)), new Point(34, 2));
                g.DrawRectangle(pCorners, r);

            }
            finally
            {
                // The Graphics is released even if a drawing call throws. The bitmap b is still
                // returned afterwards.
                if (g != null)
                {
                    g.Dispose();
                }
            }
            return b;
        }
        /// <summary>
        /// Exports the sent status fields to a bitmap
        /// </summary>
        public Bitmap SentToBitmap()
        {
            // Same three-cell layout as RcvdToBitmap, but it reads the bottom-row M labels. The
            // sent row is drawn at y 0 here, not at the y 16 it has on screen.
            Bitmap b = new Bitmap(48, 16, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            Graphics g = null;

            try
            {
                g = Graphics.FromImage(b);
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                Pen pCorners = new Pen(Color.Black);

                // Cell positions and text offsets match the received export exactly; only the
                // source labels differ.
                Rectangle r = new Rectangle(0, 0, 15, 15);
                g.FillRectangle((new SolidBrush(PhoneM.BackColor)), r);
                g.DrawString(PhoneM.Text, new Font("MS Sans Serif", 8, FontStyle.Regular), (new SolidBrush(PhoneM.ForeColor)), new Point(2, 2));
                g.DrawRectangle(pCorners, r);

                r = new Rectangle(16, 0, 15, 15);
                g.FillRectangle((new SolidBrush(CWM.BackColor)), r);
                g.DrawString(CWM.Text, new Font("MS Sans Serif", 8, FontStyle.Regular), (new SolidBrush(CWM.ForeColor)), new Point(18, 2));
                g.DrawRectangle(pCorners, r);

                r = new Rectangle(32, 0, 15, 15);
                g.FillRectangle((new SolidBrush(DigitalM.BackColor)), r);
                g.DrawString(DigitalM.Text, new Font("MS Sans Serif", 8, FontStyle.Regular), (new SolidBrush(DigitalM.ForeColor)), new Point(34, 2));
                g.DrawRectangle(pCorners, r);

            }
            finally
            {
                if (g != null)
                {
                    g.Dispose();
                }
            }
            return b;
        }
        /// <summary>
        /// Exports the sent and received status fields to a bitmap
        /// </summary>
        public Bitmap SentAndReceivedToBitmap()
        {
            // A 48×32 bitmap reproduces the on-screen grid: received cells on row y 0, sent cells
            // on row y 16.
            Bitmap b = new Bitmap(48, 32, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            Graphics g = null;

            try
            {
                g = Graphics.FromImage(b);
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                Pen pCorners = new Pen(Color.Black);

                // The first three cells are drawn the same way as in RcvdToBitmap.
                Rectangle r = new Rectangle(0, 0, 15, 15);
                g.FillRectangle((new SolidBrush(PhoneF.BackColor)), r);
                g.DrawString(PhoneF.Text, new Font("MS Sans Serif", 8, FontStyle.Regular), (new SolidBrush(PhoneF.ForeColor)), new Point(2, 2));
                g.DrawRectangle(pCorners, r);

                r = new Rectangle(16, 0, 15, 15);
                g.FillRectangle((new SolidBrush(CWF.BackColor)), r);
                g.DrawString(CWF.Text, new Font("MS Sans Serif", 8, FontStyle.Regular), (new SolidBrush(CWF.ForeColor)), new Point(18, 2));
                g.DrawRectangle(pCorners, r);

                r = new Rectangle(32, 0, 15, 15);
                g.FillRectangle((new SolidBrush(DigitalF.BackColor)), r);
                g.DrawString(DigitalF.Text, new Font("MS Sans Serif", 8, FontStyle.Regular), (new SolidBrush(DigitalF.ForeColor)), new Point(34, 2));
                g.DrawRectangle(pCorners, r);

                // Second row: the cell and the text both move down 16 pixels, matching the
                // designer positions of the M labels. Example: the CW sent text lands at (18, 18).
                r = new Rectangle(0, 16, 15, 15);
                g.FillRectangle((new SolidBrush(PhoneM.BackColor)), r);
                g.DrawString(PhoneM.Text, new Font("MS Sans Serif", 8, FontStyle.Regular), (new SolidBrush(PhoneM.ForeColor)), new Point(2, 18));
                g.DrawRectangle(pCorners, r);

                r = new Rectangle(16, 16, 15, 15);
                g.FillRectangle((new SolidBrush(CWM.BackColor)), r);
                g.DrawString(CWM.Text, new Font("MS Sans Serif", 8, FontStyle.Regular), (new SolidBrush(CWM.ForeColor)), new Point(18, 18));
                g.DrawRectangle(pCorners, r);

                r = new Rectangle(32, 16, 15, 15);
                g.FillRectangle((new SolidBrush(DigitalM.BackColor)), r);
                g.DrawString(DigitalM.Text, new Font("MS Sans Serif", 8, FontStyle.Regular), (new SolidBrush(DigitalM.ForeColor)), new Point(34, 18));
                g.DrawRectangle(pCorners, r);

            }
            finally
            {
                if (g != null)
                {
                    g.Dispose();
                }
            }
            return b;
        }

        /// <summary>
        /// Overloaded method to export status for a specific mode (Phone only, CW only, etc).
        /// </summary>
        public Bitmap RcvdToBitmap(BandPlanEmissionTypeEnum mode)
        {
            // Draws only one mode's received status, stretched across the whole 48-pixel width
            // instead of split into three cells.
            Bitmap b = new Bitmap(48, 16, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            Graphics g = null;

            try
            {
                g = Graphics.FromImage(b);
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                Pen pCorners = new Pen(Color.Black);

                // Only PHONE, CW and DIGITAL have cases. Any other mode returns the bitmap without
                // painting a cell on it.
                switch (mode)
                {
                    case BandPlanEmissionTypeEnum.PHONE:
                        {
                            // A 47×15 outline covers pixels 0 through 47, the full width. The text
                            // goes at x 18, the same place the CW letter takes in the three-cell
                            // layout, so it sits near the middle of the wide cell.
                            Rectangle r = new Rectangle(0, 0, 47, 15);
                            g.FillRectangle((new SolidBrush(PhoneF.BackColor)), r);
                            g.DrawString(PhoneF.Text, new Font("MS Sans Serif", 8, FontStyle.Regular), (new SolidBrush(PhoneF.ForeColor)), new Point(18, 2));
                            g.DrawRectangle(pCorners, r);
                        }
                        break;
                    case BandPlanEmissionTypeEnum.CW:
                        {
                            Rectangle r = new Rectangle(0, 0, 47, 15);
                            g.FillRectangle((new SolidBrush(CWF.BackColor)), r);
                            g.DrawString(CWF.Text, new Font("MS Sans Serif", 8, FontStyle.Regular), (new SolidBrush(CWF.ForeColor)), new Point(18, 2));
                            g.DrawRectangle(pCorners, r);
                        }
                        break;
                    case BandPlanEmissionTypeEnum.DIGITAL:
                        {
                            Rectangle r = new Rectangle(0, 0, 47, 15);
                            g.FillRectangle((new SolidBrush(DigitalF.BackColor)), r);
                            g.DrawString(DigitalF.Text, new Font("MS Sans Serif", 8, FontStyle.Regular), (new SolidBrush(DigitalF.ForeColor)), new Point(18, 2));
                            g.DrawRectangle(pCorners, r);
                        }
                        break;
                }
            }
            finally
            {
                if (g != null)
                {
                    g.Dispose();
                }
            }
            return b;
        }
        /// <summary>
        /// Overloaded method to export status for a specific mode (Phone only, CW only, etc).
        /// </summary>
        public Bitmap SentToBitmap(BandPlanEmissionTypeEnum mode)
        {
            // Same single-cell layout as the received overload, but the value comes from one of
            // the bottom-row M labels.
            Bitmap b = new Bitmap(48, 16, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            Graphics g = null;

            try
            {
                g = Graphics.FromImage(b);
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                Pen pCorners = new Pen(Color.Black);

                // As in the received overload, a mode other than PHONE, CW or DIGITAL leaves the
                // bitmap unpainted.
                switch (mode)
                {
                    case BandPlanEmissionTypeEnum.PHONE:
                        {
                            // A full-width outline from x 0 to 47, with the text at (18, 2),
                            // exactly as in the received overload.
                            Rectangle r = new Rectangle(0, 0, 47, 15);
                            g.FillRectangle((new SolidBrush(PhoneM.BackColor)), r);
                            g.DrawString(PhoneM.Text, new Font("MS Sans Serif", 8, FontStyle.Regular), (new SolidBrush(PhoneM.ForeColor)), new Point(18, 2));
                            g.DrawRectangle(pCorners, r);
                        }
                        break;
                    case BandPlanEmissionTypeEnum.CW:
                        {
                            Rectangle r = new Rectangle(0, 0, 47, 15);
                            g.FillRectangle((new SolidBrush(CWM.BackColor)), r);
                            g.DrawString(CWM.Text, new Font("MS Sans Serif", 8, FontStyle.Regular), (new SolidBrush(CWM.ForeColor)), new Point(18, 2));
                            g.DrawRectangle(pCorners, r);
                        }
                        break;
                    case BandPlanEmissionTypeEnum.DIGITAL:
                        {
                            Rectangle r = new Rectangle(0, 0, 47, 15);
                            g.FillRectangle((new SolidBrush(DigitalM.BackColor)), r);
                            g.DrawString(DigitalM.Text, new Font("MS Sans Serif", 8, FontStyle.Regular), (new SolidBrush(DigitalM.ForeColor)), new Point(18, 2));
                            g.DrawRectangle(pCorners, r);
                        }
                        break;
                }
            }
            finally
            {
                if (g != null)
                {
                    g.Dispose();
                }
            }
            return b;
        }
        /// <summary>
        /// Overloaded method to export sent and received status for a specific mode (Phone only, CW only, etc).
        /// </summary>
        public Bitmap SentAndReceivedToBitmap(BandPlanEmissionTypeEnum mode)
        {
            // Stacks two full-width cells for one mode: received on top, sent below, giving the
            // 32-pixel height.
            Bitmap b = new Bitmap(48, 32, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            Graphics g = null;

            try
            {
                g = Graphics.FromImage(b);
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                Pen pCorners = new Pen(Color.Black);

                // Each case draws the F label of its mode at y 0 and the M label at y 16. Any
                // other mode draws nothing.
                switch (mode)
                {
                    case BandPlanEmissionTypeEnum.PHONE:
                        {
                            // Received
                            Rectangle r = new Rectangle(0, 0, 47, 15);
                            // The received cell spans x 0 to 47, y 0 to 15.
                            g.FillRectangle((new SolidBrush(PhoneF.BackColor)), r);
                            g.DrawString(PhoneF.Text, new Font("MS Sans Serif", 8, FontStyle.Regular), (new SolidBrush(PhoneF.ForeColor)), new Point(18, 2));
                            g.DrawRectangle(pCorners, r);
                            // Sent
                            r = new Rectangle(0, 16, 47, 15);
                            // The sent cell spans y 16 to 31. Its text is moved to y 18 to keep
                            // the same 2-pixel inset as the top cell.
                            g.FillRectangle((new SolidBrush(PhoneM.BackColor)), r);
                            g.DrawString(PhoneM.Text, new Font("MS Sans Serif", 8, FontStyle.Regular), (new SolidBrush(PhoneM.ForeColor)), new Point(18, 18));
                            g.DrawRectangle(pCorners, r);
                        }
                        break;
                    case BandPlanEmissionTypeEnum.CW:
                        {
                            // Received
                            Rectangle r = new Rectangle(0, 0, 47, 15);
                            // The CW branch follows the PHONE branch, using CWF on top and CWM
                            // below.
                            g.FillRectangle((new SolidBrush(CWF.BackColor)), r);
                            g.DrawString(CWF.Text, new Font("MS Sans Serif", 8, FontStyle.Regular), (new SolidBrush(CWF.ForeColor)), new Point(18, 2));
                            g.DrawRectangle(pCorners, r);
                            // Sent
                            r = new Rectangle(0, 16, 47, 15);
                            g.FillRectangle((new SolidBrush(CWM.BackColor)), r);
                            g.DrawString(CWM.Text, new Font("MS Sans Serif", 8, FontStyle.Regular), (new SolidBrush(CWM.ForeColor)), new Point(18, 18));
                            g.DrawRectangle(pCorners, r);
                        }
                        break;
                    case BandPlanEmissionTypeEnum.DIGITAL:
                        {
                            // Received
                            Rectangle r = new Rectangle(0, 0, 47, 15);
                            // The DIGITAL branch uses DigitalF on top and DigitalM below.
                            g.FillRectangle((new SolidBrush(DigitalF.BackColor)), r);
                            g.DrawString(DigitalF.Text, new Font("MS Sans Serif", 8, FontStyle.Regular), (new SolidBrush(DigitalF.ForeColor)), new Point(18, 2));
                            g.DrawRectangle(pCorners, r);
                            // Sent
                            r = new Rectangle(0, 16, 47, 15);
                            g.FillRectangle((new SolidBrush(DigitalM.BackColor)), r);
                            g.DrawString(DigitalM.Text, new Font("MS Sans Serif", 8, FontStyle.Regular), (new SolidBrush(DigitalM.ForeColor)), new Point(18, 18));
                            g.DrawRectangle(pCorners, r);
                        }
                        break;
                }
            }
            finally
            {
                // Releases the Graphics whatever the mode or outcome. The bitmap stays with the
                // caller.
                if (g != null)
                {
                    g.Dispose();
                }
            }
            return b;
        }

        #endregion
  
    }
}
