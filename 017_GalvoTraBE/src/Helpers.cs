using GalvoTra.Common;

namespace GalvoTra.BE
{
    /// <summary>
    /// Callsign helpers for the business entities.
    /// </summary>
    public static class Helpers
    {
        public static class QsoHelper
        {
            /// <summary>
            /// The station's own callsign without prefix or portable suffix ("EA8/G4ABC/P" ->
            /// "G4ABC"); text that holds no callsign is returned trimmed and upper-cased.
            /// </summary>
            public static string GetBaseCallsign(string callsign)
            {
                string simpleCallsign;
                if (Functions.SimplifiedExtractCallsign(callsign, out simpleCallsign))
                    return simpleCallsign.Substring(simpleCallsign.LastIndexOf('/') + 1);
                return (callsign ?? string.Empty).Trim().ToUpperInvariant();
            }
        }
    }
}
