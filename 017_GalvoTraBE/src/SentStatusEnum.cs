/*
 * Eight explicit send states, zero to seven; Sent is zero and the default.
 */
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [DataContract]
    public enum SentStatusEnum
    {
        Sent = 0,
        Queued = 1,
        Requested = 2,
        NotSent = 3,
        Unworked = 4,
        Undefined = 5,
        Bypassed = 6,
        Deleted = 7
    }
}
