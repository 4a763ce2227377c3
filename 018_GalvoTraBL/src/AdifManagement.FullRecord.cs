/*
 * Turns one QSO into a single ADIF record and appends it to a StringBuilder supplied by the
 * caller, using either the 2.x or the 3.x layout chosen by the version argument. Helper methods of
 * this partial class (AppendADIFString and its numeric, frequency, power and local variants) each
 * produce the text for one field. Their results are appended in a fixed order, and the record is
 * closed with the end-of-record marker and a line break. The printingAll flag decides whether a
 * trailing block of program-local fields is added. The two layouts differ mainly in how mode and
 * submode are written, and in whether the upload, award and reference fields are standard fields
 * or local fields.
 */
using GalvoTra.BE;
using GalvoTra.Common;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace GalvoTra.BL
{
    public partial class AdifManagement
    {
        /// <summary>
        /// Appends one record for theQSO to adifString and returns nothing, so the caller owns the
        /// builder and sees the text build up in it. A caller producing a whole file calls this
        /// once per QSO on the same builder. With printingAll true, only the field set shared by
        /// every export is written. With printingAll false, extra local fields follow before the
        /// end marker. The QSL status properties must not be null, because Trim is called on them
        /// before they are tested.
        /// </summary>
        private void AppendQSOADIF2X(bool printingAll, StringBuilder adifString, QSO theQSO, AdifVersion theVersion)
        {
            // Only Version2x and Version3x have cases, and there is no default. Any other
            // AdifVersion value leaves adifString unchanged and does not even write an
            // end-of-record marker.
            switch (theVersion)
            {
                // The 2.x layout writes mode as a single mode string with no submode. Its upload,
                // award, reference, county and grid fields appear only in the local block further
                // down, so they are present only when printingAll is false.
                case AdifVersion.Version2x:
                    // Each three-argument call builds one field's text from a tag constant, the
                    // value and a type indicator. Passing string.Empty as the third argument gives
                    // no explicit type. AdifNumberType is passed for the numeric fields, such as
                    // the index, elevation, zone, distance and burst counts.
                    adifString.Append(AppendADIFString(CommonConstants.AdifAddress, theQSO.Address, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifAge, theQSO.Age, string.Empty));
                    // Non-string properties are turned into text with ToString() before they are
                    // passed on, so the helper always receives a string and never a number or enum
                    // value.
                    adifString.Append(AppendADIFString(CommonConstants.AdifAIndex, theQSO.AIndex.ToString(), CommonConstants.AdifNumberType));
                    adifString.Append(AppendADIFString(CommonConstants.AdifAntAz, theQSO.AntAz.ToString(), string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifAntEl, theQSO.AntEl.ToString(), CommonConstants.AdifNumberType));
                    adifString.Append(AppendADIFString(CommonConstants.AdifAntPath, theQSO.AntPath.ToString(), string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifArrlSect, theQSO.ArrlSect.ToString(), string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifArrlCheck, theQSO.ArrlCheck.ToString(), string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifClass, theQSO.TheClass.ToString(), string.Empty));
                    // The credit fields go through the dedicated numeric helper instead of the
                    // three-argument form. When printingAll is false, the same two values are
                    // written a second time near the end by AppendLocalADIFStringNumeric.
                    adifString.Append(AppendADIFStringNumeric(CommonConstants.AdifCreditSubmitted, theQSO.CreditSubmitted.ToString()));
                    adifString.Append(AppendADIFStringNumeric(CommonConstants.AdifCreditGranted, theQSO.CreditGranted.ToString()));
                    // TenTen, like the other numeric fields in this sequence, is marked with
                    // AdifNumberType. Text fields such as Band, Call and Comment further down pass
                    // string.Empty.
                    adifString.Append(AppendADIFString(CommonConstants.AdifTenTen, theQSO.TenTen.ToString(), CommonConstants.AdifNumberType));
                    adifString.Append(AppendADIFString(CommonConstants.AdifState, theQSO.State.ToString(), string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifBand, theQSO.Band, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifBandRx, theQSO.BandRx, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifCall, theQSO.Call, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifComment, theQSO.Comment, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifCont, theQSO.Cont, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifContactedOp, theQSO.ContactedOp, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifContestId, theQSO.ContestId, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifCountry, theQSO.Country, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifCnty, theQSO.Cnty, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifCqz, theQSO.Cqz.ToString(), CommonConstants.AdifNumberType));
                    adifString.Append(AppendADIFString(CommonConstants.AdifDistance, theQSO.Distance.ToString(), CommonConstants.AdifNumberType));
                    // Dxcc is passed as the stored string with no type indicator, unlike the CQ
                    // and ITU zones, which are converted and marked as numbers.
                    adifString.Append(AppendADIFString(CommonConstants.AdifDxcc, theQSO.Dxcc, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifEqCall, theQSO.EqCall, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifEmail, theQSO.Email, string.Empty));
                    // The eQSL sent and received dates are passed as stored strings. No date
                    // parsing or formatting happens in this method, so they are written in
                    // whatever form the QSO holds.
                    adifString.Append(AppendADIFString(CommonConstants.AdifEqslQslrdate, theQSO.EqslQslrdate, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifEqslQslsdate, theQSO.EqslQslsdate, string.Empty));
                    // A QSL status field is written only when its trimmed value is non-empty, and
                    // then it is reduced to its first character in upper case. For example, " yes
                    // " trims to "yes" and is written as "Y", while "   " trims to empty and
                    // writes nothing at all. Trim runs before the emptiness test, so a null
                    // property would throw here.
                    if (!string.IsNullOrEmpty(theQSO.EqslQslRcvd.Trim()))
                    {
                        // Substring(0, 1) cannot run past the end of the string, because the guard
                        // above ensures at least one character remains after trimming.
                        adifString.Append(AppendADIFString(CommonConstants.AdifEqslQslRcvd, theQSO.EqslQslRcvd.Trim().Substring(0, 1).ToUpper(), string.Empty));
                    }
                    // The eQSL sent status follows the same trim, test and first-letter rule; for
                    // example, "n" is written as "N".
                    if (!string.IsNullOrEmpty(theQSO.EqslQslSent.Trim()))
                    {
                        adifString.Append(AppendADIFString(CommonConstants.AdifEqslQslSent, theQSO.EqslQslSent.Trim().Substring(0, 1).ToUpper(), string.Empty));
                    }
                    // Frequencies go through their own helper and are converted with a plain
                    // ToString(), so the text uses the current culture's decimal separator, unlike
                    // RxPwr further down.
                    adifString.Append(AppendADIFStringFrequency(CommonConstants.AdifFreq, theQSO.Freq.ToString()));
                    adifString.Append(AppendADIFStringFrequency(CommonConstants.AdifFreqRx, theQSO.FreqRx.ToString()));
                    adifString.Append(AppendADIFString(CommonConstants.AdifGridsquare, theQSO.Gridsquare, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifIota, theQSO.Iota, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifIotaIslandId, theQSO.IotaIslandId, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifItuz, theQSO.Ituz.ToString(), CommonConstants.AdifNumberType));
                    adifString.Append(AppendADIFString(CommonConstants.AdifLotwQslrdate, theQSO.LotwQslrdate, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifLotwQslsdate, theQSO.LotwQslsdate, string.Empty));
                    // The LoTW received status uses the same trim, empty check and upper-cased
                    // first letter as the eQSL fields above.
                    if (!string.IsNullOrEmpty(theQSO.LotwQslRcvd.Trim()))
                    {
                        adifString.Append(AppendADIFString(CommonConstants.AdifLotwQslRcvd, theQSO.LotwQslRcvd.Trim().Substring(0, 1).ToUpper(), string.Empty));
                    }
                    // The LoTW sent status follows the same rule; a value of "requested" would be
                    // written as "R".
                    if (!string.IsNullOrEmpty(theQSO.LotwQslSent.Trim()))
                    {
                        adifString.Append(AppendADIFString(CommonConstants.AdifLotwQslSent, theQSO.LotwQslSent.Trim().Substring(0, 1).ToUpper(), string.Empty));
                    }
                    // The stored internal mode is translated through the mode conversion list held
                    // by Storage. The 2.x form returns one mode string and nothing else, so no
                    // submode field is written in this layout.
                    adifString.Append(AppendADIFString(CommonConstants.AdifMode, GalvoTra.Storage.Storage.TheModeConversionList.InternalToV2(theQSO.Mode), string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifMyCity, theQSO.MyCity, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifMyCnty, theQSO.MyCnty, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifMyState, theQSO.MyState, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifMyCountry, theQSO.MyCountry, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifMyCqZone, theQSO.MyCqZone.ToString(), CommonConstants.AdifNumberType));
                    adifString.Append(AppendADIFString(CommonConstants.AdifMyGridsquare, theQSO.MyGridsquare, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifMyIota, theQSO.MyIota, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifMyIotaIslandId, theQSO.MyIotaIslandId, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifMyItuZone, theQSO.MyItuZone.ToString(), CommonConstants.AdifNumberType));
                    adifString.Append(AppendADIFString(CommonConstants.AdifMyName, theQSO.MyName, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifMyPostalCode, theQSO.MyPostalCode, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifMyRig, theQSO.MyRig, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifMySig, theQSO.MySig, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifMySigInfo, theQSO.MySigInfo, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifMyState, theQSO.MyState, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifMyStreet, theQSO.MyStreet, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifName, theQSO.Name, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifOperator, theQSO.TheOperator, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifOwnerCallsign, theQSO.OwnerCallsign, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifStationCallsign, theQSO.StationCallsign, string.Empty));
                    // The station id field carries the program identifier constant, not a value
                    // from the QSO, so every record written by this method holds the same id.
                    adifString.Append(AppendADIFString(CommonConstants.AdifStationId, CommonConstants.ProgramID, string.Empty));
                    // The station version is the version of the assembly running this code, read
                    // again on each call. All records written by one build therefore carry the
                    // same version text.
                    adifString.Append(AppendADIFString(CommonConstants.AdifStationVersion, Assembly.GetExecutingAssembly().GetName().Version.ToString(), string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifQslmsg, theQSO.Qslmsg, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifQslrdate, theQSO.Qslrdate, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifQslsdate, theQSO.Qslsdate, string.Empty));
                    // The paper QSL received status keeps the first-letter rule. Its via field
                    // follows it directly and is written whether or not the status itself was.
                    if (!string.IsNullOrEmpty(theQSO.QslRcvd.Trim()))
                    {
                        adifString.Append(AppendADIFString(CommonConstants.AdifQslRcvd, theQSO.QslRcvd.Trim().Substring(0, 1).ToUpper(), string.Empty));
                    }
                    adifString.Append(AppendADIFString(CommonConstants.AdifQslRcvdVia, theQSO.QslRcvdVia, string.Empty));
                    // The paper QSL sent status follows the same rule. For example, " Yes" trims
                    // to "Yes" and is written as "Y".
                    if (!string.IsNullOrEmpty(theQSO.QslSent.Trim()))
                    {
                        adifString.Append(AppendADIFString(CommonConstants.AdifQslSent, theQSO.QslSent.Trim().Substring(0, 1).ToUpper(), string.Empty));
                    }
                    adifString.Append(AppendADIFString(CommonConstants.AdifQslSentVia, theQSO.QslSentVia, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifQslVia, theQSO.QslVia, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifQsoComplete, theQSO.QsoComplete, string.Empty));
                    // QSO dates and the on and off times are passed through as stored strings.
                    // This method does no date or time formatting.
                    adifString.Append(AppendADIFString(CommonConstants.AdifQsoDate, theQSO.QsoDate, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifQsoDateOff, theQSO.QsoDateOff, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifQth, theQSO.Qth, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifRstRcvd, theQSO.RstRcvd, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifRstSent, theQSO.RstSent, string.Empty));
                    // Receive power is formatted with the invariant culture, so a value of 1.5 is
                    // written as "1.5" even where the current culture uses a comma as its decimal
                    // separator.
                    adifString.Append(AppendADIFString(CommonConstants.AdifRxPwr, theQSO.RxPwrDecimal.ToString(CultureInfo.InvariantCulture), string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifSatMode, theQSO.SatMode, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifSatName, theQSO.SatName, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifSig, theQSO.Sig, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifSigInfo, theQSO.SigInfo, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifSrx, theQSO.Srx.ToString(), string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifSrxString, theQSO.SrxString, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifStx, theQSO.Stx.ToString(), string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifStxString, theQSO.StxString, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifSwl, theQSO.Swl, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifTimeOff, theQSO.TimeOff, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifTimeOn, theQSO.TimeOn, string.Empty));
                    // Transmit power is converted with the current culture before it is handed to
                    // the power helper, so unlike RxPwr above, its decimal separator depends on
                    // the machine's culture.
                    adifString.Append(AppendADIFStringPower(CommonConstants.AdifTxPwr, theQSO.TxPwrDecimal.ToString()));
                    adifString.Append(AppendADIFString(CommonConstants.AdifEqCall, theQSO.EqCall, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifForceInit, theQSO.ForceInit.ToString(), CommonConstants.AdifNumberType));
                    adifString.Append(AppendADIFString(CommonConstants.AdifKIndex, theQSO.KIndex.ToString(), CommonConstants.AdifNumberType));
                    // Latitude and longitude, for both the contacted and the own station, are
                    // written as the stored strings, with no conversion here.
                    adifString.Append(AppendADIFString(CommonConstants.AdifLat, theQSO.Lat, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifLon, theQSO.Lon, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifMaxBursts, theQSO.MaxBursts.ToString(), CommonConstants.AdifNumberType));
                    adifString.Append(AppendADIFString(CommonConstants.AdifMsShower, theQSO.MsShower.ToString(), string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifMyLat, theQSO.MyLat, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifMyLon, theQSO.MyLon, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifNotes, theQSO.Notes, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifNrBursts, theQSO.NrBursts.ToString(), CommonConstants.AdifNumberType));
                    adifString.Append(AppendADIFString(CommonConstants.AdifNrPings, theQSO.NrPings.ToString(), CommonConstants.AdifNumberType));
                    adifString.Append(AppendADIFString(CommonConstants.AdifPfx, theQSO.Pfx.ToString(), string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifPrecedence, theQSO.Precedence, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifPropMode, theQSO.PropMode, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifPublicKey, theQSO.PublicKey, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifQsoRandom, theQSO.QsoRandom, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifRig, theQSO.Rig, string.Empty));
                    adifString.Append(AppendADIFString(CommonConstants.AdifSfi, theQSO.Sfi.ToString(), string.Empty));
                    // When printingAll is false, a block of program-specific fields follows the
                    // shared ones. When printingAll is true, the record goes straight from the Sfi
                    // field to the end marker.
                    if (!printingAll)
                    {
                        // This is the only field appended with AppendLine, so a line break follows
                        // the validated-callsign field and the rest of the local block starts on a
                        // new line. These calls use the two-argument overload, which takes no type
                        // indicator.
                        adifString.AppendLine(AppendADIFString(CommonConstants.AdifValidatedCallsign, theQSO.ValidatedCallsign));
                        adifString.Append(AppendADIFString(CommonConstants.AdifManualDateTime, theQSO.ManualDateTime));
                        adifString.Append(AppendADIFString(CommonConstants.AdifMobile, theQSO.Mobile));
                        adifString.Append(AppendADIFString(CommonConstants.AdifQrp, theQSO.Qrp));
                        adifString.Append(AppendADIFString(CommonConstants.AdifPortable, theQSO.Portable));
                        // Antenna and most of the fields after it use AppendLocalADIFString. The
                        // contest field on the next line goes through the two-argument
                        // AppendADIFString, like the validation and flag fields above.
                        adifString.Append(AppendLocalADIFString(CommonConstants.LocalOfflineExportAdifAntenna, theQSO.MyAntenna));
                        adifString.Append(AppendADIFString(CommonConstants.LocalOfflineExportAdifContest, theQSO.Contest));
                        adifString.Append(AppendLocalADIFString(CommonConstants.LocalOfflineExportAdifSubmissionStatus, theQSO.SubmissionStatus));
                        // In the 2.x layout, the upload dates and statuses and the award, FISTS,
                        // SKCC, reference, county and grid fields appear only here, as local
                        // fields. A 2.x export with printingAll set therefore leaves them out
                        // entirely.
                        adifString.Append(AppendLocalADIFString(CommonConstants.AdifClubLogQsoUploadDate, theQSO.ClubLogQsoUploadDate));
                        adifString.Append(AppendLocalADIFString(CommonConstants.AdifClubLogQsoUploadStatus, theQSO.ClubLogQsoUploadStatus));
                        adifString.Append(AppendLocalADIFString(CommonConstants.AdifHrdlogQsoUploadDate, theQSO.HrdlogQsoUploadDate));
                        adifString.Append(AppendLocalADIFString(CommonConstants.AdifHrdlogQsoUploadStatus, theQSO.HrdlogQsoUploadStatus));
                        adifString.Append(AppendLocalADIFString(CommonConstants.AdifMyFists, theQSO.MyFists));
                        adifString.Append(AppendLocalADIFString(CommonConstants.AdifMyBratavexRef, theQSO.MyBratavexRef));
                        adifString.Append(AppendLocalADIFString(CommonConstants.AdifMyUsacaCounties, theQSO.MyUsacaCounties));
                        adifString.Append(AppendLocalADIFString(CommonConstants.AdifMyVuccGrids, theQSO.MyVuccGrids));
                        adifString.Append(AppendLocalADIFString(CommonConstants.AdifFists, theQSO.Fists));
                        adifString.Append(AppendLocalADIFString(CommonConstants.AdifFistsCc, theQSO.FistsCc));
                        adifString.Append(AppendLocalADIFString(CommonConstants.AdifSkcc, theQSO.Skcc));
                        // The award submitted and granted fields are written here as local fields.
                        // In the 3.x case, the same two values are written with the standard
                        // helper instead.
                        adifString.Append(AppendLocalADIFString(CommonConstants.AdifAwardSubmitted, theQSO.AwardSubmitted));
                        adifString.Append(AppendLocalADIFString(CommonConstants.AdifAwardGranted, theQSO.AwardGranted));
                        adifString.Append(AppendLocalADIFString(CommonConstants.AdifQrzcomQsoUploadDate, theQSO.QrzcomQsoUploadDate));
                        adifString.Append(AppendLocalADIFString(CommonConstants.AdifQrzcomQsoUploadStatus, theQSO.QrzcomQsoUploadStatus));
                        adifString.Append(AppendLocalADIFString(CommonConstants.AdifBratavexRef, theQSO.BratavexRef));
                        adifString.Append(AppendLocalADIFString(CommonConstants.AdifUsacaCounties, theQSO.UsacaCounties));
                        adifString.Append(AppendLocalADIFString(CommonConstants.AdifVuccGrids, theQSO.VuccGrids));
                        // The QSO award list is written through the local helper in both layouts,
                        // and only when printingAll is false.
                        adifString.Append(AppendLocalADIFString(CommonConstants.LocalOfflineExportAdifQsoAwards, theQSO.QsoAwards));
                        // The credit values already written by AppendADIFStringNumeric are
                        // repeated here through the local numeric helper, so a record written
                        // without printingAll holds both forms.
                        adifString.Append(AppendLocalADIFStringNumeric(CommonConstants.AdifCreditSubmitted, theQSO.CreditSubmitted.ToString()));
                        adifString.Append(AppendLocalADIFStringNumeric(CommonConstants.AdifCreditGranted, theQSO.CreditGranted.ToString()));
                    }
                    // The end-of-record marker is written with AppendLine, so the next record
                    // appended to the same builder starts on a fresh line.
                    adifString.AppendLine(CommonConstants.AdifEndOfRecordMarker);
                    break;
                // The 3.x layout keeps nearly the same fields and order as 2.x. It differs in
                // three ways: it writes a separate submode, it marks Age as a number, and it
                // writes the upload, award and reference fields as standard fields in every
                // export. The braces give this section its own scope for the submode variables.
                case AdifVersion.Version3x:
                        {
                        adifString.Append(AppendADIFString(CommonConstants.AdifAddress, theQSO.Address, string.Empty));
                        // Age is passed with AdifNumberType here, whereas the 2.x case passes
                        // string.Empty for the same property.
                        adifString.Append(AppendADIFString(CommonConstants.AdifAge, theQSO.Age, CommonConstants.AdifNumberType));
                        adifString.Append(AppendADIFString(CommonConstants.AdifAIndex, theQSO.AIndex.ToString(), CommonConstants.AdifNumberType));
                        adifString.Append(AppendADIFString(CommonConstants.AdifAntAz, theQSO.AntAz.ToString(), string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifAntEl, theQSO.AntEl.ToString(), CommonConstants.AdifNumberType));
                        adifString.Append(AppendADIFString(CommonConstants.AdifAntPath, theQSO.AntPath.ToString(), string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifArrlSect, theQSO.ArrlSect.ToString(), string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifArrlCheck, theQSO.ArrlCheck.ToString(), string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifClass, theQSO.TheClass.ToString(), string.Empty));
                        // The credits are again written through the numeric helper. Without
                        // printingAll, they are repeated in the local block at the end of this
                        // case.
                        adifString.Append(AppendADIFStringNumeric(CommonConstants.AdifCreditSubmitted, theQSO.CreditSubmitted.ToString()));
                        adifString.Append(AppendADIFStringNumeric(CommonConstants.AdifCreditGranted, theQSO.CreditGranted.ToString()));
                        adifString.Append(AppendADIFString(CommonConstants.AdifTenTen, theQSO.TenTen.ToString(), CommonConstants.AdifNumberType));
                        adifString.Append(AppendADIFString(CommonConstants.AdifState, theQSO.State.ToString(), string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifBand, theQSO.Band, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifBandRx, theQSO.BandRx, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifCall, theQSO.Call, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifComment, theQSO.Comment, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifCont, theQSO.Cont, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifContactedOp, theQSO.ContactedOp, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifContestId, theQSO.ContestId, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifCountry, theQSO.Country, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifCnty, theQSO.Cnty, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifCqz, theQSO.Cqz.ToString(), CommonConstants.AdifNumberType));
                        adifString.Append(AppendADIFString(CommonConstants.AdifDistance, theQSO.Distance.ToString(), CommonConstants.AdifNumberType));
                        adifString.Append(AppendADIFString(CommonConstants.AdifDxcc, theQSO.Dxcc, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifEqCall, theQSO.EqCall, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifEmail, theQSO.Email, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifEqslQslrdate, theQSO.EqslQslrdate, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifEqslQslsdate, theQSO.EqslQslsdate, string.Empty));
                        // The QSL status rules match the 2.x case exactly. The value is trimmed,
                        // skipped when empty, and otherwise reduced to an upper-case first
                        // character, and the property must not be null.
                        if (!string.IsNullOrEmpty(theQSO.EqslQslRcvd.Trim()))
                        {
                            adifString.Append(AppendADIFString(CommonConstants.AdifEqslQslRcvd, theQSO.EqslQslRcvd.Trim().Substring(0, 1).ToUpper(), string.Empty));
                        }
                        if (!string.IsNullOrEmpty(theQSO.EqslQslSent.Trim()))
                        {
                            adifString.Append(AppendADIFString(CommonConstants.AdifEqslQslSent, theQSO.EqslQslSent.Trim().Substring(0, 1).ToUpper(), string.Empty));
                        }
                        // The frequency and receive frequency use the same culture-dependent
                        // ToString() as in the 2.x layout.
                        adifString.Append(AppendADIFStringFrequency(CommonConstants.AdifFreq, theQSO.Freq.ToString()));
                        adifString.Append(AppendADIFStringFrequency(CommonConstants.AdifFreqRx, theQSO.FreqRx.ToString()));
                        adifString.Append(AppendADIFString(CommonConstants.AdifGridsquare, theQSO.Gridsquare, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifIota, theQSO.Iota, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifIotaIslandId, theQSO.IotaIslandId, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifItuz, theQSO.Ituz.ToString(), CommonConstants.AdifNumberType));
                        adifString.Append(AppendADIFString(CommonConstants.AdifLotwQslrdate, theQSO.LotwQslrdate, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifLotwQslsdate, theQSO.LotwQslsdate, string.Empty));
                        // The LoTW received status is trimmed, tested and cut to one upper-case
                        // letter, as above.
                        if (!string.IsNullOrEmpty(theQSO.LotwQslRcvd.Trim()))
                        {
                            adifString.Append(AppendADIFString(CommonConstants.AdifLotwQslRcvd, theQSO.LotwQslRcvd.Trim().Substring(0, 1).ToUpper(), string.Empty));
                        }
                        if (!string.IsNullOrEmpty(theQSO.LotwQslSent.Trim()))
                        {
                            adifString.Append(AppendADIFString(CommonConstants.AdifLotwQslSent, theQSO.LotwQslSent.Trim().Substring(0, 1).ToUpper(), string.Empty));
                        }
                        // This empty starting value is overwritten, because InternalToV3 must
                        // assign its out parameter before it returns.
                        string theSubmodeEnumAsString = string.Empty;
                        // One call yields both the 3.x mode, as the return value, and the submode,
                        // through the out variable, so the two always come from the same stored
                        // mode.
                        string stringEadifMode = GalvoTra.Storage.Storage.TheModeConversionList.InternalToV3(theQSO.Mode, out theSubmodeEnumAsString);
                        adifString.Append(AppendADIFString(CommonConstants.AdifMode, stringEadifMode, string.Empty));
                        // Submode is written right after mode in every 3.x record, using whatever
                        // text InternalToV3 placed in the out variable.
                        adifString.Append(AppendADIFString(CommonConstants.AdifSubmode, theSubmodeEnumAsString, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifMyCity, theQSO.MyCity, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifMyCnty, theQSO.MyCnty, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifMyState, theQSO.MyState, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifMyCountry, theQSO.MyCountry, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifMyCqZone, theQSO.MyCqZone.ToString(), CommonConstants.AdifNumberType));
                        adifString.Append(AppendADIFString(CommonConstants.AdifMyGridsquare, theQSO.MyGridsquare, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifMyIota, theQSO.MyIota, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifMyIotaIslandId, theQSO.MyIotaIslandId, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifMyItuZone, theQSO.MyItuZone.ToString(), CommonConstants.AdifNumberType));
                        adifString.Append(AppendADIFString(CommonConstants.AdifMyName, theQSO.MyName, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifMyPostalCode, theQSO.MyPostalCode, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifMyRig, theQSO.MyRig, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifMySig, theQSO.MySig, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifMySigInfo, theQSO.MySigInfo, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifMyState, theQSO.MyState, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifMyStreet, theQSO.MyStreet, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifName, theQSO.Name, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifOperator, theQSO.TheOperator, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifOwnerCallsign, theQSO.OwnerCallsign, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifStationCallsign, theQSO.StationCallsign, string.Empty));
                        // As in 2.x, the station id and version come from the program constant and
                        // the executing assembly, not from the QSO.
                        adifString.Append(AppendADIFString(CommonConstants.AdifStationId, CommonConstants.ProgramID, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifStationVersion, Assembly.GetExecutingAssembly().GetName().Version.ToString(), string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifQslmsg, theQSO.Qslmsg, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifQslrdate, theQSO.Qslrdate, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifQslsdate, theQSO.Qslsdate, string.Empty));
                        // The paper QSL received status follows the same trim and first-letter
                        // rule, and is written only when it is non-empty.
                        if (!string.IsNullOrEmpty(theQSO.QslRcvd.Trim()))
                        {
                            adifString.Append(AppendADIFString(CommonConstants.AdifQslRcvd, theQSO.QslRcvd.Trim().Substring(0, 1).ToUpper(), string.Empty));
                        }
                        adifString.Append(AppendADIFString(CommonConstants.AdifQslRcvdVia, theQSO.QslRcvdVia, string.Empty));
                        // The paper QSL sent status behaves the same way, so "no" becomes "N" and
                        // a blank value is left out.
                        if (!string.IsNullOrEmpty(theQSO.QslSent.Trim()))
                        {
                            adifString.Append(AppendADIFString(CommonConstants.AdifQslSent, theQSO.QslSent.Trim().Substring(0, 1).ToUpper(), string.Empty));
                        }
                        adifString.Append(AppendADIFString(CommonConstants.AdifQslSentVia, theQSO.QslSentVia, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifQslVia, theQSO.QslVia, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifQsoComplete, theQSO.QsoComplete, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifQsoDate, theQSO.QsoDate, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifQsoDateOff, theQSO.QsoDateOff, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifQth, theQSO.Qth, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifRstRcvd, theQSO.RstRcvd, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifRstSent, theQSO.RstSent, string.Empty));
                        // Receive power again uses the invariant culture, so its decimal point
                        // does not depend on the machine's locale.
                        adifString.Append(AppendADIFString(CommonConstants.AdifRxPwr, theQSO.RxPwrDecimal.ToString(CultureInfo.InvariantCulture), string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifSatMode, theQSO.SatMode, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifSatName, theQSO.SatName, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifSig, theQSO.Sig, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifSigInfo, theQSO.SigInfo, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifSrx, theQSO.Srx.ToString(), string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifSrxString, theQSO.SrxString, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifStx, theQSO.Stx.ToString(), string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifStxString, theQSO.StxString, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifSwl, theQSO.Swl, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifTimeOff, theQSO.TimeOff, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifTimeOn, theQSO.TimeOn, string.Empty));
                        // Transmit power is converted with the current culture before it reaches
                        // the power helper, exactly as in the 2.x case.
                        adifString.Append(AppendADIFStringPower(CommonConstants.AdifTxPwr, theQSO.TxPwrDecimal.ToString()));
                        adifString.Append(AppendADIFString(CommonConstants.AdifEqCall, theQSO.EqCall, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifForceInit, theQSO.ForceInit.ToString(), CommonConstants.AdifNumberType));
                        adifString.Append(AppendADIFString(CommonConstants.AdifKIndex, theQSO.KIndex.ToString(), CommonConstants.AdifNumberType));
                        adifString.Append(AppendADIFString(CommonConstants.AdifLat, theQSO.Lat, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifLon, theQSO.Lon, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifMaxBursts, theQSO.MaxBursts.ToString(), CommonConstants.AdifNumberType));
                        adifString.Append(AppendADIFString(CommonConstants.AdifMsShower, theQSO.MsShower.ToString(), string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifMyLat, theQSO.MyLat, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifMyLon, theQSO.MyLon, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifNotes, theQSO.Notes, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifNrBursts, theQSO.NrBursts.ToString(), CommonConstants.AdifNumberType));
                        adifString.Append(AppendADIFString(CommonConstants.AdifNrPings, theQSO.NrPings.ToString(), CommonConstants.AdifNumberType));
                        adifString.Append(AppendADIFString(CommonConstants.AdifPfx, theQSO.Pfx.ToString(), string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifPrecedence, theQSO.Precedence, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifPropMode, theQSO.PropMode, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifPublicKey, theQSO.PublicKey, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifQsoRandom, theQSO.QsoRandom, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifRig, theQSO.Rig, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifSfi, theQSO.Sfi.ToString(), string.Empty));
                        // Unlike the 2.x layout, the upload, award, reference, county and grid
                        // fields are written here with the standard three-argument helper and no
                        // type indicator. They are therefore present whether or not printingAll is
                        // set.
                        adifString.Append(AppendADIFString(CommonConstants.AdifClubLogQsoUploadDate, theQSO.ClubLogQsoUploadDate, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifClubLogQsoUploadStatus, theQSO.ClubLogQsoUploadStatus, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifHrdlogQsoUploadDate, theQSO.HrdlogQsoUploadDate, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifHrdlogQsoUploadStatus, theQSO.HrdlogQsoUploadStatus, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifMyFists, theQSO.MyFists, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifMyBratavexRef, theQSO.MyBratavexRef, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifMyUsacaCounties, theQSO.MyUsacaCounties, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifMyVuccGrids, theQSO.MyVuccGrids, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifFists, theQSO.Fists, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifFistsCc, theQSO.FistsCc, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifSkcc, theQSO.Skcc, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifAwardSubmitted, theQSO.AwardSubmitted, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifAwardGranted, theQSO.AwardGranted, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifQrzcomQsoUploadDate, theQSO.QrzcomQsoUploadDate, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifQrzcomQsoUploadStatus, theQSO.QrzcomQsoUploadStatus, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifBratavexRef, theQSO.BratavexRef, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifUsacaCounties, theQSO.UsacaCounties, string.Empty));
                        adifString.Append(AppendADIFString(CommonConstants.AdifVuccGrids, theQSO.VuccGrids, string.Empty));

                        // The 3.x local block is shorter than the 2.x one, because the upload,
                        // award and reference fields were already written above. Only the
                        // validation, flag, antenna, contest, submission, award-list and credit
                        // fields remain.
                        if (!printingAll)
                        {
                            // As in 2.x, AppendLine puts a line break after the validated-callsign
                            // field, so the rest of the local fields continue on the next line.
                            adifString.AppendLine(AppendADIFString(CommonConstants.AdifValidatedCallsign, theQSO.ValidatedCallsign));
                            adifString.Append(AppendADIFString(CommonConstants.AdifManualDateTime, theQSO.ManualDateTime));
                            adifString.Append(AppendADIFString(CommonConstants.AdifMobile, theQSO.Mobile));
                            adifString.Append(AppendADIFString(CommonConstants.AdifQrp, theQSO.Qrp));
                            adifString.Append(AppendADIFString(CommonConstants.AdifPortable, theQSO.Portable));
                            // Antenna and submission status go through the local helper, while the
                            // contest field between them uses the two-argument standard helper.
                            adifString.Append(AppendLocalADIFString(CommonConstants.LocalOfflineExportAdifAntenna, theQSO.MyAntenna));
                            adifString.Append(AppendADIFString(CommonConstants.LocalOfflineExportAdifContest, theQSO.Contest));
                            adifString.Append(AppendLocalADIFString(CommonConstants.LocalOfflineExportAdifSubmissionStatus, theQSO.SubmissionStatus));
                            // The QSO award list stays a local field in the 3.x layout too.
                            adifString.Append(AppendLocalADIFString(CommonConstants.LocalOfflineExportAdifQsoAwards, theQSO.QsoAwards));
                            // The credit values are repeated through the local numeric helper, in
                            // addition to the numeric-helper form written near the start of this
                            // case.
                            adifString.Append(AppendLocalADIFStringNumeric(CommonConstants.AdifCreditSubmitted, theQSO.CreditSubmitted.ToString()));
                            adifString.Append(AppendLocalADIFStringNumeric(CommonConstants.AdifCreditGranted, theQSO.CreditGranted.ToString()));
                        }
                        // The record is closed with the end-of-record marker and a line break, the
                        // same as in the 2.x case.
                        adifString.AppendLine(CommonConstants.AdifEndOfRecordMarker);
                        break;
                        }
            }
        }
    }
}
