/*
 * Builds the ADIF text for one QSO record by appending tagged fields to a StringBuilder and ending
 * them with an end-of-record marker. Each property goes through AppendField, and frequencies go
 * through AppendFrequencyField. A few AppendLine calls split the record across several physical
 * lines. Any exception raised while building the record is logged, and the method then returns an
 * empty string. The partial class also declares the progress and completion delegate types and an
 * ADIF version enum.
 */
using System;
using System.Text;
using System.Reflection;
using GalvoTra.BE;
using GalvoTra.Storage;
using GalvoTra.Common;

namespace GalvoTra.BL
{
	public partial class AdifManagement
	{
		/// <summary>
		/// Event to notify that the number of worked records in the ADIF file being imported or exported is changed
		/// </summary>
		public delegate void RecordWorkedHandler(int value, String message);
		/// <summary>
		/// Event to notify that the import/export operation is completed
		/// </summary>
		/// <param name="ResultOk">True if the operation has no errors, else false</param>
		/// <param name="exception">Exception to be displayed in case of error, e ;lse null</param>
		public delegate void OperationCompletedHandler(bool ResultOk, object exception);

        /// <summary>
        /// ADIF Version
        /// </summary>
        public enum AdifVersion
        {
            Version2x,
            Version3x
        }

		/// <summary>
		/// Create an ADIF row for a specified qso, useful when exporting single record
		/// </summary>
		public String CreateClubLogAdifRow(QSO qso)
        {
            // This call runs before the try block, so an exception from qso.LogInformation() is
            // not caught below and reaches the caller.
            LogWriter.Write("Exporting " + qso.LogInformation(), LogWriter.Log4OmLogLevel.Debug);

            // Collects every tag in order; the text is returned only if the whole sequence
            // finishes.
            StringBuilder adifRow = new StringBuilder();
			// A failure at any step throws away everything built so far. Examples are a null
			// SatMode or Pfx dereferenced further down. The caller then gets string.Empty rather
			// than a partial record.
			try
			{
				adifRow.Append(AppendField("ADDRESS", qso.Address));
				adifRow.Append(AppendField("AGE", qso.Age));
				// Numeric properties are turned into text with Convert.ToString before they are
				// passed on. Whether a tag is written for a zero or empty value depends on
				// AppendField.
				adifRow.Append(AppendField("A-INDEX", Convert.ToString(qso.AIndex)));
				adifRow.Append(AppendField("ANT_AZ", Convert.ToString(qso.AntAz)));
				adifRow.Append(AppendField("ANT_EL", Convert.ToString(qso.AntEl)));
				adifRow.Append(AppendField("BAND", qso.Band));
				adifRow.Append(AppendField("BAND_RX", qso.BandRx));
                // AppendLine only adds a line break after the CALL tag. The same happens after
                // LOTW_QSL_SENT and QSL_VIA, which keeps the record readable. Text between ADIF
                // tags is not part of any field.
                adifRow.AppendLine(AppendField("CALL", qso.Call));
				adifRow.Append(AppendField("COMMENT", qso.Comment));
				adifRow.Append(AppendField("CONT", qso.Cont));
                adifRow.Append(AppendField("CONTACTED_OP", qso.ContactedOp));
                adifRow.Append(AppendField("CONTEST_ID", qso.ContestId));
				adifRow.Append(AppendField("COUNTRY", qso.Country));
				adifRow.Append(AppendField("CNTY", qso.Cnty));
				adifRow.Append(AppendField("CQZ", Convert.ToString(qso.Cqz)));
				adifRow.Append(AppendField("DISTANCE", Convert.ToString(qso.Distance)));
				adifRow.Append(AppendField("DXCC", qso.Dxcc));
				adifRow.Append(AppendField("EQ_CALL", qso.EqCall));
                adifRow.Append(AppendField("EMAIL", qso.Email));
                adifRow.Append(AppendField("EQSL_QSLRDATE", qso.EqslQslrdate));
				adifRow.Append(AppendField("EQSL_QSLSDATE", qso.EqslQslsdate));
				adifRow.Append(AppendField("EQSL_QSL_RCVD", qso.EqslQslRcvd));
                adifRow.Append(AppendField("EQSL_QSL_SENT", qso.EqslQslSent));
                // Both frequencies use the separate frequency helper, so their text format is set
                // there and not by AppendField.
                adifRow.Append(AppendFrequencyField("FREQ", Convert.ToString(qso.Freq)));
				adifRow.Append(AppendFrequencyField("FREQ_RX", Convert.ToString(qso.FreqRx)));
                adifRow.Append(AppendField("GRIDSQUARE", qso.Gridsquare));
				adifRow.Append(AppendField("IOTA", qso.Iota));
				adifRow.Append(AppendField("IOTA_ISLAND_ID", qso.IotaIslandId));
				adifRow.Append(AppendField("ITUZ", Convert.ToString(qso.Ituz)));
				adifRow.Append(AppendField("LOTW_QSLRDATE", qso.LotwQslrdate));
				adifRow.Append(AppendField("LOTW_QSLSDATE", qso.LotwQslsdate));
				adifRow.Append(AppendField("LOTW_QSL_RCVD", qso.LotwQslRcvd));
                adifRow.AppendLine(AppendField("LOTW_QSL_SENT", qso.LotwQslSent));
                // The stored mode is mapped through the shared conversion list before it is
                // written. MODE therefore holds the list's InternalToV2 result, not the raw
                // qso.Mode value.
                adifRow.Append(AppendField("MODE", Storage.Storage.TheModeConversionList.InternalToV2(qso.Mode)));
				adifRow.Append(AppendField("MY_CITY", qso.MyCity));
				adifRow.Append(AppendField("MY_CNTY", qso.MyCnty));
				adifRow.Append(AppendField("MY_COUNTRY", qso.MyCountry));
				adifRow.Append(AppendField("MY_CQ_ZONE", Convert.ToString(qso.MyCqZone)));
				adifRow.Append(AppendField("MY_GRIDSQUARE", qso.MyGridsquare));
				adifRow.Append(AppendField("MY_IOTA", qso.MyIota));
				adifRow.Append(AppendField("MY_IOTA_ISLAND_ID", qso.MyIotaIslandId));
				adifRow.Append(AppendField("MY_ITU_ZONE", Convert.ToString(qso.MyItuZone)));
				adifRow.Append(AppendField("MY_NAME", qso.MyName));
				adifRow.Append(AppendField("MY_POSTAL_CODE", qso.MyPostalCode));
				adifRow.Append(AppendField("MY_RIG", qso.MyRig));
				adifRow.Append(AppendField("MY_SIG", qso.MySig));
				adifRow.Append(AppendField("MY_SIG_INFO", qso.MySigInfo));
				adifRow.Append(AppendField("MY_STATE", qso.MyState));
				adifRow.Append(AppendField("MY_STREET", qso.MyStreet));
				adifRow.Append(AppendField("NAME", qso.Name));
                adifRow.Append(AppendField("OPERATOR", qso.TheOperator));
                adifRow.Append(AppendField("OWNER_CALLSIGN", qso.OwnerCallsign));
                adifRow.Append(AppendField("STATION_CALLSIGN", qso.StationCallsign));
                // PROGRAMID is a fixed literal and does not depend on the QSO.
                adifRow.Append(AppendField("PROGRAMID", "GalvoTra"));
                adifRow.Append(AppendField("PROGRAMVERSION", Assembly.GetExecutingAssembly().GetName().Version.ToString()));
                adifRow.Append(AppendField("QSLMSG", qso.Qslmsg));
                adifRow.Append(AppendField("QSLRDATE", qso.Qslrdate));
                adifRow.Append(AppendField("QSLSDATE", qso.Qslsdate));
                adifRow.Append(AppendField("QSL_RCVD", qso.QslRcvd));
                adifRow.Append(AppendField("QSL_RCVD_VIA", qso.QslRcvdVia));
                adifRow.Append(AppendField("QSL_SENT", qso.QslSent));
                adifRow.Append(AppendField("QSL_SENT_VIA", qso.QslSentVia));
                adifRow.AppendLine(AppendField("QSL_VIA", qso.QslVia));
                adifRow.Append(AppendField("QSO_COMPLETE", qso.QsoComplete));
				adifRow.Append(AppendField("QSO_DATE", qso.QsoDate));
				adifRow.Append(AppendField("QSO_DATE_OFF", qso.QsoDateOff));
				adifRow.Append(AppendField("QTH", qso.Qth));
				adifRow.Append(AppendField("RST_RCVD", qso.RstRcvd));
				adifRow.Append(AppendField("RST_SENT", qso.RstSent));
				// The cast to int cuts off the fraction, so an RxPwrDecimal of 99.9 is written as
				// "99".
				adifRow.Append(AppendField("RX_PWR", Convert.ToString((int)qso.RxPwrDecimal)));
				// ToUpper follows the current culture. A null SatMode throws here and sends
				// control to the catch block.
				adifRow.Append(AppendField("SAT_MODE", qso.SatMode.ToUpper()));
				adifRow.Append(AppendField("SAT_NAME", qso.SatName));
                adifRow.Append(AppendField("SIG", qso.Sig));
                adifRow.Append(AppendField("SIG_INFO", qso.SigInfo));
				adifRow.Append(AppendField("SRX", Convert.ToString(qso.Srx)));
				adifRow.Append(AppendField("SRX_STRING", qso.SrxString));
				adifRow.Append(AppendField("STX", Convert.ToString(qso.Stx)));
				adifRow.Append(AppendField("STX_STRING", qso.StxString));
				adifRow.Append(AppendField("SWL", qso.Swl));
				adifRow.Append(AppendField("TIME_OFF", qso.TimeOff));
				adifRow.Append(AppendField("TIME_ON", qso.TimeOn));
				// Transmit power is cut off in the same way, so 100.7 becomes "100".
				adifRow.Append(AppendField("TX_PWR", Convert.ToString((int)qso.TxPwrDecimal)));

                //Reuse fields
                adifRow.Append(AppendField("AINDEX", Convert.ToString(qso.AIndex)));
                // COMMENT and EQ_CALL were already written above, so each appears twice in the
                // output with the same value. AIndex likewise appears under both A-INDEX and
                // AINDEX.
                adifRow.Append(AppendField("COMMENT", qso.Comment));
                adifRow.Append(AppendField("EQ_CALL", qso.EqCall));
                adifRow.Append(AppendField("FORCEINIT", Convert.ToString(qso.ForceInit)));
                adifRow.Append(AppendField("KINDEX", Convert.ToString(qso.KIndex)));
                adifRow.Append(AppendField("LAT", qso.Lat));
                adifRow.Append(AppendField("LON", qso.Lon));
                adifRow.Append(AppendField("MAXBURSTS", Convert.ToString(qso.MaxBursts)));
                adifRow.Append(AppendField("MSSHOWER", Convert.ToString(qso.MsShower)));
                adifRow.Append(AppendField("MY_LAT", qso.MyLat));
                adifRow.Append(AppendField("MY_LON", qso.MyLon));
                adifRow.Append(AppendField("NOTES", qso.Notes));
                adifRow.Append(AppendField("NRBURSTS", Convert.ToString(qso.NrBursts)));
                adifRow.Append(AppendField("NRPINGS", Convert.ToString(qso.NrPings)));
                // Calling ToString on Pfx throws if Pfx is null, and the whole row then comes back
                // empty.
                adifRow.Append(AppendField("PFX", qso.Pfx.ToString()));
                adifRow.Append(AppendField("PRECEDENCE", Convert.ToString(qso.Precedence)));
                adifRow.Append(AppendField("PROPMODE", qso.PropMode));
                adifRow.Append(AppendField("PUBLICKEY", qso.PublicKey));
                adifRow.Append(AppendField("QSORANDOM", Convert.ToString(qso.QsoRandom)));
                adifRow.Append(AppendField("RIG", qso.Rig));
                adifRow.Append(AppendField("SFI", Convert.ToString(qso.Sfi)));
                
                // The end-of-record tag closes the QSO and ends with a line break. Rows returned
                // by separate calls can therefore be joined one after another.
                adifRow.AppendLine("<eor>");
            }
			catch (Exception ex)
			{
                // The exception object is logged together with the QSO's log text, so the failing
                // record can be identified.
                LogWriter.Write("EexportOnClubLog Error " + qso.LogInformation(), ex);
                return string.Empty;
			}
            // The success log line is written only when the try block completes, which pairs it
            // with the Exporting line above.
            LogWriter.Write("Exported " + qso.LogInformation(), LogWriter.Log4OmLogLevel.Debug);
            // Returns the whole record, including its inner line breaks and the trailing line
            // break after the end-of-record tag.
            return adifRow.ToString();
		}
	}

}
