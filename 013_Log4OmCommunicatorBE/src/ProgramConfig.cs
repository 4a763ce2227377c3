/*
 * Holds the whole program configuration as one data-contract object. It covers the server address
 * and port, an enable flag and a port for each incoming TCP or UDP listener, ADIF import
 * monitoring, SMTP and Growl notification settings, HrdLog credentials, FlDigi settings and a
 * nested PSTRotatorConfiguration. Each property reads or writes its backing field without checks,
 * except EmailConfigured, which is computed from the SMTP fields. The field initializers set
 * defaults only for objects made with new. DataContractSerializer builds instances without running
 * constructors or initializers, so a member missing from saved data comes back as zero, false or
 * null.
 */
using System;
using System.Runtime.Serialization;

namespace Log4OmCommunicator.BE
{

    [Serializable]
    [DataContract(Namespace = "http//Log4OmCommunicator/BE")]
    public class ProgramConfig
    {
        #region Members
        private bool autoStart;
        /// <summary>
        /// By default this points at the local loopback address on TCP port 8081.
        /// </summary>
        private string log4OmServerAddress = "127.0.0.1";
        private int log4OmServerTCPPort = 8081;

        // COMMUNICATOR - TCP INCOMING
        private bool tcpIncomingAddMessageEnabled;
        /// <summary>
        /// Each listener's flag defaults to false, and the default ports are TCP 2236, then UDP
        /// 9458, 12060 and 2239 for the three UDP listeners below.
        /// </summary>
        private int tcpIncomingPort = 2236;

        // COMMUNICATOR - UDP INCOMING - QarTest
        private bool udpIncomingQarTestEnabled;
        private int udpQarIncomingPort = 9458;

        // COMMUNICATOR - UDP INCOMING - N1MM
        private bool udpIncomingN1MMEnabled;
        private int udpN1MMIncomingPort = 12060;
        // COMMUNICATOR - UDP INCOMING - AdifParser software 
        private bool udpAdifIncomingEnabled;
        private int udpAdifIncomingPort = 2239;

        // COMMUNICATOR - ADIF IMPORT
        private long adifMonitorForImportActualPosition = 0;
        /// <summary>
        /// The import starts off with an empty filename and a position of 0. The position is a
        /// DataMember, so whatever value is stored in it is saved and restored together with the
        /// filename.
        /// </summary>
        private string adifMonitorForImportFilename = string.Empty;
        private bool adifMonitorForImportEnabled = false;

        // COMMUNICATOR - EMAIL SETTINGS
        private bool smtpRequiresAuthentication;
        /// <summary>
        /// SSL is off and the port is 25 by default. Sender, server and credentials start empty, so
        /// EmailConfigured stays false until SmtpFrom and SmtpServer are filled in.
        /// </summary>
        private bool smtpSSL = false;
        private string smtpFrom = string.Empty;
        private string smtpPassword = string.Empty;
        private string smtpUser = string.Empty;
        private string smtpServer = string.Empty;
        private int smtpServerPort = 25;

        // COMMUNICATOR - GROWL SETTINGS
        private string growlPassword = string.Empty;
        private string growlServer = string.Empty;
        /// <summary>
        /// Growl starts enabled, with port 23053 and an empty server and password. Every other bool
        /// field in this class defaults to false.
        /// </summary>
        private int growlPort = 23053;
        private bool growlEnabled = true;

        // COMMUNCATOR - HRDLOG
        private string hrdLogUser = string.Empty;
        /// <summary>
        /// User, password and upload code all start empty, and no member of this class tests them.
        /// </summary>
        private string hrdLogPassword = string.Empty;
        private string hrdLogUploadCode = string.Empty;

        // COMMUNICATOR - FLDigi
        private bool flDigiEnabled;
        private string flDigiAddress = string.Empty;
        /// <summary>
        /// The address starts empty while the port defaults to 7362.
        /// </summary>
        private int flDigiPort = 7362;
        private string flDigiAdifPath = string.Empty;
        /// <summary>
        /// fldigi's log file, looked for inside FlDigiAdifPath when that names a folder.
        /// </summary>
        private string flDigiAdifFileName = "logbook.adif";
        private bool flDigiSendFreq;
        private bool flDigiReceiveFreq;
        /// <summary>
        /// This position is separate from AdifMonitorForImportActualPosition, so each monitored
        /// file keeps its own saved position.
        /// </summary>
        private long flDigiMonitorForImportActualPosition = 0;

