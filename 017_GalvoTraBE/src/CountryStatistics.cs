/*
 * Keeps contact statistics per country as a list of Statistic entries, one seeded for each country
 * in a Countries list, and answers lookups over them. AddCountryBand takes one contact at a time.
 * It finds or creates the country entry by DXCC, then the band under it, then the mode under that
 * band. doStat folds the contact's QSL codes into the mode's phone, CW or digital status, and the
 * result is merged upward into the band and the country. The Worked overloads, GetWorkedCount and
 * GetActive read that shared tree, so they reflect only contacts already added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using GalvoTra.Common;

namespace GalvoTra.BE
{
    /// <summary>
    /// Serialized as a collection data contract, so the list items are what gets written; the class
    /// declares no fields of its own.
    /// </summary>
    [Serializable]
    [CollectionDataContract(Namespace = "http//Log4OM/BE")]
    public class CountryStatistics : List<Statistic>
    {
        #region Constructor

        /// <summary>
        /// Seeds one new Statistic per entry of countries.CountryList, in that list's order, so
        /// every listed country has an entry before any contact is added.
        /// </summary>
        public CountryStatistics(Countries countries)
        {
            //Fill the list with the countries from the country file
            foreach (Country country in countries.CountryList)
            {
                Statistic toAdd = new Statistic();
                toAdd.TheCountry = country;
                this.Add(toAdd);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Records one contact for the country whose DXCC code is dxcc, on band newBand and mode
        /// newMode; the six QSL strings and qslSubmissionStatus go to doStat unchanged. The country
        /// name is looked up in countries, not in this list, and is used only as a gate and when a
        /// new entry has to be created.
        /// </summary>
        public void AddCountryBand(string newBand, string newMode, string qslRcvd, string eqslRcvd, string lotwRcvd, string qslSent, string eqslSent, string lotwSent, string dxcc, SubmissionStatusEnum qslSubmissionStatus, Countries countries)
        {
            // Any exception below is written to LogWriter with every argument and is not rethrown,
            // so the caller sees a normal return and changes already made to the tree stay in
            // place.
            try
            {
                Band tmpBand;
                Mode tmpMode;
                // Read only by the final branch; every path that sets it to true returns first.
                bool dxccFound = false;

                //serach the Dxcc in the country file for the country name
                string cty = countries.GetByDxcc(dxcc).CountryName;
                // A DXCC code that the country file gives no name for is ignored, so no entry is
                // created under a blank name.
                if (string.IsNullOrEmpty(cty))
                    return;


                // serach the country in the table:
                for (int i = 0; i < Count; i++)
                {

                    // Entries are matched on Dxcc, not on name, and only the first match is
                    // updated.
                    if (this[i].TheCountry.Dxcc == dxcc)
                    {
                        dxccFound = true;
                        // country found, search if band is there
                        foreach (Band thisBand in this[i].TheBands)
                        {

                            // Band names are compared exactly and case-sensitively here, while the
                            // Worked band overloads compare upper-cased names, so '20m' and '20M'
                            // become two bands here but both satisfy a Worked query for either
                            // spelling.
                            if (thisBand.BandName == newBand)
                            {
                                //Band found, search if mode is there
                                foreach (Mode thisMode in thisBand.TheModes)
                                {
                                    // Mode names are also compared exactly and case-sensitively.
                                    if (thisMode.RadioModeName == newMode)
                                    {

                                        //compare QSLRcvd
                                        if (thisMode.IsPhone)
                                            doStat(qslRcvd, eqslRcvd, lotwRcvd, qslSent, eqslSent, lotwSent, qslSubmissionStatus, thisMode.WorkedStatus.Phone);

                                        // The three flags are tested separately, so a mode with
                                        // more than one flag set updates each matching status
                                        // item, and a mode with none set leaves all three
                                        // untouched.
                                        if (thisMode.IsCW)
                                            doStat(qslRcvd, eqslRcvd, lotwRcvd, qslSent, eqslSent, lotwSent, qslSubmissionStatus, thisMode.WorkedStatus.Cw);

                                        if (thisMode.IsDigital)
                                            doStat(qslRcvd, eqslRcvd, lotwRcvd, qslSent, eqslSent, lotwSent, qslSubmissionStatus, thisMode.WorkedStatus.Digital);
                                        // The mode is merged into the band before the band is
                                        // merged into the country, so the second merge reads the
                                        // band status the first one just updated.
                                        thisBand.WorkedStatus.Merge(thisMode.WorkedStatus);
                                        this[i].WorkedStatus.Merge(thisBand.WorkedStatus);
                                        return;
                                    }
                                }

                                //Mode not found, add mode to Band
                                tmpMode = new Mode(newMode);
                                // A new mode gets its status from this contact alone before it is
                                // attached to the band and merged upward.
                                if (tmpMode.IsPhone)
                                    doStat(qslRcvd, eqslRcvd, lotwRcvd, qslSent, eqslSent, lotwSent, qslSubmissionStatus, tmpMode.WorkedStatus.Phone);

                                if (tmpMode.IsCW)
                                    doStat(qslRcvd, eqslRcvd, lotwRcvd, qslSent, eqslSent, lotwSent, qslSubmissionStatus, tmpMode.WorkedStatus.Cw);

                                if (tmpMode.IsDigital)
                                    doStat(qslRcvd, eqslRcvd, lotwRcvd, qslSent, eqslSent, lotwSent, qslSubmissionStatus, tmpMode.WorkedStatus.Digital);

                                thisBand.TheModes.Add(tmpMode);
                                thisBand.WorkedStatus.Merge(tmpMode.WorkedStatus);
                                this[i].WorkedStatus.Merge(thisBand.WorkedStatus);
                                return;
                            }
                        }

                        //Band not found, add band and mode to country
                        tmpBand = new Band();
                        // The new band holds just this contact's mode; it is attached to the
                        // country before the merges, which read only the new band and mode.
                        tmpBand.BandName = newBand;
                        tmpMode = new Mode(newMode);

                        if (tmpMode.IsPhone)
                            doStat(qslRcvd, eqslRcvd, lotwRcvd, qslSent, eqslSent, lotwSent, qslSubmissionStatus, tmpMode.WorkedStatus.Phone);

                        if (tmpMode.IsCW)
                            doStat(qslRcvd, eqslRcvd, lotwRcvd, qslSent, eqslSent, lotwSent, qslSubmissionStatus, tmpMode.WorkedStatus.Cw);

                        if (tmpMode.IsDigital)
                            doStat(qslRcvd, eqslRcvd, lotwRcvd, qslSent, eqslSent, lotwSent, qslSubmissionStatus, tmpMode.WorkedStatus.Digital);

                        tmpBand.TheModes.Add(tmpMode);
                        this[i].TheBands.Add(tmpBand);
                        tmpBand.WorkedStatus.Merge(tmpMode.WorkedStatus);
                        this[i].WorkedStatus.Merge(tmpBand.WorkedStatus);

                        return;
                    }
                }

                //Country not found, add to list;
                {
                    // No entry with this DXCC exists at this point because every found path
                    // returned above, so a new entry is built and appended.
                    if (dxccFound == false)
                    {
                        Statistic tmpCountry = new Statistic();

                        // The name comes from the country file lookup above and the code from the
                        // argument.
                        tmpCountry.TheCountry.CountryName = cty;
                        tmpCountry.TheCountry.Dxcc = dxcc;



                        tmpBand = new Band();
                        tmpBand.BandName = newBand;
                        // This branch builds the mode with the parameterless constructor and names
                        // it afterwards, while the branches above pass the name to the
                        // constructor.
                        tmpMode = new Mode();
                        tmpMode.RadioModeName = newMode;
                        if (tmpMode.IsPhone)
                            doStat(qslRcvd, eqslRcvd, lotwRcvd, qslSent, eqslSent, lotwSent, qslSubmissionStatus, tmpMode.WorkedStatus.Phone);

                        if (tmpMode.IsCW)
                            doStat(qslRcvd, eqslRcvd, lotwRcvd, qslSent, eqslSent, lotwSent, qslSubmissionStatus, tmpMode.WorkedStatus.Cw);

                        if (tmpMode.IsDigital)
                            doStat(qslRcvd, eqslRcvd, lotwRcvd, qslSent, eqslSent, lotwSent, qslSubmissionStatus, tmpMode.WorkedStatus.Digital);

                        tmpBand.TheModes.Add(tmpMode);
                        tmpCountry.TheBands.Add(tmpBand);
                        tmpBand.WorkedStatus.Merge(tmpMode.WorkedStatus);
                        tmpCountry.WorkedStatus.Merge(tmpBand.WorkedStatus);

                        // Appended at the end, so entries added this way come after all the seeded
                        // countries.
                        Add(tmpCountry);
                    }

                }
                return;

            }
            catch (Exception e)
            {
                // The log line lists every argument so the contact that failed can be identified.
                LogWriter.Write("parameters: " + "newBand:" + newBand + " - NewMode:" + newMode + " - qslRcvd:" + qslRcvd + " - eqslRcvd:" + eqslRcvd + " - lotwRcvd:" + lotwRcvd + " - qslSent:" + qslSent
                    + " - eqslSent:" + eqslSent + " - lotwSent:" + lotwSent + " - dxcc:" + dxcc + " - QslSubmissionstatus:" + qslSubmissionStatus.ToString(), e);
            }
        }

        /// <summary>
        /// Folds one contact's three received codes and three sent codes into statusItem. Each
        /// field is replaced only by a value that compares smaller in its enum, so it holds the
        /// smallest value seen across all contacts and the order of calls does not matter: codes
        /// 'N' then 'C' give the same result as 'C' then 'N'.
        /// </summary>
        private static void doStat(string qslRcvd, string eqslRcvd, string lotwRcvd, string qslSent, string eqslSent, string lotwSent, SubmissionStatusEnum qslSubmissionStatus, StatusItem statusItem)
        {
            // Codes are matched case-sensitively; 'y' is not 'Y' and falls to default.
            switch (qslRcvd)
            {
                case "Y":
                    // A paper QSL marked received counts as Submitted instead of Confirmed when
                    // the submission status passed in is Submitted.
                    if (qslSubmissionStatus == SubmissionStatusEnum.Submitted)
                    {
                        if (ReceivedStatusEnum.Submitted < statusItem.QslRcvdStatus)
                            statusItem.QslRcvdStatus = ReceivedStatusEnum.Submitted;
                    }
                    else
                    {
                        if (ReceivedStatusEnum.Confirmed < statusItem.QslRcvdStatus)
                            statusItem.QslRcvdStatus = ReceivedStatusEnum.Confirmed;
                    }
                    break;
                case "C":
                    if (ReceivedStatusEnum.Verified < statusItem.QslRcvdStatus)
                        statusItem.QslRcvdStatus = ReceivedStatusEnum.Verified;
                    break;
                case "R":
                    if (ReceivedStatusEnum.Requested < statusItem.QslRcvdStatus)
                        statusItem.QslRcvdStatus = ReceivedStatusEnum.Requested;
                    break;
                case "N":
                // 'N' and an empty string both mean nothing was received and map to Worked.
                case "":
                    if (ReceivedStatusEnum.Worked < statusItem.QslRcvdStatus)
                        statusItem.QslRcvdStatus = ReceivedStatusEnum.Worked;
                    break;
                // A null code leaves the received status unchanged. The sent switches below have
                // no null case, so they send null to Undefined.
                case null:
                    break;
                // Any other code, including lower case or padded letters, maps to Invalid.
                default:
                    if (ReceivedStatusEnum.Invalid < statusItem.QslRcvdStatus)
                        statusItem.QslRcvdStatus = ReceivedStatusEnum.Invalid;
                    break;
            }

            switch (eqslRcvd)
            {
                case "Y":
                    // Unlike the paper QSL above, eQSL 'Y' ignores the submission status.
                    if (ReceivedStatusEnum.Confirmed < statusItem.EqslRcvdStatus)
                        statusItem.EqslRcvdStatus = ReceivedStatusEnum.Confirmed;
                    break;
                case "C":
                    if (ReceivedStatusEnum.Verified < statusItem.EqslRcvdStatus)
                        statusItem.EqslRcvdStatus = ReceivedStatusEnum.Verified;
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
                case null:
                    break;
                default:
                    if (ReceivedStatusEnum.Invalid < statusItem.EqslRcvdStatus)
                        statusItem.EqslRcvdStatus = ReceivedStatusEnum.Invalid;
                    break;
            }

            switch (lotwRcvd)
            {
                // For LoTW, 'Y' and 'C' both map to Verified.
                case "Y":
                    if (ReceivedStatusEnum.Verified < statusItem.LotwRcvdStatus)
                        statusItem.LotwRcvdStatus = ReceivedStatusEnum.Verified;
                    break;
                case "C":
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
                case null:
                    break;
                default:
                    if (ReceivedStatusEnum.Invalid < statusItem.LotwRcvdStatus)
                        statusItem.LotwRcvdStatus = ReceivedStatusEnum.Invalid;
                    break;
            }

            // The sent switches have no empty or null case: null, an empty string and any unknown
            // code all map to Undefined.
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
            return;
        }

        /// <summary>
        /// Linear search by exact, case-sensitive country name; the first match wins.
        /// </summary>
        public Statistic GetCountry(string countryName)
        {
            foreach (Statistic statistic in this)
            {
                if (statistic.TheCountry.CountryName == countryName)
                    return statistic;
            }
            // The fallback is a new object that is not added to the list, so callers cannot test
            // for null, and changes made to it do not reach this list.
            return new Statistic();
        }

        /// <summary>
        /// Same search keyed on the DXCC code, with the same unattached fallback.
        /// </summary>
        public Statistic GetCountryByDxcc(string dxcc)
        {
            foreach (Statistic statistic in this)
            {
                if (statistic.TheCountry.Dxcc == dxcc)
                    return statistic;
            }
            return new Statistic();
        }

        /// <summary>
        /// True only when the first entry with this exact name reports Worked; an unknown name
        /// gives false.
        /// </summary>
        public Boolean Worked(string countryName)
        {
            foreach (Statistic statistic in this)
            {
                if (statistic.TheCountry.CountryName == countryName)
                    return statistic.Worked;
            }
            return false;
        }

        /// <summary>
        /// True when the named country has any band entry whose upper-cased name equals the
        /// upper-cased band; band must not be null, because ToUpper is called on it.
        /// </summary>
        public Boolean Worked(string countryName, string band)
        {
            foreach (Statistic statistic in this)
            {
                if (statistic.TheCountry.CountryName == countryName)
                {
                    foreach (Band thisband in statistic.TheBands)
                    {
                        if (thisband.BandName.ToUpper() == band.ToUpper())
                            return true; //country worked on this band
                    }
                    // The search stops at the first entry with this name, even if a later entry
                    // with the same name has the band.
                    return false; // Country not worked on this band
                }
            }
            return false; // Country not worked
        }

        /// <summary>
        /// Reads only the country-level WorkedStatus, which AddCountryBand updates by merging each
        /// band into it; emission types other than CW, DIGITAL and PHONE give false.
        /// </summary>
        public Boolean Worked(string countryName, BandPlanEmissionTypeEnum mode)
        {
            foreach (Statistic statistic in this)
            {
                if (statistic.TheCountry.CountryName == countryName)
                {
                    switch (mode)
                    {
                        case BandPlanEmissionTypeEnum.CW:
                            if (statistic.WorkedStatus.Cw.Worked)
                                return true;
                            return false;
                        case BandPlanEmissionTypeEnum.DIGITAL:
                            if (statistic.WorkedStatus.Digital.Worked)
                                return true;
                            return false;
                        case BandPlanEmissionTypeEnum.PHONE:
                            if (statistic.WorkedStatus.Phone.Worked)
                                return true;
                            return false;
                        default:
                            return false;
                    }
                }
            }
            return false;
        }

        //overload -> countrywoked is an out variable containing true if the country is worked on any band, and function will workturn true if the country is worked on the particular band
        public Boolean Worked(string countryName, string band, out Boolean countryWorked)
        {
            // Set first so it is false whenever no entry has this name.
            countryWorked = false;

            foreach (Statistic statistic in this)
            {
                if (statistic.TheCountry.CountryName == countryName)
                {
                    // Set from the whole-country flag before the band loop, so it can be true
                    // while the method returns false. For example, an entry whose Worked is true
                    // but which has only a '40M' band, queried for '20m', returns false with
                    // countryWorked true.
                    countryWorked = statistic.Worked;
                    foreach (Band thisband in statistic.TheBands)
                    {
                        if (thisband.BandName.ToUpper() == band.ToUpper())
                            return true; //country worked on this band
                    }
                    return false; // Country not worked on this band
                }
            }
            return false; // Country not worked
        }

        /// <summary>
        /// Builds a new list of clones of the entries whose country is marked Active, sorted with
        /// the default comparer for Statistic.
        /// </summary>
        public CountryStatistics GetActive()
        {
            try
            {
                // The new list's constructor first seeds it from a new Countries instance, and the
                // clones are added after those seeded entries.
                CountryStatistics activeStatistics = new CountryStatistics(new Countries());
                foreach (Statistic statistic in this)
                {
                    if (statistic.TheCountry.Active)
                        activeStatistics.Add((Statistic)statistic.Clone());
                }
                // List.Sort without arguments uses the default comparer for Statistic; if that
                // comparer throws, the catch below handles it.
                activeStatistics.Sort();
                return activeStatistics;
            }
            catch
            {
                // On any failure the caller gets a newly seeded list instead of an exception, with
                // none of this list's data.
                return new CountryStatistics(new Countries());
            }
        }

        /// <summary>
        /// Counts the entries whose Worked flag is set, each entry once.
        /// </summary>
        public int GetWorkedCount()
        {
            int worked = 0;
            foreach (Statistic statistic in this)
            {
                if (statistic.Worked)
                    worked++;
            }
            return worked;
        }

        #endregion
    }
}
