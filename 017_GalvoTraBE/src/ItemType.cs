using System;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [DataContract]
    public enum ItemType
    {
        /// <summary>
        /// Implicit numbering from zero; Undefined is the default item type.
        /// </summary>
        Undefined, String, Integer, Date, Time, Boolean, Decimal
    }
}
