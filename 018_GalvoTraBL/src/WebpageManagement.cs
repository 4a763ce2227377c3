/*
 * Builds a logbook web page, or a semicolon-separated export, from the current database log and
 * writes it to a configured folder. It can then upload the written file over FTP. GeneratePage
 * reads every setting from Storage.Storage.TheUserConfiguration.WUpload and checks them. In HTML
 * mode it loads a template containing a marker, fills that marker with BuildHtmlTable output or
 * replaces the whole text with BuildCVS output, writes the file and hands its path to
 * WebPageFtpUpload. Failures are logged and reported as an empty string rather than thrown.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using GalvoTra.BE;
using GalvoTra.Common;
using GalvoTra.Storage;
using GalvoTra.Common.Components;

namespace GalvoTra.BL
{
    /// <summary>
    /// Stateless apart from the shared user configuration and database, so any instance produces
    /// the same page.
    /// </summary>
    public class WebpageManagement
    {
        /// <summary>
        /// Generates the logbook page.
        /// </summary>
        /// <returns> The file name of the web page.</returns>
        public string GeneratePage()
        {
            try
            {
                // A disabled page returns the same empty string as a failure, so callers cannot
                // tell the two apart.
                if (!Storage.Storage.TheUserConfiguration.WUpload.WebpageOutputEnabled) return string.Empty; ;
                if (string.IsNullOrEmpty(Storage.Storage.TheUserConfiguration.WUpload.WebpageOutputFileName))
                {
                    LogWriter.Write("Error generating logbook page, no file name specified.", LogWriter.Log4OmLogLevel.Error);
                    return string.Empty;
                }
                if (string.IsNullOrEmpty(Storage.Storage.TheUserConfiguration.WUpload.WebpageOutputFolder))
                {
                    LogWriter.Write("Error generating logbook page, no output folder specified.", LogWriter.Log4OmLogLevel.Error);
                    return string.Empty;
                }
                // CreateDirectory also creates any missing parent folders of the configured path.
                if (!Directory.Exists(Storage.Storage.TheUserConfiguration.WUpload.WebpageOutputFolder)) Directory.CreateDirectory(Storage.Storage.TheUserConfiguration.WUpload.WebpageOutputFolder);
                // TrimEnd stops a doubled separator: folder "C:\Web\" plus file "log.htm" gives
                // "C:\Web\log.htm", the same as folder "C:\Web".
                string saveFile = Storage.Storage.TheUserConfiguration.WUpload.WebpageOutputFolder.TrimEnd('\\') + "\\" + Storage.Storage.TheUserConfiguration.WUpload.WebpageOutputFileName;
                FileManagement fileManagement = new FileManagement();

                // The old file is removed before the template is checked, so an early return or
                // exception below leaves no file at saveFile.
                if (File.Exists(saveFile)) File.Delete(saveFile);

                string rawHtml = string.Empty;
                // In CSV mode no template is read; rawHtml stays empty until BuildCVS replaces it.
                if (!Storage.Storage.TheUserConfiguration.WUpload.WebpageExportCSV)
                {
                    if (File.Exists(Storage.Storage.TheUserConfiguration.WUpload.WebpageSourceFile))
                        rawHtml = fileManagement.LoadFile(Storage.Storage.TheUserConfiguration.WUpload.WebpageSourceFile);
                    else
                    {
                        LogWriter.Write("Web page sourcefile is missing: " + Storage.Storage.TheUserConfiguration.WUpload.WebpageSourceFile, LogWriter.Log4OmLogLevel.Error);
                        return string.Empty;
                    }
                    // A template without the marker has nowhere to insert the table, so generation
                    // stops rather than writing an unchanged page.
                    if (rawHtml.Length == 0 || !rawHtml.Contains("<????>"))
                    {
                        LogWriter.Write("LogBook webpage sourcefile is incorrect.", LogWriter.Log4OmLogLevel.Warn);
                        return string.Empty;
                    }
                }

                // The configured QSO count is passed to GetLog, and the returned log is enumerated
                // by whichever builder runs.
                Log log = DatabaseManagement.CurrentDatabase.GetLog(Storage.Storage.TheUserConfiguration.WUpload.WebpageQsoCount);
                if (Storage.Storage.TheUserConfiguration.WUpload.WebpageExportCSV)
                {
                    rawHtml = BuildCVS(log);
                }
                else
                {
                    string insertText = BuildHtmlTable(log);
                    // Replace substitutes every occurrence of the marker, so a template with two
                    // markers gets the table twice.
                    rawHtml = rawHtml.Replace("<????>", insertText);
                }

                using (StreamWriter sw = new StreamWriter(saveFile))
                {
                    sw.Write(rawHtml);
                    sw.Flush();
                    sw.Close();
                }

                // Runs only after the writer is disposed, so the upload reads the complete file;
                // upload errors are caught inside and do not change the returned path.
                WebPageFtpUpload(saveFile);

                return saveFile;
            }
            catch (Exception e)
            {
                LogWriter.Write(e);
                return string.Empty;
            }
        }

        /// <summary>
        /// Emits a title row, a 15-column header, one row per QSO and a footer, then closes with
        /// &lt;/TABLE&gt; without opening one, so the template must supply the opening table tag
        /// ahead of the marker.
        /// </summary>
        private static string BuildHtmlTable(Log log)
        {
            int x = 0;
            // colspan 15 matches the 15 header cells and the 15 cells of each data row.
            string wRetVal = "<TR><td colspan='15'> Logbook</td></TR>";
            wRetVal += "<TR>";
            wRetVal += "<td align='center' width='100'><b>Call</b></td>";
            wRetVal += "<td align='center' width='67'><b>Date</b></td>";
            wRetVal += "<td align='center' width='50'><b>Time</b></td>";
            wRetVal += "<td align='center' width='43'><b>Band</b></td>";
            wRetVal += "<td align='center' width='48'><b>Mode</b></td>";
            wRetVal += "<td align='center' width='142'><b>Entity</b></td>";
            wRetVal += "<td align='center' width='50'><b>Country</b></td>";
            wRetVal += "<td align='center' width='100'><b>Name</b></td>";
            wRetVal += "<td align='center' width='63'><b>Received</b></td>";
            wRetVal += "<td align='center' width='55'><b>Sent</b></td>";
            wRetVal += "<td align='center' width='70'><b>IOTA</b></td>";
            wRetVal += "<td align='center' width='70'><b>BRATAVEX Ref</b></td>";
            wRetVal += "<td align='center' width='50'><b>Awards</b></td>";
            wRetVal += "<td align='center' width='50'><b>Callsign</b></td>";
            wRetVal += "<td align='center' width='50'><b>Operator</b></td>";
            wRetVal += "</TR>";

            foreach (var qso in log)
            {
                // Post-increment tests the old value: the first QSO (x=0) gets id='Datarow', the
                // second (x=1) a plain row, and so on alternately.
                if (x++ % 2 != 0) wRetVal += "<TR>";
                else wRetVal += "<TR id='Datarow'>";
                // Text fields are HTML-encoded so characters such as < or & in log data cannot
                // alter the markup; the date and time columns come from Functions and are not
                // encoded.
                wRetVal += "<td align='center'>" + WebUtility.HtmlEncode(qso.Call) + "</td>";
                wRetVal += "<td align='center'>" + Functions.ConvertDate(qso.QsoDate) + "</td>";
                wRetVal += "<td align='center'>" + Functions.ConvertTimeShort(qso.TimeOn) + "</td>";
                wRetVal += "<td align='center'>" + WebUtility.HtmlEncode(qso.Band) + "</td>";
                wRetVal += "<td align='center'>" + WebUtility.HtmlEncode(qso.Mode) + "</td>";
                wRetVal += "<td align='center'>" + WebUtility.HtmlEncode(qso.Dxcc) + "</td>";
                wRetVal += "<td align='center'>" + WebUtility.HtmlEncode(qso.Country) + "</td>";
                wRetVal += "<td align='center'>" + WebUtility.HtmlEncode(qso.Name) + "</td>";
                wRetVal += "<td align='center'>" + WebUtility.HtmlEncode(qso.RstRcvd) + "</td>";
                wRetVal += "<td align='center'>" + WebUtility.HtmlEncode(qso.RstSent) + "</td>";
                wRetVal += "<td align='center'>" + WebUtility.HtmlEncode(qso.Iota) + "</td>";
                wRetVal += "<td align='center'>" + WebUtility.HtmlEncode(qso.BratavexRef) + "</td>";
                wRetVal += "<td align='center'>" + WebUtility.HtmlEncode(qso.QsoAwards) + "</td>";
                wRetVal += "<td align='center'>" + WebUtility.HtmlEncode(qso.StationCallsign) + "</td>";
                wRetVal += "<td align='center'>" + WebUtility.HtmlEncode(qso.TheOperator) + "</td>";
                wRetVal += "</TR>";
            }
            wRetVal += "<TR><td colspan='15'>";
            // ToString() with no format uses the current culture, so the refresh stamp's layout
            // depends on the machine's settings.
            wRetVal += "<div> Program version: " + Constants.ProgramVersion + "<br>Last Refresh (UTC): " +
                       DateTime.UtcNow.ToString() + "</div></td>";
            wRetVal += "</TR>";

            wRetVal += "</TABLE>";
            return wRetVal;
        }

        /// <summary>
        /// Each semicolon inside a field becomes a space so columns stay aligned, e.g. Name
        /// "Jo;Ann" becomes "Jo Ann". A null field makes Replace throw, and GeneratePage then logs
        /// the error and returns empty.
        /// </summary>
        private static string BuildCVS(Log log)
        {
            string wRetVal = string.Empty;
            // Header columns follow the same order as the HTML table, and lines end with CRLF.
            wRetVal += "Call;Date;Time;Band;Mode;DXCC;Country;Name;RST Rcvd;RST Sent;IOTA;BRATAVEX;Awards;Station Callsign;Operator\r\n";
            foreach (var qso in log)
            {
                wRetVal += qso.Call.Replace(';', ' ') + ";";
                wRetVal += Functions.ConvertDate(qso.QsoDate) + ";";
                wRetVal += Functions.ConvertTimeShort(qso.TimeOn) + ";";
                wRetVal += qso.Band.Replace(';', ' ') + ";";
                wRetVal += qso.Mode.Replace(';', ' ') + ";";
                wRetVal += qso.Dxcc.Replace(';', ' ') + ";";
                wRetVal += qso.Country.Replace(';', ' ') + ";";
                wRetVal += qso.Name.Replace(';', ' ') + ";";
                wRetVal += qso.RstRcvd.Replace(';', ' ') + ";";
                wRetVal += qso.RstSent.Replace(';', ' ') + ";";
                wRetVal += qso.Iota.Replace(';', ' ') + ";";
                wRetVal += qso.BratavexRef.Replace(';', ' ') + ";";
                wRetVal += qso.QsoAwards.Replace(';', ' ') + ";";
                wRetVal += qso.StationCallsign.Replace(';', ' ') + ";";
                // The last field ends the line with CRLF instead of a delimiter, giving exactly 15
                // fields per line.
                wRetVal += qso.TheOperator.Replace(';', ' ') + "\r\n";
            }
            return wRetVal;
        }

        private void WebPageFtpUpload(string fileName)
        {
            try
            {
                if (!Storage.Storage.TheUserConfiguration.WUpload.WebpageFtpUpload) return;
                // The local-upload setting lets the upload proceed even when no internet
                // connection is detected.
                if (!Storage.Storage.InternetConnected && !Storage.Storage.TheUserConfiguration.WUpload.WebpageFtpUploadLocal)
                {
                    LogWriter.Write("Skip web page FTP upload, no network connection detected", LogWriter.Log4OmLogLevel.Info);
                    return;
                }
                string ftpUrl = "ftp://" + Storage.Storage.TheUserConfiguration.WUpload.WebpageFtpServer.TrimEnd('/') + ":" + Storage.Storage.TheUserConfiguration.WUpload.WebpageFtpPort +
                                "/" + Storage.Storage.TheUserConfiguration.WUpload.WebpageFtpFolder.TrimStart('/').TrimEnd('/') + "/" +
                                Storage.Storage.TheUserConfiguration.WUpload.WebpageFtpName;
                // The logged URL holds no credentials; user and password travel separately in
                // NetworkCredential.
                LogWriter.Write(ftpUrl, LogWriter.Log4OmLogLevel.Info);

                var ftpWebRequest = (FtpWebRequest)WebRequest.Create(ftpUrl);
                ftpWebRequest.Method = WebRequestMethods.Ftp.UploadFile;
                ftpWebRequest.Credentials = new NetworkCredential(Storage.Storage.TheUserConfiguration.WUpload.WebpageFtpUser, Storage.Storage.TheUserConfiguration.WUpload.WebpageFtpPassword);

                // The saved file is read back and re-encoded as UTF-8, and ContentLength is the
                // byte count, so a character such as "é" counts as two.
                StreamReader sourceStream = new StreamReader(fileName);
                byte[] fileContents = Encoding.UTF8.GetBytes(sourceStream.ReadToEnd());
                sourceStream.Close();
                ftpWebRequest.ContentLength = fileContents.Length;

                // The request stream must be written and closed before GetResponse, which
                // completes the transfer and returns the server status.
                Stream requestStream = ftpWebRequest.GetRequestStream();
                requestStream.Write(fileContents, 0, fileContents.Length);
                requestStream.Close();

                var response = (FtpWebResponse)ftpWebRequest.GetResponse();

                LogWriter.Write("Upload Done: " + response.StatusDescription, LogWriter.Log4OmLogLevel.Error);
                response.Close();
            }
            catch (Exception e)
            {
                // Errors are logged and not rethrown, so a failed upload never changes
                // GeneratePage's result.
                LogWriter.Write(e);
            }
        }
    }
}
