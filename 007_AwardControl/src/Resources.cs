/*
 * Holds compile-time text constants for three award views, grouped by region. Most values are
 * literals. The IOTA query filters take their values from constants in Strings. The four IOTA
 * credit texts are read-only properties that call Credit.GetName on each access, so they always
 * follow Credit's naming.
 */
using GalvoTra.Common;

namespace AwardControl
{
    /// <summary>
    /// Named texts of the award views: grid column keys, mode selector texts, query conditions and
    /// the cell texts that each view compares with what its own cell-status method writes. The QSO
    /// column keys are the names the views' row-fill methods write to.
    /// </summary>
    internal static class Resources
    {
        #region ARRL award view
        internal const string Country = "Country";
        internal const string Dxcc = "DXCC";
        internal const string ArrlBandNo = "Prefix";
        internal const string date = "CALLSIGN";
        internal const string LastContacted = "QSOINFORMATION";
        internal const string Starred = "AWARDWPX";
        internal const string Awarded = "Awarded";
        internal const string Worked = "LOTWRECEIVE";
        /// <summary>
        /// Placed between two counts it forms a tally: 3, OutOf and 10 give "3 / 10".
        /// </summary>
        internal const string OutOf = " / ";
        internal const string Mixed = "MIXED";
        internal const string CwCap = "CW";
        internal const string Phone = "PHONE";
        internal const string Digital = "DIGITAL";
        // Conditions of the ARRL queries; each one leaves the award's own search as it is.
        internal const string SQLActiveLogWhere = "1=1";
        internal const string SQLAllLogsWhere = "1=1";
        internal const string SQLArrlCalc = "1=1";
        internal const string SQLArrlOrderBy = "1=1";
        internal const string errorSQLQuery = "ARRL award query failed";
        internal const string PropNrOfCall = "NrOfCall";
        internal const string PropFrstQso = "FirstQso";
        internal const string PropNrOfCountries = "NrOfCountries";
        internal const string PropLastQso = "LastQso";
        internal const string PropSource = "Source";
        #endregion

        #region IOTA award view
        internal const string ReferenceIota = "IOTA";
        internal const string Group = "Group";
        internal const string GroupName = "GroupName";
        internal const string GroupNameHeader = "Group name";
        internal const string Status = "Status";
        internal const string Detail = "DetailsInformation";
        internal const string Count = "Call";
        internal const string WorkedColumn = "Worked";
        /// <summary>
        /// A const may only take a constant expression, so each of these Strings members is itself
        /// a compile-time constant.
        /// </summary>
        internal const string IotaQueryFilter = Strings.AwardQueryFilter;
        internal const string AwardCodeFilterStart = Strings.AwardQueryStart;
        internal const string AwardCodeFilterMiddle = Strings.AwardQueryMiddle;
        internal const string AwardCodeFilterEnd = Strings.AwardQueryEnd;
        internal const string LogLoadError = "IOTA log could not be read";
        internal const string ModeFilter = "IOTA";
        /// <summary>
        /// These four properties map Granted, Submitted, Confirmed and Eligible in that order, the
        /// same order SharedColorMethodComponentControl uses for Queued, ModeQueued, Received and
        /// Confirmed, so each pair yields the same text.
        /// </summary>
        internal static string ConfirmedDirectly { get { return Credit.GetName(CreditSubmitted.Granted); } }
        internal static string ConfirmedIndirectly { get { return Credit.GetName(CreditSubmitted.Submitted); } }
        internal static string NotWorkedOrNotConfirmed { get { return Credit.GetName(CreditSubmitted.Confirmed); } }
        internal static string QueuedOrNotSent { get { return Credit.GetName(CreditSubmitted.Eligible); } }
        #endregion

        #region WAZ award view
        internal const string EntityKey = "Zone";
        internal const string Description = "Description";
        internal const string TotalWorked = "Total worked";
        internal const string TotalLotwWorked = "LoTW worked";
        internal const string Mode = "Mode";
        internal const string ModeHeader = "Mode";
        internal const string Verified = "Verified";
        internal const string LotwField = "1=1";
        internal const string CouldNotReadARRLList = "ARRL submission list could not be read";
        internal const string NoError = "WAZ";
        /// <summary>
        /// Placed between two counts: 3, Of and 40 give "3 of 40".
        /// </summary>
        internal const string Of = " of ";
        // The cell texts of ResolveCellStatus, by the counter each one feeds.
        internal const string NotVerified = "CREDIT";
        /// <summary>
        /// The cell texts are compared for exact equality, so Invalid and Call differ from
        /// NotVerified and Confirmed only by their E+ prefix and must keep it.
        /// </summary>
        internal const string Invalid = "E+CREDIT";
        internal const string Confirmed = "LOTW";
        internal const string Call = "E+LOTW";
        internal const string Lotw = "PAPER";
        internal const string Eqsl = "UNKNOWN";
        #endregion
    }
}
