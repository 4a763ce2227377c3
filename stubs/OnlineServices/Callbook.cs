// Part of the stand-in for the online services (see Server.cs): the callbooks HamQTH, QRZ.com and
// QRZCQ (log in for a session key, look a callsign up in XML, the station's web page) and the QSL
// manager directory, answered from the records of callbook.xml. Own code.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

namespace OnlineServices
{
    public sealed partial class Server
    {
        /// <summary>Session keys of the callbooks: key to service.</summary>
        private readonly Dictionary<string, string> sessions = new Dictionary<string, string>();

        private void HandleCallbook(HttpListenerContext context, string lower, string path, NameValueCollection form)
        {
            // The XML namespace of each callbook is its address on this server.
            string site = "http://" + context.Request.Url.Authority;
            if (lower == "/hamqth/xml.php")
                HamQth(context, form, site + "/hamqth");
            else if (lower == "/qrz/xml/current/")
                QrzCom(context, form, site + "/qrz");
            else if (lower.StartsWith("/qrzcq/xml/"))
                // The login's fields are in the path: read it as sent, before its escapes are undone.
                QrzCq(context, context.Request.RawUrl.Split('?')[0].Substring("/qrzcq/xml/".Length), form, site + "/qrzcq");
            else if (lower == "/qslmanager/")
                QslManager(context, form);
            else if (lower == "/hamqth/qso_realtime.php")
                HamQthUpload(context, form);
            else if (lower == "/qrz/logbook/api")
                QrzLogbook(context, form);
            else
                StationPage(context, path.Substring(path.LastIndexOf('/') + 1));
        }

        /// <summary>
        /// Keys made here never expire and no logout removes them. The HamQTH and QRZ.com services
        /// themselves let a session lapse after a while, and then the client must log in again.
        /// </summary>
        private string NewSession(string service)
        {
            string key = Guid.NewGuid().ToString("N");
            lock (sync)
                sessions[key] = service;
            return key;
        }

        private bool ValidSession(string service, string key)
        {
            string owner;
            lock (sync)
                return key != null && sessions.TryGetValue(key, out owner) && owner == service;
        }

        private static string Field(Dictionary<string, string> station, string name)
        {
            string value;
            return station != null && station.TryGetValue(name, out value) ? value : string.Empty;
        }

        private static void ReplyXml(HttpListenerContext context, XElement root)
        {
            Reply(context, 200, "text/xml", new XDocument(new XDeclaration("1.0", "utf-8", null), root).Declaration + "\r\n" + root);
        }

        /// <summary>
        /// HamQTH: ?u=user&amp;p=password gives a session id; ?id=session&amp;callsign=call the record.
        /// </summary>
        private void HamQth(HttpListenerContext context, NameValueCollection form, string ns)
        {
            XNamespace h = ns;
            XElement session;
            XElement search = null;
            if (form["u"] != null)
            {
                session = Login("hamqth", form["u"], form["p"]) != null
                    ? new XElement(h + "session", new XElement(h + "session_id", NewSession("hamqth")))
                    : new XElement(h + "session", new XElement(h + "error", "Wrong user name or password"));
            }
            else if (!ValidSession("hamqth", form["id"]))
                session = new XElement(h + "session", new XElement(h + "error", "Invalid session id"));
            else
            {
                Dictionary<string, string> s;
                Callbook.TryGetValue(form["callsign"] ?? string.Empty, out s);
                session = s == null ? new XElement(h + "session", new XElement(h + "error", "Callsign not found")) : null;
                // HamQTH itself puts the country's name in country and the DXCC number in adif.
                // The record built below has no adif element and gives the number in country.
                if (s != null)
                {
                    // "country" carries the DXCC entity number, which the logbook reads as the QSO's DXCC.
                    search = new XElement(h + "search",
                        new XElement(h + "callsign", Field(s, "call").ToLowerInvariant()), new XElement(h + "nick", Field(s, "fname")),
                        new XElement(h + "qth", Field(s, "city")), new XElement(h + "country", Field(s, "dxcc")),
                        new XElement(h + "adr_country", Field(s, "country")), new XElement(h + "county", Field(s, "county")),
                        new XElement(h + "us_state", Field(s, "state")), new XElement(h + "latitude", Field(s, "lat")),
                        new XElement(h + "longitude", Field(s, "lon")), new XElement(h + "continent", Field(s, "cont")),
                        new XElement(h + "itu", Field(s, "itu")), new XElement(h + "cq", Field(s, "cq")), new XElement(h + "grid", Field(s, "grid")),
                        new XElement(h + "adr_name", Field(s, "fname") + " " + Field(s, "name")), new XElement(h + "adr_street1", Field(s, "street")),
                        new XElement(h + "adr_city", Field(s, "city")), new XElement(h + "adr_zip", Field(s, "zip")),
                        new XElement(h + "email", Field(s, "email")), new XElement(h + "iota", Field(s, "iota")),
                        new XElement(h + "web", Field(s, "web")), new XElement(h + "qsl_via", Field(s, "qslvia")));
                }
            }
            ReplyXml(context, new XElement(h + "HamQTH", new XAttribute("version", "2.8"), session, search));
        }

