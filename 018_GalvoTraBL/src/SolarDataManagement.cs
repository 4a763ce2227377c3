/*
 * Downloads three space-weather feeds into fixed files under Constants.Log4OMFolder, parses them
 * and publishes each one as a new series in Storage.Storage. Geomagnetic and daily solar data come
 * over FTP through Download as fixed-column text, read line by line after lines beginning with ':'
 * or '#' are dropped. Predicted sunspot data comes over HTTP through DownloadHttp as a JSON array.
 * Each loader builds its series in a local variable and assigns it to Storage only after every
 * record has parsed, then stamps UpdateTime in UTC. Download and parse errors are logged and
 * rethrown to the caller.
 */
using GalvoTra.BE;
using GalvoTra.Common;
using GalvoTra.Storage;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;

namespace GalvoTra.BL
{
    /// <summary>
    /// Holds no state; every result goes to the static series in Storage.Storage, so each call
    /// replaces what an earlier call published.
    /// </summary>
    public class SolarDataManagement
    {
        public SolarDataManagement()
        {
        }

        /// <summary>
        /// Downloads the geomagnetic file over FTP and turns each data row into a GeomagneticData
        /// with eight three-hourly details, then publishes the series. One malformed row aborts the
        /// whole load and leaves the series already stored in place.
        /// </summary>
        public void LoadDGDSolarData(string url)
        {
            LogWriter.Write($"Load Geomagnetic data from: {url}", LogWriter.Log4OmLogLevel.Debug);
            GeomagneticDataDetail d;
            GeomagneticData data;
            int dd;
            int mm;
            int yyyy;
            // The file is overwritten on every call and then read back from disk, so the parse
            // works on what Download just wrote.
            string localPath = $"{Constants.Log4OMFolder}DataGeomagnetic.txt";
            Download(url, localPath);
            if (!File.Exists(localPath))
            {
                throw new Exception("GeomagneticData file not found");
            }

            try
            {
                var fileContent = string.Empty;
                var fromFile = new List<string>();
                using (var tr = new StreamReader(localPath))
                {
                    while ((fileContent = tr.ReadLine()) != null)
                    {
                        // Rows are trimmed before parsing, so the year must be the first non-blank
                        // text. An empty line passes this test, makes Substring throw and aborts
                        // the load.
                        if (!fileContent.StartsWith(":") && !fileContent.StartsWith("#"))
                        {
                            fromFile.Add(fileContent.Trim());
                        }
                    }
                }

                var actualSeries = new GeomagneticDataSeries();
                foreach (var currLine in fromFile)
                {
                    // Date fields sit at fixed columns: year 0–3, month 5–6, day 8–9. Columns 4
                    // and 7 are not read. int.Parse accepts surrounding blanks, so right-aligned
                    // numbers parse.
                    yyyy = int.Parse(currLine.Substring(0, 4));
                    mm = int.Parse(currLine.Substring(5, 2));
                    dd = int.Parse(currLine.Substring(8, 2));

                    // The three daily A values are three characters wide, at columns 13, 36 and
                    // 59.
                    int aIndexMiddleLatitude = int.Parse(currLine.Substring(13, 3));
                    int aIndexHighLatitude = int.Parse(currLine.Substring(36, 3));
                    int aplanetaryAIndex = int.Parse(currLine.Substring(59, 3));
                    data = new GeomagneticData();
                    data.InformationData = new DateTime(yyyy, mm, dd);
                    data.AIndexMiddleLatitude = aIndexMiddleLatitude;
                    data.AIndexHighLatitude = aIndexHighLatitude;
                    data.AIndexPlanetary = aplanetaryAIndex;

                    // The eight details cover 00:00 to 21:00 in three-hour steps. For slot i
                    // (0–7), the two-digit K values come from columns 17+2i and 40+2i. The
                    // planetary one comes from a five-character field at 64+6i, read with
                    // StringToDouble, so a blank or unreadable field gives -1 instead of aborting.
                    // For the 12:00 slot, i = 4 gives columns 25, 48 and 88.
                    d = new GeomagneticDataDetail();
                    d.InformationData = new DateTime(yyyy, mm, dd, 0, 0, 0);
                    d.KIndexMiddleLatitude = int.Parse(currLine.Substring(17, 2));
                    d.KIndexHighLatitude = int.Parse(currLine.Substring(40, 2));
                    d.KIndexPlanetary = StringToDouble(currLine.Substring(64, 5), -1);
                    // Details are added in time order, midnight first.
                    data.HourlyDetail.Add(d);

                    d = new GeomagneticDataDetail();
                    d.InformationData = new DateTime(yyyy, mm, dd, 3, 0, 0);
                    d.KIndexMiddleLatitude = int.Parse(currLine.Substring(19, 2));
                    d.KIndexHighLatitude = int.Parse(currLine.Substring(42, 2));
                    d.KIndexPlanetary = StringToDouble(currLine.Substring(70, 5), -1);
                    data.HourlyDetail.Add(d);

                    d = new GeomagneticDataDetail();
                    d.InformationData = new DateTime(yyyy, mm, dd, 6, 0, 0);
                    d.KIndexMiddleLatitude = int.Parse(currLine.Substring(21, 2));
                    d.KIndexHighLatitude = int.Parse(currLine.Substring(44, 2));
                    d.KIndexPlanetary = StringToDouble(currLine.Substring(76, 5), -1);
                    data.HourlyDetail.Add(d);

                    d = new GeomagneticDataDetail();
                    d.InformationData = new DateTime(yyyy, mm, dd, 9, 0, 0);
                    d.KIndexMiddleLatitude = int.Parse(currLine.Substring(23, 2));
                    d.KIndexHighLatitude = int.Parse(currLine.Substring(46, 2));
                    d.KIndexPlanetary = StringToDouble(currLine.Substring(82, 5), -1);
                    data.HourlyDetail.Add(d);

                    d = new GeomagneticDataDetail();
                    d.InformationData = new DateTime(yyyy, mm, dd, 12, 0, 0);
                    d.KIndexMiddleLatitude = int.Parse(currLine.Substring(25, 2));
                    d.KIndexHighLatitude = int.Parse(currLine.Substring(48, 2));
                    d.KIndexPlanetary = StringToDouble(currLine.Substring(88, 5), -1);
                    data.HourlyDetail.Add(d);

                    d = new GeomagneticDataDetail();
                    d.InformationData = new DateTime(yyyy, mm, dd, 15, 0, 0);
                    d.KIndexMiddleLatitude = int.Parse(currLine.Substring(27, 2));
                    d.KIndexHighLatitude = int.Parse(currLine.Substring(50, 2));
                    d.KIndexPlanetary = StringToDouble(currLine.Substring(94, 5), -1);
                    data.HourlyDetail.Add(d);

                    d = new GeomagneticDataDetail();
                    d.InformationData = new DateTime(yyyy, mm, dd, 18, 0, 0);
                    d.KIndexMiddleLatitude = int.Parse(currLine.Substring(29, 2));
                    d.KIndexHighLatitude = int.Parse(currLine.Substring(52, 2));
                    d.KIndexPlanetary = StringToDouble(currLine.Substring(100, 5), -1);
                    data.HourlyDetail.Add(d);

                    d = new GeomagneticDataDetail();
                    d.InformationData = new DateTime(yyyy, mm, dd, 21, 0, 0);
                    d.KIndexMiddleLatitude = int.Parse(currLine.Substring(31, 2));
                    d.KIndexHighLatitude = int.Parse(currLine.Substring(54, 2));
                    d.KIndexPlanetary = StringToDouble(currLine.Substring(106, 5), -1);
                    data.HourlyDetail.Add(d);

                    actualSeries.Add(data);
                }

                // Storage is touched only here, after all rows have parsed. SetActual runs on the
                // stored instance before UpdateTime is stamped in UTC.
                Storage.Storage.TheGeomagneticDataSerie = actualSeries;
                Storage.Storage.TheGeomagneticDataSerie.SetActual();
                Storage.Storage.TheGeomagneticDataSerie.UpdateTime = DateTime.UtcNow;
            }
            catch (Exception ex)
            {
                // Rethrowing lets the caller see the failure and skips the success log below.
                LogWriter.Write("Error Loading GeomagneticData for 27 days", ex);
                throw;
            }
            LogWriter.Write("Loaded DGD successfully", LogWriter.Log4OmLogLevel.Debug);
        }

