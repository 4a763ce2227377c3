/*
 * Maps a decimal frequency to a band name, modulation type and emission type by scanning an
 * ordered list of BandPlanRange entries, and finds the lowest start frequency of a named band. A
 * range matches when Start <= f < End, or Start <= f <= End when its BandUpperLimit flag is set,
 * so two adjacent ranges can share a boundary value without both matching it. GetBand,
 * GetModulationType and GetEmissionType stop at the first matching range, while GetBandFullInfo
 * and GetBandInfo keep scanning and report the last one, so list order decides the answer wherever
 * ranges overlap. Clone builds a new list holding cloned ranges.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    /// <summary>
    /// The collection data contract namespace is part of the serialized form, so changing it stops
    /// band plans already written with this value from deserializing into this type.
    /// </summary>
    [CollectionDataContract(Namespace = "http//Log4OM/BE")]
    [System.Serializable]
    public class BandPlan: List<BandPlanRange>, System.ICloneable
    {
        #region Constructor
        
        public BandPlan()
        {}
        
        #endregion

        #region Public members

        /// <summary>
        /// Returns a new BandPlan whose ranges are copies made through BandPlanRange.Clone, so
        /// changing a range in the clone does not change this plan.
        /// </summary>
        public object Clone()
        {
            BandPlan clone = new BandPlan();
            foreach (BandPlanRange range in this)
            {                        
                clone.Add((BandPlanRange)range.Clone());                
            }

            return clone;
        }

        /// <summary>
        /// Fills all three outputs from the last range that contains the frequency, not the first;
        /// with no match band stays empty and both enums stay UNDEFINED. Example: ranges
        /// [14.000,14.350) and [14.000,14.070) in that order with 14.050 yield the second range's
        /// values, while GetBand would return the first range's band.
        /// </summary>
        public void GetBandFullInfo (decimal frequency , out string band, out BandPlanModulationTypeEnum modulation, out BandPlanEmissionTypeEnum emission)
        {
            band = string.Empty;
            modulation = BandPlanModulationTypeEnum.UNDEFINED;
            emission = BandPlanEmissionTypeEnum.UNDEFINED;

            foreach (var range in this)
            {
                // BandPlanRange.BandUpperLimit makes End inclusive: for a range 14.000 to 14.350,
                // a frequency of 14.350 matches only when the flag is set.
                if (range.BandUpperLimit == true)
                {
                    if (range.Start <= frequency && frequency <= range.End)
                    {
                        band = range.Band;
                        modulation = range.ModulationType;
                        emission = range.EmissionType;
                    }
                }
                else
                {
                    if (range.Start <= frequency && frequency < range.End)
                    {
                        band = range.Band;
                        modulation = range.ModulationType;
                        emission = range.EmissionType;
                    }
                }
            }
        }

        /// <summary>
        /// Same scan, boundary rule and last-match behaviour as GetBandFullInfo, without the band
        /// name.
        /// </summary>
        public void GetBandInfo(decimal frequency, out BandPlanModulationTypeEnum modulation, out BandPlanEmissionTypeEnum emission)
        {
            modulation = BandPlanModulationTypeEnum.UNDEFINED;
            emission = BandPlanEmissionTypeEnum.UNDEFINED;

            foreach (var range in this)
            {
                if (range.BandUpperLimit == true)
                {
                    if (range.Start <= frequency && frequency <= range.End)
                    {
                        modulation = range.ModulationType;
                        emission = range.EmissionType;
                    }
                }
                else
                {
                    if (range.Start <= frequency && frequency < range.End)
                    {
                        modulation = range.ModulationType;
                        emission = range.EmissionType;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the smallest Start among ranges whose Band equals the argument exactly, or 0
        /// when none match. Example: starts 14.1 then 14.0 for the same band: val becomes 14.1
        /// because val is still 0, then 14.0 because 14.0 &lt;= 14.1.
        /// </summary>
        public decimal GetBandLowerFreq (string band)
        {
            try
            {
                decimal val = 0;

                foreach (var range in this)
                {
                    if (range.Band == band)
                    {
                        // val == 0 serves as the nothing-taken-yet marker, so the first range with
                        // this band is accepted whatever its Start.
                        if (range.Start <= val || val == 0)
                        {
                            val = range.Start;
                        }
                    }
                }

                return val;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns the band of the first range containing the frequency, or an empty string when
        /// none does; where ranges overlap the earlier one wins.
        /// </summary>
        public string GetBand(decimal frequency)
        {
            foreach (var range in this)
            {
                if (range.BandUpperLimit == true)
                {
                    if (range.Start <= frequency && frequency <= range.End)
                    {
                        return range.Band;
                    }                    
                }
                else
                {
                    if (range.Start <= frequency && frequency < range.End)
                    {
                        return range.Band;
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// First-match lookup with the same inclusive or half-open End rule; UNDEFINED when no
        /// range contains the frequency.
        /// </summary>
        public BandPlanModulationTypeEnum GetModulationType(decimal frequency)
        {
            foreach (var range in this)
            {
                if (range.BandUpperLimit == true)
                {
                    if (range.Start <= frequency && frequency <= range.End)
                    {
                        return range.ModulationType;
                    }
                }
                else
                {
                    if (range.Start <= frequency && frequency < range.End)
                    {
                        return range.ModulationType;
                    }
                }
            }

            return BandPlanModulationTypeEnum.UNDEFINED;
        }

        /// <summary>
        /// Mirrors GetModulationType for the emission type, including the first-match rule.
        /// </summary>
        public BandPlanEmissionTypeEnum GetEmissionType(decimal frequency)
        {
            foreach (var range in this)
            {
                if (range.BandUpperLimit == true)
                {
                    if (range.Start <= frequency && frequency <= range.End)
                    {
                        return range.EmissionType;
                    }
                }
                else
                {
                    if (range.Start <= frequency && frequency < range.End)
                    {
                        return range.EmissionType;
                    }
                }
            }

            return BandPlanEmissionTypeEnum.UNDEFINED;
        }                
        
        #endregion
    }
}
