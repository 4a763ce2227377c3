// Stand-in for the assembly's number-keyed string lookup: the strings are hidden in the code,
// so the lookup returns the number as text (no decoding).
internal static class l
{
    internal static string bc(int id) { return id.ToString(); }
}
