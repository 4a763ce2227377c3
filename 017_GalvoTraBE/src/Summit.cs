/*
 * Data contract for one summit record with empty-string, zero and widest-date defaults, plus a
 * Clone that copies every value but gives the copy a list of its own.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    /// <summary>
    /// One summit of the summits list: reference, place, points and the DXCC entities it lies in.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http//Log4OM/BE")]
    public class Summit
    {
        [DataMember]
        public string SummitCode { get; set; } = string.Empty;

        [DataMember]
        public string SummitName { get; set; } = string.Empty;

        [DataMember]
        public string AssociationName { get; set; } = string.Empty;

        [DataMember]
        public string RegionName { get; set; } = string.Empty;

        [DataMember]
        public int Altitude { get; set; }

        [DataMember]
        public decimal Latitude { get; set; }

        [DataMember]
        public decimal Longitude { get; set; }

        [DataMember]
        public decimal Points { get; set; }

        [DataMember]
        public decimal BonusPoints { get; set; }

        /// <summary>
        /// With ValidFrom at MinValue and ValidTo at MaxValue, any date falls between the two when
        /// no dates are set.
        /// </summary>
        [DataMember]
        public DateTime ValidFrom { get; set; } = DateTime.MinValue;

        [DataMember]
        public DateTime ValidTo { get; set; } = DateTime.MaxValue;

        [DataMember]
        public List<int> Dxcc { get; set; } = new List<int>();

        /// <summary>
        /// Copy with its own DXCC list.
        /// </summary>
        public Summit Clone()
        {
            // MemberwiseClone copies each value and reference as it is, so the copy would share
            // the Dxcc list; the next line replaces it with a new list, and because new
            // List<int>(null) throws, Dxcc must not be null when Clone runs.
            var copy = (Summit)MemberwiseClone();
            copy.Dxcc = new List<int>(Dxcc);
            return copy;
        }
    }
}
