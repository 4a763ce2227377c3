using GalvoTra.Common;
using System;
using System.Globalization;

namespace GalvoTra.BL
{
    /// <summary>
    /// ADIF field writers and reader: a field is &lt;NAME:length&gt;value, or &lt;NAME:length:type&gt;value,
    /// the length counting the characters of the value; the program's own fields are named
    /// APP_GALVOTRA_NAME.
    /// </summary>
    public partial class AdifManagement
    {
        private static readonly string AppFieldPrefix = "APP_" + CommonConstants.ProgramID.ToUpper() + "_";

        /// <summary>
        /// One field; an empty value gives no field. Angle brackets in the value become spaces,
        /// as the reader cuts the text at each '&lt;'.
        /// </summary>
        private string AppendADIFString(string name, string value, string type)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return string.Empty;
            }
            value = value.Trim().Replace('<', ' ').Replace('>', ' ');
            string specifier = name.ToUpper().Trim() + ":" + value.Length;
            if (!string.IsNullOrEmpty(type))
            {
                specifier += ":" + type;
            }
            return "<" + specifier + ">" + value;
        }

        /// <summary>
        /// One of the program's own fields; a flag is written Y or N.
        /// </summary>
        private string AppendADIFString(string name, object value)
        {
            if (value is bool)
            {
                return AppendLocalADIFString(name, (bool)value ? "Y" : "N");
            }
            return AppendLocalADIFString(name, Convert.ToString(value));
        }

        private string AppendLocalADIFString(string name, string value)
        {
            return AppendADIFString(AppFieldPrefix + name.ToUpper().Trim(), value, string.Empty);
        }

        /// <summary>
        /// A field left out when its value is empty or zero.
        /// </summary>
        private string AppendADIFStringNumeric(string name, string value)
        {
            return value == null || value.Trim() == "0" ? string.Empty : AppendADIFString(name, value, string.Empty);
        }

        private string AppendLocalADIFStringNumeric(string name, string value)
        {
            return AppendADIFStringNumeric(AppFieldPrefix + name.ToUpper().Trim(), value);
        }

        /// <summary>
        /// The log keeps kHz, ADIF has MHz with a dot: "14074" is written 14.074.
        /// </summary>
        private string AppendADIFStringFrequency(string name, string value)
        {
            decimal kHz;
            if (value == null || !decimal.TryParse(value.Trim().Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out kHz))
            {
                return string.Empty;
            }
            return AppendADIFString(name, (kHz / 1000M).ToString("0.#########", CultureInfo.InvariantCulture), string.Empty);
        }

        /// <summary>
        /// Power in W with a dot; zero (no power given) gives no field.
        /// </summary>
        private string AppendADIFStringPower(string name, string value)
        {
            decimal watt;
            if (value == null || !decimal.TryParse(value.Trim(), NumberStyles.Number, CultureInfo.CurrentCulture, out watt) || watt == 0)
            {
                return string.Empty;
            }
            return AppendADIFString(name, watt.ToString(CultureInfo.InvariantCulture), string.Empty);
        }

        private string AppendField(string name, string value)
        {
            return AppendADIFString(name, value, string.Empty);
        }

        private string AppendFrequencyField(string name, string value)
        {
            return AppendADIFStringFrequency(name, value);
        }

        /// <summary>
        /// Reads one field "&lt;NAME:length[:type]&gt;value..." and returns its upper-cased name with
        /// the first length characters after the tag as value (trimmed). A tag without a valid
        /// length, or a value shorter than the length, is a damaged field and throws.
        /// </summary>
        private string ParseAdif(string adifField, out string fieldValue)
        {
            int start = adifField.IndexOf('<');
            int end = start < 0 ? -1 : adifField.IndexOf('>', start + 1);
            if (end < 0)
            {
                throw new FormatException("ADIF field without tag: " + adifField);
            }
            string[] specifier = adifField.Substring(start + 1, end - start - 1).Split(':');
            string fieldName = specifier[0].Trim().ToUpper();
            int length;
            if (fieldName.Length == 0 || specifier.Length < 2 || !int.TryParse(specifier[1].Trim(), out length) || length < 0 || end + 1 + length > adifField.Length)
            {
                throw new FormatException("Damaged ADIF field: " + adifField);
            }
            fieldValue = adifField.Substring(end + 1, length).Trim();
            return fieldName;
        }

        /// <summary>
        /// ADIF flag: Y (also YES, T, TRUE, 1, any case) is true, anything else false.
        /// </summary>
        private bool ToBoolean(string value)
        {
            switch ((value ?? string.Empty).Trim().ToUpper())
            {
                case "Y":
                case "YES":
                case "T":
                case "TRUE":
                case "1":
                    return true;
                default:
                    return false;
            }
        }
    }
}
