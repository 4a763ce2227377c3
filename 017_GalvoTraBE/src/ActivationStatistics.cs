/*
 * Builds one ActivationStatistic per activation reference of a QsoActivationProgram, keeps them in
 * a list and answers worked queries against it. The constructor seeds an entry for each program
 * item, and AddReference is then called once per QSO to record its band and mode under the
 * matching reference. When needed it creates the band, the mode or, for an unknown reference, a
 * new invalid entry. SetWorkedStatus folds the QSO's QSL codes into the mode's StatusItem, and
 * that status is merged upward into the band's and then the reference's WorkedStatus. The Worked
 * overloads, GetReference and GetWorkedCount only read the list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    /// <summary>
    /// Class contains all ActivationStatistic
    /// This version is used by XML serialization.
    /// </summary>
    [Serializable]
    [CollectionDataContract(Namespace = "http//Log4OM/BE")]
    public class ActivationStatistics : List<ActivationStatistic>
    {
        //Current activation program used for generating this statistics
        QsoActivationProgram Program;

        /// <summary>
        /// Stores a Clone of the program and of each QsoActivation instead of the caller's objects.
        /// Any exception, for example from a null program, is swallowed. The list then keeps
        /// whatever entries were added before the failure, and Program may stay null, which makes
        /// the unknown-reference branch of AddReference throw and log.
        /// </summary>
        public ActivationStatistics(QsoActivationProgram program)
        {
            try
            {
                Program = (QsoActivationProgram)program.Clone();

                //Add all QsoActivations to the collection
                foreach (QsoActivation wwffRef in program.QsoActivationItems)
                {
                    // Each seeded entry starts with no bands, so it reports Worked false until
                    // AddReference records a QSO for it.
                    ActivationStatistic wwffStat = new ActivationStatistic();
                    wwffStat.TheActivation = (QsoActivation)wwffRef.Clone();
                    this.Add(wwffStat);
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Records one QSO against a reference, and blank or whitespace references are ignored. The
        /// search stops at the first entry whose upper-cased ActivationCode equals reference.
        /// Because reference itself is not upper-cased, only an upper-case reference can match, and
        /// any other text reaches the branch that adds a new invalid entry. Every matching path
        /// ends in a return, so each call creates or updates at most one mode. Exceptions are
        /// logged with the QSO's band, mode and QSL fields and are not rethrown.
        /// </summary>
        public void AddReference(QSO qso, string reference)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(reference))
                    return;

                Mode theMode;

                int index;

                bool refFound = false;

                for (index = 0; index < this.Count; index++)
                {
                    ActivationStatistic thr = this[index];

                    if (thr.TheActivation.ActivationCode.ToUpper() == reference)
                    {
                        refFound = true;

                        //Check to see whether band and mode have
                        //already been worked for this reference
                        foreach (Band b in thr.TheBands)
                        {
                            // The band match here is an exact, case-sensitive comparison, unlike
                            // BandWorked and the Worked overloads, which upper-case both sides.
                            if (b.BandName == qso.Band)
                            {
                                foreach (Mode m in b.TheModes)
                                {
                                    // Modes are matched by exact RadioModeName. The QSO's codes
                                    // update only the category StatusItems whose flag is set on
                                    // the mode. A mode with several flags set updates each of
                                    // them, and a mode with none leaves its status unchanged.
                                    if (m.RadioModeName == qso.Mode)
                                    {
                                        //Mode already exists at this band
                                        if (m.IsPhone)
                                            SetWorkedStatus(qso.QslRcvd, qso.EqslQslRcvd, qso.LotwQslRcvd, qso.QslSent, qso.EqslQslSent, qso.LotwQslSent, m.WorkedStatus.Phone);
                                        if (m.IsCW)
                                            SetWorkedStatus(qso.QslRcvd, qso.EqslQslRcvd, qso.LotwQslRcvd, qso.QslSent, qso.EqslQslSent, qso.LotwQslSent, m.WorkedStatus.Cw);
                                        if (m.IsDigital)
                                            SetWorkedStatus(qso.QslRcvd, qso.EqslQslRcvd, qso.LotwQslRcvd, qso.QslSent, qso.EqslQslSent, qso.LotwQslSent, m.WorkedStatus.Digital);

                                        // The merges run mode into band, then band into reference.
                                        // The reference-level WorkedStatus that Worked(reference,
                                        // mode) reads is therefore refreshed from a band that has
                                        // already absorbed this mode.
                                        b.WorkedStatus.Merge(m.WorkedStatus);
                                        thr.WorkedStatus.Merge(b.WorkedStatus);

                                        return;
                                    }
                                }

                                // The band exists but this mode does not. A new Mode built from
                                // qso.Mode receives the QSO's status before it is added to the
                                // band and merged upward.
                                Mode nMode = new Mode(qso.Mode);
                                if (nMode.IsPhone)
                                    SetWorkedStatus(qso.QslRcvd, qso.EqslQslRcvd, qso.LotwQslRcvd, qso.QslSent, qso.EqslQslSent, qso.LotwQslSent, nMode.WorkedStatus.Phone);
                                if (nMode.IsCW)
                                    SetWorkedStatus(qso.QslRcvd, qso.EqslQslRcvd, qso.LotwQslRcvd, qso.QslSent, qso.EqslQslSent, qso.LotwQslSent, nMode.WorkedStatus.Cw);
                                if (nMode.IsDigital)
                                    SetWorkedStatus(qso.QslRcvd, qso.EqslQslRcvd, qso.LotwQslRcvd, qso.QslSent, qso.EqslQslSent, qso.LotwQslSent, nMode.WorkedStatus.Digital);

                                b.TheModes.Add(nMode);
                                b.WorkedStatus.Merge(nMode.WorkedStatus);
                                thr.WorkedStatus.Merge(b.WorkedStatus);

                                return;
                            }
                        }

                        //Band was not found: add band and mode
                        Band zBand = new Band();
                        // No band with this name exists for the reference, so a band and its first
                        // mode are created together.
                        zBand.BandName = qso.Band;

                        Mode zMode = new Mode(qso.Mode);
                        if (zMode.IsPhone)
                            SetWorkedStatus(qso.QslRcvd, qso.EqslQslRcvd, qso.LotwQslRcvd, qso.QslSent, qso.EqslQslSent, qso.LotwQslSent, zMode.WorkedStatus.Phone);
                        if (zMode.IsCW)
                            SetWorkedStatus(qso.QslRcvd, qso.EqslQslRcvd, qso.LotwQslRcvd, qso.QslSent, qso.EqslQslSent, qso.LotwQslSent, zMode.WorkedStatus.Cw);
                        if (zMode.IsDigital)
                            SetWorkedStatus(qso.QslRcvd, qso.EqslQslRcvd, qso.LotwQslRcvd, qso.QslSent, qso.EqslQslSent, qso.LotwQslSent, zMode.WorkedStatus.Digital);

                        zBand.TheModes.Add(zMode);
                        // Adding the band is what makes this entry's Worked property true.
                        thr.TheBands.Add(zBand);
                        zBand.WorkedStatus.Merge(zMode.WorkedStatus);
                        thr.WorkedStatus.Merge(zBand.WorkedStatus);

                        return;
                    }
                }

                //Reference was not found: add reference, band, and mode
                {
                    {
                        // The reference is not in the program. A new entry is tagged with the
                        // program's code and CustomAward, marked Valid false with a placeholder
                        // description, given the QSO's band and mode, and appended to the list.
                        // Because it has a band, GetWorkedCount counts it. If Program is null, the
                        // access throws and the exception is logged.
                        if (!refFound)
                        {
                            ActivationStatistic thr = new ActivationStatistic();
                            thr.TheActivation = new QsoActivation();
                            thr.TheActivation.ActivationProgramCode = Program.ActivationProgramCode;
                            thr.TheActivation.CustomAward = Program.CustomAward;
                            thr.TheActivation.ActivationCodeDescription = "Reference not valid! Please validate it from the chart.";
                            thr.TheActivation.ActivationCode = reference;
                            thr.TheActivation.Valid = false;

                            Band zBand = new Band();
                            zBand.BandName = qso.Band;

                            theMode = new Mode();
                            theMode.RadioModeName = qso.Mode;
                            if (theMode.IsPhone)
                                SetWorkedStatus(qso.QslRcvd, qso.EqslQslRcvd, qso.LotwQslRcvd, qso.QslSent, qso.EqslQslSent, qso.LotwQslSent, theMode.WorkedStatus.Phone);
                            if (theMode.IsCW)
                                SetWorkedStatus(qso.QslRcvd, qso.EqslQslRcvd, qso.LotwQslRcvd, qso.QslSent, qso.EqslQslSent, qso.LotwQslSent, theMode.WorkedStatus.Cw);
                            if (theMode.IsDigital)
                                SetWorkedStatus(qso.QslRcvd, qso.EqslQslRcvd, qso.LotwQslRcvd, qso.QslSent, qso.EqslQslSent, qso.LotwQslSent, theMode.WorkedStatus.Digital);

                            zBand.TheModes.Add(theMode);
                            thr.TheBands.Add(zBand);
                            zBand.WorkedStatus.Merge(theMode.WorkedStatus);
                            thr.WorkedStatus.Merge(zBand.WorkedStatus);
                            this.Add(thr);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The caller receives no signal of failure other than this log entry.
                GalvoTra.Common.LogWriter.Write("AddReference |Band: " + qso.Band + " | Mode: " + qso.Mode + " | QslRcvd" +
                    qso.QslRcvd + " | EqslQslRcvd: " + qso.EqslQslRcvd + " | LotwQslRcvd: " + qso.LotwQslRcvd + " | qso.QslSent: " +
                    qso.QslSent + " | qso.EqslQslSent: " + qso.EqslQslSent + " | qso.LotwQslSent: " + qso.LotwQslSent + " | " + reference, ex);
            }
        }

        /// <summary>
        /// Folds one QSO's six QSL codes into a StatusItem. A field is overwritten only when the
        /// new status compares lower than the stored one, so across many QSOs each field keeps the
        /// lowest enum value seen. The ranking comes from the declaration order of
        /// ReceivedStatusEnum and SentStatusEnum. Example: if QslRcvdStatus holds Confirmed and a
        /// QSO with "R" arrives, it becomes Requested only if Requested is declared with a lower
        /// value than Confirmed.
        /// </summary>
        private static void SetWorkedStatus(string qslRcvd,
            string eqslQslRcvd, string lotwQslRcvd,
            string qslSent, string eqslQslSent,
            string lotwQslSent, StatusItem status)
        {
            // The received switches recognise V, Y, R, N or empty, and I. Any other code,
            // including null, leaves the field unchanged because these switches have no default.
            switch (qslRcvd)
            {
                case "V":
                    if (ReceivedStatusEnum.Verified < status.QslRcvdStatus)
                        status.QslRcvdStatus = ReceivedStatusEnum.Verified;
                    break;

                case "Y":
                    if (ReceivedStatusEnum.Confirmed < status.QslRcvdStatus)
                        status.QslRcvdStatus = ReceivedStatusEnum.Confirmed;
                    break;

                case "R":
                    if (ReceivedStatusEnum.Requested < status.QslRcvdStatus)
                        status.QslRcvdStatus = ReceivedStatusEnum.Requested;
                    break;

                case "":
                case "N":
                    if (ReceivedStatusEnum.Worked < status.QslRcvdStatus)
                        status.QslRcvdStatus = ReceivedStatusEnum.Worked;
                    break;

                case "I":
                    if (ReceivedStatusEnum.Invalid < status.QslRcvdStatus)
                        status.QslRcvdStatus = ReceivedStatusEnum.Invalid;
                    break;
            }

            switch (eqslQslRcvd)
            {
                case "V":
                    if (ReceivedStatusEnum.Verified < status.EqslRcvdStatus)
                        status.EqslRcvdStatus = ReceivedStatusEnum.Verified;
                    break;

                case "Y":
                    if (ReceivedStatusEnum.Confirmed < status.EqslRcvdStatus)
                        status.EqslRcvdStatus = ReceivedStatusEnum.Confirmed;
                    break;

                case "R":
                    if (ReceivedStatusEnum.Requested < status.EqslRcvdStatus)
                        status.EqslRcvdStatus = ReceivedStatusEnum.Requested;
                    break;

                case "":
                case "N":
                    if (ReceivedStatusEnum.Worked < status.EqslRcvdStatus)
                        status.EqslRcvdStatus = ReceivedStatusEnum.Worked;
                    break;

                case "I":
                    if (ReceivedStatusEnum.Invalid < status.EqslRcvdStatus)
                        status.EqslRcvdStatus = ReceivedStatusEnum.Invalid;
                    break;
            }

            // For LoTW, both "V" and "Y" map to Verified, so a LoTW "Y" ranks the same as "V".
            switch (lotwQslRcvd)
            {
                case "V":
                    if (ReceivedStatusEnum.Verified < status.LotwRcvdStatus)
                        status.LotwRcvdStatus = ReceivedStatusEnum.Verified;
                    break;

                case "Y":
                    if (ReceivedStatusEnum.Verified < status.LotwRcvdStatus)
                        status.LotwRcvdStatus = ReceivedStatusEnum.Verified;
                    break;

                case "R":
                    if (ReceivedStatusEnum.Requested < status.LotwRcvdStatus)
                        status.LotwRcvdStatus = ReceivedStatusEnum.Requested;
                    break;

                case "":
                case "N":
                    if (ReceivedStatusEnum.Worked < status.LotwRcvdStatus)
                        status.LotwRcvdStatus = ReceivedStatusEnum.Worked;
                    break;

                case "I":
                    if (ReceivedStatusEnum.Invalid < status.LotwRcvdStatus)
                        status.LotwRcvdStatus = ReceivedStatusEnum.Invalid;
                    break;
            }

            // The sent switches recognise Y, Q, R and N. Anything else, including an empty string
            // or null, falls to default and is treated as Undefined.
            switch (qslSent)
            {
                case "Y":
                    if (SentStatusEnum.Sent < status.QslSentStatus)
                        status.QslSentStatus = SentStatusEnum.Sent;
                    break;

                case "Q":
                    if (SentStatusEnum.Queued < status.QslSentStatus)
                        status.QslSentStatus = SentStatusEnum.Queued;
                    break;

                case "R":
                    if (SentStatusEnum.Requested < status.QslSentStatus)
                        status.QslSentStatus = SentStatusEnum.Requested;
                    break;

                case "N":
                    if (SentStatusEnum.NotSent < status.QslSentStatus)
                        status.QslSentStatus = SentStatusEnum.NotSent;
                    break;

                default:
                    if (SentStatusEnum.Undefined < status.QslSentStatus)
                        status.QslSentStatus = SentStatusEnum.Undefined;
                    break;
            }

            switch (eqslQslSent)
            {
                case "Y":
                    if (SentStatusEnum.Sent < status.EqslSentStatus)
                        status.EqslSentStatus = SentStatusEnum.Sent;
                    break;

                case "Q":
                    if (SentStatusEnum.Queued < status.EqslSentStatus)
                        status.EqslSentStatus = SentStatusEnum.Queued;
                    break;

                case "R":
                    if (SentStatusEnum.Requested < status.EqslSentStatus)
                        status.EqslSentStatus = SentStatusEnum.Requested;
                    break;

                case "N":
                    if (SentStatusEnum.NotSent < status.EqslSentStatus)
                        status.EqslSentStatus = SentStatusEnum.NotSent;
                    break;

                default:
                    if (SentStatusEnum.Undefined < status.EqslSentStatus)
                        status.EqslSentStatus = SentStatusEnum.Undefined;
                    break;
            }

            switch (lotwQslSent)
            {
                case "Y":
                    if (SentStatusEnum.Sent < status.LotwSentStatus)
                        status.LotwSentStatus = SentStatusEnum.Sent;
                    break;

                case "Q":
                    if (SentStatusEnum.Queued < status.LotwSentStatus)
                        status.LotwSentStatus = SentStatusEnum.Queued;
                    break;

                case "R":
                    if (SentStatusEnum.Requested < status.LotwSentStatus)
                        status.LotwSentStatus = SentStatusEnum.Requested;
                    break;

                case "N":
                    if (SentStatusEnum.NotSent < status.LotwSentStatus)
                        status.LotwSentStatus = SentStatusEnum.NotSent;
                    break;

                default:
                    if (SentStatusEnum.Undefined < status.LotwSentStatus)
                        status.LotwSentStatus = SentStatusEnum.Undefined;
                    break;
            }
        }


        /// <summary>
        /// Matches ActivationCode exactly and case-sensitively. When nothing matches, it returns a
        /// fresh empty ActivationStatistic, not null, and does not add it to the list.
        /// </summary>
        public ActivationStatistic GetReference(string reference)
        {
            foreach (ActivationStatistic r in this)
            {
                if (r.TheActivation.ActivationCode == reference)
                {
                    return r;
                }
            }
            return new ActivationStatistic();
        }

        /// <summary>
        /// Returns the first matching entry's Worked flag, which is true when it has any band. An
        /// unknown reference gives false.
        /// </summary>
        public bool Worked(string reference)
        {
            foreach (ActivationStatistic r in this)
            {
                if (r.TheActivation.ActivationCode == reference)
                {
                    return r.Worked;
                }
            }
            return false;
        }

        /// <summary>
        /// Only the first entry with this exact code is inspected, and its band names are compared
        /// ignoring case. A missing reference or band gives false.
        /// </summary>
        public bool Worked(string reference, string band)
        {
            foreach (ActivationStatistic r in this)
            {
                if (r.TheActivation.ActivationCode == reference)
                {
                    foreach (Band b in r.TheBands)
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
        /// Reads the reference-level aggregated status, so it answers whether the category was
        /// worked on any band. Any emission type other than CW, DIGITAL and PHONE returns false.
        /// </summary>
        public bool Worked(string reference, BandPlanEmissionTypeEnum mode)
        {
            foreach (ActivationStatistic r in this)
            {
                if (r.TheActivation.ActivationCode == reference)
                {
                    switch (mode)
                    {
                        case BandPlanEmissionTypeEnum.CW:
                            if (r.WorkedStatus.Cw.Worked)
                            {
                                return true;
                            }
                            return false;
                        case BandPlanEmissionTypeEnum.DIGITAL:
                            if (r.WorkedStatus.Digital.Worked)
                            {
                                return true;
                            }
                            return false;
                        case BandPlanEmissionTypeEnum.PHONE:
                            if (r.WorkedStatus.Phone.Worked)
                            {
                                return true;
                            }
                            return false;
                        default:
                            return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Does both checks in one pass. referenceWorked reports whether the reference has any
        /// band, and the return value reports whether it has this band, ignoring case. Both stay
        /// false when the reference is missing.
        /// </summary>
        public bool Worked(string reference, string band, out bool referenceWorked)
        {
            referenceWorked = false;
            foreach (ActivationStatistic r in this)
            {
                if (r.TheActivation.ActivationCode == reference)
                {
                    referenceWorked = r.Worked;
                    foreach (Band b in r.TheBands)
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
        /// Counts entries with at least one band, which includes invalid references added by
        /// AddReference.
        /// </summary>
        public int GetWorkedCount()
        {
            int c = 0;
            foreach (ActivationStatistic r in this)
            {
                if (r.Worked)
                {
                    c++;
                }
            }
            return c;
        }
    }
}
