namespace GalvoTra.BE
{
    /// <summary>
    /// Named texts of this assembly. The tree holds no resource file for them, so the name is
    /// the text.
    /// </summary>
    internal static class Resources
    {
        public static string GetString(string name)
        {
            return name;
        }
    }
}
