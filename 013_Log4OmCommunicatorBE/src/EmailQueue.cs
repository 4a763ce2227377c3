/*
 * Carries one queued email as a data-contract object: a Guid identity, a header, a body and a
 * recipient list. EmailQueueList matches entries by EmailId, so two objects with the same Guid
 * count as the same email.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Log4OmCommunicator.BE
{
    [Serializable]
    [DataContract(Namespace = "http//Log4OmCommunicator/BE")]
    public class EmailQueue : ICloneable
    {

        private Guid emailId = System.Guid.NewGuid();
        private List<string> addresses = new List<string>();
        private string header = string.Empty;
        private string body = string.Empty;
        /// <summary>
        /// Initializes a new instance of the <see cref="EmailQueue"/> class.
        /// </summary>
        public EmailQueue()
        {
        }

        #region Public Properties

        [DataMember]
        public Guid EmailId { get => emailId; set => emailId = value; }
        [DataMember]
        public string Body { get => body; set => body = value; }
        [DataMember]
        public string Header { get => header; set => header = value; }
        [DataMember]
        public List<string> Addresses { get => addresses; set => addresses = value; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Shallow copy: the clone keeps the same EmailId, which GetNextEmail uses to find the
        /// original, and it shares the same Addresses list object, so adding to one list shows in
        /// the other.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        #endregion Public Methods


    }
}
