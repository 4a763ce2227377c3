// Part of the stand-in for the online services (see Server.cs): the online logs and QSL services.
// Uploads (HamQTH, QRZ.com logbook, HRDLog and its webcam images, ClubLog, eQSL, LoTW) are checked
// against accounts.xml and kept; eQSL's inbox and card images and LoTW's confirmations are served
// from what the other stations uploaded, LoTW's user list from who uploaded. Own code.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace OnlineServices
{
    public sealed partial class Server
    {
        /// <summary>eQSL inbox files built by DownloadInBox: id to ADIF.</summary>
        private readonly Dictionary<string, string> inboxFiles = new Dictionary<string, string>();

        private static List<AdifRecord> Records(string adif)
        {
            AdifRecord header;
            return Adif.Parse(adif ?? string.Empty, out header);
        }

        #region HamQTH, QRZ.com logbook, ClubLog

        /// <summary>
        /// HamQTH real-time upload: u (user), h (password), c (log callsign), adif (one QSO).
        /// </summary>
        private void HamQthUpload(HttpListenerContext context, NameValueCollection form)
        {
            Account account = Login("hamqth", form["u"], form["h"]);
            if (account == null || !string.Equals(account.Callsign, form["c"], StringComparison.OrdinalIgnoreCase))
            {
                Reply(context, 403, "text/plain", "Wrong user name, password or callsign");
                return;
            }
            List<AdifRecord> qsos = Records(form["adif"]);
            string missing = qsos.Count == 0 ? "CALL" : MissingField(qsos[0]);
            if (missing != null)
            {
                Reply(context, 400, "text/plain", "Missing mandatory field " + missing);
                return;
            }
            bool added;
            Store("hamqth", account.Callsign, qsos[0], out added);
            Reply(context, added ? 200 : 409, "text/plain", added ? "QSO inserted" : "QSO already exists in the log");
        }

        /// <summary>
        /// QRZ.com logbook: KEY (the logbook's API key), ADIF (the QSOs); ACTION INSERT by default.
        /// </summary>
        private void QrzLogbook(HttpListenerContext context, NameValueCollection form)
        {
            Account account = Accounts.FirstOrDefault(a => a.Service == "qrzlogbook" && a.Password == form["KEY"]);
            string action = (form["ACTION"] ?? "INSERT").ToUpperInvariant();
            if (account == null)
            {
                Reply(context, 200, "text/plain", "RESULT=AUTH&REASON=invalid api key");
                return;
            }
            List<AdifRecord> qsos = Records(form["ADIF"]);
            string missing = qsos.Count == 0 ? "CALL" : MissingField(qsos[0]);
            if (action != "INSERT" || missing != null)
            {
                Reply(context, 200, "text/plain", "RESULT=FAIL&REASON=" + (action != "INSERT" ? "unknown action" : "missing field " + missing));
                return;
            }
            bool added;
            UploadedQso upload = Store("qrzlogbook", account.Callsign, qsos[0], out added);
            Reply(context, 200, "text/plain", added ? "RESULT=OK&LOGID=" + upload.Id + "&COUNT=1" : "RESULT=FAIL&REASON=duplicate&COUNT=0");
        }

        /// <summary>
        /// ClubLog real-time upload: email, password, callsign, adif, api. Answers OK, Dupe or an
        /// error with status 400/403.
        /// </summary>
        private void ClubLogUpload(HttpListenerContext context, NameValueCollection form)
        {
            Account account = Login("clublog", form["email"], form["password"]);
            if (account == null || !string.Equals(account.Callsign, form["callsign"], StringComparison.OrdinalIgnoreCase))
            {
                Reply(context, 403, "text/plain", "Invalid login");
                return;
            }
            List<AdifRecord> qsos = Records(form["adif"]);
            string missing = qsos.Count == 0 ? "CALL" : MissingField(qsos[0]);
            if (missing != null)
            {
                Reply(context, 400, "text/plain", "Rejected: missing " + missing);
                return;
            }
            bool added;
            Store("clublog", account.Callsign, qsos[0], out added);
            Reply(context, 200, "text/plain", added ? "OK" : "Dupe");
        }

        #endregion

        #region HRDLog

        private void HandleHrdLog(HttpListenerContext context, string lower, NameValueCollection form)
        {
            if (lower == "/hrdlog/supercluster.aspx")
            {
                SuperCluster(context, form["band"]);
                return;
            }
            if (lower.StartsWith("/hrdlog/propagation"))
            {
                Reply(context, 200, "image/png", PropagationMap(form["grid"], form["bands"]));
                return;
            }
            if (lower == "/hrdlog/webcam")
            {
                Webcam(context, form);
                return;
            }
            XNamespace ns = "urn:fields";
            Account account = Login("hrdlog", form["CALLSIGN"], form["UPLOADCODE"]);
            if (account == null)
            {
                ReplyXml(context, new XElement(ns + "HRDLog", new XElement(ns + "ERROR", "Invalid callsign or upload code")));
                return;
            }
            if (lower == "/hrdlog/onair.aspx")
            {
                decimal hz;
                decimal.TryParse(form["FREQ"], NumberStyles.Any, CultureInfo.InvariantCulture, out hz);
                lock (sync)
                    onAir[account.Callsign] = new OnAirStatus { Hz = hz, Mode = form["MODE"] ?? string.Empty, Radio = form["RADIO"] ?? string.Empty, Time = DateTime.UtcNow };
                ReplyXml(context, new XElement(ns + "HRDLog", new XElement(ns + "ONAIR", "OK")));
                return;
            }
            List<AdifRecord> qsos = Records(form["ADIFDATA"]);
            string missing = qsos.Count == 0 ? "CALL" : MissingField(qsos[0]);
            string answer = form["ADIF"] == null ? "ACCEPTED" : "UPDATED";
            if (missing != null)
            {
                ReplyXml(context, new XElement(ns + "HRDLog", new XElement(ns + answer, "FAILED"), new XElement(ns + "ERROR", "Missing field " + missing)));
                return;
            }
            UploadedQso upload;
            if (form["ADIF"] == null)
            {
                bool added;
                upload = Store("hrdlog", account.Callsign, qsos[0], out added);
                if (!added)
                {
                    ReplyXml(context, new XElement(ns + "HRDLog", new XElement(ns + answer, "FAILED"), new XElement(ns + "ERROR", "Duplicate QSO")));
                    return;
                }
            }
            else
            {
                // A change names the QSO as first sent (call, date, time) and carries its new fields.
                List<AdifRecord> previous = Records(form["ADIF"]);
                lock (sync)
                {
                    upload = previous.Count == 0 ? null : Logs["hrdlog"].FirstOrDefault(u => u.Owner == account.Callsign
                        && u.Record.Get("CALL").Equals(previous[0].Get("CALL"), StringComparison.OrdinalIgnoreCase)
                        && u.Record.Get("QSO_DATE") == previous[0].Get("QSO_DATE") && u.Record.Get("TIME_ON") == previous[0].Get("TIME_ON"));
                    if (upload != null)
                        upload.Record = qsos[0];
                }
                if (upload == null)
                {
                    ReplyXml(context, new XElement(ns + "HRDLog", new XElement(ns + answer, "FAILED"), new XElement(ns + "ERROR", "QSO not found")));
                    return;
                }
            }
            ReplyXml(context, new XElement(ns + "HRDLog", new XElement(ns + answer, "OK"), new XElement(ns + "LOGID", upload.Id)));
        }

        /// <summary>The latest webcam image of each station (HRDLog webcam).</summary>
        public Dictionary<string, byte[]> Webcams { get; } = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// HRDLog webcam: a post of user_callsign, user_key (the upload code), cmd=WEBCAM and bin
        /// (the JPEG in base64) keeps the image.
        /// </summary>
        private void Webcam(HttpListenerContext context, NameValueCollection form)
        {
            Account account = Login("hrdlog", form["user_callsign"], form["user_key"]);
            if (account == null || form["cmd"] != "WEBCAM")
            {
                Reply(context, 200, "text/xml", "<HRDLog><ERROR>Invalid callsign, upload code or command</ERROR></HRDLog>");
                return;
            }
            byte[] image = Convert.FromBase64String(form["bin"] ?? string.Empty);
            lock (sync)
                Webcams[account.Callsign] = image;
            Reply(context, 200, "text/xml", "<HRDLog><QSL_FILE>" + account.Callsign + ".jpg</QSL_FILE></HRDLog>");
        }

        private class OnAirStatus
        {
            public decimal Hz;
            public string Mode;
            public string Radio;
            public DateTime Time;
        }

        /// <summary>On-air statuses by station (HRDLog OnAir).</summary>
        private readonly Dictionary<string, OnAirStatus> onAir = new Dictionary<string, OnAirStatus>(StringComparer.OrdinalIgnoreCase);

        private List<KeyValuePair<string, OnAirStatus>> OnAirStations(string band)
        {
            lock (sync)
            {
                return onAir.Where(s => s.Value.Time > DateTime.UtcNow.AddMinutes(-15)
                    && (string.IsNullOrEmpty(band) || band.Equals("ALL", StringComparison.OrdinalIgnoreCase) || BandOf(s.Value.Hz / 1000m).Equals(band, StringComparison.OrdinalIgnoreCase))).ToList();
            }
        }

        /// <summary>
        /// The stations that announced themselves on the air in the last 15 minutes (on that band).
        /// </summary>
        private void SuperCluster(HttpListenerContext context, string band)
        {
            var hits = new XElement("hits");
            foreach (var station in OnAirStations(band))
            {
                Dictionary<string, string> record;
                Callbook.TryGetValue(station.Key, out record);
                hits.Add(new XElement("hit", new XElement("callsign", station.Key),
                    new XElement("elapsed", (int)(DateTime.UtcNow - station.Value.Time).TotalSeconds),
                    new XElement("frequency", station.Value.Hz.ToString(CultureInfo.InvariantCulture)),
                    new XElement("mode", station.Value.Mode), new XElement("locator", Field(record, "grid"))));
            }
            ReplyXml(context, new XElement("SuperCluster", hits));
        }

        /// <summary>
        /// A world-map overlay (equirectangular, 720x360, transparent): a line from the grid to
        /// each station on the air on the band.
        /// </summary>
        private byte[] PropagationMap(string grid, string band)
        {
            using (var map = new Bitmap(720, 360))
            using (Graphics graphics = Graphics.FromImage(map))
            using (var pen = new Pen(Color.OrangeRed, 2))
            {
                PointF? home = MapPoint(grid);
                foreach (var station in OnAirStations(band))
                {
                    Dictionary<string, string> record;
                    Callbook.TryGetValue(station.Key, out record);
                    PointF? there = MapPoint(Field(record, "grid"));
                    if (home != null && there != null)
                        graphics.DrawLine(pen, home.Value, there.Value);
                    if (there != null)
                        graphics.FillEllipse(Brushes.OrangeRed, there.Value.X - 3, there.Value.Y - 3, 6, 6);
                }
                if (home != null)
                    graphics.FillEllipse(Brushes.Blue, home.Value.X - 4, home.Value.Y - 4, 8, 8);
                using (var png = new MemoryStream())
                {
                    map.Save(png, ImageFormat.Png);
                    return png.ToArray();
                }
            }
        }

        /// <summary>
        /// The map point of a Maidenhead locator's square (first 4 characters), or null.
        /// </summary>
        private static PointF? MapPoint(string grid)
        {
            grid = (grid ?? string.Empty).ToUpperInvariant();
            if (grid.Length < 4 || grid[0] < 'A' || grid[0] > 'R' || grid[1] < 'A' || grid[1] > 'R' || !char.IsDigit(grid[2]) || !char.IsDigit(grid[3]))
                return null;
            double lon = (grid[0] - 'A') * 20 - 180 + (grid[2] - '0') * 2 + 1;
            double lat = (grid[1] - 'A') * 10 - 90 + (grid[3] - '0') + 0.5;
            return new PointF((float)((lon + 180) * 2), (float)((90 - lat) * 2));
        }

        #endregion

        #region eQSL

        private void HandleEqsl(HttpListenerContext context, string lower, NameValueCollection form)
        {
            if (lower == "/eqsl/importadif.cfm")
                EqslImport(context, form["ADIFData"]);
            else if (lower.StartsWith("/eqsl/downloadedfiles/"))
            {
                string adif;
                lock (sync)
                    inboxFiles.TryGetValue(Path.GetFileNameWithoutExtension(lower), out adif);
                Reply(context, adif == null ? 404 : 200, "text/plain", adif ?? "File not found");
            }
            else if (lower.StartsWith("/eqsl/cards/"))
            {
                long id;
                long.TryParse(Path.GetFileNameWithoutExtension(lower), out id);
                UploadedQso card = Uploads("eqsl").FirstOrDefault(u => u.Id == id);
                if (card == null)
                    Reply(context, 404, "text/plain", "No such card");
                else
                    Reply(context, 200, "image/png", CardImage(card));
            }
            else
            {
                Account account = Login("eqsl", form["UserName"], form["Password"]);
                if (account == null)
                    Reply(context, 200, "text/html", "<HTML><BODY>Error: No such Username/Password found</BODY></HTML>");
                else if (lower == "/eqsl/downloadinbox.cfm")
                    EqslInbox(context, account, form);
                else if (lower == "/eqsl/displayeqsl.cfm")
                    EqslCard(context, account, form);
                else
                    Reply(context, 404, "text/plain", "Not found");
            }
        }

        /// <summary>
        /// eQSL upload: ADIFData holds EQSL_USER and EQSL_PSWD (header or record) and the QSOs.
        /// Answers an HTML page, one result line a QSO between BODY tags, lines split by BR.
        /// </summary>
        private void EqslImport(HttpListenerContext context, string adifData)
        {
            AdifRecord header;
            List<AdifRecord> records = Adif.Parse(adifData ?? string.Empty, out header);
            string user = header.Get("EQSL_USER");
            string password = header.Get("EQSL_PSWD");
            foreach (AdifRecord record in records.Where(r => r.ContainsKey("EQSL_USER")))
            {
                user = record.Get("EQSL_USER");
                password = record.Get("EQSL_PSWD");
            }
            var lines = new List<string>();
            Account account = Login("eqsl", user, password);
            if (user.Length == 0)
                lines.Add("Error: No EQSL_USER field in the ADIF data");
            else if (account == null)
                lines.Add("Error: No match on EQSL_USER/EQSL_PSWD");
            else
            {
                int added = 0;
                var qsos = records.Where(r => MissingField(r) != "CALL").ToList();
                foreach (AdifRecord qso in qsos)
                {
                    string missing = MissingField(qso);
                    string what = "From: " + account.Callsign + " To: " + qso.Get("CALL").ToUpperInvariant() + " Date: " + qso.Get("QSO_DATE") + " Time: "
                        + Minute(qso) + " Band: " + Band(qso).ToUpperInvariant() + " Mode: " + qso.Get("MODE").ToUpperInvariant() + ".";
                    bool isNew = false;
                    if (missing == null)
                        Store("eqsl", account.Callsign, qso, out isNew);
                    added += isNew ? 1 : 0;
                    lines.Add(missing != null ? "Error: Missing " + missing + " " + what : isNew ? "Information: " + what : "Warning: Duplicate " + what);
                }
                if (qsos.Count == 0)
                    lines.Add("Error: No QSO records in the ADIF data");
                lines.Insert(0, "Result: " + added + " out of " + qsos.Count + " records added");
            }
            Reply(context, 200, "text/html", "<HTML><HEAD><TITLE>eQSL ADIF upload</TITLE></HEAD>\n<BODY>\n<CENTER><BR>\n" + string.Join("<BR>\n", lines) + "<BR>\n</CENTER></BODY></HTML>");
        }

        /// <summary>
        /// The user's inbox: the QSOs that other stations uploaded with the user's callsign, since
        /// RcvdSince (yyyyMMddHHmm, received) or with the QSO date from StartDate to EndDate
        /// (MM/dd/yyyy). The page links the ADIF file built for it.
        /// </summary>
        private void EqslInbox(HttpListenerContext context, Account account, NameValueCollection form)
        {
            DateTime since = DateTime.MinValue, from = DateTime.MinValue, to = DateTime.MaxValue, parsed;
            if (DateTime.TryParseExact(form["RcvdSince"] ?? string.Empty, "yyyyMMddHHmm", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out parsed))
                since = parsed;
            if (DateTime.TryParseExact(form["StartDate"] ?? string.Empty, "MM/dd/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out parsed))
                from = parsed;
            if (DateTime.TryParseExact(form["EndDate"] ?? string.Empty, "MM/dd/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out parsed))
                to = parsed.AddDays(1);
            var inbox = new List<AdifRecord>();
            foreach (UploadedQso card in Uploads("eqsl").Where(u => u.Record.Get("CALL").Equals(account.Callsign, StringComparison.OrdinalIgnoreCase) && u.Received >= since))
            {
                DateTime? time = QsoTime(card.Record);
                if (time == null || time < from || time >= to)
                    continue;
                var record = new AdifRecord
                {
                    ["CALL"] = card.Owner, ["QSO_DATE"] = card.Record.Get("QSO_DATE"), ["TIME_ON"] = Minute(card.Record),
                    ["BAND"] = Band(card.Record), ["MODE"] = card.Record.Get("MODE"), ["RST_SENT"] = card.Record.Get("RST_SENT"),
                    ["QSL_SENT"] = "Y", ["QSL_SENT_VIA"] = "E", ["QSLMSG"] = card.Record.Get("QSLMSG"),
                    ["GRIDSQUARE"] = card.Record.Get("MY_GRIDSQUARE")
                };
                inbox.Add(record);
            }
            string id = Guid.NewGuid().ToString("N");
            lock (sync)
                inboxFiles[id] = Adif.Write(inbox, "OnlineServices eQSL inbox");
            Reply(context, 200, "text/html", "<HTML><BODY>Your ADIF log file has been built: " + inbox.Count + " records.<BR>"
                + "<A HREF=\"downloadedfiles/" + id + ".adi\">.ADI file</A></BODY></HTML>");
        }

        /// <summary>
        /// The card that CallsignFrom sent to the user for the QSO of that band, mode and minute:
        /// a page with the card's image.
        /// </summary>
        private void EqslCard(HttpListenerContext context, Account account, NameValueCollection form)
        {
            string date = form["QSOYear"] + (form["QSOMonth"] ?? string.Empty).PadLeft(2, '0') + (form["QSODay"] ?? string.Empty).PadLeft(2, '0');
            string minute = (form["QSOHour"] ?? string.Empty).PadLeft(2, '0') + (form["QSOMinute"] ?? string.Empty).PadLeft(2, '0');
            UploadedQso card = Uploads("eqsl").FirstOrDefault(u => u.Owner.Equals(form["CallsignFrom"], StringComparison.OrdinalIgnoreCase)
                && u.Record.Get("CALL").Equals(account.Callsign, StringComparison.OrdinalIgnoreCase) && Band(u.Record).Equals(form["QSOBand"], StringComparison.OrdinalIgnoreCase)
                && u.Record.Get("MODE").Equals(form["QSOMode"], StringComparison.OrdinalIgnoreCase) && u.Record.Get("QSO_DATE") == date && Minute(u.Record) == minute);
            Reply(context, 200, "text/html", card == null ? "<HTML><BODY>Error: No such eQSL</BODY></HTML>"
                : "<HTML><BODY><CENTER><img src=\"cards/" + card.Id + ".png\" alt=\"eQSL\"></CENTER></BODY></HTML>");
        }

        /// <summary>
        /// Draws a plain light-yellow card that carries only the QSO's text, unlike eQSL, which
        /// shows the card design chosen by the sending station.
        /// </summary>
        private static byte[] CardImage(UploadedQso card)
        {
            using (var image = new Bitmap(400, 250))
            using (Graphics graphics = Graphics.FromImage(image))
            using (var font = new Font(FontFamily.GenericSansSerif, 14))
            {
                graphics.Clear(Color.LightYellow);
                string text = card.Owner + "\nto " + card.Record.Get("CALL") + "\n" + card.Record.Get("QSO_DATE") + " " + Minute(card.Record) + " UTC\n"
                    + Band(card.Record) + " " + card.Record.Get("MODE") + " " + card.Record.Get("RST_SENT") + "\n" + card.Record.Get("QSLMSG");
                graphics.DrawString(text, font, Brushes.Black, 20, 20);
                using (var png = new MemoryStream())
                {
                    image.Save(png, ImageFormat.Png);
                    return png.ToArray();
                }
            }
        }

        #endregion

        #region LoTW

        private void HandleLotw(HttpListenerContext context, string lower, NameValueCollection form)
        {
            if (lower == "/lotw/upload")
                LotwUpload(context);
            else if (lower == "/lotw/lotwreport.adi")
                LotwReport(context, form);
            else if (lower == "/lotw/lotw-user-activity.csv")
                Reply(context, 200, "text/csv", LotwUsers());
            else
                Reply(context, 404, "text/plain", "Not found");
        }

        /// <summary>
        /// A signed log (.tq8: gzip of an ADIF whose header names the station callsign) posted as
        /// the form's file. Answers a page whose result follows "Transmission:".
        /// </summary>
        private void LotwUpload(HttpListenerContext context)
        {
            string result;
            string status = "Rejected";
            try
            {
                byte[] signed = MultipartFile(context.Request);
                string text;
                // Only unzips the upload and reads its ADIF. No signature or certificate is
                // checked. LoTW itself verifies the station certificate signatures on each QSO,
                // but here any gzip-compressed ADIF with a STATION_CALLSIGN header is accepted.
                using (var gzip = new GZipStream(new MemoryStream(signed), CompressionMode.Decompress))
                using (var reader = new StreamReader(gzip, Encoding.UTF8))
                    text = reader.ReadToEnd();
                AdifRecord header;
                List<AdifRecord> qsos = Adif.Parse(text, out header);
                string station = header.Get("STATION_CALLSIGN");
                int added = 0;
                foreach (AdifRecord qso in qsos.Where(q => MissingField(q) == null))
                {
                    // The location's own fields (MY_GRIDSQUARE ...) hold for each QSO that lacks them.
                    foreach (var field in header.Where(f => f.Key.StartsWith("MY_") && !qso.ContainsKey(f.Key)))
                        qso[field.Key] = field.Value;
                    bool isNew;
                    Store("lotw", qso.Get("STATION_CALLSIGN").Length > 0 ? qso.Get("STATION_CALLSIGN") : station, qso, out isNew);
                    added += isNew ? 1 : 0;
                }
                if (station.Length == 0 || qsos.Count == 0)
                    result = " the file holds no signed QSOs";
                else
                {
                    status = "Accepted";
                    result = " " + added + " new QSOs of " + qsos.Count + " from " + station;
                }
            }
            catch (Exception ex)
            {
                result = " the file can't be read (" + ex.Message + ")";
            }
            Reply(context, 200, "text/html", "<html><body><h1>Log upload</h1>\r\n<p>Result:" + result + "</p><hr />\r\nTransmission: " + status + "<hr />\r\n</body></html>");
        }

        /// <summary>
        /// The content of the file part of a multipart/form-data post.
        /// </summary>
        private static byte[] MultipartFile(HttpListenerRequest request)
        {
            byte[] body;
            using (var copy = new MemoryStream())
            {
                request.InputStream.CopyTo(copy);
                body = copy.ToArray();
            }
            string boundary = "--" + request.ContentType.Substring(request.ContentType.IndexOf("boundary=") + 9).Trim('"');
            string latin = Encoding.GetEncoding("iso-8859-1").GetString(body);
            int part = latin.IndexOf("filename=");
            int start = latin.IndexOf("\r\n\r\n", part) + 4;
            int end = latin.IndexOf("\r\n" + boundary, start);
            return body.Skip(start).Take(end - start).ToArray();
        }

        /// <summary>
        /// The user's QSOs (login, password; qso_owncall, else the account's callsign) that the
        /// worked station confirmed by its own upload, confirmed since qso_qslsince (yyyy-MM-dd);
        /// with qso_qsl other than "yes", all the user's QSOs.
        /// </summary>
        private void LotwReport(HttpListenerContext context, NameValueCollection form)
        {
            Account account = Login("lotw", form["login"], form["password"]);
            if (account == null)
            {
                Reply(context, 403, "text/plain", "Username/password incorrect");
                return;
            }
            string owncall = string.IsNullOrEmpty(form["qso_owncall"]) ? account.Callsign : form["qso_owncall"].ToUpperInvariant();
            DateTime since = DateTime.MinValue, parsed;
            if (DateTime.TryParseExact(form["qso_qslsince"] ?? string.Empty, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out parsed))
                since = parsed;
            bool onlyConfirmed = string.Equals(form["qso_qsl"], "yes", StringComparison.OrdinalIgnoreCase);
            var report = new List<AdifRecord>();
            foreach (UploadedQso upload in Uploads("lotw").Where(u => u.Owner == owncall))
            {
                UploadedQso other = Confirmation("lotw", upload);
                DateTime confirmed = other == null ? DateTime.MinValue : (other.Received > upload.Received ? other.Received : upload.Received);
                if (onlyConfirmed && (other == null || confirmed < since))
                    continue;
                var record = new AdifRecord
                {
                    ["CALL"] = upload.Record.Get("CALL").ToUpperInvariant(), ["BAND"] = Band(upload.Record), ["MODE"] = upload.Record.Get("MODE"),
                    ["QSO_DATE"] = upload.Record.Get("QSO_DATE"), ["TIME_ON"] = upload.Record.Get("TIME_ON"), ["STATION_CALLSIGN"] = owncall,
                    ["QSL_RCVD"] = other == null ? "N" : "Y"
                };
                if (other != null)
                {
                    record["QSLRDATE"] = confirmed.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
                    foreach (var field in new[] { ("MY_GRIDSQUARE", "GRIDSQUARE"), ("MY_CQ_ZONE", "CQZ"), ("MY_ITU_ZONE", "ITUZ"), ("MY_STATE", "STATE"), ("MY_CNTY", "CNTY"), ("MY_DXCC", "DXCC") })
                    {
                        if (other.Record.Get(field.Item1).Length > 0)
                            record[field.Item2] = other.Record.Get(field.Item1);
                    }
                }
                report.Add(record);
            }
            Reply(context, 200, "text/plain", Adif.Write(report, "OnlineServices LoTW"));
        }

        /// <summary>
        /// "CALL,yyyy-MM-dd HH:mm:ss" a line: the last upload of each station, after the list of
        /// the data folder (lotw/lotw-user-activity.csv) for the stations that didn't upload here.
        /// </summary>
        private string LotwUsers()
        {
            var users = new Dictionary<string, DateTime>(StringComparer.OrdinalIgnoreCase);
            // LoTW publishes its own list of all its users, but this stub builds the list from a
            // local data file and then overwrites or adds any station that uploaded here with its
            // latest upload time.
            foreach (string line in File.ReadAllLines(DataFile("lotw/lotw-user-activity.csv")))
            {
                string[] values = line.Split(',');
                DateTime last;
                if (values.Length >= 2 && DateTime.TryParseExact(values[1], "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out last))
                    users[values[0]] = last;
            }
            foreach (UploadedQso upload in Uploads("lotw"))
            {
                DateTime last;
                if (!users.TryGetValue(upload.Owner, out last) || last < upload.Received)
                    users[upload.Owner] = upload.Received;
            }
            return string.Concat(users.Select(u => u.Key + "," + u.Value.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "\n"));
        }

        #endregion
    }
}
