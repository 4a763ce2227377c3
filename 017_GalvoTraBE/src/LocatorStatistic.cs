/*
 * Holds per-grid-square statistics: the normalized four-character square, the bands recorded for
 * it, a worked status, DXCC and country name, and four integer corner values, all exposed as
 * data-contract members for serialization. Ordering and the string form both rest on the grid
 * square, and band lookups match names case-insensitively against TheBands.
 */
using System;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [Serializable()]
    [DataContract(Namespace = "http//Log4OM/BE")]
    public class LocatorStatistic : ICloneable, IComparable
    {
        #region field declarations
        private int topLeft;
        private int topRight;
        private int bottomLeft;
        private int bottomRight;
        private string gridsquare = String.Empty;
        /// <summary>
        /// Starts as an empty collection, so Worked is false and band lookups find nothing until
        /// bands are added or assigned.
        /// </summary>
        private Bands theBands = new Bands();
        private StatusFields workedStatus = new StatusFields();
        private string dxcc = String.Empty;
        private string countryName = String.Empty;
        #endregion field declarations
        #region construction
        public LocatorStatistic() { }
        #endregion construction
        #region IClonable implementation
        /// <summary>
        /// For IClonable implementation
        /// </summary>
        public virtual object Clone()
        {
            // MemberwiseClone is shallow, so the clone shares the same Bands and StatusFields
            // instances with the original.
            return this.MemberwiseClone() as LocatorStatistic;
        }
        #endregion IClonable implementation
        #region IComparable implementation
        /// <summary>
        /// For IComparable implementation
        /// </summary>
        public int CompareTo(object obj)
        {
            LocatorStatistic p = (LocatorStatistic)obj;
            if (obj is LocatorStatistic)
            {
                // Only the other side is uppercased and cut to four characters; this side relies
                // on the GridSquare setter having already done that. The other square must have at
                // least four characters, or Substring throws.
                return this.gridsquare.CompareTo((obj as LocatorStatistic).gridsquare.ToUpper().Substring(0, 4));
            }
            else
            {
                // A null argument reaches this branch, because the cast above lets null through
                // and the is-test is false.
                throw new ArgumentException("Cant compare");
            }
        }
        #endregion IComparable implementation
        #region ToString
        /// <summary>
        /// For ToString implementation returns the grid square as the representation
        /// </summary>
        public override string ToString()
        {
            return gridsquare;
        }
        #endregion ToString
        #region methods
        /// <summary>
        /// Check if a given band has been worked
        /// </summary>
        public bool BandWorked(string band)
        {
            foreach (Band bandInfo in TheBands)
            {
                // Both names are uppercased so that, for example, "20m" matches a stored "20M".
                if (bandInfo.BandName.ToUpper() == band.ToUpper())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Get Band Info by passing band name
        /// </summary>
        public Band GetBand(string band)
        {
            foreach (Band bandInfo in theBands)
            {
                if (bandInfo.BandName.ToUpper() == band.ToUpper())
                {
                    return bandInfo;
                }
            }
            // A miss returns a fresh Band rather than null, so callers can read it without a null
            // check.
            return new Band();
        }
        #endregion methods
        #region Public properties
        [DataMember()]
        public string GridSquare
        {
            get { return gridsquare; }
            // Keeps only the first four characters, uppercased: "jn45ab" becomes "JN45". Values
            // shorter than four characters throw, and null throws.
            set { gridsquare = value.Substring(0, 4).ToUpper(); }
        }
        [DataMember()]
        public int BottomRight
        {
            get { return bottomRight; }
            set { bottomRight = value; }
        }
        [DataMember()]
        public int BottomLeft
        {
            get { return bottomLeft; }
            set { bottomLeft = value; }
        }
        [DataMember()]
        public int TopRight
        {
            get { return topRight; }
            set { topRight = value; }
        }
        [DataMember()]
        public int TopLeft
        {
            get { return topLeft; }
            set { topLeft = value; }
        }
        [DataMember()]
        public Bands TheBands
        {
            get { return theBands; }
            set { theBands = value; }
        }
        [DataMember()]
        public bool Worked
        {
            get
            {
                // True once any band is present, whatever its name.
                return theBands.Count > 0;
            }
        }
        [DataMember()]
        public StatusFields WorkedStatus
        {
            get { return workedStatus; }
            set { workedStatus = value; }
        }
        [DataMember()]
        public string Dxcc
        {
            get { return dxcc; }
            set { dxcc = value; }
        }
        [DataMember()]
        public string CountryName
        {
            get { return countryName; }
            set { countryName = value; }
        }
        #endregion Public properties
    }
}
