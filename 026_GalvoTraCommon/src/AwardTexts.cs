/*
 * Holds the fixed texts shared by label printing, configuration printing and the award views, as
 * string constants grouped in static classes. It also has one lookup, Strings.S, which turns six
 * WAZ grid column-text names into the matching TranslateManager.NAME values and passes every other
 * name through unchanged. Many constants are fragments of SQL conditions, cell codes or column
 * keys rather than shown text, so callers compare them or put them together. Because the values
 * are const, C# copies each one into the calling assembly at build time, so a changed value takes
 * effect only when the callers are rebuilt.
 */
namespace GalvoTra.Common
{
    /// <summary>
    /// Messages of label printing and the award views.
    /// </summary>
    public static class Messages
    {
        public const string CREATE_PDF_ERROR = "CREATE PDF ERROR";
        public const string EM_DB_ERROR = "Database error";
        public const string ERROR_OPENING_PDF = "ERROR OPENING PDF";
        public const string GENERIC_ERROR = "GENERIC ERROR";
        public const string LABEL_FILL_ERROR = "LABEL FILL ERROR";
        public const string LABEL_PDF_SAVED = "LABEL PDF SAVED";
        public const string LOAD_LABEL_FORMAT_ERROR = "LOAD LABEL FORMAT ERROR";
        /// <summary>
        /// QSL_RCVD has the same text as Strings.QSLRcvd, so a comparison against either one
        /// matches the same cell text.
        /// </summary>
        public const string LotW_RCVD = "LoTW received";
        public const string PENDING = "Pending";
        public const string QSL_RCVD = "QSL received";
        public const string QSO_RCVD = "QSO received";
        public const string TEST_PRINT_ERROR = "TEST PRINT ERROR";
        public const string UNCONFIRMED = "Unconfirmed";
    }

