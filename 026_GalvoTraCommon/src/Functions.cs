using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using IniParser;
using IniParser.Model;

namespace GalvoTra.Common
{
    /// <summary>
    /// Helpers shared by all assemblies: date and time text of the log (ADIF form yyyyMMdd and
    /// HHmm[ss]), xml, bits, lists, callsigns and locators.
    /// </summary>
    public static class Functions
    {
        #region Date and time

        /// <summary>
        /// yyyyMMdd -> yyyy-MM-dd; any other text is returned unchanged.
        /// </summary>
        public static string ConvertDate(this string date)
        {
            string d = (date ?? string.Empty).Trim();
            if (d.Length == 8 && d.All(char.IsDigit))
                return d.Substring(0, 4) + "-" + d.Substring(4, 2) + "-" + d.Substring(6, 2);
            return d;
        }

        /// <summary>
        /// HHmmss -> HH:mm:ss and HHmm -> HH:mm; any other text is returned unchanged.
        /// </summary>
        public static string ConvertTime(string time)
        {
            string t = (time ?? string.Empty).Trim();
            if (!t.All(char.IsDigit))
                return t;
            if (t.Length == 6)
                return t.Substring(0, 2) + ":" + t.Substring(2, 2) + ":" + t.Substring(4, 2);
            if (t.Length == 4)
                return t.Substring(0, 2) + ":" + t.Substring(2, 2);
            return t;
        }

        /// <summary>
        /// HHmm or HHmmss -> HH:mm:ss.
        /// </summary>
        public static string ConvertTimeLong(string time)
        {
            string t = (time ?? string.Empty).Trim();
            if (t.Length == 4 && t.All(char.IsDigit))
                t += "00";
            return ConvertTime(t);
        }

        /// <summary>
        /// HHmm or HHmmss -> HH:mm.
        /// </summary>
        public static string ConvertTimeShort(string time)
        {
            string t = (time ?? string.Empty).Trim();
            if (t.Length >= 4 && t.All(char.IsDigit))
                return t.Substring(0, 2) + ":" + t.Substring(2, 2);
            return t;
        }

        /// <summary>
        /// Date and time of the log as one text: yyyyMMdd, yyyyMMddHHmm or yyyyMMddHHmmss (UTC).
        /// Text that is none of these is parsed as a general date; DateTime.MinValue when it
        /// cannot be read.
        /// </summary>
        public static DateTime ConvertDateTime(this string dateTime)
        {
            string d = (dateTime ?? string.Empty).Trim();
            DateTime result;
            if (DateTime.TryParseExact(d, new[] { "yyyyMMddHHmmss", "yyyyMMddHHmm", "yyyyMMdd" }, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out result))
                return result;
            if (DateTime.TryParse(d, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out result))
                return result;
            return DateTime.MinValue;
        }

        public static DateTime ConvertDateTime(string dateTime, string format)
        {
            return DateTime.ParseExact((dateTime ?? string.Empty).Trim(), format, CultureInfo.InvariantCulture);
        }

        #endregion

        #region Numbers and bits

        public static bool IsNumeric(string value)
        {
            double number;
            return double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out number);
        }

        public static bool IsBitSet(int value, int bit)
        {
            return (value & (1 << bit)) != 0;
        }

        public static int SetBit(int value, int bit)
        {
            return value | (1 << bit);
        }

        public static int UnsetBit(int value, int bit)
        {
            return value & ~(1 << bit);
        }

        public static int ToggleBit(int value, int bit, bool set)
        {
            return set ? SetBit(value, bit) : UnsetBit(value, bit);
        }

        /// <summary>
        /// Degrees to radians.
        /// </summary>
        public static double dtr(double degrees)
        {
            return degrees * Math.PI / 180.0;
        }

        /// <summary>
        /// Radians to degrees.
        /// </summary>
        public static double rtd(double radians)
        {
            return radians * 180.0 / Math.PI;
        }

        /// <summary>
        /// Brings an angle into 0..360 degrees.
        /// </summary>
        public static double fixangle(double angle)
        {
            return angle - 360.0 * Math.Floor(angle / 360.0);
        }

