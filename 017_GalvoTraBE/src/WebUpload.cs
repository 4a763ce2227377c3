/*
 * Holds the options for producing a web page from log data: an enable switch, the output file and
 * folder, a source file, CSV export, an update frequency, a QSO count and the FTP upload details.
 * Each property is a data-contract member backed by a field with a default. WebpageUpdateFrequency
 * is the only property that changes the value it is given.
 */
using System;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [Serializable]
    [DataContract(Namespace = "http//Log4OM/BE")]
    public class WebUpload
    {
        /// <summary>
        /// If this object is read back by DataContractSerializer, which runs no field initializers,
        /// members missing from the data come back as false, 0 or null rather than the defaults
        /// below.
        /// </summary>
        private bool webpageOutputEnabled = false;
        private bool webpageExportCSV = false;
        private bool webpageFtpUpload = false;
        private bool webpageFtpUploadLocal = false;
        private string webpageOutputFileName = string.Empty;
        private string webpageOutputFolder = string.Empty;
        /// <summary>
        /// The update frequency defaults to 5 and the QSO count to 100.
        /// </summary>
        private int webpageUpdateFrequency = 5;
        private int webpageQsoCount = 100;
        private string webpageSourceFile = string.Empty;
        private string webpageFtpServer = string.Empty;
        /// <summary>
        /// The FTP port defaults to 21, the standard FTP control port, and its setter does not
        /// check the range.
        /// </summary>
        private int webpageFtpPort = 21;
        private string webpageFtpFolder = string.Empty;
        private string webpageFtpName = string.Empty;
        private string webpageFtpUser = string.Empty;
        private string webpageFtpPassword = string.Empty;

        [DataMember]
        public int WebpageUpdateFrequency
        {
            get { return webpageUpdateFrequency; }
            set 
            {
                // Values below 1 are raised to 1, so setting 0 or -7 both store 1. The stored
                // frequency is therefore at least 1 whenever it is set through this property.
                if (value < 1)
                    value = 1;
                this.webpageUpdateFrequency = value;
            }
        }
        [DataMember]
        public int WebpageQsoCount
        {
            get { return webpageQsoCount; }
            set 
            { 
                // Unlike the frequency, the QSO count is stored as given, so zero or negative
                // values pass through unchanged.
                this.webpageQsoCount = value; 
            }
        }
        [DataMember]
        public bool WebpageOutputEnabled
        {
            get {return this.webpageOutputEnabled;}
            set {this.webpageOutputEnabled = value ;}
        }
        [DataMember]
        public string WebpageOutputFileName
        {
            get { return this.webpageOutputFileName; }
            set { this.webpageOutputFileName = value; }
        }
        [DataMember]
        public string WebpageOutputFolder
        {
            get { return this.webpageOutputFolder; }
            set { this.webpageOutputFolder = value; }
        }
        [DataMember]
        public bool WebpageFtpUpload
        {
            get { return this.webpageFtpUpload; }
            set { this.webpageFtpUpload = value; }
        }
        [DataMember]
        public string WebpageFtpServer
        {
            get { return this.webpageFtpServer; }
            set { this.webpageFtpServer = value; }
        }
        [DataMember]
        public int WebpageFtpPort
        {
            get { return webpageFtpPort; }
            set { this.webpageFtpPort = value; }
        }
        [DataMember]
        public string WebpageFtpFolder
        {
            get { return this.webpageFtpFolder; }
            set { this.webpageFtpFolder = value; }
        }
        [DataMember]
        public string WebpageFtpName
        {
            get { return this.webpageFtpName; }
            set { this.webpageFtpName = value; }
        }
        [DataMember]
        public string WebpageFtpUser
        {
            get { return this.webpageFtpUser; }
            set { this.webpageFtpUser = value; }
        }
        [DataMember]
        public string WebpageFtpPassword
        {
            get { return this.webpageFtpPassword; }
            set { this.webpageFtpPassword = value; }
        }
        [DataMember]
        public string WebpageSourceFile
        {
            get { return this.webpageSourceFile; }
            set { this.webpageSourceFile = value; }
        }
        [DataMember]
        public bool WebpageExportCSV
        {
            get { return this.webpageExportCSV; }
            set { this.webpageExportCSV = value; }
        }

        [DataMember]
        public bool WebpageFtpUploadLocal
        {
            get { return this.webpageFtpUploadLocal; }
            set { this.webpageFtpUploadLocal = value; }
        }

        /// <summary>
        /// Every field is a bool, int or string, so the shallow MemberwiseClone copy is independent
        /// of the original and editing one never changes the other.
        /// </summary>
        public Object Clone()
        {
            return this.MemberwiseClone() as WebUpload;
        }
    }
}
