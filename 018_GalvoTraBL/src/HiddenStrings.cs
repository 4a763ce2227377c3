// Stand-in for the code's number-keyed string lookup of GalvoTra.BL: the strings are hidden in
// the code, so the lookup returns the number as text (no decoding).
internal static class c
{
    internal static string dje_q4FGQDV4592KCDRCTXNA6NZTN8X_ejd(int id) { return id.ToString(); }
}
