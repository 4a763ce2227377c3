/*
 * Describes dated entries for a callsign, with DXCC, IOTA and QSL information and a start and end
 * date, plus a list type that returns the first entry flagged Valid. Valid is set from the dates
 * by the Scl lookups and is not a data member.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [Serializable]
    [DataContract(Namespace = "http//Log4OM/BE")]
    public class SCLItem : ICloneable
    {
        private bool valid = false;
        private string callsign = string.Empty;
        private string dxcc = string.Empty;
        private string iota = string.Empty;
        private DateTime startDate = DateTime.MinValue;
        private DateTime endDate = DateTime.MinValue;
        private string qslInfo = string.Empty;
        private Guid uniqueId = Guid.Empty;

        public SCLItem()
        {

        }
        #region ICloneable Members

        public virtual object Clone()
        {
            // A memberwise copy is independent here because every field is a value type or an
            // immutable string.
            return this.MemberwiseClone() as SCLItem;
        }

        #endregion
        public override string ToString()
        {
            try
            {
                // Dates are formatted with ToShortDateString, so their format follows the current
                // culture.
                return callsign + " " + dxcc + " " + iota + " " + qslInfo + "[" + startDate.ToShortDateString() + "-" + endDate.ToShortDateString();
            }
            catch
            {
                return callsign + " " + dxcc;
            }
        }

        /// <summary>
        /// Valid and UniqueId have no DataMember attribute, so the data contract serializer neither
        /// writes nor restores them.
        /// </summary>
        public bool Valid
        {
            get { return valid; }
            set { valid = value; }
        }

        [DataMember]
        public string Callsign
        {
            get { return callsign; }
            set { callsign = value; }
        }
        [DataMember]
        public string Dxcc
        {
            get { return dxcc; }
            set { dxcc = value; }
        }
        [DataMember]
        public string Iota
        {
            get { return iota; }
            set { iota = value; }
        }
        [DataMember]
        public string QslInfo
        {
            get { return qslInfo; }
            set { qslInfo = value; }
        }
        [DataMember]
        public DateTime StartDate
        {
            get { return startDate; }
            set { startDate = value; }
        }
        [DataMember]
        public DateTime EndDate
        {
            get { return endDate; }
            set { endDate = value; }
        }
        public Guid UniqueId
        {
            get { return uniqueId; }
            set { uniqueId = value; }
        }
    }
    
    [Serializable]
    [CollectionDataContract(Namespace = "http//Log4OM/BE")]
    public class SCLItems : List<SCLItem>
    {
        public SCLItems()
        {

        }

        public SCLItem GetActive()
        {
            for (int i = 0; i < this.Count; i++)
            {
                // Returns the first entry flagged Valid in list order, or null when none is.
                if (this[i].Valid)
                    return this[i];
            }
            return null;
        }
    }
}
