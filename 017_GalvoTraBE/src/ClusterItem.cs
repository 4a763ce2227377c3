/*
 * Holds one item built around a callsign and a frequency: the reporter, free-text notes, locators,
 * band, country and continent data, bearings, and boolean flags for worked status and for QSL,
 * eQSL and LoTW confirmation overall, on band, on mode and mode on band. Nearly every member is a
 * field behind a DataMember property, so the object round-trips through a data contract
 * serializer. CompareTo orders items newest first by ReceivedDateTime. Iota is computed on read:
 * it scans NoteList and then Note for an island reference and, as a side effect, fills IotaName,
 * so IotaName stays empty until Iota has been read and has found one.
 */
using GalvoTra.Common.LogFramework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

namespace GalvoTra.BE
{
    /// <summary>
    /// This namespace is part of the serialized form; data written under another value does not
    /// deserialize into this type.
    /// </summary>
    [DataContract(Namespace = "http//Log4OM/BE")]
    [System.Serializable]
    public class ClusterItem: IComparable, ICloneable
    {

        #region Private data

        private decimal frequency = 0;
        private BandPlanEmissionTypeEnum emissionType;
        /// <summary>
        /// Used only as an ordering key by CompareTo; nothing here interprets its unit.
        /// </summary>
        private long receivedDateTime = 0;
        private bool countryWorked = false;
        private bool countryBandWorked = false;
        private bool countryModeWorked = false;
        private bool countryModeOnBandWorked = false;
        /// <summary>
        /// An int with default 0, unlike the neighbouring worked flags, which are bools.
        /// </summary>
        private int stationWorked = 0;
        private bool highlighted = false;
        private bool lotwUser = false;
        private bool qslConfirmed = false;
        private bool eqslConfirmed = false;
        private bool lotwConfirmed = false;
        private int bearingShortPath = 0;
        private int bearingLongPath = 0;
        private bool qslConfirmedOnBand = false;
        private bool eqslConfirmedOnBand = false;
        private bool lotwConfirmedOnBand = false;
        private bool qslConfirmedOnMode = false;
        private bool eqslConfirmedOnMode = false;
        private bool lotwConfirmedOnMode = false;
        private bool qslConfirmedModeOnBand = false;
        private bool eqslConfirmedModeOnBand = false;
        private bool lotwConfirmedModeOnBand = false;

        private string callsign = string.Empty;
        private string reporter = string.Empty;
        private string note = string.Empty;
        private string time = string.Empty;
        private string reporterlocator = string.Empty;
        private string callsignLocator = string.Empty;
        private string band = string.Empty;
        private string country = string.Empty;
        private string dxcc = string.Empty;
        private string prefix = string.Empty;
        private string continent = string.Empty;
        private string reporterContinent = string.Empty;
        private string locator = string.Empty;
        private string extendedNote = string.Empty;
        /// <summary>
        /// Starts as an empty list; clones made by Clone share this same List instance.
        /// </summary>
        private List<string> noteList = new List<string>();
        /// <summary>
        /// Defaults to -1; nothing in this class reads or changes it apart from its property.
        /// </summary>
        private int ranking = -1;

        private string iotaName = string.Empty;
        #endregion

        #region Constructor

        public ClusterItem() { }

        #endregion

        #region Public members

        /// <summary>
        /// Sorts newest first: a larger ReceivedDateTime compares as smaller. Example: this=100 and
        /// other=200 returns +1, so List.Sort puts the 200 item ahead. A non-ClusterItem argument
        /// throws InvalidCastException, and null throws when its ReceivedDateTime is read.
        /// </summary>
        public int CompareTo(object obj) //descending order
        {
            ClusterItem c = (ClusterItem)obj;
            if (this.receivedDateTime < c.ReceivedDateTime)
                return +1;
            if (this.receivedDateTime == c.ReceivedDateTime)
                return 0;
            return -1;
        }

        /// <summary>
        /// Shallow copy: value fields and string references are copied, but NoteList is the same
        /// List instance, so adding a note through either object shows in both. Virtual, so a
        /// derived type may override it.
        /// </summary>
        public virtual object Clone()
        {
            return this.MemberwiseClone() as ClusterItem;
        }

