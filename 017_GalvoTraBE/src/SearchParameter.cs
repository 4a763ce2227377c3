/*
 * Three-way filter: All is zero and the default, then True, then False.
 */
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [DataContract]
    public enum SearchParameter
    {
        All = 0,
        True = 1,
        False = 2
    }
}
