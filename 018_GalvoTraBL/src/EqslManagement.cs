/*
 * Uploads QSOs to eQSL and downloads eQSL confirmations and card images for the local database.
 * SendLog and SendSingleQso start a BackgroundWorker that passes each QSO to PostLog. PostLog
 * sends it as a URL-encoded ADIF row in a GET request and gives the HTML reply to ParseHtmlOutput,
 * which collects messages, marks a matched QSO as sent and saves it. Both ReceiveLog overloads
 * store their settings in the same fields and start a cancellable worker. That worker fetches a
 * page, follows the archive link in it, imports the downloaded ADIF and flags matching local QSOs
 * as received, optionally storing card images through DownloadEqslImage. Every public start call
 * overwrites the shared fields that a running worker reads, and all events are raised on the
 * worker thread rather than the caller's.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using GalvoTra.BE;
using GalvoTra.Common;
using GalvoTra.Resources;
using GalvoTra.Storage;
using static GalvoTra.Common.LogWriter;

namespace GalvoTra.BL
{
    /// <summary>
    /// Helper class for EQSL sending and receiving
    /// </summary>
    public class EqslManagement
    {
        /// <summary>
        /// Raised once per uploaded QSO with the messages ParseHtmlOutput built from the reply. The
        /// list is empty when PostLog skipped or failed the request.
        /// </summary>
        public delegate void QsoUploadedHandler(List<string> output);
        public event QsoUploadedHandler QsoUploadedEvent;

        /// <summary>
        /// Raised after a whole batch from SendLog or after the single QSO from SendSingleQso. It
        /// is not raised when the batch worker fails outside the per-QSO handling.
        /// </summary>
        public delegate void QsoUploadCompletedHandler();
        public event QsoUploadCompletedHandler QsoUploadCompletedEvent;

        /// <summary>
        /// Raised with true only after every QSO in the downloaded archive was handled. It is
        /// raised with false on missing settings, an unreadable reply or any exception, and not at
        /// all when the download is cancelled.
        /// </summary>
        public delegate void QsoDownloadCompleteHandler(bool completed);
        public event QsoDownloadCompleteHandler QsoDownloadCompleteEvent;

        /// <summary>
        /// Carries progress and status text for the user during download and image retrieval.
        /// </summary>
        public delegate void SendMessageHandler(string message);
        public event SendMessageHandler SendMessageEvent;

        /// <summary>
        /// In this class both arguments are always passed: the count of QSOs handled so far and the
        /// archive's total.
        /// </summary>
        public delegate void SendScrollbarInfoHandler(int value, int maximum = -1);
        public event SendScrollbarInfoHandler SendScrollbarInfo;

        /// <summary>
        /// Builds the ADIF row that PostLog sends; the download path creates its own AdifManagement
        /// for import.
        /// </summary>
        private AdifManagement _adifManagement = new AdifManagement();

        /// <summary>
        /// Credentials and station location shared by upload and download. SendLog and ReceiveLog
        /// set them, while SendSingleQso reads the user configuration instead and only stores _url.
        /// </summary>
        private string _userId = string.Empty;
        private string _password = string.Empty;
        private string _qth = string.Empty;
        private string _url = string.Empty;
        private string _imageUrl = string.Empty;
        private string _urlDownload = string.Empty;
        private string _urlInternalDownload = string.Empty;
        /// <summary>
        /// A new worker is created on each call and the reference is replaced; an earlier worker
        /// keeps running.
        /// </summary>
        private BackgroundWorker _sendLogThread;
        private BackgroundWorker _sendQsoThread;
        /// <summary>
        /// Public so a caller can request cancellation; the download loop checks
        /// CancellationPending once per QSO.
        /// </summary>
        public BackgroundWorker receiveLogThread;
        /// <summary>
        /// DateTime.MinValue means no bound in range mode. In latest-only mode _earlyDate holds the
        /// check date and _lastDate is unused.
        /// </summary>
        private DateTime _lastDate = DateTime.MinValue;
        private DateTime _earlyDate = DateTime.MinValue;
        /// <summary>
        /// Milliseconds to sleep after each stored card image. ReceiveLog clamps it to 3000–10000,
        /// and until ReceiveLog runs it is 10000.
        /// </summary>
        private int _delay = 10000;
        /// <summary>
        /// Chooses whether matched confirmations also fetch card images.
        /// </summary>
        private bool _downloadEqsl;
        /// <summary>
        /// True selects the latest-only query and the last-download bookkeeping in the worker's
        /// finally block.
        /// </summary>
        private bool _checkForLatest;
        /// <summary>
        /// Prefix joined with the image path found in the image page's HTML.
        /// </summary>
        private string _eqslBaseUrl = string.Empty;

        /// <summary>
        /// Sends a log the EQSL
        /// </summary>
        /// <param name="log"></param>
        /// <param name="URL"></param>
        public void SendLog(Log log, string URL)
        {
            // Send the Log
            SendLog(log, Storage.Storage.TheUserConfiguration.EqslUserId, Storage.Storage.TheUserConfiguration.EqslPassword,
                    Storage.Storage.TheUserConfiguration.EqslHome, URL);
        }

        /// <summary>
        /// Sends a Log to EQSL
        /// </summary>
        /// <param name="log">Log to send</param>
        /// <param name="userId">User ID</param>
        /// <param name="password">password</param>
        /// <param name="home">Home</param>
        /// <param name="URL">URL</param>
        public void SendLog(Log log, string userId, string password, string home, string URL)
        {
            // The fields are set before the worker starts, because the worker reads them from
            // another thread when it runs.
            LogWriter.Write(Resources.SendLogStarted, Log4OmLogLevel.Info);
            try
            {
                _userId = userId;
                _password = password;
                _qth = home;
                _url = URL;

                _sendLogThread = new BackgroundWorker();
                _sendLogThread.DoWork += _sendLogThread_DoWork;
                // RunWorkerAsync returns at once and upload errors are handled inside the worker,
                // so this catch sees only setup failures, which it logs and rethrows.
                _sendLogThread.RunWorkerAsync(log);
            }

            catch (Exception e)
            {
                LogWriter.Write(Resources.SendLogError, e);
                throw;
            }
        }

        /// <summary>
        /// Sends a single QSO to the EQSL
        /// </summary>
        /// <param name="qso">QSO</param>
        /// <param name="URL">URL</param>
        public void SendSingleQso(QSO qso, string URL)
        {
            // Only the URL is stored here; the credentials come from the user configuration when
            // the worker runs, not from the fields.
            LogWriter.Write(Resources.SendSingleQsoStarted, Log4OmLogLevel.Info);
            _url = URL;

            this._sendQsoThread = new BackgroundWorker();
            this._sendQsoThread.DoWork += SendQsoThread_DoWork;
            this._sendQsoThread.RunWorkerAsync(qso);
        }

        /// <summary>
        /// Posts every QSO of the log in order. A failure for one QSO is logged with its details,
        /// and the loop goes on with the next one.
        /// </summary>
        private void _sendLogThread_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                int qsoCount = 0;
                foreach (QSO qso in (Log)e.Argument)
                {
                    try
                    {
                        qsoCount++;

                        // Create the request
                        List<string> outputList =
                                this.PostLog(qso, this._userId, this._password, this._qth, this._url);
                        // PostLog returns an empty list instead of throwing on request errors, so
                        // this event fires even for a failed upload.
                        QsoUploadedEvent?.Invoke(outputList);
                    }

                    catch (Exception ex)
                    {
                        LogWriter.Write(Resources.QsoUploadError + qso.LogInformation(), ex);
                    }
                }

                // Reached after the loop whatever the individual results were. If enumerating the
                // log itself throws, the outer catch logs it and no completion event is raised.
                this.QsoUploadCompletedEvent?.Invoke();
                LogWriter.Write(Resources.UploadCompleted, Log4OmLogLevel.Info);
            }

            catch (Exception ex)
            {
                LogWriter.Write(Resources.EqslError, ex);
            }
        }

        private void SendQsoThread_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The argument is the QSO passed to RunWorkerAsync in SendSingleQso.
                QSO qso = (QSO)e.Argument;

                // Create the request
                List<string> outputList = this.PostLog(qso, Storage.Storage.TheUserConfiguration.EqslUserId,
                                                               Storage.Storage.TheUserConfiguration.EqslPassword,
                                                               Storage.Storage.TheUserConfiguration.EqslHome,
                                                               this._url);
                QsoUploadedEvent?.Invoke(outputList);
                this.QsoUploadCompletedEvent?.Invoke();
                LogWriter.Write(Resources.SingleUploadCompleted, Log4OmLogLevel.Info);
            }

            catch (Exception ex)
            {
                LogWriter.Write(Resources.EqslOutputError, ex);
            }
        }

        /// <summary>
        /// Sends a log to the EQSL
        /// </summary>
        /// <param name="qso">QSO to send</param>
        /// <param name="userId">User ID</param>
        /// <param name="password">Password</param>
        /// <param name="home">Home</param>
        /// <param name="URL">URL</param>
        List<string> PostLog(QSO qso, string userId, string password, string home, string URL)
        {
            // Returns the reply's messages for one QSO. On any failure it returns an empty list
            // after logging, so callers cannot tell a failed request from a reply with no
            // messages.
            try
            {
                LogWriter.Write(Resources.QsoPostingBeginning + qso.LogInformation(), Log4OmLogLevel.Debug);
                // If any of the four settings is empty, no request is sent and nothing about the
                // QSO changes.
                if (string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(password)
                                                 || string.IsNullOrEmpty(home) || string.IsNullOrEmpty(URL))
                {
                    LogWriter.Write(Resources.LogoutOfEqslCard, Log4OmLogLevel.Warn);
                    return new List<string>();
                }

                // The whole ADIF row, credentials included, is URL-encoded and appended to the
                // base URL. The password therefore appears in the URL, which is why HidePassword
                // masks it before logging.
                string urlParameters = URL + Resources.EqslAdifous + HttpUtility.UrlEncode(this._adifManagement.CreateEQSLAdifRow(
                                               qso, userId, password, home));
                LogWriter.Write(Resources.EqslAdifRow + HidePassword(urlParameters, password), Log4OmLogLevel.Debug);

                // Plain GET with the configured user agent. Network or HTTP errors thrown by
                // GetResponse land in the catch below.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(urlParameters);
                request.UserAgent = Resources.UserAgent;
                Stream responseStream = request.GetResponse().GetResponseStream();

                string html = string.Empty;
                using (StreamReader sr = new StreamReader(responseStream)) html = sr.ReadToEnd();
                LogWriter.Write(Resources.LogUploadingSuccess + qso.LogInformation(), Log4OmLogLevel.Debug);
                // The matching and any database save happen inside ParseHtmlOutput, on this worker
                // thread.
                return this.ParseHtmlOutput(html, qso);
            }

            catch (Exception e)
            {
                LogWriter.Write(Resources.ErrorInPostMessage, e);
                return new List<string>();
            }
        }

        /// <summary>
        /// Masks the password in text before it is logged. The URL-encoded form is replaced first,
        /// then the raw form. For example, the password "a b" appears in a URL as "a+b", which a
        /// raw match would not catch.
        /// </summary>
        private static string HidePassword(string text, string password)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(password))
                return text;
            return text.Replace(HttpUtility.UrlEncode(password), "*****").Replace(password, "*****");
        }

        List<string> ParseHtmlOutput(string results, QSO qso)
        {
            string line = string.Empty;
            try
            {
                // Keeps the text between the result tag and the end tag, strips the opening tag,
                // newline markers and closing tags, then splits on line breaks and drops empty
                // rows. If either tag is missing, IndexOf gives -1 and Substring throws, so the
                // outer catch returns an empty list and nothing is saved.
                string[] lines = results.Substring(results.IndexOf(Resources.EqslTagResult), results.IndexOf(Resources.EqslTagEnd) - results.IndexOf(Resources.EqslTagResult)).Replace(Resources.EqslTagResult, string.Empty).Replace(Resources.BackSlashN, string.Empty).Replace(Resources.EqslTagClose, string.Empty).Trim().Split(new string [] { Resources.BackSlashBR }, StringSplitOptions.RemoveEmptyEntries);

                // Cleared by any other-warning row. That blocks the database save at the end even
                // when the QSO was marked.
                bool saveQso = true;
                List<string> outputList = new List<string>();
                foreach (string row in lines)
                {
                    try
                    {
                        // Each row is uppercased, so every comparison with QSO fields below also
                        // uppercases the QSO side.
                        line = row.Trim().ToUpper();
                        if (line.Trim().StartsWith(Resources.Info))
                        {
                            outputList.Add(Resources.InfoPrefix + line.Trim().Replace(Resources.Info, string.Empty).Trim());
                            // Only info rows whose AND marker sits after the first character are
                            // parsed for fields. Each field is the text between one marker and the
                            // next: call to AND gives the station call, AND to date the worked
                            // call, then date to time, time to band, band to mode, and mode to its
                            // end marker. A missing marker makes Substring throw, and the per-row
                            // catch absorbs it.
                            if (line.ToUpper().IndexOf(Resources.AND) > 0)
                            {
                                string callSign = line.Substring(line.IndexOf(Resources.CallColon), line.IndexOf(Resources.AND) - line.IndexOf(Resources.CallColon)).Replace(Resources.CallColon, string.Empty).Trim();
                                string logCallSign = line.Substring(line.IndexOf(Resources.AND), line.IndexOf(Resources.DateColon) - line.IndexOf(Resources.AND)).Replace(Resources.AND, string.Empty).Trim();
                                string qsoDate = line.Substring(line.IndexOf(Resources.DateColon), line.IndexOf(Resources.TimeColon) - line.IndexOf(Resources.DateColon)).Replace(Resources.DateColon, string.Empty).Trim();
                                string timeOn = line.Substring(line.IndexOf(Resources.TimeColon), line.IndexOf(Resources.BandColon) - line.IndexOf(Resources.TimeColon)).Replace(Resources.TimeColon, string.Empty).Trim();
                                string band = line.Substring(line.IndexOf(Resources.BandColon), line.IndexOf(Resources.ModeColon) - line.IndexOf(Resources.BandColon)).Replace(Resources.BandColon, string.Empty).Trim();
                                string mode = line.Substring(line.IndexOf(Resources.ModeColon), line.IndexOf(Resources.ModeEnd) - line.IndexOf(Resources.ModeColon)).Replace(Resources.ModeColon, string.Empty).Trim();

                                // The QSO's mode goes through the mode conversion list before it
                                // is compared with the mode in the reply. The second output is
                                // discarded.
                                var internalMode = Storage.Storage.TheModeConversionList.InternalToV3(qso.Mode, out _);
                                // All five fields must agree. Time uses StartsWith, so a stored
                                // TimeOn of "143015" matches a reply time of "1430", but not the
                                // other way round.
                                if (qso.Call.ToUpper() == logCallSign && qso.QsoDate.ToUpper() == qsoDate && qso.TimeOn.StartsWith(timeOn) && qso.Band.ToUpper() == band && internalMode.ToUpper() == mode)
                                {
                                    LogWriter.Write(Resources.LogFindingSuccess + qso.LogInformation(), Log4OmLogLevel.Debug);
                                    // A different station call is only logged; it does not stop
                                    // the QSO from being marked.
                                    if (qso.StationCallsign.ToUpper() != callSign && !string.IsNullOrEmpty(qso.StationCallsign))
                                        LogWriter.Write(Resources.StationCallDifferent, Log4OmLogLevel.Debug);
                                    // Sets the sent flag and today's UTC date as yyyyMMdd, then
                                    // sets Update and Dirty. That pair is exactly what the save
                                    // check after the loop looks for.
                                    qso.EqslQslSent = "Y";
                                    qso.EqslQslsdate = DateTime.UtcNow.ToString("yyyyMMdd");
                                    qso.Action = QsoAction.Update;
                                    qso.Dirty = true;
                                }
                            }
                        }

                        else if (line.Trim().StartsWith(Resources.Error))
                        {
                            Regex notMatchListRegEx = new Regex(@"is not in the current database", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);
                            Match matchNotMatchedLog = notMatchListRegEx.Match(line.Trim());
                            // A row matching this phrase is only logged and never reaches the
                            // output list. Any other error row is added with the error prefix and
                            // logged.
                            if (matchNotMatchedLog.Success)
                            {
                                LogWriter.Write("Found that a log was not in the current database", Log4OmLogLevel.Debug);
                                int.Parse(matchNotMatchedLog.Groups["col"].Value.ToString());
                                int.Parse(matchNotMatchedLog.Groups["row"].Value.ToString());
                            }
                            else
                            {
                                outputList.Add(Resources.ErrorPrefix + line.Replace(Resources.Error, string.Empty).Trim());
                                LogWriter.Write(Resources.EqslResponseMessage + line.Replace(Resources.Error, string.Empty).Trim(), Log4OmLogLevel.Debug);
                            }
                            continue;
                        }

                        else if (line.Trim().StartsWith(Resources.Warning))
                        {
                            // Warnings always go to the output. The duplicate-record warning (the
                            // row is already uppercased) is treated like success and marks the QSO
                            // as sent in the same way.
                            outputList.Add(Resources.EqslWarning + line.Replace(Resources.Warning, string.Empty).Trim());
                            LogWriter.Write(Resources.EqslResponseMessage + line.Replace(Resources.Warning, string.Empty).Trim(), Log4OmLogLevel.Debug);
                            if (line.Contains("ONLY FIRST OCCURRENCE TAKEN INTO CONSIDERATION"))
                            {
                                qso.EqslQslSent = "Y";
                                qso.EqslQslsdate = DateTime.UtcNow.ToString("yyyyMMdd");
                                qso.Action = QsoAction.Update;
                                qso.Dirty = true;
                            }

                            continue;
                        }

                        else if (line.Trim().StartsWith(Resources.OtherWarning))
                        {
                            // The text is logged and reported, and saveQso is cleared, so a QSO
                            // marked by another row in this reply stays unsaved.
                            LogWriter.Write(line.Replace(Resources.OtherWarning, string.Empty).Trim(), Log4OmLogLevel.Debug);
                            outputList.Add(Resources.OtherWarningPrefix + line.Replace(Resources.OtherWarning, string.Empty).Trim());
                            saveQso = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A row that fails to parse is logged, and the remaining rows are still
                        // processed.
                        LogWriter.Write("Failed to parse", ex);
                    }                    
                }

                // We only save the QSO if there wasn't at least a warnng, and only one that the
                // reply marked (an update): a QSO that comes dirty from its caller, still an
                // insert, is the caller's to save (it would be a second row).
                if (qso.Dirty && qso.Action == QsoAction.Update)
                {
                    // When the save is blocked, the QSO object still carries its changed sent
                    // fields, its Update action and its Dirty flag.
                    if (saveQso)
                        DatabaseManagement.CurrentDatabase.SaveQso(qso);
                }
                return outputList;
            }
            catch
            {
                // Reached when the reply lacks the expected tags or the save throws; the caller
                // gets no messages.
                return new List<string>();
            }
        }

        /// <summary>
        /// Receives logs from the EQSL
        /// </summary>
        /// <param name="userId">User ID</param>
        /// <param name="password">Password</param>
        /// <param name="home">Home</param>
        /// <param name="URL">URL</param>
        /// <param name="earlyDate">earliest confirmation date to return</param>
        /// <param name="lastDate">latest confirmation date to return</param>
        /// <param name="downloadEqsl">Download EQSLs</param>
        /// <param name="delay">Time to Delay between grabs</param>
        /// <param name="eqslBaseUrl">URL of the EQSLs on file</param>
        public void ReceiveLog(string userId, string password, string home, string URL, string imageURL,
                               string UrlDownload, string urlInternalDownload,
                               DateTime earlyDate, DateTime lastDate, bool downloadEqsl, int delay, string eqslBaseUrl)
        {
            // Date-range mode: either bound can be DateTime.MinValue to leave it out of the
            // request.
            LogWriter.Write(Resources.ReceivedStarted, Log4OmLogLevel.Info);

            try
            {
                this._userId = userId;
                this._password = password;
                this._qth = home;
                this._url = URL;
                this._imageUrl = imageURL;
                this._urlDownload = UrlDownload;
                this._urlInternalDownload = urlInternalDownload;
                _checkForLatest = false;
                this._earlyDate = earlyDate;
                this._lastDate = lastDate;
                this._downloadEqsl = downloadEqsl;
                this._eqslBaseUrl = eqslBaseUrl;
                // Examples: 15000 becomes 10000, 5000 stays 5000, and 1000 is logged and raised to
                // 3000.
                if (delay > 10000)
                    this._delay = 10000;
                else if (delay >= 3000)
                    this._delay = delay;
                else
                {
                    LogWriter.Write(Resources.DelayLessThanLimit, Log4OmLogLevel.Info);
                    this._delay = 3000;
                }

                // A fresh cancellable worker is created each call, and the public field is pointed
                // at it so a caller can cancel the latest download.
                this.receiveLogThread = new BackgroundWorker();
                this.receiveLogThread.DoWork += ReceiveLogThread_DoWork;
                this.receiveLogThread.WorkerSupportsCancellation = true;
                this.receiveLogThread.RunWorkerAsync();
            }

            catch (Exception e)
            {
                LogWriter.Write(e);
                throw;
            }
        }

        /// <summary>
        /// Latest-only mode: latestCheck is sent as a yyyyMMdd value and no end date is used. On
        /// a completed download the current UTC time is saved as the last download time, so the
        /// next check starts from there.
        /// </summary>
        public void ReceiveLog(string userId, string password, string home, string URL, string imageURL,
                               string UrlDownload, string urlInternalDownload,
                               DateTime latestCheck, bool downloadEqsl, int delay, string eqslBaseUrl)
        {
            LogWriter.Write(Resources.StartingCheckForLatest, Log4OmLogLevel.Info);

            try
            {
                this._userId = userId;
                this._password = password;
                this._qth = home;
                this._url = URL;
                this._imageUrl = imageURL;
                this._urlDownload = UrlDownload;
                this._urlInternalDownload = urlInternalDownload;
                _checkForLatest = true;
                // The check date goes into _earlyDate, which the worker formats as yyyyMMdd in
                // latest-only mode; _lastDate is cleared.
                this._earlyDate = latestCheck;
                this._lastDate = DateTime.MinValue;
                this._downloadEqsl = downloadEqsl;
                this._eqslBaseUrl = eqslBaseUrl;
                if (delay > 10000)
                    this._delay = 10000;
                else if (delay >= 3000)
                    this._delay = delay;
                else
                {
                    LogWriter.Write(Resources.DelayLessThanLimit, Log4OmLogLevel.Info);
                    this._delay = 3000;
                }

                this.receiveLogThread = new BackgroundWorker();
                this.receiveLogThread.DoWork += ReceiveLogThread_DoWork;
                this.receiveLogThread.WorkerSupportsCancellation = true;
                this.receiveLogThread.RunWorkerAsync();
            }

            catch (Exception e)
            {
                LogWriter.Write(e);
                throw;
            }
        }

        /// <summary>
        /// completed is set only after the whole loop, and the finally block reads it to decide
        /// whether the last-download time moves forward.
        /// </summary>
        private void ReceiveLogThread_DoWork(object sender, DoWorkEventArgs e)
        {
            bool completed = false;
            try
            {
                // Missing settings end the download with false before any request; the finally
                // block still updates the configuration flags.
                if (string.IsNullOrEmpty(this._userId) || string.IsNullOrEmpty(this._password)
                                                       || string.IsNullOrEmpty(this._qth) || string.IsNullOrEmpty(this._url))
                {
                    QsoDownloadCompleteEvent?.Invoke(false);
                    return;
                }

                // The user ID and password are URL-encoded, but the location nickname is appended
                // as it stands.
                string urlParameters = this._url + Resources.EqslUsernameParameter + HttpUtility.UrlEncode(this._userId) + Resources.EqslPasswordParameter + HttpUtility.UrlEncode(this._password) + Resources.EqslQthNickname + this._qth;
                if (!_checkForLatest)
                {
                    // Month and day are padded to two digits and joined with the year using the
                    // separator resource, then the result is URL-encoded. For example, 5 March
                    // 2021 gives "03", "05" and "2021".
                    if (this._earlyDate != DateTime.MinValue)
                        urlParameters = urlParameters + Resources.EqslEarlyDate +
                                        HttpUtility.UrlEncode(this._earlyDate.Month.ToString().PadLeft(2, '0') + Resources.BackSlash +
                                                              this._earlyDate.Day.ToString().PadLeft(2, '0') + Resources.BackSlash +
                                                              this._earlyDate.Year.ToString());

                    if (this._lastDate != DateTime.MinValue)
                        urlParameters = urlParameters + Resources.EqslLastDate +
                                        HttpUtility.UrlEncode(this._lastDate.Month.ToString().PadLeft(2, '0') + Resources.BackSlash +
                                                              this._lastDate.Day.ToString().PadLeft(2, '0') + Resources.BackSlash +
                                                              this._lastDate.Year.ToString());
                }
                else
                    urlParameters = urlParameters + Resources.EqslLatestDate + this._earlyDate.ToString("yyyyMMdd") + Resources.EqslLatestDate2;

                LogWriter.Write(Resources.EqslUrlForQsl + HidePassword(urlParameters, this._password), Log4OmLogLevel.Debug);
                this.SendMessageEvent?.Invoke(Resources.StartingRequest);
                HttpWebRequest requestEqsl = (HttpWebRequest)WebRequest.Create(urlParameters);
                requestEqsl.UserAgent = Resources.UserAgent;
                this.SendMessageEvent?.Invoke(Resources.GetResponse);
                Stream responseStream = requestEqsl.GetResponse().GetResponseStream();

                string html = string.Empty;

                this.SendMessageEvent?.Invoke(Resources.ArchiveFileIncoming);
                LogWriter.Write(Resources.FileReceivedStartingRead, Log4OmLogLevel.Debug);

                using (StreamReader sr = new StreamReader(responseStream))
                {
                    html = sr.ReadToEnd();
                    LogWriter.Write(html, Log4OmLogLevel.Debug);
                }

                string eqslUrlForZip = String.Empty;

                try
                {
                    // Takes the text from the first TagStart1 up to the first TagStart2 after it,
                    // plus three characters, and prefixes the internal download URL. For example,
                    // with TagStart1 at 100 and TagStart2 at 140, 43 characters from position 100
                    // are taken. A missing tag throws, and the download ends with false.
                    eqslUrlForZip = this._urlInternalDownload + html.Substring(html.IndexOf(Resources.TagStart1), (html.IndexOf(Resources.TagStart2, html.IndexOf(Resources.TagStart1)) - html.IndexOf(Resources.TagStart1)) + 3);
                }

                catch (Exception ex)
                {
                    LogWriter.Write(Resources.ErrorInUrlHtmlWas + html, ex);
                    this.SendMessageEvent?.Invoke(Resources.EqslErrorNeedUser + urlParameters);
                    QsoDownloadCompleteEvent?.Invoke(false);
                    return;
                }

                LogWriter.Write(Resources.EqslAtUrl + eqslUrlForZip, Log4OmLogLevel.Debug);

                this.SendMessageEvent?.Invoke(Resources.GetFile);

                HttpWebRequest requestArchive = (HttpWebRequest)WebRequest.Create(eqslUrlForZip);
                requestArchive.UserAgent = Resources.UserAgent;
                this.SendMessageEvent?.Invoke(Resources.GetArchiveResponse);
                // A second GET fetches the ADIF archive as text; it is read whole before import.
                Stream responseStreamArchive = requestArchive.GetResponse().GetResponseStream();
                string adifFile = string.Empty;
                using (StreamReader sr2 = new StreamReader(responseStreamArchive))
                    adifFile = sr2.ReadToEnd();

                this.SendMessageEvent?.Invoke(Resources.FileDownloadedProcessIt);
                LogWriter.Write(Resources.EqslArchiveDownloadedProcessing, Log4OmLogLevel.Debug);
                AdifManagement adifManagement = new AdifManagement();
                // The imported log drives the loop below; each of its QSOs is matched against the
                // local database.
                Log eqslLog = adifManagement.ImportAdif(adifFile, false, false, false);
                SendMessageEvent?.Invoke(Resources.TotalLogsToProcess + eqslLog.Count + Resources.Period);
                LogWriter.Write(Resources.TotalLogsToProcess + eqslLog.Count + Resources.Period, Log4OmLogLevel.Debug);

                int counter = 0;
                // The bar is reset to 0 with the total, then advanced before each QSO is
                // processed, so the last QSO shows the full count.
                SendScrollbarInfo?.Invoke(counter, eqslLog.Count);
                foreach (QSO qso in eqslLog)
                {
                    SendScrollbarInfo?.Invoke(++counter, eqslLog.Count);
                    // Cancellation returns without raising QsoDownloadCompleteEvent. completed
                    // stays false, so in latest-only mode the last-download time is not moved.
                    if (receiveLogThread.CancellationPending)
                    {
                        this.SendMessageEvent?.Invoke(Resources.CancelRequested);
                        return;
                    }   
                    try
                    {
                        // A local QSO matches on an equal call, a combined date and time strictly
                        // within 30 minutes either side, a LIKE on the frequency column with the
                        // lowercased band, and a LIKE on mode. For example, 20210305 at 1430 gives
                        // bounds of 1400 and 1500, formatted with QueryDateTimeFormat.
                        QueryParameters queryParameters = new QueryParameters();
                        QueryParameter queryParameter = new QueryParameter
                        {
                            TableColumn = Resources.CallColumn,
                            ParamName = Resources.Param19,
                            ParamOperator = Resources.EqualOperator,
                            ParamValue = qso.Call
                        };
                        queryParameters.Add(queryParameter);
                        queryParameter = new QueryParameter
                        {
                            Query = Resources.SmallBracket +
                                    DatabaseManagement.CurrentDatabase.ConcatenateFields(Resources.DateColumn, Resources.TimeOnColumn) +
                                    Resources.LargerOperator +
                                    Functions.ConvertDateTime(qso.QsoDate + qso.TimeOn).AddMinutes(-30).ToString(Resources.QueryDateTimeFormat) +
                                    Resources.RightBracket
                        };
                        queryParameters.Add(queryParameter);
                        queryParameter = new QueryParameter
                        {
                            Query = Resources.SmallBracket +
                                    DatabaseManagement.CurrentDatabase.ConcatenateFields(Resources.DateColumn, Resources.TimeOnColumn) +
                                    Resources.SmallerOperator +
                                    Functions.ConvertDateTime(qso.QsoDate + qso.TimeOn).AddMinutes(30).ToString(Resources.QueryDateTimeFormat) +
                                    Resources.RightBracket
                        };
                        queryParameters.Add(queryParameter);
                        queryParameter = new QueryParameter
                        {
                            TableColumn = Resources.FreqColumn,
                            ParamName = Resources.Param18,
                            ParamOperator = Resources.LikeOperator,
                            ParamValue = qso.Band.ToLower()
                        };
                        queryParameters.Add(queryParameter);
                        queryParameter = new QueryParameter
                        {
                            TableColumn = Resources.ModeColumn,
                            ParamName = Resources.Param15,
                            ParamOperator = Resources.LikeOperator,
                            ParamValue = qso.Mode.ToUpper()
                        };
                        queryParameters.Add(queryParameter);

                        // Every local QSO matched by the query gets the received flag and today's
                        // UTC date.
                        Dictionary<string, string> fieldsToBeUpdated = new Dictionary<string, string>();
                        fieldsToBeUpdated.Add(Resources.EqslQslReceived, Resources.Y);
                        // The received date is the day of the download (UTC), as the upload stamps
                        // its sent date.
                        fieldsToBeUpdated.Add(Resources.EqslQslrdate, DateTime.UtcNow.ToString("yyyyMMdd"));

                        // Images are fetched only when EditQso reports success; otherwise the QSO
                        // is reported as not upgraded and the loop continues.
                        if (DatabaseManagement.CurrentDatabase.EditQso(fieldsToBeUpdated, queryParameters))
                        {
                            this.SendMessageEvent?.Invoke(Resources.UpgradedLogSuccess + qso.Call + Resources.Comma + qso.TimeOn + Resources.Comma + qso.QsoDate + Resources.Comma + qso.Band + Resources.Comma + qso.Mode);
                            if (this._downloadEqsl)
                            {
                                bool imageSaved = this.DownloadEqslImage(queryParameters, qso, this._imageUrl, this._eqslBaseUrl);
                                if (imageSaved)
                                {
                                    this.SendMessageEvent?.Invoke(Resources.ImageDownloaded);
                                    // The pause follows only a stored image, so confirmations
                                    // without images are not delayed.
                                    Thread.Sleep(this._delay);
                                }
                            }
                        }
                        else
                            this.SendMessageEvent?.Invoke(Resources.UnableUpgradeLog + qso.Call + Resources.Comma + qso.TimeOn + Resources.Comma + qso.QsoDate + Resources.Comma + qso.Band + Resources.Comma + qso.Mode);
                    }
                    catch
                    {
                        // Any error for one QSO is rethrown. That ends the whole loop in the outer
                        // catch, which raises the completion event with false.
                        throw;
                    }
                }

                completed = true;
                QsoDownloadCompleteEvent?.Invoke(true);
                LogWriter.Write(Resources.DownloadForCardComplete, Log4OmLogLevel.Info);
            }
            catch (Exception ex)
            {
                // The exception message goes to the user, the exception to the log, and the
                // completion event reports false.
                SendMessageEvent?.Invoke(Resources.UnableToProcessResponse + ex.Message);
                LogWriter.Write(Resources.UrlString, ex);
                QsoDownloadCompleteEvent?.Invoke(false);
            }
            finally
            {
                // This runs even after cancellation or an error, but in latest-only mode the last
                // download time moves forward only after a completed download.
                if (this._checkForLatest)
                {
                    if (completed)
                        Storage.Storage.TheUserConfiguration.EqslLastDownload = DateTime.UtcNow;
                    Storage.Storage.TheUserConfiguration.EqslGetFromLastDownload = true;
                }
                else
                {
                    // Range mode always clears the flag, whether the download succeeded, failed or
                    // was cancelled.
                    Storage.Storage.TheUserConfiguration.EqslGetFromLastDownload = false;
                }
            }
        }

        /// <summary>
        /// Reloads the local QSOs with the same query used for the update and drops those that
        /// already have an eQSL attachment. The card is requested only if some remain. The request
        /// URL splits QsoDate and TimeOn by position: "20210305" and "1430" give year 2021, month
        /// 03, day 05, hour 14 and minute 30. Values that are too short throw and end in false.
        /// </summary>
        private bool DownloadEqslImage(QueryParameters queryParameters, QSO qso, string queryUrl, string baseUrl)
        {
            try
            {
                LogWriter.Write(Resources.DownloadEqslImageStart, Log4OmLogLevel.Info);
                Log log = DatabaseManagement.CurrentDatabase.GetLog(queryParameters);
                if (log.Count == 0)
                {
                    this.SendMessageEvent?.Invoke(Resources.LogNotFound);
                    return false;
                }

                // The loop runs backwards so RemoveAt does not shift entries that are still to be
                // checked.
                for (int i = log.Count - 1; i >= 0; i--)
                {
                    if (QSLDocumentManagement.GetQSLFileCount(log[i], AttachmentType.EQSL) > 0)
                        log.RemoveAt(i);
                }

                if (log.Count == 0)
                    return false;

                queryUrl = queryUrl + Resources.EqslUsernameParameter + HttpUtility.UrlEncode(this._userId) + Resources.EqslPasswordParameter + HttpUtility.UrlEncode(this._password) + Resources.EqslQsoCall + qso.Call + Resources.EqslQsoBand + qso.Band;
                queryUrl = queryUrl + Resources.EqslQsoMode + qso.Mode + Resources.EqslQsoYear + qso.QsoDate.Substring(0, 4) + Resources.EqslQsoMonth + qso.QsoDate.Substring(4, 2);
                queryUrl = queryUrl + Resources.EqslQsoDay + qso.QsoDate.Substring(6, 2) + Resources.EqslQsoHour + qso.TimeOn.Substring(0, 2) + Resources.EqslQsoMin + qso.TimeOn.Substring(2, 2);

                LogWriter.Write(HidePassword(queryUrl, this._password), Log4OmLogLevel.Debug);

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(queryUrl);
                request.UserAgent = Resources.UserAgent;
                this.SendMessageEvent?.Invoke(Resources.GetImageResponse);

                Stream responseStream = request.GetResponse().GetResponseStream();
                string html = string.Empty;

                this.SendMessageEvent?.Invoke(Resources.ReadingFile);
                LogWriter.Write(Resources.ReadingEqslHtmlFile, Log4OmLogLevel.Debug);
                using (StreamReader sr = new StreamReader(responseStream)) html = sr.ReadToEnd();

                string eqslImage = string.Empty;

                try
                {
                    // The image path starts 10 characters after the EqslTag position and ends at
                    // the next SlashTag after it; the base URL is put in front.
                    eqslImage = baseUrl + html.Substring(html.IndexOf(Resources.EqslTag) + 10, html.IndexOf(Resources.SlashTag, html.IndexOf(Resources.EqslTag)) - html.IndexOf(Resources.EqslTag) - 10);
                    // The extension is whatever follows the last dot; "…/card.jpg" gives "jpg".
                    // Without a dot the whole URL is taken, and its ':' or '/' fails the
                    // invalid-character check, so nothing is downloaded.
                    string ext = eqslImage.Substring(eqslImage.LastIndexOf('.') + 1);
                    if (ext.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                    {
                        this.SendMessageEvent?.Invoke(Resources.DownloadOfImageFailed);
                        LogWriter.Write(Resources.UnableFindEqslImage + HidePassword(queryUrl, this._password), Log4OmLogLevel.Debug);
                        return false;
                    }

                    this.SendMessageEvent?.Invoke(Resources.ImageFileDownloaded);
                    LogWriter.Write(eqslImage, Log4OmLogLevel.Debug);
                    // The temporary file is deleted first so the existence check below reflects
                    // this download only.
                    File.Delete(Constants.Log4OMTemporaryFolder + Resources.DownloadEqslFileName + ext);
                    using (WebClient webClient = new WebClient())
                    {
                        webClient.Headers.Add(Resources.UserAgentHeader);
                        webClient.DownloadFile(eqslImage, Constants.Log4OMTemporaryFolder + Resources.DownloadEqslFileName + ext);
                    }
                    // The one downloaded file is copied to an eQSL file name for each remaining
                    // QSO. File.Copy does not overwrite, so an existing target throws, and the
                    // catch returns false.
                    if (File.Exists(Constants.Log4OMTemporaryFolder + Resources.DownloadEqslFileName + ext))
                    {
                        foreach (QSO qso2 in log)
                        {
                            string fileName = QSLDocumentManagement.GetQSLFileName(qso2, AttachmentType.EQSL, Resources.DotAttachment + ext);
                            File.Copy(Constants.Log4OMTemporaryFolder + Resources.DownloadEqslFileName + ext, fileName);
                            LogWriter.Write(fileName, Log4OmLogLevel.Trace);
                        }

                        this.SendMessageEvent?.Invoke(Resources.ImageStored);
                        return true;
                    }
                    else
                    {
                        this.SendMessageEvent?.Invoke(Resources.DownloadOfImageFailed);
                        return false;
                    }
                }

                catch (Exception ex)
                {
                    // Any extraction, download or copy failure is reported, the page HTML is
                    // logged at trace level, and false is returned so the caller skips the delay.
                    this.SendMessageEvent?.Invoke(Resources.UnableFindImage + queryUrl);
                    LogWriter.Write(Resources.UnableFindEqslImage + HidePassword(queryUrl, this._password), ex);
                    LogWriter.Write(html, Log4OmLogLevel.Trace);
                    return false;
                }
            }
            catch (Exception ex1)
            {
                // Failures before the image page is read, such as the database lookup or the
                // request, are logged and return false.
                LogWriter.Write(ex1);
                return false;
            }
        }
    }
}
