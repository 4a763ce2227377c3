/*
 * Talks to a remote logging service over HTTP form POSTs: it uploads or updates QSOs, sends the
 * current radio status, merges spot lists into the super-cluster collection, and announces or
 * deletes nets. The public entry points copy their credentials and URL into fields and start a
 * BackgroundWorker, and the worker handlers read those fields when they run rather than getting
 * them as arguments. A QSO upload first looks in the local database for an earlier upload of the
 * same QSO. If none exists it sends the QSO as new; otherwise it sends a modify that names the old
 * entry by its original call, date and time. A positive LOGID in the XML reply leads to saving
 * that mapping and marking the QSO as uploaded. Net updates hand their XML reply to a completion
 * handler that adds on-air callsigns to the shared join-request list, while LoadSuperCluster runs
 * synchronously on the caller's thread.
 */
using GalvoTra.BE;
using GalvoTra.Common;
using GalvoTra.Storage;
using static GalvoTra.Storage.Notifications;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml;

namespace GalvoTra.BL
{
    /// <summary>
    /// One instance holds a single set of credentials and one worker reference per kind of job, so
    /// calls on the same instance share that state.
    /// </summary>
    public class HRDLogManagement
    {
        /// <summary>
        /// Set by UploadQSO and UpdateStatus and read later on the worker thread by SendQSO,
        /// ModifyQSO and the status handler.
        /// </summary>
        private string _callsign = string.Empty;
        /// <summary>
        /// Kept unencoded; each request URL-encodes it, and HideUploadCode masks both the raw and
        /// the encoded form in debug logs.
        /// </summary>
        private string _uploadCode = string.Empty;
        private string _url = string.Empty;
        /// <summary>
        /// Read only on the first-upload path of DoWorkUploadQso; the modify path marks the QSO as
        /// uploaded whatever this holds.
        /// </summary>
        private bool _save;
        /// <summary>
        /// Replaced on each UploadQSO call; earlier workers keep running, and only the latest one
        /// is referenced here.
        /// </summary>
        private BackgroundWorker _workerQso;
        private BackgroundWorker _workerStatus;
        /// <summary>
        /// Checked for IsBusy by AnnounceNetStatus and DeleteNet, so only one net request runs at a
        /// time through this field.
        /// </summary>
        private BackgroundWorker _workerNetCtrlUpdate;
        /// <summary>
        /// Raised once for each merged spot in LoadSuperCluster, and only when at least one alert
        /// kind is enabled in the program config.
        /// </summary>
        public event ClusterSpottedHandler ClusterSpottedEvent;

        public HRDLogManagement()
        { }

