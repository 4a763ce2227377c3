/*
 * Fills in a contact's DXCC entity, country, prefix, continent and CQ/ITU zones from layered
 * sources. It starts with the country prefix table in Storage, then applies ClubLog exception and
 * zone-exception records, then the SCL list; each later source overwrites what an earlier one set
 * and adds tags. GetExternalInformation edits a QSO in place, while GetCountryInformation returns
 * a Country that may be a different instance from the one passed in. The historic flag picks dated
 * lookups over current ones, and CheckQSOCountry is the fallback that resolves a country from the
 * stored DXCC, then the name, then the callsign. The ExtractCallsign overloads split slashed calls
 * after RemovePortableStrings strips portable, band and mode suffixes, and CheckInternetConnection
 * records connectivity in shared Storage state.
 */
using System;
using System.Windows.Forms;
using GalvoTra.Common;
using GalvoTra.BE;
using System.Text.RegularExpressions;
using GalvoTra.Storage;
using System.Net;

namespace GalvoTra.BL
{
    /// <summary>
    /// Keeps no state of its own: the country table, ClubLog database, SCL list and configuration
    /// are all read from static Storage members, and connectivity is written back there.
    /// </summary>
    public static class SharedFunctionsManagement
    {
        /// <summary>
        /// Runs up to three stages in order (prefix table, ClubLog, SCL), each in its own try
        /// block, so a failure in one is logged and the later stages still run. The SCL stage runs
        /// last and can overwrite DXCC, country and zones set by ClubLog. The date string feeds the
        /// ClubLog and SCL lookups, while the prefix table uses qso.QsoDate.
        /// </summary>
        public static void GetExternalInformation(QSO qso, string fullCallsign, string date, bool searchCallsign, bool searchClublog, bool searchScl, bool historic)
        {

            LogWriter.Write("DXCC is: >" + qso.Dxcc + "< and country is: >" + qso.Country, Common.LogWriter.Log4OmLogLevel.Info);
            // A table lookup is forced when the caller asks for it or when the DXCC is missing,
            // with both empty and "0" treated as missing.
            if (searchCallsign || string.IsNullOrEmpty(qso.Dxcc) || qso.Dxcc == "0")
            {
                try
                {
                    //we update DXCC to have it in case it is needed
                    string oldDxcc = qso.Dxcc;

                    var wpxCountry = new Country();
                    // The historic path passes the QSO's own date to the table search; the current
                    // path passes null.
                    if (historic)
                    {
                        wpxCountry = Storage.Storage.TheCountries.SearchCallsign(fullCallsign, qso.QsoDate);
                    }
                    else
                    {
                        wpxCountry = Storage.Storage.TheCountries.SearchCallsign(fullCallsign, null);
                    }

                    LogWriter.Write("WPX Country is: >" + wpxCountry.CountryName, Common.LogWriter.Log4OmLogLevel.Info);

                    if (wpxCountry.Valid)
                    {
                        qso.Country = wpxCountry.CountryName;
                        qso.Dxcc = wpxCountry.Dxcc;
                        qso.Pfx = wpxCountry.ArrlPrefix;
                        qso.Cont = wpxCountry.Continent;
                        if (qso.Cqz == 0 || oldDxcc != qso.Dxcc)
                        {
                            // int.Parse throws on a non-numeric zone. The catch below then logs
                            // the error, and the country, DXCC, prefix and continent already
                            // assigned above stay on the QSO.
                            qso.Cqz = int.Parse(wpxCountry.CqZone);
                        }
                        if (qso.Ituz == 0 || oldDxcc != qso.Dxcc)
                        {
                            qso.Ituz = int.Parse(wpxCountry.ItuZone);

                        }
                    }
                    else
                    {
                        // When the table gives no valid country for the call, resolution falls
                        // back to the DXCC or country name already on the QSO.
                        CheckQSOCountry(qso, fullCallsign, date);
                    }

                }
                catch (Exception ex3)
                {
                    LogWriter.Write("Error getting info from WPX to " + fullCallsign, ex3);
                }
            }
            else
            {
                // This branch runs when the DXCC is already known and no forced search was
                // requested.
                string myCallsign = string.Empty;
                string myPrefix = string.Empty;

                // ExtractCallsign returns false for text that does not parse as a call, so
                // hasPrefix then stays false.
                var esExtract = ExtractCallsign(fullCallsign, out myCallsign, out myPrefix);

                bool hasPrefix = false;
                if (esExtract)
                {
                    // A prefix only counts if something is left after removing slashes.
                    hasPrefix = myPrefix.Replace("/", string.Empty).Length > 0;
                }
                if (hasPrefix && searchCallsign)
                {
                    try
                    {
                        string olddxcc = qso.Dxcc;

                        var tempCountry = Storage.Storage.TheCountries.SearchCallsign(fullCallsign, qso.QsoDate);
                        // The lookup result is applied only when it gives a different DXCC. Here
                        // both zones are overwritten unconditionally, unlike the first branch,
                        // which keeps non-zero zones for an unchanged entity.
                        if (olddxcc != tempCountry.Dxcc)
                        {
                            LogWriter.Write("WPX Country is: >" + tempCountry.CountryName, Common.LogWriter.Log4OmLogLevel.Info);

                            if (tempCountry.Valid)
                            {
                                qso.Country = tempCountry.CountryName;
                                qso.Dxcc = tempCountry.Dxcc;
                                qso.Pfx = tempCountry.ArrlPrefix;
                                qso.Cont = tempCountry.Continent;
                                qso.Cqz = int.Parse(tempCountry.CqZone);
                                qso.Ituz = int.Parse(tempCountry.ItuZone);
                            }
                            else
                            {
                                CheckQSOCountry(qso, fullCallsign, date);
                            }
                        }
                    }
                    catch (Exception ex3)
                    {
                        LogWriter.Write("Error getting info from WPX to " + fullCallsign, ex3);
                    }
                }
                else
                {
                    // Without a usable prefix, the QSO is re-resolved from its existing DXCC or
                    // country name.
                    CheckQSOCountry(qso, fullCallsign, date);
                }
            }

            //clublog status
            if (Storage.Storage.TheUserConfiguration.UseClubLogLookup && searchClublog)
            {
                try
                {
                    // The out flag is read even when no exception record comes back, so the tag
                    // can be added on its own.
                    bool isCallWPed = false;
                    ExceptionRecord exceptionRecord = new ExceptionRecord();
                    if (historic)
                    {
                        // The historic lookup is keyed by the date string; the current lookup
                        // takes only the call.
                        exceptionRecord = Storage.Storage.TheClubLogDatabase.GetExceptionRecord(fullCallsign, date, out isCallWPed);
                    }
                    else
                    {
                        exceptionRecord = Storage.Storage.TheClubLogDatabase.GetActualExceptionRecord(fullCallsign, out isCallWPed);
                    }


                    if (isCallWPed)
                    {
                        qso.QsoTag.Add("tag_callwped");
                    }


                    if (exceptionRecord != null)
                    {
                        // A ClubLog record clears the QSO's error flag. The zone-exception and SCL
                        // stages below do the same.
                        qso.IsError = false;
                        LogWriter.Write("Exception record from CLUBLOG", Common.LogWriter.Log4OmLogLevel.Info);
                        LogWriter.Write("" + exceptionRecord.ToString(), Common.LogWriter.Log4OmLogLevel.Trace);


                        qso.QsoTag.Add("tag_clublog");

                        string oldDxcc = qso.Dxcc;
                        // The record's numeric ADIF value becomes the DXCC as text. The country
                        // name is then read from the table for that DXCC, but the continent comes
                        // from the ClubLog record itself.
                        qso.Dxcc = exceptionRecord.Adif.ToString();
                        var countryInfo = Storage.Storage.TheCountries.GetByDxcc(qso.Dxcc);
                        qso.Country = countryInfo.CountryName;
                        qso.Cont = exceptionRecord.Cont;

                        // Same rule as the table stage: zones change only when they are 0 or the
                        // DXCC moved. The CQ zone prefers the record's value when it is positive,
                        // and otherwise uses the table.
                        if (qso.Cqz == 0 || oldDxcc != qso.Dxcc)
                        {
                            if (exceptionRecord.Cqz > 0)
                            {
                                qso.Cqz = exceptionRecord.Cqz;
                            }
                            else
                            {
                                qso.Cqz = int.Parse(countryInfo.CqZone);
                            }

                        }
                        if (qso.Ituz == 0 || oldDxcc != qso.Dxcc)
                        {
                            // The ITU zone always comes from the country table, because the
                            // exception record supplies none here.
                            qso.Ituz = int.Parse(countryInfo.ItuZone);
                        }

                        // The grid locator is derived from the record's latitude and longitude.
                        // Lat and Lon keep the ToString form of those values.
                        qso.Gridsquare = MaidenheadLocator.LatLongToLocator(exceptionRecord.Latitude, exceptionRecord.Longitude);
                        LogWriter.Write("Grid with Clublog data: >" + qso.Gridsquare, Common.LogWriter.Log4OmLogLevel.Trace);

                        qso.Lat = exceptionRecord.Latitude.ToString();
                        qso.Lon = exceptionRecord.Longitude.ToString();
                    }
                }
                catch (Exception ex2)
                {
                    LogWriter.Write("Error getting info from CLUBLOG to " + fullCallsign, ex2);
                }

                // The zone exception is a separate try, so it still runs if the exception-record
                // step failed. A positive value overrides whatever Cqz the earlier stages set; 0
                // leaves it alone.
                try
                {
                    int zoneException = 0;
                    if (historic)
                    {
                        LogWriter.Write("Getting historic zone exception ", Common.LogWriter.Log4OmLogLevel.Info);
                        zoneException = Storage.Storage.TheClubLogDatabase.GetZoneException(fullCallsign, date);
                        LogWriter.Write("Zone exception is " + zoneException.ToString(), Common.LogWriter.Log4OmLogLevel.Trace);
                    }
                    else
                    {
                        zoneException = Storage.Storage.TheClubLogDatabase.GetActualZoneException(fullCallsign);
                        LogWriter.Write("Zone exception is " + zoneException.ToString(), Common.LogWriter.Log4OmLogLevel.Trace);
                    }

                    if (zoneException > 0)
                    {
                        qso.IsError = false;
                        qso.Cqz = zoneException;
                    }
                }
                catch (Exception ex2)
                {
                    LogWriter.Write("Error getting zone exception info from CLUBLOG to " + fullCallsign, ex2);
                }

            }

            //SCL lookup
            if (Storage.Storage.TheUserConfiguration.UseSclLookup && searchScl)
            {
                try
                {
                    SCLItems sclResult = new SCLItems();
                    if (historic)
                    {
                        // The date string is normalised with ConvertDate and then parsed. A parse
                        // failure throws, and the catch below only logs it. Both branches pass the
                        // date, one to the dated lookup and one to the current lookup.
                        sclResult = Storage.Storage.TheScl.GetByCallsign(fullCallsign, DateTime.Parse(date.ConvertDate()));
                    }
                    else
                    {
                        sclResult = Storage.Storage.TheScl.GetActualByCallsign(fullCallsign, DateTime.Parse(date.ConvertDate()));
                    }
                    // Any record at all earns the tag_scl_exist tag, but only the record returned
                    // by GetActive changes the QSO's fields.
                    if (sclResult.Count > 0)
                    {
                        qso.IsError = false;
                        qso.QsoTag.Add("tag_scl_exist");
                        LogWriter.Write("SCL records from SCL >" + sclResult.Count.ToString() + ")", Common.LogWriter.Log4OmLogLevel.Info);
                    }
                    SCLItem activeRecord = sclResult.GetActive();
                    if (activeRecord != null)
                    {
                        LogWriter.Write("Exact SCL record ", Common.LogWriter.Log4OmLogLevel.Info);

                        qso.QsoTag.Add("tag_scl_active");
                        // The DXCC comes from the SCL record, while country, continent and zones
                        // come from the table entry for that DXCC. TryParse leaves an existing
                        // zone untouched when the table text is not numeric.
                        qso.Dxcc = activeRecord.Dxcc;
                        qso.Iota = activeRecord.Iota;
                        if (!string.IsNullOrEmpty(activeRecord.Iota))
                        {
                            qso.QsoTag.Add("tag_iota:" + activeRecord.Iota);
                        }
                        var countryInfo = Storage.Storage.TheCountries.GetByDxcc(activeRecord.Dxcc);
                        qso.Country = countryInfo.CountryName;
                        qso.Cont = countryInfo.Continent;
                        int cqz = 0;
                        if (int.TryParse(countryInfo.CqZone, out cqz))
                        {
                            qso.Cqz = cqz;
                        }
                        int ituz = 0;
                        if (int.TryParse(countryInfo.ItuZone, out ituz))
                        {
                            qso.Ituz = ituz;
                        }
                        qso.QslVia = activeRecord.QslInfo;

                        // The grid is taken from the country entry, replacing any grid set from
                        // ClubLog coordinates.
                        qso.Gridsquare = MaidenheadLocator.ObtainLocatorFromCountry(countryInfo);
                        qso.QsoTag.Add("tag_ituz:" + activeRecord.QslInfo);
                    }
                }
                catch (Exception ex2)
                {
                    LogWriter.Write("Error getting info from SCL to " + fullCallsign, ex2);
                }
            }
        }

