// Part of the stand-in for the online logbook, QSL and callbook services (see Program.cs): ADIF
// records as the services read and write them, "<NAME:length[:type]>value" fields, an optional
// header closed by <EOH>, records closed by <EOR>. Own code.
using System;
using System.Collections.Generic;
using System.Text;

namespace OnlineServices
{
    /// <summary>
    /// One ADIF record: field names upper-cased.
    /// </summary>
    public class AdifRecord : Dictionary<string, string>
    {
        public AdifRecord() : base(StringComparer.OrdinalIgnoreCase)
        {
        }

        public string Get(string name)
        {
            string value;
            return TryGetValue(name, out value) ? value : string.Empty;
        }
    }

    public static class Adif
    {
        /// <summary>
        /// The records of an ADIF text; the header fields (before &lt;EOH&gt;) go into header.
        /// Fields after the last &lt;EOR&gt; make a record too.
        /// </summary>
        public static List<AdifRecord> Parse(string text, out AdifRecord header)
        {
            header = new AdifRecord();
            var records = new List<AdifRecord>();
            var current = new AdifRecord();
            bool inHeader = text.IndexOf("<EOH>", StringComparison.OrdinalIgnoreCase) >= 0;
            int pos = 0;
            while ((pos = text.IndexOf('<', pos)) >= 0)
            {
                int close = text.IndexOf('>', pos);
                if (close < 0)
                    break;
                string[] tag = text.Substring(pos + 1, close - pos - 1).Split(':');
                string name = tag[0].Trim().ToUpperInvariant();
                pos = close + 1;
                if (name == "EOH")
                {
                    foreach (var field in current)
                        header[field.Key] = field.Value;
                    current = new AdifRecord();
                    inHeader = false;
                    continue;
                }
                if (name == "EOR")
                {
                    if (!inHeader && current.Count > 0)
                        records.Add(current);
                    current = new AdifRecord();
                    continue;
                }
                int length;
                if (tag.Length < 2 || !int.TryParse(tag[1], out length) || length < 0)
                    continue;
                length = Math.Min(length, text.Length - pos);
                current[name] = text.Substring(pos, length).Trim();
                pos += length;
            }
            if (!inHeader && current.Count > 0)
                records.Add(current);
            return records;
        }

        public static string Field(string name, string value)
        {
            return string.IsNullOrEmpty(value) ? string.Empty : "<" + name + ":" + value.Length + ">" + value;
        }

        /// <summary>
        /// A whole file: a header line with the program id, then one record a line.
        /// </summary>
        public static string Write(IEnumerable<AdifRecord> records, string programId)
        {
            var text = new StringBuilder();
            text.Append(Field("PROGRAMID", programId)).Append("<EOH>\r\n");
            foreach (var record in records)
            {
                foreach (var field in record)
                    text.Append(Field(field.Key, field.Value));
                text.Append("<EOR>\r\n");
            }
            return text.ToString();
        }
    }
}
