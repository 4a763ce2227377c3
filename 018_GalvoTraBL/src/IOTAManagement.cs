using GalvoTra.BE;
using GalvoTra.Common;
using GalvoTra.Storage;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Net; // To manage WebClient and webrequest.
using System.Xml; // Needed for the serialize method.
using System.Xml.Serialization;

namespace GalvoTra.BL
{
    /// <summary>
    /// Import, save and load of the IOTA database.
    /// </summary>
    public class IOTAManagement
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public IOTAManagement()
        {
        }

        /// <summary>
        /// Import the IOTA database from a JSON file.
        /// </summary>
        public IotaDatabase ImportIotaDatabase(string fileName)
        {
            try
            {
                // Every public entry point logs and rethrows, so callers still receive the
                // original exception.
                LogWriter.Write($"Entering {fileName}", LogWriter.Log4OmLogLevel.Debug);

                // Load the file.
                FileManagement _FileManagement = new FileManagement();
                string _FileContents = _FileManagement.LoadFile(fileName);

                // Deserialize the JSON in the file 
                return DeserializeIotaDatabase(_FileContents);
            }
            catch (Exception _Error)
            {
                LogWriter.Write(_Error);
                throw;
            }
        }

        /// <summary>
        /// Import the IOTA database from a JSON download.
        /// </summary>
        public IotaDatabase ImportIotaDatabase(Uri url)
        {
            try
            {
                LogWriter.Write($"Entering {url}", LogWriter.Log4OmLogLevel.Debug);

                string _FileContents = string.Empty;

                using (WebClient _WebClient = new WebClient())
                {
                    // This sets TLS 1.2 process-wide on ServicePointManager, so it affects every
                    // later web request in the application, not only this download.
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                    using (WebClient wc = new WebClient())
                    {
                        wc.Headers.Add("User-Agent: Other");
                        wc.UseDefaultCredentials = true;
                        // The system proxy with default credentials lets the download work behind
                        // an authenticating corporate proxy.
                        wc.Proxy = WebRequest.GetSystemWebProxy();
                        // Download failures surface as WebException and are logged and rethrown by
                        // the catch below.
                        _FileContents = wc.DownloadString(url);
                    }
                }

                // Deserialize the JSON in the file 
                return DeserializeIotaDatabase(_FileContents);
            }
            catch (Exception _Error)
            {
                LogWriter.Write(_Error);
                throw;
            }
        }

        /// <summary>
        /// Deserialize JSON, to get the new IOTA Database.
        /// </summary>
        private IotaDatabase DeserializeIotaDatabase(string pFileContents)
        {
            IotaDatabase _IotaDatabase = new IotaDatabase();

            try
            {
                // Deserialize the file
                _IotaDatabase = new IotaDatabase();
                // Any JSON that does not fit IotaDatabase throws and is logged and rethrown below;
                // the instance created above is replaced by the deserialized result.
                _IotaDatabase = JsonConvert.DeserializeObject<IotaDatabase>(pFileContents);

                // The creation date is stamped at import time in UTC, not taken from the source
                // data, so every fresh import gets a new date.
                _IotaDatabase.CreationDate = DateTime.UtcNow;

                // Create the list of DXCC-ids for each group.
                foreach (IotaGroup _Group in _IotaDatabase.Groups)
                {
                    // Dxcc_num holds ids separated by ';'; empty entries are dropped, so "1;;2;"
                    // gives ["1","2"] and an empty string gives an empty list, but a null Dxcc_num
                    // throws here and aborts the whole import.
                    _Group.DxccId = _Group.Dxcc_num.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList<string>();
                }

                // Update the group with the list of DXCC-names that correspond to the ID's in the group.
                foreach (IotaGroup _GroupRecord in _IotaDatabase.Groups)
                {
                    foreach (var _DxccId in _GroupRecord.DxccId)
                    {
                        Country _ExistingCountryRecord = Storage.Storage.TheCountries.GetByDxcc(_DxccId.ToString());
                        // Names are appended as "name+ " per id, so ids for "A" and "B" build "A+
                        // B+ " before trimming. The country lookup result is used without a null
                        // check, so an id unknown to TheCountries fails the import.
                        _GroupRecord.Dxcc = _GroupRecord.Dxcc + _ExistingCountryRecord.CountryName + "+ ";
                    }
                    // Trim, then drop the trailing '+', then trim again: "A+ B+ " becomes "A+ B".
                    // A group with no ids keeps whatever Dxcc already held.
                    _GroupRecord.Dxcc = _GroupRecord.Dxcc.Trim().TrimEnd('+').Trim();
                }
            }
            catch (Exception _Error)
            {
                LogWriter.Write("Error deserializing DeserializeIotaDatabase", _Error);
                throw;
            }

            LogWriter.Write("Saving IOTA database", LogWriter.Log4OmLogLevel.Debug);

            return _IotaDatabase;
        }

