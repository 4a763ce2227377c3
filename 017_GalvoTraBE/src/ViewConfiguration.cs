using System;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    /// <summary>
    /// One column of the QSO grid: the QSO property it shows, its ADIF field, title, width and
    /// place.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http//Log4OM/BE")]
    public class ViewConfiguration : ICloneable, IComparable
    {
        [DataMember]
        public string ColumnId { get; set; } = string.Empty;

        [DataMember]
        public string ColumnName { get; set; } = string.Empty;

        private string adifColumn = string.Empty;

        /// <summary>
        /// The grid, the search and the exports read a column's QSO property (and log column) by
        /// ColumnId, so an ADIF field that names a QSO property sets ColumnId to that property.
        /// </summary>
        [DataMember]
        public string ADIFColumn
        {
            get { return adifColumn; }
            set
            {
                adifColumn = value;
                string property = new QSO().GetProperty(value ?? string.Empty).Description;
                if (property != value)
                    ColumnId = property;
            }
        }

        [DataMember]
        public int ColumnWidth { get; set; } = 100;

        [DataMember]
        public int Order { get; set; }

        [DataMember]
        public bool Selectable { get; set; } = true;

        [DataMember]
        public ItemType ConfigType { get; set; }

        public ViewConfiguration Clone()
        {
            return (ViewConfiguration)MemberwiseClone();
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Columns sort by their place in the grid.
        /// </summary>
        public int CompareTo(object obj)
        {
            return Order.CompareTo(((ViewConfiguration)obj).Order);
        }

        public override string ToString()
        {
            return ColumnName;
        }
    }
}
