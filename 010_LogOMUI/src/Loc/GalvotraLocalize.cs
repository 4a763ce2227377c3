namespace LogOMUI.Loc
{
    /// <summary>
    /// Display texts of the tuner states.
    /// </summary>
    public static class GalvotraLocalize
    {
        public enum LocState
        {
            Undefined
        }

        /// <summary>
        /// The value's text with its first letter upper-cased, e.g. "undefined" gives "Undefined".
        /// </summary>
        public static string ucfirst(object value)
        {
            string text = value.ToString();
            return text.Length == 0 ? text : char.ToUpper(text[0]) + text.Substring(1);
        }
    }
}
