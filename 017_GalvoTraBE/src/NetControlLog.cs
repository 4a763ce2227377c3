/*
 * Describes one net-control session as a serializable record. It holds an id, a log name, a
 * description, a frequency, a day and a time kept as free text, a persistence flag and the QSOs
 * logged in the session. Every field has a non-null default, with an empty Guid and a zero
 * frequency until they are set. The QSO list is exposed directly, so callers add to it in place,
 * and the setter replaces it wholesale.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [Serializable]
    [DataContract(Namespace = "http//Log4OM/BE")]
    public class NetControlLog
    {
        private Boolean persistent = false;
        private decimal frequency = 0;
        /// <summary>
        /// Stays Guid.Empty until assigned; nothing here generates an id.
        /// </summary>
        private Guid netControlId = Guid.Empty;
        private string logName = string.Empty;
        private string netControlDesc = string.Empty;
        /// <summary>
        /// Day and time are stored as strings, so neither is parsed or validated here.
        /// </summary>
        private string day = string.Empty;
        private string time = string.Empty;
        private List<QSO> listOfQso = new List<QSO>();

        public NetControlLog()
        {
        }

        [DataMember]
        public List<QSO> ListOfQso
        {
            get { return listOfQso; }
            set { listOfQso = value; }
        }

        [DataMember]
        public Guid NetControlId
        {
            get { return netControlId; }
            set { netControlId = value; }
        }

        [DataMember]
        public string LogName
        {
            get { return logName; }
            set { logName = value; }
        }

        [DataMember]
        public decimal Frequency
        {
            get { return frequency; }
            set { frequency = value; }
        }

        [DataMember]
        public Boolean Persistent
        {
            get { return persistent; }
            set { persistent = value; }
        }

        [DataMember]
        public string Time
        {
            get { return time; }
            set { time = value; }
        }

        [DataMember]
        public string Day
        {
            get { return day; }
            set { day = value; }
        }

        [DataMember]
        public string NetControlDesc
        {
            get { return netControlDesc; }
            set { netControlDesc = value; }
        }
    }
}
