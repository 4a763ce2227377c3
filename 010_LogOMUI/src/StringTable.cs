// Stand-in for the code's number-keyed string lookup of LogOMUI: the strings are hidden in the
// code, so each lookup returns the number as text (no decoding).
internal static class StringTable
{
    internal static string Get(int id) { return id.ToString(); }

    internal static string ec(int id) { return id.ToString(); }
}