        /// <summary>
        /// Parses a decimal written with '.' as its separator, whatever the current culture. The
        /// '.' is swapped for the culture's separator before TryParse, which uses the current
        /// culture. In a culture with ',' as separator, "2.33" becomes "2,33" and yields 2.33.
        /// Null, blank or unparseable text returns defaultValue, so callers can mark a missing
        /// reading.
        /// </summary>
        public double StringToDouble(string value, double defaultValue = 0)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return defaultValue;
            }

            if (double.TryParse(value.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out double realValue) == false)
            {
                return defaultValue;
            }

            return realValue;
        }

        /// <summary>
        /// Downloads the daily solar file over FTP and turns each data row into a DailySolarData.
        /// It then publishes the series, with its last row as the actual value.
        /// </summary>
        public void LoadDSDSolarData(string url)
        {
            LogWriter.Write($"Load Daily Solar Data from: {url}", LogWriter.Log4OmLogLevel.Debug);
            DailySolarData solarData;
            string localPath = $"{Constants.Log4OMFolder}DailySolarData.txt";
            Download(url, localPath);
            if (!File.Exists(localPath))
            {
                throw new Exception("DailySolarData file not found");
            }

            try
            {
                var fileContent = string.Empty;
                var fromFile = new List<string>();
                using (var tr = new StreamReader(localPath))
                {
                    while ((fileContent = tr.ReadLine()) != null)
                    {
                        if (!fileContent.StartsWith(":") && !fileContent.StartsWith("#"))
                        {
                            fromFile.Add(fileContent.Trim());
                        }
                    }
                }

                var actualSeries = new DailySolarDataSeries();
                solarData = null;
                int yyyy;
                int mm;
                int dd;

                foreach (var currLine in fromFile)
                {
                    yyyy = int.Parse(currLine.Substring(0, 4));
                    mm = int.Parse(currLine.Substring(5, 2));
                    dd = int.Parse(currLine.Substring(8, 2));
                    // Field columns are: radio flux 12–14, sunspot number 19–21, area 27–30 and
                    // new regions 34–37. The X-ray background is kept as trimmed text from 49–52.
                    // Flare counts are two-character fields at 55, 58, 61 and 64, and optical
                    // counts at 67, 70 and 73. Any integer field that fails to parse aborts the
                    // whole load.
                    solarData = new DailySolarData();
                    solarData.InformationDate = new DateTime(yyyy, mm, dd);
                    solarData.RadioFlux = int.Parse(currLine.Substring(12, 3));
                    solarData.SescSunspotNumber = int.Parse(currLine.Substring(19, 3));
                    solarData.SunspotArea = int.Parse(currLine.Substring(27, 4));
                    solarData.NewRegions = int.Parse(currLine.Substring(34, 4).Trim());
                    solarData.XRayBackgroundFlux = currLine.Substring(49, 4).Trim();
                    solarData.XRayFlareClassC = int.Parse(currLine.Substring(55, 2).Trim());
                    solarData.XRayFlareClassM = int.Parse(currLine.Substring(58, 2).Trim());
                    solarData.XRayFlareClassX = int.Parse(currLine.Substring(61, 2).Trim());
                    solarData.XRayFlareClassS = int.Parse(currLine.Substring(64, 2).Trim());
                    solarData.OpticalFlare1 = int.Parse(currLine.Substring(67, 2).Trim());
                    solarData.OpticalFlare2 = int.Parse(currLine.Substring(70, 2).Trim());
                    solarData.OpticalFlare3 = int.Parse(currLine.Substring(73, 2).Trim());
                    actualSeries.Add(solarData);
                }

                // ActualSolarData is a copy of the last row in the file. If the file had no data
                // rows, solarData is still null here and the load ends in the catch below.
                actualSeries.ActualSolarData = (DailySolarData)solarData.Clone();
                Storage.Storage.TheDailySolarDataSerie = actualSeries;
                Storage.Storage.TheDailySolarDataSerie.UpdateTime = DateTime.UtcNow;
            }
            catch (Exception ex)
            {
                LogWriter.Write("Error Loading Daily solar data", ex);
                throw;
            }

            LogWriter.Write("Loaded Daily Solar Data Successfully", LogWriter.Log4OmLogLevel.Debug);
        }

        /// <summary>
        /// Downloads the predicted-cycle JSON over HTTP and publishes one PredictedSunspot per
        /// object in the array.
        /// </summary>
        public void LoadPredictedSolarData(string url)
        {
            LogWriter.Write($"Load Predicted Solar Data from: {url}", LogWriter.Log4OmLogLevel.Debug);
            string localPath = Constants.Log4OMFolder + "PredictedSolarData.json";
            DownloadHttp(url, localPath);
            if (!File.Exists(localPath))
            {
                throw new Exception("PredictedSolarData file not found");
            }

            try
            {
                JArray array = JArray.Parse(File.ReadAllText(localPath));
                PredictedSunspotSeries predictedSerie = new PredictedSunspotSeries();
                PredictedSunspot predictedVator = null;
                // Only object elements are visited; other array entries are skipped. Each object
                // needs a "time-tag" whose first seven characters hold the year (0–3) and the
                // month (5–6). The date is set to the first of that month.
                foreach (JObject jsonObject in array.Children<JObject>())
                {
                    int yyyy = int.Parse(jsonObject["time-tag"].ToString().Substring(0, 4));
                    int mm = int.Parse(jsonObject["time-tag"].ToString().Substring(5, 2));
                    predictedVator = new PredictedSunspot();
                    predictedVator.InformationData = new DateTime(yyyy, mm, 1);
                    // The six values go through double.Parse after the same '.' swap
                    // StringToDouble uses, but with no default. A missing key or a non-numeric
                    // value throws; the catch logs and rethrows, and the stored series stays
                    // unchanged.
                    predictedVator.SunspotPredicted = double.Parse(jsonObject["predicted_ssn"].ToString().Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));
                    predictedVator.SunspotHigh = double.Parse(jsonObject["high_ssn"].ToString().Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));
                    predictedVator.SunspotLow = double.Parse(jsonObject["low_ssn"].ToString().Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));
                    predictedVator.RadioFluxPredicted = double.Parse(jsonObject["predicted_f10.7"].ToString().Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));
                    predictedVator.RadioFluxHigh = double.Parse(jsonObject["high_f10.7"].ToString().Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));
                    predictedVator.RadioFluxLow = double.Parse(jsonObject["low_f10.7"].ToString().Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));
                    predictedSerie.Add(predictedVator);
                }

                Storage.Storage.ThePredictedSunspotSerie = predictedSerie;
                Storage.Storage.ThePredictedSunspotSerie.UpdateTime = DateTime.UtcNow;
            }
            catch (Exception ex)
            {
                LogWriter.Write("Unable to open file for Predicted Solar Data", ex);
                throw;
            }
            LogWriter.Write("Loaded Predicted Solar Data Successfully", LogWriter.Log4OmLogLevel.Debug);
        }

        /// <summary>
        /// Fetches serverPath over FTP with anonymous credentials and writes the whole response to
        /// localPath as text, replacing any earlier file. Errors are logged and rethrown, so the
        /// loaders stop before parsing.
        /// </summary>
        private void Download(string serverPath, string localPath)
        {
            LogWriter.Write("Start download", LogWriter.Log4OmLogLevel.Debug);
            try
            {
                FtpWebRequest reqNew = (FtpWebRequest)WebRequest.Create(serverPath);  // create a request
                LogWriter.Write("Downloading from server: " + serverPath + " to local " + localPath, LogWriter.Log4OmLogLevel.Trace);
                reqNew.Method = WebRequestMethods.Ftp.DownloadFile;            // Since we want to download a file we will set the Method property to DownloadFile
                reqNew.Credentials = new NetworkCredential("anonymous", "anonymous");          // This example assumes the FTP site uses anonymous logon.
                FtpWebResponse response = (FtpWebResponse)reqNew.GetResponse();
                StreamReader sreader = new StreamReader(response.GetResponseStream());      // Now we just need a reader and a file o write to 
                File.WriteAllText(localPath, sreader.ReadToEnd());                                // Now read from the server and write to the file.
                LogWriter.Write("End download", LogWriter.Log4OmLogLevel.Debug);
            }
            catch (Exception ex)
            {
                LogWriter.Write("Error in download file", ex);
                throw;
            }
        }

        /// <summary>
        /// Fetches serverPath over HTTP(S) with an explicit User-Agent header, and
        /// WebClient.DownloadFile writes straight to localPath. An invalid URI or a failed request
        /// is logged and rethrown.
        /// </summary>
        private void DownloadHttp(string serverPath, string localPath)
        {
            LogWriter.Write("Start download", LogWriter.Log4OmLogLevel.Debug);
            try
            {
                Uri serverUri = new Uri(serverPath);
                LogWriter.Write("Downloading from server: " + serverPath + " to local " + localPath, LogWriter.Log4OmLogLevel.Trace);
                WebClient request = new WebClient();
                request.Headers.Add("User-Agent: Log4OM/3.1");
                request.DownloadFile(serverUri, localPath);
                LogWriter.Write("End download", LogWriter.Log4OmLogLevel.Debug);
            }
            catch (Exception ex)
            {
                LogWriter.Write("Error in download file", ex);
                throw;
            }
        }
    }
}