    /// <summary>
    /// Labels of the printed configuration and logbook, and of the award views.
    /// </summary>
    public static class Strings
    {
        public const string AutomaticBackup = "Automatic Backup";
        public const string AutomaticPrint = "Automatic Print";
        public const string AwardAccount = "Award account";
        /// <summary>
        /// AwardQueryStart, a code, AwardQueryMiddle, the same code and AwardQueryEnd join into one
        /// condition. For the code IOTA the result is (credit_submitted LIKE '%IOTA%' OR
        /// credit_granted LIKE '%IOTA%'), which finds the code anywhere in either column. The
        /// pieces carry the quotes and % wildcards themselves, so the code placed between them must
        /// be bare text.
        /// </summary>
        public const string AwardQueryEnd = "%')";
        /// <summary>
        /// Keeps only rows whose iota column is non-empty. A NULL iota also fails the &lt;&gt; test
        /// in SQL, so those rows are left out too.
        /// </summary>
        public const string AwardQueryFilter = "(iota <> '')";
        public const string AwardQueryMiddle = "%' OR credit_granted LIKE '%";
        public const string AwardQueryStart = "(credit_submitted LIKE '%";
        public const string BackupRotation = "Backup Rotation";
        public const string CLUBLogEmail = "CLUBLog Email";
        public const string Callsign = "Callsign";
        public const string ClubLOG = "Club LOG";
        public const string ClubLogCallsign = "Club Log Callsign";
        public const string ClubLogPassword = "Club Log Password";
        public const string Comment = "Comment";
        public const string Configuration = "Configuration";
        public const string ConfigurationCreatedInto = "Configuration Created Into";
        public const string ConfigurationFileError = "Configuration File Error";
        public const string Created = "Created";
        public const string Database = "Database";
        public const string Date = "Date";
        public const string DistanceWithUnit = "Distance (km)";
        public const string Dxcc = "DXCC";
        public const string DxccId = "DXCC Id";
        public const string EQSLCOMUserid = "EQSLCOMUserid";
        public const string EQSLCOm = "EQSLCOm";
        public const string EQSLCOmHome = "EQSLCOm Home";
        public const string EQSLCOmPassword = "EQSLCOm Password";
        public const string EQSLQSLSent = "EQSLQSLSent";
        public const string EQSLQSLSentVia = "EQSLQSLSent Via";
        public const string EQSLQslReceived = "EQSLQsl Received";
        public const string ErrorExtendedLogPrinting = "Error Extended Log Printing";
        public const string Frequency = "Frequency";
        public const string HRDLogUser = "HRDLog User";
        public const string HRDLogWCode = "HRDLog upload code";
        public const string HRDeLOG = "HRDLog";
        public const string HamQthPassword = "Ham Qth Password";
        public const string HamQthUser = "Ham Qth User";
        public const string IARU = "IARU region";
        public const string IotaName = "IOTA name";
        public const string IotaReference = "IOTA";
        public const string LOTW = "LOTW";
        public const string LOTWPassword = "LOTWPassword";
        public const string LOTWQSLSent = "LOTWQSLSent";
        public const string LOTWQslReceived = "LOTWQsl Received";
        public const string LOTWStationId = "LOTWStation Id";
        public const string LOTWTQSLPassword = "LOTWTQSLPassword";
        public const string LOTWUserid = "LOTWUserid";
        public const string Location = "Location";
        public const string Logbook = "Logbook";
        public const string LogbookCreatedInto = "Logbook Created Into";
        public const string Mode = "Mode";
        public const string Name = "Name";
        public const string NbrQSO = "QSOs";
        public const string NumberShort = "Nr";
        public const string Operator = "Operator";
        public const string Page = "Page";
        public const string Password = "Password";
        public const string Path = "Path";
        public const string Port = "Port";
        public const string Power = "Power";
        public const string PrintingConfiguration = "Printing Configuration";
        public const string PrintingLogbook = "Printing Logbook";
        public const string QRZCOmPassword = "QRZCOm Password";
        public const string QRZCOmUploadDownload = "QRZ.com upload/download";
        public const string QRZCOmUser = "QRZCOm User";
        public const string QSL = "QSL";
        public const string QSLRcvd = "QSL received";
        public const string QSLSent = "QSLSent";
        public const string QSLsReceived = "QSLs Received";
        public const string RRST = "RST rcvd";
        public const string ReceivedQSLMsg = "Received QSLMsg";
        public const string Region = "Region";
        public const string SRST = "RST sent";
        public const string Self = "Self";
        public const string Server = "Server";
        public const string Station = "Station";
        /// <summary>
        /// Equals typeof(string).FullName, so it can be compared with a Type's full name.
        /// </summary>
        public const string String = "System.String";
        public const string Subtitle = "Subtitle";
        public const string TQSLPath = "TQSLPath";
        public const string TemporaryPath = "Temporary Path";
        public const string TimeOff = "Time Off";
        public const string TimeOn = "Time On";
        /// <summary>
        /// This is the same text as MultipleStrings.DotBarSlashed and
        /// Resource.LANG_AwardControl_From.
        /// </summary>
        public const string Truncation = " / ";
        public const string Type = "Type";
        public const string UploadToLotWError = "Upload to LoTW failed";
        public const string UploadToLotWSuccess = "Upload to LoTW done";
        public const string UploadedToLotW = "Upload to LoTW";
        public const string User = "User";
        public const string Value = "Value";
        public const string Version = "Version";
        public const string _RefreshQsoStatus = "Refresh QSO status";