        /// <summary>
        /// upload a QSO in Hrd Log Online
        /// </summary>
        /// <param name="qso">QSO to upload</param>
        /// <param name="save">true if the QSO must be saved for future modification, false otherwise</param>
        public void UploadQSO(QSO qso, string URL, string callsign, string uploadCode, bool save)
        {
            // The QSO is logged before validation, so a rejected call still leaves this entry in
            // the log.
            LogWriter.Write($"{Resources.UploadQSO} {qso.LogInformation()}", LogWriter.Log4OmLogLevel.Info);
            try
            {
                // An empty callsign, upload code or URL stops the request after a warning, and
                // nothing is queued.
                if (callsign == string.Empty || uploadCode == string.Empty || URL == string.Empty)
                {
                    LogWriter.Write(Resources.NotfillCallsign, LogWriter.Log4OmLogLevel.Warn);
                    return;
                }

                // The fields must be filled before RunWorkerAsync, because DoWorkUploadQso and the
                // send methods read them instead of taking parameters.
                _callsign = callsign;
                _uploadCode = uploadCode;
                _url = URL;
                _save = save;

                _workerQso = new BackgroundWorker();
                _workerQso.DoWork += DoWorkUploadQso;
                // The QSO travels as the worker argument and is cast back in DoWorkUploadQso; any
                // exception while starting the worker is swallowed by the empty catch.
                _workerQso.RunWorkerAsync(qso);
            }
            catch
            { }
        }
        private void DoWorkUploadQso(object sender, DoWorkEventArgs e)
        {
            try
            {
                QSO qso = (QSO)e.Argument;
                HrdLogQSO newRec;

                // Looks up earlier upload records by the QSO id as a string. No record leads to a
                // fresh upload, and any record leads to a modify based on the first one.
                HrdLog logs = DatabaseManagement.CurrentDatabase.GetHrdLogByQsoId(qso.QsoId.ToString());

                if (logs.Count == 0)
                {
                    LogWriter.Write(Resources.LogNotFound, LogWriter.Log4OmLogLevel.Debug);

                    string response = SendQSO(qso);

                    #region reading the response of the send of the QSO

                    // The reply string is turned into ASCII bytes so XmlDocument.Load can read it
                    // from a stream.
                    MemoryStream responseStream = new MemoryStream(System.Text.Encoding.ASCII.GetBytes(response));

                    XmlDocument xml = new XmlDocument();
                    xml.Load(responseStream);

                    XmlNamespaceManager nsResponse = new XmlNamespaceManager(xml.NameTable);
                    // Registers the prefix "ns" for that namespace; the manager is passed to each
                    // GetXMLKey lookup on this reply.
                    nsResponse.AddNamespace("ns", "urn:fields");

                    XmlElement xmlDoc = xml.DocumentElement;

                    // id stays 0 unless the reply says OK, and a value of 0 skips all saving
                    // below.
                    long id = 0;
                    string ret = Functions.GetXMLKey(xmlDoc, "ACCEPTED", nsResponse);

                    switch (ret)
                    {
                        case "FAILED":
                            LogWriter.Write(Resources.UploadQsoFail, LogWriter.Log4OmLogLevel.Debug);
                            break;

                        case "OK":
                            LogWriter.Write(Resources.UploadQsoOk, LogWriter.Log4OmLogLevel.Debug);
                            // long.Parse throws if LOGID is missing or not numeric; the outer
                            // catch then logs it and nothing is saved.
                            id = long.Parse(Functions.GetXMLKey(xmlDoc, "LOGID", nsResponse));
                            break;

                        default:
                            // Any ACCEPTED value other than FAILED or OK, including an empty one,
                            // is logged together with the REASON element.
                            LogWriter.Write($"{Resources.UploadQsoWtf} {Functions.GetXMLKey(xmlDoc, "REASON", nsResponse)}", LogWriter.Log4OmLogLevel.Debug);
                            break;
                    }
                    #endregion

                    #region saving the data sent

                    // Saving happens only after a positive id from the service; the stored call,
                    // date and time are what ModifyQSO later sends to identify this entry.
                    if (id > 0)
                    {
                        LogWriter.Write("saving the id of the HrdLog POST", LogWriter.Log4OmLogLevel.Debug);
                        newRec = new HrdLogQSO();
                        newRec.QsoId = qso.QsoId;
                        newRec.HrdLogId = id;
                        newRec.OriginalCall = qso.Call;
                        newRec.OriginalQsoDate = qso.QsoDate;
                        newRec.OriginalTimeOn = qso.TimeOn;
                        // The mapping is saved with the flag true here and false on the modify
                        // path below.
                        DatabaseManagement.CurrentDatabase.SaveHrdLog(newRec, true);

                        // _save is read when the worker runs, so it holds the value from the
                        // latest UploadQSO call at that moment.
                        if (_save)
                        {
                            // record QSO upload status only if the user wants to be able to update the QSO after save
                            qso.HrdlogQsoUploadDate = DateTime.UtcNow.ToString("yyyyMMdd");
                            qso.HrdlogQsoUploadStatus = "Y";
                            qso.Dirty = true;
                            qso.Action = QsoAction.Update;
                            DatabaseManagement.CurrentDatabase.SaveQso(qso);
                            LogWriter.Write("saving the QSO", LogWriter.Log4OmLogLevel.Debug);
                        }
                    }
                    #endregion

                }
                else
                {
                    // logs[0] supplies the original call, date and time; any further records for
                    // this QSO are not used.
                    LogWriter.Write(Resources.LogFound, LogWriter.Log4OmLogLevel.Debug);
                    string response = ModifyQSO(qso, logs[0]);

                    #region reading the response of the modified QSO

                    MemoryStream responseStream = new MemoryStream(System.Text.Encoding.ASCII.GetBytes(response));

                    XmlDocument xml = new XmlDocument();

                    xml.Load(responseStream);

                    XmlNamespaceManager nsResponse = new XmlNamespaceManager(xml.NameTable);
                    nsResponse.AddNamespace("ns", "urn:fields");

                    XmlElement xmlDoc = xml.DocumentElement;

                    long id = 0;
                    // The modify reply reports its outcome under UPDATED instead of ACCEPTED, but
                    // its LOGID is handled the same way.
                    string ret = Functions.GetXMLKey(xmlDoc, "UPDATED", nsResponse);

                    switch (ret)
                    {
                        case "FAILED":
                            LogWriter.Write(Resources.UpdateQsoFail, LogWriter.Log4OmLogLevel.Debug);
                            break;

                        case "OK":
                            LogWriter.Write(Resources.UpdateQsoOk, LogWriter.Log4OmLogLevel.Debug);
                            id = long.Parse(Functions.GetXMLKey(xmlDoc, "LOGID", nsResponse));
                            break;

                        default:
                            LogWriter.Write(Resources.UpdateQsoWtf, LogWriter.Log4OmLogLevel.Debug);
                            break;
                    }

                    #endregion

                    #region saving the data sent

                    if (id > 0)
                    {
                        LogWriter.Write("saving the id of the HrdLog POST", LogWriter.Log4OmLogLevel.Debug);
                        newRec = new HrdLogQSO();
                        newRec.QsoId = qso.QsoId;
                        newRec.HrdLogId = id;
                        newRec.OriginalCall = qso.Call;
                        newRec.OriginalQsoDate = qso.QsoDate;
                        newRec.OriginalTimeOn = qso.TimeOn;
                        // The mapping is saved again with the new id, using the QSO's current
                        // call, date and time, so the next modify names the entry as it now
                        // stands.
                        DatabaseManagement.CurrentDatabase.SaveHrdLog(newRec, false);

                        // record QSO upload status
                        qso.HrdlogQsoUploadDate = DateTime.UtcNow.ToString("yyyyMMdd");
                        qso.HrdlogQsoUploadStatus = "Y";
                        qso.Dirty = true;
                        qso.Action = QsoAction.Update;
                        DatabaseManagement.CurrentDatabase.SaveQso(qso);
                        LogWriter.Write("saving the QSO", LogWriter.Log4OmLogLevel.Debug);
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                // Network, XML and parse failures from either path all end here: they are logged
                // and the worker finishes with no result.
                LogWriter.Write(Resources.ErrorHrdLog, ex);
            }
        }


        private string SendQSO(QSO QsoToSend)
        {
            try
            {

                // Each call creates a new request to the URL stored by UploadQSO.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_url);
                // Both the connect and read/write timeouts are 20000 ms here, while the other
                // requests in this class use a 5000 ms Timeout.
                request.Timeout = 20000;
                request.ReadWriteTimeout = 20000;
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                request.UserAgent = "Log4OM";

                AdifManagement adif = new AdifManagement();
                // The QSO is turned into a single ADIF row and sent as the ADIFDATA field.
                string phs = adif.CreateHrdLogAdifRow(QsoToSend);

                // The values are URL-encoded, so an '&' or '=' in the ADIF row or the
                // credentials stays inside its form field.
                string postData = $"CALLSIGN={HttpUtility.UrlEncode(_callsign)}";
                postData += $"&UPLOADCODE={HttpUtility.UrlEncode(_uploadCode)}";
                postData += $"&APPNAME=Log4OM";
                postData += $"&ADIFDATA={HttpUtility.UrlEncode(phs)}";

                // The form body is logged with the upload code replaced by *** in both its raw and
                // URL-encoded forms.
                LogWriter.Write($"Data: {HideUploadCode(postData, _uploadCode)}", LogWriter.Log4OmLogLevel.Debug);
                // Every value is URL-encoded, so the body is pure ASCII and its character count
                // equals the number of bytes the ASCII writer sends.
                request.ContentLength = postData.Length;
                StreamWriter writer = new StreamWriter(request.GetRequestStream(), System.Text.Encoding.ASCII);
                writer.Write(postData);
                // Closing the writer ends the request body; GetResponse must come after it.
                writer.Close();
                // The raw reply text is returned unparsed; DoWorkUploadQso parses it as XML.
                using (StreamReader resStream = new StreamReader(((HttpWebResponse)request.GetResponse()).GetResponseStream()))
                return resStream.ReadToEnd();
            }
            catch
            {
                // Rethrows so the failure reaches the catch in DoWorkUploadQso.
                throw;
            }
        }

        private string ModifyQSO(QSO QsoToModify, HrdLogQSO previousSend)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_url);
                // The connect timeout here is 5000 ms, a quarter of SendQSO's, while the
                // read/write timeout stays 20000 ms.
                request.Timeout = 5000;
                request.ReadWriteTimeout = 20000;
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                request.UserAgent = "Log4OM";

                AdifManagement adif = new AdifManagement();
                string phs = adif.CreateHrdLogAdifRow(QsoToModify);


                // Builds ADIF-style fields for the earlier upload, each as <NAME:length>value; a
                // five-character call gives "<CALL:5>" followed by the call. A null stored value
                // throws here and is logged by DoWorkUploadQso.
                string previousCall = $"<CALL:{previousSend.OriginalCall.Length}>{previousSend.OriginalCall}";
                previousCall += $"<QSO_DATE:{previousSend.OriginalQsoDate.Length}>{previousSend.OriginalQsoDate}";
                // <EOR> closes the record that identifies the old entry.
                previousCall += $"<TIME_ON:{previousSend.OriginalTimeOn.Length}>{previousSend.OriginalTimeOn}<EOR>";


                string postData = $"CALLSIGN={HttpUtility.UrlEncode(_callsign)}";
                postData += $"&APPNAME=Log4OM";
                // ADIF carries the identity of the previously uploaded entry and ADIFDATA the
                // QSO's new content; both are URL-encoded.
                postData += $"&ADIF={HttpUtility.UrlEncode(previousCall)}";
                postData += $"&UPLOADCODE={HttpUtility.UrlEncode(_uploadCode)}";
                postData += $"&APPNAME=Log4OM";
                postData += $"&ADIFDATA={HttpUtility.UrlEncode(phs)}";

                LogWriter.Write($"Data: {HideUploadCode(postData, _uploadCode)}", LogWriter.Log4OmLogLevel.Debug);

                request.ContentLength = postData.Length;
                StreamWriter writer = new StreamWriter(request.GetRequestStream(), System.Text.Encoding.ASCII);
                writer.Write(postData);
                writer.Close();
                using (StreamReader resStream = new StreamReader(((HttpWebResponse)request.GetResponse()).GetResponseStream()))
                return resStream.ReadToEnd();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Masks the upload code in text meant for logs. It replaces the URL-encoded form first,
        /// then the raw form, so a code that encoding changes, such as one containing a space
        /// (encoded as '+'), is hidden in either spelling.
        /// </summary>
        private static string HideUploadCode(string text, string uploadCode)
        {
            // An empty code must be returned early, because string.Replace throws on an empty
            // search value.
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(uploadCode))
                return text;
            return text.Replace(HttpUtility.UrlEncode(uploadCode), "***").Replace(uploadCode, "***");
        }

