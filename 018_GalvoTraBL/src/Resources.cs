/*
 * Named text constants only, with no logic: the parts of eQSL requests, the markers looked for in
 * eQSL replies, the pieces of the eQSL match query, and the log and progress messages of the eQSL
 * and HRDLog work. A marker or a parameter counts only when it matches exactly, so the values must
 * keep their spelling, case, spaces and punctuation. A change here changes what is sent, what is
 * found in a reply, or what is shown to the user.
 */
namespace GalvoTra.BL
{
    /// <summary>
    /// Texts of GalvoTra.BL by name: log and progress messages, the eQSL request parameters and
    /// reply markers, and the log columns and operators of the eQSL match query (log columns are
    /// ADIF field names).
    /// </summary>
    internal static class Resources
    {
        #region eQSL requests and replies
        internal const string UserAgent = "GalvoTra";
        /// <summary>
        /// UserAgentHeader is built from UserAgent when the code is compiled, so it reads
        /// "User-Agent: GalvoTra", and a change to UserAgent changes both.
        /// </summary>
        internal const string UserAgentHeader = "User-Agent: " + UserAgent;
        /// <summary>
        /// EqslAdifous and EqslUsernameParameter start with '?', so each can only open a query
        /// string. The parameters after them start with '&amp;', are appended behind it, and are
        /// each followed directly by their value.
        /// </summary>
        internal const string EqslAdifous = "?ADIFData=";
        internal const string EqslUsernameParameter = "?UserName=";
        internal const string EqslPasswordParameter = "&Password=";
        internal const string EqslQthNickname = "&QTHNickname=";
        internal const string EqslEarlyDate = "&StartDate=";
        internal const string EqslLastDate = "&EndDate=";
        internal const string EqslLatestDate = "&RcvdSince=";
        internal const string EqslLatestDate2 = "0000";
        /// <summary>
        /// These parameters describe a single contact: the caller, the band, the mode, and the time
        /// split into year, month, day, hour and minute.
        /// </summary>
        internal const string EqslQsoCall = "&CallsignFrom=";
        internal const string EqslQsoBand = "&QSOBand=";
        internal const string EqslQsoMode = "&QSOMode=";
        internal const string EqslQsoYear = "&QSOYear=";
        internal const string EqslQsoMonth = "&QSOMonth=";
        internal const string EqslQsoDay = "&QSODay=";
        internal const string EqslQsoHour = "&QSOHour=";
        internal const string EqslQsoMin = "&QSOMinute=";
        // The archive link of the inbox reply runs from TagStart1 to the 3 letters of TagStart2.
        internal const string TagStart1 = "downloadedfiles/";
        internal const string TagStart2 = "adi";
        // The card image of the reply follows the 10 characters of EqslTag up to SlashTag, the
        // quote that closes the address before the tag's next attribute (searched from the tag's
        // start, so the opening quote must not match).
        internal const string EqslTag = "<img src=\"";
        internal const string SlashTag = "\" ";
        /// <summary>
        /// The file name ends with its own dot, so an extension is appended directly: eqsl_image.
        /// plus jpg gives eqsl_image.jpg. DotAttachment is that separator on its own.
        /// </summary>
        internal const string DownloadEqslFileName = "eqsl_image.";
        internal const string DotAttachment = ".";
        /// <summary>
        /// The body markers are written in upper case, like the reply labels below.
        /// </summary>
        internal const string EqslTagResult = "<BODY>";
        internal const string EqslTagEnd = "</BODY>";
        internal const string EqslTagClose = "</CENTER>";
        /// <summary>
        /// A reply's line break as a newline and as an HTML break; BackSlash holds a plain slash,
        /// whatever its name says.
        /// </summary>
        internal const string BackSlashN = "\n";
        internal const string BackSlashBR = "<BR>";
        internal const string BackSlash = "/";
        // The reply lines are upper-cased before these labels are looked for.
        internal const string Info = "INFORMATION:";
        internal const string Error = "ERROR:";
        internal const string Warning = "WARNING:";
        internal const string OtherWarning = "CAUTION:";
        /// <summary>
        /// Each label ends in its colon and is matched with it; ModeEnd is a lone period.
        /// </summary>
        internal const string CallColon = "FROM:";
        internal const string AND = "TO:";
        internal const string DateColon = "DATE:";
        internal const string TimeColon = "TIME:";
        internal const string BandColon = "BAND:";
        internal const string ModeColon = "MODE:";
        internal const string ModeEnd = ".";
        #endregion

        #region eQSL match query
        /// <summary>
        /// The column names are in upper case. A column lookup that ignores case, such as the log's
        /// own, still finds callsign, qso_date and time_on.
        /// </summary>
        internal const string CallColumn = "CALLSIGN";
        internal const string DateColumn = "QSO_DATE";
        internal const string TimeOnColumn = "TIME_ON";
        // The match compares this column with the band of the confirmation (LIKE '20m').
        internal const string FreqColumn = "BAND";
        internal const string ModeColumn = "MODE";
        internal const string EqslQslReceived = "EQSL_QSL_RCVD";
        internal const string EqslQslrdate = "EQSL_QSLRDATE";
        /// <summary>
        /// Y is the ADIF yes flag.
        /// </summary>
        internal const string Y = "Y";
        internal const string Param15 = "Param15";
        internal const string Param18 = "Param18";
        internal const string Param19 = "Param19";
        internal const string EqualOperator = "=";
        internal const string LikeOperator = "LIKE";
        /// <summary>
        /// Each operator carries its spaces and the opening quote, and RightBracket closes both the
        /// quote and the bracket. SmallBracket + column + LargerOperator + value + RightBracket
        /// gives (QSO_DATE &gt;= 'value').
        /// </summary>
        internal const string LargerOperator = " >= '";
        internal const string SmallerOperator = " <= '";
        internal const string SmallBracket = "(";
        internal const string RightBracket = "')";
        /// <summary>
        /// Twelve digits from year to minute, so two such values compare in time order as plain
        /// text.
        /// </summary>
        internal const string QueryDateTimeFormat = "yyyyMMddHHmm";
        #endregion

