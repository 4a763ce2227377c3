// Stand-in for the Growl.Connector library (not served by a registry): a GNTP/1.0 client that
// sends REGISTER and NOTIFY requests over TCP and reads the answer. Own code, written from the
// callers and the public GNTP message format; plain text only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using Growl.Connector.Cryptography;

namespace Growl.Connector
{
    public class GrowlConnector
    {
        private const int DefaultPort = 23053;
        private const int TimeoutMilliseconds = 5000;
        private const int NetworkFailure = 201;

        private readonly string password;
        private readonly string host;
        private readonly int port;

        /// <summary>
        /// Raised with the answer when a request fails: a GNTP "-ERROR" or no answer at all.
        /// </summary>
        public event ResponseEventHandler ErrorResponse;

        public GrowlConnector() : this(null, "localhost", DefaultPort)
        {
        }

        public GrowlConnector(string password, string host, int port)
        {
            this.password = password;
            this.host = host;
            this.port = port;
        }

        public SymmetricAlgorithmType EncryptionAlgorithm { get; set; } = SymmetricAlgorithmType.PlainText;

        public void Register(Application application, NotificationType[] notificationTypes)
        {
            var request = new StringBuilder();
            AppendHeader(request, "Application-Name", application.Name);
            AppendHeader(request, "Notifications-Count", notificationTypes.Length.ToString());
            foreach (var notificationType in notificationTypes)
            {
                request.Append("\r\n");
                AppendHeader(request, "Notification-Name", notificationType.Name);
                AppendHeader(request, "Notification-Display-Name", notificationType.DisplayName);
                AppendHeader(request, "Notification-Enabled", "True");
            }
            Send("REGISTER", request.ToString(), application);
        }

        public void Notify(Notification notification)
        {
            var request = new StringBuilder();
            AppendHeader(request, "Application-Name", notification.ApplicationName);
            AppendHeader(request, "Notification-Name", notification.Name);
            AppendHeader(request, "Notification-ID", notification.Id);
            AppendHeader(request, "Notification-Title", notification.Title);
            AppendHeader(request, "Notification-Text", notification.Text);
            AppendHeader(request, "Notification-Priority", ((int)notification.Priority).ToString());
            Send("NOTIFY", request.ToString(), notification);
        }

        private static void AppendHeader(StringBuilder request, string name, string value)
        {
            // A header ends at CRLF, so line breaks inside a value are sent as LF alone.
            request.Append(name).Append(": ").Append((value ?? string.Empty).Replace("\r\n", "\n").Replace("\r", "\n")).Append("\r\n");
        }

        private void Send(string messageType, string headers, object originalRequest)
        {
            Response response;
            try
            {
                var message = "GNTP/1.0 " + messageType + " NONE" + KeyHash() + "\r\n" + headers + "\r\n";
                using (var client = new TcpClient())
                {
                    if (!client.ConnectAsync(host, port).Wait(TimeoutMilliseconds))
                    {
                        throw new IOException("No connection to " + host + ":" + port);
                    }
                    client.ReceiveTimeout = TimeoutMilliseconds;
                    var stream = client.GetStream();
                    var bytes = Encoding.UTF8.GetBytes(message);
                    stream.Write(bytes, 0, bytes.Length);
                    response = ReadResponse(new StreamReader(stream, Encoding.UTF8));
                }
            }
            catch (Exception ex)
            {
                response = new Response(false, NetworkFailure, ex.GetBaseException().Message);
            }
            if (!response.IsOK)
            {
                ErrorResponse?.Invoke(response, originalRequest);
            }
        }

        private static Response ReadResponse(StreamReader reader)
        {
            var statusLine = reader.ReadLine() ?? string.Empty;
            var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string line;
            while (!string.IsNullOrEmpty(line = reader.ReadLine()))
            {
                var colon = line.IndexOf(':');
                if (colon > 0)
                {
                    headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                }
            }
            if (statusLine.StartsWith("GNTP/1.0 -OK"))
            {
                return new Response(true, 0, string.Empty);
            }
            if (statusLine.StartsWith("GNTP/1.0 -ERROR"))
            {
                headers.TryGetValue("Error-Code", out var code);
                headers.TryGetValue("Error-Description", out var description);
                int.TryParse(code, out var errorCode);
                return new Response(false, errorCode, description ?? string.Empty);
            }
            return new Response(false, NetworkFailure, "Unexpected answer: " + statusLine);
        }

        /// <summary>
        /// With a password, GNTP names it by a salted hash: SHA256 over the SHA256 of password
        /// and salt, sent as " SHA256:hash.salt" in hex.
        /// </summary>
        private string KeyHash()
        {
            if (string.IsNullOrEmpty(password))
            {
                return string.Empty;
            }
            var salt = new byte[16];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(salt);
            }
            var passwordBytes = Encoding.UTF8.GetBytes(password);
            var keyBasis = new byte[passwordBytes.Length + salt.Length];
            passwordBytes.CopyTo(keyBasis, 0);
            salt.CopyTo(keyBasis, passwordBytes.Length);
            using (var sha = SHA256.Create())
            {
                var keyHash = sha.ComputeHash(sha.ComputeHash(keyBasis));
                return " SHA256:" + ToHex(keyHash) + "." + ToHex(salt);
            }
        }

        private static string ToHex(byte[] bytes)
        {
            return BitConverter.ToString(bytes).Replace("-", string.Empty);
        }
    }
}
