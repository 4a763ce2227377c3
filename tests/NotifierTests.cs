/*
 * Tests for the notifier. One test saves the program configuration to a fresh temporary folder and
 * loads it back, and also checks the default port when no file exists yet. The other binds a
 * loopback UDP socket as the PST rotator and points the shared static configuration at its port.
 * It then checks the exact XML datagrams that arrive.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Log4OmCommunicator.BE;
using Log4OmCommunicator.BL;
using Log4OmCommunicator.Common;
using Log4OmCommunicator.Storage;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The notifier's jobs, and its link with the logbook's TCP server.
    /// </summary>
    public class NotifierTests
    {
        private static string TempFolder()
        {
            // A GUID-named folder keeps each call apart from other runs, so no config file exists
            // there yet.
            var folder = Path.Combine(Path.GetTempPath(), "notifier-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void Config_IsSavedAndLoadedAgain_AndDefaultsWithoutAFile()
        {
            Constants.Log4OMCommunicatorFolder = TempFolder();
            // The fresh folder holds no saved file, so LoadConfig returns its default port, 8081.
            Assert.Equal(8081, new FileManagement().LoadConfig().Log4OmServerTCPPort);

            var config = new ProgramConfig { Log4OmServerTCPPort = 9090, AutoStart = true };
            config.PstConfiguration.PortPstRotator = 12345;
            new FileManagement().SaveConfig(config);

            // A new FileManagement instance reads the values back from the saved file.
            var loaded = new FileManagement().LoadConfig();
            Assert.Equal(9090, loaded.Log4OmServerTCPPort);
            Assert.True(loaded.AutoStart);
            Assert.Equal(12345, loaded.PstConfiguration.PortPstRotator);
        }

        [Fact]
        public void PstRotator_GetsTheCommandsThatItsOptionsAllow()
        {
            // Port 0 lets the system pick a free port, which is read back for the configuration
            // below.
            using (var rotator = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                StorageFile.TheProgramConfig = new ProgramConfig();
                StorageFile.TheProgramConfig.PstConfiguration.PortPstRotator = ((IPEndPoint)rotator.Client.LocalEndPoint).Port;
                StorageFile.TheProgramConfig.PstConfiguration.PstRotatorAzimuth = true;
                // A 5000 ms receive timeout makes a missing datagram fail the test instead of
                // hanging it.
                rotator.Client.ReceiveTimeout = 5000;
                var from = new IPEndPoint(IPAddress.Any, 0);
                TCPManagement.StartPstRotatorService();
                try
                {
                    // Only the azimuth option is on: no call and no frequency are sent.
                    TCPManagement.SendRotatorMessage(123, "AA1A", 14074m);
                    // The azimuth message is sent before the stop, so the two receives below
                    // expect that order.
                    TCPManagement.StopRotator();
                    Assert.Equal("<PST><AZIMUTH>123</AZIMUTH></PST>", Encoding.ASCII.GetString(rotator.Receive(ref from)));
                    Assert.Equal("<PST><STOP>1</STOP></PST>", Encoding.ASCII.GetString(rotator.Receive(ref from)));
                }
                finally
                {
                    // Runs even when an assertion fails, so the rotator service does not stay
                    // running into later tests.
                    TCPManagement.StopPstRotatorService();
                }
            }
        }
    }
}