        #endregion

        #region Strings and lists

        public static List<string> StringToList(this string value, char separator)
        {
            if (string.IsNullOrEmpty(value))
                return new List<string>();
            return value.Split(separator).Select(s => s.Trim()).Where(s => s.Length > 0).ToList();
        }

        public static string ListToString(this List<string> list, char separator)
        {
            if (list == null)
                return string.Empty;
            return string.Join(separator.ToString(), list);
        }

        /// <summary>
        /// "key1@value1;key2@value2" -> dictionary; an item without a value separator gets an
        /// empty value, a repeated key keeps its last value.
        /// </summary>
        public static Dictionary<string, string> StringToDict(string value, char itemSeparator, char valueSeparator)
        {
            var result = new Dictionary<string, string>();
            foreach (string item in StringToList(value, itemSeparator))
            {
                int pos = item.IndexOf(valueSeparator);
                if (pos < 0)
                    result[item] = string.Empty;
                else
                    result[item.Substring(0, pos)] = item.Substring(pos + 1);
            }
            return result;
        }

        /// <summary>
        /// True when both lists hold the same items in the same order.
        /// </summary>
        public static bool CompareList(List<string> first, List<string> second)
        {
            if (first == null || second == null)
                return first == second;
            return first.SequenceEqual(second);
        }

        public static string TruncateString(string value, int maxLength)
        {
            if (string.IsNullOrEmpty(value) || value.Length <= maxLength)
                return value ?? string.Empty;
            return value.Substring(0, maxLength);
        }

