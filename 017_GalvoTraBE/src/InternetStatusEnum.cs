/*
 * Three-state connection setting; Automatic is zero, so a default value means automatic.
 */
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [DataContract]
    public enum InternetStatusEnum
    {
        [EnumMember]
        ForceDisconnected = -1,
        [EnumMember]
        Automatic = 0,
        [EnumMember]
        ForceConnected = 1
    }
}
