/*
 * Stores the page and grid geometry for printing labels: four page margins, page size, the number
 * of columns and rows, corrective offsets, and proportional and inverted flags for each axis.
 * Every setting is a plain data-contract property. The only logic is Clone and the computed
 * labelWidth and labelHeight, which divide the printable area by the grid.
 */
using System;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [Serializable]
    [DataContract(Namespace = "http//Log4OM/BE")]
    public class LabelFormat : ICloneable
    {
        private decimal topMargin;
        private decimal leftMargin;
        private decimal rightMargin;
        private decimal bottomMargin;
        private string labelName = string.Empty;
        private decimal pageWidth;
        private decimal pageHeight;
        /// <summary>
        /// Columns and rows start at 1, so a freshly constructed format divides by one rather than
        /// zero.
        /// </summary>
        private int columns = 1;
        private int rows = 1;
        private decimal correctiveVertical;
        private decimal correctiveHorizontal;
        private bool verticalProportional;
        private bool horizontalProportional;
        private bool verticalInverted;
        private bool horizontalInverted;
        private decimal printerTopMargin;

        public LabelFormat()
        { }
        /// <summary>
        /// A shallow copy. Every field is a value type or an immutable string, so the clone shares
        /// no mutable state with the source.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone() as LabelFormat;
        }
        [DataMember]
        public bool HorizontalInverted
        {
            get { return horizontalInverted; }
            set { horizontalInverted = value; }
        }
        [DataMember]
        public bool VerticalInverted
        {
            get { return verticalInverted; }
            set { verticalInverted = value; }
        }

        [DataMember]
        public decimal PrinterTopMargin
        {
            get { return printerTopMargin; }
            set { printerTopMargin = value; }
        }

        [DataMember]
        public bool HorizontalProportional
        {
            get { return horizontalProportional; }
            set { horizontalProportional = value; }
        }

        [DataMember]
        public bool VerticalProportional
        {
            get { return verticalProportional; }
            set { verticalProportional = value; }
        }

        [DataMember]
        public decimal CorrectiveHorizontal
        {
            get { return correctiveHorizontal; }
            set { correctiveHorizontal = value; }
        }
        [DataMember]
        public decimal CorrectiveVertical
        {
            get { return correctiveVertical; }
            set { correctiveVertical = value; }
        }

        [DataMember]
        public int Rows
        {
            get { return rows; }
            set { rows = value; }
        }
        [DataMember]
        public int Columns
        {
            get { return columns; }
            set { columns = value; }
        }

        [DataMember]
        public decimal BottomMargin
        {
            get { return bottomMargin; }
            set { bottomMargin = value; }
        }
        [DataMember]
        public decimal RightMargin
        {
            get { return rightMargin; }
            set { rightMargin = value; }
        }
        [DataMember]
        public decimal LeftMargin
        {
            get { return leftMargin; }
            set { leftMargin = value; }
        }
        [DataMember]
        public decimal TopMargin
        {
            get { return topMargin; }
            set { topMargin = value; }
        }
        [DataMember]
        public string LabelName
        {
            get { return labelName; }
            set { labelName = value; }
        }
        [DataMember]
        public decimal PageHeight
        {
            get { return pageHeight; }
            set { pageHeight = value; }
        }
        [DataMember]
        public decimal PageWidth
        {
            get { return pageWidth; }
            set { pageWidth = value; }
        }

        /// <summary>
        /// Computed on each read and not a DataMember, so it is never serialized. Example: page
        /// width 210, margins 10 and 10, 2 columns gives (210 − 10 − 10) / 2 = 95.
        /// </summary>
        public decimal labelWidth
        {
            get
            {
                try
                {
                    decimal width = (pageWidth - leftMargin - rightMargin) / columns;
                    // Margins wider than the page would give a negative width, which is clamped to
                    // 0.
                    if (width < 0) return 0;
                    return width;
                }
                catch
                {
                    // Columns set to 0 throws DivideByZeroException for decimal. That exception,
                    // or an overflow, is caught here and reported as width 0.
                    return 0;
                }
            }
        }
        /// <summary>
        /// Same rule vertically. Example: page height 297, margins 15 and 15, 3 rows gives 267 / 3
        /// = 89; a negative result or a division failure gives 0.
        /// </summary>
        public decimal labelHeight
        {
            get
            {
                try
                {
                    decimal height = (pageHeight - topMargin - bottomMargin) / rows;
                    if (height < 0) return 0;
                    return height;
                }
                catch
                {
                    return 0;
                }
            }
        }
    }
}
