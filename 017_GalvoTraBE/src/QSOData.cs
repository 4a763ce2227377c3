/*
 * Carries one logged contact as a flat set of serializable values: station and worked callsigns,
 * date and time as text, band, mode, sent report, confirmation states, free text, and printing
 * flags. Each field is reached through a DataMember property with no checks. A list type wraps
 * many such records so they cross a data contract boundary as one collection.
 */
using System;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [Serializable()]
    [DataContract(Namespace = "http//Log4OM/BE")]
    public class QSOData
    {
        /// <summary>
        /// Text fields start as empty strings rather than null. A data contract deserializer does
        /// not run field initializers, though, so any member missing from the incoming data arrives
        /// as null or false.
        /// </summary>
        string stationCallsign = string.Empty;
        long qsoId;
        bool singlePrint;
        string call = string.Empty;
        /// <summary>
        /// Date and time are kept as plain strings and are never parsed or checked here, so their
        /// format is whatever the caller writes.
        /// </summary>
        string qsoDate = string.Empty;
        string timeOn = string.Empty;
        string mode = string.Empty;
        string band = string.Empty;
        string rstSent = string.Empty;
        string qslRcvd = string.Empty;
        bool printed;
        /// <summary>
        /// Print is the one field that defaults to true, so a record built in code is selected for
        /// printing until it is cleared; Printed and SinglePrint start false.
        /// </summary>
        bool print = true;
        string comment = string.Empty;
        string qslMsg = string.Empty;
        string notes = string.Empty;

        string eqslRcvd = string.Empty;
        string lotwRcvd = string.Empty;

        public QSOData()
        {

        }

        [DataMember]
        public string EqslRcvd
        {
            get { return eqslRcvd; }
            set { eqslRcvd = value; }
        }

        [DataMember]
        public string LotwRcvd
        {
            get { return lotwRcvd; }
            set { lotwRcvd = value; }
        }

        [DataMember]
        public string StationCallsign
        {
            get { return stationCallsign; }
            set { stationCallsign = value; }
        }

        [DataMember]
        public long QsoId
        {
            get { return qsoId; }
            set { qsoId = value; }
        }

        [DataMember]
        public bool SinglePrint
        {
            get { return singlePrint; }
            set { singlePrint = value; }
        }

        [DataMember]
        public string QslRcvd
        {
            get { return qslRcvd; }
            set { qslRcvd = value; }
        }

        [DataMember]
        public string RstSent
        {
            get { return rstSent; }
            set { rstSent = value; }
        }

        [DataMember]
        public string Band
        {
            get { return band; }
            set { band = value; }
        }

        [DataMember]
        public string Mode
        {
            get { return mode; }
            set { mode = value; }
        }

        [DataMember]
        public string TimeOn
        {
            get { return timeOn; }
            set { timeOn = value; }
        }

        [DataMember]
        public string QsoDate
        {
            get { return qsoDate; }
            set { qsoDate = value; }
        }

        [DataMember]
        public string Call
        {
            get { return call; }
            set { call = value; }
        }

        [DataMember]
        public bool Printed
        {
            get { return printed; }
            set { printed = value; }
        }

        [DataMember]
        public bool Print
        {
            get { return print; }
            set { print = value; }
        }

        [DataMember]
        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }

        [DataMember]
        public string QslMsg
        {
            get { return qslMsg; }
            set { qslMsg = value; }
        }

        [DataMember]
        public string Notes
        {
            get { return notes; }
            set { notes = value; }
        }
    }

    /// <summary>
    /// A plain list of records marked as a collection contract, so it serializes as a repeated
    /// sequence of QSOData elements rather than as an object with members.
    /// </summary>
    [Serializable()]
    [CollectionDataContract(Namespace = "http//Log4OM/BE")]
    public class QSODataList : System.Collections.Generic.List<QSOData>
    {
        public QSODataList()
        {
        }
    }
}
