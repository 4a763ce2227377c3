/*
 * Holds one statistics entry per IOTA group and records worked and QSL status into a three-level
 * tree: station entry, then band, then mode. The constructor seeds the list from the groups of an
 * IotaDatabase. AddIotaBand finds the entry for a reference and finds or creates the band and mode
 * nodes. It then writes the contact's status into the mode and merges it upward into the band and
 * then the station entry. Assign sets a status field only when the new enum value is lower than
 * the one already stored, so a value can only go down across repeated calls.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace GalvoTra.BE
{
    [Serializable]
    [CollectionDataContract(Namespace = "http//Log4OM/BE")]
    public class IotaStatistics: List<IotaStatistic>
    {
        /// <summary>
        /// Creates one entry per group, in the order iotaDatabase.Groups yields them. Iota is
        /// copied from Refno, so lookups by either field see the same key.
        /// </summary>
        public IotaStatistics(IotaDatabase iotaDatabase)
        {
            foreach(IotaGroup ig in iotaDatabase.Groups)
            {
                IotaStatistic newIs = new IotaStatistic();
                newIs.Iota = ig.Refno;
                newIs.Group = ig;
                this.Add(newIs);
            }
        }

        /// <summary>
        /// Returns the first entry whose group Refno equals iota exactly, with case mattering. When
        /// nothing matches it returns a fresh empty IotaStatistic rather than null, and that object
        /// is not added to the list.
        /// </summary>
        public IotaStatistic GetIotaStatistic(string iota)
        {
            foreach (IotaStatistic item in this)
            {
                if (item.Group.Refno == iota) return item;
            }
            return new IotaStatistic();
        }

        /// <summary>
        /// Only the first entry whose Iota equals iota is updated; if no entry matches, the call
        /// does nothing. Band and mode names are compared exactly. The method returns as soon as
        /// one mode has been written and merged.
        /// </summary>
        public void AddIotaBand(string newBand, string newMode, string qslRcvd, string qslSent, string iota, string iotaIslandId, SubmissionStatusEnum submissionStatus, IotaDatabase iotaDB)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].Iota == iota)
                {
                    foreach (Band currentBand in this[i].TheBands)
                    {
                        if (currentBand.BandName == newBand)
                        {
                            foreach (Mode currentMode in currentBand.TheModes)
                            {
                                // The IsPhone, IsCW and IsDigital flags are tested one after
                                // another, not as alternatives, so a mode with several flags set
                                // updates each matching status slot.
                                if (currentMode.RadioModeName == newMode)
                                {
                                    // Start by adding the status in the Mode Level
                                    if (currentMode.IsPhone) Assign(qslRcvd, qslSent, submissionStatus, currentMode.WorkedStatus.Phone);
                                    if (currentMode.IsCW) Assign(qslRcvd, qslSent, submissionStatus, currentMode.WorkedStatus.Cw);
                                    if (currentMode.IsDigital) Assign(qslRcvd, qslSent, submissionStatus, currentMode.WorkedStatus.Digital);

                                    // Merge the obtained worked Status in the Band level
                                    currentBand.WorkedStatus.Merge(currentMode.WorkedStatus);
                                    // Merge the obtained worked status in the Station Level
                                    this[i].WorkedStatus.Merge(currentBand.WorkedStatus);
                                    return;
                                }
                            }
                            // The band exists but has no mode with this name. A new Mode is built
                            // from the name, filled like an existing one, attached to the band,
                            // and then merged upward the same way.
                            Mode newTheMode = new Mode(newMode);
                            if (newTheMode.IsPhone) Assign(qslRcvd, qslSent, submissionStatus, newTheMode.WorkedStatus.Phone);
                            if (newTheMode.IsCW) Assign(qslRcvd, qslSent, submissionStatus, newTheMode.WorkedStatus.Cw);
                            if (newTheMode.IsDigital) Assign(qslRcvd, qslSent, submissionStatus, newTheMode.WorkedStatus.Digital);

                            currentBand.TheModes.Add(newTheMode);
                            // Merge the obtained worked Status in the Band level
                            currentBand.WorkedStatus.Merge(newTheMode.WorkedStatus);
                            // Merge the obtained worked status in the Station Level
                            this[i].WorkedStatus.Merge(currentBand.WorkedStatus);
                            return;
                        }
                    }
                    // The station entry has no band with this name, so a band and its first mode
                    // are created together before the merges run.
                    Band newTheBand = new Band();
                    newTheBand.BandName = newBand;
                    Mode theMode = new Mode(newMode);
                    if (theMode.IsPhone) Assign(qslRcvd, qslSent, submissionStatus, theMode.WorkedStatus.Phone);
                    if (theMode.IsCW) Assign(qslRcvd, qslSent, submissionStatus, theMode.WorkedStatus.Cw);
                    if (theMode.IsDigital) Assign(qslRcvd, qslSent, submissionStatus, theMode.WorkedStatus.Digital);
                    newTheBand.TheModes.Add(theMode);
                    // Merges go mode into band and then band into station. The station therefore
                    // receives the band's status after the new mode has already been folded in.
                    this[i].TheBands.Add(newTheBand);
                    // Merge the obtained worked Status in the Band level
                    newTheBand.WorkedStatus.Merge(theMode.WorkedStatus);
                    // Merge the obtained worked status in the Station Level
                    this[i].WorkedStatus.Merge(newTheBand.WorkedStatus);
                    return;
                }
            }
        }

        /// <summary>
        /// Each switch maps an ADIF-style letter to a status and writes it only when it is lower
        /// than the current value. Example: if the stored received status is already lower than
        /// Verified, a later "V" leaves it unchanged.
        /// </summary>
        private static void Assign(string qslRcvd, string qslSent, SubmissionStatusEnum submissionStatus, StatusItem status)
        {
            #region Update QSLRecv
            // Received letters are matched exactly and in upper case. Null or any letter not
            // listed leaves QslRcvdStatus unchanged, because this switch has no default.
            switch (qslRcvd)
            {
                // Gets the lowest probable states
                case "V":
                    var newStatus2 = ReceivedStatusEnum.Verified;
                    if (newStatus2 < status.QslRcvdStatus)
                    {
                        status.QslRcvdStatus = newStatus2;
                    }
                    break;
                case "Y":
                    // "Y" means Submitted while the submission is still pending, and Confirmed
                    // otherwise.
                    var newStatus = submissionStatus == SubmissionStatusEnum.Submitted ? ReceivedStatusEnum.Submitted : ReceivedStatusEnum.Confirmed;
                    if (newStatus < status.QslRcvdStatus)
                    {
                        status.QslRcvdStatus = newStatus;
                    }
                    break;
                case "R":
                    var newStatus3 = ReceivedStatusEnum.Requested;
                    if (newStatus3 < status.QslRcvdStatus)
                    {
                        status.QslRcvdStatus = newStatus3;
                    }
                    break;
                case "N":
                // An empty string counts the same as "N", giving Worked.
                case "":
                    var newStatus4 = ReceivedStatusEnum.Worked;
                    if (newStatus4 < status.QslRcvdStatus)
                    {
                        status.QslRcvdStatus = newStatus4;
                    }
                    break;
                case "I":
                    var newStatus5 = ReceivedStatusEnum.Invalid;
                    if (newStatus5 < status.QslRcvdStatus)
                    {
                        status.QslRcvdStatus = newStatus5;
                    }
                    break;
            }
            #endregion


            #region Update QSLSent
            // Unlike the received switch, this one has a default. Null, an empty string or any
            // unknown letter all map to Undefined, which still only applies if it is lower than
            // the stored value.
            switch (qslSent)
            {
                // Gets the lowest probable states
                case "Y":
                    var newStatus = SentStatusEnum.Sent;
                    if (newStatus < status.QslSentStatus)
                    {
                        status.QslSentStatus = newStatus;
                    }
                    break;
                case "Q":
                    var newStatus2 = SentStatusEnum.Queued;
                    if (newStatus2 < status.QslSentStatus)
                    {
                        status.QslSentStatus = newStatus2;
                    }
                    break;
                case "R":
                    var newStatus3 = SentStatusEnum.Requested;
                    if (newStatus3 < status.QslSentStatus)
                    {
                        status.QslSentStatus = newStatus3;
                    }
                    break;
                case "N":
                    var newStatus4 = SentStatusEnum.NotSent;
                    if (newStatus4 < status.QslSentStatus)
                    {
                        status.QslSentStatus = newStatus4;
                    }
                    break;
                default:
                    var newStatus5 = SentStatusEnum.Undefined;
                    if (newStatus5 < status.QslSentStatus)
                    {
                        status.QslSentStatus = newStatus5;
                    }
                    break;
            }

            #endregion
        }
    }
}
