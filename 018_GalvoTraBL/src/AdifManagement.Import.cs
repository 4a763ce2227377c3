/*
 * Turns ADIF text into QSO objects. ImportAdif checks the input for a header, cuts the text after
 * it into records at each end-of-record marker, and walks every record one field at a time through
 * ParseAdif and SetEntityValue. At each end of record it finishes the QSO: a clock-based id, the
 * contest flag, mode conversion, defaults, an optional external lookup and a state fix. The QSO
 * then goes into the returned Log. ImportSingleQSOFromAdif runs the same field walk over one
 * record and returns that QSO, flagging errors on it. Both report progress and per-record notes
 * through WorkedEvent, keyed by a running record number.
 */
using System;
using System.Text.RegularExpressions;
using GalvoTra.Common;
using GalvoTra.BE;
using GalvoTra.Storage;

namespace GalvoTra.BL
{
    public partial class AdifManagement
    {
        // Import log ADIF
        public Log ImportAdif(string adif, bool fixMissingCountry, bool historic, bool fullChecks)
        {
            // Any failure outside the per-record handling ends here and yields an empty Log, so
            // callers get the same result for bad input as for input with no records.
            try
            {
                LogWriter.Write("AdifManagement: ImportAdif", LogWriter.Log4OmLogLevel.Info);
                // The test ignores case and finds "EOH" anywhere in the text, not only inside a
                // header marker. Input without it throws, and the outer catch turns that into an
                // empty Log.
                if (!adif.ToUpper().Contains("EOH"))
                {
                    LogWriter.Write("AdifManagement: e) Error importing ADIF. File don't have header", LogWriter.Log4OmLogLevel.Info);
                    throw new Exception("Error importing ADIF file");
                }

                // normalize the adif file
                var adifversion = "2";
                // With no version field the value stays "2", which makes mode conversion try the
                // v2 table first.
                if (adif.ToUpper().Contains("<ADIF_VER:"))
                {
                    // The skip of 11 passes over the 10 characters of "<ADIF_VER:" and the one-digit
                    // length, so "<ADIF_VER:5>3.1.0" yields "3". Only the major version digit is
                    // kept.
                    adifversion = adif.Substring(adif.ToUpper().IndexOf("<ADIF_VER:") + 11, 1);
                }

                bool foundEOH = true;
                QSO qso = null;
                int l_pos = 0;
                string l_entry = string.Empty;
                Log log = new Log();
                // The clock is read once per import; every record id is derived from this value by
                // adding fixed steps.
                DateTime l_QsoId = DateTime.UtcNow;
                string l_PartialTag = string.Empty;

                var recordNumber = 0;
                // Only all-lower and all-upper markers are folded, because the IndexOf and
                // Contains calls below are case-sensitive. Mixed forms such as "<Eoh>" are left as
                // they are, which is when the no-header branch below runs.
                adif = adif.Replace("<eor>", "<EOR>");
                adif = adif.Replace("<eoh>", "<EOH>");
                adif = adif.Replace("<EOH>", "<EOH>\r\n");
                var l_adif = string.Empty;

                // Adding 5, the length of "<EOH>", starts the record text right after the header
                // marker.
                if (adif.Contains("<EOH>"))
                    l_adif = adif.Substring(adif.IndexOf("<EOH>") + 5);
                else
                    l_adif = adif.Substring(adif.IndexOf("<")); // there is no header

                // The split ignores case, so mixed-case end-of-record markers still separate
                // records. The piece after the last marker is usually blank, and the check below
                // skips it.
                var qsos = System.Text.RegularExpressions.Regex.Split(l_adif, "<EOR>", RegexOptions.IgnoreCase | RegexOptions.Compiled);
                foreach (string s in qsos)
                {
                    if (string.IsNullOrEmpty(s.Trim()))
                        continue;

                    // Putting the marker back guarantees that the last field has a following "<".
                    // Without it the field cut below would compute a negative length and the whole
                    // record would fail.
                    var l_currentQso = s.Trim() + "<EOR>"; // to avoid some errors

                    try
                    {
                        // Each record starts from a fresh QSO, so fields from a failed or earlier
                        // record never carry over.
                        qso = new QSO();
                        foundEOH = false;
                        l_pos = 0;

                        // Each pass removes one field from the front. For "<CALL:4>TEST
                        // <BAND:3>20M<EOR>" the first pass takes "<CALL:4>TEST " and leaves
                        // "<BAND:3>20M<EOR>".
                        while (l_currentQso.Length > 0)
                        {
                            l_pos = 0;
                            // Once only the marker is left, the whole remainder becomes the entry.
                            // Cutting it empties the string and ends the loop.
                            if (l_currentQso.Trim() != "<EOR>")
                            {
                                var tag = l_currentQso.IndexOf("<", l_pos);
                                //the string between the two "<" signs (one string) => "<call:6>o4wbl "
                                l_entry = l_currentQso.Substring(tag, l_currentQso.IndexOf("<", tag + 1) - tag);
                            }
                            else
                            {
                                //Log qso as is
                                l_entry = l_currentQso;
                            }

                            // The remainder is cut before the trailing line break is stripped, so
                            // the break is consumed along with the field.
                            l_currentQso = l_currentQso.Substring(l_entry.Length);
                            if (l_entry.EndsWith("\r\n"))
                            {
                                l_entry = l_entry.Substring(0, l_entry.Length - 2);
                            }

                            string l_DataType = string.Empty;

                            if (l_entry != "<EOR>")
                            {
                                try
                                {
                                    // ParseAdif returns the tag name and puts the field's value
                                    // text in l_DataType. An empty value later means the field is
                                    // ignored.
                                    l_PartialTag = ParseAdif(l_entry.Trim(), out l_DataType);
                                    LogWriter.Write("AdifManagement: Line: " + l_entry.Trim() + " has been parsed to tag " + l_PartialTag + " - " + l_DataType, LogWriter.Log4OmLogLevel.Trace);
                                }
                                catch (Exception e)
                                {
                                    WorkedEvent?.Invoke(recordNumber, "Cannot parse QSO with call: " + qso.Call.ToString() + " in entry [" + l_entry + "]");
                                    LogWriter.Write("ImportADIF: Cannot parse QSO with call: " + qso.Call.ToString() + " in entry [" + l_entry + "]", e);
                                    // The bad field has already been removed from the remainder,
                                    // so continuing moves to the next field and does not loop on
                                    // the same one.
                                    continue;
                                }
                            }
                            else
                                l_PartialTag = "EOR";

                            if (l_PartialTag == "EOR")
                            {
                                foundEOH = false;
                                if (qso != null)
                                {
                                    // Each committed record moves the base UTC time on by 10 ms, the
                                    // id's last digit, so records in one import get successive ids
                                    // from a single clock reading.
                                    l_QsoId = l_QsoId.AddMilliseconds(10);
                                    // The format gives 16 digits ending in hundredths of a second,
                                    // which fits in a long. A 10 ms step therefore raises the id
                                    // by one, and after ff reaches 99 the seconds field carries.
                                    qso.QsoId = long.Parse(l_QsoId.ToString("yyyyMMddHHmmssff"));
                                    qso.ValidatedCallsign = true;
                                    qso.Dirty = true;

                                    // See if it's contest
                                    if (!string.IsNullOrEmpty(qso.Srx) || !string.IsNullOrEmpty(qso.SrxString) || !string.IsNullOrEmpty(qso.Stx) || !string.IsNullOrEmpty(qso.StxString) || !string.IsNullOrEmpty(qso.ContestId))
                                    {
                                        // Any serial number, exchange string or contest id on the
                                        // record marks it as a contest QSO.
                                        qso.Contest = true;
                                    }

                                    // Check mode
                                    var originalmode = qso.Mode;
                                    // Conversion runs when the mode is unknown to the internal
                                    // list, or when a submode is present even though the mode is
                                    // known.
                                    if (!Storage.Storage.TheModeList.Contains(qso.Mode) || (Storage.Storage.TheModeList.Contains(qso.Mode) && !string.IsNullOrEmpty(qso.SubMode)))
                                    {
                                        // adifversion lives outside the record loop. After this
                                        // assignment, every later record in the same import also
                                        // takes the v3-first branch.
                                        if (!string.IsNullOrEmpty(qso.SubMode))
                                            adifversion = "3"; // if there's a SubMode we have to try v3 firts, if it doesn't exist then we try v2

                                        if (adifversion == "2")
                                        {
                                            // The v2 table is tried first and the v3 table second.
                                            // If neither gives a known mode, the record keeps the
                                            // mode it was imported with.
                                            qso.Mode = Storage.Storage.TheModeConversionList.V2ToInternal(qso.Mode);
                                            if (!Storage.Storage.TheModeList.Contains(qso.Mode))
                                            {
                                                qso.Mode = Storage.Storage.TheModeConversionList.V3ToInternal(qso.Mode, qso.SubMode);
                                            }

                                            // fix that if we cannot convert the mode we put the original one
                                            if (!Storage.Storage.TheModeList.Contains(qso.Mode))
                                                qso.Mode = originalmode;
                                        }
                                        else
                                        {
                                            // Here the order is reversed, v3 with the submode
                                            // first and then v2, with the same fallback to the
                                            // original mode.
                                            qso.Mode = Storage.Storage.TheModeConversionList.V3ToInternal(qso.Mode, qso.SubMode);
                                            if (!Storage.Storage.TheModeList.Contains(qso.Mode))
                                            {
                                                qso.Mode = Storage.Storage.TheModeConversionList.V2ToInternal(qso.Mode);
                                            }
                                            // fix that if we cannot convert the mode we put the original one
                                            if (!Storage.Storage.TheModeList.Contains(qso.Mode))
                                                qso.Mode = originalmode;
                                        }
                                    }

                                    // Hack to clean mode after conversion. It should be done inside the conversion code.
                                    qso.SubMode = string.Empty;
                                    // Each record that reaches this point is marked for insertion.
                                    qso.Action = QsoAction.Insert;

                                    // ADIF 3 has them pretty sure
                                    SetQSODefaults(qso);

                                    // Dxcc and Country are saved before the lookup so that any
                                    // changes it makes can be reported to the caller.
                                    if (fixMissingCountry)
                                    {
                                        var prefix = qso.Dxcc;
                                        var country = qso.Country;

                                        // Get external information
                                        SharedFunctionsManagement.GetExternalInformation(qso, qso.Call, qso.QsoDate, fullChecks, fullChecks, fullChecks, historic);
                                        if (prefix != qso.Dxcc)
                                            WorkedEvent?.Invoke(recordNumber, qso.LogInformation() + " updated " + qso.Dxcc + " instead of " + prefix);
                                        // A country change is reported only when the DXCC stayed
                                        // the same, so a record produces at most one of these two
                                        // messages.
                                        if (country != qso.Country && prefix == qso.Dxcc)
                                            WorkedEvent?.Invoke(recordNumber, qso.LogInformation() + " updated country " + qso.Country + " instead of " + country);
                                    }

                                    try
                                    {
                                        // The post-increment sends this record's number and then
                                        // advances it, so later messages refer to the next record.
                                        // Exceptions from subscribers are swallowed, so a handler
                                        // cannot stop the import.
                                        WorkedEvent?.Invoke(recordNumber++, string.Empty);
                                    }
                                    catch
                                    {
                                    }

                                    // When only the operator is known, it is copied into the
                                    // station callsign.
                                    if (string.IsNullOrEmpty(qso.StationCallsign) && !string.IsNullOrEmpty(qso.TheOperator))
                                        qso.StationCallsign = qso.TheOperator.ToString();

                                    // Sanitice the qso
                                    qso.State = Common.Functions.FixState(qso.Dxcc, qso.State, Storage.Storage.WasStates);

                                    // Only records that reach their end-of-record marker without
                                    // an exception are added to the log.
                                    log.Add(qso);
                                }

                                // A fresh QSO receives any fields that follow the marker inside
                                // the same chunk.
                                qso = new QSO();
                            }
                            else if (l_DataType != string.Empty && foundEOH == false)
                            {
                                // <QSO_DATE:8> is assigned to QSO_Date
                                try
                                {
                                    var logInformation = string.Empty;
                                    // A field that SetEntityValue cannot apply is dropped
                                    // silently, and the rest of the record still imports.
                                    SetEntityValue(qso, l_PartialTag, l_DataType, out logInformation);
                                    if (!string.IsNullOrEmpty(logInformation))
                                        WorkedEvent?.Invoke(recordNumber, qso.LogInformation() + logInformation);
                                }
                                catch
                                {
                                    // nothing to do here
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // A failure anywhere in a record drops that record only. The raw record is
                        // logged, a note is sent with the current record number, and the loop
                        // moves on to the next record.
                        LogWriter.Write("AdifManagement: [" + s.Trim(), e);
                        WorkedEvent?.Invoke(recordNumber, qso.LogInformation() + "AdifManagement: [" + s.Trim());
                        continue;
                    }
                    finally
                    {
                        // The reference is cleared whatever the outcome; the next record creates
                        // its own QSO before using it.
                        qso = null;
                    }
                }

                LogWriter.Write("AdifManagement: Imported log", LogWriter.Log4OmLogLevel.Info);
                return log;
            }
            catch (Exception e)
            {
                LogWriter.Write("AdifManagement: f) Exception importing ADIF", e);
                // The full input is written at trace level so that a failed import can be examined
                // afterwards.
                LogWriter.Write(adif, LogWriter.Log4OmLogLevel.Trace);
                return new Log();
            }
        }

        /// <summary>
        /// Treats the whole string as one record, with no header check and no split. Text after an
        /// end-of-record marker keeps writing into the same QSO and runs the finishing steps again.
        /// The last field needs a following "&lt;", such as a closing "&lt;EOR&gt;", or the walk
        /// throws and the QSO is flagged as an error.
        /// </summary>
        public QSO ImportSingleQSOFromAdif(string adif)
        {
            try
            {
                LogWriter.Write("AdifManagement: ImportSingleQSOFromAdif", LogWriter.Log4OmLogLevel.Info);

                QSO qso = new QSO();
                int l_pos = 0;
                string entry = string.Empty;
                DateTime l_QsoId = DateTime.UtcNow;
                string l_PartialTag = string.Empty;
                var recordNumber = 0;

                LogWriter.Write(adif, LogWriter.Log4OmLogLevel.Debug);
                // The copy is consumed field by field while the original adif string is kept for
                // the error log below.
                var l_temp = adif;
                try
                {
                    while (l_temp.Length > 0)
                    {
                        l_pos = 0;
                        if (l_temp.Trim() != "<EOR>")
                        {
                            var openAngleBracketIndex = l_temp.IndexOf("<", l_pos);
                            //the string between the two "<" signs (one string) => "<call:6>o4wbl "
                            entry = l_temp.Substring(openAngleBracketIndex, l_temp.IndexOf("<", openAngleBracketIndex + 1) - openAngleBracketIndex);
                        }
                        else
                        {
                            //Log qso as is
                            entry = l_temp;
                        }

                        // As in ImportAdif, the entry is cut from the front of the remainder
                        // before its line break is stripped.
                        l_temp = l_temp.Substring(entry.Length);
                        if (entry.EndsWith("\r\n"))
                            entry = entry.Substring(0, entry.Length - 2);

                        var dataType = string.Empty;

                        if (entry != "<EOR>")
                        {
                            try
                            {
                                l_PartialTag = ParseAdif(entry.Trim(), out dataType);
                                LogWriter.Write("AdifManagement: Line: " + entry.Trim() + " has been parsed to tag " + l_PartialTag + " - " + dataType, LogWriter.Log4OmLogLevel.Trace);
                            }
                            catch (Exception e)
                            {
                                // The unparsable field has already been removed, so the loop goes
                                // on with the next one.
                                WorkedEvent?.Invoke(recordNumber, "Cannot parse QSO with call: " + qso.Call.ToString() + " in entry [" + entry + "]");
                                LogWriter.Write("ImportADIF: Cannot parse QSO with call: " + qso.Call.ToString() + " in entry [" + entry + "]", e);
                                continue;
                            }
                        }
                        else
                            l_PartialTag = "EOR";

                        if (l_PartialTag == "EOR")
                        {
                            // This is the same clock-based id scheme as ImportAdif, but with a 1
                            // ms step.
                            l_QsoId = l_QsoId.AddMilliseconds(1);
                            qso.QsoId = long.Parse(l_QsoId.ToString("yyyyMMddHHmmssff"));
                            qso.ValidatedCallsign = true;
                            qso.Dirty = true;

                            // Check mode
                            var originalMode = qso.Mode;
                            if (!Storage.Storage.TheModeList.Contains(qso.Mode) || (Storage.Storage.TheModeList.Contains(qso.Mode) && !string.IsNullOrEmpty(qso.SubMode)))
                            {
                                // The conversion order here depends only on whether a submode is
                                // present, not on an ADIF version field.
                                if (string.IsNullOrEmpty(qso.SubMode))
                                {
                                    qso.Mode = Storage.Storage.TheModeConversionList.V2ToInternal(qso.Mode);
                                    if (!Storage.Storage.TheModeList.Contains(qso.Mode))
                                    {
                                        qso.Mode = Storage.Storage.TheModeConversionList.V3ToInternal(qso.Mode, string.Empty);
                                    }

                                    // we have to fix here that if we cannot convert the mode, we put the original one
                                    if (!Storage.Storage.TheModeList.Contains(qso.Mode))
                                        qso.Mode = originalMode;
                                }
                                else
                                {
                                    qso.Mode = Storage.Storage.TheModeConversionList.V3ToInternal(qso.Mode, qso.SubMode);
                                    if (!Storage.Storage.TheModeList.Contains(qso.Mode))
                                    {
                                        qso.Mode = Storage.Storage.TheModeConversionList.V2ToInternal(qso.Mode);
                                    }
                                    // we have to fix here that if we cannot convert the mode, we put the original one
                                    if (!Storage.Storage.TheModeList.Contains(qso.Mode))
                                        qso.Mode = originalMode;
                                }
                            }

                            // Get external information
                            SharedFunctionsManagement.GetExternalInformation(qso, qso.Call, qso.QsoDate, true, true, true, true);

                            // ADIF 3 has them pretty sure
                            SetQSODefaults(qso);

                            // See if it's contest
                            if (!string.IsNullOrEmpty(qso.Srx) || !string.IsNullOrEmpty(qso.SrxString) || !string.IsNullOrEmpty(qso.Stx) || !string.IsNullOrEmpty(qso.StxString) || !string.IsNullOrEmpty(qso.ContestId))
                                qso.Contest = true;

                            // Unlike ImportAdif, the external lookup always runs with every flag
                            // set, and it runs before the defaults and the contest check. The
                            // submode is left as it is.
                            qso.Action = QsoAction.Insert;
                            // The mode goes through one more internal normalization after
                            // conversion.
                            qso.Mode = Common.Functions.FixModeToInternal(qso.Mode);

                            try
                            {
                                // Subscriber exceptions are ignored, so reporting progress cannot
                                // abort the import.
                                WorkedEvent?.Invoke(recordNumber++, string.Empty);
                            }
                            catch
                            {
                                // nothing to do here
                            }
                        }
                        else if (dataType != string.Empty)
                        {
                            // <QSO_DATE:8> is assigned to QSO_Date
                            try
                            {
                                var logInformation = string.Empty;
                                // Field errors are swallowed, so one bad value leaves the rest of
                                // the QSO intact.
                                SetEntityValue(qso, l_PartialTag, dataType, out logInformation);
                                if (!string.IsNullOrEmpty(logInformation))
                                    WorkedEvent?.Invoke(recordNumber, qso.LogInformation() + logInformation);
                            }
                            catch
                            {
                                // nothing to do here
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    LogWriter.Write("AdifManagement: [" + l_temp, LogWriter.Log4OmLogLevel.Error, e);
                    // A walk failure keeps whatever fields were already set and marks the QSO as
                    // an error rather than discarding it.
                    qso.IsError = true;
                }

                // Sanitice the qso
                qso.State = Common.Functions.FixState(qso.Dxcc, qso.State, Storage.Storage.WasStates);
                // The state fix runs even on a QSO flagged as an error, using whatever DXCC it
                // holds.
                return qso;
            }
            catch (Exception e)
            {
                LogWriter.Write("AdifManagement: g) Exception importing ADIF", e);
                // Failures outside the walk return an empty QSO flagged as an error, so callers
                // can tell it apart from a successful import.
                return new QSO { IsError = true };
            }
        }
    }
}
