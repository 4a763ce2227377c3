/*
 * Copies one named ADIF field onto a QSO object and converts it on the way. Each call handles one
 * field. The field name picks a branch that does one of these: copies the text, changes its case,
 * parses a number, rescales a frequency, keeps one status letter, or splits a comma list into
 * award credits through SetCreditSubmitted and SetCreditGranted. The QSO is the only state carried
 * between calls, and some branches read it: MODE and SUBMODE combine in either order, SRX and STX
 * fill their string twins only when those are empty, and both the CALL suffix tests and the
 * explicit flag fields write Portable, Mobile and Qrp. The comma and frequency-scale warnings come
 * back as text in internalError, while other exceptions are logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GalvoTra.BE;
using GalvoTra.Common;
using GalvoTra.Storage;

namespace GalvoTra.BL
{
    public partial class AdifManagement
    {
        /// <summary>
        /// Applies one field to theQso, keyed by fieldName in any letter case. internalError starts
        /// empty and collects format warnings as text. Any exception is logged with the field name
        /// and value, then rethrown to the caller.
        /// </summary>
        private void SetEntityValue(QSO theQso, string fieldName, string fieldValue, out string internalError)
        {
            // This is reset on every call, so nothing carries over from the previous field, and a
            // caller reading several fields has to gather each field's warnings itself.
            internalError = string.Empty;

            try
            {
                // A null fieldName throws here, before any branch runs, and goes to the outer
                // catch, which logs it and rethrows it.
                switch (fieldName.ToUpper())
                {
                    case "ADDRESS":
                        theQso.Address = fieldValue;
                        break;

                    // Most fields below are copied as they are, with no trimming or validation.
                    case "AGE":
                        theQso.Age = fieldValue;
                        break;

                    case "A_INDEX":
                        // TryParse sets the out value to 0 on failure, so empty or non-numeric
                        // text stores 0 and is not reported.
                        int tempInt1 = 0;
                        int.TryParse(fieldValue, out tempInt1);
                        theQso.AIndex = tempInt1;
                        break;

                    case "ANT_AZ":
                        // Read as decimal and then truncated toward zero, so a fractional azimuth
                        // such as "123.7" stores 123. The dot is swapped for the current culture's
                        // separator before parsing.
                        var tempAntAZ = 0M;
                        // On a culture whose separator is a comma, "123.7" becomes "123,7" and
                        // parses as 123.7. On a dot culture the Replace leaves the text unchanged.
                        // Unlike the int fields, the Replace call throws on a null fieldValue.
                        decimal.TryParse(fieldValue.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out tempAntAZ);
                        // The explicit decimal-to-int cast throws OverflowException for a parsed
                        // value outside the int range, such as "3000000000", and that exception is
                        // logged and rethrown by the outer catch instead of storing 0.
                        theQso.AntAz = (int)tempAntAZ;
                        break;

                    case "ANT_EL":
                        int tempAntEl = 0;
                        // Unlike ANT_AZ, this field is parsed as an integer directly, so a
                        // fractional elevation such as "12.5" fails the parse and stores 0.
                        int.TryParse(fieldValue, out tempAntEl);
                        theQso.AntEl = tempAntEl;
                        break;

                    case "ANT_PATH":
                        // The value is lower-cased with the current culture. Empty text stays
                        // empty.
                        theQso.AntPath = fieldValue.ToLower();
                        break;

                    case "ARRL_SECT":
                        theQso.ArrlSect = fieldValue.ToLower();
                        break;

                    case "BAND":
                        // Band names are stored in lower case, so "20M" is kept as "20m".
                        theQso.Band = fieldValue.ToLower();
                        break;

                    case "BAND_RX":
                        // Unlike BAND, BAND_RX keeps its letter case as given.
                        theQso.BandRx = fieldValue;
                        break;

                    // The Portable, Mobile and Qrp flags are only ever set from the call suffix
                    // here, never cleared. The suffix test runs on the uppercased value, so
                    // "DL1ABC/p" sets the Portable flag.
                    case "CALL":
                        // The chained assignment also rewrites the local fieldValue, so the catch
                        // below would log the uppercased call rather than the text as received.
                        theQso.Call = fieldValue = fieldValue.ToUpper();
                        if (fieldValue.EndsWith("/P"))
                        {
                            theQso.Portable = true;
                            if (fieldValue.EndsWith("/QRP")) theQso.Qrp = true;
                        }

                        // A call such as "K1ABC/MM" does not end in "/M", so the second test is
                        // the one that sets Mobile for it.
                        if (fieldValue.EndsWith("/M") || fieldValue.EndsWith("/MM"))
                        {
                            theQso.Mobile = true;
                            if (fieldValue.EndsWith("/QRP")) theQso.Qrp = true;
                        }

                        // For example, "G4ABC/QRP" sets Qrp here and leaves Portable and Mobile as
                        // they were.
                        if (fieldValue.EndsWith("/QRP"))
                        {
                            theQso.Qrp = true;
                            if (fieldValue.EndsWith("/P")) theQso.Portable = true;
                            if (fieldValue.EndsWith("/M") || fieldValue.EndsWith("/MM")) theQso.Mobile = true;
                        }

                        // A plain call such as "DL1ABC" matches no suffix test, so its flags keep
                        // whatever earlier fields set.
                        break;

                    case "CHECK":
                        // The ADIF CHECK field is stored in ArrlCheck, and CLASS is stored in
                        // TheClass below. The property names differ from the field names.
                        theQso.ArrlCheck = fieldValue;
                        break;

                    case "CLASS":
                        theQso.TheClass = fieldValue;
                        break;

                    case "CREDIT_SUBMITTED":
                        // Award lists are split on commas and empty entries are dropped. Each
                        // award code is passed on as written, with no lookup or trimming.
                        foreach (var award in new List<string>(fieldValue.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries)))
                        {
                            // Each list entry is forwarded once, so "DXCC,DXCC" calls
                            // SetCreditSubmitted twice. What a repeat does is up to that method.
                            theQso.SetCreditSubmitted(award);
                        }

                        break;

                    case "CREDIT_GRANTED":
                        // The list is split the same way as CREDIT_SUBMITTED. For example,
                        // "DXCC,,WAS" yields two entries, because the empty entry between the
                        // commas is removed.
                        foreach (var award in new List<string>(fieldValue.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries)))
                        {
                            theQso.SetCreditGranted(award);
                        }

                        break;

                    case "COMMENT":
                        theQso.Comment = fieldValue;
                        break;

                    case "CONT":
                        // CONT, CNTY and COUNTRY are copied without being checked against DXCC or
                        // any list.
                        theQso.Cont = fieldValue;
                        break;

                    case "CNTY":
                        theQso.Cnty = fieldValue;
                        break;

                    case "CONTACTED_OP":
                        theQso.ContactedOp = fieldValue;
                        break;

                    case "CONTEST_ID":
                        theQso.ContestId = fieldValue;
                        break;

                    case "COUNTRY":
                        theQso.Country = fieldValue;
                        break;

                    case "CQZ":
                        int tempInt2 = 0;
                        // Zones parse as integers, so "05" stores 5 and "5a" stores 0.
                        int.TryParse(fieldValue, out tempInt2);
                        theQso.Cqz = tempInt2;
                        break;

                    case "DISTANCE":
                        var tempDistance = 0M;
                        // Distance takes the ANT_AZ path. For example, "1234.9" stores 1234, and
                        // text that fails to parse stores 0.
                        decimal.TryParse(fieldValue.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out tempDistance);
                        theQso.Distance = (int)tempDistance;
                        break;

                    case "DXCC":
                        // DXCC is kept as text, while CQZ and ITUZ are stored as integers. A value
                        // such as "291" is not checked against any list here.
                        theQso.Dxcc = fieldValue;
                        break;

                    case "EQ_CALL":
                        // EQ_CALL is stored as received. Unlike CALL, it is not upper-cased.
                        theQso.EqCall = fieldValue;
                        break;

                    case "EMAIL":
                        theQso.Email = fieldValue;
                        break;

                    case "EQSL_QSLRDATE":
                        theQso.EqslQslrdate = fieldValue;
                        break;

                    case "EQSL_QSLSDATE":
                        theQso.EqslQslsdate = fieldValue;
                        break;

                    case "EQSL_QSL_RCVD":
                        // Whitespace-only or empty input leaves the previous status untouched.
                        // Otherwise only the first character is kept, uppercased. For example, "
                        // yes" stores "Y". Null input throws here and ends up in the outer catch.
                        if (string.IsNullOrEmpty(fieldValue.Trim())) break;
                        
                        theQso.EqslQslRcvd = fieldValue.Trim().Substring(0, 1).ToUpper();
                        break;

                    case "EQSL_QSL_SENT":
                        if (string.IsNullOrEmpty(fieldValue.Trim())) break;
                        
                        // This uses the same first-letter rule as EQSL_QSL_RCVD.
                        theQso.EqslQslSent = fieldValue.Trim().Substring(0, 1).ToUpper();
                        break;

                    case "FORCE_INIT":
                        int tempInt3 = 0;
                        int.TryParse(fieldValue, out tempInt3);
                        theQso.ForceInit = tempInt3;
                        break;

                    // Frequencies arrive in MHz and are stored as kHz text with a dot decimal
                    // separator. For example, "14.025" becomes "14025".
                    case "FREQ":
                        // Empty input clears any previous Freq rather than keeping it. The QSL
                        // status fields work the other way and skip empty input.
                        if (string.IsNullOrEmpty(fieldValue))
                        {
                            theQso.Freq = string.Empty;
                            // The break skips both the comma check and the parse, so empty input
                            // adds no warning.
                            break;
                        }

                        // A comma only appends a warning to internalError, and the text is still
                        // parsed. On a comma-separator culture, "14,025" reads as 14.025.
                        if (fieldValue.Contains(','))
                            internalError = internalError + "Error: Freq string has comma. ";

                        // A bad number inside this inner try clears the field and the method
                        // returns normally. The caller then sees no exception and, unless a comma
                        // was present, no warning. Text such as "abc" or whitespace ends here.
                        try
                        {
                            // The dot is swapped for the current culture's separator because
                            // decimal.Parse reads with the current culture. Without this, "14.025"
                            // would fail or misparse on machines that use a comma.
                            var temp1 = decimal.Parse(fieldValue.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))*
                                        1000;
                            // A result below 100 kHz that is not zero is taken to be a value one
                            // step too small and is scaled by a further 1000. For example, "0.014"
                            // gives 14, which becomes 14000. A zero value is left as zero.
                            if ((temp1 < 100) && (temp1 != 0))
                            {
                                // The warning carries the value before scaling, so for "0.014" it
                                // shows 14.
                                internalError = internalError + "Warning: Using Mhz in SQLite is not SWR2 complaint! Fixing...[" + temp1 + "]. ";
                                temp1 *= 1000;
                            }

                            // The invariant culture always writes a dot, so the stored text does
                            // not depend on the machine's culture.
                            theQso.Freq = temp1.ToString(CultureInfo.InvariantCulture).Replace(
                                CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ".");
                        }
                        catch
                        {
                            theQso.Freq = string.Empty;
                        }

                        break;

                    // Same conversion as FREQ, but without the below-100 correction. For example,
                    // "7.1" gives "7100".
                    case "FREQ_RX":
                        // As with FREQ, an empty value clears FreqRx.
                        if (string.IsNullOrEmpty(fieldValue))
                        {
                            theQso.FreqRx = string.Empty;
                            break;
                        }

                        // The warning text matches the one for FREQ, so a reader of internalError
                        // cannot tell which of the two fields raised it.
                        if (fieldValue.Contains(','))
                            internalError = internalError + "Error: Freq string has comma. ";

                        try
                        {
                            // There is no below-100 correction here, so "0.0071" is stored as
                            // "7.1000" instead of being scaled up. In the same way, "7.1" is
                            // stored as "7100.0".
                            var temp1 = decimal.Parse(fieldValue.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))*
                                        1000;
                            theQso.FreqRx = temp1.ToString(CultureInfo.InvariantCulture).Replace(
                                CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ".");
                        }
                        catch
                        {
                            // A parse failure clears FreqRx and adds no warning.
                            theQso.FreqRx = string.Empty;
                        }

                        break;

                    case "GRIDSQUARE":
                        theQso.Gridsquare = fieldValue;
                        break;

                    case "IOTA":
                        // IOTA and IOTA_ISLAND_ID are separate properties, and both are stored
                        // without format checks.
                        theQso.Iota = fieldValue;
                        break;

                    case "IOTA_ISLAND_ID":
                        theQso.IotaIslandId = fieldValue;
                        break;

                    case "ITUZ":
                        int tempInt4 = 0;
                        int.TryParse(fieldValue, out tempInt4);
                        theQso.Ituz = tempInt4;
                        break;

                    case "K_INDEX":
                        int tempInt5 = 0;
                        int.TryParse(fieldValue, out tempInt5);
                        // As with the other int fields, a value outside the int range fails
                        // TryParse and stores 0.
                        theQso.KIndex = tempInt5;
                        break;

                    case "LAT":
                        // Latitude and longitude stay as ADIF text, with no conversion to degrees
                        // here.
                        theQso.Lat = fieldValue;
                        break;

                    case "LON":
                        theQso.Lon = fieldValue;
                        break;

                    case "LOTW_QSLRDATE":
                        theQso.LotwQslrdate = fieldValue;
                        break;

                    case "LOTW_QSLSDATE":
                        theQso.LotwQslsdate = fieldValue;
                        break;

                    case "LOTW_QSL_RCVD":
                        if (string.IsNullOrEmpty(fieldValue.Trim())) break;
                        
                        // This applies the same first-letter rule to the LoTW received status.
                        theQso.LotwQslRcvd = fieldValue.Trim().Substring(0, 1).ToUpper();
                        break;

                    case "LOTW_QSL_SENT":
                        if (string.IsNullOrEmpty(fieldValue.Trim())) break;
                        
                        theQso.LotwQslSent = fieldValue.Trim().Substring(0, 1).ToUpper();
                        break;

                    case "MAX_BURSTS":
                        int tempInt6 = 0;
                        int.TryParse(fieldValue, out tempInt6);
                        theQso.MaxBursts = tempInt6;
                        break;

                    // MODE and SUBMODE can arrive in either order. If SUBMODE came first, both are
                    // resolved together. If it comes later, the SUBMODE case re-resolves Mode.
                    case "MODE":
                        // IsNullOrEmpty treats a null SubMode like an empty one, so a QSO with no
                        // submode yet uses the V2 lookup with the mode alone.
                        if (string.IsNullOrEmpty(theQso.SubMode))
                        {
                            theQso.Mode = Storage.Storage.TheModeConversionList.V2ToInternal(fieldValue.ToUpper());
                        }
                        else
                        {
                            theQso.Mode = Storage.Storage.TheModeConversionList.V3ToInternal(fieldValue.ToUpper(), theQso.SubMode.ToUpper());
                        }
                        
                        // When the conversion list has no match, the raw uppercased mode is kept
                        // so the value is not lost.
                        if (string.IsNullOrEmpty(theQso.Mode))
                        {
                            // This fallback runs after either lookup. A SubMode read earlier
                            // therefore stays stored even when the pair had no match.
                            theQso.Mode = fieldValue.ToUpper();
                        }
                        break;

                    case "MS_SHOWER":
                        theQso.MsShower = fieldValue;
                        break;

                    case "MY_CITY":
                        theQso.MyCity = fieldValue;
                        break;

                    case "MY_CNTY":
                        theQso.MyCnty = fieldValue;
                        break;

                    case "MY_COUNTRY":
                        theQso.MyCountry = fieldValue;
                        break;

                    case "MY_CQ_ZONE":
                        int tempInt7 = 0;
                        int.TryParse(fieldValue, out tempInt7);
                        // MY_CQ_ZONE and MY_ITU_ZONE follow the same int rule as CQZ and ITUZ.
                        theQso.MyCqZone = tempInt7;
                        break;

                    case "MY_GRIDSQUARE":
                        theQso.MyGridsquare = fieldValue;
                        break;

                    case "MY_IOTA":
                        theQso.MyIota = fieldValue;
                        break;

                    case "MY_IOTA_ISLAND_ID":
                        theQso.MyIotaIslandId = fieldValue;
                        break;

                    case "MY_ITU_ZONE":
                        int tempInt8 = 0;
                        int.TryParse(fieldValue, out tempInt8);
                        theQso.MyItuZone = tempInt8;
                        break;

                    case "MY_LAT":
                        theQso.MyLat = fieldValue;
                        break;

                    case "MY_LON":
                        theQso.MyLon = fieldValue;
                        break;

                    case "MY_NAME":
                        theQso.MyName = fieldValue;
                        break;

                    case "MY_POSTAL_CODE":
                        theQso.MyPostalCode = fieldValue;
                        break;

                    case "MY_RIG":
                        theQso.MyRig = fieldValue;
                        break;

                    case "MY_SIG":
                        theQso.MySig = fieldValue;
                        break;

                    case "MY_SIG_INFO":
                        theQso.MySigInfo = fieldValue;
                        break;

                    case "MY_STATE":
                        theQso.MyState = fieldValue;
                        break;

                    case "MY_STREET":
                        theQso.MyStreet = fieldValue;
                        break;

                    case "NAME":
                        // NAME fills Name and MY_NAME fills MyName. The contacted station's fields
                        // and the own station's fields are kept in separate properties throughout.
                        theQso.Name = fieldValue;
                        break;

                    case "NOTES":
                        theQso.Notes = fieldValue;
                        break;

                    case "NR_BURSTS":
                        int tempInt9 = 0;
                        int.TryParse(fieldValue, out tempInt9);
                        theQso.NrBursts = tempInt9;
                        break;

                    case "NR_PINGS":
                        int tempInt10 = 0;
                        int.TryParse(fieldValue, out tempInt10);
                        theQso.NrPings = tempInt10;
                        break;

                    case "OPERATOR":
                        // OPERATOR fills TheOperator. OWNER_CALLSIGN and STATION_CALLSIGN are
                        // separate properties, and none of the three is copied into the others
                        // here.
                        theQso.TheOperator = fieldValue;
                        break;

                    case "OWNER_CALLSIGN":
                        theQso.OwnerCallsign = fieldValue;
                        break;

                    case "PFX":
                        theQso.Pfx = fieldValue;
                        break;

                    case "PRECEDENCE":
                        theQso.Precedence = fieldValue;
                        break;

                    case "PROGRAMID":
                        theQso.Programid = fieldValue;
                        break;

                    case "PROGRAMVERSION":
                        theQso.Programversion = fieldValue;
                        break;

                    case "PROP_MODE":
                        theQso.PropMode = fieldValue;
                        break;

                    case "PUBLIC_KEY":
                        theQso.PublicKey = fieldValue;
                        break;

                    case "QSLMSG":
                        theQso.Qslmsg = fieldValue;
                        break;

                    case "QSLRDATE":
                        theQso.Qslrdate = fieldValue;
                        break;

                    case "QSLSDATE":
                        theQso.Qslsdate = fieldValue;
                        break;

                    case "QSL_RCVD":
                        if (string.IsNullOrEmpty(fieldValue.Trim())) break;
                        
                        // Paper QSL status keeps only its first letter, the same as eQSL and LoTW.
                        theQso.QslRcvd = fieldValue.Trim().Substring(0, 1).ToUpper();
                        break;

                    case "QSL_RCVD_VIA":
                        // Via fields are copied whole. Only the status fields are cut to one
                        // letter.
                        theQso.QslRcvdVia = fieldValue;
                        break;

                    case "QSL_SENT":
                        if (string.IsNullOrEmpty(fieldValue.Trim())) break;
                        
                        theQso.QslSent = fieldValue.Trim().Substring(0, 1).ToUpper();
                        break;

                    case "QSL_SENT_VIA":
                        theQso.QslSentVia = fieldValue;
                        break;

                    case "QSL_VIA":
                        theQso.QslVia = fieldValue;
                        break;

                    case "QSO_COMPLETE":
                        theQso.QsoComplete = fieldValue;
                        break;

                    case "QSO_DATE":
                        // QSO_DATE is kept as text. The date and the times below are stored
                        // separately and are not combined or parsed here.
                        theQso.QsoDate = fieldValue;
                        break;

                    case "QSO_DATE_OFF":
                        theQso.QsoDateOff = fieldValue;
                        break;

                    case "QSO_RANDOM":
                        theQso.QsoRandom = fieldValue;
                        break;

                    case "QTH":
                        theQso.Qth = fieldValue;
                        break;

                    case "RIG":
                        theQso.Rig = fieldValue;
                        break;

                    case "RST_RCVD":
                        // RST values are copied as text, so "59" and "599" both pass through
                        // unchanged.
                        theQso.RstRcvd = fieldValue;
                        break;

                    case "RST_SENT":
                        theQso.RstSent = fieldValue;
                        break;

                    case "RX_PWR":
                        // Same dot handling as TX_PWR.
                        var tempRxPwr = 0M;
                        // For example, "0.5" on a comma culture becomes "0,5" and stores 0.5.
                        // Unlike ANT_AZ, the decimal is kept and not truncated.
                        decimal.TryParse(fieldValue.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out tempRxPwr);
                        theQso.RxPwrDecimal = tempRxPwr;
                        break;

                    case "SAT_MODE":
                        // Satellite mode is upper-cased, while SAT_NAME below keeps its case.
                        theQso.SatMode = fieldValue.ToUpper();
                        break;

                    case "SAT_NAME":
                        theQso.SatName = fieldValue;
                        break;

                    case "SFI":
                        int tempInt11 = 0;
                        int.TryParse(fieldValue, out tempInt11);
                        theQso.Sfi = tempInt11;
                        break;

                    case "SIG":
                        // SIG and SIG_INFO fill the contacted station's properties, separate from
                        // MY_SIG and MY_SIG_INFO.
                        theQso.Sig = fieldValue;
                        break;

                    case "SIG_INFO":
                        theQso.SigInfo = fieldValue;
                        break;

                    case "SRX":
                        // Srx is set only when the text is numeric and fits an int. Otherwise the
                        // previous Srx stays, because the parse exception is swallowed. int.Parse
                        // also normalises the text, so "007" stores "7".
                        if (!string.IsNullOrEmpty(fieldValue) && Common.Functions.IsNumeric(fieldValue))
                        {
                            try
                            {
                                theQso.Srx = int.Parse(fieldValue).ToString();
                            }
                            catch
                            {
                            }
                        }

                        // SrxString is filled from SRX only when it is still empty. A SRX_STRING
                        // seen earlier wins, and one seen later overwrites this value.
                        if (string.IsNullOrEmpty(theQso.SrxString)) theQso.SrxString = fieldValue;
                        break;

                    case "SRX_STRING":
                        // SRX_STRING overwrites SrxString every time, even with empty text, and
                        // leaves Srx untouched.
                        theQso.SrxString = fieldValue;
                        break;

                    case "STATE":
                        theQso.State = fieldValue;
                        break;

                    case "STATION_CALLSIGN":
                        theQso.StationCallsign = fieldValue;
                        break;

                    case "STX":
                        // Same rules as SRX, applied to Stx and StxString.
                        if (!string.IsNullOrEmpty(fieldValue) && Common.Functions.IsNumeric(fieldValue))
                        {
                            try
                            {
                                theQso.Stx = int.Parse(fieldValue).ToString();
                            }
                            catch
                            {
                            }
                        }

                        // For example, STX "007" sets Stx to "7". If StxString is empty, it also
                        // sets StxString to "007", which keeps the leading zeros there.
                        if (string.IsNullOrEmpty(theQso.StxString)) theQso.StxString = fieldValue;
                        break;

                    case "STX_STRING":
                        // Like SRX_STRING, this overwrites StxString every time and leaves Stx
                        // untouched.
                        theQso.StxString = fieldValue;
                        break;

                    // Both spellings of the field name are accepted.
                    case "SUBMODE":
                    case "SUB_MODE":
                        if (!string.IsNullOrEmpty(fieldValue))
                        {
                            theQso.SubMode = fieldValue.ToUpper();
                        }
                        // Mode is re-resolved with the submode only if MODE was already read. This
                        // overwrites Mode with whatever V3ToInternal returns, with no fallback to
                        // the raw text.
                        if (!string.IsNullOrEmpty(theQso.Mode))
                        {
                            // This passes the incoming fieldValue, not the stored SubMode. An
                            // empty SUBMODE field therefore re-resolves Mode with an empty submode
                            // even when an older SubMode is kept.
                            theQso.Mode = Storage.Storage.TheModeConversionList.V3ToInternal(theQso.Mode.ToUpper(), fieldValue.ToUpper());
                        }

                        // An empty submode field normally leaves SubMode as it was. This step
                        // fills SubMode only when none has been set yet.
                        if (string.IsNullOrEmpty(theQso.SubMode))
                        {
                            theQso.SubMode = fieldValue.ToUpper();
                        }

                        break;

                    case "SWL":
                        theQso.Swl = fieldValue;
                        break;

                    case "TEN_TEN":
                        var temp2 = 0;
                        int.TryParse(fieldValue, out temp2);
                        // TEN_TEN follows the int rule, so text that is not a whole number stores
                        // 0.
                        theQso.TenTen = temp2;
                        break;

                    // Times are right-padded with zeros to six digits, so "1230" becomes "123000".
                    // Values of six characters or more are left unchanged.
                    case "TIME_OFF":
                        // PadRight appends on the right, so a three-character "930" becomes
                        // "930000".
                        theQso.TimeOff = fieldValue.PadRight(6, '0');
                        break;

                    case "TIME_ON":
                        // This uses the same padding as TIME_OFF, so empty text becomes "000000".
                        theQso.TimeOn = fieldValue.PadRight(6, '0');
                        break;

                    // The dot is swapped for the culture separator before parsing, so "5.5" reads
                    // as 5.5 on any culture. Text that fails to parse stores 0.
                    case "TX_PWR":
                        decimal tempTxPwrD;
                        // tempTxPwrD needs no initial value, because TryParse always assigns its
                        // out parameter.
                        decimal.TryParse(fieldValue.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out tempTxPwrD);
                        theQso.TxPwrDecimal = tempTxPwrD;
                        break;

                    case "WEB":
                        // The ADIF WEB field is stored in CallsignUrl.
                        theQso.CallsignUrl = fieldValue;
                        break;

                    case "APP_GALVOTRA_MY_ANTENNA":
                        theQso.MyAntenna = fieldValue;
                        break;

                    case "APP_GALVOTRA_VALIDATED_CALLSIGN":
                        // ToBoolean decides how the text maps to true or false.
                        theQso.ValidatedCallsign = ToBoolean(fieldValue);
                        break;

                    case "STOP_APP_GALVOTRA_DATE_IS_SET_BY_USER":
                        // The value is stored in ManualDateTime and goes through ToBoolean like
                        // the other flag fields.
                        theQso.ManualDateTime = ToBoolean(fieldValue);
                        break;

                    case "APP_GALVOTRA_MOBILE":
                        // These flag fields assign the converted value, so unlike the CALL suffix
                        // tests they can turn a flag off. Whichever of CALL and these fields is
                        // read last decides, except that CALL can only turn a flag on.
                        theQso.Mobile = ToBoolean(fieldValue);
                        break;

                    case "APP_GALVOTRA_QRP":
                        theQso.Qrp = ToBoolean(fieldValue);
                        break;

                    case "APP_GALVOTRA_PORTABLE":
                        theQso.Portable = ToBoolean(fieldValue);
                        break;

                    case "APP_GALVOTRA_CONTEST":
                        // Contest is set only from this field. CONTEST_ID above does not change
                        // it.
                        theQso.Contest = ToBoolean(fieldValue);
                        break;

                    case "APP_GALVOTRA_SUBMISSION_STATUS":
                        theQso.SubmissionStatus = fieldValue;
                        break;

                    // These entries are looked up by alias. Only awards that the list reports as
                    // Valid are recorded, and they are recorded by their award code. Unknown names
                    // are skipped without a warning.
                    case "STOP_APP_GALVOTRA_AWARDS_CREDIT_SUBMITTED":
                        // Entries are not trimmed, so "DXCC, WAS" looks up " WAS" with its leading
                        // space.
                        foreach (var award in fieldValue.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            var tempAward = Storage.Storage.AwardsList.GetByAlias(award);
                            if (tempAward.Valid)
                            {
                                theQso.SetCreditSubmitted(tempAward.AwardCode);
                            }
                        }

                        break;

                    // These entries are looked up by award code rather than alias. Invalid codes
                    // are skipped without a warning.
                    case "APP_GALVOTRA_CREDIT_SUBMITTED":
                        foreach (var award in fieldValue.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            var award1 = Storage.Storage.AwardsList.GetByAwardCode(award);
                            if (award1.Valid)
                            {
                                theQso.SetCreditSubmitted(award1.AwardCode);
                            }
                        }

                        break;

                    // This is the granted counterpart of the alias lookup for submitted credits,
                    // with the same skipping of invalid entries.
                    case "STOP_APP_GALVOTRA_AWARDS_CREDIT_GRANTED":
                        foreach (var award in fieldValue.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            var tempAward = Storage.Storage.AwardsList.GetByAlias(award);
                            if (tempAward.Valid)
                            {
                                theQso.SetCreditGranted(tempAward.AwardCode);
                            }
                        }

                        break;

                    // This is the granted counterpart of APP_GALVOTRA_CREDIT_SUBMITTED and is
                    // looked up by award code.
                    case "APP_GALVOTRA_CREDIT_GRANTED":
                        foreach (var award in fieldValue.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            var award1 = Storage.Storage.AwardsList.GetByAwardCode(award);
                            if (award1.Valid)
                            {
                                theQso.SetCreditGranted(award1.AwardCode);
                            }
                        }

                        break;

                    // Each checked position holding "1" adds a credit. If the string is too short,
                    // Substring throws, and the swallowed exception stops the remaining checks.
                    // Credits added before that point stay set. Several positions map to the same
                    // award, so it may be set more than once.
                    case "STOP_APP_GALVOTRA_AWARDS_GRID_TRANSFORMATION":
                        try
                        {
                            // For example, a value of 32 or more characters with "1" only at the
                            // first position adds only DXCC. A five-character value can test only
                            // the first position before the next Substring throws.
                            if (fieldValue.Substring(0, 1) == "1") theQso.SetCreditSubmitted("DXCC");
                            if (fieldValue.Substring(12, 1) == "1") theQso.SetCreditSubmitted("AMPSEC");
                            if (fieldValue.Substring(13, 1) == "1") theQso.SetCreditSubmitted("DXCC");
                            if (fieldValue.Substring(14, 1) == "1") theQso.SetCreditSubmitted("AMPSEC");
                            if (fieldValue.Substring(15, 1) == "1") theQso.SetCreditSubmitted("AMPSEC");
                            if (fieldValue.Substring(16, 1) == "1") theQso.SetCreditSubmitted("IOTA");
                            if (fieldValue.Substring(22, 1) == "1") theQso.SetCreditSubmitted("CQWWM");
                            if (fieldValue.Substring(26, 1) == "1") theQso.SetCreditSubmitted("ARI");
                            if (fieldValue.Substring(27, 1) == "1") theQso.SetCreditSubmitted("ARI_ARSW");
                            if (fieldValue.Substring(30, 1) == "1") theQso.SetCreditSubmitted("RDA_XXXX");
                            if (fieldValue.Substring(31, 1) == "1") theQso.SetCreditSubmitted("RDA");
                        }
                        catch
                        {
                        }

                        break;

                    // Same positional mapping as above, but it records granted credits.
                    case "STOP_APP_GALVOTRA_AWARDS_GRID_TRANSFORMATION_GRANTED":
                        try
                        {
                            // The positions match the submitted mapping above. A change to one
                            // list has to be made to the other to keep them matching.
                            if (fieldValue.Substring(0, 1) == "1") theQso.SetCreditGranted("DXCC");
                            if (fieldValue.Substring(12, 1) == "1") theQso.SetCreditGranted("AMPSEC");
                            if (fieldValue.Substring(13, 1) == "1") theQso.SetCreditGranted("DXCC");
                            if (fieldValue.Substring(14, 1) == "1") theQso.SetCreditGranted("AMPSEC");
                            if (fieldValue.Substring(15, 1) == "1") theQso.SetCreditGranted("AMPSEC");
                            if (fieldValue.Substring(16, 1) == "1") theQso.SetCreditGranted("IOTA");
                            if (fieldValue.Substring(22, 1) == "1") theQso.SetCreditGranted("CQWWM");
                            if (fieldValue.Substring(26, 1) == "1") theQso.SetCreditGranted("ARI");
                            if (fieldValue.Substring(27, 1) == "1") theQso.SetCreditGranted("ARI_ARSW");
                            if (fieldValue.Substring(30, 1) == "1") theQso.SetCreditGranted("RDA_XXXX");
                            if (fieldValue.Substring(31, 1) == "1") theQso.SetCreditGranted("RDA");
                        }
                        catch
                        {
                        }

                        break;

                    // The plain field name and the app-prefixed name fill the same property. If
                    // both are present, the one read last wins.
                    case "CLUBLOG_QSO_UPLOAD_DATE":
                    case "APP_GALVOTRA_CLUBLOG_QSO_UPLOAD_DATE":
                        theQso.ClubLogQsoUploadDate = fieldValue;
                        break;

                    case "CLUBLOG_QSO_UPLOAD_STATUS":
                        // Upload status has no app-prefixed name, unlike the upload date above.
                        theQso.ClubLogQsoUploadStatus = fieldValue;
                        break;

                    case "AWARD_SUBMITTED":
                    case "APP_GALVOTRA_AWARD_SUBMITTED":
                        theQso.AwardSubmitted = fieldValue;
                        break;

                    case "AWARD_GRANTED":
                    case "APP_GALVOTRA_AWARD_GRANTED":
                        theQso.AwardGranted = fieldValue;
                        break;

                    case "FISTS":
                    case "APP_GALVOTRA_FISTS":
                        theQso.Fists = fieldValue;
                        break;

                    case "FISTS_CC":
                    case "APP_GALVOTRA_FISTS_CC":
                        theQso.FistsCc = fieldValue;
                        break;

                    case "HRDLOG_QSO_UPLOAD_DATE":
                    case "APP_GALVOTRA_HRDLOG_QSO_UPLOAD_DATE":
                        theQso.HrdlogQsoUploadDate = fieldValue;
                        break;

                    case "HRDLOG_QSO_UPLOAD_STATUS":
                    case "APP_GALVOTRA_HRDLOG_QSO_UPLOAD_STATUS":
                        theQso.HrdlogQsoUploadStatus = fieldValue;
                        break;

                    case "MY_FISTS":
                    case "APP_GALVOTRA_MY_FISTS":
                        theQso.MyFists = fieldValue;
                        break;

                    case "MY_BRATAVEX_REF":
                    case "APP_GALVOTRA_MY_BRATAVEX_REF":
                        theQso.MyBratavexRef = fieldValue;
                        break;

                    case "MY_USACA_COUNTIES":
                    case "APP_GALVOTRA_MY_USACA_COUNTIES":
                        theQso.MyUsacaCounties = fieldValue;
                        break;

                    case "MY_VUCC_GRIDS":
                    case "APP_GALVOTRA_MY_VUCC_GRIDS":
                        theQso.MyVuccGrids = fieldValue;
                        break;

                    case "QRZCOM_QSO_UPLOAD_DATE":
                    case "APP_GALVOTRA_QRZCOM_QSO_UPLOAD_DATE":
                        theQso.QrzcomQsoUploadDate = fieldValue;
                        break;

                    case "QRZCOM_QSO_UPLOAD_STATUS":
                    case "APP_GALVOTRA_QRZCOM_QSO_UPLOAD_STATUS":
                        theQso.QrzcomQsoUploadStatus = fieldValue;
                        break;

                    case "SKCC":
                    case "APP_GALVOTRA_SKCC":
                        theQso.Skcc = fieldValue;
                        break;

                    case "BRATAVEX_REF":
                    case "APP_GALVOTRA_BRATAVEX_REF":
                        theQso.BratavexRef = fieldValue;
                        break;

                    case "USACA_COUNTIES":
                    case "APP_GALVOTRA_USACA_COUNTIES":
                        theQso.UsacaCounties = fieldValue;
                        break;

                    case "VUCC_GRIDS":
                    case "APP_GALVOTRA_VUCC_GRIDS":
                        theQso.VuccGrids = fieldValue;
                        break;

                    // Unknown field names match no case and are ignored without a warning.
                    case "APP_GALVOTRA_QSO_AWARDS":
                        // QsoAwards takes the text whole, with no splitting or award lookup,
                        // unlike the credit fields above.
                        theQso.QsoAwards = fieldValue;
                        break;
                }
            }
            catch (Exception lExc)
            {
                // The log text carries the field name and value. The exception is rethrown so the
                // caller decides whether to skip the record.
                LogWriter.Write("Error: App cannot assign defined value: " + fieldName + " value: [" + fieldValue, LogWriter.Log4OmLogLevel.Error, lExc);
                // A bare throw keeps the original stack trace for the caller.
                throw;
            }
        }
    }
}
