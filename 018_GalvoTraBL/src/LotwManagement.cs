using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using System.Net;
using System.Diagnostics;
using System.Web;
using System.Text.RegularExpressions;
using System.ComponentModel;
using GalvoTra.BE;
using GalvoTra.Storage;
using GalvoTra.Common;
using System.Windows.Forms;
#pragma warning disable CA1031 // Do not catch general exception types
namespace GalvoTra.BL
{
    /// <summary>
    /// Runs downloads of confirmations and uploads of signed QSOs on background workers and reports
    /// progress through events. Both operations share the credential and URL fields, so overlapping
    /// calls interfere with each other.
    /// </summary>
    public class LotwManagement
    {
        #region Public events declaration

        public delegate void SendMessageHandler(string message);

        public delegate void QsoUploadedHandler(bool Ok);

        public delegate void QsoDownloadCompleteHandler(bool completed);

        #endregion

        public event QsoUploadedHandler QsoUploadedEvent;

        public event QsoDownloadCompleteHandler QsoDownloadCompleteEvent;

        public event SendMessageHandler SendMessageEvent;

        #region BackgroundWorkers

        private BackgroundWorker bw;
        private BackgroundWorker bw1;

        #endregion

        /// <summary>
        /// Duplicated is set for signing-tool exit code 9 and, like SentOK, counts as a successful
        /// upload.
        /// </summary>
        private enum StatusUpload
        {
            None,
            SentOK,
            Duplicated
        }

        private readonly AdifManagement objAdif;

        /// <summary>
        /// Constructor of the LotwManagement class
        /// </summary>
        public LotwManagement()
        {
            objAdif = new AdifManagement();
        }

        /// <summary>
        /// User ID for lotw service login
        /// </summary>
        private string uloginuser = string.Empty;
        /// <summary>
        /// Password  for lotw service login
        /// </summary>
        private string ulogincode = string.Empty;
        /// <summary>
        /// Url to query the lotw service page
        /// </summary>
        private string _url = string.Empty;
        /// <summary>
        /// Url encoded for submit qsos to Lotw Server
        /// </summary>
        private string _urlocs = string.Empty;
        /// <summary>
        /// LotW station name to use in TQSL
        /// </summary>
        private string _stationName = string.Empty;
        /// <summary>
        /// EarlyDate from user over the LoTW confirmed qso download
        /// </summary>
        private DateTime earlyDate = DateTime.MinValue;
        /// <summary>
        /// The index date to use as base in the query
        /// </summary>
        private DateTime indexDate = DateTime.MinValue;

        /// <summary>
        /// OwnCall to use in the query.
        /// IF no specified the certificate callsign is used in the LoTW internally
        /// </summary>
        private string ownCall = string.Empty;

        /// <summary>
        /// Query to get the confirmations from LoTW in background.
        /// </summary>
        /// <param name="userId">Specify the user id to use</param>
        /// <param name="password">Specify the password to use.</param>
        /// <param name="URL">Specify the URL to the LOTW WebService.</param>
        /// <param name="ownCall">Specify the OwnCallsign to get the confirmations (if is null the LoTW use the certificate callsign)</param>
        public void ReceiveLog(string userId, string password, string URL, string ownCall)
        {
            // DateTime.MinValue means no since-date, so the query asks for every confirmation.
            ReceiveLog(userId, password, URL, DateTime.MinValue, ownCall);
        }

        /// <summary>
        /// Query to get the confirmations from LoTW in background.
        /// 
        /// </summary>
        /// <param name="userId">Specify the user id to use</param>
        /// <param name="password">Specify the password to use.</param>
        /// <param name="URL">Specify the URL to the LOTW WebService.</param>
        /// <param name="earlyDate">[Optional] Specify an starting date to negotiate the query.(if is null the queris negotiate all qsos registered in the LoTW)</param>
        /// <param name="ownCall">Specify the OwnCallsign to get the confirmations (if is null the LoTW use the certificate callsign)</param>
        public void ReceiveLog(string userId, string password, string URL, DateTime earlyDate, string ownCall)
        {
            try
            {
                uloginuser = userId;
                ulogincode = password;
                _url = URL;
                this.earlyDate = earlyDate;
                this.ownCall = ownCall;

                // Each call creates a new worker and replaces the field, and the worker reads the
                // shared fields set above. Starting a second download before the first finishes
                // lets it see the new credentials and dates.
                this.bw1 = new BackgroundWorker();
                bw1.DoWork += new DoWorkEventHandler(bw_DoWork);
                bw1.RunWorkerAsync();
            }
            catch
            {
                throw;
            }
        }


        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            LogWriter.Write("Starting ReceiveLog", LogWriter.Log4OmLogLevel.Debug);
            // With a missing parameter, work only stops when a completion listener is attached;
            // without one, the query still runs with the empty values.
            if (string.IsNullOrEmpty(uloginuser) || string.IsNullOrEmpty(ulogincode) || string.IsNullOrEmpty(_url))
            {
                LogWriter.Write("Error! Missing parameter to ReceiveLog", LogWriter.Log4OmLogLevel.Error);
                if (QsoDownloadCompleteEvent != null)
                {
                    QsoDownloadCompleteEvent.Invoke(false);
                    return;
                }
            }

