namespace GalvoTra.BE
{
    /// <summary>
    /// Define all possible award sponsors
    /// </summary>
    public enum AwardSponsorEnum
    {
        /// <summary>
        /// Zero is Undefined, so a default or unset value maps here.
        /// </summary>
        Undefined = 0,
        Custom = 1,
        ARRL = 2,
        RSGB = 3,
        ARRL_WAS = 4,
        CQ_WAZ = 5,
        ARRL_WAC = 6,
        BRATAVEX = 7
    }
}
