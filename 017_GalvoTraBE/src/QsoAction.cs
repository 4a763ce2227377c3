/*
 * Four record actions, implicitly numbered zero to three; Nothing is the default.
 */
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [DataContract]
    public enum QsoAction
    {
        [EnumMember] Nothing,
        [EnumMember] Insert,
        [EnumMember] Update,
        [EnumMember] Delete
    }
}
