/*
 * Sends one file and optional form fields to a URL as a multipart/form-data POST. The whole body
 * is built in memory first: field parts, then the file part header, the file bytes and the closing
 * boundary. Its length is therefore known before the request stream opens. The caller receives the
 * response and must dispose it.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;

namespace GalvoTra.Common
{
    /// <summary>
    /// Posts a file with form fields as multipart/form-data.
    /// </summary>
    public static class Upload
    {
        public static WebResponse PostFile(Uri requestUri, NameValueCollection postData, string fileName, string fileContentType,
            string fileFieldName, CookieContainer cookies, NameValueCollection headers)
        {
            var request = (HttpWebRequest)WebRequest.Create(requestUri);
            // Made from the current tick count in hex; every part and the closing line reuse this
            // exact text.
            string boundary = "----------" + DateTime.Now.Ticks.ToString("x");
            request.Method = "POST";
            request.ContentType = "multipart/form-data; boundary=" + boundary;
            if (cookies != null)
                request.CookieContainer = cookies;
            if (headers != null)
                request.Headers.Add(headers);

            using (var body = new MemoryStream())
            {
                var text = new StringBuilder();
                if (postData != null)
                {
                    foreach (string key in postData.Keys)
                    {
                        text.Append("--" + boundary + "\r\n");
                        text.Append("Content-Disposition: form-data; name=\"" + key + "\"\r\n\r\n");
                        text.Append(postData[key] + "\r\n");
                    }
                }
                text.Append("--" + boundary + "\r\n");
                // Only the file name, without its folder, goes into the header. A null field name
                // becomes "file" and a null content type becomes application/octet-stream.
                text.Append("Content-Disposition: form-data; name=\"" + (fileFieldName ?? "file") + "\"; filename=\"" + Path.GetFileName(fileName) + "\"\r\n");
                text.Append("Content-Type: " + (fileContentType ?? "application/octet-stream") + "\r\n\r\n");
                byte[] head = Encoding.UTF8.GetBytes(text.ToString());
                body.Write(head, 0, head.Length);
                byte[] file = File.ReadAllBytes(fileName);
                body.Write(file, 0, file.Length);
                byte[] tail = Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n");
                body.Write(tail, 0, tail.Length);

                // ContentLength must be set before GetRequestStream is called, which is why the
                // body is buffered first.
                request.ContentLength = body.Length;
                using (Stream requestStream = request.GetRequestStream())
                {
                    body.WriteTo(requestStream);
                }
            }
            return request.GetResponse();
        }
    }
}
