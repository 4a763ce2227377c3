using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [DataContract]
    public enum ConfigurationType
    {
        /// <summary>
        /// Implicit numbering: inserting a member shifts every later value, including Bratavex.
        /// </summary>
        Undefined,
        Full,
        QSO,
        SmallQSO,
        SmallQSOWithContest,
        ContactedStationQSO,
        QSL, EQSL, LOTW, 
        Labels,
        ExportCSV,
        Statistics,
        Submission,
        Bratavex
    }
}