        /// <summary>
        /// A named text of the award views: the name itself, but for the WAZ cell texts that the
        /// WAZ view compares with what its ResolveCellStatus writes, which are those texts.
        /// </summary>
        public static string S(string name)
        {
            // The switch compares the whole name with case, so "datagridcolumntextworked" matches
            // no case and comes back unchanged. S("DataGridColumnTextConfirmed") gives "LOTW",
            // while S("Award") gives "Award". A null name matches no case and is returned as null
            // without an exception.
            switch (name)
            {
                // Each case returns a nested TranslateManager NAME, so the six results are CREDIT,
                // E+CREDIT, LOTW, E+LOTW, PAPER and UNKNOWN. Editing one of those NAME values
                // changes what S returns for that name.
                case "DataGridColumnTextNotNeeded": return TranslateManager.SENTBUTUNMATCHED.NAME;
                case "DataGridColumnTextArrlSubmitted": return TranslateManager.SENTVIALOTW.NAME;
                case "DataGridColumnTextConfirmed": return TranslateManager.ALREADYWORKED.NAME;
                case "DataGridColumnTextNotWorked": return TranslateManager.MAILEDTOUS.NAME;
                case "DataGridColumnTextInProcess": return TranslateManager.SENTELECTRONIC.NAME;
                case "DataGridColumnTextWorked": return TranslateManager.NEEDONLYCALL.NAME;
            }
            // Any other name, including the empty string, is returned as given, so the name itself
            // serves as the text.
            return name;
        }
    }

    /// <summary>
    /// Log columns of the award queries.
    /// </summary>
    public static class ADIFConstants
    {
        /// <summary>
        /// ACCQSL and QSLRCVD both hold "QSL_RCVD", so they name the same log column.
        /// </summary>
        public const string ACCQSL = "QSL_RCVD";
        public const string ARRL_SENT = "ARRLSUBMITTED";
        public const string EQSL = "EQSL_QSL_RCVD";
        public const string LOTW = "LOTW_QSL_RCVD";
        public const string QSLRCVD = "QSL_RCVD";
    }

    /// <summary>
    /// How a query parameter joins the previous one.
    /// </summary>
    public static class AndOr
    {
        /// <summary>
        /// Being empty, it adds no text when placed before a condition.
        /// </summary>
        public const string None = "";
    }

    /// <summary>
    /// Comparisons of a query parameter.
    /// </summary>
    public static class Command
    {
        /// <summary>
        /// Command.LIKE and Operator.Contains hold the same text, so either one produces the same
        /// SQL.
        /// </summary>
        public const string LIKE = "LIKE";
    }

    /// <summary>
    /// Operators of a query parameter.
    /// </summary>
    public static class Operator
    {
        public const string And = "AND";
        public const string Contains = "LIKE";
        public const string DoesNotContain = "NOT LIKE";
    }

    /// <summary>
    /// Log columns and conditions of the award queries.
    /// </summary>
    public static class Field
    {
        public const string CreditGranted = "CREDIT_GRANTED";
        public const string Station_Callsign = "STATION_CALLSIGN";
        /// <summary>
        /// Compares with the word 'True', so it matches rows that store the submitted flag as that
        /// text.
        /// </summary>
        public const string Valid_DXCC_ARRL_Miscellaneous_AwardsList_Submitted = "(arrlsubmitted = 'True')";
    }

    /// <summary>
    /// Conditions of the award queries.
    /// </summary>
    public static class ApplicationEnum
    {
        /// <summary>
        /// Keeps rows with a non-empty programid. A NULL programid fails the &lt;&gt; test and is
        /// left out.
        /// </summary>
        public const string programVersion = "(programid <> '')";
    }

    /// <summary>
    /// Condition that leaves out listening (SWL) reports.
    /// </summary>
    public static class HearListHunter
    {
        /// <summary>
        /// A row counts as a contact when swl is 'False' or empty. Any other value, such as 'True',
        /// is left out, and so is a NULL swl, because both comparisons with NULL are unknown.
        /// </summary>
        public const string Value = "(swl = 'False' OR swl = '')";
    }

    /// <summary>
    /// Texts of the WAZ award view.
    /// </summary>
    public static class Lang
    {
        /// <summary>
        /// Ends with a space so that a zone number can be appended: "CQ Zone " followed by 5 reads
        /// "CQ Zone 5".
        /// </summary>
        public const string CqZoneS = "CQ Zone ";
    }

