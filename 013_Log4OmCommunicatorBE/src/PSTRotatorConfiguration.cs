/*
 * Holds the rotator settings nested in ProgramConfig.PstConfiguration: a flag for running it,
 * flags for azimuth, callsign and frequency, a port and a radio number.
 */
using System;
using System.Runtime.Serialization;

namespace Log4OmCommunicator.BE
{
    [Serializable]
    [DataContract(Namespace = "http//Log4OmCommunicator/BE")]
    public class PSTRotatorConfiguration : System.ICloneable
    {

        private bool runPstRotator = false;
        private bool pstRotatorAzimuth = false;
        private bool pstRotatorCallsign = false;
        private bool pstRotatorFrequency = false;
        /// <summary>
        /// Port 12040 and radio 1 are the defaults, and neither setter checks the range.
        /// </summary>
        private int portPstRotator = 12040;
        private int pstRotatorRadio = 1;

        [DataMember]
        public int PstRotatorRadio { get => pstRotatorRadio;
            set => pstRotatorRadio = value;
        }

        [DataMember]
        public bool PstRotatorFrequency { get => pstRotatorFrequency;
            set => pstRotatorFrequency = value;
        }

        [DataMember]
        public bool PstRotatorCallsign { get => pstRotatorCallsign;
            set => pstRotatorCallsign = value;
        }

        [DataMember]
        public bool PstRotatorAzimuth { get => pstRotatorAzimuth;
            set => pstRotatorAzimuth = value;
        }

        [DataMember]
        public int PortPstRotator { get => portPstRotator;
            set => portPstRotator = value;
        }

        [DataMember]
        public bool RunPstRotator { get => runPstRotator;
            set => runPstRotator = value;
        }
        
        public PSTRotatorConfiguration()
        {
            
        }
        /// <summary>
        /// Every field is a bool or an int, so this shallow copy is fully independent of the
        /// original. The as cast still leaves the return type as object.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone() as PSTRotatorConfiguration;
        }
    }
}
