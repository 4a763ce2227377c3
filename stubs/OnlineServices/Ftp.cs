// Part of the stand-in for the online services (see Server.cs): a small FTP server (passive mode)
// for the solar data files that the logbook fetches by FTP and the status web page that it
// uploads by FTP. Anonymous users read the data folder; an "ftp" account of accounts.xml also
// stores files (into the FTP folder, read back first). Own code.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace OnlineServices
{
    public sealed partial class Server
    {
        /// <summary>
        /// Serves FTP in passive mode on the loopback address. StartFtp accepts control connections
        /// on a background thread and runs FtpSession for each one on its own background thread.
        /// StopFtp stops the listener, which makes AcceptTcpClient throw and ends that loop. A
        /// session refuses every command except USER, PASS and QUIT until login. Each PASV opens a
        /// new data listener, and the next RETR or STOR accepts on it. Reads check FtpFolder first
        /// and then the data folder, and only an ftp account may store.
        /// </summary>
        private TcpListener ftpListener;

        private void StartFtp()
        {
            ftpListener = new TcpListener(IPAddress.Loopback, FtpPort);
            ftpListener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client;
                    try
                    {
                        client = ftpListener.AcceptTcpClient();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    new Thread(() => FtpSession(client)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true, Name = "OnlineServices FTP" }.Start();
        }

        private void StopFtp()
        {
            ftpListener?.Stop();
        }

        private void FtpSession(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            using (var reader = new StreamReader(stream, Encoding.ASCII))
            using (var writer = new StreamWriter(stream, Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" })
            {
                string user = null;
                Account account = null;
                bool loggedIn = false;
                string folder = "/";
                TcpListener passive = null;
                writer.WriteLine("220 Stand-in FTP service");
                try
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        int space = line.IndexOf(' ');
                        string command = (space < 0 ? line : line.Substring(0, space)).ToUpperInvariant();
                        string argument = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
                        if (!loggedIn && command != "USER" && command != "PASS" && command != "QUIT")
                        {
                            writer.WriteLine("530 Please log in");
                            continue;
                        }
                        switch (command)
                        {
                            case "USER":
                                user = argument;
                                writer.WriteLine("331 Password please");
                                break;
                            case "PASS":
                                account = Login("ftp", user, argument);
                                loggedIn = account != null || string.Equals(user, "anonymous", StringComparison.OrdinalIgnoreCase);
                                writer.WriteLine(loggedIn ? "230 Logged in" : "530 Login incorrect");
                                break;
                            case "SYST":
                                writer.WriteLine("215 UNIX Type: L8");
                                break;
                            case "PWD":
                                writer.WriteLine("257 \"" + folder + "\"");
                                break;
                            case "CWD":
                                // Unlike a standard FTP server, which answers 550 for a folder
                                // that does not exist, this stub accepts any CWD path without
                                // checking it.
                                folder = FtpPath(folder, argument).TrimEnd('/') + "/";
                                writer.WriteLine("250 OK");
                                break;
                            // TYPE is answered 200 but ignored in this stub: RETR and STOR always
                            // move bytes unchanged, so an ASCII transfer gets no line-ending
                            // conversion.
                            case "TYPE":
                            case "OPTS":
                            case "NOOP":
                                writer.WriteLine("200 OK");
                                break;
                            case "PASV":
                                passive?.Stop();
                                passive = new TcpListener(IPAddress.Loopback, 0);
                                passive.Start();
                                int port = ((IPEndPoint)passive.LocalEndpoint).Port;
                                writer.WriteLine("227 Entering Passive Mode (127,0,0,1," + (port / 256) + "," + (port % 256) + ")");
                                break;
                            case "SIZE":
                                string sized = ReadableFile(FtpPath(folder, argument));
                                writer.WriteLine(sized == null ? "550 No such file" : "213 " + new FileInfo(sized).Length);
                                break;
                            case "RETR":
                                string source = ReadableFile(FtpPath(folder, argument));
                                if (source == null || passive == null)
                                {
                                    writer.WriteLine("550 No such file");
                                    break;
                                }
                                writer.WriteLine("150 Sending");
                                using (TcpClient data = passive.AcceptTcpClient())
                                {
                                    byte[] content = File.ReadAllBytes(source);
                                    data.GetStream().Write(content, 0, content.Length);
                                }
                                writer.WriteLine("226 Done");
                                break;
                            case "STOR":
                                if (account == null || passive == null)
                                {
                                    writer.WriteLine("550 Permission denied");
                                    break;
                                }
                                string target = Path.Combine(FtpFolder, FtpPath(folder, argument).TrimStart('/'));
                                Directory.CreateDirectory(Path.GetDirectoryName(target));
                                writer.WriteLine("150 Receiving");
                                using (TcpClient data = passive.AcceptTcpClient())
                                using (FileStream file = File.Create(target))
                                    data.GetStream().CopyTo(file);
                                writer.WriteLine("226 Stored");
                                break;
                            case "QUIT":
                                writer.WriteLine("221 Bye");
                                return;
                            default:
                                writer.WriteLine("502 Not implemented");
                                break;
                        }
                    }
                }
                catch (IOException)
                {
                }
                finally
                {
                    passive?.Stop();
                }
            }
        }

        /// <summary>
        /// The absolute FTP path of an argument, without "..".
        /// </summary>
        private static string FtpPath(string folder, string argument)
        {
            string path = argument.StartsWith("/") ? argument : folder + argument;
            if (path.Contains(".."))
                throw new IOException("Invalid path");
            return path;
        }

        /// <summary>
        /// A stored file of the FTP folder, else a file of the data folder, or null.
        /// </summary>
        private string ReadableFile(string path)
        {
            string stored = Path.Combine(FtpFolder, path.TrimStart('/'));
            if (File.Exists(stored))
                return stored;
            string data = DataFile(path.TrimStart('/'));
            return File.Exists(data) ? data : null;
        }
    }
}
