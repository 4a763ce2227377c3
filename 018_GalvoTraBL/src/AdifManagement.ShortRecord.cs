using GalvoTra.BE;
using GalvoTra.Common;
using GalvoTra.Storage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GalvoTra.BL
{
    /// <summary>
    /// Clase de gestión para importar y exportar registros en formato ADIF
    /// </summary>
    public partial class AdifManagement
    {
        #region Métodos para generar registro ADIF

        /// <summary>
        /// Writes one contact as a sequence of tagged fields followed by the end-of-record marker;
        /// any version other than the two handled cases appends nothing for this contact.
        /// </summary>
        private void GenerateAdifRecord(bool exportOption, StringBuilder builder, QSO qso, AdifManagement.AdifVersion version)
        {
            switch (version)
            {
                case AdifManagement.AdifVersion.Version2x:
                    builder.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146570674), qso.Call, string.Empty));
                    builder.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146570715), qso.Band, string.Empty));
                    builder.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563622), Storage.Storage.TheModeConversionList.InternalToV2(qso.Mode), string.Empty));
                    builder.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563165), qso.QsoDate, string.Empty));
                    builder.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563448), qso.TimeOn, string.Empty));
                    builder.Append(GetAdifFrequencyField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563779), qso.Freq.ToString()));
                    builder.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146570568), qso.Dxcc, string.Empty));
                    builder.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563113), qso.RstRcvd, string.Empty));
                    builder.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563098), qso.RstSent, string.Empty));
                    builder.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563316), qso.StationCallsign, string.Empty));
                    builder.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146570687), qso.Comment, string.Empty));
                    builder.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564839), qso.Notes, string.Empty));
                    builder.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563309), qso.Qslmsg, string.Empty));
                    builder.AppendLine(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564150));
                    break;

                // Both version branches write the same fields in the same order apart from mode
                // and submode, so a field added to one branch usually belongs in the other as
                // well.
                case AdifManagement.AdifVersion.Version3x:
                    builder.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146570674), qso.Call, string.Empty));
                    builder.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146570715), qso.Band, string.Empty));
                    string submode = string.Empty;
                    // Version 3 splits the internal mode into a mode plus a submode through the
                    // out parameter; the submode stays empty when the conversion gives none, and
                    // the submode field is then skipped.
                    string mode = Storage.Storage.TheModeConversionList.InternalToV3(qso.Mode, out submode);
                    builder.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563622), mode, string.Empty));
                    builder.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564130), submode, string.Empty));
                    builder.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563165), qso.QsoDate, string.Empty));
                    builder.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563448), qso.TimeOn, string.Empty));
                    builder.Append(GetAdifFrequencyField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563779), qso.Freq.ToString()));
                    builder.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146570568), qso.Dxcc, string.Empty));
                    builder.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563113), qso.RstRcvd, string.Empty));
                    builder.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563098), qso.RstSent, string.Empty));
                    builder.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563316), qso.StationCallsign, string.Empty));
                    builder.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146570687), qso.Comment, string.Empty));
                    builder.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564839), qso.Notes, string.Empty));
                    builder.Append(GetAdifField(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146563309), qso.Qslmsg, string.Empty));
                    builder.AppendLine(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564150));
                    break;

                default: break;
            }
        }

        /// <summary>
        /// Método para generar una linea o campo en definición ADIF
        /// </summary>
        /// <param name="tag">Etiqueta de construcción</param>
        /// <param name="value">Valor del campo</param>
        /// <param name="compareValue">Valor a comparar</param>
        /// <returns>String formateado en ADIF con los valores o sin valor sino corresponde</returns>
        private string GetAdifField(string tag, string value, string compareValue)
        {
            // Any exception while formatting drops only this field, so one bad value never aborts
            // the whole record.
            try
            {
                // Null, empty, or a value equal to compareValue yields no field at all; every
                // caller here passes an empty string, so only null or empty values are skipped.
                if (string.IsNullOrEmpty(value) || value == compareValue)
                {
                    return string.Empty;
                }

                // Angle brackets are swapped for spaces because they delimit tags, and the length
                // is counted after trimming and replacing, so the declared length always matches
                // the written text.
                value = value.Trim().Replace('<', ' ').Replace('>', ' ');
                return c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564140) + tag.ToUpper().Trim() + c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564116) + value.Length.ToString() + c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564124) + value + c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146570993);
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Método para generar una linea o campo en definición ADIF
        /// </summary>
        /// <param name="tag">Etiqueta de construcción</param>
        /// <param name="value">Valor del campo</param>
        /// <returns>String formateado en ADIF con los valores o sin valor sino corresponde</returns>
        private string GetAdifAwardValueField(string tag, string value)
        {
            try
            {
                if (string.IsNullOrEmpty(value))
                {
                    return string.Empty;
                }

                // The input is a comma-separated list of award codes; each entry is looked up in
                // upper case but not trimmed, so an entry with a space after a comma is looked up
                // with that space.
                List<string> awardValues = value.Trim().ToUpper().Split(',').ToList();
                List<string> adifValues = new List<string>();
                foreach (string s in awardValues)
                {
                    Award award = Storage.Storage.AwardsList.GetByAwardCode(s);
                    // A known award contributes its exchange value, skipped when that value is
                    // blank; an unknown code is written as given. Duplicates are dropped, so codes
                    // sharing one exchange value appear once.
                    if (award.Valid)
                    {
                        if (!adifValues.Contains(award.AdifValue.ToUpper().Trim()) && !string.IsNullOrEmpty(award.AdifValue.Trim()))
                        {
                            adifValues.Add(award.AdifValue.ToUpper().Trim());
                        }
                    }
                    else
                    {
                        if (!adifValues.Contains(s.Trim()))
                        {
                            adifValues.Add(s.Trim());
                        }
                    }
                }

                // The kept values are joined with a separator in first-seen order; if every code
                // mapped to a blank value, the field is still written with length 0.
                value = string.Empty;
                foreach (string s in adifValues)
                {
                    if (value.Length > 0)
                    {
                        value += c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564100);
                    }
                    value += s;
                }

                value = value.Trim().Replace('<', ' ').Replace('>', ' ');
                return c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564140) + tag.ToUpper().Trim() + c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564116) + value.Length.ToString() + c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564124) + value + c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146570993);
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Método para generar una linea o campo en definición ADIF
        /// </summary>
        /// <param name="tag">Etiqueta de construcción</param>
        /// <param name="value">Valor del campo</param>
        /// <returns>String formateado en ADIF con los valores o sin valor sino corresponde</returns>
        private string GetAdifFrequencyField(string tag, string value)
        {
            try
            {
                // Non-numeric text yields no field instead of an exception.
                if (string.IsNullOrEmpty(value) || !Functions.IsNumeric(value))
                {
                    return string.Empty;
                }

                // The stored frequency is divided by 1000 before writing, so 14074 becomes 14.074.
                // Both here and in the output the decimal separator is swapped between the
                // invariant form and the current culture's separator, so the written value does
                // not depend on the machine's locale.
                decimal number = (decimal.Parse(value.Replace(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564108), System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)) / 1000M);
                // The length is taken from the culture-formatted number before the separator swap;
                // this is correct only while both separators are one character long.
                return c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564140) + tag.ToUpper().Trim() + c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564116) + number.ToString().Trim().Length.ToString() + c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564124) + number.ToString().Trim().Replace(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564108)) + c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146570993);
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Método para generar una linea o campo en definición ADIF
        /// </summary>
        /// <param name="tag">Etiqueta de construcción</param>
        /// <param name="value">Valor del campo</param>
        /// <returns>String formateado en ADIF con los valores o sin valor sino corresponde</returns>
        private string GetAdifNumberField(string tag, string value)
        {
            try
            {
                if (string.IsNullOrEmpty(value) || !Functions.IsNumeric(value))
                {
                    return string.Empty;
                }

                // Same culture handling as the frequency field but without scaling, so the value
                // is written as parsed.
                decimal number = (decimal.Parse(value.Replace(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564108), System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)));
                return c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564140) + tag.ToUpper().Trim() + c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564116) + number.ToString().Trim().Length.ToString() + c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564124) + number.ToString().Trim().Replace(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564108)) + c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146570993);
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Método para generar una linea o campo de tipo booleano en definición ADIF
        /// </summary>
        /// <param name="tag">Etiqueta de construcción</param>
        /// <param name="value">Valor del campo</param>
        /// <returns>String formateado en ADIF con el valor</returns>
        private string GetAdifBooleanField(string tag, bool value)
        {
            // A boolean field is always written, both for true and for false, unlike the text
            // fields, which are skipped when empty.
            if (value)
            {
                return c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564140) + tag.ToUpper().Trim() + c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564596);
            }
            else
            {
                return c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564140) + tag.ToUpper().Trim() + c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564576);
            }
        }

        /// <summary>
        /// Método para generar una linea o campo de tipo booleano en definición ADIF
        /// </summary>
        /// <param name="tag">Etiqueta de construcción</param>
        /// <param name="value">Valor del campo</param>
        /// <returns>String formateado en ADIF con el valor</returns>
        private string GetAdifAppBooleanField(string tag, bool value)
        {
            // Same as the boolean field but with the application-specific tag prefix, used for
            // custom fields that are not in the standard.
            if (value)
            {
                return c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564588) + tag.ToUpper().Trim() + c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564596);
            }
            else
            {
                return c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564588) + tag.ToUpper().Trim() + c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564576);
            }
        }

        /// <summary>
        /// Método para generar una linea o campo en definición ADIF a partir de una lista
        /// </summary>
        /// <param name="tag">Etiqueta de construcción</param>
        /// <param name="values">Lista de valores del campo</param>
        /// <returns>String formateado en ADIF con los valores o sin valor sino corresponde</returns>
        private string GetAdifAppListField(string tag, List<string> values)
        {
            try
            {
                // The list is joined with semicolons. Tag delimiters are removed from the text
                // instead of being replaced with spaces, and the field is written even when the
                // list is empty.
                string text = Functions.ListToString(values, ';');
                text = text.Trim().Replace(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564140), string.Empty).Replace(c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564124), string.Empty);
                return c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564588) + tag.ToUpper().Trim() + c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564116) + text.Length.ToString() + c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564124) + text + c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146570993);
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Método para generar una linea o campo en definición ADIF
        /// </summary>
        /// <param name="tag">Etiqueta de construcción</param>
        /// <param name="value">Valor del campo</param>
        /// <returns>String formateado en ADIF con los valores o sin valor sino corresponde</returns>
        private string GetAdifAppField(string tag, string value)
        {
            // Unlike GetAdifField there is no try/catch here and no compare value; a null or empty
            // value still yields no field.
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            value = value.Trim().Replace('<', ' ').Replace('>', ' ');
            return c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564588) + tag.ToUpper().Trim() + c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564116) + value.Length.ToString() + c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564124) + value + c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146570993);
        }

        /// <summary>
        /// Método para generar una linea o campo en definición ADIF
        /// </summary>
        /// <param name="tag">Etiqueta de construcción</param>
        /// <param name="value">Valor del campo</param>
        /// <returns>String formateado en ADIF con los valores o sin valor sino corresponde</returns>
        private string GetAdifAppAwardsField(string tag, string value)
        {
            try
            {
                if (string.IsNullOrEmpty(value))
                {
                    return string.Empty;
                }

                List<string> awardsValue = value.Trim().ToUpper().Split(',').ToList();
                List<string> awards = new List<string>();
                foreach (string s in awardsValue)
                {
                    // Only known awards are kept, written as their own code rather than the
                    // exchange value, so unknown codes are silently dropped from this custom
                    // field.
                    Award award = Storage.Storage.AwardsList.GetByAwardCode(s);
                    if (award.Valid)
                    {
                        if (!awards.Contains(award.AwardCode.ToUpper().Trim()))
                        {
                            awards.Add(award.AwardCode.ToUpper().Trim());
                        }
                    }
                }

                // The same join as the award value field; if no code was recognized, the field is
                // still written with length 0.
                value = string.Empty;
                foreach (string s in awards)
                {
                    if (value.Length > 0)
                    {
                        value += c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564100);
                    }
                    value += s;
                }

                value = value.Trim().Replace('<', ' ').Replace('>', ' ');
                return c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564588) + tag.ToUpper().Trim() + c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564116) + value.Length.ToString() + c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146564124) + value + c.dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(146570993);
            }
            catch
            {
                return string.Empty;
            }
        }
        #endregion
    }
}
