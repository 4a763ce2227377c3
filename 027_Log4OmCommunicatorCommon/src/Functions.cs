using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using IniParser;
using IniParser.Model;

namespace Log4OmCommunicator.Common
{
    public static class Functions
    {
        private const string StatusFileName = Constants.Program + "Status.ini";

        /// <summary>
        /// The element itself when it has this name, else its first descendant element of that
        /// name; null when there is none.
        /// </summary>
        public static XmlNode GetXmlNode(XmlElement element, string nodeName)
        {
            if (element == null)
            {
                return null;
            }
            if (element.Name == nodeName)
            {
                return element;
            }
            return element.GetElementsByTagName(nodeName)[0];
        }

        /// <summary>
        /// Trimmed text of the child element with this name (name compared without case), or an empty
        /// string when the node or the child is missing.
        /// </summary>
        public static string GetXMLKey(XmlNode node, string key)
        {
            if (node == null)
            {
                return string.Empty;
            }
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.NodeType == XmlNodeType.Element && string.Equals(child.Name, key, StringComparison.OrdinalIgnoreCase))
                {
                    return child.InnerText.Trim();
                }
            }
            return string.Empty;
        }

        public static bool IsNumeric(string value)
        {
            return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out _);
        }

        /// <summary>
        /// Reads "key{separator}value" lines of a text file into a dictionary; lines without a
        /// separator are skipped, a later key replaces an earlier one, and a missing file gives an
        /// empty dictionary.
        /// </summary>
        public static Dictionary<string, string> loadTxtDataIntoDict(string fileName, char separator)
        {
            var dictionary = new Dictionary<string, string>();
            if (!File.Exists(fileName))
            {
                LogWriter.Write("File not found: " + fileName, LogWriter.Log4OmLogLevel.Warning);
                return dictionary;
            }
            foreach (var line in File.ReadAllLines(fileName))
            {
                var index = line.IndexOf(separator);
                if (index > 0)
                {
                    dictionary[line.Substring(0, index).Trim()] = line.Substring(index + 1).Trim();
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Writes the status sections into the status file of the given folder.
        /// </summary>
        public static void WriteStatusInfo(IniData statusInfo, string statusPath)
        {
            try
            {
                if (!string.IsNullOrEmpty(statusPath))
                {
                    Directory.CreateDirectory(statusPath);
                }
                new FileIniDataParser().WriteFile(Path.Combine(statusPath, StatusFileName), statusInfo);
            }
            catch (Exception ex)
            {
                LogWriter.Write("WriteStatusInfo", ex);
            }
        }
    }
}
