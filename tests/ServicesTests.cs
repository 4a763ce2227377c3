/*
 * Tests two things: the logbook TCP server delivering whole messages to a connected client, and
 * the keyer window turning macros into the CW buffer and settings into device values. For the
 * server tests, a Link is created first. TCPEventManager calls then queue messages, and
 * Link.Receive reads them back in the order they were sent. Each packet is decoded in two layers:
 * Util.Deserialize yields a StringMessage, and its text is the XML of a TCPMessage. The keyer
 * tests reach private members through reflection. They change process-wide Storage and
 * WinKeyerHardware fields, which they reset afterwards.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using GalvoTra.BE;
using GalvoTra.Shared;
using GalvoTra.TCPServer;
using GalvoTra.WinKeyer;
using Messages;
using Nito.Async.Sockets;
using Xunit;
using Storage = GalvoTra.Storage.Storage;

namespace Tests
{
    public class ServicesTests
    {
        /// <summary>
        /// Runs the logbook's TCP server on a free port and connects a notifier-side client to it,
        /// as the notifier program does; the client's packets go to received.
        /// </summary>
        private sealed class Link : IDisposable
        {
            /// <summary>
            /// Captured before the constructor clears the context, so Dispose can put the runner's
            /// context back.
            /// </summary>
            private readonly SynchronizationContext context = SynchronizationContext.Current;
            public readonly ClientTcpSocket Client;
            public readonly BlockingCollection<byte[]> Received = new BlockingCollection<byte[]>();

            public Link()
            {
                // Socket events are raised on the thread that has them, not posted to the test
                // runner's context, which the waiting test would block.
                SynchronizationContext.SetSynchronizationContext(null);
                // Binding to port 0 makes the OS pick a free port; the probe is stopped so the
                // server can bind that same port.
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();

                // Subscribed before the server starts, so a connect raised during startup still
                // sets Storage.TCPRunning.
                TCPServer.TCPConnectedEvent += OnConnected;
                TCPServer.RunServices(port);

                Client = new ClientTcpSocket();
                SocketPacketProtocol protocol = new SocketPacketProtocol(Client);
                protocol.PacketArrived += args =>
                {
                    // Null results are not queued, so Receive only ever sees real packets.
                    if (args.Result != null) Received.Add(args.Result);
                };
                ManualResetEventSlim connected = new ManualResetEventSlim();
                Client.ConnectCompleted += args => connected.Set();
                Client.ConnectAsync(IPAddress.Loopback, port);
                Assert.True(connected.Wait(5000));
                // Reading starts only after the connection completes.
                protocol.Start();

                // The server knows the client once its accept handler has run.
                var sessions = (System.Collections.IDictionary)typeof(TCPServer)
                    .GetField("SocketList", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                // Tests send as soon as the constructor returns, so it waits up to five seconds
                // for the server's session list to hold exactly this client.
                Assert.True(SpinWait.SpinUntil(() => sessions.Count == 1, 5000));
            }

            /// <summary>The main window keeps Storage.TCPRunning in step with the server.</summary>
            private static void OnConnected(bool connected)
            {
                Storage.TCPRunning = connected;
            }

            /// <summary>
            /// Mirrors Receive: the message is turned into XML text, wrapped in a StringMessage,
            /// converted to bytes by Util.Serialize and written as a single packet.
            /// </summary>
            public void Send(TCPMessage message)
            {
                XmlSerializer serializer = new XmlSerializer(typeof(TCPMessage));
                StringWriter text = new StringWriter();
                serializer.Serialize(text, message);
                SocketPacketProtocol.WritePacketAsync(Client, Util.Serialize(new StringMessage { Message = text.ToString() }));
            }

            public TCPMessage Receive()
            {
                byte[] packet;
                // Fails the test if no packet arrives within five seconds, or if the packet does
                // not hold a StringMessage.
                Assert.True(Received.TryTake(out packet, 5000));
                StringMessage message = Assert.IsType<StringMessage>(Util.Deserialize(packet));
                return (TCPMessage)new XmlSerializer(typeof(TCPMessage)).Deserialize(new StringReader(message.Message));
            }

            /// <summary>
            /// Resets every piece of shared state the constructor changed, so the next test starts
            /// with no server, no handler and the original context.
            /// </summary>
            public void Dispose()
            {
                Client.Close();
                TCPServer.StopServices();
                TCPServer.TCPConnectedEvent -= OnConnected;
                Storage.TCPRunning = false;
                SynchronizationContext.SetSynchronizationContext(context);
            }
        }

        [Fact]
        public void TcpServer_SendsTheNotifierAnEmailWholeInOnePacket()
        {
            using (Link link = new Link())
            {
                // Far larger than one TCP segment, so the packet arrives in many reads.
                string body = new string('x', 200000);
                TCPEventManager.SendEmail(new List<string> { "a@example.org", "b@example.org" }, "New DXCC", body);

                TCPMessage message = link.Receive();
                Assert.Equal(MessageTypeEnum.EmailMessage, message.MessageType);
                Assert.Equal("SEND_EMAIL", message.MessageAction);
                Assert.Equal("a@example.org;b@example.org", message.Items.GetByKey("EMAIL_ADDRESS_LIST").ValueString);
                Assert.Equal("New DXCC", message.Items.GetByKey("EMAIL_SUBJECT").ValueString);
                Assert.Equal(body, message.Items.GetByKey("EMAIL_BODY").ValueString);
            }
        }

        [Fact]
        public void TcpServer_RotatorCommandsCarryTheirValues()
        {
            using (Link link = new Link())
            {
                TCPEventManager.RotateBeam(123, "JA1ABC", 14.025m);
                TCPEventManager.StopBeam();

                // Packets come out of the queue in arrival order, so the first Receive is the
                // POINT_TO_DX message and the second is STOP.
                TCPMessage point = link.Receive();
                Assert.Equal(MessageTypeEnum.RotatorMessage, point.MessageType);
                Assert.Equal("POINT_TO_DX", point.MessageAction);
                Assert.Equal(123m, point.Items.GetByKey("AZIMUTH").ValueDecimal);
                Assert.Equal("JA1ABC", point.Items.GetByKey("DX_CALL").ValueString);
                Assert.Equal(14.025m, point.Items.GetByKey("VFO_RX_FREQUENCY").ValueDecimal);
                TCPMessage stop = link.Receive();
                Assert.Equal("STOP", stop.MessageAction);
                // STOP carries no items, unlike the pointing command with its azimuth, call and
                // frequency.
                Assert.Empty(stop.Items);
            }
        }

        /// <summary>Expands a macro in a new keyer window as its send paths do.</summary>
        private static string PopulateBuffer(string macro, bool keyerOpen, string callsign = "dl1xyz", string report = "599")
        {
            WinKeyerUI window = new WinKeyerUI();
            Type type = typeof(WinKeyerUI);
            BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
            ((System.Windows.Forms.TextBox)type.GetField("TextBoxCallsign", flags).GetValue(window)).Text = callsign;
            RSTUserControl.RSTUserControl sent = (RSTUserControl.RSTUserControl)type.GetField("uiRstTo", flags).GetValue(window);
            sent.ResetList(new List<string> { "599", "579", "559" }, "CW");
            sent.SetValue(report);
            // Station callsign and operator name are the sources for {##CALL##} and {##NAME##}.
            Storage.TheUserConfiguration.Station_callsign = "IK1ABC";
            Storage.TheUserConfiguration.My_name = "Marco";
            // Cleared so the return value holds only this macro's output.
            WinKeyerHardware.CWBuffer = string.Empty;
            Storage.WinKeyerOpen = keyerOpen;
            try
            {
                type.GetMethod("PopulateBuffer", flags).Invoke(window, new object[] { macro, true });
                return WinKeyerHardware.CWBuffer;
            }
            finally
            {
                // Reset in finally so later tests see a closed keyer, even if the call throws.
                Storage.WinKeyerOpen = false;
                window.Dispose();
            }
        }

        [Fact]
        public void WinKeyer_MacroPlaceholdersAreFilledAndUpperCased()
        {
            // Traced: dl1xyz becomes DL1XYZ, IK1ABC and MARCO come from the configuration, report
            // 599 gives 5NN for {##CALLSIGNRST##} and 599 for {##RST##}, and the whole text is
            // upper-cased.
            Assert.Equal("  CQ DL1XYZ DE IK1ABC OP MARCO UR 5NN 599",
                PopulateBuffer("cq {#call#} de {##CALL##} op {##NAME##} ur {##CALLSIGNRST##} {##RST##}", true));
        }

        [Fact]
        public void WinKeyer_NothingIsQueuedWhileTheKeyerIsClosed()
        {
            // With the keyer closed the macro is not queued, so the cleared buffer stays empty.
            Assert.Equal(string.Empty, PopulateBuffer("cq {##CALL##}", false));
        }

        [Fact]
        public void WinKeyer_SettingsSendTheSpeedPotSpanFromMinToMax()
        {
            // With a minimum of 10 and a maximum of 35 WPM, the range is 35 - 10 = 25.
            WinKeyerHardware.SetWinkeyUserSettings(new WinKeyerConfiguration { WK_WpmMin = 10, WK_WpmMax = 35 });
            // The byte that the set-all-modes command sends as the pot's range.
            Assert.Equal((byte)25, typeof(WinKeyerHardware).GetField("winkey_wpm_range", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null));
        }
    }
}
