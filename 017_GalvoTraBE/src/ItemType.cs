/*
 * Seven EnumMember value kinds on one line, implicitly numbered zero to six, Undefined first.
 */
using System;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [DataContract]
    public enum ItemType
    {
        [EnumMember] Undefined, [EnumMember] String, [EnumMember] Integer, [EnumMember] Date, [EnumMember] Time, [EnumMember] Boolean, [EnumMember] Decimal
    }
}