        /// <summary>
        /// QRZ.com: ?username=&amp;password= gives a session key; ?s=key&amp;callsign=call the record.
        /// </summary>
        private void QrzCom(HttpListenerContext context, NameValueCollection form, string ns)
        {
            XNamespace q = ns;
            XElement callsign = null;
            string error = null;
            string key = null;
            if (form["username"] != null)
            {
                if (Login("qrz", form["username"], form["password"]) != null)
                    key = NewSession("qrz");
                else
                    error = "Username/password incorrect";
            }
            else if (!ValidSession("qrz", form["s"]))
                error = "Invalid session key";
            else
            {
                key = form["s"];
                Dictionary<string, string> s;
                if (!Callbook.TryGetValue(form["callsign"] ?? string.Empty, out s))
                    error = "Not found: " + form["callsign"];
                else
                {
                    callsign = new XElement(q + "Callsign",
                        new XElement(q + "Call", Field(s, "call")), new XElement(q + "fname", Field(s, "fname")), new XElement(q + "name", Field(s, "name")),
                        new XElement(q + "addr1", Field(s, "street")), new XElement(q + "addr2", Field(s, "city")), new XElement(q + "state", Field(s, "state")),
                        new XElement(q + "zip", Field(s, "zip")), new XElement(q + "country", Field(s, "country")), new XElement(q + "dxcc", Field(s, "dxcc")),
                        new XElement(q + "county", Field(s, "county")), new XElement(q + "grid", Field(s, "grid")), new XElement(q + "lat", Field(s, "lat")),
                        new XElement(q + "lon", Field(s, "lon")), new XElement(q + "cqzone", Field(s, "cq")), new XElement(q + "ituzone", Field(s, "itu")),
                        new XElement(q + "iota", Field(s, "iota")), new XElement(q + "email", Field(s, "email")), new XElement(q + "www", Field(s, "web")),
                        new XElement(q + "qslmgr", Field(s, "qslvia")), new XElement(q + "mqsl", YesOne(Field(s, "mqsl"))), new XElement(q + "lotw", YesOne(Field(s, "lotw"))), new XElement(q + "eqsl", YesOne(Field(s, "eqsl"))));
                }
            }
            var session = new XElement(q + "Session", key == null ? null : new XElement(q + "Key", key), error == null ? null : new XElement(q + "Error", error));
            ReplyXml(context, new XElement(q + "QRZDatabase", new XAttribute("version", "1.34"), callsign, session));
        }

        private static string YesOne(string yes)
        {
            return yes == "Y" ? "1" : "0";
        }

