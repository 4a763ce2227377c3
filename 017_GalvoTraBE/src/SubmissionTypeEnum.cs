/*
 * Three submission targets with explicit values zero to two, ARRL first.
 */
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [DataContract]
    public enum SubmissionTypeEnum
    {
        [EnumMember]ARRL = 0,
        [EnumMember]RSGB = 1,
        [EnumMember]BRATAVEX = 2
    }
}