        /// <summary>
        /// Works on a Country instead of a QSO, and the result must be taken from the return value,
        /// because the stages below can replace the object with a fresh table entry. The table is
        /// searched only when forced or when the DXCC is missing; there is no CheckQSOCountry
        /// fallback here.
        /// </summary>
        public static Country GetCountryInformation(Country country, string fullCallsign, string date, bool searchCallsign, bool searchClublog, bool searchScl, bool historic)
        {
            if (searchCallsign || country.Dxcc == "0" || string.IsNullOrEmpty(country.Dxcc))
            {
                if (historic)
                {
                    // Unlike GetExternalInformation, the historic search here is keyed by the date
                    // string argument.
                    country = Storage.Storage.TheCountries.SearchCallsign(fullCallsign, date);
                }
                else
                {
                    country = Storage.Storage.TheCountries.SearchCallsign(fullCallsign, null);
                }
            }

            if (Storage.Storage.TheUserConfiguration.UseClubLogLookup && searchClublog)
            {
                try
                {
                    bool isCallWPed = false;
                    ExceptionRecord exceptionRecord = new ExceptionRecord();
                    if (historic)
                    {
                        exceptionRecord = Storage.Storage.TheClubLogDatabase.GetExceptionRecord(fullCallsign, date, out isCallWPed);
                    }
                    else
                    {
                        exceptionRecord = Storage.Storage.TheClubLogDatabase.GetActualExceptionRecord(fullCallsign, out isCallWPed);
                    }

                    if (isCallWPed)
                    {
                        country.CountryTag.Add("tag_callwped");
                    }


                    if (exceptionRecord != null)
                    {
                        // The table entry for the ClubLog ADIF number replaces the working
                        // Country, and continent and CQ zone are then copied from the exception
                        // record.
                        country = Storage.Storage.TheCountries.GetByDxcc(exceptionRecord.Adif.ToString());
                        country.CountryTag.Add("tag_clublog");
                        country.Continent = exceptionRecord.Cont;
                        country.CqZone = exceptionRecord.Cqz.ToString();
                        try
                        {
                            // Rebuilds a coordinate as text by treating its last two characters as
                            // the fraction. For example, the text "4025" gives str1 "2500" and
                            // str2 "40", so the result is "40.2500N". The text "-745" gives
                            // "7.4500S". Text shorter than two characters makes Substring throw,
                            // and the catch below then leaves the coordinate unset.
                            string temp = exceptionRecord.Latitude.ToString();
                            string str1 = temp.Substring(temp.Length - 2, 2).PadRight(4, '0');
                            string str2 = temp.Substring(0, temp.Length - 2).Replace("-", string.Empty);

                            if (temp.Contains("-"))
                            {
                                country.Latitude = str2 + "." + str1 + "S";
                            }
                            else
                            {
                                country.Latitude = str2 + "." + str1 + "N";
                            }

                            temp = exceptionRecord.Longitude.ToString();
                            str1 = temp.Substring(temp.Length - 2, 2).PadRight(4, '0');
                            str2 = temp.Substring(0, temp.Length - 2).Replace("-", string.Empty);

                            if (temp.Contains("-"))
                            {
                                country.Longitude = str2 + "." + str1 + "W";
                            }
                            else
                            {
                                country.Longitude = str2 + "." + str1 + "E";
                            }


                        }
                        catch
                        {
                            // a callsign like CT7 picks up Longitude 350. Just suppress.
                        }
                    }
                }
                catch
                {

                }

                // A positive zone exception replaces CqZone as text; 0 means none was found.
                try
                {
                    int zoneException = 0;
                    if (historic)
                    {
                        zoneException = Storage.Storage.TheClubLogDatabase.GetZoneException(fullCallsign, date);
                    }
                    else
                    {
                        zoneException = Storage.Storage.TheClubLogDatabase.GetActualZoneException(fullCallsign);
                    }

                    if (zoneException > 0)
                    {
                        country.CqZone = zoneException.ToString();
                    }
                }
                catch
                {

                }

            }
            //SCL lookup
            if (Storage.Storage.TheUserConfiguration.UseSclLookup && searchScl)
            {
                // This stage has no try block, so a failing date parse or lookup propagates to the
                // caller, unlike the SCL stage in GetExternalInformation.
                SCLItems sclResult;
                if (historic)
                {
                    sclResult = Storage.Storage.TheScl.GetByCallsign(fullCallsign, DateTime.Parse(date.ConvertDate()));
                }
                else
                {
                    sclResult = Storage.Storage.TheScl.GetActualByCallsign(fullCallsign, DateTime.Parse(date.ConvertDate()));
                }

                if (sclResult.Count > 0)
                {
                    country.CountryTag.Add("tag_scl_exist");
                }
                SCLItem activeRecord = sclResult.GetActive();
                if (activeRecord != null)
                {

                    // An active SCL record replaces the working Country with the table entry for
                    // its DXCC, and the tags that follow are added to that new object.
                    country = Storage.Storage.TheCountries.GetByDxcc(activeRecord.Dxcc);
                    country.CountryTag.Add("tag_scl_active");
                    country.CountryTag.Add("tag_ituz:" + activeRecord.QslInfo);
                    if (!string.IsNullOrEmpty(activeRecord.Iota))
                    {
                        country.CountryTag.Add("tag_iota:" + activeRecord.Iota);
                    }
                }
            }

            // This may be the passed-in instance or a table entry substituted by the ClubLog or
            // SCL stages.
            return country;
        }

