using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [DataContract]
    public enum ReceivedStatusEnum
    {
        /// <summary>
        /// Verified is zero, so an unset received status reads as Verified.
        /// </summary>
        Verified = 0,
        Submitted = 1,
        Confirmed = 2,
        Requested = 3,
        Worked = 4,
        Unworked = 5,
        Invalid = 6,
        Needed = 7,
        BackToNeeded = 8
    }
}
