/*
 * Uploads one contact to QRZ.com on a background thread. UploadQso checks the key and passes the
 * url, key, contact and save flag to a BackgroundWorker. Its Bw_DoWork converts the contact to
 * ADIF and sends it as a GET query. When the reply contains RESULT=OK and saving was requested, it
 * stamps the contact as uploaded and writes it to the current database. Failures are only logged,
 * and the caller gets no result back.
 */
using GalvoTra.BE;
using GalvoTra.Common;
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Web;

namespace GalvoTra.BL
{
    public class QrzComUpload
    {
        /// <summary>
        /// This field is replaced on every UploadQso call, so it refers only to the latest worker;
        /// workers already started keep running on their own.
        /// </summary>
        BackgroundWorker bw;

        public QrzComUpload()
        {
        }

        public void UploadQso(string url, string apikey, QSO qso, bool save)
        {
            LogWriter.Write("QrzComUpload.UploadQso, qso=" + qso.LogInformation(), LogWriter.Log4OmLogLevel.Debug);
            try
            {
                // A null or empty key ends the call before any worker is created, so nothing is
                // sent and the contact is left unchanged.
                if (string.IsNullOrEmpty(apikey))
                {
                    LogWriter.Write("QrzComUpload.UploadQso, apikey is missing", LogWriter.Log4OmLogLevel.Error);
                    return;
                }

                // The tuple holds the url, key, contact and save flag as Item1 to Item4, and
                // Bw_DoWork reads them back by these positions.
                Tuple<string, string, QSO, bool> data = new Tuple<string, string, QSO, bool>(url, apikey, qso, save);
                this.bw = new BackgroundWorker();
                bw.DoWork += new DoWorkEventHandler(Bw_DoWork);
                bw.RunWorkerAsync(data);
            }
            catch
            {
            }
        }

        /// <summary>
        /// This runs on a thread-pool thread, so the contact object is changed and saved away from
        /// the caller's thread.
        /// </summary>
        private void Bw_DoWork(object sender, DoWorkEventArgs e)
        {
            string s = string.Empty;
            string safeUrl = string.Empty;
            Tuple<string, string, QSO, bool> data;
            try
            {
                data = (Tuple<string, string, QSO, bool>)e.Argument;
                AdifManagement adifManagement = new AdifManagement();
                string adifString = adifManagement.WriteToADIF(data.Item3, true, AdifManagement.AdifVersion.Version2x, false);
                // The ADIF text is flattened to one line and '#' characters become spaces. The
                // result is URL-encoded into the ADIF parameter, while the key is appended without
                // encoding.
                s = data.Item1 + "?KEY=" + data.Item2 + "&ADIF=" + HttpUtility.UrlEncode(
                        adifString.Replace(Environment.NewLine, " ")
                                  .Replace(Environment.NewLine + Environment.NewLine, " ")
                                  .Replace(Environment.NewLine + Environment.NewLine,  string.Empty)
                                  .Replace('#', ' ')
                    );
                // The key is replaced with *** so logged URLs do not show it. If a failure happens
                // before this line, safeUrl stays empty and the error log shows an empty URL.
                safeUrl = string.IsNullOrEmpty(data.Item2) ? s : s.Replace(data.Item2, "***");
                LogWriter.Write("QrzComUpload, returning dataResponse0=" + safeUrl, LogWriter.Log4OmLogLevel.Info);
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(s);
                httpWebRequest.UserAgent = "GalvoTra";
                // The response body is logged; the contact is marked as uploaded only when the
                // body reports RESULT=OK.
                HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                Stream stream = httpWebResponse.GetResponseStream();
                StreamReader streamReader = new StreamReader(stream);
                string response = streamReader.ReadToEnd();
                LogWriter.Write(response, LogWriter.Log4OmLogLevel.Debug);
                streamReader.Close();
                stream.Close();
                // The check is a case-insensitive substring search, so any body containing
                // RESULT=OK counts as success, for example "RESULT=OK&COUNT=1".
                if (response.IndexOf("RESULT=OK", StringComparison.OrdinalIgnoreCase) < 0)
                {
                    LogWriter.Write("QrzComUpload, upload not accepted by QrzCom, URL=" + safeUrl, LogWriter.Log4OmLogLevel.Error);
                    return;
                }

                // Save the status.
                if (data.Item4)
                {
                    try
                    {
                        // The upload date is stored in UTC using the shared timestamp format.
                        // Dirty and Action=Update are set before SaveQso so the record is marked
                        // as changed.
                        data.Item3.QrzcomQsoUploadDate = DateTime.UtcNow.ToString(Constants.TimeStampFormat);
                        data.Item3.QrzcomQsoUploadStatus = "Y";
                        data.Item3.Dirty = true;
                        data.Item3.Action = QsoAction.Update;
                        DatabaseManagement.CurrentDatabase.SaveQso(data.Item3);
                    }
                    catch (Exception ex)
                    {
                        // A save failure is logged here and does not reach the outer handler, so
                        // the upload itself is not reported as failed.
                        LogWriter.Write(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from building the ADIF, creating the request or GetResponse ends
                // up here, including the WebException that GetResponse throws for an error HTTP
                // status.
                LogWriter.Write("QrzComUpload, Failed to upload QSOs to QrzCom, URL=" + safeUrl, ex);
            }
        }
    }
}
