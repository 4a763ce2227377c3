/*
 * Looks up a callsign on an XML web service and turns the reply into a QSO, either in the
 * background or by a direct call. SearchQrzCQCallsign starts a BackgroundWorker whose work step
 * calls Search with the three static settings and whose completion step hands the QSO to
 * Storage.CallsignLookup. Search goes through SearchExtended, which calls Login when the stored
 * session id is empty, sends the query, and retries once after a session error. The session id
 * lives in the shared user configuration, so Login writes it and every later query reads it.
 * UpdateQSO runs a lookup on the base callsign and copies the results into the empty fields of an
 * existing QSO.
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
    /// <summary>
    /// All members are static, so every caller and the worker thread share the same settings fields
    /// and the same session id in Storage.Storage.TheUserConfiguration.
    /// </summary>
    public static class QrzCQManagement
    {
        /// <summary>
        /// Each call to SearchQrzCQCallsign replaces this reference with a new worker. A worker
        /// that is already running keeps going and still reports through QrzSearchCompleted.
        /// </summary>
        private static BackgroundWorker bgWorker;

        /// <summary>
        /// QrzSearch reads these settings on the worker thread when the work runs, not when
        /// SearchQrzCQCallsign is called. They must be set before a background search starts.
        /// </summary>
        public static string QRZSearchLink = string.Empty;
        public static string QRZSearchNamespace = string.Empty;
        /// <summary>
        /// When this is left empty, SearchExtended skips the external QSL manager lookup.
        /// </summary>
        public static string IK3QARManagerUrl = string.Empty;

        /// <summary>
        /// Run in a second thread
        /// </summary>
        /// <param name="callsign"></param>
        public static void SearchQrzCQCallsign(string callsign)
        {
            try
            {
                // Both handlers are attached before RunWorkerAsync starts the work. The callsign
                // is passed as the worker argument. If starting fails, the error is only logged
                // here, so no result reaches Storage.CallsignLookup for that call.
                bgWorker = new BackgroundWorker();
                bgWorker.DoWork += QrzSearch;
                bgWorker.RunWorkerCompleted += QrzSearchCompleted;
                bgWorker.RunWorkerAsync(callsign);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Event that work after SearchQrzCQCallsign
        /// BackgroundWorker
        /// </summary>
        private static void QrzSearchCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Update memory and use functions registered
            Storage.Storage.CallsignLookup((QSO)e.Result);
        }

        /// <summary>
        /// Here is where works the BackgroundWorker
        /// </summary>
        private static void QrzSearch(object sender, DoWorkEventArgs e)
        {
            // Any exception is replaced by a newly constructed QSO, so RunWorkerCompleted sees no
            // error and the cast in QrzSearchCompleted always receives a QSO. This includes a null
            // argument failing at ToString.
            try
            {
                e.Result = Search(e.Argument.ToString(), QRZSearchLink, QRZSearchNamespace, IK3QARManagerUrl);
            }
            catch
            {
                e.Result = new QSO();
            }
        }

        #region Search

        /// <summary>
        /// Request information about a callsign
        /// </summary>
        /// <param name="callsign"></param>
        /// <returns></returns>
        public static QSO Search(string callsign,
                                 string staticUrl,                                 
                                 string QRZSearchNamespace,
                                 string ExternalManagerSourceUrl = null)
        {
            // This public entry point always passes refresh as false. That lets SearchExtended
            // retry once with a fresh session after a session error.
            return SearchExtended(callsign,
                                  false,
                                  staticUrl,
                                  QRZSearchNamespace,
                                  ExternalManagerSourceUrl);
        }

        /// <summary>
        ///  Request information about a callsign
        /// </summary>
        /// <param name="callsign"></param>
        /// <param name="refresh"></param>
        /// <returns></returns>
        private static QSO SearchExtended(string callsign,
                                          bool refresh,
                                          string staticUrl,
                                          string QRZSearchNamespace,
                                          string ExternalManagerSourceUrl = null)
        {
            LogWriter.Write("QrzCQManagement.Search: " + callsign, LogWriter.Log4OmLogLevel.Debug);
            // This one object is returned on every path. Failures are reported through
            // ErrorMessage and IsError, not by throwing.
            QSO theQSO = new QSO();

            // Validations
            if (string.IsNullOrEmpty(callsign))
            {
                // An empty callsign returns before any login or network call is made.
                theQSO.ErrorMessage = "callsign NULL or empty";
                theQSO.IsError = true;
                return theQSO;
            }

            // Autenticate if no session found
            if (string.IsNullOrEmpty(Storage.Storage.TheUserConfiguration.QrzCQSessionId))
            {
                // Login logs its own failures and does not rethrow them. This catch therefore sees
                // only errors raised outside Login's try. After a failed login the session id
                // stays empty, and the query below is sent with it. The reply to that query then
                // goes through the error handling further down.
                try
                {
                    Login(staticUrl, QRZSearchNamespace);
                }
                catch (Exception ex)
                {
                    LogWriter.Write("Login failed!", ex);
                    theQSO.ErrorMessage = ex.Message;
                    theQSO.IsError = true;
                    return theQSO;
                }
            }

            try
            {
                // Do the query
                string httpQuery = staticUrl + "{0}.xml?callsign={1}";
                // The session id fills {0} and the callsign fills {1}. For example, a link ending
                // in a slash, session abc and callsign IK1ABC give that link followed by
                // abc.xml?callsign=IK1ABC.
                httpQuery = httpQuery.Replace("{0}", Storage.Storage.TheUserConfiguration.QrzCQSessionId).Replace("{1}", callsign).Replace("{2}", "qrz.lookup.example");
                LogWriter.Write("Query URL:" + httpQuery, LogWriter.Log4OmLogLevel.Verbose);

                // Get the result
                XmlDocument objBaseElement = Functions.GetDataFromUrl(httpQuery, 15);

                // Create the NameSpace
                XmlNamespaceManager nsMgr = new XmlNamespaceManager(objBaseElement.NameTable);
                // This binds the prefix held in Constants.QRZCQ_NAMESPACE to the namespace passed
                // in. Lookups made through nsMgr can then use that prefix on the reply's elements.
                nsMgr.AddNamespace(Constants.QRZCQ_NAMESPACE, QRZSearchNamespace);

                // Validate Base element
                XmlElement baseElement = objBaseElement.DocumentElement;
                // The root element must carry exactly the name held in QRZCQ_NAMESPACE. A missing
                // root or any other name throws, and the catch at the end turns that into an error
                // QSO.
                if ((baseElement == null) || baseElement.Name != Constants.QRZCQ_NAMESPACE)
                {
                    throw new Exception("QRZ.COM HTTP API: " + Constants.TEXT_INVALID_RESPONSE);
                }

                // Returned error?
                string sError = Functions.GetXMLKey(baseElement, Constants.QRZCQ_ELEMENT_ERROR, nsMgr);
                // A non-empty error element means the lookup failed. The session checks below
                // compare in upper case, so "Session Timeout" and "session timeout" both match.
                if (sError != string.Empty)
                {
                    LogWriter.Write("QrzCQManagement.Search: returned error " + sError, LogWriter.Log4OmLogLevel.Error);

                    // With a timed-out or invalid session, the id is cleared so that the next pass
                    // goes through Login. For example, a first call with refresh false gets
                    // "Session Timeout" and recurses with refresh true. The empty id triggers
                    // Login and the query is sent again. A second session error is then returned
                    // as an error QSO, which limits the recursion to a single retry.
                    if (sError.ToUpper().Contains("SESSION TIMEOUT") || sError.ToUpper().Contains("INVALID SESSION"))
                    {
                        // Delete the sessionId
                        Storage.Storage.TheUserConfiguration.QrzCQSessionId = string.Empty;

                        // Do this again, refreshing the sessionId
                        if (refresh == false)
                        {
                            // The retry passes every original argument through unchanged,
                            // including the external manager URL.
                            return SearchExtended(callsign, true, staticUrl, QRZSearchNamespace, ExternalManagerSourceUrl);
                        }
                        else
                        {
                            theQSO.ErrorMessage = sError;
                            theQSO.IsError = true;
                            return theQSO;
                        }
                    }
                    else
                    {
                        // Any other server error is returned as it is and keeps the stored session
                        // id.
                        theQSO.ErrorMessage = sError;
                        theQSO.IsError = true;
                        return theQSO;
                    }
                }

                // All OK... Process the data
                bool normalize = Storage.Storage.TheUserConfiguration.NormalizeCharacterCasing;
                // Each text field is read with GetXMLKey and then passed through
                // NormalizeCharacterCasing when the user configuration asks for it. The name is
                // the first-name element, a space, then the name element.
                theQSO.Call = Functions.GetXMLKey(baseElement, Constants.QRZCQ_ELEMENT_CALL, nsMgr);
                theQSO.Name = Functions.GetXMLKey(baseElement, Constants.QRZCQ_ELEMENT_FNAME, nsMgr) + " " + Functions.GetXMLKey(baseElement, Constants.QRZCQ_ELEMENT_NAME, nsMgr);
                if (normalize)
                {
                    theQSO.Name = Functions.NormalizeCharacterCasing(theQSO.Name);
                }

                theQSO.Country = Functions.GetXMLKey(baseElement, Constants.QRZCQ_ELEMENT_COUNTRY, nsMgr);
                if (normalize)
                {
                    theQSO.Country = Functions.NormalizeCharacterCasing(theQSO.Country);
                }

                // Dxcc is kept as read, without casing changes. FixState uses it together with the
                // state just below.
                theQSO.Dxcc = Functions.GetXMLKey(baseElement, Constants.QRZCQ_ELEMENT_DXCC, nsMgr);
                theQSO.Cnty = Functions.GetXMLKey(baseElement, Constants.QRZCQ_ELEMENT_COUNTY, nsMgr);
                if (normalize)
                {
                    theQSO.Cnty = Functions.NormalizeCharacterCasing(theQSO.Cnty);
                }

                // The state is read, optionally normalized, and then given to FixState with the
                // Dxcc read above and Storage.WasStates. Dxcc must therefore be filled before this
                // step.
                theQSO.State = Functions.GetXMLKey(baseElement, Constants.QRZCQ_ELEMENT_STATE, nsMgr);
                if (normalize)
                {
                    theQSO.State = Functions.NormalizeCharacterCasing(theQSO.State);
                }

                // Fix state
                theQSO.State = Functions.FixState(theQSO.Dxcc, theQSO.State, Storage.Storage.WasStates);

                // TryParse leaves 0 when the element is empty or not an integer. For example, ""
                // or "n/a" give Ituz 0, and the same holds for Cqz.
                int iTemp = 0;
                Int32.TryParse(Functions.GetXMLKey(baseElement, Constants.QRZCQ_ELEMENT_ITUZONE, nsMgr), out iTemp);
                theQSO.Ituz = iTemp;
                int cqzTemp = 0;
                Int32.TryParse(Functions.GetXMLKey(baseElement, Constants.QRZCQ_ELEMENT_CQZONE, nsMgr), out cqzTemp);
                theQSO.Cqz = cqzTemp;
                // Gridsquare, Lat and Lon are trimmed and upper-cased, so " jn61fw " becomes
                // "JN61FW".
                theQSO.Gridsquare = Functions.GetXMLKey(baseElement, Constants.QRZCQ_ELEMENT_GRIDSQUARE, nsMgr).Trim().ToUpper();
                theQSO.Lat = Functions.GetXMLKey(baseElement, Constants.QRZCQ_ELEMENT_LAT, nsMgr).Trim().ToUpper();
                theQSO.Lon = Functions.GetXMLKey(baseElement, Constants.QRZCQ_ELEMENT_LON, nsMgr).Trim().ToUpper();

                // Contact Address
                int length = 0;
                // The address is built piece by piece. length records the address length after the
                // last separator, so a separator is added only when the previous piece added text.
                // For example, addr1 "Via Roma 1", state "RM", zip "00100", addr2 "Rome" and
                // country "Italy" give "Via Roma 1, RM. 00100 Rome, Italy". With addr1 empty, the
                // address starts directly with "RM. ".
                theQSO.Address = Functions.GetXMLKey(baseElement, Constants.QRZCQ_ELEMENT_ADDR_1, nsMgr);
                if (theQSO.Address.Length != length)
                {
                    theQSO.Address += ", ";
                    length = theQSO.Address.Length;
                }

                // This reads the raw state element again. The normalized and FixState version
                // stored in theQSO.State is not used here.
                string state = Functions.GetXMLKey(baseElement, Constants.QRZCQ_ELEMENT_STATE, nsMgr);
                if (!string.IsNullOrEmpty(state))
                {                    
                    theQSO.Address += state + ". ";
                    length = theQSO.Address.Length;
                }

                theQSO.Address += Functions.GetXMLKey(baseElement, Constants.QRZCQ_ELEMENT_ZIPCODE, nsMgr);
                // The zip part gets a trailing space only if it changed the length since the last
                // separator.
                if (theQSO.Address.Length != length)
                {
                    theQSO.Address += " ";
                    length = theQSO.Address.Length;
                }

                theQSO.Address += Functions.GetXMLKey(baseElement, Constants.QRZCQ_ELEMENT_ADDR_2, nsMgr);
                if (theQSO.Address.Length != length)
                {
                    theQSO.Address += ", ";
                    length = theQSO.Address.Length;
                }

                // Country is appended last with no separator after it. Casing normalization is
                // then applied once to the whole assembled address.
                theQSO.Address += Functions.GetXMLKey(baseElement, Constants.QRZCQ_ELEMENT_COUNTRY, nsMgr);
                if (normalize)
                {
                    theQSO.Address = Functions.NormalizeCharacterCasing(theQSO.Address);
                }

                // TH QTH
                theQSO.Qth = Functions.GetXMLKey(baseElement, Constants.QRZCQ_ELEMENT_ADDR_2, nsMgr);
                // Qth takes the same ADDR_2 element used as the second address part.
                if (normalize)
                {
                    theQSO.Qth = Functions.NormalizeCharacterCasing(theQSO.Qth);
                }

                theQSO.Iota = Functions.GetXMLKey(baseElement, Constants.QRZCQ_ELEMENT_IOTA, nsMgr);
                theQSO.HomepageUrl = Functions.GetXMLKey(baseElement, Constants.QRZCQ_ELEMENT_QSL_MANAGER, nsMgr);
                // The bureau and direct values are joined by a space and trimmed. When either
                // value is empty, no stray space remains at the start or end.
                theQSO.QslVia = (Functions.GetXMLKey(baseElement, Constants.QRZCQ_ELEMENT_BUREAU, nsMgr) + " " + Functions.GetXMLKey(baseElement, Constants.QRZCQ_ELEMENT_QSL_DIRECT, nsMgr)).Trim();

                // External Qsl Manager query.
                if (!string.IsNullOrEmpty(ExternalManagerSourceUrl))
                {
                    // Find the manager
                    string qslManager = string.Empty;
                    string qslManagerUrl = string.Empty;
                    int preference = 0;

                    // Clean
                    qslManagerUrl = string.Empty;

                    // When GetManager succeeds, its id, URL and preference are appended to QslVia
                    // in parentheses. When it returns false, QslVia stays as built above.
                    QslManagerManagement qslMgr = new QslManagerManagement();
                    if (qslMgr.GetManager(callsign, ExternalManagerSourceUrl, out qslManager, out preference, out qslManagerUrl))
                    {
                        theQSO.QslVia += " (ID=" + qslManager + " " + qslManagerUrl + " PREF=" + preference.ToString() + ")";
                    }
                }

                // Only the exact string "Y" sets the flag. Any other value, including lower-case
                // "y", leaves the QSO's own value.
                string lotw = Functions.GetXMLKey(baseElement, Constants.QRZCQ_ELEMENT_LOTW, nsMgr);
                if (lotw == "Y")
                {
                    theQSO.LotwUser = true;
                }

                string eqsl = Functions.GetXMLKey(baseElement, Constants.QRZCQ_ELEMENT_EQSL, nsMgr);
                if (eqsl == "Y")
                {
                    theQSO.EqslUser = true;
                }

                string qsl = Functions.GetXMLKey(baseElement, Constants.QRZCQ_ELEMENT_MQSL, nsMgr);
                if (qsl == "Y")
                {
                    theQSO.QslUser = true;
                }

                // The whole reply is logged at Trace level before the search is reported as found.
                LogWriter.Write(baseElement.InnerXml.ToString(), LogWriter.Log4OmLogLevel.Trace);
                LogWriter.Write("QrzCQManagement.Search: found", LogWriter.Log4OmLogLevel.Debug);
            }
            catch (Exception ex)
            {
                // Network, parsing and validation failures all end here as an error QSO carrying
                // the exception message. Fields already filled before the failure stay on the
                // returned object.
                LogWriter.Write("QrzCQManagement.Search: failed", ex);
                theQSO.ErrorMessage = ex.Message;
                theQSO.IsError = true;
            }

            return theQSO;
        }

        #endregion Search

        #region Login

        /// <summary>
        /// Login QRZ
        /// </summary>
        /// <param name="staticUrl"></param>
        private static void Login(string staticUrl,
                                  string QRZSearchNamespace)
        {
            // The only output is the side effect on TheUserConfiguration.QrzCQSessionId.
            // SearchExtended learns whether the login worked by reading that value.
            LogWriter.Write("QrzCQManagement.Login: start", LogWriter.Log4OmLogLevel.Debug);

            try
            {
                // Both the user and the password must be non-blank after trimming. Otherwise the
                // exception is caught below, only logged, and the session id is left unchanged.
                if ((string.IsNullOrEmpty(Storage.Storage.TheUserConfiguration.QrzCQUser.Trim()) || string.IsNullOrEmpty(Storage.Storage.TheUserConfiguration.QrzCQPassword.Trim())))
                {
                    LogWriter.Write("QrzCQManagement.Login: QrzCQUser or QrzCPassword are null!", LogWriter.Log4OmLogLevel.Error);
                    throw new Exception("QrzCQUser or QrzCPassword are null!");
                }
                else
                {
                    // Login
                    string httpQueryLogin = staticUrl + "username={0}&password={1}&agent={2}";
                    // The credentials are URL-encoded, so characters such as & or = in a password
                    // do not split the query string.
                    httpQueryLogin = httpQueryLogin.Replace("{0}", HttpUtility.UrlEncode(Storage.Storage.TheUserConfiguration.QrzCQUser)).Replace("{1}", HttpUtility.UrlEncode(Storage.Storage.TheUserConfiguration.QrzCQPassword)).Replace("{2}", "qrz.lookup.example");

                    // Only the base link is logged here; the login URL with the encoded user and
                    // password is not.
                    LogWriter.Write("Query URL: " + staticUrl, LogWriter.Log4OmLogLevel.Verbose);

                    // Get response
                    XmlDocument objBaseElement = Functions.GetDataFromUrl(httpQueryLogin, 10);

                    // Create the NameSpace
                    XmlNamespaceManager nsMgr = new XmlNamespaceManager(objBaseElement.NameTable);
                    nsMgr.AddNamespace(Constants.QRZCQ_NAMESPACE, QRZSearchNamespace);

                    // Validate Base element
                    XmlElement baseElement = objBaseElement.DocumentElement;
                    if ((baseElement == null) || baseElement.Name != Constants.QRZCQ_NAMESPACE)
                    {
                        throw new Exception("QRZ.COM HTTP API: " + Constants.TEXT_INVALID_RESPONSE);
                    }

                    // Returned error?
                    string sessionId = Functions.GetXMLKey(baseElement, Constants.QRZCQ_ELEMENT_SESSIONID, nsMgr);
                    // A reply with no session id clears the stored id and throws, using the
                    // reply's error element text as the message. The catch below logs it.
                    if (sessionId == string.Empty)
                    {
                        Storage.Storage.TheUserConfiguration.QrzCQSessionId = string.Empty;
                        throw new Exception(Functions.GetXMLKey(baseElement, Constants.QRZCQ_ELEMENT_ERROR, nsMgr));
                    }

                    // All OK... Get the SessionId
                    Storage.Storage.TheUserConfiguration.QrzCQSessionId = sessionId;
                    LogWriter.Write("QrzCQManagement.Login: done.", LogWriter.Log4OmLogLevel.Debug);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and absorbed here. The caller sees them only as an empty
                // session id.
                LogWriter.Write("QrzCQManagement.Login: failed. ", ex);
            }
        }

        #endregion Login

        #region public QSO UpdateQSO

        /// <summary>
        /// Completes information related to a QsoBe. QRZ.com is queried in order to complete this information
        /// </summary>
        /// <param name="inputQSO"></param>
        /// <param name="staticUrl"></param>
        /// <returns></returns>
        public static QSO UpdateQSO(QSO inputQSO,
                                    string staticUrl,                                    
                                    string QRZSearchNamespace,
                                    string ExternalManagerSourceUrl = null)
        {
            // Enriches the given QSO in place from a lookup on its base callsign, then returns
            // that same instance.
            LogWriter.Write("LognOM.BL.QrzCQManagement.UpdateQSO: start", LogWriter.Log4OmLogLevel.Debug);

            try
            {
                // Extract callsign
                string theCallsign = string.Empty;
                string theExtension = string.Empty;
                bool callsignExtended = false;
                // ExtractCallsign splits the call into a base callsign and an extension. If it
                // fails, or the base is empty, the input is returned unchanged without any lookup.
                if (SharedFunctionsManagement.ExtractCallsign(inputQSO.Call, out theCallsign, out theExtension))
                {
                    if (theCallsign.Length == 0)
                    {
                        LogWriter.Write("GalvoTra.BL.QrzCQManagement.ExtractCallsign: no good callsign found! " + theCallsign, LogWriter.Log4OmLogLevel.Debug);
                        return inputQSO;
                    }

                    // A prefix or suffix sets callsignExtended. Gridsquare, Iota, county, state,
                    // Lat and Lon are then not filled from the lookup, because the lookup
                    // describes the base call.
                    if (!string.IsNullOrEmpty(theExtension))
                    {
                        LogWriter.Write("QrzCQManagement.UpdateQSO: callsign with prefix or suffix, location data not updated", LogWriter.Log4OmLogLevel.Verbose);
                        callsignExtended = true;
                    }
                }
                else
                {
                    LogWriter.Write("GalvoTra.BL.QrzCQManagement.ExtractCallsign: no good callsign found! " + theCallsign, LogWriter.Log4OmLogLevel.Debug);
                    return inputQSO;
                }

                // If not error, the update inputQsoBe
                QSO theQso = Search(theCallsign,
                                    staticUrl,
                                    QRZSearchNamespace,
                                    ExternalManagerSourceUrl);
                // A failed search, including a login or session error, leaves the input QSO
                // untouched.
                if (theQso.IsError)
                {
                    LogWriter.Write("QrzCQManagement.UpdateQSO: search failed", LogWriter.Log4OmLogLevel.Debug);
                    return inputQSO;
                }
                else
                {
                    // Update if empty

                    // Address
                    if (string.IsNullOrEmpty(inputQSO.Address) && !string.IsNullOrEmpty(theQso.Address))
                    {
                        // In these steps only fields that are empty on the input are filled, and
                        // existing values stay. Address, Qth, Name and QslVia are filled even for
                        // a callsign with an extension.
                        LogWriter.Write("QrzCQManagement.UpdateQSO Address: " + inputQSO.Address + ", new Address: " + theQso.Address, LogWriter.Log4OmLogLevel.Verbose);
                        inputQSO.Address = theQso.Address;
                    }                    

                    // QTH
                    if (string.IsNullOrEmpty(inputQSO.Qth) && !string.IsNullOrEmpty(theQso.Qth))
                    {
                        LogWriter.Write("QrzCQManagement.UpdateQSO Qth: " + inputQSO.Qth + ", new Qth: " + theQso.Qth, LogWriter.Log4OmLogLevel.Verbose);
                        inputQSO.Qth = theQso.Qth;
                    }
                                        
                    // Gridsquare
                    if (string.IsNullOrEmpty(inputQSO.Gridsquare) && !callsignExtended)
                    {
                        // QRZ information
                        if (!string.IsNullOrEmpty(theQso.Gridsquare))
                        {
                            // The gridsquare is copied only for a callsign without an extension
                            // and only when the lookup returned one.
                            LogWriter.Write("QrzCQManagement.UpdateQSO Gridsquare: " + inputQSO.Gridsquare +
                                            ", New Gridsquare: " + theQso.Gridsquare, LogWriter.Log4OmLogLevel.Verbose);

                            inputQSO.Gridsquare = theQso.Gridsquare;
                        }                       
                    }

                    // IOTA
                    if (string.IsNullOrEmpty(inputQSO.Iota) && !callsignExtended)
                    {
                        // QRZ information
                        if (!string.IsNullOrEmpty(theQso.Iota))
                        {
                            LogWriter.Write("QrzCQManagement.UpdateQSO Iota:  " + inputQSO.Iota +
                                            ", new Iota: " + theQso.Iota, LogWriter.Log4OmLogLevel.Verbose);

                            inputQSO.Iota = theQso.Iota;
                        }                       
                    }

                    // Name
                    if (string.IsNullOrEmpty(inputQSO.Name) && !string.IsNullOrEmpty(theQso.Name))
                    {
                        LogWriter.Write("QrzCQManagement.UpdateQSO Name: " + inputQSO.Name + ", new Name: " + theQso.Name, LogWriter.Log4OmLogLevel.Verbose);
                        inputQSO.Name = theQso.Name;
                    }                    

                    // Cnty
                    if (string.IsNullOrEmpty(inputQSO.Cnty) && !callsignExtended)
                    {
                        // QRZ information
                        if (!string.IsNullOrEmpty(theQso.Cnty))
                        {
                            LogWriter.Write("QrzCQManagement.UpdateQSO Cnty: " + inputQSO.Cnty +
                                            ", New Cnty: " + theQso.Cnty, LogWriter.Log4OmLogLevel.Verbose);

                            inputQSO.Cnty = theQso.Cnty;
                        }                       
                    }

                    // State
                    if (string.IsNullOrEmpty(inputQSO.State) && !callsignExtended)
                    {
                        // QRZ information
                        if (!string.IsNullOrEmpty(theQso.State))
                        {
                            LogWriter.Write("QrzCQManagement.UpdateQSO State: " + inputQSO.State +
                                            ", New State: " + theQso.State, LogWriter.Log4OmLogLevel.Verbose);
                                                        
                            // Fix State
                            inputQSO.State = Functions.FixState(inputQSO.Dxcc, theQso.State, Storage.Storage.WasStates);
                        }                       
                    }

                    // Lat
                    if (string.IsNullOrEmpty(inputQSO.Lat) && !callsignExtended)
                    {
                        // QRZ information
                        if (!string.IsNullOrEmpty(theQso.Lat))
                        {
                            LogWriter.Write("QrzCQManagement.UpdateQSO Lat:  " + inputQSO.Lat +
                                            ", new Lat: " + theQso.Lat, LogWriter.Log4OmLogLevel.Verbose);

                            inputQSO.Lat = theQso.Lat;
                        }                        
                    }

                    // Lon
                    if (string.IsNullOrEmpty(inputQSO.Lon) && !callsignExtended)
                    {
                        // QRZ information
                        if (!string.IsNullOrEmpty(theQso.Lon))
                        {
                            LogWriter.Write("QrzCQManagement.UpdateQSO Lon:  " + inputQSO.Lon +
                                            ", new Lon: " + theQso.Lon, LogWriter.Log4OmLogLevel.Verbose);

                            inputQSO.Lon = theQso.Lon;
                        }
                    }

                    // QslVia
                    if (string.IsNullOrEmpty(inputQSO.QslVia) && !string.IsNullOrEmpty(theQso.QslVia))
                    {
                        LogWriter.Write("QrzCQManagement.UpdateQSO QslVia: " + inputQSO.QslVia + ", new QslVia: " + theQso.QslVia, LogWriter.Log4OmLogLevel.Verbose);
                        inputQSO.QslVia = theQso.QslVia;

                        // This runs only when QslVia was empty and the lookup supplied one, and
                        // only for a call with an extension: Search has already added the manager
                        // of the base call, and this lookup uses the full call with extension.
                        if (!string.IsNullOrEmpty(ExternalManagerSourceUrl) && callsignExtended)
                        {
                            // Find the manager
                            string qslManager = string.Empty;
                            string qslManagerUrl = string.Empty;
                            int preference = 0;

                            // Clean
                            qslManagerUrl = string.Empty;

                            QslManagerManagement qslMgr = new QslManagerManagement();
                            // The full call, with its extension, is used here. Search has already
                            // used the base call for its own manager lookup.
                            if (qslMgr.GetManager(inputQSO.Call, ExternalManagerSourceUrl, out qslManager, out preference, out qslManagerUrl))
                            {
                                inputQSO.QslVia += " (ID=" + qslManager + " " + qslManagerUrl + " PREF=" + preference.ToString() + ")";
                                LogWriter.Write("QslManager detected [" + inputQSO.QslVia + "]", LogWriter.Log4OmLogLevel.Verbose);
                            }
                        }
                    }

                    // ITUz, CQz & Country
                    if (callsignExtended)
                    {
                        // External information
                        SharedFunctionsManagement.GetExternalInformation(inputQSO, inputQSO.Call, inputQSO.QsoDate, true, true, true, true);
                    }
                    else
                    {
                        // For a plain callsign, Country, Dxcc, zones and Cont from the lookup
                        // overwrite the input values even when these are already set.
                        // GetExternalInformation then runs with the full call and QSO date in both
                        // branches.
                        inputQSO.Country = theQso.Country;
                        inputQSO.Dxcc = theQso.Dxcc;
                        inputQSO.Ituz = theQso.Ituz;
                        inputQSO.Cqz = theQso.Cqz;
                        inputQSO.Cont = theQso.Cont;

                        // External information
                        SharedFunctionsManagement.GetExternalInformation(inputQSO, inputQSO.Call, inputQSO.QsoDate, true, true, true, true);
                    }
                }

                LogWriter.Write("inputQsoBe.QRZCQManagement.UpdateQSO end.", LogWriter.Log4OmLogLevel.Debug);
            }
            catch (Exception ex)
            {
                // Unlike Search, this method rethrows after logging. A null input QSO, for
                // example, reaches the caller as an exception.
                LogWriter.Write("QrzCQManagement.UpdateQSO: failed.", ex);
                throw;
            }

            // The returned object is the same instance that was passed in, with the fields updated
            // above.
            return inputQSO;
        }

        #endregion public QSO UpdateQSO
    }
}
