/*
 * Looks up the QSL manager for a callsign by calling a web service with a daily MD5 token, and
 * splits the pipe-separated reply into manager, year and note. It returns true only for a
 * three-field reply. Any other reply, or any exception, returns false with the outputs left at
 * their empty defaults.
 */
using GalvoTra.Common;
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace GalvoTra.BL
{
    public class QslManagerManagement
    {
        public QslManagerManagement()
        {
        }

        public bool GetManager(string callsign, string url, out string manager, out int year, out string note)
        {
            // The out parameters get defaults first, so every return path, including the catch,
            // leaves them defined.
            year = 0;
            note = string.Empty;
            manager = string.Empty;

            try
            {
                MD5 md5 = MD5.Create();
                WebClient wc = new WebClient();
                wc.Headers["User-Agent"] = "GalvoTra";
                // The token hashes the trimmed upper-case callsign, the upper-case station
                // callsign, the current UTC date and a fixed suffix, so it changes from one day to
                // the next.
                byte[] hash = md5.ComputeHash(Encoding.ASCII.GetBytes(callsign.Trim().ToUpper() + GalvoTra.Storage.Storage.TheUserConfiguration.Station_callsign.ToUpper() +
                                                        DateTime.UtcNow.ToString(Constants.DateFormat) + "broker"));

                StringBuilder sb = new StringBuilder();
                // Each byte becomes two upper-case hex digits, so MD5's 16 bytes give a
                // 32-character string.
                for (int i = 0; i < hash.Length; i++) sb.Append(hash[i].ToString("X2", CultureInfo.InvariantCulture));

                // The callsign is appended directly to url, so url must carry its own parameter
                // name. The station callsign is sent here as configured, not upper-cased as it is
                // in the hash.
                string query = url + callsign.Trim().ToUpper() + "&licensee=" +
                                        GalvoTra.Storage.Storage.TheUserConfiguration.Station_callsign +
                                        "&auth=" + sb.ToString() + "&fr=GalvoTra-" + Constants.ProgramVersion;

                string s = wc.DownloadString(query);
                LogWriter.Write(query, LogWriter.Log4OmLogLevel.Verbose);
                string[] p = s.Split('|');

                // For example, "DL1ABC|2019|direct only" gives manager DL1ABC, year 2019 and note
                // "direct only". A year that does not parse stays 0, yet the call still returns
                // true.
                if (p.Count() == 3)
                {
                    int.TryParse(p[1], out year);
                    note = p[2].Trim();
                    manager = p[0].Trim();
                    return true;
                }
                else return false;
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                return false;
            }
        }
    }
}