    /// <summary>
    /// Grid columns, values and texts of the WAZ submission view; the QSO columns are the ones the
    /// WAZ view's LoadSingleBandGrid creates (call, contact, status and the LoTW check box, named "").
    /// </summary>
    public static class LogConstants
    {
        public const string AREYOU_SURE_UNDO___QUESTION = "Are you sure you want to undo?";
        public const string CAPTION_CONFIRM__INFORMATION = "Information";
        public const string COLUMN_COMMAND__CW_SEARCH_PARAMETER = "CW";
        public const string COLUMN_COMMAND__DIGITAL_SEARCH_PARAMETER = "Digital";
        /// <summary>
        /// Appended to a query, this caps the result at 100 rows. The empty NO_LIMIT below adds
        /// nothing, so no cap applies.
        /// </summary>
        public const string COLUMN_COMMAND__LIMIT_ROWS_100 = "LIMIT 100";
        public const string COLUMN_COMMAND__NO_LIMIT = "";
        public const string COLUMN_COMMAND__PHONE_SEARCH_PARAMETER = "Phone";
        /// <summary>
        /// "Y" and "YES" are the two spellings of a received flag that this class provides.
        /// </summary>
        public const string COLUMN_LOG_QSL_RCVD_VALUE_Y_CHAR = "Y";
        public const string COLUMN_LOG_QSL_RCVD_VALUE_Y_WORD = "YES";
        public const string COLUMN_LOG_STATE = "CallSign";
        public const string COLUMN_QSO_CALL = "Worked";
        /// <summary>
        /// The empty string is the key of the LoTW check-box column.
        /// </summary>
        public const string COLUMN_QSO_INCLUDE_LOTW = "";
        /// <summary>
        /// COLUMN_QSO_LOG and QSO_CONFIRMED share the text "Confirmed".
        /// </summary>
        public const string COLUMN_QSO_LOG = "Confirmed";
        public const string CONFIRM = "Confirm";
        public const string OPERATION_ERROR = "Operation error";
        public const string QSO_CONFIRMED = "Confirmed";
    }

    /// <summary>
    /// Texts of the ARRL award view (CW grid): column keys, query conditions, and the cell codes that
    /// ArrlAwardControl.GetBandCellStatus writes, as the view compares them.
    /// </summary>
    public static class Local
    {
        public const string GalvoTra_BL_ArrlAwardControl_Col1 = "Col1";
        public const string GalvoTra_BL_ArrlAwardControl_Col11 = "Col11";
        public const string GalvoTra_BL_ArrlAwardControl_Col13 = "LOTWRECEIVE";
        public const string GalvoTra_BL_ArrlAwardControl_Col14 = "Col14";
        /// <summary>
        /// Equals typeof(int).FullName, so it can be compared with a Type's full name.
        /// </summary>
        public const string GalvoTra_BL_ArrlAwardControl_Col15 = "System.Int32";
        public const string GalvoTra_BL_ArrlAwardControl_Col16 = "Col16";
        public const string GalvoTra_BL_ArrlAwardControl_Col2 = "Col2";
        public const string GalvoTra_BL_ArrlAwardControl_Col28 = "Col28";
        public const string GalvoTra_BL_ArrlAwardControl_Col29 = "Col29";
        public const string GalvoTra_BL_ArrlAwardControl_Col3 = "CALLSIGN";
        /// <summary>
        /// The one-letter codes D, S, T, Q, W and X have the same text as Constants.WKEQSL, eWK,
        /// WKD, WKCFM, WKCQW and pWKCQW. A cell compared against either set matches alike.
        /// </summary>
        public const string GalvoTra_BL_ArrlAwardControl_Col30 = "D";
        public const string GalvoTra_BL_ArrlAwardControl_Col31 = "S";
        public const string GalvoTra_BL_ArrlAwardControl_Col4 = "QSOINFORMATION";
        public const string GalvoTra_BL_ArrlAwardControl_Col6 = "AWARDWPX";
        public const string GalvoTra_BL_ArrlAwardControl_ErrorCountryList = "Error Country List";
        public const string GalvoTra_BL_ArrlAwardControl_ErrorCountryWithNotRcvdList = "Error Country With Not Rcvd List";
        /// <summary>
        /// This condition has the same text as UiLabelKeys.Verified: a row passes when either the
        /// QSL card or LoTW received flag is 'Y'.
        /// </summary>
        public const string GalvoTra_BL_ArrlAwardControl_GalvoTra_BL_ArrlAwardControl_QueryTexts_CW = "(QSL_RCVD = 'Y' OR LOTW_QSL_RCVD = 'Y')";
        public const string GalvoTra_BL_ArrlAwardControl_GalvoTra_BL_ArrlAwardControl_QueryTexts_NotRequired = "T";
        public const string GalvoTra_BL_ArrlAwardControl_GalvoTra_BL_ArrlAwardControl_QueryTexts_NotRequired1 = "Q";
        /// <summary>
        /// "1=1" is always true, so in a WHERE clause it filters nothing and still lets further
        /// conditions follow with AND.
        /// </summary>
        public const string GalvoTra_BL_ArrlAwardControl_GalvoTra_BL_ArrlAwardControl_QueryTexts_QSL = "1=1";
        public const string GalvoTra_BL_ArrlAwardControl_GalvoTra_BL_ArrlAwardControl_QueryTexts_WithNotReceived = "1=1";
        public const string GalvoTra_BL_ArrlAwardControl_NotRequired = "W";
        /// <summary>
        /// The spaces on both sides let a count sit on each side: 12, this text and 340 read "12 of
        /// 340".
        /// </summary>
        public const string GalvoTra_BL_ArrlAwardControl_Of = " of ";
        public const string GalvoTra_BL_ArrlAwardControl_Submitted = "X";
    }

