namespace DataGridViewCustom
{
    // Stand-in for the number-keyed string lookup of UpdateViewConfigForm: the strings are hidden
    // in the code, so the lookup returns the number as text (no decoding).
    internal static class StringTable
    {
        internal static string ec(int id) { return id.ToString(); }
    }
}
