/*
 * Keeps the list of cluster entries, with at most one entry per callsign as long as entries are
 * added through AddClusterItem. The GetFiltered overloads and Clone return new lists of cloned
 * entries, so callers can change the results without touching the stored ones. GetByCallsign, by
 * contrast, returns the stored instance itself. RemoveObsolete trims the list by ReceivedDateTime,
 * and Clone sorts its copy with SuperClusterItem.CompareTo, newest LastQSO first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace GalvoTra.BE
{
    [Serializable]
    [CollectionDataContract(Namespace = "http//Log4OM/BE")]
    public class SuperClusterItems : List<SuperClusterItem>, ICloneable
    {

        private string band = string.Empty;


        #region Functions

        /// <summary>
        /// Add or update Cluster Item
        /// </summary>
        /// <param name="scl"></param>
        public void AddClusterItem(SuperClusterItem scl)
        {
            // Only the first entry with an exactly equal callsign is replaced, and it is replaced
            // by a clone. A new callsign is added as the caller's own instance, so later changes
            // the caller makes to it show in the list.
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].Callsign == scl.Callsign)
                {
                    //update cluster item
                    this[i] = (SuperClusterItem)scl.Clone();
                    return ;
                }
            }

            this.Add(scl);
        }

        [DataMember]
        public string Band
        {
            get { return this.band; }
            set { this.band = value; }
        }


        /// <summary>
        /// Builds a new list of cloned entries that pass every filter, and the result's Band is the
        /// band argument. allowedBands must not be null, because it is checked outside the try
        /// block; an exception inside the try drops only that item.
        /// </summary>
        public SuperClusterItems GetFiltered(List<BandPlanEmissionTypeEnum> emissionType, bool worked, bool KeepUnworkedBand, string band, bool lotw, List<string> allowedBands, string callsign, string country)
        {
            SuperClusterItems items = new SuperClusterItems();
            items.Band = band;

            foreach (SuperClusterItem item in this)
            {
                if (!allowedBands.Contains(item.Band)) { continue; }
                // The callsign filter is a case-sensitive prefix match, and the country filter is
                // a case-sensitive substring match. An empty or null filter turns the check off.
                if ((!string.IsNullOrEmpty(callsign)) && !item.Callsign.StartsWith(callsign)) { continue; }
                if ((!string.IsNullOrEmpty(country)) && !item.Country.Contains(country)) { continue; }

                try
                {
                    // UNDEFINED in emissionType acts as a wildcard that lets every emission type
                    // through.
                    if (emissionType.Contains(BandPlanEmissionTypeEnum.UNDEFINED) || emissionType.Contains(item.EmissionType)) { 
                        // With worked set, entries from a worked country are dropped, unless
                        // KeepUnworkedBand is set and the country is not yet worked on this band.
                        // For example, CountryWorked true with CountryBandWorked false is kept
                        // only when KeepUnworkedBand is true.
                        if (worked && item.CountryWorked && (!KeepUnworkedBand || item.CountryBandWorked)) { continue; }
                        if ((!string.IsNullOrEmpty(band)) && (item.Band != band)) { continue; }
                        if (lotw && !item.LotwUser) { continue; }

                        items.Add((SuperClusterItem)item.Clone());
                    }
                }
                catch { }
            }

            return items;
        }


        /// <summary>
        /// Clones each entry whose Band is in allowedBands. The result takes this list's own Band
        /// value.
        /// </summary>
        public SuperClusterItems GetFiltered(List<string> allowedBands)
        {
            SuperClusterItems filteredItems = new SuperClusterItems();
            filteredItems.Band = band;

            foreach (SuperClusterItem item in this)
            {
                try
                {
                    if (allowedBands.Contains(item.Band))
                    {
                        filteredItems.Add((SuperClusterItem)item.Clone());
                    }
                }
                catch { }
            }

            return filteredItems;
        }

        /// <summary>
        /// Get Cluster Item by callsign
        /// </summary>
        /// <param name="callsign"></param>
        /// <returns></returns>
        public SuperClusterItem GetByCallsign(string callsign)
        {
            // Returns the stored instance, not a copy, so changes to it change the list; returns
            // null when no callsign matches exactly.
            foreach (SuperClusterItem item in this)
            {
                if (item.Callsign == callsign)
                {
                    return item;
                }
            }

            return null;
        }


        /// <summary>
        /// Remove spots older than X minutes
        /// </summary>
        /// <param name="minutes"></param>
        public void RemoveObsolete(int minutes)
        {
            try
            {
                // The loop walks backwards, so RemoveAt only shifts entries that have already been
                // checked.
                for (int x = this.Count - 1; x >= 0; x--)
                {
                    // An entry is dropped when it was received before now minus the given minutes.
                    // With minutes = 30, an entry received 31 minutes ago is removed, and one
                    // received 29 minutes ago stays. With minutes = 0, every entry received before
                    // now is removed.
                    if (this[x].ReceivedDateTime < DateTime.UtcNow.AddMinutes(minutes * -1))
                    {
                        this.RemoveAt(x);
                    }
                }
            }
            catch { }
        }



        /// <summary>
        /// Copies every entry deeply. The copy's Band is left at its empty default.
        /// </summary>
        public object Clone()
        {
            try
            {

                SuperClusterItems clonedClusterItems = new SuperClusterItems();

                foreach (SuperClusterItem item in this)
                {
                    clonedClusterItems.Add((SuperClusterItem)item.Clone());
                }

                // List.Sort uses SuperClusterItem.CompareTo, which puts the newest LastQSO first.
                clonedClusterItems.Sort();

                return clonedClusterItems;
            }
            catch 
            {
                // Any failure, including the sort, gives an empty list instead of a partial one.
                return new SuperClusterItems();
            }
        }
        #endregion
    }
}
