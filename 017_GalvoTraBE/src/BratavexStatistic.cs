/*
 * Holds worked-status data for one summit: the Summit record, its status fields and the bands
 * worked on it, each band carrying its modes. The query methods only read TheBands, answering
 * whether a band or emission type was worked and collecting modes across bands; ordering and text
 * form come from the summit code.
 */
using System;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [Serializable]
    [DataContract(Namespace = "http//Log4OM/BE")]
    public class BratavexStatistic : IComparable
    {
        /// <summary>
        /// Fields start as new empty objects, so queries and ToString work on a fresh instance
        /// without null checks.
        /// </summary>
        private Summit bratavex = new Summit();
        private StatusFields workedStatus = new StatusFields();
        private Bands theBands = new Bands();

        public BratavexStatistic() { }

        #region IComparable Members

        public int CompareTo(object obj)
        {
            BratavexStatistic castObj = (BratavexStatistic)obj;

            // A null argument passes the cast but fails this test, so it ends in the
            // ArgumentException.
            if (obj is BratavexStatistic)
            {
                // Ordering uses the default culture-sensitive string comparison of summit codes,
                // so sorted statistics follow summit code order.
                return this.bratavex.SummitCode.CompareTo((obj as BratavexStatistic).Bratavex.SummitCode);
            }
            else
                throw new ArgumentException("Object is not a BratavexStatistic");
        }

        #endregion

        public override string ToString()
        {
            return bratavex.SummitCode;
        }

        /// <summary>
        /// Returns true if the given band is among the worked bands else false.
        /// </summary>
        /// <param name="band"></param>
        /// <returns></returns>
        public bool BandWorked(string band)
        {
            foreach (Band item in this.TheBands)
            {
                // Both sides are upper-cased, so "20m" matches a band named "20M".
                if (item.BandName.ToUpper() == band.ToUpper())
                    return true;
            }
            return false;
        }
        public bool ModeWorked(BandPlanEmissionTypeEnum emissionType)
        {
            foreach (Band item in this.TheBands)
            {
                // Returns true as soon as any band has a mode of this emission type; which band it
                // is does not matter.
                if (item.TheModes.EmissionTypeWorked(emissionType))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the band and the belonging modes by the Band string.
        /// </summary>
        /// <param name="band"></param>
        /// <returns></returns>
        public Band GetBand(string band)
        {
            foreach (Band item in theBands)
            {
                if (item.BandName.ToUpper() == band.ToUpper())
                    return item;
            }
            // An unknown band yields a new empty Band rather than null, so callers can read its
            // modes without a null check.
            return new Band();
        }
        /// <summary>
        /// Gets all distinct modes of all bands from this bratavex summit.
        /// </summary>
        /// <returns></returns>
        public Modes GetModes()
        {
            Modes modes = new Modes();

            foreach (Band item in this.TheBands)
            {
                foreach (Mode mode in item.TheModes)
                {
                    // Keeps the first occurrence of a mode as judged by Modes.Contains, so a mode
                    // worked on several bands appears once.
                    if (!modes.Contains(mode))
                        modes.Add(mode);
                }
            }

            return modes;
        }
        /// <summary>
        /// Gets all distinct modes of all bands by the given emissiontype from this bratavex summit.
        /// </summary>
        /// <returns></returns>
        public Modes GetModes(BandPlanEmissionTypeEnum emissionType)
        {
            Modes modes = new Modes();

            foreach (Band item in this.TheBands)
            {
                foreach (Mode mode in item.TheModes)
                {
                    // Same distinct scan as GetModes(), except that only modes whose ModeType
                    // equals the requested emission type are kept.
                    if (!modes.Contains(mode) && mode.ModeType == emissionType)
                        modes.Add(mode);
                }
            }

            return modes;
        }
        [DataMember]
        public Bands TheBands
        {
            get { return theBands; }
            set { theBands = value; }
        }

        [DataMember]
        public Summit Bratavex
        {
            get { return bratavex; }
            set { bratavex = value; }
        }

        [DataMember]
        public StatusFields WorkedStatus
        {
            get { return workedStatus; }
            set { workedStatus = value; }
        }
    }
}
