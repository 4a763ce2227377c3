/*
 * Sends QSO records to a remote service over HTTP and writes the outcome back to the local
 * database. UploadQso and Remove refuse to post when callsign, email or password is empty.
 * Otherwise they call PostQso or PostRemoveRequest, which build a URL-encoded form body and return
 * the server's raw reply. The public method compares that reply with a fixed text and, on a match,
 * updates the QSO's upload date and status and saves it through
 * DatabaseManagement.CurrentDatabase. UploadLog does the same for a whole Log: PostLog writes an
 * ADIF file, posts it through Upload.PostFile and marks every QSO in the log. Each POST path sets
 * the static ServicePointManager.Expect100Continue, which affects every later request in the
 * process.
 */
using GalvoTra.BE;
using GalvoTra.Common;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;

namespace GalvoTra.BL
{
    /// <summary>
    /// Manage upload QSO to ClubLog
    /// </summary>
    public class ClubLogManagement
    {
        private BackgroundWorker worker;
        private BackgroundWorker logWorker;

        public ClubLogManagement()
        {
        }

        /// <summary>
        /// Failures inside the try block, such as a refused guard, a network error or a failed
        /// save, are only logged and never reach the caller. The QSO is saved only when three
        /// things hold: save is true, the reply equals the fixed text exactly, and
        /// ClubLogQsoUploadStatus does not already hold the value written below.
        /// </summary>
        public void UploadQso(QSO qso, string url, string email, string callsign, string password, string apiKey, bool save)
        {
            LogWriter.Write(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146562366) + qso.LogInformation(), LogWriter.Log4OmLogLevel.Debug);
            string result = string.Empty;

            try
            {
                // if no callsign, email or password
                if ((callsign == string.Empty) || (email == string.Empty) || (password == string.Empty) )
                {
                    // Only empty strings are stopped here. A null argument is not equal to
                    // string.Empty, so it passes the guard and goes on to the post.
                    LogWriter.Write(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146562335),
                        LogWriter.Log4OmLogLevel.Warn);
                    return;
                }

                // PostQso rethrows any network or HTTP error, which lands in the outer catch, so
                // nothing is saved in that case.
                result = PostQso(qso, url, email, callsign, password, apiKey);

