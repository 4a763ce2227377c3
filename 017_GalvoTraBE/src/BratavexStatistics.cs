/*
 * Builds per-summit worked statistics from a BratavexDatabase and folds logged contacts into them.
 * The constructor creates one BratavexStatistic per Summit. AddBratavexBand finds the entry by
 * summit code, then finds or creates the Band and Mode beneath it, and updates the mode's phone,
 * CW or digital status through Status. It then merges that status upward from mode to band to
 * summit entry. Status only ever lowers the stored enum values, so repeated contacts keep the
 * lowest value seen for each item.
 */
using System;

namespace GalvoTra.BE
{
    [Serializable]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Namespace = "http//Log4OM/BE")]
    public class BratavexStatistics : System.Collections.Generic.List<BratavexStatistic>
    {
        /// <summary>
        /// Adds one entry per summit in the database's enumeration order. Each entry holds the
        /// object returned by the summit's Clone() rather than the database's own instance.
        /// </summary>
        public BratavexStatistics(BratavexDatabase bratavexDatabase)
        {
            foreach (Summit item in bratavexDatabase)
            {
                BratavexStatistic bratavexStatistic = new BratavexStatistic();
                bratavexStatistic.Bratavex = (Summit)item.Clone();
                this.Add(bratavexStatistic);
            }

        }

        /// <summary>
        /// Linear search on exact, case-sensitive SummitCode equality, where the first match wins.
        /// When nothing matches it returns a fresh BratavexStatistic instead of null, so callers
        /// always get an object, even for unknown codes.
        /// </summary>
        public BratavexStatistic GetBratavexStatistic(String sc)
        {
            foreach (BratavexStatistic bratavexStatistic in this)
            {
                if (bratavexStatistic.Bratavex.SummitCode == sc)
                {
                    return bratavexStatistic;
                }
            }
            return new BratavexStatistic();
        }

        /// <summary>
        /// Records one contact, and the database argument is not read here. Nothing changes when no
        /// entry carries the selected code. Any exception is logged and swallowed, so a failure
        /// after a band or mode was attached leaves that partial update in place.
        /// </summary>
        public void AddBratavexBand(String newBand, string newMode, string qslRcvd, string qslSent, String sc, String mySc, SubmissionStatusEnum submissionStatus, BratavexDatabase bratavexDB, BratavexStatEnum bratavexStat)
        {
            try
            {
                int x;
                Mode mode;
                Band band;

                String bratavexCode = string.Empty;
                // An activator contact is counted against the operator's own summit, while chaser
                // and summit-to-summit contacts are counted against the other station's summit.
                switch (bratavexStat)
                {
                    case BratavexStatEnum.Activator: bratavexCode = mySc; break;
                    case BratavexStatEnum.Chaser: bratavexCode = sc; break;
                    case BratavexStatEnum.S2s: bratavexCode = sc; break;
                }

                for (x = 0; x < this.Count; x++)
                {
                    if (this[x].Bratavex.SummitCode == bratavexCode)
                    {
                        foreach (Band b in this[x].TheBands)
                        {
                            if (b.BandName == newBand)
                            {
                                foreach (Mode m in b.TheModes)
                                {
                                    if (m.RadioModeName == newMode)
                                    {
                                        // Each category flag is tested on its own, so every flag
                                        // that is true updates its own status item.
                                        if (m.IsPhone) { Status(qslRcvd, qslSent, submissionStatus, m.WorkedStatus.Phone); }
                                        if (m.IsCW) { Status(qslRcvd, qslSent, submissionStatus, m.WorkedStatus.Cw); }
                                        if (m.IsDigital) { Status(qslRcvd, qslSent, submissionStatus, m.WorkedStatus.Digital); }

                                        // Merging in this order pushes the mode's new status into
                                        // its band and then into the summit entry before
                                        // returning.
                                        b.WorkedStatus.Merge(m.WorkedStatus);
                                        this[x].WorkedStatus.Merge(b.WorkedStatus);
                                        return;
                                    }
                                }
                                mode = new Mode(newMode);
                                if (mode.IsPhone) { Status(qslRcvd, qslSent, submissionStatus, mode.WorkedStatus.Phone); }
                                if (mode.IsCW) { Status(qslRcvd, qslSent, submissionStatus, mode.WorkedStatus.Cw); }
                                if (mode.IsDigital) { Status(qslRcvd, qslSent, submissionStatus, mode.WorkedStatus.Digital); }

                                b.TheModes.Add(mode);
                                b.WorkedStatus.Merge(mode.WorkedStatus);
                                this[x].WorkedStatus.Merge(b.WorkedStatus);
                                return;
                            }
                        }
                        // No band of this name exists under the summit yet, so the band and its
                        // first mode are created together, and the band is attached before its
                        // status is merged upward.
                        band = new Band();
                        band.BandName = newBand;
                        mode = new Mode(newMode);
                        if (mode.IsPhone) { Status(qslRcvd, qslSent, submissionStatus, mode.WorkedStatus.Phone); }
                        if (mode.IsCW) { Status(qslRcvd, qslSent, submissionStatus, mode.WorkedStatus.Cw); }
                        if (mode.IsDigital) { Status(qslRcvd, qslSent, submissionStatus, mode.WorkedStatus.Digital); }

                        band.TheModes.Add(mode);
                        this[x].TheBands.Add(band);

                        band.WorkedStatus.Merge(mode.WorkedStatus);
                        this[x].WorkedStatus.Merge(band.WorkedStatus);
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                GalvoTra.Common.LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Maps single-letter QSL codes onto one status item. Each branch assigns only when the new
        /// value compares lower than the stored one, so calls never raise a value. For example,
        /// with Confirmed stored, a later "N" sets Worked only if Worked sits below Confirmed in
        /// the enum.
        /// </summary>
        private static void Status(String qslRcvd, String qslSent, SubmissionStatusEnum submissionStatus, StatusItem statusItem)
        {
            switch (qslRcvd)
            {
                case "C":
                    ReceivedStatusEnum cfReceived = ReceivedStatusEnum.Confirmed;
                    // A confirmed card whose submission status is Submitted is recorded as
                    // Submitted instead of Confirmed.
                    if (submissionStatus == SubmissionStatusEnum.Submitted) cfReceived = ReceivedStatusEnum.Submitted;
                    if (cfReceived < statusItem.QslRcvdStatus) statusItem.QslRcvdStatus = cfReceived;
                    break;
                case "R":
                    ReceivedStatusEnum cfQueued = ReceivedStatusEnum.Requested;
                    if (cfQueued < statusItem.QslRcvdStatus) statusItem.QslRcvdStatus = cfQueued;
                    break;
                case "V":
                    ReceivedStatusEnum cfVerified = ReceivedStatusEnum.Verified;
                    if (cfVerified < statusItem.QslRcvdStatus) statusItem.QslRcvdStatus = cfVerified;
                    break;
                case "I":
                    ReceivedStatusEnum cfInvalid = ReceivedStatusEnum.Invalid;
                    if (cfInvalid < statusItem.QslRcvdStatus) statusItem.QslRcvdStatus = cfInvalid;
                    break;
                case "N":
                // An empty received code is treated like "N". Any other code, null included,
                // matches no case and leaves the received status unchanged.
                case "":
                    ReceivedStatusEnum cfWorked = ReceivedStatusEnum.Worked;
                    if (cfWorked < statusItem.QslRcvdStatus) statusItem.QslRcvdStatus = cfWorked;
                    break;
            }

            switch (qslSent)
            {
                case "C":
                    SentStatusEnum csfSent = SentStatusEnum.Sent;
                    if (csfSent < statusItem.QslSentStatus) statusItem.QslSentStatus = csfSent;
                    break;
                case "Q":
                    SentStatusEnum csfQueued = SentStatusEnum.Queued;
                    if (csfQueued < statusItem.QslSentStatus) statusItem.QslSentStatus = csfQueued;
                    break;
                case "R":
                    SentStatusEnum csfRequested = SentStatusEnum.Requested;
                    if (csfRequested < statusItem.QslSentStatus) statusItem.QslSentStatus = csfRequested;
                    break;
                case "N":
                    SentStatusEnum csfNotSent = SentStatusEnum.NotSent;
                    if (csfNotSent < statusItem.QslSentStatus) statusItem.QslSentStatus = csfNotSent;
                    break;
                // Unlike the received switch, every unrecognised sent code, null included, falls
                // to Undefined, which still applies only if it is lower than the stored value.
                default:
                    SentStatusEnum csfUndefined = SentStatusEnum.Undefined;
                    if (csfUndefined < statusItem.QslSentStatus) statusItem.QslSentStatus = csfUndefined;
                    break;
            }
        }
    }
}
