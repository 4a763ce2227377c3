/*
 * Keeps per-grid-square statistics of logged contacts as a list of locator entries. Each entry
 * holds bands, each band holds modes, and each mode carries a status for phone, CW and digital.
 * AddLocatorBand is the only write path: it cuts the grid to its first four characters in upper
 * case, finds or creates the locator, band and mode, and applies the card codes through
 * UpdateCWDigitalPhoneStatus. It then merges the mode status upward into the band and the locator.
 * The other methods are lookups on the same four-character key that return an empty entry, an
 * empty collection or false when nothing matches.
 */
using GalvoTra.Common;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace GalvoTra.BE
{    
    /// <summary>
    /// The data-contract namespace is part of the serialized form, so changing it stops previously
    /// stored collections from being read back.
    /// </summary>
    [CollectionDataContractAttribute(Namespace = "http//Log4OM/BE")]
    [Serializable]
    public class LocatorStatistics : List<LocatorStatistic>
    {
        /// <summary>
        /// Seeds one entry per grid string exactly as given, with no truncation or upper-casing, so
        /// these entries are only found later if the strings are already four upper-case
        /// characters.
        /// </summary>
        public LocatorStatistics(List<string> grids)
        {
            foreach (string grid in grids)
            {
                LocatorStatistic locatorStat = new LocatorStatistic();
                locatorStat.GridSquare = grid;
                this.Add(locatorStat);
            }
        }
        /// <summary>
        /// Used by GetLocatorBand to build its result, and available to serializers that need a
        /// parameterless constructor.
        /// </summary>
        public LocatorStatistics()
        {
        }

        /// <summary>
        /// Records one contact. A grid of "jn45ab" becomes the key "JN45". Band and mode names are
        /// compared exactly, case included, so "20m" and "20M" end up as separate bands here even
        /// though the band overloads of Worked treat them as the same.
        /// </summary>
        public void AddLocatorBand(string newBand, string newMode, string qslRcvd, string eqslRcvd, string lotwRcvd, string qslSent, string eqslSent, string lotwSent, string gridsquare, string dxcc, string countryName)
        {
            try
            {
                // Null, empty or short grids such as "JN4" are dropped silently, because a
                // four-character key cannot be formed from them.
                if (string.IsNullOrEmpty(gridsquare) || gridsquare.Length < 4)
                    return;
                bool found = false;
                for (int i = 0; i < this.Count; i++)
                {
                    // The key is rebuilt on each pass and compared exactly against the stored
                    // GridSquare, so the first entry with an identical key wins.
                    if (this[i].GridSquare == gridsquare.Substring(0, 4).ToUpper())
                    {
                        found = true;
                        //search in band
                        foreach (Band b in this[i].TheBands)
                        {
                            if (b.BandName == newBand)
                            {
                                //search in mode
                                foreach (Mode m in b.TheModes)
                                {
                                    if (m.RadioModeName == newMode)
                                    {
                                        // The mode keeps its own status object, and the card codes
                                        // are applied to it.
                                        // A mode may report more than one emission class, so each
                                        // check stands alone and is not an else-if.
                                        if (m.IsPhone)
                                            UpdateCWDigitalPhoneStatus(qslRcvd, eqslRcvd, lotwRcvd, qslSent, eqslSent, lotwSent, m.WorkedStatus.Phone);
                                        if (m.IsCW)
                                            UpdateCWDigitalPhoneStatus(qslRcvd, eqslRcvd, lotwRcvd, qslSent, eqslSent, lotwSent, m.WorkedStatus.Cw);
                                        if (m.IsDigital)
                                            UpdateCWDigitalPhoneStatus(qslRcvd, eqslRcvd, lotwRcvd, qslSent, eqslSent, lotwSent, m.WorkedStatus.Digital);

                                        // The change is merged mode into band, then band into
                                        // locator. The order matters because the band status must
                                        // already include this mode before it is merged into the
                                        // locator.
                                        b.WorkedStatus.Merge(m.WorkedStatus);
                                        this[i].WorkedStatus.Merge(b.WorkedStatus);
                                        //mode already exists
                                        return;
                                    }
                                }
                                //new mode
                                Mode newm = new Mode(newMode);
                                if (newm.IsPhone)
                                    UpdateCWDigitalPhoneStatus(qslRcvd, eqslRcvd, lotwRcvd, qslSent, eqslSent, lotwSent, newm.WorkedStatus.Phone);
                                if (newm.IsCW)
                                    UpdateCWDigitalPhoneStatus(qslRcvd, eqslRcvd, lotwRcvd, qslSent, eqslSent, lotwSent, newm.WorkedStatus.Cw);
                                if (newm.IsDigital)
                                    UpdateCWDigitalPhoneStatus(qslRcvd, eqslRcvd, lotwRcvd, qslSent, eqslSent, lotwSent, newm.WorkedStatus.Digital);
                                b.TheModes.Add(newm);
                                b.WorkedStatus.Merge(newm.WorkedStatus);
                                this[i].WorkedStatus.Merge(b.WorkedStatus);
                                return;
                            }
                        }
                        //new band
                        Band newb = new Band();
                        newb.BandName = newBand;
                        Mode m2 = new Mode(newMode);
                        if (m2.IsPhone)
                            UpdateCWDigitalPhoneStatus(qslRcvd, eqslRcvd, lotwRcvd, qslSent, eqslSent, lotwSent, m2.WorkedStatus.Phone);
                        if (m2.IsCW)
                            UpdateCWDigitalPhoneStatus(qslRcvd, eqslRcvd, lotwRcvd, qslSent, eqslSent, lotwSent, m2.WorkedStatus.Cw);
                        if (m2.IsDigital)
                            UpdateCWDigitalPhoneStatus(qslRcvd, eqslRcvd, lotwRcvd, qslSent, eqslSent, lotwSent, m2.WorkedStatus.Digital);
                        newb.TheModes.Add(m2);
                        this[i].TheBands.Add(newb);
                        newb.WorkedStatus.Merge(m2.WorkedStatus);
                        this[i].WorkedStatus.Merge(newb.WorkedStatus);
                        return;
                    }
                }
                if (!found)
                {
                    // Dxcc and CountryName are set only when a locator is first created. Later
                    // contacts for the same grid leave them as they are.
                    LocatorStatistic newLocator = new LocatorStatistic();
                    newLocator.GridSquare = gridsquare.Substring(0, 4).ToUpper();
                    newLocator.Dxcc = dxcc;
                    newLocator.CountryName = countryName;

                    Band newb = new Band();
                    newb.BandName = newBand;
                    Mode mode = new Mode();
                    mode.RadioModeName = newMode;
                    if (mode.IsPhone)
                        UpdateCWDigitalPhoneStatus(qslRcvd, eqslRcvd, lotwRcvd, qslSent, eqslSent, lotwSent, mode.WorkedStatus.Phone);
                    if (mode.IsCW)
                        UpdateCWDigitalPhoneStatus(qslRcvd, eqslRcvd, lotwRcvd, qslSent, eqslSent, lotwSent, mode.WorkedStatus.Cw);
                    if (mode.IsDigital)
                        UpdateCWDigitalPhoneStatus(qslRcvd, eqslRcvd, lotwRcvd, qslSent, eqslSent, lotwSent, mode.WorkedStatus.Digital);
                    newb.TheModes.Add(mode);
                    newLocator.TheBands.Add(newb);
                    newb.WorkedStatus.Merge(mode.WorkedStatus);
                    newLocator.WorkedStatus.Merge(newb.WorkedStatus);
                    // The entry joins the collection only after its band, mode and merged status
                    // are complete.
                    this.Add(newLocator);
                    return;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged with the inputs and not rethrown. A failure after a band
                // or mode has been attached but before the merge leaves that part of the tree
                // updated and the totals above it unchanged.
                LogWriter.Write("gridsquare:" + gridsquare +
                    "; band:" + newBand + "; mode:" + newMode +
                    "; qslrcvd:" + qslRcvd + "; eqslrcvd" + eqslRcvd +
                    "; lotwrcvd" + lotwRcvd + "; qslsent" + qslSent +
                    "; eqslsent" + eqslSent + "; lotwsent" + lotwSent, ex);
            }
        }

        /// <summary>
        /// For each of the six codes, picks an enum value and stores it only if it is smaller than
        /// the current value. The field therefore keeps the smallest value seen, whatever the order
        /// of the contacts. For example, a current Worked is replaced by Confirmed for code "Y"
        /// only if Confirmed &lt; Worked in the enum's declared order.
        /// </summary>
        private static void UpdateCWDigitalPhoneStatus(string qslRcvd, string eqslRcvd, string lotwRcvd, string qslSent, string eqslSent, string lotwSent, StatusItem statusItem)
        {
            // The received switches have no default, so a null or unrecognised code leaves the
            // received status unchanged. Both "N" and the empty string count as Worked.
            switch (qslRcvd)
            {
                case "V":
                    if (ReceivedStatusEnum.Verified < statusItem.QslRcvdStatus)
                        statusItem.QslRcvdStatus = ReceivedStatusEnum.Verified;
                    break;
                case "Y":
                    if (ReceivedStatusEnum.Confirmed < statusItem.QslRcvdStatus)
                        statusItem.QslRcvdStatus = ReceivedStatusEnum.Confirmed;
                    break;
                case "R":
                    if (ReceivedStatusEnum.Requested < statusItem.QslRcvdStatus)
                        statusItem.QslRcvdStatus = ReceivedStatusEnum.Requested;
                    break;
                case "N":
                case "":
                    if (ReceivedStatusEnum.Worked < statusItem.QslRcvdStatus)
                        statusItem.QslRcvdStatus = ReceivedStatusEnum.Worked;
                    break;
                case "I":
                    if (ReceivedStatusEnum.Invalid < statusItem.QslRcvdStatus)
                        statusItem.QslRcvdStatus = ReceivedStatusEnum.Invalid;
                    break;
            }

            // The eQSL received mapping is the same as the paper one: "V" maps to Verified and "Y"
            // to Confirmed.
            switch (eqslRcvd)
            {
                case "V":
                    if (ReceivedStatusEnum.Verified < statusItem.EqslRcvdStatus)
                        statusItem.EqslRcvdStatus = ReceivedStatusEnum.Verified;
                    break;
                case "Y":
                    if (ReceivedStatusEnum.Confirmed < statusItem.EqslRcvdStatus)
                        statusItem.EqslRcvdStatus = ReceivedStatusEnum.Confirmed;
                    break;
                case "R":
                    if (ReceivedStatusEnum.Requested < statusItem.EqslRcvdStatus)
                        statusItem.EqslRcvdStatus = ReceivedStatusEnum.Requested;
                    break;
                case "N":
                case "":
                    if (ReceivedStatusEnum.Worked < statusItem.EqslRcvdStatus)
                        statusItem.EqslRcvdStatus = ReceivedStatusEnum.Worked;
                    break;
                case "I":
                    if (ReceivedStatusEnum.Invalid < statusItem.EqslRcvdStatus)
                        statusItem.EqslRcvdStatus = ReceivedStatusEnum.Invalid;
                    break;
            }
            switch (lotwRcvd)
            {
                // For LotW, "Y" maps to Verified just like "V", whereas for the paper and eQSL
                // fields "Y" maps to Confirmed.
                case "Y":
                    if (ReceivedStatusEnum.Verified < statusItem.LotwRcvdStatus)
                        statusItem.LotwRcvdStatus = ReceivedStatusEnum.Verified;
                    break;
                case "V":
                    if (ReceivedStatusEnum.Verified < statusItem.LotwRcvdStatus)
                        statusItem.LotwRcvdStatus = ReceivedStatusEnum.Verified;
                    break;
                case "R":
                    if (ReceivedStatusEnum.Requested < statusItem.LotwRcvdStatus)
                        statusItem.LotwRcvdStatus = ReceivedStatusEnum.Requested;
                    break;
                case "N":
                case "":
                    if (ReceivedStatusEnum.Worked < statusItem.LotwRcvdStatus)
                        statusItem.LotwRcvdStatus = ReceivedStatusEnum.Worked;
                    break;
                case "I":
                    if (ReceivedStatusEnum.Invalid < statusItem.LotwRcvdStatus)
                        statusItem.LotwRcvdStatus = ReceivedStatusEnum.Invalid;
                    break;
            }

            // The sent switches do have a default, so any other code, including null and the empty
            // string, offers Undefined as the candidate value.
            switch (qslSent)
            {
                case "Y":
                    if (SentStatusEnum.Sent < statusItem.QslSentStatus)
                        statusItem.QslSentStatus = SentStatusEnum.Sent;
                    break;
                case "Q":
                    if (SentStatusEnum.Queued < statusItem.QslSentStatus)
                        statusItem.QslSentStatus = SentStatusEnum.Queued;
                    break;
                case "R":
                    if (SentStatusEnum.Requested < statusItem.QslSentStatus)
                        statusItem.QslSentStatus = SentStatusEnum.Requested;
                    break;
                case "N":
                    if (SentStatusEnum.NotSent < statusItem.QslSentStatus)
                        statusItem.QslSentStatus = SentStatusEnum.NotSent;
                    break;
                default:
                    if (SentStatusEnum.Undefined < statusItem.QslSentStatus)
                        statusItem.QslSentStatus = SentStatusEnum.Undefined;
                    break;
            }

            // The eQSL sent field follows the same code-to-value mapping and the same
            // keep-the-smaller rule as the paper field above.
            switch (eqslSent)
            {
                case "Y":
                    if (SentStatusEnum.Sent < statusItem.EqslSentStatus)
                        statusItem.EqslSentStatus = SentStatusEnum.Sent;
                    break;
                case "Q":
                    if (SentStatusEnum.Queued < statusItem.EqslSentStatus)
                        statusItem.EqslSentStatus = SentStatusEnum.Queued;
                    break;
                case "R":
                    if (SentStatusEnum.Requested < statusItem.EqslSentStatus)
                        statusItem.EqslSentStatus = SentStatusEnum.Requested;
                    break;
                case "N":
                    if (SentStatusEnum.NotSent < statusItem.EqslSentStatus)
                        statusItem.EqslSentStatus = SentStatusEnum.NotSent;
                    break;
                default:
                    if (SentStatusEnum.Undefined < statusItem.EqslSentStatus)
                        statusItem.EqslSentStatus = SentStatusEnum.Undefined;
                    break;
            }

            // The LotW sent field uses the same mapping as the other two sent fields, with no
            // LotW-specific treatment of "Y".
            switch (lotwSent)
            {
                case "Y":
                    if (SentStatusEnum.Sent < statusItem.LotwSentStatus)
                        statusItem.LotwSentStatus = SentStatusEnum.Sent;
                    break;
                case "Q":
                    if (SentStatusEnum.Queued < statusItem.LotwSentStatus)
                        statusItem.LotwSentStatus = SentStatusEnum.Queued;
                    break;
                case "R":
                    if (SentStatusEnum.Requested < statusItem.LotwSentStatus)
                        statusItem.LotwSentStatus = SentStatusEnum.Requested;
                    break;
                case "N":
                    if (SentStatusEnum.NotSent < statusItem.LotwSentStatus)
                        statusItem.LotwSentStatus = SentStatusEnum.NotSent;
                    break;
                default:
                    if (SentStatusEnum.Undefined < statusItem.LotwSentStatus)
                        statusItem.LotwSentStatus = SentStatusEnum.Undefined;
                    break;
            }
        }

        /// <summary>
        /// Returns the matching entry, or a fresh empty LocatorStatistic when the input is too
        /// short or the grid is unknown. It never returns null, so a miss cannot be told apart by a
        /// null check.
        /// </summary>
        public LocatorStatistic GetLocator(string locator)
        {
            if (string.IsNullOrEmpty(locator) || locator.Length < 4)
                return new LocatorStatistic();
            foreach (LocatorStatistic l in this)
            {
                if (l.GridSquare == locator.Substring(0, 4).ToUpper())
                {
                    return l;
                }
            }
            return new LocatorStatistic();
        }

        /// <summary>
        /// Builds a new collection holding the entries whose band, as found by TheBands.GetBand,
        /// reports Worked. The entries themselves are not rebuilt.
        /// </summary>
        public LocatorStatistics GetLocatorBand(string band)
        {
            LocatorStatistics retVal = new LocatorStatistics();
            foreach (LocatorStatistic l in this)
            {
                if (l.TheBands.GetBand(band).Worked)
                {
                    retVal.Add(l);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns the locator's own Worked flag. Short or missing input and unknown grids give
        /// false.
        /// </summary>
        public bool Worked(string locator)
        {
            if (string.IsNullOrEmpty(locator) || locator.Length < 4)
                return false;
            foreach (LocatorStatistic l in this)
            {
                if (l.GridSquare == locator.Substring(0, 4).ToUpper())
                {
                    return l.Worked;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true as soon as the locator has a band with this name, compared
        /// case-insensitively, whatever that band's status is. The band argument must not be null
        /// once a locator matches, since ToUpper is called on it.
        /// </summary>
        public bool Worked(string locator, string band)
        {
            if (string.IsNullOrEmpty(locator) || locator.Length < 4)
                return false;
            foreach (LocatorStatistic l in this)
            {
                if (l.GridSquare == locator.Substring(0, 4).ToUpper())
                {
                    foreach (Band b in l.TheBands)
                    {
                        if (b.BandName.ToUpper() == band.ToUpper())
                        {
                            return true;
                        }
                    }
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the locator-level merged status for the chosen emission type. Any enum value other
        /// than CW, DIGITAL or PHONE gives false even when the grid exists.
        /// </summary>
        public bool Worked(string locator, BandPlanEmissionTypeEnum mode)
        {
            if (string.IsNullOrEmpty(locator) || locator.Length < 4)
                return false;
            foreach (LocatorStatistic l in this)
            {
                if (l.GridSquare == locator.Substring(0, 4).ToUpper())
                {
                    switch (mode)
                    {
                        case BandPlanEmissionTypeEnum.CW:
                            if (l.WorkedStatus.Cw.Worked)
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        case BandPlanEmissionTypeEnum.DIGITAL:
                            if (l.WorkedStatus.Digital.Worked)
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        case BandPlanEmissionTypeEnum.PHONE:
                            if (l.WorkedStatus.Phone.Worked)
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        default:
                            return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The out flag is set to false first because it must be assigned on every path. It then
        /// takes the locator's Worked value whenever the grid is found, even if the band is not.
        /// </summary>
        public bool Worked(string locator, string band, out bool locatorWorked)
        {
            locatorWorked = false;
            if (string.IsNullOrEmpty(locator) || locator.Length < 4)
                return false;

            foreach (LocatorStatistic l in this)
            {
                if (l.GridSquare == locator.Substring(0, 4).ToUpper())
                {
                    locatorWorked = l.Worked;
                    foreach (Band b in l.TheBands)
                    {
                        if (b.BandName.ToUpper() == band.ToUpper())
                        {
                            return true;
                        }
                    }
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Counts the entries whose Worked is true. Entries seeded by the list constructor count
        /// only if their own Worked reports true.
        /// </summary>
        public int GetWorkedCount()
        {
            int retVal = 0;
            foreach (LocatorStatistic l in this)
            {
                if (l.Worked)
                {
                    retVal += 1;
                }
            }
            return retVal;
        }
    }
}
