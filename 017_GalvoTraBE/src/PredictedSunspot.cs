/*
 * Holds one predicted sunspot number and solar radio flux value, each with a high and a low value,
 * plus the date the figures refer to.
 */
using System;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    /// <summary>
    /// Holds a predicted sunspot.
    /// </summary>
    [Serializable()]
    [DataContract(Namespace = "http//Log4OM/BE")]
    public class PredictedSunspot : ICloneable
    {
        #region Members

        [DataMember()]
        public double SunspotPredicted;
        [DataMember()]
        public double SunspotHigh;
        [DataMember()]
        public double SunspotLow;
        [DataMember()]
        public double RadioFluxPredicted;
        [DataMember()]
        public double RadioFluxHigh;
        [DataMember()]
        public double RadioFluxLow;
        /// <summary>
        /// DateTime.MinValue means no date has been set yet.
        /// </summary>
        [DataMember()]
        public DateTime InformationData = DateTime.MinValue;

        #endregion

        #region Constructors

        public PredictedSunspot() { }

        #endregion

        #region Methods

        /// <summary>
        /// Returns a copy of this object.
        /// </summary>
        public virtual Object Clone()
        {
            // Every field is a double or a DateTime, both value types, so the memberwise copy
            // shares nothing with the original.
            return this.MemberwiseClone() as PredictedSunspot;
        }

        #endregion
    }
}
