/*
 * Holds one frequency segment of a band plan: its band name, Start and End limits, whether End is
 * inclusive, and the modulation and emission types assigned to that segment. Every value is a
 * plain field behind a DataMember property, so a data contract serializer can round-trip a range,
 * and BandPlan reads these properties for its frequency lookups.
 */
using System;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [DataContract(Namespace = "http//Log4OM/BE")]        
    [System.Serializable]
    public class BandPlanRange : ICloneable
    {
        #region Private data

        private string band = string.Empty;
        /// <summary>
        /// Start and End default to 0, so a range left unset matches only frequency 0 when
        /// BandUpperLimit is true and no frequency otherwise.
        /// </summary>
        private decimal start = 0;
        private decimal end = 0;
        /// <summary>
        /// False makes the range half-open, Start &lt;= f &lt; End, in BandPlan lookups; true
        /// includes End itself.
        /// </summary>
        private bool bandUpperLimit = false;
        private BandPlanEmissionTypeEnum emissionType;
        private BandPlanModulationTypeEnum modulationType;
        
        #endregion

        #region Constructor

        public BandPlanRange()
        { }

        #endregion

        #region Public members
        /// <summary>
        /// MemberwiseClone copies every field; all are value types or an immutable string, so the
        /// copy shares nothing mutable with the original.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone() as BandPlanRange;
        }

        #endregion

        #region Properties
        
        [DataMember]
        public bool BandUpperLimit
        {
            get
            {
                return bandUpperLimit;
            }
            set
            {
                bandUpperLimit = value;
            }
        }

        [DataMember]
        public BandPlanEmissionTypeEnum EmissionType
        {
            get
            {
                return emissionType;
            }
            set
            {
                emissionType = value;
            }
        }

        [DataMember]
        public BandPlanModulationTypeEnum ModulationType
        {
            get
            {
                return modulationType;
            }
            set
            {
                modulationType = value;
            }
        }        

        [DataMember]
        public string Band
        {
            get
            {
                return band;
            }
            set
            {
                band = value;
            }
        }

        [DataMember]
        public decimal Start
        {
            get
            {
                return start;
            }
            set
            {
                start = value;
            }
        }

        [DataMember]
        public decimal End
        {
            get
            {
                return end;
            }
            set
            {
                end = value;
            }
        }

        #endregion
    }
}