        public void UpdateStatus(decimal frequency, string mode, string station, string radio, string callsign, string uploadCode, string URL)
        {
            try
            {
                LogWriter.Write("START UPDATE STATUS", LogWriter.Log4OmLogLevel.Info);

                // Unlike UploadQSO, missing settings return silently with no warning logged.
                if (callsign == string.Empty || uploadCode == string.Empty || URL == string.Empty)
                {
                    return;
                }

                // These fields are shared with UploadQSO, so a status update also replaces the
                // credentials and URL that a pending QSO upload will read.
                _callsign = callsign;
                _uploadCode = uploadCode;
                _url = URL;

                _workerStatus = new BackgroundWorker();
                _workerStatus.DoWork += _worker_DoWork_SendStatus;

                // The status values go to the worker in a dictionary, whose keys must match the
                // lookups in _worker_DoWork_SendStatus.
                Dictionary<string, string> infos = new Dictionary<string, string>();

                // The fractional part is dropped before sending; 14074.7 becomes "14074".
                infos.Add("frequency", Math.Truncate(frequency).ToString());
                infos.Add("mode", mode);
                infos.Add("stationName", station);
                infos.Add("radioName", radio);

                _workerStatus.RunWorkerAsync(infos);
            }
            catch (Exception e)
            {
                LogWriter.Write("Unable send the status", e);
            }
        }

