/*
 * Keeps the worked statistics for one activation reference: the QsoActivation it describes, the
 * bands (each with its modes) on which it was worked, and an aggregated StatusFields. The list
 * class fills TheBands and merges band statuses into WorkedStatus. This class only looks up bands
 * by name and derives Worked from whether any band is present.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace GalvoTra.BE
{
    /// <summary>
    /// Class contains all fields of the ActivationStatistic
    /// This version is used by XML serialization.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http//Log4OM/BE")]
    public class ActivationStatistic : IComparable, ICloneable
    {
        private QsoActivation theActivation = new QsoActivation();
        private Bands theBands = new Bands();
        private StatusFields workedStatus = new StatusFields();

        #region contructor

        public ActivationStatistic()
        {
        }

        #endregion contructor

        #region methods

        /// <summary>
        /// MemberwiseClone makes a shallow copy, so the clone shares its QsoActivation, Bands and
        /// StatusFields objects with the original.
        /// </summary>
        public virtual object Clone()
        {
            return this.MemberwiseClone() as ActivationStatistic;
        }

        /// <summary>
        /// Orders entries by ActivationCode with string.CompareTo, so sorting a list of them sorts
        /// by reference code.
        /// </summary>
        public int CompareTo(object obj)
        {
            ActivationStatistic campare = (ActivationStatistic)obj;
            if (obj is ActivationStatistic)
            {
                return TheActivation.ActivationCode.CompareTo((obj as ActivationStatistic).TheActivation.ActivationCode);
            }
            throw new ArgumentException("Object is not a ActivatoionStatistic");
        }

        public override string ToString()
        {
            return TheActivation.ActivationCode;
        }

        public bool BandWorked(string band)
        {
            foreach (Band b in TheBands)
            {
                if (b.BandName.ToUpper() == band.ToUpper())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the same case-insensitive match as BandWorked. A missing band yields a new empty
        /// Band rather than null.
        /// </summary>
        public Band GetBand(string band)
        {
            foreach (Band b in theBands)
            {
                if (b.BandName.ToUpper() == band.ToUpper())
                {
                    return b;
                }
            }
            return new Band();
        }

        #endregion methods

        #region properties

        [DataMember]
        public Bands TheBands { get => theBands; set => theBands = value; }

        [DataMember]
        public QsoActivation TheActivation { get => theActivation; set => theActivation = value; }

        /// <summary>
        /// Computed from the band count. The setter discards its value, so a Worked value read
        /// during deserialization has no effect and the flag always follows TheBands.
        /// </summary>
        [DataMember]
        public bool Worked { get { return theBands.Count > 0; } private set { } }

        [DataMember]
        public StatusFields WorkedStatus { get => workedStatus; set => workedStatus = value; }


        #endregion properties
    }
}
