/*
 * Keeps a list of HrdLogQSO entries, each pairing a QsoId with an HrdLogId and holding
 * OriginalCall, OriginalQsoDate and OriginalTimeOn as plain strings. HrdLog adds no members beyond
 * those of List.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [Serializable]
	[CollectionDataContract(Namespace = "http//Log4OM/BE")]
	public class HrdLog : List<HrdLogQSO>
	{
	}

    [System.Serializable]
    [DataContract(Namespace = "http//Log4OM/BE")]
    public class HrdLogQSO
    {
        private long qsoId;

        [DataMember()]
        public long QsoId
        {
            get { return qsoId; }
            set { qsoId = value; }
        }

        private long hrdLogId;

        [DataMember()]
        public long HrdLogId
        {
            get { return hrdLogId; }
            set { hrdLogId = value; }
        }

        private string originalCall = string.Empty;

        [DataMember()]
        public string OriginalCall
        {
            get { return originalCall; }
            set { originalCall = value; }
        }

        /// <summary>
        /// The date and time are stored as text exactly as assigned, and both start as empty
        /// strings. Nothing here parses them or checks their format.
        /// </summary>
        private string originalQsoDate = string.Empty;

        [DataMember()]
        public string OriginalQsoDate
        {
            get { return originalQsoDate; }
            set { originalQsoDate = value; }
        }

        private string originalTimeOn = string.Empty;

        [DataMember()]
        public string OriginalTimeOn
        {
            get { return originalTimeOn; }
            set { originalTimeOn = value; }
        }

    }
}
