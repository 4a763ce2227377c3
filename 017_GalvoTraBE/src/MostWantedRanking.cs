/*
 * Holds a ranking number for each DXCC entity and emission type, plus the time the list was last
 * updated. LastUpdate defaults to the UTC time at which the list is created. GetByDxcc returns the
 * first entry for a code whatever its emission. When none matches it returns a new entry with Dxcc
 * and Ranking both 0, so callers get 0 rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [Serializable]
    [DataContract(Namespace= "http//Log4OM/BE")]
    public class MostWantedRank
    {
        private int dxcc;
        private int ranking;
        private BandPlanEmissionTypeEnum emission;

        public MostWantedRank()
        {
        }

        [DataMember]
        public BandPlanEmissionTypeEnum Emission
        {
            get { return emission; }
            set { emission = value; }
        }

        [DataMember]
        public int Dxcc
        {
            get { return dxcc; }
            set { dxcc = value; }
        }

        [DataMember]
        public int Ranking
        {
            get { return ranking; }
            set { ranking = value; }
        }
    }

    [Serializable]
    [CollectionDataContract(Namespace = "http//Log4OM/BE")]
    public class MostWantedRanking : List<MostWantedRank>
    {
        private DateTime lastUpdate = DateTime.UtcNow;

        public MostWantedRanking()
        {
        }

        [DataMember]
        public DateTime LastUpdate
        {
            get { return lastUpdate; }
            set { lastUpdate = value; }
        }

        /// <summary>
        /// Entries for the same code with different emissions aren't told apart, so the earliest
        /// one in the list wins.
        /// </summary>
        public MostWantedRank GetByDxcc(int dxcc)
        {
            try
            {
                foreach (MostWantedRank mostWantedRank in this)
                {
                    if (mostWantedRank.Dxcc == dxcc)
                        return mostWantedRank;
                }

                return new MostWantedRank();
            }
            catch
            {
                return new MostWantedRank();
            }
            
        }
    }
}