        /// <summary>
        /// Save is for a background task and not user selected so it will
        /// always save it to the fixed Log4OMFolder.
        /// </summary>
        public void SaveIotaDatabase()
        {
            LogWriter.Write("Entering", LogWriter.Log4OmLogLevel.Debug);
            try
            {
                // If the Log4OM folder does not exist, create it.
                if (!Directory.Exists(Constants.Log4OMFolder))
                {
                    // Write opens a file directly inside this folder, so the folder must exist
                    // first or File.Open fails.
                    Directory.CreateDirectory(Constants.Log4OMFolder);
                }

                // Write the record with the serializer.
                Write(Storage.Storage.TheIotaDatabase);

                LogWriter.Write("Exiting", LogWriter.Log4OmLogLevel.Debug);
            }
            catch (Exception _Error)
            {
                LogWriter.Write("Error writing on file.", _Error);
                throw;
            }
        }

        /// <summary>
        /// Load is for a background task and not user selected so it will
        /// always load it from the fixed Log4OMFolder.
        /// </summary>
        public IotaDatabase LoadIotaDatabase()
        {
            LogWriter.Write("Entering", LogWriter.Log4OmLogLevel.Debug);
            try
            {
                // Read the information with the serialize method.
                IotaDatabase _IotaDatabase = Read(Constants.Log4OMFolder + @"\IOTAGroups.db");
                // Logs the group count; a cache that deserializes with a null Groups list throws
                // here.
                LogWriter.Write("Read Table items : " + _IotaDatabase.Groups.Count.ToString(), LogWriter.Log4OmLogLevel.Debug);
                return _IotaDatabase;
            }
            catch (Exception _Error)
            {
                LogWriter.Write("Error Reading file.", _Error);
                throw;
            }
        }

        /// <summary>
        /// Write method to the database.
        /// </summary>
        private void Write(IotaDatabase iotaDatabase)
        {
            try
            {
                // Creating file stream that will be used to write to the file.
                Stream _fs = File.Open(Constants.Log4OMFolder + @"\IOTAGroups.db", FileMode.Create);

                // Serialize the object into a file.
                XmlSerializer _XmlSerial = new XmlSerializer(typeof(IotaDatabase));
                // FileMode.Create truncates any existing cache before writing, so a failure during
                // serialization leaves a partial file, and the stream is only closed on success.
                _XmlSerial.Serialize(_fs, iotaDatabase);
                // Close the file serialized.
                _fs.Close();
            }
            catch (Exception _Error)
            {
                LogWriter.Write(_Error);
                throw;
            }
        }

        /// <summary>
        /// Read method from the database.
        /// </summary>
        private IotaDatabase Read(string fileName)
        {
            try
            {
                // Deserialize the xml file to list of class objects.
                XmlSerializer _XmlSerial = new XmlSerializer(typeof(IotaDatabase));
                FileStream _FileObject = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                // DTD processing is prohibited and no resolver is set, so the cached file cannot
                // pull in external entities while being read.
                XmlReader _XmlFileReadObj = new XmlTextReader(_FileObject) { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };

                // The cache is written with XmlSerializer in Write, so it must be read back with
                // the same type; a change to IotaDatabase's shape can make an older cache file
                // unreadable.
                IotaDatabase _IotaDatabase = (IotaDatabase)_XmlSerial.Deserialize(_XmlFileReadObj);
                _FileObject.Close();

                return _IotaDatabase;
            }
            catch
            {
                throw;
            }
        }
    }
}
