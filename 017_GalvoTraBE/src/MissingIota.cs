/*
 * Carries status for one island group: its reference string, an IotaGroup object, and four
 * StatusItem slots for mixed, phone, CW and digital. Each property is a DataMember, so all six
 * take part in data-contract serialization. Every field starts non-null, so a fresh instance can
 * be read without checks. The list's lookup scans for a matching reference and throws if none is
 * found.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [Serializable]
    [DataContract(Namespace = "http//Log4OM/BE")]
    public class MissingIota
    {
        /// <summary>
        /// Kept apart from the Group object below; setting one doesn't update the other.
        /// </summary>
        private string iotaGroup = string.Empty;
        private IotaGroup group = new IotaGroup();
        private StatusItem mixed = new StatusItem();
        private StatusItem phone = new StatusItem();
        private StatusItem cw = new StatusItem();
        private StatusItem digital = new StatusItem();

        public MissingIota()
        {
        }

        [DataMember]
        public string IotaGroup
        {
            get { return iotaGroup; }
            set { iotaGroup = value; }
        }

        [DataMember]
        public IotaGroup Group
        {
            get
            {
                return group;
            }
            set
            {
                group = value;
            }
        }

        [DataMember]
        public StatusItem Mixed
        {
            get
            {
                return mixed;
            }
            set
            {
                mixed = value;
            }
        }

        [DataMember]
        public StatusItem Phone
        {
            get
            {
                return phone;
            }
            set
            {
                phone = value;
            }
        }

        [DataMember]
        public StatusItem Cw
        {
            get
            {
                return cw;
            }
            set
            {
                cw = value;
            }
        }

        [DataMember]
        public StatusItem Digital
        {
            get
            {
                return digital;
            }
            set
            {
                digital = value;
            }
        }
    }

    [Serializable]
    [DataContract(Namespace = "http//Log4OM/BE")]
    public class MissingIotas : List<MissingIota>
    {

        public MissingIotas()
        {
        }

        /// <summary>
        /// Compares groupRef with each item's IotaGroup string using exact, case-sensitive
        /// equality; the first match wins and a miss throws.
        /// </summary>
        public MissingIota GetByDxcc(string groupRef)
        {
            foreach (MissingIota missingIota in this)
            {
                if (missingIota.IotaGroup == groupRef)
                    return missingIota;
            }

            throw new Exception("Item not found");
        }
    }
}
