/*
 * Collects Mode entries and answers questions about them: lookup by name, classification of a bare
 * name, and whether any mode of a given type has been worked. WorkedStatus builds a new
 * StatusFields on each read by merging every mode's status in list order. GetModeTypeByName
 * upper-cases its string, whereas a Mode's own properties compare case-sensitively, so "cw" is CW
 * here but digital on a Mode.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [Serializable]
    [CollectionDataContract(Namespace = "http//Log4OM/BE")]
    public class Modes : List<Mode>
    {
        public Modes()
        {
        }

        /// <summary>
        /// A miss returns a new, empty Mode, whose Worked is false, rather than null.
        /// </summary>
        public Mode GetByModeName(string modeName)
        {
            foreach (Mode mode in this)
            {
                if (mode.RadioModeName == modeName)
                    return mode;
            }

            return new Mode();
        }

        /// <summary>
        /// Never returns UNDEFINED: anything that isn't CW or phone, including an empty name,
        /// counts as digital. A null name throws.
        /// </summary>
        public BandPlanEmissionTypeEnum GetModeTypeByName(string radioModeName)
        {
            if (radioModeName.ToUpper() == "CW")
                return BandPlanEmissionTypeEnum.CW;
            else if (radioModeName.ToUpper() == "SSB" || radioModeName.ToUpper() == "AM" || radioModeName.ToUpper() == "FM" || radioModeName.ToUpper() == "SSTV")
                return BandPlanEmissionTypeEnum.PHONE;                
            else
                return BandPlanEmissionTypeEnum.DIGITAL;
            
        }

        /// <summary>
        /// Unlike the Worked methods below, this one ignores Worked, so an entry with an empty name
        /// still counts, as DIGITAL.
        /// </summary>
        public Boolean EmissionTypeWorked(BandPlanEmissionTypeEnum emissionType)
        {
            foreach (Mode mode in this)
            {
                if (mode.ModeType == emissionType)
                    return true;
            }

            return false;
        }

        public Boolean WorkedDigital()
        {
            foreach (Mode mode in this)
            {
                if (mode.IsDigital && mode.Worked)
                    return true;
            }

            return false;
        }

        public Boolean WorkedPhone()
        {
            foreach (Mode mode in this)
            {
                if (mode.IsPhone && mode.Worked)
                    return true;
            }

            return false;
        }

        public Boolean WorkedCW()
        {
            foreach (Mode mode in this)
            {
                if (mode.IsCW && mode.Worked)
                    return true;
            }

            return false;
        }

        public StatusFields WorkedStatus
        {
            get
            {
                StatusFields status = new StatusFields();
                foreach (Mode mode in this)
                {
                    status.Merge(mode.WorkedStatus);
                }
                return status;
            }
        }

    }
}
