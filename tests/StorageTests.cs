/*
 * Tests NotifiedAlerts deduplication, where an alert is keyed by call, band and mode regardless of
 * case. The first query for a key returns false and records it, and a repeat returns true. An
 * entry older than thirty minutes counts as new again.
 */
using GalvoTra.Storage;
using Xunit;

// The programs' state is process-wide (Storage, LogWriter), so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class StorageTests
    {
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
            // True because the previous query refreshed the stale entry's time.
            Assert.True(alerts.PreviouslyReported("DL1ABC", "20M", "CW"));
        }
    }
}
