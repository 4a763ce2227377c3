/*
 * Three EnumMember device kinds with explicit values zero to two, Undefined as default.
 */
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [DataContract]
    public enum tunableDeviceEnum
    {
        [EnumMember]
        Undefined = 0,
        [EnumMember]
        AntennaTuner = 1,
        [EnumMember]
        LinearAmplifier = 2
    }
}
