/*
 * Every public call opens its own connection through Open and NewConnection, builds its SQL as
 * text, and passes each value as a numbered @p parameter. Rows map to objects by reflection. A
 * column fills the property with the same name once underscores are removed, and callsign fills
 * Call. Writes take their column list from the live table, read once and cached in logColumns. The
 * statistics methods read the whole log again and rebuild their totals from scratch. The
 * connection settings come from Storage's user configuration, which must be loaded before the
 * first call.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using GalvoTra.BE;
using GalvoTra.Common;

namespace GalvoTra.BL
{
    /// <summary>
    /// The log in the SQLite file of the saved configuration (schema: Log4OM2.sql). Table log holds one
    /// row a QSO and one column a QSO field, named as the property with underscores between words
    /// (qso_date is QsoDate), the contacted station's call in callsign; table hrdlog holds the HRDLog
    /// records. Each call opens its own pooled connection, so one instance may serve several threads.
    /// MySQLDatabaseManagement derives from this class and changes the connection and the dialect.
    /// </summary>
    public class SQLiteDatabaseManagement : AbstractDatabase
    {
        /// <summary>
        /// With this list, a QSO gets only these columns, because Read sets just the properties of
        /// the columns present; every other property keeps its default.
        /// </summary>
        private const string SmallLogColumns = "qsoid, callsign, qso_date, time_on, band, freq, mode, station_callsign, dxcc, country, qsl_sent, qsl_rcvd, eqsl_qsl_sent, eqsl_qsl_rcvd, lotw_qsl_sent, lotw_qsl_rcvd";

        /// <summary>
        /// Stays null until LogColumns first runs. After that it holds the table's lower-cased
        /// column names for the life of the instance.
        /// </summary>
        private List<string> logColumns;

        #region Dialect
        /// <summary>
        /// Returns an unopened connection, which Open then opens. MySQLDatabaseManagement returns a
        /// MySQL connection here instead.
        /// </summary>
        protected virtual DbConnection NewConnection()
        {
            return new SQLiteConnection(DatabaseManagement.getConnString(Storage.Storage.TheUserConfiguration.DbConfiguration.Path));
        }

        /// <summary>
        /// Save runs this on the same connection right after the INSERT, because the last inserted
        /// id is kept per connection.
        /// </summary>
        protected virtual string LastInsertIdQuery
        {
            get { return "SELECT last_insert_rowid()"; }
        }

        /// <summary>
        /// SQLite joins text with ||, so ConcatenateFields("a", "b") gives a || b. The MySQL class
        /// uses CONCAT instead.
        /// </summary>
        public override string ConcatenateFields(string field1, string field2)
        {
            return field1 + " || " + field2;
        }

        public override string GetDatabaseName()
        {
            // A log file log.db gives the name log.
            return Path.GetFileNameWithoutExtension(Storage.Storage.TheUserConfiguration.DbConfiguration.Path);
        }

        public override DatabaseTypes GetDatabaseType()
        {
            return DatabaseTypes.SqlLite;
        }
        #endregion

        public override bool DatabaseUpgradeRequired()
        {
            // The deployed schema is the only one there is.
            return false;
        }

        public override void Dispose()
        {
        }

        #region Log
        public override Log GetLog(int items)
        {
            // An items value of 0 means no LIMIT, so every QSO is read, newest first.
            return ReadLog("*", null, items, null);
        }

        public override Log GetLog()
        {
            return ReadLog("*", null, 0, null);
        }

        public override Log GetLogByCallsign(string callsign)
        {
            // The callsign must match exactly, and the whole row is read.
            return ReadLog("*", CallsignParameters(callsign), 0, null);
        }

        public override Log GetLog(QueryParameters parameters)
        {
            return ReadLog("*", parameters, 0, null);
        }

        public override Log GetLog(SortParameters parameters)
        {
            return ReadLog("*", null, 0, parameters);
        }

        public override Log GetLog(QueryParameters parameters, SortParameters sortParameters)
        {
            return ReadLog("*", parameters, 0, sortParameters);
        }

        public override Log GetLog(QueryParameters parameters, int items, SortParameters sortParameters)
        {
            return ReadLog("*", parameters, items, sortParameters);
        }

        public override Log GetLog(QueryParameters parameters, int items)
        {
            return ReadLog("*", parameters, items, null);
        }

        public override Log GetSmallLogByCallsign(string callsign)
        {
            // Same exact callsign match as GetLogByCallsign, but only the SmallLogColumns are
            // read.
            return ReadLog(SmallLogColumns, CallsignParameters(callsign), 0, null);
        }

        public override Log GetSmallLog(int items)
        {
            return ReadLog(SmallLogColumns, null, items, null);
        }

        public override Log GetSmallLog(QueryParameters parameters, int items)
        {
            return ReadLog(SmallLogColumns, parameters, items, null);
        }

        /// <summary>
        /// A missing QSO comes back as a new one flagged IsError, with QsoId 0.
        /// </summary>
        public override QSO GetQsoById(string QsoId)
        {
            var parameters = new QueryParameters { new QueryParameter("qsoid", "qsoid", "=", QsoId) };
            // With LIMIT 1, FirstOrDefault gives the single row or null. Null becomes a new QSO
            // flagged as an error.
            return ReadLog("*", parameters, 1, null).FirstOrDefault() ?? new QSO { IsError = true };
        }

        public override QSO GetQso(string call, string date, string time, string mode, string band)
        {
            // The call, date, time, mode and band conditions are joined with AND, so all five must
            // be equal.
            var parameters = QsoParameters(call, date, time);
            parameters.Add(new QueryParameter("mode", "mode", "=", mode));
            parameters.Add(new QueryParameter("band", "band", "=", band));
            return ReadLog("*", parameters, 1, null).FirstOrDefault() ?? new QSO { IsError = true };
        }

        public override QSO GetQso(string call, string date, string time)
        {
            return ReadLog("*", QsoParameters(call, date, time), 1, null).FirstOrDefault() ?? new QSO { IsError = true };
        }

        public override int CountQso()
        {
            // ExecuteArbitraryQuery returns the count as invariant text, which is parsed back into
            // a number here.
            return Convert.ToInt32(ExecuteArbitraryQuery("SELECT COUNT(*) FROM log"));
        }
        #endregion

        #region Save, edit, delete
        /// <summary>
        /// Saves every QSO in one transaction, raising WorkedEvent for each and OperationCompletedEvent
        /// at the end; returns how many were saved, 0 when the transaction failed.
        /// </summary>
        public override int SaveLog(Log log)
        {
            // Counts the saved QSOs, so WorkedEvent receives a running number: 1, 2, 3 and so on.
            int saved = 0;
            try
            {
                using (DbConnection connection = Open())
                using (DbTransaction transaction = connection.BeginTransaction())
                {
                    foreach (QSO qso in log)
                    {
                        // Passing the transaction makes each INSERT, UPDATE or DELETE part of it.
                        // A failure skips Commit, and disposing the transaction rolls back every
                        // row already saved.
                        Save(qso, connection, transaction);
                        saved++;
                        OnWorkedEvent(saved, string.Empty);
                    }
                    transaction.Commit();
                }
                // Raised only after the connection has been committed and closed.
                OnOperationCompletedEvent(true, null);
            }
            catch (Exception ex)
            {
                LogWriter.Write("SaveLog", ex);
                // On any failure, 0 is reported even if some QSOs were processed before the error.
                saved = 0;
                OnOperationCompletedEvent(false, ex);
            }
            return saved;
        }

        /// <summary>
        /// Action Insert adds the QSO and sets its QsoId, Delete removes it, any other action updates
        /// the row of its QsoId.
        /// </summary>
        public override void SaveQso(QSO qso)
        {
            using (DbConnection connection = Open())
            {
                // Without a transaction, each statement takes effect as soon as it runs.
                Save(qso, connection, null);
            }
        }

        public override void EditMultipleQso(Dictionary<string, string> parameters, Log log)
        {
            // Each QSO gets its own UPDATE and its own connection, with no shared transaction, so
            // a failure leaves the earlier QSOs already changed.
            foreach (QSO qso in log)
            {
                EditQso(parameters, qso.QsoId.ToString());
            }
        }

        /// <summary>
        /// The keys name columns or QSO properties (QsoDate or qso_date).
        /// </summary>
        public override bool EditQso(Dictionary<string, string> parameters, string qsoId)
        {
            return EditQso(parameters, new QueryParameters { new QueryParameter("qsoid", "qsoid", "=", qsoId) });
        }

        public override bool EditQso(Dictionary<string, string> parameters, QueryParameters searchparameters)
        {
            using (DbConnection connection = Open())
            using (DbCommand command = connection.CreateCommand())
            {
                // Column maps each key, and each value becomes a parameter: {QsoDate: x} gives
                // qso_date = @p0. The WHERE parameters then continue the numbering.
                string set = string.Join(", ", parameters.Select(p => Column(p.Key) + " = " + AddParameter(command, p.Value)));
                command.CommandText = "UPDATE log SET " + set + Where(command, searchparameters);
                // True when at least one row was changed.
                return command.ExecuteNonQuery() > 0;
            }
        }

        /// <summary>
        /// A QSO already in the log (same call, date, time, mode and band) is updated, any other one
        /// added.
        /// </summary>
        public override void MergeLogs(Log log)
        {
            foreach (QSO qso in log)
            {
                // Each QSO is looked up with its own query on a separate connection before it is
                // saved.
                QSO logged = GetQso(qso.Call, qso.QsoDate, qso.TimeOn, qso.Mode, qso.Band);
                qso.QsoId = logged.IsError ? 0 : logged.QsoId;
                // No match means an insert with QsoId 0, which the database replaces. A match
                // reuses the logged QsoId, so the update rewrites that row.
                qso.Action = logged.IsError ? QsoAction.Insert : QsoAction.Update;
                SaveQso(qso);
            }
        }

        public override void DeleteQso(long qsoId)
        {
            // The Delete branch of Save reads only QsoId, so the other properties can stay empty.
            SaveQso(new QSO { QsoId = qsoId, Action = QsoAction.Delete });
        }

        private void Save(QSO qso, DbConnection connection, DbTransaction transaction)
        {
            using (DbCommand command = connection.CreateCommand())
            {
                command.Transaction = transaction;
                // qsoid is left out so the database assigns it on insert, and an update never
                // rewrites it. Every other column must match a QSO property by Property's rule.
                List<string> columns = LogColumns().Where(c => c != "qsoid").ToList();
                switch (qso.Action)
                {
                    case QsoAction.Insert:
                        // Columns and parameters keep the same order: for columns callsign and
                        // band this gives INSERT INTO log (callsign, band) VALUES (@p0, @p1).
                        command.CommandText = "INSERT INTO log (" + string.Join(", ", columns) + ") VALUES (" +
                                              string.Join(", ", columns.Select(c => AddParameter(command, GetValue(qso, c)))) + ")";
                        command.ExecuteNonQuery();
                        command.CommandText = LastInsertIdQuery;
                        // The INSERT's parameters are removed before the same command, on the same
                        // connection, runs the id query.
                        command.Parameters.Clear();
                        qso.QsoId = Convert.ToInt64(command.ExecuteScalar());
                        break;
                    case QsoAction.Delete:
                        command.CommandText = "DELETE FROM log WHERE qsoid = " + AddParameter(command, qso.QsoId);
                        command.ExecuteNonQuery();
                        break;
                    default:
                        // Every column is rewritten from the QSO's properties, including the ones
                        // that did not change.
                        command.CommandText = "UPDATE log SET " + string.Join(", ", columns.Select(c => c + " = " + AddParameter(command, GetValue(qso, c)))) +
                                              " WHERE qsoid = " + AddParameter(command, qso.QsoId);
                        command.ExecuteNonQuery();
                        break;
                }
            }
        }
        #endregion

        #region Arbitrary queries
        /// <summary>
        /// Returns the first column of the first row as text, empty when there is none.
        /// </summary>
        public override string ExecuteArbitraryQuery(string query)
        {
            using (DbConnection connection = Open())
            using (DbCommand command = connection.CreateCommand())
            {
                command.CommandText = query;
                // Values are formatted with the invariant culture, so a decimal value uses a dot.
                return Convert.ToString(command.ExecuteScalar(), CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// One string a row, its fields separated by tabs.
        /// </summary>
        public override List<string> ExecuteArbitraryQueryWithResult(string query)
        {
            var rows = new List<string>();
            using (DbConnection connection = Open())
            using (DbCommand command = connection.CreateCommand())
            {
                command.CommandText = query;
                using (DbDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Each field is converted with the invariant culture, and a NULL field
                        // becomes empty text between the tabs.
                        rows.Add(string.Join("\t", Enumerable.Range(0, reader.FieldCount).Select(i => Convert.ToString(reader.GetValue(i), CultureInfo.InvariantCulture))));
                    }
                }
            }
            return rows;
        }
        #endregion

        #region HRDLog
        public override HrdLog GetHrdLogByQsoId(string qsoId)
        {
            return GetHrdLog(new QueryParameters { new QueryParameter("qsoid", "qsoid", "=", qsoId) });
        }

        public override HrdLog GetHrdLog(QueryParameters parameters)
        {
            var hrdLog = new HrdLog();
            using (DbConnection connection = Open())
            using (DbCommand command = connection.CreateCommand())
            {
                // Uses the same condition builder as the log, so the parameters of the hrdlog
                // table work the same way.
                command.CommandText = "SELECT * FROM hrdlog" + Where(command, parameters);
                using (DbDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        hrdLog.Add(Read<HrdLogQSO>(reader));
                    }
                }
            }
            return hrdLog;
        }

        /// <summary>
        /// Adds the record, or with insert false updates the record of its QsoId.
        /// </summary>
        public override void SaveHrdLog(HrdLogQSO qso, bool insert)
        {
            using (DbConnection connection = Open())
            using (DbCommand command = connection.CreateCommand())
            {
                // The parameters are created before the SQL text, so they are numbered @p0 to @p4,
                // and qsoid is @p4 in both statements.
                string hrdLogId = AddParameter(command, qso.HrdLogId);
                string call = AddParameter(command, qso.OriginalCall);
                string date = AddParameter(command, qso.OriginalQsoDate);
                string time = AddParameter(command, qso.OriginalTimeOn);
                string qsoId = AddParameter(command, qso.QsoId);
                command.CommandText = insert
                    ? "INSERT INTO hrdlog (hrdlogid, originalcall, originalqsodate, originaltimeon, qsoid) VALUES (" + hrdLogId + ", " + call + ", " + date + ", " + time + ", " + qsoId + ")"
                    : "UPDATE hrdlog SET hrdlogid = " + hrdLogId + ", originalcall = " + call + ", originalqsodate = " + date + ", originaltimeon = " + time + " WHERE qsoid = " + qsoId;
                command.ExecuteNonQuery();
            }
        }
        #endregion

        #region Statistics
        public override CountryStatistics RecalculateCountryStatistics()
        {
            var statistics = new CountryStatistics(Storage.Storage.TheCountries);
            foreach (QSO qso in GetLog())
            {
                statistics.AddCountryBand(qso.Band, qso.Mode, qso.QslRcvd, qso.EqslQslRcvd, qso.LotwQslRcvd, qso.QslSent, qso.EqslQslSent, qso.LotwQslSent,
                    qso.Dxcc, qso.GetSubmissionStatus(SubmissionTypeEnum.ARRL), Storage.Storage.TheCountries);
            }
            return statistics;
        }

        public override IotaStatistics RecalculateIotaStatistics()
        {
            var statistics = new IotaStatistics(Storage.Storage.TheIotaDatabase);
            foreach (QSO qso in GetLog())
            {
                statistics.AddIotaBand(qso.Band, qso.Mode, qso.QslRcvd, qso.QslSent, qso.Iota, qso.IotaIslandId,
                    qso.GetSubmissionStatus(SubmissionTypeEnum.RSGB), Storage.Storage.TheIotaDatabase);
            }
            return statistics;
        }

        /// <summary>
        /// Counts the QSOs from date to endDate (each bound optional, both inclusive).
        /// </summary>
        public override BratavexStatistics RecalculateBratavexStatistics(BratavexStatEnum bratavexStat, DateTime? date, DateTime? endDate)
        {
            // Dates are written as yyyyMMdd. Fixed-width digits compare in date order as text, so
            // >= and <= on qso_date select the range.
            var parameters = new QueryParameters();
            if (date.HasValue)
                parameters.Add(new QueryParameter("datefrom", "qso_date", ">=", date.Value.ToString("yyyyMMdd")));
            if (endDate.HasValue)
                parameters.Add(new QueryParameter("dateto", "qso_date", "<=", endDate.Value.ToString("yyyyMMdd")));
            var statistics = new BratavexStatistics(Storage.Storage.TheBratavexDatabase);
            foreach (QSO qso in GetLog(parameters))
            {
                statistics.AddBratavexBand(qso.Band, qso.Mode, qso.QslRcvd, qso.QslSent, qso.BratavexRef, qso.MyBratavexRef,
                    qso.GetSubmissionStatus(SubmissionTypeEnum.BRATAVEX), Storage.Storage.TheBratavexDatabase, bratavexStat);
            }
            return statistics;
        }

        public override LocatorStatistics RecalculateLocators()
        {
            var statistics = new LocatorStatistics();
            foreach (QSO qso in GetLog())
            {
                statistics.AddLocatorBand(qso.Band, qso.Mode, qso.QslRcvd, qso.EqslQslRcvd, qso.LotwQslRcvd, qso.QslSent, qso.EqslQslSent, qso.LotwQslSent,
                    qso.Gridsquare, qso.Dxcc, qso.Country);
            }
            return statistics;
        }

        /// <summary>
        /// Rebuilds the country, IOTA and locator statistics that the program keeps in Storage.
        /// </summary>
        public override void RecalculateStatistics()
        {
            // The three totals are replaced in this order, and each one reads the whole log again.
            Storage.Storage.TheStatistics = RecalculateCountryStatistics();
            Storage.Storage.TheIotaStatistics = RecalculateIotaStatistics();
            Storage.Storage.TheLocatorStatistics = RecalculateLocators();
        }
        #endregion

        #region Helpers
        private DbConnection Open()
        {
            // Only opens the connection; the caller disposes it, in every method through using.
            DbConnection connection = NewConnection();
            connection.Open();
            return connection;
        }

        private Log ReadLog(string columns, QueryParameters parameters, int items, SortParameters sortParameters)
        {
            var log = new Log();
            using (DbConnection connection = Open())
            using (DbCommand command = connection.CreateCommand())
            {
                // Without sort parameters the newest QSOs come first, so a limit keeps the latest.
                string orderBy = sortParameters == null || sortParameters.Count == 0
                    ? " ORDER BY qso_date DESC, time_on DESC"
                    : " ORDER BY " + string.Join(", ", sortParameters.Select(s => Column(s.OrderBy) + " " + s.OrderType));
                // LIMIT is added only when items is positive: 10 gives LIMIT 10. A sort column
                // goes through Column, and its OrderType is added as it is.
                command.CommandText = "SELECT " + columns + " FROM log" + Where(command, parameters) + orderBy + (items > 0 ? " LIMIT " + items : string.Empty);
                using (DbDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        log.Add(Read<QSO>(reader));
                    }
                }
            }
            return log;
        }

        /// <summary>
        /// A parameter with Query adds its text as it is; any other compares its column with its value
        /// as a command parameter (a value in single quotes, as 'True', without them).
        /// </summary>
        private string Where(DbCommand command, QueryParameters parameters)
        {
            var conditions = new List<string>();
            // With null or empty parameters there is no WHERE clause.
            foreach (QueryParameter parameter in parameters ?? new QueryParameters())
            {
                // A Query text is added without parameters, as it is written.
                if (!string.IsNullOrWhiteSpace(parameter.Query))
                {
                    conditions.Add(parameter.Query);
                }
                else if (parameter.TableColumn != string.Empty)
                {
                    string value = parameter.ParamValue;
                    // The quotes are stripped only when the value is longer than one character:
                    // 'True' becomes True, which matches how GetValue stores flags, while a lone '
                    // stays as it is.
                    if (value.Length > 1 && value.StartsWith("'") && value.EndsWith("'"))
                        value = value.Substring(1, value.Length - 2);
                    conditions.Add(Column(parameter.TableColumn) + " " + parameter.ParamOperator + " " + AddParameter(command, value));
                }
            }
            // All the conditions must hold, because they are joined with AND.
            return conditions.Count == 0 ? string.Empty : " WHERE " + string.Join(" AND ", conditions);
        }

        private static string AddParameter(DbCommand command, object value)
        {
            DbParameter parameter = command.CreateParameter();
            // Names follow the count of parameters already on the command (@p0, @p1 and so on), so
            // they never collide within one command.
            parameter.ParameterName = "@p" + command.Parameters.Count;
            // A null value becomes DBNull, which is written as SQL NULL.
            parameter.Value = value ?? DBNull.Value;
            command.Parameters.Add(parameter);
            return parameter.ParameterName;
        }

        private static QueryParameters CallsignParameters(string callsign)
        {
            return new QueryParameters { new QueryParameter("callsign", "callsign", "=", callsign) };
        }

        private static QueryParameters QsoParameters(string call, string date, string time)
        {
            var parameters = CallsignParameters(call);
            parameters.Add(new QueryParameter("qsodate", "qso_date", "=", date));
            parameters.Add(new QueryParameter("timeon", "time_on", "=", time));
            return parameters;
        }

        /// <summary>
        /// The columns of table log, read once from the database itself.
        /// </summary>
        private List<string> LogColumns()
        {
            // Only the first call queries the table; every later call returns the cached list.
            if (logColumns == null)
            {
                using (DbConnection connection = Open())
                using (DbCommand command = connection.CreateCommand())
                {
                    // LIMIT 0 returns no rows, but the reader still names every column of the
                    // table.
                    command.CommandText = "SELECT * FROM log LIMIT 0";
                    using (DbDataReader reader = command.ExecuteReader())
                    {
                        logColumns = Enumerable.Range(0, reader.FieldCount).Select(i => reader.GetName(i).ToLower()).ToList();
                    }
                }
            }
            return logColumns;
        }

        /// <summary>
        /// The log column that a name means, written as the column (qso_date) or as the QSO property
        /// (QsoDate); any other name stays as it is.
        /// </summary>
        private string Column(string name)
        {
            // QsoDate becomes qsodate, which matches qso_date once its underscore is removed. Call
            // matches callsign. An unknown name is returned unchanged and goes into the SQL text.
            string wanted = string.Equals(name, "Call", StringComparison.OrdinalIgnoreCase) ? "callsign" : name.Replace("_", string.Empty);
            return LogColumns().FirstOrDefault(c => string.Equals(c.Replace("_", string.Empty), wanted, StringComparison.OrdinalIgnoreCase)) ?? name;
        }

        /// <summary>
        /// The property that a column holds: its name without underscores, callsign for Call.
        /// </summary>
        private static PropertyInfo Property(Type type, string column)
        {
            // qso_date becomes qsodate, which finds QsoDate because case is ignored. For a QSO,
            // callsign finds Call. A column that has no property gives null.
            string name = type == typeof(QSO) && column == "callsign" ? "Call" : column.Replace("_", string.Empty);
            return type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
        }

        private static object GetValue(QSO qso, string column)
        {
            object value = Property(typeof(QSO), column).GetValue(qso, null);
            // Flags are stored as the text True or False, not as numbers.
            return value is bool ? value.ToString() : value;
        }

        private static T Read<T>(DbDataReader reader) where T : new()
        {
            // A column with no matching property, or a NULL value, is skipped, so that property
            // keeps its default. Convert.ChangeType turns the database type into the property
            // type, for example a long into an int, and throws when it cannot.
            var item = new T();
            for (int i = 0; i < reader.FieldCount; i++)
            {
                PropertyInfo property = Property(typeof(T), reader.GetName(i).ToLower());
                if (property != null && !reader.IsDBNull(i))
                    property.SetValue(item, Convert.ChangeType(reader.GetValue(i), property.PropertyType, CultureInfo.InvariantCulture), null);
            }
            return item;
        }
        #endregion
    }
}
