/*
 * Gathers the program's shared folders, file names, formats, command names, award codes and XML
 * paths. The folder fields are static and writable, and their initializers run once, in the order
 * written, when the class is first used. Log4OMFolder is therefore set before each sub-folder is
 * built from it by appending a name and a backslash. Assigning Log4OMFolder afterwards does not
 * move the sub-folders, so each one must be reassigned itself. The other fields are const or
 * read-only defaults.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace GalvoTra.Common
{
    /// <summary>
    /// Program folders, file names, formats and the fixed texts that several assemblies share.
    /// The folders are set at start-up by the main window; the defaults below are used until then.
    /// </summary>
    public static class Constants
    {
        #region Folders and files
        /// <summary>
        /// The folder the program runs from, which is where the program's own files are found.
        /// </summary>
        public static string Log4OMApplicationPath = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// The roaming application-data folder followed by GalvoTra\. The trailing backslash lets a
        /// file or sub-folder name be added directly.
        /// </summary>
        public static string Log4OMFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\GalvoTra\\";
        /// <summary>
        /// Built from Log4OMFolder's value at initialization, like every sub-folder below.
        /// </summary>
        public static string Log4OMLogFolder = Log4OMFolder + "Log\\";
        public static string Log4OMTemporaryFolder = Log4OMFolder + "Temporary\\";
        public static string Log4OMBackupFolder = Log4OMFolder + "Backup\\";
        public static string Log4OMNetControlFolder = Log4OMFolder + "GalvoTraNetControl\\";
        public static string Log4OMLabelFolder = Log4OMFolder + "QSLLabels\\";
        public static string Log4OMAudioFolder = Log4OMFolder + "Audio\\";
        public static string Log4OMAwardsFolder = Log4OMFolder + "Awards\\";
        public static string Log4OMHamlibFolder = Log4OMFolder + "Hamlib\\";
        public static string Log4OMQSLFolder = Log4OMFolder + "QSL\\";

        /// <summary>
        /// Bare file names, so they only make a path when joined to one of the folders above.
        /// </summary>
        public const string InfoFileName = "info.txt";
        public const string DBConfigFileName = "Log4OMConfig.bin";
        public const string Log4OMDataFileName = "Log4OM2.SQLite";
        public const string Log4OMADIFBackupFileName = "backup.adi";
        public const string RST_MODES_FILENAME = "rst_modes.txt";
        public const string RST_PHONE_FILENAME = "rst_phone.txt";
        public const string RST_CW_FILENAME = "rst_cw.txt";
        public const string RST_JT_FILENAME = "rst_jt.txt";
        public const string RST_DIGITAL_FILENAME = "rst_digital.txt";
        #endregion

        #region Program
        /// <summary>
        /// Stays empty until something assigns it.
        /// </summary>
        public static string ProgramVersion = string.Empty;
        /// <summary>
        /// 240 seconds is four minutes. The field is writable, so it can be changed at run time.
        /// </summary>
        public static int ClusterHeartBeatTimeInSeconds = 240;
        /// <summary>
        /// Fixed at build time, unlike the writable heartbeat above.
        /// </summary>
        public const int MaxNumberOfClusterSpot = 500;
        /// <summary>
        /// Callsigns with a slash that are not split into prefix and callsign (filled from
        /// NonStandardCallsigns.txt).
        /// </summary>
        public static List<string> NonStandardCallsign = new List<string>();

        /// <summary>
        /// Values of UserConfiguration.ExternalSource and ExternalSourceWeb.
        /// </summary>
        public static class ExternalSources
        {
            /// <summary>
            /// Stored as numbers, so a configuration holding 2 means QRZ.
            /// </summary>
            public const int HamQTH = 1;
            public const int QRZ = 2;
            public const int QRZCQ = 3;
        }
        #endregion

        #region Formats
        /// <summary>
        /// Year, month and day are zero-padded, so text sorting of these dates matches date order.
        /// HH is the 24-hour clock.
        /// </summary>
        public const string DateFormat = "yyyy-MM-dd";
        public const string DateTimeFormat = "yyyy-MM-dd HH:mm:ss";
        public const string TimeStampFormat = "yyyy-MM-dd HH:mm:ss";
        /// <summary>
        /// Alternating description|pattern pairs in the form that file dialogs read.
        /// </summary>
        public const string TextFilter = "Text files (*.txt)|*.txt|All files (*.*)|*.*";
        public const string ERROR_LABEL = "Error";
        #endregion

        #region Commands of the QSO context menu and their messages
        public const string HrdLogCommand = "HRDLogQso";
        public const string NoInternetMessage = "Internet connection is not available.";
        public const string ClubLogCommand = "ClubLogQso";
        public const string QrzComCommand = "QrzCom";
        public const string HamQthCommand = "HamQTHQso";
        public const string WebLookupCommand = "WEBLOOKUP";
        #endregion

        #region Cluster: StationWorked values (0 not worked, 1 worked, 2 worked on the spot's band)
        /// <summary>
        /// These are held as text, so a worked status is compared with "1", not the number 1.
        /// </summary>
        public const string OutRange = "0";
        public const string InRange = "1";
        public const string InRangeOnBand = "2";
        public const string DXPEDITION = "DXPEDITION";
        #endregion

        #region Award codes and award grid
        public const string InternationalUnionTelecommunication = "WAC-PHONE";
        public const string PhonePrefix = "WAC-CW";
        public const string DmePrefix = "WAC-DIGITAL";
        public const string DXCC = "DXCC";
        public const string DXCCCode = "DXCC Code";
        public const string ARRLPrefix = "ARRL Prefix";
        public const string WAS = "WAS";
        public const string Points = "Points";
        public const string WasArrlAwarded = "WasArrlAwarded";
        public const string ArrlAwsd = "Awarded";
        // Cell codes of the ARRL award grid (ArrlAwardControl.GetBandCellStatus): credit granted,
        // credit submitted, LoTW, QSL card, digital confirmation, sent.
        public const string WKCQW = "W";
        public const string pWKCQW = "X";
        public const string WKD = "T";
        public const string WKCFM = "Q";
        public const string WKEQSL = "D";
        public const string eWK = "S";
        /// <summary>
        /// The spaces on both sides let two conditions be joined directly: "A", this text and "B"
        /// read "A AND B".
        /// </summary>
        public const string And2 = " AND ";
        /// <summary>
        /// Each of these three is an always-true condition that filters nothing.
        /// </summary>
        public const string SingleDigitalSearch = "1=1";
        public const string SingleDigitalMediumSearch = "1=1";
        public const string ContainArrlSub = "1=1";
        #endregion

        #region QRZCQ xml (the prefix is bound to the configured namespace; paths start at the root element)
        public const string QRZCQ_NAMESPACE = "QRZCQDatabase";
        /// <summary>
        /// Each path uses the QRZCQDatabase prefix on every step, so the prefix must be bound to
        /// the namespace, for example with XmlNamespaceManager.AddNamespace, before the path is
        /// evaluated.
        /// </summary>
        public const string QRZCQ_ELEMENT_SESSIONID = "QRZCQDatabase:Session/QRZCQDatabase:Key";
        public const string QRZCQ_ELEMENT_ERROR = "QRZCQDatabase:Session/QRZCQDatabase:Error";
        public const string QRZCQ_ELEMENT_CALL = "QRZCQDatabase:Callsign/QRZCQDatabase:call";
        public const string QRZCQ_ELEMENT_FNAME = "QRZCQDatabase:Callsign/QRZCQDatabase:fname";
        public const string QRZCQ_ELEMENT_NAME = "QRZCQDatabase:Callsign/QRZCQDatabase:name";
        public const string QRZCQ_ELEMENT_ADDR_1 = "QRZCQDatabase:Callsign/QRZCQDatabase:addr1";
        public const string QRZCQ_ELEMENT_ADDR_2 = "QRZCQDatabase:Callsign/QRZCQDatabase:addr2";
        public const string QRZCQ_ELEMENT_STATE = "QRZCQDatabase:Callsign/QRZCQDatabase:state";
        public const string QRZCQ_ELEMENT_ZIPCODE = "QRZCQDatabase:Callsign/QRZCQDatabase:zip";
        public const string QRZCQ_ELEMENT_COUNTRY = "QRZCQDatabase:Callsign/QRZCQDatabase:country";
        public const string QRZCQ_ELEMENT_COUNTY = "QRZCQDatabase:Callsign/QRZCQDatabase:county";
        public const string QRZCQ_ELEMENT_DXCC = "QRZCQDatabase:Callsign/QRZCQDatabase:dxcc";
        public const string QRZCQ_ELEMENT_GRIDSQUARE = "QRZCQDatabase:Callsign/QRZCQDatabase:locator";
        public const string QRZCQ_ELEMENT_LAT = "QRZCQDatabase:Callsign/QRZCQDatabase:latitude";
        public const string QRZCQ_ELEMENT_LON = "QRZCQDatabase:Callsign/QRZCQDatabase:longitude";
        public const string QRZCQ_ELEMENT_CQZONE = "QRZCQDatabase:Callsign/QRZCQDatabase:cqzone";
        public const string QRZCQ_ELEMENT_ITUZONE = "QRZCQDatabase:Callsign/QRZCQDatabase:ituzone";
        public const string QRZCQ_ELEMENT_IOTA = "QRZCQDatabase:Callsign/QRZCQDatabase:iota";
        public const string QRZCQ_ELEMENT_QSL_MANAGER = "QRZCQDatabase:Callsign/QRZCQDatabase:manager";
        public const string QRZCQ_ELEMENT_QSL_DIRECT = "QRZCQDatabase:Callsign/QRZCQDatabase:qsldirect";
        public const string QRZCQ_ELEMENT_BUREAU = "QRZCQDatabase:Callsign/QRZCQDatabase:bureau";
        public const string QRZCQ_ELEMENT_EQSL = "QRZCQDatabase:Callsign/QRZCQDatabase:eqsl";
        public const string QRZCQ_ELEMENT_LOTW = "QRZCQDatabase:Callsign/QRZCQDatabase:lotw";
        public const string QRZCQ_ELEMENT_MQSL = "QRZCQDatabase:Callsign/QRZCQDatabase:mqsl";
        public const string TEXT_INVALID_RESPONSE = "invalid response";
        #endregion
    }
}
