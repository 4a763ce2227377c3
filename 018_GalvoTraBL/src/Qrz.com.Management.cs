/*
 * Looks up a callsign in the QRZ.com XML service and turns the reply into a QSO record, either on
 * a background worker or synchronously. A lookup first makes sure a session key is cached in the
 * user configuration, logging in with the stored username and password when none is cached. It
 * then requests the callsign and maps the XML elements onto QSO fields. An invalid or timed-out
 * session clears the cached key and retries once. UpdateQSO uses a lookup to fill only the empty
 * fields of an existing QSO, and the background search reads the static link, namespace and
 * manager URL fields when it runs.
 */
using GalvoTra.BE;
using GalvoTra.Common;
using GalvoTra.Storage;
using System;
using System.ComponentModel;
using System.Web;
using System.Xml;

namespace GalvoTra.BL
{
    #region QRZ.com
    public static class QrzComManagement
    {
        /// <summary>
        /// Holds the most recently started worker; each call to SearchQrzComCallsign replaces it,
        /// while an earlier worker keeps running and still reports its own result.
        /// </summary>
        private static BackgroundWorker? backgroundWorker = null;
        /// <summary>
        /// These three values are read by the worker when DoWork runs, not when the search is
        /// queued, so they must be set before starting a background search.
        /// </summary>
        public static string QRZSearchLink = string.Empty;
        public static string QRZSearchNamespace = string.Empty;
        /// <summary>
        /// Passed as the external manager source; an empty value skips the QSL manager lookup in
        /// Search.
        /// </summary>
        public static string VALDEVEXManagerUrl = string.Empty;

