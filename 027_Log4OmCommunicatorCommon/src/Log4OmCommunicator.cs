namespace Log4OmCommunicator.Common
{
    /// <summary>
    /// Holder of strings the code hides from a reader. Stand-in: nothing is decoded; a hidden
    /// string without a number returns its own member name.
    /// </summary>
    public static class Log4OmCommunicator
    {
        public static class StaticStrings
        {
            public static string dje_q38H3SGNPXS22L5E26SQ9KD6KK3_ejd => nameof(dje_q38H3SGNPXS22L5E26SQ9KD6KK3_ejd);
        }
    }
}
