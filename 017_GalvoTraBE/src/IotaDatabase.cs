/*
 * Holds IOTA reference data and worked statistics per reference. IotaDatabase carries a list of
 * IotaGroup entries, each with sub-groups, and finds a group by Refno; IotaIsland is a named entry
 * with comment and exclusion text. IotaStatistic ties one Iota value to its IotaGroup, its worked
 * status and the bands worked, and answers band and mode questions by scanning TheBands.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace GalvoTra.BE
{
    [System.Serializable]
    [DataContract(Namespace = "http//Log4OM/BE")]
    public class IotaIsland
    {
        [DataMember]
        public string Id { get; set; } = string.Empty;

        [DataMember]
        public string Island_name { get; set; } = string.Empty;

        [DataMember]
        public string Comment { get; set; } = string.Empty;

        [DataMember]
        public string Excluded { get; set; } = string.Empty;

        public override string ToString()
        {
            return Island_name;
        }

    }

	[System.Serializable]
	[DataContract(Namespace = "http//Log4OM/BE")]
	public class IotaStatistic: System.IComparable
	{
        #region Base Members

        string iota = string.Empty;
		[DataMember()]
		public string Iota
		{
			get{return iota;}
			set{iota=value;}
		}

        string iotaIslandId = string.Empty;
		[DataMember()]
		public string IotaIslandId
		{
			get{return iotaIslandId;}
			set{iotaIslandId=value;}
		}

        StatusFields workedStatus = new StatusFields();
		[DataMember()]
		public StatusFields WorkedStatus
		{
			get{return workedStatus;}
			set{workedStatus=value;}
		}

        IotaGroup group = new IotaGroup();
		[DataMember()]
		public IotaGroup Group
		{
			get{return group;}
			set{group=value;}
		}

		Bands theBands = new Bands();	
		[DataMember()]
		public Bands TheBands
		{
			get{return theBands;}
			set{theBands=value;}
		}
        #endregion

        public IotaStatistic()
		{

		}

        /// <summary>
        /// Orders by Iota using string.CompareTo, which follows the current culture's rules, so
        /// sorting a list of these arranges them by Iota text.
        /// </summary>
        public int CompareTo(object obj)
        {
            IotaStatistic iotaStatistic = (IotaStatistic)obj;
            if (obj is IotaStatistic)
                return iota.CompareTo((obj as IotaStatistic).Iota);
            else
                throw new ArgumentException("Object is not an IotaItem");
        }

        /// <summary>
        /// Shows Group.Refno, not Iota. Group starts as a new IotaGroup, so this is an empty string
        /// until a group with a Refno is assigned.
        /// </summary>
        public override string ToString()
        {
            return Group.Refno;
        }

        /// <summary>
        /// Matches band names case-insensitively by upper-casing both sides. It returns true on the
        /// first match and false when TheBands is empty.
        /// </summary>
        public bool BandWorked(string band)
        {
            foreach (Band band1 in TheBands)
            {
                if (band1.BandName.ToUpper() == band.ToUpper())
                {
                    return true;
                }

            }

            return false;
        }

        /// <summary>
        /// Returns true as soon as any band's TheModes reports the emission type through
        /// EmissionTypeWorked.
        /// </summary>
        public bool ModeWorked(BandPlanEmissionTypeEnum emissionType)
        {
            foreach (Band band1 in TheBands)
            {
                if (band1.TheModes.EmissionTypeWorked(emissionType))
                {
                    return true;
                }

            }

            return false;
        }

        /// <summary>
        /// A miss returns a new Band rather than null. That Band is not added to TheBands, so
        /// changes made to it are not kept.
        /// </summary>
        public Band GetBand(string band)
        {
            foreach (Band Band in theBands)
            {
                if (Band.BandName.ToUpper() == band.ToUpper())
                {
                    return Band;
                }
            }

            return new Band();
        }

        /// <summary>
        /// Builds the union of modes over all bands, in first-seen order, band by band. Contains
        /// drops repeats, so a mode worked on several bands appears once, as far as Contains judges
        /// two Mode objects equal.
        /// </summary>
        public Modes GetModes()
        {
            Modes modes = new Modes();
            foreach (Band band in TheBands)
            {
                foreach (Mode mode1 in band.TheModes)
                {
                    if (!modes.Contains(mode1))
                    {
                        modes.Add(mode1);
                    }
                }
            }

            return modes;
        }

        /// <summary>
        /// Builds the same union, keeping only modes whose ModeType equals the given emission type.
        /// </summary>
        public Modes GetModes(BandPlanEmissionTypeEnum emissionType)
        {
            Modes modes = new Modes();
            foreach (Band band in TheBands)
            {
                foreach (Mode mode1 in band.TheModes)
                {
                    if (!modes.Contains(mode1) && mode1.ModeType == emissionType)
                    {
                        modes.Add(mode1);
                    }
                }
            }

            return modes;
        }
    }

    [Serializable]
    [DataContract(Namespace = "http//Log4OM/BE")]
    public class IotaDatabase
    {
        [DataMember]
        public string Status { get; set; } = string.Empty;

        [DataMember]
        public DateTime CreationDate { get; set; } = DateTime.MinValue;

        /// <summary>
        /// Newtonsoft reads and writes this list under the JSON name Content, while DataContract
        /// serialization keeps the member name Groups.
        /// </summary>
        [JsonProperty(PropertyName = "Content")]
        [DataMember]
        public List<IotaGroup> Groups { get; set; } = new List<IotaGroup>();

        /// <summary>
        /// A linear scan with an exact, case-sensitive Refno match that returns the first hit. A
        /// miss returns a new empty IotaGroup that is not added to Groups.
        /// </summary>
        public IotaGroup GetByIotaGroup(string Refno)
        {
            for (int i = 0; i < Groups.Count; i++)
            {
                if (Groups[i].Refno == Refno)
                    return Groups[i];
            }
            return new IotaGroup();
        }
    }

    [System.Serializable]
    [DataContract(Namespace = "http//Log4OM/BE")]
    public class IotaGroup
    {
        [DataMember]
        public string Refno { get; set; } = string.Empty;

        [DataMember]
        public string Name { get; set; } = string.Empty;

        [DataMember]
        [JsonProperty(PropertyName = "Dxcc_num")]
        public string Dxcc_num { get; set; } = string.Empty;

        [DataMember]
        public List<string> DxccId { get; set; } = new List<string>();

        [DataMember]
        public string Dxcc { get; set; } = string.Empty;

        /// <summary>
        /// The coordinate bounds are kept as text, and nothing here converts them to numbers.
        /// </summary>
        [DataMember]
        public string Latitude_max { get; set; } = string.Empty;

        [DataMember]
        public string Latitude_min { get; set; } = string.Empty;

        [DataMember]
        public string Longitude_max { get; set; } = string.Empty;

        [DataMember]
        public string Longitude_min { get; set; } = string.Empty;

        [DataMember]
        public string Grp_region { get; set; } = string.Empty;

        [DataMember]
        public string Whitelist { get; set; } = string.Empty;

        [DataMember]
        public string Pc_credited { get; set; } = string.Empty;

        [DataMember]
        public string Comment { get; set; } = string.Empty;

        [DataMember]
        [JsonProperty(PropertyName = "sub_groups")]
        public List<IotaSubGroup> SubGroups { get; set; } = new List<IotaSubGroup>();

        public override string ToString()
        {
            return Refno;
        }

    }
}
