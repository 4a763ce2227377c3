/*
 * Holds fixed strings under the two-level path WazTexts.Resources.Constants. Callers read each
 * text as a readonly field of one shared instance, not from a resource file.
 */
namespace AwardControl
{
    /// <summary>
    /// Named texts of the WAZ zone view (LoadSingleBandGrid): column keys, mode selector texts and the
    /// separator of its counters.
    /// </summary>
    internal static class WazTexts
    {
        /// <summary>
        /// Created once, when the class is first used, so every read of Resources.Constants goes to
        /// the same ConstantTexts object.
        /// </summary>
        internal static readonly ResourceTexts Resources = new ResourceTexts();

        internal sealed class ResourceTexts
        {
            internal readonly ConstantTexts Constants = new ConstantTexts();
        }

        internal sealed class ConstantTexts
        {
            internal readonly string backslash = "\\";
            internal readonly string CallSign = "CallSign";
            internal readonly string Confirmed = "Confirmed";
            internal readonly string Cw = "CW";
            internal readonly string Digital = "DIGITAL";
            /// <summary>
            /// A message text, unlike the other fields, which are short keys and mode names.
            /// </summary>
            internal readonly string LOTWSubmissionException = "LoTW submission list could not be read";
            internal readonly string Mixed = "MIXED";
            internal readonly string Phone = "PHONE";
            internal readonly string Province = "Province";
            internal readonly string Status = "Status";
            internal readonly string Worked = "Worked";
            internal readonly string Zone = "Zone";
        }
    }
}
