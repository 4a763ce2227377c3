/*
 * Keeps a list of cluster spots tagged with a Band, and merges each new spot with earlier spots of
 * the same callsign, band and emission type while pruning old entries. AddToCluster carries the
 * note history of a matching spot into the new one, builds its ExtendedNote and appends it at the
 * end, so the newest spots sit at the highest indexes. The GetFiltered overloads and Clone return
 * new lists of cloned items and leave this list unchanged. GetByCallsign returns the stored item
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using GalvoTra.Common;

namespace GalvoTra.BE
{
    [Serializable]
    [CollectionDataContract(Namespace = "http//Log4OM/BE")]
    public class ClusterItems : List<ClusterItem>, ICloneable
    {
        #region Constructors

        public ClusterItems()
        {

        }

        #endregion

        #region Properties
        /// <summary>
        /// Band is a DataMember of the collection itself. Both filter overloads copy it onto their
        /// results, but Clone does not.
        /// </summary>
        private string band = string.Empty;

        [DataMember]
        public string Band
        {
            get { return this.band; }
            set { this.band = value; }
        }

        #endregion

        #region Public Methodhs

        public void AddToCluster(ClusterItem newItem, bool ungroupCluster)
        {
            try
            {

                // i counts the entries visited from the newest end. With ungroupCluster set, an
                // unmatched entry more than Constants.MaxNumberOfClusterSpot positions back is
                // removed.
                Int32 i = 0;
                // Walking backwards lets RemoveAt drop the current entry without shifting any
                // index that is still to be visited.
                for (Int32 k = (this.Count() - 1); k >= 0; k--)
                {
                    i++;
                    // A match needs Callsign, Band and EmissionType all equal to those of the new
                    // spot.
                    if (this[k].Callsign == newItem.Callsign && this[k].Band == newItem.Band && this[k].EmissionType == newItem.EmissionType)
                    {
                        // The new spot takes over the matching spot's NoteList. It then adds its
                        // own trimmed Note when that is nonempty and not already present, so
                        // repeated spots build up a list of distinct notes.
                        newItem.NoteList = this[k].NoteList;
                        if (newItem.Note.Length > 0 && !newItem.NoteList.Contains(newItem.Note.Trim()))
                        {
                            newItem.NoteList.Add(newItem.Note.Trim());
                        }

                        // When grouping (ungroupCluster false), the older match is removed so only
                        // the new spot remains for that callsign, band and emission type. When
                        // ungrouped, the older match stays beside it.
                        if (!ungroupCluster)
                        {
                            this.RemoveAt(k);
                        }
                    }
                    else
                    {
                        // Received times are compared as numbers in yyMMddHHmmss form. The cutoff
                        // of one hour before now in UTC is formatted the same way and parsed to a
                        // 12-digit integer, and any entry received earlier than that is dropped.
                        long ts = this[k].ReceivedDateTime;
                        DateTime olderDate = DateTime.UtcNow;
                        olderDate = olderDate.AddMinutes(-60d);
                        // & binds tighter than ||. An entry therefore goes when it is older than
                        // the cutoff, or when ungroupCluster is set and it lies beyond the count
                        // limit.
                        if (ts < Int64.Parse(olderDate.ToString("yyMMddHHmmss")) || i > Constants.MaxNumberOfClusterSpot & ungroupCluster)
                        {
                            this.RemoveAt(k);
                        }
                    }
                }

                i = 0;
                // This second pass walks the notes from newest to oldest. Notes beyond the 15 most
                // recent are removed, and each nonblank note among those 15 is appended to
                // ExtendedNote with " - " between them. For example, notes a, b, c give "c - b -
                // a" when ExtendedNote starts empty.
                for (Int32 k = newItem.NoteList.Count - 1; k >= 0; k--)
                {
                    i++;
                    if (i > 15)
                    {
                        newItem.NoteList.Remove(newItem.NoteList[k]);
                    }
                    else if (newItem.NoteList[k].Trim().Length > 0)
                    {
                        if (newItem.ExtendedNote.Length == 0)
                        {
                            newItem.ExtendedNote += newItem.NoteList[k];
                        }
                        else
                        {
                            newItem.ExtendedNote = newItem.ExtendedNote + " - " + newItem.NoteList[k];
                        }

                    }
                }



                // Appending last keeps the newest spot at the end, which the backward count above
                // relies on. An exception anywhere above is swallowed, and if it occurs before
                // this line the spot is not added.
                this.Add(newItem);

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Returns clones of the spots that pass every filter in turn. The band must be in
        /// allowedBands and the emission type must be listed, where UNDEFINED in the list admits
        /// all types. Then come the worked checks, then the optional band, continent and LoTW
        /// filters. An item whose checks throw is left out.
        /// </summary>
        public ClusterItems GetFiltered(List<BandPlanEmissionTypeEnum> emissionType, Boolean worked, Boolean KeepUnworkedMode, Boolean KeepUnworkedBand, Boolean UnworkedModeOnBand, String band, String continent, Boolean lotw, List<String> allowedBands, ClusterVisualization clusterVisualization)
        {
            ClusterItems clusterList = new ClusterItems();
            clusterList.Band = band;

            foreach (ClusterItem item in this)
            {
                if (allowedBands.Contains(item.Band))
                {
                    try
                    {
                        if (emissionType.Contains(BandPlanEmissionTypeEnum.UNDEFINED) || emissionType.Contains(item.EmissionType))
                        {
                            // clusterVisualization chooses which flag means "already worked or
                            // confirmed". Such a spot is skipped unless KeepUnworkedBand is set
                            // and the spot is still new on its band. It is also kept when
                            // KeepUnworkedMode is set as well and the spot is new on its mode: on
                            // its band when UnworkedModeOnBand is set, otherwise overall. Example:
                            // with the QSL view, QslConfirmed true and QslConfirmedOnBand false,
                            // KeepUnworkedBand keeps the spot.
                            if (worked && ((item.CountryWorked && clusterVisualization == ClusterVisualization.Country) ||
                                        (item.QslConfirmed && clusterVisualization == ClusterVisualization.QSL) ||
                                        (item.EqslConfirmed && clusterVisualization == ClusterVisualization.EQSL) ||
                                        (item.LotwConfirmed && clusterVisualization == ClusterVisualization.LOTW) ||
                                        ((item.LotwConfirmed || item.QslConfirmed) && clusterVisualization == ClusterVisualization.LOTW_QSL)))
                            {
                                if (KeepUnworkedBand)
                                {
                                    // Each clause is true unless the flag for the active
                                    // visualization is set, so the whole test means "not worked on
                                    // this band for that view". The empty block lets the spot fall
                                    // through to the later filters.
                                    if ((!item.CountryBandWorked || clusterVisualization != ClusterVisualization.Country) &&
                                        (!item.QslConfirmedOnBand || clusterVisualization != ClusterVisualization.QSL) &&
                                        (!item.EqslConfirmedOnBand || clusterVisualization != ClusterVisualization.EQSL) &&
                                        (!item.LotwConfirmedOnBand || clusterVisualization != ClusterVisualization.LOTW) &&
                                        ((!item.QslConfirmedOnBand && !item.LotwConfirmedOnBand) || clusterVisualization != ClusterVisualization.LOTW_QSL))
                                    {

                                    }
                                    else if (KeepUnworkedMode)
                                    {
                                        if (UnworkedModeOnBand)
                                        {
                                            if ((!item.CountryModeOnBandWorked || clusterVisualization != ClusterVisualization.Country) &&
                                                (!item.QslConfirmedModeOnBand || clusterVisualization != ClusterVisualization.QSL) &&
                                                (!item.EqslConfirmedModeOnBand || clusterVisualization != ClusterVisualization.EQSL) &&
                                                (!item.LotwConfirmedModeOnBand || clusterVisualization != ClusterVisualization.LOTW) &&
                                                ((!item.QslConfirmedModeOnBand && !item.LotwConfirmedModeOnBand) || clusterVisualization != ClusterVisualization.LOTW_QSL))
                                            { 

                                            }
                                            else
                                            {
                                                continue;
                                            }
                                        }
                                        else
                                        {
                                            if ((!item.CountryModeWorked || clusterVisualization != ClusterVisualization.Country) &&
                                                (!item.QslConfirmedOnMode || clusterVisualization != ClusterVisualization.QSL) &&
                                                (!item.EqslConfirmedOnMode || clusterVisualization != ClusterVisualization.EQSL) &&
                                                (!item.LotwConfirmedOnMode || clusterVisualization != ClusterVisualization.LOTW) &&
                                                ((!item.QslConfirmedOnMode && !item.LotwConfirmedOnMode) || clusterVisualization != ClusterVisualization.LOTW_QSL))
                                            {

                                            }
                                            else
                                            {
                                                continue;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        continue;
                                    }

                                }
                                else
                                {
                                    continue;
                                }
                            }

                            // An empty band or continent matches any value. The lotw flag
                            // restricts the result to spots whose LotwUser is true.
                            if (String.IsNullOrEmpty(band) || item.Band == band)
                            {
                                if (String.IsNullOrEmpty(continent) || item.ReporterContinent == continent)
                                {
                                    if (!lotw || item.LotwUser)
                                    {
                                        clusterList.Add((ClusterItem)item.Clone());
                                    }
                                }
                            }
                        }
                    }
                    catch { }
                }
            }

            return clusterList;
        }

        /// <summary>
        /// Filters only on allowedBands and copies this list's own Band onto the result. An item
        /// whose check or clone throws is left out.
        /// </summary>
        public ClusterItems GetFiltered(List<String> allowedBands)
        {
            ClusterItems clusterList = new ClusterItems();
            clusterList.Band = band;

            foreach (ClusterItem item in this)
            {
                try
                {
                    if (!allowedBands.Contains(item.Band))
                    {
                        continue;
                    }

                    clusterList.Add((ClusterItem)item.Clone());
                }
                catch { }
            }

            return clusterList;
        }

        /// <summary>
        /// Returns the first spot with an equal callsign, scanning from the oldest, or null when
        /// none matches. It returns the stored instance rather than a clone, so changes to it
        /// affect this list.
        /// </summary>
        public ClusterItem GetByCallsign(String callsign)
        {
            foreach (ClusterItem item in this)
            {
                if (item.Callsign == callsign)
                {
                    return item;
                }
            }
            return null;
        }

        #endregion
        #region ICloneable Members

        /// <summary>
        /// Deep-copies the items and sorts them with the default comparer, so ClusterItem's own
        /// comparison decides the order. Band is not copied, and any failure yields an empty list.
        /// </summary>
        public object Clone()
        {
            try
            {
                ClusterItems clusterList = new ClusterItems();
                foreach (ClusterItem item in this)
                {
                    clusterList.Add((ClusterItem)item.Clone());
                }
                clusterList.Sort();
                return clusterList;
            }
            catch
            {
                return new ClusterItems();
            }
        }

        #endregion

    }
}