    /// <summary>
    /// Texts of the WAC and WAS award views; the status texts are the cell texts that the WAC
    /// view's FillGrid writes, and the QSO column keys are the ones its PopulateQsoRow fills.
    /// </summary>
    public static class Resource
    {
        public const string LANG_AwardControl_Country = "Country";
        public const string LANG_AwardControl_Eqsl = "QsoInformation";
        public const string LANG_AwardControl_Eqsl_QsRequested = "Trabajado";
        public const string LANG_AwardControl_Eqsl_QslCardNone = "Eqsl Qsl Card None";
        public const string LANG_AwardControl_Eqsl_QslCardVerified = "QSL enviada";
        public const string LANG_AwardControl_Eqsl_QslEmailed = "LoTW enviado";
        public const string LANG_AwardControl_Eqsl_QslNotNeeded = "Recibido";
        public const string LANG_AwardControl_Eqsl_QslNotNeededNotWorked = "Solicitado";
        public const string LANG_AwardControl_Eqsl_QslRDate = "Eqsl Qsl RDate";
        public const string LANG_AwardControl_Eqsl_QslReceived = "No trabajado";
        public const string LANG_AwardControl_Error_Database = "Error Database";
        /// <summary>
        /// This is the same text as Strings.Truncation.
        /// </summary>
        public const string LANG_AwardControl_From = " / ";
        public const string LANG_AwardControl_Key = "Key";
        public const string LANG_AwardControl_KeyHeader = "Key Header";
        public const string LANG_AwardControl_Lotw = "Status";
        public const string LANG_AwardControl_LotwHeader = "Lotw Header";
        public const string LANG_AwardControl_QslRcvd = "Call";
        public const string LANG_AwardControl_eQsl = "LotW";
        /// <summary>
        /// Ends with a space so that a name can follow directly.
        /// </summary>
        public const string StatesOf = "States of ";
    }