        /// <summary>
        /// QRZCQ: xml/username=..&amp;password=..&amp;agent=.. gives a session key; xml/key.xml?callsign=call the record.
        /// </summary>
        private void QrzCq(HttpListenerContext context, string request, NameValueCollection form, string ns)
        {
            XNamespace q = ns;
            XElement callsign = null;
            string error = null;
            string key = null;
            if (request.StartsWith("username=", StringComparison.OrdinalIgnoreCase))
            {
                var login = new NameValueCollection(StringComparer.OrdinalIgnoreCase);
                AddFields(login, request);
                if (Login("qrzcq", login["username"], login["password"]) != null)
                    key = NewSession("qrzcq");
                else
                    error = "Wrong username or password";
            }
            else if (!request.EndsWith(".xml") || !ValidSession("qrzcq", request.Substring(0, request.Length - 4)))
                error = "Invalid session";
            else
            {
                key = request.Substring(0, request.Length - 4);
                Dictionary<string, string> s;
                if (!Callbook.TryGetValue(form["callsign"] ?? string.Empty, out s))
                    error = "Callsign not found";
                else
                {
                    callsign = new XElement(q + "Callsign",
                        new XElement(q + "call", Field(s, "call")), new XElement(q + "fname", Field(s, "fname")), new XElement(q + "name", Field(s, "name")),
                        new XElement(q + "addr1", Field(s, "street")), new XElement(q + "addr2", Field(s, "city")), new XElement(q + "state", Field(s, "state")),
                        new XElement(q + "zip", Field(s, "zip")), new XElement(q + "country", Field(s, "country")), new XElement(q + "county", Field(s, "county")),
                        new XElement(q + "dxcc", Field(s, "dxcc")), new XElement(q + "locator", Field(s, "grid")), new XElement(q + "latitude", Field(s, "lat")),
                        new XElement(q + "longitude", Field(s, "lon")), new XElement(q + "cqzone", Field(s, "cq")), new XElement(q + "ituzone", Field(s, "itu")),
                        new XElement(q + "iota", Field(s, "iota")), new XElement(q + "manager", Field(s, "manager")),
                        new XElement(q + "qsldirect", Field(s, "mqsl")), new XElement(q + "bureau", Field(s, "bureau")),
                        new XElement(q + "eqsl", Field(s, "eqsl")), new XElement(q + "lotw", Field(s, "lotw")), new XElement(q + "mqsl", Field(s, "mqsl")));
                }
            }
            var session = new XElement(q + "Session", key == null ? null : new XElement(q + "Key", key), error == null ? null : new XElement(q + "Error", error));
            ReplyXml(context, new XElement(q + "QRZCQDatabase", callsign, session));
        }

        /// <summary>
        /// QSL manager directory: ?call=CALL&amp;licensee=OWNCALL&amp;auth=MD5(CALL+OWNCALL+yyyy-MM-dd+"broker")
        /// answers "manager|since|note" for a station that has a manager.
        /// </summary>
        private void QslManager(HttpListenerContext context, NameValueCollection form)
        {
            string call = (form["call"] ?? string.Empty).Trim().ToUpperInvariant();
            string licensee = (form["licensee"] ?? string.Empty).Trim().ToUpperInvariant();
            bool signed = false;
            for (int days = 0; days <= 1; days++)
                signed |= string.Equals(form["auth"], Md5(call + licensee + DateTime.UtcNow.AddDays(-days).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "broker"), StringComparison.OrdinalIgnoreCase);
            Dictionary<string, string> s;
            if (!signed)
                Reply(context, 403, "text/plain", "ERROR: bad authentication");
            else if (!Callbook.TryGetValue(call, out s) || Field(s, "manager").Length == 0)
                Reply(context, 200, "text/plain", "NOT FOUND");
            else
                Reply(context, 200, "text/plain", Field(s, "manager") + "|" + Field(s, "managersince") + "|" + Field(s, "managernote"));
        }

        private static string Md5(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                var hex = new StringBuilder();
                foreach (byte b in md5.ComputeHash(Encoding.ASCII.GetBytes(text)))
                    hex.Append(b.ToString("X2", CultureInfo.InvariantCulture));
                return hex.ToString();
            }
        }

        /// <summary>
        /// The station's web page on a callbook: its record as a table.
        /// </summary>
        private void StationPage(HttpListenerContext context, string call)
        {
            Dictionary<string, string> s;
            if (!Callbook.TryGetValue(Uri.UnescapeDataString(call), out s))
            {
                Reply(context, 404, "text/html", "<html><body><h1>" + WebUtility.HtmlEncode(call) + "</h1><p>Callsign not found</p></body></html>");
                return;
            }
            // The services' own station pages are full profile pages. This page is only a heading
            // and a table, with one row per field of the record in the record's order. Only the
            // values are HTML-encoded, not the field names or the title.
            var page = new StringBuilder("<html><head><title>" + Field(s, "call") + "</title></head><body><h1>" + Field(s, "call") + "</h1><table>");
            foreach (var field in s)
                page.Append("<tr><td>" + field.Key + "</td><td>" + WebUtility.HtmlEncode(field.Value) + "</td></tr>");
            Reply(context, 200, "text/html", page.Append("</table></body></html>").ToString());
        }
    }
}
