/*
 * Three label-request states with explicit values zero to two, Requested first.
 */
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [DataContract]
    public enum QslRequestLabelStatusEnum
    {
        Requested = 0,
        No = 1,
        Both = 2
    }
}