        private void _worker_DoWork_SendStatus(object sender, DoWorkEventArgs e)
        {

            try
            {
                Dictionary<string, string> e_data = (Dictionary<string, string>)e.Argument;

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_url);
                request.Timeout = 5000;
                request.ReadWriteTimeout = 20000;
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                request.UserAgent = "Log4OM";
                
                // Field order: credentials, app name, the STATUS command, then the station,
                // frequency, mode and radio values.
                string cnfm  = $"CALLSIGN={HttpUtility.UrlEncode(_callsign)}";
                cnfm += $"&UPLOADCODE={HttpUtility.UrlEncode(_uploadCode)}";
                cnfm += $"&APPNAME=Log4OM";
                cnfm += $"&CMD=STATUS";
                cnfm += $"&STATION={HttpUtility.UrlEncode(e_data["stationName"])}";
                // FREQ and MODE are sent as given, without URL-encoding.
                cnfm += $"&FREQ={e_data["frequency"]}";
                cnfm += $"&MODE={e_data["mode"]}";
                // In the radio name, '=' and '&' are replaced so they cannot split the form
                // fields; the call, upload code and station are URL-encoded.
                cnfm += $"&RADIO={e_data["radioName"].Replace('=', ' ').Replace('&', 'e')}";

                LogWriter.Write(HideUploadCode(cnfm, _uploadCode), LogWriter.Log4OmLogLevel.Debug);

                // Only the call, upload code and station are URL-encoded, so a non-ASCII mode or
                // radio name would make the character count differ from what the ASCII writer
                // produces.
                request.ContentLength = cnfm.Length;
                StreamWriter writer = new StreamWriter(request.GetRequestStream(), System.Text.Encoding.ASCII);
                writer.Write(cnfm);
                writer.Close();

                // The reply is read and thrown away; only whether the request throws matters here.
                using (var response = request.GetResponse()) new StreamReader(response.GetResponseStream()).ReadToEnd();
                LogWriter.Write("STOP UPDATE STATUS", LogWriter.Log4OmLogLevel.Info);
            }
            catch (Exception r)
            {
                // Errors are only logged; no one is told that the status was not delivered.
                LogWriter.Write("Error updating status: ", r);
            }
        }

