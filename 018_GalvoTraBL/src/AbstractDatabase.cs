/*
 * Declares the operations every log storage backend must supply, from loading, saving, editing and
 * merging records to statistics and disposal, and carries two events through which a backend
 * reports progress and completion. A backend or caller raises the events through the virtual On
 * methods, which call subscribers only when at least one is attached. The one concrete helper
 * builds a pair of LIKE conditions on credit columns, which a caller can pass to any overload that
 * takes QueryParameters.
 */
using System;
using System.Collections.Generic;
using GalvoTra.BE;

namespace GalvoTra.BL
{
    public abstract class AbstractDatabase : IDisposable
    {
        public delegate void RecordWorkedHandler(int value, string message);
        /// <summary>
        /// The exception argument is typed as object, so subscribers must cast it before using it
        /// as an error.
        /// </summary>
        public delegate void OperationCompletedHandler(bool ResultOk, object exception);

        //Event RecordWorked
        public event RecordWorkedHandler WorkedEvent;

        public virtual void OnWorkedEvent(int value, string message)
        {
            // With no subscribers the event field is null, and invoking it directly would throw a
            // NullReferenceException, so the call is skipped.
            if (WorkedEvent != null)
            {
                WorkedEvent(value, message);
            }
        }

        //Event OperationCompleted
        public event OperationCompletedHandler OperationCompletedEvent;

        /// <summary>
        /// Being virtual, a backend can override this to act before or instead of notifying
        /// subscribers.
        /// </summary>
        public virtual void OnOperationCompletedEvent(bool ResultOk, object exception)
        {
            if (OperationCompletedEvent != null)
            {
                OperationCompletedEvent(ResultOk, exception);
            }
        }

        #region Abstract methods
        public abstract Log GetLog(int items);
        public abstract Log GetLog();
        public abstract Log GetLogByCallsign(string callsign);
        public abstract Log GetLog(QueryParameters parameters);
        public abstract Log GetLog(SortParameters parameters);
        public abstract Log GetLog(QueryParameters parameters, SortParameters sortParameters);
        public abstract Log GetLog(QueryParameters parameters, int items, SortParameters sortParameters);
        public abstract Log GetLog(QueryParameters parameters, int items);
        public abstract Log GetSmallLogByCallsign(string callsign);
        public abstract Log GetSmallLog(int items);
        public abstract Log GetSmallLog(QueryParameters parameters, int items);

        public abstract QSO GetQsoById(string QsoId);

        public abstract QSO GetQso(string call, string date, string time, string mode, string band);

        public abstract QSO GetQso(string call, string date, string time);

        public abstract int CountQso();

        public abstract bool DatabaseUpgradeRequired();

        public abstract string GetDatabaseName();

        public abstract DatabaseTypes GetDatabaseType();

        public abstract int SaveLog(Log log);

        public abstract void SaveQso(QSO qso);

        public abstract void EditMultipleQso(Dictionary<string, string> parameters, Log log);

        public abstract bool EditQso(Dictionary<string, string> parameters, string qsoId);

        public abstract bool EditQso(Dictionary<string, string> parameters, QueryParameters searchparameters);

        public abstract void MergeLogs(Log log);

        public abstract string ExecuteArbitraryQuery(string query);

        public abstract List<string> ExecuteArbitraryQueryWithResult(string query);

        public abstract string ConcatenateFields(string field1, string field2);

        public abstract void DeleteQso(long qsoId);

        public abstract HrdLog GetHrdLogByQsoId(string qsoId);

        public abstract HrdLog GetHrdLog(QueryParameters parameters);

        public abstract void SaveHrdLog(HrdLogQSO qso, bool insert);

        public abstract CountryStatistics RecalculateCountryStatistics();

        public abstract IotaStatistics RecalculateIotaStatistics();

        /// <summary>
        /// Both bounds are nullable, so a caller can leave either end of the date range unset.
        /// </summary>
        public abstract BratavexStatistics RecalculateBratavexStatistics(BratavexStatEnum bratavexStat, DateTime? date, DateTime? endDate);

        public abstract void RecalculateStatistics();

        public abstract LocatorStatistics RecalculateLocators();

        /// <summary>
        /// Implements IDisposable by leaving each backend to release its own connection or file
        /// resources.
        /// </summary>
        public abstract void Dispose();
        #endregion

        /// <summary>
        /// Conditions on the log's credit columns, both to hold: the first award code among the
        /// submitted credits and the second among the granted ones, as parameter values.
        /// </summary>
        public QueryParameters DifferentArrlCodeCondition(string submittedCode, string grantedCode)
        {
            // Each code is wrapped in percent signs, so "ABC" becomes "%ABC%" and matches any
            // column value containing it. The codes go into the pattern as given, so a % or _
            // inside a code also acts as a wildcard.
            return new QueryParameters
            {
                new QueryParameter("CreditSubmitted", "credit_submitted", "LIKE", "%" + submittedCode + "%"),
                new QueryParameter("CreditGranted", "credit_granted", "LIKE", "%" + grantedCode + "%")
            };
        }
    }
}
