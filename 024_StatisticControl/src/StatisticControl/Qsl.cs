using GalvoTra.BE;

namespace StatisticControl
{
    /// <summary>
    /// Query conditions for the contacts whose QSL state is none of the values that the contacts
    /// window counts by name, so a click on a "not rearranged" count lists the same contacts.
    /// </summary>
    internal static class Qsl
    {
        internal const string not_rearranged_qsl_rcvd = QSO.Columns.QSL_RCVD + " NOT IN ('No','Y','V','E','K')";
        internal const string not_rearranged_qsl_sent = QSO.Columns.QSL_SENT + " NOT IN ('N','Y','V','E','K')";
        internal const string not_rearranged_eqsl_qsl_rcvd = QSO.Columns.EQSL_QSL_RCVD + " NOT IN ('No','Y','V','E','K')";
        internal const string not_rearranged_eqsl_qsl_sent = QSO.Columns.EQSL_QSL_SENT + " NOT IN ('N','Y','V','E','K')";
        internal const string not_rearranged_lotw_qsl_rcvd = QSO.Columns.LOTW_QSL_RCVD + " NOT IN ('No','Y','V','E','K')";
        internal const string not_rearranged_lotw_qsl_sent = QSO.Columns.LOTW_QSL_SENT + " NOT IN ('N','Y','V','E','K')";
    }
}