    /// <summary>
    /// Award codes, QSL flags, mode selector texts, query conditions and texts of the ARRL award view;
    /// the mode credits are "DXCC" and the mode selector's text, as its granted/submitted lists look them up.
    /// </summary>
    public static class UiLabelKeys
    {
        /// <summary>
        /// An always-true condition, so selecting it lets every row through.
        /// </summary>
        public const string All = "1=1";
        public const string Award = "Award";
        public const string ErrorBandPlanNotDefined = "Error Band Plan Not Defined";
        public const string ErrorCreditIsAlreadyGranted = "Error Credit Is Already Granted";
        /// <summary>
        /// The mode-credit codes: DXCC for all bands, then the CW, digital, mixed and tri-band
        /// variants.
        /// </summary>
        public const string LabelArrlAllBands = "DXCC";
        public const string LabelArrlCw = "DXCCCW";
        public const string LabelArrlDigital = "DXCCDIGITAL";
        public const string LabelArrlMixedMode = "DXCCMIXED";
        public const string LabelArrlTriBand = "DXCC_TRIBAND";
        /// <summary>
        /// These mode texts are upper case, while LogConstants holds "CW", "Digital" and "Phone"; a
        /// case-sensitive comparison tells the two sets apart.
        /// </summary>
        public const string OnlyCW = "CW";
        public const string OnlyDigital = "DIGITAL";
        public const string OnlyPhone = "PHONE";
        public const string Question = "Question";
        /// <summary>
        /// "R" and, below, "Y" are one-letter QSL flag values.
        /// </summary>
        public const string Requested = "R";
        /// <summary>
        /// This condition has the same text as the ARRL view's CW query in Local.
        /// </summary>
        public const string Verified = "(QSL_RCVD = 'Y' OR LOTW_QSL_RCVD = 'Y')";
        public const string WarningConfirmGrantsReceived = "Warning Confirm Grants Received";
        public const string Yes = "Y";
    }

    /// <summary>
    /// Number-keyed texts of the WAC view: the strings are hidden in the code, so each is the number as text (no decoding).
    /// </summary>
    public static class Labels
    {
        /// <summary>
        /// Each text equals its name without the leading underscore, since a C# identifier cannot
        /// start with a digit.
        /// </summary>
        public const string _1240 = "1240";
        public const string _1241 = "1241";
        public const string _1242 = "1242";
        public const string _1245 = "1245";
        public const string _1246 = "1246";
        public const string _1248 = "1248";
        public const string _1750 = "1750";
        public const string _1755 = "1755";
    }

    /// <summary>
    /// Column names and texts of the WAZ award view; the status texts are the cell texts that its
    /// ResolveCellStatus writes, as the view compares them.
    /// </summary>
    public static class TranslateManager
    {
        /// <summary>
        /// Each nested class holds a single NAME constant and is read as TranslateManager.X.NAME.
        /// Six of them, ALREADYWORKED, MAILEDTOUS, NEEDONLYCALL, SENTBUTUNMATCHED, SENTELECTRONIC
        /// and SENTVIALOTW, are the results of Strings.S.
        /// </summary>
        public static class ALREADYWORKED
        {
            public const string NAME = "LOTW";
        }
        public static class ARRLWAS
        {
            public const string NAME = "Arrlwas";
        }
        public static class MAILEDTOUS
        {
            public const string NAME = "E+LOTW";
        }
        public static class MIXEDCQZONE
        {
            public const string NAME = "Mixedcqzone";
        }
        public static class NEEDONLYCALL
        {
            public const string NAME = "UNKNOWN";
        }
        public static class OUTOF
        {
            /// <summary>
            /// The spaces on both sides let counts be placed around it: 5, this text and 40 read "5
            /// out of 40".
            /// </summary>
            public const string NAME = " out of ";
        }
        public static class PACKET
        {
            public const string NAME = "Packet";
        }
        public static class SENTBUTUNMATCHED
        {
            public const string NAME = "CREDIT";
        }
        public static class SENTELECTRONIC
        {
            public const string NAME = "PAPER";
        }
        public static class SENTVIALOTW
        {
            public const string NAME = "E+CREDIT";
        }
        public static class TODO
        {
            public const string NAME = "Todo";
        }
        public static class VERIFIED
        {
            public const string NAME = "Verified";
        }
        public static class WORKED
        {
            public const string NAME = "Worked";
        }
    }
}