        public static string Base64ToString(string value)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(value));
        }

        /// <summary>
        /// "JOHN SMITH" -> "John Smith".
        /// </summary>
        public static string NormalizeCharacterCasing(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            return CultureInfo.InvariantCulture.TextInfo.ToTitleCase(value.ToLowerInvariant());
        }

        /// <summary>
        /// Lines of a text file, without empty lines; an empty list when the file is missing.
        /// </summary>
        public static List<string> loadTxtDataIntoList(string fileName)
        {
            if (!File.Exists(fileName))
                return new List<string>();
            return File.ReadAllLines(fileName).Select(l => l.Trim()).Where(l => l.Length > 0).ToList();
        }

        public static string[] loadTxtDataIntoArray(string fileName)
        {
            return loadTxtDataIntoList(fileName).ToArray();
        }

        #endregion

        #region Callsigns, modes, states and locators

        private static readonly string[] PortableSuffixes = { "P", "M", "MM", "AM", "QRP", "QRPP", "A", "LH" };

        /// <summary>
        /// Simplifies a callsign for country and station lookups, without the country list:
        /// portable suffixes (/P, /M, /QRP, /digit ...) are dropped and a prefix the station works
        /// under is put in front ("G4ABC/EA8/P" -> "EA8/G4ABC"); prefix gets that prefix alone
        /// ("EA8"), the shorter of the two parts. Returns false when the station's own part holds
        /// no callsign (it needs a letter and a digit).
        /// </summary>
        public static bool SimplifiedExtractCallsign(string value, out string callsign, out string prefix)
        {
            callsign = string.Empty;
            prefix = string.Empty;
            var parts = (value ?? string.Empty).Trim().ToUpperInvariant().Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)
                .Where(p => !PortableSuffixes.Contains(p) && !(p.Length == 1 && char.IsDigit(p[0])))
                .ToList();
            if (parts.Count == 0)
                return false;
            string own = parts.OrderByDescending(p => p.Length).First();
            callsign = own;
            if (parts.Count > 1)
            {
                prefix = parts.First(p => !ReferenceEquals(p, own));
                callsign = prefix + "/" + own;
            }
            return Regex.IsMatch(own, "^[A-Z0-9]*[0-9][A-Z0-9]*$") && own.Any(char.IsLetter);
        }

        public static bool SimplifiedExtractCallsign(string value, out string callsign)
        {
            string prefix;
            return SimplifiedExtractCallsign(value, out callsign, out prefix);
        }

        /// <summary>
        /// Modes of imported QSOs in the form the log keeps: upper case, sideband phone as SSB.
        /// </summary>
        public static string FixModeToInternal(string mode)
        {
            string m = (mode ?? string.Empty).Trim().ToUpperInvariant();
            if (m == "USB" || m == "LSB")
                return "SSB";
            return m;
        }

        /// <summary>
        /// For the USA, Alaska and Hawaii (DXCC 291, 6, 110) a state written as its name is
        /// turned into its code from the states table (code -> name); other states are trimmed
        /// and upper-cased there. Other countries keep the state as given.
        /// </summary>
        public static string FixState(string dxcc, string state, Dictionary<string, string> states)
        {
            if (string.IsNullOrEmpty(state))
                return state;
            string d = (dxcc ?? string.Empty).Trim();
            if (d != "291" && d != "6" && d != "110")
                return state;
            string s = state.Trim();
            if (states != null)
            {
                foreach (var item in states)
                {
                    if (string.Equals(item.Value.Trim(), s, StringComparison.OrdinalIgnoreCase))
                        return item.Key;
                }
            }
            return s.ToUpperInvariant();
        }

        /// <summary>
        /// A Maidenhead locator of 2, 4, 6 or 8 characters: field A-R, square 0-9, subsquare A-X,
        /// extended square 0-9 (letters in either case).
        /// </summary>
        public static bool ValidateMaidenHead(string locator)
        {
            if (string.IsNullOrEmpty(locator))
                return false;
            return Regex.IsMatch(locator, "^[A-R]{2}([0-9]{2}([A-X]{2}([0-9]{2})?)?)?$", RegexOptions.IgnoreCase);
        }

        #endregion

        #region Xml

        /// <summary>
        /// Inner text of the node found by the path (with the namespace manager's prefixes);
        /// a path without prefix also finds a namespaced element by its local name. Empty when
        /// nothing is found.
        /// </summary>
        public static string GetXMLKey(XmlNode node, string key, XmlNamespaceManager nsMgr)
        {
            if (node == null)
                return string.Empty;
            XmlNode found = nsMgr == null ? node.SelectSingleNode(key) : node.SelectSingleNode(key, nsMgr);
            if (found == null && !key.Contains(":") && !key.Contains("/"))
                found = node.SelectSingleNode("descendant::*[local-name()='" + key + "']");
            return found == null ? string.Empty : found.InnerText;
        }

        public static string GetXMLKey(XmlNode node, string key)
        {
            return GetXMLKey(node, key, null);
        }

        public static string GetXMLAttrib(XmlNode node, string attribute, string defaultValue)
        {
            XmlAttribute attr = node?.Attributes?[attribute];
            return attr == null ? defaultValue : attr.Value;
        }

        /// <summary>
        /// First descendant element of that (local) name, or null.
        /// </summary>
        public static XmlNode GetXmlNode(XmlNode node, string name)
        {
            return node?.SelectSingleNode("descendant-or-self::*[local-name()='" + name + "']");
        }

        public static XmlDocument GetDataFromUrl(string url, int timeoutSeconds)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Timeout = timeoutSeconds * 1000;
            request.ReadWriteTimeout = timeoutSeconds * 1000;
            using (var response = request.GetResponse())
            using (var stream = response.GetResponseStream())
            {
                var document = new XmlDocument();
                document.Load(stream);
                return document;
            }
        }

        #endregion

        #region System

        public static bool IsAdministrator()
        {
            using (var identity = WindowsIdentity.GetCurrent())
            {
                return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
            }
        }

        public static bool IsOnScreen(System.Drawing.Point point)
        {
            return Screen.AllScreens.Any(s => s.WorkingArea.Contains(point));
        }

        /// <summary>
        /// Writes the program's status (folders, ports, connections) to the status INI file that
        /// other programs read, in the status folder (Storage.StatusPath, with trailing separator).
        /// </summary>
        public static void WriteStatusInfo(IniData statusInfo, string path)
        {
            if (!string.IsNullOrEmpty(path))
                Directory.CreateDirectory(path);
            new FileIniDataParser().WriteFile(path + "GalvoTraStatus.ini", statusInfo);
        }

        #endregion
    }
}