        public SuperClusterItems LoadSuperCluster(string url)
        {
            LogWriter.Write($"hrdlog url: {url}", LogWriter.Log4OmLogLevel.Trace);
            string call = "";

            // The merge works on a clone of the shared super-cluster, which is returned; this
            // method never writes it back to storage.
            SuperClusterItems sc = (SuperClusterItems)Storage.Storage.TheSuperCluster.Clone();
            sc.RemoveObsolete(10);
            try
            {
                XmlDocument xdoc = Functions.GetDataFromUrl(url, 30);
                // Each child of the "hits" element is one spot; a missing element makes the access
                // below throw, which is logged and rethrown.
                XmlNode tree = Functions.GetXmlNode(xdoc.DocumentElement, "hits");
                XmlNodeList xnl = tree.ChildNodes;
                foreach (XmlNode xn in xnl)
                {
                    // Each spot has its own try, so a bad spot is logged and skipped while the
                    // rest are still merged.
                    try
                    {
                        bool update = false;
                        call = Functions.GetXMLKey(xn, "callsign").ToUpper().Trim();

                        SuperClusterItem si = new SuperClusterItem();
                        // An existing spot with the same call (matched uppercase and trimmed) is
                        // cloned and taken out, so it can be re-added with fresh data and update
                        // set to true. Only the first match is removed.
                        foreach (SuperClusterItem spotOld in sc)
                        {
                            if (spotOld.Callsign.ToUpper().Trim() == call.ToUpper().Trim())
                            {
                                si = (SuperClusterItem)spotOld.Clone();
                                sc.Remove(spotOld);
                                update = true;
                                break;
                            }
                        }
                        si.Callsign = call;
                        long lastSpotted = 0;
                        // elapsed counts seconds before now; 120 puts LastQSO two minutes ago, and
                        // an unparsable value uses the current time.
                        if (long.TryParse(Functions.GetXMLKey(xn, "elapsed"), out lastSpotted))
                            si.LastQSO = DateTime.UtcNow.AddSeconds(lastSpotted * -1);
                        else
                            si.LastQSO = DateTime.UtcNow;

                        decimal freq = 0;
                        // A missing, unparsable or non-positive frequency leaves the spot's old
                        // frequency, or 0 for a new spot, and skips the quality update.
                        if (decimal.TryParse(Functions.GetXMLKey(xn, "frequency"), out freq) && freq > 0)
                        {
                            // The reported value is divided by 1000; 14074000 becomes 14074.
                            decimal freq_new = freq / 1000m;

                            bool suspectOperator = false;
                            // The operator counts as suspect when the regular cluster holds the
                            // same call within 0.5 of the new frequency; this flag is passed to
                            // the quality methods.
                            ClusterItem cluster = Storage.Storage.TheCluster.GetByCallsign(si.Callsign);
                            if (cluster != null && Math.Abs(cluster.Frequency - freq_new) < 0.5m)
                                suspectOperator = true;

                            // The quality rule compares against the spot's previous frequency:
                            // more than 5 apart resets quality to Undefined, between 0.5 and 5
                            // lowers it, and closer raises it. For example, 14074 then 14076 is 2
                            // apart, so quality is lowered.
                            if (si.Frequency != 0)
                            {
                                if (Math.Abs(freq_new - si.Frequency) > 5m)
                                    si.InformationDataQuality = DataQuality.Undefined;
                                else if (Math.Abs(freq_new - si.Frequency) < 5m && Math.Abs(freq_new - si.Frequency) > 0.5m)
                                    si.DecreaseQuality(suspectOperator);
                                else
                                    si.IncreaseQuality(suspectOperator, si.LastQSO);
                            }
                            else
                            {
                                // A call seen for the first time, or one with no frequency so far,
                                // starts with Undefined quality.
                                si.InformationDataQuality = DataQuality.Undefined;
                            }
                            si.Frequency = freq_new;

                        }

                        si.Mode = Functions.GetXMLKey(xn, "mode");
                        si.Locator = Functions.GetXMLKey(xn, "locator");

                        // The service's DIGITAL and OTHER modes are both stored as DATA.
                        if (si.Mode == "DIGITAL" || si.Mode == "OTHER")
                            si.Mode = "DATA";

                        // The country lookup runs for new spots, and for merged spots whose
                        // earlier lookup left no country name.
                        if (!update || string.IsNullOrEmpty(si.Country))
                        {
                            Country ct = new Country();
                            ct = SharedFunctionsManagement.GetCountryInformation(ct, si.Callsign, DateTime.UtcNow.ToString("yyyyMMdd"), true, false, true, false);
                            si.Country = ct.CountryName;
                            si.Continent = ct.Continent;
                            si.Dxcc = ct.Dxcc;
                            si.Prefix = ct.ArrlPrefix;
                        }

                        string band1 = "";
                        BandPlanEmissionTypeEnum band2 = BandPlanEmissionTypeEnum.UNDEFINED;
                        BandPlanModulationTypeEnum band3 = BandPlanModulationTypeEnum.UNDEFINED;

                        // The out arguments come back as band, modulation, emission; the
                        // modulation value is not used afterwards.
                        Storage.Storage.TheBandPlan.GetBandFullInfo(si.Frequency, out band1, out band3, out band2);
                        si.Band = band1;
                        si.EmissionType = band2;

                        si.ReceivedDateTime = DateTime.UtcNow;

                        // Worked and confirmed flags come from the statistics for the spot's
                        // country, then for its band.
                        Statistic stat = Storage.Storage.TheStatistics.GetCountry(si.Country);
                        si.CountryWorked = stat.Worked;
                        if (stat.Worked)
                        {
                            // An exception here, for example from the band lookup, is swallowed
                            // and leaves whatever flags were already set.
                            try
                            {
                                Band sBand = stat.GetBand(si.Band);
                                si.CountryBandWorked = sBand.Worked;
                                si.QslConfirmed = stat.WorkedStatus.QslConfirmed;
                                si.EqslConfirmed = stat.WorkedStatus.EqslConfirmed;
                                si.LotwConfirmed = stat.WorkedStatus.LotwConfirmed;
                                si.QslConfirmedOnBand = sBand.WorkedStatus.QslConfirmed;
                                si.EqslConfirmedOnBand = sBand.WorkedStatus.EqslConfirmed;
                                si.LotwConfirmedOnBand = sBand.WorkedStatus.LotwConfirmed;

                                // The emission type picks which per-mode set of worked and
                                // confirmed flags applies; any other type clears all mode flags.
                                switch (band2)
                                {
                                    case BandPlanEmissionTypeEnum.CW:
                                        si.CountryModeWorked = stat.WorkedStatus.Cw.Worked;
                                        si.QslConfirmedOnMode = stat.WorkedStatus.Cw.QslConfirmed;
                                        si.EqslConfirmedOnMode = stat.WorkedStatus.Cw.EqslConfirmed;
                                        si.LotwConfirmedOnMode = stat.WorkedStatus.Cw.LotwConfirmed;
                                        si.CountryModeOnBandWorked = sBand.WorkedStatus.Cw.Worked;
                                        si.QslConfirmedModeOnBand = sBand.WorkedStatus.Cw.QslConfirmed;
                                        si.EqslConfirmedModeOnBand = sBand.WorkedStatus.Cw.EqslConfirmed;
                                        si.LotwConfirmedModeOnBand = sBand.WorkedStatus.Cw.LotwConfirmed;
                                        break;
                                    case BandPlanEmissionTypeEnum.DIGITAL:
                                        si.CountryModeWorked = stat.WorkedStatus.Digital.Worked;
                                        si.QslConfirmedOnMode = stat.WorkedStatus.Digital.QslConfirmed;
                                        si.EqslConfirmedOnMode = stat.WorkedStatus.Digital.EqslConfirmed;
                                        si.LotwConfirmedOnMode = stat.WorkedStatus.Digital.LotwConfirmed;
                                        si.CountryModeOnBandWorked = sBand.WorkedStatus.Digital.Worked;
                                        si.QslConfirmedModeOnBand = sBand.WorkedStatus.Digital.QslConfirmed;
                                        si.EqslConfirmedModeOnBand = sBand.WorkedStatus.Digital.EqslConfirmed;
                                        si.LotwConfirmedModeOnBand = sBand.WorkedStatus.Digital.LotwConfirmed;
                                        break;
                                    case BandPlanEmissionTypeEnum.PHONE:
                                        si.CountryModeWorked = stat.WorkedStatus.Phone.Worked;
                                        si.QslConfirmedOnMode = stat.WorkedStatus.Phone.QslConfirmed;
                                        si.EqslConfirmedOnMode = stat.WorkedStatus.Phone.EqslConfirmed;
                                        si.LotwConfirmedOnMode = stat.WorkedStatus.Phone.LotwConfirmed;
                                        si.CountryModeOnBandWorked = sBand.WorkedStatus.Phone.Worked;
                                        si.QslConfirmedModeOnBand = sBand.WorkedStatus.Phone.QslConfirmed;
                                        si.EqslConfirmedModeOnBand = sBand.WorkedStatus.Phone.EqslConfirmed;
                                        si.LotwConfirmedModeOnBand = sBand.WorkedStatus.Phone.LotwConfirmed;
                                        break;
                                    default:
                                        si.CountryModeWorked = false;
                                        si.QslConfirmedOnMode = false;
                                        si.EqslConfirmedOnMode = false;
                                        si.LotwConfirmedOnMode = false;
                                        si.CountryModeOnBandWorked = false;
                                        si.QslConfirmedModeOnBand = false;
                                        si.EqslConfirmedModeOnBand = false;
                                        si.LotwConfirmedModeOnBand = false;
                                        break;
                                }
                            }
                            catch
                            { }
                        }

                        // The LoTW flag and bearings are worked out only for new spots; merged
                        // spots keep the values copied from the old entry.
                        if (!update)
                        {
                            DateTime lotwLastUpload;
                            if (Storage.Storage.LoTWusers.TryGetValue(si.Callsign, out lotwLastUpload))
                            {
                                // A callsign counts as a LoTW user only if its last upload is
                                // newer than LotwMaxAgeInYears years ago.
                                if (lotwLastUpload > DateTime.UtcNow.AddYears(Storage.Storage.LotwMaxAgeInYears * -1))
                                    si.LotwUser = true;
                            }

                            try
                            {
                                // With no locator from the service, one is derived from the
                                // country's coordinates before the bearing is computed.
                                if (string.IsNullOrEmpty(si.Locator))
                                    si.Locator = MaidenheadLocator.LatLongToLocator(MaidenheadLocator.ObtainCoordinatesFromCountry(Storage.Storage.TheCountries.GetByCountryName(si.Country)));
                                double azimuth = MaidenheadLocator.Azimuth(Storage.Storage.TheUserConfiguration.My_gridsquare, si.Locator);
                                si.BearingShortPath = (int)azimuth;
                                // The long-path bearing is the reverse of the short-path azimuth
                                // from the user's own grid square.
                                si.BearingLongPath = (int)MaidenheadLocator.ReverseAzimuth(azimuth);
                            }
                            catch
                            { }
                        }

                        try
                        {
                            // Subscribers are notified only when email, audio or push alerts are
                            // enabled; exceptions from handlers are swallowed.
                            if (Storage.Storage.TheProgramConfig.EmailAlertEnabled || Storage.Storage.TheProgramConfig.AudioAlertEnabled || Storage.Storage.TheProgramConfig.PushAlertEnabled)
                            {
                                if (ClusterSpottedEvent != null)
                                    ClusterSpottedEvent(si, NotificationSource.HRD);
                            }
                        }
                        catch { }

                        // Every spot that reached this point, new or merged, is added back to the
                        // clone.
                        sc.AddClusterItem(si);
                    }
                    catch (Exception ex)
                    {
                        LogWriter.Write("Inner getXMLKey: ", ex);
                    }
                }
                LogWriter.Write("Loaded spots from hrdlog.net", LogWriter.Log4OmLogLevel.Trace);
                return sc;
            }
            catch (Exception ex)
            {
                LogWriter.Write("Error getting loadSuperCluster: ", ex);
                // After logging, the exception is rethrown, so the caller gets no partial
                // collection.
                throw;
            }
        }