                if ((result == c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146555587)) && (qso.ClubLogQsoUploadStatus != c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146560394)))
                {
                    // With save false the QSO is still posted, but the local record is left
                    // unchanged.
                    if (save)
                    {
                        // mark as uploaded if it wasn't uploaded
                        try
                        {
                            // UtcNow is used, so the stored upload date is in UTC and not local
                            // time.
                            qso.ClubLogQsoUploadDate = System.DateTime.UtcNow.ToString(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146555594));
                            qso.ClubLogQsoUploadStatus = c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146560394);
                            qso.Dirty = true;
                            qso.Action = QsoAction.Update;
                            DatabaseManagement.CurrentDatabase.SaveQso(qso);
                        }
                        catch (Exception saveException)
                        {
                            // The save error is logged but not rethrown, because the remote upload
                            // has already succeeded at this point.
                            LogWriter.Write(saveException);
                        }
                    }
                }
                else
                {
                    // This branch also runs when the reply matched but the QSO already carried the
                    // uploaded status, so that case is logged at Error level too.
                    LogWriter.Write(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146555579) + result, LogWriter.Log4OmLogLevel.Error);
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Posts one QSO as an ADIF row and returns whatever text the server answers, without
        /// interpreting it.
        /// </summary>
        private string PostQso(QSO qso, string url, string email, string callsign, string password, string apiKey)
        {
            //
            // You may see WebException timed out, if remote server dont response
            // while sending and getting data.
            //
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                // Timeout (5000 ms, or 5 s) bounds GetRequestStream and GetResponse.
                // ReadWriteTimeout (20000 ms, or 20 s) bounds writing the body and reading the
                // reply. A slow server therefore shows up as a WebException.
                request.Timeout = 5000;
                request.ReadWriteTimeout = 20000;
                request.Method = c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146555522);
                request.ContentType = c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146555535);
                request.UserAgent = c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146555479);

                AdifManagement adifManagement = new AdifManagement();
                // The single-QSO ADIF row is URL-encoded into the body below and also written
                // unencoded to the verbose log.
                string adifRow = adifManagement.CreateClubLogAdifRow(qso);

                // Each value is URL-encoded, so characters such as &, = or spaces in a password
                // cannot split the form fields. The fixed texts placed before each value are
                // appended as they are.
                string data = c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146555457) + HttpUtility.UrlEncode(email);
                data = data + c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146555468) + HttpUtility.UrlEncode(password);
                data = data + c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146555427) + HttpUtility.UrlEncode(callsign);
                data = data + c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146555410) + HttpUtility.UrlEncode(adifRow);
                data = data + c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146555421) + HttpUtility.UrlEncode(apiKey);
                LogWriter.Write(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146555401) + adifRow, LogWriter.Log4OmLogLevel.Verbose);

                //
                // This property enable or disable the "Expect 100 Continue" behavior for HTTP.
                //
                ServicePointManager.Expect100Continue = false;

                //
                // This property specify the content length of the request
                // When we do not set it, it may loss some data.
                //
                request.ContentLength = data.Length;

                // ContentLength is set to data.Length in characters, and the writer encodes with
                // ASCII, one byte per character, so the two agree only while the body is pure
                // ASCII; every value is URL-encoded.
                StreamWriter writer = new StreamWriter(request.GetRequestStream(), Encoding.ASCII);
                // Closing the writer flushes the body and closes the request stream. This must
                // happen before GetResponse, or the server would not receive the full form.
                writer.Write(data);
                writer.Close();

                // A non-success HTTP status makes GetResponse throw a WebException, so only
                // successful replies come back as text.
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();

                string result = new StreamReader(response.GetResponseStream()).ReadToEnd();
                response.Close();
                return result;
            }
            catch
            {
                // Rethrows unchanged and leaves the logging to the caller's catch.
                throw;
            }
        }

        /// <summary>
        /// Always returns a string: the fixed warning text when a credential is empty, the server
        /// reply, or an exception message. Callers must therefore inspect the text to tell success
        /// from failure.
        /// </summary>
        public string Remove(QSO qso, string url, string email, string callsign, string password, string apiKey)
        {
            LogWriter.Write(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146555876) + qso.LogInformation(), LogWriter.Log4OmLogLevel.Debug);
            try
            {
                // if no callsign, email , or password
                if ((callsign == string.Empty) || (email == string.Empty) || (password == string.Empty))
                {
                    LogWriter.Write(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146562335),
                        LogWriter.Log4OmLogLevel.Warn);
                    return c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146562335);
                }

                // The reply is compared with a different fixed text from the one UploadQso uses.
                string result = PostRemoveRequest(qso, url, email, callsign, password, apiKey);
                if (result == c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146555845))
                {
                    try
                    {
                        // Clears the upload date and writes a separate status value, so the record
                        // no longer counts as uploaded for UploadQso's status check.
                        qso.ClubLogQsoUploadDate = string.Empty;
                        qso.ClubLogQsoUploadStatus = c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146555835);
                        qso.Dirty = true;
                        qso.Action = QsoAction.Update;
                        DatabaseManagement.CurrentDatabase.SaveQso(qso);
                    }
                    catch (Exception saveException)
                    {
                        LogWriter.Write(saveException);
                        // This rethrow reaches the outer catch, which logs the error a second time
                        // and returns its message.
                        throw;
                    }
                }
                else
                {
                    LogWriter.Write(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146555811) + result, LogWriter.Log4OmLogLevel.Error);
                }

                return result;
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                return ex.Message;
            }
        }

        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {

        }

        /// <summary>
        /// Identifies the QSO to remove by call, band, and date plus time, not by an ADIF row.
        /// </summary>
        private string PostRemoveRequest(QSO qso, string url, string email, string callsign, string password, string apiKey)
        {
            //
            // You may see WebException timed out, if remote server dont response
            // while sending and getting data.
            //
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Timeout = 5000;
                request.ReadWriteTimeout = 20000;
                request.Method = c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146555522);
                request.ContentType = c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146555535);
                request.UserAgent = c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146555479);

                string data = c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146555457) + HttpUtility.UrlEncode(email);
                data = data + c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146555468) + HttpUtility.UrlEncode(password);
                data = data + c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146555427) + HttpUtility.UrlEncode(callsign);
                data = data + c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146555786) + HttpUtility.UrlEncode(qso.Call);
                // Three fixed substrings are removed from qso.Band, and the result is appended
                // without URL encoding.
                data = data + c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146555771) +
                                       qso.Band
                                           .Replace(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146555748), string.Empty)
                                           .Replace(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146555731), string.Empty)
                                           .Replace(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146555738), string.Empty);

                // DateTime.Parse uses the current culture. A converted date or time it cannot read
                // throws a FormatException, which is logged at 232 and then turned into Remove's
                // return text.
                string qsoDate = System.DateTime.Parse(Functions.ConvertDate(qso.QsoDate)).ToString(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146555714));
                string qsoTime = System.DateTime.Parse(Functions.ConvertTimeLong(qso.TimeOn)).ToString(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146555697));
                // Replace turns every dot in the formatted time into a colon; for example, "14.05"
                // becomes "14:05". The date and time are not URL-encoded.
                data = data + c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146555682) + qsoDate + c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146570993) + qsoTime.Replace('.', ':');
                LogWriter.Write(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146555665) + qso.ShortLogInformation(), LogWriter.Log4OmLogLevel.Verbose);
                data = data + c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146555421) + HttpUtility.UrlEncode(apiKey);

                //
                // This property enable or disable the "Expect 100 Continue" behavior for HTTP.
                //
                ServicePointManager.Expect100Continue = false;

                //
                // This property specify the content length of the request
                // When we do not set it, it may loss some data.
                //
                request.ContentLength = data.Length;

                StreamWriter writer = new StreamWriter(request.GetRequestStream(), Encoding.ASCII);
                writer.Write(data);
                writer.Close();

                HttpWebResponse response = (HttpWebResponse)request.GetResponse();

                string result = new StreamReader(response.GetResponseStream()).ReadToEnd();
                response.Close();
                return result;
            }
            catch (Exception ex)
            {
                // The error is logged here and again in Remove's catch.
                LogWriter.Write(ex);
                throw;
            }
        }

        /// <summary>
        /// flush defaults to false and is passed unchanged to PostLog. Unlike Remove, this method
        /// rethrows failures to its caller.
        /// </summary>
        public string UploadLog(Log log, string url, string email, string callsign, string password, string apiKey, bool flush = false)
        {
            LogWriter.Write(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146555660) + log.Count + c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146555088), LogWriter.Log4OmLogLevel.Debug);
            string result = string.Empty;
            try
            {
                // if no callsign, email or password
                if ((callsign == string.Empty) || (email == string.Empty) || (password == string.Empty))
                {
                    LogWriter.Write(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146562335),
                        LogWriter.Log4OmLogLevel.Warn);
                    return c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146562335);
                }

                // Unlike UploadQso, the reply is returned as is, because PostLog has already done
                // any saving.
                result = PostLog(log, url, email, callsign, password, apiKey, flush);
                return result;
            }
            catch (Exception ex)
            {
                // result is still empty here, because only a PostLog call that returns normally
                // assigns it.
                LogWriter.Write(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146555101) + result, ex);
                // throw ex rethrows the same exception object, so the stack trace the caller sees
                // begins at this line.
                throw ex;
            }
        }

        /// <summary>
        /// Writes the whole log to a temporary ADIF file, posts it with the credentials as form
        /// parameters, and marks every QSO as uploaded when the reply contains a fixed text.
        /// </summary>
        private string PostLog(Log log, string url, string email, string callsign, string password,
            string apiKey, bool flush)
        {
            //
            // You may see WebException timed out, if remote server dont response
            // while sending and getting data.
            //
            try
            {
                System.Collections.Specialized.NameValueCollection parameters;
                AdifManagement adifManagement = new AdifManagement();
                // The file name combines the temporary folder, a fixed prefix, a UTC timestamp and
                // a fixed suffix, so each call within a new timestamp gets a new file.
                string fileName = Constants.Log4OMTemporaryFolder +
                                       c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146555055) +
                                       System.DateTime.UtcNow.ToString(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146567806)) + c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146562276);

                // output log file in ADIF format
                adifManagement.WriteToADIF(log, fileName, true, AdifManagement.AdifVersion.Version2x, false);

                // Unlike the single-QSO paths, the values are added here without URL encoding.
                parameters = new NameValueCollection();
                parameters.Add(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146570535), email);
                parameters.Add(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146555032), password);
                parameters.Add(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146555017), callsign);
                parameters.Add(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146555002), apiKey);
                // flush adds exactly one extra parameter pair. Without flush the collection holds
                // four entries.
                if (flush)
                    parameters.Add(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146554976), c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146560022));

                //
                // This property enable or disable the "Expect 100 Continue" behavior for HTTP.
                //
                ServicePointManager.Expect100Continue = false;
                LogWriter.Write(
                    c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146554988), LogWriter.Log4OmLogLevel.Debug);
                // Upload.PostFile receives the file path together with the parameters. Its reply
                // is read as text below.
                WebResponse response = Upload.PostFile(new System.Uri(url), parameters, fileName, null, c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146554956),
                    null, null);
                LogWriter.Write(
                    c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146554937), LogWriter.Log4OmLogLevel.Debug);
                Stream s = response.GetResponseStream();
                string result = string.Empty;


                // The using block disposes the reader, which also disposes the response stream s.
                using (StreamReader sr = new StreamReader(s))
                    result = sr.ReadToEnd();

                // A substring match is used here, unlike the exact equality checks in UploadQso
                // and Remove.
                if (result.Contains(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146554901)))
                {
                    LogWriter.Write(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146555380),
                        LogWriter.Log4OmLogLevel.Debug);
                    // mark the qsos as uploaded and in the database
                    foreach (var qso in log)
                    {
                        // Each QSO gets its own UtcNow, so upload times within one log can differ
                        // slightly. If a SaveQso call fails, the loop stops: QSOs saved before it
                        // stay marked, and the exception is rethrown at 329.
                        qso.ClubLogQsoUploadDate = System.DateTime.UtcNow.ToString(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146555594));
                        qso.ClubLogQsoUploadStatus = c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146560394);
                        qso.Action = QsoAction.Update;
                        qso.Dirty = true;
                        DatabaseManagement.CurrentDatabase.SaveQso(qso);
                        LogWriter.Write(
                            c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146555374) + qso.ShortLogInformation(),
                            LogWriter.Log4OmLogLevel.Verbose);
                    }
                    LogWriter.Write(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146555317), LogWriter.Log4OmLogLevel.Debug);
                }

                // The reply is returned whether or not it matched, so a failed upload comes back
                // as server text and not as an exception.
                LogWriter.Write(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146555307) + result, LogWriter.Log4OmLogLevel.Debug);
                return result;
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                throw;
            }
        }
    }
}
