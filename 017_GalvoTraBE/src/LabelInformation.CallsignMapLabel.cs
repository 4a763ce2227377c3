namespace GalvoTra.BE
{
    using System.Runtime.Serialization;

    using GalvoTra.Common.Interfaces;

    /// <summary>
    /// Data contract for a LabelInformation object
    /// </summary>
    [DataContract(Namespace = "http//Log4OM/BE")]
    public class LabelInformation
    {
        /// <summary>
        /// Callsign of the label
        /// </summary>
        [DataMember]
        public string Callsign { get; set; }

        /// <summary>
        /// Label position on the map
        /// </summary>
        [DataMember]
        public LatLng Position { get; set; }
    }
}