        /// <summary>
        /// Returns only the callsign, so list displays and string concatenation show just that
        /// value.
        /// </summary>
        public override string ToString()
        {
            return callsign;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Has no public setter and is written only by the Iota getter, so it reflects the last
        /// successful Iota read.
        /// </summary>
        [DataMember]
        public string IotaName
        {
            get
            {
                return this.iotaName;
            }
            private set
            {
                iotaName = value;
            }
        }

        /// <summary>
        /// Recomputed on every read; the private empty setter discards any value assigned during
        /// deserialization.
        /// </summary>
        [DataMember]
        public bool Iota
        {
            get
            {
                try
                {
                    // Matches a continent code from the alternation, an optional hyphen and
                    // exactly three digits as a whole word, ignoring case. Group 1 is the code,
                    // group 2 the hyphen, group 3 the digits; the Regex is constructed anew on
                    // each read.
                    Regex rxIOTA = new Regex(@"\b(AS|EU|NA|SA|OC|AF|AN)(-?)(\d{3})\b", RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.Singleline);

                    Match match;
                    // NoteList entries are checked before Note, and the first one that qualifies
                    // sets IotaName and ends the scan.
                    foreach(var n in noteList)
                    {
                        match = rxIOTA.Match(n);
                        // & binds tighter than ||, so the test is a successful match with a listed
                        // code, or the upper-cased text containing IOTA with a space on each side.
                        // Example: the note eu005 island gives IotaName EU-005, since the code is
                        // upper-cased and the hyphen always inserted.
                        if (match.Success & (match.Groups[1].ToString().ToUpper() == "AS" | match.Groups[1].ToString().ToUpper() == "EU" |
                                            match.Groups[1].ToString().ToUpper() == "NA" | match.Groups[1].ToString().ToUpper() == "SA" | 
                                            match.Groups[1].ToString().ToUpper() == "OC" | match.Groups[1].ToString().ToUpper() == "AF" | match.Groups[1].ToString().ToUpper() == "AN")
                                            || n.ToUpper().Contains(@" IOTA "))
                        {
                            // When only the spaced IOTA text qualified, the failed match's groups
                            // are empty and IotaName becomes a lone hyphen.
                            iotaName = match.Groups[1].ToString().ToUpper() + "-" + match.Groups[3].ToString();
                            return true;
                        }

                    }
                    // Note is tried last with the same test, after no NoteList entry qualified.
                    match = rxIOTA.Match(note);
                    if (match.Success & ((match.Groups[1].ToString().ToUpper() == "AS" | match.Groups[1].ToString().ToUpper() == "EU" |
                                        match.Groups[1].ToString().ToUpper() == "NA" | match.Groups[1].ToString().ToUpper() == "SA" | 
                                        match.Groups[1].ToString().ToUpper() == "OC" | match.Groups[1].ToString().ToUpper() == "AF" | match.Groups[1].ToString().ToUpper() == "AN"))
                                        || note.ToUpper().Contains(@" IOTA "))
                    {
                        iotaName = match.Groups[1].ToString().ToUpper() + "-" + match.Groups[3].ToString();
                        return true;
                    }

                    return false;
                }
                catch
                {
                    // Any exception, such as a null Note, a null NoteList or a null entry in it,
                    // reports false and leaves IotaName as it was.
                    return false;
                }
            }
            private set
            {
            }
        }

        /// <summary>
        /// Plain stored value; this class gives -1 no meaning beyond being the default.
        /// </summary>
        [DataMember]
        public int Ranking
        {
            get
            {
                return ranking;
            }
            set
            {
                ranking = value;
            }
        }
        
        [DataMember]
        public string Prefix
        {
            get
            {
                return prefix;
            }
            set
            {
                prefix = value;
            }
        }

        [DataMember]
        public bool LotwConfirmedModeOnBand
        {
            get
            {
                return lotwConfirmedModeOnBand;
            }
            set
            {
                lotwConfirmedModeOnBand = value;
            }
        }

        [DataMember]
        public bool EqslConfirmedModeOnBand
        {
            get
            {
                return eqslConfirmedModeOnBand;
            }
            set
            {
                eqslConfirmedModeOnBand = value;
            }
        }

        [DataMember]
        public bool QslConfirmedModeOnBand
        {
            get
            {
                return qslConfirmedModeOnBand;
            }
            set
            {
                qslConfirmedModeOnBand = value;
            }
        }
        
        /// <summary>
        /// This and the other worked and confirmation flags are independent; setting one never
        /// updates another.
        /// </summary>
        [DataMember]
        public bool CountryModeOnBandWorked
        {
            get
            {
                return countryModeOnBandWorked;
            }
            set
            {
                countryModeOnBandWorked = value;
            }
        }


        [DataMember]
        public string Dxcc
        {
            get
            {
                return dxcc;
            }
            set
            {
                dxcc = value;
            }
        }

        /// <summary>
        /// Same enum that BandPlan returns for a frequency; this class does not derive it from
        /// Frequency itself.
        /// </summary>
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
        public int BearingLongPath
        {
            get
            {
                return bearingLongPath;
            }
            set
            {
                bearingLongPath = value;
            }
        }

        [DataMember]
        public int BearingShortPath
        {
            get
            {
                return bearingShortPath;
            }
            set
            {
                bearingShortPath = value;
            }
        }

        [DataMember]
        public bool LotwConfirmedOnBand
        {
            get
            {
                return lotwConfirmedOnBand;
            }
            set
            {
                lotwConfirmedOnBand = value;
            }
        }

        [DataMember]
        public bool EqslConfirmedOnBand
        {
            get
            {
                return eqslConfirmedOnBand;
            }
            set
            {
                eqslConfirmedOnBand = value;
            }
        }

        [DataMember]
        public bool QslConfirmedOnBand
        {
            get
            {
                return qslConfirmedOnBand;
            }
            set
            {
                qslConfirmedOnBand = value;
            }
        }

        [DataMember]
        public bool QslConfirmed
        {
            get
            {
                return qslConfirmed;
            }
            set
            {
                qslConfirmed = value;
            }
        }

        [DataMember]
        public bool EqslConfirmed
        {
            get
            {
                return eqslConfirmed;
            }
            set
            {
                eqslConfirmed = value;
            }
        }

        [DataMember]
        public bool LotwConfirmed
        {
            get
            {
                return lotwConfirmed;
            }
            set
            {
                lotwConfirmed = value;
            }
        }

        [DataMember]
        public bool LotwUser
        {
            get
            {
                return lotwUser;
            }
            set
            {
                lotwUser = value;
            }
        }

        /// <summary>
        /// The setter replaces the list Iota scans and that clones share; assigning null makes Iota
        /// return false.
        /// </summary>
        [DataMember]
        public List<string> NoteList
        {
            get
            {
                return noteList;
            }
            set
            {
                noteList = value;
            }
        }

        [DataMember]
        public string ExtendedNote
        {
            get
            {
                return extendedNote;
            }
            set
            {
                extendedNote = value;
            }
        }

        [DataMember]
        public bool Highlighted
        {
            get
            {
                return highlighted;
            }
            set
            {
                highlighted = value;
            }
        }
        
        [DataMember]
        public string Locator
        {
            get
            {
                return locator;
            }
            set
            {
                locator = value;
            }
        }
        
        /// <summary>
        /// Stored as an int with default 0, not a bool.
        /// </summary>
        [DataMember]
        public int StationWorked
        {
            get
            {
                return stationWorked;
            }
            set
            {
                stationWorked = value;
            }
        }

        [DataMember]
        public bool CountryWorked
        {
            get
            {
                return countryWorked;
            }
            set
            {
                countryWorked = value;
            }
        }

        [DataMember]
        public bool CountryBandWorked
        {
            get
            {
                return countryBandWorked;
            }
            set
            {
                countryBandWorked = value;
            }
        }

        [DataMember]
        public bool CountryModeWorked
        {
            get
            {
                return countryModeWorked;
            }
            set
            {
                countryModeWorked = value;
            }
        }

        [DataMember]
        public string ReporterContinent
        {
            get
            {
                return reporterContinent;
            }
            set
            {
                reporterContinent = value;
            }
        }

        [DataMember]
        public string Continent
        {
            get
            {
                return continent;
            }
            set
            {
                continent = value;
            }
        }

        [DataMember]
        public string Country
        {
            get
            {
                return country;
            }
            set
            {
                country = value;
            }
        }

        /// <summary>
        /// Sort key for CompareTo; changing it after a sort leaves the list out of order until it
        /// is sorted again.
        /// </summary>
        [DataMember]
        public long ReceivedDateTime
        {
            get
            {
                return receivedDateTime;
            }
            set
            {
                receivedDateTime = value;
            }
        }

        /// <summary>
        /// Stored as given; it is not checked against Frequency here.
        /// </summary>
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
        public string CallsignLocator
        {
            get
            {
                return callsignLocator;
            }
            set
            {
                callsignLocator = value;
            }
        }

        [DataMember]
        public string Reporterlocator
        {
            get
            {
                return reporterlocator;
            }
            set
            {
                reporterlocator = value;
            }
        }
        
        [DataMember]
        public string Time
        {
            get
            {
                return time;
            }
            set
            {
                time = value;
            }
        }

        /// <summary>
        /// Read by Iota after every NoteList entry; a null value makes Iota return false if no list
        /// entry qualified first.
        /// </summary>
        [DataMember]
        public string Note
        {
            get
            {
                return note;
            }
            set
            {
                note = value;
            }
        }

        /// <summary>
        /// Decimal, the same type BandPlan lookups take, so it can be passed to them directly.
        /// </summary>
        [DataMember]
        public decimal Frequency
        {
            get
            {
                return frequency;
            }
            set
            {
                frequency = value;
            }
        }

        [DataMember]
        public string Reporter
        {
            get
            {
                return reporter;
            }
            set
            {
                reporter = value;
            }
        }

        /// <summary>
        /// Also the text ToString returns.
        /// </summary>
        [DataMember]
        public string Callsign
        {
            get
            {
                return callsign;
            }
            set
            {
                callsign = value;
            }
        }

        /// <summary>
        /// The three OnMode flags, like the OnBand and ModeOnBand sets, are separate from the
        /// overall QslConfirmed, EqslConfirmed and LotwConfirmed flags; setting one leaves the
        /// others unchanged.
        /// </summary>
        [DataMember]
        public bool LotwConfirmedOnMode
        {
            get
            {
                return lotwConfirmedOnMode;
            }
            set
            {
                lotwConfirmedOnMode = value;
            }
        }

        [DataMember]
        public bool EqslConfirmedOnMode
        {
            get
            {
                return eqslConfirmedOnMode;
            }
            set
            {
                eqslConfirmedOnMode = value;
            }
        }

        [DataMember]
        public bool QslConfirmedOnMode
        {
            get
            {
                return qslConfirmedOnMode;
            }
            set
            {
                qslConfirmedOnMode = value;
            }
        }
        #endregion
    }
}
