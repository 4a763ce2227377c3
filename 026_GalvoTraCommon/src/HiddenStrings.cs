namespace GalvoTra.Common
{
    // Stand-ins for the code's number-keyed string lookups: the strings are hidden in the code,
    // so each lookup returns the number as text (no decoding).

    public static class ResStrings
    {
        public static string GetStr(int id) { return id.ToString(); }
    }

    public static class StringLookup
    {
        public static string Get(int id) { return id.ToString(); }

        public static string GetString(int id) { return id.ToString(); }

        public static string dje_qB8W7BR2AMJPYJBDT2FT4ZHTTCX_ejd(int id) { return id.ToString(); }
    }

    public static class StringResolver
    {
        public static string Resolve(int id) { return id.ToString(); }
    }

    public static class StringResources
    {
        public static string ResourceNameLookup(int id) { return id.ToString(); }
    }
}
