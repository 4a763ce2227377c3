/*
 * Nine receipt states with explicit values zero to eight; Verified, not an unset state, is zero
 * and so the default value.
 */
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [DataContract]
    public enum ReceivedStatusEnum
    {
        [EnumMember] Verified = 0,
        [EnumMember] Submitted = 1,
        [EnumMember] Confirmed = 2,
        [EnumMember] Requested = 3,
        [EnumMember] Worked = 4,
        [EnumMember] Unworked = 5,
        [EnumMember] Invalid = 6,
        [EnumMember] Needed = 7,
        [EnumMember] BackToNeeded = 8
    }
}
