/*
 * Holds one station entry of a cluster list: its callsign, band, frequency and mode, its location
 * data, flags for whether its country has been worked and confirmed overall, per band, per mode
 * and per mode on band, and a data quality level. CompareTo orders entries by LastQSO, newest
 * first, and List.Sort in SuperClusterItems relies on it. IncreaseQuality and DecreaseQuality move
 * InformationDataQuality through the DataQuality levels, and a spot always forces the Spot level.
 * ToClusterItem copies every field into a ClusterItem, and Clone gives a field-by-field copy.
 */
using GalvoTra.Common;
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace GalvoTra.BE
{
    [Serializable]
    [DataContract(Namespace = "http//Log4OM/BE")]
    public class SuperClusterItem: IComparable, ICloneable
    {

        #region Properties

       

        /// <summary>
        /// Every worked and confirmed flag below is a plain stored value: nothing in this class
        /// computes them, and ToClusterItem copies each one unchanged.
        /// </summary>
        private decimal frequency;

        private BandPlanEmissionTypeEnum emissionType;

        private bool countryWorked;

        private bool countryBandWorked;

        private bool countryModeWorked;

        private bool countryModeOnBandWorked;

        /// <summary>
        /// Stored as an int, unlike the boolean worked flags; it is passed through unchanged to
        /// ClusterItem.StationWorked.
        /// </summary>
        private int stationWorked;

        private bool highlighted;

        private bool lotwUser;

        private bool qslConfirmed = false;

        private bool eqslConfirmed = false;

        private bool lotwConfirmed = false;

        private bool qslConfirmedOnBand = false;

        private bool eqslConfirmedOnBand = false;

        private bool lotwConfirmedOnBand = false;

        private bool qslConfirmedOnMode = false;

        private bool eqslConfirmedOnMode = false;

        private bool lotwConfirmedOnMode = false;

        private bool qslConfirmedModeOnBand = false;

        private bool eqslConfirmedModeOnBand = false;

        private bool lotwConfirmedModeOnBand = false;

        private int bearingShortPath;

        private int bearingLongPath;

        private string dxcc = string.Empty;

        private string prefix = string.Empty;

        private string mode = string.Empty;

        /// <summary>
        /// Only IncreaseQuality, DecreaseQuality and the property setter change this level.
        /// </summary>
        private DataQuality informationDataQuality;

        /// <summary>
        /// Stays DateTime.MinValue until set. SuperClusterItems.RemoveObsolete compares it with
        /// DateTime.UtcNow, so it must hold a UTC time.
        /// </summary>
        private DateTime receivedDateTime = DateTime.MinValue;

        private string callsign = string.Empty;

        private string band = string.Empty;

        private string locator = string.Empty;

        /// <summary>
        /// Stays DateTime.MinValue until set, so in CompareTo an entry with no LastQSO is older
        /// than any real time and sorts after all others.
        /// </summary>
        private DateTime lastQSO = DateTime.MinValue;

        private string country = string.Empty;

        private string continent = string.Empty;

        [DataMember]
        public string Dxcc
        {
            get { return this.dxcc; }
            set { this.dxcc = value; }
        }

        [DataMember]
        public string Prefix
        {
            get { return this.prefix; }
            set { this.prefix = value; }
        }

        [DataMember]
        public string Mode
        {
            get { return this.mode; }
            set { this.mode = value; }
        }

        [DataMember]
        public BandPlanEmissionTypeEnum EmissionType
        {
            get { return this.emissionType; }
            set { this.emissionType = value; }
        }

        [DataMember]
        public DataQuality InformationDataQuality
        {
            get { return this.informationDataQuality; }
            set { this.informationDataQuality = value; }
        }

        [DataMember]
        public string Locator
        {
            get { return this.locator; }
            set { this.locator = value; }
        }

        [DataMember]
        public DateTime ReceivedDateTime
        {
            get { return this.receivedDateTime; }
            set { this.receivedDateTime = value; }
        }

        [DataMember]
        public string Continent
        {
            get { return this.continent; }
            set { this.continent = value; }
        }

        [DataMember]
        public bool LotwUser
        {
            get { return this.lotwUser; }
            set { this.lotwUser = value; }
        }

        [DataMember]
        public bool Highlighted
        {
            get { return this.highlighted; }
            set { this.highlighted = value; }
        }

        [DataMember]
        public int StationWorked
        {
            get { return this.stationWorked; }
            set { this.stationWorked = value; }
        }

        [DataMember]
        public bool CountryBandWorked
        {
            get { return this.countryBandWorked; }
            set { this.countryBandWorked = value; }
        }

        [DataMember]
        public bool CountryModeWorked
        {
            get { return this.countryModeWorked; }
            set { this.countryModeWorked = value; }
        }

        [DataMember]
        public bool CountryWorked
        {
            get { return this.countryWorked; }
            set { this.countryWorked = value; }
        }

        [DataMember]
        public string Country
        {
            get { return this.country; }
            set { this.country = value; }
        }

        /// <summary>
        /// SuperClusterItems uses this value as the key when it replaces or looks up entries, and
        /// the comparison is exact and case-sensitive.
        /// </summary>
        [DataMember]
        public string Callsign
        {
            get { return this.callsign; }
            set { this.callsign = value; }
        }

        [DataMember]
        public decimal Frequency
        {
            get { return this.frequency; }
            set { this.frequency = value; }
        }


        /// <summary>
        /// The SuperClusterItems filters match this value exactly against their allowed band lists.
        /// </summary>
        [DataMember]
        public string Band
        {
            get { return this.band; }
            set { this.band = value; }
        }

        [DataMember]
        public DateTime LastQSO
        {
            get { return this.lastQSO; }
            set { this.lastQSO = value; }
        }

        [DataMember]
        public int BearingLongPath
        {
            get { return this.bearingLongPath; }
            set { this.bearingLongPath = value; }
        }

        [DataMember]
        public int BearingShortPath
        {
            get { return this.bearingShortPath; }
            set { this.bearingShortPath = value; }
        }


        [DataMember]
        public bool LotwConfirmedOnBand
        {
            get { return this.lotwConfirmedOnBand; }
            set { this.lotwConfirmedOnBand = value; }
        }


        [DataMember]
        public bool EqslConfirmedOnBand
        {
            get { return this.eqslConfirmedOnBand; }
            set { this.eqslConfirmedOnBand = value; }
        }


        [DataMember]
        public bool QslConfirmedOnBand
        {
            get { return this.qslConfirmedOnBand; }
            set { this.qslConfirmedOnBand = value; }
        }


        
        [DataMember]
        public bool EqslConfirmedOnMode
        {
            get { return this.eqslConfirmedOnMode; }
            set { this.eqslConfirmedOnMode = value; }
        }
        [DataMember]
        public bool QslConfirmedOnMode
        {
            get { return this.qslConfirmedOnMode; }
            set { this.qslConfirmedOnMode = value; }
        }

        [DataMember]
        public bool LotwConfirmedOnMode
        {
            get { return this.lotwConfirmedOnMode; }
            set { this.lotwConfirmedOnMode = value; }
        }

        [DataMember]
        public bool QslConfirmed
        {
            get { return this.qslConfirmed; }
            set { this.qslConfirmed = value; }
        }


        [DataMember]
        public bool EqslConfirmed
        {
            get { return this.eqslConfirmed; }
            set { this.eqslConfirmed = value; }
        }

        [DataMember]
        public bool LotwConfirmed
        {
            get { return this.lotwConfirmed; }
            set { this.lotwConfirmed = value; }
        }

        [DataMember]
        public bool CountryModeOnBandWorked
        {
            get { return this.countryModeOnBandWorked; }
            set { this.countryModeOnBandWorked = value; }
        }

        [DataMember]
        public bool LotwConfirmedModeOnBand
        {
            get { return this.lotwConfirmedModeOnBand; }
            set { this.lotwConfirmedModeOnBand = value; }
        }

        [DataMember]
        public bool EqslConfirmedModeOnBand
        {
            get { return this.eqslConfirmedModeOnBand; }
            set { this.eqslConfirmedModeOnBand = value; }
        }

        [DataMember]
        public bool QslConfirmedModeOnBand
        {
            get { return this.qslConfirmedModeOnBand; }
            set { this.qslConfirmedModeOnBand = value; }
        }

        
        #endregion


        #region Functions

        /// <summary>
        /// Return 1 if the last QSO of this item is earlier than the one of obj
        /// Return 0 if equal
        /// Return -1 if later
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int CompareTo(object obj)
        {
            // obj must be a SuperClusterItem: another type makes the cast throw
            // InvalidCastException, and null throws when LastQSO is read.
            SuperClusterItem rigObj = (SuperClusterItem)obj;

            // The result is the reverse of a plain date comparison, so an ascending List.Sort puts
            // the newest LastQSO first. For example, an entry from 10:00 compared with one from
            // 11:00 returns 1 and is placed after it.
            if (this.lastQSO < rigObj.LastQSO)
            {
                return 1;
            }
            else if (this.lastQSO == rigObj.LastQSO)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }


        /// <summary>
        /// Builds a new ClusterItem and fills it field by field. If any step throws, the item is
        /// still returned, with the fields set before the failure and defaults for the rest.
        /// </summary>
        public ClusterItem ToClusterItem()
        {
            ClusterItem item = new ClusterItem();
            try
            {
                item.Band = band;
                item.BearingLongPath = bearingLongPath;
                item.BearingShortPath = bearingShortPath;
                item.Callsign = callsign;
                // The locator is written both to CallsignLocator and, further down, to Locator.
                item.CallsignLocator = locator;
                item.Continent = continent;
                item.Country = country;
                item.CountryBandWorked = countryBandWorked;
                item.CountryModeOnBandWorked = countryModeOnBandWorked;
                item.CountryModeWorked = countryModeWorked;
                item.CountryWorked = countryWorked;
                item.Dxcc = dxcc;
                item.EmissionType = emissionType;
                item.EqslConfirmed = eqslConfirmed;
                item.EqslConfirmedModeOnBand = eqslConfirmedModeOnBand;
                item.EqslConfirmedOnBand = eqslConfirmedOnBand;
                item.EqslConfirmedOnMode = eqslConfirmedOnMode;
                item.Frequency = frequency;
                item.Highlighted = highlighted;
                item.Locator = locator;
                item.LotwConfirmed = lotwConfirmed;
                item.LotwConfirmedModeOnBand = lotwConfirmedModeOnBand;
                item.LotwConfirmedOnBand = lotwConfirmedOnBand;
                item.LotwConfirmedOnMode = lotwConfirmedOnMode;
                item.LotwUser = lotwUser;
                item.QslConfirmed = qslConfirmed;
                item.QslConfirmedModeOnBand = qslConfirmedModeOnBand;
                item.QslConfirmedOnBand = qslConfirmedOnBand;
                item.QslConfirmedOnMode = qslConfirmedOnMode;
                // The received time is formatted with DXLogMessageEnum.DATE_FORMAT and parsed as a
                // 64-bit integer, so that format must yield only digits. Otherwise Int64.Parse
                // throws FormatException, and StationWorked, Time and Prefix stay unset.
                item.ReceivedDateTime = Int64.Parse(receivedDateTime.ToString(DXLogMessageEnum.DATE_FORMAT));
                item.StationWorked = stationWorked;
                item.Time = receivedDateTime.ToString(DXLogMessageEnum.TIME_FORMAT);
                item.Prefix = prefix;
            }
            catch { }

            return item;
        }


        /// <summary>
        /// MemberwiseClone copies every field. Strings are immutable and the other fields are
        /// values, so setting a property on the copy does not change the original.
        /// </summary>
        public virtual object Clone()
        {
            return this.MemberwiseClone() as SuperClusterItem;
        }

        public override string ToString()
        {
            // Returns only the callsign, so list displays show entries by callsign.
            return callsign;
        }

        /// <summary>
        /// Increase quality based on DX own time
        /// </summary>
        /// <param name="hasSpot"></param>
        /// <param name="lastQso"></param>
        public void IncreaseQuality(bool hasSpot, DateTime lastQso)
        {
            // A spot sets Spot whatever the current level is.
            if (hasSpot) //always Spot if it has a spot
            {
                informationDataQuality = DataQuality.Spot;
            }
            else
            {
                // The age is measured against DateTime.UtcNow, so lastQso must be a UTC time for
                // the 5 and 10 minute windows below to mean what they say.
                TimeSpan d = DateTime.UtcNow.Subtract(lastQso);

                // Each level matches at most one branch. Undefined and Poor step up whatever the
                // age. Medium and High step up when the age is 5 minutes or less and step down
                // when it is 10 minutes or more. Between those two limits they stay put. For
                // example, Medium with a 3-minute age becomes High, with a 7-minute age it stays
                // Medium, and with a 12-minute age it drops to Poor.
                if (informationDataQuality == DataQuality.Undefined)
                {
                    informationDataQuality = DataQuality.Poor;
                }
                else if (informationDataQuality == DataQuality.Poor)
                {
                    informationDataQuality = DataQuality.Medium;
                }
                else if (informationDataQuality == DataQuality.Medium && d.TotalMinutes <= 5) // 5 minutes
                {
                    informationDataQuality = DataQuality.High;
                }
                else if (informationDataQuality == DataQuality.High && d.TotalMinutes <= 5) // 5 minutes
                {
                    informationDataQuality = DataQuality.Excellent;
                }
                else if (informationDataQuality == DataQuality.Medium && d.TotalMinutes >= 10) // 10 minutes
                {
                    informationDataQuality = DataQuality.Poor;
                }
                else if (informationDataQuality == DataQuality.High && d.TotalMinutes >= 10)
                {
                    informationDataQuality = DataQuality.Medium;
                }
                else if (informationDataQuality == DataQuality.Excellent && d.TotalMinutes >= 5)
                {
                    informationDataQuality = DataQuality.High;
                }

            }
        }

        /// <summary>
        /// Decrease quality based on DX own time
        /// </summary>
        /// <param name="hasSpot"></param>
        public void DecreaseQuality(bool hasSpot)
        {
            if (hasSpot) //always Spot if it has a spot
            {
                informationDataQuality = DataQuality.Spot;
            }
            else
            {
                // Without a spot the level moves down exactly one step: Spot to Excellent,
                // Excellent to High, High to Medium, Medium to Poor. Poor and Undefined stay as
                // they are, and no time is checked here.
                if (informationDataQuality == DataQuality.Medium)
                {
                    informationDataQuality = DataQuality.Poor;
                }
                else if (informationDataQuality == DataQuality.High)
                {
                    informationDataQuality = DataQuality.Medium;
                }
                else if (informationDataQuality == DataQuality.Excellent)
                {
                    informationDataQuality = DataQuality.High;
                }
                else if (informationDataQuality == DataQuality.Spot)
                {
                    informationDataQuality = DataQuality.Excellent;
                }
            }
        }
        #endregion
    }
}