            try
            {
                SendMessageEvent?.Invoke("Processing Log...");

                // Credentials are URL-encoded into the query string. The password is masked only
                // in the log line below.
                string url = _url + "?login=" + HttpUtility.UrlEncode(uloginuser) + "&password=" + HttpUtility.UrlEncode(ulogincode) + "&qso_query=1&qso_qsl=yes";

                SendMessageEvent?.Invoke("Log User: " + uloginuser);

                //QueryLoTW parameters
                if (earlyDate != DateTime.MinValue)
                {
                    // The date is sent as yyyy-MM-dd; for example 5 March 2024 becomes 2024-03-05.
                    url += "&qso_qslsince=" + HttpUtility.UrlEncode(earlyDate.Year.ToString() + "-" + earlyDate.Month.ToString().PadLeft(2, '0') + "-" + earlyDate.Day.ToString().PadLeft(2, '0'));
                    //Pass to the main thread
                    SendMessageEvent?.Invoke("Query since: " + HttpUtility.UrlEncode(earlyDate.Year.ToString() + "-" + earlyDate.Month.ToString().PadLeft(2, '0') + "-" + earlyDate.Day.ToString().PadLeft(2, '0')));
                }

                if (!string.IsNullOrEmpty(ownCall))
                {
                    url += "&qso_owncall=" + ownCall.ToUpper().Trim();
                    SendMessageEvent?.Invoke("Query callsign: " + ownCall.ToUpper().Trim());
                }

                LogWriter.Write("Requesting LoTW data: " + url.Replace("&password=" + HttpUtility.UrlEncode(ulogincode), "&password=********"), LogWriter.Log4OmLogLevel.Info);
                HttpWebRequest tqReq = (HttpWebRequest)WebRequest.Create(url);
                tqReq.UserAgent = "Log4OM";

                var respStream = tqReq.GetResponse().GetResponseStream();

                string Response = string.Empty;
                SendMessageEvent?.Invoke("Receiving data...");
                LogWriter.Write("Receiving data...", LogWriter.Log4OmLogLevel.Info);
                using (StreamReader reader = new StreamReader(respStream))
                {
                    Response = reader.ReadToEnd();
                }

                if (Storage.Storage.DebugMode)
                {
                    try
                    {
                        if (!string.IsNullOrEmpty(Storage.Storage.TheUserConfiguration.LotwTemporaryPath))
                        {
                            if (!Directory.Exists(Storage.Storage.TheUserConfiguration.LotwTemporaryPath))
                            {
                                _ = Directory.CreateDirectory(Storage.Storage.TheUserConfiguration.LotwTemporaryPath);
                            }
                            // The file name is built from the UTC hour, so downloads within the
                            // same hour overwrite each other's saved copy.
                            string tempFile = Storage.Storage.TheUserConfiguration.LotwTemporaryPath.TrimEnd('\\') + "\\" + DateTime.UtcNow.ToString("yyyyMMddHH") + "-LotWReceive.adi";
                            File.WriteAllText(tempFile, Response);
                            LogWriter.Write(tempFile, LogWriter.Log4OmLogLevel.Info);
                        }
                        else
                        {
                            string tempFile = Constants.Log4OMLogFolder.TrimEnd('\\') + "\\" + DateTime.UtcNow.ToString("yyyyMMddHH") + "-LotWReceive.adi";
                            File.WriteAllText(tempFile, Response);
                            LogWriter.Write("Temporary file for debug: " + tempFile, LogWriter.Log4OmLogLevel.Info);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogWriter.Write(ex);
                    }
                }

                SendMessageEvent?.Invoke("Processing data");
                LogWriter.Write("Processing data", LogWriter.Log4OmLogLevel.Info);
                AdifManagement managementAdif = new AdifManagement();
                Log log = managementAdif.ImportAdif(Response, false, false, false);
                SendMessageEvent?.Invoke("Recordes received " + log.Count + "...");
                LogWriter.Write("Processing data", LogWriter.Log4OmLogLevel.Info);

                //If the file contains the <eor> element the correct credentials were checked in the LOTW.
                if (Response.Contains("<eor>"))
                {
                    try
                    {
                        if (!string.IsNullOrEmpty(Storage.Storage.TheUserConfiguration.LotwTemporaryPath))
                        {
                            if (!Directory.Exists(Storage.Storage.TheUserConfiguration.LotwTemporaryPath))
                            {
                                _ = Directory.CreateDirectory(Storage.Storage.TheUserConfiguration.LotwTemporaryPath);
                            }
                            string tempFile = Storage.Storage.TheUserConfiguration.LotwTemporaryPath.TrimEnd('\\') + "\\" + DateTime.UtcNow.ToString("yyyyMMddHH") + "-LotWReceive.adi";
                            File.WriteAllText(tempFile, Response);
                            LogWriter.Write("Temporary file stored in: " + tempFile, LogWriter.Log4OmLogLevel.Error);
                            SendMessageEvent?.Invoke("Temporary file stored in: " + tempFile);
                        }
                        else
                        {
                            string tempFile = Constants.Log4OMLogFolder.TrimEnd('\\') + "\\" + DateTime.UtcNow.ToString("yyyyMMddHH") + "-LotWReceive.adi";
                            File.WriteAllText(tempFile, Response);
                            LogWriter.Write("Temporary file stored in: " + tempFile, LogWriter.Log4OmLogLevel.Error);
                            SendMessageEvent?.Invoke("Temporary file stored in: " + tempFile);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogWriter.Write(ex);
                    }
                }

                // Runs on the worker thread; progress and completion events are raised from here
                // and not marshalled to the UI thread.
                foreach (QSO q in log)
                {
                    try
                    {
                        QueryParameters queries = new QueryParameters();
                        QueryParameter query = new QueryParameter
                        {
                            TableColumn = "CallSign",
                            ParamName = "Callsign",
                            ParamOperator = "="
                        };
                        query.ParamValue = q.Call;
                        queries.Add(query);
                        query = new QueryParameter();
                        // The concatenated date and time are compared as text with yyyyMMddHHmm
                        // bounds thirty minutes either side, as the eQSL match does. For example,
                        // 20240101 2350 gives bounds of 202401012320 and 202401020020.
                        query.Query = "(" + DatabaseManagement.CurrentDatabase.ConcatenateFields("QSO_Date", "Time_On") + " >= '" + GalvoTra.Common.Functions.ConvertDateTime(q.QsoDate + q.TimeOn).AddMinutes(-30).ToString("yyyyMMddHHmm") + "')";
                        queries.Add(query);
                        query = new QueryParameter();
                        query.Query = "(" + DatabaseManagement.CurrentDatabase.ConcatenateFields("QSO_Date", "Time_On") + " <= '" + GalvoTra.Common.Functions.ConvertDateTime(q.QsoDate + q.TimeOn).AddMinutes(+30).ToString("yyyyMMddHHmm") + "')";
                        queries.Add(query);
                        query = new QueryParameter
                        {
                            TableColumn = "BAND",
                            ParamName = "ABAND",
                            ParamOperator = "=",
                            ParamValue = q.Band.ToLower()
                        };
                        queries.Add(query);

                        // "Digi" stands for any digital mode, so the mode condition becomes a
                        // search across the mode list instead of one exact value.
                        if (q.Mode == "Digi")
                        {
                            queries.AddDigitalSearch(Storage.Storage.TheModeList);
                        }
                        else
                        {
                            query = new QueryParameter
                            {
                                TableColumn = "MODE",
                                ParamName = "AMODE",
                                ParamOperator = "=",
                                ParamValue = q.Mode
                            };
                            queries.Add(query);
                        }

                        Log stationlog = DatabaseManagement.CurrentDatabase.GetLog(queries);

                        // Every local row that matches call, date window, band and mode is
                        // updated, so one confirmation can mark several local QSOs as confirmed.
                        if (stationlog.Count > 0)
                        {
                            foreach (QSO SqQ in stationlog)
                            {
                                // Only the progress message depends on whether the QSO was already
                                // confirmed; the fields below are rewritten every time, so
                                // downloading the same data again writes the same rows again.
                                if (SqQ.LotwQslRcvd != "Y")
                                {
                                    SendMessageEvent?.Invoke("Updating: " + SqQ.Call);
                                }
                                SqQ.LotwQslRcvd = "Y";
                                SqQ.LotwQslrdate = q.Qslrdate;
                                if (Storage.Storage.DebugMode && SendMessageEvent != null)
                                {
                                    SendMessageEvent.Invoke("CreditGranted: " + q.CreditGranted);
                                    SendMessageEvent.Invoke("CreditSubmitted: " + q.CreditSubmitted);
                                }

                                // The credit fields are comma-separated lists, and empty entries
                                // are dropped, so "DXCC,,WAS" yields two items. A null
                                // CreditGranted or CreditSubmitted would throw here and abort the
                                // whole download through the outer catch.
                                List<string> creditsGranted = new List<string>(q.CreditGranted.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                                SqQ.SetCreditGranted(creditsGranted);
                                List<string> creditsSubmitted = new List<string>(q.CreditSubmitted.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                                SqQ.SetCreditSubmitted(creditsSubmitted);

                                if (!string.IsNullOrEmpty(q.StationCallsign))
                                {
                                    SqQ.StationCallsign = q.StationCallsign;
                                }

                                if (!string.IsNullOrEmpty(q.Pfx))
                                {
                                    SqQ.Pfx = q.Pfx;
                                }

                                if (q.Cqz > 0)
                                {
                                    SqQ.Cqz = q.Cqz;
                                }

                                if (q.Ituz > 0)
                                {
                                    SqQ.Ituz = q.Ituz;
                                }

                                if (!string.IsNullOrEmpty(q.Cont))
                                {
                                    SqQ.Cont = q.Cont;
                                }

                                // IOTA and grid square are filled in only when the local value is
                                // empty, so local entries take priority. The other fields are
                                // overwritten whenever the download has a value.
                                if (!string.IsNullOrEmpty(q.Iota) && string.IsNullOrEmpty(SqQ.Iota))
                                {
                                    SqQ.Iota = q.Iota;
                                }

                                // A different DXCC also replaces the country name, keeping the two
                                // consistent with the countries table.
                                if (!string.IsNullOrEmpty(q.Dxcc) && q.Dxcc != SqQ.Dxcc)
                                {
                                    var dxc = Storage.Storage.TheCountries.GetByDxcc(q.Dxcc);
                                    SqQ.Dxcc = dxc.Dxcc;
                                    SqQ.Country = dxc.CountryName;
                                }

                                if (!string.IsNullOrEmpty(q.State))
                                {
                                    LogWriter.Write("State from LoTW: " + q.State + ", QSO Call:" + q.Call, LogWriter.Log4OmLogLevel.Info);
                                    // Uses SqQ.Dxcc, which the step above may just have updated,
                                    // so the state is normalised against the confirmed entity.
                                    SqQ.State = Common.Functions.FixState(SqQ.Dxcc, q.State, Storage.Storage.WasStates);
                                    LogWriter.Write("State Normalised: " + SqQ.State, LogWriter.Log4OmLogLevel.Info);
                                }

                                if (!string.IsNullOrEmpty(q.Cnty))
                                {
                                    SqQ.Cnty = q.Cnty;
                                }

                                if (!string.IsNullOrEmpty(q.Gridsquare) && string.IsNullOrWhiteSpace(SqQ.Gridsquare))
                                {
                                    SqQ.Gridsquare = q.Gridsquare;
                                }

                                if (!string.IsNullOrEmpty(q.SatName))
                                {
                                    SqQ.SatName = q.SatName;
                                }

                                SqQ.Action = QsoAction.Update;
                                SqQ.Dirty = true;
                                try
                                {
                                    //Save To Log
                                    DatabaseManagement.CurrentDatabase.SaveQso(SqQ);
                                    SendMessageEvent?.Invoke("Updated: " + SqQ.LogInformation());
                                }
                                catch (Exception ex)
                                {
                                    LogWriter.Write(ex);
                                    SendMessageEvent?.Invoke("Error on Save: " + SqQ.LogInformation());
                                }
                            }
                        }
                        else
                        {
                            SendMessageEvent?.Invoke("Not Updating: " + q.Call + " - " + q.TimeOn + " - " + q.QsoDate + " - " + q.Band + " - " + q.Mode);
                        }
                    }
                    catch (Exception ex)
                    {
                        // One failing confirmation reports the download as failed, once, and
                        // ends it: the remaining records are skipped and the last download time
                        // stays.
                        LogWriter.Write("Error importing log:", ex);
                        QsoDownloadCompleteEvent?.Invoke(false);
                        return;
                    }
                }

                QsoDownloadCompleteEvent?.Invoke(true);
                // The last download time is stored only after every record has been processed
                // without an exception.
                Storage.Storage.TheUserConfiguration.LotwLastDownload = DateTime.UtcNow;
                LogWriter.Write("ReceiveLog Finished", LogWriter.Log4OmLogLevel.Debug);
            }
            catch (Exception ex)
            {
                QsoDownloadCompleteEvent?.Invoke(false);
                LogWriter.Write("Error on LotW Querying", ex);
            }
        }

        /// <summary>
        /// Upload Log to LotW
        /// </summary>
        /// <param name="log">QsoList with adif logs to upload</param>
        public void UploadLotw(Log log, string URL, string userId, string password, string station)
        {
            _url = URL;
            uloginuser = userId;
            ulogincode = password;
            _stationName = station;

            // Upload settings are held in shared fields, as they are for download, so overlapping
            // uploads read whichever values were set last.
            BackgroundWorker wProcess = new BackgroundWorker();
            this.bw = wProcess;
            wProcess.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BWUploadLotw_RunWorkerCompleted);
            wProcess.DoWork += new DoWorkEventHandler(WProcess_DoWork);
            wProcess.RunWorkerAsync(log);
        }

        /// <summary>
        /// Escapes a value for use inside a double-quoted Windows command-line argument. Each quote
        /// gets a backslash, and any backslashes just before it are doubled, so a\"b becomes
        /// a\\\"b. Trailing backslashes are also doubled so they cannot escape the closing quote
        /// the caller adds. A null or empty value gives an empty string.
        /// </summary>
        private static string EscapeArgument(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            // Doubles the run of backslashes before each quote and then escapes the quote itself;
            // for example x\"y becomes x\\\"y.
            string escaped = Regex.Replace(value, @"(\\*)""", @"$1$1\""");
            // Doubles a trailing run of backslashes, so C:\dir\ becomes C:\dir\\ and the caller's
            // closing quote stays a real quote.
            return Regex.Replace(escaped, @"(\\+)$", @"$1$1");
        }

        private void WProcess_DoWork(object sender, DoWorkEventArgs e)
        {
            LogWriter.Write("Starting UploadLoTW", LogWriter.Log4OmLogLevel.Debug);
            try
            {
                StatusUpload statusUpload = StatusUpload.None;
                string tqslresult;
                ProcessStartInfo processStartInfo;

                if (!File.Exists(Storage.Storage.TheUserConfiguration.LotwExecutablePath))
                {
                    LogWriter.Write("File not exists: " + Storage.Storage.TheUserConfiguration.LotwExecutablePath, LogWriter.Log4OmLogLevel.Error);
                    SendMessageEvent?.Invoke("File not exists: " + Storage.Storage.TheUserConfiguration.LotwExecutablePath + " , check the executable path on Configuration");
                    statusUpload = StatusUpload.None;
                    e.Result = (object)false;
                    return;
                }

                // This return leaves e.Result unset, and the completion handler's cast of a null
                // Result then throws, so listeners get false from its catch.
                if (string.IsNullOrEmpty(Storage.Storage.TheUserConfiguration.LotwTemporaryPath))
                {
                    SendMessageEvent?.Invoke("Please choose a temporary path on your computer (Configuration)");
                    LogWriter.Write("No LotW temporary path defined", LogWriter.Log4OmLogLevel.Error);
                    return;
                }

                try
                {
                    if (!Directory.Exists(Storage.Storage.TheUserConfiguration.LotwTemporaryPath))
                    {
                        _ = Directory.CreateDirectory(Storage.Storage.TheUserConfiguration.LotwTemporaryPath);
                        SendMessageEvent?.Invoke("Creating temp directory: " + Storage.Storage.TheUserConfiguration.LotwTemporaryPath);
                    }
                }
                catch (Exception ex)
                {
                    SendMessageEvent?.Invoke("Error on temp path creation: " + ex.Message);
                    LogWriter.Write("Error on LotW Temp Path Creation", ex);
                    e.Result = (object)false;
                    return;
                }

                // The base name comes from the UTC hour; the .adif input and the .tq8 output share
                // it, and an upload in the same hour overwrites the earlier files.
                string tempFile = Path.Combine(Storage.Storage.TheUserConfiguration.LotwTemporaryPath, DateTime.UtcNow.ToString("yyyyMMddHH"));

                try
                {
                    objAdif.WriteToADIF((Log)e.Argument, tempFile + ".adif", true, AdifManagement.AdifVersion.Version3x, false);
                    SendMessageEvent?.Invoke("Temporary file written");
                    LogWriter.Write("Temporary file written", LogWriter.Log4OmLogLevel.Info);
                }
                catch (Exception ex)
                {
                    SendMessageEvent?.Invoke("Error on temp file creation: " + ex.Message);
                    LogWriter.Write("Error on temp file creation.", ex);
                    // Also returns without a Result; listeners get false through the completion
                    // handler's catch.
                    return;
                }

                var fi = FileVersionInfo.GetVersionInfo(Storage.Storage.TheUserConfiguration.LotwExecutablePath);

                bool useRedirect = false;

                // Only this exact version string takes the shell-execute path without "-u", where
                // this class posts the signed .tq8 file itself. Any other version, including a
                // null FileVersion, lets the signing tool upload directly and is judged by its
                // exit code.
                if (fi.FileVersion == "2.2.0.0")

                {
                    useRedirect = true;
                }

                LogWriter.Write("LoTW TQSL FileVersion: " + fi.FileVersion, LogWriter.Log4OmLogLevel.Debug);

                if (useRedirect == true)
                {
                    try
                    {
                        SendMessageEvent?.Invoke("TQSL 2.2.0.0 found");
                        if (!File.Exists(Storage.Storage.TheUserConfiguration.LotwExecutablePath))
                        {
                            throw new Exception("TQSL Not exists in: " + Storage.Storage.TheUserConfiguration.LotwExecutablePath);
                        }

                        if (!File.Exists(tempFile + ".adif"))
                        {
                            throw new Exception("Temporary file not found in: " + tempFile + ".adif");
                        }

                        //Launch TQSL in Unattended Mode 
                        //TQSL Command Line Parameters
                        //"file"        ADIF file of QSOs to sign. If missing or "-", read from stdin. 
                        //-d            Suppress date range dialog and sign all QSOs in the file. 
                        //-u            Upload the file to LoTW after signing. The -a flag determines behavior if upload fails. 
                        //              Users can get this same functionality with the -a all and -x flags. 
                        //-a action     'abort', 'compliant', 'all'. What do if some QSOs match no Callsign Certificate? 
                        //              With "abort", TQSL stops processing. With "compliant", TQSL logs noncompliant QSOs in the error file, exits with non-zero code. 
                        //              "all" signs all found QSOs (its default value if -a parameter omitted) 
                        //-o file       Write TQSL messages to this file instead of stdout. 
                        //-l location   Sign with this Callsign Certificate (also called a Location). 
                        //              Not needed unless file contains QSOs for multiple locations. 
                        //-s            Silent mode; suppresses almost all dialogs. 
                        //-x            Exit with a distinctive exit code after signing and uploading to LoTW. 
                        //-p password   File password for unencrypted log or log signing private key 
                        //-c            Consider QSOs marked QSL_SENT="Y" as Uploaded, and only sign QSOs not marked as such. 
                        //-b            Batch mode; don't prompt for a certificate to use but choose the first valid certificate automatically. 
                        //              Useful in conjunction with the "-a all" flag. 
                        //-n            No date checking. TQSL does not check if the QSO falls within the Callsign Certificate validity dates. 
                        //-q            QSO Date Check. Check QSO date for a valid Callsign Certificate. 
                        //              If no certificate encompasses the QSO date, sign without the QSO date. Use this switch when importing concatenated files. 
                        //-r rejectfile Store rejected QSOs in the file specified instead of in the default location. 
                        //-t             Display QSLMsg exactly as it appears in the file, bypassing any punctuation removal imposed by client profile. 
                        //              This is helpful if your ADIF file contains only an abbreviation in the QSLMsg field and you want to preserve it. 
                        //-v             Display Callsign Certificate validity dates.

                        processStartInfo = new ProcessStartInfo();
                        processStartInfo.UseShellExecute = true;
                        processStartInfo.FileName = Storage.Storage.TheUserConfiguration.LotwExecutablePath;
                        // Without "-u" the tool only signs, and the next step expects the signed
                        // output next to the input file under the same base name with a .tq8
                        // extension. The station name is quoted and escaped so that spaces or
                        // quotes in it stay one argument.
                        processStartInfo.Arguments = "-d -x -l \"" + EscapeArgument(_stationName) + "\" \"" + tempFile + ".adif\"";

                        LogWriter.Write(processStartInfo.Arguments, LogWriter.Log4OmLogLevel.Info);
                        SendMessageEvent?.Invoke("Creating TQSL Process");
                        LogWriter.Write("Creating TQSL Process", LogWriter.Log4OmLogLevel.Info);

                        Process process = Process.Start(processStartInfo);
                        using (process)
                        {
                            process.WaitForExit();

                            if (process.HasExited == false)
                            {
                                SendMessageEvent?.Invoke("Not exited after wait");
                                LogWriter.Write("Not exited after wait", LogWriter.Log4OmLogLevel.Warn);
                                // After WaitForExit with no timeout the process has always exited,
                                // so this branch is not reached in practice.
                                return;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        SendMessageEvent?.Invoke("Error running Process: " + ex.Message);
                        LogWriter.Write("Error running Process", ex);
                        e.Result = (object)false;
                        return;
                    }

                    if (File.Exists(tempFile + ".tq8"))
                    {
                        try
                        {
                            SendMessageEvent?.Invoke("File exists");
                            LogWriter.Write("Sending to Url: " + this._url, LogWriter.Log4OmLogLevel.Info);

                            // Posts the signed file as the "file" form field to the configured
                            // URL, and the HTML reply is parsed below.
                            WebResponse wResp = Upload.PostFile(new Uri(this._url), null, tempFile + ".tq8", null, "file", null, null);

                            SendMessageEvent?.Invoke("File Uploaded");
                            LogWriter.Write("File Uploaded", LogWriter.Log4OmLogLevel.Info);

                            var respStream = wResp.GetResponseStream();

                            string Response = string.Empty;
                            using (StreamReader reader = new StreamReader(respStream))
                            {
                                Response = reader.ReadToEnd();
                            }

                            // Extract the response info in body
                            try
                            {
                                if (SendMessageEvent != null && !string.IsNullOrEmpty(Response))
                                {
                                    // Skips 17 characters past the start of "</h1>" to reach the
                                    // message text; if "</h1>" is absent IndexOf gives -1 and
                                    // start becomes 16, so the Substring below reads from a fixed
                                    // offset or throws, and the catch reports it as a response
                                    // error.
                                    int start = Response.IndexOf("</h1>") + 17;
                                    int end = Response.IndexOf("<hr ", start);
                                    SendMessageEvent.Invoke("Response: " + Response.Substring(start, end - start).Trim());
                                    // The status ("Accepted" or "Rejected") follows the 13 characters of
                                    // "Transmission:" up to the next rule.
                                    start = Response.IndexOf("Transmission:") + 13;
                                    end = Response.IndexOf("<hr ", start);
                                    string result = Response.Substring(start, end - start).Trim();
                                    // Only "Accepted" marks the QSOs as sent; any other text
                                    // leaves them unchanged and the upload is reported as failed.
                                    switch (result)
                                    {
                                        case "Accepted":
                                            SendMessageEvent?.Invoke("Response Accepted");
                                            LogWriter.Write("Response Accepted", LogWriter.Log4OmLogLevel.Info);
                                            statusUpload = StatusUpload.SentOK;
                                            Log logA = (Log)e.Argument;
                                            foreach (QSO aux in logA)
                                            {
                                                aux.Dirty = true;
                                                aux.Action = QsoAction.Update;
                                                aux.LotwQslSent = "Y";
                                                aux.LotwQslsdate = DateTime.UtcNow.ToString("yyyy-MM-dd");
                                            }
                                            try
                                            {
                                                SendMessageEvent?.Invoke("Saving Qsos in database.");
                                                DatabaseManagement.CurrentDatabase.SaveLog(logA);
                                                SendMessageEvent?.Invoke("Saved OK.");
                                            }
                                            catch (Exception ex)
                                            {
                                                SendMessageEvent?.Invoke("Error saving in database " + ex.Message);
                                            }
                                            break;
                                        case "Rejected":
                                            SendMessageEvent?.Invoke("Response Rejected");
                                            LogWriter.Write("Response Rejected", LogWriter.Log4OmLogLevel.Info);
                                            break;
                                        default:
                                            SendMessageEvent?.Invoke("Response not recognised");
                                            LogWriter.Write("Response not recognised", LogWriter.Log4OmLogLevel.Info);
                                            break;
                                    }
                                }
                                else if (SendMessageEvent != null)
                                {
                                    SendMessageEvent.Invoke("No Response from LoTW Server");
                                    LogWriter.Write("No Response from LoTW Server", LogWriter.Log4OmLogLevel.Error);
                                }
                            }
                            catch (Exception ex)
                            {
                                if (SendMessageEvent != null)
                                {
                                    SendMessageEvent.Invoke("Error receiving Lotw Server Response: " + ex.Message);
                                    LogWriter.Write("Error receiving Lotw Server Response", ex);
                                    LogWriter.Write(Response, LogWriter.Log4OmLogLevel.Info);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            SendMessageEvent?.Invoke("Error sending log to LotW: " + ex.Message);
                            LogWriter.Write("Error sending Log to LotW", ex);
                            return;
                        }
                    }

                    else
                    {
                        SendMessageEvent?.Invoke("File not exists, review your paths.");
                        LogWriter.Write("File not exists, review your paths.", LogWriter.Log4OmLogLevel.Error);
                        return;
                    }
                }

                else
                {
                    try
                    {

                        SendMessageEvent?.Invoke("TQSL " + fi.FileVersion + " found");

                        if (!File.Exists(Storage.Storage.TheUserConfiguration.LotwExecutablePath))
                        {
                            throw new Exception("TQSL Not exists in: " + Storage.Storage.TheUserConfiguration.LotwExecutablePath);
                        }

                        if (!File.Exists(tempFile + ".adif"))
                        {
                            throw new Exception("Temporary file not found in: " + tempFile + ".adif");
                        }

                        //Launch TQSL in Unattended Mode 
                        //TQSL Command Line Parameters
                        //"file"        ADIF file of QSOs to sign. If missing or "-", read from stdin. 
                        //-d            Suppress date range dialog and sign all QSOs in the file. 
                        //-u            Upload the file to LoTW after signing. The -a flag determines behavior if upload fails. 
                        //              Users can get this same functionality with the -a all and -x flags. 
                        //-a action     'abort', 'compliant', 'all'. What do if some QSOs match no Callsign Certificate? 
                        //              With "abort", TQSL stops processing. With "compliant", TQSL logs noncompliant QSOs in the error file, exits with non-zero code. 
                        //              "all" signs all found QSOs (its default value if -a parameter omitted) 
                        //-o file       Write TQSL messages to this file instead of stdout. 
                        //-l location   Sign with this Callsign Certificate (also called a Location). 
                        //              Not needed unless file contains QSOs for multiple locations. 
                        //-s            Silent mode; suppresses almost all dialogs. 
                        //-x            Exit with a distinctive exit code after signing and uploading to LoTW. 
                        //-p password   File password for unencrypted log or log signing private key 
                        //-c            Consider QSOs marked QSL_SENT="Y" as Uploaded, and only sign QSOs not marked as such. 
                        //-b            Batch mode; don't prompt for a certificate to use but choose the first valid certificate automatically. 
                        //              Useful in conjunction with the "-a all" flag. 
                        //-n            No date checking. TQSL does not check if the QSO falls within the Callsign Certificate validity dates. 
                        //-q            QSO Date Check. Check QSO date for a valid Callsign Certificate. 
                        //              If no certificate encompasses the QSO date, sign without the QSO date. Use this switch when importing concatenated files. 
                        //-r rejectfile Store rejected QSOs in the file specified instead of in the default location. 
                        //-t             Display QSLMsg exactly as it appears in the file, bypassing any punctuation removal imposed by client profile. 
                        //              This is helpful if your ADIF file contains only an abbreviation in the QSLMsg field and you want to preserve it. 
                        //-v             Display Callsign Certificate validity dates.

                        processStartInfo = new ProcessStartInfo();
                        // The output streams can only be redirected when shell execute is off.
                        processStartInfo.UseShellExecute = false;
                        processStartInfo.RedirectStandardError = true;
                        processStartInfo.RedirectStandardOutput = true;
                        processStartInfo.FileName = Storage.Storage.TheUserConfiguration.LotwExecutablePath;

                        string argumentsForLog;
                        // The signing-key password goes on the command line; a masked copy is the
                        // only version written to the log.
                        if (!string.IsNullOrEmpty(Storage.Storage.TheUserConfiguration.LotwTQSLPassword))
                        {
                            processStartInfo.Arguments = "-d -u -x -l \"" + EscapeArgument(_stationName) + "\" -p \"" + EscapeArgument(Storage.Storage.TheUserConfiguration.LotwTQSLPassword) + "\" \"" + tempFile + ".adif\"";
                            argumentsForLog = "-d -u -x -l \"" + EscapeArgument(_stationName) + "\" -p \"********\" \"" + tempFile + ".adif\"";
                        }
                        else
                        {
                            processStartInfo.Arguments = "-d -u -x -l \"" + EscapeArgument(_stationName) + "\" \"" + tempFile + ".adif\"";
                            argumentsForLog = processStartInfo.Arguments;
                            SendMessageEvent?.Invoke("LoTW TQSL empty password");
                            LogWriter.Write("LoTW TQSL empty password", LogWriter.Log4OmLogLevel.Debug);
                        }

                        LogWriter.Write(argumentsForLog, LogWriter.Log4OmLogLevel.Info);
                        SendMessageEvent?.Invoke("LoTW run process");
                        LogWriter.Write("LoTW run process", LogWriter.Log4OmLogLevel.Debug);

                        var process = Process.Start(processStartInfo);

                        //Read output to the end
                        using (process)
                        {
                            // Standard error is read in the background while standard output is
                            // read to the end, so neither full pipe blocks the process; then
                            // WaitForExit is called.
                            var errorOutput = process.StandardError.ReadToEndAsync();
                            process.StandardOutput.ReadToEnd();
                            tqslresult = errorOutput.Result;
                            process.WaitForExit();
                            if (process.HasExited == false)
                            {
                                SendMessageEvent?.Invoke("Not exited after wait");
                                LogWriter.Write("Not exited after wait", LogWriter.Log4OmLogLevel.Warn);
                                return;
                            }

                            SendMessageEvent?.Invoke("LoTW process exited");
                            LogWriter.Write("LoTW process exited", LogWriter.Log4OmLogLevel.Debug);

                            if (SendMessageEvent != null)
                            {
                                try
                                {
                                    // Drops the last two characters on the assumption that the
                                    // error output ends with a line break; an output shorter than
                                    // two characters makes Substring throw, and the catch then
                                    // sends the raw text as one message.
                                    string[] myLines = Regex.Split(tqslresult.Substring(0, tqslresult.Length - 2), "\r\n");
                                    foreach (string s in myLines)
                                    {
                                        SendMessageEvent(s);
                                    }
                                }
                                catch
                                {
                                    SendMessageEvent(tqslresult);
                                }
                            }

                            LogWriter.Write(tqslresult, LogWriter.Log4OmLogLevel.Debug);
                            string tqslStringResult = string.Empty;
                            int tqslExitCode = process.ExitCode;
                            switch (tqslExitCode)
                            {
                                case 0:
                                    tqslStringResult = "TQSL Exit 0: No errors reported by TQSL.";
                                    statusUpload = StatusUpload.SentOK;
                                    break;
                                case 1:
                                    tqslStringResult = "TQSL Exit 1: No QSOs processed in file(file empty or missing?)";
                                    break;
                                case 2:
                                    tqslStringResult = "TQSL Exit 2: Bad command line arguments;";
                                    break;
                                case 3:
                                    tqslStringResult = "TQSL Exit 3: Error signing the log.";
                                    break;
                                case 4:
                                    tqslStringResult = "TQSL Exit 4: Too many certificates match the QSO.";
                                    break;
                                case 5:
                                    tqslStringResult = "TQSL Exit 5: No certificate found on this computer for the QSO.";
                                    break;
                                case 6:
                                    tqslStringResult = "TQSL Exit 6: Unexpected completion of the processing thread.";
                                    break;
                                case 7:
                                    tqslStringResult = "TQSL Exit 7: Failed to create the output file.";
                                    break;
                                case 8:
                                    tqslStringResult = "TQSL Exit 8: Duplicate QSO found.";
                                    break;
                                case 9:
                                    tqslStringResult = "TQSL Exit 9: Upload to LoTW failed.";
                                    // Exit code 9 still counts as a completed upload for the
                                    // database update and for the final result, even though its
                                    // message says the upload failed.
                                    statusUpload = StatusUpload.Duplicated;
                                    break;
                                case 10:
                                    tqslStringResult = "TQSL Exit 10: TQSL not configured.  Run TQSL in GUI mode to configure it.";
                                    break;
                                case 11:
                                    tqslStringResult = "TQSL Exit 11: Unable to read input file.";
                                    break;
                                case 12:
                                    tqslStringResult = "TQSL Exit 12: Unexpected response upon uploading to LoTW.";
                                    break;
                                case 13:
                                    tqslStringResult = "TQSL Exit 13: A password or passphrase is required but was not provided. Use -p option to set.";
                                    break;
                                default:
                                    tqslStringResult = "TQSL Unknown Code: " + process.ExitCode.ToString();
                                    break;
                            }
                            SendMessageEvent?.Invoke(tqslStringResult);
                            LogWriter.Write(process.ExitCode.ToString() + " - " + tqslStringResult, LogWriter.Log4OmLogLevel.Debug);

                            // QSOs are updated on the Log that was passed in, so the caller's
                            // objects also show the sent flag and date.
                            if (statusUpload == StatusUpload.SentOK || statusUpload == StatusUpload.Duplicated)
                            {
                                var log = (Log)e.Argument;
                                foreach (QSO aux in log)
                                {
                                    // Exit code 9 is mapped to Duplicated. In that case a QSO
                                    // already marked sent with a send date keeps its original
                                    // date; every other QSO, and every QSO after exit code 0, is
                                    // stamped "Y" with today's UTC date.
                                    if (statusUpload != StatusUpload.Duplicated || aux.LotwQslSent != "Y" || string.IsNullOrEmpty(aux.LotwQslsdate))
                                    {
                                        aux.Dirty = true;
                                        aux.Action = QsoAction.Update;
                                        aux.LotwQslSent = "Y";
                                        aux.LotwQslsdate = DateTime.UtcNow.ToString("yyyy-MM-dd");
                                    }
                                }
                                try
                                {
                                    SendMessageEvent?.Invoke("Saving Qsos in database.");
                                    DatabaseManagement.CurrentDatabase.SaveLog(log);
                                    SendMessageEvent?.Invoke("Saved OK.");
                                    LogWriter.Write("Saved OK.", LogWriter.Log4OmLogLevel.Debug);
                                }
                                catch (Exception ex)
                                {
                                    SendMessageEvent?.Invoke("Error saving in database " + ex.Message);
                                    LogWriter.Write(ex);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        SendMessageEvent?.Invoke("Error on running Process: " + ex.Message);
                        LogWriter.Write("Error on running Process LoTW", ex);
                        return;
                    }
                }

                SendMessageEvent?.Invoke("LoTW Process Finish...");
                LogWriter.Write("LoTW Process Finish...", LogWriter.Log4OmLogLevel.Debug);

                // The final result is true only for SentOK or Duplicated, regardless of which
                // branch produced it.
                if (statusUpload == StatusUpload.SentOK || statusUpload == StatusUpload.Duplicated)
                {
                    e.Result = (object)true;
                }
                else
                {
                    e.Result = (object)false;
                }
            }
            catch (Exception ex)
            {
                SendMessageEvent?.Invoke("Error running UploadLotw: " + ex.Message);
                LogWriter.Write("Error running UploadLotw", ex);
                e.Result = (object)false;
            }
        }

        /// <summary>
        /// Converts the worker's result for QsoUploadedEvent. A missing Result makes the cast
        /// throw, and the catch then reports false.
        /// </summary>
        private void BWUploadLotw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                QsoUploadedEvent?.Invoke((bool)e.Result);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                QsoUploadedEvent?.Invoke(false);
            }
        }

        /// <summary>
        /// Read ExtraData from LoTWUser Credentials
        /// </summary>
        /// <param name="fileName">File Path</param>
        /// <returns></returns>
        public List<string> ReadLOTWStationData(string fileName)
        {
            try
            {
                // The folder path already ends with a backslash, and another one is added before
                // the file name at load time; Windows treats the double separator as one.
                string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\TrustedQSL\\";

                List<string> Arr = new List<string>();

                LogWriter.Write("Reading: " + path + fileName, LogWriter.Log4OmLogLevel.Debug);

                if (File.Exists(path + fileName))
                {
                    XmlDocument doc = new XmlDocument();
                    // Clearing the resolver stops the XML loader from fetching external DTDs or
                    // entities.
                    doc.XmlResolver = null;
                    doc.Load(path + @"\" + fileName);
                    XmlElement rootNode = doc.DocumentElement;

                    //Check File
                    if (rootNode == null || rootNode.Name != "StationDataFile")
                    {
                        LogWriter.Write("Can't load file", LogWriter.Log4OmLogLevel.Error);
                        return new List<string>();
                    }

                    //Reading callsigns..
                    foreach (XmlNode node in rootNode.SelectNodes("StationData"))
                    {
                        Arr.Add(Functions.GetXMLAttrib(node, "name", "NotFound"));
                    }
                    LogWriter.Write("Read " + Arr.Count.ToString() + " certificate(s)", LogWriter.Log4OmLogLevel.Debug);
                }
                else
                {
                    LogWriter.Write("File not exists", LogWriter.Log4OmLogLevel.Error);
                }
                // A missing file gives an empty list, just as a read error does, so callers cannot
                // tell the two apart.
                return Arr;
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                return new List<string>();
            }
        }
    }
}
#pragma warning restore CA1031 // Do not catch general exception types
