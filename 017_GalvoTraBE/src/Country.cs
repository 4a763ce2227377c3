/*
 * Describes one country entity as a serializable data contract of string fields (prefixes, zones,
 * coordinates, status, and a start and end date) plus an Active flag that Countries sets from
 * them. Entries sort by name, clone with a fresh empty CountryTag, and count as valid once they
 * have a name.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [Serializable]
    [DataContract(Namespace = "http//Log4OM/BE")]
    public class Country : IComparable, ICloneable
    {
        #region Constructors

        public Country()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Holds comma-separated prefixes, optionally in parentheses, in the form
        /// Countries.GetByPrefix splits.
        /// </summary>
        private String arrlPrefix = string.Empty;

        [DataMember]
        public String ArrlPrefix
        {
            get { return arrlPrefix; }
            set { arrlPrefix = value; }
        }

        private String comment = string.Empty;

        [DataMember]
        public String Comment
        {
            get { return comment; }
            set { comment = value; }
        }

        private String continent = string.Empty;

        [DataMember]
        public String Continent
        {
            get { return continent; }
            set { continent = value; }
        }

        private String countryName = string.Empty;

        [DataMember]
        public String CountryName
        {
            get { return countryName; }
            set { countryName = value; }
        }

        private String cqZone = string.Empty;

        [DataMember]
        public String CqZone
        {
            get { return cqZone; }
            set { cqZone = value; }
        }

        private String dxcc = string.Empty;

        [DataMember]
        public String Dxcc
        {
            get { return dxcc; }
            set { dxcc = value; }
        }

        private String ituZone = string.Empty;

        [DataMember]
        public String ItuZone
        {
            get { return ituZone; }
            set { ituZone = value; }
        }

        private String latitude = string.Empty;

        [DataMember]
        public String Latitude
        {
            get { return latitude; }
            set { latitude = value; }
        }

        private String longitude = string.Empty;

        [DataMember]
        public String Longitude
        {
            get { return longitude; }
            set { longitude = value; }
        }

        /// <summary>
        /// Used as a regular expression by Countries.SearchCallsign, so it must be a valid pattern
        /// or the lookup returns an empty Country.
        /// </summary>
        private String prefixList = string.Empty;

        [DataMember]
        public String PrefixList
        {
            get { return prefixList; }
            set { prefixList = value; }
        }

        private String status = string.Empty;

        [DataMember]
        public String Status
        {
            get { return status; }
            set { status = value; }
        }

        /// <summary>
        /// Starts true and is recomputed by Countries.RefreshCountry. Callsign searches treat
        /// active and inactive entries in separate passes.
        /// </summary>
        private Boolean active = true;

        [DataMember]
        public Boolean Active
        {
            get { return active; }
            set { active = value; }
        }

        /// <summary>
        /// Start and end dates are kept as text. RefreshCountry reads them as yyyy-MM-dd, and an
        /// empty value means no bound.
        /// </summary>
        private String startDate = string.Empty;
        [DataMember]
        public String StartDate
        {
            get { return startDate; }
            set { startDate = value; }
        }

        private String endDate = string.Empty;
        [DataMember]
        public String EndDate
        {
            get { return endDate; }
            set { endDate = value; }
        }


        #endregion
        #region IComparable Members

        /// <summary>
        /// Orders by CountryName with culture-sensitive string.Compare. obj must be a Country, or
        /// the cast throws.
        /// </summary>
        public int CompareTo(object obj)
        {
            Country country = (Country)obj;
            if (this.countryName == country.countryName)
            {
                return 0;
            }

            return string.Compare(this.countryName, country.countryName);

        }

        #endregion
        #region ICloneable Members

        /// <summary>
        /// MemberwiseClone copies every string and the Active flag. CountryTag is then replaced by
        /// a new empty list, so the copy shares no tag list with the original and carries no tags.
        /// </summary>
        public virtual Object Clone()
        {
            Country cloned = this.MemberwiseClone() as Country;
            cloned.countryTag = new List<String>();
            return cloned;
        }

        #endregion

        public override String ToString()
        {
            return countryName;
        }


        /// <summary>
        /// CountryTag has no DataMember, so data-contract serialization leaves it out.
        /// </summary>
        private List<String> countryTag = new List<String>();
        public List<String> CountryTag
        {
            get { return countryTag; }
            set { countryTag = value; }
        }

        /// <summary>
        /// Gets country is valid element
        /// </summary>
        [DataMember]
        public bool Valid
        {
            get
            {
                // The empty Country returned by failed lookups has an empty name and so is not
                // valid.
                return this.CountryName.Length > 0;
            }
        }


        /// <summary>
        /// Gets boolean to check if country is valid for award
        /// </summary>
        [DataMember]
        public bool ValidForDxcc
        {
            get
            {
                // Only the literal text None marks an entry as outside the award, so an empty Dxcc
                // still counts as valid.
                return this.dxcc != "None";
            }
        }
    }
}
