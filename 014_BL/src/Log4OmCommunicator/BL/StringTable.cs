namespace Log4OmCommunicator.BL
{
    /// <summary>
    /// Stand-in for the lookup through which the code hides its own strings: nothing is decoded,
    /// every call returns its number as text.
    /// </summary>
    internal static class StringTable
    {
        internal static string Get(int id)
        {
            return id.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
