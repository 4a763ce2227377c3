/*
 * Holds one column's display settings (order, visibility, width and name) as a serializable data
 * contract that can be copied.
 */
using System;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [Serializable]
    [DataContract(Namespace = "http//Log4OM/BE")]
    public class ClusterViewConfiguration : ICloneable
    {

        #region Constructors

        public ClusterViewConfiguration()
        {
        }

        #endregion


        #region Properties

        private int order = 0;

        [DataMember]
        public Int32 Order
        {
            get { return order; }
            set { order = value; }
        }

        private bool visible = true;

        [DataMember]
        public Boolean Visible
        {
            get { return visible; }
            set { visible = value; }
        }

        /// <summary>
        /// The default width of 50 matches the fallback that ClusterViewConfigurations uses when no
        /// positive width is known.
        /// </summary>
        private Int32 columnWidth = 50;

        [DataMember]
        public Int32 ColumnWidth
        {
            get { return columnWidth; }
            set { columnWidth = value; }
        }

        private String columnName = String.Empty;

        [DataMember]
        public String ColumnName
        {
            get { return columnName; }
            set { columnName = value; }
        }

        #endregion
        #region ICloneable Members

        /// <summary>
        /// A memberwise copy is a full copy here, because every field is a value type or an
        /// immutable string.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion
    }
}
