// Stand-in for TQSL, the LoTW signing program (an outside program that can't be had here): signs
// an ADIF file for a station location without uploading it, as the logbook runs it
// ("-d -x -l location [-p password] file.adif"), and writes file.tq8 beside it: the gzip of the
// QSO records under a header naming the location's callsign. The locations are read from the
// station_data file of TQSL's folder ($TQSLDIR, else the user's TrustedQSL folder). No real
// signature, no upload (-u is refused). Exit codes as TQSL's: 0 signed, 1 no QSOs, 2 bad
// arguments, 5 no such station location, 11 input unreadable. Own code.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;

[assembly: AssemblyFileVersion("2.2.0.0")]
[assembly: AssemblyVersion("2.2.0.0")]

namespace TQSL
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string location = null, file = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "-l" || args[i] == "-p" || args[i] == "-a" || args[i] == "-o")
                {
                    if (args[i] == "-l" && i + 1 < args.Length)
                        location = args[i + 1];
                    i++;
                }
                else if (args[i] == "-u")
                {
                    Console.Error.WriteLine("This stand-in signs only; it does not upload (-u).");
                    return 2;
                }
                else if (!args[i].StartsWith("-"))
                    file = args[i];
            }
            if (location == null || file == null)
            {
                Console.Error.WriteLine("Usage: tqsl -d -x -l location [-p password] file.adif");
                return 2;
            }
            string folder = Environment.GetEnvironmentVariable("TQSLDIR")
                ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TrustedQSL");
            string stationData = Path.Combine(folder, "station_data");
            XElement station = File.Exists(stationData)
                ? XDocument.Load(stationData).Root.Descendants().FirstOrDefault(e => (string)e.Attribute("name") == location)
                : null;
            string call = (string)station?.Element("CALL");
            if (string.IsNullOrEmpty(call))
            {
                Console.Error.WriteLine("No station location \"" + location + "\" in " + stationData);
                return 5;
            }
            string adif;
            try
            {
                adif = File.ReadAllText(file);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                return 11;
            }
            int header = adif.IndexOf("<EOH>", StringComparison.OrdinalIgnoreCase);
            string records = header < 0 ? adif : adif.Substring(header + 5);
            if (records.IndexOf("<EOR>", StringComparison.OrdinalIgnoreCase) < 0)
            {
                Console.Error.WriteLine("No QSOs in " + file);
                return 1;
            }
            var signed = new StringBuilder();
            signed.Append("<TQSL_LOCATION:" + location.Length + ">" + location + "<STATION_CALLSIGN:" + call.Length + ">" + call);
            foreach (XElement field in station.Elements().Where(e => e.Name != "CALL"))
                signed.Append("<MY_" + field.Name + ":" + field.Value.Length + ">" + field.Value);
            signed.Append("<EOH>").Append(records);
            byte[] text = Encoding.UTF8.GetBytes(signed.ToString());
            using (FileStream output = File.Create(Path.ChangeExtension(file, ".tq8")))
            using (var gzip = new GZipStream(output, CompressionMode.Compress))
                gzip.Write(text, 0, text.Length);
            Console.Error.WriteLine("Signed " + file + " for " + call);
            return 0;
        }
    }
}
