/*
 * Holds text helpers and row builders for AdifManagement. Small parsers split semicolon lists and
 * break one field string into a name and a value. SetQSODefaults fills blank QSL status fields
 * from Storage.TheUserConfiguration. Three Create...AdifRow methods turn a QSO into text by
 * appending GetAdifField and GetAdifFrequencyField results in a fixed order, each into its own
 * StringBuilder. The builders read QSO properties exactly as they are, so configured defaults
 * reach the output only if SetQSODefaults runs first. Every builder logs on entry and on success;
 * on any exception it logs the error and returns an empty string rather than a partial row.
 */
using GalvoTra.BE;
using GalvoTra.Common;
using GalvoTra.Storage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;


namespace GalvoTra.BL
{
    public partial class AdifManagement
    {
        /// <summary>
        /// Compares the value exactly and case-sensitively with one fixed string. A null value or
        /// one with different casing returns false.
        /// </summary>
        private bool IsExpectedValue(string value)
        {
            if (value == c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146560394))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the upper-cased, non-empty pieces of a semicolon-separated text; null or empty
        /// input gives an empty list, never null.
        /// </summary>
        private List<string> SplitSemicolonList(string text)
        {
            try
            {
                if (string.IsNullOrEmpty(text))
                {
                    return new List<string>();
                }
                // Only the whole text is trimmed, not each piece, so "a; b" yields "A" and " B".
                // Example: " ft8;;cw; " becomes "FT8;;CW;", splits into "FT8", "", "CW", "", and
                // keeps "FT8" and "CW".
                var parts = text.Trim().ToUpper().Split(';').ToList();
                List<string> result = new List<string>();
                foreach (var item in parts)
                {
                    // Empty pieces come from doubled or trailing separators and are dropped here.
                    if (!string.IsNullOrEmpty(item))
                    {
                        result.Add(item);
                    }
                }
                return result;
            }
            catch
            {
                // Any failure is swallowed and reported as an empty list, so callers cannot tell a
                // failure apart from empty input.
                return new List<string>();
            }
        }

