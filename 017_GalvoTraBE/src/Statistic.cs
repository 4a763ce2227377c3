/*
 * Per-country worked statistics that pair a Country with its Bands collection and a merged status.
 * Entries are ordered and displayed by country name, and band lookups ignore letter case.
 */
using System;

namespace GalvoTra.BE
{
    [Serializable]
    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http//Log4OM/BE")]
    public class Statistic : IComparable, ICloneable
    {
        private Country theCountry = new Country();
        private Bands theBands = new Bands();
        private StatusFields workedStatus = new StatusFields();

        public Statistic()
        {
        }

        /// <summary>
        /// MemberwiseClone is shallow, so the copy shares the same Country, Bands and StatusFields
        /// objects with the original.
        /// </summary>
        public virtual object Clone()
        {
            return this.MemberwiseClone() as Statistic;
        }

        /// <summary>
        /// Orders by CountryName with String.CompareTo, which is culture-sensitive. A null or
        /// non-Statistic argument ends in an exception.
        /// </summary>
        public int CompareTo(object obj)
        {
            Statistic CL = (Statistic)obj;
            if (obj is Statistic)
            {
                return this.theCountry.CountryName.CompareTo((obj as Statistic).TheCountry.CountryName);
            }
            throw new ArgumentException("Object is not a Vehicle");
        }

        public override String ToString()
        {
            return theCountry.CountryName;
        }

        /// <summary>
        /// Both sides are upper-cased before comparing, so "20m" matches a band named "20M".
        /// </summary>
        public bool BandWorked(String band)
        {
            foreach (Band b in this.TheBands)
            {
                if (b.BandName.ToUpper() == band.ToUpper())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the same case-insensitive match as BandWorked. An unknown band yields a new Band
        /// that is not added to TheBands, so changes to it are not kept by this statistic.
        /// </summary>
        public Band GetBand(String band)
        {
            foreach (Band b in this.theBands)
            {
                if (b.BandName.ToUpper() == band.ToUpper())
                {
                    return b;
                }
            }
            return new Band();
        }

        #region Properties
        [System.Runtime.Serialization.DataMemberAttribute] 
        public Bands TheBands
        {
            get { return theBands; }
            set { theBands = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute]
        public Country TheCountry
        {
            get { return theCountry; }
            set { theCountry = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute]
        public Boolean Worked
        {
            // Derived from the band collection; the setter ignores the value, so it is written out
            // but not restored on deserialization.
            get { return theBands.Count > 0; }
            private set { }
        }

        [System.Runtime.Serialization.DataMemberAttribute]
        public StatusFields WorkedStatus
        {
            get { return workedStatus; }
            set { workedStatus = value; }
        }
        #endregion
    }
}
