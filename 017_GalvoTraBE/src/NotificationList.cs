/*
 * Holds an ordered list of spot notification rules plus one email target, and decides whether an
 * incoming cluster spot should raise an alert. FireNotification tries the rules in list order and
 * puts each enabled one through a chain of filters: spot fields, SCL and LoTW, an optional IOTA
 * stage, the spotter, the spot's worked or confirmed state, and note regexes. The first rule that
 * passes every filter supplies the alert flags and a cloned copy of itself. The lookup, edit and
 * remove methods match rules by AlertId, and an edit re-adds the rule at the end, which lowers its
 * priority.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    /// <summary>
    /// Spot Notifications container
    /// </summary>
    [Serializable()]
    [DataContract(Namespace = "http//Log4OM/BE")]
    public class NotificationList : List<SpotNotification>, ICloneable
    {
        #region Members

        /// <summary>
        /// Email target kept beside the rules; it is serialized through EmailList and carried over
        /// by Clone.
        /// </summary>
        private string emailList = string.Empty;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new instance of the NotificationList class.
        /// </summary>
        public NotificationList() { }

        #endregion

        #region Properties

        /// <summary>
        /// Email Notification Target
        /// </summary>
        [DataMember()]
        public string EmailList
        {
            get { return this.emailList; }
            set { this.emailList = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Checks if a spot needs to be alerted.
        /// </summary>
        /// <param name="ci">
        /// Cluster received from the cluster to check agains the conditiones in the
        /// notifications
        /// </param>
        /// <param name="audible">
        /// State of the audio alert for the furst conditions set that matches.
        /// </param>
        /// <param name="email">
        /// State of the email alert for the furst conditions set that matches.
        /// </param>
        /// <param name="push">
        /// State of the push alert for the first conditions set that matches.
        /// </param>
        /// <param name="spotNotification">
        /// Condition set that matched.
        /// </param>
        /// <param name="scl">Scl passed by reference to avoid heavy load</param>
        /// <param name="iotaStatistics">IOTA statistics used by the IOTA conditions.</param>
        /// <returns>
        /// A value indicating whether the spot has to be alerted for at lease one of the 
        /// possible sources.
        /// First one that matches is used.
        /// </returns>
        public bool FireNotification(ClusterItem ci, out bool audible, out bool email, out bool push, out SpotNotification spotNotification, Scl scl, IotaStatistics iotaStatistics)
        {
            // The catch below only resets the outputs and rethrows, so any exception raised by a
            // lookup or filter still reaches the caller.
            try
            {
                // List order is priority order: the method returns on the first rule that passes,
                // so later rules are never looked at for that spot.
                foreach (SpotNotification sn in this)
                {
                    if (sn.Enabled)
                    {
                        // Contains is a substring test, so a rule for "K1" also matches a spot for
                        // "AK1XY"; an empty rule value matches any callsign.
                        if (string.IsNullOrEmpty(sn.DxCallsign) || ci.Callsign.Contains(sn.DxCallsign))
                        {
                            // A null or empty band list means "any band"; otherwise the spot's
                            // band must be one of the listed values.
                            if (sn.DxBandList==null || sn.DxBandList.Count == 0 || sn.DxBandList.Contains(ci.Band))
                            {
                                // The continent test is also a substring test on the spot's
                                // continent, with an empty rule value matching all.
                                if (string.IsNullOrEmpty(sn.DxContinent) || ci.Continent.Contains(sn.DxContinent))
                                {
                                    // An empty DXCC list accepts every entity; otherwise the
                                    // spot's DXCC must be in the list.
                                    if (sn.DxDxccList.Count == 0 || sn.DxDxccList.Contains(ci.Dxcc))
                                    {
                                        // As with bands, a null or empty mode list accepts every
                                        // emission type.
                                        if (sn.ModeList == null || sn.ModeList.Count == 0 || sn.ModeList.Contains(ci.EmissionType))
                                        {
                                            // The SCL lookup runs for every rule that gets this
                                            // far, even when the rule has neither the Scl nor the
                                            // Iota flag. It is keyed on the spot's callsign.
                                            SCLItems items = scl.GetActualByCallsign(ci.Callsign);
                                            // A rule with the Scl flag needs at least one SCL
                                            // entry for the spot's callsign; rules without it pass
                                            // whatever the lookup returns.
                                            if (!sn.Scl || items.Count != 0)
                                            {
                                                // A rule with the Lotw flag only accepts spots whose
                                                // callsign is marked as a LoTW user.
                                                if(!sn.Lotw || ci.LotwUser)
                                                {
                                                    // isIota stays false for rules without the Iota
                                                    // flag, so those rules skip the whole IOTA stage
                                                    // below.
                                                    bool isIota = false;
                                                    // Fast path: the spot itself already says it is an
                                                    // IOTA spot.
                                                    if (sn.Iota && ci.Iota)
                                                    {
                                                        isIota = true;
                                                    }
                                                    // When the rule wants IOTA but the spot does not
                                                    // carry the mark, the SCL entries fetched above are
                                                    // used as a second source.
                                                    if(sn.Iota && !ci.Iota && !isIota)
                                                    {
                                                        //search by SCL
                                                        foreach (SCLItem item in items)
                                                        {
                                                            // Any SCL entry with a non-empty Iota value is
                                                            // enough to treat the spot as an IOTA spot.
                                                            if (!string.IsNullOrEmpty(item.Iota))
                                                            {
                                                                isIota = true;
                                                                break;
                                                            }
                                                        }
                                                        // If neither the spot nor any SCL entry gives an
                                                        // IOTA, this rule fails and the loop moves on to the
                                                        // next rule.
                                                        if (!isIota)
                                                        {
                                                            // Inside the foreach, continue ends the current rule
                                                            // and starts on the next one; no outputs are set
                                                            // here.
                                                            continue;
                                                        }
                                                    }
                                                    // Only rules with the Iota flag get here with isIota
                                                    // true, whether through the spot's own mark or
                                                    // through the SCL search.
                                                    if (isIota)
                                                    {
                                                        // The statistics lookup is keyed on the spot's
                                                        // IotaName, even when the IOTA was found through the
                                                        // SCL entries.
                                                        IotaStatistic iota = iotaStatistics.GetIotaStatistic(ci.IotaName);
                                                        // A statistic with an empty Iota means the reference
                                                        // is unknown to the statistics, and the rule is
                                                        // skipped.
                                                        if (string.IsNullOrEmpty(iota.Iota))
                                                        {
                                                            continue;
                                                        }
                                                        // Each "New" flag on the rule rejects the spot once
                                                        // its scope is already covered: NewOne checks the
                                                        // reference as a whole, NewBand the band, NewMode
                                                        // the mode, and NewBandOnMode the band and mode
                                                        // together. Example: a rule with only IotaNewBand
                                                        // and filter type LOTW skips the spot when the
                                                        // spot's band is already LoTW-confirmed for that
                                                        // IOTA. A rule with no IOTA "New" flags passes this
                                                        // stage.
                                                        switch (sn.IotaFilterType)
                                                        {
                                                            // Country means "worked" here: having worked the
                                                            // IOTA at all, on the band or in the mode counts as
                                                            // already covered.
                                                            case ClusterVisualization.Country:
                                                                if (((sn.IotaNewOne && iota.WorkedStatus.Worked) ||
                                                                (sn.IotaNewBand && iota.BandWorked(ci.Band)) ||
                                                                (sn.IotaNewMode && iota.ModeWorked(ci.EmissionType)) ||
                                                                (sn.IotaNewBandOnMode && iota.GetBand(ci.Band).EmissionTypeWorked(ci.EmissionType))))
                                                                {
                                                                    continue;
                                                                }
                                                                // A break inside a switch only leaves the switch;
                                                                // the rule goes on to the spotter filters below.
                                                                break;
                                                            // The EQSL, LOTW and QSL cases share one shape and
                                                            // differ only in which confirmation flag they read.
                                                            case ClusterVisualization.EQSL:
                                                                if (((sn.IotaNewOne && iota.WorkedStatus.EqslConfirmed) ||
                                                                (sn.IotaNewBand && iota.TheBands.GetBand(ci.Band).WorkedStatus.EqslConfirmed) ||
                                                                (sn.IotaNewMode && iota.GetModes(ci.EmissionType).WorkedStatus.EqslConfirmed) ||
                                                                (sn.IotaNewBandOnMode && iota.TheBands.GetBand(ci.Band).GetModes(ci.EmissionType).WorkedStatus.EqslConfirmed)))
                                                                {
                                                                    continue;
                                                                }
                                                                break;
                                                            case ClusterVisualization.LOTW:
                                                                if (((sn.IotaNewOne && iota.WorkedStatus.LotwConfirmed) ||
                                                                (sn.IotaNewBand && iota.TheBands.GetBand(ci.Band).WorkedStatus.LotwConfirmed) ||
                                                                (sn.IotaNewMode && iota.GetModes(ci.EmissionType).WorkedStatus.LotwConfirmed) ||
                                                                (sn.IotaNewBandOnMode && iota.TheBands.GetBand(ci.Band).GetModes(ci.EmissionType).WorkedStatus.LotwConfirmed)))
                                                                {
                                                                    continue;
                                                                }
                                                                break;
                                                            case ClusterVisualization.QSL:
                                                                if (((sn.IotaNewOne && iota.WorkedStatus.QslConfirmed) ||
                                                                (sn.IotaNewBand && iota.TheBands.GetBand(ci.Band).WorkedStatus.QslConfirmed) ||
                                                                (sn.IotaNewMode && iota.GetModes(ci.EmissionType).WorkedStatus.QslConfirmed) ||
                                                                (sn.IotaNewBandOnMode && iota.TheBands.GetBand(ci.Band).GetModes(ci.EmissionType).WorkedStatus.QslConfirmed)))
                                                                {
                                                                    continue;
                                                                }
                                                                break;
                                                            // LOTW_QSL treats either a LoTW or a paper QSL
                                                            // confirmation as covered, so it rejects at least as
                                                            // often as LOTW or QSL alone.
                                                            case ClusterVisualization.LOTW_QSL:
                                                                if (((sn.IotaNewOne && (iota.WorkedStatus.LotwConfirmed || iota.WorkedStatus.QslConfirmed)) ||
                                                                (sn.IotaNewBand && (iota.TheBands.GetBand(ci.Band).WorkedStatus.QslConfirmed || iota.TheBands.GetBand(ci.Band).WorkedStatus.LotwConfirmed)) ||
                                                                (sn.IotaNewMode && (iota.GetModes(ci.EmissionType).WorkedStatus.QslConfirmed || iota.GetModes(ci.EmissionType).WorkedStatus.LotwConfirmed)) ||
                                                                (sn.IotaNewBandOnMode && (iota.TheBands.GetBand(ci.Band).GetModes(ci.EmissionType).WorkedStatus.QslConfirmed || iota.TheBands.GetBand(ci.Band).GetModes(ci.EmissionType).WorkedStatus.LotwConfirmed))))
                                                                {
                                                                    continue;
                                                                }
                                                                break;
                                                        }
                                                    }
                                                    // The spotter callsign is matched as a substring of
                                                    // the reporter, and an empty rule value accepts
                                                    // every reporter.
                                                    if (string.IsNullOrEmpty(sn.SpotterCallsign) || ci.Reporter.Contains(sn.SpotterCallsign))
                                                    {
                                                        // Unlike the DX continent above, the spotter
                                                        // continent must match exactly.
                                                        if (string.IsNullOrEmpty(sn.SpotterContinent) || ci.ReporterContinent == sn.SpotterContinent)
                                                        {
                                                            // Second "New" stage, read from flags already set on
                                                            // the spot rather than from IOTA statistics. A
                                                            // FilterType that none of the cases name adds no
                                                            // check here.
                                                            switch (sn.FilterType)
                                                            {
                                                                case ClusterVisualization.Country:
                                                                    // Example: a rule with NewBand and filter type
                                                                    // Country skips a spot whose country has already
                                                                    // been worked on that band, even when the country
                                                                    // itself is still new.
                                                                    if ((sn.NewOne && ci.CountryWorked) ||
                                                                        (sn.NewBand && ci.CountryBandWorked) ||
                                                                        (sn.NewMode && ci.CountryModeWorked))
                                                                    {
                                                                        continue;
                                                                    }
                                                                    // Kept as a separate test, but it has the same
                                                                    // effect as one more OR term in the condition above.
                                                                    if (sn.NewBandOnMode && ci.CountryModeOnBandWorked)
                                                                    {
                                                                        continue;
                                                                    }
                                                                    break;
                                                                case ClusterVisualization.EQSL:
                                                                    if ((sn.NewOne && ci.EqslConfirmed) ||
                                                                        (sn.NewBand && ci.EqslConfirmedOnBand) ||
                                                                        (sn.NewMode && ci.EqslConfirmedOnMode))
                                                                    {
                                                                        continue;
                                                                    }
                                                                    if (sn.NewBandOnMode && ci.EqslConfirmedModeOnBand)
                                                                    {
                                                                        continue;
                                                                    }
                                                                    break;
                                                                case ClusterVisualization.LOTW:
                                                                    if ((sn.NewOne && ci.LotwConfirmed) ||
                                                                        (sn.NewBand && ci.LotwConfirmedOnBand) ||
                                                                        (sn.NewMode && ci.LotwConfirmedOnMode))
                                                                    {
                                                                        continue;
                                                                    }
                                                                    if (sn.NewBandOnMode && ci.LotwConfirmedModeOnBand)
                                                                    {
                                                                        continue;
                                                                    }
                                                                    break;
                                                                case ClusterVisualization.QSL:
                                                                    if ((sn.NewOne && ci.QslConfirmed) ||
                                                                        (sn.NewBand &&  ci.QslConfirmedOnBand) ||
                                                                        (sn.NewMode && ci.QslConfirmedOnMode))
                                                                    {
                                                                        continue;
                                                                    }
                                                                    if (sn.NewBandOnMode && ci.QslConfirmedModeOnBand)
                                                                    {
                                                                        continue;
                                                                    }
                                                                    break;
                                                                // Either LoTW or paper QSL confirmation rejects the
                                                                // spot, matching the IOTA LOTW_QSL case above.
                                                                case ClusterVisualization.LOTW_QSL:
                                                                    if ((sn.NewOne && (ci.LotwConfirmed || ci.QslConfirmed)) ||
                                                                        (sn.NewBand && (ci.LotwConfirmedOnBand || ci.QslConfirmedOnBand)) ||
                                                                        (sn.NewMode && (ci.LotwConfirmedOnMode || ci.QslConfirmedOnMode)) ||
                                                                        (sn.NewBandOnMode && (ci.LotwConfirmedModeOnBand || ci.QslConfirmedModeOnBand))
                                                                        )
                                                                    {
                                                                        continue;
                                                                    }
                                                                    break;
                                                            }
                                                            // Last filter: a rule with no regex filters accepts
                                                            // any note; otherwise MatchRule must accept the
                                                            // spot's note, or the loop goes on to the next rule.
                                                            if (sn.RegexpFilters.Count == 0 || sn.RegexpFilters.MatchRule(ci.Note))
                                                            {
                                                                audible = sn.AudioAlert;
                                                                email = sn.EmailAlert;
                                                                push = sn.PushAlert;
                                                                // The caller gets a clone, so changing the returned
                                                                // rule does not change the one held in this list.
                                                                spotNotification = (SpotNotification)sn.Clone();
                                                                return true;
                                                            }
                                                        }
                                                    }
                                                }                                                   
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                // The outputs are set to the same defaults as the no-match path, and the original
                // exception is then rethrown unchanged.
                audible = false;
                email = false;
                push = false;
                spotNotification = new SpotNotification();
                throw;
            }
            // No rule matched: all flags are false and the rule output is a new, empty
            // SpotNotification rather than null.
            audible = false;
            email = false;
            push = false;
            spotNotification = new SpotNotification();
            return false;
        }

        /// <summary>
        /// Checks if a notification Id already exists in the list.
        /// </summary>
        /// <param name="alertId">Alert Id to find in the list</param>
        /// <returns></returns>
        public bool NotificationExists(Guid alertId)
        {
            
            // Linear search by AlertId; returns false on an empty list.
            foreach (SpotNotification sn in this)
            {
                if (sn.AlertId == alertId)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Works as an upsert: the rule with the same AlertId, if any, is removed and the new one
        /// is appended at the end. Because FireNotification stops at the first match, an edited
        /// rule moves to the lowest priority; with no match it is simply added.
        /// </summary>
        public void EditNotification(SpotNotification newNotification)
        {
            foreach (SpotNotification sn in this)
            {
                if (sn.AlertId == newNotification.AlertId)
                {
                    // Removing during a foreach invalidates the enumerator, so the break right
                    // after the removal is required; only the first rule with that AlertId is
                    // replaced.
                    this.Remove(sn);
                    break;
                }
            }
            // The new rule is added whether or not an old one was found.
            this.Add(newNotification);
        }

        /// <summary>
        /// Removes an alert notification from the list.
        /// </summary>
        /// <param name="alertId">Alert Id to remove from the list</param>
        public void RemoveNotification(Guid alertId)
        {
            // Does nothing when no rule has the given AlertId; only the first match is removed.
            foreach (SpotNotification sn in this)
            {
                if (sn.AlertId == alertId)
                {
                    // The break that follows is needed because the list was changed while it was
                    // being enumerated.
                    this.Remove(sn);
                    break;
                }
            }
        }

        /// <summary>
        /// The copy is shallow, so it shares the same SpotNotification objects as this
        /// list.
        /// </summary>
        public object Clone()
        {
            NotificationList copy = new NotificationList();
            // AddRange keeps the order, so the copy gives rules the same priority as this list.
            copy.AddRange(this);
            // The email target is copied along with the rules.
            copy.EmailList = this.emailList;
            return copy;
        }

        #endregion
    }


}
