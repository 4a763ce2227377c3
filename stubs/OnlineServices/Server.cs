// Stand-in for the online services that the logbook program calls (they can't be reached here):
// the callbooks HamQTH, QRZ.com and QRZCQ and the QSL manager directory, the online logs and QSL
// services eQSL, LoTW, HRDLog, ClubLog, HamQTH and the QRZ.com logbook, HRDLog's on-air status,
// its webcam upload (which the notifier program calls), SuperCluster and propagation map, and the download sites of the reference data (countries,
// IOTA, ClubLog, special callsign lists, LoTW users, awards, BRATAVEX, solar data). One HTTP
// listener (default http://localhost:8089/) and one FTP listener (default port 8021). Callsign
// records and accounts come from its data folder; uploads are kept and served back; reference
// files are served from the data folder. Own code, written from the logbook's callers.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml.Linq;

namespace OnlineServices
{
    /// <summary>
    /// One account of a service (accounts.xml).
    /// </summary>
    public class Account
    {
        public string Service;
        public string User;
        public string Password;
        public string Callsign;
    }

    /// <summary>
    /// One QSO uploaded to a service: who uploaded it, when, and its ADIF fields.
    /// </summary>
    public class UploadedQso
    {
        public long Id;
        public string Owner;
        public DateTime Received;
        public AdifRecord Record;
    }

    public sealed partial class Server : IDisposable
    {
        private readonly object sync = new object();
        private readonly HttpListener listener = new HttpListener();
        private Thread httpThread;
        private long lastId;

        /// <summary>Reference files, accounts.xml and callbook.xml.</summary>
        public string DataFolder { get; }

        /// <summary>Where files stored over FTP go (read back over FTP too).</summary>
        public string FtpFolder { get; }

        public int HttpPort { get; }
        public int FtpPort { get; }

        public List<Account> Accounts { get; } = new List<Account>();

        /// <summary>The callsign records: field name to value, by callsign.</summary>
        public Dictionary<string, Dictionary<string, string>> Callbook { get; } = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Uploaded QSOs by service (eqsl, lotw, hrdlog, clublog, hamqth, qrzlogbook).</summary>
        public Dictionary<string, List<UploadedQso>> Logs { get; } = new Dictionary<string, List<UploadedQso>>();

        public Server(string dataFolder, int httpPort = 8089, int ftpPort = 8021, string ftpFolder = null)
        {
            DataFolder = Path.GetFullPath(dataFolder);
            FtpFolder = Path.GetFullPath(ftpFolder ?? Path.Combine(DataFolder, "ftp"));
            HttpPort = httpPort;
            FtpPort = ftpPort;
            foreach (XElement account in XDocument.Load(Path.Combine(DataFolder, "accounts.xml")).Root.Elements("account"))
            {
                Accounts.Add(new Account
                {
                    Service = (string)account.Attribute("service"), User = (string)account.Attribute("user"),
                    Password = (string)account.Attribute("password"), Callsign = (string)account.Attribute("callsign")
                });
            }
            foreach (XElement station in XDocument.Load(Path.Combine(DataFolder, "callbook.xml")).Root.Elements("station"))
                Callbook[(string)station.Element("call")] = station.Elements().ToDictionary(e => e.Name.LocalName, e => e.Value.Trim());
            foreach (string service in new[] { "eqsl", "lotw", "hrdlog", "clublog", "hamqth", "qrzlogbook" })
                Logs[service] = new List<UploadedQso>();
        }

        public void Start()
        {
            listener.Prefixes.Add("http://localhost:" + HttpPort + "/");
            listener.Prefixes.Add("http://127.0.0.1:" + HttpPort + "/");
            listener.Start();
            httpThread = new Thread(Listen) { IsBackground = true, Name = "OnlineServices HTTP" };
            httpThread.Start();
            StartFtp();
        }

        public void Stop()
        {
            StopFtp();
            try
            {
                listener.Stop();
                listener.Close();
            }
            catch (ObjectDisposedException)
            {
            }
        }

        public void Dispose()
        {
            Stop();
        }