        // COMMUNICATOR - PSTRotator
        private PSTRotatorConfiguration pstConfiguration = new PSTRotatorConfiguration();

        #endregion

        #region Constructor
        public ProgramConfig()
        {
        }
        #endregion

        [DataMember]
        public int Log4OmServerTCPPort
        {
            get
            {
                return log4OmServerTCPPort;
            }
            set
            {
                log4OmServerTCPPort = value;
            }
        }

        [DataMember]
        public bool AutoStart
        {
            get
            {
                return autoStart;
            }
            set
            {
                autoStart = value;
            }
        }

        [DataMember]
        public string Log4OmServerAddress
        {
            get
            {
                return log4OmServerAddress;
            }
            set
            {
                log4OmServerAddress = value;
            }
        }

        /// <summary>
        /// Like every listener flag below, this pairs with the port property that follows it, and
        /// neither property reads the other.
        /// </summary>
        [DataMember]
        public bool TcpIncomingAddMessageEnabled
        {
            get
            {
                return tcpIncomingAddMessageEnabled;
            }
            set
            {
                tcpIncomingAddMessageEnabled = value;
            }
        }
        [DataMember]
        public int TcpIncomingPort
        {
            get
            {
                return tcpIncomingPort;
            }
            set
            {
                tcpIncomingPort = value;
            }
        }

        [DataMember]
        public bool UdpIncomingQarTestEnabled
        {
            get
            {
                return udpIncomingQarTestEnabled;
            }
            set
            {
                udpIncomingQarTestEnabled = value;
            }
        }

        [DataMember]
        public int UdpQarIncomingPort
        {
            get
            {
                return udpQarIncomingPort;
            }
            set
            {
                udpQarIncomingPort = value;
            }
        }

        [DataMember]
        public bool UdpIncomingN1MMEnabled
        {
            get
            {
                return udpIncomingN1MMEnabled;
            }
            set
            {
                udpIncomingN1MMEnabled = value;
            }
        }

        [DataMember]
        public int UdpN1MMIncomingPort
        {
            get
            {
                return udpN1MMIncomingPort;
            }
            set
            {
                udpN1MMIncomingPort = value;
            }
        }

        [DataMember]
        public bool UdpAdifIncomingEnabled
        {
            get
            {
                return udpAdifIncomingEnabled;
            }
            set
            {
                udpAdifIncomingEnabled = value;
            }
        }

        [DataMember]
        public int UdpAdifIncomingPort
        {
            get
            {
                return udpAdifIncomingPort;
            }
            set
            {
                udpAdifIncomingPort = value;
            }
        }

        [DataMember]
        public long AdifMonitorForImportActualPosition
        {
            get
            {
                return adifMonitorForImportActualPosition;
            }
            set
            {
                adifMonitorForImportActualPosition = value;
            }
        }

        [DataMember]
        public string AdifMonitorForImportFilename
        {
            get
            {
                return adifMonitorForImportFilename;
            }
            set
            {
                adifMonitorForImportFilename = value;
            }
        }

        [DataMember]
        public bool AdifMonitorForImportEnabled
        {
            get
            {
                return adifMonitorForImportEnabled;
            }
            set
            {
                adifMonitorForImportEnabled = value;
            }
        }

        [DataMember]
        public bool SmtpSSL
        {
            get
            {
                return smtpSSL;
            }
            set
            {
                smtpSSL = value;
            }
        }

        [DataMember]
        public int SmtpServerPort
        {
            get
            {
                return smtpServerPort;
            }
            set
            {
                smtpServerPort = value;
            }
        }

        /// <summary>
        /// True only when SmtpFrom and SmtpServer are non-empty and, if SmtpRequiresAuthentication
        /// is set, SmtpUser and SmtpPassword are non-empty too; null counts as empty. Example: with
        /// sender and server set and authentication off, an empty user still gives true. Turning
        /// authentication on with no password gives false. It has no setter, so it always reflects
        /// the current fields.
        /// </summary>
        [DataMember]
        public bool EmailConfigured
        {
            get
            {
                // Any one missing item fails the check. The user and password only take part when
                // authentication is required.
                if (string.IsNullOrEmpty(smtpFrom)
                    || string.IsNullOrEmpty(smtpServer)
                    || (smtpRequiresAuthentication && (string.IsNullOrEmpty(smtpUser) || string.IsNullOrEmpty(smtpPassword))))
                {
                    return false;
                }
                return true;
            }
        }
        [DataMember]
        public string SmtpFrom
        {
            get
            {
                return smtpFrom;
            }
            set
            {
                smtpFrom = value;
            }
        }

