/*
 * Wraps one radio mode name and classifies it as phone, CW or digital by an exact, case-sensitive
 * text match, alongside its worked status. The classification is worked out from the name on every
 * read, so changing RadioModeName changes ModeType, IsPhone, IsCW and IsDigital at once. Worked
 * simply reflects whether a name is present.
 */
using System;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [Serializable]
    [DataContract(Namespace = "http//Log4OM/BE")]
    public class Mode
    {
        string radioModeName = string.Empty;
        StatusFields workedStatus = new StatusFields();

        /// <summary>
        /// The parameterless constructor leaves the name empty, which makes Worked false; this one
        /// sets the name directly.
        /// </summary>
        public Mode(string mode)
        {
            radioModeName = mode;
        }

        public Mode()
        {

        }

        [DataMember]
        public BandPlanEmissionTypeEnum ModeType
        {
            get
            {
                // Phone is tested before digital, so the four phone names never report DIGITAL.
                // Only CW reaches the CW branch, and an empty name reports DIGITAL.
                if (IsPhone)
                    return BandPlanEmissionTypeEnum.PHONE;
                else if (IsDigital)
                    return BandPlanEmissionTypeEnum.DIGITAL;
                else if (IsCW)
                    return BandPlanEmissionTypeEnum.CW;
                else
                    return BandPlanEmissionTypeEnum.UNDEFINED;
            }
        }

        [DataMember]
        public Boolean IsDigital
        {
            get
            {
                // Any name outside the five listed counts as digital (FT8 too), including an empty
                // or lower-case one.
                if (radioModeName != "SSB" && radioModeName != "FM" && radioModeName != "AM" && radioModeName != "CW" && radioModeName != "SSTV")
                    return true;
                else
                    return false;
            }
        }

        [DataMember]
        public Boolean IsCW
        {
            get
            {
                if (radioModeName == "CW")
                    return true;
                else
                    return false;
            }
        }

        [DataMember]
        public Boolean IsPhone
        {
            get
            {
                // Lower-case names such as "ssb" fail here and fall through to IsDigital, which
                // reports them as digital.
                if (radioModeName == "SSB" || radioModeName == "FM" || radioModeName == "AM" || radioModeName == "SSTV")
                    return true;
                else
                    return false;
            }
        }

        [DataMember]
        public string RadioModeName
        {
            get
            {
                return radioModeName;
            }
            set
            {
                radioModeName = value;
            }
        }

        [DataMember]
        public bool Worked
        {
            get 
            {
                // A Mode built empty, as Modes.GetByModeName returns on a miss, reports false
                // here.
                return !string.IsNullOrEmpty(RadioModeName);
            }
        }

        [DataMember]
        public StatusFields WorkedStatus
        {
            get { return workedStatus; }
            set { workedStatus = value; }
        }
    }
 }
