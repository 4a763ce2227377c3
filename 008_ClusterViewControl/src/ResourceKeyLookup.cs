// Stand-in for the assembly's number-keyed string lookup: the strings are hidden in the code,
// so the lookup returns the number as text (no decoding).
internal static class ResourceKeyLookup
{
    internal static string GetString(int id) { return id.ToString(); }
}
