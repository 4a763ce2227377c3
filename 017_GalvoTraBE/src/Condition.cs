namespace GalvoTra.BE
{
    /// <summary>
    /// Words of a query parameter: how it joins the others and how it compares.
    /// </summary>
    public static class Condition
    {
        public const string And = "And";
        public const string CompareEqual = "=";
    }
}