        /// <summary>
        /// Splits one field string into an upper-cased name (returned) and a trimmed value (out
        /// parameter). The name is taken from the character after the opening marker up to the
        /// first closing marker. If that fails, the separator marker is used as the end instead. If
        /// both attempts fail, the error is logged and the exception is rethrown to the caller.
        /// </summary>
        private string ParseAdifField(string adifField, out string fieldValue)
        {
            var fieldName = string.Empty;
            try
            {
                // When the closing marker is missing, IndexOf gives -1 and the length goes
                // negative, so Substring throws and the fallback below runs. A null adifField also
                // throws here and then fails the fallback.
                fieldName = adifField.Substring(adifField.IndexOf(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564140)) + 1, adifField.IndexOf(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564116)) - adifField.IndexOf(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564140)) - 1).ToUpper();
            }
            catch
            {
                try
                {
                    fieldName = adifField.Substring(adifField.IndexOf(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564140)) + 1, adifField.IndexOf(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564124)) - adifField.IndexOf(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564140)) - 1).ToUpper();
                }
                catch
                {
                    LogWriter.Write(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146560370) + adifField, Common.LogWriter.Log4OmLogLevel.Error);
                    // Rethrow keeps the original exception, so callers must handle parse failures
                    // themselves; fieldValue is not assigned on this path.
                    throw;
                }
            }
            // The value is everything after the first separator marker. If that marker is absent,
            // IndexOf + 1 is 0 and the whole string becomes the value.
            fieldValue = adifField.Substring(adifField.IndexOf(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564124)) + 1).Trim();
            // When the value ends with the fixed suffix, its last two characters are cut off. This
            // happens after Trim, so trailing whitespace before that suffix stays.
            if (fieldValue.EndsWith(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146570973)))
            {
                fieldValue = fieldValue.Substring(0, fieldValue.Length - 2);
            }
            return fieldName;
        }

        /// <summary>
        /// Mutates the given QSO in place. Each of the six QSL sent/received statuses (paper, LotW,
        /// eQSL) is replaced by the user configuration value only when it is null or empty;
        /// existing values are never overwritten. A null qso throws.
        /// </summary>
        public void SetQSODefaults(QSO qso)
        {
            if (string.IsNullOrEmpty(qso.QslSent))
            {
                qso.QslSent = GalvoTra.Storage.Storage.TheUserConfiguration.QslSent;
            }
            if (string.IsNullOrEmpty(qso.LotwQslSent))
            {
                qso.LotwQslSent = GalvoTra.Storage.Storage.TheUserConfiguration.LotwQslSent;
            }
            if (string.IsNullOrEmpty(qso.EqslQslSent))
            {
                qso.EqslQslSent = GalvoTra.Storage.Storage.TheUserConfiguration.EqslQslSent;
            }
            if (string.IsNullOrEmpty(qso.QslRcvd))
            {
                qso.QslRcvd = GalvoTra.Storage.Storage.TheUserConfiguration.QslRcvd;
            }
            if (string.IsNullOrEmpty(qso.LotwQslRcvd))
            {
                qso.LotwQslRcvd = GalvoTra.Storage.Storage.TheUserConfiguration.LotwQslRcvd;
            }
            if (string.IsNullOrEmpty(qso.EqslQslRcvd))
            {
                qso.EqslQslRcvd = GalvoTra.Storage.Storage.TheUserConfiguration.EqslQslRcvd;
            }
        }

        /// <summary>
        /// Builds an upload row that starts with the userName and password fields, followed by a
        /// fixed line break. Then come the QSO fields and a closing line. Returns an empty string
        /// on any exception, so callers must treat empty as failure.
        /// </summary>
        public string CreateEQSLAdifRow(QSO qso, string userName, string password, string home)
        {
            LogWriter.Write(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146560358) + qso.LogInformation(), Common.LogWriter.Log4OmLogLevel.Info);
            var adifRow = new StringBuilder();
            try
            {
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146560324), userName, string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146560308), password, string.Empty));
                adifRow.AppendLine(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146571182));
                // From here on the content depends only on the QSO, apart from home and the
                // constant field near the end.
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146560292), home, string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563165), qso.QsoDate, string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563448), qso.TimeOn, string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146570674), qso.Call, string.Empty));
                // submode is filled as an out value by InternalToV3. Its field must therefore be
                // appended after the mode field, as on the next two lines.
                string submode;
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563622), Storage.Storage.TheModeConversionList.InternalToV3(qso.Mode, out submode), string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564130), submode, string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146570715), qso.Band, string.Empty));
                adifRow.Append(GetAdifFrequencyField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563779), qso.Freq.ToString()));
                // ToUpper on a null SatMode throws, which is caught below and makes the whole row
                // empty.
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563574), qso.SatMode.ToUpper(), string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564777), qso.PropMode, string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563098), qso.RstSent, string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563309), qso.Qslmsg, string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146570687), qso.Comment, string.Empty));
                // Both the name and the value of this field are fixed strings, so every row
                // carries the same entry.
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146571224), c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146571208), string.Empty));
                adifRow.AppendLine(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564150));
            }
            catch (Exception ex)
            {
                // The row built so far is discarded; only the error and the QSO log information
                // are recorded.
                LogWriter.Write(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146560256) + qso.LogInformation(), ex);
                return string.Empty;
            }
            // Success is logged at Debug here, while the other two builders log success at Info.
            LogWriter.Write(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146561771) + qso.LogInformation(), Common.LogWriter.Log4OmLogLevel.Debug);
            return adifRow.ToString();
        }

        /// <summary>
        /// Builds a row with date, time, call, mode, band, frequency, reports, the paper, eQSL and
        /// LotW QSL statuses, distance, comment, station, grid and DXCC fields, then a closing
        /// line. It returns an empty string if any step throws.
        /// </summary>
        public string CreateHrdLogAdifRow(QSO qso)
        {
            LogWriter.Write(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146561739) + qso.LogInformation(), Common.LogWriter.Log4OmLogLevel.Info);
            var adifRow = new StringBuilder();
            try
            {

                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563165), qso.QsoDate, string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563448), qso.TimeOn, string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146570674), qso.Call, string.Empty));
                // InternalToV2 is used here with no submode output, so unlike the eQSL row no
                // submode field is written.
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563622), Storage.Storage.TheModeConversionList.InternalToV2(qso.Mode), string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146570715), qso.Band, string.Empty));
                adifRow.Append(GetAdifFrequencyField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563779), qso.Freq.ToString()));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563098), qso.RstSent, string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563113), qso.RstRcvd, string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563224), qso.QslSent, string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563258), qso.QslRcvd, string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563209), qso.QslSentVia, string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563835), qso.EqslQslRcvd, string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563823), qso.EqslQslSent, string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563678), qso.LotwQslRcvd, string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563634), qso.LotwQslSent, string.Empty));
                // Distance is written through its ToString result, so its text form follows that
                // type's default formatting.
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146570591), qso.Distance.ToString(), string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146570687), qso.Comment, string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563316), qso.StationCallsign, string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563770), qso.Gridsquare, string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146570568), qso.Dxcc, string.Empty));
                adifRow.AppendLine(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564150));
            }
            catch (Exception ex)
            {
                // Any exception, including one from a null QSO property that is dereferenced, ends
                // the build with an empty result.
                LogWriter.Write(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146561711) + qso.LogInformation(), ex);
                return string.Empty;
            }
            LogWriter.Write(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146561655) + qso.LogInformation(), Common.LogWriter.Log4OmLogLevel.Info);

            return adifRow.ToString();
        }

        /// <summary>
        /// Builds the widest of the three rows, adding time off, name, QTH, QSL dates, IOTA, power,
        /// zones, continent, own grid, state and county. The returned text ends with the last
        /// field; no closing line is appended here.
        /// </summary>
        public string CreateHamQthAdifRow(QSO qso)
        {
            LogWriter.Write(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146561620) + qso.LogInformation(), Common.LogWriter.Log4OmLogLevel.Info);
            var adifRow = new StringBuilder();
            try
            {
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563165), qso.QsoDate, string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563448), qso.TimeOn, string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563471), qso.TimeOff, string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146570674), qso.Call, string.Empty));
                adifRow.Append(GetAdifFrequencyField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563779), qso.Freq.ToString()));
                // Mode is converted with InternalToV2, the same conversion as the HrdLog row.
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563622), Storage.Storage.TheModeConversionList.InternalToV2(qso.Mode), string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146570715), qso.Band, string.Empty));
                // The report fields use different field-name strings from the other two builders,
                // even though they hold the same RstSent and RstRcvd values.
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146561592), qso.RstSent, string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146561572), qso.RstRcvd, string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563883), qso.Name, string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563107), qso.Qth, string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563224), qso.QslSent, string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563273), qso.Qslsdate, string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563258), qso.QslRcvd, string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563288), qso.Qslrdate, string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563198), qso.QslSentVia, string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563753), qso.Iota, string.Empty));
                // TxPwrDecimal, Ituz and Cqz are turned into text with ToString before being
                // passed on, like Distance in the HrdLog row.
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563434), qso.TxPwrDecimal.ToString(), string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563721), qso.Ituz.ToString(), string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146570577), qso.Cqz.ToString(), string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146570665), qso.Cont, string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563316), qso.StationCallsign, string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563770), qso.Gridsquare, string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564062), qso.MyGridsquare, string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146561552), qso.State, string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146570596), qso.Cnty, string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146570687), qso.Comment, string.Empty));
                // The LotW and eQSL sent/received statuses each come with their date fields, in
                // sent, sent-date, received, received-date order.
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146559544), qso.LotwQslSent, string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146559568), qso.LotwQslsdate, string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146559556), qso.LotwQslRcvd, string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146559612), qso.LotwQslrdate, string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146559624), qso.EqslQslSent, string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146559648), qso.EqslQslsdate, string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146559636), qso.EqslQslRcvd, string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146559692), qso.EqslQslrdate, string.Empty));
                adifRow.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146570568), qso.Dxcc, string.Empty));
            }
            catch (Exception ex)
            {
                // On failure the partially built row is dropped and an empty string is returned
                // after logging the exception.
                LogWriter.Write(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146561564) + qso.LogInformation(), ex);
                return string.Empty;
            }
            LogWriter.Write(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146562020) + qso.LogInformation(), Common.LogWriter.Log4OmLogLevel.Info);
            return adifRow.ToString();
        }
    } //Class
}
