/*
 * Two explicit submission states; NotSent is zero and the default.
 */
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [DataContract]
    public enum SubmissionStatusEnum
    {
        [EnumMember]NotSent = 0,
        [EnumMember]Submitted = 1
    }
}
