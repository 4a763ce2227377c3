/*
 * Associates a call with a zone number over an optional time span from Start to End, storing each
 * value exactly as given.
 */
using System;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [Serializable]
    [DataContract(Namespace = "http//Log4OM/BE")]
    public class ZoneException : ICloneable
    {
        private int zone;
        /// <summary>
        /// Start and End are nullable, so either bound can be left open.
        /// </summary>
        private DateTime? start;
        private DateTime? end;
        private string call =string.Empty;
        [DataMember]
        public DateTime? End
        {
            get { return this.end; }
            set { this.end = value; }
        }
        [DataMember]
        public DateTime? Start
        {
            get { return this.start; }
            set { this.start = value; }
        }
        [DataMember]
        public int Zone
        {
            get { return this.zone; }
            set { this.zone = value; }
        }
        [DataMember]
        public string Call
        {
            get { return call; }
            set { call = value; }
        }
        #region ICloneable Members

        /// <summary>
        /// Clone is virtual, so a subclass can return a copy of its own type. The shallow copy is
        /// enough here because every field is a value type or a string.
        /// </summary>
        public virtual Object Clone()
        {
            return this.MemberwiseClone() as ZoneException;
        }

        #endregion
    }
}