        #region Messages
        internal const string Comma = ", ";
        internal const string Period = ".";
        /// <summary>
        /// Each of the four status prefixes ends in '|', which separates the status word from the
        /// text after it.
        /// </summary>
        internal const string InfoPrefix = "Success|";
        internal const string ErrorPrefix = "Fail|";
        internal const string EqslWarning = "Duplicate|";
        internal const string OtherWarningPrefix = "Queued|";
        /// <summary>
        /// Messages that end in a colon and a space, or in a space, take a value such as a
        /// callsign, a count or a reply appended after them; the others are complete as they stand.
        /// </summary>
        internal const string SendLogStarted = "eQSL: sending the log";
        internal const string SendLogError = "eQSL: error while sending the log";
        internal const string SendSingleQsoStarted = "eQSL: sending one QSO";
        internal const string QsoUploadError = "eQSL: upload error for ";
        internal const string UploadCompleted = "eQSL: upload completed";
        internal const string EqslError = "eQSL: error";
        internal const string SingleUploadCompleted = "eQSL: QSO upload completed";
        internal const string EqslOutputError = "eQSL: error in the reply";
        internal const string QsoPostingBeginning = "eQSL: posting ";
        internal const string LogoutOfEqslCard = "eQSL: no user or password";
        internal const string EqslAdifRow = "eQSL: request ";
        internal const string LogUploadingSuccess = "eQSL: uploaded ";
        internal const string ErrorInPostMessage = "eQSL: error while posting";
        internal const string LogFindingSuccess = "eQSL: found ";
        internal const string StationCallDifferent = "eQSL: the station callsign differs";
        internal const string EqslResponseMessage = "eQSL reply: ";
        internal const string ReceivedStarted = "eQSL: download of received QSLs started";
        internal const string DelayLessThanLimit = "eQSL: the last request is too recent";
        internal const string StartingCheckForLatest = "eQSL: download of the latest QSLs started";
        internal const string EqslUrlForQsl = "eQSL: inbox request ";
        /// <summary>
        /// These texts have no eQSL: prefix and name the steps of a running request.
        /// </summary>
        internal const string StartingRequest = "Starting the request...";
        internal const string GetResponse = "Waiting for the reply...";
        internal const string ArchiveFileIncoming = "Archive file incoming...";
        internal const string FileReceivedStartingRead = "eQSL: file received, reading it";
        internal const string ErrorInUrlHtmlWas = "eQSL: no archive link in the reply: ";
        internal const string EqslErrorNeedUser = "eQSL: check user, password and QTH nickname: ";
        internal const string EqslAtUrl = "eQSL: archive at ";
        internal const string GetFile = "Getting the file...";
        internal const string GetArchiveResponse = "Waiting for the archive...";
        internal const string FileDownloadedProcessIt = "File downloaded, processing it...";
        internal const string EqslArchiveDownloadedProcessing = "eQSL: archive downloaded, processing it";
        internal const string TotalLogsToProcess = "QSOs to process: ";
        internal const string CancelRequested = "Cancel requested";
        internal const string UpgradedLogSuccess = "Confirmed: ";
        internal const string ImageDownloaded = "Image downloaded";
        internal const string UnableUpgradeLog = "Not found in the log: ";
        internal const string DownloadForCardComplete = "eQSL: download completed";
        internal const string UnableToProcessResponse = "Unable to process the reply: ";
        internal const string UrlString = "eQSL: download error";
        internal const string DownloadEqslImageStart = "eQSL: image download started";
        internal const string LogNotFound = "No log open";
        internal const string LogFound = "Log found";
        internal const string GetImageResponse = "Waiting for the image page...";
        internal const string ReadingFile = "Reading the page...";
        internal const string ReadingEqslHtmlFile = "eQSL: reading the image page";
        internal const string DownloadOfImageFailed = "Image download failed";
        internal const string UnableFindEqslImage = "eQSL: no image in ";
        internal const string ImageFileDownloaded = "Downloading the image...";
        internal const string ImageStored = "Image stored";
        internal const string UnableFindImage = "Image not found: ";
        #endregion

        #region HRDLog messages
        /// <summary>
        /// Upload and update each have an ok text, a fail text and a text for an unexpected reply.
        /// </summary>
        internal const string UploadQSO = "HRDLog: upload";
        internal const string NotfillCallsign = "HRDLog: no callsign configured";
        internal const string UploadQsoFail = "HRDLog: upload failed";
        internal const string UploadQsoOk = "HRDLog: upload done";
        internal const string UploadQsoWtf = "HRDLog: unexpected upload reply";
        internal const string UpdateQsoFail = "HRDLog: update failed";
        internal const string UpdateQsoOk = "HRDLog: update done";
        internal const string UpdateQsoWtf = "HRDLog: unexpected update reply";
        internal const string ErrorHrdLog = "HRDLog: error";
        #endregion
    }
}
