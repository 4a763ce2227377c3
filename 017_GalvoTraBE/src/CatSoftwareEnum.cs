/*
 * Four CAT software choices, implicitly numbered zero to three, Hamlib at zero.
 */
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [DataContract]
    public enum CatSoftwareEnum
    {
        [EnumMember]
        Hamlib,
        [EnumMember]
        OmniRig,
        [EnumMember]
        FLRig,
        [EnumMember]
        External
    }

}
