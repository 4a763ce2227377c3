/*
 * Holds one message for TCP transfer as a type, an action text and a payload list of key/value
 * items, all marked for data-contract and binary serialization. ToString flattens these into one
 * log line of the form "Type;Action;key=bool/decimal/string&...".
 */
using System;
using System.Runtime.Serialization;

namespace GalvoTra.Shared
{
    /// <summary>
    /// Message used to as container for data transfer of TCP
    /// </summary>
    [DataContract(Namespace = "http//GalvoTra/Shared")]
    [Serializable]
    public class TCPMessage
    {
        #region Private
        
        //Messagetype
        private MessageTypeEnum messageType;

        //Message (Command)
        private string messageAction = string.Empty;

        //Payload
        private TCPMessageItems items = new TCPMessageItems();
        #endregion
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public TCPMessage()
        {
           
         }
        #endregion
        #region Methods
                       
        /// <summary>
        /// Getting a string representation for logging
        /// </summary>
        override public string ToString()
        {
            string retValue;

            try
            {
                retValue = string.Empty;
                retValue = retValue + this.messageType.ToString() + ";";
                retValue = retValue + this.messageAction + ";";
                // Each item is appended with a trailing "&", so a non-empty payload always ends
                // with one.
                foreach (TCPMessageItem item in this.items)
                {
                    // All three value forms are printed whatever was set; an item built with key
                    // "Speed" and decimal 5 gives "Speed=False/5/&".
                    retValue = retValue + item.Key + "=" + item.ValueBoolean.ToString() + "/" + item.ValueDecimal.ToString() + "/" + item.ValueString + "&";
                }
            }
            catch
            {
                // Any exception, such as a null entry in the list or a null Items, gives an empty
                // text rather than a partial one.
                retValue = string.Empty;
            }
            return retValue;
        }
        #endregion
        #region Public Properties
     
        /// <summary>
        /// Type of message
        /// </summary>
        [DataMember]
        public MessageTypeEnum MessageType
        {
            get { return this.messageType; }
            set { this.messageType = value; }
        }

        /// <summary>
        /// Action of message
        /// </summary>
        [DataMember]
        public String MessageAction
        {
            get { return this.messageAction; }
            set { this.messageAction = value; }
        }

        /// <summary>
        /// Payload
        /// </summary>
        [DataMember]
        public TCPMessageItems Items
        {
            get { return this.items; }
            // Null is accepted here; ToString then yields an empty text.
            set { this.items = value; }
        }
        #endregion
    }
}
