/*
 * Suppresses repeat alerts: a shared static list records each call, band and mode, and the check
 * returns true only for a match under 30 minutes old, otherwise it adds a new entry and returns
 * false.
 */
using System;
using System.Collections.Generic;

namespace GalvoTra.Storage
{
    public static class Notifications
    {
        public static NotifiedAlerts NotifiedCallsByEmail = new NotifiedAlerts();

        public enum NotificationSource
        {
            Cluster,
            SuperCluster,
            HRD
        }
    }

    public class NotifiedAlert
    {
        public string Call = String.Empty;
        public string Band = String.Empty;
        public string Mode = String.Empty;
        public DateTime LastReported = DateTime.MinValue;

        /// <summary>
        /// Values are trimmed and uppercased so later lookups can compare them case-insensitively.
        /// </summary>
        public NotifiedAlert(string call, string band, string mode)
        {
            Call = call.Trim().ToUpper();
            Band = band.Trim().ToUpper();
            Mode = mode.Trim().ToUpper();
            LastReported = DateTime.UtcNow;
        }
    }

    public class NotifiedAlerts : List<NotifiedAlert>
    {
        public NotifiedAlerts() : base()
        {
        }

        /// <summary>
        /// Example: a match recorded at 10:00 returns true at 10:20; at 10:31 it returns false and
        /// adds a fresh entry.
        /// </summary>
        public bool PreviouslyReported(string call, string band, string mode)
        {
            try
            {
                foreach (NotifiedAlert d in this)
                {
                    if ((call.ToUpper() == d.Call) && (band.ToUpper() == d.Band) && (mode.ToUpper() == d.Mode))
                    {
                        // Older matches stay in the list; the loop keeps looking for a newer one.
                        if (d.LastReported > DateTime.UtcNow.AddMinutes(-30))
                        {
                            return true;
                        }
                    }
                }
                Add(new NotifiedAlert(call, band, mode));
                return false;
            }
            catch
            {
                Add(new NotifiedAlert(call, band, mode));
                return false;
            }
        }
    }
}