        public void AnnounceNetStatus(Guid netId, string netName, string netDescription, string freq, List<string> users, string Url, string day, string time, bool persistent, bool onAir, bool delete)
        {
            try
            {
                // While a net request is running, new requests are dropped, not queued.
                if (_workerNetCtrlUpdate != null && _workerNetCtrlUpdate.IsBusy)
                    return;

                Dictionary<string, string> e = new Dictionary<string, string>();
                e.Add("NetId", netId.ToString());
                e.Add("name", netName);
                e.Add("description", netDescription);
                e.Add("url", Url);
                e.Add("frequency", freq);
                // Users are joined with ';' and split on the same character in
                // DoWorkNetCtrlUpdate.
                e.Add("users", Functions.ListToString(users, ';'));
                e.Add("day", day);
                e.Add("time", time);
                // bool.ToString gives "True" or "False"; the worker lowercases both before
                // sending.
                e.Add("persistent", persistent.ToString());
                e.Add("delete", delete.ToString());
                // onair is "1" when on air and an empty string otherwise.
                if (onAir)
                    e.Add("onair", "1");
                else
                    e.Add("onair", string.Empty);

                _workerNetCtrlUpdate = new BackgroundWorker();
                // The completion handler must be attached before RunWorkerAsync so it receives the
                // reply that DoWorkNetCtrlUpdate stores in e.Result.
                _workerNetCtrlUpdate.RunWorkerCompleted += UpdateNet_RunWorkerCompleted;
                _workerNetCtrlUpdate.DoWork += DoWorkNetCtrlUpdate;
                _workerNetCtrlUpdate.RunWorkerAsync(e);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        public void DeleteNet(Guid netId, string Url)
        {
            try
            {
                if (_workerNetCtrlUpdate != null && _workerNetCtrlUpdate.IsBusy)
                    return;

                // Only the id, URL, delete and onair keys are set, so the worker omits frequency,
                // day, time, persistence, name, description and users.
                Dictionary<string, string> e = new Dictionary<string, string>();
                e.Add("NetId", netId.ToString());
                e.Add("url", Url);
                // Delete is sent as "1" here, while AnnounceNetStatus sends "true" or "false".
                e.Add("delete", "1");
                e.Add("onair", string.Empty);

                _workerNetCtrlUpdate = new BackgroundWorker();
                _workerNetCtrlUpdate.RunWorkerCompleted += UpdateNet_RunWorkerCompleted;
                _workerNetCtrlUpdate.DoWork += DoWorkNetCtrlUpdate;
                _workerNetCtrlUpdate.RunWorkerAsync(e);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        private void UpdateNet_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // When DoWorkNetCtrlUpdate failed, Result was never set, and the exception from
                // this access is caught and logged below.
                if (e.Result.GetType() != typeof(Dictionary<string, string>))
                    return;

                Dictionary<string, string> e_result = (Dictionary<string, string>)e.Result;

                XmlDocument xdoc = new XmlDocument();
                // The stored reply must be well-formed XML; otherwise LoadXml throws and the catch
                // logs it.
                xdoc.LoadXml(e_result["response_data"]);

                XmlNode tree = Functions.GetXmlNode(xdoc.DocumentElement, "NetParticipants");

                string onair = "";
                foreach (XmlNode xn in tree.ChildNodes)
                {
                    // Only NETDIRECTORY children whose ID attribute matches this net's id,
                    // compared uppercase and trimmed, are examined.
                    if (xn.Name.ToUpper() != "NETDIRECTORY")
                        continue;

                    if (Functions.GetXMLAttrib(xn, "ID", "ns").ToUpper().Trim() != e_result["NetId"].ToUpper().Trim())
                        continue;

                    foreach (XmlNode xul in xn.ChildNodes)
                    {
                        // ONAIR children without child nodes are skipped; each child of the others
                        // names one participant.
                        if (xul.Name.ToUpper() != "ONAIR")
                            continue;

                        if (!xul.HasChildNodes)
                            continue;

                        foreach (XmlNode xun in xul.ChildNodes)
                        {
                            // Each call is added uppercase and trimmed to the shared join-request
                            // list, and only if it is not already there, so repeated replies add
                            // no duplicates.
                            onair = Functions.GetXMLKey(xun, "call");
                            if (!Storage.Storage.NetControlJoinRequests.Contains(onair.ToUpper().Trim()))
                            {
                                LogWriter.Write($"Added request {onair.ToUpper().Trim()} for join the net", LogWriter.Log4OmLogLevel.Info);
                                Storage.Storage.NetControlJoinRequests.Add(onair.ToUpper().Trim());
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        private void DoWorkNetCtrlUpdate(object sender, DoWorkEventArgs e)
        {
            try
            {
                Dictionary<string, string> what = (Dictionary<string, string>)e.Argument;

                // Builds the request body as text: a header line, a protocol line, then a <NET>
                // record whose tags appear only for keys in the dictionary.
                StringBuilder build = new StringBuilder("HRDLOG.NET");
                build.AppendLine();
                build.AppendLine("PROTOCOL:1.0");
                build.Append("<NET>");
                build.Append("<ID:" + what["NetId"] + ">");
                if (what.ContainsKey("frequency"))
                    build.Append("<FREQ:" + Functions.TruncateString(what["frequency"], 30) + ">");
                if (what.ContainsKey("day"))
                    build.Append("<DAY:" + Functions.TruncateString(what["day"], 30) + ">");
                if (what.ContainsKey("time"))
                    build.Append("<TIME:" + Functions.TruncateString(what["time"], 10) + ">");
                if (what.ContainsKey("persistent"))
                    build.Append("<PERSISTENT:" + what["persistent"].ToLower() + ">");
                if (what.ContainsKey("delete"))
                    build.Append("<DELETE:" + what["delete"].ToLower() + ">");
                if (what.ContainsKey("onair"))
                    build.Append("<ONAIR:" + what["onair"] + ">");
                // <EOR> ends the record of tags; the name, description and user list follow on
                // their own lines.
                build.AppendLine("<EOR>");

                if (what.ContainsKey("name"))
                    build.AppendLine("<NAME:" + Functions.TruncateString(what["name"], 30) + ">");
                if (what.ContainsKey("description"))
                    build.AppendLine("<DESCRIPTION:" + Functions.TruncateString(what["description"], 255) + ">");
                if (what.ContainsKey("users"))
                {
                    build.AppendLine("<USERS>");
                    // Each user from the ';'-joined string becomes one <CALL:...> line inside
                    // <USERS>.
                    foreach (string user in Functions.StringToList(what["users"], ';'))
                        build.AppendLine("<CALL:" + Functions.TruncateString(user, 20) + ">");
                    build.AppendLine("</USERS>");
                }
                build.AppendLine("</NET>");
                build.AppendLine("<EOR>");

                // The request is sent after a 500 ms pause.
                Thread.Sleep(500);

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(what["url"]);
                request.Timeout = 5000;
                request.ReadWriteTimeout = 20000;
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                request.UserAgent = "Log4OM";

                // Credentials come from the user configuration, not from the fields set by
                // UploadQSO or UpdateStatus; each is cut to 20 characters and sent without
                // URL-encoding.
                string postData = $"CALLSIGN={Functions.TruncateString(Storage.Storage.TheUserConfiguration.Station_callsign, 20)}";
                postData += $"&UPLOADCODE={Functions.TruncateString(Storage.Storage.TheUserConfiguration.HrdUploadCode, 20)}";
                // The built text is added after CNFMLOG= as it is, without URL-encoding.
                postData += $"&CNFMLOG=" + build.ToString();

                // The mask uses the same truncated code, so it matches the text actually placed in
                // the body.
                LogWriter.Write(HideUploadCode(postData, Functions.TruncateString(Storage.Storage.TheUserConfiguration.HrdUploadCode, 20)), LogWriter.Log4OmLogLevel.Debug);

                request.ContentLength = postData.Length;
                StreamWriter writer = new StreamWriter(request.GetRequestStream(), System.Text.Encoding.ASCII);
                writer.Write(postData);
                writer.Close();
                StreamReader resStream = new StreamReader(((HttpWebResponse)request.GetResponse()).GetResponseStream());

                Dictionary<string, string> results = new Dictionary<string, string>();
                results.Add("NetId", what["NetId"].ToString());
                results.Add("response_data", resStream.ReadToEnd());

                // Result passes the net id and the raw reply to UpdateNet_RunWorkerCompleted,
                // which runs after this method returns.
                e.Result = results;

                LogWriter.Write("net updated", LogWriter.Log4OmLogLevel.Info);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Subscribers receive the merged spot and the source that reported it; LoadSuperCluster
        /// passes NotificationSource.HRD.
        /// </summary>
        public delegate void ClusterSpottedHandler(
            SuperClusterItem ci,
            NotificationSource source);
    }
}
