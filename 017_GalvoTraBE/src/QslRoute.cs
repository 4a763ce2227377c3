/*
 * Five explicit QSL routes, zero to four; NoSend is the default.
 */
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [DataContract]
    public enum QslRoute
    {
        NoSend = 0,
        Bureau = 1,
        Direct = 2,
        Manager = 3,
        ManagerDirect = 4
    }
}
