/*
 * Holds the contact and QSL routing details for one operator as serializable string and flag
 * properties, all strings starting empty rather than null. Routing starts at QslRoute.Bureau. The
 * only logic is CompareTo, which orders operators by ShippingDxcc read as an integer, highest
 * first, so a list of these sorts by shipping entity. Values that do not parse as integers are
 * handled in a separate fallback path after the integer compare fails.
 */
using System;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    /// <summary>
    /// This class is used to store operator contact information.
    /// </summary>
    [Serializable()]
    [DataContract(Namespace = "http//Log4OM/BE")]
    public class QSLOperator : IComparable
    {
        #region Members

        private bool requestQSL;
        private bool validated;
        private string operatorName = string.Empty;
        private string call = string.Empty;
        private string address = string.Empty;
        private string manager = string.Empty;
        /// <summary>
        /// New operators default to bureau routing until Routing is set.
        /// </summary>
        private QslRoute routing = QslRoute.Bureau;
        private string qslmsg = string.Empty;
        private string comment = string.Empty;
        private string note = string.Empty;
        private string qslVia = string.Empty;
        private string managerName = string.Empty;
        private string managerAddress = string.Empty;
        private string managerVia = string.Empty;
        private string country = string.Empty;
        private string dxcc = string.Empty;
        private string qslRcvd = string.Empty;
        private string eqslRcvd = string.Empty;
        private string lotwRcvd = string.Empty;
        private string shippingCountry = string.Empty;
        /// <summary>
        /// Kept as text; CompareTo turns it into an integer only while comparing.
        /// </summary>
        private string shippingDxcc = string.Empty;

        #endregion

        ///<summary>
        ///Constructor
        ///</summary>
        public QSLOperator() { }

        /// <summary>
        /// Returns 1 when this operator's number is smaller, so List.Sort puts higher numbers
        /// first. Example: "5" against "10" gives 5 &lt; 10, so the result is 1 and "10" sorts
        /// before "5".
        /// </summary>
        public int CompareTo(Object obj)
        {
            // The cast is outside the try, so passing an object of another type throws
            // InvalidCastException to the caller instead of reaching the fallback.
            QSLOperator compareObj = (QSLOperator)obj;
            try
            {
                // Both values are parsed again on each line; the first parse failure jumps to the
                // catch block.
                if (int.Parse(this.shippingDxcc) < int.Parse(compareObj.ShippingDxcc))
                    return 1;
                if (int.Parse(this.shippingDxcc) == int.Parse(compareObj.ShippingDxcc))
                    return 0;
                // Reached only when this number is larger than the other, so it sorts earlier.
                return -1;
            }
            catch
            {
                // A ShippingDxcc that does not parse, for example an empty one, sorts after any
                // numeric value; two such values compare as equal.
                int a, b;
                // TryParse does not throw, and it returns false for empty or null text, so this
                // path can always work out which side is numeric.
                bool okA = int.TryParse(this.shippingDxcc, out a);
                bool okB = int.TryParse(compareObj.ShippingDxcc, out b);
                if (okA == okB)
                    return 0;
                // Example: "5" against "" gives okA true and okB false, so the result is -1 and
                // the numeric operator sorts first.
                return okA ? -1 : 1;
            }
        }


        #region Properties

        [DataMember()]
        public string LotwRcvd
        {
            get { return this.lotwRcvd; }
            set { this.lotwRcvd = value; }
        }

        [DataMember()]
        public string EqslRcvd
        {
            get { return this.eqslRcvd; }
            set { this.eqslRcvd = value; }
        }

        [DataMember()]
        public string QslRcvd
        {
            get { return this.qslRcvd; }
            set { this.qslRcvd = value; }
        }

        [DataMember()]
        public string Dxcc
        {
            get { return this.dxcc; }
            set { this.dxcc = value; }
        }

        [DataMember()]
        public string Country
        {
            get { return this.country; }
            set { this.country = value; }
        }

        [DataMember()]
        public string OperatorName
        {
            get { return this.operatorName; }
            set { this.operatorName = value; }
        }

        [DataMember()]
        public string ManagerName
        {
            get { return this.managerName; }
            set { this.managerName = value; }
        }

        [DataMember()]
        public bool RequestQSL
        {
            get { return this.requestQSL; }
            set { this.requestQSL = value; }
        }

        [DataMember()]
        public bool Validated
        {
            get { return this.validated; }
            set { this.validated = value; }
        }

        [DataMember()]
        public string ManagerAddress
        {
            get { return this.managerAddress; }
            set { this.managerAddress = value; }
        }

        [DataMember()]
        public string ManagerVia
        {
            get { return this.managerVia; }
            set { this.managerVia = value; }
        }

        [DataMember()]
        public string QslVia
        {
            get { return this.qslVia; }
            set { this.qslVia = value; }
        }

        /// <summary>
        /// QSL Message that will be used for QSL cards.
        /// </summary>
        [DataMember()]
        public string Qslmsg
        {
            get { return this.qslmsg; }
            set { this.qslmsg = value; }
        }

        [DataMember()]
        public string Comment
        {
            get { return this.comment; }
            set { this.comment = value; }
        }

        [DataMember()]
        public string Note
        {
            get { return this.note; }
            set { this.note = value; }
        }

        [DataMember()]
        public QslRoute Routing
        {
            get { return this.routing; }
            set { this.routing = value; }
        }

        [DataMember()]
        public string Manager
        {
            get { return this.manager; }
            set { this.manager = value; }
        }

        [DataMember()]
        public string Address
        {
            get { return this.address; }
            set { this.address = value; }
        }

        [DataMember()]
        public string Call
        {
            get { return this.call; }
            set { this.call = value; }
        }

        /// <summary>
        /// Sort key used by CompareTo; it must hold integer text to take part in the numeric order.
        /// </summary>
        [DataMember()]
        public string ShippingDxcc
        {
            get { return this.shippingDxcc; }
            set { this.shippingDxcc = value; }
        }

        [DataMember()]
        public string ShippingCountry
        {
            get { return this.shippingCountry; }
            set { this.shippingCountry = value; }
        }


        #endregion
    }
}
