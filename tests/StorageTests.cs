using System.Collections.Generic;
using GalvoTra.Storage;
using Xunit;

// The programs' state is process-wide (Storage, LogWriter), so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class StorageTests
    {
        [Fact]
        public void InternetConnected_NotifiesOnlyWhenTheStateChanges()
        {
            var seen = new List<bool>();
            Storage.InternetConnectedHandler handler = connected => seen.Add(connected);
            bool before = Storage.InternetConnected;
            Storage.InternetConnected = false;
            Storage.InternetConnectedEvent += handler;
            try
            {
                Storage.InternetConnected = true;
                Storage.InternetConnected = true;
                Storage.InternetConnected = false;
                Assert.Equal(new[] { true, false }, seen);
            }
            finally
            {
                Storage.InternetConnectedEvent -= handler;
                Storage.InternetConnected = before;
            }
        }

        [Fact]
        public void NotifiedAlerts_ReportTheSameCallBandAndModeOnlyOnce()
        {
            var alerts = new NotifiedAlerts();

            Assert.False(alerts.PreviouslyReported("dl1abc", "20m", "cw"));
            Assert.True(alerts.PreviouslyReported("DL1ABC", "20M", "CW"));
            Assert.False(alerts.PreviouslyReported("DL1ABC", "40M", "CW"));
            Assert.False(alerts.PreviouslyReported("DL1ABC", "20M", "SSB"));
        }

        [Fact]
        public void PreviouslyReported_ForgetsAlertsOlderThanHalfAnHour()
        {
            var alerts = new NotifiedAlerts();
            alerts.Add(new NotifiedAlert("DL1ABC", "20M", "CW") { LastReported = System.DateTime.UtcNow.AddMinutes(-31) });

            Assert.False(alerts.PreviouslyReported("DL1ABC", "20M", "CW"));
            Assert.True(alerts.PreviouslyReported("DL1ABC", "20M", "CW"));
        }

        [Fact]
        public void TransverterOffset_IsKeptAndNamesItsVfo()
        {
            var seen = new List<string>();
            Storage.OffsetUpdatedHander handler = vfo => seen.Add(vfo);
            Storage.OffsetUpdatedEvent += handler;
            try
            {
                Storage.SetTransverterVFOA(116000M);
                Storage.SetTransverterVFOB(0M);
                Assert.Equal(new[] { "VFOA", "VFOB" }, seen);
                Assert.Equal(116000M, Storage.OffsetVfoA);
                Assert.Equal(0M, Storage.OffsetVfoB);
            }
            finally
            {
                Storage.OffsetUpdatedEvent -= handler;
                Storage.SetTransverterVFOA(0M);
            }
        }
    }
}
