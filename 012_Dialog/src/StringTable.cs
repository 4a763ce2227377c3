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

    internal static string dje_qQG5LW5CHN5CW8G882J2ZHZ895S_ejd(int id)
    {
        return Get(id);
    }
}
