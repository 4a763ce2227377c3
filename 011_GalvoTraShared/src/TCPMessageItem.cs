using System;
using System.Runtime.Serialization;

namespace GalvoTra.Shared
{
    /// <summary>
    /// One item in the buffer of a TCP-Message-Payload
    /// </summary>
    [DataContract(Namespace = "http//GalvoTra/Shared")]
    [Serializable]
    public class TCPMessageItem
    {
        #region Private
        
        //Key for transfer item
        private string key = string.Empty;

        //is the value valid?
        private bool valid;

        //stored transfer value in string representation
        private string valueString = string.Empty;

        //stored transfer value in decimal representation
        private decimal valueDecimal;

        //Stored transfer value in bool representation
        private bool valueBoolean;   

        #endregion
        #region Constructors
        /// <summary>
        /// Standard constructor
        /// </summary>
        public TCPMessageItem()
        {
          }

        /// <summary>
        /// Constructor with the most important fields
        /// </summary>
        /// <param name="key">key in the map</param>
        /// <param name="valueString">Value in the mao</param>
        public TCPMessageItem(string key, string valueString)
        {
            // Each typed constructor fills only its own value; the other two keep their defaults,
            // so readers must know which representation the key uses.
            this.key = key;
            this.valueString = valueString;
            // Valid marks items built with a key, as opposed to the empty item that GetByKey
            // returns when nothing matches.
            this.valid = true;
        }

        /// <summary>
        /// Constructor with the most important fields
        /// </summary>
        /// <param name="key">key in the map</param>
        /// <param name="valueDecimal">Value in the mao</param>
        public TCPMessageItem(string key, decimal valueDecimal)
        {
            this.key = key;
            this.valueDecimal = valueDecimal;
            this.valid = true;
        }

        /// <summary>
        /// Constructor with the most important fields
        /// </summary>
        /// <param name="key">key in the map</param>
        /// <param name="valueBoolean">Value in the mao</param>
        public TCPMessageItem(string key, bool valueBoolean)
        {
            this.key = key;
            this.valueBoolean = valueBoolean;
            this.valid = true;
        }
        #endregion
        #region Public Properties
        
        /// <summary>
        /// Is the item valid?
        /// </summary>
        [DataMember]
        public bool Valid
        {
            // Has no setter, so the serializer may skip it or fail on it and the field itself is
            // not a data member. On the receiving side Valid becomes true only because
            // deserializing Key runs its setter.
            get { return this.valid; }
        }

        /// <summary>
        /// Transfer value in bool
        /// </summary>
        [DataMember]
        public bool ValueBoolean
        {
            get { return this.valueBoolean; }
            set
            {
                this.valueBoolean = value;
            }
        }

        /// <summary>
        /// Transfer value in decimal
        /// </summary>
        [DataMember]
        public decimal ValueDecimal
        {
            get { return this.valueDecimal; }
            set
            {
                this.valueDecimal = value;
            }
        }

        /// <summary>
        /// Transfer value in string representation
        /// </summary>
        [DataMember]
        public string ValueString
        {
            get { return this.valueString; }
            set
            {
                this.valueString = value;
            }
        }

        /// <summary>
        /// Key in the map
        /// </summary>
        [DataMember]
        public string Key
        {
            get { return this.key; }
            set
            {
                this.key = value;
                // Any key assignment, including null or empty, marks the item valid; ValueString,
                // ValueDecimal and ValueBoolean leave Valid unchanged.
                this.valid = true;
            }
        }
        #endregion
    }
}
