using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    /// <summary>
    /// Enum marked DataContract with EnumMember entries; members are implicitly numbered zero to
    /// two.
    /// </summary>
    [DataContract]
    public enum AttachmentType
    {
        [EnumMember]
        GENERIC,
        [EnumMember]
        QSL,
        [EnumMember]
        EQSL
    };
}