        /// <summary>
        /// Resolves the country in three steps, stopping at the first valid result: the QSO's
        /// current DXCC, then its country name, then a dated search on the callsign. Zones are
        /// filled only when they are still 0, so values set earlier are kept. Any exception,
        /// including a non-numeric zone in int.Parse, is logged and leaves whatever fields were
        /// already assigned.
        /// </summary>
        public static void CheckQSOCountry(QSO qso, string fullCallsign, string qsoDate)
        {
            try
            {
                // The DXCC lookup is tried first because it is an exact key. An empty or "0" DXCC
                // reaches the name and callsign steps only if GetByDxcc reports it invalid.
                var tempCountry = Storage.Storage.TheCountries.GetByDxcc(qso.Dxcc);
                if (tempCountry.Valid)
                {
                    qso.Country = tempCountry.CountryName;
                    qso.Dxcc = tempCountry.Dxcc;
                    qso.Pfx = tempCountry.ArrlPrefix;
                    qso.Cont = tempCountry.Continent;
                    if (qso.Cqz == 0)
                    {
                        qso.Cqz = int.Parse(tempCountry.CqZone);
                    }
                    if (qso.Ituz == 0)
                    {
                        qso.Ituz = int.Parse(tempCountry.ItuZone);
                    }
                }
                else
                {

                    // The name lookup returns early on success, so the callsign search runs only
                    // when both the DXCC and the name fail.
                    tempCountry = Storage.Storage.TheCountries.GetByCountryName(qso.Country);
                    if (tempCountry.Valid)
                    {
                        qso.Country = tempCountry.CountryName;
                        qso.Pfx = tempCountry.ArrlPrefix;
                        qso.Dxcc = tempCountry.Dxcc;
                        qso.Cont = tempCountry.Continent;
                        if (qso.Cqz == 0)
                        {
                            qso.Cqz = int.Parse(tempCountry.CqZone);
                        }
                        if (qso.Ituz == 0)
                        {
                            qso.Ituz = int.Parse(tempCountry.ItuZone);
                        }

                        return;
                    }


                    // qsoDate is passed through as given to the callsign search.
                    tempCountry = Storage.Storage.TheCountries.SearchCallsign(fullCallsign, qsoDate);
                    if (tempCountry.Valid)
                    {
                        qso.Country = tempCountry.CountryName;
                        qso.Pfx = tempCountry.ArrlPrefix;
                        qso.Dxcc = tempCountry.Dxcc;
                        qso.Cont = tempCountry.Continent;
                        if (qso.Cqz == 0)
                        {
                            qso.Cqz = int.Parse(tempCountry.CqZone);
                        }
                        if (qso.Ituz == 0)
                        {
                            qso.Ituz = int.Parse(tempCountry.ItuZone);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write("Error when getting DXCC from full callsign en CheckQSOCountry " + fullCallsign, ex);
            }
        }

        /// <summary>
        /// Resolves the country using the QSO's own call and date.
        /// </summary>
        public static void CheckQSOCountry(QSO qso)
        {

            CheckQSOCountry(qso, qso.Call, qso.QsoDate);
        }

        /// <summary>
        /// Reports Submitted when the enum member's name appears anywhere inside the status text. A
        /// null status makes Contains throw, and the catch turns that into NotSent.
        /// </summary>
        public static SubmissionStatusEnum GetSubmissionStatus(string submissionStatus, SubmissionTypeEnum awardSponsor)
        {
            try
            {
                if (submissionStatus.Contains(awardSponsor.ToString()))
                {
                    return SubmissionStatusEnum.Submitted;
                }
                else
                {
                    return SubmissionStatusEnum.NotSent;
                }
            }
            catch
            {
                return SubmissionStatusEnum.NotSent;
            }
        }


        /// <summary>
        /// Adds a flag on top of the plain split: isOutsideCountry becomes true when the extracted
        /// prefix matches any country's prefix pattern. The return value is the inner extraction
        /// result; any exception is logged and gives false with empty outputs.
        /// </summary>
        public static bool ExtractCallsign(string tempCallsign, out string callsign, out bool isOutsideCountry)
        {
            callsign = string.Empty;
            isOutsideCountry = false;
            try
            {
                string prefix = string.Empty;
                isOutsideCountry = false;


                bool result = ExtractCallsign(tempCallsign, out callsign, out prefix);
                foreach (Country item in Storage.Storage.TheCountries.CountryList)
                {
                    // Removing the ^ and $ anchors lets a country pattern match anywhere inside
                    // the prefix, and removing slashes drops them from the pattern. A new Regex is
                    // built for every country on every call.
                    var regex1 = new Regex(item.PrefixList.Replace("^", string.Empty).Replace("$", string.Empty).Replace("/", string.Empty), RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant);
                    if (regex1.Match(prefix).Success)
                    {
                        isOutsideCountry = true;
                        break;
                    }

                }
                return result;
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                return false;
            }
        }





        /// <summary>
        /// Splits a slashed call into base callsign and prefix; a call without a slash is the
        /// callsign with an empty prefix. It returns false when the text is no call (or a
        /// non-standard call with a slash); both out values then stay empty. Exceptions are
        /// rethrown to the caller.
        /// </summary>
        public static bool ExtractCallsign(string tempCallsign, out string callsign, out string prefix)
        {
            prefix = string.Empty;
            callsign = string.Empty;

            try
            {
                tempCallsign = RemovePortableStrings(tempCallsign);

                string notExtractable = string.Empty;

                // Builds an alternation such as "|A|B" from the configured non-standard calls. The
                // leading empty alternative can never fire after at least one character, so only a
                // first part exactly equal to a listed call is excluded.
                if (Constants.NonStandardCallsign.Count > 0)
                {
                    foreach (string item in Constants.NonStandardCallsign)
                    {

                        notExtractable = notExtractable + "|" + item.Trim().ToUpper();
                    }
                }
                string alfanumericDxcc = @"^(?<PrefixOrCallsign1>[a-zA-Z\d]{1,})";
                // The negative lookbehind blocks the slash part when the first segment is a listed
                // non-standard call. The trailing $ then fails for any such call that still has a
                // slash, so the method returns false.
                string excludeCallsign = "(?<!^(" + notExtractable + "))";
                // Matches one alphanumeric segment, optionally followed by one or two
                // slash-separated segments, and nothing else. For example, "EA/K1ABC" gives part 1
                // "EA" and part 2 "K1ABC".
                var result = new Regex(alfanumericDxcc + "(" + excludeCallsign + @"/(?<PrefixOrCallsign2>[a-zA-Z\d]{1,})(/(?<PrefixOrCallsign3>[a-zA-Z\d]{1,}))?)?$",
                    RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.CultureInvariant);

                var match = result.Match(tempCallsign);
                if (match.Success)
                {
                    string callsignPart1 = match.Groups["PrefixOrCallsign1"].Value.ToString().Replace("/", string.Empty);
                    string callsignPart2 = match.Groups["PrefixOrCallsign2"].Value.ToString().Replace("/", string.Empty);
                    string prefixExtracted = match.Groups["PrefixOrCallsign3"].Value.ToString().Replace("/", string.Empty);

                    prefix = string.Empty;
                    callsign = callsignPart1;

                    // The second segment, when present, is taken as the prefix before the length
                    // checks decide which part is the call.
                    if (callsignPart2.Length > 0)
                    {
                        prefix = callsignPart2;
                    }
                    else
                    {
                        if (prefixExtracted.Length > 0)
                        {
                            prefix = prefixExtracted;
                        }
                    }

                    // The longer segment is taken as the callsign. For example, with "EA/K1ABC"
                    // the prefix "K1ABC" (5 chars) is longer than "EA" (2), so the result is
                    // callsign K1ABC and prefix EA.
                    if (prefix.Length > callsignPart1.Length)
                    {
                        // then it is reversed. Prefix is the real callsign
                        callsign = prefix;
                        prefix = callsignPart1;
                    }

                    // if Callsign1 is like Callsign2 we have inversed the callsign
                    if (prefix.Length == callsignPart1.Length)
                    {
                        foreach (Country countryItem in Storage.Storage.TheCountries.CountryList)
                        {
                            var regex1 = new Regex(countryItem.PrefixList.Replace("^", "{"), RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant);
                            match = regex1.Match(callsign);
                            if (match.Success)
                            {
                                callsign = prefix;
                                prefix = callsignPart1;
                                break;
                            }
                        }
                    }
                    return true;
                }

                // Text that does not fit the pattern, such as a call with three slashes or with
                // characters other than letters and digits, gives false with both outputs empty.
                return false;
            }
            catch
            {
                throw;
            }
        }



        /// <summary>
        /// Same split as the three-argument overload, with the prefix discarded.
        /// </summary>
        public static bool ExtractCallsign(string tempCallsign, out string callsign)
        {
            string prefix = string.Empty;
            return ExtractCallsign(tempCallsign, out callsign, out prefix);
        }

        /// <summary>
        /// Normalises a call: backslashes become slashes, letters are uppercased, and portable,
        /// band and mode suffixes are removed. The loop repeats until a full pass leaves the length
        /// unchanged, so stacked suffixes all go. For example, "k1abc/p/qrp" becomes "K1ABC/P/QRP";
        /// the first pass strips "/QRP", the second strips "/P", and the third makes no change and
        /// ends the loop with "K1ABC".
        /// </summary>
        private static string RemovePortableStrings(string tempCallsign)
        {
            int originalLenght = 0;
            int newLenght = 0;

            tempCallsign = tempCallsign.Replace("\\", "/").ToUpper();

            do
            {
                originalLenght = tempCallsign.Length;
                if (tempCallsign.EndsWith("/M") || tempCallsign.EndsWith("/@") || tempCallsign.EndsWith("/MM") ||
                    tempCallsign.EndsWith("/P") ||
                    tempCallsign.EndsWith("/PM") || tempCallsign.EndsWith("/B") || tempCallsign.EndsWith("/BM") ||
                    tempCallsign.EndsWith("/J") || tempCallsign.EndsWith("/1") || tempCallsign.EndsWith("/2") ||
                    tempCallsign.EndsWith("/3") || tempCallsign.EndsWith("/4") || tempCallsign.EndsWith("/5"))
                {
                    // The suffixes differ in length (/M, /MM, /PM), so the cut is at the last slash.
                    tempCallsign = tempCallsign.Substring(0, tempCallsign.LastIndexOf('/'));
                }
                // These longer suffixes are checked after the short ones in the same pass, so one
                // pass can strip, for example, "/QRP" and then leave "/M" for the next pass.
                if (tempCallsign.EndsWith("/AM") ||
                    tempCallsign.EndsWith("/AE") || tempCallsign.EndsWith("/QRP"))
                {
                    tempCallsign = tempCallsign.Substring(0, tempCallsign.LastIndexOf('/'));
                }
                if (tempCallsign.EndsWith("/MOBILE"))
                {
                    tempCallsign = tempCallsign.Substring(0, tempCallsign.LastIndexOf('/'));
                }


                // Band and mode tags are replaced by a bare slash wherever they occur, not only at
                // the end.
                tempCallsign = tempCallsign.Replace("/40M", "/");
                tempCallsign = tempCallsign.Replace("/30M", "/");
                tempCallsign = tempCallsign.Replace("/MM", "/");
                tempCallsign = tempCallsign.Replace("/20M", "/");
                tempCallsign = tempCallsign.Replace("/17M", "/");
                tempCallsign = tempCallsign.Replace("/15M", "/");
                tempCallsign = tempCallsign.Replace("/12M", "/");
                tempCallsign = tempCallsign.Replace("/10M", "/");
                tempCallsign = tempCallsign.Replace("/80M", "/");
                tempCallsign = tempCallsign.Replace("/60M", "/");
                tempCallsign = tempCallsign.Replace("/160M", "/");
                tempCallsign = tempCallsign.Replace("/SSB", "/");
                tempCallsign = tempCallsign.Replace("/CW", "/");
                tempCallsign = tempCallsign.Replace("/FM", "/");
                tempCallsign = tempCallsign.Replace("/C4", "/");
                tempCallsign = tempCallsign.Replace("/PHONE", "/");
                tempCallsign = tempCallsign.Replace("/DIGI", "/");



                newLenght = tempCallsign.Length;
            } while (originalLenght != newLenght);

            return tempCallsign;

        }

        /// <summary>
        /// Returns the base call in uppercase when extraction succeeds. On failure or exception,
        /// the input comes back exactly as given, with no uppercasing or suffix removal.
        /// </summary>
        public static string ExtractRealCallsign(string tempCallsign)
        {
            string callsign = string.Empty;
            string prefix = string.Empty;

            try
            {
                if (ExtractCallsign(tempCallsign, out callsign, out prefix))
                {
                    return callsign;
                }
                else
                {
                    return tempCallsign;
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                return tempCallsign;
            }
        }

        /// <summary>
        /// The forced online and offline settings decide the result without any network access.
        /// Otherwise the outcome of a DNS resolution sets both the return value and the shared
        /// Storage.InternetConnected flag.
        /// </summary>
        public static bool CheckInternetConnection(string url)
        {
            try
            {
                if (Storage.Storage.TheProgramConfig.InternetStatus == InternetStatusEnum.ForceConnected)
                {
                    Storage.Storage.InternetConnected = true;
                    LogWriter.Write("QRZ: Online mode forced", Common.LogWriter.Log4OmLogLevel.Info);
                    return true;
                }

                if (Storage.Storage.TheProgramConfig.InternetStatus == InternetStatusEnum.ForceDisconnected)
                {
                    Storage.Storage.InternetConnected = false;
                    LogWriter.Write("QRZ: Offline mode forced", Common.LogWriter.Log4OmLogLevel.Info);
                    return false;
                }


                // The argument is resolved as a host name only and no connection is opened; any
                // resolution failure lands in the catch and marks the program offline.
                Dns.GetHostEntry(url);

                Storage.Storage.InternetConnected = true;
                LogWriter.Write("QRZ: Connected", Common.LogWriter.Log4OmLogLevel.Info);
                return true;
            }
            catch (Exception ex)
            {

                LogWriter.Write("QRZ: Error connecting - Offline mode forced", Common.LogWriter.Log4OmLogLevel.Info);
                LogWriter.Write(ex, Common.LogWriter.Log4OmLogLevel.Trace);
                Storage.Storage.InternetConnected = false;
                return false;
            }
        }
    }
}
