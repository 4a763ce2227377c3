/*
 * Five modulation kinds, implicitly numbered zero to four, with UNDEFINED at zero.
 */
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [DataContract]
    public enum BandPlanModulationTypeEnum
    {
        [EnumMember] UNDEFINED,
        [EnumMember] USB,
        [EnumMember] LSB,
        [EnumMember] AM,
        [EnumMember] FM
    }
}
