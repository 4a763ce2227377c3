/*
 * Four emission kinds, implicitly numbered zero to three, with UNDEFINED at zero.
 */
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [DataContract]
    public enum BandPlanEmissionTypeEnum
    {
        [EnumMember] UNDEFINED,
        [EnumMember] CW,
        [EnumMember] DIGITAL,
        [EnumMember] PHONE
    }
}
