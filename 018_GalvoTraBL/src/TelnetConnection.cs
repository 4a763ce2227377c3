/*
 * Wraps a TcpClient as a minimal Telnet client. It sends ASCII text and reads whatever the server
 * has buffered, answering Telnet option negotiation as it reads. Every Telnet command byte is
 * removed before the text is returned. If the connection fails in the constructor, or after
 * Disconnect, the socket field is null. Write then logs the resulting exception and Read returns
 * an empty string, while IsConnected checks for null and reports false.
 */
using GalvoTra.Common;
using GalvoTra.Storage;
using System;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GalvoTra.BL
{
    public class TelnetConnection
    {
        #region Members
        TcpClient tcpSocket;
        /// <summary>
        /// This is the pause in milliseconds between drains in Read(). Reading stops once a pause
        /// of this length brings in no new bytes.
        /// </summary>
        int timeOutMs = 100;
        #endregion

        public TelnetConnection(string Hostname, int Port)
        {
            try
            {
                // The TcpClient constructor connects at once. On failure the error is logged and
                // tcpSocket stays null rather than the constructor throwing.
                tcpSocket = new TcpClient(Hostname, Port);
            }
            catch (Exception e)
            {
                LogWriter.Write("Socket error", e);
            }
        }


        public void Disconnect()
        {
            try
            {
                tcpSocket.GetStream().Close();
                tcpSocket.Close();
            }
            catch (Exception e)
            {
                LogWriter.Write("Socket close error", e);
            }
            finally
            {
                // Clearing the field in finally makes IsConnected report false afterwards, even if
                // closing threw.
                tcpSocket = null;
            }

        }

        public void WriteLine(string cmd)
        {
            // Only a line feed is appended, with no carriage return.
            Write(cmd + "\n");
        }

        public void Write(string cmd)
        {
            try
            {
                if (!tcpSocket.Connected)
                    return;

                // Encoding.ASCII turns any character outside 0–127 into '?', so only plain ASCII
                // text reaches the server unchanged.
                byte[] buf = Encoding.ASCII.GetBytes(cmd.Replace("\0xFF", "\0xFF\0xFF"));
                tcpSocket.GetStream().Write(buf, 0, buf.Length);
            }
            catch (Exception e)
            {
                LogWriter.Write("Socket write error", e);
            }
        }

        /// <summary>
        /// Drains the socket through ParseTelnet, then sleeps and repeats while more bytes have
        /// arrived. A burst that keeps coming in less than 100 ms apart is therefore returned as
        /// one string. It returns null when not connected and an empty string on any exception.
        /// </summary>
        public string Read()
        {
            try
            {
                if (!tcpSocket.Connected)
                    return null;

                StringBuilder sb = new StringBuilder();
                do
                {
                    ParseTelnet(sb);
                    Thread.Sleep(timeOutMs);
                }
                while (tcpSocket.Available > 0);

                if (Storage.Storage.DebugMode)
                {
                    try
                    {
                        System.IO.File.AppendAllText(Constants.Log4OMLogFolder + "DXClusterTelnojectLog.txt", sb.ToString());
                    }
                    catch
                    {

                    }
                }

                return sb.ToString();
            }
            catch
            {
                return string.Empty;
            }
        }

        public string Read(int timeOut)
        {
            try
            {
                if (!tcpSocket.Connected)
                    return null;

                // The wait is clamped to at least 100 ms, so 50 becomes 100 while 500 stays 500.
                // The loop below then behaves like Read() with a longer pause.
                if (timeOut < 100)
                    timeOut = 100;

                StringBuilder sb = new StringBuilder();
                do
                {
                    ParseTelnet(sb);
                    Thread.Sleep(timeOut);
                }
                while (tcpSocket.Available > 0);

                if (Storage.Storage.DebugMode)
                {
                    try
                    {
                        System.IO.File.AppendAllText(Constants.Log4OMFolder + "DXClusterTelnojectLog.txt", sb.ToString());
                    }
                    catch
                    {

                    }
                }

                return sb.ToString();
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        ///> Checks to see its connected to the Telnet Server
        /// </summary>
        public bool IsConnected
        {
            get
            {
                try
                {
                    if (tcpSocket != null)
                        return tcpSocket.Connected;
                    else
                        return false;
                }
                catch
                {
                    return false;
                }
            }

        }

        #region ParseTelnet Codes
        /// <summary>
        /// Reads every byte already available. Plain bytes are appended to sb as chars 0–255, and
        /// sequences starting with 0xFF are treated as Telnet commands and consumed instead of
        /// returned as text.
        /// </summary>
        private void ParseTelnet(StringBuilder sb)
        {
            try
            {
                while (tcpSocket.Available > 0)
                {
                    int input = tcpSocket.GetStream().ReadByte();
                    // A result of -1 means end of stream. The loop then checks Available again
                    // instead of appending anything.
                    if (input == -1)
                        continue;

                    if (input == 0xFF)
                    {
                        int inputVerb = tcpSocket.GetStream().ReadByte();
                        if (inputVerb == -1)
                            continue;

                        switch (inputVerb)
                        {
                            case (int)Verbs.Will:
                            case (int)Verbs.Wont:
                            case (int)Verbs.Do:
                            case (int)Verbs.Dont:
                                // For WILL, WONT, DO or DONT the third byte names the option, and
                                // a three-byte reply is sent at once.
                                int inputOption = tcpSocket.GetStream().ReadByte();
                                if (inputOption == -1)
                                    continue;

                                tcpSocket.GetStream().WriteByte(0xFF);
                                // Only Suppress Go Ahead is agreed to. DO gets WILL and anything
                                // else gets DO. Every other option is refused: DO gets WONT, and
                                // WILL, WONT or DONT get DONT.
                                switch (inputOption)
                                {
                                    case (int)Options.SuppressGoAhead:
                                        tcpSocket.GetStream().WriteByte(inputVerb == (int)Verbs.Do ? (byte)Verbs.Will : (byte)Verbs.Do);
                                        break;
                                    default:
                                        tcpSocket.GetStream().WriteByte(inputVerb == (int)Verbs.Do ? (byte)Verbs.Wont : (byte)Verbs.Dont);
                                        break;
                                }
                                tcpSocket.GetStream().WriteByte( (byte)inputOption);
                                continue;
                            // A second 0xFF is handled by this case. Any other command byte after
                            // 0xFF is dropped together with the 0xFF and never reaches sb.
                            case 0xFF:
                                sb.Append(inputVerb);
                                continue;
                            default:
                                continue;
                        }
                    }
                    sb.Append((char)input);
                }
            }
            catch
            {
            }
        }
        #endregion
    }
}
