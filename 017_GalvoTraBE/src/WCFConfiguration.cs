/*
 * Holds the settings for a WCF service endpoint: address, service name, two port numbers, a UseTCP
 * switch and an Autostart flag, all exposed as data-contract members. The properties only read and
 * write their fields, so the field initializers supply every default value.
 */
using System;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [Serializable]
    [DataContract(Namespace = "http//Log4OM/BE")]
    public class WCFConfiguration : ICloneable
    {
        private bool autostart = false;

        [DataMember]
        public int TcpPort
        {
            get {return this.tcpPort;}
            set {this.tcpPort = value;}
        }
        [DataMember]
        public bool Autostart
        {
            get { return this.autostart; }
            set { this.autostart = value; }
        }
        [DataMember]
        public string Address
        {
            get { return this.address; }
            set { this.address = value; }
        }
        [DataMember]
        public bool UseTCP
        {
            get { return this.useTCP; }
            set { this.useTCP = value; }
        }

        private bool useTCP = false;
        private string address = "localhost";

        [DataMember]
        public string ServiceName
        {
            get { return this.serviceName; }
            set { this.serviceName = value; }
        }
        [DataMember]
        public int Port
        {
            get { return this.port; }
            set { this.port = value; }
        }


        private string serviceName = "Log4OM2Service";
        private int port = 8080;
        /// <summary>
        /// Port defaults to 8080 and TcpPort to 8081. No setter checks the range, so any int,
        /// including zero or negatives, is stored.
        /// </summary>
        private int tcpPort = 8081;

        #region ICloneable Members

        /// <summary>
        /// Every field is a value type or a string, so MemberwiseClone yields a copy that shares
        /// nothing mutable with the original.
        /// </summary>
        public Object Clone()
        {
            return this.MemberwiseClone() as WCFConfiguration;
        }
        #endregion
    }
}