        /// <summary>
        /// Returns at once; the lookup result goes to Storage.CallsignLookup when the worker
        /// completes, never back to the caller. Exceptions while creating or starting the worker
        /// are only logged.
        /// </summary>
        public static void SearchQrzComCallsign(string callsign)
        {
            try
            {
                backgroundWorker = new BackgroundWorker();
                backgroundWorker.DoWork += BackgroundWorker_DoWork;
                backgroundWorker.RunWorkerCompleted += BackgroundWorker_RunWorkerCompleted;
                // The callsign becomes e.Argument in DoWork, which runs on a thread-pool thread.
                backgroundWorker.RunWorkerAsync(callsign);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// BackgroundWorker raises this event through the SynchronizationContext captured at
        /// RunWorkerAsync, so under a UI context the storage update happens on that thread. DoWork
        /// sets e.Result on both of its paths, which is what the cast relies on.
        /// </summary>
        private static void BackgroundWorker_RunWorkerCompleted(object? sender, RunWorkerCompletedEventArgs e)
        {
            Storage.Storage.CallsignLookup((BE.QSO)e.Result!);
        }

        private static void BackgroundWorker_DoWork(object? sender, DoWorkEventArgs e)
        {
            try
            {
                e.Result = Search(e.Argument!.ToString()!, QRZSearchLink, QRZSearchNamespace, VALDEVEXManagerUrl);
            }
            catch
            {
                // Any exception, such as a null argument, yields a fresh empty QSO, so the
                // completion handler still receives a non-null result.
                e.Result = new QSO();
            }
        }

        #region Manager
        /// <summary>
        /// Logs in with the configured QRZ.com credentials and stores the returned session key in
        /// the user configuration. Every failure (missing credentials, an unexpected reply or an
        /// error text from the service) is caught and logged here rather than thrown. The namespace
        /// used is the parameter, not the static field of the same name.
        /// </summary>
        private static void GetSessionId(string staticUrl, string QRZSearchNamespace)
        {
            string callUrl;

            try
            {
                LogWriter.Write("QrzComManagement::GetSessionId", LogWriter.Log4OmLogLevel.Info);

                // Trim makes whitespace-only credentials count as missing; in that case the stored
                // session key is left as it was.
                if (String.IsNullOrEmpty(Storage.Storage.TheUserConfiguration.QrzComUser.Trim())
                    || String.IsNullOrEmpty(Storage.Storage.TheUserConfiguration.QrzComPassword.Trim()))
                {
                    LogWriter.Write("QrzComManagement::GetSessionId->Invalid QrzComUser and/or QrzComPassword", LogWriter.Log4OmLogLevel.Warn);
                    throw new Exception("Invalid QrzComUser and/or QrzComPassword");
                }

                callUrl = staticUrl + "?username=_USER_&password=_PWD_";
                callUrl = callUrl.Replace("_USER_", Storage.Storage.TheUserConfiguration.QrzComUser);
                // Only the password is URL-encoded; the username is inserted as typed.
                callUrl = callUrl.Replace("_PWD_", HttpUtility.UrlEncode(Storage.Storage.TheUserConfiguration.QrzComPassword));
                // The template itself has no such token, so this only changes a base URL that
                // already contains _SOFTWARENAME_.
                callUrl = callUrl.Replace("_SOFTWARENAME_", "GalvoTra");

                // Logs the base URL only, so the username and password placed in callUrl are not
                // written to the log.
                LogWriter.Write("QrzComManagement::GetSessionId->URL=" + staticUrl, LogWriter.Log4OmLogLevel.Debug);

                var xmlResponse = Functions.GetDataFromUrl(callUrl, 10);
                var xmlNamespaceResolver = new XmlNamespaceManager(xmlResponse.NameTable);
                // The XPath queries below use the "ns" prefix, so the reply's elements must be in
                // this namespace for them to match.
                xmlNamespaceResolver.AddNamespace("ns", QRZSearchNamespace);

                var root = xmlResponse.DocumentElement;
                // The reply's root element must be named QRZDatabase; anything else is treated as
                // an invalid response.
                if ((root == null) || (root.Name != "QRZDatabase"))
                {
                    throw new Exception("QRZ.com Invalid response");
                }

                var sessionId = Functions.GetXMLKey(root, "//ns:Session/ns:Key", xmlNamespaceResolver);

                // An empty key means the login was refused: the stored key is cleared and the
                // Session/Error text becomes the exception message, which the catch below only
                // logs.
                if (sessionId == string.Empty)
                {
                    Storage.Storage.TheUserConfiguration.QrzComSessionId = string.Empty;
                    throw new Exception(Functions.GetXMLKey(root, "//ns:Session/ns:Error", xmlNamespaceResolver));
                }
                Storage.Storage.TheUserConfiguration.QrzComSessionId = sessionId;
                LogWriter.Write("QrzComManagement::GetSessionId->Success", LogWriter.Log4OmLogLevel.Info);
            }
            catch (Exception ex)
            {
                LogWriter.Write("QrzComManagement::GetSessionId->Error", ex);
            }
        }
        #endregion

        #region Search

        /// <summary>
        /// Public entry point; it starts with sessionRenew false, which allows exactly one retry
        /// after a session error.
        /// </summary>
        public static QSO Search(string callsign, string staticUrl, string QRZSearchNamespace, string? ExternalManagerSourceUrl = null)
        {
            return Search(callsign, false, staticUrl, QRZSearchNamespace, ExternalManagerSourceUrl);
        }

        /// <summary>
        /// Returns a QSO on every path; problems are reported through IsError and ErrorMessage
        /// instead of exceptions. sessionRenew marks the retry call, so a second session error ends
        /// the recursion.
        /// </summary>
        private static QSO Search(string callsign, bool sessionRenew, string staticUrl, string QRZSearchNamespace, string? ExternalManagerSourceUrl = null)
        {
            LogWriter.Write("QrzComManagement::Search->Callsign:" + callsign, LogWriter.Log4OmLogLevel.Info);

            var qso = new QSO();

            // An empty or null callsign is rejected before any network request.
            if (string.IsNullOrEmpty(callsign))
            {
                qso.ErrorMessage = "Invalid callsign parameter";
                qso.IsError = true;
                return qso;
            }

            #region check Session Id
            // A login happens only when no key is cached; otherwise the key persists across
            // lookups until a session error clears it.
            if (string.IsNullOrEmpty(Storage.Storage.TheUserConfiguration.QrzComSessionId))
            {
                try
                {
                    GetSessionId(staticUrl, QRZSearchNamespace);
                }
                catch(Exception ex)
                {
                    LogWriter.Write("QrzComManagement::Callsign", ex);
                    qso.ErrorMessage = ex.Message;
                    qso.IsError = true;
                    return qso;
                }
            }
            #endregion

            #region Response to QSO
            try
            {
                var callUrl = staticUrl + "?s=_SESSIONID_&callsign=_CALL_";
                callUrl = callUrl.Replace("_SESSIONID_", Storage.Storage.TheUserConfiguration.QrzComSessionId);
                // The callsign is inserted without URL encoding.
                callUrl = callUrl.Replace("_CALL_", callsign);
                callUrl = callUrl.Replace("_SOFTWARENAME_", "GalvoTra");

                LogWriter.Write("QrzComManagement::Search->URL=" + callUrl, LogWriter.Log4OmLogLevel.Debug);

                var xmlResponse = Functions.GetDataFromUrl(callUrl, 15);
                var xmlNamespaceResolver = new XmlNamespaceManager(xmlResponse.NameTable);
                xmlNamespaceResolver.AddNamespace("ns", QRZSearchNamespace);

                var root = xmlResponse.DocumentElement;
                if ((root == null) || (root.Name != "QRZDatabase"))
                {
                    throw new Exception("QRZ.com Invalid response");
                }

                // The service reports problems as Session/Error text; any non-empty text stops the
                // field mapping.
                var session = Functions.GetXMLKey(root, "//ns:Session/ns:Error", xmlNamespaceResolver);
                if (session.Length > 0)
                {
                    LogWriter.Write("QrzComManagement::Search->Session Error:" + session, LogWriter.Log4OmLogLevel.Warn);
                    // The match ignores case through ToUpper. For example, "Session Timeout"
                    // clears the key and recurses with sessionRenew true; the nested call sees the
                    // empty key, logs in again and repeats the request. If that retry gets another
                    // session error, its text is returned as the error. Any other error text is
                    // returned directly without a retry.
                    if (session.ToUpper().Contains("INVALID SESSION") || session.ToUpper().Contains("SESSION TIMEOUT"))
                    {
                        Storage.Storage.TheUserConfiguration.QrzComSessionId = string.Empty;
                        if (!sessionRenew)   //try to search again once session ID is renewd
                        {
                            return Search(callsign, true, staticUrl, QRZSearchNamespace, ExternalManagerSourceUrl);
                        }
                        else
                        {
                            qso.ErrorMessage = session;
                            qso.IsError = true;
                            return qso;
                        }
                    }
                    else
                    {
                        qso.ErrorMessage = session;
                        qso.IsError = true;
                        return qso;
                    }
                }

                bool normalizeCharacterCasing = Storage.Storage.TheUserConfiguration.NormalizeCharacterCasing;

                qso.Call = Functions.GetXMLKey(root, "//ns:Call", xmlNamespaceResolver);
                // First and last name are joined with a space, so a missing part leaves a leading
                // or trailing space, and both missing give a single space.
                qso.Name = Functions.GetXMLKey(root, "//ns:fname", xmlNamespaceResolver) + " " + Functions.GetXMLKey(root, "//ns:name", xmlNamespaceResolver);

                if (normalizeCharacterCasing)
                {
                    qso.Name = Functions.NormalizeCharacterCasing(qso.Name);
                }
                qso.Dxcc = Functions.GetXMLKey(root, "//ns:dxcc", xmlNamespaceResolver);

                // A DXCC of "0" or empty takes the country name from the reply. Otherwise the name
                // and zones come from the local countries table, with each zone kept only if it
                // parses as an integer.
                if ((qso.Dxcc == "0") || (string.IsNullOrEmpty(qso.Dxcc)))
                {
                    qso.Country = Functions.GetXMLKey(root, "//ns:country", xmlNamespaceResolver);
                    if (normalizeCharacterCasing)
                    {
                        qso.Country = Functions.NormalizeCharacterCasing(qso.Country);
                    }
                }
                else
                {
                    var country = Storage.Storage.TheCountries.GetByDxcc(qso.Dxcc);
                    qso.Country = country.CountryName;

                    if (int.TryParse(country.ItuZone, out var ituz))
                    {
                        qso.Ituz = ituz;
                    }

                    if (int.TryParse(country.CqZone, out var cqz))
                    {
                        qso.Cqz = cqz;
                    }
                }

                qso.Cnty = Functions.GetXMLKey(root, "//ns:county", xmlNamespaceResolver);

                if (normalizeCharacterCasing)
                {
                    qso.Cnty = Functions.NormalizeCharacterCasing(qso.Cnty);
                }

                qso.State = Functions.GetXMLKey(root, "//ns:state", xmlNamespaceResolver);

                if (normalizeCharacterCasing)
                {
                    qso.State = Functions.NormalizeCharacterCasing(qso.State);
                }

                // FixState receives the DXCC and the WAS state table and runs after the optional
                // case normalization.
                qso.State = Functions.FixState(qso.Dxcc, qso.State, Storage.Storage.WasStates);

                // These zones are parsed from the reply and assigned unconditionally, replacing
                // any zones taken from the countries table above; a missing or non-numeric value
                // gives 0.
                int ituzValue = 0;
                int.TryParse(Functions.GetXMLKey(root, "//ns:ituzone ", xmlNamespaceResolver), out ituzValue);
                qso.Ituz = ituzValue;

                int cqzValue = 0;
                int.TryParse(Functions.GetXMLKey(root, "//ns:cqzone", xmlNamespaceResolver), out cqzValue);
                qso.Cqz = cqzValue;

                // Grid, latitude and longitude are upper-cased and trimmed.
                qso.Gridsquare = Functions.GetXMLKey(root, "//ns:grid", xmlNamespaceResolver).ToUpper().Trim();
                qso.Lat = Functions.GetXMLKey(root, "//ns:lat", xmlNamespaceResolver).ToUpper().Trim();
                qso.Lon = Functions.GetXMLKey(root, "//ns:lon", xmlNamespaceResolver).ToUpper().Trim();

                // addressLenth records the length after the last separator, so ", " is added only
                // when the piece just appended added text. Example: addr1 "12 Main St", addr2
                // "Springfield", state "IL", zip "62701", country "USA" give "12 Main St,
                // Springfield, IL 62701, USA". With an empty addr2, the length stays at 12 and no
                // second comma is added.
                int addressLenth = 0;

                qso.Address = Functions.GetXMLKey(root, "//ns:addr1", xmlNamespaceResolver);
                if (qso.Address.Length > addressLenth) { qso.Address += ", "; addressLenth = qso.Address.Length; }

                qso.Address = qso.Address + Functions.GetXMLKey(root, "//ns:addr2", xmlNamespaceResolver);
                if (qso.Address.Length > addressLenth) { qso.Address += ", "; addressLenth = qso.Address.Length; }

                // The state is read again raw from the reply, without normalization or FixState,
                // and is followed by a space rather than a comma.
                string stateToAdd = Functions.GetXMLKey(root, "//ns:state", xmlNamespaceResolver);
                if (!String.IsNullOrEmpty(stateToAdd))
                {
                    qso.Address += stateToAdd + " ";
                    addressLenth = qso.Address.Length;
                }

                qso.Address = qso.Address + Functions.GetXMLKey(root, "//ns:zip", xmlNamespaceResolver);
                if (qso.Address.Length > addressLenth) { qso.Address += ", "; addressLenth = qso.Address.Length; }

                // The country ends the address with no separator after it; normalization is then
                // applied to the whole joined string.
                qso.Address = qso.Address + Functions.GetXMLKey(root, "//ns:country", xmlNamespaceResolver);
                if (normalizeCharacterCasing)
                {
                    qso.Address = Functions.NormalizeCharacterCasing(qso.Address);
                }

                // QTH is the same addr2 element used as the second part of the address.
                qso.Qth = Functions.GetXMLKey(root, "//ns:addr2", xmlNamespaceResolver);
                if (normalizeCharacterCasing)
                {
                    qso.Qth = Functions.NormalizeCharacterCasing(qso.Qth);
                }

                qso.Email = Functions.GetXMLKey(root, "//ns:email", xmlNamespaceResolver);
                qso.Iota = Functions.GetXMLKey(root, "//ns:iota", xmlNamespaceResolver);

                qso.HomepageUrl = Functions.GetXMLKey(root, "//ns:www", xmlNamespaceResolver);

                qso.QslVia = Functions.GetXMLKey(root, "//ns:qslmgr", xmlNamespaceResolver);

                // The external manager lookup runs only when a source URL is given and uses the
                // callsign passed to Search.
                if (!string.IsNullOrEmpty(ExternalManagerSourceUrl))
                {
                    string sourceName = string.Empty;
                    int sourceId = 0;
                    string sourceLink = string.Empty;
                    QslManagerManagement manager = new QslManagerManagement();
                    if (manager.GetManager(callsign, ExternalManagerSourceUrl, out sourceName, out sourceId, out sourceLink))
                    {
                        // The external manager reference is appended in the form " (name link-id)"
                        // after whatever qslmgr supplied.
                        qso.QslVia += " (" + sourceName + " " + sourceLink + "-" + sourceId.ToString() + ")";
                    }
                }

                // Only the literal value "1" sets these flags; any other value leaves them at the
                // QSO's default.
                if (Functions.GetXMLKey(root, "//ns:lotw", xmlNamespaceResolver) == "1")
                {
                    qso.LotwUser = true;
                }

                if (Functions.GetXMLKey(root, "//ns:eqsl", xmlNamespaceResolver) == "1")
                {
                    qso.EqslUser = true;
                }

                if (Functions.GetXMLKey(root, "//ns:mqsl", xmlNamespaceResolver) == "1")
                {
                    qso.QslUser = true;
                }
                // The whole reply is logged at Trace level.
                LogWriter.Write(root.InnerXml.ToString(), LogWriter.Log4OmLogLevel.Trace);

                LogWriter.Write("QrzComManagement::Search->Success", LogWriter.Log4OmLogLevel.Info);

                return qso;
            }
            catch (Exception ex)
            {
                // Any exception from the request or the mapping ends here and becomes an error QSO
                // carrying the exception message.
                LogWriter.Write("QrzComManagement::Search->Error", ex);
                qso.ErrorMessage = ex.Message;
                qso.IsError = true;
                return qso;
            }
            #endregion
        }
        #endregion

        #region QsoUpdate
        /// <summary>
        /// Fills only the empty fields of inputQSO from a lookup and returns that same instance.
        /// Unusable callsigns and lookup errors return it unchanged, while unexpected exceptions
        /// are logged and rethrown.
        /// </summary>
        public static QSO UpdateQSO(QSO inputQSO, string staticUrl, string QRZSearchNamespace, string? ExternalManagerSourceUrl = null)
        {
            LogWriter.Write("QrzComManagement::UpdateQSO", LogWriter.Log4OmLogLevel.Info);

            try
            {
                var tempCallsign = string.Empty;
                bool ignoreStationInformation = false;

                // ExtractCallsign yields the callsign used for the lookup plus a club value. A
                // non-empty club sets ignoreStationInformation, which stops grid, IOTA, county,
                // state, latitude and longitude from being copied.
                if (SharedFunctionsManagement.ExtractCallsign(inputQSO.Call, out tempCallsign, out string club))
                {
                    if (tempCallsign.Length == 0)
                    {
                        LogWriter.Write("QrzComManagement::UpdateQSO->Invalid callsign:" + tempCallsign, LogWriter.Log4OmLogLevel.Info);
                        return inputQSO;
                    }

                    if (!string.IsNullOrEmpty(club))
                    {
                        LogWriter.Write("QrzComManagement::UpdateQSO->Club information available", LogWriter.Log4OmLogLevel.Debug);
                        ignoreStationInformation = true;
                    }
                }
                else
                {
                    LogWriter.Write("QrzComManagement::UpdateQSO->Invalid callsign:" + tempCallsign, LogWriter.Log4OmLogLevel.Info);
                    return inputQSO;
                }

                // The lookup uses the extracted callsign, not the full inputQSO.Call.
                var qso = Search(tempCallsign, staticUrl, QRZSearchNamespace, ExternalManagerSourceUrl);

                if (qso.IsError)
                {
                    LogWriter.Write("QrzComManagement::UpdateQSO->QrzQso.IsError", LogWriter.Log4OmLogLevel.Info);
                    return inputQSO;
                }

                // Each block copies a value only when the input field is empty and the lookup
                // value is not, so existing data is never overwritten. Address, QTH, name and QSL
                // via are copied even when club information is present.
                if (string.IsNullOrEmpty(inputQSO.Address) && (!string.IsNullOrEmpty(qso.Address)))
                {
                    LogWriter.Write("QrzComManagement::UpdateQSO->Added address " + inputQSO.Address + ">" + qso.Address, LogWriter.Log4OmLogLevel.Debug);
                    inputQSO.Address = qso.Address;
                }

                if (string.IsNullOrEmpty(inputQSO.Qth) && (!string.IsNullOrEmpty(qso.Qth)))
                {
                    LogWriter.Write("QrzComManagement::UpdateQSO->Added QTH " + inputQSO.Qth + ">" + qso.Qth, LogWriter.Log4OmLogLevel.Debug);
                    inputQSO.Qth = qso.Qth;
                }

                if (string.IsNullOrEmpty(inputQSO.Gridsquare))
                {
                    if ((!ignoreStationInformation)
                        && (!string.IsNullOrEmpty(qso.Gridsquare)))
                    {
                        LogWriter.Write("QrzComManagement::UpdateQSO->Added grid locator " + inputQSO.Gridsquare + ">" + qso.Gridsquare, LogWriter.Log4OmLogLevel.Debug);
                        inputQSO.Gridsquare = qso.Gridsquare;
                    }

                }

                if (string.IsNullOrEmpty(inputQSO.Iota) && (!ignoreStationInformation) && (!string.IsNullOrEmpty(qso.Iota)))
                {
                    LogWriter.Write("QrzComManagement::UpdateQSO->Added IOTA " + inputQSO.Iota + ">" + qso.Iota, LogWriter.Log4OmLogLevel.Debug);
                    inputQSO.Iota = qso.Iota;
                }

                if (string.IsNullOrEmpty(inputQSO.Name) && (!string.IsNullOrEmpty(qso.Name)))
                {
                    LogWriter.Write("QrzComManagement::UpdateQSO->Added name " + inputQSO.Name + ">" + qso.Name, LogWriter.Log4OmLogLevel.Debug);
                    inputQSO.Name = qso.Name;
                }

                if (string.IsNullOrEmpty(inputQSO.Cnty) && (!ignoreStationInformation) && (!string.IsNullOrEmpty(qso.Cnty)))
                {
                    LogWriter.Write("QrzComManagement::UpdateQSO->Added Cnty " + inputQSO.Cnty + ">" + qso.Cnty, LogWriter.Log4OmLogLevel.Debug);
                    inputQSO.Cnty = qso.Cnty;
                }

                if (string.IsNullOrEmpty(inputQSO.State) && (!ignoreStationInformation) && (!string.IsNullOrEmpty(qso.State)))
                {
                    LogWriter.Write("QrzComManagement::UpdateQSO->Added state " + inputQSO.State + ">" + qso.State, LogWriter.Log4OmLogLevel.Debug);
                    // The state goes through FixState again, this time with the input's DXCC,
                    // which still holds its value from before the lookup because Dxcc is assigned
                    // further down.
                    inputQSO.State = Functions.FixState(inputQSO.Dxcc, qso.State, Storage.Storage.WasStates);
                }

                if (string.IsNullOrEmpty(inputQSO.Lat) && (!ignoreStationInformation) && (!string.IsNullOrEmpty(qso.Lat)))
                {
                    LogWriter.Write("QrzComManagement::UpdateQSO->Added latitude " + inputQSO.Lat + ">" + qso.Lat, LogWriter.Log4OmLogLevel.Debug);
                    inputQSO.Lat = qso.Lat;
                }

                if (string.IsNullOrEmpty(inputQSO.Lon) && (!ignoreStationInformation) && (!string.IsNullOrEmpty(qso.Lon)))
                {
                    LogWriter.Write("QrzComManagement::UpdateQSO->Added longitude " + inputQSO.Lon + ">" + qso.Lon, LogWriter.Log4OmLogLevel.Debug);
                    inputQSO.Lon = qso.Lon;
                }

                if (string.IsNullOrEmpty(inputQSO.QslVia) && (!string.IsNullOrEmpty(qso.QslVia)))
                {
                    LogWriter.Write("QrzComManagement::UpdateQSO->Added Qsl via " + inputQSO.QslVia + ">" + qso.QslVia, LogWriter.Log4OmLogLevel.Debug);
                    inputQSO.QslVia = qso.QslVia;

                    if (!string.IsNullOrEmpty(ExternalManagerSourceUrl))
                    {
                        string sourceName = string.Empty;
                        int sourceId = 0;
                        string sourceLink = string.Empty;
                        QslManagerManagement manager = new QslManagerManagement();
                        if (manager.GetManager(inputQSO.Call, ExternalManagerSourceUrl, out sourceName, out sourceId, out sourceLink))
                        {
                            inputQSO.QslVia += " (" + sourceName + " " + sourceLink + "-" + sourceId.ToString() + ")";
                            LogWriter.Write("QrzComManagement::UpdateQSO->Added external manager reference" + inputQSO.QslVia, LogWriter.Log4OmLogLevel.Debug);
                        }

                    }
                }

                // With club information, country, DXCC, zones and continent keep their input
                // values. Otherwise they are overwritten from the lookup even when already set.
                // Both paths then call GetExternalInformation with the input's call and date.
                if (ignoreStationInformation)
                {
                    SharedFunctionsManagement.GetExternalInformation(inputQSO, inputQSO.Call, inputQSO.QsoDate, true, true, true, true);
                }
                else
                {
                    inputQSO.Country = qso.Country;
                    inputQSO.Dxcc = qso.Dxcc;
                    inputQSO.Ituz = qso.Ituz;
                    inputQSO.Cqz = qso.Cqz;
                    inputQSO.Cont = qso.Cont;
                    SharedFunctionsManagement.GetExternalInformation(inputQSO, inputQSO.Call, inputQSO.QsoDate, true, true, true, true);
                }

                LogWriter.Write("QrzComManagement::UpdateQSO->Success", LogWriter.Log4OmLogLevel.Info);

                return inputQSO;
            }
            catch (Exception ex)
            {
                LogWriter.Write("QrzComManagement::UpdateQSO->Error", ex);
                // A bare throw rethrows the same exception with its original stack trace, so
                // callers see the failure after it has been logged.
                throw;
            }
        }

        #endregion

    }
    #endregion
}
