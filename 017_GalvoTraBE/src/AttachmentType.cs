using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    /// <summary>
    /// Enum marked DataContract without EnumMember entries; members are implicitly numbered zero to
    /// two.
    /// </summary>
    [DataContract]
    public enum AttachmentType
    {
        GENERIC,
        QSL,
        EQSL
    };
}