        [DataMember]
        public string SmtpPassword
        {
            get
            {
                return smtpPassword;
            }
            set
            {
                smtpPassword = value;
            }
        }

        [DataMember]
        public string SmtpUser
        {
            get
            {
                return smtpUser;
            }
            set
            {
                smtpUser = value;
            }
        }

        /// <summary>
        /// Changing this flag can flip EmailConfigured, which reads it together with SmtpUser and
        /// SmtpPassword.
        /// </summary>
        [DataMember]
        public bool SmtpRequiresAuthentication
        {
            get
            {
                return smtpRequiresAuthentication;
            }
            set
            {
                smtpRequiresAuthentication = value;
            }
        }

        [DataMember]
        public string SmtpServer
        {
            get
            {
                return smtpServer;
            }
            set
            {
                smtpServer = value;
            }
        }

        /// <summary>
        /// Stored as given. Nothing here ties it to GrowlServer being set, the way EmailConfigured
        /// does for mail.
        /// </summary>
        [DataMember]
        public bool GrowlEnabled
        {
            get
            {
                return growlEnabled;
            }

            set
            {
                growlEnabled = value;
            }
        }

        [DataMember]
        public int GrowlPort
        {
            get
            {
                return growlPort;
            }

            set
            {
                growlPort = value;
            }
        }

        [DataMember]
        public string GrowlServer
        {
            get
            {
                return growlServer;
            }

            set
            {
                growlServer = value;
            }
        }

        [DataMember]
        public string GrowlPassword
        {
            get
            {
                return growlPassword;
            }

            set
            {
                growlPassword = value;
            }
        }

        [DataMember]
        public string HrdLogUploadCode
        {
            get
            {
                return hrdLogUploadCode;
            }

            set
            {
                hrdLogUploadCode = value;
            }
        }

        [DataMember]
        public string HrdLogPassword
        {
            get
            {
                return hrdLogPassword;
            }

            set
            {
                hrdLogPassword = value;
            }
        }

        [DataMember]
        public string HrdLogUser
        {
            get
            {
                return hrdLogUser;
            }

            set
            {
                hrdLogUser = value;
            }
        }

        [DataMember]
        public long FlDigiMonitorForImportActualPosition
        {
            get
            {
                return flDigiMonitorForImportActualPosition;
            }

            set
            {
                flDigiMonitorForImportActualPosition = value;
            }
        }

        [DataMember]
        public bool FlDigiReceiveFreq
        {
            get
            {
                return flDigiReceiveFreq;
            }

            set
            {
                flDigiReceiveFreq = value;
            }
        }

        [DataMember]
        public bool FlDigiSendFreq
        {
            get
            {
                return flDigiSendFreq;
            }

            set
            {
                flDigiSendFreq = value;
            }
        }

        [DataMember]
        public string FlDigiAdifPath
        {
            get
            {
                return flDigiAdifPath;
            }

            set
            {
                flDigiAdifPath = value;
            }
        }

        /// <summary>
        /// Null or empty is stored as given. The logbook.adif default comes only from the field
        /// initializer.
        /// </summary>
        [DataMember]
        public string FlDigiAdifFileName
        {
            get
            {
                return flDigiAdifFileName;
            }

            set
            {
                flDigiAdifFileName = value;
            }
        }

        [DataMember]
        public bool FlDigiEnabled
        {
            get
            {
                return flDigiEnabled;
            }

            set
            {
                flDigiEnabled = value;
            }
        }

        [DataMember]
        public int FlDigiPort
        {
            get
            {
                return flDigiPort;
            }

            set
            {
                flDigiPort = value;
            }
        }

        [DataMember]
        public string FlDigiAddress
        {
            get
            {
                return flDigiAddress;
            }

            set
            {
                flDigiAddress = value;
            }
        }

        /// <summary>
        /// The field starts with a fresh PSTRotatorConfiguration, but the setter accepts any value,
        /// null included. Callers reading the nested settings cannot assume they are present after
        /// a replace or after loading data that lacks this member.
        /// </summary>
        [DataMember]
        public PSTRotatorConfiguration PstConfiguration
        {
            get
            {
                return pstConfiguration;
            }

            set
            {
                pstConfiguration = value;
            }
        }
    }

}
