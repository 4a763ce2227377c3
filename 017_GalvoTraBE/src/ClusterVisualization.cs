/*
 * Five cluster display values on one line, implicitly numbered zero to four.
 */
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [DataContract]
    public enum ClusterVisualization
    {
        Country, QSL, EQSL, LOTW, LOTW_QSL
    }

}