        private void Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            try
            {
                string path = context.Request.Url.AbsolutePath;
                string lower = path.ToLowerInvariant();
                NameValueCollection form = ReadForm(context.Request);
                if (lower == "/")
                    Reply(context, 200, "text/plain", "Stand-in online services");
                else if (lower.StartsWith("/hamqth/") || lower.StartsWith("/qrz/") || lower.StartsWith("/qrzcq/") || lower.StartsWith("/qslmanager/"))
                    HandleCallbook(context, lower, path, form);
                else if (lower.StartsWith("/eqsl/"))
                    HandleEqsl(context, lower, form);
                else if (lower.StartsWith("/lotw/"))
                    HandleLotw(context, lower, form);
                else if (lower.StartsWith("/hrdlog/"))
                    HandleHrdLog(context, lower, form);
                else if (lower == "/clublog/realtime.php")
                    ClubLogUpload(context, form);
                else if (lower == "/clublog/cty.php")
                    Reply(context, 200, "application/x-gzip", Gzip(File.ReadAllBytes(DataFile("clublog/cty.xml"))));
                else if (lower == "/clublog/mostwanted.php")
                    Reply(context, 200, "application/json", File.ReadAllBytes(DataFile("clublog/mostwanted.json")));
                else
                    ServeFile(context, path);
            }
            catch (Exception ex)
            {
                try
                {
                    Reply(context, 500, "text/plain", ex.Message);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// A reference file of the data folder; "name.gz" is the gzip of "name".
        /// </summary>
        private void ServeFile(HttpListenerContext context, string path)
        {
            string file = DataFile(path.TrimStart('/'));
            if (File.Exists(file))
                Reply(context, 200, ContentType(file), File.ReadAllBytes(file));
            else if (file.EndsWith(".gz") && File.Exists(file.Substring(0, file.Length - 3)))
                Reply(context, 200, "application/x-gzip", Gzip(File.ReadAllBytes(file.Substring(0, file.Length - 3))));
            else
                Reply(context, 404, "text/plain", "Not found: " + path);
        }

        /// <summary>
        /// A path below the data folder (none outside it).
        /// </summary>
        public string DataFile(string relative)
        {
            string file = Path.GetFullPath(Path.Combine(DataFolder, Uri.UnescapeDataString(relative)));
            if (!file.StartsWith(DataFolder + Path.DirectorySeparatorChar))
                throw new UnauthorizedAccessException(relative);
            return file;
        }

        private static string ContentType(string file)
        {
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".xml": return "text/xml";
                case ".json": return "application/json";
                case ".png": return "image/png";
                default: return "text/plain";
            }
        }

        public static byte[] Gzip(byte[] data)
        {
            using (var packed = new MemoryStream())
            {
                using (var gzip = new GZipStream(packed, CompressionMode.Compress))
                    gzip.Write(data, 0, data.Length);
                return packed.ToArray();
            }
        }

        /// <summary>
        /// The query and, for a form post, the body's fields. Some callers post their ADIF
        /// unencoded, so a field runs up to the next "&amp;name=".
        /// </summary>
        private static NameValueCollection ReadForm(HttpListenerRequest request)
        {
            var form = new NameValueCollection(StringComparer.OrdinalIgnoreCase);
            AddFields(form, request.Url.Query.TrimStart('?'));
            if (request.HasEntityBody && (request.ContentType ?? string.Empty).StartsWith("application/x-www-form-urlencoded"))
            {
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    AddFields(form, reader.ReadToEnd());
            }
            return form;
        }

        private static void AddFields(NameValueCollection form, string text)
        {
            foreach (string pair in System.Text.RegularExpressions.Regex.Split(text, "&(?=[A-Za-z_]+=)"))
            {
                int equals = pair.IndexOf('=');
                if (equals > 0)
                    form[pair.Substring(0, equals)] = HttpUtility.UrlDecode(pair.Substring(equals + 1));
            }
        }

        public static void Reply(HttpListenerContext context, int status, string contentType, string text)
        {
            Reply(context, status, contentType + "; charset=utf-8", Encoding.UTF8.GetBytes(text));
        }

        public static void Reply(HttpListenerContext context, int status, string contentType, byte[] body)
        {
            context.Response.KeepAlive = false;
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.OutputStream.Close();
        }

        /// <summary>
        /// The account of that service with this user (any case) and password, or null.
        /// </summary>
        public Account Login(string service, string user, string password)
        {
            return Accounts.FirstOrDefault(a => a.Service == service && string.Equals(a.User, (user ?? string.Empty).Trim(), StringComparison.OrdinalIgnoreCase) && a.Password == password);
        }

        /// <summary>
        /// Stores the QSO unless the owner already has one with the same call, band, mode, date and
        /// minute; returns the stored (new or earlier) upload and whether it is new.
        /// </summary>
        public UploadedQso Store(string service, string owner, AdifRecord record, out bool added)
        {
            lock (sync)
            {
                UploadedQso earlier = Logs[service].FirstOrDefault(u => u.Owner == owner.ToUpperInvariant() && SameQso(u.Record, record));
                added = earlier == null;
                if (earlier != null)
                    return earlier;
                var upload = new UploadedQso { Id = ++lastId, Owner = owner.ToUpperInvariant(), Received = DateTime.UtcNow, Record = record };
                Logs[service].Add(upload);
                return upload;
            }
        }

        public List<UploadedQso> Uploads(string service)
        {
            lock (sync)
                return Logs[service].ToList();
        }

        private static bool SameQso(AdifRecord a, AdifRecord b)
        {
            return a.Get("CALL").Equals(b.Get("CALL"), StringComparison.OrdinalIgnoreCase) && Band(a).Equals(Band(b), StringComparison.OrdinalIgnoreCase)
                && a.Get("MODE").Equals(b.Get("MODE"), StringComparison.OrdinalIgnoreCase) && a.Get("QSO_DATE") == b.Get("QSO_DATE")
                && Minute(a) == Minute(b);
        }

        private static string Minute(AdifRecord record)
        {
            string time = record.Get("TIME_ON");
            return time.Length >= 4 ? time.Substring(0, 4) : time;
        }

        /// <summary>
        /// The QSO's band, from BAND or else from FREQ (MHz).
        /// </summary>
        public static string Band(AdifRecord record)
        {
            if (record.Get("BAND").Length > 0)
                return record.Get("BAND");
            decimal mhz;
            return decimal.TryParse(record.Get("FREQ"), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out mhz) ? BandOf(mhz * 1000m) : string.Empty;
        }

        private static readonly (string Band, decimal From, decimal To)[] Bands =
        {
            ("160m", 1800, 2000), ("80m", 3500, 4000), ("60m", 5250, 5450), ("40m", 7000, 7300), ("30m", 10100, 10150),
            ("20m", 14000, 14350), ("17m", 18068, 18168), ("15m", 21000, 21450), ("12m", 24890, 24990), ("10m", 28000, 29700),
            ("6m", 50000, 54000), ("2m", 144000, 148000), ("70cm", 420000, 450000)
        };

        /// <summary>
        /// The amateur band of a frequency in kHz, or empty.
        /// </summary>
        public static string BandOf(decimal khz)
        {
            foreach (var band in Bands)
            {
                if (khz >= band.From && khz <= band.To)
                    return band.Band;
            }
            return string.Empty;
        }

        /// <summary>
        /// The QSO time of a record (QSO_DATE yyyyMMdd, TIME_ON HHmm[ss]), or null.
        /// </summary>
        public static DateTime? QsoTime(AdifRecord record)
        {
            DateTime time;
            string text = record.Get("QSO_DATE") + (record.Get("TIME_ON") + "0000").Substring(0, 4);
            return DateTime.TryParseExact(text, "yyyyMMddHHmm", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeUniversal | System.Globalization.DateTimeStyles.AdjustToUniversal, out time) ? time : (DateTime?)null;
        }

        /// <summary>
        /// The other station's upload that confirms this one: the worked station uploaded a QSO
        /// with the owner on the same band and mode within 30 minutes.
        /// </summary>
        public UploadedQso Confirmation(string service, UploadedQso upload)
        {
            DateTime? time = QsoTime(upload.Record);
            return Uploads(service).FirstOrDefault(other => other.Owner.Equals(upload.Record.Get("CALL"), StringComparison.OrdinalIgnoreCase)
                && other.Record.Get("CALL").Equals(upload.Owner, StringComparison.OrdinalIgnoreCase)
                && Band(other.Record).Equals(Band(upload.Record), StringComparison.OrdinalIgnoreCase)
                && other.Record.Get("MODE").Equals(upload.Record.Get("MODE"), StringComparison.OrdinalIgnoreCase)
                && time != null && QsoTime(other.Record) != null && Math.Abs((QsoTime(other.Record).Value - time.Value).TotalMinutes) <= 30);
        }

        /// <summary>
        /// The missing one of the fields a QSO must have, or null.
        /// </summary>
        public static string MissingField(AdifRecord record)
        {
            foreach (string field in new[] { "CALL", "QSO_DATE", "TIME_ON", "MODE" })
            {
                if (record.Get(field).Length == 0)
                    return field;
            }
            return Band(record).Length == 0 ? "BAND" : null;
        }
    }
}
