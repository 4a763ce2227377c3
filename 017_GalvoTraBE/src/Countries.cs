/*
 * Holds the list of country entities together with a LastUpdate string, and answers lookups on it,
 * mainly resolving a callsign to an entity by matching regex prefix patterns. RefreshCountry sets
 * each entry's Active flag from its Status and its start and end dates, and SearchCallsign depends
 * on that flag. For a QSO date other than today, SearchCallsign first searches inactive entries
 * valid on that date, then active ones. Single-entry lookups return a clone or an empty Country
 * whose Valid is false, so callers do not change stored entries through them.
 */
using GalvoTra.Common;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [Serializable]
    [DataContract(Namespace = "http//Log4OM/BE")]
    public class Countries : ICloneable
    {
        #region Constructors

        public Countries()
        {
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Copies LastUpdate and clones each entry, so the copy can be edited without touching this
        /// list.
        /// </summary>
        public object Clone()
        {
            Countries newCountries = new Countries();
            newCountries.lastUpdate = this.lastUpdate;
            for (int i = 0; i < this.countryList.Count; i++)
            {
                newCountries.countryList.Add((Country)this.countryList[i].Clone());
            }
            return newCountries;
        }

        #endregion

        #region Properties

        private String lastUpdate = string.Empty;

        [DataMember]
        public String LastUpdate
        {
            get { return lastUpdate; }
            set { lastUpdate = value; }
        }

        /// <summary>
        /// Entries are searched in list order. When several prefix patterns match a callsign, the
        /// earliest entry wins within each search pass.
        /// </summary>
        private List<Country> countryList = new List<Country>();

        [DataMember]
        public List<Country> CountryList
        {
            get { return countryList; }
            set { countryList = value; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Only entries whose Status is exactly "Current" can be active. Without an EndDate, an
        /// entry is active when it has no StartDate or its StartDate is not after now. With an
        /// EndDate, only that date is checked, and the entry stays active until it has passed.
        /// Dates are read in yyyy-MM-dd form.
        /// </summary>
        public void RefreshCountry()
        {
            // An exception ends the loop, leaving later entries with their previous Active value.
            try
            {
                DateTime actualDate = DateTime.UtcNow;

                foreach (Country country in this.CountryList)
                {
                    if (country.Status != "Current")
                    {
                        country.Active = false;
                    }
                    else
                    {
                        if (String.IsNullOrEmpty(country.EndDate))
                        {
                            if (String.IsNullOrEmpty(country.StartDate) || GalvoTra.Common.Functions.ConvertDateTime(country.StartDate, "yyyy-MM-dd") <= actualDate)
                            {
                                country.Active = true;
                            }
                            else
                            {
                                country.Active = false;
                            }
                        }
                        else
                        {
                            if (GalvoTra.Common.Functions.ConvertDateTime(country.EndDate, "yyyy-MM-dd") < actualDate)
                            {
                                country.Active = false;
                            }
                            else
                            {
                                country.Active = true;
                            }
                        }
                    }
                }



            }
            catch
            {

            }
        }

        /// <summary>
        /// Resolves a callsign to a clone of the first entry whose PrefixList pattern matches, or
        /// to an empty Country. When a date other than today is given, inactive entries valid on
        /// that date are tried first. Active entries valid on the contact date are then tried in
        /// every case.
        /// </summary>
        public Country SearchCallsign(String callsign, String qsoDate = null)
        {
            try
            {
                bool useSpecificDate = true;
                // A missing date, or today's date in yyyy-MM-dd form, means only active entries
                // are searched. Any other date also searches inactive entries.
                if (String.IsNullOrEmpty(qsoDate))
                {
                    qsoDate = DateTime.UtcNow.ToString("yyyy-MM-dd");
                    useSpecificDate = false;
                }
                else
                {
                    if (!String.IsNullOrEmpty(qsoDate))
                    {
                        if (qsoDate == DateTime.UtcNow.ToString("yyyy-MM-dd"))
                        {
                            useSpecificDate = false;
                        }
                        else
                        {
                            useSpecificDate = true;
                        }
                    }
                    else
                    {
                        useSpecificDate = true;
                    }
                }


                // Surrounding spaces and every backslash are removed. SimplifiedExtractCallsign
                // then yields simpleCallsign and secondSimpleCallsign, and the second is used only
                // when it is nonempty.
                String toCompareCallsign = callsign.Trim().Replace(@"\", string.Empty);
                DateTime contactDateTime = DateTime.UtcNow;
                // The contact date is read in yyyy-MM-dd form with the invariant culture, and each
                // entry's date bounds are tested against it.
                DateTime.TryParseExact(qsoDate, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out contactDateTime);

                String simpleCallsign = string.Empty;
                String secondSimpleCallsign = string.Empty;
                Functions.SimplifiedExtractCallsign(toCompareCallsign, out simpleCallsign, out secondSimpleCallsign);

                Regex regex = null;
                String prefixList = string.Empty;

                // Inactive entries are searched in three passes over the whole list. The first
                // matches simpleCallsign against the pattern with every "()" turned into "(.)".
                // The second matches secondSimpleCallsign against the raw pattern. The third
                // matches simpleCallsign against the raw pattern.
                if (useSpecificDate)
                {
                    foreach (Country country in this.countryList)
                    {
                        if (!country.Active)
                        {
                            // An EndDate that does not parse counts as DateTime.MaxValue, and an
                            // unparsable StartDate counts as DateTime.MinValue, so an unreadable
                            // bound never excludes an entry. An entry is skipped only when it
                            // ended before, or started after, the contact date.
                            if (!String.IsNullOrEmpty(country.EndDate))
                            {
                                DateTime expirationDate;
                                if (!DateTime.TryParse(country.EndDate, out expirationDate))
                                {
                                    expirationDate = DateTime.MaxValue;
                                }
                                if (expirationDate < contactDateTime)
                                {
                                    continue;
                                }
                            }
                            if (!String.IsNullOrEmpty(country.StartDate))
                            {
                                DateTime startDate;
                                if (!DateTime.TryParse(country.StartDate, out startDate))
                                {
                                    startDate = DateTime.MinValue;
                                }
                                if (startDate > contactDateTime)
                                {
                                    continue;
                                }
                            }
                            // Replacing "()" with "(.)" turns an empty group into one that needs
                            // one more character. For example, the pattern K() matches the
                            // callsign K, but K(.) does not, so such a callsign can only match in
                            // the third pass.
                            regex = new Regex(country.PrefixList.Replace(@"()", @"(.)"), RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant);
                            if (regex.Match(simpleCallsign).Success)
                            {
                                return (Country)country.Clone();
                            }
                        }
                    }

                    if (secondSimpleCallsign.Length > 0)
                    {
                        foreach (Country country in this.countryList)
                        {
                            if (!country.Active)
                            {
                                if (!String.IsNullOrEmpty(country.EndDate))
                                {
                                    DateTime expirationDate;
                                    if (!DateTime.TryParse(country.EndDate, out expirationDate))
                                    {
                                        expirationDate = DateTime.MaxValue;
                                    }
                                    if (expirationDate < contactDateTime)
                                    {
                                        continue;
                                    }
                                }
                                if (!String.IsNullOrEmpty(country.StartDate))
                                {
                                    DateTime startDate;
                                    if (!DateTime.TryParse(country.StartDate, out startDate))
                                    {
                                        startDate = DateTime.MinValue;
                                    }
                                    if (startDate > contactDateTime)
                                    {
                                        continue;
                                    }
                                }
                                prefixList = country.PrefixList;
                                regex = new Regex(prefixList, RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant);
                                if (regex.Match(secondSimpleCallsign).Success)
                                {
                                    return (Country)country.Clone();
                                }
                                else if (prefixList.Contains(@"/"))
                                {
                                    // When the pattern contains a slash, secondSimpleCallsign is
                                    // also tried with a slash appended, so patterns that expect a
                                    // slash after the prefix can match it.
                                    if (regex.Match(secondSimpleCallsign + "/").Success)
                                    {
                                        return (Country)country.Clone();
                                    }
                                }
                            }
                        }
                    }

                    foreach (Country country in this.countryList)
                    {
                        if (!country.Active)
                        {
                            if (!String.IsNullOrEmpty(country.EndDate))
                            {
                                DateTime expirationDate;
                                if (!DateTime.TryParse(country.EndDate, out expirationDate))
                                {
                                    expirationDate = DateTime.MaxValue;
                                }
                                if (expirationDate < contactDateTime)
                                {
                                    continue;
                                }
                            }
                            if (!String.IsNullOrEmpty(country.StartDate))
                            {
                                DateTime startDate;
                                if (!DateTime.TryParse(country.StartDate, out startDate))
                                {
                                    startDate = DateTime.MinValue;
                                }
                                if (startDate > contactDateTime)
                                {
                                    continue;
                                }
                            }
                            // The third pass uses the raw pattern against simpleCallsign, catching
                            // callsigns that the "(.)" form rejected.
                            regex = new Regex(country.PrefixList, RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant);
                            if (regex.Match(simpleCallsign).Success)
                            {
                                return (Country)country.Clone();
                            }
                        }
                    }
                }

                // The same three passes then run over active entries with the same date window.
                // When no specific date was given, the contact date is today.
                foreach (Country country in this.countryList)
                {
                    if (country.Active)
                    {
                        if (!String.IsNullOrEmpty(country.EndDate))
                        {
                            DateTime expirationDate;
                            if (!DateTime.TryParse(country.EndDate, out expirationDate))
                            {
                                expirationDate = DateTime.MaxValue;
                            }
                            if (expirationDate < contactDateTime)
                            {
                                continue;
                            }
                        }
                        if (!String.IsNullOrEmpty(country.StartDate))
                        {
                            DateTime startDate;
                            if (!DateTime.TryParse(country.StartDate, out startDate))
                            {
                                startDate = DateTime.MinValue;
                            }
                            if (startDate > contactDateTime)
                            {
                                continue;
                            }
                        }
                        regex = new Regex(country.PrefixList.Replace(@"()", @"(.)"), RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant);
                        if (regex.Match(simpleCallsign).Success)
                        {
                            return (Country)country.Clone();
                        }
                    }
                }

                if (secondSimpleCallsign.Length > 0)
                {
                    foreach (Country country in this.countryList)
                    {
                        if (country.Active)
                        {
                            if (!String.IsNullOrEmpty(country.EndDate))
                            {
                                DateTime expirationDate;
                                if (!DateTime.TryParse(country.EndDate, out expirationDate))
                                {
                                    expirationDate = DateTime.MaxValue;
                                }
                                if (expirationDate < contactDateTime)
                                {
                                    continue;
                                }
                            }
                            if (!String.IsNullOrEmpty(country.StartDate))
                            {
                                DateTime startDate;
                                if (!DateTime.TryParse(country.StartDate, out startDate))
                                {
                                    startDate = DateTime.MinValue;
                                }
                                if (startDate > contactDateTime)
                                {
                                    continue;
                                }
                            }
                            prefixList = country.PrefixList;
                            regex = new Regex(prefixList, RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant);
                            if (regex.Match(secondSimpleCallsign).Success)
                            {
                                return (Country)country.Clone();
                            }
                            else
                            {
                                if (prefixList.Contains(@"/"))
                                {
                                    if (regex.Match(secondSimpleCallsign + "/").Success)
                                    {
                                        return (Country)country.Clone();
                                    }
                                }
                            }
                        }
                    }
                }

                foreach (Country country in this.countryList)
                {
                    if (country.Active)
                    {
                        if (!String.IsNullOrEmpty(country.EndDate))
                        {
                            DateTime expirationDate;
                            if (!DateTime.TryParse(country.EndDate, out expirationDate))
                            {
                                expirationDate = DateTime.MaxValue;
                            }
                            if (expirationDate < contactDateTime)
                            {
                                continue;
                            }
                        }
                        if (!String.IsNullOrEmpty(country.StartDate))
                        {
                            DateTime startDate;
                            if (!DateTime.TryParse(country.StartDate, out startDate))
                            {
                                startDate = DateTime.MinValue;
                            }
                            if (startDate > contactDateTime)
                            {
                                continue;
                            }
                        }
                        regex = new Regex(country.PrefixList, RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant);
                        if (regex.Match(simpleCallsign).Success)
                        {
                            return (Country)country.Clone();
                        }
                    }
                }

                // No pass matched. The empty Country returned has an empty name, so its Valid is
                // false.
                return new Country();
            }
            catch (Exception ex)
            {
                // Errors, such as an invalid pattern that makes the Regex constructor throw, are
                // logged and also yield an empty Country.
                LogWriter.Write(ex);
                return new Country();
            }
        }

        /// <summary>
        /// Returns a new Countries holding clones of the active entries only. LastUpdate is not
        /// carried over, and a failure returns an empty collection rather than a partial one.
        /// </summary>
        public Countries Valid()
        {
            Countries data = new Countries();

            try
            {
                foreach (Country country in this.countryList)
                {
                    if (country.Active)
                    {
                        data.countryList.Add((Country)country.Clone());
                    }
                }
            }
            catch
            {
                return new Countries();
            }

            return data;
        }


        /// <summary>
        /// Compares the Dxcc string exactly and case-sensitively. The first match is cloned;
        /// otherwise an empty Country is returned.
        /// </summary>
        public Country GetByDxcc(String dxcc)
        {
            foreach (Country country in this.countryList)
            {
                if (country.Dxcc == dxcc)
                {
                    return (Country)country.Clone();
                }
            }

            return new Country();
        }

        /// <summary>
        /// Walks backwards so RemoveAt does not shift entries still to be checked, and removes
        /// every entry with that Dxcc, not just the first.
        /// </summary>
        public void RemoveByDxcc(String dxcc)
        {


            for (Int32 i = (countryList.Count - 1); i >= 0; i--)
            {
                if (countryList[i].Dxcc == dxcc)
                {
                    countryList.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Each number is turned into its decimal string and looked up with GetByDxcc. A number
        /// with no entry gives an empty Country whose Valid is false and is skipped, while a number
        /// listed twice adds two clones. The result is sorted by name through Country.CompareTo
        /// even if an exception cut the loop short.
        /// </summary>
        public Countries GetFromDxccList(List<int> dxccList)
        {
            Countries csList = new Countries();
            try
            {
                foreach (int dxcc in dxccList)
                {
                    Country item = GetByDxcc(dxcc.ToString());
                    if (item.Valid)
                    {
                        csList.countryList.Add(item);
                    }
                }
            }
            catch
            {

            }



            csList.countryList.Sort();
            return csList;
        }

        /// <summary>
        /// Returns the first entry, in list order, whose CountryName starts with the given text, so
        /// a short prefix picks whichever matching entry comes first. Null or empty text never
        /// matches.
        /// </summary>
        public Country GetByCountryName(String countryName)
        {
            foreach (Country country in this.countryList)
            {
                if (!String.IsNullOrEmpty(countryName) && country.CountryName.StartsWith(countryName))
                {
                    return (Country)country.Clone();
                }
            }

            return new Country();
        }

        /// <summary>
        /// ArrlPrefix is split on commas and each part has its parentheses removed before an exact
        /// comparison. An ArrlPrefix of "(A),B" therefore matches "A" or "B". Spaces are not
        /// trimmed, so " B" would not match "B".
        /// </summary>
        public Country GetByPrefix(String prefix)
        {
            foreach (Country country in this.countryList)
            {
                string[] arrlPrefixList = country.ArrlPrefix.Split(new char[] { ',' });

                foreach (String singlePrefix in arrlPrefixList)
                {
                    if (singlePrefix.Replace("(", string.Empty).Replace(")", string.Empty) == prefix)
                    {
                        return (Country)country.Clone();
                    }
                }
            }

            return new Country();
        }
        #endregion
    }
}
