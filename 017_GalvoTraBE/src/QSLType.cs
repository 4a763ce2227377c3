using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    /// <summary>
    /// Seven QSL filters with explicit values zero to six; All is zero and so the default value,
    /// while None is six.
    /// </summary>
    [DataContract]
    public enum QSLType
    {
        [EnumMember]
        All = 0,
        [EnumMember]
        QSL = 1,
        [EnumMember]
        EQSL = 2,
        [EnumMember]
        LOTW = 3,
        [EnumMember]
        DXCC = 4,
        [EnumMember]
        SentQsl = 5,
        [EnumMember]
        None = 6
    }
}
