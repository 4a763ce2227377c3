/*
 * Reads and writes the program's saved state under Constants.Log4OMFolder and the label, net
 * control, awards and temporary folders. The main configuration, label formats, query sets and
 * filters use BinaryFormatter; the rest use XmlSerializer or plain text, and some files named .bin
 * hold XML. Many loaders repair what they read, filling null members, adding missing Guids or
 * dropping unknown columns, and some return a new empty object when a file is missing or
 * unreadable; most savers log and rethrow. Download methods fetch remote files with WebClient or
 * WebRequest, store them in the folder and parse them into static Storage.Storage members. The
 * ClubLog and activation updates finish in asynchronous completion handlers, so _ShowMessageBox
 * and _RemoteFolder carry a call's arguments into its handler, and a second call made before then
 * overwrites them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;
using System.Xml.Serialization;
using GalvoTra.BE;
using GalvoTra.Common;
using GalvoTra.Storage;
using System.ComponentModel;
using System.Net;
using System.IO.Compression;
using System.Reflection;
using ICSharpCode.SharpZipLib.Core;

namespace GalvoTra.BL
{
    public class FileManagement
    {
        /// <summary>
        /// Selects which filter file SaveRegExpFilters and LoadRegExpFilters use: the member name
        /// is appended to "RegExpFilter", so Cluster maps to RegExpFilterCluster.xml in
        /// Constants.Log4OMFolder.
        /// </summary>
        [Serializable]
        public enum RegExpAreaEnum
        {
            Undefined = 0,
            Cluster = 1,
            Alert = 2
        }

        public EventArgs e = null;

        /// <summary>
        /// Holds the report flag passed to UpdateActivationList so the completion handlers, which
        /// run later, know whether to raise popup messages.
        /// </summary>
        private bool _ShowMessageBox = false;

        private string _NameSpace = string.Empty;

        /// <summary>
        /// Base URL for activation archives, set by UpdateActivationList with exactly one trailing
        /// slash; upzipWorker_DoWork appends item + ".gz" to it.
        /// </summary>
        private string _RemoteFolder = string.Empty;

        /// <summary>
        /// Writes the configuration and then the cluster filters. If the configuration write fails,
        /// the filter save is skipped and the exception is rethrown. A filter failure is only
        /// logged, so the configuration stays saved.
        /// </summary>
        public void SaveConfig(ProgramConfiguration config)
        {
            LogWriter.Write("Entering...", LogWriter.Log4OmLogLevel.Debug);
            try
            {
                SerializeConfig(config, Constants.Log4OMFolder + "Log4OMConfig.bin");
                try
                {
                    // Cluster filters live in Storage.Storage rather than in the configuration
                    // object, so they are written to their own file through SaveRegExpFilters.
                    SaveRegExpFilters(Storage.Storage.RegExpFiltersCluster, RegExpAreaEnum.Cluster);
                }
                catch (Exception ex)
                {
                    LogWriter.Write("Error saving RegExp filters", ex);
                }
                LogWriter.Write("Leaving...", LogWriter.Log4OmLogLevel.Debug);
            }
            catch (Exception ex1)
            {
                LogWriter.Write("Leaving...", ex1);
                throw;
            }
        }

        /// <summary>
        /// Returns a ready-to-use configuration: built with defaults when the file is missing,
        /// otherwise deserialized and upgraded in place so members absent from older files get
        /// values. Any exception, including a corrupt file, is logged and a bare new
        /// ProgramConfiguration is returned instead of being thrown, and that object does not get
        /// the scheduler defaults set below.
        /// </summary>
        public ProgramConfiguration LoadConfig()
        {
            try
            {
                LogWriter.Write("Entering...", LogWriter.Log4OmLogLevel.Debug);

                // First run, or the file was removed: a new configuration is built and only its
                // scheduler list is given defaults before it is returned.
                if (!File.Exists(Constants.Log4OMFolder + "Log4OMConfig.bin"))
                {
                    LogWriter.Write("Not Found", LogWriter.Log4OmLogLevel.Warn);
                    ProgramConfiguration tempConfig1 = new ProgramConfiguration();
                    // An interval of -1 marks a scheduler entry as not configured; such an entry
                    // gets a default interval and is written back with AddSchedule. For example,
                    // CLUBLOG starts with an interval of 7.
                    Scheduler scheduler = tempConfig1.UpdateSchedulerList.GetById("CLUBLOG");
                    if (scheduler.SchedulerInterval == -1)
                    {
                        scheduler.SchedulerInterval = 7;
                        tempConfig1.UpdateSchedulerList.AddSchedule(scheduler);
                    }
                    scheduler = tempConfig1.UpdateSchedulerList.GetById("CTY");
                    if (scheduler.SchedulerInterval == -1)
                    {
                        scheduler.SchedulerInterval = 7;
                        tempConfig1.UpdateSchedulerList.AddSchedule(scheduler);
                    }
                    scheduler = tempConfig1.UpdateSchedulerList.GetById("LOTW");
                    if (scheduler.SchedulerInterval == -1)
                    {
                        scheduler.SchedulerInterval = 7;
                        tempConfig1.UpdateSchedulerList.AddSchedule(scheduler);
                    }
                    // Defaults differ per entry: COUNTRYFILE gets 2, SOTACSSUMMIT 90, and CLUBLOG,
                    // CTY, LOTW and SOTACSASSOCIATION 7.
                    scheduler = tempConfig1.UpdateSchedulerList.GetById("COUNTRYFILE");
                    if (scheduler.SchedulerInterval == -1)
                    {
                        scheduler.SchedulerInterval = 2;
                        tempConfig1.UpdateSchedulerList.AddSchedule(scheduler);
                    }
                    scheduler = tempConfig1.UpdateSchedulerList.GetById("SOTACSSUMMIT");
                    if (scheduler.SchedulerInterval == -1)
                    {
                        scheduler.SchedulerInterval = 90;
                        tempConfig1.UpdateSchedulerList.AddSchedule(scheduler);
                    }
                    scheduler = tempConfig1.UpdateSchedulerList.GetById("SOTACSASSOCIATION");
                    if (scheduler.SchedulerInterval == -1)
                    {
                        scheduler.SchedulerInterval = 7;
                        tempConfig1.UpdateSchedulerList.AddSchedule(scheduler);
                    }
                    // On this path, for a configuration that has no file yet, RANKING defaults to
                    // 15.
                    scheduler = tempConfig1.UpdateSchedulerList.GetById("RANKING");
                    if (scheduler.SchedulerInterval == -1)
                    {
                        scheduler.SchedulerInterval = 15;
                        tempConfig1.UpdateSchedulerList.AddSchedule(scheduler);
                    }

                    // The new configuration is returned without the per-user normalization below;
                    // the users it holds come from its own constructor.
                    return tempConfig1;
                }

                // DeserializeConfig rethrows on failure, so a corrupt file ends in the outer catch
                // and yields a bare new configuration.
                ProgramConfiguration tempConfig = this.DeserializeConfig(Constants.Log4OMFolder + "Log4OMConfig.bin");

                if (tempConfig.CurrentVersion == "0.0.0.0" && Assembly.GetExecutingAssembly().GetName().Version.ToString() == "0.0.0.0")
                {
                    foreach (UserConfiguration user in tempConfig.Configs)
                    {
                        user.FormPositions.Clear();
                    }
                }
                // The stored version is stamped with the running assembly version, so the next
                // save records the version that last loaded the file.
                tempConfig.CurrentVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();

                if (tempConfig.AttachmentFolder == null)
                {
                    tempConfig.AttachmentFolder = string.Empty;
                }

                // Each user is normalized one member at a time. Null objects and lists become new
                // instances, and zero or empty values get defaults, so code that runs later can
                // use these members without null checks.
                foreach (UserConfiguration user in tempConfig.Configs)
                {
                    // A stored value of 0 for ExternalSourceWeb is replaced with 1; other values
                    // are kept.
                    if (user.ExternalSourceWeb == 0)
                    {
                        user.ExternalSourceWeb = 1;
                    }

                    if (user.SelectedStatisticBand == null)
                    {
                        user.SelectedStatisticBand = new List<string>();
                    }

                    // A newly created cluster view configuration is filled by Init before use,
                    // unlike the other objects that stay as constructed.
                    if (user.ClusterConfig == null)
                    {
                        user.ClusterConfig = new ClusterViewConfigurations();
                        user.ClusterConfig.Init();
                    }

                    // A missing web upload block gets FTP port 21, a QSO count of 50 and an update
                    // frequency of 5.
                    if (user.WUpload == null)
                    {
                        user.WUpload = new WebUpload();
                        user.WUpload.WebpageFtpPort = 21;
                        user.WUpload.WebpageQsoCount = 50;
                        user.WUpload.WebpageUpdateFrequency = 5;
                    }

                    if (user.UserNotificationList == null)
                    {
                        user.UserNotificationList = new NotificationList();
                    }

                    // Each existing notification gets an empty RegularExpressionFilters if its
                    // filter list is null, so filters on it can be read without a null check.
                    if (user.UserNotificationList.Count > 0)
                    {
                        foreach (SpotNotification notification in user.UserNotificationList)
                        {
                            if (notification.RegexpFilters == null)
                            {
                                notification.RegexpFilters = new RegularExpressionFilters();
                            }
                        }
                    }

                    if (user.DigiModeSettings == null)
                    {
                        user.DigiModeSettings = new DigitalModeSettings();
                    }

                    if (user.WkConfiguration == null)
                    {
                        int i;
                        user.WkConfiguration = new WinKeyerConfiguration();
                        // A new WinKeyer configuration gets ten empty macro slots.
                        for (i = 0; i < 10; i++)
                        {
                            user.WkConfiguration.WkMacros.Add(string.Empty);
                        }
                        if (user.WkConfiguration.WkMacros.Count == 0)
                        {
                            try
                            {
                                user.WkConfiguration.WkMacros = LoadTextFile(Constants.Log4OMFolder + "wk_macros.txt");
                            }
                            catch (Exception ex)
                            {
                                LogWriter.Write(ex);
                            }
                        }
                    }

                    // An empty ColorWorked is taken to mean no colors were ever set. In that case
                    // all fourteen color and fore-color settings below get defaults together, so a
                    // user who chose any ColorWorked value keeps all their colors.
                    if (user.ColorWorked.IsEmpty)
                    {
                        user.ColorUnworked = Color.Red;
                        user.ForeColorUnworked = Color.Black;
                        user.ColorBandNotWorked = Color.LightGreen;
                        user.ForeColorBandNotWorked = Color.Black;
                        user.ColorWorked = Color.White;
                        user.ForeColorWorked = Color.Black;
                        user.ColorHighlighted = Color.Orange;
                        user.ForeColorHighlighted = Color.Black;
                        user.ColorUserNotWorked = Color.White;
                        user.ForeColorUserNotWorked = Color.Black;
                        user.ColorUserWorkedOnBand = Color.LightGray;
                        user.ForeColorUserWorkedOnBand = Color.Black;
                        user.ColorUserWorked = Color.LightGray;
                        user.ForeColorUserWorked = Color.Black;
                    }

                    if (user.ModeFilters == null)
                    {
                        user.ModeFilters = new List<BandPlanEmissionTypeEnum>();
                    }

                    if (user.StartConfigurations == null)
                    {
                        user.StartConfigurations = new ExternalStartConfigurations();
                    }
                    // A null or empty LoTW upload status is set to the string "TU;".
                    if (string.IsNullOrEmpty(user.LotwUploadStatus))
                    {
                        user.LotwUploadStatus = "TU;";
                    }
                }

                // A file without a scheduler list gets an empty one here; without it the GetById
                // calls below would throw and the outer catch would discard the whole loaded
                // configuration.
                if (tempConfig.UpdateSchedulerList == null)
                {
                    tempConfig.UpdateSchedulerList = new SchedulerList();
                }

                // Same defaulting as the new-configuration path above, applied to the list loaded
                // from file.
                Scheduler scheduler1 = tempConfig.UpdateSchedulerList.GetById("CLUBLOG");
                if (scheduler1.SchedulerInterval == -1)
                {
                    scheduler1.SchedulerInterval = 7;
                    tempConfig.UpdateSchedulerList.AddSchedule(scheduler1);
                }
                scheduler1 = tempConfig.UpdateSchedulerList.GetById("CTY");
                if (scheduler1.SchedulerInterval == -1)
                {
                    scheduler1.SchedulerInterval = 7;
                    tempConfig.UpdateSchedulerList.AddSchedule(scheduler1);
                }
                scheduler1 = tempConfig.UpdateSchedulerList.GetById("LOTW");
                if (scheduler1.SchedulerInterval == -1)
                {
                    scheduler1.SchedulerInterval = 7;
                    tempConfig.UpdateSchedulerList.AddSchedule(scheduler1);
                }
                scheduler1 = tempConfig.UpdateSchedulerList.GetById("COUNTRYFILE");
                if (scheduler1.SchedulerInterval == -1)
                {
                    scheduler1.SchedulerInterval = 2;
                    tempConfig.UpdateSchedulerList.AddSchedule(scheduler1);
                }
                scheduler1 = tempConfig.UpdateSchedulerList.GetById("SOTACSSUMMIT");
                if (scheduler1.SchedulerInterval == -1)
                {
                    scheduler1.SchedulerInterval = 90;
                    tempConfig.UpdateSchedulerList.AddSchedule(scheduler1);
                }
                scheduler1 = tempConfig.UpdateSchedulerList.GetById("SOTACSASSOCIATION");
                if (scheduler1.SchedulerInterval == -1)
                {
                    scheduler1.SchedulerInterval = 7;
                    tempConfig.UpdateSchedulerList.AddSchedule(scheduler1);
                }
                // On this path, for a configuration loaded from file, RANKING defaults to 7.
                scheduler1 = tempConfig.UpdateSchedulerList.GetById("RANKING");
                if (scheduler1.SchedulerInterval == -1)
                {
                    scheduler1.SchedulerInterval = 7;
                    tempConfig.UpdateSchedulerList.AddSchedule(scheduler1);
                }

                // Keeps the two WCF ports apart. A TCP port of 0 becomes 8081, and a TCP port
                // equal to Port is moved to Port + 1. Example: Port 8081 with TcpPort 0 gives
                // TcpPort 8081, then 8082.
                foreach (UserConfiguration user in tempConfig.Configs)
                {
                    if (user.WcfConfiguration.TcpPort == 0)
                    {
                        user.WcfConfiguration.TcpPort = 8081;
                    }
                    if (user.WcfConfiguration.Port == user.WcfConfiguration.TcpPort)
                    {
                        user.WcfConfiguration.TcpPort = user.WcfConfiguration.Port + 1;
                    }
                }

                LogWriter.Write("Leaving...", LogWriter.Log4OmLogLevel.Debug);
                return tempConfig;

            }
            catch (Exception ex)
            {
                // Load failures never reach the caller; the caller gets a fresh default
                // configuration instead.
                LogWriter.Write("Error loading configuration", ex);
                return new ProgramConfiguration();
            }
        }

        /// <summary>
        /// Writes any serializable object with BinaryFormatter. FileMode.Create truncates an
        /// existing file, so a failed write can leave the target empty or partial. Errors are
        /// logged and rethrown.
        /// </summary>
        public void SerializeConfig(object pObject, string fileName)
        {
            try
            {
                // Only Constants.Log4OMFolder is created here, so a fileName in another folder
                // must point to a directory that already exists.
                if (!Directory.Exists(Constants.Log4OMFolder))
                {
                    Directory.CreateDirectory(Constants.Log4OMFolder);
                }
                using (Stream stream = File.Open(fileName, FileMode.Create))
                {
                    BinaryFormatter bin = new BinaryFormatter();
                    bin.Serialize(stream, pObject);
                    stream.Close();
                }

            }
            catch (Exception ex)
            {
                LogWriter.Write("Cannot serialize config file", ex);
                throw;
            }

        }

        /// <summary>
        /// Reads a ProgramConfiguration written by SerializeConfig. A file holding another type
        /// throws InvalidCastException, which is logged and rethrown like any read error, and the
        /// stream is closed in finally on every path.
        /// </summary>
        public ProgramConfiguration DeserializeConfig(string fileName)
        {
            Stream openFileStream = null;
            try
            {
                openFileStream = File.Open(fileName, FileMode.Open, FileAccess.Read);
                BinaryFormatter deserializer = new BinaryFormatter();
                // The cast requires the stored graph's root to be a ProgramConfiguration.
                return (ProgramConfiguration)deserializer.Deserialize(openFileStream);
            }
            catch (Exception ex)
            {
                LogWriter.Write("Cannot deserialize config file " + fileName, ex);
                throw;
            }
            finally
            {
                if (openFileStream != null)
                {
                    openFileStream.Close();
                }
            }
        }

        /// <summary>
        /// Starts the ClubLog download and returns at once. Decompression, parsing, storing into
        /// Storage.Storage.TheClubLogDatabase and saving all happen later in Wc_DownloadCompleted.
        /// Errors while starting the download are logged and rethrown.
        /// </summary>
        public void ImportClublogDatabaseFromWeb(string url, string nameSpace)
        {
            LogWriter.Write("Entering...", LogWriter.Log4OmLogLevel.Debug);

            this._NameSpace = nameSpace;

            try
            {
                Uri uri = new Uri(url);

                LogWriter.Write("Downloading from " + url, LogWriter.Log4OmLogLevel.Info);

                // The previous archive is deleted first, so the handler decompresses the new
                // download rather than an old file.
                if (File.Exists(Constants.Log4OMFolder + "clublog.xml.gz"))
                {
                    File.Delete(Constants.Log4OMFolder + "clublog.xml.gz");
                }

                WebClient client = new WebClient();
                client.DownloadFileCompleted += Wc_DownloadCompleted;
                // The single-string overload of Headers.Add takes "name: value", here setting the
                // User-Agent header.
                client.Headers.Add("User-Agent: Other");
                client.DownloadFileAsync(uri, Constants.Log4OMFolder + "clublog.xml.gz");
            }
            catch (Exception ex)
            {
                LogWriter.Write("Leaving...", ex);
                throw;
            }

        }

        /// <summary>
        /// Runs when the asynchronous download ends. It does not check e.Error. A decompression
        /// failure is logged, and parsing then goes ahead with whatever clublog.xml is on disk. The
        /// whole database is rebuilt from the XML, its date-filtered lists are computed, and the
        /// result is saved as clublog.bin.
        /// </summary>
        private void Wc_DownloadCompleted(object sender, AsyncCompletedEventArgs e)
        {
            try
            {
                using (var fileToDecompress = new FileStream(Constants.Log4OMFolder + "clublog.xml.gz",
                    FileMode.Open, FileAccess.Read))
                {
                    using (var originalFileStream = new GZipStream(fileToDecompress,
                        CompressionMode.Decompress))
                    {
                        using (var decompressedFileStream = new FileStream(Constants.Log4OMFolder + "clublog.xml",
                            FileMode.Create, FileAccess.Write))
                        {
                            // Decompresses in 4096-byte chunks until Read returns 0 at the end of
                            // the gzip stream, overwriting any earlier clublog.xml.
                            byte[] buffer = new byte[4096];
                            int numRead;
                            while ((numRead = originalFileStream.Read(buffer, 0, buffer.Length)) != 0)
                            {
                                decompressedFileStream.Write(buffer, 0, numRead);
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                LogWriter.Write("Leaving...", ex);
            }

            // The shared database is replaced with an empty one before parsing. If parsing then
            // throws, Storage.Storage keeps a partly filled database and nothing is saved.
            Storage.Storage.TheClubLogDatabase = new Clublog();

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(Constants.Log4OMFolder + "clublog.xml");

                XmlElement theFootPrint;
                XmlNode node;
                ExceptionRecord exceptionRecord;
                XmlNode nodeException;
                ExceptionRecord exRecord;
                XmlNode nodeZoneException;
                ZoneException zoneException;
                XmlNode nodeInvalidOperation;
                InvalidOperation invalidOperation;
                int tempInteger;
                DateTime tempDate;

                theFootPrint = doc.DocumentElement;
                // A missing root or a root element not named "clublog" aborts the import through
                // the catch below.
                if (theFootPrint == null || theFootPrint.Name != "clublog")
                {
                    throw new Exception("Invalid clublog file " + Constants.Log4OMFolder + "clublog.xml");
                }

                Storage.Storage.TheClubLogDatabase.LastUpdate = Functions.GetXMLAttrib(theFootPrint, "last_update", "Undefined");

                // SelectSingleNode returns null when a section is missing, and reading ChildNodes
                // then throws, which abandons the rest of the import. So all four sections
                // (exceptions, deleted_exceptions, invalid_operations, zone_exceptions) must be
                // present.
                foreach (XmlNode itr in theFootPrint.SelectSingleNode("exceptions").ChildNodes)
                {
                    // Each entry is copied into a new detached element so Functions.GetXMLKey
                    // reads keys from that entry only.
                    node = new XmlDocument().CreateNode(XmlNodeType.Element, "exception", null);
                    node.InnerXml = itr.InnerXml;
                    exceptionRecord = new ExceptionRecord();
                    exceptionRecord.Call = Functions.GetXMLKey(node, "call");
                    exceptionRecord.Entity = Functions.GetXMLKey(node, "entity");

                    tempInteger = 0;
                    // TryParse leaves 0 when "adif" is missing or not a number. The value is kept
                    // only if Storage.Storage.TheCountries reports that entity as Valid, otherwise
                    // Adif is 0. So TheCountries must be loaded before this import for entity
                    // numbers to survive.
                    int.TryParse(Functions.GetXMLKey(node, "adif"), out tempInteger);
                    if (Storage.Storage.TheCountries.GetByDxcc(tempInteger.ToString()).Valid)
                    {
                        exceptionRecord.Adif = tempInteger;
                    }
                    else
                    {
                        exceptionRecord.Adif = 0;
                    }

                    tempInteger = 0;
                    int.TryParse(Functions.GetXMLKey(node, "cqz"), out tempInteger);
                    exceptionRecord.Cqz = tempInteger;
                    exceptionRecord.Cont = Functions.GetXMLKey(node, "cont");

                    // Start and End are assigned only when DateTime.TryParse succeeds with the
                    // current culture; otherwise the record keeps its constructor values.
                    tempDate = DateTime.MinValue;
                    if (DateTime.TryParse(Functions.GetXMLKey(node, "start"), out tempDate))
                    {
                        exceptionRecord.Start = tempDate;
                    }

                    tempDate = DateTime.MinValue;
                    if (DateTime.TryParse(Functions.GetXMLKey(node, "end"), out tempDate))
                    {
                        exceptionRecord.End = tempDate;
                    }

                    double tempLatitude = 0.0;
                    // Every "." is replaced with the current culture's decimal separator before
                    // parsing, so "45.5" becomes "45,5" on a comma locale and still parses. A
                    // value that fails leaves Latitude unchanged.
                    if (double.TryParse(Functions.GetXMLKey(node, "lat").Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out tempLatitude))
                    {
                        exceptionRecord.Latitude = tempLatitude;
                    }

                    double tempLongitude = 0.0;
                    if (double.TryParse(Functions.GetXMLKey(node, "lon").Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out tempLongitude))
                    {
                        exceptionRecord.Longitude = tempLongitude;
                    }

                    Storage.Storage.TheClubLogDatabase.Exceptions.Add(exceptionRecord);
                }

                // Entries under deleted_exceptions go into the same Exceptions list as live ones,
                // but only when their entity number is valid. Unlike exceptions, entries with an
                // invalid entity are dropped entirely.
                foreach (XmlNode itr in theFootPrint.SelectSingleNode("deleted_exceptions").ChildNodes)
                {
                    nodeException = new XmlDocument().CreateNode(XmlNodeType.Element, "deleted_exception", null);
                    nodeException.InnerXml = itr.InnerXml;
                    exRecord = new ExceptionRecord();
                    exRecord.Call = Functions.GetXMLKey(nodeException, "call");
                    exRecord.Entity = Functions.GetXMLKey(nodeException, "entity");

                    tempInteger = 0;
                    int.TryParse(Functions.GetXMLKey(nodeException, "adif"), out tempInteger);
                    if (Storage.Storage.TheCountries.GetByDxcc(tempInteger.ToString()).Valid)
                    {
                        exRecord.Adif = tempInteger;

                        tempInteger = 0;
                        int.TryParse(Functions.GetXMLKey(nodeException, "cqz"), out tempInteger);
                        exRecord.Cqz = tempInteger;
                        exRecord.Cont = Functions.GetXMLKey(nodeException, "cont");

                        // The window is set from MinValue to MaxValue, so ComputeActualExceptions
                        // never filters these records out by date.
                        exRecord.Start = DateTime.MinValue;
                        exRecord.End = DateTime.MaxValue;

                        double tempLatitude = 0.0;
                        if (double.TryParse(Functions.GetXMLKey(nodeException, "lat").Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out tempLatitude))
                        {
                            exRecord.Latitude = tempLatitude;
                        }

                        double tempLongitude = 0.0;
                        if (double.TryParse(Functions.GetXMLKey(nodeException, "lon").Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out tempLongitude))
                        {
                            exRecord.Longitude = tempLongitude;
                        }
                        Storage.Storage.TheClubLogDatabase.Exceptions.Add(exRecord);
                    }
                }

                // Invalid operations keep only a call and an optional start and end, each assigned
                // only when it parses.
                foreach (XmlNode itr in theFootPrint.SelectSingleNode("invalid_operations").ChildNodes)
                {
                    nodeInvalidOperation = new XmlDocument().CreateNode(XmlNodeType.Element, "invalid_operation", null);
                    nodeInvalidOperation.InnerXml = itr.InnerXml;
                    invalidOperation = new InvalidOperation();
                    invalidOperation.Call = Functions.GetXMLKey(nodeInvalidOperation, "call");

                    tempDate = DateTime.MinValue;
                    if (DateTime.TryParse(Functions.GetXMLKey(nodeInvalidOperation, "start"), out tempDate))
                    {
                        invalidOperation.Start = tempDate;
                    }

                    tempDate = DateTime.MinValue;
                    if (DateTime.TryParse(Functions.GetXMLKey(nodeInvalidOperation, "end"), out tempDate))
                    {
                        invalidOperation.End = tempDate;
                    }

                    Storage.Storage.TheClubLogDatabase.InvalidOperations.Add(invalidOperation);
                }

                foreach (XmlNode itr in theFootPrint.SelectSingleNode("zone_exceptions").ChildNodes)
                {
                    nodeZoneException = new XmlDocument().CreateNode(XmlNodeType.Element, "zone_exception", null);
                    nodeZoneException.InnerXml = itr.InnerXml;
                    zoneException = new ZoneException();
                    zoneException.Call = Functions.GetXMLKey(nodeZoneException, "call");

                    // A missing or non-numeric zone becomes 0.
                    int tempZone = 0;
                    int.TryParse(Functions.GetXMLKey(nodeZoneException, "zone"), out tempZone);
                    zoneException.Zone = tempZone;

                    tempDate = DateTime.MinValue;
                    if (DateTime.TryParse(Functions.GetXMLKey(nodeZoneException, "start"), out tempDate))
                    {
                        zoneException.Start = tempDate;
                    }

                    tempDate = DateTime.MinValue;
                    if (DateTime.TryParse(Functions.GetXMLKey(nodeZoneException, "end"), out tempDate))
                    {
                        zoneException.End = tempDate;
                    }

                    Storage.Storage.TheClubLogDatabase.ZoneExceptions.Add(zoneException);
                }

                // The date-filtered lists are built before saving, so clublog.bin and the shared
                // object both hold them. An exception from SaveClublogDatabase is caught and
                // logged by the catch below.
                ComputeActualExceptions(Storage.Storage.TheClubLogDatabase);
                this.SaveClublogDatabase();
            }
            catch (Exception ex)
            {
                LogWriter.Write("Leaving...", ex);
            }
        }

        /// <summary>
        /// Saves Storage.Storage.TheClubLogDatabase to clublog.bin after making sure the folder
        /// exists; errors are logged and rethrown.
        /// </summary>
        public void SaveClublogDatabase()
        {
            LogWriter.Write("Entering...", LogWriter.Log4OmLogLevel.Debug);
            try
            {
                if (!Directory.Exists(Constants.Log4OMFolder))
                {
                    Directory.CreateDirectory(Constants.Log4OMFolder);
                }

                this.SaveSerializeClublogDatabaseXmlFormat(Storage.Storage.TheClubLogDatabase);

                LogWriter.Write("Leaving...", LogWriter.Log4OmLogLevel.Debug);
            }
            catch (Exception ex)
            {
                LogWriter.Write("Leaving...", ex);
                throw;
            }
        }

        /// <summary>
        /// The file has a .bin extension but holds XmlSerializer output;
        /// LoadDeserializeClublogDatabaseXmlFormat reads it back with the same serializer type.
        /// </summary>
        private void SaveSerializeClublogDatabaseXmlFormat(Clublog clublog)
        {
            try
            {
                // FileMode.Create truncates any previous clublog.bin before writing.
                Stream stream = File.Open(Constants.Log4OMFolder + "clublog.bin", FileMode.Create);
                XmlSerializer formatter = new XmlSerializer(typeof(Clublog));
                formatter.Serialize(stream, clublog);
                stream.Close();
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                throw;
            }
        }

        /// <summary>
        /// Reads clublog.bin and rebuilds the date-filtered lists from the full lists, so they are
        /// computed for the current date rather than the one they were saved on. Errors, including
        /// a missing file, are logged and rethrown.
        /// </summary>
        public Clublog LoadClublogDatabase()
        {
            LogWriter.Write("Entering...", LogWriter.Log4OmLogLevel.Debug);
            try
            {
                Clublog tempClublog = this.LoadDeserializeClublogDatabaseXmlFormat(Constants.Log4OMFolder + "clublog.bin");

                // Recomputed on every load, so the 180-day window moves with the clock even when
                // the file does not change.
                ComputeActualExceptions(tempClublog);

                LogWriter.Write("Leaving...", LogWriter.Log4OmLogLevel.Debug);
                return tempClublog;
            }
            catch (Exception ex)
            {
                LogWriter.Write("Leaving...", ex);
                throw;
            }
        }

        /// <summary>
        /// Replaces both Actual lists with clones of the records whose validity overlaps the period
        /// from 180 days ago to 180 days ahead. Example: a record that ended 200 days ago is
        /// skipped, while one that ended 100 days ago, or that starts in 90 days, is kept.
        /// </summary>
        private static void ComputeActualExceptions(Clublog clublog)
        {
            clublog.ActualExceptions = new List<ExceptionRecord>();
            clublog.ActualZoneExceptions = new List<ZoneException>();

            for (int i = 0; i < clublog.Exceptions.Count; i++)
            {
                // A record is dropped when it starts more than 180 days ahead or ended more than
                // 180 days ago; DateTime.UtcNow is read again for each comparison.
                if (clublog.Exceptions[i].Start != null && clublog.Exceptions[i].Start > DateTime.UtcNow.AddDays(+180)) continue;
                if (clublog.Exceptions[i].End != null && clublog.Exceptions[i].End < DateTime.UtcNow.AddDays(-180)) continue;
                // Clones are stored, so changing an entry in ActualExceptions does not change the
                // matching entry in Exceptions.
                clublog.ActualExceptions.Add((ExceptionRecord)clublog.Exceptions[i].Clone());
            }
            for (int i = 0; i < clublog.ZoneExceptions.Count; i++)
            {
                if (clublog.ZoneExceptions[i].Start != null && clublog.ZoneExceptions[i].Start > DateTime.UtcNow.AddDays(+180)) continue;
                if (clublog.ZoneExceptions[i].End != null && clublog.ZoneExceptions[i].End < DateTime.UtcNow.AddDays(-180)) continue;
                clublog.ActualZoneExceptions.Add((ZoneException)clublog.ZoneExceptions[i].Clone());
            }
        }

        /// <summary>
        /// Reads a Clublog written by SaveSerializeClublogDatabaseXmlFormat; the stream is closed
        /// after a successful read, and errors are logged and rethrown.
        /// </summary>
        private Clublog LoadDeserializeClublogDatabaseXmlFormat(string fileName)
        {
            try
            {
                XmlSerializer formatter = new XmlSerializer(typeof(Clublog));
                FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                XmlReader reader = new XmlTextReader(stream);
                Clublog tempClublog = (Clublog)formatter.Deserialize(reader);

                stream.Close();

                return tempClublog;
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                throw;
            }
        }

        /// <summary>
        /// Downloads the LoTW user list synchronously on the calling thread, overwrites
        /// lotw-user-activity.csv with it, and reloads Storage.Storage.LoTWusers from that file.
        /// Errors are logged and rethrown.
        /// </summary>
        public void ImportLoTWDatabaseFromWeb(string url)
        {
            LogWriter.Write("Entering...", LogWriter.Log4OmLogLevel.Debug);
            try
            {
                Uri uri = new Uri(url);

                LogWriter.Write("Downloading from " + url, LogWriter.Log4OmLogLevel.Info);

                // The response stream is obtained before the destination file is created, so a
                // failed request leaves the previous CSV untouched.
                Stream sourceStream = WebRequest.Create(uri).GetResponse().GetResponseStream();

                LogWriter.Write("Processing...", LogWriter.Log4OmLogLevel.Info);

                // Stacked using blocks dispose both the response stream and the file once the
                // copy, in 8192-byte chunks, finishes.
                using (sourceStream)
                using (Stream destinationStream = File.Create(Constants.Log4OMFolder + "lotw-user-activity.csv"))
                {
                    byte[] buffer = new byte[8192];
                    int bytesRead;
                    while ((bytesRead = sourceStream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        destinationStream.Write(buffer, 0, bytesRead);
                    }
                }

                this.LoadLoTWDatabase();

                LogWriter.Write("Leaving...", LogWriter.Log4OmLogLevel.Debug);
            }
            catch (Exception ex)
            {
                LogWriter.Write("Leaving...", ex);
                throw;
            }
        }

        /// <summary>
        /// Carica la lista degli utenti registrati su LotW
        /// </summary>
        public void LoadLoTWDatabase(string fileName)
        {
            LogWriter.Write("Entering..." + fileName, LogWriter.Log4OmLogLevel.Debug);

            // A missing file throws before the dictionary is cleared, so the users already loaded
            // are kept. The message names lotw-user-activity.csv whatever fileName was passed.
            if (!File.Exists(fileName))
            {
                throw new Exception("File lotw-user-activity.csv non found...");
            }

            try
            {
                // The shared dictionary is emptied, then refilled line by line. An error on one
                // line is logged and that line skipped, so one bad row does not stop the rest.
                Storage.Storage.LoTWusers.Clear();
                using (StreamReader sr = new StreamReader(fileName))
                {
                    string line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        try
                        {
                            string[] values = line.Split(',');
                            if (values.Length >= 2)
                            {
                                // The first comma-separated field is the key and the second must
                                // match "yyyy-MM-dd HH:mm:ss" exactly in the invariant culture. A
                                // different layout throws FormatException and only that line is
                                // lost. For a duplicate key the first occurrence wins.
                                if (!Storage.Storage.LoTWusers.ContainsKey(values[0]))
                                {
                                    Storage.Storage.LoTWusers.Add(values[0], DateTime.ParseExact(values[1], "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None));
                                }
                            }
                            else
                            {
                                // A line with no comma, including a blank one, is stored with the
                                // current UTC time; a blank line adds the empty-string key.
                                if (!Storage.Storage.LoTWusers.ContainsKey(values[0]))
                                {
                                    Storage.Storage.LoTWusers.Add(values[0], DateTime.UtcNow);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            LogWriter.Write(ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write("Leaving...", ex);
                throw;
            }
            LogWriter.Write("Leaving...", LogWriter.Log4OmLogLevel.Debug);
        }

        /// <summary>
        /// Loads from the default CSV in Constants.Log4OMFolder, the same file
        /// ImportLoTWDatabaseFromWeb writes.
        /// </summary>
        public void LoadLoTWDatabase()
        {
            this.LoadLoTWDatabase(Constants.Log4OMFolder + "lotw-user-activity.csv");
        }

        public void LoadNonStandardCallsign()
        {
            this.LoadNonStandardCallsign(Constants.Log4OMFolder + "NonStandardCallsigns.txt");
        }

        /// <summary>
        /// Replaces Constants.NonStandardCallsign with the lines of fileName. Lines starting with
        /// "#" are skipped; every other line, blank ones included, is trimmed and added. Errors are
        /// logged and rethrown.
        /// </summary>
        public void LoadNonStandardCallsign(string fileName)
        {
            LogWriter.Write("Loading " + fileName, LogWriter.Log4OmLogLevel.Debug);

            // The missing-file message names lotw-user-activity.csv, not fileName; the list is
            // left unchanged in that case.
            if (!File.Exists(fileName))
            {
                throw new Exception("File lotw-user-activity.csv non found...");
            }

            try
            {
                Constants.NonStandardCallsign.Clear();
                using (StreamReader sr = new StreamReader(fileName))
                {
                    string line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        // The "#" test runs before trimming, so a line such as "  #x" is added as
                        // "#x".
                        if (!line.StartsWith("#"))
                        {
                            Constants.NonStandardCallsign.Add(line.Trim());
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                LogWriter.Write("Leaving...", ex);
                throw;
            }

            LogWriter.Write("Leaving...", LogWriter.Log4OmLogLevel.Debug);
        }

        /// <summary>
        /// Salva BandPlan
        /// </summary>
        public void SaveBandPlan(int region)
        {
            LogWriter.Write("Saving " + region.ToString(), LogWriter.Log4OmLogLevel.Debug);

            try
            {
                if (!Directory.Exists(Constants.Log4OMFolder))
                {
                    Directory.CreateDirectory(Constants.Log4OMFolder);
                }

                // Passing "0" as the DXCC makes the save go to bandplans_{region}.xml; the content
                // is always Storage.Storage.TheBandPlan, and region only picks the file name.
                this.SaveSerializeBandPlanXmlFormat(region, "0");

                LogWriter.Write("Leaving...", LogWriter.Log4OmLogLevel.Debug);
            }
            catch (Exception ex)
            {
                LogWriter.Write("Leaving...", ex);
                throw;
            }
        }

        /// <summary>
        /// With the default DXCC "0" only the region files are considered; a DXCC code first looks
        /// for a band plan specific to that entity.
        /// </summary>
        public BandPlan LoadBandPlan(int region, string dxcc = "0")
        {
            LogWriter.Write("Entering..." + region.ToString() + ", DXCC=" + dxcc, LogWriter.Log4OmLogLevel.Debug);
            try
            {
                BandPlan returnBandPlan = this.LoadDeserializeBandPlanXmlFormat(region, dxcc);

                LogWriter.Write("Leaving...", LogWriter.Log4OmLogLevel.Debug);
                return returnBandPlan;
            }
            catch (Exception ex)
            {
                LogWriter.Write("Leaving...", ex);
                throw;
            }
        }

        /// <summary>
        /// Salva BandPlan in formato XML
        /// </summary>
        private void SaveSerializeBandPlanXmlFormat(int region, string dxcc)
        {
            try
            {
                // Both branches write the same global band plan; only the name differs,
                // bandplans_{dxcc}.xml for a specific entity or bandplans_{region}.xml otherwise.
                if (dxcc != "0")
                {
                    Stream stream = File.Open(Constants.Log4OMFolder + "bandplans_" + dxcc + ".xml", FileMode.Create);
                    XmlSerializer formatter = new XmlSerializer(typeof(BandPlan));
                    formatter.Serialize(stream, Storage.Storage.TheBandPlan);
                    stream.Close();
                }
                else
                {
                    Stream stream = File.Open(Constants.Log4OMFolder + "bandplans_" + region.ToString() + ".xml", FileMode.Create);
                    XmlSerializer formatter = new XmlSerializer(typeof(BandPlan));
                    formatter.Serialize(stream, Storage.Storage.TheBandPlan);
                    stream.Close();
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Picks the first file that exists. For a DXCC code the order is bandplans_{dxcc}.xml,
        /// bandplans_{dxcc}.bin, bandplans_{region}.xml, then bandplans_{region}.bin; with DXCC "0"
        /// it is the region .xml, then the region .bin. Example: region 1, DXCC "248", with only
        /// bandplans_1.bin present, reads that file. All of them are read with XmlSerializer.
        /// </summary>
        private BandPlan LoadDeserializeBandPlanXmlFormat(int region, string dxcc)
        {

            string sourceFile;

            // Set when the chosen source is an .xml file, which SaveBandPlan writes; it decides
            // whether a read failure falls back to the region .bin.
            bool fileToRemove = false;

            FileStream stream = null;

            try
            {
                sourceFile = string.Empty;

                // The region .bin is the last choice in both branches and is opened without an
                // existence check, so if it is missing the read throws FileNotFoundException.
                if (dxcc != "0")
                {
                    if (File.Exists(Constants.Log4OMFolder + "bandplans_" + dxcc + ".xml"))
                    {
                        sourceFile = Constants.Log4OMFolder + "bandplans_" + dxcc + ".xml";
                        LogWriter.Write("Bandplan: using File " + sourceFile, LogWriter.Log4OmLogLevel.Debug);
                        fileToRemove = true;
                    }
                    else if (File.Exists(Constants.Log4OMFolder + "bandplans_" + dxcc + ".bin"))
                    {
                        sourceFile = Constants.Log4OMFolder + "bandplans_" + dxcc + ".bin";
                        LogWriter.Write("Bandplan: using File " + sourceFile, LogWriter.Log4OmLogLevel.Debug);
                    }
                    else if (File.Exists(Constants.Log4OMFolder + "bandplans_" + region.ToString() + ".xml"))
                    {
                        sourceFile = Constants.Log4OMFolder + "bandplans_" + region.ToString() + ".xml";
                        LogWriter.Write("Bandplan: using File " + sourceFile, LogWriter.Log4OmLogLevel.Debug);
                        fileToRemove = true;
                    }
                    else
                    {
                        sourceFile = Constants.Log4OMFolder + "bandplans_" + region.ToString() + ".bin";
                        LogWriter.Write("Not Found-Using General" + sourceFile, LogWriter.Log4OmLogLevel.Debug);
                    }
                }
                else if (File.Exists(Constants.Log4OMFolder + "bandplans_" + region.ToString() + ".xml"))
                {
                    sourceFile = Constants.Log4OMFolder + "bandplans_" + region.ToString() + ".xml";
                    LogWriter.Write("Bandplan: using File " + sourceFile, LogWriter.Log4OmLogLevel.Debug);
                    fileToRemove = true;
                }
                else
                {
                    sourceFile = Constants.Log4OMFolder + "bandplans_" + region.ToString() + ".bin";
                    LogWriter.Write("Not Found-Using General" + sourceFile, LogWriter.Log4OmLogLevel.Debug);
                }


                XmlSerializer formatter = new XmlSerializer(typeof(BandPlan));
                stream = new FileStream(sourceFile, FileMode.Open, FileAccess.Read);
                XmlReader reader = new XmlTextReader(stream);
                BandPlan tempBandPlans = (BandPlan)formatter.Deserialize(reader);
                stream.Close();

                return tempBandPlans;
            }
            catch (Exception ex)
            {
                // Only a failed .xml source gets the fallback, and it always reads the region .bin
                // even when the failed file was DXCC-specific. A failure from a .bin source is
                // logged and rethrown.
                if (fileToRemove)
                {
                    try
                    {
                        LogWriter.Write(
                            "Deserialize failed. Removing existing "
                                + "Region file from application directory and "
                                + "attepmting to load a new file from application resources.", ex);

                        XmlSerializer formatter = new XmlSerializer(typeof(BandPlan));
                        // The stream variable is reused, so if this fallback read throws, the
                        // exception is rethrown from the catch below.
                        stream = new FileStream(Constants.Log4OMFolder + "bandplans_" + region.ToString() + ".bin", FileMode.Open, FileAccess.Read);
                        XmlReader reader = new XmlTextReader(stream);
                        BandPlan tempBandPlans = (BandPlan)formatter.Deserialize(reader);
                        stream.Close();

                        return tempBandPlans;
                    }
                    catch (Exception ex2)
                    {
                        LogWriter.Write(ex2);
                        throw;
                    }
                }
                else
                {
                    LogWriter.Write(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Writes Storage.Storage.TheResourceStrings to localization.xml after making sure the
        /// folder exists; errors are logged and rethrown.
        /// </summary>
        public void SaveLocalization()
        {
            LogWriter.Write("Entering...", LogWriter.Log4OmLogLevel.Debug);

            try
            {
                if (!Directory.Exists(Constants.Log4OMFolder))
                {
                    Directory.CreateDirectory(Constants.Log4OMFolder);
                }

                this.SaveSerializeLocalizationXmlFormat();

                LogWriter.Write("Leaving...", LogWriter.Log4OmLogLevel.Debug);
            }
            catch (Exception ex)
            {
                LogWriter.Write("Leaving...", ex);
                throw;
            }
        }

        /// <summary>
        /// Reads localization.xml with no existence check, so a missing file reaches the caller as
        /// a logged and rethrown exception.
        /// </summary>
        public ResourceStrings LoadLocalization()
        {
            LogWriter.Write("Entering...", LogWriter.Log4OmLogLevel.Debug);

            try
            {
                ResourceStrings returnResourceStrings = this.LoadDeserializeLocalizationXmlFormat();

                LogWriter.Write("Leaving...", LogWriter.Log4OmLogLevel.Debug);
                return returnResourceStrings;
            }
            catch (Exception ex)
            {
                LogWriter.Write("Leaving...", ex);
                throw;
            }
        }

        private void SaveSerializeLocalizationXmlFormat()
        {
            try
            {
                Stream stream = File.Open(Constants.Log4OMFolder + "localization.xml", FileMode.Create);
                XmlSerializer formatter = new XmlSerializer(typeof(ResourceStrings));
                formatter.Serialize(stream, Storage.Storage.TheResourceStrings);
                stream.Close();
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                throw;
            }
        }

        /// <summary>
        /// Errors are passed on unchanged to LoadLocalization, which logs them.
        /// </summary>
        private ResourceStrings LoadDeserializeLocalizationXmlFormat()
        {
            try
            {
                XmlSerializer formatter = new XmlSerializer(typeof(ResourceStrings));
                FileStream stream = new FileStream(Constants.Log4OMFolder + "localization.xml", FileMode.Open, FileAccess.Read);
                XmlReader reader = new XmlTextReader(stream);
                ResourceStrings tempResourceStrings = (ResourceStrings)formatter.Deserialize(reader);
                stream.Close();

                return tempResourceStrings;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the country list from path, or from countries.xml when path is null or empty. A
        /// missing file yields an empty Countries with a warning, while a read failure is logged
        /// and rethrown.
        /// </summary>
        public Countries LoadCountries(string path = "")
        {
            LogWriter.Write("Entering...", LogWriter.Log4OmLogLevel.Debug);

            if (string.IsNullOrEmpty(path))
            {
                path = Constants.Log4OMFolder + "countries.xml";
            }

            if (!File.Exists(path))
            {
                LogWriter.Write("NOT FOUND " + path, LogWriter.Log4OmLogLevel.Warn);
                return new Countries();
            }
            else
            {
                try
                {
                    XmlSerializer formatter = new XmlSerializer(typeof(Countries));
                    FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read);
                    // Setting XmlResolver to null stops the reader from resolving external
                    // resources, such as a DTD, referenced by the file.
                    XmlTextReader reader = new XmlTextReader(stream) { XmlResolver = null };
                    Countries tempCountryList = (Countries)formatter.Deserialize(reader);
                    stream.Close();

                    LogWriter.Write("Number of countries: " + tempCountryList.CountryList.Count.ToString(), LogWriter.Log4OmLogLevel.Debug);

                    // RefreshCountry is called on the loaded list before it is returned.
                    tempCountryList.RefreshCountry();

                    return tempCountryList;
                }
                catch (Exception ex)
                {
                    LogWriter.Write("Leaving with ERROR...", ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Downloads the country file synchronously to cty.xml and copies it over countries.xml.
        /// The in-memory list is not refreshed here; LoadCountries reads the new file. Errors are
        /// logged and rethrown, and then countries.xml is left as it was if the download failed.
        /// </summary>
        public void ImportCountries(string url)
        {

            try
            {
                LogWriter.Write("Entering...from " + url, LogWriter.Log4OmLogLevel.Debug);

                // The collection initializer adds the User-Agent header through the same "name:
                // value" form used elsewhere.
                WebClient wcDown = new WebClient
                {
                    Headers = { "User-Agent: Other" }
                };

                wcDown.DownloadFile(new Uri(url), Constants.Log4OMFolder + "cty.xml");

                // The third argument allows overwriting, so a previous countries.xml is replaced.
                File.Copy(Constants.Log4OMFolder + "cty.xml", Constants.Log4OMFolder + "countries.xml", true);

                LogWriter.Write("Leaving...", LogWriter.Log4OmLogLevel.Debug);
            }
            catch (Exception ex)
            {
                LogWriter.Write("Leaving...", ex);
                throw;
            }

            LogWriter.Write("Leaving...", LogWriter.Log4OmLogLevel.Debug);
        }

        /// <summary>
        ///  Saves Countries
        /// </summary>
        public void SaveCountries(Countries countries)
        {
            // Writes to the default countries.xml without stamping LastUpdate, unlike the overload
            // taking a file name.
            LogWriter.Write("Entering...", LogWriter.Log4OmLogLevel.Debug);

            try
            {
                Stream stream = File.Open(Constants.Log4OMFolder + "countries.xml", FileMode.Create);
                XmlSerializer formatter = new XmlSerializer(typeof(Countries));
                formatter.Serialize(stream, countries);
                stream.Close();
            }
            catch (Exception ex)
            {
                LogWriter.Write("Leaving...", ex);
                throw;
            }

            LogWriter.Write("Leaving...", LogWriter.Log4OmLogLevel.Debug);
        }

        public void SaveCountries(Countries countries, string fileName)
        {
            LogWriter.Write("Entering..." + fileName, LogWriter.Log4OmLogLevel.Debug);

            try
            {
                // LastUpdate holds the UTC date as a short date string in the current culture's
                // format, so its text depends on the machine's locale.
                countries.LastUpdate = DateTime.UtcNow.ToShortDateString();
                Stream stream = File.Open(fileName, FileMode.Create);
                XmlSerializer formatter = new XmlSerializer(typeof(Countries));
                formatter.Serialize(stream, countries);
                stream.Close();
            }
            catch (Exception ex)
            {
                LogWriter.Write("Leaving...", ex);
                throw;
            }

            LogWriter.Write("Leaving...", LogWriter.Log4OmLogLevel.Debug);
        }

        /// <summary>
        /// Saves a view configuration as Conf{ConfigType}.xml, for example ConfX.xml for a type
        /// named X, so ConfigType must be set before saving.
        /// </summary>
        public void SaveViewConfiguration(ViewConfigurations vc)
        {
            LogWriter.Write("Entering..." + vc.ConfigType.ToString() + "...", LogWriter.Log4OmLogLevel.Debug);

            try
            {
                this.SerializeViewConfXmlFormat(vc, Constants.Log4OMFolder + "Conf" + vc.ConfigType.ToString() + ".xml");
            }
            catch (Exception ex)
            {
                LogWriter.Write("Leaving... ", ex);
                throw;
            }

            LogWriter.Write("Leaving...", LogWriter.Log4OmLogLevel.Debug);
        }

        /// <summary>
        /// Public callers always get the first attempt; the reset flag is only set by the method's
        /// own retry.
        /// </summary>
        public ViewConfigurations LoadViewConfiguration(ConfigurationType configType)
        {
            return this.LoadViewConfiguration(configType, false);
        }

        /// <summary>
        /// Looks for Conf{type}.xml first, then Conf{type}.bin, and returns Init() defaults when
        /// neither exists. If the .xml fails to load on the first attempt, it is deleted and the
        /// method calls itself once with reset true, which then tries the .bin or defaults. Every
        /// other failure returns defaults, so callers never get an exception or null.
        /// </summary>
        private ViewConfigurations LoadViewConfiguration(ConfigurationType configType, bool reset)
        {
            string sourceFile;

            LogWriter.Write("Entering..." + configType.ToString(), LogWriter.Log4OmLogLevel.Debug);

            bool resetToDefault = false;

            sourceFile = string.Empty;
            try
            {
                // The .bin file is used only when no .xml exists, so once a .xml is saved it takes
                // precedence.
                if (!File.Exists(Constants.Log4OMFolder + "Conf" + configType.ToString() + ".xml"))
                {
                    LogWriter.Write("No Existing configuration... ", LogWriter.Log4OmLogLevel.Info);
                    if (!File.Exists(Constants.Log4OMFolder + "Conf" + configType.ToString() + ".bin"))
                    {
                        LogWriter.Write("Not Found... ", LogWriter.Log4OmLogLevel.Info);
                        ViewConfigurations defConfig = new ViewConfigurations().Init();
                        defConfig.ConfigType = configType;
                        return defConfig;
                    }
                    else
                    {
                        sourceFile = Constants.Log4OMFolder + "Conf" + configType.ToString() + ".bin";
                    }
                }
                else
                {
                    sourceFile = Constants.Log4OMFolder + "Conf" + configType.ToString() + ".xml";
                    // Only a failed .xml source is deleted and retried; a .bin source that fails
                    // goes straight to defaults and the file stays.
                    resetToDefault = true;
                }

                ViewConfigurations tempViewConfigurations = this.DeserializeViewConfXmlFormat(sourceFile, configType);
                if (tempViewConfigurations == null)
                {
                    throw new Exception("NULL OBJECT...from deserialize");
                }

                LogWriter.Write("Leaving... ", LogWriter.Log4OmLogLevel.Debug);
                return tempViewConfigurations;
            }
            catch (Exception ex)
            {
                // The reset flag limits the retry to one, so a failing second load cannot recurse
                // again.
                if ((resetToDefault) && (!reset))
                {
                    LogWriter.Write("Deserialize failed. Removing existing configuration file...", ex);
                    try
                    {
                        // The delete is limited to paths containing "Conf", which the paths built
                        // above always contain.
                        if (sourceFile.Contains("Conf"))
                        {
                            File.Delete(sourceFile);
                        }
                        return this.LoadViewConfiguration(configType, true);
                    }
                    catch (Exception exception)
                    {
                        LogWriter.Write("Leaving with ...", exception);
                        ViewConfigurations tempViewConfigurations = new ViewConfigurations().Init();
                        tempViewConfigurations.ConfigType = configType;
                        return tempViewConfigurations;
                    }
                }
                else
                {
                    // The default configuration carries the requested type, so a later
                    // SaveViewConfiguration writes to the right file name.
                    ViewConfigurations tempViewConfigurations = new ViewConfigurations().Init();
                    tempViewConfigurations.ConfigType = configType;
                    return tempViewConfigurations;
                }
            }
        }

        /// <summary>
        /// Deletes only the .xml file; a Conf{type}.bin, if present, is what LoadViewConfiguration
        /// reads next. Returns false only if the delete throws.
        /// </summary>
        public bool ResetViewConfiguration(ConfigurationType configType)
        {
            try
            {
                if (File.Exists(Constants.Log4OMFolder + "Conf" + configType.ToString() + ".xml"))
                {
                    File.Delete(Constants.Log4OMFolder + "Conf" + configType.ToString() + ".xml");
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the configuration as XML to filePath, truncating any previous file and creating
        /// Constants.Log4OMFolder first; errors pass to the caller.
        /// </summary>
        private void SerializeViewConfXmlFormat(ViewConfigurations vc, string filePath)
        {
            try
            {
                if (!Directory.Exists(Constants.Log4OMFolder))
                {
                    Directory.CreateDirectory(Constants.Log4OMFolder);
                }
                using (Stream stream = File.Open(filePath, FileMode.Create))
                {
                    XmlSerializer formatter = new XmlSerializer(typeof(ViewConfigurations));
                    formatter.Serialize(stream, vc);
                    stream.Close();
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Reads a view configuration and removes columns that are no longer valid. A removal
        /// triggers a save, so a .bin source produces a new Conf{type}.xml that later loads prefer.
        /// </summary>
        private ViewConfigurations DeserializeViewConfXmlFormat(string sourceFile, ConfigurationType configType)
        {
            try
            {
                XmlSerializer formatter = new XmlSerializer(typeof(ViewConfigurations));
                FileStream stream = new FileStream(sourceFile, FileMode.Open, FileAccess.Read);
                XmlReader reader = new XmlTextReader(stream);
                ViewConfigurations tempViewConfigurations = (ViewConfigurations)formatter.Deserialize(reader);
                // The type comes from the caller rather than the file, and SaveViewConfiguration
                // below uses it to choose the file name.
                tempViewConfigurations.ConfigType = configType;
                stream.Close();

                try
                {
                    // verifica validità colonne
                    var viewConfigs = new ViewConfigurations();
                    // A fresh Init() set serves as the list of known columns; a saved column
                    // missing from it, or marked not Selectable, is dropped.
                    viewConfigs = viewConfigs.Init();
                    bool validateColumns = false;
                    // The loop runs backward so RemoveAt does not shift entries that have not been
                    // checked yet.
                    for (int i = tempViewConfigurations.Count - 1; i >= 0; i--)
                    {
                        var column = viewConfigs.GetById(tempViewConfigurations[i].ColumnId);

                        if (column == null || !column.Selectable)
                        {
                            LogWriter.Write("Removing Invalid Setting..." + tempViewConfigurations[i].ColumnId, LogWriter.Log4OmLogLevel.Info);
                            tempViewConfigurations.RemoveAt(i);
                            validateColumns = true;
                        }
                    }

                    // The file is rewritten only when something was removed, so a clean file is
                    // not touched.
                    if (validateColumns)
                    {
                        SaveViewConfiguration(tempViewConfigurations);
                    }
                }
                catch (Exception ex)
                {
                    LogWriter.Write("Checking Valid Columns ERROR..." + sourceFile, ex);
                    throw;
                }

                return tempViewConfigurations;
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                throw;

            }
        }

        /// <summary>
        /// Save LabelFormat
        /// </summary>
        public void SaveLabelFormat(LabelFormat labelFormat)
        {
            LogWriter.Write("Entering...", LogWriter.Log4OmLogLevel.Debug);

            try
            {
                // The file name is the label name plus ".bin" in Constants.Log4OMLabelFolder,
                // written with BinaryFormatter; a name with characters invalid in file names makes
                // the save throw.
                this.SerializeLabelFormatBinaryFormat(labelFormat, Constants.Log4OMLabelFolder + labelFormat.LabelName + ".bin");

                LogWriter.Write("Leaving...", LogWriter.Log4OmLogLevel.Debug);
            }
            catch (Exception ex)
            {
                LogWriter.Write("Leaving...", ex);
                throw;
            }
        }

        /// <summary>
        /// Load LabelFormat
        /// </summary>
        public LabelFormat LoadLabelFormat(string labelName)
        {
            // Never throws. A missing or unreadable label file yields a new default LabelFormat,
            // and the error is logged.
            try
            {
                LogWriter.Write("Entering...", LogWriter.Log4OmLogLevel.Debug);

                string filename = Constants.Log4OMLabelFolder + labelName + ".bin";

                // Builds the same path that SaveLabelFormat writes, so names are matched exactly
                // as given.
                if (!File.Exists(filename))
                {
                    LogWriter.Write("Warning: " + filename + " Not Found!...Using Default Label", LogWriter.Log4OmLogLevel.Warn);
                    return new LabelFormat();
                }

                LabelFormat returnLabelFormat = this.DeserializeLabelFormatBinaryFormat(Constants.Log4OMLabelFolder + labelName + ".bin");

                LogWriter.Write("Leaving...", LogWriter.Log4OmLogLevel.Debug);
                return returnLabelFormat;
            }
            catch (Exception ex)
            {
                LogWriter.Write("Leaving...", ex);
                return new LabelFormat();
            }
        }

        private void SerializeLabelFormatBinaryFormat(object labelFormat, string filePath)
        {
            try
            {
                if (!Directory.Exists(Constants.Log4OMLabelFolder))
                {
                    Directory.CreateDirectory(Constants.Log4OMLabelFolder);
                }
                using (Stream stream = File.Open(filePath, FileMode.Create))
                {
                    BinaryFormatter formatter = new BinaryFormatter();
                    formatter.Serialize(stream, labelFormat);
                    stream.Close();
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The cast to LabelFormat throws InvalidCastException if the file holds another type,
        /// which LoadLabelFormat turns into a default label.
        /// </summary>
        private LabelFormat DeserializeLabelFormatBinaryFormat(string filePath)
        {
            try
            {
                Stream stream = File.Open(filePath, FileMode.Open, FileAccess.Read);
                BinaryFormatter formatter = new BinaryFormatter();
                object labelFormat = formatter.Deserialize(stream);
                stream.Close();
                return (LabelFormat)labelFormat;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Salva Difinizione degli Award
        /// </summary>
        public void SaveAwardList(Awards awards)
        {
            LogWriter.Write("Entering...", LogWriter.Log4OmLogLevel.Debug);

            try
            {
                // Awards.bin holds XmlSerializer output despite its extension.
                this.SerializeAwardListBinaryFormat(awards, Constants.Log4OMFolder + "Awards.bin");

                LogWriter.Write("Leaving...", LogWriter.Log4OmLogLevel.Debug);
            }
            catch (Exception ex)
            {
                LogWriter.Write("Leaving...", ex);
                throw;
            }
        }

        /// <summary>
        /// Carica Lista degli Award
        /// </summary>
        public Awards LoadAwardList()
        {
            try
            {
                LogWriter.Write("Entering...", LogWriter.Log4OmLogLevel.Debug);

                // A missing file and a failed read both give an empty Awards; only the log level
                // differs.
                if (!File.Exists(Constants.Log4OMFolder + "Awards.bin"))
                {
                    LogWriter.Write("Warning: Awards Not Found!", LogWriter.Log4OmLogLevel.Warn);
                    return new Awards();
                }

                var returnLabelFormat = this.DeserializeAwardListBinaryFormat(Constants.Log4OMFolder + "Awards.bin");

                LogWriter.Write("Leaving...", LogWriter.Log4OmLogLevel.Debug);
                return returnLabelFormat;
            }
            catch (Exception ex)
            {
                LogWriter.Write("Leaving with ERROR...", ex);
                return new Awards();
            }
        }

        /// <summary>
        ///   Salva la lista degli Award in formato XML
        /// </summary>
        private void SerializeAwardListBinaryFormat(object awards, string filePath)
        {
            try
            {
                using (Stream stream = File.Open(filePath, FileMode.Create))
                {
                    // The object is written as Awards through XmlSerializer, so passing any other
                    // type throws InvalidOperationException.
                    XmlSerializer formatter = new XmlSerializer(typeof(Awards));
                    formatter.Serialize(stream, awards);
                    stream.Close();
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Carica la lista degli Award in formato XML
        /// </summary>
        private Awards DeserializeAwardListBinaryFormat(string filePath)
        {
            try
            {
                // Reads Awards.bin from Constants.Log4OMFolder with XmlSerializer, matching
                // SerializeAwardListBinaryFormat.
                XmlSerializer formatter = new XmlSerializer(typeof(Awards));
                FileStream stream = new FileStream(Constants.Log4OMFolder + "Awards.bin", FileMode.Open, FileAccess.Read);
                XmlReader reader = new XmlTextReader(stream);
                Awards returnAwardList = (Awards)formatter.Deserialize(reader);
                stream.Close();
                return returnAwardList;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        ///  Salva la Query
        /// </summary>
        public void SaveQueryParametersSet(QueryParametersSet queryParametersSet)
        {
            LogWriter.Write("Entering...", LogWriter.Log4OmLogLevel.Debug);

            try
            {
                // The query set is written with BinaryFormatter to QueryParameters.bin, which
                // LoadQueryParametersSet reads back.
                this.SerializeQueryParametersSetBinaryFormat(queryParametersSet, Constants.Log4OMFolder + "QueryParameters.bin");

                LogWriter.Write("Leaving...", LogWriter.Log4OmLogLevel.Debug);
            }
            catch (Exception ex)
            {
                LogWriter.Write("Leaving...", ex);
                throw;
            }
        }

        /// <summary>
        /// Carica Query
        /// </summary>
        public QueryParametersSet LoadQueryParametersSet()
        {
            try
            {
                LogWriter.Write("Entering...", LogWriter.Log4OmLogLevel.Debug);

                // A missing file and a failed read both return an empty QueryParametersSet, so
                // callers never get null or an exception.
                if (!File.Exists(Constants.Log4OMFolder + "QueryParameters.bin"))
                {
                    LogWriter.Write("Warning: QueryParameters Not Found!", LogWriter.Log4OmLogLevel.Warn);
                    return new QueryParametersSet();
                }

                QueryParametersSet returnQueryParametersSet = this.DeserializeQueryParametersSetBinaryFormat(Constants.Log4OMFolder + "QueryParameters.bin");

                LogWriter.Write("Leaving...", LogWriter.Log4OmLogLevel.Debug);
                return returnQueryParametersSet;
            }
            catch (Exception ex)
            {
                LogWriter.Write("Leaving...", ex);
                return new QueryParametersSet();
            }
        }

        private void SerializeQueryParametersSetBinaryFormat(object pOBject, string filePath)
        {
            try
            {
                if (!Directory.Exists(Constants.Log4OMFolder))
                {
                    Directory.CreateDirectory(Constants.Log4OMFolder);
                }
                using (Stream stream = File.Open(filePath, FileMode.Create))
                {
                    // Uses BinaryFormatter, so DeserializeQueryParametersSetBinaryFormat must use
                    // the same formatter to read it back.
                    BinaryFormatter formatter = new BinaryFormatter();
                    formatter.Serialize(stream, pOBject);
                    stream.Close();
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        ///  deserializza
        /// </summary>
        private QueryParametersSet DeserializeQueryParametersSetBinaryFormat(string filePath)
        {
            try
            {
                Stream stream = File.Open(filePath, FileMode.Open, FileAccess.Read);
                BinaryFormatter formatter = new BinaryFormatter();
                // The cast fails if the file holds another type; LoadQueryParametersSet catches
                // that.
                QueryParametersSet pOBject = (QueryParametersSet)formatter.Deserialize(stream);
                stream.Close();
                return pOBject;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Lists saved net control logs by file name without extension. A missing folder throws
        /// DirectoryNotFoundException, which is logged, and an empty list is returned.
        /// </summary>
        public List<string> LoadNetControlList()
        {
            var returnNet = new List<string>();

            try
            {

                // Only *.bin files count, matching the names SerializeNetControlBinaryFormat
                // writes.
                var files = Directory.GetFiles(Constants.Log4OMNetControlFolder, "*.bin");
                foreach (string file in files)
                {
                    returnNet.Add(Path.GetFileNameWithoutExtension(file));
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                return new List<string>();
            }
            return returnNet;
        }

        /// <summary>
        /// Deletes the named log file if it exists; errors are logged, not rethrown.
        /// </summary>
        public void DeleteNetControl(string netControlName)
        {
            try
            {
                // The name is used as given, without the Trim that LoadNetControl and
                // SerializeNetControlBinaryFormat apply.
                if (File.Exists(Constants.Log4OMNetControlFolder + netControlName + ".bin"))
                {
                    File.Delete(Constants.Log4OMNetControlFolder + netControlName + ".bin");
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        ///  Salva il file di log della rete
        /// </summary>
        public void SaveNetControl(NetControlLog netControl)
        {
            LogWriter.Write("Entering...", LogWriter.Log4OmLogLevel.Debug);

            try
            {
                // Serialization rejects a log without a name, and that error is logged and
                // rethrown here.
                this.SerializeNetControlBinaryFormat(netControl);
                LogWriter.Write("Leaving...", LogWriter.Log4OmLogLevel.Debug);
            }
            catch (Exception ex)
            {
                LogWriter.Write("Leaving...", ex);
                throw;
            }
        }

        /// <summary>
        /// Carica il file di log della rete
        /// </summary>
        public NetControlLog LoadNetControl(string netControlName)
        {
            try
            {
                LogWriter.Write("Entering...", LogWriter.Log4OmLogLevel.Debug);

                // The existence check uses the trimmed name, matching how
                // SerializeNetControlBinaryFormat names the file.
                if (!File.Exists(Constants.Log4OMNetControlFolder + netControlName.Trim() + ".bin"))
                {
                    LogWriter.Write("Warning: NetControl Not Found! Creating...", LogWriter.Log4OmLogLevel.Warn);
                    // A missing log becomes a new empty one with a fresh NetControlId; LogName is
                    // left unset, so it must be assigned before the first save.
                    return new NetControlLog() { NetControlId = Guid.NewGuid() };
                }

                NetControlLog returnNetControlLog = this.DeserializeNetControlBinaryFormat(netControlName);
                // LogName is set from the requested name rather than taken from the file, so the
                // next save goes back to the same file.
                returnNetControlLog.LogName = netControlName;
                if (returnNetControlLog.NetControlId == Guid.Empty)
                {
                    returnNetControlLog.NetControlId = Guid.NewGuid();
                }

                LogWriter.Write("Leaving...", LogWriter.Log4OmLogLevel.Debug);
                return returnNetControlLog;
            }
            catch (Exception ex)
            {
                LogWriter.Write("Leaving...", ex);
                return new NetControlLog() { NetControlId = Guid.NewGuid() };
            }
        }

        /// <summary>
        ///   Salva in formato XML un log della rete
        /// </summary>
        private void SerializeNetControlBinaryFormat(NetControlLog netControl)
        {
            try
            {
                if (!Directory.Exists(Constants.Log4OMNetControlFolder))
                {
                    Directory.CreateDirectory(Constants.Log4OMNetControlFolder);
                }

                // The trimmed LogName becomes the file name, so an empty name is rejected before
                // any file is created.
                if (string.IsNullOrEmpty(netControl.LogName))
                {
                    throw new Exception("No NetName defined");
                }

                // The content is XmlSerializer output stored with a .bin extension, overwriting
                // any earlier file of that name.
                using (Stream stream = File.Open(Constants.Log4OMNetControlFolder + netControl.LogName.Trim() + ".bin", FileMode.Create))
                {
                    XmlSerializer formatter = new XmlSerializer(typeof(NetControlLog));
                    formatter.Serialize(stream, netControl);
                    stream.Close();
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        ///  Carica da formato XML un log della rete
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns>Log</returns>
        private NetControlLog DeserializeNetControlBinaryFormat(string filePath)
        {
            FileStream stream = null;
            try
            {
                NetControlLog nyLog = null;
                // Opens {name}.bin in the net control folder; an XmlTextReader is wrapped around
                // the stream so both read attempts below use the same reader.
                stream = new FileStream(Constants.Log4OMNetControlFolder + filePath + ".bin", FileMode.Open, FileAccess.Read);
                XmlReader reader = new XmlTextReader(stream);

                try
                {
                    XmlSerializer formatter = new XmlSerializer(typeof(NetControlLog));
                    nyLog = (NetControlLog)formatter.Deserialize(reader);
                }
                catch
                {
                    //try old format
                    try
                    {
                        // If the NetControlLog read fails, the file is read as a serialized Log
                        // and wrapped as the ListOfQso of a new NetControlLog; if that also fails
                        // the exception is rethrown.
                        nyLog = new NetControlLog();
                        XmlSerializer formatter = new XmlSerializer(typeof(Log));
                        nyLog.ListOfQso = (Log)formatter.Deserialize(reader);
                    }
                    catch
                    {
                        throw;
                    }
                }
                return nyLog;
            }
            catch
            {
                throw;
            }
            finally
            {
                // The stream is closed on every path; an error while closing is ignored so it
                // cannot hide the result or the original exception.
                try
                {
                    if (stream != null)
                    {
                        stream.Close();
                    }
                }
                catch
                {
                    //just ignored
                }
            }
        }

        /// <summary>
        ///   Salva Ranking
        /// </summary>
        private void SaveRanking()
        {
            LogWriter.Write("Entering...", LogWriter.Log4OmLogLevel.Debug);

            try
            {
                // Writes Storage.Storage.MostWantedRanking to mostwanted_ranking.xml; errors are
                // logged and rethrown to the caller.
                this.SerializeMostWantedRankingXmlFormat(Storage.Storage.MostWantedRanking, Constants.Log4OMFolder + "mostwanted_ranking.xml");

                LogWriter.Write("Leaving...", LogWriter.Log4OmLogLevel.Debug);
            }
            catch (Exception ex)
            {
                LogWriter.Write("Leaving...", ex);
                throw;
            }
        }

        public void LoadRanking(string url)
        {
            try
            {
                LogWriter.Write("Entering...", LogWriter.Log4OmLogLevel.Debug);

                // With no local file the ranking is downloaded and parsed, which also writes the
                // file, so later loads read it from disk.
                if (!File.Exists(Constants.Log4OMFolder + "mostwanted_ranking.xml"))
                {
                    LogWriter.Write("Warning: Ranking Not Found!", LogWriter.Log4OmLogLevel.Warn);
                    LoadRankingFromWeb(url);
                    return;
                }

                // The shared ranking is replaced by the file's content.
                Storage.Storage.MostWantedRanking = this.DeserializeMostWantedRankingXmlFormat();

                LogWriter.Write("Leaving...", LogWriter.Log4OmLogLevel.Debug);
            }
            catch (Exception ex)
            {
                LogWriter.Write("Leaving...", ex);
                // Any failure leaves an empty ranking in Storage.Storage rather than null.
                Storage.Storage.MostWantedRanking = new MostWantedRanking();
            }
        }

        public void LoadRankingFromWeb(string URL)
        {
            string tempStr = string.Empty;
            MostWantedRank tempMostWantedRank;

            try
            {
                // The shared ranking is emptied before the download. A failed request therefore
                // leaves it empty, and the error is only logged.
                Storage.Storage.MostWantedRanking = new MostWantedRanking();

                using (WebClient wc = new WebClient())
                {
                    wc.Headers.Add("User-Agent: Other");
                    tempStr = wc.DownloadString(URL);
                }
                // The body is parsed as a flat object of quoted pairs. Braces are removed, the
                // text is split on commas, and each pair loses its quotes and is split on ':'.
                // Example: "3":"120" gives Ranking 3 and Dxcc 120.
                tempStr = tempStr.Replace("{", string.Empty).Replace("}", string.Empty);

                foreach (string itr in tempStr.Split(','))
                {
                    try
                    {
                        // A pair that is not two integers throws on int.Parse or on array access
                        // and is skipped by the inner catch.
                        String[] array = itr.Replace("\"", string.Empty).Split(':');
                        tempMostWantedRank = new MostWantedRank();

                        tempMostWantedRank.Ranking = int.Parse(array[0].ToString());
                        tempMostWantedRank.Dxcc = int.Parse(array[1].ToString());
                        // Downloaded ranks carry no emission type and are marked UNDEFINED.
                        tempMostWantedRank.Emission = BandPlanEmissionTypeEnum.UNDEFINED;
                        Storage.Storage.MostWantedRanking.Add(tempMostWantedRank);
                    }
                    catch
                    {
                        //on parseline exception
                        //just ignored
                    }
                }
                // The parsed ranking is written to disk, and an error while saving is logged by
                // the outer catch.
                this.SaveRanking();
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        private void SerializeMostWantedRankingXmlFormat(object pOBject, string filePath)
        {
            try
            {
                using (Stream stream = File.Open(filePath, FileMode.Create))
                {
                    XmlSerializer formatter = new XmlSerializer(typeof(MostWantedRanking));
                    formatter.Serialize(stream, pOBject);
                    stream.Close();
                }
            }
            catch
            {
                throw;
            }
        }

        private MostWantedRanking DeserializeMostWantedRankingXmlFormat()
        {
            try
            {
                XmlSerializer formatter = new XmlSerializer(typeof(MostWantedRanking));
                FileStream stream = new FileStream(Constants.Log4OMFolder + "mostwanted_ranking.xml", FileMode.Open, FileAccess.Read);
                XmlReader reader = new XmlTextReader(stream);
                MostWantedRanking returnMostWantedRanking = (MostWantedRanking)formatter.Deserialize(reader);
                stream.Close();
                return returnMostWantedRanking;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Salva Filtri Cluster
        /// </summary>
        public void SaveRegExpFilters(RegularExpressionFilters filters, RegExpAreaEnum regexpArea)
        {
            // Logs the area and the number of filters; a null filters argument throws here, before
            // the try.
            LogWriter.Write("Saving RegExp " + regexpArea.ToString() + " items. " + filters.Count.ToString(), LogWriter.Log4OmLogLevel.Debug);

            try
            {
                // Errors are logged and rethrown to the caller.
                this.SerializeRegExpFiltersBinaryFormat(filters, regexpArea);
                LogWriter.Write("Leaving...#" + regexpArea.ToString(), LogWriter.Log4OmLogLevel.Debug);
            }
            catch (Exception ex)
            {
                LogWriter.Write("Error on saving Filters" + regexpArea.ToString(), ex);
                throw;
            }
        }

        /// <summary>
        ///  Carica Filtri Cluster
        /// </summary>
        public RegularExpressionFilters LoadRegExpFilters(RegExpAreaEnum regexpArea)
        {
            RegularExpressionFilters returnRegExpTemplateCollection;
            try
            {
                returnRegExpTemplateCollection = new RegularExpressionFilters();

                LogWriter.Write("Loading RegExp filedname", LogWriter.Log4OmLogLevel.Debug);
                // DeserializeFiltersBinaryFormat picks the source file and returns an empty
                // collection when none exists.
                returnRegExpTemplateCollection = this.DeserializeFiltersBinaryFormat(regexpArea);

                // Rules with no RuleId get a new Guid. These ids are not written back here, so
                // they change on each load until the filters are saved.
                foreach (RegularExpressionFilter item in returnRegExpTemplateCollection)
                {
                    if (item.RuleId == Guid.Empty)
                    {
                        item.RuleId = Guid.NewGuid();
                    }
                }

                LogWriter.Write("Leaving... " + regexpArea.ToString(), LogWriter.Log4OmLogLevel.Debug);
                return returnRegExpTemplateCollection;
            }
            catch (Exception ex)
            {
                // Any failure, including a corrupt file that could not be replaced, gives an empty
                // filter collection.
                LogWriter.Write("Cannot load *** " + regexpArea.ToString(), ex);
                return new RegularExpressionFilters();
            }
        }

        /// <summary>
        ///  Salva in formato binario i filtri per recupero lista filtri
        /// </summary>
        private void SerializeRegExpFiltersBinaryFormat(object pObject, RegExpAreaEnum regexpArea)
        {
            try
            {
                // RegExpFilter{area}.xml is written with BinaryFormatter despite its .xml
                // extension, truncating any previous file.
                using (Stream stream = File.Open(Constants.Log4OMFolder + "RegExpFilter" + regexpArea.ToString() + ".xml", FileMode.Create))
                {
                    BinaryFormatter formatter = new BinaryFormatter();
                    formatter.Serialize(stream, pObject);
                    stream.Close();
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                throw;
            }
        }

        /// <summary>
        /// Carica da formato binario i filtri per recupero lista filtri
        /// </summary>
        private RegularExpressionFilters DeserializeFiltersBinaryFormat(RegExpAreaEnum regexpArea)
        {
            try
            {
                string fileNameSource = string.Empty;

                // The area file comes first. If it cannot be read it is deleted and
                // FavoriteFilename.bin is used when present; if that file is absent too, the open
                // below targets the deleted path and throws.
                if (File.Exists(Constants.Log4OMFolder + "RegExpFilter" + regexpArea.ToString() + ".xml"))
                {
                    fileNameSource = Constants.Log4OMFolder + "RegExpFilter" + regexpArea.ToString() + ".xml";
                    LogWriter.Write("Using " + regexpArea.ToString(), LogWriter.Log4OmLogLevel.Info);
                    try
                    {
                        using (Stream stream = File.Open(fileNameSource, FileMode.Open, FileAccess.Read))
                        {
                            BinaryFormatter formatter = new BinaryFormatter();
                            RegularExpressionFilters returnFilters = (RegularExpressionFilters)formatter.Deserialize(stream);
                            stream.Close();
                            return returnFilters;
                        }
                    }
                    catch (Exception deEx)
                    {
                        LogWriter.Write(deEx);
                        // Deleting the unreadable file means the next load goes straight to the
                        // fallback files.
                        File.Delete(fileNameSource);

                        if (File.Exists(Constants.Log4OMFolder + "FavoriteFilename.bin"))
                        {
                            fileNameSource = Constants.Log4OMFolder + "FavoriteFilename.bin";
                            LogWriter.Write("Using FavoriteFilename", LogWriter.Log4OmLogLevel.Info);
                        }
                    }
                }
                else if (File.Exists(Constants.Log4OMFolder + "RegExpFilter.bin"))
                {
                    // The shared RegExpFilter.bin is used only when no area-specific file exists.
                    fileNameSource = Constants.Log4OMFolder + "RegExpFilter.bin";
                    LogWriter.Write("Using RegExpFilter", LogWriter.Log4OmLogLevel.Info);
                }
                else if (File.Exists(Constants.Log4OMFolder + "FavoriteFilename.bin"))
                {
                    // FavoriteFilename.bin is the last file tried before giving up.
                    fileNameSource = Constants.Log4OMFolder + "FavoriteFilename.bin";
                    LogWriter.Write("Using FavoriteFilename", LogWriter.Log4OmLogLevel.Info);
                }
                else
                {
                    // No file at all is a normal case and returns an empty collection rather than
                    // throwing.
                    LogWriter.Write("Not found " + regexpArea.ToString() + " Using General...", LogWriter.Log4OmLogLevel.Warn);
                    return new RegularExpressionFilters();
                }

                // Every fallback source is read with BinaryFormatter and must hold a
                // RegularExpressionFilters.
                using (Stream stream = File.Open(fileNameSource, FileMode.Open, FileAccess.Read))
                {
                    BinaryFormatter formatter = new BinaryFormatter();
                    RegularExpressionFilters returnFilters = (RegularExpressionFilters)formatter.Deserialize(stream);
                    stream.Close();
                    return returnFilters;
                }

            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                throw;
            }
        }

        /// <summary>
        /// Load text file
        /// </summary>
        public List<string> LoadTextFile(string fileName)
        {
            StreamReader sr = null;

            try
            {
                var returnList = new List<string>();

                LogWriter.Write("Entering... " + fileName, LogWriter.Log4OmLogLevel.Debug);
                if (!File.Exists(fileName))
                {
                    LogWriter.Write("Error: not found " + fileName, LogWriter.Log4OmLogLevel.Warn);
                    return new List<string>();
                }

                // Returns every line trimmed, blank lines included as empty strings. A missing
                // file or a read error gives an empty list, and the reader is closed in finally.
                sr = new StreamReader(fileName);
                string line;

                while ((line = sr.ReadLine()) != null)
                {
                    // Trimming removes leading and trailing whitespace, so indentation is not
                    // kept.
                    returnList.Add(line.Trim());
                }

                LogWriter.Write("Leaving...", LogWriter.Log4OmLogLevel.Debug);
                return returnList;
            }
            catch (Exception ex)
            {
                // A failure partway through discards the lines already read and returns an empty
                // list.
                LogWriter.Write("Error: Cannot process...", ex);
                return new List<string>();

            }
            finally
            {
                if (sr != null)
                {
                    sr.Close();
                }
            }
        }

        /// <summary>
        /// Load text file as dictionary
        /// </summary>
        public Dictionary<string, string> LoadTextFileAsDictionary(string fileName, char splitChar)
        {
            string[] stringArray;
            StreamReader sr = null;

            try
            {
                var returnDictionary = new Dictionary<string, string>();

                LogWriter.Write("Entering... " + fileName, LogWriter.Log4OmLogLevel.Debug);
                if (!File.Exists(fileName))
                {
                    LogWriter.Write("Error: not found " + fileName, LogWriter.Log4OmLogLevel.Warn);
                    return new Dictionary<string, string>();
                }

                sr = new StreamReader(fileName);
                string line;

                while ((line = sr.ReadLine()) != null)
                {
                    // Only lines that split into exactly two parts are kept, without trimming.
                    // With '|' as the separator, "a|b" gives key "a" and value "b", while "a|b|c"
                    // and lines without '|' are skipped.
                    stringArray = line.Split(splitChar);
                    if (stringArray.Length == 2)
                    {
                        // For a duplicate key the first value is kept and the later one is logged
                        // as a warning.
                        if (!returnDictionary.ContainsKey(stringArray[0]))
                        {
                            returnDictionary.Add(stringArray[0], stringArray[1]);
                        }
                        else
                        {
                            LogWriter.Write("Duplicate item: " + stringArray[0], LogWriter.Log4OmLogLevel.Warn);
                        }
                    }
                }

                LogWriter.Write("Leaving...", LogWriter.Log4OmLogLevel.Debug);
                return returnDictionary;
            }
            catch (Exception ex)
            {
                LogWriter.Write("Error: Cannot process...", ex);
                return new Dictionary<string, string>();

            }
            finally
            {
                if (sr != null)
                {
                    sr.Close();
                }
            }
        }

        public void WriteTextFileFromDictionary(string fileName, char splitChar, Dictionary<string, string> tempList)
        {
            try
            {
                LogWriter.Write("Writing... " + fileName, LogWriter.Log4OmLogLevel.Debug);

                // The file is overwritten; each pair becomes key, separator, value on its own
                // line, the layout LoadTextFileAsDictionary reads as long as neither part contains
                // the separator.
                using (StreamWriter rawSave = new StreamWriter(fileName))
                {
                    foreach (KeyValuePair<string, string> kvp in tempList)
                    {
                        rawSave.WriteLine(kvp.Key + splitChar.ToString() + kvp.Value);
                    }
                }
                LogWriter.Write("End writing...", LogWriter.Log4OmLogLevel.Debug);

            }
            catch (Exception ex)
            {
                LogWriter.Write("Error on: ", ex);
            }
        }

        public void WriteTextFileFromList(string fileName, List<string> tempList)
        {
            try
            {
                LogWriter.Write("Writing... " + fileName, LogWriter.Log4OmLogLevel.Debug);

                // Overwrites fileName with one list item per line; errors are logged, not
                // rethrown.
                using (StreamWriter rawSave = new StreamWriter(fileName))
                {
                    foreach (string kvp in tempList)
                    {
                        rawSave.WriteLine(kvp);
                    }
                }
                LogWriter.Write("End writing...", LogWriter.Log4OmLogLevel.Debug);

            }
            catch (Exception ex)
            {
                LogWriter.Write("Error on: ", ex);
            }
        }

        /// <summary>
        /// Load text file
        /// </summary>
        public string LoadFile(string fileName)
        {
            StreamReader sr = null;

            try
            {
                LogWriter.Write("Entering... " + fileName, LogWriter.Log4OmLogLevel.Debug);
                if (!File.Exists(fileName))
                {
                    LogWriter.Write("Error: not found " + fileName, LogWriter.Log4OmLogLevel.Warn);
                    return string.Empty;
                }

                sr = new StreamReader(fileName);
                // Returns the whole file as read, without trimming; a missing file or error
                // returns an empty string, so an empty file and a failure look the same.
                string filter = sr.ReadToEnd();

                LogWriter.Write("Leaving...", LogWriter.Log4OmLogLevel.Debug);
                return filter;
            }

            catch (Exception ex)
            {
                LogWriter.Write("Error: Cannot process...", ex);
                return string.Empty;
            }
            finally
            {
                if (sr != null)
                {
                    sr.Close();
                }
            }
        }

        public BratavexDatabase LoadBratavexDatabase()
        {
            string[] stringArray;
            Summit tempSummit;
            int i, start, end;
            string tempString;
            int exportPosition;
            // The summit list is built as lines are read, so it is returned with whatever was
            // parsed even if a later step fails.
            BratavexDatabase summitList = new BratavexDatabase();

            try
            {
                LogWriter.Write("Entering...", LogWriter.Log4OmLogLevel.Debug);

                foreach (string itr in this.LoadTextFile(Constants.Log4OMFolder + "summitslist.csv"))
                {
                    try
                    {
                        // Blank lines, the "SUMMITCODE" header and any line starting with "V"
                        // (compared in upper case) are logged and skipped.
                        if ((string.IsNullOrEmpty(itr)) || (itr.ToUpper().StartsWith("SUMMITCODE")) || (itr.ToUpper().StartsWith("V")))
                        {
                            LogWriter.Write(itr, LogWriter.Log4OmLogLevel.Debug);
                            continue;
                        }

                        var stringList = new Dictionary<int, int>();
                        int nextStart = 0;
                        int nextEnd = 0;

                        i = 0;

                        // Records each quoted span as opening index to closing index. Example:
                        // X,"a,b",c has quotes at 2 and 6, so the entry (2, 6) is added. Without a
                        // closing quote no span is added and i jumps to the end, which ends the
                        // loop.
                        do
                        {
                            // Only a quote at position 1 or later is found, because IndexOf must
                            // return more than 0.
                            if (itr.IndexOf('\"', i) > 0)
                            {
                                nextStart = itr.IndexOf('\"', i);
                                i = nextStart;
                                nextEnd = itr.IndexOf('\"', i + 1);
                                if (nextEnd > nextStart)
                                {
                                    stringList.Add(nextStart, nextEnd);
                                }
                                i = nextEnd > nextStart ? nextEnd + 1 : itr.Length;
                            }
                        } while (itr.IndexOf('\"', i) > 0);

                        tempString = itr;
                        exportPosition = 0;

                        // Commas inside quoted spans are removed so the split below does not cut a
                        // field. exportPosition counts the commas removed so far and shifts later
                        // spans left. Example: X,"a,b","c,d" becomes X,"ab","cd", and the fields
                        // are X, ab and cd.
                        foreach (KeyValuePair<int, int> doubleItr in stringList)
                        {
                            end = doubleItr.Value - exportPosition;
                            start = doubleItr.Key - exportPosition;

                            // The end index drops by one per removed comma, so the loop stops when
                            // the current span has no comma left.
                            while (tempString.Substring(start, end - start).Contains(","))
                            {
                                tempString = tempString.Remove((tempString.IndexOf(",", start)), 1);
                                end--;
                                exportPosition++;
                            }
                        }

                        stringArray = tempString.Replace("\"", string.Empty).Split(',');

                        // Rows with fewer than 17 fields are skipped without logging.
                        if (stringArray.Length < 17) continue;

                        tempSummit = new Summit();

                        // Fields 0 to 4 are code, association, region, name and altitude, each
                        // trimmed; an altitude that does not parse leaves the default.
                        tempSummit.SummitCode = stringArray[0].Trim();
                        tempSummit.AssociationName = stringArray[1].Trim();
                        tempSummit.RegionName = stringArray[2].Trim();
                        tempSummit.SummitName = stringArray[3].Trim();

                        int tempInt = 0;

                        if (int.TryParse(stringArray[4].Trim(), out tempInt))
                        {
                            tempSummit.Altitude = tempInt;
                        }

                        decimal tempLongitude = 0;

                        // Field 6 is read as longitude and field 7 as latitude, after replacing
                        // "." with the culture's decimal separator as in the ClubLog import.
                        if (decimal.TryParse(stringArray[6].Trim().Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out tempLongitude))
                        {
                            tempSummit.Longitude = tempLongitude;
                        }

                        decimal tempLatitude = 0;

                        if (decimal.TryParse(stringArray[7].Trim().Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out tempLatitude))
                        {
                            tempSummit.Latitude = tempLatitude;
                        }

                        decimal tempPoints = 0;

                        // Fields 10 and 11 hold points and bonus points; a value that does not
                        // parse leaves the summit's default.
                        if (decimal.TryParse(stringArray[10].Trim().Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out tempPoints))
                        {
                            tempSummit.Points = tempPoints;
                        }

                        decimal tempBonusPoints = 0;
                        if (decimal.TryParse(stringArray[11].Trim().Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out tempBonusPoints))
                        {
                            tempSummit.BonusPoints = tempBonusPoints;
                        }

                        // ValidFrom and ValidTo are assigned only when fields 12 and 13 parse in
                        // the current culture.
                        DateTime tempValidFrom = DateTime.MinValue;

                        if (DateTime.TryParse(stringArray[12].Trim(), out tempValidFrom))
                        {
                            tempSummit.ValidFrom = tempValidFrom;
                        }

                        DateTime tempValidTo = DateTime.MaxValue;

                        if (DateTime.TryParse(stringArray[13].Trim(), out tempValidTo))
                        {
                            tempSummit.ValidTo = tempValidTo;
                        }


                        summitList.Add(tempSummit);
                    }
                    catch (Exception ex)
                    {
                        LogWriter.Write(ex);
                    }
                }

                // The second file maps association codes to names. The summit file above and this
                // one are read independently, and a missing file gives no entries.
                List<String> stationReferenceTable = this.LoadTextFile(Constants.Log4OMFolder + "sotaanasummitfinder.csv");
                Dictionary<string, string> tempAssociationCollection = new Dictionary<string, string>();
                foreach (string itr in stationReferenceTable)
                {
                    // Only lines with exactly one ';' are used; both parts are trimmed.
                    stringArray = itr.Split(';');
                    if (stringArray.Length == 2)
                    {
                        try
                        {
                            // Dictionary.Add throws on a duplicate code; the exception is logged
                            // for that line and the first value is kept.
                            tempAssociationCollection.Add(stringArray[0].ToString().Trim(), stringArray[1].ToString().Trim());
                        }
                        catch (Exception ex)
                        {
                            LogWriter.Write(stringArray[0].ToString().Trim() + " " + stringArray[1].ToString().Trim(), ex);
                        }

                    }
                }
                // An empty table is logged as a warning, but SetAssociations is still called with
                // it.
                if (tempAssociationCollection.Count == 0)
                {
                    LogWriter.Write("Error: no item found...", LogWriter.Log4OmLogLevel.Warn);
                }

                summitList.SetAssociations(tempAssociationCollection);
            }
            catch (Exception ex)
            {
                // An error here is logged and the partly built list is still returned.
                LogWriter.Write(ex);
            }

            LogWriter.Write("Leaving...", LogWriter.Log4OmLogLevel.Debug);

            return summitList;
        }

        /// <summary>
        ///  Scarica la lista delle referenze e delle associazioni
        /// </summary>
        public void UpdateBratavex(string bratavexAssociationsUrl, string summitListUrl, bool report)
        {
            // Runs two independent steps, each with its own try: a failed association download
            // does not stop the summit download. The database in Storage.Storage is rebuilt only
            // after the second step.
            try
            {
                LogWriter.Write("Entering...", LogWriter.Log4OmLogLevel.Debug);
                Uri location1 = new Uri(bratavexAssociationsUrl);

                LogWriter.Write("Downloading from " + bratavexAssociationsUrl, LogWriter.Log4OmLogLevel.Info);
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(location1);
                request.UserAgent = "(Other))(www.hamlogbook.example)";
                Stream sourceStream = request.GetResponse().GetResponseStream();

                LogWriter.Write("Processing...", LogWriter.Log4OmLogLevel.Info);

                // The association file is overwritten with the response, copied in 8192-byte
                // chunks.
                using (sourceStream)
                using (Stream destinationStream = File.Create(Constants.Log4OMFolder + "sotaanasummitfinder.csv"))
                {
                    byte[] buffer = new byte[8192];
                    int bytesRead;
                    while ((bytesRead = sourceStream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        destinationStream.Write(buffer, 0, bytesRead);
                    }
                }

                LogWriter.Write("Leaving...", LogWriter.Log4OmLogLevel.Debug);
            }
            catch (Exception ex)
            {
                LogWriter.Write("Error downloading BRATAVEX associations", ex);
            }

            // The summit list download is followed by a full reload through LoadBratavexDatabase,
            // which also reads the association file written above.
            try
            {

                LogWriter.Write("Entering...", LogWriter.Log4OmLogLevel.Debug);
                Uri location2 = new Uri(summitListUrl);

                LogWriter.Write("Downloading from " + summitListUrl, LogWriter.Log4OmLogLevel.Info);

                Stream sourceStream = WebRequest.Create(location2).GetResponse().GetResponseStream();

                LogWriter.Write("Processing...", LogWriter.Log4OmLogLevel.Info);

                using (sourceStream)
                using (Stream destinationStream = File.Create(Constants.Log4OMFolder + "summitslist.csv"))
                {
                    byte[] buffer = new byte[8192];
                    int bytesRead;
                    while ((bytesRead = sourceStream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        destinationStream.Write(buffer, 0, bytesRead);
                    }
                }

                // The shared database is replaced with the newly parsed one.
                Storage.Storage.TheBratavexDatabase = this.LoadBratavexDatabase();

                LogWriter.Write("Leaving...", LogWriter.Log4OmLogLevel.Debug);
            }
            catch (Exception ex)
            {
                LogWriter.Write("Leaving...", ex);
            }

            // The popup is raised whenever report is true, whatever the outcome of the two steps.
            if (report)
            {
                Storage.Storage.RaisePopupMessage("Updated successfully BRATAVEX Database", "Program Message");
            }
        }

        #region Activation

        public void SaveXmlActivation(QsoActivationProgram activation)
        {
            // The default file name is "A" plus the program code plus ".bin", for example AXYZ.bin
            // for code XYZ; the version check in wcDown_DownloadFileCompleted strips the same
            // prefix and suffix.
            this.SaveXmlActivation(activation, Constants.Log4OMAwardsFolder + "A" + activation.ActivationProgramCode + ".bin");
        }

        public void SaveXmlActivation(QsoActivationProgram activation, string fileName)
        {
            LogWriter.Write("Entering..." + activation.ActivationProgramCode + " " + activation.ActivationProgramDescription, LogWriter.Log4OmLogLevel.Debug);

            try
            {
                // LastUpdate is stamped before writing. wcDown_DownloadFileCompleted compares this
                // value with remote dates to decide what to download.
                activation.LastUpdate = DateTime.UtcNow;

                this.SerializeActivationXmlFormat(activation, fileName);
                LogWriter.Write("Leaving...#" + fileName, LogWriter.Log4OmLogLevel.Debug);
            }
            catch (Exception ex)
            {
                LogWriter.Write("Leaving...#" + fileName, ex);
                throw;
            }
        }

        public void SaveActivation(QsoActivationProgram activations)
        {
            LogWriter.Write("Entering..." + activations.ActivationProgramCode + " " + activations.ActivationProgramDescription, LogWriter.Log4OmLogLevel.Debug);

            try
            {
                activations.LastUpdate = DateTime.UtcNow;

                // Storage is handed to ActivationManagement, and its exceptions are logged and
                // rethrown.
                var tempActManagement = new ActivationManagement();
                tempActManagement.SaveActivation(activations);

                LogWriter.Write("Leaving...#", LogWriter.Log4OmLogLevel.Debug);
            }
            catch (Exception ex)
            {
                LogWriter.Write("Leaving...#", ex);
                throw;
            }
        }

        public QsoActivationProgram LoadXmlActivation(string fileName)
        {
            try
            {
                LogWriter.Write("Entering..." + fileName, LogWriter.Log4OmLogLevel.Debug);
                // Returns null when the file cannot be read, so callers must check the result;
                // upzipWorker_DoWork does.
                QsoActivationProgram returnActivation = null;
                try
                {
                    // FilePath is set only on success, recording where the program was loaded
                    // from.
                    returnActivation = this.DeserializeActivationXmlFormat(fileName);
                    returnActivation.FilePath = fileName;
                }
                catch (Exception ex)
                {
                    LogWriter.Write("Deserialize failed..." + fileName, ex);
                }
                LogWriter.Write("Leaving...", LogWriter.Log4OmLogLevel.Debug);

                return returnActivation;
            }
            catch (Exception ex)
            {
                LogWriter.Write("Leaving...#", ex);
                return null;
            }
        }

        private void SerializeActivationXmlFormat(QsoActivationProgram pObject, string filePath)
        {
            try
            {
                // Creates the awards folder if needed, then writes XML, truncating any existing
                // file at filePath.
                if (!Directory.Exists(Constants.Log4OMAwardsFolder))
                {
                    Directory.CreateDirectory(Constants.Log4OMAwardsFolder);
                }
                Stream stream = File.Open(filePath, FileMode.Create);
                XmlSerializer formatter = new XmlSerializer(typeof(QsoActivationProgram));
                formatter.Serialize(stream, pObject);
                stream.Close();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        ///  deserializza
        /// </summary>
        private QsoActivationProgram DeserializeActivationXmlFormat(string filePath)
        {
            try
            {
                var formatter = new XmlSerializer(typeof(QsoActivationProgram));
                var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                var reader = new XmlTextReader(stream) { XmlResolver = null };
                var tempActivationProgram = (QsoActivationProgram)formatter.Deserialize(reader);
                stream.Close();

                // Activation codes are trimmed and uppercased on load so comparisons elsewhere
                // ignore case and spacing; a null code throws, and LoadXmlActivation then returns
                // null.
                foreach (var itr in tempActivationProgram.QsoActivationItems)
                {
                    itr.ActivationCode = itr.ActivationCode.Trim().ToUpper();
                }

                return tempActivationProgram;
            }
            catch
            {
                throw;
            }

        }

        public void UpdateActivationList(string awardList, string awardDownload, bool report)
        {
            try
            {
                // Stored in a field because the popups are raised from the completion handlers,
                // not from this call.
                _ShowMessageBox = report;

                LogWriter.Write("Entering...", LogWriter.Log4OmLogLevel.Debug);

                // All trailing slashes are trimmed and one is added, so "base/" and "base///" both
                // give "base/".
                _RemoteFolder = awardDownload.TrimEnd('/') + @"/";

                WebClient wc = new WebClient
                {
                    Headers = { "User-Agent: Other" }
                };
                // Only the version list is downloaded here, asynchronously, to awardsversion.txt;
                // comparing and fetching archives continue in wcDown_DownloadFileCompleted.
                wc.DownloadFileCompleted += wcDown_DownloadFileCompleted;
                wc.DownloadFileAsync(new Uri(awardList), Constants.Log4OMFolder + "awardsversion.txt");
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);

            }
        }

        /// <summary>
        ///  evento download remoto lista award completato
        /// </summary>
        private void wcDown_DownloadFileCompleted(object sender, AsyncCompletedEventArgs file)
        {
            try
            {
                // A failed download is logged and the update stops; nothing else is done.
                if (file.Error != null)
                {
                    LogWriter.Write(file.Error);
                    return;
                }
                LogWriter.Write("Leaving...", LogWriter.Log4OmLogLevel.Debug);

                // Each line of the version list is read as "file|date" into a dictionary.
                Dictionary<string, string> awardCollection = this.LoadTextFileAsDictionary(Constants.Log4OMFolder + "awardsversion.txt", '|');
                List<string> downloadList = new List<string>();
                bool found;

                foreach (KeyValuePair<string, string> itr in awardCollection)
                {
                    found = false;
                    foreach (QsoActivationProgram actItr in Storage.Storage.TheActivationProgramList)
                    {
                        // The remote key is normalized by removing a leading "A" and ".bin" and
                        // uppercasing, then compared with each local program code. Example:
                        // "AXYZ.bin" matches code XYZ.
                        if (actItr.ActivationProgramCode == (itr.Key.StartsWith("A") ? itr.Key.Substring(1) : itr.Key).Replace(".bin", string.Empty).ToUpper())
                        {
                            found = true;
                            // Slashes are removed from the remote date before
                            // Functions.ConvertDateTime reads it. A local program older than that
                            // date is queued for download.
                            if (actItr.LastUpdate < Functions.ConvertDateTime(itr.Value.Replace(@"/", string.Empty)))
                            {
                                LogWriter.Write("Newer version..." + itr.Key, LogWriter.Log4OmLogLevel.Debug);
                                downloadList.Add(itr.Key);
                            }
                        }
                    }
                    // Programs not present locally are always queued.
                    if (!found)
                    {
                        LogWriter.Write("Downloading..." + itr.Key, LogWriter.Log4OmLogLevel.Debug);
                        downloadList.Add(itr.Key);
                    }
                }

                // With nothing to fetch, the user is told only when report was set.
                if (downloadList.Count <= 0)
                {
                    LogWriter.Write("No update found...", LogWriter.Log4OmLogLevel.Debug);
                    if (_ShowMessageBox)
                    {
                        Storage.Storage.RaisePopupMessage("Activation list is up to date", "Activation Update");
                    }
                    return;
                }

                LogWriter.Write("Downloading...", LogWriter.Log4OmLogLevel.Debug);

                // The archives are fetched on a BackgroundWorker so the downloads do not block
                // this handler; the list is passed as the worker's argument.
                var cziptpWorker = new BackgroundWorker();
                cziptpWorker.DoWork += this.upzipWorker_DoWork;
                cziptpWorker.RunWorkerCompleted += this.upzipWorker_RunWorkerCompleted;
                cziptpWorker.RunWorkerAsync(downloadList);


            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        private void upzipWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Runs after every download attempt, including ones where single items failed.
                LogWriter.Write("Leaving...", LogWriter.Log4OmLogLevel.Debug);
                if (_ShowMessageBox)
                {
                    Storage.Storage.RaisePopupMessage("Activation list download completed", "Activation Update");
                }

                // The program list is reread from storage and published through Storage.Storage,
                // so listeners see the newly saved activations.
                var tempAct = new ActivationManagement();
                Storage.Storage.ActivationProgramListUpdated(tempAct.GetActivationList());
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        private void upzipWorker_DoWork(object sender, DoWorkEventArgs file)
        {
            try
            {
                // Items are processed one by one, and a failure on one is logged without stopping
                // the others.
                var dowloadList = (List<string>)file.Argument;

                // The temporary folder is created once before the loop, so every item can be
                // written into it.
                if (!Directory.Exists(Constants.Log4OMTemporaryFolder))
                {
                    Directory.CreateDirectory(Constants.Log4OMTemporaryFolder);
                }

                foreach (var item in dowloadList)
                {
                    // Both the decompressed name and the .gz name must resolve inside the
                    // temporary folder. A name such as "..\other.bin" fails the check and is
                    // skipped with a warning.
                    if (!IsInsideFolder(Constants.Log4OMTemporaryFolder, Constants.Log4OMTemporaryFolder + item)
                        || !IsInsideFolder(Constants.Log4OMTemporaryFolder, Constants.Log4OMTemporaryFolder + item + @".gz"))
                    {
                        LogWriter.Write("Invalid activation file name " + item, LogWriter.Log4OmLogLevel.Warn);
                        continue;
                    }

                    try
                    {
                        LogWriter.Write("Activation File  " + _RemoteFolder + item + @".gz", LogWriter.Log4OmLogLevel.Debug);
                        var client = new WebClient();
                        client.Headers.Add("User-Agent: Other");
                        // The archive is fetched synchronously from the remote folder URL into the
                        // temporary folder.
                        client.DownloadFile(new Uri(_RemoteFolder + item + @".gz"), Constants.Log4OMTemporaryFolder + item + @".gz");
                        LogWriter.Write("Downloaded " + Constants.Log4OMTemporaryFolder + item + @".gz", LogWriter.Log4OmLogLevel.Debug);

                        var buffer = new byte[4096];
                        // The gzip archive is decompressed into a file named after the item, using
                        // SharpZipLib's StreamUtils.Copy with a 4096-byte buffer.
                        using (Stream inputStream = new FileStream(Constants.Log4OMTemporaryFolder + item + @".gz", FileMode.Open, FileAccess.Read))
                        using (Stream gzipStream = new GZipStream(inputStream, CompressionMode.Decompress))
                        using (Stream outStream = File.Create(Constants.Log4OMTemporaryFolder + item))
                        {
                            StreamUtils.Copy(gzipStream, outStream, buffer);
                        }


                        // The decompressed XML is loaded; a null result means it could not be
                        // read, and the item is skipped without saving.
                        var tempAct = new ActivationManagement();
                        var tempQsoActivation = this.LoadXmlActivation(Constants.Log4OMTemporaryFolder + item);
                        if (tempQsoActivation != null)
                        {
                            // Downloaded programs are marked as not custom before being stored
                            // through ActivationManagement.
                            tempQsoActivation.CustomAward = false;
                            tempAct.SaveActivation(tempQsoActivation);
                        }

                        LogWriter.Write("Downloaded and copied successfully file " + _RemoteFolder + item + @".gz", LogWriter.Log4OmLogLevel.Debug);
                    }
                    catch (Exception ex)
                    {
                        LogWriter.Write(item, ex);
                    }
                    finally
                    {
                        // The .gz is deleted whether or not processing succeeded; the decompressed
                        // file stays in the temporary folder.
                        File.Delete(Constants.Log4OMTemporaryFolder + item + @".gz");
                    }

                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        private static bool IsInsideFolder(string folder, string path)
        {
            try
            {
                // Both paths are made absolute; an empty folder means the current directory.
                string basePath = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
                // A trailing separator is added so a sibling folder with a longer name does not
                // match. With folder C:\Temp the base is C:\Temp\, so C:\Temp2\a.bin is rejected
                // and C:\Temp\a.bin is accepted.
                if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    basePath += Path.DirectorySeparatorChar;
                }
                string fullPath = Path.GetFullPath(path);
                // The comparison ignores case, and the path must be longer than the base, so the
                // folder itself does not count as inside.
                return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase) && fullPath.Length > basePath.Length;
            }
            catch (Exception)
            {
                // Paths that GetFullPath rejects, such as ones with invalid characters, count as
                // outside.
                return false;
            }
        }

        #endregion Activation

        #region Tune reminders

        public TuneReminders LoadTuneReminders()
        {
            try
            {
                LogWriter.Write("Entering...", LogWriter.Log4OmLogLevel.Debug);
                TuneReminders tempTuneReminders = null;

                // Tune reminders are stored in LOg4OMTune.xml in Constants.Log4OMFolder.
                string fileName = Constants.Log4OMFolder + "LOg4OMTune.xml";
                try
                {
                    // A missing file returns a new, empty TuneReminders.
                    if (!File.Exists(fileName))
                    {
                        return new TuneReminders();
                    }
                    // A file that fails to deserialize is logged, and the method returns null,
                    // unlike the missing-file case.
                    tempTuneReminders = this.DeserializeTuneRemindersXmlFormat(fileName);
                }
                catch (Exception ex)
                {
                    LogWriter.Write("Deserialize failed..." + fileName, ex);
                }
                LogWriter.Write("Leaving...", LogWriter.Log4OmLogLevel.Debug);
                return tempTuneReminders;
            }
            catch (Exception ex)
            {
                LogWriter.Write("Leaving...#", ex);
                return new TuneReminders();
            }
        }

        public void SaveTuneReminders(TuneReminders tuneReminders)
        {
            string fileName = Constants.Log4OMFolder + "LOg4OMTune.xml";
            LogWriter.Write("Entering..." + fileName, LogWriter.Log4OmLogLevel.Debug);

            try
            {
                // Writes the reminders to the same LOg4OMTune.xml that LoadTuneReminders reads.
                this.SerializeTuneRemindersXmlFormat(tuneReminders, fileName);
                LogWriter.Write("Leaving...#", LogWriter.Log4OmLogLevel.Debug);
            }
            catch (Exception ex)
            {
                // Save errors are only logged, so the caller is not told that the save failed.
                LogWriter.Write("Leaving...#", ex);
            }
        }

        private void SerializeTuneRemindersXmlFormat(TuneReminders pObject, string filePath)
        {
            try
            {
                if (!Directory.Exists(Constants.Log4OMFolder))
                {
                    Directory.CreateDirectory(Constants.Log4OMFolder);
                }
                // Creates Constants.Log4OMFolder if needed and truncates any previous file before
                // writing.
                using (Stream stream = File.Open(filePath, FileMode.Create))
                {
                    XmlSerializer formatter = new XmlSerializer(typeof(TuneReminders));
                    formatter.Serialize(stream, pObject);
                    stream.Close();
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        ///  deserializza
        /// </summary>
        private TuneReminders DeserializeTuneRemindersXmlFormat(string filePath)
        {
            try
            {
                var formatter = new XmlSerializer(typeof(TuneReminders));
                // The stream is opened outside the inner try, so an open failure passes straight
                // to the caller.
                var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                try
                {
                    XmlReader reader = new XmlTextReader(stream);
                    TuneReminders tempTuneReminders = (TuneReminders)formatter.Deserialize(reader);
                    stream.Close();

                    return tempTuneReminders;
                }
                finally
                {
                    // Dispose in finally releases the file even when Deserialize throws before the
                    // Close above.
                    stream.Dispose();
                }
            }
            catch
            {
                throw;
            }
        }

        #endregion Tune reminders
    }
}
