using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Channels;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using GalvoTra.WCF;
using Xunit;
using Storage = GalvoTra.Storage.Storage;

namespace Tests
{
    /// <summary>
    /// The logbook's WCF service (job 39) and its TCP server's jobs for the notifier (job 40).
    /// </summary>
    public class ServicesJobsTests
    {
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>A new SQLite log in a new data folder, as the program connects it at start.</summary>
        private static void NewSQLiteLog()
        {
            string folder = Path.Combine(Path.GetTempPath(), "galvotra-services-" + Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(folder);
            foreach (string script in new[] { "Log4OM2.sql", "dbDeploy.sql" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, script), folder + script);
            Constants.Log4OMFolder = folder;
            Constants.Log4OMLogFolder = folder + "Log/";
            Storage.StatusPath = folder;
            DatabaseManagement.DeployDatabase(folder + "log.sqlite");
            Storage.TheUserConfiguration.DbConfiguration.Path = folder + "log.sqlite";
            Assert.True(DatabaseManagement.Connect(DatabaseTypes.SqlLite));
        }

        [Fact]
        public void Wcf_AClientCallsEachOperationOfTheStartedService()
        {
            NewSQLiteLog();
            int port = FreePort();
            Storage.TheUserConfiguration.WcfConfiguration.Port = port;
            Storage.TheUserConfiguration.WcfConfiguration.TcpPort = port + 1;
            QSO added = null;
            string edited = null;
            WCFManagement.WCFAddQsoHandler onAdd = qso => added = qso;
            WCFManagement.WCFOpenQsoForEditHandler onEdit = id => edited = id;
            WCFManagement.WCFAddQsoEvent += onAdd;
            WCFManagement.WCFOpenQsoForEditEvent += onEdit;
            // The address as the settings window hands it over: without a scheme.
            WCFManagement.RunServices("localhost:" + port + "/OMService/Test");
            // Mono's transaction-flow channel would leave a TransactionScope on the test's thread.
            var binding = new WSHttpBinding(SecurityMode.None).CreateBindingElements();
            binding.Remove<TransactionFlowBindingElement>();
            var factory = new ChannelFactory<IWCFService>(new CustomBinding(binding), "http://localhost:" + port + "/OMService/Test");
            try
            {
                Assert.Equal("Opened", WCFManagement.GetStatus());
                IWCFService service = factory.CreateChannel();
                Assert.True(service.ConnectionTest());

                Assert.True(service.AddQSO("<EOH><CALL:5>G4ABC <QSO_DATE:8>20240101 <TIME_ON:4>1200 <BAND:3>20m <MODE:3>SSB <EOR>"));
                Assert.Equal("G4ABC", added.Call);

                Assert.True(service.UpdateQSO("<CALL:6>EA8XYZ <QSO_DATE:8>20240102 <TIME_ON:4>0800 <BAND:3>40m <MODE:2>CW <EOR>"));
                Assert.False(service.UpdateQSO("<QSO_DATE:8>20240102 <EOR>"));
                Log page = service.GetQslList(null, null, 0, 10);
                Assert.Equal("EA8XYZ", Assert.Single(page).Call);
                Assert.Empty(service.GetQslList(null, null, 2, 10));
                Assert.Contains("<CALL:6>EA8XYZ", service.GetQslAdif(null, null, 0, 10), StringComparison.OrdinalIgnoreCase);

                Assert.True(service.EditQSO(page[0].QsoId));
                Assert.Equal(page[0].QsoId.ToString(), edited);
                ((IClientChannel)service).Close();
            }
            finally
            {
                factory.Abort();
                WCFManagement.StopServices();
                WCFManagement.WCFAddQsoEvent -= onAdd;
                WCFManagement.WCFOpenQsoForEditEvent -= onEdit;
            }
            Assert.Equal("Closed", WCFManagement.GetStatus());
            // Opening the host leaves no transaction that the program's own database work would join.
            Assert.Null(System.Transactions.Transaction.Current);
        }
    }
}
