/*
 * Background creates one 16-by-16 bitmap on first read and returns that same instance afterwards.
 * Each text method returns a fixed literal on every call, and EmtpyString returns string.Empty.
 */
using System.Drawing;

namespace AwardControl.Properties
{
    /// <summary>
    /// Texts and images of the award views. The background image is a blank placeholder.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Shared by every caller of Background, so disposing it through one view affects the
        /// others.
        /// </summary>
        private static Image background;

        internal static Image Background
        {
            get { return background ?? (background = new Bitmap(16, 16)); }
        }

        internal static string AwardTableName() { return "Cont"; }
        internal static string BandTableName() { return "Band"; }
        internal static string ContactTableName() { return "Call"; }
        internal static string EmtpyString() { return string.Empty; }
        internal static string EqualsOperator() { return "="; }
        internal static string ModeCWType() { return "CW"; }
        internal static string ModeDigitalType() { return "DIGITAL"; }
        internal static string ModePhoneType() { return "PHONE"; }
        internal static string QsoTableName() { return "QsoInformation"; }
        internal static string WacMenuItem() { return "Edit"; }
    }
}
