/*
 * Looks up callsigns on the HamQTH XML service and uploads single QSOs to it as ADIF in a form
 * POST. A lookup needs a session id kept in the user configuration: RefreshKey fetches one when it
 * is empty, and Search clears it and retries once when the server reports an invalid session.
 * Search maps the reply onto a new QSO, and UpdateQSO copies that result into a caller's QSO,
 * mostly only into fields that are still empty. SearchHamQTHCallsign and the public SendSingleQso
 * each start a fresh BackgroundWorker that reads the static URL fields below, so those must be set
 * first. A lookup result goes to Storage.CallsignLookup, and a finished upload raises
 * QsoUploadCompletedEvent on the worker thread.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;

using System.Xml;
using System.Xml.XPath;
using System.IO;
using System.Net;
using GalvoTra.Common;
using GalvoTra.Storage;
using GalvoTra.BE;
using System.Xml.Serialization;
using Newtonsoft.Json;
using System.Linq.Expressions;

using GalvoTra.Common;


namespace GalvoTra.BL
{
    public static class HamQthManagement
    {
        /// <summary>
        /// Upload endpoint handed from the public SendSingleQso to its worker. The worker reads it
        /// only when it runs, so it gets whatever value the field holds at that moment.
        /// </summary>
        private static string TheQsoSendUrl = string.Empty;
        private static BackgroundWorker TheQsoSender;

        public delegate void QsoUploadCompletedHandler();

        public static event QsoUploadCompletedHandler QsoUploadCompletedEvent;

        private static BackgroundWorker HamQthLookupWorker;

        /// <summary>
        /// Base URL, XML namespace and QSL manager source used by every background lookup. The
        /// manager source may stay empty, which skips the manager lookup.
        /// </summary>
        public static string HamQTHSearchLink = string.Empty;
        public static string HamQTHSearchNamespace = string.Empty;

        public static string IK3QARManagerUrl = string.Empty;

        /// <summary>
        /// Starts a lookup without blocking the caller. Each call builds a new worker and
        /// overwrites the field, so earlier workers keep running and still report their own
        /// results. Only a failure while setting the worker up is caught and logged here.
        /// </summary>
        public static void SearchHamQTHCallsign(string callsign)
        {
            try
            {
                HamQthLookupWorker = new BackgroundWorker();
                HamQthLookupWorker.DoWork += new DoWorkEventHandler(HamQthLookupWorker_DoWork);
                HamQthLookupWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(HamQthLookupWorker_RunWorkerCompleted);
                HamQthLookupWorker.RunWorkerAsync(callsign);
            }
            catch (Exception ex)
            {
                GalvoTra.Common.LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Runs once the worker finishes. DoWork always sets Result, so the cast receives either a
        /// search result or an empty QSO.
        /// </summary>
        private static void HamQthLookupWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            GalvoTra.BE.QSO TheQso = (GalvoTra.BE.QSO)e.Result;
            Storage.Storage.CallsignLookup(TheQso);
        }

        /// <summary>
        /// Runs on the worker thread. Any exception becomes an empty QSO, so the completion handler
        /// never sees a faulted result.
        /// </summary>
        private static void HamQthLookupWorker_DoWork(object sender, DoWorkEventArgs e)
        {

            try
            {
                e.Result = HamQthManagement.Search(e.Argument.ToString(), HamQTHSearchLink, HamQTHSearchNamespace, IK3QARManagerUrl);
            }
            catch
            {
                e.Result = new GalvoTra.BE.QSO();
            }
        }

        /// <summary>
        /// Logs in with the configured HamQTH user and password and stores the returned session id
        /// in the user configuration. Every failure is caught and logged here without being
        /// rethrown. Callers can only tell it failed because HamQthSessionId stays empty.
        /// </summary>
        private static void RefreshKey(string dxStaticUrl, string HamQTHSearchNamespace)
        {
            try
            {
                LogWriter.Write("Trying to refresh HamQth SessionKey", LogWriter.Log4OmLogLevel.Info);
                if (String.IsNullOrEmpty(Storage.Storage.TheUserConfiguration.HamQthUser) ||
                    String.IsNullOrEmpty(Storage.Storage.TheUserConfiguration.HamQthPassword))
                {
                    LogWriter.Write("Empty HamQth User or Password" ,LogWriter.Log4OmLogLevel.Warn);
                    throw new Exception("Empty HamQth User or Password");
                }

                // USER and PASSWORD are placeholders that are swapped for URL-encoded values.
                // Special characters in the credentials therefore cannot break the query string.
                string URL = dxStaticUrl+ "?u=USER&p=PASSWORD";
                URL = URL.Replace("USER", HttpUtility.UrlEncode(Storage.Storage.TheUserConfiguration.HamQthUser)).Replace("PASSWORD", HttpUtility.UrlEncode(Storage.Storage.TheUserConfiguration.HamQthPassword));

                // Only the base URL is logged, so the credentials stay out of the log.
                LogWriter.Write("HamQth Login URL:" + dxStaticUrl, LogWriter.Log4OmLogLevel.Debug);

                XmlDocument TheRequestedXML = GalvoTra.Common.Functions.GetDataFromUrl(URL, 10);

                XmlNamespaceManager manager = new XmlNamespaceManager(TheRequestedXML.NameTable);
                manager.AddNamespace("h", HamQTHSearchNamespace);

                XmlElement root = TheRequestedXML.DocumentElement;

                // Any reply whose root element is not HamQTH counts as a failure, and that
                // includes a missing document.
                if (root == null || root.Name!="HamQTH")
                {
                    throw new Exception("not registered callsign");
                }

                // Paths use the "h" prefix bound to the configured namespace just above. With the
                // wrong namespace, nothing matches and the id comes back empty.
                string session_id = Functions.GetXMLKey(root, "h:session/h:session_id", manager);
                if (session_id == string.Empty)
                {
                    Storage.Storage.TheUserConfiguration.HamQthSessionId = string.Empty;
                    // Clears any stale id first, so the next Search tries to log in again. The
                    // server's error text becomes the logged message.
                    throw new Exception(Functions.GetXMLKey(root, "h:session/h:error", manager));
                }

                Storage.Storage.TheUserConfiguration.HamQthSessionId = session_id;
                LogWriter.Write("HamQth SessionKey sucefully refeshed", LogWriter.Log4OmLogLevel.Info);
            }
            catch (Exception ex)
            {
                LogWriter.Write("HamQth Session key refreshing error: ", ex);
            }
        }

        /// <summary>
        /// Public entry point. It always starts with the retry flag off, so at most one automatic
        /// re-login happens per lookup.
        /// </summary>
        public static GalvoTra.BE.QSO Search(string callsign, string staticUrl, string HamQTHSearchNamespace, string ExternalManagerSourceUrl = null)
        {
            return Search(callsign, false, staticUrl, HamQTHSearchNamespace, ExternalManagerSourceUrl);
        }

        /// <summary>
        /// The retry flag limits re-login to one retry. Every failure, including network and XML
        /// errors, comes back as a QSO with IsError set instead of an exception.
        /// </summary>
        private static GalvoTra.BE.QSO Search(string callsign, bool RecursionControl, string staticUrl, string HamQTHSearchNamespace, string ExternalManagerSourceUrl)
        {
            LogWriter.Write("HamQth Lookup started", LogWriter.Log4OmLogLevel.Info);

            GalvoTra.BE.QSO resultQSO = new GalvoTra.BE.QSO();

            // Logs in only when no session id is stored. A failed refresh leaves the id empty, and
            // the request below then goes out with an empty id.
            if (String.IsNullOrEmpty(Storage.Storage.TheUserConfiguration.HamQthSessionId))
            {
                try
                {
                    RefreshKey(staticUrl, HamQTHSearchNamespace);
                }
                catch (Exception ex)
                {
                    LogWriter.Write("Error refreshing HamQth Session", ex);
                    resultQSO.ErrorMessage = ex.Message;
                    resultQSO.IsError = true;
                    return resultQSO;
                }
            }

            try
            {
                String URLNew = staticUrl + "?id=SESSION&callsign=CALLSIGN&prg=" + "GalvoTra";
                // The callsign is not URL-encoded; replacing spaces with '+' is the only escaping
                // done. The same call also turns any space in the session id into '+'.
                URLNew = URLNew.Replace("SESSION", Storage.Storage.TheUserConfiguration.HamQthSessionId).Replace("CALLSIGN", callsign).Replace(" ", "+");

                LogWriter.Write("HamQth URL:" + URLNew, LogWriter.Log4OmLogLevel.Debug);

                XmlDocument TheRequestedXML = GalvoTra.Common.Functions.GetDataFromUrl(URLNew, 15);

                XmlNamespaceManager manager = new XmlNamespaceManager(TheRequestedXML.NameTable);
                manager.AddNamespace("h", HamQTHSearchNamespace);

                XmlElement root = TheRequestedXML.DocumentElement;
                if (root == null || root.Name != "HamQTH")
                {
                    throw new Exception("not registered callsign");
                }

                // The error element is read under session, as in the login reply. Any text there
                // ends the lookup before fields are parsed.
                String TestError = Functions.GetXMLKey(root, "h:session/h:error", manager);
                if (TestError.Length > 0)
                {
                    // Matched case-insensitively by upper-casing the text. Clearing the id makes
                    // the retry call RefreshKey before it queries again.
                    if (TestError.ToUpper().Contains("INVALID SESSION ID"))
                    {
                        Storage.Storage.TheUserConfiguration.HamQthSessionId = string.Empty;
                        // First failure: retry once with a fresh session. Second failure: return
                        // the error, which stops the recursion.
                        if (!RecursionControl)
                        {
                            return (Search(callsign, true, staticUrl, HamQTHSearchNamespace, ExternalManagerSourceUrl));
                        }
                        else
                        {
                            resultQSO.ErrorMessage = TestError;
                            resultQSO.IsError = true;
                            return resultQSO;
                        }
                    }
                    else
                    {
                        resultQSO.ErrorMessage = TestError;
                        resultQSO.IsError = true;
                        return resultQSO;
                    }
                }

                // Missing elements are expected to come back as empty text, since the results are
                // used without null checks.
                resultQSO.Call = Functions.GetXMLKey(root, "h:search/h:callsign", manager);

                // Read once so that every field below uses the same casing setting.
                bool NormalizeCharacterCasing = Storage.Storage.TheUserConfiguration.NormalizeCharacterCasing;

                // Name comes from the nick element. The same nick also opens the address block
                // further down.
                resultQSO.Name = Functions.GetXMLKey(root, "h:search/h:nick", manager);
                if (NormalizeCharacterCasing)
                {
                    resultQSO.Name = Functions.NormalizeCharacterCasing(resultQSO.Name);
                }

                resultQSO.Qth = Functions.GetXMLKey(root, "h:search/h:qth", manager);
                if (NormalizeCharacterCasing)
                {
                    resultQSO.Qth = Functions.NormalizeCharacterCasing(resultQSO.Qth);
                }

                resultQSO.Country = Functions.GetXMLKey(root, "h:search/h:adr_country", manager);
                if (NormalizeCharacterCasing)
                {
                    resultQSO.Country = Functions.NormalizeCharacterCasing(resultQSO.Country);
                } 

                // Country holds the address country, while Dxcc holds the element named country.
                // FixState below uses Dxcc.
                resultQSO.Dxcc = Functions.GetXMLKey(root, "h:search/h:country", manager);
                resultQSO.Cnty = Functions.GetXMLKey(root, "h:search/h:county", manager);
                if (NormalizeCharacterCasing)
                {
                    resultQSO.Cnty = Functions.NormalizeCharacterCasing(resultQSO.Cnty);
                }

                resultQSO.State = Functions.GetXMLKey(root, "h:search/h:us_state", manager);
                if (NormalizeCharacterCasing)
                {
                    resultQSO.State = Functions.NormalizeCharacterCasing(resultQSO.State);
                }
                // The state is checked against the known WAS states for the DXCC value after
                // casing normalization, so FixState sees the normalized text.
                resultQSO.State = Functions.FixState(resultQSO.Dxcc, resultQSO.State, Storage.Storage.WasStates);

                resultQSO.Lat = Functions.GetXMLKey(root, "h:search/h:latitude", manager);
                resultQSO.Lon = Functions.GetXMLKey(root, "h:search/h:longitude", manager);
                resultQSO.Cont = Functions.GetXMLKey(root, "h:search/h:continent", manager);

                // TryParse writes 0 when the element is missing or not a number, so the zone
                // fields end up as 0 rather than raising an error.
                int Ituz = 0;
                int.TryParse(Functions.GetXMLKey(root, "h:search/h:itu", manager), out Ituz);
                resultQSO.Ituz = Ituz;

                int Cqz = 0;
                int.TryParse(Functions.GetXMLKey(root, "h:search/h:cq", manager), out Cqz);
                resultQSO.Cqz = Cqz;

                resultQSO.Gridsquare = Functions.GetXMLKey(root, "h:search/h:grid", manager).Trim().ToUpper();
                // These reads replace the Lat and Lon set above, so the returned coordinates are
                // trimmed and upper-cased like the grid.
                resultQSO.Lat = Functions.GetXMLKey(root, "h:search/h:latitude", manager).Trim().ToUpper();
                resultQSO.Lon = Functions.GetXMLKey(root, "h:search/h:longitude", manager).Trim().ToUpper();

                // LengthTest holds the address length after the last line break. A field adds a
                // break only if it made the text longer than that, so empty fields leave no blank
                // lines. Example: nick "Ann" gives "Ann\r\n" with LengthTest 5, and an empty
                // adr_name leaves the length at 5, so no second break is added.
                int LengthTest = 0;
                resultQSO.Address = Functions.GetXMLKey(root, "h:search/h:nick", manager);
                if (resultQSO.Address.Length != LengthTest)
                {
                    resultQSO.Address += "\r\n";
                    LengthTest = resultQSO.Address.Length;
                }

                resultQSO.Address += Functions.GetXMLKey(root, "h:search/h:adr_name", manager);
                if (resultQSO.Address.Length != LengthTest)
                {
                    resultQSO.Address += "\r\n";
                    LengthTest = resultQSO.Address.Length;
                }

                resultQSO.Address += Functions.GetXMLKey(root, "h:search/h:adr_street1", manager);
                // A US state gets a line of its own, with a break on each side, placed between the
                // street and the city; without one, a break follows the street.
                if (!String.IsNullOrEmpty(Functions.GetXMLKey(root, "h:search/h:us_state", manager)))
                {
                    resultQSO.Address = resultQSO.Address + "\r\n" + Functions.GetXMLKey(root, "h:search/h:us_state", manager) + "\r\n";
                }
                else if (resultQSO.Address.Length != LengthTest)
                {
                    resultQSO.Address += "\r\n";
                }

                // A break added after the street does not update LengthTest. So the check below
                // still compares against the length before the street and adds a break after the
                // city whenever street, state or city added any text.
                resultQSO.Address = resultQSO.Address + Functions.GetXMLKey(root, "h:search/h:adr_city", manager);

                if (resultQSO.Address.Length != LengthTest)
                {
                    resultQSO.Address += "\r\n";
                    LengthTest = resultQSO.Address.Length;
                }

                resultQSO.Address = resultQSO.Address + Functions.GetXMLKey(root, "h:search/h:adr_zip", manager);
                // Normalization runs over the finished block, line breaks included.
                if (NormalizeCharacterCasing)
                {
                    resultQSO.Address = Functions.NormalizeCharacterCasing(resultQSO.Address);
                }

                resultQSO.Email = Functions.GetXMLKey(root, "h:search/h:email", manager);
                resultQSO.Iota = Functions.GetXMLKey(root, "h:search/h:iota", manager);
                resultQSO.HomepageUrl = Functions.GetXMLKey(root, "h:search/h:web", manager);
                // Qth is read again here without normalization, so the returned Qth keeps the
                // server's casing even when normalization is on.
                resultQSO.Qth = Functions.GetXMLKey(root, "h:search/h:qth", manager);
                resultQSO.QslVia = Functions.GetXMLKey(root, "h:search/h:qsl_via", manager);

                // The manager lookup runs only when a manager source URL is given, and it uses the
                // callsign passed in.
                if (!String.IsNullOrEmpty(ExternalManagerSourceUrl))
                {
                    string Manager = string.Empty;
                    string URLManagers = string.Empty;
                    int Bureau = 0;
                    URLManagers = string.Empty;

                    QslManagerManagement TheManager = new QslManagerManagement();
                    // When a manager is found, it is appended after a "/" as three lines: manager,
                    // details URL and bureau number. Each line ends with Environment.NewLine.
                    if (TheManager.GetManager(callsign, ExternalManagerSourceUrl, out Manager, out Bureau, out URLManagers))
                    {
                        resultQSO.QslVia += "/" +
                            Environment.NewLine +
                            "Manager: " + Manager +
                            Environment.NewLine +
                            "Details: " + URLManagers +
                            Environment.NewLine +
                            "Bureau? Yes (" + Bureau.ToString() + ")" +
                            Environment.NewLine;
                    }
                }

                // The full reply is logged only at verbose level.
                LogWriter.Write(root.InnerXml.ToString(), LogWriter.Log4OmLogLevel.Verbose);
                LogWriter.Write("HamQth Lookup finished", LogWriter.Log4OmLogLevel.Info);

                return resultQSO;
            }
            catch (Exception ex)
            {
                LogWriter.Write("Error Lookup HamQth:", ex);
                resultQSO.ErrorMessage = ex.Message;
                resultQSO.IsError = true;
                return resultQSO;
            }
       }

        /// <summary>
        /// Fills a QSO's empty fields from a lookup on its base callsign and returns the same QSO.
        /// When the callsign cannot be split or the lookup fails, it returns the input without
        /// changes. Other exceptions are logged and rethrown.
        /// </summary>
        public static GalvoTra.BE.QSO UpdateQSO(GalvoTra.BE.QSO inputQSO, string staticUrl, string HamQTHSearchNamespace, string ExternalManagerSourceUrl=null)
        {
            LogWriter.Write("HamQth Update QSO start to update QSO", LogWriter.Log4OmLogLevel.Info);
            try
            {
                string BaseCallsignToSearch = string.Empty;
                GalvoTra.BE.QSO retqso;
                string ExtractedCallsign = string.Empty;
                bool isPrefixOrSufix = false;

                // The lookup uses only the base part of the callsign. A false result or an empty
                // base ends the update early.
                if (SharedFunctionsManagement.ExtractCallsign(inputQSO.Call, out BaseCallsignToSearch, out ExtractedCallsign))
                {
                    if (BaseCallsignToSearch.Length == 0)
                    {
                        LogWriter.Write("Empty callsign:" + BaseCallsignToSearch, LogWriter.Log4OmLogLevel.Info);
                        return inputQSO;
                    }
                    // A non-empty extracted part marks the call as portable or prefixed. Fields
                    // tied to the location are then not copied from the base call's record: grid,
                    // IOTA, county, state, latitude and longitude.
                    if (!String.IsNullOrEmpty(ExtractedCallsign))
                    {
                        LogWriter.Write("Sufix or Prefix Callsign", LogWriter.Log4OmLogLevel.Debug);
                        isPrefixOrSufix = true;
                    }
                }
                else
                {
                    LogWriter.Write("Empty callsign:" + BaseCallsignToSearch, LogWriter.Log4OmLogLevel.Info);
                    return inputQSO;
                }

                GalvoTra.BE.QSO HamQthSearchQSO = Search(BaseCallsignToSearch, staticUrl, HamQTHSearchNamespace, ExternalManagerSourceUrl);

                // Search reports failures through IsError rather than by throwing, so the input is
                // returned as it was.
                if (HamQthSearchQSO.IsError)
                {
                    LogWriter.Write("Error in QSO Dx HamQth Search and DxCluster Search: no info return callsign from Dx", LogWriter.Log4OmLogLevel.Info);

                    return inputQSO;
                }

                // Each block below copies a value only when the QSO's own field is empty and the
                // lookup returned something. Values the user entered are never overwritten by
                // these blocks.
                if (String.IsNullOrEmpty(inputQSO.Address) && !String.IsNullOrEmpty(HamQthSearchQSO.Address))
                {
                    LogWriter.Write("HamQth Update Address:" + inputQSO.Address + " to " + HamQthSearchQSO.Address, LogWriter.Log4OmLogLevel.Debug);
                    inputQSO.Address = HamQthSearchQSO.Address;
                }

                if (String.IsNullOrEmpty(inputQSO.Qth) && !String.IsNullOrEmpty(HamQthSearchQSO.Qth))
                {
                    LogWriter.Write("HamQth Update Qth:" + inputQSO.Qth + " to " + HamQthSearchQSO.Qth, LogWriter.Log4OmLogLevel.Debug);
                    inputQSO.Qth = HamQthSearchQSO.Qth;
                }

                if (String.IsNullOrEmpty(inputQSO.Gridsquare) && !isPrefixOrSufix && !String.IsNullOrEmpty(HamQthSearchQSO.Gridsquare))
                {
                    LogWriter.Write("HamQth Update Gridsquare:" + inputQSO.Gridsquare + " to " + HamQthSearchQSO.Gridsquare, LogWriter.Log4OmLogLevel.Debug);
                    inputQSO.Gridsquare = HamQthSearchQSO.Gridsquare;
                }

                if (String.IsNullOrEmpty(inputQSO.Iota) && !isPrefixOrSufix && !String.IsNullOrEmpty(HamQthSearchQSO.Iota))
                {
                    LogWriter.Write("HamQth Update Iota:" + inputQSO.Iota + " to " + HamQthSearchQSO.Iota, LogWriter.Log4OmLogLevel.Debug);
                    inputQSO.Iota = HamQthSearchQSO.Iota;
                }

                if (String.IsNullOrEmpty(inputQSO.Name) && !String.IsNullOrEmpty(HamQthSearchQSO.Name))
                {
                    LogWriter.Write("HamQth Update Name:" + inputQSO.Name + " to " + HamQthSearchQSO.Name, LogWriter.Log4OmLogLevel.Debug);
                    inputQSO.Name = HamQthSearchQSO.Name;
                }

                if (String.IsNullOrEmpty(inputQSO.Cnty) && !isPrefixOrSufix && !String.IsNullOrEmpty(HamQthSearchQSO.Cnty))
                {
                    LogWriter.Write("HamQth Update Cnty:" + inputQSO.Cnty + " to " + HamQthSearchQSO.Cnty, LogWriter.Log4OmLogLevel.Debug);
                    inputQSO.Cnty = HamQthSearchQSO.Cnty;
                }

                // The state goes through FixState with the input QSO's own DXCC, not the looked-up
                // DXCC.
                if (String.IsNullOrEmpty(inputQSO.State) && !isPrefixOrSufix && !String.IsNullOrEmpty(HamQthSearchQSO.State))
                {
                    LogWriter.Write("HamQth Update State:" + inputQSO.State + " to " + HamQthSearchQSO.State, LogWriter.Log4OmLogLevel.Debug);
                    inputQSO.State = Functions.FixState(inputQSO.Dxcc, HamQthSearchQSO.State, Storage.Storage.WasStates);
                }

                if (String.IsNullOrEmpty(inputQSO.State) && !isPrefixOrSufix && !String.IsNullOrEmpty(HamQthSearchQSO.State))
                {
                    LogWriter.Write("HamQth Update State:" + inputQSO.State + " to " + HamQthSearchQSO.State, LogWriter.Log4OmLogLevel.Debug);
                    inputQSO.State = Functions.FixState(inputQSO.Dxcc, HamQthSearchQSO.State, Storage.Storage.WasStates);
                }

                if (String.IsNullOrEmpty(inputQSO.Lat) && !isPrefixOrSufix && !String.IsNullOrEmpty(HamQthSearchQSO.Lat))
                {
                    LogWriter.Write("HamQth Update Lat:" + inputQSO.Lat + " to " + HamQthSearchQSO.Lat, LogWriter.Log4OmLogLevel.Debug);
                    inputQSO.Lat = HamQthSearchQSO.Lat;
                }

                if (String.IsNullOrEmpty(inputQSO.Lon) && !isPrefixOrSufix && !String.IsNullOrEmpty(HamQthSearchQSO.Lon))
                {
                    LogWriter.Write("HamQth Update Lon:" + inputQSO.Lon + " to " + HamQthSearchQSO.Lon, LogWriter.Log4OmLogLevel.Debug);
                    inputQSO.Lon = HamQthSearchQSO.Lon;
                }

                // The copied QslVia may already end with the manager block that Search added for
                // the base callsign.
                if (String.IsNullOrEmpty(inputQSO.QslVia) && !String.IsNullOrEmpty(HamQthSearchQSO.QslVia))
                {
                    LogWriter.Write("HamQth Update QslVia:" + inputQSO.QslVia + " to " + HamQthSearchQSO.QslVia, LogWriter.Log4OmLogLevel.Debug);
                    inputQSO.QslVia = HamQthSearchQSO.QslVia;

                    if (!String.IsNullOrEmpty(ExternalManagerSourceUrl))
                    {
                        string Manager = string.Empty; ;
                        string URLManagers = string.Empty;
                        int Bureau = 0;
                        URLManagers = string.Empty;

                        QslManagerManagement TheManager = new QslManagerManagement();
                        // This second manager lookup uses the full callsign as logged, prefix or
                        // suffix included.
                        if (TheManager.GetManager(inputQSO.Call, ExternalManagerSourceUrl, out Manager, out Bureau, out URLManagers))
                        {
                            retqso = inputQSO;
                            retqso.QslVia += "/" +
                                Environment.NewLine +
                                "Manager: " + Manager +
                                Environment.NewLine +
                                "Details: " + URLManagers +
                                Environment.NewLine +
                                "Bureau? Yes (" + Bureau.ToString() + ")" +
                                Environment.NewLine;
                            LogWriter.Write("HamQth Update QslVia with Manager mannualy again found managers:" + inputQSO.QslVia, LogWriter.Log4OmLogLevel.Debug);
                        }
                    }
                }

                // For prefixed or suffixed calls, country, DXCC, zones and continent are not taken
                // from the base call's record. GetExternalInformation is instead called with its
                // first flag set to true.
                if (isPrefixOrSufix)
                {
                    SharedFunctionsManagement.GetExternalInformation(inputQSO, inputQSO.Call, inputQSO.QsoDate, true, true, true, true);
                }
                else
                {
                    // Unlike the fields above, these five always overwrite the QSO's values, even
                    // non-empty ones.
                    inputQSO.Country = HamQthSearchQSO.Country;
                    inputQSO.Dxcc = HamQthSearchQSO.Dxcc;
                    inputQSO.Ituz = HamQthSearchQSO.Ituz;
                    inputQSO.Cqz = HamQthSearchQSO.Cqz;
                    inputQSO.Cont = HamQthSearchQSO.Cont;

                    SharedFunctionsManagement.GetExternalInformation(inputQSO, inputQSO.Call, inputQSO.QsoDate, false, true, true, true);
                }
                LogWriter.Write("HamQth Update QSO finished", LogWriter.Log4OmLogLevel.Info);
                return inputQSO;
            }
            catch (Exception ex)
            {
                // Logged here and rethrown, so the caller must handle any exception besides a
                // failed search.
                LogWriter.Write("HamQth: Error in HamQth FillIn QSO", ex);
                throw;
            }
        }

        /// <summary>
        /// Queues an upload of one QSO on a new worker and returns at once. No completion handler
        /// is attached, so results show up only in the log and through QsoUploadCompletedEvent.
        /// </summary>
        public static void SendSingleQso(QSO qso, string uploadUrl)
        {
            LogWriter.Write("HamQth Upload QSO started", LogWriter.Log4OmLogLevel.Info);
            TheQsoSendUrl = uploadUrl;
            TheQsoSender = new BackgroundWorker();
            TheQsoSender.DoWork += new DoWorkEventHandler(TheQsoSender_DoWork);
            TheQsoSender.RunWorkerAsync(qso);
        }

        /// <summary>
        /// Upload credentials and callsign are read from the user configuration when the worker
        /// runs, not when the upload is queued.
        /// </summary>
        private static void TheQsoSender_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                SendSingleQso((QSO)e.Argument,
                    GalvoTra.Storage.Storage.TheUserConfiguration.HamQthUserUpload,
                    GalvoTra.Storage.Storage.TheUserConfiguration.HamQthPasswordUpload,
                    GalvoTra.Storage.Storage.TheUserConfiguration.HamQthCallsignUpload,
                    TheQsoSendUrl);

                // The event fires on the worker thread, so UI subscribers must marshal to their
                // own thread. It also fires when the private sender returns early because settings
                // are empty. It does not fire if the upload threw.
                if (QsoUploadCompletedEvent != null)
                {
                    QsoUploadCompletedEvent();
                }

                LogWriter.Write("HamQth Upload finished", LogWriter.Log4OmLogLevel.Info);
            }
            catch (Exception ex)
            {
                LogWriter.Write("Error uploading " ,ex);
            }
        }

        /// <summary>
        /// Posts one QSO as an ADIF row in a URL-encoded form. Empty settings make it return
        /// silently after a warning. Request, network and HTTP errors are logged and rethrown.
        /// </summary>
        private static void SendSingleQso(QSO TheQso, string HamQthUserUpload, string HamQthPasswordUpload, string HamQthCallsignUpload, string HamQthResultUploadTextUrl)
        {
            try
            {
                LogWriter.Write("HamQth uploading QSO" + TheQso.LogInformation(), LogWriter.Log4OmLogLevel.Debug);

                if (String.IsNullOrEmpty(HamQthUserUpload) || String.IsNullOrEmpty(HamQthPasswordUpload) ||
                    String.IsNullOrEmpty(HamQthCallsignUpload) || String.IsNullOrEmpty(HamQthResultUploadTextUrl))
                {
                    LogWriter.Write("Empty HamQTH Url parameters configuration", LogWriter.Log4OmLogLevel.Warn);
                    return;
                }

                try
                {
                    HttpWebRequest TheRequest = (HttpWebRequest)WebRequest.Create(HamQthResultUploadTextUrl);
                    // Timeout covers getting the request stream and the response, in milliseconds.
                    // ReadWriteTimeout limits each read or write on the streams.
                    TheRequest.Timeout = 5000;
                    TheRequest.ReadWriteTimeout = 20000;
                    TheRequest.Method = "POST";
                    TheRequest.ContentType = "application/x-www-form-urlencoded";
                    TheRequest.UserAgent = "GalvoTra";

                    AdifManagement TheAdifManagement = new AdifManagement();
                    string postData = TheAdifManagement.CreateHamQthAdifRow(TheQso);

                    // ASCII is enough because every value is URL-encoded before it goes into the
                    // body.
                    System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
                    string post;
                    // The h field carries the upload password. The empty cmd and the fixed
                    // application name go with every upload.
                    post = "u=" + HttpUtility.UrlEncode(HamQthUserUpload);
                    post = post + "&h=" + HttpUtility.UrlEncode(HamQthPasswordUpload);
                    post = post + "&c=" + HttpUtility.UrlEncode(HamQthCallsignUpload);
                    post += "&adif=" + HttpUtility.UrlEncode(postData);
                    post += "&cmd=";
                    post += "&application=GalvoTra";

                    byte[] postBytes = encoding.GetBytes(post);

                    LogWriter.Write("HamQth requesting: " + postData, LogWriter.Log4OmLogLevel.Debug);

                    // The stream is disposed in the finally block before GetResponse, because the
                    // request body has to be complete before a response is requested.
                    Stream requestStream = TheRequest.GetRequestStream();
                    try
                    {

                        requestStream.Write(postBytes, 0, postBytes.Length);
                    }
                    finally
                    {
                        if (requestStream != null)
                            ((IDisposable)requestStream).Dispose();
                    }

                    // GetResponse throws a WebException for error status codes, so reaching the
                    // log line means the server accepted the request. The reply text is logged as
                    // is, not parsed.
                    HttpWebResponse TheResponse = (HttpWebResponse)TheRequest.GetResponse();
                    Stream ResponseStream = TheResponse.GetResponseStream();

                    StreamReader reader = new StreamReader(ResponseStream);
                    String theRespStreamTxt = reader.ReadToEnd();
                    LogWriter.Write("HamQth response:" + theRespStreamTxt, LogWriter.Log4OmLogLevel.Info);
                    TheResponse.Close();
                }
                catch (Exception ex)
                {
                    // Logged here, then logged again by the outer handler and once more in
                    // TheQsoSender_DoWork, which is where it stops.
                    LogWriter.Write(ex);
                    throw;
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write("Error uploading HamQth" ,ex);
                throw;
            }
         }

    }

}
