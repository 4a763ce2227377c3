/*
 * Keeps per-key award progress as a list of statistics, where each statistic holds bands, each
 * band holds modes, and QSL status is kept at the mode, band and key level. The constructor seeds
 * entries from a key-to-description dictionary. AddKeyBand then records one contact per call: it
 * finds or creates the key, band and mode, writes the confirmation codes into the mode's phone, CW
 * or digital status through UpdateStatus, and merges that status upward into the band and then the
 * key. Keys are stored upper-cased and trimmed, so lookups that skip this normalization (GetKey
 * and the one-argument Worked) need keys already in that form. The Worked overloads and
 * GetWorkedCount read the result back.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Collections.Generic;
using GalvoTra.Common;

namespace GalvoTra.BE
{
    /// <summary>
    /// The class declares no fields of its own, so its whole serialized state is the list of
    /// statistics.
    /// </summary>
    [Serializable]
    [CollectionDataContract(Namespace = "http//Log4OM/BE")]
    public class AwardStatistics : List<AwardStatistic>
    {

        /// <summary>
        /// Keys are upper-cased and trimmed but not de-duplicated. For example, " ab" and "AB" both
        /// become "AB" and give two entries, and every key lookup below only ever reaches the first
        /// of them.
        /// </summary>
        public AwardStatistics(Dictionary<string, string> keys)
        {
            foreach (KeyValuePair<string, string> stat in keys)
            {
                AwardStatistic newItem = new AwardStatistic();
                newItem.Key = stat.Key.ToUpper().Trim();
                newItem.Description = stat.Value;
                this.Add(newItem);

            }
        }
        /// <summary>
        /// Walks key, then band, then mode, and stops at the first level that has no match. It
        /// creates the missing levels from there down, updates the mode's status, and merges mode
        /// into band and band into key. Every path that finds the key returns early, so the append
        /// at the end runs only for a key not yet in the list.
        /// </summary>
        public void AddKeyBand(string newBand, string newMode, string qslRcvd, string eqslRcvd, string lotwRcvd, string qslSent, string eqslSent, string lotwSent, string key, SubmissionStatusEnum qslSubmissionStatus, Dictionary<string,string> keyList = null)
        {
            try
            {
                bool keyFound = false;
                // The normalized key is also what gets compared, checked in keyList and logged on
                // failure. A null key throws here, the exception is caught below, and nothing is
                // added.
                key = key.ToUpper().Trim();
                for (int i = 0; i < this.Count; i++)
                {

                    // Only the first statistic with this key is updated, because each branch
                    // inside returns.
                    if (this[i].Key == key)
                    {
                        // Valid is set only for a key that already exists. Unless keyList was
                        // built with a case-insensitive comparer, it must hold the upper-cased
                        // trimmed form: an entry "ab" never marks key "AB" valid.
                        if (keyList != null && keyList.ContainsKey(key))
                        {
                            this[i].Valid = true;
                        }
                        foreach (Band band in this[i].TheBands)
                        {
                            // Band names are compared exactly, so "20m" and "20M" become two
                            // separate bands, while Worked(key, band) below treats them as the
                            // same.
                            if (band.BandName == newBand)
                            {
                                foreach (Mode mode in band.TheModes)
                                {
                                    if (mode.RadioModeName == newMode)
                                    {
                                        // The three flags are tested separately, so a mode with
                                        // more than one flag set gets each of those status groups
                                        // updated. A mode with none set keeps its status unchanged
                                        // but is still merged upward.
                                        if (mode.IsPhone)
                                            UpdateStatus(qslRcvd, eqslRcvd, lotwRcvd, qslSent, eqslSent, lotwSent, qslSubmissionStatus, mode.WorkedStatus.Phone);
                                        if (mode.IsCW)
                                            UpdateStatus(qslRcvd, eqslRcvd, lotwRcvd, qslSent, eqslSent, lotwSent, qslSubmissionStatus, mode.WorkedStatus.Cw);
                                        if (mode.IsDigital)
                                            UpdateStatus(qslRcvd, eqslRcvd, lotwRcvd, qslSent, eqslSent, lotwSent, qslSubmissionStatus, mode.WorkedStatus.Digital);
                                        // Merging runs mode into band, then band into key, so the
                                        // key picks up the band's accumulated status and not only
                                        // this mode's.
                                        band.WorkedStatus.Merge(mode.WorkedStatus);
                                        this[i].WorkedStatus.Merge(band.WorkedStatus);
                                        return;
                                    }
                                }
                                // The band exists but has no mode with this name, so a mode is
                                // built from the name and added to the band.
                                Mode newModeStatus = new Mode(newMode);
                                if (newModeStatus.IsPhone)
                                    UpdateStatus(qslRcvd, eqslRcvd, lotwRcvd, qslSent, eqslSent, lotwSent, qslSubmissionStatus, newModeStatus.WorkedStatus.Phone);
                                if (newModeStatus.IsCW)
                                    UpdateStatus(qslRcvd, eqslRcvd, lotwRcvd, qslSent, eqslSent, lotwSent, qslSubmissionStatus, newModeStatus.WorkedStatus.Cw);
                                if (newModeStatus.IsDigital)
                                    UpdateStatus(qslRcvd, eqslRcvd, lotwRcvd, qslSent, eqslSent, lotwSent, qslSubmissionStatus, newModeStatus.WorkedStatus.Digital);
                                band.TheModes.Add(newModeStatus);
                                band.WorkedStatus.Merge(newModeStatus.WorkedStatus);
                                this[i].WorkedStatus.Merge(band.WorkedStatus);
                                return;
                            }
                        }
                        // The key exists but has no band with this name, so a band with a single
                        // mode is built and attached to the key.
                        Band newBandStatus = new Band();
                        newBandStatus.BandName = newBand;
                        Mode tempMode = new Mode(newMode);
                        if (tempMode.IsPhone)
                            UpdateStatus(qslRcvd, eqslRcvd, lotwRcvd, qslSent, eqslSent, lotwSent, qslSubmissionStatus, tempMode.WorkedStatus.Phone);
                        if (tempMode.IsCW)
                            UpdateStatus(qslRcvd, eqslRcvd, lotwRcvd, qslSent, eqslSent, lotwSent, qslSubmissionStatus, tempMode.WorkedStatus.Cw);
                        if (tempMode.IsDigital)
                            UpdateStatus(qslRcvd, eqslRcvd, lotwRcvd, qslSent, eqslSent, lotwSent, qslSubmissionStatus, tempMode.WorkedStatus.Digital);
                        newBandStatus.TheModes.Add(tempMode);
                        this[i].TheBands.Add(newBandStatus);
                        newBandStatus.WorkedStatus.Merge(tempMode.WorkedStatus);
                        this[i].WorkedStatus.Merge(newBandStatus.WorkedStatus);
                        return;
                    }

                }
                // keyFound is never set to true. Reaching this point means the loop found no
                // match, because every match returns.
                if (!keyFound)
                {
                    AwardStatistic newStat = new AwardStatistic();
                    newStat.Key = key;
                    // A key created here gets the description "Worked" and, unlike a seeded key,
                    // never has Valid set, even when keyList contains it.
                    newStat.Description = "Worked";
                    Band thisBand = new Band();
                    thisBand.BandName = newBand;
                    // This path sets the mode name through the property, while the other two
                    // creation paths pass it to the Mode constructor.
                    Mode thisMode = new Mode();
                    thisMode.RadioModeName = newMode;
                    if (thisMode.IsPhone)
                        UpdateStatus(qslRcvd, eqslRcvd, lotwRcvd, qslSent, eqslSent, lotwSent, qslSubmissionStatus, thisMode.WorkedStatus.Phone);
                    if (thisMode.IsCW)
                        UpdateStatus(qslRcvd, eqslRcvd, lotwRcvd, qslSent, eqslSent, lotwSent, qslSubmissionStatus, thisMode.WorkedStatus.Cw);
                    if (thisMode.IsDigital)
                        UpdateStatus(qslRcvd, eqslRcvd, lotwRcvd, qslSent, eqslSent, lotwSent, qslSubmissionStatus, thisMode.WorkedStatus.Digital);
                    thisBand.TheModes.Add(thisMode);
                    newStat.TheBands.Add(thisBand);
                    thisBand.WorkedStatus.Merge(thisMode.WorkedStatus);
                    newStat.WorkedStatus.Merge(thisBand.WorkedStatus);
                    this.Add(newStat);
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed. Steps done before it stay in place; for
                // example, a mode already added to its band remains even if a later merge throws.
                LogWriter.Write("Adding Band: " + newBand + " Mode: " + newMode + " QslRcvd " + qslRcvd + " eqslRcvd: " + eqslRcvd + " lotwRcvd: " + lotwRcvd + " qslSent: " + qslSent + " eqslSent: " + eqslSent + " lotwSent: " + lotwSent + " Key: " + key + " SubmissionStatus: " + qslSubmissionStatus.ToString(), ex);
            }
        }
        /// <summary>
        /// Each of the six fields only ever moves to a smaller enum value than the one it holds, so
        /// over repeated calls it keeps the smallest value seen. Which confirmation wins therefore
        /// rests entirely on the enums' declared order. A received code outside the listed cases,
        /// null included, leaves its field unchanged. A sent code outside the listed cases falls to
        /// the default branch instead.
        /// </summary>
        private static void UpdateStatus(string qslRcvd, string eqslRcvd, string lotwRcvd, string qslSent, string eqslSent, string lotwSent, SubmissionStatusEnum qslSubmissionStatus, StatusItem newModeStatusItem)
        {
            switch (qslRcvd)
            {
                case "V":
                    if (ReceivedStatusEnum.Verified < newModeStatusItem.QslRcvdStatus)
                        newModeStatusItem.QslRcvdStatus = ReceivedStatusEnum.Verified;
                    break;
                case "Y":
                    // For the paper QSL only, a "Y" becomes Submitted rather than Confirmed when
                    // the submission status is Submitted. The eQSL and LoTW received switches do
                    // not consult the submission status.
                    var qslStatus = ReceivedStatusEnum.Confirmed;
                    if (qslSubmissionStatus == SubmissionStatusEnum.Submitted)
                        qslStatus = ReceivedStatusEnum.Submitted;
                    if (qslStatus < newModeStatusItem.QslRcvdStatus)
                        newModeStatusItem.QslRcvdStatus = qslStatus;
                    break;
                case "R":
                    if (ReceivedStatusEnum.Requested < newModeStatusItem.QslRcvdStatus)
                        newModeStatusItem.QslRcvdStatus = ReceivedStatusEnum.Requested;
                    break;
                case "N":
                // An empty code is handled the same way as "N", as a worked contact with nothing
                // received.
                case "":
                    if (ReceivedStatusEnum.Worked < newModeStatusItem.QslRcvdStatus)
                        newModeStatusItem.QslRcvdStatus = ReceivedStatusEnum.Worked;
                    break;
                case "I":
                    if (ReceivedStatusEnum.Invalid < newModeStatusItem.QslRcvdStatus)
                        newModeStatusItem.QslRcvdStatus = ReceivedStatusEnum.Invalid;
                    break;
            }
            switch (eqslRcvd)
            {
                case "V":
                    if (ReceivedStatusEnum.Verified < newModeStatusItem.EqslRcvdStatus)
                        newModeStatusItem.EqslRcvdStatus = ReceivedStatusEnum.Verified;
                    break;
                case "Y":
                    if (ReceivedStatusEnum.Confirmed < newModeStatusItem.EqslRcvdStatus)
                        newModeStatusItem.EqslRcvdStatus = ReceivedStatusEnum.Confirmed;
                    break;
                case "R":
                    if (ReceivedStatusEnum.Requested < newModeStatusItem.EqslRcvdStatus)
                        newModeStatusItem.EqslRcvdStatus = ReceivedStatusEnum.Requested;
                    break;
                case "N":
                case "":
                    if (ReceivedStatusEnum.Worked < newModeStatusItem.EqslRcvdStatus)
                        newModeStatusItem.EqslRcvdStatus = ReceivedStatusEnum.Worked;
                    break;
                case "I":
                    if (ReceivedStatusEnum.Invalid < newModeStatusItem.EqslRcvdStatus)
                        newModeStatusItem.EqslRcvdStatus = ReceivedStatusEnum.Invalid;
                    break;
            }

            switch (lotwRcvd)
            {
                case "V":
                    if (ReceivedStatusEnum.Verified < newModeStatusItem.LotwRcvdStatus)
                        newModeStatusItem.LotwRcvdStatus = ReceivedStatusEnum.Verified;
                    break;
                case "Y":
                    if (ReceivedStatusEnum.Verified < newModeStatusItem.LotwRcvdStatus)
                        newModeStatusItem.LotwRcvdStatus = ReceivedStatusEnum.Verified;
                    break;
                case "R":
                    if (ReceivedStatusEnum.Requested < newModeStatusItem.LotwRcvdStatus)
                        newModeStatusItem.LotwRcvdStatus = ReceivedStatusEnum.Requested;
                    break;
                case "N":
                case "":
                    if (ReceivedStatusEnum.Worked < newModeStatusItem.LotwRcvdStatus)
                        newModeStatusItem.LotwRcvdStatus = ReceivedStatusEnum.Worked;
                    break;
                case "I":
                    if (ReceivedStatusEnum.Invalid < newModeStatusItem.LotwRcvdStatus)
                        newModeStatusItem.LotwRcvdStatus = ReceivedStatusEnum.Invalid;
                    break;
            }
            
            switch (qslSent)
            {
                case "Y":
                    if (SentStatusEnum.Sent < newModeStatusItem.QslSentStatus)
                        newModeStatusItem.QslSentStatus = SentStatusEnum.Sent;
                    break;
                case "Q":
                    if (SentStatusEnum.Queued < newModeStatusItem.QslSentStatus)
                        newModeStatusItem.QslSentStatus = SentStatusEnum.Queued;
                    break;
                case "R":
                    if (SentStatusEnum.Requested < newModeStatusItem.QslSentStatus)
                        newModeStatusItem.QslSentStatus = SentStatusEnum.Requested;
                    break;
                case "N":
                    if (SentStatusEnum.NotSent < newModeStatusItem.QslSentStatus)
                        newModeStatusItem.QslSentStatus = SentStatusEnum.NotSent;
                    break;
                // Any other sent code, including empty or null, is treated as Undefined, and this
                // can still lower the field under the smaller-value rule.
                default:
                    if (SentStatusEnum.Undefined < newModeStatusItem.QslSentStatus)
                        newModeStatusItem.QslSentStatus = SentStatusEnum.Undefined;
                    break;
            }
            switch (eqslSent)
            {
                case "Y":
                    if (SentStatusEnum.Sent < newModeStatusItem.EqslSentStatus)
                        newModeStatusItem.EqslSentStatus = SentStatusEnum.Sent;
                    break;
                case "Q":
                    if (SentStatusEnum.Queued < newModeStatusItem.EqslSentStatus)
                        newModeStatusItem.EqslSentStatus = SentStatusEnum.Queued;
                    break;
                case "R":
                    if (SentStatusEnum.Requested < newModeStatusItem.EqslSentStatus)
                        newModeStatusItem.EqslSentStatus = SentStatusEnum.Requested;
                    break;
                case "N":
                    if (SentStatusEnum.NotSent < newModeStatusItem.EqslSentStatus)
                        newModeStatusItem.EqslSentStatus = SentStatusEnum.NotSent;
                    break;
                default:
                    if (SentStatusEnum.Undefined < newModeStatusItem.EqslSentStatus)
                        newModeStatusItem.EqslSentStatus = SentStatusEnum.Undefined;
                    break;
            }
            switch (lotwSent)
            {
                case "Y":
                    if (SentStatusEnum.Sent < newModeStatusItem.LotwSentStatus)
                        newModeStatusItem.LotwSentStatus = SentStatusEnum.Sent;
                    break;
                case "Q":
                    if (SentStatusEnum.Queued < newModeStatusItem.LotwSentStatus)
                        newModeStatusItem.LotwSentStatus = SentStatusEnum.Queued;
                    break;
                case "R":
                    if (SentStatusEnum.Requested < newModeStatusItem.LotwSentStatus)
                        newModeStatusItem.LotwSentStatus = SentStatusEnum.Requested;
                    break;
                case "N":
                    if (SentStatusEnum.NotSent < newModeStatusItem.LotwSentStatus)
                        newModeStatusItem.LotwSentStatus = SentStatusEnum.NotSent;
                    break;
                default:
                    if (SentStatusEnum.Undefined < newModeStatusItem.LotwSentStatus)
                        newModeStatusItem.LotwSentStatus = SentStatusEnum.Undefined;
                    break;
            }
        }
        /// <summary>
        /// The key is compared exactly, with no case folding or trimming. A miss returns a new
        /// statistic that is not added to the list, so changes made to it do not reach this
        /// collection.
        /// </summary>
        public AwardStatistic GetKey(string key)
        {
            foreach (AwardStatistic theStatistic in this)
            {
                if (theStatistic.Key == key)
                    return theStatistic;
            }
            return new AwardStatistic();
        }
        /// <summary>
        /// The key is compared exactly. A missing key gives false rather than an exception.
        /// </summary>
        public bool Worked(string key)
        {
            foreach (AwardStatistic theStatistic in this)
            {
                if (theStatistic.Key == key)
                    return theStatistic.Worked;
            }
            return false;
        }
        /// <summary>
        /// The key is normalized and the band is compared case-insensitively but not trimmed. The
        /// result is true as soon as the key has a band with that name, whatever that band's
        /// status. A null key or band throws once the list has at least one entry.
        /// </summary>
        public bool Worked(string key, string band)
        {
            foreach (AwardStatistic theStatistic in this)
            {
                if (theStatistic.Key == key.ToUpper().Trim())
                {
                    foreach (Band theBand in theStatistic.TheBands)
                    {
                        if (theBand.BandName.ToUpper() == band.ToUpper())
                            return true;
                    }
                    return false;
                }
            }
            return false;
        }
        /// <summary>
        /// Reads the key's merged status for the emission type, which AddKeyBand builds up from
        /// every band and mode. Any other emission value returns false, just as a missing key does.
        /// </summary>
        public bool Worked(string key, BandPlanEmissionTypeEnum mode)
        {
            foreach (AwardStatistic theStatistic in this)
            {
                if (theStatistic.Key == key.ToUpper().Trim())
                {
                    switch (mode)
                    {
                        case BandPlanEmissionTypeEnum.CW:
                            if (theStatistic.WorkedStatus.Cw.Worked)
                                return true;
                            return false;
                        case BandPlanEmissionTypeEnum.DIGITAL:
                            if (theStatistic.WorkedStatus.Digital.Worked)
                                return true;
                            return false;
                        case BandPlanEmissionTypeEnum.PHONE:
                            if (theStatistic.WorkedStatus.Phone.Worked)
                                return true;
                            return false;
                    }
                    return false;
                }
            }
            return false;
        }
        /// <summary>
        /// The return value is band presence, as in the two-argument overload, and keyWorked
        /// carries the key's own Worked flag. For example, a stored key that has no "40M" band
        /// returns false while keyWorked still reports that key's flag.
        /// </summary>
        public bool Worked(string key, string band, out bool keyWorked)
        {
            keyWorked = false;
            foreach (AwardStatistic theStatistic in this)
            {
                if (theStatistic.Key == key.ToUpper().Trim())
                {
                    keyWorked = theStatistic.Worked;
                    foreach (Band theBand in theStatistic.TheBands)
                    {
                        if (theBand.BandName.ToUpper() == band.ToUpper())
                            return true;
                    }
                    return false;
                }
            }
            return false;
        }
        /// <summary>
        /// Seeded entries count only if their Worked flag is true; having a key in the list is not
        /// enough.
        /// </summary>
        public int GetWorkedCount()
        {
            int count = 0;
            foreach (AwardStatistic stat in this)
            {
                if (stat.Worked)
                    count++;
            }
            return count;
        }



    }
}
